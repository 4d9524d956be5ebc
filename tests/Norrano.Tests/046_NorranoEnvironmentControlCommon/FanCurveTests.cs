using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class FanCurveTests
    {
        // Two curves whose base settings match but with a different number of extra segments are
        // not the same curve.
        [Fact]
        public void CurvesWithDifferentSegmentCountsAreNotEqual()
        {
            var a = new SmartFanControlConfig();
            var b = new SmartFanControlConfig();
            a.ExtraVectorConfigs.Add(new FanExtraVectorConfig { StartLimit = 50, Slope = 2.0f });

            Assert.False(CompareData.CompareDataConfig(a, b));
        }

        // A base curve of 200 + 5 per degree from 40 degrees asks for 400 at 80 degrees; the duty is
        // capped at 255.
        [Fact]
        public void MultiCurveDutyIsCappedAt255()
        {
            var config = new SmartFanMultiCurveConfig { Mode = FanConfigMode.SmartFanMode };
            config.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanStart = 40;
            config.SmartModeConfig.FanConfig.StartPWM = 200;
            config.SmartModeConfig.FanConfig.Slope = 5.0f;

            Assert.Equal(255.0f, SmartFanMultiCurveConfigConverter.ToPwm(80, config));
        }

        // With no measured minimum the start duty falls back to 51; the last segment then runs from
        // 51 + 2 * 30 = 111 at 50 degrees to 255 at 65 degrees.
        [Fact]
        public void SilentProfileWithoutMinimumDutyReaches255AtFullSpeed()
        {
            SmartFanControlConfig profile;
            Assert.True(new SmartFanMultiCurveConfigProfileModulator().GetProfile(SmartFanLevels.Silent, true, 0, out profile));

            Assert.Equal(51, (int)profile.FanConfig.StartPWM);
            Assert.Equal(9.6f, profile.ExtraVectorConfigs[2].Slope);
        }

        // Points appended after the three main points: each segment starts where the previous
        // segment's line reaches it, (20,50) slope 1 gives (30,60), then slope 2 gives (40,80).
        [Fact]
        public void AppendedSegmentPointsFollowThePreviousSegment()
        {
            var set = new SmartFanDataPointSet();
            set.DataPoints.Add(new SmartFanDataPoint(0, 50));
            set.DataPoints.Add(new SmartFanDataPoint(20, 50));
            set.DataPoints.Add(new SmartFanDataPoint(70, 255));
            var extras = new List<FanExtraVectorConfigEx>
            {
                new FanExtraVectorConfigEx { IsEnabled = true, StartLimit = 30, Slope = 2.0f },
                new FanExtraVectorConfigEx { IsEnabled = true, StartLimit = 40, Slope = 3.0f },
            };

            SmartGuardianFanConfigConverter.To(set.DataPoints[1], 1.0f, extras, FanConfigMode.SmartFanMode, false, ref set);

            Assert.Equal(new[] { 60.0, 80.0 }, set.DataPoints.Skip(3).Select(p => p.Y).ToArray());
        }

        // A calibration without a 40% step: the stop point is still found, at the 30% step.
        [Fact]
        public void StopPointIsFoundWhenA40PercentStepIsMissing()
        {
            var speeds = new FanSpeedDataCollection();
            foreach (var step in new[] { 100, 90, 80, 70, 60, 50, 30, 20, 10, 0 })
            {
                speeds.Add(new FanSpeedData { PwmPercetage = step, RPM = step >= 50 ? step * 20 : 0 });
            }

            int index;
            FanSpeedDataParser.FindClosestFanSpeedFromDecendant(speeds, 0, out index);

            Assert.Equal(6, index);
        }

        // A voltage-mode calibration (stopped at 0%) whose fan stops below 40%: rearranging keeps
        // the stopped steps at 0 rather than filling them with the 40% reading.
        [Fact]
        public void RearrangeKeepsTheStoppedStepsOfAVoltageModeCurve()
        {
            var speeds = new FanSpeedDataCollection();
            foreach (var step in new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10, 0 })
            {
                speeds.Add(new FanSpeedData { PwmPercetage = step, RPM = step >= 40 ? step * 20 : 0 });
            }

            Assert.True(new FanSpeedDataCorrection().Rearrange(ref speeds));

            Assert.Equal(new float[] { 0, 0, 0, 0 }, speeds.Skip(7).Select(s => s.RPM).ToArray());
        }
    }
}
