/*
 * Enumerates three motherboard product kinds; Standard, being zero, is the default value.
 */
using System.Management;

namespace Norrano.SkinColor
{
    public enum MotherboardProductType
    {
        Standard,
        Gaming,
        Overclock
    }
}
