/*
 * Callback signature for a change of the flash-BIOS-busy flag, with ITH2RamFlashBiosBusyEventArgs.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM {
    public delegate void ITH2RamFlashBiosBusyFlagChangedEventHandler(object sender, ITH2RamFlashBiosBusyEventArgs e);

}
