/*
 * Tags an external sensor's source: either unknown, the zero default, or a GPU.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    public enum SensorExternalTypes
    {
        Unknown = 0,
        GPU = 1
    }
}
