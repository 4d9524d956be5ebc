using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware.PCI
{
    /// <summary>
    /// 038's PCI configuration reads and writes over the stand-in board (stubs/board.ini); see
    /// PciBoardTests.
    /// </summary>
    [Collection("Stand-in board")]
    public class PciRegisterTests
    {
        [Fact]
        public void AWordOrByteRegisterIsReadAtItsOwnPlaceInTheDword()
        {
            PCIAddress smbus = new PCIAddress(0, 31, 4);

            Assert.Equal(0xA323, PCIConfigurationSpaceAccess.ReadUInt16(smbus, 0x02));   // device ID
            Assert.Equal(0x0C, PCIConfigurationSpaceAccess.ReadByte(smbus, 0x0B));       // base class: serial bus
        }

        [Fact]
        public void AnAbsentFunctionHasNoClassCode()
        {
            Assert.False(PciFindClassCodeRegister.GetClassCode(0, 5, 0, out uint _));
        }

        [Fact]
        public void AByteWrittenToAnEmptySlotIsAFailedWrite()
        {
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);

            Assert.False(smbus.WriteByte(0xA2, 0x00, 0x00));
            Assert.Equal(SMBusStatus.DeviceError, smbus.CommandStatus);
        }

        [Fact]
        public void FourBytesReadOrWrittenOverI2CAtAnEmptySlotFail()
        {
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            I2CCommand i2c = new I2CCommand(ioBase);

            Assert.False(i2c.ReadByte(0xA2, 0x00, out uint _));
            Assert.NotEqual(SMBusStatus.Ready, i2c.CommandStatus);
            Assert.False(i2c.WriteByte(0xA2, 0x00, 4, 0x11223344u));
            Assert.NotEqual(SMBusStatus.Ready, i2c.CommandStatus);
        }
    }
}
