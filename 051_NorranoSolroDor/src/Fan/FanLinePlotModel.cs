using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;

namespace Norrano.SolroDor.Fan
{
    /// <summary>
    /// The fan curve in slope mode: straight lines between the points; the workload at a
    /// temperature is read by linear interpolation.
    /// </summary>
    public class FanLinePlotModel : FanWorkloadPlotModel
    {
        protected override LineSeries CreateSeries()
        {
            return new LineSeries();
        }

        protected override double CalculateWorkload(List<DataPoint> dataPoints, double temperature)
        {
            return CoordinateGeometry.CalcY1(dataPoints, temperature);
        }
    }
}
