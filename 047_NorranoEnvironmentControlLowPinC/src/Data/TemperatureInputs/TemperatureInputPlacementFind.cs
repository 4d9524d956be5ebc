/*
 * Converts between a temperature input's position in a placement list, called the logical index,
 * and the Index stored in that entry, called the physical index. GetLogicalIndex searches for the
 * first entry with a given physical index. GetPhysicalIndex reads the entry at a given position.
 * Both report -1 through the out parameter when the list is empty or the input is out of range or
 * not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs
{
    /// <summary>
    /// 
    /// </summary>
    public static class TemperatureInputPlacementFind
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceTemperatureInputPlacements"></param>
        /// <param name="physicalIndex"></param>
        /// <param name="pLogicalIndex"></param>
        public static void GetLogicalIndex(List<TemperatureInputPlacement> sourceTemperatureInputPlacements, int physicalIndex, out Int32 pLogicalIndex)
        {
            // -1 is set first, so every early return leaves a defined result.
            pLogicalIndex = -1;

            if (sourceTemperatureInputPlacements.Count == 0)
            {
                return;
            }

            // A negative physical index is rejected, so an unset entry holding -1 can never be
            // found.
            if (physicalIndex < 0)
            {
                return;
            }

            // Linear scan from the front. With stored indexes {3, 7, 7}, physical index 7 gives
            // logical index 1, the first match.
            for (int arrayIndex = 0; arrayIndex < sourceTemperatureInputPlacements.Count; arrayIndex++)
            {
                if (sourceTemperatureInputPlacements[arrayIndex].Index == physicalIndex)
                {
                    pLogicalIndex = arrayIndex;
                    return;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceTemperatureInputPlacements"></param>
        /// <param name="logicalIndex"></param>
        /// <param name="pPhysicalIndex"></param>
        public static void GetPhysicalIndex(List<TemperatureInputPlacement> sourceTemperatureInputPlacements, int logicalIndex, out Int32 pPhysicalIndex)
        {
            pPhysicalIndex = -1;

            if (sourceTemperatureInputPlacements.Count == 0)
            {
                return;
            }

            if (logicalIndex < 0)
            {
                return;
            }

            // Positions at or past Count give -1 instead of throwing.
            if (logicalIndex >= sourceTemperatureInputPlacements.Count)
            {
                return;
            }

            pPhysicalIndex = sourceTemperatureInputPlacements[logicalIndex].Index;
        }
    }
}
