/*
 * Offset kinds 1 to 4 for temperature limit flags, monitor enable and fan-stop parameters.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem {
    public enum IT57xxEcSpaceOffsetTypes {
        None = 0x0,
        TemperatureLowLimitFlag = 0x1,
        TemperatureHighLimitFlag = 0x2,
        TemperatureMonitorEnable = 0x3,
        FanStopParameterBase = 0x4
    }

}
