using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Xunit;
using FanSpeedDataCollection = Norrano.EnvironmentControl.CoolingDevice.Fan.FanSpeedDataCollection;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's three-stage fan profiles built from a fan's calibration sweep (duty % against RPM).
    /// </summary>
    public class FanProfileTests
    {
        [Fact]
        public void GetProfile_SilentOnAFanThatNeedsAHighDuty_RunsTheUpperStagesAtFullSpeed()
        {
            // The fan drops from 1700 to 1450 RPM between 100 % and 96 % and stops below, so the
            // silent profile starts at 96 % and its 6 % steps pass 100 %.
            var sweep = new FanSpeedDataCollection
            {
                new FanSpeedData { PwmPercetage = 100, RPM = 1700 },
                new FanSpeedData { PwmPercetage = 96, RPM = 1450 },
                new FanSpeedData { PwmPercetage = 90, RPM = 0 },
            };
            var stages = new SmartGuardianFanConfigCollection();

            new FanControlProfileModulatorEx().GetProfile(SmartFanLevels.Silent, ref sweep, ref stages);

            Assert.Equal(new[] { 245, 255, 255 }, stages.Select(s => (int)s.StartPWM));
        }
    }
}
