namespace Norrano.VeldeNo.EasyBinary.BIOS
{
    /// <summary>
    /// Application ids of the BIOS Easy Setup items (the low byte of an item's attribute) that the
    /// QuickBoost presets look up in the setup table. The ids EasySetupTable names (APPID_*) keep
    /// their values; over-clocking protection is 34 (QuickBoostIntelHaswellE). Nothing tells the
    /// ids of the other items: they follow, in the order the presets read them, after the last id
    /// EasySetupTable names (55).
    /// </summary>
    public enum SETUP_ITEM_KEY : ushort
    {
        BCLK_ADJUST = 1,
        CPU_RATIO = 2,
        CORE1_RATIOS = 3,
        CORE2_RATIOS = 4,
        CORE3_RATIOS = 5,
        CORE4_RATIOS = 6,
        CORE5_RATIOS = 7,
        CORE6_RATIOS = 8,
        DRAM_RATIO = 9,
        XMP_PROFILE = 10,
        IGPU_FREQUENCY = 11,
        VCORE_VOLT_VALUE = 16,
        VCORE_OFFSET_VALUE = 18,
        CORE7_RATIOS = 28,
        CORE8_RATIOS = 29,
        HYDRA_OCP_VALUE = 34,
        CORE9_RATIOS = 39,
        CORE10_RATIOS = 40,
        CORE11_RATIOS = 41,
        CORE12_RATIOS = 42,
        CORE13_RATIOS = 43,
        CORE14_RATIOS = 44,
        CORE15_RATIOS = 45,
        CORE16_RATIOS = 46,
        CORE17_RATIOS = 47,
        CORE18_RATIOS = 48,
        TURBO_MODE = 56,
        FCLK_FREQUENCY = 57,
        MEMORY_FREQ = 58,
        CLOCK_CHANNEL_BALANCE = 59,
        DUAL_CHANNEL_BALANCE = 60,
        DUAL_CHANNEL = 61,
        ON_BOARD_ERP_READY = 62,
        HYDRA_CPU_LLC_VALUE = 63
    }
}
