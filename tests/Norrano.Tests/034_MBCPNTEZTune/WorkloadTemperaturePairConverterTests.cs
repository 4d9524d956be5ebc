using System.Collections.Generic;
using System.Linq;
using MB.CPNT.EZTune.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SolroDor.Fan;
using Xunit;
using CoordinateSystem = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

namespace Norrano.Tests.EZTune
{
    public class WorkloadTemperaturePairConverterTests
    {
        [Fact]
        public void ASmartGuardianCurveBecomesChartPointsAndBackIntoConfigs()
        {
            SmartGuardianFanConfigCollection configs = new SmartGuardianFanConfigCollection
            {
                new SmartGuardianFanConfig { TemperatureLimitValueOfFanOff = 30, TemperatureLimitValueOfFanStart = 40, TemperatureLimitValueOfFanFullSpeed = 55, StartPWM = 51 },
                new SmartGuardianFanConfig { TemperatureLimitValueOfFanStart = 60, TemperatureLimitValueOfFanFullSpeed = 80, StartPWM = 128 },
            };
            List<WorkloadTemperaturePair> points = new List<WorkloadTemperaturePair> { new WorkloadTemperaturePair(1, 1) };

            WorkloadTemperaturePairConverter.To(configs, ref points);

            // A flat run at start duty from fan-off to fan-start, each config's start, 100 % at the
            // last full-speed temperature, then the (100, 100) tail.
            Assert.Equal(new[] { 0.0, 30, 40, 60, 80, 100 }, points.Select(p => p.Temperature));
            Assert.Equal(new[] { 0.0, 20, 20, 50, 100, 100 }, points.Select(p => p.Workload));

            SmartGuardianFanConfigCollection back = new SmartGuardianFanConfigCollection();
            WorkloadTemperaturePairConverter.To(points, ref back);

            Assert.Equal(2, back.Count);
            Assert.Equal(new byte[] { 51, 128 }, back.Select(c => c.StartPWM));
            Assert.Equal(30, back[0].TemperatureLimitValueOfFanOff);
            Assert.Equal(new byte[] { 40, 60 }, back.Select(c => c.TemperatureLimitValueOfFanStart));
            // Each segment ends where the next one starts.
            Assert.Equal(new byte[] { 60, 80 }, back.Select(c => c.TemperatureLimitValueOfFanFullSpeed));
            // PWM rise over the segment's temperature span, to two decimals.
            Assert.Equal(new[] { 3.85f, 6.35f }, back.Select(c => c.Slope));
        }

        [Fact]
        public void AFixedSpeedChartWithAZeroLeadPointKeepsItsStartDutyOnRoundTrip()
        {
            List<WorkloadTemperaturePair> chart = new List<WorkloadTemperaturePair>
            {
                new WorkloadTemperaturePair(0, 0), new WorkloadTemperaturePair(30, 100), new WorkloadTemperaturePair(50, 100),
                new WorkloadTemperaturePair(70, 100), new WorkloadTemperaturePair(90, 100), new WorkloadTemperaturePair(100, 100),
            };
            CoordinateSystem.SmartFanDataPointSet set = new CoordinateSystem.SmartFanDataPointSet();
            WorkloadTemperaturePairConverter.To(FanConfigMode.RpmFixedMode, chart, ref set);

            List<WorkloadTemperaturePair> back = new List<WorkloadTemperaturePair>();
            WorkloadTemperaturePairConverter.To(FanConfigMode.RpmFixedMode, set, true, ref back);

            Assert.Equal(chart.Select(p => p.Temperature), back.Select(p => p.Temperature));
            Assert.Equal(chart.Select(p => p.Workload), back.Select(p => p.Workload));
        }

        [Fact]
        public void TooFewPointsOrASingleConfigGiveNothing()
        {
            List<WorkloadTemperaturePair> points = new List<WorkloadTemperaturePair>();
            WorkloadTemperaturePairConverter.To(new SmartGuardianFanConfigCollection { new SmartGuardianFanConfig() }, ref points);
            Assert.Empty(points);

            SmartGuardianFanConfigCollection back = new SmartGuardianFanConfigCollection { new SmartGuardianFanConfig() };
            WorkloadTemperaturePairConverter.To(new List<WorkloadTemperaturePair> { new WorkloadTemperaturePair(), new WorkloadTemperaturePair(), new WorkloadTemperaturePair(), new WorkloadTemperaturePair() }, ref back);
            Assert.Empty(back);
        }
    }
}
