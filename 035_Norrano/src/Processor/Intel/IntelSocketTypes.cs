/*
 * Names Intel CPU sockets, with Unknown first so it gets the default value 0.
 */
namespace Norrano.Processor.Intel
{
    public enum IntelSocketTypes
    {
        Unknown,
        LGA2011,
        LGA2011_3,
        LGA1155,
        LGA1150,
        LGA1151,
        LGA1700,
        LGA2066,
        LGA4677,
    }
}
