using Norrano.HardwareMonitor.Hardware.GraphicsCard;

namespace MB.CPNT.EZTune.Utilities
{
    /// <summary>
    /// The GPU side of the sensor service (sensord): whether it has reported a graphics card, by
    /// the presence flag it keeps in the registry (<see cref="RegGraphicsCardManagement"/>).
    /// </summary>
    internal static class GpuSensordLauncher
    {
        public static bool Exists()
        {
            return RegGraphicsCardManagement.Instance.IsExist();
        }
    }
}
