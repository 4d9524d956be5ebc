using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    /// <summary>
    /// One point of a fan curve: X the temperature, Y the duty cycle (0 to 255).
    /// </summary>
    [Serializable]
    public class SmartFanDataPoint : IEquatable<SmartFanDataPoint>, ICloneable
    {
        public SmartFanDataPoint()
        {
        }

        public SmartFanDataPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public object Clone()
        {
            return new SmartFanDataPoint(this.X, this.Y);
        }

        public bool Equals(SmartFanDataPoint other)
        {
            return other != null && this.X == other.X && this.Y == other.Y;
        }
    }
}
