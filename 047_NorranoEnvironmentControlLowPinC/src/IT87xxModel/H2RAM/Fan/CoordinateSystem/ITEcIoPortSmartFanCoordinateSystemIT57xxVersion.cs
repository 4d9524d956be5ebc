
/*
 * Fan coordinate system over the EC port whose support test is replaced once the base constructor
 * has run.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	internal class ITEcIoPortSmartFanCoordinateSystemIT57xxVersion : ITEcIoPortSmartFanCoordinateSystemIT57xxV0100
	{
		public ITEcIoPortSmartFanCoordinateSystemIT57xxVersion(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
		: base(chip, baseAddress, h2ramAddressBits, version)
		{
			// Any major content version above zero counts as supported, e.g. 1.0 yes, 0.3 no.
			this.IsSupported = (this.ContentVersion.Major>0);
		}
	}
}
