/*
 * Detects the processor vendor and die family once, builds the matching helpers for CPU ratios,
 * base clock, memory, integrated graphics, voltage and power, and routes reads and writes of
 * tuning settings to them by category. Reads fill TuningConfigData lists from the hardware; writes
 * take SaveTunningConfigData lists, apply them in a fixed order and report through an out flag
 * whether any step needs a reboot. Overclock profiles are two XML files, ocProfile1.xml and
 * ocProfile2.xml, in a hidden Profile folder under the working directory, and
 * XmlProfileIndexRegistry records which one is current. TuningConfigDataConverter moves entries
 * between the live, saved and profile shapes, and the profile paths often read live hardware
 * values first so a profile can be created or completed from them. The constructor must finish
 * first, because m_processorInfo and the helpers are assigned during construction and many methods
 * read them without checking.
 */
namespace Norrano.VeldeNo.Overclock
{
    using Norrano.Processor;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Norrano.SystemManagement;
    using Norrano.VeldeNo.CPU;
    using Norrano.VeldeNo.EasyFunctions;
    using Norrano.VeldeNo.DataStructure;
    using Norrano.VeldeNo.XML;
    using Norrano.VeldeNo.Diagnostics;
    using Norrano.VeldeNo.Graphics;
    using Norrano.VeldeNo.Graphics.Intel;
    using Norrano.VeldeNo.Overclock.Verification;

    /// <summary>
    /// Holds one helper per tuning area, chosen in the constructor from the detected hardware. The
    /// helpers are not replaced afterwards, except the easy-setup table, which RetrieveGraphicData
    /// recreates if it is null. A field left null by an unsupported die or a failed initialisation
    /// stays null for the life of the instance, and each method decides for itself whether to check
    /// for that.
    /// </summary>
    public class OverclockControl
    {
        #region 常數宣告
        /// <summary>
        /// Application IDs are matched against the ApplicationId of tuning entries. The base clock
        /// ID is looked up with FindData.IndexOf by the frequency, CPU and single-entry base clock
        /// paths. Its value is the clock scaled by ten to the power of the range's Precision.
        /// </summary>
        private const byte APPID_CPU_BCLK = 0x01;

        /// <summary>
        /// Lower bound of the ratio-entry test in UpdateCoresData and UpdateCPUData. On Intel any
        /// ID from 0x02 through APPID_CPU_8C counts, including 0x04 to 0x07, which have no constant
        /// here. On AMD only 0x02 and 0x03 count.
        /// </summary>
        private const byte APPID_CPU_RATIO = 0x02;

        /// <summary>
        /// Upper bound of the ratio-entry test on AMD in UpdateCoresData, so an AMD cores list is
        /// written only when it holds ID 0x02 or 0x03.
        /// </summary>
        private const byte APPID_CPU_1C = 0x03;

        private const byte APPID_CPU_6C = 0x08;

        /// <summary>
        /// When this ID is in a saved list, UpdateFrequencyData and UpdateMemoryData call
        /// UpdateMemoryRatioData. That method then looks the entry up again by the ID the
        /// easy-setup table reports.
        /// </summary>
        private const byte APPID_DDR_RATIO = 0x09;

        /// <summary>
        /// When this ID is present, UpdateMemoryData calls UpdateMemoryXMPData. The frequency path
        /// does not look for it.
        /// </summary>
        private const byte APPID_DDR_XMP = 0x0A;

        /// <summary>
        /// Marks the integrated-graphics ratio entry. On Intel its CurrentValue holds the GPU ratio
        /// times 50: RetrieveGraphicData multiplies by 50, and the Haswell and IvyBridge write
        /// paths divide by 50. AMD passes the value through unscaled.
        /// </summary>
        private const byte APPID_GFX_RATIO = 0x0B;

        private const byte APPID_CPU_7C = 0x1C;
        /// <summary>
        /// Upper bound of the Intel ratio-entry test. Entries with IDs 0x1E and above, from
        /// APPID_CPU_9C onward, do not by themselves cause a ratio write.
        /// </summary>
        private const byte APPID_CPU_8C = 0x1D;
        private const byte APPID_CPU_9C = 0x1E;
        private const byte APPID_CPU_10C = 0x1F;
        private const byte APPID_CPU_11C = 0x20;
        private const byte APPID_CPU_12C = 0x21;
        private const byte APPID_CPU_13C = 0x22;
        private const byte APPID_CPU_14C = 0x23;
        private const byte APPID_CPU_15C = 0x24;
        private const byte APPID_CPU_16C = 0x25;
        private const byte APPID_CPU_17C = 0x26;
        private const byte APPID_CPU_18C = 0x27;

        /// <summary>
        /// Profiles run from VAL_IDX_OC_START_PROFILE to VAL_MAX_OC_PROFILE inclusive, giving two:
        /// 1 and 2. The loops and range checks use these constants directly, not the public
        /// properties. Index 0 is the starting value in SetDataFromProfile before the registry
        /// supplies an index, and every range check rejects it.
        /// </summary>
        private const int VAL_MAX_OC_PROFILE = 2;
        private const int VAL_IDX_OC_UNKNOW_PROFILE = 0;
        private const int VAL_IDX_OC_START_PROFILE = 1;

        /// <summary>
        /// Together these form profile paths as &lt;working
        /// directory&gt;/Profile/ocProfile&lt;index&gt;.xml. For index 2 the file name is
        /// ocProfile2.xml.
        /// </summary>
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_OC_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_OC_PROFILE_PREFIX_NAME = "ocProfile";
        #endregion

        #region Public Properties
        /// <summary>
        /// Set from VAL_MAX_OC_PROFILE in the constructor for callers to read. Changing it from a
        /// derived class does not change the range the private methods check.
        /// </summary>
        public int MaxOverclockProfile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set from VAL_IDX_OC_START_PROFILE, so callers see 1 as the first valid profile index.
        /// </summary>
        public int OverclockProfileStartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Starts true in the constructor and is set true again in InitIntelObjects when reading
        /// the current base clock throws.
        /// </summary>
        public bool IsIccReadOnly
        {
            get;
            protected set;
        }

        /// <summary>
        /// True only after InitIntelObjects finds a HaswellE die. The constructor and
        /// InitIntelObjects both reset it to false first.
        /// </summary>
        public bool IsAutoQuickBoost
        {
            get;
            protected set;
        }

        /// <summary>
        /// True only for a Haswell die whose ratio helper reports two cores and whose flex ratio
        /// equals one specific value. The flex ratio is read through a separate IntelCpuRatio
        /// instance.
        /// </summary>
        public bool IsPentiumK
        {
            get;
            protected set;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Created only for Haswell, Broadwell and HaswellE dies. The voltage and power methods
        /// test for those dies before calling it.
        /// </summary>
        private IntelCpuVoltageHaswell m_cpuVoltageMgr;
        /// <summary>
        /// Holds an IntelCPU or AmdCPU. It is assigned first in InitIntelObjects or InitAmdObjects,
        /// so it is set even when the die or socket is not supported. Methods cast it with as
        /// according to Vendor.
        /// </summary>
        private GenericCPU m_processorInfo;
        /// <summary>
        /// Set in the third constructor block to an Intel or AMD helper by vendor.
        /// IsHardwareDifferent and RecreateProfiles return early when it is null.
        /// </summary>
        private HardwareAssistance m_hardwareHelper;
        /// <summary>
        /// Created for every supported Intel die and for FM2Plus. The voltage methods skip it when
        /// null.
        /// </summary>
        private VoltageControl m_voltageMgr;
        /// <summary>
        /// Created before vendor detection because the Haswell, Broadwell and HaswellE ratio and
        /// clock helpers, and the AMD clock helper, take it in their constructors.
        /// </summary>
        private EasySetupTable m_easySetupMgr;
        /// <summary>
        /// Ratio helper for the die. RetrieveCpuRatioData returns an empty list when it is null.
        /// </summary>
        private CpuRatio m_cpuRatioMgr;
        /// <summary>
        /// Base-clock helper, assigned for SandyBridge, IvyBridge, Haswell, Broadwell, HaswellE and
        /// FM2Plus and left null otherwise. When it is null, the clock entry from the easy-setup
        /// table is returned without a live overlay.
        /// </summary>
        private IccBase m_iccMgr;
        private GBT_ICC_BASE_CLOCK_RANGES m_iccclkRanges;
        /// <summary>
        /// Integrated-graphics helper, created only for SandyBridge, IvyBridge, Haswell and
        /// Broadwell. Graphics reads on other processors return an empty list.
        /// </summary>
        private IntegratedGPU m_gpuMgr;
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the helpers in three stages with different failure handling. Defaults and vendor
        /// detection rethrow, the per-vendor setup swallows every exception, and the
        /// hardware-record setup rethrows. An instance can therefore be returned with some helpers
        /// still null when the second stage failed.
        /// </summary>
        public OverclockControl()
        {
            GenericCPU cpu;
            ProcessorVender proVender = ProcessorVender.Intel;

            try
            {
                MaxOverclockProfile = VAL_MAX_OC_PROFILE;
                OverclockProfileStartIndex = VAL_IDX_OC_START_PROFILE;
                IsIccReadOnly = true;
                IsAutoQuickBoost = false;
                IsPentiumK = false;

                // m_easySetupMgr is always null at this point in a constructor, so the table is
                // always created before any helper that needs it.
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = new EasySetupTable();
                }

                // A GenericCPU is used only to read Vendor. The vendor-specific CPU object is
                // created later by the init method.
                cpu = new GenericCPU();
                proVender = cpu.Vendor;
            }
            catch
            {
                throw;
            }

            try
            {
                // Vendors other than Intel and AMD match no case, so neither m_processorInfo nor
                // any helper is set for them.
                switch (proVender)
                {
                    case ProcessorVender.Intel:
                        InitIntelObjects();
                        break;

                    case ProcessorVender.AMD:
                        InitAmdObjects();
                        break;
                }
            }
            catch
            {
                // Do nothing.
            }

            try
            {
                // Any vendor that is not Intel gets the AMD helper, including one that matched no
                // case above. Both helpers receive m_processorInfo and m_gpuMgr, and either may be
                // null here.
                if (proVender == ProcessorVender.Intel)
                {
                    m_hardwareHelper = new IntelHardwareAid(m_processorInfo, m_gpuMgr);
                }
                else
                {
                    m_hardwareHelper = new AmdHardwareAid(m_processorInfo, m_gpuMgr);
                }

                if (m_hardwareHelper == null)
                {
                    return;
                }

                // The hardware record is written only when it is absent, so an existing one is
                // kept across constructions. RecreateProfiles is the path that rewrites it
                // unconditionally.
                if (!m_hardwareHelper.IsHardwareRegInfoExist())
                {
                    m_hardwareHelper.CreateHardwareRegInfo();
                }
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the caller's list for one category, and every retrieve method clears the list
        /// first. CPU returns the base clock followed by the ratios, Cores returns only the ratios,
        /// and Frequency returns only the base clock. The CPU, Memory and Frequency readers swallow
        /// failures and can return a partial or empty list; Cores, Graphic, Voltage and Power
        /// rethrow.
        /// </summary>
        public void GetData(OVERCLOCK_CONTROL_TYPE controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                switch (controlType)
                {
                    case OVERCLOCK_CONTROL_TYPE.CPU:
                        RetrieveCPUData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Memory:
                        RetrieveMemoryData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Cores:
                        RetrieveCpuRatioData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Frequency:
                        RetrieveFrequencyData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Graphic:
                        RetrieveGraphicData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Voltage:
                        RetrieveVoltageData(ref pTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Power:
                        RetrievePowerData(ref pTunningConfigDatas);
						break;

                    // An enum value without a case is reported as IndexOutOfRangeException, not
                    // ArgumentException.
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one category of saved settings. Only the CPU, Memory, Cores and Frequency paths
        /// can set bRebootSystem; graphics, voltage and power writes leave it false.
        /// </summary>
        public void SetData(OVERCLOCK_CONTROL_TYPE controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            // Assigned before the switch so the out value is defined even when a path returns
            // early.
            bRebootSystem = false;

            try
            {
                switch (controlType)
                {
                    case OVERCLOCK_CONTROL_TYPE.CPU:
                        UpdateCPUData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Memory:
                        UpdateMemoryData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Cores:
                        UpdateCoresData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Frequency:
                        UpdateFrequencyData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Graphic:
                        UpdateGraphicRatioData(ref pSaveTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Voltage:
                        UpdateVoltageData(ref pSaveTunningConfigDatas);
                        break;

                    case OVERCLOCK_CONTROL_TYPE.Power:
                        UpdatePowerData(ref pSaveTunningConfigDatas);
                        break;

                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies voltage, cores, frequency and optional graphics settings in one call, in that
        /// order. If any of the first three lists is empty, the method returns with nothing written
        /// and bRebootSystem false. Only the first element of each list has its Type checked.
        /// </summary>
        public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, out bool bRebootSystem)
        {
			bool result = false;
            bRebootSystem = false;

            if (pVoltageConfigDatas.Count == 0)
            {
                return;
            }

            if (pCoreConfigDatas.Count == 0)
            {
                return;
            }

            if (pFrequencyConfigDatas.Count == 0)
            {
                return;
            }

			if (pVoltageConfigDatas[0].Type != TuningConfigDataType.OC_Voltage)
			{
				throw new ArgumentException();
			}

			if (pCoreConfigDatas[0].Type != TuningConfigDataType.OC_Cores)
			{
				throw new ArgumentException();
			}

			if (pFrequencyConfigDatas[0].Type != TuningConfigDataType.OC_Frequency)
			{
				throw new ArgumentException();
			}

            // The graphics list may be empty. It is validated and applied only when it has
            // entries.
            if ((pGraphicConfigDatas.Count > 0) &&
                (pGraphicConfigDatas[0].Type != TuningConfigDataType.OC_Graphic))
            {
                throw new ArgumentException();
            }

            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    IntelCPU info = m_processorInfo as IntelCPU;

                    // On Haswell and HaswellE a die-specific regulator receives all four lists by
                    // ref before anything is written, so the writes below use the lists as it
                    // leaves them. Other Intel dies, including Broadwell in this overload, go
                    // straight to the writes.
                    if (info.DieCodeName == IntelCodeName.Haswell)
                    {
                        IntelIccHaswell iccMgr = m_iccMgr as IntelIccHaswell;

                        OverclockRegulatorIntelHaswell regulator = new OverclockRegulatorIntelHaswell(iccMgr);

                        regulator.AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas);
                    }
                    else if (info.DieCodeName == IntelCodeName.HaswellE)
                    {
                        IntelIccHaswellE iccMgr = m_iccMgr as IntelIccHaswellE;

                        OverclockRegulatorIntelHaswellE regulator = new OverclockRegulatorIntelHaswellE(iccMgr);

                        regulator.AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas);
                    }

                    // Voltage goes first and cannot request a reboot. The cores and frequency
                    // results are then OR-ed into bRebootSystem, so one true result keeps the flag
                    // true. For example, cores false and frequency true yield true.
                    UpdateVoltageData(ref pVoltageConfigDatas);

                    UpdateCoresData(ref pCoreConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    UpdateFrequencyData(ref pFrequencyConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    if (pGraphicConfigDatas.Count > 0)
                    {
                        UpdateGraphicRatioData(ref pGraphicConfigDatas);
                    }
                }
                else
                {
                    // Non-Intel processors follow the same write order with no regulator step.
                    UpdateVoltageData(ref pVoltageConfigDatas);

                    UpdateCoresData(ref pCoreConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    UpdateFrequencyData(ref pFrequencyConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    if (pGraphicConfigDatas.Count > 0)
                    {
                        UpdateGraphicRatioData(ref pGraphicConfigDatas);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works like the four-list overload with power settings added. The power list is optional,
        /// and its first Type is checked before the other three lists are validated. On Intel the
        /// regulator here also runs for Broadwell and receives the power list. Power is written
        /// first, then voltage, cores, frequency and graphics.
        /// </summary>
        public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigDatas, out bool bRebootSystem)
        {
            bool result = false;
            bRebootSystem = false;

            if (pVoltageConfigDatas.Count == 0)
            {
                return;
            }

            if (pCoreConfigDatas.Count == 0)
            {
                return;
            }

            if (pFrequencyConfigDatas.Count == 0)
            {
                return;
            }

            if ((pPowerConfigDatas.Count > 0) &&
                (pPowerConfigDatas[0].Type != TuningConfigDataType.OC_Power))
            {
                throw new ArgumentException();
            }

            if (pVoltageConfigDatas[0].Type != TuningConfigDataType.OC_Voltage)
            {
                throw new ArgumentException();
            }

            if (pCoreConfigDatas[0].Type != TuningConfigDataType.OC_Cores)
            {
                throw new ArgumentException();
            }

            if (pFrequencyConfigDatas[0].Type != TuningConfigDataType.OC_Frequency)
            {
                throw new ArgumentException();
            }

            if ((pGraphicConfigDatas.Count > 0) &&
                (pGraphicConfigDatas[0].Type != TuningConfigDataType.OC_Graphic))
            {
                throw new ArgumentException();
            }

            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    IntelCPU info = m_processorInfo as IntelCPU;

                    if ((info.DieCodeName == IntelCodeName.Haswell) ||
                        (info.DieCodeName == IntelCodeName.Broadwell))
                    {
                        IntelIccHaswell iccMgr = m_iccMgr as IntelIccHaswell;

                        OverclockRegulatorIntelHaswell regulator = new OverclockRegulatorIntelHaswell(iccMgr);

                        regulator.AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas);
                    }
                    else if (info.DieCodeName == IntelCodeName.HaswellE)
                    {
                        IntelIccHaswellE iccMgr = m_iccMgr as IntelIccHaswellE;

                        OverclockRegulatorIntelHaswellE regulator = new OverclockRegulatorIntelHaswellE(iccMgr);

                        regulator.AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas,  ref pPowerConfigDatas);
                    }

                    // UpdatePowerData writes only on HaswellE, so for other dies this call changes
                    // nothing even when the list has entries.
                    UpdatePowerData(ref pPowerConfigDatas);

                    UpdateVoltageData(ref pVoltageConfigDatas);

                    UpdateCoresData(ref pCoreConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    UpdateFrequencyData(ref pFrequencyConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    if (pGraphicConfigDatas.Count > 0)
                    {
                        UpdateGraphicRatioData(ref pGraphicConfigDatas);
                    }
                }
                else
                {
                    // Non-Intel processors skip the regulator, and UpdatePowerData does nothing
                    // for them.
                    UpdatePowerData(ref pPowerConfigDatas);

                    UpdateVoltageData(ref pVoltageConfigDatas);

                    UpdateCoresData(ref pCoreConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    UpdateFrequencyData(ref pFrequencyConfigDatas, out result);

                    if (!bRebootSystem)
                    {
                        bRebootSystem = result;
                    }

                    if (pGraphicConfigDatas.Count > 0)
                    {
                        UpdateGraphicRatioData(ref pGraphicConfigDatas);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

		/// <summary>
		/// Forwards the saving mode and thread count to the ratio helper, which defines what iMode
		/// means.
		/// </summary>
		public void SetSaving(int iMode, int threadcount)
        {
            try
            {
                m_cpuRatioMgr.SetSavingMode(iMode, threadcount);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Variant without a thread count, forwarded the same way.
        /// </summary>
        public void SetSaving(int iMode)
        {
            try
            {    
                m_cpuRatioMgr.SetSavingMode(iMode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The out value is null when there is no easy-setup table; otherwise the table supplies
        /// the entry.
        /// </summary>
        public void GetMemoryRatio(out TuningConfigData pTuningConfigData)
        {
            pTuningConfigData = null;
            if (m_easySetupMgr == null)
            {
                return;
            }

            m_easySetupMgr.GetMemoryRatio(out pTuningConfigData);
        }

        /// <summary>
        /// Reports a reboot whenever the table exists, without comparing against the current ratio.
        /// UpdateMemoryRatioData, by contrast, skips both the write and the reboot when the value
        /// is unchanged.
        /// </summary>
        public void SetDDRRatio(ref SaveTunningConfigData pSaveTunningConfigData, out bool bRebootSystem)
        {
            bRebootSystem = false;
            if (m_easySetupMgr == null)
            {
                return;
            }
            
            bRebootSystem = true;
            m_easySetupMgr.SetMemoryRatio(ref pSaveTunningConfigData);
        }

        /// <summary>
        /// Same pattern as GetMemoryRatio, for the XMP entry.
        /// </summary>
        public void GetMemoryXMP(out TuningConfigData pTuningConfigData)
        {
            pTuningConfigData = null;
            if (m_easySetupMgr == null)
            {
                return;
            }

            m_easySetupMgr.GetMemoryXMP(out pTuningConfigData);
        }

        /// <summary>
        /// Like SetDDRRatio, marks a reboot for any write through the table, whatever the current
        /// XMP value.
        /// </summary>
        public void SetDDRXMP(ref SaveTunningConfigData pSaveTunningConfigData, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (m_easySetupMgr == null)
            {
                return;
            }
            
            bRebootSystem = true;
            m_easySetupMgr.SetMemoryXMP(ref pSaveTunningConfigData);
        }

        /// <summary>
        /// Returns the constant 30 without querying the hardware.
        /// </summary>
        public void GetMaxNonTurboRatio(out int MaxNonTurboRatio)
        {
            MaxNonTurboRatio = 30;
        }

        /// <summary>
        /// Applies the registry's current profile. The presence of ocProfile1.xml is taken as the
        /// sign that profiles exist. When it is missing, both profiles are generated from the
        /// current hardware and nothing is applied, so bRebootSystem stays false. When it exists,
        /// the registry index is applied; an index of 0 or above 2 makes SetOverclockFromProfile
        /// throw IndexOutOfRangeException, which is rethrown here.
        /// </summary>
        public void SetDataFromProfile(out bool bRebootSystem)
        {
            int profileIndex = VAL_IDX_OC_UNKNOW_PROFILE;

            bRebootSystem = false;

            try
            {
                string filePath = string.Empty;

                RetrieveProfileFilePath(VAL_IDX_OC_START_PROFILE, out filePath);

                OverclockProfileDataFile oci = new OverclockProfileDataFile(filePath);

                if (!oci.Exists)
                {
                    GenerateNewOverclockProfiles();
                }
                else
                {
                    string fileName = string.Empty;

                    XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

                    reg.GetProfileIndexForOverclock(out profileIndex, out fileName);

                    SetOverclockFromProfile(profileIndex, out bRebootSystem);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies a profile chosen by the caller. SetOverclockFromProfile checks the index range
        /// and, on success, moves the registry to this profile.
        /// </summary>
        public void SetDataFromProfile(int profileIndex, out bool bRebootSystem)
        {
            try
            {
                SetOverclockFromProfile(profileIndex, out bRebootSystem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Never throws: any failure yields 0, and so does a registry entry whose file is missing.
        /// The file checked is the folder combined with the name stored in the registry, not a name
        /// rebuilt from the index. Path.Combine returns its second argument when that is rooted, so
        /// both bare names and rooted full paths stored by the write methods resolve. Unlike
        /// RetrieveProfileFilePath, this lookup does not create the folder.
        /// </summary>
        public void GetCurrentProfileIndex(out int profileIndex)
        {
            XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();
            OverclockProfileDataFile oci = new OverclockProfileDataFile();
            string profileFileName = string.Empty;
            string file_Name = string.Empty;
            string folderPath = string.Empty;

            try
            {
                profileIndex = 0;

                reg.GetProfileIndexForOverclock(out profileIndex, out profileFileName);

                RetrieveProfileDirectoryPath(out folderPath);

                file_Name = Path.Combine(folderPath, profileFileName);

                oci.FilePath = file_Name;

                if (!oci.Exists)
                {
                    profileIndex = 0;
                }
            }
            catch
            {
                profileIndex = 0;
            }
        }

        /// <summary>
        /// Reads the profile the registry names and returns its index. The call passes through the
        /// index and path overloads down to the full TuningConfigData reader, with
        /// bUpdateCurrentValue and the compatibility bypass both false.
        /// </summary>
        public void ReadDataFromProfile(ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, out int pProfileIndex)
        {
            XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

            int profileIndex = 0;
            string fileName = null;

            pProfileIndex = 0;

            try
            {
                reg.GetProfileIndexForOverclock(out profileIndex, out fileName);
                pProfileIndex = profileIndex;

                ReadDataFromProfile(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Five-list variant that adds power, following the same chain.
        /// </summary>
        public void ReadDataFromProfile(ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerDatas, out int pProfileIndex)
        {
            XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

            int profileIndex = 0;
            string fileName = null;

            pProfileIndex = 0;

            try
            {
                reg.GetProfileIndexForOverclock(out profileIndex, out fileName);
                pProfileIndex = profileIndex;

                ReadDataFromProfile(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns the index into ocProfile&lt;index&gt;.xml under the Profile folder, creating the
        /// folder if needed. An index outside 1..2 throws IndexOutOfRangeException before any file
        /// access.
        /// </summary>
        public void ReadDataFromProfile(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas)
        {
            string filePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out filePath);

                ReadDataFromProfile(filePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerDatas)
        {
            string filePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out filePath);

                ReadDataFromProfile(filePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Calls the flagged overload with bUpdateCurrentValue false.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas)
        {
            try
            {
                ReadDataFromProfile(xmlFilePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, false);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerDatas)
        {
            try
            {
                ReadDataFromProfile(xmlFilePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas, false);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enforces the compatibility check and discards its result. An incompatible file leaves
        /// the four lists empty.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, bool bUpdateCurrentValue)
        { 
            bool bCompatibleProfile = false;

            try
            {
                ReadDataFromProfile(xmlFilePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, bUpdateCurrentValue, false, out bCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerDatas, bool bUpdateCurrentValue)
        {
            bool bCompatibleProfile = false;

            try
            {
                ReadDataFromProfile(xmlFilePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas, bUpdateCurrentValue, false, out bCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Full four-list reader. Unlike the SaveTunningConfigData readers, it throws
        /// ArgumentException for an empty path and FileNotFoundException for a missing file. When
        /// the file is judged incompatible and the check is not bypassed, it returns with empty
        /// outputs and pbCompatibleProfile false. Otherwise each output is filled with live
        /// hardware entries and then passed, with the matching stored entries, to the converter.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        { 
            List<OverclockProfileData> coresDatas = null;
            List<OverclockProfileData> frequencyDatas = null;
            List<OverclockProfileData> graphicDatas = null;
            List<OverclockProfileData> voltageDatas = null;

            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            TuningConfigDataConverter converter;

            pbCompatibleProfile = false;

            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            ocFile.FilePath = xmlFilePath;
            if (!ocFile.Exists)
            {
                throw new FileNotFoundException();
            }

            // Clearing comes after the path and existence checks, so when those throw, the
            // caller's lists keep their previous contents.
            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            try
            {
                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();

                // The file reader receives the bypass flag and sets pbCompatibleProfile.
                ocFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }
                
                // Live values are fetched only after a successful read. A read failure propagates
                // with the outputs already cleared.
                RetrieveCpuRatioData(ref pCoresDatas);
                RetrieveFrequencyData(ref pFrequencyDatas);
                RetrieveGraphicData(ref pGraphicDatas);
                RetrieveVoltageData(ref pVoltageDatas);

                converter = new TuningConfigDataConverter();

                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Five-list form of the full reader, adding the power section with the same checks,
        /// ordering and early return.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            List<OverclockProfileData> coresDatas = null;
            List<OverclockProfileData> frequencyDatas = null;
            List<OverclockProfileData> graphicDatas = null;
            List<OverclockProfileData> voltageDatas = null;
            List<OverclockProfileData> powerDatas = null;

            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            TuningConfigDataConverter converter;

            pbCompatibleProfile = false;
            
            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            ocFile.FilePath = xmlFilePath;
            if (!ocFile.Exists)
            {
                throw new FileNotFoundException();
            }

            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            if (pPowerDatas.Count > 0)
            {
                pPowerDatas.Clear();
            }

            try
            {
                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerDatas = new List<OverclockProfileData>();

                ocFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }
                
                RetrieveCpuRatioData(ref pCoresDatas);
                RetrieveFrequencyData(ref pFrequencyDatas);
                RetrieveGraphicData(ref pGraphicDatas);
                RetrieveVoltageData(ref pVoltageDatas);
                RetrievePowerData(ref pPowerDatas);

                converter = new TuningConfigDataConverter();

                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerDatas, ref pPowerDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saved-setting variant: reads the registry's current profile into SaveTunningConfigData
        /// lists and returns its index.
        /// </summary>
        public void ReadDataFromProfile(ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas, out int pProfileIndex)
        {
            XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

            int profileIndex = 0;
            string fileName = null;

            pProfileIndex = 0;

            try
            {
                reg.GetProfileIndexForOverclock(out profileIndex, out fileName);
                pProfileIndex = profileIndex;

                ReadDataFromProfile(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas, ref List<SaveTunningConfigData> pPowerDatas, out int pProfileIndex)
        {
            XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

            int profileIndex = 0;
            string fileName = null;

            pProfileIndex = 0;

            try
            {
                reg.GetProfileIndexForOverclock(out profileIndex, out fileName);
                pProfileIndex = profileIndex;

                ReadDataFromProfile(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(int profileIndex, ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas)
        {
            string filePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out filePath);

                ReadDataFromProfile(filePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }

        public void ReadDataFromProfile(int profileIndex, ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas, ref List<SaveTunningConfigData> pPowerDatas)
        {
            string filePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out filePath);

                ReadDataFromProfile(filePath, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saved-setting reader: converts the stored entries straight into SaveTunningConfigData,
        /// with no live hardware data and no compatibility check. A missing file returns silently
        /// with the caller's lists untouched, because clearing comes after the existence check. Any
        /// read or conversion failure is swallowed, leaving the lists empty or partly filled.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas)
        {
            List<OverclockProfileData> coresDatas;
            List<OverclockProfileData> frequencyDatas;
            List<OverclockProfileData> graphicDatas;
            List<OverclockProfileData> voltageDatas;

            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            TuningConfigDataConverter converter;

            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            ocFile.FilePath = xmlFilePath;
            if (!ocFile.Exists)
            {
                return;
            }
            
            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            try
            {
                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();

                ocFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas);

                converter = new TuningConfigDataConverter();
                converter.ToSaveTunningConfigData(ref coresDatas, ref pCoresDatas);
                converter.ToSaveTunningConfigData(ref frequencyDatas, ref pFrequencyDatas);
                converter.ToSaveTunningConfigData(ref graphicDatas, ref pGraphicDatas);
                converter.ToSaveTunningConfigData(ref voltageDatas, ref pVoltageDatas);
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Five-list form with the same silent handling of a missing file and of read failures.
        /// </summary>
        public void ReadDataFromProfile(string xmlFilePath, ref List<SaveTunningConfigData> pCoresDatas, ref List<SaveTunningConfigData> pFrequencyDatas, ref List<SaveTunningConfigData> pGraphicDatas, ref List<SaveTunningConfigData> pVoltageDatas, ref List<SaveTunningConfigData> pPowerDatas)
        {
            List<OverclockProfileData> coresDatas;
            List<OverclockProfileData> frequencyDatas;
            List<OverclockProfileData> graphicDatas;
            List<OverclockProfileData> voltageDatas;
            List<OverclockProfileData> powerDatas;

            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            TuningConfigDataConverter converter;

            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            ocFile.FilePath = xmlFilePath;
            if (!ocFile.Exists)
            {
                return;
            }

            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            if (pPowerDatas.Count > 0)
            {
                pPowerDatas.Clear();
            }

            try
            {
                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerDatas = new List<OverclockProfileData>();

                ocFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas);

                converter = new TuningConfigDataConverter();
                converter.ToSaveTunningConfigData(ref coresDatas, ref pCoresDatas);
                converter.ToSaveTunningConfigData(ref frequencyDatas, ref pFrequencyDatas);
                converter.ToSaveTunningConfigData(ref graphicDatas, ref pGraphicDatas);
                converter.ToSaveTunningConfigData(ref voltageDatas, ref pVoltageDatas);
                converter.ToSaveTunningConfigData(ref powerDatas, ref pPowerDatas);
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Writes saved settings to the profile for the index and makes that profile current in the
        /// registry. The resulting path is discarded.
        /// </summary>
        public void WriteDataToProfile(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas)
        {
            string profileFilePath = string.Empty;

            try
            {
                WriteDataToProfile(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, out profileFilePath);
            }
            catch
            {
                throw;
            }
        }

        public void WriteDataToProfile(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerDatas)
        {
            string profileFilePath = string.Empty;

            try
            {
                WriteDataToProfile(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas, out profileFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the path from the index, writes the profile and returns the path. An empty
        /// resolved path is reported as MemberAccessException.
        /// </summary>
        public void WriteDataToProfile(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, out string pNewXmlFilePath)
        {
            string file_Name = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out file_Name);

                if (file_Name.Length == 0)
                {
                    throw new MemberAccessException();
                }

                WriteDataToProfile(profileIndex, file_Name, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas);

                pNewXmlFilePath = file_Name;
            }
            catch
            {
                throw;
            }
        }

        public void WriteDataToProfile(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerDatas, out string pNewXmlFilePath)
        {
            string file_Name = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out file_Name);

                if (file_Name.Length == 0)
                {
                    throw new MemberAccessException();
                }

                WriteDataToProfile(profileIndex, file_Name, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas);

                pNewXmlFilePath = file_Name;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts each saved list to profile entries, then hands them to the file writer. The
        /// profile index is written into the file and recorded in the registry. It need not match
        /// the number in the file name when a path is given explicitly.
        /// </summary>
        public void WriteDataToProfile(int profileIndex, string newXmlFilePath, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas)
        {
            if (newXmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                List<OverclockProfileData> coresProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicsProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageProfileDatas = new List<OverclockProfileData>();

                converter.ToProfileData(ref coresDatas, ref coresProfileDatas);
                converter.ToProfileData(ref frequencyDatas, ref frequencyProfileDatas);
                converter.ToProfileData(ref graphicDatas, ref graphicsProfileDatas);
                converter.ToProfileData(ref voltageDatas, ref voltageProfileDatas);

                WriteDataToProfile(profileIndex, newXmlFilePath, ref coresProfileDatas, ref frequencyProfileDatas, ref graphicsProfileDatas, ref voltageProfileDatas);
            }
            catch
            {
                throw;
            }
        }

        public void WriteDataToProfile(int profileIndex, string newXmlFilePath, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerDatas)
        {
            if (newXmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                List<OverclockProfileData> coresProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicsProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageProfileDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> powerProfileDatas = new List<OverclockProfileData>();

                converter.ToProfileData(ref coresDatas, ref coresProfileDatas);
                converter.ToProfileData(ref frequencyDatas, ref frequencyProfileDatas);
                converter.ToProfileData(ref graphicDatas, ref graphicsProfileDatas);
                converter.ToProfileData(ref voltageDatas, ref voltageProfileDatas);
                converter.ToProfileData(ref powerDatas, ref powerProfileDatas);

                WriteDataToProfile(profileIndex, newXmlFilePath, ref coresProfileDatas, ref frequencyProfileDatas, ref graphicsProfileDatas, ref voltageProfileDatas, ref powerProfileDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the file first and only then records the index and full path in the registry. A
        /// failed write therefore leaves the registry on the previous profile.
        /// </summary>
        public void WriteDataToProfile(int profileIndex, string newXmlFilePath, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas)
        {
            try
            {
                OverclockProfileDataFile ocFile = new OverclockProfileDataFile(newXmlFilePath);

                ocFile.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas);

                XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();
                reg.SetProfileIndexForOverclock(profileIndex, newXmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Five-list form: the same write-then-register order, with the power section included.
        /// </summary>
        public void WriteDataToProfile(int profileIndex, string newXmlFilePath, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerDatas)
        {
            try
            {
                OverclockProfileDataFile ocFile = new OverclockProfileDataFile(newXmlFilePath);

                ocFile.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas);

                XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();
                reg.SetProfileIndexForOverclock(profileIndex, newXmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Regenerates, from the current hardware values, any of the two profiles that is missing
        /// or cannot be read.
        /// </summary>
        public void ExamineProfiles()
        {
            try
            {
                InspectOverclockProfiles();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True only when both profile files exist and each can be read without an exception.
        /// </summary>
        public Boolean IsProfileExist()
        {
            return CheckProfileExist();
        }

        /// <summary>
        /// Deletes the profile files that exist and leaves the registry entry as it is.
        /// </summary>
        public void DeleteProfiles()
        {
            try
            {
                RemoveOverclockProfiles();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does nothing without a hardware helper. Otherwise it deletes both profiles, so the
        /// inspection that follows finds them missing and writes fresh ones from the current
        /// hardware; it then rewrites the hardware record. Each step rethrows, so a failure during
        /// deletion stops before any profile is regenerated.
        /// </summary>
        public void RecreateProfiles()
        {
            if (m_hardwareHelper == null)
            {
                return;
            }

            try
            {
                RemoveOverclockProfiles();

                InspectOverclockProfiles();

                m_hardwareHelper.CreateHardwareRegInfo();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Overwrites the profile at this index with the current hardware values;
        /// GenerateNewOverclockProfile describes how the registry is left.
        /// </summary>
        public void CreateNewProfile(int profileIndex)
        {
            try
            {
                GenerateNewOverclockProfile(profileIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the current hardware values to any path for export, marking certain voltage
        /// entries as not editable.
        /// </summary>
        public void CreateExportProfile(string newXmlFilePath)
        {
            try
            {
                GenerateNewOverclockProfile(newXmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Convenience form that discards the change status.
        /// </summary>
        public bool IsHardwareDifferent()
        {
            HadwareChangeStatus status = HadwareChangeStatus.HwChange_None;

            return IsHardwareDifferent(ref status);
        }

        /// <summary>
        /// Returns false with HwChange_None when there is no hardware helper. Otherwise it asks the
        /// helper and copies its ChangeStatus after the comparison.
        /// </summary>
        public bool IsHardwareDifferent(ref HadwareChangeStatus pStatus)
        {
            bool isDifferent = false;

            pStatus = HadwareChangeStatus.HwChange_None;

            if (m_hardwareHelper == null)
            {
                return isDifferent;
            }

            isDifferent = m_hardwareHelper.IsHardwareDifferent();

            pStatus = m_hardwareHelper.ChangeStatus;

            return isDifferent;
        }

        // FM2 Only
        public bool IsFM2PlusQuickBoost()
        {
            // True only for AMD processors whose CodeName is exactly "Trinity" or "Richland"; the
            // string comparison is case-sensitive.
            bool result = false;

            if (m_processorInfo.Vendor == ProcessorVender.AMD)
            {
                if ((m_processorInfo.CodeName == "Trinity") ||
                    (m_processorInfo.CodeName == "Richland"))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads Vendor from m_processorInfo, so the constructor must have set it.
        /// </summary>
        public bool IsIntelCPU()
        {
            bool result = false;

            if (m_processorInfo.Vendor == ProcessorVender.Intel)
            {
                result = true;
            }

            return result;
        }

        #endregion

        #region Private Methods - Object Initialization
        /// <summary>
        /// Creates the Intel CPU object first, then the helpers for its die. An unknown die throws
        /// PlatformNotSupportedException, which the catch swallows, leaving m_processorInfo set but
        /// the helpers null. The second block reads the base clock once to fill m_iccclkRanges and
        /// discards the frequency value.
        /// </summary>
        private void InitIntelObjects()
        {
            float fidFrequency = 0.0f;

            IsPentiumK = false;
            IsAutoQuickBoost = false;

            try
            {
                m_processorInfo = new IntelCPU();

                IntelCPU info = m_processorInfo as IntelCPU;

                switch (info.DieCodeName)
                {
                    // SandyBridge and IvyBridge share the generic clock helper but get
                    // die-specific GPU helpers. IvyBridge also gets its own ratio helper.
                    case IntelCodeName.SandyBridge:
                        m_cpuRatioMgr = new IntelCpuRatio();
                        m_voltageMgr = new VoltageControl();
                        m_gpuMgr = new IntelGPUSandyBridge();
                        m_iccMgr = new IntelIcc();
                        break;

                    case IntelCodeName.IvyBridge:
                        m_cpuRatioMgr = new IntelCpuRatioIvyBridge();
                        m_voltageMgr = new VoltageControl();
                        m_gpuMgr = new IntelGPUIvyBridge();
                        m_iccMgr = new IntelIcc();
                        break;

                    // Haswell and Broadwell build the same ratio, voltage and clock helpers. They
                    // differ only in the GPU helper and the PentiumK check below.
                    case IntelCodeName.Haswell:                        
                        m_cpuRatioMgr = new IntelCpuRatioHaswell(m_easySetupMgr);
                        m_voltageMgr = new VoltageControl();
                        m_gpuMgr = new IntelGPUHaswell();
                        m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
                        m_iccMgr = new IntelIccHaswell(m_easySetupMgr);

                        // A separate generic ratio object is created only to read FlexRatio for
                        // the PentiumK test, and it is not kept.
                        IntelCpuRatio cpuRatio = new IntelCpuRatio();
                        if ( ( m_cpuRatioMgr.CoreCount == 2 ) && (cpuRatio.FlexRatio == 0x07) )
                            this.IsPentiumK = true ;

                        break;

                    case IntelCodeName.Broadwell:  
                        m_cpuRatioMgr = new IntelCpuRatioHaswell(m_easySetupMgr);
                        m_voltageMgr = new VoltageControl();
                        m_gpuMgr = new IntelGPUBroadwell();
                        m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
                        m_iccMgr = new IntelIccHaswell(m_easySetupMgr);
                        break;

                    // HaswellE gets no GPU helper, so graphics reads return an empty list on it.
                    case IntelCodeName.HaswellE:                      
                        m_cpuRatioMgr = new IntelCpuRatioHaswellE(m_easySetupMgr);
                        m_voltageMgr = new VoltageControl();
                        m_cpuVoltageMgr = new IntelCpuVoltageHaswellE();
                        m_iccMgr = new IntelIccHaswellE(m_easySetupMgr);
                        IsAutoQuickBoost = true ;
                        break;

                    // IvyBridgeE and SandyBridgeE get only ratio and voltage helpers. With no
                    // clock helper, base clock reads on them come from the easy-setup table alone.
                    case IntelCodeName.IvyBridgeE:
                        m_cpuRatioMgr = new IntelCpuRatioIvyBridgeE();
                        m_voltageMgr = new VoltageControl();
                        
                        break;

                    case IntelCodeName.SandyBridgeE:
                        m_cpuRatioMgr = new IntelCpuRatio();
                        m_voltageMgr = new VoltageControl();                    
                        break;

                    default:
                        throw new PlatformNotSupportedException("Unknown CodeName Intel CPU");
                }
            }
            catch
            {
                // Do nothing.
            }

            try
            {
                // Dies without a clock helper skip the base clock read and leave IsIccReadOnly as
                // the constructor set it.
                if (m_iccMgr == null)
                {
                    return;
                }

                m_iccMgr.GetCurrentBaseClock(out fidFrequency, out m_iccclkRanges);
            }
            catch
            {
                this.IsIccReadOnly = true;
            }
        }

        /// <summary>
        /// Creates the AMD CPU object and builds helpers only for the FM2Plus socket. The base
        /// clock read sits inside the same try, so its failure is swallowed too, and IsIccReadOnly
        /// is not touched on AMD. No GPU helper is created here.
        /// </summary>
        private void InitAmdObjects()
        {
            float fidFrequency = 0.0f;

            try
            {
                m_processorInfo = new AmdCPU();

                AmdCPU info = m_processorInfo as AmdCPU;

                switch (info.SocketType)
                {
                    case AmdSocketType.FM2Plus:
                        m_cpuRatioMgr = new AmdCpuRatio();
                        m_voltageMgr = new VoltageControl();
                        m_iccMgr = new AmdIcc(m_easySetupMgr);

                        m_iccMgr.GetCurrentBaseClock(out fidFrequency, out m_iccclkRanges);
                        break;

                    // Any other socket, FM2 included, leaves every field except m_processorInfo
                    // null.
                    default:
                        throw new PlatformNotSupportedException("Unknown CodeName AMD CPU");
                }
            }
            catch
            {
                // Do nothing.
            }
        }
        #endregion

        #region Private Methods - Profile File
        /// <summary>
        /// Walks profiles 1 and 2 and stops at the first one that is missing or whose full
        /// five-section read throws. The same five lists are cleared and reused for each read.
        /// Returns true only when both pass.
        /// </summary>
        private bool CheckProfileExist()
        {
            bool exists = true;
            string filePath = string.Empty;
            OverclockProfileDataFile ocFile;
            List<OverclockProfileData> coresDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> frequencyDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> graphicDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> voltageDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> powerDatas = new List<OverclockProfileData>();

            ocFile = new OverclockProfileDataFile();

            for (int i = VAL_IDX_OC_START_PROFILE; i <= VAL_MAX_OC_PROFILE; i++)
            {
                RetrieveProfileFilePath(i, out filePath);

                ocFile.FilePath = filePath;
                
                if (!ocFile.Exists)
                {
                    exists = false;
                    break;
                }

                try
                {
                    exists = true;

                    coresDatas.Clear();
                    frequencyDatas.Clear();
                    graphicDatas.Clear();
                    voltageDatas.Clear();
                    powerDatas.Clear();

                    ocFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas);
                }
                catch
                {
                    exists = false;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// For each index, writes a new profile from the current hardware when the file is missing
        /// or throws on a full read. The generation call inside the catch is not itself guarded, so
        /// a failure while generating propagates and stops the loop.
        /// </summary>
        private void InspectOverclockProfiles()
        {
            string filePath = string.Empty;
            string fileName = string.Empty;
            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            for (int profileIndex = VAL_IDX_OC_START_PROFILE; profileIndex <= VAL_MAX_OC_PROFILE; profileIndex++)
            {
                RetrieveProfileFilePath(profileIndex, out filePath);
                ocFile.FilePath = filePath;
                    
                if (!ocFile.Exists)
                {
                    GenerateNewOverclockProfile(profileIndex);
                    continue;
                }

                try
                {
                    List<OverclockProfileData> coresData = new List<OverclockProfileData>();
                    List<OverclockProfileData> frequencyData = new List<OverclockProfileData>();
                    List<OverclockProfileData> graphicData = new List<OverclockProfileData>();
                    List<OverclockProfileData> voltageData = new List<OverclockProfileData>();
                    List<OverclockProfileData> powerData = new List<OverclockProfileData>();

                    ocFile.Read(ref coresData, ref frequencyData, ref graphicData, ref voltageData, ref powerData);
                }
                catch
                {
                    GenerateNewOverclockProfile(profileIndex);
                }
            }
        }

        /// <summary>
        /// Deletes existing profile files in index order. A delete that throws stops the loop and
        /// leaves later files in place.
        /// </summary>
        private void RemoveOverclockProfiles()
        {
            string filePath = string.Empty;
            string fileName = string.Empty;
            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            for (int profileIndex = VAL_IDX_OC_START_PROFILE; profileIndex <= VAL_MAX_OC_PROFILE; profileIndex++)
            {

                RetrieveProfileFilePath(profileIndex, out filePath);
                ocFile.FilePath = filePath;

                if (!ocFile.Exists)
                {
                    continue;
                }

                ocFile.DeleteFile();
            }
        }

        /// <summary>
        /// Generates profiles 1 and 2 in order, and each call also points the registry at profile
        /// 1.
        /// </summary>
        private void GenerateNewOverclockProfiles()
        {
            try
            {
                for (int profileIndex = VAL_IDX_OC_START_PROFILE; profileIndex <= VAL_MAX_OC_PROFILE; profileIndex++)
                {
                    GenerateNewOverclockProfile(profileIndex);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Snapshots the current hardware values into the profile file for the index, writing empty
        /// categories as empty sections. After the write, the registry is set to profile 1 and the
        /// bare name ocProfile1.xml, whatever index was written. CreateNewProfile(2), for example,
        /// leaves profile 1 as the current one.
        /// </summary>
        private void GenerateNewOverclockProfile(int profileIndex)
        {
            string profileFilePath = string.Empty;
            string profileFileName = string.Empty;
            OverclockProfileDataFile ocFile;
            List<TuningConfigData> coresData = new List<TuningConfigData>();
            List<TuningConfigData> frequencyData = new List<TuningConfigData>();
            List<TuningConfigData> graphicData = new List<TuningConfigData>();
            List<TuningConfigData> voltageData = new List<TuningConfigData>();
            List<TuningConfigData> powerData = new List<TuningConfigData>();

            try
            {
                RetrieveCpuRatioData(ref coresData);
                RetrieveFrequencyData(ref frequencyData);
                RetrieveGraphicData(ref graphicData);
                RetrieveVoltageData(ref voltageData);
                RetrievePowerData(ref powerData);

                TuningConfigDataConverter converter = new TuningConfigDataConverter();

                List<OverclockProfileData> coresProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> powerProfileData = new List<OverclockProfileData>();

                // The converter is called only for non-empty lists, so a category the hardware
                // does not report stays an empty list.
                if (coresData.Count > 0)
                {
                    converter.ToProfileData(ref coresData, ref coresProfileData);
                }

                if (frequencyData.Count > 0)
                {
                    converter.ToProfileData(ref frequencyData, ref frequencyProfileData);
                }

                if (graphicData.Count > 0)
                {
                    converter.ToProfileData(ref graphicData, ref graphicProfileData);
                }

                if (voltageData.Count > 0)
                {
                    converter.ToProfileData(ref voltageData, ref voltageProfileData);
                }

				if (powerData.Count > 0)
				{
                    converter.ToProfileData( ref powerData, ref powerProfileData );
				}

                ocFile = new OverclockProfileDataFile();

                RetrieveProfileFilePath(profileIndex, out profileFilePath);

                ocFile.FilePath = profileFilePath;

                ocFile.Write(profileIndex, ref coresProfileData, ref frequencyProfileData, ref graphicProfileData, ref voltageProfileData, ref powerProfileData);

                XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

                // The registry name is built from VAL_IDX_OC_START_PROFILE, not from profileIndex.
                profileFileName = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, VAL_IDX_OC_START_PROFILE, STR_OC_PROFILE_EXTENSION_NAME);

                reg.SetProfileIndexForOverclock(VAL_IDX_OC_START_PROFILE, profileFileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Export variant: takes the same snapshot and writes it to the given path with profile
        /// index 1.
        /// </summary>
        private void GenerateNewOverclockProfile(string FileName)
        {
            List<TuningConfigData> coresData = new List<TuningConfigData>();
            List<TuningConfigData> frequencyData = new List<TuningConfigData>();
            List<TuningConfigData> graphicData = new List<TuningConfigData>();
            List<TuningConfigData> voltageData = new List<TuningConfigData>();
            List<TuningConfigData> powerData = new List<TuningConfigData>();
            string profileFilePath = string.Empty;
            string profileFileName = string.Empty;

            try
            {
                RetrieveCpuRatioData(ref coresData);
                RetrieveFrequencyData(ref frequencyData);
                RetrieveGraphicData(ref graphicData);
                RetrieveVoltageData(ref voltageData);
                RetrievePowerData(ref powerData);

                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                List<OverclockProfileData> coresProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageProfileData = new List<OverclockProfileData>();
                List<OverclockProfileData> powerProfileData = new List<OverclockProfileData>();

                if (coresData.Count > 0)
                {
                    converter.ToProfileData(ref coresData, ref coresProfileData);
                }

                if (frequencyData.Count > 0)
                {
                    converter.ToProfileData(ref frequencyData, ref frequencyProfileData);
                }

                if (graphicData.Count > 0)
                {
                    converter.ToProfileData(ref graphicData, ref graphicProfileData);
                }

                if (voltageData.Count > 0)
                {
                    converter.ToProfileData(ref voltageData, ref voltageProfileData);
                }

                if (powerData.Count > 0)
                {
                     converter.ToProfileData(ref powerData, ref powerProfileData);
                }

                // Voltage entries with three specific application IDs are marked not editable in
                // the exported profile only. Entries with other IDs keep the converter's setting.
                foreach (OverclockProfileData data1 in voltageProfileData)
                {
                    if ((data1.ApplicationId == 0x1101) ||
                        (data1.ApplicationId == 0x1103) ||
                        (data1.ApplicationId == 0x1105))
                    {
                        data1.IsEditable = false ;
                    }
                }

                OverclockProfileDataFile ocFile = new OverclockProfileDataFile();
                ocFile.FilePath = FileName;
                ocFile.Write(1, ref coresProfileData, ref frequencyProfileData, ref graphicProfileData, ref voltageProfileData, ref powerProfileData);

                XmlProfileIndexRegistry reg = new XmlProfileIndexRegistry();

                // As in the index variant, the registry is pointed at profile 1 after the export
                // is written.
                profileFileName = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, VAL_IDX_OC_START_PROFILE, STR_OC_PROFILE_EXTENSION_NAME);

                reg.SetProfileIndexForOverclock(VAL_IDX_OC_START_PROFILE, profileFileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies a stored profile to the hardware. A missing file returns with nothing applied.
        /// If reading or converting fails, the file is rebuilt from the current hardware values,
        /// and the method returns without applying anything or moving the registry. Otherwise the
        /// settings are written in the order cores, frequency, graphics, voltage, power, which
        /// differs from SetData, where voltage comes first.
        /// </summary>
        private void SetOverclockFromProfile(int profileIndex, out bool bRebootSystem)
        {
            string filePath = string.Empty;
            string file_Name = string.Empty;
            bool bulRebootSystem = false;
            OverclockProfileDataFile ocFile;

            List<OverclockProfileData> coresProfileData = new List<OverclockProfileData>();
            List<OverclockProfileData> frequencyProfileData = new List<OverclockProfileData>();
            List<OverclockProfileData> graphicProfileData = new List<OverclockProfileData>();
            List<OverclockProfileData> voltageProfileData = new List<OverclockProfileData>();
            List<OverclockProfileData> powerProfileData = new List<OverclockProfileData>();

            List<TuningConfigData> coresData = new List<TuningConfigData>();
            List<TuningConfigData> frequencyData = new List<TuningConfigData>();
            List<TuningConfigData> graphicData = new List<TuningConfigData>();
            List<TuningConfigData> voltageData = new List<TuningConfigData>();
            List<TuningConfigData> powerData = new List<TuningConfigData>();

            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            List<SaveTunningConfigData> coresSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> frequencySaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> graphicSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> voltageSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> powerSaveData = new List<SaveTunningConfigData>();

            XmlProfileIndexRegistry reg;

            bRebootSystem = false;

            // The index is checked before any file access. For example, index 0 or 3 throws
            // IndexOutOfRangeException here, before the Profile folder is created.
            if ((profileIndex < VAL_IDX_OC_START_PROFILE) ||
                (profileIndex > VAL_MAX_OC_PROFILE))
            {
                throw new IndexOutOfRangeException();
            }

            ocFile = new OverclockProfileDataFile();

            try
            {
                RetrieveProfileFilePath(profileIndex, out filePath);

                ocFile.FilePath = filePath;

                if (!ocFile.Exists)
                {
                    return;
                }

                // The five-list read is used, so the power section is applied as well.
                ocFile.Read(ref coresProfileData, ref frequencyProfileData, ref graphicProfileData, ref voltageProfileData, ref powerProfileData);

                converter.ToSaveTunningConfigData(ref coresProfileData, ref coresSaveData);
                converter.ToSaveTunningConfigData(ref frequencyProfileData, ref frequencySaveData);
                converter.ToSaveTunningConfigData(ref graphicProfileData, ref graphicSaveData);
                converter.ToSaveTunningConfigData(ref voltageProfileData, ref voltageSaveData);
                converter.ToSaveTunningConfigData(ref powerProfileData, ref powerSaveData);
            }
            catch
            {
                // Recovery path: the unreadable file is overwritten with a fresh snapshot of the
                // live values. An exception raised here propagates out of the catch.
                RetrieveCpuRatioData(ref coresData);
                RetrieveFrequencyData(ref frequencyData);
                RetrieveGraphicData(ref graphicData);
                RetrieveVoltageData(ref voltageData);
                RetrievePowerData(ref powerData);

                converter.ToProfileData(ref coresData, ref coresProfileData);
                converter.ToProfileData(ref frequencyData, ref frequencyProfileData);
                converter.ToProfileData(ref graphicData, ref graphicProfileData);
                converter.ToProfileData(ref voltageData, ref voltageProfileData);
                converter.ToProfileData(ref powerData, ref powerProfileData);

                // FilePath is set before Read, so this refills it only when the failure happened
                // before the path was assigned.
                if (ocFile.FilePath.Length == 0)
                {
                    RetrieveProfileFilePath(profileIndex, out filePath);
                    ocFile.FilePath = filePath;
                }

                ocFile.Write(profileIndex, ref coresProfileData, ref frequencyProfileData, ref graphicProfileData, ref voltageProfileData, ref powerProfileData);

                return;
            }

            try
            {
                // Only the cores and frequency writes can request a reboot, and a true result from
                // either keeps bRebootSystem true.
                UpdateCoresData(ref coresSaveData, out bulRebootSystem);

                if (!bRebootSystem)
                {
                    bRebootSystem = bulRebootSystem;
                }

                UpdateFrequencyData(ref frequencySaveData, out bulRebootSystem);

                if (!bRebootSystem)
                {
                    bRebootSystem = bulRebootSystem;
                }

                // This is called even when the graphics list is empty. The IvyBridge branch then
                // writes nothing.
                UpdateGraphicRatioData(ref graphicSaveData);
                UpdateVoltageData(ref voltageSaveData);
                UpdatePowerData(ref powerSaveData);

                reg = new XmlProfileIndexRegistry();

                // Only the file name is recorded here, while WriteDataToProfile records the full
                // path; GetCurrentProfileIndex resolves both forms.
                file_Name = Path.GetFileName(filePath);

                // The registry is updated only after every step succeeded. Any failure is
                // rethrown to the caller, leaving the registry on the old profile while some
                // settings may already have been written.
                reg.SetProfileIndexForOverclock(profileIndex, file_Name);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Update overclock values to the profile specified by it's profile index.
        /// <para> </para>
        /// </summary>
        /// <param name="profileIndex">The profile index of the profile to be updated.
        ///                            <see cref="MaxOverclockProfile"/></param>
        /// <exception cref="IndexOutOfRangeException">
        /// If the <paramref name="profileIndex"/> is equal to <c>0</c> or greater than <see cref="MaxOverclockProfile"/>.
        /// </exception>
        private void RefreshOverclockProfile(int profileIndex)
        {
            // The stored profile is read through the compatibility-checked reader. A missing file
            // throws FileNotFoundException, and an incompatible file yields empty lists, leaving
            // the merge loops below nothing to update.
            List<TuningConfigData> coresTuningData = new List<TuningConfigData>();
            List<TuningConfigData> frequencyTuningData = new List<TuningConfigData>();
            List<TuningConfigData> graphicTuningData = new List<TuningConfigData>();
            List<TuningConfigData> voltageTuningData = new List<TuningConfigData>();
            List<TuningConfigData> powerTuningData = new List<TuningConfigData>();

            List<TuningConfigData> currentCoresTuningData = new List<TuningConfigData>();
            List<TuningConfigData> currentFrequencyTuningData = new List<TuningConfigData>();
            List<TuningConfigData> currentGraphicTuningData = new List<TuningConfigData>();
            List<TuningConfigData> currentVoltageTuningData = new List<TuningConfigData>();
            List<TuningConfigData> currentPowerTuningData = new List<TuningConfigData>();

            List<SaveTunningConfigData> coresSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> frequencySaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> graphicSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> voltageSaveData = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> powerSaveData = new List<SaveTunningConfigData>();

            TuningConfigDataConverter converter = new TuningConfigDataConverter();

            try
            {
                // Retrieve profile data
                ReadDataFromProfile(profileIndex, ref coresTuningData, ref frequencyTuningData, ref graphicTuningData, ref voltageTuningData, ref powerTuningData);
                
                // Update data in profile with current settings.
                RetrieveCpuRatioData(ref currentCoresTuningData);
                RetrieveFrequencyData(ref currentFrequencyTuningData);
                RetrieveGraphicData(ref currentGraphicTuningData);
                RetrieveVoltageData(ref currentVoltageTuningData);
                RetrievePowerData(ref currentPowerTuningData);

                // For every editable profile entry, the first live entry with the same
                // ApplicationId supplies CurrentValue and ActiveValue. Non-editable entries, and
                // entries with no live match, keep their stored values. For example, an editable
                // entry 0x02 stored as 40 with a live value of 42 becomes 42.
                foreach (TuningConfigData data1 in coresTuningData)
                {
                    if (data1.IsEditable)
                    {
                        foreach (TuningConfigData data2 in currentCoresTuningData)
                        {
                            if (data1.ApplicationId == data2.ApplicationId)
                            {
                                data1.CurrentValue = data2.CurrentValue;
                                data1.ActiveValue = data2.ActiveValue;
                                break;
                            }
                        }
                    }
                }

                // The frequency, graphics, voltage and power loops repeat the cores merge
                // unchanged.
                foreach (TuningConfigData data1 in frequencyTuningData)
                {
                    if (data1.IsEditable)
                    {
                        foreach (TuningConfigData data2 in currentFrequencyTuningData)
                        {
                            if (data1.ApplicationId == data2.ApplicationId)
                            {
                                data1.CurrentValue = data2.CurrentValue;
                                data1.ActiveValue = data2.ActiveValue;
                                break;
                            }
                        }
                    }
                }

                foreach (TuningConfigData data1 in graphicTuningData)
                {
                    if (data1.IsEditable)
                    {
                        foreach (TuningConfigData data2 in currentGraphicTuningData)
                        {
                            if (data1.ApplicationId == data2.ApplicationId)
                            {
                                data1.CurrentValue = data2.CurrentValue;
                                data1.ActiveValue = data2.ActiveValue;
                                break;
                            }
                        }
                    }
                }

                foreach (TuningConfigData data1 in voltageTuningData)
                {
                    if (data1.IsEditable)
                    {
                        foreach (TuningConfigData data2 in currentVoltageTuningData)
                        {
                            if (data1.ApplicationId == data2.ApplicationId)
                            {
                                data1.CurrentValue = data2.CurrentValue;
                                data1.ActiveValue = data2.ActiveValue;
                                break;
                            }
                        }
                    }
                }

                foreach (TuningConfigData data1 in powerTuningData)
                {
                    if (data1.IsEditable)
                    {
                        foreach (TuningConfigData data2 in currentPowerTuningData)
                        {
                            if (data1.ApplicationId == data2.ApplicationId)
                            {
                                data1.CurrentValue = data2.CurrentValue;
                                data1.ActiveValue = data2.ActiveValue;
                                break;
                            }
                        }
                    }
                }

                // The merged entries are converted to the saved shape and written back through the
                // index path. That path also makes this profile current in the registry, with its
                // full path.
                converter.ToSaveTunningConfigData(ref coresTuningData, ref coresSaveData);
                converter.ToSaveTunningConfigData(ref frequencyTuningData, ref frequencySaveData);
                converter.ToSaveTunningConfigData(ref graphicTuningData, ref graphicSaveData);
                converter.ToSaveTunningConfigData(ref voltageTuningData, ref voltageSaveData);
                converter.ToSaveTunningConfigData(ref powerTuningData, ref powerSaveData);

                // Write data to profile.
                WriteDataToProfile(profileIndex, ref coresSaveData, ref frequencySaveData, ref graphicSaveData, ref voltageSaveData, ref powerSaveData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve the profile file path by the specified profile index.
        /// </summary>
        /// <param name="profileIndex">Profile index of the profile that the file path will be concern With.</param>
        /// <param name="pProfileFilePath">Output. The returned profile file path.</param>
        /// <exception cref="IndexOutOfRangeException">
        /// If the specified profile index is not exist.
        /// <list type="bullet">
        /// <item><description>profileIndex = <c>0</c></description></item>
        /// <item><description>profileIndex = <paramref name="profileIndex" /> &gt; <see cref="MaxOverclockProfile"/></description></item>
        /// </list>
        /// </exception>
        private void RetrieveProfileFilePath(int profileIndex, out string pProfileFilePath)
        {
            string path = string.Empty;
            string profileFolderPath = string.Empty;
            string file_Name = string.Empty;

            pProfileFilePath = string.Empty;

            if ((profileIndex < VAL_IDX_OC_START_PROFILE) ||
                (profileIndex > VAL_MAX_OC_PROFILE))
            {
                throw new IndexOutOfRangeException();
            }

            // Get current directory.
            path = WorkingDirectory.GetCurrentDirectory(true);

            // Combind profile file folder.
            profileFolderPath = Path.Combine(path, STR_PROFILE_FOLDER_NAME);

            // Create folder if not exist.
            if (!Directory.Exists(profileFolderPath))
            {
                // The folder is created hidden on first use, and its creation time is printed to
                // the console.
                DirectoryInfo info = Directory.CreateDirectory(profileFolderPath);
                info.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profileFolderPath));
            }

            // Compose profile file name with profile index.
            file_Name = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, profileIndex, STR_OC_PROFILE_EXTENSION_NAME);

            pProfileFilePath = Path.Combine(profileFolderPath, file_Name);
        }

        /// <summary>
        /// Returns the same folder as RetrieveProfileFilePath but does not create it, so the path
        /// may not exist yet.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string path = string.Empty;
            string profileFolderPath = string.Empty;

            pProfilePath = string.Empty;

            // Get current directory.
            path = WorkingDirectory.GetCurrentDirectory(true);

            // Combind profile file folder.
            profileFolderPath = Path.Combine(path, STR_PROFILE_FOLDER_NAME);

            pProfilePath = profileFolderPath;
        }

        /// <summary>
        /// On the first entry whose ID falls in the ratio range, the whole list is handed once to
        /// UpdateRatioData and the scan stops. The Intel range is 0x02 to 0x1D; any other vendor
        /// uses 0x02 to 0x03. A list with no ratio entry writes nothing and leaves bRebootSystem
        /// false.
        /// </summary>
        private void UpdateCoresData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (m_processorInfo.Vendor == ProcessorVender.Intel)
            {
                foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
                {
                    if ((data.ApplicationId >= APPID_CPU_RATIO) &&
                        (data.ApplicationId <= APPID_CPU_8C))
                    {
                        UpdateRatioData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;
                    }
                }
            }
            else
            { 
                foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
                {
                    if ((data.ApplicationId >= APPID_CPU_RATIO) &&
                        (data.ApplicationId <= APPID_CPU_1C))
                    {
                        UpdateRatioData(ref pSaveTunningConfigDatas, out bRebootSystem);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the base clock entry and the memory ratio entry in the same list, applies each
        /// one found, and OR-s their reboot results. A failure in the first step stops the second.
        /// </summary>
        private void UpdateFrequencyData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            int iIndex = 0;
            bool bulRebootSystem = false;
            List<SaveTunningConfigData> innerSaveDatas = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> saveDatas = new List<SaveTunningConfigData>();

            bRebootSystem = false;

            try
            {
                iIndex = FindData.IndexOf(APPID_CPU_BCLK, ref pSaveTunningConfigDatas);
         
                if (iIndex >= 0)
                {
                    UpdateCpuFrequencyData(ref pSaveTunningConfigDatas, out bulRebootSystem);

                    if (bulRebootSystem)
                    {
                        bRebootSystem = true;
                    }
                }

                // UpdateMemoryRatioData writes only when the list's first entry has type
                // OC_Frequency, which the combined SetData overloads require.
                iIndex = FindData.IndexOf(APPID_DDR_RATIO, ref pSaveTunningConfigDatas);

                if (iIndex >= 0)
                {
                    UpdateMemoryRatioData(ref pSaveTunningConfigDatas, out bulRebootSystem);
                    
                    if (bulRebootSystem)
                    {
                        bRebootSystem = true;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the base clock, then the ratios. Unlike UpdateCoresData there is no break, so
        /// UpdateRatioData runs once for every ratio entry, each time with the whole list. A list
        /// holding IDs 0x02 and 0x03 therefore calls SetRatio twice. Any true result sets
        /// bRebootSystem.
        /// </summary>
        private void UpdateCPUData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            int iIndex = 0;
            bool bulRebootSystem = false;

            bRebootSystem = false;

            try
            {
                iIndex = FindData.IndexOf(APPID_CPU_BCLK, ref pSaveTunningConfigDatas);

                if (iIndex >= 0)
                {
                    UpdateCpuFrequencyData(ref pSaveTunningConfigDatas, out bulRebootSystem);

                    if (bulRebootSystem)
                    {
                        bRebootSystem = true;
                    }
                }

                foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
                {
                    if ((data.ApplicationId >= APPID_CPU_RATIO) &&
                        (data.ApplicationId <= APPID_CPU_8C))
                    {                        
                        UpdateRatioData(ref pSaveTunningConfigDatas, out bulRebootSystem);

                        if (bulRebootSystem)
                        {
                            bRebootSystem = true;
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies XMP first, then the memory ratio. Both helpers return without writing unless the
        /// list's first entry has type OC_Frequency, so a list whose entries carry another type
        /// leaves the memory settings unchanged.
        /// </summary>
        private void UpdateMemoryData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            int iIndex = 0;
            bool bulRebootSystem = false;

            bRebootSystem = false;

            try
            {
                iIndex = FindData.IndexOf(APPID_DDR_XMP, ref pSaveTunningConfigDatas);

                if (iIndex >= 0)
                {
                    UpdateMemoryXMPData(ref pSaveTunningConfigDatas, out bulRebootSystem);

                    if (bulRebootSystem)
                    {
                        bRebootSystem = true;
                    }
                }

                iIndex = FindData.IndexOf(APPID_DDR_RATIO, ref pSaveTunningConfigDatas);

                if (iIndex >= 0)
                {
                    UpdateMemoryRatioData(ref pSaveTunningConfigDatas, out bulRebootSystem);

                    if (bulRebootSystem)
                    {
                        bRebootSystem = true;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private Methods - CPU
        /// <summary>
        /// Builds the CPU view: the base clock entry from the easy-setup table, adjusted with the
        /// live clock, followed by the ratio entries. Any exception is swallowed, so the list may
        /// hold only the base clock, or nothing.
        /// </summary>
        private void RetrieveCPUData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData targetData = null;
            List<TuningConfigData> cpuClockDatas = new List<TuningConfigData>();

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                m_easySetupMgr.GetBaseClock(out targetData);
                if (targetData != null)
                {
                    if (m_iccMgr != null)
                    {
                        float currFrequency = 0.0f;
                        float coreFrequency = 0.0f;

                        GBT_ICC_BASE_CLOCK_RANGES ranges;
                        m_iccMgr.GetCurrentBaseClock(out currFrequency, out ranges);

                        // The live clock replaces the table value only when it is positive. It is
                        // scaled by a fixed 100 and rounded to the nearest integer by
                        // Convert.ToUInt32, so 100.0 becomes 10000. The write path scales by ten
                        // to ranges.Precision instead, so the two agree when Precision is 2.
                        if (currFrequency > 0)
                        {
                            coreFrequency = currFrequency * 100.0f;
                            targetData.CurrentValue = Convert.ToUInt32(coreFrequency);
                            targetData.ActiveValue = targetData.CurrentValue;
                        }

                        // When a clock helper exists, editability follows it, even when the live
                        // frequency was 0.
                        targetData.IsEditable = !m_iccMgr.IsClockDisabled;
                    }

                    // On AMD an increment of 1 in the first range is replaced by 100; any other
                    // increment is kept.
                    if ((m_processorInfo.Vendor == ProcessorVender.AMD) && (targetData.ValueRanges.Count > 0))
                    {
                        targetData.ValueRanges[0].Increment = (targetData.ValueRanges[0].Increment == 1) ? 100 : targetData.ValueRanges[0].Increment;
                    }
                
                    pTunningConfigDatas.Add(targetData);
                }

                // Ratios are appended after the base clock. A failure here, including one caused
                // by a null ratio helper, is swallowed like the others.
                m_cpuRatioMgr.GetRatio(ref pTunningConfigDatas);
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Returns the memory ratio entry, then the XMP entry, each only when the table supplies
        /// one. Any failure is swallowed, possibly after the first entry was added.
        /// </summary>
        private void RetrieveMemoryData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData dataXmp = null;
            TuningConfigData dataMemoryRatio = null;
            
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                m_easySetupMgr.GetMemoryRatio(out dataMemoryRatio);

                if (dataMemoryRatio != null)
                {
                    pTunningConfigDatas.Add(dataMemoryRatio);
                }
               
                // 加入 DDR XMP 的資訊。
                m_easySetupMgr.GetMemoryXMP(out dataXmp);
                if (dataXmp != null)
                {
                    pTunningConfigDatas.Add(dataXmp);
                }
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Uses the same base clock logic as RetrieveCPUData, without the ratio entries. Failures
        /// are swallowed and may leave the list empty.
        /// </summary>
        private void RetrieveFrequencyData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData targetData = null;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                m_easySetupMgr.GetBaseClock(out targetData);

                if (targetData != null)
                {
                    if (m_iccMgr != null)
                    {
                        float currFrequency = 0.0f;
                        float coreFrequency = 0.0f;

                        GBT_ICC_BASE_CLOCK_RANGES ranges;
                        m_iccMgr.GetCurrentBaseClock(out currFrequency, out ranges);

                        if (currFrequency > 0)
                        {
                            coreFrequency = currFrequency * 100.0f;

                            targetData.CurrentValue = Convert.ToUInt32(coreFrequency);
                            targetData.ActiveValue = targetData.CurrentValue;
                        }

                        targetData.IsEditable = !m_iccMgr.IsClockDisabled;
                    }

                    if ((m_processorInfo.Vendor == ProcessorVender.AMD) && (targetData.ValueRanges.Count > 0))
                    {
                        targetData.ValueRanges[0].Increment = (targetData.ValueRanges[0].Increment == 1) ? 100 : targetData.ValueRanges[0].Increment;
                    }
            
                    pTunningConfigDatas.Add(targetData);
                }
            }
            catch
            {

                // Do nothing.
            }
        }

        /// <summary>
        /// Finds the base clock entry and applies only that one. Without it, the method returns
        /// with bRebootSystem false.
        /// </summary>
        private void UpdateCpuFrequencyData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            int iPos = 0;

            bRebootSystem = false;

            try
            {
                iPos = FindData.IndexOf(APPID_CPU_BCLK, ref pSaveTunningConfigDatas);

                if (iPos == (-1))
                {
                    return;
                }

                SaveTunningConfigData data = pSaveTunningConfigDatas[iPos];

                UpdateCpuFrequencyData(ref data, out bRebootSystem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a new base clock only when the requested value differs from the live one. The
        /// live frequency is scaled by ten to ranges.Precision for the comparison, and the request
        /// is scaled back the same way before it is set. With Precision 2, a live 100.0 gives
        /// 10000: a request of 10000 changes nothing, while 10250 sets 102.5 and takes the reboot
        /// flag from the clock helper.
        /// </summary>
        private void UpdateCpuFrequencyData(ref SaveTunningConfigData pSaveTunningConfigData, out bool bRebootSystem)
        {
            float config = 0.0f;
            float currentValue = 0.0f;
            float frequency = 0.0f;

            bRebootSystem = false;

            if (pSaveTunningConfigData.ApplicationId != APPID_CPU_BCLK)
            {
                return;
            }

            if (m_iccMgr == null)
            {
                return;
            }

            
            GBT_ICC_BASE_CLOCK_RANGES ranges;

            m_iccMgr.GetCurrentBaseClock(out frequency, out ranges);

            currentValue = frequency * Convert.ToSingle(Math.Pow(10, ranges.Precision));

            // The comparison is an exact float equality, so a write is skipped only when the
            // scaled values match exactly.
            if (pSaveTunningConfigData.CurrentValue == currentValue)
            {
                return;
            }

            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    IntelCPU info = m_processorInfo as IntelCPU;

                    // Haswell, HaswellE and Broadwell write through the clock helper, which
                    // decides the reboot flag. Intel dies that match no branch write nothing and
                    // report no reboot.
                    if ((info.DieCodeName == IntelCodeName.Haswell) ||
                        (info.DieCodeName == IntelCodeName.HaswellE) ||
                        (info.DieCodeName == IntelCodeName.Broadwell))
                    {
                        config = Convert.ToSingle(pSaveTunningConfigData.CurrentValue / Math.Pow(10, ranges.Precision));
                        m_iccMgr.SetCurrentBaseClock(config, out bRebootSystem);
                    }
                    else if ( (info.DieCodeName == IntelCodeName.IvyBridgeE) ||
                              (info.DieCodeName == IntelCodeName.SandyBridgeE) )
                    {
                        // This branch writes the saved entry through the easy-setup table and
                        // always reports a reboot.
                        m_easySetupMgr.SetBaseClock(ref pSaveTunningConfigData);
                        bRebootSystem = true;
                    }
                }
                else
                {
                    AmdCPU info = m_processorInfo as AmdCPU;

                    // AMD writes through the clock helper for the FM2 and FM2Plus sockets. Any
                    // other socket throws NotImplementedException, which is rethrown.
                    if ((info.SocketType == AmdSocketType.FM2) ||
                        (info.SocketType == AmdSocketType.FM2Plus))
                    {
                        config = Convert.ToSingle(pSaveTunningConfigData.CurrentValue / Math.Pow(10, ranges.Precision));
                        m_iccMgr.SetCurrentBaseClock(config, out bRebootSystem);
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
    
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the memory ratio only when the request differs from the table's current value.
        /// The request is looked up by the ApplicationId the table reports, not by APPID_DDR_RATIO,
        /// and the whole list is handed to the table. For example, with a current value of 24, a
        /// request of 24 returns without a reboot, while 26 writes and sets bRebootSystem.
        /// </summary>
        private void UpdateMemoryRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            TuningConfigData memoryRatioData;

            int iPos = 0;

            bRebootSystem = false;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            // Lists whose first entry is not a frequency entry are ignored.
            if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.OC_Frequency)
            {
                return;
            }

            try
            {
                m_easySetupMgr.GetMemoryRatio(out memoryRatioData);

                if (memoryRatioData == null)
                {
                    return;
                }

                iPos = FindData.IndexOf(memoryRatioData.ApplicationId, ref pSaveTunningConfigDatas);

                if (iPos == (-1))
                {
                    return;
                }

                SaveTunningConfigData data = pSaveTunningConfigDatas[iPos];

                if (memoryRatioData.CurrentValue == data.CurrentValue)
                {
                    return;
                }

                m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.Memory, ref pSaveTunningConfigDatas);

                bRebootSystem = true;
            }
            catch
            {
                // The flag is cleared before rethrowing, so a failed write does not also report a
                // reboot.
                bRebootSystem = false;
                throw;
            }
        }

        /// <summary>
        /// XMP counterpart of UpdateMemoryRatioData, with the same frequency-type guard, the same
        /// lookup by the table's ID and the same change check.
        /// </summary>
        private void UpdateMemoryXMPData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            TuningConfigData memoryXMPData;

            int iPos = 0;

            bRebootSystem = false;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.OC_Frequency)
            {
                return;
            }

            try
            {
                m_easySetupMgr.GetMemoryXMP(out memoryXMPData);

                if (memoryXMPData == null)
                {
                    return;
                }

                iPos = FindData.IndexOf(memoryXMPData.ApplicationId, ref pSaveTunningConfigDatas);

                if (iPos == (-1))
                {
                    return;
                }

                SaveTunningConfigData data = pSaveTunningConfigDatas[iPos];

                if (memoryXMPData.CurrentValue == data.CurrentValue)
                {
                    return;
                }

                m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.XMP, ref pSaveTunningConfigDatas);

                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
                throw;
            }
        }

        /// <summary>
        /// Clears the list, then lets the ratio helper fill it. With no helper the list stays
        /// empty; helper failures are rethrown.
        /// </summary>
        private void RetrieveCpuRatioData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if (m_cpuRatioMgr == null)
            {
                return;
            }

            try
            {
                m_cpuRatioMgr.GetRatio(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The ratio helper receives the whole list, including non-ratio entries, and decides the
        /// reboot flag.
        /// </summary>
        private void UpdateRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                m_cpuRatioMgr.SetRatio(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private Methods - Graphics
        /// <summary>
        /// Returns nothing when there is no GPU helper or it reports no support. On Intel the
        /// entries come from the easy-setup table, and the graphics ratio entry is then overwritten
        /// with the live ratio times 50. On AMD the GPU helper fills the list itself.
        /// </summary>
        private void RetrieveGraphicData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint frequency = 0;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                if (m_gpuMgr == null)
                {
                    return;
                }

                if (!m_gpuMgr.Supported)
                {
                    return;
                }

                // Recreated here if missing, although the constructor always creates it first.
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = new EasySetupTable();
                }

                    if (m_processorInfo.Vendor == ProcessorVender.Intel)
                    {
                        m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.GFX, ref pTunningConfigDatas);

                        m_gpuMgr.GetFrequency(out frequency);

                        // A live ratio of 0 keeps the table's values.
                        if (frequency == 0)
                        {
                            return;
                        }

                        foreach (TuningConfigData data in pTunningConfigDatas)
                        {
                            if ((data.Type == TuningConfigDataType.OC_Graphic) &&
                                (data.ApplicationId == APPID_GFX_RATIO))
                            {
                                // For example, a live ratio of 22 is reported as 1100. Only the
                                // first matching entry is updated.
                                data.CurrentValue = frequency * 50;
                                data.ActiveValue = data.CurrentValue;
                                data.DefaultValue = data.DefaultValue;
                                break;
                            }
                        }
                    }
                    else if (m_processorInfo.Vendor == ProcessorVender.AMD)
                    {
                        if (m_gpuMgr.Supported)
                        {
                            m_gpuMgr.GetData(ref pTunningConfigDatas);
                        }
                    }
                    else
                    {
                        // Any other vendor throws, and the exception is rethrown to the caller.
                        throw new PlatformNotSupportedException("Unknown CPU Vendor");
                    }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the graphics ratio in the way each die needs. SandyBridge hands the whole list to
        /// the easy-setup table. Haswell sets every entry with the graphics ratio ID, divided by
        /// 50, so 1150 becomes 23. Broadwell and other Intel dies match no branch and write
        /// nothing. AMD passes each matching value unscaled.
        /// </summary>
        private void UpdateGraphicRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint requestFrequency = 0;

            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    IntelCPU cpu = m_processorInfo as IntelCPU;

                    if (cpu.DieCodeName == IntelCodeName.SandyBridge)
                    {
                        m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.GFX, ref pSaveTunningConfigDatas);
                    }
                    else if ((cpu.DieCodeName == IntelCodeName.IvyBridge) && (pSaveTunningConfigDatas.Count > 0))
                    {
                        SaveTunningConfigData data = pSaveTunningConfigDatas[0];

                        // On IvyBridge only the first entry is used, and its value is divided back
                        // by 50. For example, 1100 gives ratio 22, and integer division drops any
                        // remainder. An empty list writes nothing.
                        requestFrequency = data.CurrentValue / 50;

                        m_gpuMgr.SetFrequency(requestFrequency);
                        
                    }
                    else if (cpu.DieCodeName == IntelCodeName.Haswell)
                    {
                        foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
                        {
                            if (data.ApplicationId == APPID_GFX_RATIO)
                            {
                                requestFrequency = data.CurrentValue /50;

                                m_gpuMgr.SetFrequency(requestFrequency);     
                            }
                        }
                    }
                }
                else if (m_processorInfo.Vendor == ProcessorVender.AMD)
                {
                    foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
                    {
                        if (data.ApplicationId == APPID_GFX_RATIO)
                        {
                            // AMD values go to the GPU helper as they are, with no division by 50.
                            requestFrequency = data.CurrentValue;

                            m_gpuMgr.SetFrequency(requestFrequency);               
                        }
                    }
                }
                else
                {
                    throw new PlatformNotSupportedException("Unknown CPU Vendor");
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private Methods - Voltages
        /// <summary>
        /// Collects CPU voltage entries first on Haswell, HaswellE and Broadwell, then appends the
        /// generic voltage entries, so the CPU-specific ones come first when both exist. Failures
        /// are rethrown.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            IntelCPU tmpIntelCpuInfo;
            
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            List<TuningConfigData> odvTmpDatas = new List<TuningConfigData>();

            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    tmpIntelCpuInfo = m_processorInfo as IntelCPU;

                    if ((tmpIntelCpuInfo.DieCodeName == IntelCodeName.Haswell) ||
                        (tmpIntelCpuInfo.DieCodeName == IntelCodeName.HaswellE) ||
                        (tmpIntelCpuInfo.DieCodeName == IntelCodeName.Broadwell))
                    {
                        m_cpuVoltageMgr.GetVoltage(ref pTunningConfigDatas);
                    }
                }
                // The generic entries are gathered in a separate list and appended, so they never
                // replace entries already added.
                if (m_voltageMgr != null)
                {
                    m_voltageMgr.GetData(VoltageControlTypes.Voltage, ref odvTmpDatas);

                    pTunningConfigDatas.AddRange(odvTmpDatas);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Hands the whole saved list first to the CPU voltage helper on Haswell, HaswellE and
        /// Broadwell, then to the generic voltage helper. Each helper receives the full list.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelCPU tmpIntelCpuInfo;
            
            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    tmpIntelCpuInfo = m_processorInfo as IntelCPU;

                    if ((tmpIntelCpuInfo.DieCodeName == IntelCodeName.Haswell) || (tmpIntelCpuInfo.DieCodeName == IntelCodeName.HaswellE) ||
                        (tmpIntelCpuInfo.DieCodeName == IntelCodeName.Broadwell))
                    {
                        m_cpuVoltageMgr.SetVoltage(ref pSaveTunningConfigDatas);
                    }
                }
                if (m_voltageMgr != null)
                {
                    m_voltageMgr.SetData(VoltageControlTypes.Voltage, ref pSaveTunningConfigDatas);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region  Private Methods - Power
        /// <summary>
        /// Power entries are reported only on HaswellE, Haswell and Broadwell; on other processors
        /// the list stays empty.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            IntelCPU tmpIntelCpuInfo;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try 
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    tmpIntelCpuInfo = m_processorInfo as IntelCPU;

                    if ((tmpIntelCpuInfo.DieCodeName == IntelCodeName.HaswellE) ||
                       (tmpIntelCpuInfo.DieCodeName == IntelCodeName.Haswell) ||
                       (tmpIntelCpuInfo.DieCodeName == IntelCodeName.Broadwell))
                    {
                        m_cpuVoltageMgr.GetPower(ref pTunningConfigDatas);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only HaswellE writes power settings. On Haswell and Broadwell, which do report power
        /// entries, this method changes nothing, and no power write requests a reboot.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelCPU tmpIntelCpuInfo;
            
            try
            {
                if (m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    tmpIntelCpuInfo = m_processorInfo as IntelCPU;

                    if (tmpIntelCpuInfo.DieCodeName == IntelCodeName.HaswellE) 
                    {
                        m_cpuVoltageMgr.SetPower(ref pSaveTunningConfigDatas);
                    }
                }
            } 
            catch
            {
                throw;
            }
        }
        #endregion


    }
}
