/*
 * Names Windows versions in ascending order, after Unknown = 0, so later versions compare greater.
 */
namespace Norrano.SystemInformation
{
    public enum OSPlatformVersionTypes
    {
        Unknown,
        Windows7,
        Windows8,
        Windows8d1,
        Windows10,
        Windows11,
    }
}
