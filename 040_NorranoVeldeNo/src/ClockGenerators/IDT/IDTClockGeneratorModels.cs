/*
 * Numeric IDT clock generator model codes; the converter never treats zero, Unknown, as supported.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    public enum IDTClockGeneratorModels
    {
        Unknown = 0,
        IDT9FGP530 = 49153,
        IDT9FGP310 = 6425,
        IDT9FGP630 = 49169,
        IDT9FGP41742 = 33041,
        IDT9FGP1214 = 1,
        IDT6V41821 = 49441,
    }
}
