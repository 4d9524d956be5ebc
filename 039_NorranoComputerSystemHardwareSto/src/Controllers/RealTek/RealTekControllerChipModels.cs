/*
 * Maps each RealTek controller chip model to its part number, with Unknown as zero.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    public enum RealTekControllerChipModels
    {
        Unknown     = 0,
        RTS5733DL   = 5733,
        RTS5735DL   = 5735,
        RTS5762     = 5762,
        RTS5763DL   = 5763,
        RTS5772     = 5772,
    }
}
