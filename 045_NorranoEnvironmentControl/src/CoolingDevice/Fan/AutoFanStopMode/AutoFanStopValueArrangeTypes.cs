/*
 * Lists the value layouts an Auto Fan Stop setting may use.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    internal enum AutoFanStopValueArrangeTypes
    {
        None = 0,
        Front8Back2 = 0x01,
        Front9Back2 = 0x02,
    }
}
