using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware.PCI
{
    /// <summary>
    /// 038 over the stand-in board (stubs/board.ini: Intel 300-series chipset, SMBus host at
    /// 0:31.4 with DDR4 SPD EEPROMs in slots 0 and 2, LPC bridge at 0:31.0, ACPI tables in memory).
    /// The tests share the board's PCI index port, so they run one at a time.
    /// </summary>
    [Collection("Stand-in board")]
    public class PciBoardTests
    {
        [Fact]
        public void TheSMBusControllerIsFoundByClassCode_WithTheBoardIdsAndIoBase()
        {
            SMBusBaseAddress smbus = new SMBusBaseAddress();

            Assert.True(smbus.IsSupported);
            Assert.Equal(new PCIAddress(0, 31, 4), new PCIAddress(smbus.BusNumber, smbus.DeviceNumber, smbus.FunctionNumber));
            Assert.True(smbus.Read(out uint deviceVendorId, out uint ioBase));
            Assert.Equal(0xA3238086u, deviceVendorId);
            Assert.Equal(0xEFA0u, ioBase);          // BAR 0xEFA1 without its I/O space bit
        }

        [Fact]
        public void SpdBytesOfADimmAreReadOverSMBus_AndAnEmptySlotIsADeviceError()
        {
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);

            Assert.True(smbus.ReadByte(0xA0, 0x02, out byte dramType));
            Assert.Equal(0x0C, dramType);           // DDR4
            Assert.True(smbus.ReadWord(0xA0, 0x00, out ushort sizeAndRevision));
            Assert.Equal(0x1123, sizeAndRevision);

            Assert.False(smbus.ReadByte(0xA2, 0x02, out byte _));
            Assert.Equal(SMBusStatus.DeviceError, smbus.CommandStatus);
        }

        [Fact]
        public void TheIsaBridgeIsFound_AndItsShareMemoryDecodeSwitchesOnAndOff()
        {
            Assert.True(PciFindClassCodeRegister.Find(0x060100, out uint bus, out uint device, out uint function));
            Assert.Equal(new PCIAddress(0, 31, 0), new PCIAddress(bus, device, function));

            IntelISABridge bridge = new IntelISABridge();
            try
            {
                Assert.True(bridge.EnableShareMemory(true, out bool wasEnabled));
                Assert.False(wasEnabled);
                Assert.True(bridge.IsEnableShareMemory());
                Assert.Equal(0u, PCIConfigurationSpaceAccess.ReadUInt32(bridge.DeviceAddress, 0xD8) & 1);   // BIOS decode of the range off
                Assert.Equal(1u, PCIConfigurationSpaceAccess.ReadUInt32(bridge.DeviceAddress, 0x98) & 1);   // LPC generic memory range on
            }
            finally
            {
                Assert.True(bridge.EnableShareMemory(false, out bool _));
            }
            Assert.False(bridge.IsEnableShareMemory());
        }

        [Fact]
        public void ABarsSizeIsTheBoards_AndTheBarKeepsItsAddress()
        {
            PCIDevice card = new PCIDevice(1, 0, 0);   // the graphics card behind the PCI Express port

            Assert.Equal(0x01000000u, card.GetSize(0));   // registers, 16 MiB
            Assert.Equal(0x10000000u, card.GetSize(1));   // frame buffer, 256 MiB (64-bit, prefetchable)
            Assert.Equal(0x80u, card.GetSize(5));         // I/O, 128 bytes
            Assert.Equal(0xF5000000u, card.ReadRegister32(0x10));
            Assert.Equal(0x0000E001u, card.ReadRegister32(0x24));
        }

        [Fact]
        public void ThePciExpressBaseComesFromTheMcfgTableFoundThroughTheRsdp()
        {
            PciDeviceAddressParser parser = new PciDeviceAddressParser();

            Assert.True(parser.Status4BaseAddress4PciE);
            Assert.Equal(0xE0000000ul, parser.BaseAddress4PciE);
            Assert.Equal(0xE00FC020ul, parser.ToConfigAddressUInt64(0, 31, 4, 0x20));
        }
    }
}
