/*
 * Values 0 and 1, named for where full speed sits on the temperature axis.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    public enum TemperatureYAxisPositionTypes
    {
        FullSpeedInTheLastTemperaturePosition = 0,
        FullSpeedInTheLast2TemperaturePosition,
    }
}
