namespace Norrano.Maths
{
    /// <summary>
    /// Provides the function to calculate value by using two distinct points.
    /// </summary>
    public static class TwoDistinctPoints
    {
        /// <summary>
        /// Calculates and returns the slope of the distinct points (x1, y1) and (x2, y2).
        /// </summary>
        /// <param name="x1">The value of point1 x.</param>
        /// <param name="y1">The value of point1 y.</param>
        /// <param name="x2">The value of point2 x.</param>
        /// <param name="y2">The value of point2 y.</param>
        /// <returns>The slope of the distinct points (x1, y1) and (x2, y2). When fail to calculate that returns 0.</returns>
        public static double CalculateSlope(double x1, double y1, double x2, double y2)
        {
            double slopeOfTheLine = 0;

            // Horizontal line has zero slope
            if (y2 == y1)
            {
                return 0;
            } // end if (y2 == y1)

            // Cannot divide by zero
            if (x2 == x1)
            {
                return 0;
            } // end if (x2 == x1)

            // Double division does not throw, so a non-finite result comes back as Infinity or NaN
            // instead of reaching the catch.
            try
            {
                slopeOfTheLine = (y2 - y1) / (x2 - x1);
            }
            catch
            {
                slopeOfTheLine = 0;
            }

            return slopeOfTheLine;
        } // end public static double CalculateSlope(double x1, double y1, double x2, double y2)

        /// <summary>
        /// Calculates and returns the value of y1 with specified slope.
        /// </summary>
        /// <param name="slopeOfTheLine">The slope that is used to calculate the value of y1.</param>
        /// <param name="x1">The value of point1 x.</param>
        /// <param name="x2">The value of point2 x.</param>
        /// <param name="y2">The value of point2 y.</param>
        /// <returns>The value of y1 with specified slope. When fails to calculate that returns 0.</returns>
        public static double CalculateY1(double slopeOfTheLine, double x1, double x2, double y2)
        {
            double y1 = 0;

            try
            {
                // For example, slope 2, x1 30, x2 40 and y2 70 give 70 − 20 = 50.
                y1 = y2 - (slopeOfTheLine * (x2 - x1));
            }
            catch
            {
                y1 = 0;
            }

            return y1;
        } // end public static double CalculateY1(double slopeOfTheLine, double x1, double x2, double y2)

        /// <summary>
        /// Calculates and returns the value of y2 with specified slope.
        /// </summary>
        /// <param name="slopeOfTheLine">The slope that is used to calculate the value of y2.</param>
        /// <param name="x1">The value of point1 x.</param>
        /// <param name="y1">The value of point1 y.</param>
        /// <param name="x2">The value of point2 x.</param>
        /// <returns>The value of y2 with specified slope. When fails to calculate that returns 0.</returns>
        public static double CalculateY2(double slopeOfTheLine, double x1, double y1, double x2)
        {
            double y2 = 0;

            try
            {
                y2 = (slopeOfTheLine * (x2 - x1)) + y1;
            }
            catch
            {
                y2 = 0;
            }

            return y2;
        } // end public static double CalculateY2(double slopeOfTheLine, double x1, double y1, double x2)

        /// <summary>
        /// Calculates and returns the value of x1 with specified slope.
        /// </summary>
        /// <param name="slopeOfTheLine">The slope that is used to calculate the value of x1.</param>
        /// <param name="y1">The value of point1 y.</param>
        /// <param name="x2">The value of point2 x.</param>
        /// <param name="y2">The value of point2 y.</param>
        /// <returns>The value of x1 with specified slope. When fails to calculate that returns 0.</returns>
        public static double CalculateX1(double slopeOfTheLine, double y1, double x2, double y2)
        {
            double x1 = 0;

            try
            {
                // A zero slope gives an infinite or NaN x1, not 0, because the division does not
                // throw.
                x1 = x2 - ((y2 - y1) / slopeOfTheLine);
            }
            catch
            {
                x1 = 0;
            }

            return x1;
        } // end public static double CalculateX1(double slopeOfTheLine, double y1, double x2, double y2)

        /// <summary>
        /// Calculates and returns the value of x2 with specified slope.
        /// </summary>
        /// <param name="slopeOfTheLine">The slope that is used to calculate the value of x2.</param>
        /// <param name="x1">The value of point1 x.</param>
        /// <param name="y1">The value of point1 y.</param>
        /// <param name="y2">The value of point2 y.</param>
        /// <returns>The value of x2 with specified slope. When fails to calculate that returns 0.</returns>
        public static double CalculateX2(double slopeOfTheLine, double x1, double y1, double y2)
        {
            double x2 = 0;

            try
            {
                // For example, slope 2, x1 30, y1 50 and y2 70 give 30 + 10 = 40. A zero slope
                // gives an infinite or NaN x2, not 0.
                x2 = x1 + ((y2 - y1) / slopeOfTheLine);
            }
            catch
            {
                x2 = 0;
            }

            return x2;
        } // end public static double CalculateX2(double slopeOfTheLine, double x1, double y1, double y2)
    } // end public static class TwoDistinctPoints
} // end namespace Norrano.Maths
