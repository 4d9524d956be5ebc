/*
 * Lists service start modes; the values run from Start = 0 to Disabled = 4 in declaration order.
 */
namespace Norrano.ServiceProcess
{
    public enum ServiceBootFlag
    {
        Start,
        SystemStart,
        AutoStart,
        DemandStart,
        Disabled,
    }
}
