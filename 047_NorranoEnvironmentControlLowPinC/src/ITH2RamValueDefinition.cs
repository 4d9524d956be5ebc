/*
 * Shared limits for H2RAM fan values: PWM duty tops out at 0xFF, and temperatures span 0 to 100.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    internal static class ITH2RamValueDefinition
    {
        public const int VAL_MAX_PWM = 0xFF;
        public const int VAL_MIN_TEMPERATURE = 0;
        public const int VAL_MAX_TEMPERATURE = 100;
    }
}
