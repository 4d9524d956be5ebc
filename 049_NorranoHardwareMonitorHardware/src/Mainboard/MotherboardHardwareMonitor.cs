/*
 * Collects CPU temperature and fan readings as SensorData, preferring the IT8XXX chip manager
 * obtained at construction. The constructor keeps that manager in m_iteManager, and each chip
 * helper checks it for null, then calls Update before the matching Get...Datas call. The general
 * Read clears the caller's list and tries the chip temperature and fan first. Only when neither
 * produced an entry does it ask for the processor vendor and use the vendor-specific temperature
 * path. The fan-specific Read fills up to two fan entries from the chip.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.HardwareMonitor.Hardware.Processor;
using Norrano.Processor;

namespace Norrano.HardwareMonitor.Hardware.Mainboard
{
    public class MotherboardHardwareMonitor
    {
        /// <summary>
        /// When this is null, every chip helper returns without data, and the general Read moves on
        /// to the processor path.
        /// </summary>
        private IT8XXXBase m_iteManager;

        #region Constructor & Destructor
        public MotherboardHardwareMonitor()
        {
            m_iteManager = null;

            {
                IT8XXXFinder newIT8XXXFinder = null;

                // The finder is discarded after this block; only the manager handed out through
                // Find is kept.
                newIT8XXXFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT8XXX);
                newIT8XXXFinder.Find(true, out m_iteManager);
            }
        }
        #endregion

        #region "Function - Read"

        #region "All"
        /// <summary>
        /// Clears and refills the caller's list; a null list is left alone. Example: the chip
        /// returns temperatures but no fan tachs, so the list ends with one CPU temperature and the
        /// processor path is skipped.
        /// </summary>
        public void Read(ref List<SensorData> pCurrentSensorData)
        {
            ProcessorVendors currProcessorVendor = ProcessorVendors.Unknown;
            UInt32 currProcessorSignature = 0;
            SensorData currCPUTemperature = null;
            SensorData currCPUFanTemperature = null;
            // One timestamp shared by every entry produced in this call.
            DateTime detectionTime = DateTime.Now;

            if (pCurrentSensorData == null)
            {
                return;
            }
            // Clearing first means the list never mixes readings from different calls.
            if (pCurrentSensorData.Count > 0)
            {
                pCurrentSensorData.Clear();
            }

            {
                RetrieveCpuTemperature4Ite(detectionTime, out currCPUTemperature);
                if (currCPUTemperature != null)
                {
                    pCurrentSensorData.Add(currCPUTemperature);
                }
            }
            {
                RetrieveCpuFanSpeed4Ite(detectionTime, out currCPUFanTemperature);
                if(currCPUFanTemperature != null)
                {
                    pCurrentSensorData.Add(currCPUFanTemperature);
                }
            }

            // The processor path runs only when the chip path added nothing, for example when
            // there is no chip manager or it returned empty lists.
            if (pCurrentSensorData.Count == 0)
            {
                // Only the vendor decides the path taken; vendors not listed below leave the list
                // empty.
                ProcessorInterpretor.GetManuature(out currProcessorVendor, out currProcessorSignature);

                switch (currProcessorVendor)
                {
                    case ProcessorVendors.Intel:
                        {
                            RetrieveCpuTemperature4IntelMsr(detectionTime, out currCPUTemperature);
                            if(currCPUTemperature != null)
                            {
                                pCurrentSensorData.Add(currCPUTemperature);
                            }
                        }
                        break;

                    case ProcessorVendors.AMD:
                        {
                            RetrieveCpuTemperature4AmdMsr(detectionTime, out currCPUTemperature);
                            if (currCPUTemperature != null)
                            {
                                pCurrentSensorData.Add(currCPUTemperature);
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region "Specified"
        /// <summary>
        /// Clears the caller's list first, so with CPU or any unlisted selection it comes back
        /// empty.
        /// </summary>
        public void Read(FanSensorTypes sourceSensorSelection, ref List<SensorData> pCurrentSensorData)
        {
            if(pCurrentSensorData == null)
            {
                return;
            }
            if (pCurrentSensorData.Count > 0)
            {
                pCurrentSensorData.Clear();
            }

            switch (sourceSensorSelection)
            {
                case FanSensorTypes.CPU:
                    break;

                case FanSensorTypes.CPUSame:
                    // Passing the list by ref selects the list-filling overload, which may add a
                    // second fan entry.
                    RetrieveCpuFanSpeed4Ite(DateTime.Now, ref pCurrentSensorData);
                    break;
            }
        }
        #endregion

        #endregion

        #region "Function - Retrieving Data"

        /// <summary>
        /// Refreshes the chip and picks one temperature: with more than three readings it takes
        /// index 2, otherwise index 0. Example: five readings give the third value, and two
        /// readings give the first. The output is null when there is no chip manager or no
        /// readings.
        /// </summary>
        private void RetrieveCpuTemperature4Ite(DateTime createTime, out SensorData pCurrentSensorData)
        {
            List<float> newTemperatures = null;
            Int32 temperatureIndex = 0;

            pCurrentSensorData = null;

            if (this.m_iteManager == null)
            {
                return;
            }

            newTemperatures = new List<float>();
            // Update runs before the Get call so that the list reflects a fresh refresh; the fan
            // helpers pass a different flag pattern.
            this.m_iteManager.Update(false, true, false, false);
            this.m_iteManager.GetTemperatureHardwareMonitorDatas(ref newTemperatures);

            if(newTemperatures.Count == 0)
            {
                return;
            }

            temperatureIndex = newTemperatures.Count > 3 ? 2 : 0;
            {
                pCurrentSensorData = new SensorData
                {
                    Type = SensorTypes.Temperature,
                    Title = "CPU",
                    Value = newTemperatures[temperatureIndex],
                    Unit = "℃",
                    DetectionTime = createTime,
                    DisplayItem = true
                };
            }
        }
        /// <summary>
        /// Returns the first fan tach as a CPU fan entry in RPM, or null when there is no chip
        /// manager or no readings.
        /// </summary>
        private void RetrieveCpuFanSpeed4Ite(DateTime createTime, out SensorData pCurrentSensorData)
        {
            List<float> newFanTachs = null;
            Int32 fanTachIndex = 0;

            pCurrentSensorData = null;

            if (this.m_iteManager == null)
            {
                return;
            }

            newFanTachs = new List<float>();
            this.m_iteManager.Update(false, false, true, false);
            this.m_iteManager.GetFanHardwareMonitorDatas(ref newFanTachs);

            if (newFanTachs.Count == 0)
            {
                return;
            }

            fanTachIndex = 0;
            {
                pCurrentSensorData = new SensorData
                {
                    Type = SensorTypes.Fan,
                    Title = "CPU",
                    Value = newFanTachs[fanTachIndex],
                    Unit = "RPM",
                    DetectionTime = createTime,
                    DisplayItem = true
                };
            }
        }
        /// <summary>
        /// Fills the list with the first tach as CPU and, when at least five readings exist, with
        /// the fifth as CPUOPT. Convert.ToInt32 rounds each value to the nearest whole number.
        /// Example: readings 1200.6, 0, 0, 0, 900 give CPU 1201 and CPUOPT 900.
        /// </summary>
        private void RetrieveCpuFanSpeed4Ite(DateTime createTime, ref List<SensorData> pCurrentSensorDatas)
        {
            List<float> newFanTachs = null;
            Int32 fanTachIndex = 0;

            SensorData currCpuFanTemperature = null;
            SensorData currCpuFanTemperature2 = null;

            if (pCurrentSensorDatas == null)
            {
                return;
            }
            // Clears again here, so entries never accumulate even when this overload is the only
            // one called.
            if (pCurrentSensorDatas.Count > 0)
            {
                pCurrentSensorDatas.Clear();
            }

            if (this.m_iteManager == null)
            {
                return;
            }

            newFanTachs = new List<float>();
            this.m_iteManager.Update(false, true, true, false);
            this.m_iteManager.GetFanHardwareMonitorDatas(ref newFanTachs);

            if (newFanTachs.Count == 0)
            {
                return;
            }

            fanTachIndex = 0;            
            {
                currCpuFanTemperature = new SensorData { Type = SensorTypes.Fan, Title = "CPU", Unit = "RPM", DetectionTime = createTime, DisplayItem = true };
                currCpuFanTemperature.Value = Convert.ToInt32(newFanTachs[fanTachIndex]);
                pCurrentSensorDatas.Add(currCpuFanTemperature);
            }

            // The second entry is optional; the bounds check keeps lists with fewer than five
            // readings from throwing.
            fanTachIndex = 4;
            if (fanTachIndex < newFanTachs.Count)
            {
                currCpuFanTemperature2 = new SensorData { Type = SensorTypes.Fan, Title = "CPUOPT", Unit = "RPM", DetectionTime = createTime, DisplayItem = true };
                currCpuFanTemperature2.Value = Convert.ToInt32(newFanTachs[fanTachIndex]);
                pCurrentSensorDatas.Add(currCpuFanTemperature2);
            }
        }


        /// <summary>
        /// Builds the CPU entry from whatever package temperature the Intel monitor returns, so the
        /// entry is not null unless that call throws.
        /// </summary>
        private void RetrieveCpuTemperature4IntelMsr(DateTime createTime, out SensorData pCurrentSensorData)
        {
            float currCpuTemperature = 0;
            pCurrentSensorData = null;

            IntelCPUHardwareMonitor.GetPackageTemperature(out currCpuTemperature);
            pCurrentSensorData = new SensorData
            {
                Type = SensorTypes.Temperature,
                Title = "CPU",
                Value = currCpuTemperature,
                Unit = "℃",
                DetectionTime = createTime,
                DisplayItem = true
            };

        }
        private void RetrieveCpuTemperature4AmdMsr(DateTime createTime, out SensorData pCurrentSensorData)
        {
            pCurrentSensorData = null;
        }
        #endregion
    }
}
