/*
 * Lists ITE LED effect modes as consecutive byte codes, from None at 0x0 to ColorRain at 0x12, so
 * each mode fits in one byte.
 */
using System;

namespace Norrano.ComputerSystemHardware.OutputDevices.Lights.ITE
{
    public enum IteLedModes : byte
    {
        None = 0x0,
        Pulse = 0x1,
        Music = 0x2,
        Cycle = 0x3,
        Static = 0x4,
        Flash = 0x5,
        Random = 0x6,
        Intelligent = 0x7,
        Transition = 0x8,
        Demo = 0x9,

        /// <summary>
        /// The codes continue past 0x9 with no gaps.
        /// </summary>
        Wave = 0xA,
        StarSlide = 0xB,
        Meteor = 0xC,
        Shaking = 0xD,
        Explosion = 0xE,
        Recover = 0xF,
        DoubleMeteor = 0x10,
        ColorStack = 0x11,
        ColorRain = 0x12
    }
}
