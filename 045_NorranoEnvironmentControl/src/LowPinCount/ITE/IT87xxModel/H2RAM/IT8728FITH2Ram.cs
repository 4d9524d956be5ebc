/*
 * Declares the handler signature for events raised when a BIOS-flash busy flag changes.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
	public delegate void ITH2RamFlashBiosBusyFlagChangedEventHandler(object sender, ITH2RamFlashBiosBusyEventArgs e);
}
