using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// The register-based hardware monitor of boards with a full (above 16 bits) group number, which
    /// HardwareMonitorControl creates for them; HardwareMonitorHwRegisterGNXXXX serves the 16-bit ones.
    /// Fans and board temperatures come from the fan manager's placement tables, voltages from the
    /// analog-input detector of the group (VoltageAnalogInputDetector / AmdVoltageAnalogInputDetector),
    /// then the frequency and energy readings of the base class. The DeviceUUID ranges are those of
    /// the 16-bit monitor: voltages from 0, board temperatures from 0x200, fans from 0x300.
    /// </summary>
    internal class HardwareMonitorHwRegister : HardwareMonitor
    {
        private SmartGuardianFanControl m_fanControlManager = null;
        private HardwareMonitoredDataCollection m_allHardwareMonitorDatas = null;
        private VoltageMeter m_voltageDetector = null;

        public HardwareMonitorHwRegister()
            : this(true)
        {
        }

        public HardwareMonitorHwRegister(bool bEnableMultiLanguage)
            : this(bEnableMultiLanguage, null)
        {
        }

        public HardwareMonitorHwRegister(bool bEnableMultiLanguage, SmartGuardianFanControl oFanManager)
        {
            this.EnableMultiLanguage = bEnableMultiLanguage;
            InitObjects(oFanManager);
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, true, true);
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas, false);
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas)
        {
            RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas, bProcessorEnergyDatas);
        }

        public override void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // The full set is refreshed into the cache, then filtered by sensor type.
            RetrieveCurrentMonitoredData(ref m_allHardwareMonitorDatas, true, true);
            RetrieveCurrentMonitoredData(sensorType, ref m_allHardwareMonitorDatas, ref pHwMonitoredDatas);
        }

        /// <summary>
        /// The subzero UUID range of the 16-bit monitor (0x210 to 0x300).
        /// </summary>
        public override bool IsSubzeroTemperatureDeviceUUID(UInt16 targetDeviceUUID)
        {
            return ((targetDeviceUUID >= 0x210) && (targetDeviceUUID <= 0x300));
        }

        /// <summary>
        /// As the 16-bit monitor does for boards without a rule of their own: a subzero reading above
        /// 200 or below -200 is out of range.
        /// </summary>
        public override bool IsValueOutOfRange4Temperature(UInt16 targetDeviceUUID, float targetValue)
        {
            if (!IsSubzeroTemperatureDeviceUUID(targetDeviceUUID))
            {
                return false;
            }

            return (targetValue > 200) || (targetValue < -200);
        }

        private void InitObjects(SmartGuardianFanControl oFanManager)
        {
            try
            {
                this.Supported = false;
                this.FanCount = 0;
                this.VoltageCount = 0;
                this.TemperatureCount = 0;
                m_allHardwareMonitorDatas = new HardwareMonitoredDataCollection();

                m_fanControlManager = oFanManager ?? SmartGuardianFanControl.Instance;

                // Only full group numbers belong here.
                if (m_fanControlManager.GroupNumber <= 0xFFFF)
                {
                    return;
                }

                switch (m_fanControlManager.ProcessorVendor)
                {
                    case Norrano.Processor.ProcessorVendors.Intel:
                        m_voltageDetector = new VoltageAnalogInputDetector((MotherboardGroupIdentification)m_fanControlManager.GroupNumber);
                        break;
                    case Norrano.Processor.ProcessorVendors.Amd:
                        m_voltageDetector = new AmdVoltageAnalogInputDetector((AmdMotherboardGroupIdentification)m_fanControlManager.GroupNumber);
                        break;
                }

                this.Supported = true;
                this.FanCount = m_fanControlManager.FanTachometerInputCount;
                this.TemperatureCount = m_fanControlManager.TemperatureInputCount;
                if (m_voltageDetector != null)
                {
                    this.VoltageCount = m_voltageDetector.VoltageCount;
                }
            }
            catch (Exception)
            {
            }
        }

        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas)
        {
            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }

            string sTitle = string.Empty;
            DateTime detectionTime = DateTime.Now;

            // 1. Fan speeds and board temperatures.
            try
            {
                List<float> temperatureValues = new List<float>();
                List<float> fanRPMValues = new List<float>();
                if (m_fanControlManager != null)
                {
                    m_fanControlManager.GetHardwareMonitorDatas(ref temperatureValues, ref fanRPMValues);

                    for (int i = 0; (i < fanRPMValues.Count) && (i < m_fanControlManager.FanTachometerInputCount); i++)
                    {
                        m_fanControlManager.GetFanTachometerInputTitle(i, out sTitle);
                        pHwMonitoredDatas.Add(new HardwareMonitoredData()
                        {
                            DeviceUUID = (UInt16)(0x300 + i),
                            Value = Convert.ToSingle(Math.Round(fanRPMValues[i])),
                            Unit = "RPM",
                            DetectionTime = detectionTime,
                            Type = SensorTypes.Fan,
                            Title = sTitle
                        });
                    }

                    for (int i = 0; (i < temperatureValues.Count) && (i < m_fanControlManager.TemperatureInputCount); i++)
                    {
                        m_fanControlManager.GetTemperatureInputTitle(i, out sTitle);
                        pHwMonitoredDatas.Add(new HardwareMonitoredData()
                        {
                            DeviceUUID = (UInt16)(0x200 + i),
                            Value = Convert.ToSingle(Math.Round(temperatureValues[i])),
                            Unit = "℃",
                            DetectionTime = detectionTime,
                            Type = SensorTypes.Temperature,
                            Title = sTitle
                        });
                    }
                }
            }
            catch (Exception)
            {
            }

            // 2. Board voltages.
            try
            {
                if (m_voltageDetector != null)
                {
                    List<float> voltageValues = new List<float>();
                    m_voltageDetector.GetHardwareMonitorDatas(ref voltageValues);
                    for (int i = 0; (i < voltageValues.Count) && (i < m_voltageDetector.VoltageCount); i++)
                    {
                        m_voltageDetector.GetDisplayName(i, out sTitle);
                        pHwMonitoredDatas.Add(new HardwareMonitoredData()
                        {
                            DeviceUUID = (UInt16)i,
                            Value = voltageValues[i],
                            Unit = "V",
                            DetectionTime = detectionTime,
                            Type = SensorTypes.Voltage,
                            Title = sTitle
                        });
                    }
                }
            }
            catch (Exception)
            {
            }

            // 3. CPU, BCLK, ratio and memory frequencies.
            try
            {
                if (bFrequencyDatas)
                {
                    HardwareMonitoredDataCollection oFrequencyDatas = new HardwareMonitoredDataCollection();
                    RetrieveCurrentFrequency(ref oFrequencyDatas);
                    foreach (HardwareMonitoredData oData in oFrequencyDatas)
                    {
                        pHwMonitoredDatas.Add(oData);
                    }
                }
            }
            catch (Exception)
            {
            }

            // 4. Processor energy.
            try
            {
                if (bProcessorEnergyDatas)
                {
                    HardwareMonitoredDataCollection oProcessorEnergyDatas = new HardwareMonitoredDataCollection();
                    RetrieveCurrentEnergy(ref oProcessorEnergyDatas);
                    foreach (HardwareMonitoredData oData in oProcessorEnergyDatas)
                    {
                        pHwMonitoredDatas.Add(oData);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
