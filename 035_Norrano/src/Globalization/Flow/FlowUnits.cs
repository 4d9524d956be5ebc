namespace Norrano.Globalization.Flow
{
    /// <summary>
    /// Volumetric flow rate units: litres per minute and US gallons per minute.
    /// </summary>
    public enum FlowUnits
    {
        LPM = 0,
        GPM,
    }
}
