/*
 * Lists panel button codes as the firmware reports them, 2 through 7 with None at 0, plus a wider
 * set of button types numbered 0 to 10.
 */
using System;


namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public enum OverclockPanelButtons
    {
        None = 0,
        RatioDown = 2,
        RatioUp = 3,

        BCLKDown = 4,
        BCLKUp = 5,

        BCLKGearDown = 6,
        BCLKGearUp = 7,
    }

    /// <summary>
    /// Represents the method that will handle an overclock button click event.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public delegate void OverclockButtonClickEventHandler(object sender, OverclockButtonClickEventArgs e);

    /// <summary>
    /// Its eleven names set the upper bound the panel's event handler checks.
    /// </summary>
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
