/*
 * Lists the easy-setup control kinds, numbered from zero in order, and XMP profile flags where All
 * sets both bits.
 */
using System;

namespace Norrano.VeldeNo.EasyFunctions
{
    public enum EasySetupControlTypes
    {
        BCLK = 0,
        Memory
        ,
        XMP
        ,
        Ratio
        ,
        TurboRatio
        ,
        GFX
        ,
        Voltage
        ,
        CPBStatus
    }

    /*  Bitmask  */
    public enum XMPOptions
    {
        None = 0,
        XMP1 = 1,
        XMP2 = 2,
        All = XMP1 | XMP2
    }
}
