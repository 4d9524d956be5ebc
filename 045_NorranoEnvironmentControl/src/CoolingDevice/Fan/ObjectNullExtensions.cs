namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// The IsNull() test the fan placement tables call on their lists.
    /// </summary>
    internal static class ObjectNullExtensions
    {
        /// <summary>
        /// True when the reference is null.
        /// </summary>
        public static bool IsNull<T>(this T value) where T : class
        {
            return value == null;
        }
    }
}
