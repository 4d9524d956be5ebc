using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;

namespace Norrano.SolroDor.Fan
{
    /// <summary>
    /// The fan curve in stair mode: each point's workload holds until the next point's
    /// temperature.
    /// </summary>
    public class FanStairStepPlotModel : FanWorkloadPlotModel
    {
        protected override LineSeries CreateSeries()
        {
            return new StairStepSeries();
        }

        protected override double CalculateWorkload(List<DataPoint> dataPoints, double temperature)
        {
            return CoordinateGeometry.CalcStairStepY1(dataPoints, temperature);
        }
    }
}
