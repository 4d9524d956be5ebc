using System;
using System.Collections.Generic;
using OxyPlot;

namespace Norrano.SolroDor.Fan
{

    // Add doc 2023/08/30
    /// <summary>
    /// It is a converting tool for converting the structure which is needed when drawing chart with OxyPlot component.
    /// </summary>
    public static class WorkloadFanSpeedPairConverter
    {

        // Add doc 2023/08/30
        /// <summary>
        /// Make this WorkloadFanSpeedPair class core convert wrokloadFanSpeedPair object to the OxyPlot component could handle.
        /// </summary>
        /// <param name="sourceData">
        /// It is a core package structure in this WorkloadFanSpeedPairConverter class.
        /// </param>
        /// <param name="destinationData">
        /// The structure could be used in OxyPlot widget for drawing.
        /// </param>
        public static void To (List<WorkloadFanSpeedPair> sourceData, ref List<DataPoint> destinationData)
        {
            /**
             * @brief
             * x_workload : short form of workload in x_axis.
             * y_fanSpeed : short form of fan speed in y_axis.
            */
            double x_workload = default;
            double y_fanSpeed = default;

            // A null destination makes the call do nothing; there is no list to fill, so the
            // caller gets nothing back.
            if (destinationData == null)
            {
                return;
            }

            /**
             * @brief
             * []
             * Step : Clear up destination structure if it isn't empty.
             * []
            */
            if (destinationData.Count > 0)
            {
                // Clearing first means the list ends up holding only this call's points, and any
                // earlier points are always dropped.
                destinationData.Clear ();
            }

            /**
             * @brief
             * []
             * Step : return immediately if sourceData is empty.
             * []
            */
            if (sourceData.Count.Equals (0))
            {
                // An empty source still leaves the destination cleared, so the chart shows no
                // points instead of stale ones.
                return;
            }

            /**
             * @brief
             * []
             * Step : ready to fill out the destination structure
             * []
            */
            foreach (WorkloadFanSpeedPair unit in sourceData)
            {
                // Workload becomes X and fan speed becomes Y, both widened to double as DataPoint
                // needs.
                x_workload = (double)unit.Workload;
                y_fanSpeed = (double)unit.FanSpeed;

                // Points keep the source order with no sorting or de-duplication, so the line is
                // drawn in list order.
                destinationData.Add (new DataPoint (x_workload, y_fanSpeed));
            }
        }
    }
}
