/*
 * Units a fan speed can be given in, with Percent as the default.
 */
namespace Norrano.GraphicsCard
{
    public enum FanSpeedType
    {
        Percent = 0,
        RPM = 1,
        UserDefined = 2,
    }
}
