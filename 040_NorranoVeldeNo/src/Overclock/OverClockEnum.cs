using System;

namespace Norrano.VeldeNo.Overclock
{
    // PowerProtectionTypes stands in 006 (Norrano.VeldeNo.Common.Overclock.Voltage, the same members and
    // values, the fullest copy); callers here use that one.

    // OverClockControlTypes stands in 006 (Norrano.VeldeNo.Common.Overclock, the same members and values, the
    // fullest copy); callers here use that one.

}
