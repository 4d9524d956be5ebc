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
    }
}
