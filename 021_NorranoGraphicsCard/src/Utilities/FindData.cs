/*
 * Linear lookups that return the zero-based position of the first element matching an adapter
 * index or tuning feature, in GPU tables and configuration collections for either vendor. Each
 * overload first checks the collection and the key, then walks the items counting mismatches, so
 * the count at the first match is the position. Every failure, whether a null or empty collection,
 * an invalid key or no match, yields -1, so callers must test for -1 before indexing.
 */
using System;
using System.Collections.Generic;

namespace Norrano.GraphicsCard.Utilities
{
    public static class FindData
    {
        #region - ATI Functions -

        /// <summary>
        /// Finds the AMD Radeon GPU whose AdapterIndex equals the given value. For adapter indexes
        /// 3, 5, 7 and a search for 5, one mismatch is counted before the match, giving 1.
        /// </summary>
        public static Int32 IndexOf(Int32 adapterIndex, ref List<GraphicsCard.AMD.AmdRadeonGpu> amdRadeonGpuTable)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (amdRadeonGpuTable == null)
                return returnValue;

            if (amdRadeonGpuTable.Count == 0)
                return returnValue;

            // A negative key returns -1 without scanning, so a GPU carrying a negative
            // AdapterIndex can never be found, while zero is searched normally.
            if (adapterIndex < 0)
                return returnValue;

            returnValue = 0;

            // returnValue counts skipped items, so it equals the current position. The loop stops
            // at the first match, so with duplicates the earliest wins.
            foreach (GraphicsCard.AMD.AmdRadeonGpu ATIGPU in amdRadeonGpuTable)
            {
                if (ATIGPU.AdapterIndex != adapterIndex)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            // After a full pass without a match, the counter equals Count, one past the last
            // position. Resetting it to -1 keeps the failure value.
            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        /// <summary>
        /// Finds the first entry whose TunningFeature, cast to the AMD feature enum, equals
        /// featureId. The comparison is on the numeric value after the cast.
        /// </summary>
        public static Int32 IndexOf(AMD.AmdRadeonTunningFeatures featureId, ref System.Collections.ObjectModel.ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (pControlConfigDatas == null)
                return returnValue;

            if (pControlConfigDatas.Count == 0)
                return returnValue;

            // Unknown (0) is rejected up front, so an entry stored with feature value 0 is never
            // reported.
            if (featureId == AMD.AmdRadeonTunningFeatures.Unknown)
                return returnValue;

            returnValue = 0;

            foreach (ControlConfigData controlConfigData in pControlConfigDatas)
            {
                AMD.AmdRadeonTunningFeatures controlTunningFeature = (AMD.AmdRadeonTunningFeatures)controlConfigData.TunningFeature;

                if (controlTunningFeature != featureId)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        /// <summary>
        /// Runs the same search over performance configs, matched on FeatureId. Searching
        /// EngineClock in entries with features 2 and 1 returns 1.
        /// </summary>
        public static Int32 IndexOf(AMD.AmdRadeonTunningFeatures featureId, ref List<PerformanceConfig> pPerformanceConfigs)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (pPerformanceConfigs == null)
                return returnValue;

            if (pPerformanceConfigs.Count == 0)
                return returnValue;

            if (featureId == AMD.AmdRadeonTunningFeatures.Unknown)
                return returnValue;

            returnValue = 0;

            foreach (PerformanceConfig performanceConfig in pPerformanceConfigs)
            {
                AMD.AmdRadeonTunningFeatures pTunningFeature = (AMD.AmdRadeonTunningFeatures)performanceConfig.FeatureId;

                if (pTunningFeature != featureId)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        #endregion

        #region - NVIDIA Functions -

        /// <summary>
        /// NVIDIA counterpart of the adapter search, matching on NvidiaGpu AdapterIndex, with the
        /// same -1 results for null, empty, negative or absent input.
        /// </summary>
        public static Int32 IndexOf(Int32 adapterIndex, ref List<GraphicsCard.Nvidia.NvidiaGpu> nvidiaGpuTable)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (nvidiaGpuTable == null)
                return returnValue;

            if (nvidiaGpuTable.Count == 0)
                return returnValue;

            if (adapterIndex < 0)
                return returnValue;

            returnValue = 0;

            foreach (GraphicsCard.Nvidia.NvidiaGpu nvidiaGPU in nvidiaGpuTable)
            {
                if (nvidiaGPU.AdapterIndex != adapterIndex)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        /// <summary>
        /// The key is compared numerically, so an entry holding 4 matches PowerTarget through the
        /// AMD overload but MinimumCoreVoltage through this one.
        /// </summary>
        public static Int32 IndexOf(Nvidia.NvidiaTunningFeatures featureId, ref System.Collections.ObjectModel.ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (pControlConfigDatas == null)
                return returnValue;

            if (pControlConfigDatas.Count == 0)
                return returnValue;

            if (featureId == Nvidia.NvidiaTunningFeatures.Unknown)
                return returnValue;

            returnValue = 0;

            foreach (ControlConfigData controlConfigData in pControlConfigDatas)
            {
                Nvidia.NvidiaTunningFeatures controlTunningFeature = (Nvidia.NvidiaTunningFeatures)controlConfigData.TunningFeature;

                if (controlTunningFeature != featureId)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        /// <summary>
        /// NVIDIA search over performance configs by FeatureId. ThermalTarget (7) exists only in
        /// this enum, since the AMD enum has no member with that value.
        /// </summary>
        public static Int32 IndexOf(Nvidia.NvidiaTunningFeatures featureId, ref List<PerformanceConfig> pPerformanceConfigs)
        {
            bool tableFound = false;
            Int32 returnValue = -1;

            if (pPerformanceConfigs == null)
                return returnValue;

            if (pPerformanceConfigs.Count == 0)
                return returnValue;

            if (featureId == Nvidia.NvidiaTunningFeatures.Unknown)
                return returnValue;

            returnValue = 0;

            foreach (PerformanceConfig performanceConfig in pPerformanceConfigs)
            {
                Nvidia.NvidiaTunningFeatures pTunningFeature = (Nvidia.NvidiaTunningFeatures)performanceConfig.FeatureId;

                if (pTunningFeature != featureId)
                {
                    returnValue += 1;
                }
                else
                {
                    tableFound = true;
                    break;
                }
            }

            if (!tableFound)
                returnValue = -1;

            return returnValue;
        }

        #endregion
    }
}
