/*
 * Flags for how fan speed is controlled and the kinds of tuning data, each with None as zero.
 */
namespace Norrano.GraphicsCard
{
    public enum TuningConfigDataFanCustomizedFlag
    {
        None = 0,
        Automatic = 1,
        Manual = 2,
        UserDefined = 3,
    }

    public enum TuningConfigDataType
    {
        None = 0,
        Frequency = 1,
        Voltage = 2,
        Fan = 3,
        Temperature = 4
    }
}
