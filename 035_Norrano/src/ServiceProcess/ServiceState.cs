/*
 * Lists service states; since Unknown is -1, NotFound is 0 and so is the default value.
 */
namespace Norrano.ServiceProcess
{
    public enum ServiceState
    {
        Unknown = -1,
        NotFound,
        Stop,
        Run,
        Stopping,
        Starting,
    }
}
