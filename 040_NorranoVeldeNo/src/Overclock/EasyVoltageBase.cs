/*
 * Turns voltage device descriptions read through a shared wrapper into tuning config data for
 * display, and writes edited values back to the devices. RetrieveConfiguration fills one
 * TuningConfigData from one description and gets its title through RetrieveDeviceDescriptionTitle.
 * UpdateSettingData reads all current descriptions, matches saved entries by application id, and
 * sends the editable ones back in a single SetCurrentValue call. All three methods depend on
 * m_easyVoltageMgr having been set before they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;

namespace Norrano.VeldeNo.Overclock
{
	public abstract class EasyVoltageBase
	{
        #region ......

        /// <summary>
        /// Used by every method here. When it is null, UpdateSettingData returns without doing
        /// anything, and the title lookup throws inside its try, so the title falls back to the
        /// numeric id.
        /// </summary>
        protected EasyVoltageComWrapper m_easyVoltageMgr;

        #endregion

		#region Protected Function

        protected virtual void RetrieveConfiguration(
            ref EasyVoltageDeviceDescription deviceDescription,
            ref TuningConfigData pTunningConfigData)
        {
            string strValue = string.Empty;
            pTunningConfigData.ApplicationId = Convert.ToInt32(deviceDescription.Attribute.ApplicationId);
            pTunningConfigData.IsDVIDBaseValueExists = deviceDescription.Attribute.bDVIDBaseValueExists;
            pTunningConfigData.IsSignSymbol = deviceDescription.Attribute.bDVIDBaseValueExists;
            pTunningConfigData.IsAutoOption = false;

            RetrieveDeviceDescriptionTitle(deviceDescription.Attribute.ApplicationId, out strValue);
            pTunningConfigData.Title = strValue;

            // For example, a title of "X" gives the hint "X displayed for this element in the user
            // interface".
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

            if (deviceDescription.Attribute.bOptionStringAttached)
            {
                pTunningConfigData.SpecialString = deviceDescription.SpecialString;
            }

            if (deviceDescription.Attribute.bUnitStringAttached)
            {
                pTunningConfigData.Unit = deviceDescription.UnitString;
            }

            // Ranges are appended in the description's order to a list that must already exist. A
            // second call on the same object adds the ranges again.
            foreach (EasyValueRange easyValueRange in deviceDescription.ValueRanges)
            {
                TuningValueRange tuningValueRange = new TuningValueRange();

                tuningValueRange.BaseValue = Convert.ToUInt32(easyValueRange.BaseValue);
                tuningValueRange.Increment = Convert.ToUInt32(easyValueRange.Increment);
                tuningValueRange.MaximumValue = Convert.ToUInt32(easyValueRange.MaximumValue);
                tuningValueRange.Precision = Convert.ToUInt32(easyValueRange.Precision);

                pTunningConfigData.ValueRanges.Add(tuningValueRange);
            }
            // The value is editable exactly when the device is not marked show-only.
            pTunningConfigData.IsEditable = deviceDescription.Attribute.bShowOnly == true ? false : true;
            // Checks the device's current reading against the lowest base and the highest maximum
            // of its ranges. At least one range must exist, or indexing [0] throws
            // ArgumentOutOfRangeException.
            if (deviceDescription.CurrentValue < pTunningConfigData.ValueRanges[0].BaseValue
                || deviceDescription.CurrentValue > pTunningConfigData.ValueRanges[pTunningConfigData.ValueRanges.Count - 1].MaximumValue)
            {
                // For example, with ranges 100–200 and 250–300, a reading of 350 falls back to the
                // default. A reading of 220 lies between the ranges and is kept, because only the
                // outer bounds are checked.
                pTunningConfigData.CurrentValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            }
            else
            {
                pTunningConfigData.CurrentValue = Convert.ToUInt32(deviceDescription.CurrentValue);
            }
            pTunningConfigData.DefaultValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            // The active value starts out equal to the current value chosen above.
            pTunningConfigData.ActiveValue = pTunningConfigData.CurrentValue;
            pTunningConfigData.Type = TuningConfigDataType.Voltage;
        }

        /// <summary>
        /// Builds one batch of writes and sends it only if at least one saved entry applies. An
        /// entry applies only when it matches a device by application id and is editable.
        /// </summary>
        protected virtual void UpdateSettingData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (m_easyVoltageMgr == null)
            {
                return;
            }

            List<EasyVoltageDeviceDescription> deviceDescriptions = new List<EasyVoltageDeviceDescription>();
            List<EasyCurrentValue> currentValues = new List<EasyCurrentValue>();
            int index = 0;

            try
            {
                m_easyVoltageMgr.GetCurrentValue(ref deviceDescriptions);
                for (int i = 0; i < deviceDescriptions.Count; i++)
                {
                    EasyVoltageDeviceDescription deviceDescription = deviceDescriptions[i];
                    if (deviceDescription != null)
                    {
                        // IndexOf returns -1 when no saved entry carries this id, and the device
                        // is then skipped.
                        index = FindData.IndexOf(deviceDescription.Attribute.ApplicationId, ref pSaveTunningConfigDatas);
                        if (index != -1)
                        {
                            SaveTunningConfigData saveTunningConfigData = pSaveTunningConfigDatas[index];
                            if ((saveTunningConfigData != null)
                                && (saveTunningConfigData.ApplicationId == deviceDescription.Attribute.ApplicationId)
                                && (saveTunningConfigData.IsEditable))
                            {
                                EasyCurrentValue easyCurrentValue = new EasyCurrentValue();
                                // The device index is the position in the fetched list. Null
                                // entries still take up an index, so the batch refers to devices
                                // by their order in GetCurrentValue's result.
                                easyCurrentValue.DeviceIndex = (ulong)i;
                                easyCurrentValue.CurrentValue = saveTunningConfigData.CurrentValue;
                                currentValues.Add(easyCurrentValue);
                            }
                        }
                    }
                }
                // When nothing matched, no write call is made.
                if (currentValues.Count == 0)
                {
                    return;
                }
                m_easyVoltageMgr.SetCurrentValue(currentValues);
            }
            catch 
            {
                // Any exception from the wrapper reaches the caller unchanged.
                throw;
            }

        }

        protected virtual void RetrieveDeviceDescriptionTitle(Byte applicationId, out string pDeviceDescriptionTitle)
        {
            try
            {
                m_easyVoltageMgr.GetTitle(applicationId, out pDeviceDescriptionTitle);
            }
            catch
            {
                // If fetching the title fails for any reason, the decimal id is used instead, so
                // an id of 12 gives the title "12".
                pDeviceDescriptionTitle = applicationId.ToString();
            }
        }

		#endregion
	}
}
