namespace Norrano.Maths
{
    /// <summary>
    /// Provides the function to calculate the value of Slope.
    /// </summary>
    public static class SlopeConvertor
    {
        /// <summary>
        /// Translates the specified two distinct points (x1,y1) and (x2,y2) to slope.
        /// </summary>
        /// <param name="x1">The x value of the first point.</param>
        /// <param name="y1">The y value of the first point.</param>
        /// <param name="x2">The x value of the second point.</param>
        /// <param name="y2">The y value of the second point.</param>
        /// <param name="pSlope">When this method has executed successfully, pSlope contains slope of two the distinct points expressed in float value. Otherwise, 0.</param>
        public static void ToSlope(float x1, float y1, float x2, float y2, out float pSlope)
        {
            float result = 0;
            pSlope = 0;

            // Vertical and horizontal lines both leave pSlope at 0, so a zero result cannot tell a
            // flat line from points with equal x.
            if (x2 == x1)
            {
                return;
            } // end if (x2 == x1)

            if (y2 == y1)
            {
                return;
            } // end if (y2 == y1)

            result = (y2 - y1) / (x2 - x1);
            pSlope = result;
        } // end public static void ToSlope(float x1, float y1, float x2, float y2, out float pSlope)


        /// <summary>
        /// Translates y2 with the specified slope and others.
        /// </summary>
        /// <param name="slope">The slope to be calculate y2 with.</param>
        /// <param name="x1">The x value of the first point.</param>
        /// <param name="y1">The y value of the first point.</param>
        /// <param name="x2">The x value of the second point.</param>
        /// <param name="pY2">When this method has executed successfully, pY2 contains value of the specified y2. Otherwise, 0.</param>
        public static void ToPwm(float slope, float x1, float y1, float x2, out float pY2)
        {
            pY2 = 0;

            // A zero slope means a flat line, so y2 is simply y1.
            if (slope == 0)
            {
                pY2 = y1;
                return;
            } // end if (slope == 0)

            // For example, slope 2 with (30, 50) and x2 40 gives 2 × 10 + 50 = 70.
            pY2 = slope * (x2 - x1) + y1;
        } // end public static void ToPwm(float slope, float x1, float y1, float x2, out float pY2)

        /// <summary>
        /// Translates x2 with the specified slope and others.
        /// </summary>
        /// <param name="slope">The slope to be calculate x2 with.</param>
        /// <param name="x1">The x value of the first point.</param>
        /// <param name="y1">The y value of the first point.</param>
        /// <param name="extendedPwmValue">The extended PWM (or y2) value to be used to calculate x2 with.</param>
        /// <param name="pX2">When this method has executed successfully, pX2 contains the value of the specified x2. Otherwise, 0.</param>
        public static void ToExtendedTemperature(float slope, float x1, float y1, float extendedPwmValue, out float pX2)
        {
            float temp = 0;
            pX2 = 0;

            if (slope == 0)
            {
                pX2 = x1;
                return;
            } // end if (slope == 0)

            // extendedPwmValue is an offset added to y1, and the target y is capped at 255. For
            // example, slope 2, x1 30, y1 200 and offset 100 cap the target to 255, giving x2 = 55
            // / 2 + 30 = 57.5.
            temp = y1 + extendedPwmValue;
            if (temp > 255)
            {
                temp = 255;
            } // end if (temp > 255)

            pX2 = (temp - y1) / slope + x1;
        } // end public static void ToExtendedTemperature(float slope, float x1, float y1, float extendedPwmValue, out float pX2)

        /// <summary>
        /// Translates x1 with the specified slope and others.
        /// </summary>
        /// <param name="slope">The slope to be calculate x1 with.</param>
        /// <param name="y2">The y value of the second point.</param>
        /// <param name="y1">The y value of the first point.</param>
        /// <param name="x2">The x value of the second point.</param>
        /// <param name="pX1">When this method has executed successfully, pX1 contains the value of the specified x1. Otherwise, 0.</param>
        public static void ToTemperatureLimit4FanStart(float slope, float y2, float y1, float x2, out float pX1)
        {
            float value = 0;
            pX1 = 0;

            // Both a zero slope and an equal y pair return x2 unchanged.
            if (slope == 0)
            {
                pX1 = x2;
                return;
            } // end if (slope == 0)

            if (y2 == y1)
            {
                pX1 = x2;
                return;
            } // end if (y2 == y1)

            // For example, slope 2, y2 100, y1 50 and x2 60 give 60 − 25 = 35.
            value = x2 - (y2 - y1) / slope;
            pX1 = value;
        } // end public static void ToTemperatureLimit4FanStart(float slope, float y2, float y1, float x2, out float pX1)
    } // end public static class SlopeConvertor    
} // end namespace Norrano.Maths
