/*
 * Each name is its value in hex: 0x9BDD = 39901, 0x9BDE = 39902.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd
{
    public enum AmdEasyVoltageGroupIdentification
    {
        EVGID_Unknown = 0,

        EVGID_9BDD = 39901,
        EVGID_9BDE
    }
}
