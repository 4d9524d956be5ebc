using System.Linq;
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

        // Each extra segment starts where the previous segment's line reaches it: the base 50 + 1
        // per degree from 20 gives 60 at 30, then that segment's slope 2 gives 80 at 40.
        [Fact]
        public void ExtraSegmentStartsWhereThePreviousSegmentReachesIt()
        {
            var curve = new SmartFanControlConfig();
            curve.FanConfig.TemperatureLimitValueOfFanStart = 20;
            curve.FanConfig.StartPWM = 50;
            curve.FanConfig.Slope = 1.0f;
            curve.ExtraVectorConfigs.Add(new FanExtraVectorConfig { StartLimit = 30, Slope = 2.0f });
            curve.ExtraVectorConfigs.Add(new FanExtraVectorConfig { StartLimit = 40, Slope = 3.0f });
            var legacy = new SmartGuardianFanConfigCollection();

            SmartFanControlConfigConverter.To(curve, ref legacy);

            Assert.Equal(new[] { 50, 60, 80 }, legacy.Select(c => (int)c.StartPWM).ToArray());
        }

        [Fact]
        public void LegacyCurvesKeepTheFirstCurvesOffLimit()
        {
            var legacy = new SmartGuardianFanConfigCollection();
            legacy.Add(new SmartGuardianFanConfig { TemperatureLimitValueOfFanOff = 30, TemperatureLimitValueOfFanStart = 40, TemperatureLimitValueOfFanFullSpeed = 70 });
            var converted = new SmartFanControlConfig();

            SmartFanControlConfigConverter.To(legacy, ref converted);

            Assert.Equal(30, converted.FanConfig.TemperatureLimitValueOfFanOff);
        }
    }
}
