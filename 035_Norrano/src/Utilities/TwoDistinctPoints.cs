/*
 * Computes the slope through two points and back-solves the first point's y from a slope and the
 * second point, returning 0 where a slope is undefined.
 */
#region USINGS
#endregion

namespace       Norrano.Utilities
{
    public static class TwoDistinctPoints
    {
        public static double CalculateSlope(double x1, double y1, double x2, double y2)
        {
            double result = 0;
            if (y2 == y1) { return result; }
            // Equal x values mean a vertical line; 0 is returned instead of dividing by zero.
            if (x2 == x1) { return result; }
            try
            {
                result = (y2 - y1) / (x2 - x1);
            }
            catch { result = 0; }
            return result;
        }


        public static double CalculateY1(double slopeOfTheLine, double x1, double x2, double y2)
        {
            double result = 0; try
            {
                // Slope 2, x1 1, x2 3, y2 10 gives 10 − 2·2 = 6.
                result = y2 - slopeOfTheLine * (x2 - x1);
            }
            catch { result = 0; }
            return result;
        }
    }
}
