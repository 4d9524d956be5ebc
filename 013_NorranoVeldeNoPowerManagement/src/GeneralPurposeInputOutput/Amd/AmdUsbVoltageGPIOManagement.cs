namespace Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput.Amd
{
    /// <summary>
    /// USB port power GPIOs of AMD chipsets: FCH GPIO control registers (0xFED81500 onward),
    /// output value in bit 22.
    /// </summary>
    public class AmdUsbVoltageGPIOManagement : UsbVoltageGPIOManagementBase
    {
    }
}
