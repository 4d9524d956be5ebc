using Norrano.ComputerSystemHardware.CMOS;
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile;
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware
{
    /// <summary>
    /// 036 over the stand-in board (stubs/board.ini): DDR4 modules in slots 0 and 2 whose SPD
    /// page 1 carries an XMP 2.0 header with profile 1 only, and the RTC's CMOS registers.
    /// </summary>
    [Collection("Stand-in board")]
    public class MemoryAndCmosTests
    {
        [Fact]
        public void XmpSupportIsReadFromTheSpdOfTheFirstModuleOverSMBus()
        {
            DDR4ExtremeMemoryProfile profile = new DDR4ExtremeMemoryProfile();

            profile.GetSupportStatus(out ExtremeMemoryProfileOptions option);

            Assert.Equal(ExtremeMemoryProfileOptions.XMP1, option);
            Assert.Equal(ExtremeMemoryProfileOptions.XMP1, profile.ProfileSelection);
        }

        [Fact]
        public void ACmosRegisterIsReadThroughTheRtcIndexPort()
        {
            Assert.True(new CMOSMemory().ReadByte(0x0A, out byte statusA));
            Assert.Equal(0x26, statusA);            // RTC status register A
        }
    }
}
