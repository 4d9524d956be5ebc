/*
 * Converts between a voltage input's position in a placement list and the Index stored in that
 * entry, in both directions. Each method writes -1 to its out parameter first and leaves it there
 * when the list is empty, the argument is out of range, or no entry has the requested index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs
{
    /// <summary>
    /// 
    /// </summary>
    internal static class VoltageInputPlacementFind
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceVoltageInputPlacements"></param>
        /// <param name="physicalIndex"></param>
        /// <param name="pLogicalIndex"></param>
        public static void GetLogicalIndex(List<VoltageInputPlacement> sourceVoltageInputPlacements, Int32 physicalIndex, out Int32 pLogicalIndex)
        {
            // The -1 default covers every early return and the case where nothing is found.
            pLogicalIndex = -1;

            if (sourceVoltageInputPlacements.Count == 0)
            {
                return;
            }

            if (physicalIndex < 0)
            {
                return;
            }

            // Returns the first matching position. With stored indexes {0, 4, 2}, physical index 2
            // gives logical index 2 and physical index 5 gives -1.
            for (int arrayIndex = 0; arrayIndex < sourceVoltageInputPlacements.Count; arrayIndex++)
            {
                if (sourceVoltageInputPlacements[arrayIndex].Index == physicalIndex)
                {
                    pLogicalIndex = arrayIndex;
                    return;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceVoltageInputPlacements"></param>
        /// <param name="logicalIndex"></param>
        /// <param name="pPhysicalIndex"></param>
        public static void GetPhysicalIndex(List<VoltageInputPlacement> sourceVoltageInputPlacements, int logicalIndex, out Int32 pPhysicalIndex)
        {
            // The -1 default is kept when any of the three checks below fails.
            pPhysicalIndex = -1;

            if (sourceVoltageInputPlacements.Count == 0)
            {
                return;
            }

            if (logicalIndex < 0)
            {
                return;
            }

            if (logicalIndex >= sourceVoltageInputPlacements.Count)
            {
                return;
            }

            // Reads the stored index directly. With the list above, logical index 1 gives physical
            // index 4.
            pPhysicalIndex = sourceVoltageInputPlacements[logicalIndex].Index;
        }
    }
}
