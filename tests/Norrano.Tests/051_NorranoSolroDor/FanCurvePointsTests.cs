using System.Collections.Generic;
using Norrano.SolroDor.Fan;
using OxyPlot;
using OxyPlot.Series;
using Xunit;

namespace Norrano.Tests.SolroDor
{
    public class FanCurvePointsTests
    {
        // A fan curve as the EZTune panel hands it over: (temperature, workload) points.
        private static List<DataPoint> Curve()
        {
            return new List<DataPoint>
            {
                new DataPoint(20, 20), new DataPoint(40, 20), new DataPoint(60, 50), new DataPoint(80, 100),
            };
        }

        [Fact]
        public void TheSlopeCurveGivesTheInterpolatedWorkloadAtATemperature()
        {
            Assert.Equal(35.0, CoordinateGeometry.CalcY1(Curve(), 50), 6);
            Assert.Equal(50.0, CoordinateGeometry.CalcY1(Curve(), 60), 6);
            Assert.Equal(100.0, CoordinateGeometry.CalcY1(Curve(), 80), 6);
            // Outside the curve, and at or below zero, the reading is 0.
            Assert.Equal(0.0, CoordinateGeometry.CalcY1(Curve(), 90));
            Assert.Equal(0.0, CoordinateGeometry.CalcY1(Curve(), 0));
            Assert.Equal(0.0, CoordinateGeometry.CalcY1(new List<DataPoint> { new DataPoint(20, 20) }, 20));
        }

        [Fact]
        public void TheStairCurveHoldsEachWorkloadUntilTheNextPointIsPassed()
        {
            Assert.Equal(20.0, CoordinateGeometry.CalcStairStepY1(Curve(), 50));
            // Exactly on a point the step below it still holds.
            Assert.Equal(20.0, CoordinateGeometry.CalcStairStepY1(Curve(), 60));
            Assert.Equal(50.0, CoordinateGeometry.CalcStairStepY1(Curve(), 61));
            Assert.Equal(50.0, CoordinateGeometry.CalcStairStepY1(Curve(), 80));
        }

        [Fact]
        public void CopyingPointsIntoASeriesOverwritesInPlaceOrRefillsOnAnotherCount()
        {
            StairStepSeries series = new StairStepSeries();
            series.Points.AddRange(new[] { new DataPoint(1, 1), new DataPoint(2, 2), new DataPoint(3, 3), new DataPoint(4, 4) });

            CoordinateGeometry.Copy(Curve(), ref series);
            Assert.Equal(Curve(), series.Points);

            LineSeries line = new LineSeries();
            line.Points.Add(new DataPoint(9, 9));
            CoordinateGeometry.Copy(Curve(), ref line);
            Assert.Equal(Curve(), line.Points);

            // Nothing to copy leaves the series as it was.
            CoordinateGeometry.Copy(new List<DataPoint>(), ref line);
            Assert.Equal(4, line.Points.Count);
        }

        [Fact]
        public void WorkloadFanSpeedPairsBecomeWorkloadOverFanSpeedPoints()
        {
            List<DataPoint> points = new List<DataPoint> { new DataPoint(7, 7) };
            WorkloadFanSpeedPairConverter.To(new List<WorkloadFanSpeedPair> { new WorkloadFanSpeedPair(30, 1200), new WorkloadFanSpeedPair(60, 2400) }, ref points);
            Assert.Equal(new[] { new DataPoint(30, 1200), new DataPoint(60, 2400) }, points);
        }

        [Fact]
        public void TheStartOfTheLastSteepDropIsFoundLeftOfTheLowestWorkload()
        {
            List<DataPoint> points = new List<DataPoint> { new DataPoint(10, 50), new DataPoint(20, 20), new DataPoint(30, 19) };
            Assert.Equal(1, DataPointConverter.Find4MinYValue(points, 0, 10));
            Assert.Equal(0, DataPointConverter.Find4MinYValue(points, 0, 40));
            Assert.Equal(-1, DataPointConverter.Find4MinYValue(new List<DataPoint> { new DataPoint(10, 0) }, 0, 10));
        }
    }
}
