/*
 * Names the eight IT829x LED zones by codes 0x20 to 0x27, with None as 0.
 */
namespace Norrano.ComputerSystemHardware.OutputDevices.Lights.ITE.IT829x
{
    public enum IT829xLedZonePositions
    {
        None = 0,

        LED0 = 0x20,
        lED1 = 0x21,
        LED2 = 0x22,
        LED3 = 0x23,
        LED4 = 0x24,
        LED5 = 0x25,
        LED6 = 0x26,
        LED7 = 0x27
    }
}
