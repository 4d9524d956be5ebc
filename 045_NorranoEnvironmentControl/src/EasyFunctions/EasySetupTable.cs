/*
 * Reads the memory ratio setting from BIOS setup data as a float. The constructor creates one
 * EasySetupComWrapper, and GetMemoryRatio passes through RetrieveMemoryRatioData. That method
 * fetches every setup entry, takes the first one whose application id is 9, and hands it to
 * RetrieveCurrentValue. RetrieveCurrentValue turns the stored integer into a float by dividing it
 * by the precision of the matching value range, then rounding to two decimals. When no entry has
 * id 9, the result stays 0.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;

namespace Norrano.EnvironmentControl.EasyFunctions
{
    public class EasySetupTable
    {
        /// <summary>
        /// mem ratio
        /// </summary>
        private const byte VAL_APPID_DDR_RATIO = 9; //0x09

        /// <summary>
        /// Created once by InitObjects and reused by every read.
        /// </summary>
        private EasySetupComWrapper m_easySetupMgr;

        #region constructor/destructor

        public EasySetupTable()
        {
            this.InitObjects();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Insyde H2O reserves the 09H [DDR Ratio] for reading.
        /// It is a 4-byte unsigned integer. The value entered by the user in the Setup environment is
        /// divided by the resolution and stored. The Default Value is stored as 500, which means the
        /// value of 5.00.
        /// </summary>
        public void GetMemoryRatio(out float pCurrentMemoryRatio)
        {
            // Set first so the out value is 0 before the lookup runs; any exception from the
            // lookup reaches the caller unchanged.
            pCurrentMemoryRatio = 0.0f;

            try
            {
                this.RetrieveMemoryRatioData(out pCurrentMemoryRatio);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region private methods

        private void InitObjects()
        {
            // The null check keeps the existing wrapper if this runs more than once.
            if (this.m_easySetupMgr == null)
            {
                this.m_easySetupMgr = new EasySetupComWrapper();
            }
        }

        private void RetrieveMemoryRatioData(out float pCurrentMemoryRatio)
        {
            pCurrentMemoryRatio = 0.0f;
            bool bMemoryRatioSubItemFound = false;
            float fCurrentValuePrecision = 0.0f;

            try
            {
                List<EasySetupDeviceDescription> setupDevices = new List<EasySetupDeviceDescription>();
                // The wrapper fills the list through the ref parameter; an empty list leaves the
                // ratio at 0.
                this.m_easySetupMgr.GetCurrentValue(ref setupDevices);

                EasySetupDeviceDescription device2Find = null;
                foreach (EasySetupDeviceDescription setupDevice in setupDevices)
                {
                    device2Find = setupDevice;
                    // Only entries with application id 9 are converted, and the break below stops
                    // at the first match, so later duplicates are ignored.
                    switch (setupDevice.Attribute.cApplicationId)
                    {
                        case VAL_APPID_DDR_RATIO:
                            this.RetrieveCurrentValue(ref device2Find, out pCurrentMemoryRatio, out fCurrentValuePrecision);
                            bMemoryRatioSubItemFound = true;
                            break;
                    }

                    if (bMemoryRatioSubItemFound)
                    {
                        break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts one entry into a scaled current value and a scaled default value. A null entry
        /// yields 0 for both.
        /// </summary>
        private void RetrieveCurrentValue(ref EasySetupDeviceDescription deviceDescription, out float pCurrentValue, out float pDefaultValue)
        {
            UInt64 dwRetrieveData = 0;
            string comments = string.Empty;
            float divisor = 0.0f;
            pCurrentValue = 0.0f;
            pDefaultValue = 0.0f;

            if (deviceDescription == null)
            {
                return;
            }

            // A current value of 0 falls back to the entry's DefaultValue.
            if (deviceDescription.CurrentValue > 0)
            {
                // Index-based entries measure against the first value range. Only application id
                // 0x01 with a value below 0x1F40 gets rebased; every other index-based entry keeps
                // its raw value.
                if (deviceDescription.Attribute.bIndexBaseValue)
                {
                    EasyValueRange oBaseRange = deviceDescription.ValueRanges[0];

                    if (deviceDescription.Attribute.cApplicationId == 0x01 && deviceDescription.CurrentValue < 0x1F40)
                    {
                        // A value below the increment is read as an option index. One is
                        // subtracted for each reserved option present, the result is scaled by the
                        // increment, and the base is added. For example, with value 3, both
                        // options set, increment 25 and base 100: (3-2)*25+100 = 125.
                        if (deviceDescription.CurrentValue < oBaseRange.Increment && deviceDescription.CurrentValue != 0)
                        {
                            UInt64 reservedNumber = 0;
                            if (deviceDescription.Attribute.bAutoOption)
                            {
                                reservedNumber += 1;
                            }

                            if (deviceDescription.Attribute.bNormalOptionExistence)
                            {
                                reservedNumber += 1;
                            }

                            dwRetrieveData = (deviceDescription.CurrentValue - reservedNumber) * oBaseRange.Increment + oBaseRange.BaseValue;
                        }
                        else
                        {
                            // Values at or above the increment, excluding 0, are offset by the
                            // base only.
                            dwRetrieveData = deviceDescription.CurrentValue + oBaseRange.BaseValue;
                        }
                    }
                    else
                    {
                        dwRetrieveData = deviceDescription.CurrentValue;
                    }

                    // Every index-based result gets one more per reserved option, so the example
                    // above ends at 127.
                    if (deviceDescription.Attribute.bAutoOption)
                    {
                        dwRetrieveData += 1;
                    }

                    if (deviceDescription.Attribute.bNormalOptionExistence)
                    {
                        dwRetrieveData += 1;
                    }
                }
                else
                {
                    dwRetrieveData = deviceDescription.CurrentValue;
                }
            }
            else
            {
                dwRetrieveData = deviceDescription.DefaultValue;
            }

            // The divisor comes from the first range that contains the value, and a precision of 0
            // counts as 1. If no range contains the value, the divisor stays 0, and the float
            // division gives infinity, or NaN for 0.
            for (int j = 0; j < deviceDescription.ValueRanges.Count; j++)
            {
                EasyValueRange oValueRange = deviceDescription.ValueRanges[j];
                if (dwRetrieveData >= oValueRange.BaseValue && dwRetrieveData <= oValueRange.MaximumValue)
                {
                    divisor = oValueRange.Precision == 0 ? 1.0f : Convert.ToSingle(oValueRange.Precision);
                    break;
                }
            }

            float fTemp = 0f;
            float fDefaultRetrieveData = 0.0f;
            float fCurrentRetrieveData = 0.0f;
 
            fTemp = Convert.ToSingle(dwRetrieveData);
            // With a range precision of 100, a stored 500 becomes 5.0.
            fCurrentRetrieveData = fTemp / divisor;

            // The default value is scaled with the same divisor, chosen from the current value's
            // range.
            fTemp = Convert.ToSingle(deviceDescription.DefaultValue);
            fDefaultRetrieveData = fTemp / divisor;

            pCurrentValue = Convert.ToSingle(Math.Round(Convert.ToDouble(fCurrentRetrieveData), 2, MidpointRounding.AwayFromZero));
            pDefaultValue = Convert.ToSingle(Math.Round(Convert.ToDouble(fDefaultRetrieveData), 2, MidpointRounding.AwayFromZero));
        }
        #endregion
    }
}
