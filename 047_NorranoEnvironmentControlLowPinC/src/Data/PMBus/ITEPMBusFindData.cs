/*
 * Finds the position of a PMBus item in a table of ITEPMBusDataMemorySpace. The lookup is either
 * by command code or by the command code's enum name given as text. Both overloads return -1 when
 * the table is empty or nothing matches. The text overload also returns -1 for a null, empty or
 * whitespace-only name.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    /// <summary>
    /// 
    /// </summary>
    internal static class ITEPMBusFindData
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="targetMemorySpaceTable"></param>
        /// <param name="targetCommandName"></param>
        /// <returns></returns>
        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, String targetCommandName)
        {
            Int32 index = -1;

            // IsNullOrWhiteSpace already covers the null and empty cases, so the result matches
            // using it alone.
            if (String.IsNullOrEmpty(targetCommandName) || String.IsNullOrWhiteSpace(targetCommandName))
            {
                /// skip process because of invalid argument.  
                return index;
            }

            // The table must not be null; only its Count is checked.
            if (targetMemorySpaceTable.Count == 0)
            {
                /// skip process because of invalid argument.  
                return index;
            }

            // Matches the enum member name without regard to case, so "read_vin" finds an item
            // whose CommandCode is READ_VIN. When items repeat, FindIndex returns the first match.
            index =
                targetMemorySpaceTable.FindIndex(memSpaceInfo => (memSpaceInfo.CommandCode.ToString()).Equals(targetCommandName, StringComparison.InvariantCultureIgnoreCase) == true);

            return index;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="targetMemorySpaceTable"></param>
        /// <param name="targetCommandCode"></param>
        /// <returns></returns>
        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, PMBusCommandCodes targetCommandCode)
        {
            Int32 index = -1;

            if (targetMemorySpaceTable.Count == 0)
            {
                /// skip process because of invalid argument.  
                return index;
            }

            // Returns the position of the first item with this command code, or -1 when there is
            // none.
            index =
                targetMemorySpaceTable.FindIndex(memSpaceInfo => memSpaceInfo.CommandCode == targetCommandCode);

            return index;
        }
    }
}
