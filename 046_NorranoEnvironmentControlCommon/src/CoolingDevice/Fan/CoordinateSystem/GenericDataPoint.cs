/*
 * Stores a pair of X and Y values of any type, compared by value and printed as "X Y". Clone
 * copies the two values into a new point; for a reference type T, the copy shares the same
 * objects.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    [Serializable]
    class GenericDataPoint<T> : IEquatable<GenericDataPoint<T>>
    {
        private T m_xCoordinate;
        private T m_yCoordinate;

        public GenericDataPoint()
        {
        }

        public GenericDataPoint(T x, T y)
        {
            this.m_xCoordinate = x;
            this.m_yCoordinate = y;
        }

        public object Clone()
        {
            return new GenericDataPoint<T>()
            {
                X = this.X,
                Y = this.Y
            };
        }

        public T X
        {
            get { return m_xCoordinate; }
            set { m_xCoordinate = value; }
        }

        public T Y
        {
            get { return m_yCoordinate; }
            set { m_yCoordinate = value; }
        }

        public bool Equals(GenericDataPoint<T> other)
        {
            if (this.X.Equals(other.X))
                return Y.Equals(other.Y);
            else
                return false;
        }

        public override string ToString()
        {
            // Joins the coordinates with a single space (character 32), and a null coordinate
            // contributes nothing. X 30 and Y 50 print as "30 50", and a null Y prints as "30 ".
            return (this.X != null ? this.X.ToString() : null) + (char)32 + (this.Y != null ? this.Y.ToString() : null);
        }
    }
}
