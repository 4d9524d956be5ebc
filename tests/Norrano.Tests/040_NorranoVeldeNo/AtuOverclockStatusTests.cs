using Norrano.VeldeNo.AutoTuning;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    [Collection("VeldeNo machine state")]
    public class AtuOverclockStatusTests
    {
        [Fact]
        public void TheExportPathIsKeptBesideTheOverclockStateNotOverIt()
        {
            AtuOverclockStatus status = new AtuOverclockStatus();
            try
            {
                status.Write(AutoOverclockState.Overclocking);
                status.WriteExportFilePath("/tmp/veldeno-export.xml");

                Assert.Equal(AutoOverclockState.Overclocking, status.Read());
            }
            finally
            {
                status.Write(AutoOverclockState.Default);
            }
        }
    }
}
