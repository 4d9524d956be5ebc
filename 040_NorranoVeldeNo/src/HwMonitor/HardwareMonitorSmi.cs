/*
 * Reads motherboard sensor values through an EasyHealthComWrapper and turns them into
 * HardwareMonitoredData entries for fans, temperatures and voltages, optionally followed by
 * frequency readings. Construction runs InitObjects, which creates the wrapper and a shared
 * collection once, marks the monitor supported, and then has InitMemberVariables read everything
 * once to set FanCount, VoltageCount and TemperatureCount. Every query ends in the private
 * RetrieveCurrentMonitoredData, which clears its target and refills it from the wrapper on each
 * call, so nothing is cached between calls. The per-sensor-type query refreshes
 * m_allDataCollection and passes it to the sensor-type overload to pick out the requested kind.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Collections.Generic;

using Norrano.EasyFunctions;
using Norrano.VeldeNo.SystemManagement;

namespace Norrano.VeldeNo.HwMonitor
{
    internal class HardwareMonitorSmi : HardwareMonitor
    {

        #region ********* Public Member Function ********* 
        #region --- Constructor Method ---
        public HardwareMonitorSmi() 
        {
            try
            {
                EnableMultiLanguage = true;
                InitObjects(true);
            }
            catch (Exception ex)
            {
                ;
            }
        }

        /// <summary>
        /// The flag is set on the property and also passed to InitObjects, where it configures the
        /// wrapper if one has to be created.
        /// </summary>
        public HardwareMonitorSmi(bool bEnableMultiLanguage)
        {
            try
            {
                EnableMultiLanguage = bEnableMultiLanguage;

                InitObjects(bEnableMultiLanguage);
            }
            catch (Exception ex)
            {
                ;
            }
        }
        #endregion

        /// <summary>
        /// Returns a full snapshot that includes frequency readings, because the single-argument
        /// private overload passes true.
        /// </summary>
        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection);
            }
            catch (Exception ex)
            {
                throw;
            }
        }  // End of public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)

        /// <summary>
        /// The caller chooses whether frequency readings are appended after the sensor entries.
        /// </summary>
        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection, bool bFrequencyDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection, bFrequencyDatas);
            }
            catch
            {
                throw;
            }
        }  // End of public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection, bool bFrequencyDatas)

        /// <summary>
        /// Re-reads all readings, frequencies included, into the shared m_allDataCollection on
        /// every call, then hands that collection and the caller's collection to the sensor-type
        /// overload.
        /// </summary>
        public override void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref m_allDataCollection);
                RetrieveCurrentMonitoredData(sensorType, ref m_allDataCollection, ref pHwMonitoredDatas);
            }
            catch (Exception ex)
            {
                throw;
            }
        }  // End of public void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)

        #endregion  // End of ********* Public Member Function ********* 


        #region ********* Private Member Function ********* 
        #region --- Initialize Processing ---
        /// <summary>
        /// The wrapper and the shared collection are created only while still null, so a repeated
        /// call keeps the existing instances. Supported is set to true before counting so that
        /// InitMemberVariables runs against a supported monitor. A failure in either step sets
        /// Supported to false and is rethrown.
        /// </summary>
        private void InitObjects(bool bEnableMultiLanguage)
        {
            try
            {
                EnableMultiLanguage = bEnableMultiLanguage;

                if (m_easyHealthMgr == null)
                {
                    m_easyHealthMgr = new EasyHealthComWrapper(bEnableMultiLanguage);
                }

                if (m_allDataCollection == null)
                {
                    m_allDataCollection = new HardwareMonitoredDataCollection();
                }

                Supported = true;
                InitMemberVariables();
            }
            catch (Exception ex)
            {
                Supported = false;
                throw;
            }
        }  // End of private void InitObjects()

        private void InitMemberVariables()
        {
            try
            {
                // Uses fresh local collections instead of m_allDataCollection. hwMonitorData is
                // reused for all three sensor-type queries, and its Count is read right after each
                // one.
                HardwareMonitoredDataCollection allHwMonitorData = new HardwareMonitoredDataCollection();
                HardwareMonitoredDataCollection hwMonitorData = new HardwareMonitoredDataCollection();
                RetrieveCurrentMonitoredData(ref allHwMonitorData);

                RetrieveCurrentMonitoredData(SENSOR_TYPE.Fan, ref allHwMonitorData, ref hwMonitorData);
                FanCount = hwMonitorData.Count;

                RetrieveCurrentMonitoredData(SENSOR_TYPE.Voltage, ref allHwMonitorData, ref hwMonitorData);
                VoltageCount = hwMonitorData.Count;

                RetrieveCurrentMonitoredData(SENSOR_TYPE.Temperature, ref allHwMonitorData, ref hwMonitorData);
                TemperatureCount = hwMonitorData.Count;
            }
            catch (Exception ex)
            {
                Supported = false;
                throw;
            }
        }  // End of private void InitMemberVariables()
        #endregion  // End of --- Initialize Processing ---



        #region --- Data Exchange Processing ---

        /// <summary>
        /// Convenience overload that always includes frequency readings.
        /// </summary>
        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            RetrieveCurrentMonitoredData(ref pHwMonitoredDatas, true);
        }

        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            // Clearing first means the caller gets an empty collection, not stale entries, when
            // the wrapper is missing or reports itself unsupported.
            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }

            if (m_easyHealthMgr == null)
            {
                return;
            }

            if (!m_easyHealthMgr.Supported)
            {
                return;
            }

            List<EasyHealthDeviceDescription> deviceList;
            try
            {
                deviceList = new List<EasyHealthDeviceDescription>();
                m_easyHealthMgr.GetCurrentValue(ref deviceList);

                // Sorting by DeviceUUID gives a stable output order across calls, whatever order
                // the wrapper reports devices in. Lists of zero or one entry are left as they are.
                if (deviceList.Count > 1)
                {
                    deviceList.Sort(delegate(EasyHealthDeviceDescription x, EasyHealthDeviceDescription y)
                    {
                        return (x.DeviceUUID.CompareTo(y.DeviceUUID));
                    });
                }

                EASY_HEALTH_DEVICE_TYPE deviceType;
                HardwareMonitoredData data;
                string szHwMonitoringObjectTitle;
                foreach (EasyHealthDeviceDescription device in deviceList)
                {
                    deviceType = EASY_HEALTH_DEVICE_TYPE.DEVICE_VOLTAGE;    // Initialize
                    data = new HardwareMonitoredData();
                    // Each entry gets its own DateTime.Now timestamp, taken as the entry is built.
                    data.DetectionTime = DateTime.Now;

                    // The classification decides the sensor type and unit. Any other
                    // classification hits the continue in the default case and produces no entry.
                    deviceType = (EASY_HEALTH_DEVICE_TYPE)device.Attribute.Classification;

                    switch (deviceType)
                    {
                        case EASY_HEALTH_DEVICE_TYPE.DEVICE_FAN:   // Fan Device.
                            data.Type = SENSOR_TYPE.Fan;
                            data.Unit = "RPM";
                            break;
                        case EASY_HEALTH_DEVICE_TYPE.DEVICE_SENSOR:    // Sensor Device.
                            data.Type = SENSOR_TYPE.Temperature;
                            data.Unit = "℃";
                            break;
                        case EASY_HEALTH_DEVICE_TYPE.DEVICE_VOLTAGE:   // Voltage Device.
                            data.Type = SENSOR_TYPE.Voltage;
                            data.Unit = "V";
                            break;
                        default:
                            continue;
                    }

                    // Retrieve monitored title.
                    szHwMonitoringObjectTitle = string.Empty;
                    m_easyHealthMgr.GetTitle(device.DeviceUUID, out szHwMonitoringObjectTitle);

                    data.Title = szHwMonitoringObjectTitle;

                    data.DeviceUUID = device.DeviceUUID;

                    // Both values must be positive. A zero resolution would divide by zero, and a
                    // reading of zero or below is reported as 0.
                    if (device.CurrentValue > 0 && device.Resolution > 0)
                    {
                        // For temperature sensors, a raw value above 1280 is shifted down by 2550
                        // before scaling. For example, raw 2500 with resolution 10 gives (2500 -
                        // 2550) / 10 = -5.0, while raw 450 gives 45.0. Fan and voltage values are
                        // only divided by the resolution, so raw 3300 with resolution 1000 gives
                        // 3.3.
                        float fltCurrentValue = (float)device.CurrentValue;
                        float fltResolution = (float)device.Resolution;

                        // +/- Convert 
                        if (deviceType == EASY_HEALTH_DEVICE_TYPE.DEVICE_SENSOR &&
                            fltCurrentValue > 1280)
                        {
                            fltCurrentValue -= 2550;
                        }

                        data.Value = fltCurrentValue / fltResolution;
                    }
                    else
                    {
                        data.Value = 0;
                    }

                    // Add monitored data.
                    pHwMonitoredDatas.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw;
            }

            // Frequency readings are added only after all sensor entries, so they always come last
            // in the collection.
            if (!bFrequencyDatas)
            {
                return;
            }

            try
            {
                // Frequencies are gathered into a separate collection first and then appended one
                // by one.
                HardwareMonitoredDataCollection frequencyDatas = new HardwareMonitoredDataCollection();
                RetrieveCurrentFrequency(ref frequencyDatas);

                foreach (HardwareMonitoredData frequencyData in frequencyDatas)
                {
                    pHwMonitoredDatas.Add(frequencyData);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }  // End of private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)

        #endregion  // End of --- Data Exchange Processing ---

        #endregion  // End of ********* Private Member Function ********* 


        #region ********* Private Member Variables ********* 

        private EasyHealthComWrapper m_easyHealthMgr;  // The object of wrapper to get MB's HW monitor.

        /// <summary>
        /// Shared buffer that the per-sensor-type query overwrites on every call.
        /// </summary>
        private HardwareMonitoredDataCollection m_allDataCollection;
 
        #endregion  // End of ********* Private Member Variables ********* 
    }
}
