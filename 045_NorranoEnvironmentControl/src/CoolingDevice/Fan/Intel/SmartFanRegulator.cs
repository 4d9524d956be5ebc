/*
 * Declares an internal class whose constructor does nothing.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    internal class SmartFanRegulator
    {
        public SmartFanRegulator()
        {
        }
    }
}
