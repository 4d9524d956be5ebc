/*
 * Graphics card vendors keyed by a numeric identifier, with zero meaning unknown.
 */
namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    public enum GraphicsCardHardwareVendors
    {
        Unknown = 0,
        NVIDIA = 0x10DE,
        ATI = 0x1002
    }
}
