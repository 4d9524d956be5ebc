/*
 * Shared names and wait values for system-wide mutexes that serialize hardware access.
 */
namespace Norrano.ComputerSystemHardware
{
    internal static class CSHMutexString
    {
        public const int VAL_TIMEOUT_INTERVAL = 800;
        /// <summary>
        /// Minus one means wait without a time limit.
        /// </summary>
        public const int VAL_TIMEOUT_INFITE_INTERVAL = -1;

        /// <summary>
        /// The Global\ prefix makes the mutex visible across all sessions.
        /// </summary>
        public const string TXT_INTEL_OC_MAILBOX = @"Global\Access_Intel_OC_Mailbox";

        public const string TXT_APIC_CLOCK_MEASURE = @"Global\Access_APIC_Clk_Measure";

        public const string TXT_PCI = @"Global\Access_PCI";

    }
}
