using System;

namespace Norrano.Maths
{
    /// <summary>
    /// Provides the function to calculate the value of DateTime object.
    /// </summary>
    public static class DateTimeMath
    {
        /// <summary>
        /// Rounds up the DateTime to the specified TimeSpan.
        /// </summary>
        /// <param name="dt">The specified DateTime object to be rounded.</param>
        /// <param name="d">The specified TimeSpan.</param>
        /// <returns>DateTime object.</returns>
        public static DateTime RoundUp(DateTime dt, TimeSpan d)
        {
            // Adding d - 1 before the integer division pushes any partial interval up to the next
            // boundary. With d of 15 minutes, 10:07 becomes 10:15 and 10:15 stays 10:15. A zero
            // TimeSpan throws DivideByZeroException, and a result past DateTime.MaxValue throws.
            // The returned value has DateTimeKind.Unspecified.
            return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks);
        } // end public static DateTime RoundUp(DateTime dt, TimeSpan d)

        /// <summary>
        /// Rounds up the DateTime to the specified TimeSpan on midpoint.
        /// </summary>
        /// <param name="dt">The specified DateTime object to be rounded.</param>
        /// <param name="d">The specified TimeSpan.</param>
        /// <returns>DateTime object.</returns>
        public static DateTime RoundUpOnMidpoint(DateTime dt, TimeSpan d)
        {
            // Adds half an interval plus one tick before truncating. With d of 10 ticks, 13 gives
            // 10, while 14 and 15 both give 20.
            return new DateTime((dt.Ticks + d.Ticks / 2 + 1) / d.Ticks * d.Ticks);
        } // end public static DateTime RoundUpOnMidpoint(DateTime dt, TimeSpan d)

        /// <summary>
        /// Rounds down the DateTime to the specified TimeSpan.
        /// </summary>
        /// <param name="dt">The specified DateTime object to be rounded.</param>
        /// <param name="d">The specified TimeSpan.</param>
        /// <returns>DateTime object.</returns>
        public static DateTime Floor(DateTime dt, TimeSpan d)
        {
            // Integer division truncates, which is a floor because ticks are never negative. With
            // d of 15 minutes, 10:14 becomes 10:00.
            return new DateTime(dt.Ticks / d.Ticks * d.Ticks);
        } // end public static DateTime Floor(DateTime dt, TimeSpan d)

        /// <summary>
        /// Rounds up the DateTime to the specified TimeSpan.
        /// </summary>
        /// <param name="dt">The specified DateTime object to be rounded.</param>
        /// <param name="d">The specified TimeSpan.</param>
        /// <returns>DateTime object.</returns>
        public static DateTime Ceiling(DateTime dt, TimeSpan d)
        {
            // Uses the same formula as RoundUp, so the two always return the same value.
            return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks);
        } // end public static DateTime Ceiling(DateTime dt, TimeSpan d)
    } // end public static class DateTimeMath    
} // end namespace Norrano.Maths
