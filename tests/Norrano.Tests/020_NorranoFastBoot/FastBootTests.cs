using Norrano.FastBoot;
using Norrano.VeldeNo.Common;
using Xunit;

namespace Norrano.Tests.FastBoot
{
    /// <summary>
    /// 020 over the stand-in board's EasySetup table (fast boot is item 0x16, default disabled).
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class FastBootTests
    {
        [Fact]
        public void FastBootIsSwitchedOnAndOff_ThroughTheEasySetupTable()
        {
            FastBootEasySetupTable fastBoot = new FastBootEasySetupTable();
            TuningConfigData state;
            try
            {
                fastBoot.GetFastBoot(out state);
                Assert.True(fastBoot.IsSupported);
                Assert.Equal(0x16, state.ApplicationId);
                Assert.Equal(0u, state.CurrentValue);

                Assert.True(fastBoot.SetFastBoot(new SaveTunningConfigData { ApplicationId = 0x16, CurrentValue = 1 }));
                fastBoot.GetFastBoot(out state);
                Assert.Equal(1u, state.CurrentValue);

                Assert.True(fastBoot.SetFastBoot(new SaveTunningConfigData { ApplicationId = 0x16, CurrentValue = 0 }));
                fastBoot.GetFastBoot(out state);
                Assert.Equal(0u, state.CurrentValue);
            }
            finally
            {
                fastBoot.SetFastBoot(new SaveTunningConfigData { ApplicationId = 0x16, CurrentValue = 0 });
            }
        }

        [Fact]
        public void EachSetterWritesOnlyItsOwnItem()
        {
            FastBootEasySetupTable fastBoot = new FastBootEasySetupTable();

            Assert.False(fastBoot.SetFastBoot(new SaveTunningConfigData { ApplicationId = 0x18, CurrentValue = 1 }));
            fastBoot.GetEnterBIOS(out TuningConfigData enterBios);
            Assert.Equal(0x18, enterBios.ApplicationId);
            Assert.Equal(0u, enterBios.CurrentValue);
        }
    }
}
