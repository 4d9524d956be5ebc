/*
 * Collects hardware details about the processor, motherboard, memory modules and integrated
 * graphics, and fills caller-supplied objects or out strings with them. Helper objects for the
 * processor, motherboard, Intel graphics and the easy setup table are created on first use and
 * then reused by later calls. Memory frequency is derived from the BCLK frequency text times a
 * memory ratio. That ratio comes from an Intel memory controller or an AMD DRAM configuration
 * chosen by vendor and code name, with the easy setup table as fallback, and it is kept in
 * MemoryRatio. Most public methods catch failures and return placeholders such as "N/A", "0.00
 * MHz" or zero instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Norrano.Utilities;
using Norrano.Win32.YCC;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.ComputerSystemHardware.Processor;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.Processor.Intel;
using Norrano.ComputerSystemHardware.Memory;
using Norrano.ComputerSystemHardware.Memory.Amd;
using Norrano.EnvironmentControl.EasyFunctions;

namespace Norrano.EnvironmentControl.Mainboard
{
    /// <summary>
    /// Implements ISystemInfoControl on top of lazily created hardware helpers; the constructor
    /// performs no hardware access, so the first query of each kind pays the cost of creating its
    /// helper.
    /// </summary>
    [Serializable]
    public class SystemInfoControl : ISystemInfoControl
    {
        /// <summary>
        /// Shared by the processor, frequency, ratio and graphics methods; its Vendor picks the
        /// vendor branch and its ProcessorSignature feeds the code-name lookups, so every path
        /// creates it before reading it.
        /// </summary>
        private GenericCPU m_processorInfo = null;
        private Motherboard m_motherboardInfo = null;
        /// <summary>
        /// Used only by the Intel integrated graphics helpers, which create it independently of
        /// m_processorInfo.
        /// </summary>
        private IntelCPU m_intelCpuInfo = null;

        /// <summary>
        /// Used only as the last-resort memory ratio source when the vendor-specific lookup yields
        /// zero.
        /// </summary>
        private EasySetupTableManagement m_ezSetupTableMgr = null;

        public SystemInfoControl()
        {
            this.MemoryRatio = 0;

            m_processorInfo = null;
            m_motherboardInfo = null;
            m_intelCpuInfo = null;

            m_ezSetupTableMgr = null;
        }

        /// <summary>
        /// Cached memory ratio written by RetrieveMemoryFrequency; zero means unknown, so a zero
        /// result is looked up again on the next call rather than reused.
        /// </summary>
        public float MemoryRatio { get; protected set; }

        #region << ISystemInfoControl >>

        /// <summary>
        /// Retrieves the information of current processor
        /// </summary>
        /// <param name="pProcessorInfo">The out parameter to store information, such as, name, model, forfamily and so on.</param>
        public void GetProcessorInfo(ref ProcessorInfo pProcessorInfo)
        {
            // If creating GenericCPU or reading any property throws, the catch overwrites every
            // field, including those already copied, so the caller gets either all real values or
            // all placeholders.
            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }


                pProcessorInfo.Name = m_processorInfo.Name;
                pProcessorInfo.CodeName = m_processorInfo.CodeName;
                pProcessorInfo.TDP = m_processorInfo.TDP;
                pProcessorInfo.Socket = m_processorInfo.Socket;
                pProcessorInfo.Technology = m_processorInfo.Technology;
                pProcessorInfo.CoreVoltage = m_processorInfo.CoreVoltage;
                pProcessorInfo.Specification = m_processorInfo.Specification;
                pProcessorInfo.Family = m_processorInfo.Family;
                pProcessorInfo.Model = m_processorInfo.Model;
                pProcessorInfo.Stepping = m_processorInfo.Stepping;
                pProcessorInfo.ExtFamily = m_processorInfo.ExtFamily;
                pProcessorInfo.ExtModel = m_processorInfo.ExtModel;
                pProcessorInfo.Revision = m_processorInfo.Revision;
                pProcessorInfo.Instrcutions = m_processorInfo.Instrcutions;
                pProcessorInfo.L1DataCache = m_processorInfo.L1DataCache;
                pProcessorInfo.L1Trace = m_processorInfo.L1Trace;
                pProcessorInfo.L2Cache = m_processorInfo.L2Cache;
                pProcessorInfo.L3Cache = m_processorInfo.L3Cache;
                // A count that cannot be converted to int throws here and sends the whole result
                // to the placeholder branch.
                pProcessorInfo.CoreCount = Convert.ToInt32(m_processorInfo.CoreCount);
                pProcessorInfo.ThreadCount = Convert.ToInt32(m_processorInfo.ThreadCount);
            }
            catch
            {
                pProcessorInfo.Name = "N/A";
                pProcessorInfo.CodeName = "N/A";
                pProcessorInfo.TDP = "N/A";
                pProcessorInfo.Socket = "N/A";
                pProcessorInfo.Technology = "N/A";
                pProcessorInfo.CoreVoltage = "N/A";
                pProcessorInfo.Specification = "N/A";
                pProcessorInfo.Family = "N/A";
                pProcessorInfo.Model = "N/A";
                pProcessorInfo.Stepping = "N/A";
                pProcessorInfo.ExtFamily = "N/A";
                pProcessorInfo.ExtModel = "N/A";
                pProcessorInfo.Revision = "N/A";
                pProcessorInfo.Instrcutions = "N/A";
                pProcessorInfo.L1DataCache = "N/A";
                pProcessorInfo.L1Trace = "N/A";
                pProcessorInfo.L2Cache = "N/A";
                pProcessorInfo.L3Cache = "N/A";
                pProcessorInfo.CoreCount = 0;
                pProcessorInfo.ThreadCount = 0;
            }
        }

        /// <summary>
        /// Retrieves the current frequency of CPU, BCLK, Multipliers and so on
        /// </summary>
        /// <param name="pCpuFrequency">The output parameter to store the value of CPU frequency.</param>
        /// <param name="pBclkFrequency">The output parameter to store the value of BCLK frequency.</param>
        /// <param name="pMultipilier">The output parameter to strore the value of multipilier.</param>  
        public void GetCurrentProcessorFrequency(out string pCpuFrequency,
                                                 out string pBclkFrequency,
                                                 out string pMultipilier)
        {
            // On failure all three outputs get zero-valued text, so callers always receive
            // formatted strings and never an exception.
            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                m_processorInfo.GetCurrentFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier);
            }
            catch
            {
                pCpuFrequency = "0.00 MHz";
                pBclkFrequency = "0.00 MHz";
                pMultipilier = "0.00";
            }
        }

        /// <summary>
        /// 查詢目前 處理器 的工作資訊
        /// </summary>
        /// <param name="pCpuFrequency">用來接收處理器工作時脈的參數</param>
        /// <param name="pBclkFrequency">用來接收外頻的參數</param>
        /// <param name="pMultipilier">用來接收倍頻的參數</param>  
        /// <param name="pMemoryFrequency">用來接收記憶體工作時脈的參數</param>           
        public void GetCurrentProcessorFrequency(out string pCpuFrequency,
                                                 out string pBclkFrequency,
                                                 out string pMultipilier,
                                                 out string pMemoryFrequency)
        {
            // Same as the three-output overload, plus a memory frequency computed from the BCLK
            // text that GetCurrentFrequency returns.
            string frequency = string.Empty;

            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                m_processorInfo.GetCurrentFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier);

                frequency = string.Empty;
                // Must run after GetCurrentFrequency because it parses pBclkFrequency; an
                // exception there still falls into the catch that resets all four outputs.
                RetrieveMemoryFrequency(pBclkFrequency, ref frequency);
                pMemoryFrequency = frequency;

            }
            catch
            {
                pCpuFrequency = "0.00 MHz";
                pBclkFrequency = "0.00 MHz";
                pMultipilier = "0.00";
                pMemoryFrequency = "0.00 MHz";
            }
        }


        /// <summary>
        /// Reads the current CPU ratio from a model-specific register on Intel only; AMD and other
        /// vendors leave pCpuRatio at 0, as does any failure.
        /// </summary>
        public void GetCurrentProcessorRatio(out uint pCpuRatio)
        {
            ulong result = 0;
            ulong ratioMask = 0;
            ulong ratio = 0;
            pCpuRatio = 0;

            try
            {
                if (null == m_processorInfo) m_processorInfo = new GenericCPU();

                switch (m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        NativeYccMethodWrapper.ReadMSR(408, out result);

                        // The mask keeps bits 8 through 15 and the shift moves them down, e.g. a
                        // register value of 0x2A00 gives ratio 42.
                        ratioMask = 65280;
                        ratio = ((result & ratioMask) >> 8);
                        break;
                    case ProcessorVendors.Amd:

                        break;
                }

                // A zero ratio leaves the output at its initial 0, so zero always means
                // unavailable.
                if (ratio > 0)
                {
                    pCpuRatio = Convert.ToUInt32(ratio);
                }

            }
            catch
            {
                pCpuRatio = 0;
            }


        }


        /// <summary>
        /// Convenience overload that always uses the WMI path; a null collection is ignored.
        /// </summary>
        public void GetMemoryInfos(ref MemoryInfoCollection pMemoryInfos)
        {
            if (null == pMemoryInfos) return;
            if (pMemoryInfos.Count > 0) pMemoryInfos.Clear();

            this.GetMemoryInfos(false, ref pMemoryInfos);
        }

        /// <summary>
        /// bCommandLine selects the source: true runs the SPD command and converts its records,
        /// false copies from the WMI physical memory singleton. The collection is emptied first in
        /// both cases.
        /// </summary>
        public void GetMemoryInfos(bool bCommandLine, ref MemoryInfoCollection pMemoryInfos)
        {


            List<MemorySPDInfo> memorySPDInfos = null;
            WmiPhysicalMemory memoryInfo = null;

            if (null == pMemoryInfos) return;
            if (pMemoryInfos.Count > 0) pMemoryInfos.Clear();

            if (true == bCommandLine)
            {
                memorySPDInfos = new List<MemorySPDInfo>();
                MemorySPDCommand cmd = new MemorySPDCommand();
                // The command fills the list, which ToMemoryInfo then copies with trimmed text
                // fields.
                cmd.GetInfo(ref memorySPDInfos);

                ToMemoryInfo(ref memorySPDInfos, ref pMemoryInfos);
            }
            else
            {
                // If the singleton is null the collection stays empty.
                memoryInfo = WmiPhysicalMemory.Instance;
                if (memoryInfo != null)
                {
                    MemoryDeviceInfo.To(memoryInfo.Infos, ref pMemoryInfos);
                }
            }
        }

        /// <summary>
        /// Unlike the processor methods, failures are not replaced with placeholders: the
        /// Motherboard is created outside the try and the catch rethrows, so exceptions reach the
        /// caller.
        /// </summary>
        public void GetMotherboardInfo(ref MotherboardInfo pMotherboardInfo)
        {
            if (null == m_motherboardInfo)
            {
                m_motherboardInfo = new Motherboard();
            }

            try
            {
                pMotherboardInfo.Model = m_motherboardInfo.Model;
                pMotherboardInfo.BiosVersion = m_motherboardInfo.BiosVersion;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the leading number of the text equals zero, e.g. "0.00 MHz" gives
        /// true and "3600.00 MHz" gives false. Empty text gives false. Text whose first token is
        /// not a number throws from float.Parse to the caller.
        /// </summary>
        public bool IsFrequencyTextZero(string frequencyText)
        {
            bool yn = false;

            if (0 == frequencyText.Length) return yn;

            // The current culture is cloned because its NumberFormat can be read-only, and
            // assigning a separator to it would then throw.
            System.Globalization.CultureInfo provider = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
            provider.NumberFormat.CurrencyDecimalSeparator = ".";

            string[] tokens = frequencyText.Split(' ');

            float cpuFrequencyValue = 0;

            // With no space the whole text is parsed; otherwise only the part before the first
            // space, so units after the number are ignored.
            if (tokens.Count() == 1)
            {
                cpuFrequencyValue = float.Parse(frequencyText, System.Globalization.NumberStyles.Any, provider);

            }
            else
            {
                cpuFrequencyValue = float.Parse(tokens[0], System.Globalization.NumberStyles.Any, provider);
            }

            yn = (cpuFrequencyValue == 0);
            return yn;

        }

        #endregion

        #region << Protectd Method >>

        /// <summary>
        /// Intel reads the ratio through the memory controller and AMD through a DRAM
        /// configuration. Other vendors skip straight to the easy setup table. Any exception yields
        /// 0.
        /// </summary>
        public void GetMemoryRatio( ref float pMemoryRatio)
        {

            pMemoryRatio = 0;

            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                switch (m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        RetrieveMemoryRatioFromMmio(out pMemoryRatio);
                        break;
                    case ProcessorVendors.Amd:
                        RetrieveAmdMemoryRatio(out pMemoryRatio);
                        break;
                }


                // A zero from the vendor route, or an unhandled vendor, falls back to the easy
                // setup table.
                if (pMemoryRatio == 0)
                {
                    RetrieveMemoryRatioFromEasySetupTable(out pMemoryRatio);
                }
            }
            catch
            {
                pMemoryRatio = 0;
            }
        }

        #endregion

        #region << Integrated Graphics >>

        /// <summary>
        /// Only Intel fills the object; for AMD and other vendors it is left as passed in. On
        /// failure the text fields are emptied, the RAM size is zeroed and DriverDate is set to the
        /// current time, while IsEnable keeps its previous value.
        /// </summary>
        public void GetIntegratedGraphicsInfo(ref IntegratedGraphicsInfo pIntegratedGraphicsInfo)
        {
            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                switch (m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        RetrieveInfo4IntelIntegratedGPU(ref pIntegratedGraphicsInfo);
                        break;
                    case ProcessorVendors.Amd:
                        break;
                }
            }
            catch
            {
                pIntegratedGraphicsInfo.Name = string.Empty;
                pIntegratedGraphicsInfo.AdapterCompatibility = string.Empty;
                pIntegratedGraphicsInfo.AdapterRam = 0;
                pIntegratedGraphicsInfo.AdapterDACType = string.Empty;
                pIntegratedGraphicsInfo.DriverDate = DateTime.Now;
                pIntegratedGraphicsInfo.DriverVersion = string.Empty;
            }
        }

        /// <summary>
        /// Only Intel produces a version; every other vendor and any failure give an empty string.
        /// </summary>
        public void GetIntegratedGraphicsBiosVersion(out string pVideoBiosVersion)
        {
            pVideoBiosVersion = string.Empty;
            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                switch (m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        RetrieveBiosVersion4IntelIntegratedGPU(out pVideoBiosVersion);
                        break;
                    case ProcessorVendors.Amd:
                        break;
                }

            }
            catch
            {
                pVideoBiosVersion = string.Empty;
            }
        }


        public void GetCurrentIntegratedGraphicsFrequency(out string pGraphicsFrequency)
        {
            // Preset so AMD and other vendors, which do nothing below, still return the zero
            // placeholder.
            pGraphicsFrequency = "0.00 Mhz";

            try
            {
                if (null == m_processorInfo)
                {
                    m_processorInfo = new GenericCPU();
                }

                switch (m_processorInfo.Vendor)
                {
                    case ProcessorVendors.Intel:
                        RetrieveFrequency4IntelIntegratedGPU(out pGraphicsFrequency);
                        break;
                    case ProcessorVendors.Amd:
                        break;
                }

            }
            catch
            {
                pGraphicsFrequency = "0.00 Mhz";
            }
        }

        #endregion

        #region << Private >>

        /// <summary>
        /// Combines the BCLK text with the memory ratio, e.g. "100.00 MHz" and ratio 32 give "3200
        /// MHZ". Empty BCLK text, a zero ratio or any failure gives "0.00 MHZ".
        /// </summary>
        private void RetrieveMemoryFrequency(string bclkFrequency, ref string pMemoryFrequency)
        {

            float MemoryRatio = 0, MemoryFrequency = 0;
            System.Globalization.CultureInfo provider = null;

            pMemoryFrequency = "0.00 MHZ";

            if (0 == bclkFrequency.Length) return;

            try
            {
                MemoryRatio = this.MemoryRatio;
                // Only a zero cached ratio triggers a lookup, so a successful ratio is read from
                // hardware once and reused for later frequency queries.
                if (MemoryRatio == 0)
                {
                    this.GetMemoryRatio(ref MemoryRatio);
                    this.MemoryRatio = MemoryRatio;
                }

                CalculateMemoryFrequency(bclkFrequency, MemoryRatio, ref MemoryFrequency);

                // The en-US culture fixes the decimal point as '.', so the text stays parseable by
                // IsFrequencyTextZero regardless of the user's locale.
                provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                pMemoryFrequency = string.Format(provider, "{0} MHZ", MemoryFrequency);
            }
            catch
            {
                pMemoryFrequency = "0.00 MHZ";
            }
        }

        /// <summary>
        /// Splits the BCLK text on a space into Frequency and Unit, parses only Frequency with
        /// en-US rules, and multiplies it by the ratio rounded to two decimals, e.g. 99.768 × 35 =
        /// 3491.88. Empty text, a zero ratio, an unparseable number or a zero BCLK all leave the
        /// result at 0.
        /// </summary>
        private void CalculateMemoryFrequency(string bclkFrequency, float memoryRatio, ref float pMemoryFrequency)
        {
            string Frequency, Unit;
            Frequency = Unit = string.Empty;

            float tempFrequency = 0,
                  Result = 0;

            pMemoryFrequency = 0;

            if (0 == bclkFrequency.Length) return;
            if (memoryRatio == 0) return;

            try
            {
                StringToken.Split(bclkFrequency, " ", ref Frequency, ref Unit);

                System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Number;
                System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                double x = 0;
                // TryParse makes a malformed number a silent zero result instead of an exception.
                if (double.TryParse(Frequency, styles, provider, out x) == false)
                {
                    return;
                }

                tempFrequency = Convert.ToSingle(x);
                if (tempFrequency == 0) return;

                Result = tempFrequency * memoryRatio;
                pMemoryFrequency = Convert.ToSingle(Math.Round((double)Result, 2));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps the processor signature to an Intel code name and passes its enum name to
        /// MemoryController, which reads the ratio. Any failure yields 0.
        /// </summary>
        private void RetrieveMemoryRatioFromMmio(out float pMemoryRatio)
        {
            IntelCodeNames codeName = default(IntelCodeNames);
            pMemoryRatio = 0;

            try
            {
                IntelCPUParser.ToCodeName(m_processorInfo.ProcessorSignature, out codeName);

                MemoryController controller = new MemoryController(codeName.ToString());
                controller.GetRatio(out pMemoryRatio);
            }
            catch
            {
                pMemoryRatio = 0;
            }
        }

        /// <summary>
        /// The manager is created outside the try, so a failing constructor propagates to
        /// GetMemoryRatio, whose catch then returns 0.
        /// </summary>
        private void RetrieveMemoryRatioFromEasySetupTable(out float pMemoryRatio)
        {
            float ratio = 0;
            pMemoryRatio = 0;

            if (null == m_ezSetupTableMgr)
            {
                m_ezSetupTableMgr = new EasySetupTableManagement();
            }

            try
            {
                m_ezSetupTableMgr.GetMemoryRatio(out ratio);
                pMemoryRatio = ratio;
            }
            catch
            {
                pMemoryRatio = 0;
            }
        }

        /// <summary>
        /// Copies each SPD record into a new MemoryInfo with every text field trimmed. A null or
        /// empty source returns before the destination is cleared, so the destination is left as it
        /// was.
        /// </summary>
        private void ToMemoryInfo(ref List<MemorySPDInfo> srouceDatas,
                                  ref MemoryInfoCollection destinationDatas)
        {

            if (null == srouceDatas) return;
            if (0 == srouceDatas.Count) return;

            if (null == destinationDatas) return;
            if (destinationDatas.Count > 0) destinationDatas.Clear();

            foreach (var info in srouceDatas)
            {
                MemoryInfo minfo = new MemoryInfo()
                {
                    Title = info.Title.Trim(),
                    Capacity = info.Capacity.Trim(),
                    Date = info.Date.Trim(),
                    Manufacture = info.Manufacture.Trim(),
                    MaxFrequency = info.MaxFrequency.Trim(),
                    Type = info.Type.Trim(),
                    PartNumber = info.PartNumber.Trim(),
                    SerialNumber = info.SerialNumber.Trim()
                };

                destinationDatas.Add(minfo);
            }
        }

        #endregion

        #region << Private(Integrated Graphics) >> 

        /// <summary>
        /// Copies Intel integrated GPU details into the caller's object. A null result leaves the
        /// object untouched, and exceptions are rethrown to GetIntegratedGraphicsInfo, whose catch
        /// resets the fields.
        /// </summary>
        private void RetrieveInfo4IntelIntegratedGPU(ref IntegratedGraphicsInfo pIntegratedGraphicsInfo)
        {
            IntegratedGraphicsProcessorInfo iGpuInfo = null;

            try
            {
                if (m_intelCpuInfo == null) m_intelCpuInfo = new IntelCPU();

                m_intelCpuInfo.GetGraphicsInfo(out iGpuInfo);

                if (iGpuInfo == null) return;

                pIntegratedGraphicsInfo.Name = iGpuInfo.Name;
                pIntegratedGraphicsInfo.AdapterCompatibility = iGpuInfo.AdapterCompatibility;
                pIntegratedGraphicsInfo.AdapterRam = iGpuInfo.AdapterRam;
                pIntegratedGraphicsInfo.AdapterDACType = iGpuInfo.AdapterDACType;
                pIntegratedGraphicsInfo.DriverDate = iGpuInfo.DriverDate;
                pIntegratedGraphicsInfo.DriverVersion = iGpuInfo.DriverVersion;
                pIntegratedGraphicsInfo.IsEnable = iGpuInfo.IsEnable;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Exceptions are rethrown so GetIntegratedGraphicsBiosVersion can substitute an empty
        /// string.
        /// </summary>
        private void RetrieveBiosVersion4IntelIntegratedGPU(out string pVideoBiosVersion)
        {

            try
            {
                if (m_intelCpuInfo == null) m_intelCpuInfo = new IntelCPU();
                m_intelCpuInfo.GetGraphicsBiosVersion(out pVideoBiosVersion);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other Intel graphics helpers, this one handles its own failure by returning
        /// the zero-frequency placeholder.
        /// </summary>
        private void RetrieveFrequency4IntelIntegratedGPU(out string pGraphicsFrequency)
        {
            pGraphicsFrequency = "0.00 Mhz";

            try
            {
                if (m_intelCpuInfo == null) m_intelCpuInfo = new IntelCPU();
                m_intelCpuInfo.GetCurrentGraphicsFrequency(out pGraphicsFrequency);

            }
            catch
            {
                pGraphicsFrequency = "0.00 Mhz";
            }
        }

        #endregion

        #region << AMD >>
        /// <summary>
        /// Chooses a DRAM configuration class by AMD code name: one group uses
        /// AmdAm4DRAMConfiguration, Vermeer and Genoa use AmdAm4Type2DRAMConfiguration, and any
        /// other code name uses the base AmdDRAMConfiguration. Any exception, including from the
        /// code-name lookup, yields 0.
        /// </summary>
        protected void RetrieveAmdMemoryRatio(out float pMemoryRatio)
        {
            AmdCodeNames codeName = default(AmdCodeNames);
            pMemoryRatio = 0;

            try
            {
                AmdCPUParser.ToCodeName(m_processorInfo.ProcessorSignature, out codeName);
                switch (codeName)
                {
                    case AmdCodeNames.Granite_Ridge:
                    case AmdCodeNames.Raphael:
                    case AmdCodeNames.Renoir:
                    case AmdCodeNames.Phoenix:
                    case AmdCodeNames.Dragon_Range:
                    case AmdCodeNames.Pink_Sardine:
                    case AmdCodeNames.Hawk_Point:
                    case AmdCodeNames.StrixPoint:
                    case AmdCodeNames.GenoaX:
                        {
                            AmdDRAMConfiguration configurator = new AmdAm4DRAMConfiguration();
                            configurator.GetRatio(out pMemoryRatio);
                        }
                       
                        break;
                    case AmdCodeNames.Vermeer:
                    case AmdCodeNames.Genoa:
                        {
                            AmdDRAMConfiguration configurator = new AmdAm4Type2DRAMConfiguration();
                            configurator.GetRatio(out pMemoryRatio);
                        }                       
                        break;
                    // Unlisted code names, including ones the parser does not recognise, fall
                    // through to the base configuration rather than returning zero immediately.
                    default:
                        {
                            AmdDRAMConfiguration configurator = new AmdDRAMConfiguration();
                            configurator.GetRatio(out pMemoryRatio);
                        }                       
                        break;

                }

            }
            catch
            {
                pMemoryRatio = 0;
            }
        }
        #endregion
    }
}
