/*
 * PMC2 configuration register indexes: 0x30 enables it, and 0x60 to 0x63 hold the data and command
 * base addresses.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber {
    public enum IT879xPMC2RegisterTypes {
        Enable = 0x30,
        DataBaseAddressMSBRegister = 0x60,
        DataBaseAddressLSBRegister = 0x61,
        CommandBaseAddressMSBRegister = 0x62,
        CommandBaseAddressLSBRegister = 0x63
    }

}
