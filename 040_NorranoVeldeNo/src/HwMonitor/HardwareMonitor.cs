/*
 * Base for hardware monitors that turns the processor's current clock readings into monitored-data
 * items and filters item collections by sensor type. RetrieveCurrentFrequency asks a lazily
 * created GenericCPU for CPU, BCLK and multiplier strings and converts each to a value and unit.
 * It then derives a memory frequency from the BCLK string and a memory ratio. The ratio is read
 * through EasySetupTable and a tuning-to-control config conversion, and cached in MemoryRatio;
 * while the cache is 0 the lookup is repeated on each call. Derived classes supply the three
 * GetCurrentMonitoredData overloads and set the capability properties.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using Norrano.Processor;
using System;
using System.Linq;
using System.Globalization;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Fan;

namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// The abstract class defines several properties and methods which can be used by inherit class.
    /// </summary>
    abstract class HardwareMonitor
    {
        #region constant values
        /// <summary>
        /// Fixed DeviceUUID values for the four frequency items; the register-based monitor numbers
        /// its fan, temperature and voltage items by list position from 0 instead.
        /// </summary>
        protected const UInt16 VAL_DEVICEUUID_CPU_FREQUENCY = 1001;
        protected const UInt16 VAL_DEVICEUUID_BCLK_FREQUENCY = 1002;
        protected const UInt16 VAL_DEVICEUUID_MULTIPILIER = 1003;
        protected const UInt16 VAL_DEVICEUUID_MEMORY_FREQUENCY = 1004;

        /// <summary>
        /// Titles given to the frequency items; they are stored as is in
        /// HardwareMonitoredData.Title.
        /// </summary>
        protected const string STR_TITLE_CPU_FREQUENCY = "CPU";
        protected const string STR_TITLE_BCLK_FREQUENCY = "BCLK";
        protected const string STR_TITLE_MULTIPILIER = "Multipilier";
        protected const string STR_TITLE_MEMORY_FREQUENCY = "DDR";
        #endregion

        #region object and member variable
        /// <summary>
        /// Created on first use by either RetrieveCurrentFrequency overload and reused after that;
        /// m_ezSetupTableMgr is created the same way by RetrieveMemoryRatioFromEasySetupTable.
        /// </summary>
        protected GenericCPU m_cpuInfo;
        protected EasySetupTable m_ezSetupTableMgr;
        #endregion

        #region abstract method to defines in inherit class
        public abstract void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection);
        public abstract void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection, bool bFrequencyDatas);
        public abstract void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDataCollection);
        #endregion

        #region properties
        /// <summary>
        /// Supported and the three counts are filled by derived classes when they set up their
        /// sensor sources.
        /// </summary>
        public bool Supported { get; protected set; }
        public bool EnableMultiLanguage { get; protected set; }
        public int FanCount { get; protected set; }
        public int VoltageCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        /// <summary>
        /// Also serves as the cache for the ratio read in RetrieveMemoryFrequency, where 0 means
        /// not loaded yet.
        /// </summary>
        public float MemoryRatio { get; protected set; }
        #endregion

        #region protected methods

        /// <summary>
        /// Clears the collection and fills it with up to four Frequency items in the order CPU,
        /// BCLK, multiplier, DDR. The first three are added only after all three are built, so a
        /// failure there leaves the collection empty and is rethrown to the caller.
        /// </summary>
        protected void RetrieveCurrentFrequency(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            // initial value for parameters.
            if (pHwMonitoredDataCollection.Count > 0) pHwMonitoredDataCollection.Clear();

            string cpuFrequency, bclkFrequency, multipilier;
            float dataValue = 0f;
            string dataUnit = string.Empty;

            HardwareMonitoredData hwMonitoredData, bclkMonitoredData, multipilierMonitoredData, memoryMonitoredData;
            DateTime detectionTime;

            cpuFrequency = multipilier = bclkFrequency = string.Empty;
            try
            {
                if (m_cpuInfo == null) m_cpuInfo = new GenericCPU();
                
                // return value: unit is 'MHz'
                m_cpuInfo.GetCurrentFrequency(out cpuFrequency, out bclkFrequency, out multipilier);
                // One timestamp taken right after the CPU read is shared by all four items, so
                // they form one sample.
                detectionTime = DateTime.Now;

                // CPU Frequency
                hwMonitoredData = new HardwareMonitoredData();
                hwMonitoredData.Title = STR_TITLE_CPU_FREQUENCY;
                hwMonitoredData.DeviceUUID = VAL_DEVICEUUID_CPU_FREQUENCY;
                hwMonitoredData.DisplayItem = true;
                hwMonitoredData.DetectionTime = detectionTime;
                hwMonitoredData.Type = SENSOR_TYPE.Frequency;
                dataValue = 0f; dataUnit = string.Empty;
                ConvertBaseDataType.ToSingle(cpuFrequency, out dataValue, out dataUnit);
                hwMonitoredData.Value = dataValue;
                hwMonitoredData.Unit = dataUnit;

                // BCLK
                bclkMonitoredData = new HardwareMonitoredData();
                bclkMonitoredData.Title = STR_TITLE_BCLK_FREQUENCY;
                bclkMonitoredData.DeviceUUID = VAL_DEVICEUUID_BCLK_FREQUENCY;
                bclkMonitoredData.DisplayItem = true;
                bclkMonitoredData.DetectionTime = detectionTime;
                bclkMonitoredData.Type = SENSOR_TYPE.Frequency;
                dataValue = 0f; dataUnit = string.Empty;
                ConvertBaseDataType.ToSingle(bclkFrequency, out dataValue, out dataUnit);
                bclkMonitoredData.Value = dataValue;
                bclkMonitoredData.Unit = dataUnit;

                // Multipilier
                multipilierMonitoredData = new HardwareMonitoredData();
                multipilierMonitoredData.Title = STR_TITLE_MULTIPILIER;
                multipilierMonitoredData.DeviceUUID = VAL_DEVICEUUID_MULTIPILIER;
                multipilierMonitoredData.DisplayItem = true;
                multipilierMonitoredData.DetectionTime = detectionTime;
                multipilierMonitoredData.Type = SENSOR_TYPE.Frequency;
                dataValue = 0f; dataUnit = string.Empty;
                ConvertBaseDataType.ToSingle(multipilier, out dataValue, out dataUnit);
                multipilierMonitoredData.Value = dataValue;
                multipilierMonitoredData.Unit = dataUnit;

                pHwMonitoredDataCollection.Add(hwMonitoredData);
                pHwMonitoredDataCollection.Add(bclkMonitoredData);
                pHwMonitoredDataCollection.Add(multipilierMonitoredData);
            }
            catch (Exception) { throw; }

            // Kept in its own try so a missing or failing memory ratio only drops the DDR item;
            // the exception is discarded and the three clock items already added stay.
            try
            {
                // Memory
                string memoryFrequency = string.Empty;
                // Passes the raw BCLK string from the CPU read, since RetrieveMemoryFrequency does
                // its own conversion to a number.
                RetrieveMemoryFrequency(bclkFrequency, ref memoryFrequency);
                memoryMonitoredData = new HardwareMonitoredData();
                memoryMonitoredData.Title = STR_TITLE_MEMORY_FREQUENCY;
                memoryMonitoredData.DeviceUUID = VAL_DEVICEUUID_MEMORY_FREQUENCY;
                memoryMonitoredData.DisplayItem = true;
                memoryMonitoredData.DetectionTime = detectionTime;
                memoryMonitoredData.Type = SENSOR_TYPE.Frequency;
                dataValue = 0f; dataUnit = string.Empty;
                ConvertBaseDataType.ToSingle(memoryFrequency, out dataValue, out dataUnit);
                memoryMonitoredData.Value = dataValue;
                memoryMonitoredData.Unit = dataUnit;
                pHwMonitoredDataCollection.Add(memoryMonitoredData);
            }
            catch (Exception) { ; }
        }

        /// <summary>
        /// Returns the three raw clock strings from the shared GenericCPU without building items;
        /// any exception is rethrown to the caller.
        /// </summary>
        protected void RetrieveCurrentFrequency(out string cpuFrequency, out string bclkFrequency, out string multipilier)
        {
            cpuFrequency = bclkFrequency = multipilier = string.Empty;
                
            try
            {
                if (m_cpuInfo == null) m_cpuInfo = new GenericCPU();
                m_cpuInfo.GetCurrentFrequency(out cpuFrequency, out bclkFrequency, out multipilier);

            }
            catch (Exception) { throw; }
        }
        
        /// <summary>
        /// Retrieve all or special monitored data.
        /// </summary>
        /// <param name="type">sensor type.</param>
        /// <param name="pAllHwMonitoredDatas">all hardware monitored datas in system.</param>
        /// <param name="pHwMonitoredDatas">special hardware monitored datas in system.</param>
        protected void RetrieveCurrentMonitoredData(SENSOR_TYPE type, ref HardwareMonitoredDataCollection pAllHwMonitoredDatas, 
                                                ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // Output is cleared first, so an empty source yields an empty result rather than stale
            // items. Matching items are added by reference, so both collections then hold the same
            // objects.
            if (pHwMonitoredDatas.Count > 0) pHwMonitoredDatas.Clear();

            if (pAllHwMonitoredDatas.Count == 0) return;

            try
            {
                foreach (HardwareMonitoredData hwMonitoredData in pAllHwMonitoredDatas)
                {
                    if (hwMonitoredData.Type == type) pHwMonitoredDatas.Add(hwMonitoredData);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Retrieve memory frequency.
        /// </summary>
        /// <param name="bclkFrequency">BCLK frequency.</param>
        /// <param name="pMemoryFrequency">memory frequency.</param>
        protected void RetrieveMemoryFrequency(string bclkFrequency, ref string pMemoryFrequency)
        {
            float bclkVal = 0.0f;
            float memoryRatio = 0.0f;

            // Default result when no BCLK string is available.
            pMemoryFrequency = "0.00 MHZ";
            if (bclkFrequency.Length == 0) return;

            // Retrieve memory ratio from cache temporarily at first time.
            memoryRatio = MemoryRatio;
            // A ratio of 0 counts as not loaded, so the setup table is read again on every call
            // until it yields a non-zero ratio; a read that throws leaves the cache at 0 and the
            // exception goes to the caller.
            if (memoryRatio == 0f)
            {
                // Load memory ratio from EasySetupTable.
                RetrieveMemoryRatioFromEasySetupTable(ref memoryRatio);
                MemoryRatio = memoryRatio;
            }
            
            // bclkVal receives the product of BCLK and ratio, not the BCLK itself.
            CalculateMemoryFrequency(bclkFrequency, memoryRatio, ref bclkVal);


            // en-US formatting keeps a dot as decimal separator whatever the system culture is,
            // e.g. 2666.67 becomes "2666.67 MHZ" rather than "2666,67 MHZ"; a zero result prints
            // as "0 MHZ", not the "0.00 MHZ" default.
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            pMemoryFrequency = string.Format(culture, "{0} MHZ", bclkVal);
        }

        /// <summary>
        /// Multiplies the converted BCLK value by the ratio and rounds to two decimals; an empty
        /// string, a zero ratio or a BCLK that converts to 0 leave the result at 0. Example: BCLK
        /// converting to 100.03 with ratio 26.67 gives about 2667.8001, rounded to 2667.8.
        /// </summary>
        protected void CalculateMemoryFrequency(string bclkFrequency, float memoryRatio, ref float pMemoryFrequency)
        {
            pMemoryFrequency = 0.0f;
            if (bclkFrequency.Length == 0) return;
            if (memoryRatio == 0f) return;

            try
            {
                string unitValue = string.Empty;
                float pBCLKVal = 0.0f;

                // always convert unit to 'MHz'
                ConvertBaseDataType.ToSingle(bclkFrequency, out pBCLKVal, out unitValue);
                if (pBCLKVal == 0f) return;

                float finalValue = pBCLKVal * memoryRatio;
                // Math.Round works on the double widened from the float, so the result goes
                // through Convert.ToSingle to get back to float.
                pMemoryFrequency = Convert.ToSingle(Math.Round(finalValue, 2));
            }
            catch { throw; }
        }

        /// <summary>
        /// Reads the memory ratio setting through the setup table, converts it to control config
        /// form and takes the parameter at CurrentIndex as the ratio. pMemoryRatio is set to 0
        /// first, and any failure in the lookup or conversion is rethrown.
        /// </summary>
        protected void RetrieveMemoryRatioFromEasySetupTable(ref float pMemoryRatio)
        {
            pMemoryRatio = 0f;
            if (m_ezSetupTableMgr == null)
                m_ezSetupTableMgr = new EasySetupTable();

            try
            {
                TuningConfigData tuningConfigData;
                m_ezSetupTableMgr.GetMemoryRatio(out tuningConfigData);

                // retrieve tuning config from control config
                ControlConfigData controlConfigData = new ControlConfigData();
                TuningConfigDataConverter covert = new TuningConfigDataConverter();
                covert.ToControlConfigData(ref tuningConfigData, ref controlConfigData);

                pMemoryRatio = Convert.ToSingle(controlConfigData.Parameters[controlConfigData.CurrentIndex]);
            }
            catch (Exception) { throw; }
        }
        #endregion
    }
}
