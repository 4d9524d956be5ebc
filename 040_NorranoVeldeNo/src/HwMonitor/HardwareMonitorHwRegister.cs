/*
 * Register-based monitor that gathers fan speeds and temperatures from a FanControl, voltages from
 * a voltage detector built on the fan manager's HealthId, and the clock items from the base class
 * into one collection. Construction calls InitObjects, which logs instead of throwing, so a failed
 * setup leaves Supported false and the counts at 0. Each read clears the target collection and
 * fills it section by section; every section catches and logs its own errors, so one failing
 * source does not stop the others. The sensor-type overload refreshes the private
 * m_allDataCollection and then copies out the matching items.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using Norrano.Processor;
using System;
using System.Reflection;
using System.Collections.Generic;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.Fan;

namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// The HwMonitor class using HW Register to retrieve current monitored data (e.g: Fan, Temperature and Voltage) of this system.
    /// </summary>
    class HardwareMonitorHwRegister : HardwareMonitor
    {
        #region object and member variable

        /// <summary>
        /// Either the manager passed to the constructor or one created in InitObjects; it supplies
        /// fan and temperature readings, their display names and the HealthId for the voltage
        /// detector.
        /// </summary>
        private FanControl m_fanMgr;
        /// <summary>
        /// Scratch collection used by the sensor-type overload; it is cleared and refilled on each
        /// such call.
        /// </summary>
        private HardwareMonitoredDataCollection m_allDataCollection;
        private VoltageMeter m_voltageDetector;
        
        #endregion

        #region constructor and destructor of the class

        public HardwareMonitorHwRegister()
        {
            try
            {
                this.EnableMultiLanguage = true;
                // Construction does not fail on setup errors, because InitObjects logs them; check
                // Supported afterwards.
                InitObjects(true, null);
            }
            catch { throw; }
        }

        public HardwareMonitorHwRegister(bool bEnableMultiLanguage)
        {
            try
            {
                this.EnableMultiLanguage = bEnableMultiLanguage;
                InitObjects(bEnableMultiLanguage, null);
            }
            catch { throw; }
        }

        /// <summary>
        /// Lets a caller share an existing FanControl; with null a new one is created.
        /// </summary>
        public HardwareMonitorHwRegister(bool bEnableMultiLanguage, FanControl oFanManager)
        {
            try
            {
                this.EnableMultiLanguage = bEnableMultiLanguage;
                InitObjects(bEnableMultiLanguage, oFanManager);
            }
            catch { throw; }
        }
        #endregion

        #region implement abstract class 
        
        /// <summary>
        /// Get current monitored datas.
        /// </summary>
        /// <param name="pHwMonitoredDataCollection">monitored data holder, it will include temperature, voltage and fan speed.</param>
        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection);
            }
            catch { throw; }
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection, bool bFrequencyDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection, bFrequencyDatas);
            }
            catch { throw; }
        }
        

        /// <summary>
        /// Get the current monitored datas with sensor type.
        /// </summary>
        /// <param name="pHwMonitoredDataCollection">monitored data holder, it will based on the sensor type, can be 
        ///                                          one of the following: Temperature, Fan or Voltage.</param>
        public override void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            try
            {
                // Always gathers every section including frequencies, then filters; the items
                // handed out are the same objects held in m_allDataCollection until its next
                // refresh clears it.
                RetrieveCurrentMonitoredData(ref m_allDataCollection);
                RetrieveCurrentMonitoredData(sensorType, ref m_allDataCollection, ref pHwMonitoredDataCollection);
            }
            catch { throw; }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Reads the package temperature only on Intel processors, through a new GenericCPU and
        /// IntelCPU on each call; for other vendors the result is 0.
        /// </summary>
        protected void RetrieveProcessorPackageTemperature(ref float pPackageTemperature)
        {
            pPackageTemperature = 0f;

            GenericCPU genericCpu = new GenericCPU();
            if (genericCpu.Vendor == CPU_VENDOR.Intel)
            {
                IntelCPU intelCpu = new IntelCPU();
                intelCpu.GetPackageTemperature(ref pPackageTemperature);
            }
            else pPackageTemperature = 0f;
        }


        /// <summary>
        /// Init object and member variables.
        /// </summary>
        private void InitObjects(bool bEnableMultiLanguage, FanControl oFanManager)
        {
            try
            {
                // Resetting to null here makes the checks below always create a fresh detector and
                // collection, even on a repeated call.
                m_allDataCollection = null;
                m_voltageDetector = null;

                this.Supported = false;
                this.FanCount = 0;
                this.VoltageCount = 0;
                this.TemperatureCount = 0;

                // A supplied manager wins; otherwise an existing one is kept and only a missing
                // one is created.
                if (oFanManager != null) m_fanMgr = oFanManager;
                else if (m_fanMgr == null) m_fanMgr = new FanControl();

                // Must follow the fan manager setup because the detector is built from its
                // HealthId.
                if (m_voltageDetector == null) m_voltageDetector = new VoltageDetector(m_fanMgr.HealthId);
                if (m_allDataCollection == null) m_allDataCollection = new HardwareMonitoredDataCollection();

                // Runs only if every step above succeeded; an exception skips it, so Supported
                // stays false and the counts stay 0.
                InitMemberVariables();
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Init member variables.
        /// </summary>
        private void InitMemberVariables()
        {
            // Supported depends only on a fan manager being present; VoltageCount is left at 0
            // without a detector.
            if (m_fanMgr != null)
            {
                Supported = true;
                FanCount = m_fanMgr.FanCount;
                TemperatureCount = m_fanMgr.TemperatureCount;
            }
            if (m_voltageDetector != null)
            {
                VoltageCount = m_voltageDetector.VoltageCount;
            }
        }

        /// <summary>
        /// The default read includes the frequency items.
        /// </summary>
        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, true);
            }
            catch { throw; }
        }

        /// <summary>
        /// Retrieve current monitored datas.
        /// </summary>
        /// <param name="pHwMonitoredDatas">all monitored datas will save to this collection.</param>
        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            // initial value for parameters.
            if (pHwMonitoredDatas.Count > 0) pHwMonitoredDatas.Clear();

            #region update fan and temperature data
            string fanName;
            // One timestamp for all fan, temperature and voltage items; frequency items carry
            // their own time taken in RetrieveCurrentFrequency.
            DateTime detectionTime = DateTime.Now;
            try
            {
                List<float> fans = new List<float>();
                List<float> temperatures = new List<float>();

                // With no fan manager both lists stay empty, so the loops below never call into
                // the null manager.
                if(m_fanMgr != null)
                    m_fanMgr.GetHardwareMonitorDatas( ref  temperatures,ref fans);
                
                // Fan
                for (int i = 0; i < fans.Count; i++)
                {
                    m_fanMgr.GetFanDisplayName(i, out fanName);
                    // The list index becomes DeviceUUID and the speed is rounded to whole RPM with
                    // Math.Round's default to-even mode: 1234.6 gives 1235, 1234.5 gives 1234.
                    pHwMonitoredDatas.Add(new HardwareMonitoredData(){ DeviceUUID =  Convert.ToUInt16(i), Value = Convert.ToSingle(Math.Round(fans[i])), Unit = "RPM", DetectionTime = detectionTime, Type = SENSOR_TYPE.Fan, Title = fanName});
                }

                // Temperature
                fanName = string.Empty;
                for (int i = 0; i < temperatures.Count; i++)
                {
                    m_fanMgr.GetTemperatureDisplayName(i, out fanName);
                    // Temperatures are rounded the same way, so 45.5 gives 46 and 44.5 gives 44;
                    // titles come from the fan manager's temperature names.
                    pHwMonitoredDatas.Add(new HardwareMonitoredData() { DeviceUUID = Convert.ToUInt16(i), Value = Convert.ToSingle(Math.Round(temperatures[i])), Unit = "℃", DetectionTime = detectionTime, Type = SENSOR_TYPE.Temperature, Title = fanName });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            #endregion

            #region update voltage data
            try
            {
                List<float> volDatas = new List<float>();
                // Without a detector the list stays empty and the voltage loop is skipped.
                if (m_voltageDetector != null)
                {
                    m_voltageDetector.GetHardwareMonitorDatas(ref volDatas);
                }

                if(volDatas.Count == 0) 
                    Console.WriteLine("Test volDatas");

                // voltage
                for (int i = 0; i < volDatas.Count; i++)
                {
                    m_voltageDetector.GetDisplayName(i, out fanName);
                    // Voltages are stored unrounded; the display name is written into fanName,
                    // reused here as a scratch variable.
                    pHwMonitoredDatas.Add(new HardwareMonitoredData() { DeviceUUID = Convert.ToUInt16(i), Value = volDatas[i], Unit = "V", DetectionTime = detectionTime, Type = SENSOR_TYPE.Voltage, Title = fanName });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            #endregion

            // if don't need to detect frequency
            if (!bFrequencyDatas) return;
            #region update frequency data
            try
            {
                // Frequencies are read into a separate collection because RetrieveCurrentFrequency
                // clears its argument; passing pHwMonitoredDatas would wipe the sections above.
                // Items are then appended in the order CPU, BCLK, multiplier, DDR.
                HardwareMonitoredDataCollection frequencyDatas = new HardwareMonitoredDataCollection();
                RetrieveCurrentFrequency(ref frequencyDatas);

                if (frequencyDatas.Count == 0)
                    Console.WriteLine("Test freqDatas");

                foreach (HardwareMonitoredData item in frequencyDatas)
                    pHwMonitoredDatas.Add(item);
            }
            catch (Exception ex)
            {
                // A rethrown clock read failure ends here, so the result then has no frequency
                // items but keeps the sensor items.
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            #endregion
        }
        #endregion
    }
}
