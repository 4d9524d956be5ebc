namespace Norrano.VeldeNo.PowerManagement.Voltage
{
    /// <summary>
    /// Base of the AMD platform voltage regulators (SMBus, see PowerRegulatorBase).
    /// </summary>
    public abstract class AmdBaseVoltageRegulator : PowerRegulatorBase
    {
    }
}
