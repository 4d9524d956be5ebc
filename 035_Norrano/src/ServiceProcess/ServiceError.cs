/*
 * Ranks service error levels from Ignore = 0 up to Critical = 3.
 */
namespace Norrano.ServiceProcess
{
    public enum ServiceError
    {
        Ignore,
        Normal,
        Severe,
        Critical,
    }
}
