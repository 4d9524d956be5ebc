/*
 * Works out and applies QuickBoost overclock levels for one Intel processor family. Each level's
 * core ratio target comes from the ratio manager's flex ratio and the default big-core and
 * small-core ratios, and matching load-line and CPU DVID settings go through the power-protection
 * and basic voltage controls. The constructor detects the CPU, builds the managers in InitObjects
 * and decides support from the chipset and the turbo ratio range. RetrieveCurrentLevel reads the
 * level back by comparing current values with their defaults and stores it in the registry.
 * SetLevel_RealTime reads the current level first, so it can order ratio, voltage and load-line
 * writes by whether the level rises or falls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using Norrano.ComputerSystemHardware;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.PowerManagement;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Processor.Intel.Ratio;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
	/// <summary>
	/// Builds on the Haswell-E QuickBoost class and uses its inherited members:
	/// m_overclockAdvancedMgr, m_cpuRatioMgr, m_ezSetupTableMgr, m_ezSetupDatas,
	/// m_quickBoostConfigs and m_registryKeyManager. Level configs are kept in m_quickBoostConfigs
	/// at index 0 (Auto) to 3 (Level Three), and RetrievePrimaryFrequency reads them by that
	/// position.
	/// </summary>
	internal class QuickBoostIntelRaptorlake : QuickBoostIntelHaswellE
	{
        private const int IDT310_BCLK = 10260;

        /// <summary>
        /// Converts between TuningConfigData lists, ControlConfigDataCollection and
        /// SaveTunningConfigData. It is created in InitObjects. Every method here that writes
        /// settings returns early while it is null, because a SetData call needs the converted save
        /// form.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;

        /// <summary>
        /// Created lazily by the first method that needs power-protection data (load line, OCP or
        /// the load-line check) and reused after that, so each of those methods tests it for null
        /// before use.
        /// </summary>
        private PowerProtectionControl m_powerControl;

        /// <summary>
        /// Either the manager passed to the constructor or one built over the easy setup table in
        /// InitObjects. It supplies the processor ratio writes and the basic voltage configs read
        /// and written here.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;

        /// <summary>
        /// Passes null for both managers, so InitObjects creates its own advanced and basic
        /// controls over the shared easy setup table.
        /// </summary>
        public QuickBoostIntelRaptorlake() : this(null, null)
        {
        }

        /// <summary>
        /// Runs CPU detection, object setup and support checks in that order. Any exception in them
        /// only clears IsSupport; IsECOSupport keeps the true value set at the start.
        /// </summary>
        public QuickBoostIntelRaptorlake(OverclockBasicControl oOverclockBasicManager,
            OverclockAdvancedControl oOverclockAdvancedManager)
        {
            ProcessorVendors processorVendor = ProcessorVendors.PV_Intel;
            uint processorTypeId = 0;
            IntelCodeNames cpuCodeName = IntelCodeNames.IS_Unknown;

            // Starts true and is cleared only when the code-name support check below fails.
            IsECOSupport = true;

            try
            {
                #region Check processor name
                // The preparation-based lookup is tried first. A type id of 0 means it found
                // nothing, so GetManuature is used as the fallback source for the vendor and type
                // id.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor,
                    out processorTypeId);
                if (processorTypeId == 0)
                {
                    ProcessorInterpretor.GetManuature(out processorVendor, out processorTypeId);
                }
                // The code name derived here goes to InitObjects and to the code-name support
                // check further down.
                IntelCPUParser.ToCodeName(processorTypeId, out cpuCodeName);

                #endregion Check processor name

                #region Init methods

                // InitObjects sets IsSupport from the chipset check, so it must run before the
                // code-name check below, which can only clear the flag and never sets it.
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager, cpuCodeName);

                #endregion Init methods

                #region Check Mainboard support status

                if (!CheckSupportStatus(cpuCodeName))
                {
                    IsSupport = false;
                    IsECOSupport = false;
                }

                #endregion Check Mainboard support status
            }
            catch
            {
                // Turns any detection or setup failure into an unsupported state instead of
                // letting the constructor throw.
                IsSupport = false;
            }
        }

        public bool IsOC5G
        {
            get;
            protected set;
        }

        /// <summary>
        /// Writes only the core ratio tuning data, through UpdateNewLevel and the advanced control.
        /// Voltage, load line and the registry are left unchanged.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            UpdateNewLevel(newLevel);
        }

        /// <summary>
        /// Reading the level also stores it in the registry, as a side effect of
        /// RetrieveCurrentLevel.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            RetrieveCurrentLevel(out pLevel);
        }


        /// <summary>
        /// The immediate-apply path. It also adjusts load line and voltage and records the level in
        /// the registry.
        /// </summary>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            UpdateNewLevel_RealTime(newLevel);
        }
        #region Private methods

        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            // Infers the active level from the first Cores entry, the first Frequency entry and
            // the DVID check. With uiBclk as the flex step, the core ratio offset from its default
            // picks Level One, Two or Three. PowerSaving comes from the DVID check only when no
            // offset matches.
            uint uiRegValue = 0;
            uint uiBclk = 0;
            List<TuningConfigData> tcdList, dvidList;
            QuickBoostLevels cpuLoadLineLevel = QuickBoostLevels.Unknow;
            QuickBoostLevels dvidLevel = QuickBoostLevels.Unknow;

            pLevel = QuickBoostLevels.Unknow;

            // Both missing-manager returns leave pLevel at Unknow and skip the registry write at
            // the end.
            if (m_overclockAdvancedMgr == null)
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            // An unsupported board reports Default without touching the registry.
            if (!IsSupport)
            {
                pLevel = QuickBoostLevels.Default;
                return;
            }

            try
            {
                // An empty Cores or Frequency list returns Unknow before the registry write, just
                // like the missing-manager cases above.
                tcdList = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores,
                    ref tcdList);
                if (tcdList.Count == 0)
                {
                    return;
                }

                dvidList = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref dvidList);
                if (dvidList.Count == 0)
                {
                    return;
                }

                // Both checks read power-protection and voltage data. Only the DVID result takes
                // part in the level decision below.
                Check_CPULoadLine_Level(out cpuLoadLineLevel);
                this.Check_DVID_Level(out dvidLevel);

                // A flex ratio of 7 is the same unlocked test used in InitObjects and
                // PrepareQuickBoostDataConfigs. Forcing uiBclk to 3 makes the level offsets 3/3,
                // 6/3 and 3, which is 1, 2 and 3, matching the unlocked ratios default+1, +2 and
                // +3. Any other flex value is used as it is; for example, 6 gives offsets 2, 4 and
                // 6.
                if (m_cpuRatioMgr.FlexRatio == 7)
                {
                    uiBclk = 3;
                }
                else
                {
                    uiBclk = m_cpuRatioMgr.FlexRatio;
                }

                // Default needs all three at their defaults: core ratio, frequency and DVID. A
                // core ratio at default with a changed DVID or frequency falls through to the
                // later branches.
                if ((tcdList[0].CurrentValue == tcdList[0].DefaultValue) &&
                    (dvidLevel == QuickBoostLevels.Default) &&
                    (dvidList[0].CurrentValue == dvidList[0].DefaultValue))
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((tcdList[0].CurrentValue == tcdList[0].DefaultValue + uiBclk / 3))
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if ((tcdList[0].CurrentValue == tcdList[0].DefaultValue + uiBclk * 2 / 3) &&
                    (dvidLevel != QuickBoostLevels.PowerSaving) &&
                    (dvidList[0].CurrentValue == dvidList[0].DefaultValue))
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (tcdList[0].CurrentValue == tcdList[0].DefaultValue + uiBclk)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (dvidLevel == QuickBoostLevels.PowerSaving)
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                else if ((tcdList[0].CurrentValue == tcdList[0].DefaultValue + 1) &&
                    (tcdList[0].DefaultValue > 52) &&
                    (dvidLevel != QuickBoostLevels.PowerSaving) &&
                    (dvidList[0].CurrentValue == dvidList[0].DefaultValue))
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else
                {
                    pLevel = QuickBoostLevels.Unknow;
                }
            }
            catch
            {
                // Any exception while reading or comparing is reported as Unknow, and that value
                // is still written to the registry below.
                pLevel = QuickBoostLevels.Unknow;
            }

            // The enum's numeric value is stored as a DWORD under the current-level registry
            // value.
            uiRegValue = (uint)pLevel;
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, QuickBoostIntelRaptorlake.REG_QB_CURRENT_LEVEL, uiRegValue);
            
        }

        protected override void PrepareQuickBoostDataConfigs()
        {
            // Appends four configs in the order Auto, Level One, Level Two, Level Three, so that
            // list index equals level number. It never clears m_quickBoostConfigs, which is why
            // RetrievePrimaryFrequency calls it only when the list is empty.
            uint uiBclkDefaultValue = 0;
            uint uiRatioDefaultValue = 0;
            uint uiSmallcoreRatioDefaultValue = 0;
            uint uiRatioCount = 0;
            List<TuningConfigData> ratioTuningConfigList;

            // Auto
            IntelQuickBoostDataConfig quickBoostDataConfig =
                new IntelQuickBoostDataConfig();

            // Level 1
            IntelQuickBoostDataConfig quickBoostDataConfigL1 =
                new IntelQuickBoostDataConfig();

            // Level 2
            IntelQuickBoostDataConfig quickBoostDataConfigL2 =
                new IntelQuickBoostDataConfig();

            // Level 3
            IntelQuickBoostDataConfig quickBoostDataConfigL3 =
                new IntelQuickBoostDataConfig();

            ratioTuningConfigList = new List<TuningConfigData>();

            m_cpuRatioMgr.GetRatio(ref ratioTuningConfigList);
            // Application id 64 supplies the big-core default ratio, used both as the unlocked
            // base and as the scaled base. Id 96 supplies the small-core default. If either id is
            // missing, its base stays 0.
            foreach (TuningConfigData ratioConfig in ratioTuningConfigList)
            {
                switch (ratioConfig.ApplicationId)
                {
                    case 64:
                        uiRatioDefaultValue = ratioConfig.DefaultValue;
                        uiBclkDefaultValue = ratioConfig.DefaultValue;
                        break;
                    case 96:
                        uiSmallcoreRatioDefaultValue = ratioConfig.DefaultValue;
                        break;
                    default:
                        break;
                }
            }

            // A flex ratio of 7 selects the unlocked +1/+2/+3 ratios. Any other value scales the
            // big-core ratio by thirds of the flex ratio.
            uiRatioCount = m_cpuRatioMgr.FlexRatio;

            #region Set Auto

            // A ratio of 0 marks Auto. RetrievePrimaryFrequency returns 0 for Default and below,
            // and the update methods turn 0 into restoring defaults.
            quickBoostDataConfig.Ratio = 0;
            quickBoostDataConfig.SmallCoreRatio = 0;
            quickBoostDataConfigL1.XMPStatus = false;
            m_quickBoostConfigs.Add(quickBoostDataConfig);

            #endregion Set Auto

            #region Set Level 1

            quickBoostDataConfigL1.DDR = 0;
            quickBoostDataConfigL1.XMPStatus = false;
            
            // Unlocked example: default 50 and small-core default 40 give 51 and 41. Otherwise,
            // with default 50 and flex 6, the big-core ratio is 50 + 6/3 = 52 and SmallCoreRatio
            // is not assigned.
            if (uiRatioCount == 7)
            {
                quickBoostDataConfigL1.Ratio = uiRatioDefaultValue + 1;
                quickBoostDataConfigL1.SmallCoreRatio = uiSmallcoreRatioDefaultValue + 1;
            }
            else
            {
                quickBoostDataConfigL1.Ratio = uiBclkDefaultValue + uiRatioCount / 3;
            }

            quickBoostDataConfigL1.GFX = 0;
            m_quickBoostConfigs.Add(quickBoostDataConfigL1);

            #endregion Set Level 1

            #region Set Level 2

            quickBoostDataConfigL2.DDR = 0;
            quickBoostDataConfigL2.XMPStatus = false;
            
            // Unlocked: big-core ratio +2 and the small-core ratio still +1. Scaled: flex 6 gives
            // 50 + 12/3 = 54; flex 4 gives 50 + 8/3 = 52 because of integer division.
            if (uiRatioCount == 7)
            {
                quickBoostDataConfigL2.Ratio = uiRatioDefaultValue + 2;
                quickBoostDataConfigL2.SmallCoreRatio = uiSmallcoreRatioDefaultValue + 1;
            }
            else
            {
                quickBoostDataConfigL2.Ratio = uiBclkDefaultValue + uiRatioCount * 2 / 3;
            }

            quickBoostDataConfigL2.GFX = 0;
            m_quickBoostConfigs.Add(quickBoostDataConfigL2);

            #endregion Set Level 2

            #region Set Level 3

            quickBoostDataConfigL3.DDR = 0;
            quickBoostDataConfigL3.XMPStatus = false;
            
            // Unlocked: big-core ratio +3 and small-core ratio +1. Scaled: the full flex ratio is
            // added, so default 50 with flex 6 gives 56.
            if (uiRatioCount == 7)
            {
                quickBoostDataConfigL3.Ratio = uiRatioDefaultValue + 3;
                quickBoostDataConfigL3.SmallCoreRatio = uiSmallcoreRatioDefaultValue + 1;
            }
            else
            {
                quickBoostDataConfigL3.Ratio = uiBclkDefaultValue + uiRatioCount;
            }

            quickBoostDataConfigL3.GFX = 0;
            m_quickBoostConfigs.Add(quickBoostDataConfigL3);

            #endregion Set Level 3

        }


       
        /// <summary>
        /// Writes only the core ratio. It sets every Cores entry to the level's ratio, or back to
        /// its own default when the ratio is 0 (Auto), then converts the list and saves it through
        /// the advanced control. The BCLK, XMP, memory and GFX outputs are fetched but not applied
        /// here.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint uiBclk = 0;
            uint uiRatio = 0;
            uint uiXMP = 0;
            uint uiMemory = 0;
            uint uiGFX = 0;
            bool operationStatus = false;

            // Each missing dependency makes this a silent no-op; no exception is thrown.
            if (m_ezSetupDatas == null)
            {
                return;
            }

            if (m_overclockAdvancedMgr == null)
            {
                return;
            }
            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                RetrievePrimaryFrequency(newlevel, out uiBclk, out uiRatio, out uiXMP, out uiMemory, out uiGFX);
                #region Update VeldeNo Core 1 Ratio tuning config datas

                List<TuningConfigData> frequencyDatas = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores,ref frequencyDatas);
                foreach(var element in frequencyDatas)
                {
                    // A zero ratio means Auto, so each entry is restored individually to its own
                    // default.
                    if(uiRatio == 0)
                    {
                        element.CurrentValue = element.DefaultValue;
                    }
                    else
                    {
                        element.CurrentValue = uiRatio;
                    }
                    
                }
                List<SaveTunningConfigData> sttcdList = new List<SaveTunningConfigData>();
                // SetData takes the save form, so the edited tuning list must be converted first.
                m_tcdConverter.ToSaveTunningConfigData(ref frequencyDatas, ref sttcdList);
                m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref sttcdList, out operationStatus);
                #endregion Update VeldeNo Core 1 Ratio tuning config datas
            }
            catch
            {
                // Rethrows the original exception unchanged, leaving callers to handle write
                // failures.
                throw;
            }
        }
        /// <summary>
        /// Clears the caller's list and refills it with BCLK, then GFX, then Ratio data. Later code
        /// matches entries by ApplicationId, not by position. With no table manager the list is
        /// returned empty.
        /// </summary>
        protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            if (pEasySetupDatas.Count > 0)
            {
                pEasySetupDatas.Clear();
            }

            if (m_ezSetupTableMgr == null)
            {
                return;
            }

            try
            {
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);
                // Get GT_Frequency datas to convert to CPU ratio
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Copies the level's values onto easy setup entries by ApplicationId. An empty list throws
        /// ArgumentException instead of doing nothing. Ids with no rule below keep their current
        /// values.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory,
            uint iGFX, ref List<TuningConfigData> pDestDatas)
        {
            if (pDestDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            foreach (TuningConfigData setupData in pDestDatas)
            {
                if (setupData.ApplicationId == 1)
                {
                    // BCLK equal to 0 or to the default is stored as 0. Any other value becomes a
                    // range index: (iBclk - BaseValue) / Precision, so 10300 with base 10000 and
                    // precision 100 gives 3.
                    if (iBclk == 0 || iBclk == setupData.DefaultValue)
                    {
                        setupData.CurrentValue = 0;
                    }
                    else
                    {
                        setupData.CurrentValue =
                            (iBclk - setupData.ValueRanges[0].BaseValue) / setupData.ValueRanges[0].Precision;
                    }
                }

                if (setupData.ApplicationId == 2)
                {
                    setupData.CurrentValue = 0;
                }

                // Every ratio-type id gets the same iRatio. The conditional keeps 0 as 0, so Auto
                // writes 0 to all of them.
                if (setupData.ApplicationId == 3 ||
                    setupData.ApplicationId == 4 ||
                    setupData.ApplicationId == 5 ||
                    setupData.ApplicationId == 6 ||
                    setupData.ApplicationId == 7 ||
                    setupData.ApplicationId == 8 ||
                    setupData.ApplicationId == 28 ||
                    setupData.ApplicationId == 29 ||
                    setupData.ApplicationId == 39 ||
                    setupData.ApplicationId == 41 ||
                    setupData.ApplicationId == 41 ||
                    setupData.ApplicationId == 42 ||
                    setupData.ApplicationId == 43 ||
                    setupData.ApplicationId == 44 ||
                    setupData.ApplicationId == 45 ||
                    setupData.ApplicationId == 46 ||
                    setupData.ApplicationId == 47 ||
                    setupData.ApplicationId == 48 ||
                    setupData.ApplicationId == 49 ||
                    setupData.ApplicationId == 50 ||
                    setupData.ApplicationId == 51 ||
                    setupData.ApplicationId == 52
                    )
                {
                    setupData.CurrentValue = (iRatio == 0) ? 0 : iRatio;
                }



                // XMP is copied without any default check, unlike memory and GFX below.
                if (setupData.ApplicationId == 10)
                {
                    setupData.CurrentValue = iXMP;
                }

                if (setupData.ApplicationId == 9)
                {
                    // Memory and GFX follow the BCLK rule: 0 or the entry's default is stored as
                    // 0, and any other value is stored as it is.
                    if (iMemory == 0 || iMemory == setupData.DefaultValue)
                    {
                        setupData.CurrentValue = 0;
                    }
                    else
                    {
                        setupData.CurrentValue = iMemory;
                    }
                }

                if (setupData.ApplicationId == 11)
                {
                    if (iGFX == 0 || iGFX == setupData.DefaultValue)
                    {
                        setupData.CurrentValue = 0;
                    }
                    else
                    {
                        setupData.CurrentValue = iGFX;
                    }
                }

                // Ids 2 and 15 to 18 are always reset to 0, whatever the level.
                if (setupData.ApplicationId == 16)
                {
                    setupData.CurrentValue = 0;
                }

                if (setupData.ApplicationId == 18)
                {
                    setupData.CurrentValue = 0;
                }

                if (setupData.ApplicationId == 17)
                {
                    setupData.CurrentValue = 0;
                }

                if (setupData.ApplicationId == 15)
                {
                    setupData.CurrentValue = 0;
                }
            }
        }


        /// <summary>
        /// Sets power-protection voltage entry 34 to its last option for Level Two and to its
        /// default option for any other level. PowerSaving returns before any read or write. The
        /// entry's position in tcdList is used to index ccdList, so the converter must produce
        /// control entries in the same order.
        /// </summary>
        protected override void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int iSpecialStringRowValue = 0;

            if (newLevel == QuickBoostLevels.PowerSaving)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                // Created here on first use and kept in the field for later calls.
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }
                List<TuningConfigData> tcdList = new List<TuningConfigData>();
                ControlConfigDataCollection ccdList = new ControlConfigDataCollection();
                List<SaveTunningConfigData> sttcdList = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref tcdList);
                m_tcdConverter.ToControlConfigData(ref tcdList, ref ccdList);

                // PP03
                foreach (TuningConfigData tcd in tcdList)
                {
                    // Only the first id 34 entry with a non-empty range is changed. If none
                    // exists, the unchanged list is still converted and saved.
                    if (tcd.ApplicationId == 34 &&
                        tcd.ValueRanges.Count > 0)
                    {
                        if (newLevel != QuickBoostLevels.Two)
                        {
                            ccdList[iSpecialStringRowValue].CurrentIndex = ccdList[iSpecialStringRowValue].DefaultIndex;
                        }
                        else
                        {
                            // The last option index is ValueRanges.Count - 1; for example, 4
                            // ranges select index 3.
                            ccdList[iSpecialStringRowValue].CurrentIndex = tcd.ValueRanges.Count - 1;
                        }

                        break;
                    }

                    ++iSpecialStringRowValue;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref tcdList, ref ccdList, ref sttcdList);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref sttcdList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the managers in dependency order. The easy setup table comes first, because the
        /// advanced control, the ratio manager and the basic control are built over it. The ratio
        /// manager is then queried for the unlocked flag, and the chipset check sets IsSupport.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager,
            OverclockAdvancedControl oOverclockAdvancedManager,
            IntelCodeNames processorCodeName)
        {
            #region EasySetupTableManagement

            if (m_ezSetupTableMgr == null)
            {
                // Assigned only while the field is still null, so a table set earlier is kept.
                m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            }

            #endregion EasySetupTableManagement

            #region OverclockAdvancedControl

            if (oOverclockAdvancedManager != null)
            {
                m_overclockAdvancedMgr = oOverclockAdvancedManager;
            }
            else
            {
                m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
            }

            // Always a new family-specific ratio manager, even when the caller supplies the
            // advanced control. FlexRatio, read below and in the level logic, comes from it.
            m_cpuRatioMgr = new IntelCpuRatioRaptorlake(m_ezSetupTableMgr);

            #endregion OverclockAdvancedControl

            m_ezSetupDatas = new List<TuningConfigData>();
            m_tcdConverter = new TuningConfigDataConverter();

            #region OverclockBasicControl

            if (oOverclockBasicManager != null)
            {
                m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            #endregion OverclockBasicControl

            // Unlocked uses the same flex-ratio-equals-7 test that selects the +1/+2/+3 level
            // ratios.
            this.Unlocked = (m_cpuRatioMgr.FlexRatio == 7) ? true : false;
            #region CheckSupportStatus

            SeriesChipsets seriesChipsets = SeriesChipsets.Unknow;
            Motherboard.GetSeriesChipsets(ref seriesChipsets);

            this.IsSupport = CheckSupportStatus(seriesChipsets);

            #endregion CheckSupportStatus
        }

        /// <summary>
        /// Supports only the two listed chipset series, and only when the first turbo ratio entry's
        /// maximum is more than 2 above its default. For example, default 55 with maximum 58
        /// passes, and maximum 57 fails. An empty turbo list makes the indexing throw; in the
        /// constructor that lands in the catch and leaves IsSupport false.
        /// </summary>
        private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
        {
            bool result = false;

            result = false;
            List<TuningConfigData> tcdGraphics = new List<TuningConfigData>();

            List<TuningConfigData> tcdBigRatio = new List<TuningConfigData>();

            if (chipsetInfo == SeriesChipsets.Intel_Z600Series ||
                chipsetInfo == SeriesChipsets.Intel_Z700Series)
            {
                #region Check performance turbo range

                this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref tcdGraphics);
                this.m_cpuRatioMgr.GetRatio(ref tcdBigRatio);
                if (tcdGraphics[0].ValueRanges[0].MaximumValue > tcdGraphics[0].DefaultValue + 2)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                #endregion Check performance turbo range
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false for any code name.
        /// </summary>
        private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
        {
            return false;
        }
        
        /// <summary>
        /// True when the ratio manager reports six or more cores.
        /// </summary>
        private bool Check5GStatus()
        {
            bool result = false;

            #region Check 5G status
            if (m_cpuRatioMgr.CoreCount >= 6)
            {
                result = true;
            }
            #endregion Check 5G status

            return result;
        }

        /// <summary>
        /// Returns the numeric prefix of the first comma-separated item that contains the keyword,
        /// ignoring case. For example, "0=Normal,1=High" with "High" finds "1=high", splits it on
        /// '=' and returns 1. A missing item, a missing '=', an empty prefix or a non-numeric
        /// prefix all give -1.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int icolumnIndex = -1;
            int index = 0;
            string SPITStringItem;
            string colNumber = String.Empty;
            string newKeywordText = String.Empty;

            // Check special text data
            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return -1;
            }
            // Check keyword
            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return -1;
            }
            // To lower case
            keyword = keyword.ToLower();

            #region ToArrayList (StringToken two line from WMI)

            List<string> specialStringList = new List<string>();
            StringToken.Split(specialText, ",", ref specialStringList);
            #endregion

            if (specialStringList.Count == 0)
            {
                return -1;
            }

            foreach (string specialStringItem in specialStringList)
            {
                #region ForEach one line in ArrayList

                SPITStringItem = specialStringItem.ToLower();

                // This is a substring test, so "high" also matches an item such as "1=higher". The
                // first match wins.
                if (SPITStringItem.IndexOf(keyword) != -1)   // The first keyword position
                {
                    newKeywordText = SPITStringItem;
                    break;
                }

                #endregion ForEach one line in ArrayList
            }

            if (string.IsNullOrEmpty(newKeywordText) || string.IsNullOrWhiteSpace(newKeywordText))
            {
                return -1;
            }

            #region ToArrayList (StringToken two line from WMI)

            List<string> KWStringList = new List<string>();
            StringToken.Split(newKeywordText, "=", ref KWStringList);
            #endregion

            // An item without '=' splits into fewer than two parts and is rejected.
            if (KWStringList.Count < 2)
            {
                return -1;
            }

            colNumber = KWStringList[0];
            if (string.IsNullOrEmpty(colNumber) || string.IsNullOrWhiteSpace(colNumber))
            {
                return -1;
            }

            // A prefix that does not parse leaves icolumnIndex at -1.
            if (int.TryParse(colNumber, out index))
            {
                icolumnIndex = index;
            }

            return icolumnIndex;
        }

        private void RetrievePrimaryFrequency(QuickBoostLevels level,
            out uint pBclk, out uint pRatio, out uint pSmallCoreRatio)
        {
            // Builds the level configs on first use. Default and lower levels return the Auto
            // config's BCLK with both ratios 0. A level above Default that is not One, Two or
            // Three keeps index 0, so it also gets the Auto config's values, including its ratios.
            int iLevelIndex = 0;
            if (m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }

            switch (level)
            {
                case QuickBoostLevels.One:
                    iLevelIndex = 1;
                    break;
                case QuickBoostLevels.Two:
                    iLevelIndex = 2;
                    break;
                case QuickBoostLevels.Three:
                    iLevelIndex = 3;
                    break;
                default:
                    break;
            }

            // This relies on enum order: every level that compares at or below Default is treated
            // as Auto.
            if (level <= QuickBoostLevels.Default)
            {
                pBclk = m_quickBoostConfigs[0].BCLK;
                pRatio = 0;
                pSmallCoreRatio = 0;
                return;
            }
            
            pBclk = m_quickBoostConfigs[iLevelIndex].BCLK;
            pRatio = m_quickBoostConfigs[iLevelIndex].Ratio;
            pSmallCoreRatio = m_quickBoostConfigs[iLevelIndex].SmallCoreRatio;
        }

        protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            // Applies a level immediately. It reads the current level so it can tell a rise from a
            // fall, then sets the load line, the ratios and the voltage, and finally records the
            // new level in the registry. Unknow is ignored.
            uint uiBclk = 0;
            uint uiRatio = 0;
            uint uiSmallcoreRatio = 0;
            bool operationStatus = false;
            QuickBoostLevels eQBLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (newlevel == QuickBoostLevels.Unknow)
                {
                    return;
                }

                // This read also writes the registry's current level. That value is overwritten
                // with the requested level at the end of this method.
                RetrieveCurrentLevel(out eQBLevel);

                // Moving into or out of PowerSaving first resets the processor ratio to 0.
                if (eQBLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    m_overclockBasicMgr.SetProcessorRatio(0, out operationStatus);
                }
                // Blocks the calling thread for 300 ms before the load-line write, whether or not
                // the ratio reset ran.
                System.Threading.Thread.Sleep(300);

                // Set Load line
                AutoAdjustQuickBoost_LoadLine(newlevel);

                RetrievePrimaryFrequency(newlevel, out uiBclk, out uiRatio, out uiSmallcoreRatio);

                List<TuningConfigData> performanceTurbo1List = new List<TuningConfigData>();
                List<SaveTunningConfigData> sttcdList = new List<SaveTunningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref performanceTurbo1List);
                // A zero BCLK from the level config means the Frequency entry goes back to its
                // default.
                if (uiBclk == 0)
                {
                    performanceTurbo1List[0].CurrentValue = performanceTurbo1List[0].DefaultValue;
                }
                else
                {
                    performanceTurbo1List[0].CurrentValue = uiBclk;
                }
                m_tcdConverter.ToSaveTunningConfigData(ref performanceTurbo1List, ref sttcdList);
                

                if (uiRatio != 0)
                {
                    // The enum comparison decides direction. When rising, the load line and
                    // voltage are written before the big-core and small-core ratios are raised.
                    // When falling, the big-core ratio is written first and the voltage after it.
                    if (eQBLevel < newlevel)
                    {
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockBasicMgr.SetProcessorRatio(uiRatio, uiSmallcoreRatio, out operationStatus);
                    }
                    else
                    {
                        m_overclockBasicMgr.SetProcessorRatio(uiRatio, out operationStatus);

                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    // Set CPU ratio to default state
                    // Update tuning config datas to default state
                    uiBclk = 0;
                    List<TuningConfigData> ratioTuningConfigList = new List<TuningConfigData>();
                    List<SaveTunningConfigData> ratioSttcdList = new List<SaveTunningConfigData>();
                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref ratioTuningConfigList);

                    foreach (TuningConfigData tcd in ratioTuningConfigList)
                    {
                        if (newlevel > QuickBoostLevels.Default)
                        {
                            tcd.CurrentValue = tcd.ActiveValue;
                        }
                        else
                        {
                            tcd.CurrentValue = tcd.DefaultValue;
                        }
                    }
                    m_tcdConverter.ToSaveTunningConfigData(ref ratioTuningConfigList, ref ratioSttcdList);

                    if (eQBLevel < newlevel)
                    {
                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref ratioSttcdList, out operationStatus);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                    }
                    else
                    {
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref ratioSttcdList, out operationStatus);
                    }
                }

                // Write QB current level
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey,
                    QuickBoostIntelRaptorlake.REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey,
                    QuickBoostIntelRaptorlake.REG_QB_NEW_LEVEL, (uint)newlevel);
            }
            catch
            {
                throw;
            }
        }
        #region Auto adjusting Load line

        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            // Sets power-protection voltage entry 27. Default and lower levels get its default
            // option. Higher levels get the option named "High" in its special string; failing
            // that, Parameters.Count - 3 when there are more than three ranges, or index 0
            // otherwise.
            int iSpecialStringRowValue = 0;

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }
                List<TuningConfigData> ppconfigList = new List<TuningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref ppconfigList);
                // An empty power-protection list or conversion result returns without writing
                // anything.
                if (ppconfigList.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection ccdList = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref ppconfigList, ref ccdList);

                if (ccdList.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData tcd in ppconfigList)
                {
                    if ((tcd.ApplicationId == 27) &&
                        (tcd.ValueRanges.Count > 0))
                    {
                        if (newLevel <= QuickBoostLevels.Default)
                        {
                            // Normal
                            ccdList[iSpecialStringRowValue].CurrentIndex =
                                ccdList[iSpecialStringRowValue].DefaultIndex;
                        }
                        else
                        {
                            // Extreme
                            int index = this.FindIndexOfKeyword(tcd.SpecialString, "High");

                            // A "High" index found in the special string takes precedence over the
                            // positional fallbacks.
                            if (index >= 0)
                            {
                                ccdList[iSpecialStringRowValue].CurrentIndex = index;
                            }
                            else if (tcd.ValueRanges.Count > 3)
                            {
                                // With 5 parameters this picks index 2. Check_CPULoadLine_Level
                                // reads that same position back as PowerSaving.
                                ccdList[iSpecialStringRowValue].CurrentIndex =
                                    ccdList[iSpecialStringRowValue].Parameters.Count - 3;
                            }
                            else
                            {
                                ccdList[iSpecialStringRowValue].CurrentIndex = 0;
                            }
                        }
                        break;
                    }

                    // As in the OCP method, the position in ppconfigList is used as the index into
                    // ccdList.
                    ++iSpecialStringRowValue;
                }

                List<SaveTunningConfigData> sttcdList = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref ppconfigList, ref ccdList, ref sttcdList);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref sttcdList);
            }
            catch
            {
                throw;
            }
        }

        #endregion Auto adjusting Load line

        #region Auto adjusting Voltage
        /// <summary>
        /// Changes voltage entries 33040 and 4353 by level. PowerSaving and Level Two set 33040 to
        /// option 1, and set 4353 to the DVID index from RetrieveCPUDVID and mark it editable.
        /// Other levels restore both to their defaults. voltageList and ccdList are indexed in
        /// parallel.
        /// </summary>
        protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            List<TuningConfigData> voltageList = new List<TuningConfigData>();
            ControlConfigDataCollection ccdList = new ControlConfigDataCollection();
            try
            {
                #region Get Basic Voltage Data
                // The basic control's voltage config is the source; it is read fresh on every
                // call.
                m_overclockBasicMgr.GetVoltageConfig(ref voltageList);
                #endregion Get Basic Voltage Data

                #region To Control Config Data List
                if (voltageList.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref voltageList, ref ccdList);
                #endregion To Control Config Data List

                #region CPU VID and GT VID Data
                if (ccdList.Count == 0)
                {
                    return;
                }

                for (int index = 0; index < ccdList.Count; index++)
                {
                    if (pLevel == QuickBoostLevels.PowerSaving)
                    {
                        if (voltageList[index].ApplicationId == 33040)
                        {
                            int value;
                            value = 1;
                            // Option index 1 is used for both PowerSaving and Level Two.
                            ccdList[index].CurrentIndex = value;
                        }
                        if (voltageList[index].ApplicationId == 4353)
                        {
                            int value;
                            TuningConfigData targetConfig = voltageList[index];
                            ControlConfigData targetControlConfig = ccdList[index];

                            RetrieveCPUDVID(pLevel, ref targetConfig, ref targetControlConfig, out value);
                            ccdList[index].CurrentIndex = value;
                            ccdList[index].IsEditable = true;
                            // The scan stops at entry 4353, so a 33040 entry placed after it keeps
                            // its current option.
                            break;
                        }
                    }
                    else if (pLevel == QuickBoostLevels.Two)
                    {
                        if (voltageList[index].ApplicationId == 33040)
                        {
                            int value;
                            value = 1;
                            ccdList[index].CurrentIndex = value;
                        }
                        if (voltageList[index].ApplicationId == 4353)
                        {
                            int value;
                            TuningConfigData targetConfig = voltageList[index];
                            ControlConfigData targetControlConfig = ccdList[index];

                            RetrieveCPUDVID(pLevel, ref targetConfig, ref targetControlConfig, out value);
                            ccdList[index].CurrentIndex = value;
                            ccdList[index].IsEditable = true;
                            break;
                        }
                    }
                    else if ((voltageList[index].ApplicationId == 33040) ||
                        (voltageList[index].ApplicationId == 4353))
                    {
                        // Levels other than PowerSaving and Two restore both entries to their
                        // default options and scan the whole list.
                        ccdList[index].CurrentIndex = ccdList[index].DefaultIndex;
                    }
                }
                #endregion CPU VID and GT VID Data

                #region Convert to Save Tuning Config Data list and Overclock SetData
                List<SaveTunningConfigData> sttcdList = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref voltageList, ref ccdList, ref sttcdList);
                // Nothing is written when conversion yields no save entries.
                if (sttcdList.Count == 0)
                {
                    return;
                }
                m_overclockBasicMgr.SetVoltageConfig(ref sttcdList);

                #endregion Convert to Save Tuning Config Data list and Overclock SetData

                voltageList.Clear();
                ccdList.Clear();
                sttcdList.Clear();
            }
            catch
            {
                throw;
            }
        }
        #endregion Auto adjusting Voltage
        #region Check
        // Check CPU load line level
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            // Reads power-protection entry 27 and classifies its selected option. The default
            // option gives Default. The option at Parameters.Count - 3 (more than three ranges) or
            // Parameters.Count - 2 (three or fewer) gives PowerSaving. Anything else, a missing
            // entry or empty data gives Unknow.
            List<TuningConfigData> tempTcdList = null;
            ControlConfigDataCollection tempCcdList = null;
            int specialStringRowValue = 0;
            int specialComboIndex = 0;

            pLevel = QuickBoostLevels.Unknow;

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                #region Get PP-02 data

                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }
                tempTcdList = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref tempTcdList);
                if (tempTcdList.Count == 0)
                {
                    return;
                }

                tempCcdList = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref tempTcdList, ref tempCcdList);
                if (tempCcdList.Count == 0)
                {
                    return;
                }

                // Unlike the load-line setter, both lists are searched separately by id 27 instead
                // of sharing one position.
                specialStringRowValue = FindData.IndexOf(27,
                    ref tempTcdList);

                if (specialStringRowValue < 0)
                {
                    return;
                }

                if (tempTcdList[specialStringRowValue].ValueRanges.Count == 0)
                {
                    return;
                }

                specialComboIndex = FindData.IndexOf(27, ref tempCcdList);

                if (specialComboIndex < 0)
                {
                    return;
                }

                if (tempCcdList[specialComboIndex].Parameters.Count == 0)
                {
                    return;
                }
                #endregion Get PP-02 data

                #region Auto level
                // The option is compared by index, so this matches whatever
                // AutoAdjustQuickBoost_LoadLine stored as the default option.
                if (tempCcdList[specialComboIndex].CurrentIndex == tempCcdList[specialComboIndex].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                #endregion Auto level
                #region Extreme
                else if (((tempTcdList[specialStringRowValue].ValueRanges.Count > 3) &&
                    (tempCcdList[specialComboIndex].CurrentIndex ==
                    tempCcdList[specialComboIndex].Parameters.Count - 3)) ||
                    ((tempTcdList[specialStringRowValue].ValueRanges.Count <= 3) &&
                    (tempCcdList[specialComboIndex].CurrentIndex ==
                    tempCcdList[specialComboIndex].Parameters.Count - 2)))
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                #endregion
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        // Check DVID level
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            #region Default
            // Classifies voltage entry 4353 by its raw current value. Its default value gives
            // Default, two fixed values give PowerSaving and Level Two, and any other value also
            // gives Default. The result starts as Default, so a missing entry or empty ranges
            // still reads as Default; only an exception gives Unknow.
            pLevel = QuickBoostLevels.Default;
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            #endregion Default

            #region DVID Level

            try
            {
                #region Get boost class and DVID index data

                List<TuningConfigData> voltageList = new List<TuningConfigData>();

                m_overclockBasicMgr.GetVoltageConfig(ref voltageList);
                if (voltageList.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData tcd in voltageList)
                {
                    if (tcd.ApplicationId == 4353)
                    {
                        // An entry with no range or zero precision ends the scan and leaves the
                        // result at Default.
                        if (tcd.ValueRanges.Count == 0 || tcd.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        #region Auto level
                        if (tcd.CurrentValue == tcd.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        #endregion Auto level
                        #region Extreme
                        else if (tcd.CurrentValue == 4294967225)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        #endregion Extreme
                        #region Normal
                        else if (tcd.CurrentValue == 102)
                        {
                            // This value maps to Level Two, the level RetrieveCurrentLevel needs
                            // for its Two branches.
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                        #endregion Normal
                        
                        pLevel = QuickBoostLevels.Default;
                        break;
                    }
                }
                #endregion Get boost class and DVID index data
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
            #endregion DVID Level
        }
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            #region Default
            // Classifies voltage entry 11 against a step of round(0.130 × Precision) in raw units.
            // With precision 1000 the step is 130, so default 500 gives PowerSaving at 370. The
            // current value equal to the default gives Default, and any other value leaves Unknow.
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            #endregion Default

            #region VAXGDVID Level

            double GAStep = 0.130;
            int gaSteps = 0;

            try
            {
                #region Get boost class and DVID index data
                List<TuningConfigData> voltageList = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref voltageList);
                if (voltageList.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData tcd in voltageList)
                {
                    if (tcd.ApplicationId == 11)
                    {
                        if (tcd.ValueRanges.Count == 0 || tcd.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }
                        // Math.Round uses banker's rounding by default. Unlike RetrieveGAXGDVID,
                        // the step is not divided by Increment, because it is compared with
                        // CurrentValue rather than with an option index.
                        gaSteps = (int)Math.Round(GAStep * tcd.ValueRanges[0].Precision);

                        #region Auto level
                        if (tcd.CurrentValue == tcd.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        #endregion Auto level
                        #region Extreme
                        else if (tcd.CurrentValue == tcd.DefaultValue - gaSteps)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        #endregion Extreme
                        break;
                    }
                }
                #endregion Get boost class and DVID index data
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
            #endregion VAXGDVID Level
        }
        #endregion Check

        #region Retrieve VCore
        /// <summary>
        /// Shifts the default option index by (0.100 × Precision) / Increment, truncated: down for
        /// PowerSaving, up for every level other than Default. With precision 1000, increment 5 and
        /// default index 40, the shift is 20, giving 20 or 60. Guard failures and exceptions return
        /// 0, which is also a valid first index.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel,
            ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;

            // Returns 0 when the advanced control is missing, even though the calculation does not
            // use it.
            if (m_overclockAdvancedMgr == null)
            {
                return;
            }

            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }

            double vcoreStep = 0;
            try
            {
                // The fraction is scaled by Precision before dividing by Increment, so the shift
                // is in option steps.
                vcoreStep = 0.100;
                vcoreStep *= targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - (int)(vcoreStep / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex + (int)(vcoreStep / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }
        #endregion Retrieve VCore

        #region Retrieve CPU DVID
        /// <summary>
        /// Computes the CPU DVID option index for AutoAdjustQuickBoost_Voltage. The step is 0.070 ×
        /// Precision for PowerSaving and 0.100 × Precision for Level Two, rounded and then
        /// integer-divided by Increment. PowerSaving subtracts it from the default index, Level Two
        /// adds it, and other levels keep the default.
        /// </summary>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel,
            ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;

            // An empty range, zero precision or zero increment returns index 0, so the caller
            // selects the first option.
            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }

            double CPUStep = 0.070;
            int cpuSteps = 0;
            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    CPUStep = 0.100;
                }

                // With precision 1000 and increment 5, PowerSaving gives 70 / 5 = 14 steps and
                // Level Two gives 100 / 5 = 20. Integer division drops remainders, so increment 30
                // with precision 1000 gives 2 steps for PowerSaving.
                cpuSteps = (int)Math.Round(CPUStep * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - cpuSteps;
                }
                else if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + cpuSteps;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }
        #endregion Retrieve CPU DVID

        #region Retrieve GA DVID
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel,
            ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Computes a GA DVID option index that is lowered only for PowerSaving. Every other
            // level keeps the default option.
            newIndex = 0;

            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }

            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }

            double GAStep = 0.130;
            int gaSteps = 0;
            try
            {
                // With precision 1000 and increment 10 this is 130 / 10 = 13 steps, so default
                // index 50 becomes 37 for PowerSaving.
                gaSteps = (int)Math.Round(GAStep * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel != QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex - gaSteps;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }
        #endregion Retrieve GA DVID
        #endregion Private methods
    }
}
