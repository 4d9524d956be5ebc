namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    using Norrano.VeldeNo.EasyBinary.BIOS;

    // The application ids the QuickBoost presets look items up by, under the names each preset
    // uses. An id stands for one item in the BIOS Easy Setup table (its attribute's low byte), the
    // Easy Voltage table (the CPU core item 0x1000, VccIo 4353, VccSa 4355, VCCMemory 4357, as
    // QuickBoostIntelHaswellE notes) or the CMOS setup items; where a name means an item
    // SETUP_ITEM_KEY holds, it takes that id. Nothing tells the ids of the other items: they follow
    // in the order the presets use them, from 0x80 up (clear of the setup table's own ids).

    /// <summary>Core counts the Skylake-X preset tells its voltage steps by.</summary>
    internal static class PublicDefinition
    {
        public const uint MAXCORE_10 = 10;
        public const uint MAXCORE_12 = 12;
    }

    /// <summary>Setup items the Comet Lake preset reads and rewrites.</summary>
    internal enum EasySetupApplications
    {
        BCLK = SETUP_ITEM_KEY.BCLK_ADJUST,
        CPURatio = SETUP_ITEM_KEY.CPU_RATIO,
        CoreRatio = SETUP_ITEM_KEY.CORE1_RATIOS,
        DRAMFrequency = SETUP_ITEM_KEY.DRAM_RATIO,
        XMPSUPPORT = SETUP_ITEM_KEY.XMP_PROFILE,
        GraphicsCore = SETUP_ITEM_KEY.IGPU_FREQUENCY,
        CPUCoreVoltage = SETUP_ITEM_KEY.VCORE_VOLT_VALUE,
        TurboRatio = SETUP_ITEM_KEY.TURBO_MODE,
        VCCInLoadLine = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE,
        VCCSA = 4355,
        PCIE = 0x80,
        ThermalVelocity,
        IAPowerSetting,
        TurboPowerSetting,
        ClockSpreadSpectrum,
        OverBLCK,
        BClk,
        DRAMBootfrequency,
        CPUFrequency
    }

    /// <summary>Setup and voltage items the Rocket Lake preset reads and rewrites.</summary>
    internal enum CPUFunctionTypes
    {
        BCLK = SETUP_ITEM_KEY.BCLK_ADJUST,
        Ratio = SETUP_ITEM_KEY.CPU_RATIO,
        VCCIO = 4353,
        VCCSA = 4355,
        Frequency = 0x80,
        BCLK_Platform_Opti,
        BusSpeed,
        CPU_Power_Fault_Tol,
        Cooling_Multipiler,
        Cooling_Unlock,
        CoreCount,
        DMI_Gen3,
        TOP,
        VCCIN_AUX,
        VCCIN_AUX_Iccmax,
        VCCIO_Iccmax,
        VCCIO_Load_Line,
        VCCSA_Iccmax,
        VCCSA_Load_Line,
        VCCST,
        VCCST_Iccmax,
        VCCST_Load_Line,
        WatchDog
    }

    /// <summary>Voltage items (Easy Voltage table) the Skylake presets read and rewrite.</summary>
    internal enum OverClockerApplicationIDs
    {
        CPUVCore = 0x1000,
        CPU_Ext_Voltage = 0x80,
        CPUVDIF,
        CPU_Ext_DVID,
        GraphicVCore
    }

    /// <summary>Power protection items the Skylake presets read and rewrite.</summary>
    internal enum PowerProtectionApplicationIDs
    {
        CPU_LoadLine_Calibration = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE,
        VccIo = 4353
    }

    /// <summary>Setup items the FM2+ and Cezanne presets read and rewrite.</summary>
    internal enum SetupItemApplicationIDs
    {
        BCLKFrequency = SETUP_ITEM_KEY.BCLK_ADJUST,
        CPURatio = SETUP_ITEM_KEY.CPU_RATIO,
        TargetSpeed = SETUP_ITEM_KEY.DRAM_RATIO,
        Memory_SPDSelection = SETUP_ITEM_KEY.XMP_PROFILE,
        CPBStatus = 20,
        TurboMode = SETUP_ITEM_KEY.TURBO_MODE,
        BCLKFrequencyRange1 = 0x80,
        CPUCacheMultiplier,
        Memory_TimingMode
    }

    /// <summary>CMOS setup items the AM4 Type 2 preset reads and rewrites.</summary>
    internal enum ApplicationIDs
    {
        CMOS_CPU_BCLK = SETUP_ITEM_KEY.BCLK_ADJUST,
        CMOS_CPU_CLOCK_RATIO = SETUP_ITEM_KEY.CPU_RATIO,
        CMOS_DRAM_FREQUENCY = SETUP_ITEM_KEY.DRAM_RATIO,
        CMOS_XMP_MODE = SETUP_ITEM_KEY.XMP_PROFILE,
        CMOS_CPU_VCORE = SETUP_ITEM_KEY.VCORE_VOLT_VALUE,
        CMOS_CPU_PBSTATUS = 20,
        CMOS_CPU_LLC_LEVEL = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE,
        CMOS_LOAD_LINE_CALIBRATION = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE,
        CMOS_CPU_SSC = 0x80,
        CMOS_CPU_VCORE_MODE,
        CMOS_IGPU_MODE,
        CMOS_PPT_VOLTAGE
    }

    /// <summary>The VeldeNo CPU items the AM3+ preset reads and rewrites.</summary>
    internal static class VeldeNoApplications
    {
        internal enum CpuFunction
        {
            Base_Freq = SETUP_ITEM_KEY.BCLK_ADJUST,
            CPU_CORE_RATIO = SETUP_ITEM_KEY.CPU_RATIO,
            XMP_Mode = SETUP_ITEM_KEY.XMP_PROFILE,
            Gfx_Freqency = SETUP_ITEM_KEY.IGPU_FREQUENCY,
            CpuPerformanceBoost = 20,
            Display_Core_Ratio = 0x80,
            Display_DDR_Speed
        }
    }

    /// <summary>Tuning items the FM2 preset reads and rewrites (compared with the ids as numbers).</summary>
    internal static class TuningConfigDataApplicationTypes
    {
        public const int BaseClock = (int)SETUP_ITEM_KEY.BCLK_ADJUST;
        public const int PerformanceState0Ratio = (int)SETUP_ITEM_KEY.CPU_RATIO;
        public const int CorePerformanceBoostRatio = 20;
        public const int ExtremeCpuFrequency = 0x80;
        public const int ExtremeGfxFrequency = 0x81;
        public const int ExtremeXmpMode = 0x82;
    }
}

namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    using Norrano.VeldeNo.EasyBinary.BIOS;

    /// <summary>Memory setup items the Rocket Lake preset reads and rewrites.</summary>
    internal enum MemoryFunctionTypes
    {
        Memory_Frequency = SETUP_ITEM_KEY.DRAM_RATIO,
        XMP = SETUP_ITEM_KEY.XMP_PROFILE,
        UCTime = 0xA0
    }

    /// <summary>Memory timing groups the Rocket Lake preset reads and rewrites.</summary>
    internal enum TweakerFunctionTypes
    {
        PrimaryTiming = 0xA8,
        SeconadaryTiming,
        TertiaryTiming,
        QuaternaryTiming
    }

    /// <summary>Voltage items (Easy Voltage table) the presets read.</summary>
    internal enum VoltageInfoFunctionTypes
    {
        CPU_Vcore = 0x1000,
        Processor_Graphics = 0xB0
    }
}

namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    using Norrano.VeldeNo.EasyBinary.BIOS;

    /// <summary>Graphics setup item the Rocket Lake preset reads.</summary>
    internal enum GraphicsFunctionTypes
    {
        GPUFrequency = SETUP_ITEM_KEY.IGPU_FREQUENCY
    }

    /// <summary>Power protection item the Rocket Lake preset reads.</summary>
    internal enum PowerProtectionFunctionTypes
    {
        CPULoadLine = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE
    }
}

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    using Norrano.VeldeNo.EasyBinary.BIOS;

    /// <summary>Setup items the AM4 preset reads and rewrites (ids as in SETUP_ITEM_KEY where the item is the same).</summary>
    internal static class Am4ApplicationIDs
    {
        public const int OC_BASE_CLOCK = (int)SETUP_ITEM_KEY.BCLK_ADJUST;
        public const int OC_PtotaCPU = (int)SETUP_ITEM_KEY.CPU_RATIO;
        public const int OC_MEMORY_SPEED = (int)SETUP_ITEM_KEY.DRAM_RATIO;
        public const int OC_XMP = (int)SETUP_ITEM_KEY.XMP_PROFILE;
        public const int OC_GFX = (int)SETUP_ITEM_KEY.IGPU_FREQUENCY;
        public const int OC_CPU_VOLTAGE = (int)SETUP_ITEM_KEY.VCORE_VOLT_VALUE;
        public const int OC_PtotaCPU_boost = 20;
        public const int OC_CORE_TO_PLL_RATIO = 0x80;
        public const int OC_DRAM_VOLTAGE = 0x81;
        public const int OC_GFX_VOLTAGE = 0x82;
    }

    /// <summary>Power protection items the AM4 preset reads and rewrites.</summary>
    internal static class Power
    {
        public const int CpuLoadLineCalibration = (int)SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE;
        public const int CpuOverCurrentProtection = (int)SETUP_ITEM_KEY.HYDRA_OCP_VALUE;
    }
}
