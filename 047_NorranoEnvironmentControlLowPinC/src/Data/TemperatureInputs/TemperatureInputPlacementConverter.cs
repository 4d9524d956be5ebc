/*
 * Reads the Index of one entry in a temperature input placement list. It does so only for entries
 * whose chip model is one of four listed models. Any other model, or an array position outside the
 * list, gives -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs
{
    /// <summary>
    /// 
    /// </summary>
    internal class TemperatureInputPlacementConverter
    {
        /// <summary>
        /// sourceArrayIndex is a position in the list, not an input index. For example, list entry
        /// 2 with Index 5 and model IT8688E returns 5.
        /// </summary>
        public static int GetSequentialNumber(int sourceArrayIndex, List<TemperatureInputPlacement> sourceTemperatureInputPlacementList, bool bIT88686HasFiveFanControllers)
        {
            int sourceLogicalDeviceValue = -1;

            // All three checks return -1 before the list is indexed, so an empty list or a
            // position outside 0 to Count-1 never throws.
            if (sourceTemperatureInputPlacementList.Count == 0)
            {
                return sourceLogicalDeviceValue;
            }

            if (sourceArrayIndex < 0)
            {
                return sourceLogicalDeviceValue;
            }

            if (sourceArrayIndex >= sourceTemperatureInputPlacementList.Count)
            {
                return sourceLogicalDeviceValue;
            }

            // The two model groups give the same result; both read the entry's Index unchanged.
            switch (sourceTemperatureInputPlacementList[sourceArrayIndex].ChipModel)
            {
                case ChipModels.IT8686E:
                case ChipModels.IT8688E:
                    {
                        sourceLogicalDeviceValue = sourceTemperatureInputPlacementList[sourceArrayIndex].Index;
                    }
                    break;

                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    {
                        sourceLogicalDeviceValue = sourceTemperatureInputPlacementList[sourceArrayIndex].Index;
                    }
                    break;

                // Unknown and any unlisted model give -1, even when Index is set.
                default:
                    {
                        sourceLogicalDeviceValue = -1;
                    }
                    break;
            }

            return sourceLogicalDeviceValue;
        }
    }
}
