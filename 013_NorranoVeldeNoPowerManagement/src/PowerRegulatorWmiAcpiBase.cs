using System;
using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.Data;
using Norrano.WmiAcpi.PowerManagement;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// Base of the regulators that go through the BIOS (the GSA1 WMI ACPI methods of 055):
    /// m_gas1PowerManagemer reads the board's voltage configurations and writes a value (a number)
    /// or an option (a text) by application ID. Read turns every configuration into a tuning item
    /// (PowerDataConverter); Write sends numbers as numbers and option indexes as their text.
    /// </summary>
    public abstract class PowerRegulatorWmiAcpiBase : PowerManagementBase
    {
        protected GAS1PowerManagementBase m_gas1PowerManagemer;

        /// <summary>The configurations read last (InitChunkItems).</summary>
        protected List<VoltageConfiguration> m_voltageConfigurations;

        public uint HardwareID { get; protected set; }

        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            List<VoltageConfiguration> configurations = new List<VoltageConfiguration>();
            TuningConfigData tuningConfigData = null;

            if (pCurrentTuningConfigDatas == null) { return false; }
            if (pCurrentTuningConfigDatas.Count > 0) { pCurrentTuningConfigDatas.Clear(); }
            if (!IsSupported || m_gas1PowerManagemer == null) { return false; }
            if (!RetrieveVoltageConfiguration(ref configurations)) { return false; }

            foreach (VoltageConfiguration configuration in configurations)
            {
                if (PowerDataConverter.ToTuningConfigData(configuration, out tuningConfigData))
                {
                    pCurrentTuningConfigDatas.Add(tuningConfigData);
                }
            }

            return pCurrentTuningConfigDatas.Count > 0;
        }

        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool result = false;
            VoltageParameterTypes parameterType = VoltageParameterTypes.Unknown;
            uint applicationId = 0;
            string optionText = string.Empty;
            int value = 0;

            if (newSaveTuningConfigDatas == null || newSaveTuningConfigDatas.Count == 0) { return result; }
            if (!IsSupported || m_gas1PowerManagemer == null) { return result; }

            foreach (SaveTunningConfigData saveTuningConfigData in newSaveTuningConfigDatas)
            {
                applicationId = Convert.ToUInt32(saveTuningConfigData.ApplicationId);
                if (!RetrieveVoltageParameterType(applicationId, out parameterType)) { continue; }

                if (parameterType == VoltageParameterTypes.Numerical)
                {
                    value = CheckAnyNegativeValueInValueRange(applicationId)
                        ? PowerDataConverter.RestoreValue4NegativeRange(saveTuningConfigData.CurrentValue)
                        : Convert.ToInt32(saveTuningConfigData.CurrentValue);
                    if (!CheckOutofValueRange(applicationId, value))
                    {
                        result = m_gas1PowerManagemer.Write(applicationId, value);
                    }
                }
                else if (parameterType == VoltageParameterTypes.String)
                {
                    if (RetriveOptionText(applicationId, saveTuningConfigData.CurrentValue, out optionText))
                    {
                        result = m_gas1PowerManagemer.Write(applicationId, optionText);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the board's configurations into m_voltageConfigurations.
        /// </summary>
        protected bool InitChunkItems()
        {
            List<VoltageConfiguration> configurations = new List<VoltageConfiguration>();

            if (!RetrieveVoltageConfiguration(ref configurations)) { return false; }
            m_voltageConfigurations = configurations;
            return true;
        }

        protected bool RetrieveVoltageConfiguration(ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
        {
            if (pCurrentVoltageConfigurations == null || m_gas1PowerManagemer == null) { return false; }

            try
            {
                return m_gas1PowerManagemer.Read(ref pCurrentVoltageConfigurations);
            }
            catch
            {
                return false;
            }
        }

        protected bool RetrieveVoltageConfiguration(uint applicationID, out VoltageConfiguration pVoltageConfiguration)
        {
            int found = -1;
            pVoltageConfiguration = null;

            if (!InitChunkItems()) { return false; }
            found = VoltageConfigurationFinder.IndexOf(m_voltageConfigurations, applicationID);
            if (found < 0) { return false; }
            pVoltageConfiguration = m_voltageConfigurations[found];
            return true;
        }

        protected bool RetrieveVoltageParameterType(uint applicationID, out VoltageParameterTypes pParameterType)
        {
            VoltageConfiguration configuration = null;
            pParameterType = VoltageParameterTypes.Unknown;

            if (!RetrieveVoltageConfiguration(applicationID, out configuration)) { return false; }
            pParameterType = configuration.ParameterType;
            return true;
        }

        /// <summary>
        /// The text of option newOptionIndex of a text (String) configuration.
        /// </summary>
        protected virtual bool RetriveOptionText(uint applicationID, uint newOptionIndex, out string newOptionText)
        {
            VoltageConfiguration configuration = null;
            newOptionText = string.Empty;

            if (!RetrieveVoltageConfiguration(applicationID, out configuration)) { return false; }
            if (configuration.ParameterType != VoltageParameterTypes.String || configuration.StringParameter == null) { return false; }
            if (newOptionIndex >= configuration.StringParameter.Options.Count) { return false; }

            newOptionText = configuration.StringParameter.Options[(int)newOptionIndex];
            return !string.IsNullOrWhiteSpace(newOptionText);
        }

        /// <summary>
        /// True when a range segment of the numerical configuration goes below zero (its values
        /// are then carried in two's complement, see PowerDataConverter).
        /// </summary>
        protected bool CheckAnyNegativeValueInValueRange(uint applicationID)
        {
            VoltageConfiguration configuration = null;

            if (!RetrieveVoltageConfiguration(applicationID, out configuration)) { return false; }
            if (configuration.NumericalParameter == null) { return false; }
            return configuration.NumericalParameter.Range.Exists(segment => segment.Minimum < 0);
        }

        /// <summary>
        /// True when the value lies in no range segment of the numerical configuration.
        /// </summary>
        protected bool CheckOutofValueRange(uint applicationID, int newValue)
        {
            VoltageConfiguration configuration = null;

            if (!RetrieveVoltageConfiguration(applicationID, out configuration)) { return true; }
            if (configuration.NumericalParameter == null) { return true; }
            return !configuration.NumericalParameter.Range.Exists(segment => newValue >= segment.Minimum && newValue <= segment.Maximum);
        }
    }
}
