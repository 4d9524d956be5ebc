/*
 * Event arguments carrying one settable FlashBiosNow flag.
 */
namespace Norrano.EnvironmentControl.LowPinCount
{
    using System;

    public class ITH2RamFlashBiosBusyEventArgs : EventArgs
    {
        public bool FlashBiosNow { get; set; }
    }
}
