/*
 * Defines three modes, with Normal at zero, then ECO and Turbo.
 */
using System.Management;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public enum EcoTurboModes
    {
        Normal = 0,
        ECO,
        Turbo,
    }
}
