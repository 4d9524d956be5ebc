/*
 * Bit flags for safeguard features that can be combined; None and NONE both mean zero.
 */
namespace Norrano.VeldeNo.Common
{
    using System;

    [Flags]
    public enum TuningSafeguardFeatures
    { 
        None = 0,
        NONE = None,
        OTP = 0x00000001,
        OPP = 0x00000002,
        OCP = 0x00000004,
        OVP = 0x00000008,
        UVP = 0x00000010,
        SCP = 0x00000020
    }
}
