namespace Norrano.Globalization
{
    public enum MeasurementSystemTypes
    {
        MetricSystem = 0,
        ImperialSystem,
    }
}
