/*
 * Pairs one PnP entity with its signed-driver record, as built by PnPDeviceFinder.Find.
 */
namespace Norrano.ComputerSystemHardware.PCI.WMI
{
	public class PnPDeviceSummary
	{
		//-----------------------------------------------------------------------------

		public PnPEntityInfo Entity { get; set; }
		public PnPSignedDriverInfo SignedDriver { get; set; }

		//---------------------------------------------------------------------

		public virtual object Clone()
		{
			// Clones both parts; a null Entity or SignedDriver throws NullReferenceException.
			return new PnPDeviceSummary()
			{
				Entity = (PnPEntityInfo)Entity.Clone(),
				SignedDriver = (PnPSignedDriverInfo)SignedDriver.Clone()
			};
		}

		//---------------------------------------------------------------------
	}
}
