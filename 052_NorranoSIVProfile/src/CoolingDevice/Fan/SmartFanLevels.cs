/*
 * Fan levels from Unknow at 0 to Extreme at 4, numbered in declaration order.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    using System;

    [Flags()]
    public enum SmartFanLevels
    {
        Unknow = 0,
        Silent,
        Standard,
        Performance,
        Extreme
    }
}
