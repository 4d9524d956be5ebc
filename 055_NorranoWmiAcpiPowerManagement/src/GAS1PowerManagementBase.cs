using System;
using System.Collections.Generic;
using System.Management;

using Norrano.WmiAcpi.PowerManagement.Data;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// Base of the three GSA1_ACPIMethod power regulators (VoltageRegulator, UsbVoltageRegulator,
    /// FaultProtectionRegulator): the EZV* firmware methods (hardware
    /// id, UI info text, item text, voltage value) as 032's GAS1PCIeDetectionBase calls them, and
    /// the turning of their "name:capability:type:default:..." UI text into VoltageConfiguration
    /// entries.
    /// </summary>
    public abstract class GAS1PowerManagementBase : GAS1AcpiMethodBase
    {
        #region Constants

        protected const string TXT_METHOD_GET_HARDWARE_ID = "EZVGetHwId";
        protected const string TXT_METHOD_GET_UI_INFO = "EZVGetUIInfo";
        protected const string TXT_METHOD_GET_ITEM = "EZVGetItem";
        protected const string TXT_METHOD_SET_ITEM = "EZVSetItem";
        protected const string TXT_METHOD_GET_VOLTAGE = "EZVGetVoltage";
        protected const string TXT_METHOD_SET_VOLTAGE = "EZVSetVoltage";

        protected const string TXT_PARAMETER_ID = "Id";
        protected const string TXT_PARAMETER_VALUE = "Value";

        /// <summary>
        /// Capability bit of the EZV* methods (the same bit 032 checks before calling them).
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 0x00002000;

        /// <summary>
        /// Bit 0 of an item's capability: the item can be written (placements: "1 -> R/W").
        /// </summary>
        protected const int VAL_ITEM_CAPABILITY_WRITABLE = 0x01;

        /// <summary>
        /// Switch item of the CPU Vcore (item 5 + 0x80000000) and the first DDR5 rail (DIMM0 VDD).
        /// </summary>
        protected const uint VAL_APPLICATION_ID_VCORE_SWITCH = 0x80000005;
        protected const uint VAL_APPLICATION_ID_DDR5_DIMM0_VDD = 0x00010001;

        #endregion

        protected GAS1PowerManagementBase() : base()
        {
            HardwareID = 0;
            IsVCoreMask = false;
            IsDDRVoltEditable = false;
        }

        #region Properties

        public uint HardwareID { get; protected set; }

        /// <summary>
        /// The CPU Vcore items are left out of the list read.
        /// </summary>
        public bool IsVCoreMask { get; protected set; }

        /// <summary>
        /// The DDR5 rails may be written; when false they are read-only.
        /// </summary>
        public bool IsDDRVoltEditable { get; protected set; }

        #endregion

        #region Public Methods

        public abstract bool Read(ref List<VoltageConfiguration> pCurrentVoltageConfigurations);

        public abstract bool Write(uint applicationID, int newValue);

        public abstract bool Write(uint applicationID, string newText);

        #endregion

        #region Firmware methods

        protected void RetrieveHardwareID(out uint pHardwareID)
        {
            try
            {
                RetrieveDataFromBios(TXT_METHOD_GET_HARDWARE_ID, out pHardwareID);
            }
            catch
            {
                pHardwareID = 0;
            }
        }

        /// <summary>
        /// UI text of one item; empty when the board does not expose it or the call fails.
        /// </summary>
        protected void RetrieveUIInfoEx(uint applicationID, out string pCurrentTextToken)
        {
            pCurrentTextToken = string.Empty;

            try
            {
                ManagementBaseObject outParameters = InvokeItemMethod(TXT_METHOD_GET_UI_INFO, applicationID, null);
                if (outParameters != null)
                {
                    pCurrentTextToken = Convert.ToString(outParameters[TXT_PARAMETER_VALUE]);
                }
            }
            catch
            {
                pCurrentTextToken = string.Empty;
            }
        }

        protected void RetrieveItem(uint applicationID, out string pCurrentTextToken)
        {
            pCurrentTextToken = string.Empty;

            ManagementBaseObject outParameters = InvokeItemMethod(TXT_METHOD_GET_ITEM, applicationID, null);
            if (outParameters != null)
            {
                pCurrentTextToken = Convert.ToString(outParameters[TXT_PARAMETER_VALUE]);
            }
        }

        protected void UpdateItem(uint applicationID, string newText)
        {
            if (string.IsNullOrEmpty(newText) || string.IsNullOrWhiteSpace(newText))
            {
                return;
            }

            InvokeItemMethod(TXT_METHOD_SET_ITEM, applicationID, newText);
        }

        protected void RetrieveVoltage(uint applicationID, out int pCurrentValue)
        {
            pCurrentValue = 0;

            ManagementBaseObject outParameters = InvokeItemMethod(TXT_METHOD_GET_VOLTAGE, applicationID, null);
            if (outParameters != null)
            {
                pCurrentValue = Convert.ToInt32(outParameters[TXT_PARAMETER_VALUE]);
            }
        }

        protected void UpdateVoltage(uint applicationID, int newValue)
        {
            InvokeItemMethod(TXT_METHOD_SET_VOLTAGE, applicationID, newValue);
        }

        /// <summary>
        /// Calls one EZV* method of this instance with Id (and Value when given); null when no
        /// instance name is known. Firmware errors reach the caller.
        /// </summary>
        private ManagementBaseObject InvokeItemMethod(string methodName, uint applicationID, object newValue)
        {
            if (string.IsNullOrEmpty(InstanceName) || string.IsNullOrWhiteSpace(InstanceName))
            {
                return null;
            }

            string instancePath = string.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
            ManagementObject managementObject = new ManagementObject(WmiNamespace, instancePath, null);

            ManagementBaseObject inParameters = managementObject.GetMethodParameters(methodName);
            // The WMI Id is signed; item ids such as 0x80000005 keep their bits.
            inParameters[TXT_PARAMETER_ID] = unchecked((int)applicationID);
            if (newValue != null)
            {
                inParameters[TXT_PARAMETER_VALUE] = newValue;
            }

            return managementObject.InvokeMethod(methodName, inParameters, null);
        }

        #endregion

        #region Checks

        /// <summary>
        /// True when the firmware gives a titled UI text for at least one item of the layout (or
        /// one of its dependent items).
        /// </summary>
        protected bool CheckAnyVoltageTitleExist(List<VoltageDeviceDescription> sourceDescriptions)
        {
            if (sourceDescriptions == null || sourceDescriptions.Count == 0)
            {
                return false;
            }

            foreach (VoltageDeviceDescription description in sourceDescriptions)
            {
                if (CheckVoltageTitleExist(description.ApplicationID))
                {
                    return true;
                }

                foreach (VoltageDeviceDependentDescription dependentItem in description.DependentItems)
                {
                    if (CheckVoltageTitleExist(dependentItem.ApplicationID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The Vcore is masked when the firmware describes its switch item as not writable.
        /// </summary>
        protected bool CheckVCoreMask()
        {
            VoltageConfiguration switchConfiguration = null;

            RetrieveUIConfiguration(VAL_APPLICATION_ID_VCORE_SWITCH, out switchConfiguration);
            if (switchConfiguration == null)
            {
                return false;
            }

            return (switchConfiguration.Capability & VAL_ITEM_CAPABILITY_WRITABLE) == 0;
        }

        /// <summary>
        /// The DDR5 rails are editable when the firmware describes the first one as writable (the
        /// caller holds the SMBus lock, as the firmware reads the DIMM's PMIC).
        /// </summary>
        protected bool CheckDDRVoltEditable()
        {
            VoltageConfiguration ddrConfiguration = null;

            RetrieveUIConfiguration(VAL_APPLICATION_ID_DDR5_DIMM0_VDD, out ddrConfiguration);
            if (ddrConfiguration == null)
            {
                return false;
            }

            return (ddrConfiguration.Capability & VAL_ITEM_CAPABILITY_WRITABLE) == VAL_ITEM_CAPABILITY_WRITABLE;
        }

        /// <summary>
        /// True when targetApplicationID stands in the layout both as an item of its own and as a
        /// dependent item of another one.
        /// </summary>
        protected bool CheckVoltageDuplicate(uint targetApplicationID, List<VoltageDeviceDescription> sourceDescriptions)
        {
            bool bOwnItem = false;
            bool bDependentItem = false;

            if (sourceDescriptions == null || sourceDescriptions.Count == 0)
            {
                return false;
            }

            foreach (VoltageDeviceDescription description in sourceDescriptions)
            {
                if (description.ApplicationID == targetApplicationID)
                {
                    bOwnItem = true;
                    continue;
                }

                foreach (VoltageDeviceDependentDescription dependentItem in description.DependentItems)
                {
                    if (dependentItem.ApplicationID == targetApplicationID)
                    {
                        bDependentItem = true;
                    }
                }
            }

            return bOwnItem && bDependentItem;
        }

        #endregion

        #region Configurations

        /// <summary>
        /// The mode switch (Auto, Static, Dynamic Offset) of an item with switch support: its UI
        /// text and current choice, under the switch id (item id + 0x80000000).
        /// </summary>
        protected bool RetrieveSwitchTypeVoltageConfiguration(VoltageDeviceDescription sourceDescription, out VoltageConfiguration pSwitchConfiguration)
        {
            uint switchApplicationID = 0;
            string currentText = string.Empty;

            pSwitchConfiguration = null;

            if (sourceDescription == null)
            {
                return false;
            }

            if (!GAS1PowerConverter.GetSwitchSupportApplicationID(sourceDescription, out switchApplicationID))
            {
                return false;
            }

            RetrieveUIConfiguration(switchApplicationID, out pSwitchConfiguration);
            if (pSwitchConfiguration == null || pSwitchConfiguration.ParameterType != VoltageParameterTypes.String)
            {
                pSwitchConfiguration = null;
                return false;
            }

            pSwitchConfiguration.ApplicationID = switchApplicationID;
            pSwitchConfiguration.ApplicationID4Relative = sourceDescription.ApplicationID;
            pSwitchConfiguration.ConfigurationType = sourceDescription.Type;

            RetrieveItem(switchApplicationID, out currentText);
            pSwitchConfiguration.StringParameter.Current = currentText.Trim();

            return true;
        }

        /// <summary>
        /// An item whose UI text is of string type, with its current choice.
        /// </summary>
        protected bool RetrieveStringTypeVoltageConfiguration(VoltageDeviceDescription sourceDescription, string sourceTextWithColon, out VoltageConfiguration pVoltageConfiguration)
        {
            string currentText = string.Empty;

            pVoltageConfiguration = null;

            if (sourceDescription == null)
            {
                return false;
            }

            VoltageConfigurationConverter.To(sourceTextWithColon, out pVoltageConfiguration);
            if (pVoltageConfiguration == null)
            {
                return false;
            }

            pVoltageConfiguration.ApplicationID = sourceDescription.ApplicationID;
            pVoltageConfiguration.ConfigurationType = sourceDescription.Type;

            RetrieveItem(sourceDescription.ApplicationID, out currentText);
            pVoltageConfiguration.StringParameter.Current = currentText.Trim();

            return true;
        }

        /// <summary>
        /// An item whose UI text is numerical, with its current value, followed by its dependent
        /// items (e.g. the Dynamic Offset of the Vcore) that the firmware describes.
        /// </summary>
        protected bool RetrieveNumericalTypeVoltageConfiguration(VoltageDeviceDescription sourceDescription, string sourceTextWithColon, ref List<VoltageConfiguration> pVoltageConfigurations)
        {
            VoltageConfiguration voltageConfiguration = null;
            int currentValue = 0;

            if (pVoltageConfigurations == null || sourceDescription == null)
            {
                return false;
            }

            VoltageConfigurationConverter.To(sourceTextWithColon, out voltageConfiguration);
            if (voltageConfiguration == null || voltageConfiguration.ParameterType != VoltageParameterTypes.Numerical)
            {
                return false;
            }

            voltageConfiguration.ApplicationID = sourceDescription.ApplicationID;
            voltageConfiguration.ConfigurationType = sourceDescription.Type;
            voltageConfiguration.NumericalParameter.Unit = sourceDescription.Unit;
            if (sourceDescription.Attribute.MainItem.Status)
            {
                voltageConfiguration.NumericalParameter.OperationMode = ToOperationMode(sourceDescription.Attribute.MainItem.ModeText);
            }

            RetrieveVoltage(sourceDescription.ApplicationID, out currentValue);
            voltageConfiguration.NumericalParameter.Current = currentValue;

            pVoltageConfigurations.Add(voltageConfiguration);

            RetrieveNumericalTypeVoltageConfiguration4DependentItems(sourceDescription, ref pVoltageConfigurations);

            return true;
        }

        /// <summary>
        /// The numerical dependent items of an item, each with its current value; true when at
        /// least one was added.
        /// </summary>
        protected bool RetrieveNumericalTypeVoltageConfiguration4DependentItems(VoltageDeviceDescription sourceDescription, ref List<VoltageConfiguration> pVoltageConfigurations)
        {
            int originalCount = 0;

            if (pVoltageConfigurations == null || sourceDescription == null)
            {
                return false;
            }

            originalCount = pVoltageConfigurations.Count;

            foreach (VoltageDeviceDependentDescription dependentItem in sourceDescription.DependentItems)
            {
                VoltageConfiguration voltageConfiguration = null;
                int currentValue = 0;

                RetrieveUIConfiguration(dependentItem.ApplicationID, out voltageConfiguration);
                if (voltageConfiguration == null || voltageConfiguration.ParameterType != VoltageParameterTypes.Numerical)
                {
                    continue;
                }

                voltageConfiguration.ApplicationID = dependentItem.ApplicationID;
                voltageConfiguration.ApplicationID4Relative = sourceDescription.ApplicationID;
                voltageConfiguration.ConfigurationType = sourceDescription.Type;
                voltageConfiguration.NumericalParameter.Unit = sourceDescription.Unit;
                voltageConfiguration.NumericalParameter.OperationMode = ToOperationMode(dependentItem.ModeText);

                RetrieveVoltage(dependentItem.ApplicationID, out currentValue);
                voltageConfiguration.NumericalParameter.Current = currentValue;

                pVoltageConfigurations.Add(voltageConfiguration);
            }

            return pVoltageConfigurations.Count > originalCount;
        }

        #endregion

        #region Helpers

        private bool CheckVoltageTitleExist(uint applicationID)
        {
            VoltageConfiguration voltageConfiguration = null;

            RetrieveUIConfiguration(applicationID, out voltageConfiguration);

            return voltageConfiguration != null && !string.IsNullOrWhiteSpace(voltageConfiguration.Name);
        }

        private void RetrieveUIConfiguration(uint applicationID, out VoltageConfiguration pVoltageConfiguration)
        {
            string uiText = string.Empty;

            pVoltageConfiguration = null;

            RetrieveUIInfoEx(applicationID, out uiText);
            if (string.IsNullOrEmpty(uiText) || string.IsNullOrWhiteSpace(uiText))
            {
                return;
            }

            try
            {
                VoltageConfigurationConverter.To(uiText, out pVoltageConfiguration);
            }
            catch
            {
                pVoltageConfiguration = null;
            }
        }

        private static VoltageOperationModes ToOperationMode(string modeText)
        {
            VoltageOperationModes operationMode = VoltageOperationModes.Unknown;

            VoltageOperationModeConverter.GetOperationMode(modeText, out operationMode);

            return operationMode;
        }

        #endregion
    }
}
