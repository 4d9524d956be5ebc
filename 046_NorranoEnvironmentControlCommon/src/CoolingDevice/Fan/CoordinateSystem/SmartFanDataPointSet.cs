/*
 * Holds one fan curve: a mode (SmartFanMode by default), a delta temperature, a fan speed and an
 * ordered list of points that starts empty. Clone gives a deep copy by cloning each point, so the
 * copy's list and points can be edited apart from the source.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    [Serializable]
    public class SmartFanDataPointSet : IEquatable<SmartFanDataPointSet>
    {
        public SmartFanDataPointSet()
        {
            this.Mode = FanConfigMode.SmartFanMode;
            this.DeltaTemperature = 0;
            this.FanSpeed = 0;

            this.DataPoints = new List<SmartFanDataPoint>();
        }

        public FanConfigMode Mode { get; set; }

        public int DeltaTemperature { get; set; }
        public int FanSpeed { get; set; }

        // The setting of Fan Curve, or we can call it Smart fan Setting
        public List<SmartFanDataPoint> DataPoints { get; set; }

        public object Clone()
        {
            SmartFanDataPointSet result = new SmartFanDataPointSet()
            {
                Mode = this.Mode,
                DeltaTemperature = this.DeltaTemperature,
                FanSpeed = this.FanSpeed
            };

            foreach (SmartFanDataPoint item in this.DataPoints)
            {
                result.DataPoints.Add((SmartFanDataPoint)item.Clone());
            }


            return result;
        }

        /// <summary>
        /// Compares Mode, DeltaTemperature and FanSpeed, then point counts, then points pairwise by
        /// position. The same points in another order make the sets unequal. Two empty lists with
        /// matching fields are equal.
        /// </summary>
        public bool Equals(SmartFanDataPointSet other)
        {
            bool bEquals = false;

            if (this.Mode != other.Mode)
                return bEquals;

            if (this.DeltaTemperature != other.DeltaTemperature)
                return bEquals;

            if (this.FanSpeed != other.FanSpeed)
                return bEquals;

            // Checking the counts first keeps other.DataPoints[i] inside its range in the loop
            // below.
            if (this.DataPoints.Count != other.DataPoints.Count)
                return bEquals;

            bEquals = true;
            for (int i = 0; i < this.DataPoints.Count; i++)
            {
                if (!this.DataPoints[i].Equals(other.DataPoints[i]))
                {
                    bEquals = false;
                    break;
                }
            }

            return bEquals;
        }
    }
}
