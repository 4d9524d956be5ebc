/*
 * Carries whether an overclock button press raises or lowers its value and whether the gear
 * variant was pressed.
 */
using System;

namespace Norrano.WmiAcpi.Overclock.Buttons {

    public class OverclockButtonClickEventArgs : EventArgs {

        public bool IncreaseValue { get; set; }

        public bool GearPressed { get; set; }
    }
}
