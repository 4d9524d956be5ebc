/*
 * Enumerates the feature kinds, with Unknown as the zero default.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal enum EasyFunctionFeatures
    {
        Unknown = 0,
        EasyVoltage = 1,
        EasyHealth = 2,
        EasySmartFan = 3,
        EasySetup = 4
    }
}
