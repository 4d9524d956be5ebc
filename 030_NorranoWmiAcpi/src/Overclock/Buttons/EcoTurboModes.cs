/*
 * Mode numbers: Normal is 0, ECO is 1 and Turbo is 2.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public enum EcoTurboModes
    {
        Normal,
        ECO,
        Turbo,
    }
}
