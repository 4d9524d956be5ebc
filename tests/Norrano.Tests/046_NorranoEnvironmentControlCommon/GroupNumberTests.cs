using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class GroupNumberTests
    {
        // The digits of a group number are platform, special case, fans, temperatures, voltages.
        // On Rocket Lake one voltage input is dropped, except on group 0x20050809; a number that
        // is no listed board gives an empty description.
        [Theory]
        [InlineData(0x20050809UL, IntelCodeNames.RocketLake, 0x20050809UL, 2, 5, 8, 9)]
        [InlineData(0x710A090BUL, IntelCodeNames.RocketLake, 0x710A090BUL, 7, 10, 9, 10)]
        [InlineData(0x710A090BUL, IntelCodeNames.CometLake, 0x710A090BUL, 7, 10, 9, 11)]
        [InlineData(0x12345678UL, IntelCodeNames.CometLake, 0UL, 0, 0, 0, 0)]
        public void IntelGroupNumberDecodesIntoItsDescription(ulong groupNumber, IntelCodeNames codeName,
            ulong expectedGroupNumber, int platform, int fans, int temperatures, int voltages)
        {
            MotherboardGroupParser.GetDescription(groupNumber, codeName, IntelSocketTypes.LGA1151, out MotherboardGroupIdentificationDescription description);

            Assert.Equal(expectedGroupNumber, description.GroupNumber);
            Assert.Equal(platform, description.PlatformNumber);
            Assert.Equal(fans, description.FanControlCount);
            Assert.Equal(temperatures, description.TemperatureInputCount);
            Assert.Equal(voltages, description.VoltageInputCount);
        }

        [Fact]
        public void AmdX399GroupFixesTheThreadripperCodeNameAndSocket()
        {
            AmdMotherboardGroupParser.GetDescription(AmdMotherboardGroupIdentification.MGID_2108090D, out AmdMotherboardGroupIdentificationDescription description);

            Assert.Equal(AmdMotherboardPlatformSeries.X399, AmdMotherboardGroupParser.To(description.PlatformNumber));
            Assert.Equal(AmdCodeNames.Vermer_Threadripper2, description.CodeName);
            Assert.Equal(AmdSocketTypes.Socket_sTRX4, description.SocketType);
            Assert.Equal(8, description.FanControlCount);
            Assert.Equal(13, description.VoltageInputCount);
        }
    }
}
