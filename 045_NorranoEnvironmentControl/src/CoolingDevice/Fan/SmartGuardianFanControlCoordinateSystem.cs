using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Processor;

using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Process-wide facade that picks an Intel or AMD IT86xx regulator from the processor vendor
    /// and the motherboard group number, and forwards every call to it.
    /// </summary>
    [System.Serializable]
    public class SmartGuardianFanControlCoordinateSystem : ISmartGuardianFanControlCoordinateSystem
    {
        /// <summary>
        /// storets unique instance
        /// </summary>
        private static SmartGuardianFanControlCoordinateSystem m_instance;
        
        /// <summary>
        /// stores IT86xx coordinate system fan cooler
        /// </summary>
        private IT86xxCoordinateSystemFanCooler m_it86xxfanCSManager;

        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanControlCoordinateSystem()
        {
            // Stays null unless a supported regulator is found during initialization, so callers
            // must check it before use.
            HardwareInfo = null;

            InitObjects();
        }

        #region ISmartGuardianFanControlCoordinateSystem Members

        /// <summary>
        /// retrieve unique instance
        /// </summary>
        static public SmartGuardianFanControlCoordinateSystem Instance
        {
            get
            {
                // Not thread safe: two threads calling this at once can each build an instance,
                // and each one runs hardware detection.
                return m_instance ?? (m_instance = new SmartGuardianFanControlCoordinateSystem());
            }
        }

        /// <summary>
        /// does system support coordinate system
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bRtnValue = false;

                if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
                {
                    bRtnValue = true;
                }

                return bRtnValue;
            }
        }

        /// <summary>
        /// tell the user what environment controller is plugged in
        /// </summary>
        public EnvironmentControllerInfo HardwareInfo { get; private set; }

        /// <summary>
        /// retrieve it86xx coordinate system configurations
        /// </summary>
        /// <param name="fanControlIndex">this value indicates the fan control</param>
        /// <param name="pCurrentSmartFanControlConfig">return current configurations for this fan control</param>
        public void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            if (null == pCurrentSmartFanControlConfig)
            {
                return;
            }

            // The caller's list is emptied and its mode reset before the support check, so on
            // unsupported hardware the caller gets an empty Unknown set rather than stale data.
            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.Unknown;

            if (false == IsSupported)
            {
                return;
            }
            
            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
            }
        }

        /// <summary>
        /// save new configurations into environment control controller's eeprom
        /// </summary>
        /// <param name="fanControlIndex">this value indicates the fan control</param>
        /// <param name="newSmartFanControlConfig">the new configurations</param>
        public void Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig)
        {
            if (false == IsSupported)
            {
                return;
            }

            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.Set(fanControlIndex, newSmartFanControlConfig);
            }
        }

        /// <summary>
        /// retrieve current temperature input selection
        /// </summary>
        /// <param name="fanControlIndex">this value indicates the fan control</param>
        /// <param name="pCurrentTemperatureInputSelection">the configuration for temperature input selection</param>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            // Zero is returned when unsupported, so callers cannot tell it apart from a real
            // selection of zero.
            pCurrentTemperatureInputSelection = 0;

            if (false == IsSupported)
            {
                return;
            }

            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
            }
        }

        /// <summary>
        /// set the new configuration for temperature input selection
        /// </summary>
        /// <param name="fanControlIndex">this value indicates the fan control</param>
        /// <param name="newTemperatureInputSelection">the new configuration for temperature input selection</param>
        /// <returns>
        /// true means action success, otherwise failed
        /// </returns>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bRtnValue = false;

            if (false == IsSupported)
            {
                return bRtnValue;
            }
            
            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                bRtnValue = m_it86xxfanCSManager.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }

            return bRtnValue;
        }

        /// <summary>
        /// set calibration pwm percentage
        /// </summary>
        /// <param name="fanControlIndex">this value indicates the fan control</param>
        /// <param name="pwmPercentage">this value indicates the configuration for PWM percentage, and this value is between 0 and 100</param>
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            if (false == IsSupported)
            {
                return;
            }
            
            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
            }
        }

        /// <summary>
        /// let hareware monitor return to stage 1
        /// </summary>
        public void ResetCalibrationPwm()
        {
            if (false == IsSupported)
            {
                return;
            }
            
            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.ResetCalibrationPwm();
            }
        }

        /// <summary>
        /// retrieve title by sensor type and sensor index
        /// </summary>
        /// <param name="sensorType">this value indicates the sensor type we have to retrieve</param>
        /// <param name="sensorIndex">this value indicates the sensor index of the type</param>
        /// <param name="pTitle">returns title string</param>
        public void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            pTitle = string.Empty;

            if (false == IsSupported)
            {
                return;
            }

            // Unknown sensor types return an empty title without reaching the regulator.
            if (SensorTypes.None == sensorType)
            {
                return;
            }

            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.GetSensorTitle(sensorType, sensorIndex, out pTitle);
            }
        }

        /// <summary>
        /// retrieve hardware monitor datas
        /// </summary>
        /// <param name="pTemperatureDatas">returns temperature real-time datas</param>
        /// <param name="pFanSpeedDatas">returns fan speed real-time datas</param>
        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            // On unsupported hardware the lists are left untouched, not cleared, so callers should
            // clear them first.
            if (false == IsSupported)
            {
                return;
            }
            
            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                m_it86xxfanCSManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
        }

        #endregion

        /// <summary>
        /// Determines it86xx coordinate system fan cooler KIND
        /// </summary>
        private void InitObjects()
        {
            ProcessorVendors aProcessorVendor = ProcessorVendors.Unknown;
            uint processorFamily = 0;
            ulong motherboardGroupNumber = 0;

            // Any detection failure is swallowed, which leaves the regulator null and IsSupported
            // false, so construction never throws.
            try
            {
                // Both vendors ask for the group number with the same flag; only the regulator
                // type differs.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out aProcessorVendor, out processorFamily);

                switch (aProcessorVendor)
                {
                    case ProcessorVendors.Intel:
                        MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out motherboardGroupNumber);
                        InitIntelObjects(motherboardGroupNumber);
                        break;
                    case ProcessorVendors.Amd:
                        MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out motherboardGroupNumber);
                        InitAmdObjects(motherboardGroupNumber);
                        break;
                    // Other vendors get no regulator, so every call then does nothing.
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Initializes Intel products' coordinate system
        /// </summary>
        /// <param name="motherboardGroupNumber">the group number converted from sub system id</param>
        private void InitIntelObjects(ulong motherboardGroupNumber)
        {
            MotherboardGroupIdentifier aMotherboardGrpIdentifierClass = null;
            MotherboardGroupIdentification aMotherboardGroupIdentify = MotherboardGroupIdentification.Group_Unknown;

            ulong targetGroupIdNumber = motherboardGroupNumber;

            aMotherboardGrpIdentifierClass = MotherboardGroupIdentifier.Instance;

            if (null == aMotherboardGrpIdentifierClass)
            {
                return;
            }

            // The group number must be known to the identifier before it is cast to the enum;
            // otherwise the cast could produce a value that has no named member.
            if (false == aMotherboardGrpIdentifierClass.IsSupport(targetGroupIdNumber))
            {
                return;
            }

            // The cast goes through long because the enum's underlying type is presumably signed,
            // while the group number is a ulong.
            aMotherboardGroupIdentify = (MotherboardGroupIdentification)(long)targetGroupIdNumber;

            if (false == FanIT86xxCoordinateSystemRegulator.IsGroupNumberSupported(aMotherboardGroupIdentify))
            {
                return;
            }

            m_it86xxfanCSManager = new FanIT86xxCoordinateSystemRegulator(aMotherboardGroupIdentify);

            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                // Stores a clone so callers cannot change the regulator's own controller info.
                HardwareInfo = m_it86xxfanCSManager.HardwareInfo.Clone() as EnvironmentControllerInfo;
            }
        }

        /// <summary>
        /// Initializes Amd products' coordinate system
        /// </summary>
        /// <param name="motherboardGroupNumber">the group number converted from sub system id</param>
        private void InitAmdObjects(ulong motherboardGroupNumber)
        {
            AmdMotherboardGroupIdentifier aMotherboardGrpIdentifierClass = null;
            AmdMotherboardGroupIdentification motherboardGroupIdentify = AmdMotherboardGroupIdentification.Group_Unknown;

            ulong targetGroupIdNumber = motherboardGroupNumber;

            aMotherboardGrpIdentifierClass = AmdMotherboardGroupIdentifier.Instance;

            if (null == aMotherboardGrpIdentifierClass)
            {
                return;
            }

            if (false == aMotherboardGrpIdentifierClass.IsSupport(targetGroupIdNumber))
            {
                return;
            }

            motherboardGroupIdentify = (AmdMotherboardGroupIdentification)(long)targetGroupIdNumber;

            // This check and the identifier check above must both pass before any AMD regulator is
            // created.
            if (false == AmdFanIT86xxCoordinateSystemRegulator.IsGroupNumberSupported(motherboardGroupIdentify))
            {
                return;
            }

            motherboardGroupIdentify = (AmdMotherboardGroupIdentification)(long)targetGroupIdNumber;
            m_it86xxfanCSManager = new AmdFanIT86xxCoordinateSystemRegulator((AmdMotherboardGroupIdentification)(long)targetGroupIdNumber);

            if (null != m_it86xxfanCSManager && m_it86xxfanCSManager.IsSupported)
            {
                HardwareInfo = m_it86xxfanCSManager.HardwareInfo.Clone() as EnvironmentControllerInfo;
            }
        }
    }
}
