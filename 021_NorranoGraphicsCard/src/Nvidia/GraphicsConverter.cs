/*
 * Copies fan cooler data from the native NVIDIA fan cooler structures into caller-supplied managed
 * lists of GraphicsFanCoolerInformation or GraphicsFanCoolerStatus. Both To overloads follow one
 * contract. The list is cleared and refilled with one entry per reported cooler. The bool result
 * only says whether the list could be used, not whether any coolers were found.
 */
using System.Collections.Generic;
using Norrano.GraphicsCard.Common;

namespace Norrano.GraphicsCard.Nvidia
{
    internal static class GraphicsConverter
    {
        #region Interface

        /// <summary>
        /// Returns false only for a null list. An unsupported or cooler-less structure still
        /// returns true, with the list left empty. Example: bIsSupported nonzero and numCoolers 2
        /// yields two entries, copied from coolers[0] and coolers[1].
        /// </summary>
        public static bool To(NV_GPU_CLIENT_FAN_COOLERS_INFO_V1 sourceStructure, ref List<GraphicsFanCoolerInformation> destinationInfo)
        {
            bool isSucceed = false;

            if (destinationInfo == null)
            {
                return isSucceed;
            }

            if (destinationInfo.Count > 0)
                destinationInfo.Clear();

            isSucceed = true;

            if (sourceStructure.bIsSupported == 0)
            {
                return isSucceed;
            }

            if (sourceStructure.numCoolers == 0)
            {
                return isSucceed;
            }

            for (int pi = 0; pi < sourceStructure.numCoolers; pi++)
            {
                // numCoolers bounds the loop, so the coolers array must hold at least that many
                // entries. bTachSupported becomes true only when it is exactly 1.
                destinationInfo.Add(new GraphicsFanCoolerInformation()
                    {
                        CoolerId = (int)sourceStructure.coolers[pi].coolerId,
                        TachometerSupported = (sourceStructure.coolers[pi].bTachSupported == 1),
                        RPMMinimum = sourceStructure.coolers[pi].rpmMin,
                        RPMMaximum = sourceStructure.coolers[pi].rpmMax,
                    });
            }

            return isSucceed;
        }

        /// <summary>
        /// Unlike the info overload there is no support flag to check, so only numCoolers gates the
        /// copy.
        /// </summary>
        public static bool To(NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1 sourceStructure, ref List<GraphicsFanCoolerStatus> destinationStatus)
        {
            bool isSucceed = false;

            if (destinationStatus == null)
            {
                return isSucceed;
            }

            if (destinationStatus.Count > 0)
                destinationStatus.Clear();

            isSucceed = true;

            if (sourceStructure.numCoolers == 0)
            {
                return isSucceed;
            }

            for (int pi = 0; pi < sourceStructure.numCoolers; pi++)
            {
                destinationStatus.Add(new GraphicsFanCoolerStatus()
                    {
                        CoolerId = (int)sourceStructure.coolers[pi].coolerId,
                        RPMCurrent = sourceStructure.coolers[pi].rpmCurr,
                        LevelMinimum = sourceStructure.coolers[pi].levelMin,
                        LevelMaximum = sourceStructure.coolers[pi].levelMax,
                        LevelTarget = sourceStructure.coolers[pi].levelTarget,
                    });
            }

            return isSucceed;
        }

        #endregion
    }
}
