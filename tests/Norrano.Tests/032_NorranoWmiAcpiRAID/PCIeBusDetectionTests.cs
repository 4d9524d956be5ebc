using System.Collections.Generic;

using Norrano.ComputerSystemHardware.PCI;
using Norrano.WmiAcpi.RAID;
using Xunit;

namespace Norrano.Tests.WmiAcpi.RAID
{
    public class PCIeBusDetectionTests
    {
        [Fact]
        public void ALocationWithOneDeviceAndOneFunction_GivesItsAddress()
        {
            PCIeSlotLocation location = new PCIeSlotLocation() { BusNumber = 2 };
            location.DeviceNumber.Add(0);
            location.FunctionNumber.Add(0);
            List<PCIAddress> addresses = new List<PCIAddress>();

            PCIeSlotLocation.To(location, ref addresses);

            PCIAddress address = Assert.Single(addresses);
            Assert.Equal(2u, address.BusNumber);
            Assert.Equal(0u, address.DeviceNumber);
            Assert.Equal(0u, address.FunctionNumber);
        }
    }
}
