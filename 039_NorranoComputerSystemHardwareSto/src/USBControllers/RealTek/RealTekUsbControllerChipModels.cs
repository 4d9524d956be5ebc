/*
 * Lists RealTek USB bridge chip models, with Unknown at zero.
 */
namespace Norrano.ComputerSystemHardware.Storage.USBControllers.RealTek
{
    public enum RealTekUsbControllerChipModels
    {
        Unknown         = 0x0000,
        RTL9210         = 0x9210,                           //37392
    }

}
