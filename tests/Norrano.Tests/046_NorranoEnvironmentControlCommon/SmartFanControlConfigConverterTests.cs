using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class SmartFanControlConfigConverterTests
    {
        [Fact]
        public void LegacyCurveSplitsIntoThreeSegmentsOfWhichTheLastReachesFullSpeed()
        {
            var legacy = new SmartGuardianFanConfig
            {
                TemperatureLimitValueOfFanStart = 40,
                TemperatureLimitValueOfFanFullSpeed = 80,
                StartPWM = 60,
                Slope = 2.0f,
            };
            var converted = new SmartFanControlConfig();

            SmartFanControlConfigConverter.To(legacy, ref converted);

            // A 40-degree range over four intervals is 10 degrees, which takes the 4-degree step.
            Assert.Equal(new[] { 68, 72, 76 }, converted.ExtraVectorConfigs.ConvertAll(c => c.StartLimit).ToArray());
            Assert.Equal(new[] { 0, 0, 100 }, converted.ExtraVectorConfigs.ConvertAll(c => c.FullLimit).ToArray());
            Assert.Equal(80, converted.FanConfig.TemperatureLimitValueOfFanFullSpeed);
        }
    }
}
