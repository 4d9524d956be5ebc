using System.IO;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// 037's EasyHealth wrapper over the stand-in board's $HEALTH$ table (SMI function 99).
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class EasyHealthTests
    {
        [Fact]
        public void WriteAllBytesGivesTheNumberOfBytesWritten()
        {
            EasyHealthComWrapper health = new EasyHealthComWrapper();
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(health.Supported);

                int written = health.WriteAllBytes(path);

                Assert.True(written > 0);
                Assert.Equal(new FileInfo(path).Length, written);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
