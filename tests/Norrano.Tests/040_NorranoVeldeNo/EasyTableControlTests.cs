using System.IO;
using Norrano.VeldeNo.EasyFunctions;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The BIOS "Easy" table cache: EasyTableControl rebuilds, under its named mutex, the file the
    /// setup, voltage and health readers use instead of live SMIs, from the stand-in board's firmware.
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class EasyTableControlTests
    {
        [Fact]
        public void TheSmiCacheFileIsRebuiltFromTheFirmware()
        {
            EasyTableControl table = new EasyTableControl();
            if (table.FileExists)
                File.Delete(table.FilePath);

            Assert.True(table.UpdateSmiDataFile());
            Assert.True(table.FileExists);
            Assert.True(new FileInfo(table.FilePath).Length > 0);
            Assert.True(table.UpdateSmiDataFile());     // the mutex is released again after each update
        }
    }
}
