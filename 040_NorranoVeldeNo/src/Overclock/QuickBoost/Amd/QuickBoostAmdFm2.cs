/*
 * Builds and applies four one-click boost levels for an AMD processor on top of an easy-setup
 * table. Construction loads the setup entries, profile information and a support flag;
 * PrepareQuickBoostDataConfigs derives a Default entry and three steps from the entries' default
 * ratios. RetrievePrimaryFrequency turns a level into clock, ratio and other values from that
 * list, UpdateNewLevel writes them back to the table, and RetrieveCurrentLevel matches current
 * table values against the list and records the result in the registry. The config list is built
 * lazily, the first time either retrieval finds it empty.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd;

using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.Processor;
using Norrano.Processor.Amd;

/// <summary>
/// The qb for amd fm2.
/// </summary>
internal class QuickBoostAmdFm2 : QuickBoostAmdBase
{
    /// <summary>
    /// Chains to the other constructor with no controller, so a new OverclockAdvancedControl is
    /// created.
    /// </summary>
    public QuickBoostAmdFm2() : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref = "QuickBoostAmdFm2" /> class. 
    /// Initialize
    /// </summary>
    public QuickBoostAmdFm2(OverclockAdvancedControl oOverclockMamager)
    {
        // Any exception during initialization marks the instance unsupported instead of escaping
        // the constructor.
        try
        {
            InitObjects(oOverclockMamager);
        }
        catch
        {
            IsSupport = false;
        }
    }

    /// <summary>
    /// Updates the new level.
    /// </summary>
    /// <param name = "newlevel">The newlevel.</param>
    protected override void UpdateNewLevel(QuickBoostLevels newlevel)
    {
        uint bclk = 0;
        uint ratio = 0;
        uint extremeXmpMode = 0;
        uint extremeMemorySpeed = 0;
        uint extremGfxFrequency = 0;
        uint cpbStatus = 0;
        uint cpbRatio = 0;

        try
        {
            // Level values fill the locals; memory speed is then forced to zero, so
            // UpdateEasySetupDatas always receives zero for it.
            this.RetrievePrimaryFrequency(newlevel, out bclk, out ratio, out extremeXmpMode, out extremeMemorySpeed, out extremGfxFrequency, out cpbStatus, out cpbRatio);
            extremeMemorySpeed = 0;

            // Default clears clock, ratio and profile mode to zero before writing; graphics
            // frequency and the two CPB values are still passed as retrieved.
            if (newlevel == QuickBoostLevels.Default)
            {
                bclk = 0;
                ratio = 0;
                extremeXmpMode = 0;
            }

            this.UpdateEasySetupDatas(bclk, ratio, extremeXmpMode, extremeMemorySpeed, extremGfxFrequency, cpbStatus, cpbRatio, ref m_ezSetupDatas);
            this.UpdateEasySetupTable(ref m_ezSetupDatas);
        }
        catch
        {
            // Exceptions propagate to the caller unchanged.
            throw;
        }
    }

    /// <summary>
    /// Retrieves the primary frequency.
    /// </summary>
    /// <param name = "level">The level.</param>
    /// <param name = "pBclk">The p BCLK.</param>
    /// <param name = "pRatio">The p ratio.</param>
    /// <param name = "pXMP">The p XMP.</param>
    /// <param name = "pMemory">The p memory.</param>
    /// <param name = "pGFX">The p GFX.</param>
    /// <param name = "pCPBStatus">The p CPB.</param>
    protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
    {
        int index = 0;
        uint bclk = 0;
        uint gfx = 0;

        // The fallbacks of 100 and 8 remain when the config lookup below throws.
        pBclk = 100;
        pRatio = 8;
        pXMP = 0;
        pMemory = 0;
        pGFX = 0;
        pCPBStatus = 0;

        // Default and any unlisted level map to index 0, the first entry
        // PrepareQuickBoostDataConfigs adds.
        switch (level)
        {
            case QuickBoostLevels.One:
                index = 1;
                break;
            case QuickBoostLevels.Two:
                index = 2;
                break;
            case QuickBoostLevels.Three:
                index = 3;
                break;
            default:
                break;
        }

        foreach (TuningConfigData data in m_ezSetupDatas)
        {
            // The ExtremeXmpMode entry's current value reaches pXMP through the local bclk; it is
            // separate from pBclk, which comes from the config list.
            if (data.ApplicationId == TuningConfigDataApplicationTypes.ExtremeXmpMode)
            {
                bclk = data.CurrentValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.ExtremeGfxFrequency)
            {
                gfx = data.CurrentValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.PerformanceState0Ratio)
            {
                uint max = data.ValueRanges[0].BaseValue;
            }
        }

        pXMP = bclk;
        pGFX = gfx;

        if (m_quickBoostConfigs.Count == 0)
        {
            this.PrepareQuickBoostDataConfigs();
        }

        try
        {
            pBclk = m_quickBoostConfigs[index].BCLK;
            pMemory = m_quickBoostConfigs[index].DDR;
            pCPBStatus = m_quickBoostConfigs[index].CPBStatus;
            // A nonzero CPB ratio takes precedence: an entry with CPBRatio 0 and PStateRatio 36
            // yields 36, while one with CPBRatio 40 yields 40.
            if (m_quickBoostConfigs[index].CPBRatio == 0)
            {
                pRatio = m_quickBoostConfigs[index].PStateRatio;
            }
            else
            {
                pRatio = m_quickBoostConfigs[index].CPBRatio;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Retrieves the current level.
    /// </summary>
    /// <param name = "pLevel">The p level.</param>
    protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
    {
        int index = 0;
        uint epp = 0;
        uint cpbRatio = 0;
        uint pspRatio = 0;
        int match = 0;

        pLevel = QuickBoostLevels.Unknow;
        
        // With no setup entries the level stays Unknow and the registry is not touched.
        if (m_ezSetupDatas.Count == 0)
        {
            return;
        }

        if (m_quickBoostConfigs.Count == 0)
        {
            this.PrepareQuickBoostDataConfigs();
        }

        foreach (TuningConfigData data in m_ezSetupDatas)
        {
            if (data.ApplicationId == TuningConfigDataApplicationTypes.BaseClock)
            {
                epp = data.CurrentValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.ExtremeCpuFrequency)
            {
                uint extremeFequence = data.CurrentValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.CorePerformanceBoostRatio)
            {
                cpbRatio = data.CurrentValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.PerformanceState0Ratio)
            {
                pspRatio = data.CurrentValue;
            }
        }

        // match counts the entries passed before the first hit; clocks are compared after integer
        // division by 100, so 10000 and 10099 count as equal. With no hit, match equals the list
        // length, 4 after one preparation.
        foreach (AmdQuickBoostDataConfig config in m_quickBoostConfigs)
        {
            if ((config.BCLK / 100) == (epp / 100) && config.PStateRatio == pspRatio && config.CPBRatio == cpbRatio)
            {
                break;
            }

            match++;
        }

        // Values 0 to 3 map to Default through Three; anything else keeps Unknow.
        switch (match)
        {
            case 0:
                pLevel = QuickBoostLevels.Default;
                break;
            case 1:
                pLevel = QuickBoostLevels.One;
                break;
            case 2:
                pLevel = QuickBoostLevels.Two;
                break;
            case 3:
                pLevel = QuickBoostLevels.Three;
                break;
            default:
                break;
        }

        // The registry flag becomes 1 for any boosted level and 0 otherwise, Unknow included,
        // since index starts at 0.
        if (pLevel == QuickBoostLevels.One || pLevel == QuickBoostLevels.Two || pLevel == QuickBoostLevels.Three)
        {
            index = 1;
        }

        if (pLevel == QuickBoostLevels.Default)
        {
            index = 0;
        }

        m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, (uint)index);
    }

    /// <summary>
    /// Prepares the quick boost data configs.
    /// </summary>
    protected override void PrepareQuickBoostDataConfigs()
    {
        uint perfGfx = 0;
        uint pspRatio = 0;
        uint cpbRatio = 0;
        List<TuningConfigData> pConfigDatas = new List<TuningConfigData>();
        ControlConfigDataCollection configCollection = new ControlConfigDataCollection();
        TuningConfigDataConverter convert = new TuningConfigDataConverter();

        AmdQuickBoostDataConfig whizzConfig = new AmdQuickBoostDataConfig();
        AmdQuickBoostDataConfig scaleupConfig = new AmdQuickBoostDataConfig();
        AmdQuickBoostDataConfig wingmanConfig = new AmdQuickBoostDataConfig();
        AmdQuickBoostDataConfig onefoldConfig = new AmdQuickBoostDataConfig();

        m_overclockMgr.GetData(OverClockControlTypes.Memory, ref pConfigDatas);
        convert.ToControlConfigData(ref pConfigDatas, ref configCollection);

        // Default values, not current ones, seed every level; the BaseClock default is kept in
        // perfGfx and used as every entry's BCLK.
        foreach (TuningConfigData data in m_ezSetupDatas)
        {
            if (data.ApplicationId == TuningConfigDataApplicationTypes.PerformanceState0Ratio)
            {
                pspRatio = data.DefaultValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.BaseClock)
            {
                perfGfx = data.DefaultValue;
            }

            if (data.ApplicationId == TuningConfigDataApplicationTypes.CorePerformanceBoostRatio)
            {
                cpbRatio = data.DefaultValue;
            }
        }

        whizzConfig.BCLK = perfGfx;
        whizzConfig.CPBRatio = cpbRatio;
        whizzConfig.PStateRatio = pspRatio;
        whizzConfig.DDR = 0;
        whizzConfig.DDR_1 = 0;
        whizzConfig.DDR_2 = 0;
        whizzConfig.CPBStatus = 0;
        // Entries are appended in Default, One, Two, Three order, matching the indexes used by
        // both retrieval methods; the list is not cleared first, and both callers invoke this only
        // when it is empty.
        m_quickBoostConfigs.Add(whizzConfig);

        // Each step raises the P-state ratio by its level number, and the CPB ratio likewise only
        // when its default is positive. With defaults 35 and 39, Two gets 37 and 41; with a CPB
        // default of 0 every level keeps CPB 0, so RetrievePrimaryFrequency falls back to the
        // P-state ratio.
        scaleupConfig.BCLK = perfGfx;
        if (cpbRatio > 0)
        {
            scaleupConfig.CPBRatio = cpbRatio + 1;
        }
        else
        {
            scaleupConfig.CPBRatio = cpbRatio;
        }

        scaleupConfig.PStateRatio = pspRatio + 1;
        scaleupConfig.DDR = 0;
        scaleupConfig.CPBStatus = 0;
        m_quickBoostConfigs.Add(scaleupConfig);

        wingmanConfig.BCLK = perfGfx;
        if (cpbRatio > 0)
        {
            wingmanConfig.CPBRatio = cpbRatio + 2;
        }
        else
        {
            wingmanConfig.CPBRatio = cpbRatio;
        }

        wingmanConfig.PStateRatio = pspRatio + 2;
        wingmanConfig.DDR = 0;
        wingmanConfig.CPBStatus = 0;
        m_quickBoostConfigs.Add(wingmanConfig);

        onefoldConfig.BCLK = perfGfx;
        if (cpbRatio > 0)
        {
            onefoldConfig.CPBRatio = cpbRatio + 3;
        }
        else
        {
            onefoldConfig.CPBRatio = cpbRatio;
        }

        onefoldConfig.PStateRatio = pspRatio + 3;
        onefoldConfig.DDR = 0;
        onefoldConfig.CPBStatus = 0;
        m_quickBoostConfigs.Add(onefoldConfig);
    }

    /// <summary>
    /// Inits the objects.
    /// </summary>
    private void InitObjects(OverclockAdvancedControl oOverclockMamager)
    {
        int xmp = 0;
        int memSpeed = 0;
        ProcessorVendors vendor = ProcessorVendors.Amd;
        uint processorSignature = 0;
        AmdCodeNames codeName = AmdCodeNames.SummitRidge;
        AmdSocketTypes socketType = AmdSocketTypes.Unknown;

        ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);
        AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);

        // A supplied controller is reused; otherwise a new one is created.
        m_overclockMgr = oOverclockMamager != null ? oOverclockMamager : new OverclockAdvancedControl();
        m_ezSetupTableMgr = EasySetupTableManagement.Instance;
        m_cpuRatioMgr = new AmdCpuRatio(m_ezSetupTableMgr);
        m_ezSetupDatas = new List<TuningConfigData>();
        this.Unlocked = true;

        // The setup entries must be loaded before CheckSupportStatus and before any level work,
        // since every other method reads m_ezSetupDatas.
        this.RetrieveEasySetupTable(ref m_ezSetupDatas);
        this.RetrieveXMPInfos(out xmp, out memSpeed);
        this.XmpMode = xmp;
        this.MemorySpeed = memSpeed;

        SeriesChipsets chipsetInfo = SeriesChipsets.Unknow;
        Motherboard.GetSeriesChipsets(ref chipsetInfo);
        IsSupport = this.CheckSupportStatus(chipsetInfo);
    }

    /// <summary>
    /// Checks the support status.
    /// </summary>
    /// <param name="chipsetInfo">The chipset info.</param>
    /// <returns>True: Supported False: Not support</returns>
    private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
    {
        // Support needs room for level Three: a P-state ratio entry whose first range allows at
        // least its default plus 3. For example, a default of 35 with a maximum of 38 passes,
        // while a maximum of 37 fails. An entry with no ranges throws, which the constructor turns
        // into unsupported.
        bool support = false;
        foreach (TuningConfigData item in m_ezSetupDatas)
        {
            if (item.ApplicationId == TuningConfigDataApplicationTypes.PerformanceState0Ratio)
            {
                if (item.ValueRanges[0].MaximumValue >= item.DefaultValue + 3)
                {
                    support = true;
                }
            }
            else
            {
                continue;
            }
        }

        return support;
    }
}
