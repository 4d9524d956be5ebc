using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.SystemInformation.Mainboard;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.Norrano.SystemInformation.Mainboard
{
    public class MotherboardGroupTests
    {
        [Fact]
        public void TheGroupNumberComesFromTheFirmwareAndGivesItsPlatformDigit()
        {
            MotherboardGroupNumber.Instance.GetGroupNumber(out ulong groupNumber);
            MotherboardGroupConverter.To(groupNumber, out int platform);

            Assert.Equal(0x40050607UL, groupNumber);
            Assert.Equal(4, platform);
        }

        [Fact]
        public void ThePlatformDigitIsAnAmdPlatformOnAnAmdProcessorOnly()
        {
            HardwareAid record = new HardwareAid();
            try
            {
                record.WriteProcessor("AuthenticAMD", 0x00A20F10);
                MotherboardGroupConverter.To(0x60050607UL, out MotherboardPlatformIDs amdPlatform);
                record.WriteProcessor("Intel", 0x000906EA);
                MotherboardGroupConverter.To(0x60050607UL, out MotherboardPlatformIDs intelPlatform);
                MotherboardGroupConverter.To(0UL, out MotherboardPlatformIDs none);

                Assert.Equal(MotherboardPlatformIDs.B550, amdPlatform);
                Assert.Equal(6, (int)intelPlatform);
                Assert.Equal(MotherboardPlatformIDs.Unknown, none);
            }
            finally
            {
                new RegistryKeyHandle().DeleteSubKey(RegistryHive.LocalMachine, @"SOFTWARE\Norrano\ThermalConsole\HardwareAid");
            }
        }
    }
}
