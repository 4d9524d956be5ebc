/*
 * USB port switch targets: PCH is 0, and IT8951 and HUB share 1.
 */
using Norrano.WmiAcpi;

namespace Norrano.WmiAcpi.USB
{
    public enum USBPortSwitchPositions
    {
        PCH,
        IT8951,
        HUB = IT8951
    }
}
