using System.Collections.Generic;

using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.Processor;
using Norrano.SystemInformation.Mainboard;
using Norrano.WinRegistry;
using Norrano.WmiAcpi.RAID;
using Xunit;

namespace Norrano.Tests.WmiAcpi.RAID
{
    /// <summary>
    /// 032's converter of the firmware's slot texts (what PCIeBusDetection.Read gets from the EZV* WMI methods).
    /// </summary>
    public class PCIeDeviceConverterTests
    {
        [Fact]
        public void OnTheStandInBoard_NoRecordIsMade_ForItsIntelPlatform4HasNoSlotArrangementRule()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            try
            {
                // title : : : share # port # lanes (x8 low) # location (bus index 1, device 0, function 0) # I2C bus 0x12
                PCIeDeviceConverter.To(PCIeSlotIDs.Slot1, "PCIEX16_1:0:0:01#00#01#010000#12", "010", string.Empty, out PCIeDeviceDetectingInfo info);

                Assert.Null(info);   // group number 0x40050607: Intel platform 4, below Brickland, so no bus table
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void ALocationSpansTheFunctionsOfItsLaneMode_AndTheItemTextTellsPresenceAndTheControllerAddress()
        {
            PCIeDeviceConverter.ToPCIeSlotLocation("010000", new List<byte> { 0x00, 0x02 }, PCIeLanesModes.Lanes_X8_Low,
                ProcessorVendors.Intel, MotherboardPlatformIDs.Platform1_Brickland, out PCIeSlotLocation location);
            PCIeDeviceConverter.To(ProcessorVendors.Intel, MotherboardPlatformIDs.Platform1_Brickland, "PCIEX16_1", "010", out bool present, out uint address);
            PCIeDeviceConverter.To(ProcessorVendors.Intel, MotherboardPlatformIDs.Platform1_Brickland, "PCIEX16_1", "011", out bool empty, out _);

            Assert.Equal(2u, location.BusNumber);                          // bus table[1]
            Assert.Equal(new uint[] { 0 }, location.DeviceNumber);         // one slot: the start device
            Assert.Equal(new uint[] { 0, 1 }, location.FunctionNumber);    // x8: two functions from the start
            Assert.True(present);                                          // presence digit 0
            Assert.Equal(0x75u, address);                                  // address index "01"
            Assert.False(empty);
        }
    }
}
