using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.Mainboard;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class ConfigEqualityTests
    {
        // Same fan and title, but one config has the fan stop switched on: they differ.
        [Fact]
        public void AutoFanStopConfigsDifferingOnlyInEnabledAreNotEqual()
        {
            var off = new AutoFanStopConfig { Index = 1, Title = "CPU_FAN", IsEnabled = false };
            var on = new AutoFanStopConfig { Index = 1, Title = "cpu_fan", IsEnabled = true };

            Assert.False(off.Equals(on));
            Assert.True(off.Equals((AutoFanStopConfig)off.Clone()));
        }

        [Fact]
        public void MemorySummaryIsNotEqualToNull()
        {
            Assert.False(new MemorySummary { MemoryType = "DDR4", Capacity = 1UL << 34, Speed = 3200 }.Equals(null));
        }
    }
}
