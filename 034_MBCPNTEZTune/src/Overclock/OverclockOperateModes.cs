using System;

namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// The overclock modes of the menu bar. Each mode is one bit so that LevelFlags can list the
    /// modes a board offers; the menu's toggle buttons carry the values as their Tag (XTU "8",
    /// Quiet "1").
    /// </summary>
    [Flags]
    public enum OverclockOperateModes
    {
        None = 0,
        Quiet = 1,
        Manual = 1 << 1,
        FINetwork = 1 << 2,
        XTU = 1 << 3,
    }
}
