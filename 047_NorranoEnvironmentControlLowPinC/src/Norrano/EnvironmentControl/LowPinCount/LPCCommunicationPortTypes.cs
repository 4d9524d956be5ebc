/*
 * Which LPC channel reaches the controller: none, H2RAM or IOFDC0.
 */
namespace Norrano.EnvironmentControl.LowPinCount
{
    public enum LPCCommunicationPortTypes
    {
        None = 0x00,
        H2Ram = 0x01,
        IOFDC0 = 0x02
    }
}
