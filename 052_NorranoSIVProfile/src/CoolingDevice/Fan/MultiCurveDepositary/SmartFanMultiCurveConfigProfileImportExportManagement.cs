/*
 * Merges fan profiles loaded from an XML file into the caller's list of SmartFanMultiCurveConfig.
 * The base class loads the file and its product string; optionally the product must match the
 * current one. Then, for each index present in both lists, mode, fixed-mode and smart-mode
 * settings of non-custom entries are replaced where they differ, and the result tells whether
 * anything changed.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    public class SmartFanMultiCurveConfigProfileImportExportManagement : SmartFanConfigProfileImportExportManagementBase<SmartFanMultiCurveConfig>
    {
        public SmartFanMultiCurveConfigProfileImportExportManagement() : base() { }

        /// <summary>
        /// The return value means that a config changed, so false covers invalid input, an empty
        /// file list, a product mismatch, an exception and a file that changes nothing.
        /// </summary>
        public override bool ReadFile(string xmlFilePath, bool bCompareAttribute, List<bool> bSupportFanStopHeaderList, ref List<SmartFanMultiCurveConfig> pSmartFanConfigs, out bool pbSameAttribute)
        {
            bool blnRet = false;

            string lCurrentProduct = string.Empty;
            string localProduct = string.Empty;
            List<SmartFanMultiCurveConfig> lCurrentSmartFanConfigs = null;
            int lLoopCount = 0;


            // When no comparison is requested the attribute counts as the same; otherwise it stays
            // false until the product check passes.
            pbSameAttribute = !bCompareAttribute;

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath)) return blnRet;
            if (pSmartFanConfigs == null) return blnRet;
            if (pSmartFanConfigs.Count == 0) return blnRet;
            // One fan-stop flag per caller config is required, so mismatched lengths are rejected
            // before the file is read.
            if (bSupportFanStopHeaderList.Count != pSmartFanConfigs.Count) return blnRet;

            try
            {
                lCurrentSmartFanConfigs = new List<SmartFanMultiCurveConfig>();
                if (!ReadFile(xmlFilePath, out localProduct, ref lCurrentSmartFanConfigs)) return blnRet;
                if (lCurrentSmartFanConfigs.Count == 0) return blnRet;

                if (bCompareAttribute)
                {
                    pbSameAttribute = false;
                    RetrieveProduct(out lCurrentProduct);
                    if (string.IsNullOrEmpty(lCurrentProduct) || string.IsNullOrWhiteSpace(lCurrentProduct)) return blnRet;
                    if (string.Compare(lCurrentProduct, localProduct, true, System.Globalization.CultureInfo.InvariantCulture) != 0) return blnRet;

                    pbSameAttribute = true;
                }

                // Only indexes present in both lists are merged; 6 caller configs against 4 loaded
                // ones update indexes 0 to 3.
                if(pSmartFanConfigs.Count > lCurrentSmartFanConfigs.Count)
                {
                    lLoopCount = lCurrentSmartFanConfigs.Count;
                }
                else
                {
                    lLoopCount = pSmartFanConfigs.Count;
                }

                for (int lIndex = 0; lIndex < lLoopCount; lIndex++)
                {
                    if(pSmartFanConfigs[lIndex].Mode != FanConfigMode.CustomMode)
                    {
                        if (pSmartFanConfigs[lIndex].Mode != lCurrentSmartFanConfigs[lIndex].Mode)
                        {
                            pSmartFanConfigs[lIndex].Mode = lCurrentSmartFanConfigs[lIndex].Mode;
                            if (!blnRet) blnRet = true;
                        }

                        if (!pSmartFanConfigs[lIndex].FixedModeConfig.Equals(lCurrentSmartFanConfigs[lIndex].FixedModeConfig))
                        {
                            // Clone keeps the caller's configs from sharing objects with the
                            // loaded list.
                            pSmartFanConfigs[lIndex].FixedModeConfig = (SmartFanControlConfig)lCurrentSmartFanConfigs[lIndex].FixedModeConfig.Clone();
                            if (!blnRet) blnRet = true;
                        }


                        // For a fan without fan-stop support, a loaded nonzero fan-off limit is
                        // copied with that limit forced to 0; this branch counts as a change even
                        // if the result equals the current config.
                        if (lIndex < bSupportFanStopHeaderList.Count && !bSupportFanStopHeaderList[lIndex] && lCurrentSmartFanConfigs[lIndex].SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff != 0)
                        {
                            pSmartFanConfigs[lIndex].SmartModeConfig = (SmartFanControlConfig)lCurrentSmartFanConfigs[lIndex].SmartModeConfig.Clone();
                            pSmartFanConfigs[lIndex].SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;

                            if (!blnRet) blnRet = true;
                        }
                        else if (!pSmartFanConfigs[lIndex].SmartModeConfig.Equals(lCurrentSmartFanConfigs[lIndex].SmartModeConfig))
                        {
                            pSmartFanConfigs[lIndex].SmartModeConfig = (SmartFanControlConfig)lCurrentSmartFanConfigs[lIndex].SmartModeConfig.Clone();
                            if (!blnRet) blnRet = true;
                        }
                    }
                }
            }
            catch
            {
                blnRet = false;
            }

            return blnRet;
        }
    }
}
