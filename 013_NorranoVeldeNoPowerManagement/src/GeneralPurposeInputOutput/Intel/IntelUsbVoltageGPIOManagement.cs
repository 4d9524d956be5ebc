namespace Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput.Intel
{
    /// <summary>
    /// USB port power GPIOs of Intel chipsets: PCH pad configuration registers in the sideband
    /// (PCR) memory window, output state in bit 0.
    /// </summary>
    public class IntelUsbVoltageGPIOManagement : UsbVoltageGPIOManagementBase
    {
    }
}
