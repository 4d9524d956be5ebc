/*
 * Lists the easy-setup control kinds and the XMP profile states, numbered implicitly from zero.
 */
using System;

namespace Norrano.VeldeNo.EasyFunctions
{
    enum EASY_SETUP_CONTROL_TYPE
    {
        BCLK,
        Memory,
        XMP,
        Ratio,
        TurboRatio,
        GFX,
        Voltage,
        CPBStatus
    }

    enum MEMORY_XMP_STATUS
    {
        None,
        XMP1,
        XMP2,
        All
    }
}
