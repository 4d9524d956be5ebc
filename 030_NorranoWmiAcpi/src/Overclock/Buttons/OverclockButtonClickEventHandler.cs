/*
 * Delegate for ratio and base clock clicks, carrying gear and direction flags.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    [Serializable]
    [ComVisible(true)]
    public delegate void OverclockButtonClickEventHandler(object sender, OverclockButtonClickEventArgs e);
}
