/*
 * Builds the PCI Express configuration-space addresses of four memory channels by OR-ing fixed
 * bus, device, function and offset fields into the PCIe base address read from the parser; when no
 * base is available, every address stays zero.
 */
using System;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
	internal class PhysicalMemorySkylakeX : PhysicalMemoryHaswellE
	{
		public PhysicalMemorySkylakeX()
		{

			uint channelAddress = 0U;
			PciDeviceAddressParser pciDeviceAddressParser = null;
			// Zeroed first so an early return leaves all four channels at zero with their Exist
			// flags false.
			this.ChannelAddressA = 0U;
			this.ChannelAddressB = 0U;
			this.ChannelAddressC = 0U;
			this.ChannelAddressD = 0U;
			this.ChannelAddressAExist = false;
			this.ChannelAddressBExist = false;
			this.ChannelAddressCExist = false;
			this.ChannelAddressDExist = false;
			try
			{
				pciDeviceAddressParser = new PciDeviceAddressParser();
				if (!pciDeviceAddressParser.Status4BaseAddress4PciE)
				{
					return;
				}

				uint pciExpressBase = Convert.ToUInt32(pciDeviceAddressParser.BaseAddress4PciE);
				// Under the ECAM layout (bus<<20, device<<15, function<<12) this selects bus 100,
				// device 10, function 2, offset 0x200.
				channelAddress = (pciExpressBase | 104857600U | 327680U | 8192U | 512U);
				this.ChannelAddressA = channelAddress;
				// Same bus and device as A, but function 6.
				channelAddress = (pciExpressBase | 104857600U | 327680U | 24576U | 512U);
				this.ChannelAddressB = channelAddress;
				// C and D repeat A and B on device 12.
				channelAddress = (pciExpressBase | 104857600U | 393216U | 8192U | 512U);
				this.ChannelAddressC = channelAddress;
				channelAddress = (pciExpressBase | 104857600U | 393216U | 24576U | 512U);
				this.ChannelAddressD = channelAddress;
			}
			catch
			{
				throw;
			}
		}
	}
}
