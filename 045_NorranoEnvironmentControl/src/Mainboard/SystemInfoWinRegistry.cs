/*
 * Caches clock, processor, motherboard and memory information as string values under a
 * product-specific key in HKEY_LOCAL_MACHINE. RegistryNorranoKeyPath.Get builds that key path from
 * the product name and a fixed folder name. Construction creates the key chain when the product
 * key is missing and fills it with everything except memory. The Refresh and Create methods gather
 * fresh data from a SystemInfoControl, created on first use if none was passed in, and write it.
 * The Read methods read the strings back and hand them to the converters, and WmiPhysicalMemory
 * separately lists the installed memory modules from WMI.
 */
using Norrano.EnvironmentControl.Common;
using System;
using System.Management;

namespace Norrano.EnvironmentControl.Mainboard
{
    #region [Using]
    using Norrano.WinRegistry;
    using Norrano.EnvironmentControl.Common.Mainboard;
    using Norrano.Utilities;
    #endregion [Using]

    /// <summary>
    /// SystemInfoWinRegistry
    /// </summary>
    [Obsolete("The class is obsolete.")]
    public class SystemInfoWinRegistry
    {
        #region [Fields_Const]
        /// <summary>
        /// Product name used when the caller passes none, via the parameterless and
        /// SystemInfoControl-only constructors.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        private const string REG_SUBKEY_FOLDER = "SystemInformation";

        /// <summary>
        /// Value names under Subkey; the four clock values are written and read together, and
        /// IsClocksInfoExist requires all four.
        /// </summary>
        private const string REG_CLK_CPU_NAME = "ClockCpu";
        private const string REG_CLK_BASECLOCK_NAME = "ClockBclk";
        private const string REG_CLK_MULTIPILIER_NAME = "ClockMultipilier";
        private const string REG_CLK_DDR_NAME = "ClockDdr";
        private const string REG_CPU_NAME = "Processor";
        private const string REG_MB_NAME = "Motherboard";
        private const string REG_MEMORY_NAME = "Memory";
        #endregion [Fields_Const]


        #region [Fields_Private]
        /// <summary>
        /// Created by InitObjects if still null; every registry read and write goes through it.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        /// <summary>
        /// Supplied by the caller or created lazily by the first Refresh method that needs it.
        /// RetrieveMemoryFrequency uses it without a null check and relies on RefreshClocks having
        /// set it.
        /// </summary>
        private SystemInfoControl m_sysInfoMgr;
        #endregion [Fields_Private]

        #region [Contructors]

        public SystemInfoWinRegistry()
            : this(null, REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {

        }

        public SystemInfoWinRegistry(string productName)
            : this(null, productName)
        {

        }

        public SystemInfoWinRegistry(SystemInfoControl oSystemInfoManager)
            : this(oSystemInfoManager, REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {

        }

        /// <summary>
        /// All other constructors chain here, so every instance goes through InitObjects, including
        /// its possible registry writes.
        /// </summary>
        public SystemInfoWinRegistry(SystemInfoControl oSystemInfoManager, string productName)
        {
            InitObjects(oSystemInfoManager, productName);
        }

        #endregion [Contructors]


        #region [Properties_Public]
        /// <summary>
        /// Data is already exist or not
        /// </summary>
        public bool DataExist
        {
            // On any instance whose constructor returned, this is true, because InitObjects sets
            // it last and rethrows every failure.
            get;
            protected set;
        }

        /// <summary>
        /// Product Name 
        /// </summary>
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Base Key
        /// </summary>
        public Microsoft.Win32.RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Subkey
        /// </summary>
        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Cached multiplier from base clock to memory clock. A value of 0 means not yet fetched,
        /// so RetrieveMemoryFrequency asks SystemInfoControl again for as long as it stays 0.
        /// </summary>
        public float MemoryRatio
        {
            get;
            protected set;
        }
        #endregion [Properties_Public]

        #region [Methods_Public]

        /// <summary>
        /// Same as Create(true) and Refresh(): writes clocks, processor, motherboard and memory,
        /// and exceptions reach the caller unchanged.
        /// </summary>
        public void Create()
        {
            try
            {
                Create(true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Passing false skips the memory value and leaves any earlier stored one in place.
        /// </summary>
        public void Create(bool bCreateMemory)
        {
            try
            {
                CreateAllInfo(bCreateMemory);
            }
            catch
            {
                throw;
            }
        }

        public void Delete()
        {
            try
            {
                // Removes the whole product key with all cached values; the instance keeps its
                // BaseKey and Subkey afterwards.
                m_registryKeyManager.DeleteSubKey(BaseKey, Subkey);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// check info already exist or not
        /// </summary>
        public bool IsClocksInfoExist()
        {
            // True only when all four clock values exist with non-empty text; they are checked in
            // order, stopping at the first failure.
            bool bResult = false;

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_CLK_CPU_NAME);

            if (!bResult)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_CLK_BASECLOCK_NAME);

            if (!bResult)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_CLK_MULTIPILIER_NAME);

            if (!bResult)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_CLK_DDR_NAME);

            return bResult;
        }

        /// <summary>
        /// check info already exist or not
        /// </summary>
        public bool IsMotherboardInfoExist()
        {
            bool bResult = false;

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_MB_NAME);

            return bResult;
        }

        /// <summary>
        /// check info already exist or not
        /// </summary>
        public bool IsMemoryInfoExist()
        {
            bool bResult = false;

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_MEMORY_NAME);

            return bResult;
        }

        /// <summary>
        /// check info already exist or not
        /// </summary>
        public bool IsProcessorInfoExist()
        {
            bool bResult = false;

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            bResult = CheckValueNameExistOrEmpty(REG_CPU_NAME);

            return bResult;
        }

        public void Refresh()
        {
            try
            {
                // Full rewrite including memory, equivalent to Create().
                CreateAllInfo(true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other Refresh methods, this one does not check m_registryKeyManager first.
        /// The frequency queries still run, and UpdateClocks then skips the write if the helper is
        /// null.
        /// </summary>
        public void RefreshClocks()
        {
            try
            {
                if (m_sysInfoMgr == null)
                {
                    m_sysInfoMgr = new SystemInfoControl();
                }

                string cpuFrequency; string bclkFrequency; string multipilier;
                m_sysInfoMgr.GetCurrentProcessorFrequency(out cpuFrequency, out bclkFrequency, out multipilier);

                string memoryFrequency = string.Empty;

                // The memory clock is derived from the base clock string times MemoryRatio, with
                // "0.00 MHZ" as the fallback.
                RetrieveMemoryFrequency(bclkFrequency, ref memoryFrequency);

                UpdateClocks(cpuFrequency, bclkFrequency, multipilier, memoryFrequency);
            }
            catch
            {
                throw;
            }
        }


        public void RefreshMotherboardInfo()
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                if (m_sysInfoMgr == null)
                {
                    m_sysInfoMgr = new SystemInfoControl();
                }

                MotherboardInfo mainboardInfo = new MotherboardInfo();
                m_sysInfoMgr.GetMotherboardInfo(ref mainboardInfo);

                // Stores the serialized motherboard data under REG_MB_NAME, replacing any previous
                // value.
                UpdateMotherboard(ref mainboardInfo);
            }
            catch
            {
                throw;
            }
        }


        public void RefreshMemoryInfo()
        {
            MemoryInfoCollection memoryInfos = null;

            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                if (m_sysInfoMgr == null)
                {
                    m_sysInfoMgr = new SystemInfoControl();
                }

                memoryInfos = new MemoryInfoCollection();
                m_sysInfoMgr.GetMemoryInfos(true, ref memoryInfos);

                // An empty result leaves the previously stored memory value untouched instead of
                // writing an empty list.
                if (memoryInfos.Count == 0)
                {
                    return;
                }

                UpdateMemory(ref memoryInfos);                
            }
            catch
            {
                throw;
            }
        }

        public void RefreshProcessorInfo()
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                if (m_sysInfoMgr == null)
                {
                    m_sysInfoMgr = new SystemInfoControl();
                }

                ProcessorInfo processor = new ProcessorInfo();
                m_sysInfoMgr.GetProcessorInfo(ref processor);

                UpdateProcessor(ref processor);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Returns the four clock strings exactly as stored, without parsing; if
        /// m_registryKeyManager is null the ref arguments keep their incoming values.
        /// </summary>
        public void ReadClocks(
            ref string pCpuFrequency,
            ref string pBclkFrequency,
            ref string pMultipilier,
            ref string pDdrFrequency
        )
        {
            try
            {
                RetrieveClocks(
                    ref pCpuFrequency,
                    ref pBclkFrequency,
                    ref pMultipilier,
                    ref pDdrFrequency
                );
            }
            catch
            {
                throw;
            }
        }

        public void ReadProcessor(ref ProcessorInfo pProcessorInfo)
        {
            try
            {
                RetrieveProcessor(ref pProcessorInfo);
            }
            catch
            {
                throw;
            }
        }

        public void ReadMotherboard(ref MotherboardInfo pMainboardInfo)
        {
            try
            {
                RetrieveMotherboard(ref pMainboardInfo);
            }
            catch
            {
                throw;
            }
        }

        public void ReadMemory(ref MemoryInfoCollection pMemoryInfos)
        {
            try
            {
                RetrieveMemory(ref pMemoryInfos);
            }
            catch
            {
                throw;
            }
        }

        #endregion [Methods_Public]

        #region [Methods_Private]

        /// <summary>
        /// Reuses the passed SystemInfoControl, creates the registry helper, derives the three
        /// nested key paths, then creates missing keys parent before child.
        /// </summary>
        private void InitObjects(SystemInfoControl oSystemInfoManager, string productName)
        {
            try
            {
                DataExist = false;

                if (oSystemInfoManager != null)
                {
                    m_sysInfoMgr = oSystemInfoManager;
                }

                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                ProductName = productName;
                BaseKey = Microsoft.Win32.RegistryHive.LocalMachine;

                string prefixSubKey = string.Empty;
                string norranoParentSubkey = string.Empty;
                string productParentSubkey = string.Empty;

                // Yields the three nested paths from outermost to innermost; only the innermost,
                // productParentSubkey, becomes Subkey, where the values live.
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out prefixSubKey, out norranoParentSubkey, out productParentSubkey);

                Subkey = productParentSubkey;

                // Data is written only when the product key itself is absent; an existing key is
                // left as is, even with missing or empty values.
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, prefixSubKey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, prefixSubKey);
                    }

                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, norranoParentSubkey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, norranoParentSubkey);
                    }

                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, productParentSubkey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, productParentSubkey);
                    }

                    // false skips memory here, so a freshly created key holds no memory value
                    // until Create, Refresh or RefreshMemoryInfo runs.
                    CreateAllInfo(false);
                }

                DataExist = true;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Check value name exist in registry key &amp; value is empty or not
        /// </summary>
        /// <param name="valueName"></param>
        private bool CheckValueNameExistOrEmpty(string valueName)
        {
            // Despite the name, true means the value exists and holds non-empty text; a missing,
            // empty or unreadable value gives false.
            bool bResult = false;
            string value = string.Empty;

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                //Value name is exisit or not
                bResult = m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, valueName);
                if (!bResult)
                {
                    return bResult;
                }

                //Value is empty or not
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, valueName, out value);
                bResult = !string.IsNullOrEmpty(value);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Writes clocks, processor, motherboard, then optionally memory. An exception stops the
        /// remaining steps, but values written before it stay in the registry.
        /// </summary>
        private void CreateAllInfo(bool bCreateMemory)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                RefreshClocks();

                RefreshProcessorInfo();

                RefreshMotherboardInfo();

                if (bCreateMemory)
                {
                    RefreshMemoryInfo();
                }
            }
            catch
            {
                throw;
            }
        }


        private void RetrieveClocks(
            ref string pCpuFrequency,
            ref string pBclkFrequency,
            ref string pMultipilier,
            ref string pDdrFrequency
            )
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string value = string.Empty;
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_CLK_CPU_NAME, out value);
                pCpuFrequency = value;

                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_CLK_BASECLOCK_NAME, out value);
                pBclkFrequency = value;


                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_CLK_MULTIPILIER_NAME, out value);
                pMultipilier = value;


                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_CLK_DDR_NAME, out value);
                pDdrFrequency = value;
            }
            catch
            {
                throw;
            }
        }


        private void RetrieveProcessor(ref ProcessorInfo pProcessorInfo)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string data;
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_CPU_NAME, out data);

                // The raw string, even if empty, goes straight to the converter, which fills
                // pProcessorInfo.
                Norrano.EnvironmentControl.Common.Mainboard.ProcessorInfoConverter.ToObject(data, ref pProcessorInfo);
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveMotherboard(ref MotherboardInfo pMainboardInfo)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string data;
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_MB_NAME, out data);

                // No emptiness check here, unlike RetrieveMemory;
                // MotherboardInfoConverter.ToObject receives whatever was read.
                MotherboardInfoConverter.ToObject(data, ref pMainboardInfo);
            }
            catch
            {
                throw;
            }
        }


        private void RetrieveMemory(ref MemoryInfoCollection pMemoryInfos)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string data;
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, REG_MEMORY_NAME, out data);

                // A missing or empty memory value leaves pMemoryInfos as the caller passed it.
                if ((data == null) || (data.Length == 0))
                {                    
                    return;
                }

                Norrano.EnvironmentControl.Common.Mainboard.MemoryInfoConverter.ToMemoryInfos(data, ref pMemoryInfos);
            }
            catch
            {
                throw;
            }
        }

        private void UpdateClocks(
            string cpuFrequency,
            string bclkFrequency,
            string multipilier,
            string ddrFrequency
        )
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                // Each value is a separate write, so a failure partway leaves earlier clock values
                // updated and later ones unchanged.
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_CLK_CPU_NAME, cpuFrequency);
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_CLK_BASECLOCK_NAME, bclkFrequency);
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_CLK_MULTIPILIER_NAME, multipilier);
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_CLK_DDR_NAME, ddrFrequency);
            }
            catch
            {
                throw;
            }
        }

        private void UpdateProcessor(ref ProcessorInfo cpuInfo)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string data = string.Empty;
                // The converter produces the string stored under REG_CPU_NAME; RetrieveProcessor
                // reverses it with ProcessorInfoConverter.ToObject.
                ProcessorInfoConverter.ToXml(cpuInfo, ref data);

                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_CPU_NAME, data);
            }
            catch
            {
                throw;
            }
        }

        private void UpdateMotherboard(ref MotherboardInfo mainboardInfo)
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                string data = string.Empty;
                MotherboardInfoConverter.ToXml(mainboardInfo, ref data);

                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_MB_NAME, data);
            }
            catch
            {
                throw;
            }
        }

        private void UpdateMemory(ref MemoryInfoCollection pMemoryInfos)
        {
            // There is no m_registryKeyManager check here; the only caller, RefreshMemoryInfo, has
            // already checked it and the count. pMemoryInfos must be non-null.
            if (pMemoryInfos.Count == 0)
            {
                return;
            }

            try
            {
                string data = string.Empty;
                MemoryInfoConverter.ToXml(ref pMemoryInfos, ref data);
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, REG_MEMORY_NAME, data);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Gives "0.00 MHZ" on an empty base clock or any failure. Otherwise it formats the float
        /// with en-US, so 1600 prints as "1600 MHZ" and a zero result as "0 MHZ". bclkFrequency
        /// must be non-null, because its Length is read before the try.
        /// </summary>
        private void RetrieveMemoryFrequency(string bclkFrequency, ref string pMemoryFrequency)
        {
            float ratio = 0;
            float frequency = 0;
            System.Globalization.CultureInfo en_US = null;

            pMemoryFrequency = "0.00 MHZ";

            if (bclkFrequency.Length == 0)
            {
                return;
            }

            try
            {
                ratio = this.MemoryRatio;
                // Fetched once and then cached. If SystemInfoControl reports 0, nothing useful is
                // cached and the next call asks again, while this call computes 0.
                if (ratio == 0)
                {
                    m_sysInfoMgr.GetMemoryRatio(ref ratio);
                    this.MemoryRatio = ratio;
                }

                CalculateMemoryFrequency(bclkFrequency, ratio, ref frequency);

                // en-US fixes the decimal separator as a dot regardless of the current culture.
                en_US = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                pMemoryFrequency = string.Format(en_US, "{0} MHZ", frequency);
            }
            catch
            {
                pMemoryFrequency = "0.00 MHZ";
            }
        }


        /// <summary>
        /// Example: "100.00 MHz" with ratio 16 is split on the space, and "100.00" parses to 100,
        /// giving 1600; 99.77 with ratio 16 gives about 1596.32. An empty base clock, zero ratio,
        /// unparsable text or zero base clock leaves 0.
        /// </summary>
        private void CalculateMemoryFrequency(string bclkFrequency, float memoryRatio, ref float pMemoryFrequency)
        {
            pMemoryFrequency = 0;

            if (bclkFrequency.Length == 0)
            {
                return;
            }

            if (memoryRatio == 0)
            {
                return;
            }

            string number; string unit;
            number = unit = string.Empty;

            float nBclk = 0;
            float nRatio = 0;

            try
            {
                StringToken.Split(bclkFrequency, " ", ref number, ref unit);

                System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Number;
                // NumberStyles.Number with en-US accepts a sign, comma thousands separators and a
                // dot decimal, e.g. "1,000.5".
                System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                double result = 0;
                if (!double.TryParse(number, styles, provider, out result))
                {
                    return;
                }

                nBclk = System.Convert.ToSingle(result);

                if (nBclk == 0)
                {
                    return;
                }

                nRatio = nBclk * memoryRatio;

                // nRatio is widened to double, rounded to two places with the default
                // midpoint-to-even rule, then narrowed back to float.
                pMemoryFrequency = System.Convert.ToSingle(Math.Round(nRatio, 2));
            }
            catch
            {
                throw;
            }
        }
        #endregion [Methods_Private]
    }

    /// <summary>
    /// Reads Win32_PhysicalMemory through WMI at construction, building one MemoryDeviceInfo per
    /// returned instance and taking the first entry's SMBIOS memory type.
    /// </summary>
    internal class WmiPhysicalMemory
    {
        private static WmiPhysicalMemory m_instance;

        public WmiPhysicalMemory()
        {
            // Created before the try, so the finally block can read Count even when the WMI query
            // throws.
            m_memoryDeviceInfos = new System.Collections.Generic.List<MemoryDeviceInfo>();
            // Stays DDR2 when WMI returns no modules or the query fails before adding any.
            SMBIOSMemoryType = Norrano.EnvironmentControl.Common.Mainboard.SMBIOS.SMBIOSMemoryTypes.DDR2;
            try
            {
                RetrieveWmiInfo(ref m_memoryDeviceInfos);
            }
            catch (Exception)
            {
                // Errors are swallowed; the finally block still runs, so a partly filled list
                // still sets the type from its first entry.
                return;
            }
            finally
            {
                if (m_memoryDeviceInfos.Count > 0)
                {
                    SMBIOSMemoryType = m_memoryDeviceInfos[0].SMBIOSMemoryType;
                }
            }
        }

        public static WmiPhysicalMemory Instance
        {
            get { return m_instance ?? (m_instance = new WmiPhysicalMemory()); }
        }

        public Norrano.EnvironmentControl.Common.Mainboard.SMBIOS.SMBIOSMemoryTypes SMBIOSMemoryType
        { get; set; }

        public System.Collections.Generic.List<Norrano.EnvironmentControl.Common.Mainboard.MemoryDeviceInfo> Infos
        { 
            // Returns the live list rather than a copy, so changes by callers affect this
            // instance.
            get { return m_memoryDeviceInfos; } 
        }

        private System.Collections.Generic.List<Norrano.EnvironmentControl.Common.Mainboard.MemoryDeviceInfo> m_memoryDeviceInfos;

        private void RetrieveWmiInfo(ref System.Collections.Generic.List<Norrano.EnvironmentControl.Common.Mainboard.MemoryDeviceInfo> pMemoryDeviceInfos)
        {
            ManagementObjectCollection wmiCollection = null;
            if (pMemoryDeviceInfos == null)
            {
                return;
            }

            if (pMemoryDeviceInfos.Count > 0)
            {
                // Cleared first so a repeated call replaces the entries rather than appending
                // duplicates.
                pMemoryDeviceInfos.Clear();
            }

            ManagementClass wmiMemory = new ManagementClass("Win32_PhysicalMemory");
            wmiCollection = wmiMemory.GetInstances();
            // No instances returns with the list left empty.
            if (wmiCollection.Count == 0)
            {
                return;
            }

            foreach (ManagementObject wmiMemoryInfo in wmiCollection)
            {
                MemoryDeviceInfo memoryDeviceInfo = new MemoryDeviceInfo(wmiMemoryInfo);
                pMemoryDeviceInfos.Add(memoryDeviceInfo);
            }
        }
    }
}
