/*
 * Does straight-line math for a fan curve through (x1, y1) and (x2, y2), with the PWM value on y.
 * ToSlope computes the slope, and the other three methods use a slope to solve for the missing y2,
 * x2 or x1. A slope of 0 makes each solver return the known coordinate instead of solving.
 */
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors
{
    internal static class SlopeConvertor
    {
        #region PUBLIC METHODS
        public static void ToSlope(float x1, float y1, float x2, float y2, out float pSlope)
        {
            float dSlope = 0.0f;
            pSlope = 0.0f;

            // A vertical or a flat line both leave the slope at 0, which the solvers treat as no
            // line; (20, 50) to (70, 255) gives 205 / 50 = 4.1.
            if (x2 == x1)
            {
                return;
            }

            if (y2 == y1)
            {
                return;
            }

            dSlope = (y2 - y1) / (x2 - x1);
            pSlope = dSlope;
        }

        public static void ToPwm(float slope, float x1, float y1, float x2, out float pY2)
        {
            pY2 = 0.0f;

            if (slope == 0.0f)
            {
                pY2 = y1;
                return;
            }

            pY2 = slope * (x2 - x1) + y1;
        }

        public static void ToExtendedTemperature(float slope, float x1, float y1, float extendedPwmValue, out float pX2)
        {
            float y2 = 0.0f;
            pX2 = 0.0f;

            if (slope == 0.0f)
            {
                pX2 = x1;
                return;
            }

            y2 = y1 + extendedPwmValue;

            // Capping y2 at 255 also caps x2: slope 4.1 from (20, 50) with an extension of 300
            // gives y2 = 255 and x2 = 205 / 4.1 + 20 = 70.
            if (y2 > 0xFF)
            {
                y2 = 0xFF;
            }

            pX2 = (y2 - y1) / slope + x1;
        }

        public static void ToTemperatureLimit4FanStart(float slope, float y2, float y1, float x2, out float pX1)
        {
            float x1 = 0.0f;

            pX1 = 0.0f;

            if (slope == 0.0f)
            {
                pX1 = x2;
                return;
            }

            if (y2 == y1)
            {
                pX1 = x2;
                return;
            }

            // y2 comes before y1 in the parameters; slope 4.1, y2 255, y1 50 and x2 70 give x1 =
            // 70 - 205 / 4.1 = 20.
            x1 = x2 - (y2 - y1) / slope;
            pX1 = x1;
        }
        #endregion
    }
}
