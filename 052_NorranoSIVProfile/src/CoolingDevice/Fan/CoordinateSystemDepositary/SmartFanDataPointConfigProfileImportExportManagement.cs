/*
 * Imports smart-fan data-point settings from an XML file and merges them into configurations the
 * caller already holds. The public ReadFile checks its arguments and loads the file's configs
 * through an inherited ReadFile overload. It can also require the file's product name to match the
 * one from RetrieveProduct, and then it walks both lists pairwise by index. Each pair goes to the
 * config-level CopyDifferentConfig, which copies input selection and mode and passes three kinds
 * of mode setting to the set-level CopyDifferentConfig. Both helpers overwrite the destination in
 * place and report whether anything differed. ReadFile returns true only if some pair changed and
 * no exception was thrown.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    public class SmartFanDataPointConfigProfileImportExportManagement : SmartFanConfigProfileImportExportManagementBase<SmartFanDataPointConfig>
    {
        public SmartFanDataPointConfigProfileImportExportManagement() : base()
        {
        }

        public override bool ReadFile(string xmlFilePath, bool bCompareAttribute, List<bool> bSupportFanStopHeaderList, ref List<SmartFanDataPointConfig> pSmartFanConfigs, out bool pbSameAttribute)
        {
            bool bIsSame = false;
            string moboName = string.Empty;
            string moboNameForImport = string.Empty;
            List<SmartFanDataPointConfig> smartFanConfigs = null;
            int minimumCount = 0;

            // Without comparison this reports true even on an early exit; with comparison it stays
            // false until the names match below.
            pbSameAttribute = !bCompareAttribute;

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bIsSame;
            }
            // A null or empty destination list leaves nothing to merge into, so the file is never
            // read.
            if (pSmartFanConfigs is null)
            {
                return bIsSame;
            }
            if (pSmartFanConfigs.Count == 0)
            {
                return bIsSame;
            }
            // One entry is required per destination config, for example 4 configs need 4 entries,
            // or nothing is imported.
            if (bSupportFanStopHeaderList.Count != pSmartFanConfigs.Count)
            {
                return bIsSame;
            }
            try
            {
                smartFanConfigs = new List<SmartFanDataPointConfig>();
                // The inherited overload fills the fresh list and gives the file's product name; a
                // failed read or a file with no configs returns false before any caller config is
                // touched.
                if (!this.ReadFile(xmlFilePath, out moboNameForImport, ref smartFanConfigs))
                {
                    return bIsSame;
                }
                if (smartFanConfigs.Count == 0)
                {
                    return bIsSame;
                }
                if (bCompareAttribute)
                {
                    pbSameAttribute = false;
                    // An empty current name, or one that differs from the file's under a
                    // case-insensitive invariant-culture compare, aborts with pbSameAttribute
                    // false; for example "ABC" and "abc" match.
                    this.RetrieveProduct(out moboName);
                    if (string.IsNullOrEmpty(moboName) || string.IsNullOrWhiteSpace(moboName))
                    {
                        return bIsSame;
                    }
                    if (string.Compare(moboName, moboNameForImport, true, CultureInfo.InvariantCulture) != 0)
                    {
                        return bIsSame;
                    }
                    pbSameAttribute = true;
                }

                // Only the overlapping prefix is merged: 5 held configs and 3 from the file merge
                // indices 0 to 2 and leave 3 and 4 as they were.
                if (pSmartFanConfigs.Count > smartFanConfigs.Count)
                {
                    minimumCount = smartFanConfigs.Count;
                }
                else
                {
                    minimumCount = pSmartFanConfigs.Count;
                }

                for (int i = 0; i < minimumCount; i++)
                {
                    // The test reads the caller's mode, not the file's, so a held SilentMode
                    // config stays unchanged whatever the file holds.
                    if (pSmartFanConfigs[i].Mode == FanConfigMode.SilentMode)
                    {
                        continue; // except "Silent" mode
                    }

                    // One changed pair is enough for a true result; later unchanged pairs do not
                    // reset it.
                    if (this.CopyDifferentConfig(sourceData: smartFanConfigs[i], destinationData: pSmartFanConfigs[i]))
                    {
                        if (!bIsSame)
                        {
                            bIsSame = true;
                        }
                    }
                }
            }
            catch
            {
                // Configs merged before the exception keep their new values even though the result
                // is false.
                bIsSame = false;
            }

            return bIsSame;
        }

        /// <summary>
        /// Copies input selection and mode, then merges each matching mode setting, and returns
        /// true if any of these differed.
        /// </summary>
        private bool CopyDifferentConfig(SmartFanDataPointConfig sourceData, SmartFanDataPointConfig destinationData)
        {
            bool bRet = false;
            int srcIndex = 0;
            int dstIndex = 0;
            List<FanConfigMode> checkModes = null;

            if (sourceData.TemperatureInputSelection != destinationData.TemperatureInputSelection)
            {
                destinationData.TemperatureInputSelection = sourceData.TemperatureInputSelection;
                if (bRet == false)
                {
                    bRet = true;
                }
            }

            if (sourceData.Mode != destinationData.Mode)
            {
                destinationData.Mode = sourceData.Mode;
                if (bRet == false)
                {
                    bRet = true;
                }
            }

            // Only these three modes are merged; settings kept under any other mode are left
            // alone.
            checkModes = new List<FanConfigMode>();
            checkModes.Add(FanConfigMode.SmartFanMode);
            checkModes.Add(FanConfigMode.RpmFixedMode);
            checkModes.Add(FanConfigMode.SystemProtection);

            for (int i = 0; i < checkModes.Count; i++)
            {
                srcIndex = sourceData.IndexOfModeSettings(checkModes[i]);
                dstIndex = destinationData.IndexOfModeSettings(checkModes[i]);
                // When either index is -1 the mode is skipped, so ModeSettings entries are never
                // added or removed here.
                if (srcIndex != -1 && dstIndex != -1)
                {
                    if (this.CopyDifferentConfig(sourceData.ModeSettings[srcIndex], destinationData.ModeSettings[dstIndex]))
                    {
                        if (bRet == false)
                        {
                            bRet = true;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Copies one data-point set, and returns true only if anything differed.
        /// </summary>
        private bool CopyDifferentConfig(SmartFanDataPointSet sourceData, SmartFanDataPointSet destinationData)
        {
            bool bRet = false;

            if (destinationData.Mode != sourceData.Mode)
            {
                destinationData.Mode = sourceData.Mode;
                if (bRet == false)
                {
                    bRet = true;
                }
            }

            if (destinationData.DeltaTemperature != sourceData.DeltaTemperature)
            {
                destinationData.DeltaTemperature = sourceData.DeltaTemperature;
                if (bRet == false)
                {
                    bRet = true;
                }
            }

            // Mode was already copied above, so FanSpeed follows the source's mode: a source in
            // RpmFixedMode copies its FanSpeed even into a destination that was in SmartFanMode.
            if (destinationData.Mode == FanConfigMode.RpmFixedMode)
            {
                if (destinationData.FanSpeed != sourceData.FanSpeed)
                {
                    destinationData.FanSpeed = sourceData.FanSpeed;
                    if (bRet == false)
                    {
                        bRet = true;
                    }
                }
            }

            // If the counts differ but the source has no points, the destination keeps its old
            // points and this step reports no change.
            if (destinationData.DataPoints.Count != sourceData.DataPoints.Count)
            {
                if (sourceData.DataPoints.Count > 0)
                {
                    if (destinationData.DataPoints.Count > 0)
                    {
                        destinationData.DataPoints.Clear();
                    }
                    for (int k = 0; k < sourceData.DataPoints.Count; k++)
                    {
                        // Points are rebuilt from X and Y, so the destination holds new
                        // SmartFanDataPoint objects, not the source's.
                        destinationData.DataPoints.Add(new SmartFanDataPoint(sourceData.DataPoints[k].X, sourceData.DataPoints[k].Y));
                    }

                    if (bRet == false)
                    {
                        bRet = true;
                    }
                }
            }
            else
            {
                // The points are compared pairwise, and rebuilt only when any of them differs.
                if (destinationData.DataPoints.SequenceEqual(sourceData.DataPoints) == false)
                {
                    if (destinationData.DataPoints.Count > 0)
                    {
                        destinationData.DataPoints.Clear();
                    }
                    for (int k = 0; k < sourceData.DataPoints.Count; k++)
                    {
                        destinationData.DataPoints.Add(new SmartFanDataPoint(sourceData.DataPoints[k].X, sourceData.DataPoints[k].Y));
                    }

                    if (bRet == false)
                    {
                        bRet = true;
                    }
                }
            }

            return bRet;
        }
    }
}
