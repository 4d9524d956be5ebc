/*
 * Bridges the EasyVoltage COM wrapper and the tuning layer's config records. Subclasses implement
 * GetData and SetData. The helpers here fetch the wrapper singleton lazily in CheckSupport, turn
 * each device description into a TuningConfigData in RetrieveConfiguration, and push saved
 * editable values back in UpdateSettingData. The wrapper reference is shared state:
 * UpdateSettingData silently does nothing until CheckSupport (through IsSupported) or a subclass
 * has set it, so support should be checked before reading or writing.
 */
using System;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.VeldeNo.EasyFunctions.Voltage
{
    public abstract class EasyVoltageBase
    {
        /// <summary>
        /// Shared wrapper handle, null until CheckSupport assigns the singleton instance.
        /// </summary>
        protected EasyVoltageComWrapper m_easyVoltageMgr;

        public abstract void GetData(ref List<TuningConfigData> pTunningConfigDatas);
        public abstract void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);

        #region Utility Functions

        public bool IsSupported
        {
            get
            {
                // Each read calls CheckSupport again, so reading this property also initializes
                // the wrapper as a side effect.
                return CheckSupport();
            }
        }

        /// <summary>
        /// Checks whether voltage tuning is supported or not.
        /// </summary>
        protected virtual bool CheckSupport()
        {
            bool bResult = false;
            // Any exception, whether from fetching the instance or from reading Supported, is
            // reported as unsupported rather than propagated.
            try
            {
                if (null == m_easyVoltageMgr)
                {
                    m_easyVoltageMgr = EasyVoltageComWrapper.Instance;
                }

                bResult = m_easyVoltageMgr.Supported;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Retrieve device configuration from EasyVoltage SW.
        /// </summary>
        protected virtual void RetrieveConfiguration(ref EasyVoltageDeviceDescription deviceDescription, ref TuningConfigData pTunningConfigData)
        {
            string str = string.Empty;
            pTunningConfigData.ApplicationId = Convert.ToInt32(deviceDescription.Attribute.ApplicationId);
            pTunningConfigData.IsDVIDBaseValueExists = deviceDescription.Attribute.bDVIDBaseValueExists;
            pTunningConfigData.IsSignSymbol = deviceDescription.Attribute.bDVIDBaseValueExists;
            pTunningConfigData.IsAutoOption = false;

            // The title falls back to the decimal application id when the wrapper lookup fails.
            RetrieveDeviceDescriptionTitle(deviceDescription.Attribute.ApplicationId, out str);
            pTunningConfigData.Title = str;
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

            // When the attach flags are clear, SpecialString and Unit keep whatever the passed
            // record already held.
            if (deviceDescription.Attribute.bOptionStringAttached)
            {
                pTunningConfigData.SpecialString = deviceDescription.SpecialString;
            }

            if (deviceDescription.Attribute.bUnitStringAttached)
            {
                pTunningConfigData.Unit = deviceDescription.UnitString;
            }

            // Ranges are appended, so any ranges already on the record stay ahead of these and
            // take part in the bounds check below.
            foreach (EasyValueRange valueRange in deviceDescription.ValueRanges)
            {
                TuningValueRange item = new TuningValueRange();
                item.BaseValue = Convert.ToUInt32(valueRange.BaseValue);
                item.Increment = Convert.ToUInt32(valueRange.Increment);
                item.MaximumValue = Convert.ToUInt32(valueRange.MaximumValue);
                item.Precision = Convert.ToUInt32(valueRange.Precision);
                pTunningConfigData.ValueRanges.Add(item);
            }

            pTunningConfigData.IsEditable = !deviceDescription.Attribute.bShowOnly;
            // The device's current value is kept only if it lies between the first range's base
            // and the last range's maximum. For example, with ranges 800 to 1000 and 1000 to 1500,
            // a reading of 1600 is replaced by the default value. If ValueRanges is empty at this
            // point, the indexing throws.
            if ((deviceDescription.CurrentValue < pTunningConfigData.ValueRanges[0].BaseValue) || (deviceDescription.CurrentValue > pTunningConfigData.ValueRanges[pTunningConfigData.ValueRanges.Count - 1].MaximumValue))
            {
                pTunningConfigData.CurrentValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            }
            else
            {
                pTunningConfigData.CurrentValue = Convert.ToUInt32(deviceDescription.CurrentValue);
            }
            pTunningConfigData.DefaultValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            // ActiveValue mirrors the value after that bounds check, not the raw device reading.
            pTunningConfigData.ActiveValue = pTunningConfigData.CurrentValue;
            pTunningConfigData.Type = TuningConfigDataType.Voltage;
        }

        /// <summary>
        /// Apply saved current values to all editable devices.
        /// </summary>
        protected virtual void UpdateSettingData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (null == m_easyVoltageMgr)
            {
                return;
            }

            List<EasyVoltageDeviceDescription> oEasyVoltageList = new List<EasyVoltageDeviceDescription>();
            List<EasyCurrentValue> oCurrentValueList = new List<EasyCurrentValue>();

            int index = 0;
            try
            {
                m_easyVoltageMgr.GetCurrentValue(ref oEasyVoltageList);
                for (int i = 0; i < oEasyVoltageList.Count; ++i)
                {
                    EasyVoltageDeviceDescription deviceDescription = oEasyVoltageList[i];
                    if (null == deviceDescription)
                    {
                        continue;
                    }

                    // A saved entry is used only when it is found (-1 means absent), carries the
                    // same application id and is marked editable, so read-only devices are never
                    // written.
                    index = FindData.IndexOf(deviceDescription.Attribute.ApplicationId, ref pSaveTunningConfigDatas); //obtain index of device in saved data
                    if (-1 != index)
                    {
                        SaveTunningConfigData pSavedTunningConfigData = pSaveTunningConfigDatas[index];
                        if ((null != pSavedTunningConfigData) && (pSavedTunningConfigData.ApplicationId == deviceDescription.Attribute.ApplicationId) && pSavedTunningConfigData.IsEditable == true)
                        {
                            {
                                EasyCurrentValue curValue = new EasyCurrentValue();
                                // DeviceIndex is the position in the freshly fetched list. Null
                                // entries are skipped but still use up a position, so the indexes
                                // stay aligned with that list.
                                curValue.DeviceIndex = (UInt64)i;
                                curValue.CurrentValue = pSavedTunningConfigData.CurrentValue;
                                oCurrentValueList.Add(curValue);
                            }
                        }
                    }
                }
                // Nothing is sent to the wrapper when no saved entry qualified.
                if (0 == oCurrentValueList.Count)
                {
                    return;
                }
                m_easyVoltageMgr.SetCurrentValue(oCurrentValueList);
            }
            catch
            {
                // Failures from the wrapper reach the caller with their original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Get element info for specific device.
        /// </summary>
        protected virtual void RetrieveDeviceDescriptionTitle(byte applicationId, out string pDeviceDescriptionTitle)
        {
            try
            {
                // If m_easyVoltageMgr is still null, the resulting exception is caught as well, so
                // the title becomes the id, for example 5 gives "5".
                m_easyVoltageMgr.GetTitle(applicationId, out pDeviceDescriptionTitle);
            }
            catch
            {
                pDeviceDescriptionTitle = applicationId.ToString();
            }
        }


        #endregion
    }
}
