/*
 * Event codes sent on OCPanel_EventULong, numbered 0 (Test) to 10 (NormalMode) in declaration
 * order; other handlers also use the member count as a bound.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public enum OverclockButtonTypes
    {
        Test,
        OCPanel,
        RatioDown,
        RatioUp,
        BclkDownWithGear,
        BclkUpWithGear,
        BclkDown,
        BclkUp,
        EcoMode,
        TurboMode,
        NormalMode,
    }
}
