using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// The ITH2RamFlashBiosBusyEventArgs represents the event argument for notifying the BIOS response the event to reocver the upgrade.
    /// </summary>
    public class ITH2RamFlashBiosBusyEventArgs : EventArgs
    {
        /// <summary>
        /// Get or set the BIOS or EC internal flash ROM now
        /// </summary>
        public bool FlashBiosNow { get; set; }
    }
}
