namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    using Norrano.VeldeNo.EasyBinary.BIOS;

    /// <summary>
    /// Application id of the core voltage item in the Easy Voltage table that the Kaby Lake-X
    /// preset reads its VID offset from: the CPU core item, 0x1000 (QuickBoostIntelHaswellE).
    /// </summary>
    internal enum CoreControlIDs
    {
        V_VID = 0x1000
    }

    /// <summary>
    /// Application id of the CPU load-line item of the IR voltage regulator in the power
    /// protection table: the load-line setup item the Coffee Lake preset finds in the same list.
    /// </summary>
    internal enum IrpCoreControlIDs
    {
        CPU_Load_Line = SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE
    }
}
