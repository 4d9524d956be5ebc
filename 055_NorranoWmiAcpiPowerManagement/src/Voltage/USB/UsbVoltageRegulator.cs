/*
 * Exposes USB voltage items through the GAS1 power-management calls, as a lazily created single
 * instance. The constructor reads the instance name and capability, and only when the capability
 * mask is fully set does it read the hardware ID and ask a board-specific placement for the USB
 * item descriptions. The placement is chosen from the processor vendor and the Intel code name.
 * Read fetches each described item's UI text, converts it to a VoltageConfiguration and keeps only
 * string-type items whose current value can be settled. The Write overloads pass a number or text
 * to UpdateVoltage or UpdateItem for one application ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.WmiAcpi.PowerManagement.Data;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.USB
{
    public class UsbVoltageRegulator : GAS1PowerManagementBase
    {
        #region Definition
        /// <summary>
        /// Shared instance; Instance creates it on first access and returns the same object
        /// afterwards.
        /// </summary>
        private static UsbVoltageRegulator m_instance = null;
        #endregion

        #region Fields
        /// <summary>
        /// Item descriptions chosen for this board in the constructor; it stays null when the
        /// capability check fails and empty when no placement matches, and Read returns false in
        /// both cases.
        /// </summary>
        private List<VoltageDeviceDescription> m_voltageConfigurations;
        #endregion

        #region Constructor
        public UsbVoltageRegulator()
        {
            uint dwCapability = 0;
            bool bReservedFlag = false;
            string strInstanceName = string.Empty;
            uint dwHardwareID = 0;

            RetrieveInstanceName(out bReservedFlag, out strInstanceName);
            InstanceName = strInstanceName;

            RetrieveCapability(out dwCapability);
            Capability = dwCapability;

            // Support needs every bit of VAL_CAPABILITY_MASK set in Capability; if any is missing
            // the constructor returns before the hardware ID and descriptions are read, so every
            // later call sees IsSupported false.
            IsSupported = (Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK;
            if (!IsSupported)
            {
                return;
            }

            RetrieveHardwareID(out dwHardwareID);
            HardwareID = dwHardwareID;

            m_voltageConfigurations = new List<VoltageDeviceDescription>();
            InitVoltageDeviceDescriptions(ref m_voltageConfigurations);
        }
        #endregion

        #region Properties
        public static UsbVoltageRegulator Instance
        {
            // On first access the constructor runs and its result is stored; later accesses return
            // that stored object without repeating the capability and description lookups.
            get { return m_instance ?? (m_instance = new UsbVoltageRegulator()); }
        }
        #endregion

        #region Methods
        public override bool Read(ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
        {
            bool bResult = false;
            string strBufferData = string.Empty;
            string strText = string.Empty;
            double dValue = 0;
            uint dwSwitchApplicationID = 0;
            bool bVoltageReadFail = false;  // Assume to have all read good results first, and check if there is any bad read occurs
            // If there is, we will remove this voltage configuration at last.

            if (pCurrentVoltageConfigurations == null)
            {
                return bResult;
            }

            // The caller's list is emptied first, so on every false return below it comes back
            // empty rather than holding an earlier read.
            if (pCurrentVoltageConfigurations.Count > 0)
            {
                pCurrentVoltageConfigurations.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            if (m_voltageConfigurations == null)
            {
                return bResult;
            }
            if (m_voltageConfigurations.Count == 0)
            {
                return bResult;
            }

            foreach (VoltageDeviceDescription voltageDeviceDescription in m_voltageConfigurations)
            {
                strBufferData = null;

                RetrieveUIInfoEx(voltageDeviceDescription.ApplicationID, out strBufferData);

                // A blank or whitespace buffer means no UI data for this item, so the description
                // is skipped and produces no entry.
                if (!string.IsNullOrEmpty(strBufferData) && !string.IsNullOrWhiteSpace(strBufferData))
                {
                    VoltageConfiguration voltageConfiguration = null;

                    VoltageConfigurationConverter.To(strBufferData, out voltageConfiguration);
                    if (voltageConfiguration != null)
                    {
                        // Fill in some missing fields
                        voltageConfiguration.ApplicationID = voltageDeviceDescription.ApplicationID;
                        voltageConfiguration.ConfigurationType = voltageDeviceDescription.Type;
                        try
                        {
                            // Reset per item so a failure on an earlier item does not exclude this
                            // one.
                            bVoltageReadFail = false;
                            // Recheck the string content by its switch application ID
                            switch (voltageConfiguration.ParameterType)
                            {
                                case VoltageParameterTypes.String:
                                    //Turn off some unused items like vUSB_3_3_DUAL, vBMC_Common and vUSBC
                                    if (GAS1PowerConverter.GetSwitchSupportApplicationID(voltageConfiguration, out dwSwitchApplicationID))
                                    {
                                        // The item is linked to a switch item whose text decides
                                        // the value; without a switch ID the entry is kept with
                                        // whatever Current the converter parsed.
                                        RetrieveItem(dwSwitchApplicationID, out strText);
                                        // The match ignores case under the invariant culture, so a
                                        // switch reading in any casing of OffText sets this item's
                                        // Current to the switch's own text.
                                        if (string.Compare(strText, GAS1PowerConverter.OffText, true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            voltageConfiguration.StringParameter.Current = strText;
                                        }
                                        else
                                        {
                                            RetrieveItem(voltageDeviceDescription.ApplicationID, out strText);
                                            // The item's own text is kept only if it parses as a
                                            // number under the current culture after trimming: for
                                            // " 1.05 " Current becomes "1.05", while non-numeric
                                            // text leaves Current as the converter set it.
                                            if (double.TryParse(strText.Trim(), out dValue))
                                            {
                                                voltageConfiguration.StringParameter.Current = strText.Trim();
                                            }
                                        }
                                    }
                                    break;
                                case VoltageParameterTypes.Numerical:
                                default:
                                    // Numerical and any other parameter types are not published by
                                    // this regulator: they are flagged as failed and left out of
                                    // the result.
                                    bVoltageReadFail = true;
                                    break;
                            }
                        }
                        catch
                        {
                            // Any exception from the switch or item lookups drops only this item;
                            // the loop continues with the next description.
                            bVoltageReadFail = true;
                        }

                        // Add into the current collection
                        if (!bVoltageReadFail)
                        {
                            pCurrentVoltageConfigurations.Add(voltageConfiguration);
                        }
                    }
                }
            }

            // True only when at least one item survived; every description being blank, unparsable
            // or non-string gives false with an empty list.
            bResult = pCurrentVoltageConfigurations.Count > 0;
            return bResult;
        }

        /// <summary>
        /// Sends an integer value for one application ID through UpdateVoltage; false when
        /// unsupported or when the update throws, true otherwise, with no range check on newValue
        /// here.
        /// </summary>
        public override bool Write(uint applicationID, int newValue)
        {
            bool bResult = false;

            if (!IsSupported)
            {
                return bResult;
            }

            try
            {
                UpdateVoltage(applicationID, newValue);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Text counterpart of Write(uint, int): null, empty or whitespace text is refused before
        /// UpdateItem is called, and an exception from UpdateItem becomes false.
        /// </summary>
        public override bool Write(uint applicationID, string newText)
        {
            bool bResult = false;

            if (!IsSupported)
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(newText) || string.IsNullOrWhiteSpace(newText))
            {
                return bResult;
            }

            try
            {
                UpdateItem(applicationID, newText);
                bResult = true;
            }
            catch (Exception ex)
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Clears the list and picks descriptions by processor vendor; only Intel processors get
        /// USB items here, so AMD and unknown vendors leave the list empty.
        /// </summary>
        private void InitVoltageDeviceDescriptions(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            ProcessorVendors enumProcessorVendor = ProcessorVendors.GenuineIntel;
            uint dwProcessorSignature = 0;

            if (pVoltageDeviceDescriptions == null)
            {
                return;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enumProcessorVendor, out dwProcessorSignature);
            switch (enumProcessorVendor)
            {
                //  Z370 USB Voltage
                case ProcessorVendors.GenuineIntel:
                    InitIntelVoltageDeviceDescriptions(dwProcessorSignature, ref pVoltageDeviceDescriptions);
                    break;

                case ProcessorVendors.AuthenticAMD:
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the processor signature to an Intel code name; the five listed families share the
        /// USB Z370 placement, named with its full USB namespace path, while any other code name or
        /// a zero signature leaves the list empty.
        /// </summary>
        private void InitIntelVoltageDeviceDescriptions(uint processorSignature, ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            IntelCodeNames enumIntelCodeName = IntelCodeNames.Unknown;
            EasyVoltagePlacementManagementBase instanceVoltagePlacement = null;

            if (pVoltageDeviceDescriptions == null)
            {
                return;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            if (processorSignature == 0)
            {
                return;
            }

            IntelCPUParser.ToCodeName(processorSignature, out enumIntelCodeName);

            switch (enumIntelCodeName)
            {
                case IntelCodeNames.CoffeeLake_S:
                case IntelCodeNames.CoffeeLake_R:
                case IntelCodeNames.CometLake_S:
                case IntelCodeNames.RocketLake_S:
                case IntelCodeNames.Alder_Lake_S:
                    instanceVoltagePlacement = new USB.Intel.CoffeeLake.Z370VoltagePlacement();
                    break;
                default:
                    instanceVoltagePlacement = null;
                    break;
            }

            if (instanceVoltagePlacement == null)
            {
                return;
            }

            instanceVoltagePlacement.Read(ref pVoltageDeviceDescriptions);
        }
        #endregion
    }
}
