using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class CompareDataTests
    {
        static SmartGuardianFanConfigCollection Curve(float slope)
        {
            return new SmartGuardianFanConfigCollection
            {
                new SmartGuardianFanConfig { StartPWM = 60, TemperatureLimitValueOfFanOff = 20, TemperatureLimitValueOfFanStart = 40, TemperatureLimitValueOfFanFullSpeed = 70, Slope = slope }
            };
        }

        // A curve read back from the controller with a slope within the 0.1 tolerance is the same curve.
        [Fact]
        public void CurvesWhoseSlopesDifferWithinToleranceAreEqual()
        {
            Assert.True(CompareData.CompareDataConfig(Curve(2.00f), Curve(2.05f)));
        }
    }
}
