/*
 * Drives the quick-boost levels for AM4 AMD processors. It reads tuning rows from the easy setup
 * table and turns each level into a BCLK and CPU ratio target. It applies those targets live
 * through the overclock and voltage controls, and it reads the active level back by comparing the
 * first core ratio with the default plus fixed steps. The constructor must run InitObjects first;
 * it picks the ratio manager and the controls, records core counts and computes IsSupport. The
 * shared lists m_ezSetupDatas and m_quickBoostConfigs are filled lazily on first use and reused
 * afterwards, and the applied level is mirrored into registry values.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
  using Norrano.VeldeNo.Common;
  using Norrano.VeldeNo.Common.Overclock;
  using Norrano.VeldeNo.Common.Overclock.QuickBoost;
  using Norrano.VeldeNo.Common.Overclock.Voltage;
  using Norrano.VeldeNo.Processor.Amd.Ratio;
  using Norrano.Processor;
  using Norrano.Processor.Amd;
  using Norrano.Utilities;
  using StringToken = Norrano.Utilities.StringToken;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Physical core count and setup-table defaults choose the step offsets used both when building
  /// level targets and when recognising the active level. Both SetLevel entry points take the live
  /// path, UpdateNewLevel_RealTime.
  /// </summary>
  internal class QuickBoostAmdAm4Type2 : QuickBoostAmdBase
  {
    #region Fields
    /// <summary>
    /// Converts between tuning rows, index-based control data and save data; the level and voltage
    /// methods return without acting when it is null.
    /// </summary>
    private TuningConfigDataConverter m_tcdConverter = null;
    /// <summary>
    /// Created lazily on first use by the OCP, load-line and load-line check methods, then reused.
    /// </summary>
    private PowerProtectionControl m_powerControl = null;
    /// <summary>
    /// Used for the processor ratio and voltage configuration; it is either the instance passed in
    /// or one built in InitObjects on the shared setup table manager.
    /// </summary>
    private OverclockBasicControl m_overclockBasicMgr = null;
    #endregion

    #region Constructors
    /// <summary>
    /// Builds its own basic and advanced controls, because both arguments are null.
    /// </summary>
    public QuickBoostAmdAm4Type2() : this(null, null) {}

    public QuickBoostAmdAm4Type2(OverclockAdvancedControl oOverclockAdvancedManager) : this(null, oOverclockAdvancedManager) {}

    /// <summary>
    /// Any exception from InitObjects is swallowed and leaves IsSupport false, so some fields may
    /// stay null; the methods below check them before use.
    /// </summary>
    public QuickBoostAmdAm4Type2(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
    {
      try
      {
        this.InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
      }
      catch
      {
        this.IsSupport = false;
      }
    }
    #endregion

    #region Propterties
    /// <summary>
    /// Set from the processor's physical core count in InitObjects; the values 16, 24 and 32 select
    /// the extra ratio offsets.
    /// </summary>
    private uint cpuCoreCount { get; set; }
    private uint cpuThreadCount { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Reports Unknow when the processor is unsupported or when reading throws. Otherwise the
    /// result comes from RetrieveCurrentLevel, which also writes the level to the registry.
    /// </summary>
    public override void GetLevel(out QuickBoostLevels pLevel)
    {
      pLevel = QuickBoostLevels.Unknow;
      if (!this.IsSupport)
      {
        return;
      }

      try
      {
        this.RetrieveCurrentLevel(out pLevel);
      }
      catch
      {
        pLevel = QuickBoostLevels.Unknow;
      }
    }
    /// <summary>
    /// Both SetLevel variants apply the level live, so the table-writing UpdateNewLevel path is not
    /// reached through them.
    /// </summary>
    public override void SetLevel(QuickBoostLevels newLevel)
    {
      this.UpdateNewLevel_RealTime(newLevel);
    }
    public override void SetLevel_RealTime(QuickBoostLevels newLevel)
    {
      this.UpdateNewLevel_RealTime(newLevel);
    }

    /// <summary>
    /// Writes a level into the easy setup table rows instead of the live registers. It calls the
    /// base overloads that carry a CPB ratio, not this class's six-value overrides. Memory is
    /// always forced to 0, and the Default level also clears BCLK, XMP and ratio to 0, which the
    /// row update treats as auto.
    /// </summary>
    protected override void UpdateNewLevel(QuickBoostLevels newlevel)
    {
      uint iBclk = 0;
      uint iRatio = 0;
      uint iXMP = 0;
      uint iMemory = 0;
      uint iGFX = 0;
      uint iCPBStatus = 0;
      uint iCPBRatio = 0;

      base.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iCPBRatio);

      iMemory = 0;
      if (newlevel == QuickBoostLevels.Default)
      {
        iBclk = 0;
        iXMP = 0;
        iRatio = 0;
      }

      // The table is loaded once and kept in m_ezSetupDatas, so later calls edit the same rows.
      if (m_ezSetupDatas.Count == 0)
      {
        this.RetrieveEasySetupTable(ref m_ezSetupDatas);
      }

      base.UpdateEasySetupDatas(iBclk, iRatio, iXMP, iMemory, iGFX, iCPBStatus, iCPBRatio, ref m_ezSetupDatas);
      this.UpdateEasySetupTable(ref m_ezSetupDatas);
    }
    /// <summary>
    /// Maps One, Two and Three to config indexes 1 to 3; Default and every other level fall to
    /// index 0, the Off config. XMP and integrated-GPU values come from the current table rows. The
    /// ratio is CPBRatio when it is nonzero, else PStateRatio; for example a config with CPBRatio 0
    /// and PStateRatio 3900 gives pRatio 3900. The preset 100 and 8 remain only when the config
    /// lookup throws.
    /// </summary>
    protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
    {
      int iIndexOfLevel = 0;
      uint iCurrentXmpValue = 0;
      uint iCurrentDdrValue = 0;
      pBclk = 100;
      pRatio = 8;
      pXMP = 0;
      pMemory = 0;
      pGFX = 0;
      pCPBStatus = 0;

      switch (level)
      {
        case QuickBoostLevels.One:
          iIndexOfLevel = 1;
          break;
        case QuickBoostLevels.Two:
          iIndexOfLevel = 2;
          break;
        case QuickBoostLevels.Three:
          iIndexOfLevel = 3;
          break;
      }

      // The setup table is loaded on demand so the XMP and IGPU rows below can be read.
      if (m_ezSetupDatas.Count == 0)
      {
        this.RetrieveEasySetupTable(ref m_ezSetupDatas);
      }

      foreach (TuningConfigData ezSetupDataRow in m_ezSetupDatas)
      {
        if (ezSetupDataRow.ApplicationId == (ushort)ApplicationIDs.CMOS_XMP_MODE)
        {
          iCurrentXmpValue = ezSetupDataRow.CurrentValue;
        }
        if (ezSetupDataRow.ApplicationId == (ushort)ApplicationIDs.CMOS_IGPU_MODE)
        {
          iCurrentDdrValue = ezSetupDataRow.CurrentValue;
        }
        if (ezSetupDataRow.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_CLOCK_RATIO)
        {
          uint iCurrentCount = ezSetupDataRow.ValueRanges[0].BaseValue;
        }
      }
      pXMP = iCurrentXmpValue;
      pGFX = iCurrentDdrValue;

      // Configs are built only once; after that the list is reused as is, in the order Off, High,
      // Ultra, Extreme.
      if (m_quickBoostConfigs.Count == 0)
      {
        this.PrepareQuickBoostDataConfigs();
      }
      // A missing config index is swallowed here, which leaves the BCLK, ratio and CPB values set
      // at the top of the method.
      try
      {
        pBclk = m_quickBoostConfigs[iIndexOfLevel].BCLK;
        pMemory = m_quickBoostConfigs[iIndexOfLevel].DDR;
        pCPBStatus = m_quickBoostConfigs[iIndexOfLevel].CPBStatus;
        if (m_quickBoostConfigs[iIndexOfLevel].CPBRatio == 0)
        {
          pRatio = m_quickBoostConfigs[iIndexOfLevel].PStateRatio;
        }
        else
        {
          pRatio = m_quickBoostConfigs[iIndexOfLevel].CPBRatio;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Applies a level live. It returns silently when the basic manager, the registry manager or
    /// the converter is null. The steps run in order: read the old level, optionally reset the
    /// ratio, pause, compute targets, set the ratio or the per-core values, adjust voltage, and
    /// record the level in the registry. When moving up, voltage goes before ratio; when moving
    /// down, ratio goes before voltage. Exceptions are rethrown, so a failed step skips the
    /// registry writes.
    /// </summary>
    protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
    {
      uint iBclk = 0;
      uint iRatio = 0;
      uint iXMP = 0;
      uint iMemory = 0;
      uint iGFX = 0;
      uint iCPBStatus = 0;
      uint iCPBRatio = 0;
      bool bAcceptBIOSChange = false;
      QuickBoostLevels oldLevel = QuickBoostLevels.Unknow;

      if (this.m_overclockBasicMgr == null)
      {
        return;
      }
      if (this.m_registryKeyManager == null)
      {
        return;
      }
      if (this.m_tcdConverter == null)
      {
        return;
      }

      try
      {
        //If old level is auto revert to stock condition and accept BIOS change.
        this.RetrieveCurrentLevel(out oldLevel);
        // A ratio of 0 is sent only when PowerSaving is on either side of the change; every other
        // transition keeps the current ratio until the new one is written.
        if (oldLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
        {
          this.m_overclockBasicMgr.SetProcessorRatio(0, out bAcceptBIOSChange);
        }
        // Blocks the calling thread for 300 ms after the optional reset, before the new targets
        // are read and applied.
        System.Threading.Thread.Sleep(300);

        base.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iCPBRatio);



      //Set New level Cpu ratio
      List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
      List<SaveTunningConfigData> ezSetupDatasSave = new List<SaveTunningConfigData>();

      m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref ezSetupDatas);

      // The first Frequency row is treated as BCLK: a target of 0 restores that row's default, and
      // any other value is copied in directly.
      if (iBclk == 0)
      {
        ezSetupDatas[0].CurrentValue = ezSetupDatas[0].DefaultValue;
      }
      else
      {
        ezSetupDatas[0].CurrentValue = iBclk;
      }

      this.m_tcdConverter.ToSaveTunningConfigData(ref ezSetupDatas, ref ezSetupDatasSave);


      // A nonzero ratio is applied through SetProcessorRatio; a zero ratio is handled instead by
      // editing every per-core row.
      if (iRatio != 0)
      {
        // Compares the enums' underlying values; if reading the old level failed, oldLevel is
        // Unknow and the comparison uses Unknow's value.
        if (oldLevel < newlevel)
        {

          // Voltage
          this.AutoAdjustQuickBoost_Voltage(newlevel);

          // cpu ratio
          this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bAcceptBIOSChange);

        }
        else
        {
          //We must set ratio first!!
          this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bAcceptBIOSChange);
          this.AutoAdjustQuickBoost_Voltage(newlevel);
        }

      }
      else
      {
        iBclk = 0;
        iGFX = 0;

        List<TuningConfigData> ezSetupDatas2 = new List<TuningConfigData>();
        List<SaveTunningConfigData> ezSetupDatasSave2 = new List<SaveTunningConfigData>();

        this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref ezSetupDatas2);

        // Every per-core row is rewritten: levels whose underlying value exceeds 2 take the row's
        // ActiveValue, and all others go back to DefaultValue.
        foreach (TuningConfigData ezSetupData in ezSetupDatas2)
        {
          // upper ratio
          if ((int)newlevel > 2)
          {
            ezSetupData.CurrentValue = ezSetupData.ActiveValue;
          }
          else  //We must set Cpu rat to auto, if level is off
          {
            ezSetupData.CurrentValue = ezSetupData.DefaultValue;
          }
        }

        this.m_tcdConverter.ToSaveTunningConfigData(ref ezSetupDatas2, ref ezSetupDatasSave2);

        // Uses the same up/down ordering as the ratio branch: when raising, the core rows are
        // written before voltage; when lowering, voltage is adjusted first.
        if (oldLevel < newlevel)
        {

          this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref ezSetupDatasSave2, out bAcceptBIOSChange);
          this.AutoAdjustQuickBoost_Voltage(newlevel);

        }
        else
        {

          this.AutoAdjustQuickBoost_Voltage(newlevel);
          this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref ezSetupDatasSave2, out bAcceptBIOSChange);
        }
      }



      // Both registry values are written only after every step above completes, so they always
      // name the level last applied in full.
      this.m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
      this.m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);
      }
      catch
      {
        throw;
      }
    }
    /// <summary>
    /// Reads the Cores rows and classifies only the first row. Default means current equals
    /// default. One, Two and Three mean current equals default plus 100, 200 or 300 (thirds of
    /// iStep) plus coreMod; any other value gives Unknow. For example, 8 cores give coreMod 1, so
    /// with default 3700 the value 3801 reads as One. The early null returns skip the registry
    /// write; every other path records the result, even Unknow.
    /// </summary>
    protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
    {
      uint iStep = 300;
      List<TuningConfigData> ezSetupDatas;
      QuickBoostLevels ddrLevel, appleSafariLevel;
      uint coreMod = 0;
      ddrLevel = QuickBoostLevels.Unknow;
      appleSafariLevel = QuickBoostLevels.Unknow;
      pLevel = QuickBoostLevels.Unknow;

      if (this.m_overclockMgr == null)
      {
        return;
      }
      if (this.m_registryKeyManager == null)
      {
        return;
      }

      try
      {
        ezSetupDatas = new List<TuningConfigData>();
        this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        // The 16, 24 and 32 cases and the 3600 cut-off mirror the core-count cases of
        // PrepareQuickBoostDataConfigs. For 24 or 32 cores with default 3500 and precision 25,
        // coreMod is 50.
        switch (cpuCoreCount)
        {
          case 16:
            coreMod = ezSetupDatas[0].ValueRanges[0].Precision;
            break;

          // add 24/32 core mode
          case 24:
          case 32:
            if (ezSetupDatas[0].DefaultValue >= 3600)
            {
              coreMod = 0;
            }
            else
            {
              coreMod = ezSetupDatas[0].ValueRanges[0].Precision * 2;
            }
            break;

          default:
            coreMod = 1;
            break;
        }

        // Matches are exact, so a ratio changed by hand to a value between steps reads as Unknow.
        if (ezSetupDatas[0].CurrentValue == ezSetupDatas[0].DefaultValue)
        {
          pLevel = QuickBoostLevels.Default;
        }
        else if (ezSetupDatas[0].CurrentValue == (ezSetupDatas[0].DefaultValue + (iStep / 3)) + coreMod)
        {
          pLevel = QuickBoostLevels.One;
        }
        else if (ezSetupDatas[0].CurrentValue == (ezSetupDatas[0].DefaultValue + (iStep * 2 / 3)) + coreMod &&
            (appleSafariLevel != QuickBoostLevels.PowerSaving))
        {
          pLevel = QuickBoostLevels.Two;
        }
        else if (ezSetupDatas[0].CurrentValue == (ezSetupDatas[0].DefaultValue + iStep) + coreMod)
        {
          pLevel = QuickBoostLevels.Three;
        }
        else if (ddrLevel == QuickBoostLevels.PowerSaving && appleSafariLevel == QuickBoostLevels.PowerSaving)
        {
          pLevel = QuickBoostLevels.PowerSaving;
        }
        else
        {
          pLevel = QuickBoostLevels.Unknow;
        }
      }
      catch
      {
        pLevel = QuickBoostLevels.Unknow;
      }

      // Stores the detected level, including Unknow from a failed read, under the enable value.
      this.m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, (uint)pLevel);
    }

    /// <summary>
    /// Appends four configs, index 0 Off, 1 High, 2 Ultra and 3 Extreme, matching the level indexes
    /// in RetrievePrimaryFrequency. It appends without clearing, so it must only run while the list
    /// is empty. BCLK comes from the BCLK row default, and the base ratio and step come from the
    /// ratio row default and first range increment. Example with 16 cores (iCount 1), default 3700
    /// and increment 100: High 3900, Ultra 4000, Extreme 4100.
    /// </summary>
    protected override void PrepareQuickBoostDataConfigs()
    {
      uint iCpuBclk = 0;
      uint iCpuRatio = 0;
      uint iCpuPBStatus = 0;  //No CB default as disable for 0; Enable is 1.
      uint iStep = 1;
      uint iCount = 0;

      // iCount adds whole extra steps to each level: one for 16 cores, two for 24 or 32, none
      // otherwise.
      switch (cpuCoreCount)
      {
        case 16:
          iCount = 1;
          break;

        // add 24/32 core mode
        case 24:
        case 32:
          iCount = 2;
          break;

        default:
          iCount = 0;
          break;
      }

      List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
      ControlConfigDataCollection ezSetupControlData = new ControlConfigDataCollection();
      TuningConfigDataConverter tcdConverter = new TuningConfigDataConverter();

      AmdQuickBoostDataConfig cpuOffConfig = new AmdQuickBoostDataConfig();
      AmdQuickBoostDataConfig cpuHighConfig = new AmdQuickBoostDataConfig();
      AmdQuickBoostDataConfig cpuUltraConfig = new AmdQuickBoostDataConfig();
      AmdQuickBoostDataConfig cpuExtremeConfig = new AmdQuickBoostDataConfig();

      // Without an overclock manager no configs are added, and the later index lookup falls into
      // the caller's catch.
      if (this.m_overclockMgr == null)
      {
        return;
      }

      this.m_overclockMgr.GetData(OverClockControlTypes.Memory, ref ezSetupDatas);
      tcdConverter.ToControlConfigData(ref ezSetupDatas, ref ezSetupControlData);

      if (m_ezSetupDatas.Count == 0)
      {
        this.RetrieveEasySetupTable(ref m_ezSetupDatas);
      }
      foreach (TuningConfigData ezSetupData in m_ezSetupDatas)
      {
        if (ezSetupData.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_BCLK)
        {
          iCpuBclk = ezSetupData.DefaultValue;
        }
        if (ezSetupData.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_CLOCK_RATIO)
        {
          iCpuRatio = ezSetupData.DefaultValue;
          iStep = ezSetupData.ValueRanges[0].Increment;
          // For 24 or more cores with a default ratio of at least 3600, the extra per-core-count
          // offset is dropped.
          if (iCpuRatio >= 3600 && (cpuCoreCount >= 24))
          {
            iCount = 0;
          }
        }
      }

      // Off to need bios setting.
      cpuOffConfig.BCLK = iCpuBclk;
      cpuOffConfig.CPBRatio = iCpuPBStatus;
      cpuOffConfig.PStateRatio = iCpuRatio;
      cpuOffConfig.DDR = 0; // 20160303 For CPU only. Don't need these row.
      cpuOffConfig.DDR_1 = 0; // 20160303 For CPU only. Don't need these row.
      cpuOffConfig.DDR_2 = 0; // 20160303 For CPU only. Don't need these row.
      cpuOffConfig.CPBStatus = 0; // Auto
      m_quickBoostConfigs.Add(cpuOffConfig);

      // High
      cpuHighConfig.BCLK = iCpuBclk;
      // CPB ratios use the same step formula offset from iCpuPBStatus; while that is 0 the CPB
      // ratio stays 0, and RetrievePrimaryFrequency then uses PStateRatio.
      if (iCpuPBStatus > 0)
      {
        // An increment of 25 is multiplied by 4, so one level step is 100 units. Example: iStep 25
        // with iCount 1 gives 4 × (25 + 25) = 200 above default for the first level.
        if (iStep == 25)
        {
          cpuHighConfig.CPBRatio = iCpuPBStatus + (4 * (iStep + iCount * iStep));
        }
        else
        {
         cpuHighConfig.CPBRatio = iCpuPBStatus + (1 * (iStep + iCount * iStep));
        }
      }
      else
      {
        cpuHighConfig.CPBRatio = iCpuPBStatus;
      }

      if (iStep == 25)
      {
        cpuHighConfig.CPBRatio = iCpuRatio + (4 * (iStep + iCount * iStep));
      }
      else
      {
        cpuHighConfig.PStateRatio = iCpuRatio + (1 * (iStep + iCount * iStep));
      }
      cpuHighConfig.DDR = 0;
      cpuHighConfig.CPBStatus = 0; // Auto
      m_quickBoostConfigs.Add(cpuHighConfig);

      // Ultra
      cpuUltraConfig.BCLK = iCpuBclk;
      if (iCpuPBStatus > 0)
      {
        if (iStep == 25)
        {
          cpuUltraConfig.CPBRatio = iCpuPBStatus + (4 * (iStep * 2 + iCount * iStep));
        }
        else
        {
          cpuUltraConfig.CPBRatio = iCpuPBStatus + (1 * (iStep * 2 + iCount * iStep));
        }
      }
      else
      {
        cpuUltraConfig.CPBRatio = iCpuPBStatus;
      }

      // Ultra adds two base steps plus the core-count steps. Example: increment 100, iCount 2,
      // default 3700 gives 3700 + 200 + 200 = 4100.
      if (iStep == 25)
      {
        cpuUltraConfig.PStateRatio = iCpuRatio + (4 * (iStep * 2 + iCount * iStep));
      }
      else
      {
        cpuUltraConfig.PStateRatio = iCpuRatio + (1 * (iStep * 2 + iCount * iStep));
      }
      cpuUltraConfig.DDR = 0;
      cpuUltraConfig.CPBStatus = 0; // Auto 
      m_quickBoostConfigs.Add(cpuUltraConfig);

      // Extreme
      cpuExtremeConfig.BCLK = iCpuBclk;
      if (iCpuPBStatus > 0)
      { 
        if (iStep == 25)
        {
          cpuExtremeConfig.CPBRatio = iCpuPBStatus + (4 * (iStep * 3 + iCount * iStep));
        }
        else
        {
          cpuExtremeConfig.CPBRatio = iCpuPBStatus + (1 * (iStep * 3 + iCount * iStep));
        }
      }
      else
      {
        cpuExtremeConfig.CPBRatio = iCpuPBStatus;
      }

      // Extreme adds three base steps plus the core-count steps. Example: increment 25, iCount 0,
      // default 3700 gives 3700 + 4 × 75 = 4000.
      if (iStep == 25)
      {
        cpuExtremeConfig.PStateRatio = iCpuRatio + (4 * (iStep * 3 + iCount * iStep));
      }
      else
      {
        cpuExtremeConfig.PStateRatio = iCpuRatio + (1 * (iStep * 3 + iCount * iStep));
      }
      cpuExtremeConfig.DDR = 0;
      cpuExtremeConfig.CPBStatus = 0; // Auto
      m_quickBoostConfigs.Add(cpuExtremeConfig);
    }
    /// <summary>
    /// Fills the matching table rows in one pass. A BCLK of 0 or equal to the default writes 0 and
    /// sets the auto flag; any other BCLK becomes (value − base) / precision, so 10500 with base
    /// 10000 and precision 50 gives 10. The flag only affects the SSC and ratio rows that come
    /// after the BCLK row in the list. The PB status row is always set to 0.
    /// </summary>
    protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
    {
      bool bUseAuto = false;

      // An empty list is left unchanged.
      if (pDestDatas.Count == 0)
      {
        return;
      }

      foreach (TuningConfigData row in pDestDatas)
      {
        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_BCLK)
        {
          if (iBclk == 0 || iBclk == row.DefaultValue)
          {
            row.CurrentValue = 0;
            bUseAuto = true;
          }
          else
          {
            row.CurrentValue = (iBclk - row.ValueRanges[0].BaseValue) / row.ValueRanges[0].Precision;
          }
        }
        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_SSC)
        {
          if (bUseAuto)
          {
            row.CurrentValue = 0;
          }
          else
          {
            row.CurrentValue = iRatio;
          }
        }
        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_CLOCK_RATIO)
        {
          if (bUseAuto)
          {
            row.CurrentValue = 0;
          }
          else
          {
            row.CurrentValue = iRatio;
          }
        }

        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_PBSTATUS)
        {
          row.CurrentValue = 0;
        }

        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_XMP_MODE)
        {
          row.CurrentValue = iXMP;
        }
        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_DRAM_FREQUENCY)
        {
          // For memory and integrated graphics, both 0 and the row's default are written as 0.
          if (iMemory == 0 || iMemory == row.DefaultValue)
          {
            row.CurrentValue = 0;
          }
          else
          {
            row.CurrentValue = iMemory;
          }
        }
        if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_IGPU_MODE)
        {
          if (iGFX == 0 || iGFX == row.DefaultValue)
          {
            row.CurrentValue = 0;
          }
          else
          {
            row.CurrentValue = iGFX;
          }
        }
      }
    }
    /// <summary>
    /// Estimates the target frequency of a level from this class's six-value
    /// RetrievePrimaryFrequency. A missing BCLK becomes 10000, and a missing ratio comes from the
    /// first Cores row (its default for Default, otherwise its current value). The value is bclk /
    /// 100 × ratio / 1000, and is divided by 100 again when the ratio is 1000 or more. Example:
    /// 10000 and 3900 give 390, then 3.9, rounded away from zero to two places: 3.90.
    /// </summary>
    protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
    {
      uint iBclk = 0;
      uint iRatio = 0;
      uint iXMP = 0;
      uint iDDR = 0;
      uint iGFX = 0;
      uint iCPBStatus = 0;

      float cpuFrequency = 0;
      pFrequency = 0;

      this.RetrievePrimaryFrequency(level, out iBclk, out iRatio, out iXMP, out iDDR, out iGFX, out iCPBStatus);
      if (iBclk == 0 || iRatio == 0)
      {
        uint iCount = 0;
        List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>(); ;
        if (iBclk == 0)
        {
          iCount = 10000;
          iBclk = iCount;
          ezSetupDatas.Clear();
        }
        if (iRatio == 0)
        {
          // An empty Cores list makes the index below throw, and nothing in this method catches
          // it.
          this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref ezSetupDatas);
          if (level == QuickBoostLevels.Default)
          {
            iCount = ezSetupDatas[0].DefaultValue;
          }
          else
          {
            iCount = ezSetupDatas[0].CurrentValue;
          }
          iRatio = iCount;
          ezSetupDatas.Clear();
        }
      }
      cpuFrequency = (float)iBclk / 100 * iRatio / 1000;
      if (iRatio >= 1000)
      {
        cpuFrequency = cpuFrequency / 100;
      }
      pFrequency = (float)System.Math.Round(cpuFrequency, 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Detects the CPU code name so that Matisse parts get their own ratio manager while other AM4
    /// parts use the generic one. It reuses any manager passed in and records core and thread
    /// counts. m_ezSetupDatas must exist before the last line, because CheckSupportStatus fills and
    /// scans it; that is why IsSupport is computed last.
    /// </summary>
    private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
    {
      // Retrieve cpu code name
      ProcessorVendors cpuVendor = ProcessorVendors.NoVendor;
      uint cpuSignature = 0;
      AmdCodeNames cpuCodeName = AmdCodeNames.Unknown;
      AmdSocketTypes cpuSocketType = AmdSocketTypes.Unknown;
      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out cpuSignature);
      AmdCPUParser.ToCodeName(cpuSignature, out cpuCodeName, out cpuSocketType);

      this.m_ezSetupTableMgr = Norrano.VeldeNo.EasyFunctions.EasySetupTableManagement.Instance;
      this.m_overclockMgr = ((oOverclockAdvancedManager != null) ? oOverclockAdvancedManager : new OverclockAdvancedControl(m_ezSetupTableMgr));
      if (cpuCodeName == AmdCodeNames.Matisse)
      {
        this.m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(this.m_ezSetupTableMgr);
      }
      else
      {
        this.m_cpuRatioMgr = new AmdCpuRatioAM4(this.m_ezSetupTableMgr);
      }
      this.m_ezSetupDatas = new List<TuningConfigData>();
      this.m_tcdConverter = new TuningConfigDataConverter();
      this.m_overclockBasicMgr = oOverclockBasicManager != null ? oOverclockBasicManager : new OverclockBasicControl(m_ezSetupTableMgr);

      uint iCpuPhysicalCoreCount = 1;
      uint iCpuThreadCount = 1;
      // Unlocked is set to true for every processor this class handles, before any support check.
      this.Unlocked = true;
      ProcessorInterpretor.GetCoreThreadCount(out int coreCount, out int threadCount); iCpuPhysicalCoreCount = (uint)coreCount; iCpuThreadCount = (uint)threadCount;

      this.cpuCoreCount = iCpuPhysicalCoreCount;
      this.cpuThreadCount = iCpuThreadCount;

      this.XmpMode = 0;
      this.MemorySpeed = 0;
      this.IsSupport = this.CheckSupportStatus();
    }
    /// <summary>
    /// Support requires the first ratio row's first range maximum to be at least the default plus
    /// 3. For example, default 3700 needs a maximum of at least 3703. Only the first ratio row is
    /// checked; no ratio row, a missing setup manager or an exception all give false.
    /// </summary>
    private bool CheckSupportStatus()
    {
      bool bRetVal = false;
      uint iMaxThresholdRatio = 0;
      if (this.m_ezSetupTableMgr == null)
      {
        return bRetVal;
      }

      try
      {
        if (m_ezSetupDatas.Count == 0)
        {
          this.RetrieveEasySetupTable(ref m_ezSetupDatas);
        }
        foreach (TuningConfigData ezSetupDataRow in m_ezSetupDatas)
        {
          if (ezSetupDataRow.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_CLOCK_RATIO)
          {
            iMaxThresholdRatio = ezSetupDataRow.DefaultValue + 3;
            if (ezSetupDataRow.ValueRanges[0].MaximumValue < iMaxThresholdRatio)
            {
              break;
            }
            bRetVal = true;
            break;
          }
        }
      }
      catch
      {
        bRetVal = false;
      }

      return bRetVal;
    }
    /// <summary>
    /// Expands every range with a nonzero maximum into its values from base to maximum in steps of
    /// the increment, drops duplicates across overlapping ranges, sorts ascending and returns the
    /// entry at currentValueIndex. An index past the end throws. Example: base 100, maximum 110,
    /// increment 5 gives 100, 105, 110, so index 1 returns 105.
    /// </summary>
    private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
    {
      List<uint> i_ltValues = new List<uint>();

      pCurrentValue = 0;
      if (dataSource.ValueRanges.Count == 0)
      {
        return;
      }

      //Make unique value list
      foreach (TuningValueRange rangeRow in dataSource.ValueRanges)
      {
        if (rangeRow.MaximumValue != 0)
        {
          for (uint i = rangeRow.BaseValue; i <= rangeRow.MaximumValue; i += rangeRow.Increment)
          {
            // In 33 MHz mode, a value ending in 2, 6 or 9 is raised by one before it is stored,
            // and stepping continues from the raised value; for example 132 is stored as 133.
            if (bSpecialIndexBase33MHZ) //For 33MHZ odd(712x), even(711x)
            {
              if (((i % 10) == 2) || ((i % 10) == 6) || ((i % 10) == 9))
              {
                ++i;
              }
            }

            if ((i_ltValues.Count <= 0) || (i_ltValues.IndexOf(i) == -1))
            {
              i_ltValues.Add(i);
            }
          }
        }
      }

      i_ltValues.Sort();
      pCurrentValue = i_ltValues[currentValueIndex];
    }

    /// <summary>
    /// Does nothing for PowerSaving. For the first PPT voltage row that has ranges, level Two
    /// selects the last range index and every other level restores the default index. iLeverId
    /// counts rows as it goes, so the nth control entry is taken to belong to the nth row. The
    /// result is written back through the power control, and exceptions are rethrown.
    /// </summary>
    private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
    {
      int iLeverId = 0;

      if (newLevel == QuickBoostLevels.PowerSaving)
      {
        return;
      }

      if (this.m_tcdConverter == null)
      {
        return;
      }



      try
      {
        if (this.m_powerControl == null)
        {
          this.m_powerControl = new PowerProtectionControl();
        }

        List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
        ControlConfigDataCollection ezSetupControlData = new ControlConfigDataCollection();
        List<SaveTunningConfigData> ezSetupSaveData = new List<SaveTunningConfigData>();

        m_powerControl.GetData(PowerProtectionTypes.Voltage, ref ezSetupDatas);
        this.m_tcdConverter.ToControlConfigData(ref ezSetupDatas, ref ezSetupControlData);


        foreach (TuningConfigData row in ezSetupDatas)
        {
          if (row.ApplicationId == (int)ApplicationIDs.CMOS_PPT_VOLTAGE && 
                row.ValueRanges.Count >0)
          {
            if (newLevel != QuickBoostLevels.Two)
            {
              ezSetupControlData[iLeverId].CurrentIndex = ezSetupControlData[iLeverId].DefaultIndex;
            }
            else
            {
              ezSetupControlData[iLeverId].CurrentIndex = row.ValueRanges.Count - 1;
            }
            break;
          }
          iLeverId++;
        }
        // Save current configuration and rewrite to BIOS.
        this.m_tcdConverter.ToSaveTunningConfigData(ref ezSetupDatas, ref ezSetupControlData, ref ezSetupSaveData);
        m_powerControl.SetData(PowerProtectionTypes.Voltage, ref ezSetupSaveData);

      }
      catch
      {
        throw;
      }
    }
    /// <summary>
    /// Sets the load-line calibration index. Levels at or above One pick the entry labelled
    /// Extreme; PowerSaving, which reaches its own branch only if its value is below One's, picks
    /// High; any other level restores the default. When no label is found, more than three ranges
    /// give Parameters.Count − 3 (for example 8 entries gives 5), and otherwise index 0 is used.
    /// </summary>
    private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
    {
      int iLeverId = 0;
      int iIndexOfKeyword = 0;

      if (this.m_tcdConverter == null)
      {
        return;
      }

      try
      {
        if (this.m_powerControl == null)
        {
          this.m_powerControl = new PowerProtectionControl();
        }

        List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
        this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        ControlConfigDataCollection ezSetupControlData = new ControlConfigDataCollection();
        m_tcdConverter.ToControlConfigData(ref ezSetupDatas, ref ezSetupControlData);
        if (ezSetupControlData.Count == 0)
        {
          return;
        }

        foreach (TuningConfigData row in ezSetupDatas)
        {
          if (row.ApplicationId == (int)ApplicationIDs.CMOS_LOAD_LINE_CALIBRATION &&
              row.ValueRanges.Count > 0)
          {
            if (newLevel >= QuickBoostLevels.One)
            {
              iIndexOfKeyword = this.FindIndexOfKeyword(row.SpecialString, "Extreme");
              if (iIndexOfKeyword >= 0)
              {
                ezSetupControlData[iLeverId].CurrentIndex = iIndexOfKeyword;
                break;
              }
              else
              {
                if (row.ValueRanges.Count > 3)
                {
                  ezSetupControlData[iLeverId].CurrentIndex = ezSetupControlData[iLeverId].Parameters.Count - 3;
                  break;
                }
                else
                {
                  ezSetupControlData[iLeverId].CurrentIndex = 0;
                  break;
                }
              }
            }
            else if (newLevel == QuickBoostLevels.PowerSaving)
            {
              iIndexOfKeyword = this.FindIndexOfKeyword(row.SpecialString, "High");
              if (iIndexOfKeyword >= 0)
              {
                ezSetupControlData[iLeverId].CurrentIndex = iIndexOfKeyword;
                break;
              }
              else
              {
                if (row.ValueRanges.Count > 3)
                {
                  ezSetupControlData[iLeverId].CurrentIndex = ezSetupControlData[iLeverId].Parameters.Count - 3;
                  break;
                }
                else
                {
                  ezSetupControlData[iLeverId].CurrentIndex = 0;
                  break;
                }
              }
            }
            else
            {
              ezSetupControlData[iLeverId].CurrentIndex = ezSetupControlData[iLeverId].DefaultIndex;
              break;
            }
          }
          iLeverId++;
        }


        // Save current configuration and rewrite to BIOS.
        List<SaveTunningConfigData> ezSetupSaveData = new List<SaveTunningConfigData>();
        this.m_tcdConverter.ToSaveTunningConfigData(ref ezSetupDatas, ref ezSetupControlData, ref ezSetupSaveData);

        m_powerControl.SetData(PowerProtectionTypes.Voltage, ref ezSetupSaveData);

      }
      catch
      {
        throw;
      }
    }
    /// <summary>
    /// Reads the voltage configuration and edits control indexes. The LLC level goes one step above
    /// default for levels above Default and back to default otherwise. A VCORE_MODE row whose
    /// current value is at least its default allows the later VCORE row to take the DVID index from
    /// RetrieveCPUDVID and become editable. So the mode row must come before the VCORE row, and the
    /// loop stops after that row. Nothing is written when the save list is empty.
    /// </summary>
    private void AutoAdjustQuickBoost_Voltage(QuickBoostLevels newLevel)
    {
      List<TuningConfigData> ezSetupDatas;
      ControlConfigDataCollection ezSetupControlData;
      List<SaveTunningConfigData> ezSetupDatasSave;
      bool bChangeDiffToBIOS = false;

      //Dll owner
      if (this.m_overclockBasicMgr == null)
      {
        return;
      }
      if (this.m_tcdConverter == null)
      {
        return;
      }

      // Retreieve voltage config from BIOS.
      ezSetupDatas = new List<TuningConfigData>();
      ezSetupControlData = new ControlConfigDataCollection();

      try
      {
        //Dll owner
        this.m_overclockBasicMgr.GetVoltageConfig(ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        m_tcdConverter.ToControlConfigData(ref ezSetupDatas, ref ezSetupControlData);
        if (ezSetupControlData.Count == 0)
        {
          return;
        }


        
        // One index serves both lists, so the nth control entry is taken to describe the nth setup
        // row.
        for (int iIndex = 0; iIndex < ezSetupControlData.Count; iIndex++)
        {
          if (ezSetupDatas[iIndex].ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_LLC_LEVEL)
          {
            if (newLevel > QuickBoostLevels.Default)
            {
              ezSetupControlData[iIndex].CurrentIndex = ezSetupControlData[iIndex].DefaultIndex + 1;
            }
            else
            {
              ezSetupControlData[iIndex].CurrentIndex = ezSetupControlData[iIndex].DefaultIndex;
            }
          }

          if (ezSetupDatas[iIndex].ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_VCORE_MODE)
          {
            if (ezSetupDatas[iIndex].CurrentValue >= ezSetupDatas[iIndex].DefaultValue)
            {
              bChangeDiffToBIOS = true;
            }
            else
            {
              bChangeDiffToBIOS = false;
            }
          }

          if (bChangeDiffToBIOS && (ezSetupDatas[iIndex].ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_VCORE))
          {
            int newIndex2 = 0;
            TuningConfigData targetConfig = ezSetupDatas[iIndex];
            ControlConfigData targetControl = ezSetupControlData[iIndex];

            this.RetrieveCPUDVID(newLevel, ref targetConfig, ref targetControl, out newIndex2);

              // Update setup control data conresponding application id.
              ezSetupControlData[iIndex].CurrentIndex = newIndex2;
              ezSetupControlData[iIndex].IsEditable = true;

            break;
          }
        }

        // Save current configuration and rewrite to BIOS.
        ezSetupDatasSave = new List<SaveTunningConfigData>();

        // Convert ControlConfigData to SaveTunningConfigData
        this.m_tcdConverter.ToSaveTunningConfigData(ref ezSetupDatas, ref ezSetupControlData, ref ezSetupDatasSave);
        if (ezSetupDatasSave.Count == 0)
        {
          return;
        }

        this.m_overclockBasicMgr.SetVoltageConfig(ref ezSetupDatasSave);

        // Release Memory
        ezSetupDatas.Clear();
        ezSetupControlData.Clear();
        ezSetupDatasSave.Clear();
      }
      catch
      {
        throw;
      }
    }
    /// <summary>
    /// Infers a level from the load-line calibration setting, found by application ID in both the
    /// row list and the control list. The default index gives Default. Parameters.Count − 3 when
    /// there are more than three ranges, or Parameters.Count − 1 when there are three or fewer,
    /// gives PowerSaving. Any other index, or any failed lookup, leaves Unknow.
    /// </summary>
    private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
    {
      List<TuningConfigData> ezSetupDatas = null;    // Setup datas			
      ControlConfigDataCollection ezSetupControlData = null;    // Control datas		
      int iIndexOfSetup = 0;
      int iIndexOfControl = 0;

      pLevel = QuickBoostLevels.Unknow;

      if (this.m_tcdConverter == null)
      {
        return;
      }

      try
      {
        if (this.m_powerControl == null)
        {
          this.m_powerControl = new PowerProtectionControl();
        }

        ezSetupDatas = new List<TuningConfigData>();
        this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        ezSetupControlData = new ControlConfigDataCollection();
        m_tcdConverter.ToControlConfigData(ref ezSetupDatas, ref ezSetupControlData);
        if (ezSetupControlData.Count == 0)
        {
          return;
        }

        iIndexOfSetup = FindData.IndexOf((int)ApplicationIDs.CMOS_LOAD_LINE_CALIBRATION, ref ezSetupDatas);
        if (iIndexOfSetup < 0)
        {
          return;
        }

        if (ezSetupDatas[iIndexOfSetup].ValueRanges.Count == 0)
        {
          return;
        }

        iIndexOfControl = FindData.IndexOf((int)ApplicationIDs.CMOS_LOAD_LINE_CALIBRATION, ref ezSetupControlData);
        if (iIndexOfControl < 0)
        {
          return;
        }

        if (ezSetupControlData[iIndexOfControl].Parameters.Count == 0)
        {
          return;
        }

        if (ezSetupControlData[iIndexOfControl].CurrentIndex == ezSetupControlData[iIndexOfControl].DefaultIndex)
        {
          pLevel = QuickBoostLevels.Default;
        }
        else if (((ezSetupDatas[iIndexOfSetup].ValueRanges.Count > 3) && (ezSetupControlData[iIndexOfControl].CurrentIndex == ezSetupControlData[iIndexOfControl].Parameters.Count - 3)) ||
                 ((ezSetupDatas[iIndexOfSetup].ValueRanges.Count <= 3) && (ezSetupControlData[iIndexOfControl].CurrentIndex == ezSetupControlData[iIndexOfControl].Parameters.Count - 1)))
        {
          pLevel = QuickBoostLevels.PowerSaving;
        }
      }
      catch
      {
        pLevel = QuickBoostLevels.Unknow;
      }
    }
    /// <summary>
    /// Classifies the first VCORE row by offsets of 0.12 and 0.1 of its precision. With precision
    /// 1000, default − 120 reads as PowerSaving and default + 100 reads as Two; exact default is
    /// Default, and anything else stays Unknow. A zero precision or no ranges leaves Unknow.
    /// </summary>
    private void Check_DVID_Level(out QuickBoostLevels pLevel)
    {
      pLevel = QuickBoostLevels.Unknow;

      if (this.m_overclockBasicMgr == null)
      {
        return;
      }

      double tmpMinOffset = 0.12;
      double tmpMaxOffset = 0.1;
      int iMinOffsetValue = 0;
      int iMaxOffsetValue = 0;

      try
      {
        List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
        this.m_overclockBasicMgr.GetVoltageConfig(ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        foreach (TuningConfigData row in ezSetupDatas)
        {
          if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_CPU_VCORE)
          {
            if (row.ValueRanges.Count == 0 || row.ValueRanges[0].Precision == 0)
            {
              break;
            }

            iMinOffsetValue = (int)Math.Round(tmpMinOffset * row.ValueRanges[0].Precision);
            iMaxOffsetValue = (int)Math.Round(tmpMaxOffset * row.ValueRanges[0].Precision);
            if (row.CurrentValue == row.DefaultValue)
            {
              pLevel = QuickBoostLevels.Default;
            }
            else if (row.CurrentValue == row.DefaultValue - iMinOffsetValue)
            {
              pLevel = QuickBoostLevels.PowerSaving;
            }
            else if (row.CurrentValue == row.DefaultValue + iMaxOffsetValue)
            {
              pLevel = QuickBoostLevels.Two;
            }
            break;
          }
        }
      }
      catch
      {
        pLevel = QuickBoostLevels.Unknow;
      }
    }
    /// <summary>
    /// Uses the IGPU mode row with an offset of 0.13 of its precision. With precision 1000, default
    /// − 130 reads as PowerSaving and the exact default reads as Default; any other value stays
    /// Unknow.
    /// </summary>
    private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
    {
      pLevel = QuickBoostLevels.Unknow;

      if (this.m_overclockBasicMgr == null)
      {
        return;
      }

      double tmpMinOffset = 0.13;
      int iMinOffsetValue = 0;

      try
      {
        List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
        this.m_overclockBasicMgr.GetVoltageConfig(ref ezSetupDatas);
        if (ezSetupDatas.Count == 0)
        {
          return;
        }

        foreach (TuningConfigData row in ezSetupDatas)
        {
          if (row.ApplicationId == (ushort)ApplicationIDs.CMOS_IGPU_MODE)
          {
            if (row.ValueRanges.Count == 0 || row.ValueRanges[0].Precision == 0)
            {
              break;
            }

            iMinOffsetValue = (int)Math.Round(tmpMinOffset * row.ValueRanges[0].Precision);

            if (row.CurrentValue == row.DefaultValue)
            {
              pLevel = QuickBoostLevels.Default;
            }
            else if (row.CurrentValue == row.DefaultValue - iMinOffsetValue)
            {
              pLevel = QuickBoostLevels.PowerSaving;
            }

            break;
          }
        }
      }
      catch
      {
        pLevel = QuickBoostLevels.Unknow;
      }
    }

    /// <summary>
    /// Converts 0.1 of the first range precision into whole increments, truncated. With precision
    /// 1000 and increment 5 the shift is 20: Default keeps the default index, PowerSaving moves 20
    /// below it, and every other level moves 20 above. The guard returns and any exception leave
    /// index 0, not the default.
    /// </summary>
    private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
    {
      newIndex = 0;
      if (m_overclockMgr == null)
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

      double tmpMinOffset = 0;
      try
      {
        tmpMinOffset = 0.1;
        tmpMinOffset *= targetConfig.ValueRanges[0].Precision;


        if (targetLevel == QuickBoostLevels.Default)
        {
          newIndex = targetControlConfig.DefaultIndex;
        }
        else if (targetLevel == QuickBoostLevels.PowerSaving)
        {
          newIndex = targetControlConfig.DefaultIndex - (int)(tmpMinOffset / targetConfig.ValueRanges[0].Increment);
        }
        else
        {
          newIndex = targetControlConfig.DefaultIndex + (int)(tmpMinOffset / targetConfig.ValueRanges[0].Increment);
        }
      }
      catch
      {
        newIndex = 0;
      }
    }
    /// <summary>
    /// Only level Two gets a nonzero offset: 0.1 of precision, rounded, then integer-divided by the
    /// increment. With precision 1000 and increment 6 that is 100 / 6 = 16, so Two gives default +
    /// 16. PowerSaving subtracts the offset, which is 0 here, so it keeps the default index like
    /// the other levels.
    /// </summary>
    private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
    {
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

      double tmpMinOffset = 0;
      int tmpMinOffsetValue = 0;
      try
      {
        // Vdrop
        if (targetLevel == QuickBoostLevels.Two)
        {
          tmpMinOffset = 0.1;
        }

        tmpMinOffsetValue = (int)Math.Round(tmpMinOffset * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

        if (targetLevel == QuickBoostLevels.PowerSaving)
        {
          newIndex = targetControlConfig.DefaultIndex - tmpMinOffsetValue;
        }
        else if (targetLevel == QuickBoostLevels.Two)
        {
          newIndex = targetControlConfig.DefaultIndex + tmpMinOffsetValue;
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
    /// <summary>
    /// Only PowerSaving moves: 0.13 of precision, rounded, integer-divided by the increment. With
    /// precision 1000 and increment 5 that is 130 / 5 = 26, giving default − 26; every other level
    /// keeps the default index.
    /// </summary>
    private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
    {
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

      double tmpMinOffset = 0.13;
      int tmpMinOffsetValue = 0;
      try
      {
        tmpMinOffsetValue = (int)Math.Round(tmpMinOffset * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

        if (targetLevel == QuickBoostLevels.PowerSaving)
        {
          newIndex = targetControlConfig.DefaultIndex - tmpMinOffsetValue;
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

    /// <summary>
    /// Searches a comma-separated label list for the first element containing the keyword, ignoring
    /// case, and returns the integer before its '='. For example, "0=Auto,3=Extreme" with keyword
    /// "Extreme" yields "3=extreme" and returns 3. It returns -1 for empty input, no match, no '='
    /// part, or a prefix that does not parse as an integer.
    /// </summary>
    private int FindIndexOfKeyword(string specialText, string keyword)
    {
      int retVal = -1;
      int iValue = 0;
      string cKeyword = String.Empty;
      string tmpValue = String.Empty;
      string tmpValue2 = String.Empty;
      string valueString = String.Empty;
      List<String> tmpArray;
      List<String> tmpValueArray;

      if (String.IsNullOrEmpty(specialText) || String.IsNullOrWhiteSpace(specialText))
      {
        return retVal;
      }

      if (String.IsNullOrEmpty(keyword) || String.IsNullOrWhiteSpace(keyword))
      {
        return retVal;
      }

      cKeyword = keyword.ToLower();

      tmpArray = new List<string>();
      StringToken.Split(specialText, ",", ref tmpArray);
      if (tmpArray.Count == 0)
      {
        return retVal;
      }

      foreach (String element in tmpArray)
      {
        tmpValue = element.ToLower();
        // Matching is a substring test, so a keyword also matches inside a longer label, and the
        // first such element wins.
        if (tmpValue.IndexOf(cKeyword) != -1)
        {
          tmpValue2 = tmpValue;
          break;
        }
      }

      if (String.IsNullOrEmpty(tmpValue2) || String.IsNullOrWhiteSpace(tmpValue2))
      {
        return retVal;
      }

      tmpValueArray = new List<string>();
      StringToken.Split(tmpValue2, "=", ref tmpValueArray);
      if (tmpValueArray.Count < 2)
      {
        return retVal;
      }

      valueString = tmpValueArray[0];
      if (String.IsNullOrEmpty(valueString) || String.IsNullOrWhiteSpace(valueString))
      {
        return retVal;
      }

      if (Int32.TryParse(valueString, out iValue))
      {
        retVal = iValue;
      }

      return retVal;
    }
    #endregion
  }
}
