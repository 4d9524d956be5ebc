using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Temperature;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Collects fan, board temperature, subzero temperature, voltage, frequency and energy readings
    /// into one collection, giving each kind its own DeviceUUID range.
    /// </summary>
    internal class HardwareMonitorHwRegisterGNXXXX : HardwareMonitor
    {
        private SmartGuardianFanControl m_fanControlManager = null;
        private HardwareMonitoredDataCollection m_allHardwareMonitorDatas = null;
        private VoltageMeter m_voltageDetector = null;
        private SubzeroTemperatureDetect m_subzeroTemperatuerDetector = null;

        public HardwareMonitorHwRegisterGNXXXX()
            : this(true)
        {
        }

        public HardwareMonitorHwRegisterGNXXXX(bool bEnableMultiLanguage)
            : this(bEnableMultiLanguage, null)
        {
        }

        public HardwareMonitorHwRegisterGNXXXX(bool bEnableMultiLanguage, SmartGuardianFanControl oFanManager)
        {
            this.EnableMultiLanguage = bEnableMultiLanguage;
            InitObjects(bEnableMultiLanguage, oFanManager);
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            RetrieveCurrentMonitoredData(ref pHwMonitoredDatas);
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
            // Refreshes the full cached set first, then filters that snapshot by sensor type into
            // the caller's collection.
            RetrieveCurrentMonitoredData(ref m_allHardwareMonitorDatas);
            RetrieveCurrentMonitoredData(sensorType, ref m_allHardwareMonitorDatas, ref pHwMonitoredDatas);
        }
        /// <summary>
        /// Subzero UUIDs start at 0x210 (528, where the subzero loop begins) and run up to 0x300
        /// inclusive, so the first fan UUID, 0x300, also falls in this range.
        /// </summary>
        public override bool IsSubzeroTemperatureDeviceUUID(UInt16 targetDeviceUUID)
        {
            UInt16 nFirstUUID = 0;
            UInt16 nLastUUID = 0;
            nFirstUUID = 0x210;
            nLastUUID = 0x300;
            return ((targetDeviceUUID >= nFirstUUID) && (targetDeviceUUID <= nLastUUID));
        }

        /// <summary>
        /// 判斷當前溫度值是否超出規格範圍
        /// </summary>
        public override bool IsValueOutOfRange4Temperature(UInt16 targetDeviceUUID, float targetValue)
        {
            bool result = false;

            if (m_fanControlManager == null)
            {
                return result;
            }
            if (!m_fanControlManager.IsSupported)
            {
                return result;
            }
            if (m_fanControlManager.ProcessorVendor == Norrano.Processor.ProcessorVendors.Intel)
            {
                result = CheckValueOutOfRange4Temperature(targetDeviceUUID, targetValue, (UInt32)m_fanControlManager.GroupNumber);
            }
            return result;
        }

        protected void RetrieveProcessorPackageTemperature(ref float pPackageTemperature)
        {
            pPackageTemperature = (float)0.0;
        }

        /// <summary>
        /// 初始化建構過程中用到的內部物件
        /// </summary>
        private void InitObjects(bool bEnableMultiLanguage, SmartGuardianFanControl oFanManager)
        {
            try
            {
                m_allHardwareMonitorDatas = null;
                m_voltageDetector = null;
                m_subzeroTemperatuerDetector = null;
                this.Supported = false;
                this.FanCount = 0;
                this.VoltageCount = 0;
                this.TemperatureCount = 0;
                if (oFanManager != null)
                {
                    // A fan manager supplied by the caller always replaces the current one; a new
                    // one is built only when neither exists.
                    m_fanControlManager = oFanManager;
                }
                else if (m_fanControlManager == null)
                {
                    m_fanControlManager = new SmartGuardianFanControl();
                }
                // Health numbers above 16 bits are rejected, leaving the monitor unsupported with
                // every count at zero.
                if (m_fanControlManager.GroupNumber > 0xFFFF)
                {
                    return;
                }

                // Unknown vendors create no detectors, but InitMemberVariables still marks the
                // monitor supported when a fan manager exists.
                switch (m_fanControlManager.ProcessorVendor)
                {
                    case Norrano.Processor.ProcessorVendors.Intel:
                        InitIntelObjects((UInt32)m_fanControlManager.GroupNumber);
                        break;
                    case Norrano.Processor.ProcessorVendors.Amd:
                        InitAmdObjects((UInt32)m_fanControlManager.GroupNumber);
                        break;
                }
                this.InitMemberVariables();
            }
            catch (Exception)
            {
            }
        }

        private void InitIntelObjects(UInt32 healthNumber)
        {
            try
            {
                MotherboardHealthIdentification nHmIdentification = MotherboardHealthIdentification.None;
                // Zero maps to None rather than being cast, so the detectors get an explicit "no
                // board".
                if (healthNumber > 0)
                {
                    nHmIdentification = (MotherboardHealthIdentification)healthNumber;
                }
                if (m_voltageDetector == null)
                {
                    m_voltageDetector = new VoltageDetector(nHmIdentification);
                }
                if (m_subzeroTemperatuerDetector == null)
                {
                    m_subzeroTemperatuerDetector = new SubzeroTemperatureDetect(nHmIdentification);
                }
                if (m_allHardwareMonitorDatas == null)
                {
                    m_allHardwareMonitorDatas = new HardwareMonitoredDataCollection();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// AMD has no subzero detector, so TemperatureCount comes only from the fan manager.
        /// </summary>
        private void InitAmdObjects(UInt32 healthNumber)
        {
            try
            {
                AmdMotherboardHealthIdentification nHmIdentification = AmdMotherboardHealthIdentification.None;
                if (healthNumber > 0)
                {
                    nHmIdentification = (AmdMotherboardHealthIdentification)healthNumber;
                }
                if (m_voltageDetector == null)
                {
                    m_voltageDetector = new AmdVoltageDetector(nHmIdentification);
                }
                if (m_allHardwareMonitorDatas == null)
                {
                    m_allHardwareMonitorDatas = new HardwareMonitoredDataCollection();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Supported depends only on the fan manager being present, not on any detector.
        /// </summary>
        private void InitMemberVariables()
        {
            if (m_fanControlManager != null)
            {
                this.Supported = true;
                this.FanCount = m_fanControlManager.FanTachometerInputCount;
                this.TemperatureCount = m_fanControlManager.TemperatureInputCount;
                if (m_subzeroTemperatuerDetector != null)
                {
                    if (m_subzeroTemperatuerDetector.Supported)
                    {
                        // Subzero sensors add to the temperature count only when the detector
                        // reports support.
                        this.TemperatureCount += m_subzeroTemperatuerDetector.Count;
                    }
                }

            }
            if (m_voltageDetector != null)
            {
                this.VoltageCount = m_voltageDetector.VoltageCount;
            }
        }

        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, true, true);
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas)
        {
            // The caller's collection is reused: it is cleared and then refilled.
            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }
            string sTitle = string.Empty;
            System.DateTime detectionTime = System.DateTime.Now;
            //1. 主機板的風扇轉速值和溫度值
            try
            {
                List<float> motherboardTemperatureValues = new List<float>();
                List<float> fanRPMValues = new List<float>();
                if (m_fanControlManager != null)
                {
                    m_fanControlManager.GetHardwareMonitorDatas(ref motherboardTemperatureValues, ref fanRPMValues);
                }

                UInt16 nDeviceUUID = 0;
                for (int i = 0; i < fanRPMValues.Count; i++)
                {
                    // Fan UUIDs start at 768 (0x300): fan 0 is 0x300 and fan 2 is 0x302.
                    nDeviceUUID = (UInt16)(768 + Convert.ToUInt16(i));// (0x300)
                    sTitle = string.Empty;
                    // The manager may return more values than FanCount; the extra ones are
                    // dropped.
                    if (i >= m_fanControlManager.FanTachometerInputCount)
                    {
                        break;
                    }
                    m_fanControlManager.GetFanTachometerInputTitle(i, out sTitle);
                    pHwMonitoredDatas.Add(new HardwareMonitoredData()
                    {
                        DeviceUUID = nDeviceUUID,
                        Value = Convert.ToSingle(Math.Round(fanRPMValues[i])),
                        Unit = "RPM",
                        DetectionTime = detectionTime,
                        Type = SensorTypes.Fan,
                        Title = sTitle
                    });
                }
                sTitle = string.Empty;
                for (int i = 0; i < motherboardTemperatureValues.Count; i++)
                {
                    // Board temperature UUIDs start at 512 (0x200), so with at most 16 entries
                    // they stay below the subzero range at 0x210.
                    nDeviceUUID = (UInt16)(512 + Convert.ToUInt16(i));
                    if (i >= m_fanControlManager.TemperatureInputCount)
                    {
                        break;
                    }
                    // With two reported sensors but three values, the second entry takes its value
                    // and name from index 2, skipping index 1; it keeps UUID 513, which was set
                    // before the jump, and setting i to 2 also ends the loop.
                    if ((i == 1 && m_fanControlManager.TemperatureInputCount == 2) && (motherboardTemperatureValues.Count == 3))
                    {
                        i = 2;
                    }
                    m_fanControlManager.GetTemperatureInputTitle(i, out sTitle);
                    pHwMonitoredDatas.Add(new HardwareMonitoredData()
                    {
                        DeviceUUID = nDeviceUUID,
                        Value = Convert.ToSingle(Math.Round(motherboardTemperatureValues[i])),
                        Unit = "℃",
                        DetectionTime = detectionTime,
                        Type = SensorTypes.Temperature,
                        Title = sTitle
                    });
                }
                //1.1.Subzero Temperature
                if (m_subzeroTemperatuerDetector != null)
                {
                    if (m_subzeroTemperatuerDetector.Supported)
                    {
                        // The board temperature list is reused here; the subzero detector fills it
                        // with its own values.
                        m_subzeroTemperatuerDetector.GetHardwareMonitorDatas(ref motherboardTemperatureValues);
                        for (int i = 0; i < motherboardTemperatureValues.Count; i++)
                        {
                            // Subzero UUIDs start at 528 (0x210), the lower bound checked by
                            // IsSubzeroTemperatureDeviceUUID.
                            nDeviceUUID = (UInt16)(528 + Convert.ToUInt16(i));
                            m_subzeroTemperatuerDetector.GetDisplayName(i, out sTitle);
                            pHwMonitoredDatas.Add(new HardwareMonitoredData()
                            {
                                DeviceUUID = nDeviceUUID,
                                Value = Convert.ToSingle(Math.Round(motherboardTemperatureValues[i])),
                                Unit = "℃",
                                DetectionTime = detectionTime,
                                Type = SensorTypes.Temperature,
                                Title = sTitle
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            //2. 主機板的工作電壓
            try
            {
                UInt16 nDeviceUUID = 0;
                List<float> voltageValues = new List<float>();
                if (m_voltageDetector != null)
                {
                    m_voltageDetector.GetHardwareMonitorDatas(ref voltageValues);
                }
                for (int i = 0; i < voltageValues.Count; i++)
                {
                    // Voltage UUIDs start at 0, one for each index.
                    nDeviceUUID = (UInt16)(0 + Convert.ToUInt16(i));
                    if (i >= m_voltageDetector.VoltageCount)
                    {
                        break;
                    }
                    m_voltageDetector.GetDisplayName(i, out sTitle);
                    pHwMonitoredDatas.Add(new HardwareMonitoredData()
                    {
                        DeviceUUID = nDeviceUUID,
                        Value = voltageValues[i],
                        Unit = "V",
                        DetectionTime = detectionTime,
                        Type = SensorTypes.Voltage,
                        Title = sTitle
                    });
                }
            }
            catch (Exception)
            {
            }

            //3. BCLK、CPU、Memory 目前效能頻率數值(MHz); 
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
            //4. CPU、Memory 能耗(W), IA eng, GT eng, SA eng, CPU Package eng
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

        /// <summary>
        /// For board 0xE00D every reading of -50 or above is flagged, whatever its UUID. For other
        /// boards only subzero UUIDs are checked, and a reading is flagged when it is above 200 or
        /// below -200.
        /// </summary>
        private bool CheckValueOutOfRange4Temperature(UInt16 targetDeviceUUID, float targetValue, UInt32 healthNumber)
        {
            bool result = false;

            switch (healthNumber)
            {
                case 0xE00D:
                    result = (targetValue >= -50); //NOTE : Subzero Temperature
                    break;
                default:
                    if (IsSubzeroTemperatureDeviceUUID(targetDeviceUUID))
                    {
                        if (targetValue > 200)
                        {
                            result = true;
                        }
                        if (targetValue < -200)
                        {
                            result = true;
                        }
                    }
                    break;
            }
            return result;
        }
    }
}
