/*
 * Contract for producing fan data-point sets: one chosen by fan level and usage, and fixed-mode
 * sets built either by default or from a duty cycle and full-speed temperature, each reporting
 * success.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

    public interface ISmartFanCoordinateSystemProfile
    {
        int MaximumSlope { get; }
        bool GetProfile(SmartFanLevels fanLevel, FanUsageTypes fanUsage, out SmartFanDataPointSet pNewSmartFanControlConfig);
        bool GetFixedModeProfile(out SmartFanDataPointSet pNewSmartFanControlConfig);
        bool GetFixedModeProfile(int newDutyCycle, int fullSpeedTemperature, out SmartFanDataPointSet pNewSmartFanControlConfig);
    }
}
