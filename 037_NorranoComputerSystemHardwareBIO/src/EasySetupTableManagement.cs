/*
 * Reads the current memory ratio from the firmware setup interface. GetMemoryRatio hands the work
 * to RetrieveMemoryRatioData, which asks the EasySetupComWrapper instance for all setup entries
 * and picks the first one whose application id is 9. RetrieveCurrentValue then turns that entry's
 * raw integer into a float: it chooses a value and divides it by the precision of the range that
 * value falls in. RetrieveMemoryRatioData catches every exception itself, so callers get 0 instead
 * of an error.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;

namespace Norrano.EnvironmentControl.EasyFunctions
{
    public class EasySetupTableManagement
    {
        #region Value user database's AppId
        /// <summary>
        /// Application id that marks the memory ratio entry among the entries GetCurrentValue
        /// returns; only the first entry with this id is used.
        /// </summary>
        private const byte VAL_APPID_DDR_RATIO = 9;
        #endregion

        #region Class Data
        private EasySetupComWrapper m_easySetupManager = null;
        #endregion

        #region Constructor
        public EasySetupTableManagement()
        {
            if (m_easySetupManager == null)
            {
                // Takes the wrapper's static Instance; IsSupported reports false if this is null.
                m_easySetupManager = EasySetupComWrapper.Instance;
            }
        }
        #endregion

        #region Get Current Memory Ratio
        /// <summary>
        /// False when no wrapper was obtained, otherwise whatever the wrapper reports as Supported.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bResult = false;

                if (m_easySetupManager == null)
                {
                    return bResult;
                }

                bResult = m_easySetupManager.Supported;

                return bResult;
            }
        }

        /// <summary>
        /// Returns 0 when the wrapper has no ratio entry or any step of the lookup fails, because
        /// RetrieveMemoryRatioData handles its own exceptions.
        /// </summary>
        public void GetMemoryRatio(out float pCurrentMemoryRatio)
        {
            pCurrentMemoryRatio = 0.0f;

            try
            {
                RetrieveMemoryRatioData(out pCurrentMemoryRatio);
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveMemoryRatioData(out float pCurrentMemoryRatio)
        {
            #region Data
            bool bFound = false;
            float defaultValue = 0.0f;

            List<EasySetupDeviceDescription> easySetupDeviceDescriptions = null;
            #endregion

            pCurrentMemoryRatio = 0.0f;

            try
            {
                easySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                // The wrapper fills the list passed by reference; a null wrapper throws here, and
                // the catch below turns that into a ratio of 0.
                m_easySetupManager.GetCurrentValue(ref easySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription easySetupDeviceDescription in easySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription deviceDescription = easySetupDeviceDescription;
                    if (deviceDescription.Attribute.cApplicationId == VAL_APPID_DDR_RATIO)
                    {
                        // The default value computed alongside is discarded; only the current
                        // value goes back to the caller.
                        RetrieveCurrentValue(ref deviceDescription, out pCurrentMemoryRatio, out defaultValue);
                        bFound = true;
                    }

                    if (bFound == true)
                    {
                        break;
                    }
                }
            }
            catch
            {
                // Any exception, including one from an index-based entry with no value ranges,
                // resets the ratio to 0 even if a match was already being processed.
                pCurrentMemoryRatio = 0.0f;
            }
        }

        /// <summary>
        /// Converts a setup entry's raw value to a float with two decimals. A current value of 0
        /// falls back to the entry's default, and index-based entries are adjusted before scaling.
        /// The result is the chosen value divided by the precision of the first range that contains
        /// it.
        /// </summary>
        private void RetrieveCurrentValue(ref EasySetupDeviceDescription deviceDescription, out float pCurrentValue, out float pDefaultValue)
        {
            #region Data
            ulong currentValue = 0;
            ulong precision = 0; // 除數

            string strOption = string.Empty;
            #endregion

            pCurrentValue = 0.0f;
            pDefaultValue = 0.0f;

            if (deviceDescription == null)
            {
                return;
            }

            float fPrecision = 0.0f;

            #region Calculate the current value
            if (deviceDescription.CurrentValue > 0)
            {
                if (deviceDescription.Attribute.bIndexBaseValue == true)
                {
                    // Index-based entries need at least one range, because the first range
                    // supplies the base and the increment; an empty list throws to the caller's
                    // catch.
                    EasyValueRange easyValueRange = deviceDescription.ValueRanges[0];

                    #region For CFG_VCS_VID_LIMIT
                    if (deviceDescription.Attribute.cApplicationId == 1 && deviceDescription.CurrentValue < 8000)
                    {
                        // Example: application id 1, CurrentValue 3, Increment 10, BaseValue 500,
                        // auto option only: baseValue 1 gives (3 - 1) * 10 + 500 = 520, and the
                        // step below adds 1 for a total of 521.
                        if (deviceDescription.CurrentValue < easyValueRange.Increment && deviceDescription.CurrentValue != 0)
                        {
                            ulong baseValue = 0;
                            if (deviceDescription.Attribute.bAutoOption == true)
                            {
                                baseValue += 1;
                            }
                            if (deviceDescription.Attribute.bNormalOptionExistence == true)
                            {
                                baseValue += 1;
                            }

                            currentValue = ((deviceDescription.CurrentValue - baseValue) * easyValueRange.Increment) + easyValueRange.BaseValue;
                        }
                        else
                        {
                            currentValue = deviceDescription.CurrentValue + easyValueRange.BaseValue;
                        }
                    }
                    #endregion
                    else
                    {
                        currentValue = deviceDescription.CurrentValue;
                    }

                    // Each of the auto and normal options adds one more to every index-based
                    // entry, after the value above is formed.
                    if (deviceDescription.Attribute.bAutoOption == true)
                    {
                        currentValue += 1;
                    }
                    if (deviceDescription.Attribute.bNormalOptionExistence == true)
                    {
                        currentValue += 1;
                    }
                }
                else
                {
                    currentValue = deviceDescription.CurrentValue;
                }
            }
            else
            {
                // A raw value of 0 uses the entry's default, which is still divided by the
                // matching range's precision below.
                currentValue = deviceDescription.DefaultValue;
            }
            #endregion

            #region Initial the precision
            // The first range whose inclusive bounds contain the value wins, so overlapping ranges
            // are resolved in list order.
            for (int index = 0; index < deviceDescription.ValueRanges.Count; index++)
            {
                EasyValueRange easyValueRange = deviceDescription.ValueRanges[index];

                // current value between the range
                if (currentValue >= easyValueRange.BaseValue && currentValue <= easyValueRange.MaximumValue)
                {
                    // A range precision of 0 is read as 1, so the value passes through unscaled.
                    precision = (easyValueRange.Precision == 0) ? 1 : easyValueRange.Precision;
                    break;
                }
            }
            #endregion

            float fCurrentValue = 0.0f;
            float fDefaultValue = 0.0f;

            fCurrentValue = currentValue;
            fPrecision = precision;
            // Example: a value of 1333 in a range with precision 100 gives 13.33.
            fCurrentValue = fCurrentValue / fPrecision;
            fDefaultValue = deviceDescription.DefaultValue;
            fDefaultValue = fDefaultValue / fPrecision;

            // Rounds to two decimals with halves away from zero; the default goes through the same
            // divisor as the current value.
            pCurrentValue = Convert.ToSingle(Math.Round(fCurrentValue, 2, MidpointRounding.AwayFromZero));
            pDefaultValue = Convert.ToSingle(Math.Round(fDefaultValue, 2, MidpointRounding.AwayFromZero));

        }
        #endregion
    }
}
