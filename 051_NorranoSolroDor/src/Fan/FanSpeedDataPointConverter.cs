/*
 * Copies fan-speed samples into OxyPlot data points, using PWM percentage as X and RPM as Y, and
 * refills the caller's list in place.
 */
using OxyPlot;
using System.Collections.Generic;

namespace Norrano.SolroDor.Fan
{
    public static class FanSpeedDataPointConverter
    {
	public static void To(List<FanSpeedDataPoint> sourceDatas, ref List<DataPoint> destinationDatas)
        {
            double dXValue = 0;
            double dYValue = 0;
            if (destinationDatas == null)
            {
                return;
            }

            // The destination is emptied before the source is checked, so a null or empty source
            // leaves it empty instead of holding stale points.
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null)
            {
                return;
            }

            if (sourceDatas.Count == 0)
            {
                return;
            }

            // Order is kept: source item n becomes point n.
            foreach (FanSpeedDataPoint dataPoint in sourceDatas)
            {
                dXValue = dataPoint.PwmPercetage;
                dYValue = dataPoint.RPM;
                destinationDatas.Add(new DataPoint(dXValue, dYValue));
            }
        }
    }
}
