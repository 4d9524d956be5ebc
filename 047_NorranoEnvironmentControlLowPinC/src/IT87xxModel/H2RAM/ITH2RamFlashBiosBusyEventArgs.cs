using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Lets an event handler choose to flash the EC immediately even while it is busy.
    /// </summary>
    public class ITH2RamFlashBiosBusyEventArgs : EventArgs
    {
        #region Properties(1)

        /// <summary>
        ///     Gets or sets a value whether BIOS write to EC Flash ROM even if EC is busy to serving other tasks. (Flash immediately)
        ///     Use this property to after to catch the FlashBIOSBusy event.
        /// </summary>
        public bool FlashBiosNow { get; set; }

        #endregion


        #region .Ctors(1)

        public ITH2RamFlashBiosBusyEventArgs()
            : base()
        {   }

        #endregion
    }
}
