/*
 * Picks the PMC2 channel: data port, command port or mailbox.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber {
    public enum IT879xPMC2TunnelTypes {
        Data,
        Command,
        Mailbox
    }

}
