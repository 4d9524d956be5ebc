using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Mainboard;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's board model and BIOS version on the stand-in board: 036's BIOSDataRecordAid finds the
    /// firmware volume and the BIOS data record in the flash below 4 GiB ([memory.bdr]).
    /// </summary>
    [Collection("Stand-in board")]
    public class SystemInfoMotherboardTests
    {
        [Fact]
        public void GetMotherboardInfo_GivesTheBoardsModelAndBiosVersion()
        {
            MotherboardInfo info = new MotherboardInfo();

            new SystemInfoControl().GetMotherboardInfo(ref info);

            Assert.Equal("SB-Z390 STAND-IN", info.Model);   // [board] product
            Assert.Equal("F1", info.BiosVersion);           // [board] bios_version
        }
    }
}
