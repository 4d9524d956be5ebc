using System;

namespace Norrano.GraphicsCard
{
    /// <summary>
    /// Scales values between the drivers' integer units and the values shown and entered by the
    /// user: a driver value is the shown value times the precision (for example 10 kHz units with
    /// precision 100 give MHz).
    /// </summary>
    internal static class ConvertNumeric
    {
        public static float ToDisplayFormat(float value, float precision)
        {
            return value / precision;
        }

        public static int ToSavingFormat(float value, float precision)
        {
            return Convert.ToInt32(value * precision);
        }
    }
}
