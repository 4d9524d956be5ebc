namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Voltage input (VIN) data register index of the ITE environment controller, as the voltage placement tables name them:
    /// Input0 is VIN0, index 0.
    /// </summary>
    internal enum ITE87DataIndex
    {
        Input0 = 0,
        Input1 = 1,
        Input2 = 2,
        Input3 = 3,
        Input4 = 4,
        Input5 = 5,
        Input6 = 6
    }
}
