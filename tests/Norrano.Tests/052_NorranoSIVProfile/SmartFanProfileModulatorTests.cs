using System.Linq;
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

            Assert.True(new global::Norrano.SIV.Profile.CoolingDevice.Fan.FanSpeedDataCorrection().Rearrange(ref speeds));

            Assert.Equal(new float[] { 0, 0, 0, 0 }, speeds.Skip(7).Select(s => s.RPM).ToArray());
        }
    }
}
