using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Processor;

using IntelMbIdentification = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using AmdMbIdentification = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using IntelMbIdentifier = Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using AmdMbIdentifier = Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// The fan control of boards identified by a 16-bit health number (the generation before
    /// SmartGuardianFanControl's 64-bit group numbers): one FanCooler, picked at construction by
    /// the processor vendor and the board's health number, serves every call; the calibration
    /// flag is the shared registry value (SmartGuardianFanControlCalibrationStatus). The remoting
    /// FanControlWrapper publishes it as EnvironmentControl/FanControl.
    /// </summary>
    public class FanControl : IFanControl
    {
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        private FanCooler m_fanManager;

        public FanControl()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }

        public string ProductName { get; protected set; }

        public int FanControlCount
        {
            get { return m_fanManager.FanControlCount; }
        }

        public int FanCount
        {
            get { return m_fanManager.FanTachometerInputCount; }
        }

        public int TemperatureCount
        {
            get { return m_fanManager.TemperatureInputCount; }
        }

        public int MaxPwmValue
        {
            get { return m_fanManager.MaxPwmValue; }
        }

        public bool IsSupported
        {
            get { return m_fanManager.IsSupported; }
        }

        public bool UsingExtendedTemperature
        {
            get { return m_fanManager.UsingExtendedTemperature; }
            set { m_fanManager.UsingExtendedTemperature = value; }
        }

        /// <summary>
        /// The board's health number (its group number masked by MotherboardHealthIdentifierMask);
        /// 0 when the processor is too old for board identification.
        /// </summary>
        public uint HealthNumber { get; protected set; }

        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            m_fanManager.SetProtectValue(fanControlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfig);
        }

        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfig);
        }

        /// <summary>
        /// The last curve segment whose start temperature is below the reading, scanning from the
        /// end; segment 0 is the fallback (starts 30, 50, 70: a reading of 60 gives 1, so does 70).
        /// </summary>
        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex)
        {
            pSmartGuardianFanConfigIndex = 0;

            for (int smartGuardianFanConfigIndex = smartGuardianFanConfigs.Count - 1; smartGuardianFanConfigIndex > 0; smartGuardianFanConfigIndex--)
            {
                if (currentTemperature > smartGuardianFanConfigs[smartGuardianFanConfigIndex].TemperatureLimitValueOfFanStart)
                {
                    pSmartGuardianFanConfigIndex = smartGuardianFanConfigIndex;
                    break;
                }
            }
        }

        public void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            m_fanManager.SetFanSpeedFixedMode(fanControlIndex, pwmPercentage);
        }

        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            return m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
        }

        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            m_fanManager.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        public void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);
        }

        public void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        public void ResetCalibrationPwm()
        {
            m_fanManager.ResetCalibrationPwm();
        }

        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            m_fanManager.ConvertPwm2Percetage(dutyCycle, out dutyCyclePercetage);
        }

        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            m_fanManager.ConvertPercetage2Pwm(dutyCyclePercetage, out dutyCycle);
        }

        public void EnableCalibrateStatus(bool bEnable)
        {
            SmartGuardianFanControlCalibrationStatus.Instance.Enable(bEnable);
        }

        public bool IsEnableCalibrateStatus()
        {
            return SmartGuardianFanControlCalibrationStatus.Instance.IsEnable();
        }

        public void GetCpuFanSpeed(out float fanSpeed)
        {
            m_fanManager.GetCpuFanSpeed(out fanSpeed);
        }

        public void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            m_fanManager.GetFanSpeed(fanIndex, out fanSpeed);
        }

        public void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            m_fanManager.GetFanSpeed(fanIndex, bSwitchFanIndex, out fanSpeed);
        }

        public void GetFanDisplayName(int fanIndex, out string displayName)
        {
            m_fanManager.GetFanDisplayName(fanIndex, out displayName);
        }

        public void GetFanControlDisplayName(int fanControlIndex, out string displayName)
        {
            m_fanManager.GetFanControlDisplayName(fanControlIndex, out displayName);
        }

        public void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            m_fanManager.GetTemperature(temperatureIndex, out targetTemperature);
        }

        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            m_fanManager.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
        }

        /// <summary>
        /// Whether the fan control needs the software to watch it (the FanCooler's software
        /// operation mode: every chip channel; H2RAM channels run on their own).
        /// </summary>
        public bool IsRequireSoftwareMonitor(int fanControlIndex)
        {
            return m_fanManager.IsSoftwareOperationMode(fanControlIndex);
        }

        /// <summary>
        /// Stopped only if the fan reads 0 both by fan index and by the switched fan index.
        /// </summary>
        public bool IsFanStop(int fanControlIndex)
        {
            float fanSpeed = 0.0f;

            m_fanManager.GetFanSpeed(fanControlIndex, out fanSpeed);
            if (fanSpeed == 0.0f)
            {
                m_fanManager.GetFanSpeed(fanControlIndex, true, out fanSpeed);
            }

            return (fanSpeed == 0.0f);
        }

        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            m_fanManager.GetTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }

        /// <summary>
        /// Intel processors get an Intel regulator, every other vendor the AMD one.
        /// </summary>
        private void InitObjects(string productName)
        {
            ProcessorVendors enProcessorVendor;
            uint dwProcessorSignature;

            this.ProductName = productName;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enProcessorVendor, out dwProcessorSignature);

            if (enProcessorVendor == ProcessorVendors.Intel)
            {
                InitIntelObjects(dwProcessorSignature);
            }
            else
            {
                InitAmdObjects();
            }
        }

        /// <summary>
        /// Processors before signature 0x30780 have no board identification: the generic
        /// regulator. Otherwise the health number picks the board's regulator (the reverse-arranged
        /// one where the identifier says so); a number the identifier doesn't know, the generic one.
        /// </summary>
        private void InitIntelObjects(uint processorSignature)
        {
            uint motherboardGroupNumber = 0;
            IntelMbIdentification.MotherboardHealthIdentification healthId = 0;
            IntelMbIdentifier.MotherboardHealthIdentifier identifier;

            if (processorSignature >= 0x00030780)
            {
                identifier = IntelMbIdentifier.MotherboardHealthIdentifier.Instance;
                identifier.GetGroupNumber(out motherboardGroupNumber, true);

                this.HealthNumber = Mainboard.GroupNumber.MotherboardHealthIdentifierMask.ToHealthNumber(motherboardGroupNumber);
                if (identifier.IsSupport(this.HealthNumber))
                {
                    healthId = (IntelMbIdentification.MotherboardHealthIdentification)this.HealthNumber;
                }

                if (healthId == 0)
                {
                    m_fanManager = new Intel.FanGenericRegulator();
                }
                else if (!identifier.IsReverseArrangement(healthId))
                {
                    m_fanManager = new Intel.FanRegulator(healthId);
                }
                else
                {
                    m_fanManager = new Intel.FanReverseArrangementRegulator(healthId);
                }
            }
            else
            {
                m_fanManager = new Intel.FanGenericRegulator();
            }

            m_fanManager.UsingExtendedTemperature = false;
        }

        /// <summary>
        /// The AMD regulator of the board's health number; a number the identifier doesn't know,
        /// the general AMD regulator.
        /// </summary>
        private void InitAmdObjects()
        {
            uint motherboardGroupNumber = 0;
            AmdMbIdentification.AmdMotherboardHealthIdentification healthId = 0;
            Mainboard.GroupNumber.MotherboardHealthIdentifierBase identifier = AmdMbIdentifier.AmdMotherboardHealthIdentifier.Instance;

            identifier.GetGroupNumber(true, out motherboardGroupNumber);

            this.HealthNumber = Mainboard.GroupNumber.MotherboardHealthIdentifierMask.ToHealthNumber(motherboardGroupNumber);
            if (identifier.IsSupport(this.HealthNumber))
            {
                healthId = (AmdMbIdentification.AmdMotherboardHealthIdentification)this.HealthNumber;
            }

            if (healthId == 0)
            {
                m_fanManager = new Amd.AmdGeneralFanRegulator();
            }
            else
            {
                m_fanManager = new Amd.AmdFanRegulator(healthId);
            }
        }
    }
}
