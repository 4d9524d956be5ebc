/*
 * Lists JMicron USB chip models, and so far only Unknown at zero.
 */
namespace Norrano.ComputerSystemHardware.Storage.USBControllers.JMicron
{
    public enum JMicronUsbControllerChipModels
    {
        Unknown = 0x0000,
    }

}
