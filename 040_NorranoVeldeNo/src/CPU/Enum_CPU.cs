/*
 * Declares two processor vendor enumerations; only Vendor has an Unknown member, at zero.
 */
namespace Norrano.VeldeNo.CPU
{
    enum ProcessorVender
    {
        Intel,
        AMD
    }

    enum Vendor
    {
        Unknown,
        Intel,
        AMD
    }
}
