namespace Norrano.Globalization.Temperature
{
    #region Define enumeration data.
    /// <summary>
    /// Defines a listing of available temperature unit.
    /// </summary>
    public enum TemperatureUnits
    {
        /// <summary>
        /// Unknown or unsupported temperature unit.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Celsius unit (e.g. 60C).
        /// </summary>
        CelsiusUnit,

        /// <summary>
        /// Fahrenheit unit (e.g. 60F).
        /// </summary>
        FahrenheitUnit,

        // The names other callers use for the same units.
        Celsius = CelsiusUnit,
        Fahrenheit = FahrenheitUnit,
        Undefined = Unknown,
        UNKNOWN = Unknown,
    }

    #endregion Define enumeration data.
}
