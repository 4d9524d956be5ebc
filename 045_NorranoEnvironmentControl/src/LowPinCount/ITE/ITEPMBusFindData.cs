using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Lookups into a PMBus memory-space table. Both overloads return -1 when nothing is found, and
    /// a null table throws on Count.
    /// </summary>
    static class ITEPMBusFindData
    {
        //
        // Summary:
        //     Finds the current index of the CommandCode/Word Address.
        //
        // Parameters:
        //   targetMemorySpaceTable:
        //     the total MemorySpaceTable
        //
        //   targetCommandName:
        //     The CommandCode/Word Address of the target item
        //
        // Returns:
        //     The index of the CommandCode/Word Address specified in the argument targetCommandName.
        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, string targetCommandName)
        {
            int index = -1;
            // IsNullOrWhiteSpace already covers the null and empty cases. Blank names return -1
            // without scanning.
            if (string.IsNullOrEmpty(targetCommandName) || string.IsNullOrWhiteSpace(targetCommandName))
                return index;

            if (targetMemorySpaceTable.Count == 0)
                return index;

            // The comparison is case-insensitive. Any entry with a null CommandName throws here.
            // When codes repeat, the first match wins.
            index = targetMemorySpaceTable.FindIndex(memSpaceInfo => memSpaceInfo.CommandName.Equals(targetCommandName, System.StringComparison.OrdinalIgnoreCase));
            return index;
        }

        //
        // Summary:
        //     Finds the current index of the CommandCode/Word Address.
        //
        // Parameters:
        //   targetMemorySpaceTable:
        //     the total MemorySpaceTable
        //
        //   targetCommandCode:
        //     The CommandCode/Word Address of the target item
        //
        // Returns:
        //     The index of the CommandCode/Word Address specified in the argument targetCommandCode
        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, byte targetCommandCode)
        {
            int index = -1;

            if (targetMemorySpaceTable.Count == 0)
                return index;

            // When command codes repeat, only the first entry is found.
            index = targetMemorySpaceTable.FindIndex(memSpaceInfo => memSpaceInfo.CommandCode == targetCommandCode);
            return index;
        }
    }
}
