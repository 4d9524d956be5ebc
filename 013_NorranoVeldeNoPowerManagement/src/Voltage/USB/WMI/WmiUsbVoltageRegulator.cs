/*
 * Reads and writes USB voltage settings through a WMI/ACPI voltage regulator singleton instead of
 * direct register access. The constructor copies support state and the hardware ID from the
 * singleton. Read converts each voltage configuration it reports into a TuningConfigData. Write
 * handles only string-typed parameters: it turns the requested option index into option text with
 * RetriveOptionText. It then writes either the off text to the paired switch ID, or "On" to the
 * switch followed by the text to the setting itself.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.Data;
using Norrano.WmiAcpi.PowerManagement;
using Norrano.WmiAcpi.PowerManagement.Data;
using Norrano.WmiAcpi.PowerManagement.Voltage.USB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.WMI
{
    class WmiUsbVoltageRegulator : PowerRegulatorWmiAcpiBase
    {
        /// <summary>
        /// HardwareID is copied only when the singleton reports support.
        /// </summary>
        public WmiUsbVoltageRegulator()
        {
            m_gas1PowerManagemer = UsbVoltageRegulator.Instance;

            IsSupported = m_gas1PowerManagemer.IsSupported;
            if (!IsSupported)
            { return; }

            HardwareID = m_gas1PowerManagemer.HardwareID;
        }

        /// <summary>
        /// Clears the caller's list before the other checks, and returns true only when at least
        /// one configuration converted to a non-null entry.
        /// </summary>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bResult = false;
            List<VoltageConfiguration> listVoltageConfigInfos = null;
            TuningConfigData newTuningConfigData = null;

            if (pCurrentTuningConfigDatas == null)
            { return bResult; }

            if (pCurrentTuningConfigDatas.Count > 0)
            { pCurrentTuningConfigDatas.Clear(); }

            if (!IsSupported)
            { return bResult; }

            if (m_gas1PowerManagemer == null)
            { return bResult; }

            listVoltageConfigInfos = new List<VoltageConfiguration>();
            bResult = RetrieveVoltageConfiguration(ref listVoltageConfigInfos);
            if (!bResult)
            { return bResult; }

            if (listVoltageConfigInfos.Count == 0)
            { return bResult; }

            foreach (VoltageConfiguration item in listVoltageConfigInfos)
            {
                newTuningConfigData = null;
                // A configuration that does not convert leaves the output null and is skipped.
                PowerDataConverter.UsbStringToNumerical(item, out newTuningConfigData);

                if (newTuningConfigData != null)
                {
                    pCurrentTuningConfigDatas.Add(newTuningConfigData);
                }
            }

            bResult = pCurrentTuningConfigDatas.Count > 0;
            return bResult;
        }

        /// <summary>
        /// Each item is handled on its own and bResult is overwritten by every write, so the return
        /// value is the result of the last write performed across all items. An empty list returns
        /// false before the support check.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bResult = false;

            VoltageParameterTypes newVoltageParameterTypes = VoltageParameterTypes.Unknown;
            uint uiApplicationID = 0;
            uint uiSwitchSupportID = 0;
            string strNewOptionText = string.Empty;
            VoltageConfiguration vcTarget = null;

            if (newSaveTuningConfigDatas.Count == 0)
            { return bResult; }

            if (!IsSupported)
            { return bResult; }

            if (m_gas1PowerManagemer == null)
            { return bResult; }

            foreach (SaveTunningConfigData item in newSaveTuningConfigDatas)
            {
                // A negative ApplicationId makes Convert.ToUInt32 throw OverflowException, which
                // this method does not catch.
                uiApplicationID = Convert.ToUInt32(item.ApplicationId);

                newVoltageParameterTypes = VoltageParameterTypes.Unknown;
                // The lookup result does not affect the return value; only a write sets it.
                RetrieveVoltageParameterType(uiApplicationID, out newVoltageParameterTypes);

                switch (newVoltageParameterTypes)
                {
                    case VoltageParameterTypes.String:
                        {
                            if (RetriveOptionText(uiApplicationID, item.CurrentValue, out strNewOptionText))
                            {
                                RetrieveVoltageConfiguration(uiApplicationID, out vcTarget);
                                // The comparison ignores case and uses the invariant culture, so
                                // text that differs from OffText only in case also counts as off.
                                if (String.Compare(strNewOptionText, GAS1PowerConverter.OffText, true, CultureInfo.InvariantCulture) == 0)
                                {
                                    // Off is written to the switch-support ID only, so the
                                    // setting's own value is left as it was; without a
                                    // switch-support ID nothing is written.
                                    if (GAS1PowerConverter.GetSwitchSupportApplicationID(vcTarget, out uiSwitchSupportID))
                                    { bResult = m_gas1PowerManagemer.Write(uiSwitchSupportID, strNewOptionText); }
                                }
                                else
                                {
                                    // The switch is turned on first and the text is written to the
                                    // setting afterwards. The setting write runs even when there
                                    // is no switch-support ID, and its result replaces the switch
                                    // result.
                                    if (GAS1PowerConverter.GetSwitchSupportApplicationID(vcTarget, out uiSwitchSupportID))
                                    { bResult = m_gas1PowerManagemer.Write(uiSwitchSupportID, "On"); }

                                    bResult = m_gas1PowerManagemer.Write(uiApplicationID, strNewOptionText);
                                }
                            }
                        }
                        break;
                    case VoltageParameterTypes.Unknown:
                        break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Turns an option index into the text the WMI regulator expects. The base of the first
        /// value range becomes OffText, and an index inside the last of at most two ranges becomes
        /// the index divided by that range's precision, with one decimal; for example, index 50
        /// with precision 10 gives "5.0". Any other index, or more than two ranges, yields false
        /// with empty text.
        /// </summary>
        protected override bool RetriveOptionText(uint applicationID, uint newOptionIndex, out string newOptionText)
        {
            bool bResult = false;
            int iVoltageConfigFound = 0;
            TuningConfigData targetTuningConfigData = null;
            int iIndexAutoNomalValueRange = 0;
            int iIndexAutoMaximumValueRange = 0;
            double dConvertedSourceValue = 0.0;

            newOptionText = string.Empty;

            bResult = InitChunkItems();
            if (!bResult)
            { return bResult; }

            if (m_voltageConfigurations == null)
            { return bResult; }

            if (m_voltageConfigurations.Count == 0)
            { return bResult; }

            iVoltageConfigFound = VoltageConfigurationFinder.IndexOf(m_voltageConfigurations, applicationID);
            if (iVoltageConfigFound == -1)
            { return bResult; }

            if (m_voltageConfigurations[iVoltageConfigFound].ParameterType != VoltageParameterTypes.String)
            { return bResult; }

            PowerDataConverter.UsbStringToNumerical(m_voltageConfigurations[iVoltageConfigFound], out targetTuningConfigData);

            if (targetTuningConfigData == null)
            { return bResult; }

            if (targetTuningConfigData.ValueRanges.Count == 0)
            { return bResult; }

            // With one range both indexes stay 0, so that range serves as both the off range and
            // the value range. With two ranges, range 0 gives the off base and range 1 gives the
            // value span.
            switch (targetTuningConfigData.ValueRanges.Count)
            {
                case 1:
                    {
                        iIndexAutoNomalValueRange = 0;
                    }
                    break;
                case 2:
                    {
                        iIndexAutoNomalValueRange = 0;
                        iIndexAutoMaximumValueRange = 1;
                    }
                    break;
                default:
                    {
                        iIndexAutoNomalValueRange = -1;
                        iIndexAutoMaximumValueRange = -1;
                    }
                    break;
            }

            if (iIndexAutoMaximumValueRange == -1)
            { return bResult; }

            // An index above the value range's maximum is rejected before any text is built.
            if (newOptionIndex > targetTuningConfigData.ValueRanges[iIndexAutoMaximumValueRange].MaximumValue)
            { return bResult; }

            // The off check comes first, so with a single range its base always means off rather
            // than a voltage.
            if (newOptionIndex == targetTuningConfigData.ValueRanges[iIndexAutoNomalValueRange].BaseValue)
            {
                newOptionText = GAS1PowerConverter.OffText;
            }
            else if (newOptionIndex >= targetTuningConfigData.ValueRanges[iIndexAutoMaximumValueRange].BaseValue &&
                newOptionIndex <= targetTuningConfigData.ValueRanges[iIndexAutoMaximumValueRange].MaximumValue)
            {
                // An index between the off base and the base of the value range matches neither
                // branch and leaves the text empty, which returns false.
                UInt32ToDouble(newOptionIndex, targetTuningConfigData.ValueRanges[iIndexAutoMaximumValueRange].Precision, out dConvertedSourceValue);
                newOptionText = string.Format("{0:0.0}", dConvertedSourceValue);
            }

            if (!string.IsNullOrEmpty(newOptionText) && !string.IsNullOrWhiteSpace(newOptionText))
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Divides the value by the precision, so 33 with precision 10 gives 3.3. A zero value or
        /// zero precision gives 0.0 without dividing.
        /// </summary>
        private void UInt32ToDouble(UInt32 sourceValue, UInt32 sourcePrecisionValue, out double destinationValue)
        {
            double dSourceValue = 0.0;
            double dSourcePrecisionValue = 0.0;
            destinationValue = 0.0;

            if (sourceValue == 0.0)
            { return; }

            if (sourcePrecisionValue == 0.0)
            { return; }

            dSourceValue = Convert.ToDouble(sourceValue);
            dSourcePrecisionValue = Convert.ToDouble(sourcePrecisionValue);
            destinationValue = dSourceValue / dSourcePrecisionValue;
        }
    }
}
