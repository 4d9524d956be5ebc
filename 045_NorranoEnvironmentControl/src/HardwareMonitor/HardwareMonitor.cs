/*
 * Reads processor clock, memory clock and processor power figures and turns them into
 * HardwareMonitoredData entries. It is the shared base of the concrete monitors, which implement
 * the abstract GetCurrentMonitoredData overloads and temperature checks. Each reader first calls
 * InitCpuObject, which creates an Intel or AMD CPU manager and keeps it in m_processorInfo for
 * later calls. The frequency path reads CPU, BCLK and multiplier text from that manager, then
 * derives the memory clock as BCLK times a memory ratio. The ratio comes from a vendor-specific
 * source, falls back to the easy setup table, and is cached in MemoryRatio once it is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;

using Norrano.Maths;

using Norrano.Processor;
using Norrano.Processor.Amd;

using Norrano.ComputerSystemHardware.Processor;
using Norrano.ComputerSystemHardware.Processor.Amd;
using Norrano.ComputerSystemHardware.Processor.Intel;
using Norrano.ComputerSystemHardware.Memory.Amd;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.EasyFunctions;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// 硬體監控的抽象類
    /// </summary>
    internal abstract class HardwareMonitor
    {
        #region Constants

        /// <summary>
        /// Titles of the four frequency entries built by RetrieveCurrentFrequency, in the order
        /// they are added: CPU, BCLK, multiplier, memory.
        /// </summary>
        protected const string STR_TITLE_CPU_FREQUENCY = "CPU";
        protected const string STR_TITLE_BCLK_FREQUENCY = "BCLK";
        protected const string STR_TITLE_MULTIPILIER = "Multipilier";
        protected const string STR_TITLE_MEMORY_FREQUENCY = "DDR";

        #endregion

        #region Fields

        /// <summary>
        /// CPU管理的實體
        /// </summary>
        protected GenericCPU m_processorInfo;
        /// <summary>
        /// Created on first use by RetrieveMemoryRatioFromEasySetupTable and then reused by later
        /// calls, so the table manager is built at most once per instance unless its constructor
        /// throws.
        /// </summary>
        protected EasySetupTableManagement m_ezSetupTableMgr;

        #endregion

        #region Properties

        /// <summary>
        /// 取得是否支援狀態的屬性值
        /// </summary>
        public bool Supported { get; protected set; } //Supported

        /// <summary>
        /// 取得是否開啟多國語言功能的屬性值
        /// </summary>
        public bool EnableMultiLanguage { get; protected set; } //EnableMultiLanguage

        /// <summary>
        /// 取得風扇數量的屬性值
        /// </summary>
        public int FanCount { get; protected set; } = 0; //FanCount

        /// <summary>
        /// 取得電壓數量的屬性值
        /// </summary>
        public int VoltageCount { get; protected set; } = 0; //VoltageCount

        /// <summary>
        /// 取得溫度數量的屬性值
        /// </summary>
        public int TemperatureCount { get; protected set; } = 0; //TemperatureCount

        /// <summary>
        /// 取得記憶體比例的屬性值
        /// </summary>
        public float MemoryRatio { get; protected set; } = 0.0F; //MemoryRatio

        #endregion

        #region Methods

        /// <summary>
        /// 取得當前值
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        public abstract void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas); //GetCurrentMonitoredData

        /// <summary>
        /// 取得當前值
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        /// <param name="bFrequencyDatas">頻率數值的布林值.同GetFrequencyDatas參數在True的時候結果相同</param>
        public abstract void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas); //GetCurrentMonitoredData

        /// <summary>
        /// 取得當前值
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        /// <param name="bFrequencyDatas">頻率數值的布林值</param>
        /// <param name="bProcessorEnergyDatas">處理器輸出功耗數值的布林值</param>
        public abstract void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas); //GetCurrentMonitoredData

        /// <summary>
        /// 取得當前值
        /// </summary>
        /// <param name="sensorType">感應器類型.詳見SensorTypes</param>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        public abstract void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas); //GetCurrentMonitoredData

        /// <summary>
        /// 檢查目標是否是溫度裝置列舉UUID
        /// </summary>
        /// <param name="targetDeviceUUID">溫度裝置列舉UUID</param>
        /// <returns>布林值</returns>
        public abstract bool IsSubzeroTemperatureDeviceUUID(ushort targetDeviceUUID); //IsSubzeroTemperatureDeviceUUID

        /// <summary>
        /// 檢查是否為溫度的目標值超出超出範圍
        /// </summary>
        /// <param name="targetDeviceUUID">裝置列舉UUID</param>
        /// <param name="targetValue">目標值</param>
        /// <returns>布林值</returns>
        public abstract bool IsValueOutOfRange4Temperature(ushort targetDeviceUUID, float targetValue); //IsValueOutOfRange4Temperature

        /// <summary>
        /// Creates the vendor-specific CPU manager lazily. An existing manager is kept as is. For an
        /// unknown vendor the manager stays null, and the probe runs
        /// again on the next call.
        /// </summary>
        protected void InitCpuObject(ref GenericCPU pProcessorManager)
        {
            ProcessorVendors oVendor = ProcessorVendors.Intel;
            UInt32 uiPreparation = 0;

            if(pProcessorManager != null)
            {
                return;
            }

            // The vendor comes back through the out parameter, so the Intel value set above is
            // only the starting value and is always overwritten here.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oVendor, out uiPreparation);

            switch(oVendor)
            {
                case ProcessorVendors.Intel:
                    pProcessorManager = new IntelCPU();
                    break;
                case ProcessorVendors.Amd:
                    pProcessorManager = new AmdCPU();
                    break;
                default:
                    pProcessorManager = null;
                    break;
            }
        }

        /// <summary>
        /// 取第一組監測資料
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        protected void RetrieveCurrentFrequency(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            UInt32 uiResult = 0;
            String strCpuFrequency = string.Empty;
            String strBclkFrequency = string.Empty;
            String strMultipilier = string.Empty;
            String strMemoryFrequency = string.Empty;
            String strUnit = string.Empty;
            Single fSingle = 0.0F;
            HardwareMonitoredData oHardwareMonitoredData4Cpu = null;
            HardwareMonitoredData oHardwareMonitoredData4Bclk = null;
            HardwareMonitoredData oHardwareMonitoredData4Multipiler = null;
            DateTime dtDetectionTime;

            //初始化Inputs
            if(pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }

            try
            {
                //初始化CPU管理的實體物件
                this.InitCpuObject(ref this.m_processorInfo);

                //取得目前的CPU頻率
                this.m_processorInfo.GetCurrentFrequency(out strCpuFrequency, out strBclkFrequency, out strMultipilier);

                // One timestamp is taken after the frequency read and shared by all four entries,
                // so they count as a single sample even though the memory entry is built later.
                dtDetectionTime = DateTime.Now;

                //第一個監控
                oHardwareMonitoredData4Cpu = new HardwareMonitoredData();
                oHardwareMonitoredData4Cpu.Title = STR_TITLE_CPU_FREQUENCY;
                oHardwareMonitoredData4Cpu.DeviceUUID = (ushort)HardwareMonitorCustomDeviceUUID.CpuFrequecny;
                oHardwareMonitoredData4Cpu.DisplayItem = true;
                oHardwareMonitoredData4Cpu.DetectionTime = dtDetectionTime;
                oHardwareMonitoredData4Cpu.Type = SensorTypes.Frequency;
                fSingle = 0.0F;
                strUnit = string.Empty;
                // BasicMath.ToSingle yields the number and the unit text from the frequency
                // string; the parsed number becomes Value and the unit becomes Unit.
                BasicMath.ToSingle(strCpuFrequency, out fSingle, out strUnit);
                oHardwareMonitoredData4Cpu.Value = fSingle;
                oHardwareMonitoredData4Cpu.Unit = strUnit;

                //第二個監控
                oHardwareMonitoredData4Bclk = new HardwareMonitoredData();
                oHardwareMonitoredData4Bclk.Title = STR_TITLE_BCLK_FREQUENCY;
                oHardwareMonitoredData4Bclk.DeviceUUID = (ushort)HardwareMonitorCustomDeviceUUID.CpuBclk;
                oHardwareMonitoredData4Bclk.DisplayItem = true;
                oHardwareMonitoredData4Bclk.DetectionTime = dtDetectionTime;
                oHardwareMonitoredData4Bclk.Type = SensorTypes.Frequency;
                fSingle = 0.0F;
                strUnit = string.Empty;
                BasicMath.ToSingle(strBclkFrequency, out fSingle, out strUnit);
                oHardwareMonitoredData4Bclk.Value = fSingle;
                oHardwareMonitoredData4Bclk.Unit = strUnit;

                //第三個監控
                oHardwareMonitoredData4Multipiler = new HardwareMonitoredData();
                oHardwareMonitoredData4Multipiler.Title = STR_TITLE_MULTIPILIER;
                oHardwareMonitoredData4Multipiler.DeviceUUID = (ushort)HardwareMonitorCustomDeviceUUID.CpuMultipilier;
                oHardwareMonitoredData4Multipiler.DisplayItem = true;
                oHardwareMonitoredData4Multipiler.DetectionTime = dtDetectionTime;
                oHardwareMonitoredData4Multipiler.Type = SensorTypes.Frequency;
                fSingle = 0.0F;
                strUnit = string.Empty;
                BasicMath.ToSingle(strMultipilier, out fSingle, out strUnit);
                oHardwareMonitoredData4Multipiler.Value = fSingle;
                oHardwareMonitoredData4Multipiler.Unit = strUnit;

                // The three CPU entries are added only after all of them are built. An exception
                // in the block above leaves the collection empty, because it was cleared at the
                // start, and the catch passes the exception on to the caller.
                pHwMonitoredDatas.Add(oHardwareMonitoredData4Cpu);
                pHwMonitoredDatas.Add(oHardwareMonitoredData4Bclk);
                pHwMonitoredDatas.Add(oHardwareMonitoredData4Multipiler);
            }
            catch
            {
                throw;
            }

            // The memory entry sits in its own try block, and a failure here is swallowed. The
            // caller then still gets the three CPU entries, only without the DDR entry.
            try
            {
                HardwareMonitoredData oHardwareMonitoredDataForDDR = null;
                strMemoryFrequency = string.Empty;

                // The memory clock is derived from the BCLK text just read.
                // RetrieveMemoryFrequency reports "0.00 MHZ" when it cannot compute a value, so
                // the DDR entry is normally present, with value 0 in that case.
                RetrieveMemoryFrequency(strBclkFrequency, out strMemoryFrequency);

                oHardwareMonitoredDataForDDR = new HardwareMonitoredData();
                oHardwareMonitoredDataForDDR.Title = STR_TITLE_MEMORY_FREQUENCY;
                oHardwareMonitoredDataForDDR.DeviceUUID = (ushort)HardwareMonitorCustomDeviceUUID.MemFrequecny;
                oHardwareMonitoredDataForDDR.DisplayItem = true;
                oHardwareMonitoredDataForDDR.DetectionTime = dtDetectionTime;
                oHardwareMonitoredDataForDDR.Type = SensorTypes.Frequency;
                fSingle = 0.0F;
                strUnit = string.Empty;
                BasicMath.ToSingle(strMemoryFrequency, out fSingle, out strUnit);
                oHardwareMonitoredDataForDDR.Value = fSingle;
                oHardwareMonitoredDataForDDR.Unit = strUnit;                

                pHwMonitoredDatas.Add(oHardwareMonitoredDataForDDR);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 取第一組監測資料
        /// </summary>
        /// <param name="cpuFrequency">CPU頻率</param>
        /// <param name="bclkFrequency">基礎時脈</param>
        /// <param name="multipilier">倍頻</param>
        protected void RetrieveCurrentFrequency(out String cpuFrequency, out String bclkFrequency, out String multipilier)
        {
            // Unlike the ref overload, this one never throws: any failure, including a missing CPU
            // manager, ends in the catch with all three outputs set to empty strings.
            cpuFrequency = bclkFrequency = multipilier = string.Empty;

            try
            {
                String strCpuFrequency = string.Empty;
                String strBclkFrequency = string.Empty;
                String strMultipilier = string.Empty;

                //初始化CPU管理的實體物件
                this.InitCpuObject(ref this.m_processorInfo);

                //取得目前的CPU頻率
                this.m_processorInfo.GetCurrentFrequency(out strCpuFrequency, out strBclkFrequency, out strMultipilier);

                cpuFrequency = strCpuFrequency;
                bclkFrequency = strBclkFrequency;
                multipilier = strMultipilier;
            }
            catch
            {
                cpuFrequency = bclkFrequency = multipilier = string.Empty;
            }
        }

        /// <summary>
        /// 取得當前監控的資料
        /// </summary>
        /// <param name="type">類型</param>
        /// <param name="pAllHwMonitoredDatas">由外部圈起來的監控資料</param>
        /// <param name="pHwMonitoredDatas">傳址套件的監控資料</param>
        protected void RetrieveCurrentMonitoredData(SensorTypes type, ref HardwareMonitoredDataCollection pAllHwMonitoredDatas, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // The output is cleared before anything else, so an empty source leaves it empty
            // rather than holding stale entries.
            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }

            if(pAllHwMonitoredDatas.Count == 0)
            {
                return;
            }

            try
            {
                // Entries are added by reference, so the filtered collection shares the same
                // HardwareMonitoredData objects as the full collection, and a change made through
                // one is visible in the other.
                foreach (HardwareMonitoredData oData in pAllHwMonitoredDatas)
                {
                    if (oData.Type == type)
                    {
                        pHwMonitoredDatas.Add(oData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces the memory clock text from the BCLK text. The ratio is fetched only while
        /// MemoryRatio is still zero; once a nonzero ratio is found it is cached and reused. A zero
        /// result is not cached, so the lookup runs again on every call until it succeeds.
        /// </summary>
        protected void RetrieveMemoryFrequency(String bclkFrequency, out String pMemoryFrequency)
        {
            Single fFrequency = 0.0F;
            Single fMemoryRatio = 0.0F;
            CultureInfo ci = null;

            // Default result for an empty BCLK string or any failure below.
            pMemoryFrequency = "0.00 MHZ";

            if (bclkFrequency.Length == 0)
            {
                return;
            }

            try
            {
                fMemoryRatio = this.MemoryRatio;

                if (fMemoryRatio == 0.0F)
                {
                    RetrieveMemoryRatio(out fMemoryRatio);
                    this.MemoryRatio = fMemoryRatio;
                }

                CalculateMemoryFrequency(bclkFrequency, fMemoryRatio, out fFrequency);

                // The en-US culture keeps the decimal point a dot whatever the machine locale. The
                // value is not padded to two decimals: for example, 3200 gives "3200 MHZ" and
                // 2133.33 gives "2133.33 MHZ".
                ci = CultureInfo.CreateSpecificCulture("en-US");
                pMemoryFrequency = string.Format(ci, "{0} MHZ", fFrequency);
            }
            catch
            {
                pMemoryFrequency = "0.00 MHZ";
            }
        }

        /// <summary>
        /// Multiplies the parsed BCLK number by the ratio and rounds to two decimals. For example,
        /// "100.00 MHz" with ratio 32 gives 3200, and 99.98 with ratio 32 gives 3199.36. An empty
        /// string, a zero ratio, a BCLK that parses to 0 or a parse failure each leave the result
        /// at 0.
        /// </summary>
        protected void CalculateMemoryFrequency(String bclkFrequency, Single memoryRatio, out Single pMemoryFrequency)
        {
            pMemoryFrequency = 0.0F;

            if (bclkFrequency.Length == 0)
            {
                return;
            }

            if (memoryRatio == 0)
            {
                return;
            }

            try
            {
                Single fBclkFrequency = 0.0F;
                String strStringFormat = string.Empty;

                BasicMath.ToSingle(bclkFrequency, out fBclkFrequency, out strStringFormat);

                if (fBclkFrequency == 0.0F)
                {
                    return;
                }

                Single fFrequency = fBclkFrequency * memoryRatio;

                // Math.Round works on double here, so the float product is widened, rounded to two
                // places and converted back to float.
                pMemoryFrequency = Convert.ToSingle(Math.Round(fFrequency, 2));
            }
            catch
            {
                pMemoryFrequency = 0.0F;
            }
        }

        /// <summary>
        /// Picks the ratio source by vendor: Intel reads it through the memory controller for the
        /// CPU's die code name, and AMD reads it through a DRAM configuration chosen by code name.
        /// A zero from either source, or an unknown vendor, falls through to the easy setup table;
        /// any exception leaves 0.
        /// </summary>
        protected void RetrieveMemoryRatio(out Single pMemoryRatio)
        {
            pMemoryRatio = 0.0F;

            try
            {
                // The CPU manager must exist before Vendor is read, and RetrieveAmdMemoryRatio
                // relies on m_processorInfo having been set here.
                this.InitCpuObject(ref this.m_processorInfo);

                switch (this.m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        RetrieveMemoryRatioFromMmio(out pMemoryRatio);
                        break;
                    case ProcessorVendors.Amd:
                        RetrieveAmdMemoryRatio(out pMemoryRatio);
                        break;
                    default:
                        pMemoryRatio = 0.0F;
                        break;
                }

                if (pMemoryRatio == 0)
                {
                    RetrieveMemoryRatioFromEasySetupTable(out pMemoryRatio);
                }
            }
            catch
            {
                pMemoryRatio = 0.0F;
            }
        }

        protected void RetrieveMemoryRatioFromEasySetupTable(out Single pMemoryRatio)
        {
            pMemoryRatio = 0.0F;

            try
            {
                if (this.m_ezSetupTableMgr == null)
                {
                    this.m_ezSetupTableMgr = new EasySetupTableManagement();
                }

                // The out value is preset to 0 above, so if GetMemoryRatio throws, the catch still
                // returns 0.
                this.m_ezSetupTableMgr.GetMemoryRatio(out pMemoryRatio);
            }
            catch
            {
                pMemoryRatio = 0.0F;
            }
        }

        protected void RetrieveMemoryRatioFromMmio(out Single pMemoryRatio)
        {
            pMemoryRatio = 0.0F;

            try
            {
                this.InitCpuObject(ref this.m_processorInfo);

                if (this.m_processorInfo == null)
                {
                    return;
                }

                // The die code name of the Intel processor selects which MemoryController layout
                // is used to read the ratio.
                String strDieCodeName = (this.m_processorInfo as IntelCPU).DieCodeName;

                MemoryController oIntelMemoryController = null;
                oIntelMemoryController = new MemoryController(strDieCodeName);
                oIntelMemoryController.GetRatio(out pMemoryRatio);
            }
            catch
            {
                pMemoryRatio = 0.0F;
            }
        }

        /// <summary>
        /// 取目前能源功耗
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        protected void RetrieveCurrentEnergy(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // Dispatches by vendor. For any other vendor, or when no CPU manager could be created,
            // the caller's collection is returned untouched, not cleared.
            this.InitCpuObject(ref this.m_processorInfo);

            if (this.m_processorInfo == null)
            {
                return;
            }

            switch (this.m_processorInfo.Vendor)
            {
                case ProcessorVendors.Intel:
                    RetrieveCurrentEnergy4Intel(ref pHwMonitoredDatas);
                    break;
                case ProcessorVendors.Amd:
                    RetrieveCurrentEnergy4Amd(ref pHwMonitoredDatas);
                    break;
            }
        }

        /// <summary>
        /// 取得目前Intel能源功耗
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        protected void RetrieveCurrentEnergy4Intel(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            List<IntelEnergyConsumption> oIntelEnergyConsumptions = null;
            String strTitle = string.Empty;
            // Carried from one loop pass to the next, but RetrieveCustomDeviceUUID sets it on
            // every pass before use.
            HardwareMonitorCustomDeviceUUID eTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyPackage;

            if (pHwMonitoredDatas == null)
            {
                return;
            }

            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }

            try
            {
                this.InitCpuObject(ref this.m_processorInfo);

                if (this.m_processorInfo == null)
                {
                    return;
                }

                IntelCPU oManager = this.m_processorInfo as IntelCPU;
                oIntelEnergyConsumptions = new List<IntelEnergyConsumption>();

                // When the processor does not report power energy status, the method returns with
                // the collection already cleared, so the caller sees an empty result.
                if (!oManager.SupportPowerEnergyStatus)
                {
                    //不支援時
                    return;
                }

                oManager.GetEnergyConsumption(ref oIntelEnergyConsumptions);

                foreach (IntelEnergyConsumption oItem in oIntelEnergyConsumptions)
                {
                    oManager.GetTitle(oItem.Type, ref strTitle);

                    // Readings that have no title are skipped, so the number of entries can be
                    // smaller than the number of readings.
                    if (String.IsNullOrEmpty(strTitle))
                    {
                        continue;
                    }

                    RetrieveCustomDeviceUUID(oItem.Type, ref eTargetDeviceUUID);

                    HardwareMonitoredData oItemData = new HardwareMonitoredData();
                    oItemData.Title = strTitle;
                    oItemData.DeviceUUID = (ushort)eTargetDeviceUUID;
                    oItemData.DisplayItem = true;
                    // Each power entry keeps the detection time of its own reading, unlike the
                    // frequency entries, which share one timestamp.
                    oItemData.DetectionTime = oItem.DetectTime;
                    oItemData.Type = SensorTypes.Power;
                    // EnergyConsumed is rounded to two decimals and stored in watts, for example
                    // 45.678 becomes 45.68.
                    oItemData.Value = Convert.ToSingle(Math.Round(oItem.EnergyConsumed, 2));
                    oItemData.Unit = "W";

                    pHwMonitoredDatas.Add(oItemData);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 取得目前AMD能源功耗
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        protected void RetrieveCurrentEnergy4Amd(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            if (pHwMonitoredDatas == null)
            {
                return;
            }

            if (pHwMonitoredDatas.Count > 0)
            {
                pHwMonitoredDatas.Clear();
            }
        }

        /// <summary>
        /// Maps an Intel energy sensor type to its custom device UUID. Package, DRAM, cores and
        /// graphics each get their own UUID; any other type falls back to the package UUID, so such
        /// a reading shares the package's UUID.
        /// </summary>
        protected void RetrieveCustomDeviceUUID(IntelEnergySensorTypes type, ref HardwareMonitorCustomDeviceUUID pTargetDeviceUUID)
        {
            switch (type)
            {
                case IntelEnergySensorTypes.CpuPackage:
                    pTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyPackage;
                    break;
                case IntelEnergySensorTypes.CpuDRAM:
                    pTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyDram;
                    break;
                case IntelEnergySensorTypes.CpuCores:
                    pTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyCores;
                    break;
                case IntelEnergySensorTypes.CpuGraphics:
                    pTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyGraphics;
                    break;
                default:
                    pTargetDeviceUUID = HardwareMonitorCustomDeviceUUID.CpuEnergyPackage;
                    break;
            }
        }

        /// <summary>
        /// 取得記憶體比例
        /// </summary>
        /// <param name="pMemoryRatio">記憶體比例</param>
        protected void RetrieveAmdMemoryRatio(out Single pMemoryRatio)
        {
            // Chooses one of three DRAM configuration readers from the AMD code name of the
            // processor signature. Code names not listed below use the generic
            // AmdDRAMConfiguration. Any exception, including a missing CPU manager, gives a ratio
            // of 0, which lets RetrieveMemoryRatio fall back to the easy setup table.
            AmdCodeNames eCodeName = default(AmdCodeNames);

            pMemoryRatio = 0.0F;

            try
            {
                AmdCPUParser.ToCodeName(this.m_processorInfo.ProcessorSignature, out eCodeName);

                switch (eCodeName)
                {
                    case AmdCodeNames.RavenRidge:
                    case AmdCodeNames.Stoney:
                    case AmdCodeNames.BristolRidge:
                    case AmdCodeNames.Audi:
                    case AmdCodeNames.SummitRidge:
                    case AmdCodeNames.ThreadRipper:
                    case AmdCodeNames.Naples:
                    case AmdCodeNames.Milan:
                    case AmdCodeNames.Vermeer:
                        AmdAm4DRAMConfiguration oAm4DRAMConfiguration = new AmdAm4DRAMConfiguration();
                        oAm4DRAMConfiguration.GetRatio(out pMemoryRatio);
                        break;
                    case AmdCodeNames.Kabini:
                    case AmdCodeNames.PictureRock:
                        AmdAm4Type2DRAMConfiguration oAm4Type2DRAMConfiguration = new AmdAm4Type2DRAMConfiguration();
                        oAm4Type2DRAMConfiguration.GetRatio(out pMemoryRatio);
                        break;
                    default:
                        AmdDRAMConfiguration oAmdDRAMConfiguration = new AmdDRAMConfiguration();
                        oAmdDRAMConfiguration.GetRatio(out pMemoryRatio);
                        break;
                }
            }
            catch
            {
                pMemoryRatio = 0.0F;
            }
        }
        #endregion
    }
}
