/*
 * Computes and applies quick-boost overclock levels for Intel CPUs. It derives per-level core
 * ratio, graphics and memory targets from the easy-setup entries and the CPU's flex ratio, writes
 * them back to the easy-setup table, and then re-saves the active overclock profile.
 * RetrievePrimaryFrequency builds the four-entry IntelQuickBoost list through
 * RetrieveQuickBoostValue on first use, and UpdateNewLevel pushes the chosen entry through
 * UpdateEasySetupDatas and UpdateEasySetupTable before it touches the profile. The shared
 * m_ezSetupDatas list must hold entries, for example from RetrieveEasySetupTable, and
 * m_overclockMgr and m_ezSetupTableMgr are used directly, so all three must be set before these
 * methods run. The current level is kept as a DWORD under HKLM in the 32-bit registry view, and a
 * missing value is created on first read.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    /// <summary>
    /// Base quick-boost logic for Intel platforms; every step method is protected virtual, so a
    /// derived class can replace one stage of the pipeline and keep the rest.
    /// </summary>
    class QuickBoostIntelBase : QuickBoostBase
    {
        #region Supported Overclock Item Definition

        // Intel Haswell/Skylake
        // APPID for OVERCLOCK_CONTROL_TYPE.Frequency category
        const int APPID_CPU_BCLK        =   1;

        // APPID for OVERCLOCK_CONTROL_TYPE.Ratio category
        const int APPID_CPU_RATIO       =   2; // for all threads
        
        //
        // APPID for OVERCLOCK_CONTROL_TYPE.Cores category under FUNG_CONTROL_TUN_PG_GROUP (for AP/DT)
        const int APPID_CPU_1C          =   3;
        const int APPID_CPU_2C          =   4;
        const int APPID_CPU_3C          =   5;
        const int APPID_CPU_4C          =   6;
        const int APPID_CPU_5C          =   7;
        const int APPID_CPU_6C          =   8;
        
        // 
        // APPID for OVERCLOCK_CONTROL_TYPE.XMP category
        const int APPID_DDR_RATIO       =   9;
        /// <summary>
        /// UpdateEasySetupDatas stores the XMP argument here as given, and RetrievePrimaryFrequency
        /// reads this entry's current value; RetrieveQuickBoostValue only checks whether an entry
        /// with this id exists.
        /// </summary>
        const int APPID_DDR_XMP         =  10;
        
        // APPID for OVERCLOCK_CONTROL_TYPE.PowerControl category
        const int APPID_GFX_RATIO       =  11;
        const int APPID_PCH_SATA        =  12;
        const int APPID_INTEL_RAPID_START
                                        =  13;
        const int APPID_SMART_CONNECT   =  14;

        // APPID for OVERCLOCK_CONTROL_TYPE.Voltage category
        const int APPID_GFX_DVID        =  15;
        const int APPID_VCORE_OVERRIDE  =  16;
        const int APPID_GFX_OVERRIDE    =  17;
        const int APPID_VCOR_DVID       =  18;
        
        // For HEDT only
        const int APPID_CPU_7C          =  28;
        const int APPID_CPU_8C          =  29;
        const int APPID_CPU_9C          =  30;
        const int APPID_CPU_10C         =  31;
        const int APPID_CPU_11C         =  32;
        const int APPID_CPU_12C         =  33;
        const int APPID_CPU_13C         =  34;
        const int APPID_CPU_14C         =  35;
        const int APPID_CPU_15C         =  36;
        const int APPID_CPU_16C         =  37;
        const int APPID_CPU_17C         =  38;
        const int APPID_CPU_18C         =  39;
        
        #endregion

        #region Quickboost Registry Definition
        /// <summary>
        /// Both DWORD helpers read and write values under this key in the LocalMachine hive through
        /// the 32-bit registry view.
        /// </summary>
        const string REG_SUBKEY_VELDENO    = @"SOFTWARE\NORRANO\VeldeNo";
        const string REG_QB_ENABLE_NAME     = "QuickBoostEnable";
        /// <summary>
        /// RetrieveCurrentLevel casts the integer stored under this name straight to
        /// QUICK_BOOST_LEVEL.
        /// </summary>
        const string REG_QB_CURRENT_LEVEL   = "QBCurrentLevel";
        #endregion

        #region Index Value Doesn't support
        // After adding a profile. We will get an indexing number from 0~4 (5 profiles)
        // Except these indexes. The default index is -1, we use it to present no profile added.
        // Therefore, 0 is an unknow index.
        const int VAL_IDX_OC_UNKNOW_PROFILE =   0;

        // The flag for disable or default
        const int DISABLE_FLAG              =   0;
        /// <summary>
        /// RetieveDwordRegistry writes this value instead of DISABLE_FLAG when it creates a missing
        /// value on a HaswellE CPU.
        /// </summary>
        const int DEFAULT_FLAG              =   2;
        #endregion

        #region Constructor/ Destructor

        /********************************************************
        Protected members
        ********************************************************/
        // Creat instance to get which name of CPU
        protected IntelCPU m_processorInfo;

        // Creat instance to get which OC control
        protected OverclockControl m_overclockMgr;

        // Creat cpu Ratio instance
        protected IntelCpuRatio m_cpuRatioMgr;

        // Creat table instance
        protected EasySetupTable m_ezSetupTableMgr;

        /// <summary>
        /// RetrievePrimaryFrequency and RetrieveQuickBoostValue read these entries, and
        /// UpdateNewLevel rewrites their CurrentValue fields in place before saving; if the list is
        /// empty when UpdateNewLevel runs, UpdateEasySetupDatas throws ArgumentException.
        /// </summary>
        protected List<TuningConfigData> m_ezSetupDatas;

        // Creat CLK Control instance
        protected QuickBoostIntelBclk m_intelBclk;

        // Creat cpu Voltage instance - Haswell
        protected IntelCpuVoltageHaswell m_cpuVoltageMgr;

        /// <summary>
        /// The constructor fills this; only the Z87 and Z97 series affect bIs_PentiumK.
        /// </summary>
        protected SeriesChipsets scInfo;
        
        protected bool b_Ratio_Exist;

        /// <summary>
        /// This is true only for a two-core CPU with flex ratio 7 on a Z87 or Z97 chipset.
        /// RetrieveQuickBoostValue then uses the fixed ratios 40, 42 and 44 or 46 in place of the
        /// computed ones.
        /// </summary>
        protected bool bIs_PentiumK;

        /// <summary>
        /// RetrieveQuickBoostValue fills this once. Index 0 is power saving and indexes 1 to 3 are
        /// levels One to Three, which RetrievePrimaryFrequency reads by position.
        /// </summary>
        protected List<IntelQuickBoostDataConfig> IntelQuickBoost = new List<IntelQuickBoostDataConfig>();

        // Constructor
        public QuickBoostIntelBase()
        {
            // The constructor combines this chipset test with the core count and the flex ratio
            // below; bIs_PentiumK keeps its default of false unless all three match.
            bool bIs_Z87_Z97 = false;

            // Instantin of IntelCPU()
            m_processorInfo = new IntelCPU();

            // Run IntelCpuRatio()
            m_cpuRatioMgr = new IntelCpuRatio();

            // Creat Voltage instance - Haswell
            m_cpuVoltageMgr = new IntelCpuVoltageHaswell();

            // Motherboard - Series Chipsets
            scInfo = SeriesChipsets.Unknow;
            // scInfo is filled by reference; if the call leaves it unchanged it stays Unknow, and
            // neither Z-series test matches.
            Norrano.VeldeNo.Mainboard.Motherboard.GetSeriesChipsets(ref scInfo);
            if ((scInfo == SeriesChipsets.Intel_Z87Series) || (scInfo == SeriesChipsets.Intel_Z97Series))
            {
                bIs_Z87_Z97 = true;
            }

            // All three conditions must hold. For example, a two-core CPU with flex ratio 7 on any
            // other chipset leaves bIs_PentiumK false.
            if ((m_processorInfo.CoreCount == 2) && (m_cpuRatioMgr.FlexRatio == 7))
            {
                if (bIs_Z87_Z97)
                {
                    bIs_PentiumK = true;
                }
            }
        }

        /********************************************************
        Properties
        ********************************************************/
        public int XmpMode { get; protected set; }
        public int MemorySpeed { get; protected set; }

        #endregion

        // RetieveDwordRegistry
        private void RetieveDwordRegistry(string subKey, string keyName, out int pDwordValue)
        {
            // The method reads a DWORD from HKLM in the 32-bit view, matching the value name
            // without regard to case. pDwordValue stays 0 when the name is empty or the value is
            // missing, and any registry exception is rethrown to the caller.
            Microsoft.Win32.RegistryKey baseKey;
            Microsoft.Win32.RegistryKey subKeyObject;
            String valueName = String.Empty;

            // This is set first so that every early return leaves a defined 0.
            pDwordValue = 0;

            if (keyName.Length == 0)
                return;
            valueName = keyName;

            try
            {
                // Reading and writing both use the 32-bit view, so the two helpers see the same
                // location whatever the process bitness.
                baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);

                // CreateSubKey opens the key or creates it, so a missing VeldeNo key is made on
                // first read.
                subKeyObject = baseKey.CreateSubKey(subKey);
                bool bFlag = false;
                // The code scans the names instead of calling GetValue directly, so the comparison
                // can ignore case and a missing value can be detected.
                string[] valNames = subKeyObject.GetValueNames();

                if (valNames.Count() != 0)
                {
                    foreach (string name in valNames)
                    {
                        if (string.Compare(name, valueName, true) == 0)
                        {
                            bFlag = true;
                            break;
                        }
                    }
                }

                // If failed to get the value of spectified name, create a one and set the value to default
                if (!bFlag)
                {
                    // For HEDT flag will be enable after OC first status detection.
                    if (m_processorInfo.DieCodeName == IntelCodeName.HaswellE)
                    {
                        // The new value is written but not returned, so this call still yields 0.
                        // On HaswellE, for example, the first read returns 0 while 2 is stored,
                        // and the next read returns 2.
                        subKeyObject.SetValue(keyName, DEFAULT_FLAG, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else
                    {
                        subKeyObject.SetValue(keyName, DISABLE_FLAG, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    return;
                }
                else
                {
                    // The cast to int throws InvalidCastException if the stored value is not a
                    // DWORD, and that exception propagates like the others.
                    pDwordValue = (int)subKeyObject.GetValue(valueName);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        // UpdateNewLevel
        protected virtual void UpdateNewLevel(QUICK_BOOST_LEVEL newlevel)
        {
            // A level is applied in two stages. First m_ezSetupDatas is rewritten from
            // RetrievePrimaryFrequency's values and the easy-setup table is saved. Then, only when
            // a profile index other than 0 is current, that profile's four data groups are read,
            // converted to the save format and written back to the same index.
            UInt32 iBclk = 0;
            UInt32 iRatio = 0;
            UInt32 iXMP = 0;
            UInt32 iMemory = 0;
            UInt32 iGFX = 0;

            // Profile Index
            int iProfile = 0;
            List<TuningConfigData> cpuFreqDatas = new List<TuningConfigData>();
            List<TuningConfigData> cpuPllDatas = new List<TuningConfigData>();
            List<TuningConfigData> cpuPowerDatas = new List<TuningConfigData>();
            List<TuningConfigData> voltageDatas = new List<TuningConfigData>();

            try
            {
                ////////////////////////////////////////////////////////////////////
                // Update the EasySetup Table                                     //
                ////////////////////////////////////////////////////////////////////
                // Retrieve the new values
                RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX);

                iXMP = 0; // modify xmp to 0 at the first time current, or will modify memory voltage.

                // Set to the structure
                UpdateEasySetupDatas(iBclk, iRatio, iXMP, iMemory, iGFX, ref m_ezSetupDatas);

                // Update
                UpdateEasySetupTable(ref m_ezSetupDatas);

                ////////////////////////////////////////////////////////////////////
                // Update the OverClock SPB and DPS                               //
                // Propagate the changes, but only when a profile is loaded       //
                ////////////////////////////////////////////////////////////////////

                // Get current profile's index
                m_overclockMgr.GetCurrentProfileIndex(out iProfile);
                // By this point the easy-setup table has already been written, so an index of 0
                // ends the update with only the table changed.
                if (iProfile == VAL_IDX_OC_UNKNOW_PROFILE)
                    return;

                // Read
                m_overclockMgr.ReadDataFromProfile(iProfile, ref cpuFreqDatas, ref cpuPllDatas, ref cpuPowerDatas, ref voltageDatas);

                // There is one save list per group, in the same order as the read, so each one
                // lands in its own slot of WriteDataToProfile.
                System.Collections.Generic.List<SaveTunningConfigData> saveFreqDatas     = new System.Collections.Generic.List<SaveTunningConfigData>();
                System.Collections.Generic.List<SaveTunningConfigData> savePllDatas      = new System.Collections.Generic.List<SaveTunningConfigData>();
                System.Collections.Generic.List<SaveTunningConfigData> savePowerDatas    = new System.Collections.Generic.List<SaveTunningConfigData>();
                System.Collections.Generic.List<SaveTunningConfigData> saveVoltageDatas  = new System.Collections.Generic.List<SaveTunningConfigData>();

                TuningConfigDataConverter configConverter = new TuningConfigDataConverter();
                // Convert to saved format
                configConverter.ToSaveTunningConfigData(ref cpuFreqDatas, ref saveFreqDatas);
                configConverter.ToSaveTunningConfigData(ref cpuPllDatas, ref savePllDatas);
                configConverter.ToSaveTunningConfigData(ref cpuPowerDatas, ref savePowerDatas);
                configConverter.ToSaveTunningConfigData(ref voltageDatas, ref saveVoltageDatas);

                m_overclockMgr.WriteDataToProfile(iProfile, ref saveFreqDatas, ref savePllDatas, ref savePowerDatas, ref saveVoltageDatas);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace. If the profile step fails after the
                // table write, the table stays updated and the profile does not.
                throw;
            }
        }

        // RetrievePrimaryFrequency
        protected virtual void RetrievePrimaryFrequency(QUICK_BOOST_LEVEL level, out UInt32 pBclk, out UInt32 pRatio, out UInt32 pXMP, out UInt32 pMemory, out UInt32 pGFX)
        {
            // The level is mapped to an index into IntelQuickBoost: One to Three become 1 to 3,
            // and every other level, Default and PowerSaving included, becomes 0.
            int iLevel = 0;

            ///////////////////////////////////////////////////////////////////
            // New QB mechanism to get BCLK, CPU ratio (1C/2C/3C), and XMP   //
            // Memory DDR ratio  //  2014/10/7 //                            //
            ///////////////////////////////////////////////////////////////////
            UInt32 iXMP = 0;
            UInt32 iCore = 0;

            // The table is built on first use. Building it reads m_ezSetupDatas, so that list must
            // be filled before the first call.
            if (IntelQuickBoost.Count == 0)
            {
                RetrieveQuickBoostValue();
            }

            switch (level)
            {
                case QUICK_BOOST_LEVEL.One:
                    iLevel = 1;
                    break;

                case QUICK_BOOST_LEVEL.Two:
                    iLevel = 2;
                    break;

                case QUICK_BOOST_LEVEL.Three:
                    iLevel = 3;
                    break;
                default:
                    break;
            }

            // If several entries share an id, the last one wins; if none match, iXMP and iCore
            // stay 0.
            foreach (TuningConfigData oData in m_ezSetupDatas)
            {
                if (oData.ApplicationId == APPID_DDR_XMP)
                    iXMP = (UInt32)oData.CurrentValue;

                if (oData.ApplicationId == APPID_CPU_1C)
                    iCore = oData.ValueRanges[0].BaseValue;
            }

            
            // BCLK and memory always come from entry 0, whatever the level;
            // RetrieveQuickBoostValue sets DDR to 0 for levels 1 to 3 and sets no BCLK at all.
            pBclk = IntelQuickBoost[0].BCLK;
            pMemory = IntelQuickBoost[0].DDR;
            pXMP = iXMP;
            // Any level from One to Three takes graphics from its own entry.
            pGFX = IntelQuickBoost[iLevel].GFX;

            // PowerSaving takes its graphics value from entry 0 but replaces the ratio with the 1C
            // base. For example, a base of 8 gives pRatio 8.
            if (level == QUICK_BOOST_LEVEL.PowerSaving)
            {
                pRatio = iCore;
                return;
            }

            // Default, and any other level not listed above, also reads entry 0, whose Ratio is 0;
            // UpdateEasySetupDatas then writes 0 to every per-core ratio entry.
            pRatio = IntelQuickBoost[iLevel].Ratio;
        }

        // SetRatio_RealTime
        protected virtual void SetRatio_RealTime(ref UInt32 pRatio)
        {
            // One ratio is applied to each thread index from 0 to ThreadCount - 1. Each call's
            // need-restart flag is overwritten by the next call and is not returned.
            bool bNeedRestart = false;

            for (int i = 0; i < m_cpuRatioMgr.ThreadCount; i++)
                m_cpuRatioMgr.SetRatio(pRatio, i, out bNeedRestart);
        }

        // RetrieveOriginalCpuFrequency
        protected virtual void RetrieveOriginalCpuFrequency(out Single pFrequency)
        {
            // The result is 100 times MaximumNonTurboRatio divided by 1000, so a ratio of 35 gives
            // 3.5; RetrieveCpuFrequencyEstermation produces values on the same scale.
            float fBaseBCLK = 100; // without concerning DMI link

            pFrequency = ((float)fBaseBCLK * m_cpuRatioMgr.MaximumNonTurboRatio)/1000.0f;
        }

        // RetrieveCpuFrequencyEstermation
        protected virtual void RetrieveCpuFrequencyEstermation(QUICK_BOOST_LEVEL level, out Single pFrequency)
        {
            ////////////////////////////////////////////////////////////////////
            // Update the EasySetup Table                                     //
            ////////////////////////////////////////////////////////////////////
            // Retrieve the new values
            UInt32 iBclk = 0;
            // The estimate uses RetrievePrimaryFrequency's BCLK and ratio. A zero BCLK is replaced
            // by 10000, and a zero ratio by the first Cores entry's DefaultValue, before the
            // product is computed.
            UInt32 iCores = 0;
            UInt32 iXMP = 0;
            UInt32 iMemory = 0;
            UInt32 iGFX = 0;

            pFrequency = 0;

            // Get the New Value
            RetrievePrimaryFrequency(level, out iBclk, out iCores, out iXMP, out iMemory, out iGFX);

            // Hard code
            if (iBclk == 0 || iCores == 0)
            {
                UInt32 tmpCPUINFO;
                List<TuningConfigData> defaultFreqDatas = new List<TuningConfigData>();

                if (iBclk == 0)
                {
                    m_overclockMgr.GetData(OVERCLOCK_CONTROL_TYPE.Frequency, ref defaultFreqDatas);
                    // The formula below divides this 10000 by 100, so the substituted BCLK
                    // contributes a factor of 100.
                    tmpCPUINFO = 10000;
                    iBclk = tmpCPUINFO;
                    defaultFreqDatas.Clear();
                }

                if (iCores == 0)
                {
                    // The first Cores entry supplies the ratio; an empty Cores list would throw
                    // ArgumentOutOfRangeException at index 0.
                    m_overclockMgr.GetData(OVERCLOCK_CONTROL_TYPE.Cores, ref defaultFreqDatas);
                    if (level == QUICK_BOOST_LEVEL.Default)
                    {
                        tmpCPUINFO = defaultFreqDatas[0].DefaultValue;
                    }
                    else
                    {
                        tmpCPUINFO = defaultFreqDatas[0].DefaultValue;
                    }
                    iCores = tmpCPUINFO;
                    defaultFreqDatas.Clear();
                }
            }


            float tmpbase_clock = 0.0f;               
            float tmpFreq = 0.0f;

            // Calculate
            tmpbase_clock = (float)iBclk;
            // BCLK is divided by 100, multiplied by the ratio and divided by 1000. For example,
            // BCLK 10000 with ratio 42 gives 4.2, and BCLK 10300 with ratio 40 gives 4.12, which
            // is then rounded to two decimals.
            tmpbase_clock = tmpbase_clock / 100;
            tmpFreq = tmpbase_clock * (float)iCores / 1000;

            // Round to second decimal digit
            pFrequency = (Single)Math.Round(tmpFreq, 2, MidpointRounding.AwayFromZero);
        }

        // RetrieveCurrentLevel
        protected virtual void RetrieveCurrentLevel(out QUICK_BOOST_LEVEL pLevel)
        {
            // QBCurrentLevel is read and the integer is cast directly to QUICK_BOOST_LEVEL. When
            // the value is missing, it is created and the cast is applied to 0.
            int iQuickBootLevel = 0;

            pLevel = QUICK_BOOST_LEVEL.Unknow;


            // Retrieve registry for current level
            RetieveDwordRegistry(REG_SUBKEY_VELDENO, REG_QB_CURRENT_LEVEL, out iQuickBootLevel);

            pLevel = (QUICK_BOOST_LEVEL)iQuickBootLevel;
        }

        // RetrieveQuickBoostValue
        protected virtual void RetrieveQuickBoostValue()
        {
            // Get the primary ratio, DMI, memory bclk etc.
            UInt32 uiCORE = 0;
            // Four entries are appended to IntelQuickBoost: power saving, then levels One to
            // Three. Each ratio is derived from the 1C default ratio and the flex ratio, and each
            // graphics value from the GFX default. A second call would append four more, which is
            // why RetrievePrimaryFrequency calls this only while the list is empty.
            UInt32 uiFlexRatio = 0;
            UInt32 uiGFX = 0;
            UInt32 iBclkMultiplier  = 1;//default para is 1(45nm) or 2(22nm)

            //////////////////////////////////////////////////////////
            // New QBplus mechanism  //  2014/07/14 //               //
            //////////////////////////////////////////////////////////
            //  6C*1ratio  -  6C*2ratio  -  6C*3ratio
            //  6C*4ratio  -  6C*5ratio  -  6C*6ratio
            //  memory xmp  -  memory ddr ratio //
            //  gfx dvid  //
            bool bXMP = false;

            List<TuningConfigData> cpuFreqDatas = new List<TuningConfigData>();

            ControlConfigDataCollection cpuFreqCollection = new ControlConfigDataCollection();
            TuningConfigDataConverter configConverter = new TuningConfigDataConverter();
            IntelQuickBoostDataConfig stcPowerSaving = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig stcQuickBoost1 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig stcQuickBoost2 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig stcQuickBoost3 = new IntelQuickBoostDataConfig();

            #region Read CPU related setting

            m_overclockMgr.GetData(OVERCLOCK_CONTROL_TYPE.Frequency, ref cpuFreqDatas);
            configConverter.ToControlConfigData(ref cpuFreqDatas, ref cpuFreqCollection);

            // Only defaults are taken from the entries: uiCORE from the 1C entry and uiGFX from
            // the GFX entry. bXMP records whether an XMP entry exists, not its value, and missing
            // entries leave 0 or false.
            foreach (TuningConfigData config in m_ezSetupDatas)
            {
                if (config.ApplicationId == APPID_CPU_1C)
                {
                    uiCORE = config.DefaultValue;
                }

                if (config.ApplicationId == APPID_DDR_XMP)
                {
                    bXMP = true;
                }

                if (config.ApplicationId == APPID_GFX_RATIO)
                {
                    uiGFX = config.DefaultValue;
                }
            }

            #endregion

            // The flex ratio selects each level's formula. A value of 7 uses fixed offsets scaled
            // by iBclkMultiplier; any other value adds a third, two thirds or all of the flex
            // ratio to uiCORE.
            uiFlexRatio = m_cpuRatioMgr.FlexRatio;
            
            ////power saving  // core ratio ,cpu remain default stage
            stcPowerSaving.Ratio = 0;
            stcPowerSaving.XMPStatus = false;
            IntelQuickBoost.Add(stcPowerSaving);

            //Enhance mechanism
            if (uiCORE >= 44)
            {
                // A 1C default of 44 or more halves the fixed offsets used with flex ratio 7:
                // through integer division, offsets 2, 4 and 6 become 1, 2 and 3.
                iBclkMultiplier = 2;
            }
            else
            {
                iBclkMultiplier = 1;
            }

            //QB1
            //core ratio=1 ,gfx ratio = 42, cpu OC stage, flex ratio = core ratio 
            if (uiFlexRatio == 7)
            {
                // For example, uiCORE 40 gives 42 and uiCORE 44 gives 45; bIs_PentiumK then
                // overrides the result with 40.
                stcQuickBoost1.Ratio = (uiCORE + (2 / iBclkMultiplier));
                if (bIs_PentiumK)
                {
                    stcQuickBoost1.Ratio = 40;
                }
            }
            else
            {
                // Integer division truncates, so with uiCORE 40, flex 4 gives 40 + 1 = 41 and flex
                // 6 gives 42.
                stcQuickBoost1.Ratio = (uiCORE + ((uiFlexRatio) / 3));
            }
            stcQuickBoost1.DDR = 0;
            stcQuickBoost1.XMPStatus = bXMP;
            // The graphics target follows the band of the GFX default: at most 900 gives 1100, at
            // least 1350 gives 1500, and anything between gives 1350. Levels 2 and 3 use the same
            // bands with higher targets.
            if (uiGFX <= 900)
            {
                stcQuickBoost1.GFX = 1100;
            }
            else if (uiGFX >= 1350)
            {
                stcQuickBoost1.GFX = 1500;
            }
            else
            {
                stcQuickBoost1.GFX = 1350;
            }
            IntelQuickBoost.Add(stcQuickBoost1);

            //QB2
            //core ratio=2 ,gfx ratio = 43, cpu OC stage, flex ratio = core ratio
            if (uiFlexRatio == 7)
            {
                // The offset is twice that of level 1, so uiCORE 40 gives 44 and uiCORE 44 gives
                // 46.
                stcQuickBoost2.Ratio = (uiCORE + (4 / iBclkMultiplier));
                if (bIs_PentiumK)
                {
                    stcQuickBoost2.Ratio = 42;
                }
            }
            else
            {
                // Multiplying before dividing matters here: flex 5 gives 10 / 3 = 3, whereas 2 ×
                // (5 / 3) would give 2.
                stcQuickBoost2.Ratio = (uiCORE + ((uiFlexRatio * 2) / 3));
            }

            stcQuickBoost2.DDR = 0;
            stcQuickBoost2.XMPStatus = bXMP;
            // For level 2, a default of at most 900 gives 1200, at least 1350 gives 1650, and
            // anything between gives 1500.
            if (uiGFX <= 900)
            {
                stcQuickBoost2.GFX = 1200;
            }
            else if (uiGFX >= 1350)
            {
                stcQuickBoost2.GFX = 1650;
            }
            else
            {
                stcQuickBoost2.GFX = 1500;
            }
            IntelQuickBoost.Add(stcQuickBoost2);

            //QB3
            if (uiFlexRatio == 7)
            {
                // uiCORE 40 gives 46 and uiCORE 44 gives 47.
                stcQuickBoost3.Ratio = (uiCORE + (6 / iBclkMultiplier));
               
                if (bIs_PentiumK)
                {
                    // For bIs_PentiumK, the level-3 ratio is 44 when IsH8Series is true and 46
                    // otherwise.
                    if (m_cpuVoltageMgr.IsH8Series)
                        stcQuickBoost3.Ratio = 44;
                    else
                        stcQuickBoost3.Ratio = 46;
                }
            }
            else
            {
                // The whole flex ratio is added, so uiCORE 40 with flex 6 gives 46.
                stcQuickBoost3.Ratio = (uiCORE + (uiFlexRatio));
            }
            
            stcQuickBoost3.DDR = 0;
            stcQuickBoost3.XMPStatus = bXMP;
            // For level 3, a default of at most 900 gives 1350, at least 1350 gives 1650 (the same
            // as level 2), and anything between gives 1600.
            if (uiGFX <= 900)
            {
                stcQuickBoost3.GFX = 1350;
            }
            else if (uiGFX >= 1350)
            {
                stcQuickBoost3.GFX = 1650;
            }
            else
            {
                stcQuickBoost3.GFX = 1600;
            }
            // This entry is appended last, so it sits at index 3, which RetrievePrimaryFrequency
            // uses for level Three.
            IntelQuickBoost.Add(stcQuickBoost3);
        }

        
        // UpdateEasySetupDatas
        protected virtual void UpdateEasySetupDatas(UInt32 iBclk, UInt32 iRatio, UInt32 iXMP, UInt32 iMemory, UInt32 iGFX, ref List<TuningConfigData> pDestDatas)
        {
            // Throw exception
            if (pDestDatas.Count == 0)
                throw new System.ArgumentException();

            // Update all data individually
            foreach (TuningConfigData oData in pDestDatas)
            {
                // Leave from where it is on setting file
                if (oData.ApplicationId == APPID_CPU_BCLK)
                {
                    // Unknow
                    if (iBclk == 0 || iBclk == oData.DefaultValue)
                    {
                        // For BCLK, memory and graphics, a requested value of 0, or one equal to
                        // the entry's default, is stored as 0. Entries are changed in place, so
                        // the caller's m_ezSetupDatas carries the result.
                        oData.CurrentValue = 0;
                    } 
                    // Modify value
                    else
                    {
                        // BCLK is stored as a step count into the first range. For example, base
                        // 10000, precision 100 and iBclk 10300 give 3.
                        oData.CurrentValue = (iBclk - oData.ValueRanges[0].BaseValue) / oData.ValueRanges[0].Precision;
                    }
                }

                // Inherit from EasySetup selected from setting file or profile individaully.
                if (oData.ApplicationId == APPID_CPU_RATIO)
                    oData.CurrentValue = 0;

                // All of the CPU Ratio should be using 
                if (oData.ApplicationId == APPID_CPU_1C ||
                    oData.ApplicationId == APPID_CPU_2C || 
                    oData.ApplicationId == APPID_CPU_3C || 
                    oData.ApplicationId == APPID_CPU_4C || 
                    oData.ApplicationId == APPID_CPU_5C || 
                    oData.ApplicationId == APPID_CPU_6C ||
                    // HEDT only
                    oData.ApplicationId == APPID_CPU_7C ||
                    oData.ApplicationId == APPID_CPU_8C||
                    oData.ApplicationId == APPID_CPU_9C||
                    oData.ApplicationId == APPID_CPU_10C||
                    oData.ApplicationId == APPID_CPU_11C||
                    oData.ApplicationId == APPID_CPU_12C||
                    oData.ApplicationId == APPID_CPU_13C||
                    oData.ApplicationId == APPID_CPU_14C||
                    oData.ApplicationId == APPID_CPU_15C||
                    oData.ApplicationId == APPID_CPU_16C||
                    oData.ApplicationId == APPID_CPU_17C||
                    oData.ApplicationId == APPID_CPU_18C
                    )
                    oData.CurrentValue = (iRatio == 0) ? 0 : (iRatio );

                // Unnecessary to remember this value
                if (oData.ApplicationId == APPID_DDR_XMP)
                    oData.CurrentValue = iXMP;

                // Leave from where it is on setting file
                if (oData.ApplicationId == APPID_DDR_RATIO)
                {
                    // Unknow
                    if (iMemory == 0 || iMemory == oData.DefaultValue)
                    {
                        oData.CurrentValue = 0;
                    }
                    // Modify Ratio value
                    else
                    {
                        // Unlike BCLK, memory and graphics store the raw requested value rather
                        // than a step count.
                        oData.CurrentValue = iMemory;
                    }
                }

                // Leave from where it is on setting file
                if (oData.ApplicationId == APPID_GFX_RATIO)
                {
                    // Unknow
                    if (iGFX == 0 || iGFX == oData.DefaultValue)
                    {
                        // For example, with a GFX default of 1100, a request of 1100 stores 0
                        // while a request of 1350 stores 1350.
                        oData.CurrentValue = 0;
                    }
                    // Modify Ratio value
                    else
                    {
                        oData.CurrentValue = iGFX;
                    }
                }
            }// End of foreach
        }

        // RetrieveEasySetupTable
        protected virtual void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {            
            // Clear destination
            if (pEasySetupDatas.Count > 0)
                pEasySetupDatas.Clear();
                        
            // Retrieve Frequency & Perfornace data
            try
            {
                // Parameters
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref pEasySetupDatas);
                // The categories are requested in a fixed order into the one list cleared above:
                // BCLK, Memory, GFX, Ratio, TurboRatio, XMP.
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.Memory, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.GFX, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.Ratio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EASY_SETUP_CONTROL_TYPE.XMP, ref pEasySetupDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // UpdateEasySetupTable
        protected virtual void UpdateEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            // The whole list is converted once, and the same converted list is passed to SetData
            // for BCLK, Memory, GFX, Ratio and XMP.
            List<SaveTunningConfigData> saveConfigData = new List<SaveTunningConfigData>();
            TuningConfigDataConverter configConverter = new TuningConfigDataConverter();

            try
            {
                // Convert to save format, and do it.
                configConverter.ToSaveTunningConfigData(ref pEasySetupDatas, ref saveConfigData);

                // Write to data source
                m_ezSetupTableMgr.SetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref saveConfigData);
                m_ezSetupTableMgr.SetData(EASY_SETUP_CONTROL_TYPE.Memory, ref saveConfigData);
                m_ezSetupTableMgr.SetData(EASY_SETUP_CONTROL_TYPE.GFX, ref saveConfigData);
                m_ezSetupTableMgr.SetData(EASY_SETUP_CONTROL_TYPE.Ratio, ref saveConfigData);
                m_ezSetupTableMgr.SetData(EASY_SETUP_CONTROL_TYPE.XMP, ref saveConfigData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // UpdateDwordRegistry
        private void UpdateDwordRegistry(string subKey, string keyName, int dwordValue)
        {
            // A DWORD is written under HKLM in the 32-bit view, the same place
            // RetieveDwordRegistry reads, and the key is created if needed. An empty name writes
            // nothing.
            if (keyName.Length == 0)
                return;

            try
            {
                Microsoft.Win32.RegistryKey baseKey;
                Microsoft.Win32.RegistryKey subKeyObject;

                baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                subKeyObject = baseKey.CreateSubKey(subKey);

                // Regardless it exists or not
                subKeyObject.SetValue(keyName, dwordValue, Microsoft.Win32.RegistryValueKind.DWord);

            }
            catch (Exception)
            {
                throw;
            }
        }

        // RetrieveCurrentValue
        private void RetrieveCurrentValue(TuningConfigData dataSource, int currentValueIndex, ref UInt32 pCurrentValue)
        {
            // The ranges are treated as one flattened sequence, and the value at position
            // currentValueIndex is returned. A blank range (Increment 0, or base equal to maximum)
            // counts as a single value, its base; any other range contributes base, base +
            // Increment and so on up to the maximum. For example, a range 80–100 with step 10
            // followed by a blank range at 120 gives 80, 90, 100, 120, so index 3 returns 120; an
            // index past the end leaves 0.
            int iRangeOffset = 0;
            bool bMatch = false;

            int iBase = 0;
            int iMax = 0;
            int iInc = 0;
            int i = 0;

            pCurrentValue = 0;

            // Explore all of the ranges
            foreach (TuningValueRange oRange in dataSource.ValueRanges)
            {
                // Check if this is blank
                if (oRange.Increment == 0 || oRange.BaseValue == oRange.MaximumValue)
                {
                    if (iRangeOffset != currentValueIndex)
                    {
                        iRangeOffset++;
                        continue;
                    }
                    else
                    {
                        pCurrentValue = oRange.BaseValue;
                        bMatch = true;
                    }
                }
                else
                {
                    // Base, Max and Inc
                    iBase = EasyUnsignedValueConvert.ToInt32(oRange.BaseValue);
                    iMax  = EasyUnsignedValueConvert.ToInt32(oRange.MaximumValue);
                    iInc  = EasyUnsignedValueConvert.ToInt32(oRange.Increment);

                    // For to increase the value
                    for (i = iBase; i <= iMax; i += iInc)
                    {
                        // Checking precondition
                        if (iRangeOffset != currentValueIndex)
                        {
                            iRangeOffset++;
                            continue;
                        }
                        // Matched
                        else
                        {
                            pCurrentValue = (UInt32)i;
                            bMatch = true;
                            break;
                        }
                    }// End of for()
                }

                // Found
                if (bMatch)
                    break;
            }
        }

        // RetrieveCurrentValueBySorting
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref UInt32 pCurrentValue)
        {
            // All values from ranges with a nonzero maximum are collected, duplicates are dropped,
            // the list is sorted ascending, and then it is indexed. Empty ValueRanges returns 0,
            // but an index past the collected values throws ArgumentOutOfRangeException.
            int iRangeOffset = 0;

            pCurrentValue = 0;

            ////////////////////////////////////////////////////////////////
            // Add this funcition for changing BCLK from 100MHZ to 33MHZ  //
            ////////////////////////////////////////////////////////////////
            UInt32 i = 0;

            if (dataSource.ValueRanges.Count == 0)
                return;

            List<UInt32> values = new List<UInt32>();
            
            // Merge them into an int type list
            foreach (TuningValueRange oRange in dataSource.ValueRanges)
            {
                // Check if this is blank
                if (oRange.MaximumValue != 0)
                {
                    // For to increase the value
                    for (i = oRange.BaseValue; i <= oRange.MaximumValue; i += oRange.Increment)
                    {
                        //////////////////////////////////////////////////////////////////////////
                        // Add this segment for changing BCLK from 100MHZ to 33MHZ              //
                        //  X.33, x.66 or x.99 should auto carry, so make them to  x.44, x.77, x.00//
                        //////////////////////////////////////////////////////////////////////////
                        if (bSpecialIndexBase33MHZ)
                        {
                            // With the flag set, a value ending in 2, 6 or 9 is raised by one to
                            // end in 3, 7 or 0; for example, 10032 becomes 10033. The loop
                            // continues from the raised value, so the later steps in that range
                            // shift as well.
                            if ((i % 10) == 2 || (i % 10) == 6 || (i % 10) == 9)
                            {
                                i += 1;
                            }

                        }

                        // Avoiding duplicated values
                        if (values.Count > 0)
                        {
                            // A value already present, for example where two ranges overlap, is
                            // skipped; each IndexOf check scans the whole list.
                            iRangeOffset = values.IndexOf((UInt32)i);

                            if (iRangeOffset != -1)
                                continue;
                        }
                        
                        // Safe to add this value
                        values.Add((UInt32)i);
                    }// End of for
                }
            }// End of foreach

            // Sorting for fetching appropriate value
            values.Sort();

            // The index applies to the sorted, de-duplicated list, so it does not follow range
            // order when ranges overlap or come out of order.
            pCurrentValue = values[currentValueIndex];
        }
    }
}
