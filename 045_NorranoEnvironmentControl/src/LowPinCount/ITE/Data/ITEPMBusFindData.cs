/*
 * Finds the position of the first entry in a list of PMBus memory-space entries whose command code
 * matches. The code can be given either as a PMBusCommandCodes value or as its name. Both
 * overloads return -1 when the list is empty or nothing matches, and the name overload also
 * returns -1 for a blank name. The list itself must not be null, because its Count is read before
 * any search.
 */
using Norrano.EnvironmentControl.Common.PMBus;
using Norrano.EnvironmentControl.Common.Sensors;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    static class ITEPMBusFindData
    {
        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, String targetCommandName)
        {
            int targetIndex = -1;

            // IsNullOrWhiteSpace already covers null and empty, so null, "" and "   " all return
            // -1 before the list is touched.
            if (String.IsNullOrEmpty(targetCommandName) ||
                String.IsNullOrWhiteSpace(targetCommandName))
            {
                return targetIndex;
            }//if

            if (targetMemorySpaceTable.Count == 0)
            {
                return targetIndex;
            }//if (targetMemorySpaceTable.Count == 0)

            // The name is compared with the enum's ToString text, ignoring case, so "read_vin"
            // matches an entry whose code is READ_VIN.
            targetIndex = targetMemorySpaceTable.FindIndex(memSpaceInfo => memSpaceInfo.CommandCode.ToString().Equals(targetCommandName, StringComparison.OrdinalIgnoreCase));

            return targetIndex;

        }//public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, String targetCommandName)

        public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, PMBusCommandCodes targetCommandCode)
        {
            int targetIndex = -1;

            if (targetMemorySpaceTable.Count == 0)
            {
                return targetIndex;
            }//if (targetMemorySpaceTable.Count == 0)

            // FindIndex stops at the first match, so if the same code appears more than once, the
            // earliest entry wins.
            targetIndex = targetMemorySpaceTable.FindIndex(memSpaceInfo => memSpaceInfo.CommandCode == targetCommandCode);

            return targetIndex;

        }//public static int IndexOf(List<ITEPMBusDataMemorySpace> targetMemorySpaceTable, PMBusCommandCodes targetCommandCode)
    }//class ITEPMBusFindData
}//namespace
