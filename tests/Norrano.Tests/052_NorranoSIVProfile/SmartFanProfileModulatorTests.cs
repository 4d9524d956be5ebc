using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.SIVProfile
{
    public class SmartFanProfileModulatorTests
    {
        // With no measured minimum the start duty falls back to 51; the last segment then runs from
        // 51 + 2 * 30 = 111 at 50 degrees to 255 at 65 degrees.
        [Fact]
        public void SilentProfileWithoutMinimumDutyReaches255AtFullSpeed()
        {
            SmartFanControlConfig profile;
            Assert.True(new global::Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary.SmartFanMultiCurveConfigProfileModulator().GetProfile(SmartFanLevels.Silent, true, 0, out profile));

            Assert.Equal(51, (int)profile.FanConfig.StartPWM);
            Assert.Equal(9.6f, profile.ExtraVectorConfigs[2].Slope);
        }
    }
}
