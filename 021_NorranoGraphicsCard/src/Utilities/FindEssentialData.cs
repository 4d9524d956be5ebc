/*
 * Finds the zero-based position of the first element in a GPU list or feature configuration
 * collection whose adapter index or tuning feature equals the value asked for. Each of the six
 * overloads returns -1 for a null or empty collection, a negative adapter index, an Unknown
 * feature, or no match, so callers can test for -1 before indexing. The feature overloads cast
 * each element's stored feature number to their vendor's enum, so the same configuration types
 * serve AMD and Nvidia. The collections are passed by ref but never reassigned or changed.
 */
using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Common.Nvidia;
using Norrano.GraphicsCard.Common.Profiles;
using Norrano.GraphicsCard.Nvidia;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Norrano.GraphicsCard.Utilities
{
    public static class FindEssentialData
    {
        public static int IndexOf(int adapterIndex, ref List<AmdRadeonGpu> amdRadeonGpuTable)
        {
            // -1 is the not-found result every early exit returns.
            int findIndex = -1;
            bool bFound = false;

            if (amdRadeonGpuTable == null)
            {
                return findIndex;
            }

            if (amdRadeonGpuTable.Count == 0)
            {
                return findIndex;
            }

            // Negative adapter indexes never match, so they return -1 without scanning.
            if (adapterIndex < 0)
            {
                return findIndex;
            }

            // The counter rises once per skipped element and stops at the first match. With
            // adapter indexes 3, 5, 7 in that order, searching 5 skips one element and returns 1;
            // duplicates resolve to the earliest.
            findIndex = 0;
            foreach (AmdRadeonGpu radeonGpu in amdRadeonGpuTable)
            {
                if (radeonGpu.AdapterIndex != adapterIndex)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            // After a full scan without a match the counter equals Count (3 in the example above),
            // so it is reset to -1 instead of being returned as a position past the end.
            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }

        /// <summary>
        /// Same search as the AMD overload, over Nvidia GPUs.
        /// </summary>
        public static int IndexOf(int adapterIndex, ref List<NvidiaGpu> nvidiaGpuTable)
        {
            int findIndex = -1;
            bool bFound = false;

            if (nvidiaGpuTable == null)
            {
                return findIndex;
            }

            if (nvidiaGpuTable.Count == 0)
            {
                return findIndex;
            }

            if (adapterIndex < 0)
            {
                return findIndex;
            }

            findIndex = 0;
            foreach (NvidiaGpu nvidiaGpu in nvidiaGpuTable)
            {
                if (nvidiaGpu.AdapterIndex != adapterIndex)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }

        public static int IndexOf(AmdRadeonTunningFeatures featureId, ref ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            int findIndex = -1;
            bool bFound = false;

            if (pControlConfigDatas == null)
            {
                return findIndex;
            }

            if (pControlConfigDatas.Count == 0)
            {
                return findIndex;
            }

            // Unknown is never searched for, even if an element stores it.
            if (featureId == AmdRadeonTunningFeatures.Unknown)
            {
                return findIndex;
            }

            findIndex = 0;
            foreach (ControlConfigData controlData in pControlConfigDatas)
            {
                // Comparison is by numeric value after the cast, so this overload reads every
                // stored feature number as an AMD feature.
                AmdRadeonTunningFeatures eTuningFeature = (AmdRadeonTunningFeatures)controlData.TunningFeature;

                if (eTuningFeature != featureId)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }

        /// <summary>
        /// Same search over performance configurations, matching on FeatureId instead of
        /// TunningFeature.
        /// </summary>
        public static int IndexOf(AmdRadeonTunningFeatures featureId, ref List<PerformanceConfig> pPerformanceConfigs)
        {
            int findIndex = -1;
            bool bFound = false;

            if (pPerformanceConfigs == null)
            {
                return findIndex;
            }

            if (pPerformanceConfigs.Count == 0)
            {
                return findIndex;
            }


            if (featureId == AmdRadeonTunningFeatures.Unknown)
            {
                return findIndex;
            }

            findIndex = 0;
            foreach (PerformanceConfig customProfile in pPerformanceConfigs)
            {
                AmdRadeonTunningFeatures eTuningFeature = (AmdRadeonTunningFeatures)customProfile.FeatureId;

                if (eTuningFeature != featureId)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }

        public static int IndexOf(NvidiaTunningFeatures featureId, ref ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            int findIndex = -1;
            bool bFound = false;

            if (pControlConfigDatas == null)
            {
                return findIndex;
            }

            if (pControlConfigDatas.Count == 0)
            {
                return findIndex;
            }

            // Unknown is never searched for, even if an element stores it.
            if (featureId == NvidiaTunningFeatures.Unknown)
            {
                return findIndex;
            }

            findIndex = 0;
            foreach (ControlConfigData controlData in pControlConfigDatas)
            {
                // The stored number is read as an Nvidia feature; matching is by numeric value.
                NvidiaTunningFeatures eTuningFeature = (NvidiaTunningFeatures)controlData.TunningFeature;

                if (eTuningFeature != featureId)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }

        /// <summary>
        /// Same search over performance configurations, matching FeatureId as an Nvidia feature.
        /// </summary>
        public static int IndexOf(NvidiaTunningFeatures featureId, ref List<PerformanceConfig> pPerformanceConfigs)
        {
            int findIndex = -1;
            bool bFound = false;

            if (pPerformanceConfigs == null)
            {
                return findIndex;
            }

            if (pPerformanceConfigs.Count == 0)
            {
                return findIndex;
            }


            if (featureId == NvidiaTunningFeatures.Unknown)
            {
                return findIndex;
            }

            findIndex = 0;
            foreach (PerformanceConfig customProfile in pPerformanceConfigs)
            {
                NvidiaTunningFeatures eTuningFeature = (NvidiaTunningFeatures)customProfile.FeatureId;

                if (eTuningFeature != featureId)
                {
                    findIndex++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (!bFound)
            {
                findIndex = -1;
            }

            return findIndex;
        }
    }
}
