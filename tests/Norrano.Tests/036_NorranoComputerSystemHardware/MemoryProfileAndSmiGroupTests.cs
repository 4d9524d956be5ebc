using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.Memory;
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile;
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Win32.YCC.IO;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware
{
    /// <summary>
    /// 036 over the stand-in board (stubs/board.ini): DDR4 modules whose SPD carries XMP profile 1, and
    /// the firmware's SMI function 100 (fan group) but no LED group.
    /// </summary>
    [Collection("Stand-in board")]
    public class MemoryProfileAndSmiGroupTests
    {
        [Fact]
        public void WithoutTheLookup_ADetectedProfileIsDetectedAgain()
        {
            DDR4ExtremeMemoryProfile profile = new DDR4ExtremeMemoryProfile();
            profile.GetSupportStatus(out ExtremeMemoryProfileOptions first);

            profile.GetSupportStatus(false, out ExtremeMemoryProfileOptions again);

            Assert.Equal(ExtremeMemoryProfileOptions.XMP1, again);
        }

        [Fact]
        public void ModulesWithDifferentSingleProfilesHaveNoCommonProfile()
        {
            List<MemorySPDInfo> modules = new List<MemorySPDInfo>
            {
                new MemorySPDInfo { XMP_Count = 1, XMP1_Support = 1 },
                new MemorySPDInfo { XMP_Count = 1, XMP2_Support = 1 },
            };

            Assert.True(ExtremeMemoryProfileConverter.FindExtremeMemoryProfileOption(modules, out ExtremeMemoryProfileOptions common));
            Assert.Equal(ExtremeMemoryProfileOptions.None, common);
        }

        [Fact]
        public void ThePcieProfileCheckLeavesTheControllerInMode1WithoutMode0Bits()
        {
            // A function with nothing at 0x180-0x18B stands in for the controller's SMBus block:
            // slot 0 goes through mode 1, mode 0, and back to mode 1 when no XMP header answers.
            DDR4PcieExtremeMemoryProfile profile = new DDR4PcieExtremeMemoryProfile(0, 31, 6);
            NativeYccUnmanagedMemoryStream mode = new NativeYccUnmanagedMemoryStream();

            profile.GetSupportStatus(out ExtremeMemoryProfileOptions _);

            Assert.True(mode.Mount((long)new PciDeviceAddressParser().ToConfigAddressUInt64(0, 31, 6, 0x188), 4));
            try
            {
                Assert.Equal(0x6C, mode.ReadByte(3, out bool _));
                Assert.Equal(0x20, mode.ReadByte(2, out bool _));    // mode bits 23:21 of mode 1
            }
            finally
            {
                mode.Unmount();
            }
        }

        [Fact]
        public void AGroupTheFirmwareDoesNotServeIsReportedAsFailed()
        {
            Assert.True(SMIGroupIdentification.Instance.GetSmartFanGroupNumber(out ulong fanGroup));
            Assert.Equal(0x40050607ul, fanGroup);

            Assert.False(SMIGroupIdentification.Instance.GetLedGroupNumber(out ulong ledGroup));
            Assert.Equal(0ul, ledGroup);
        }
    }
}
