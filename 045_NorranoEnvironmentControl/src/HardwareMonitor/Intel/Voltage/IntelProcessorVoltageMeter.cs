/*
 * Reads the processor core voltage from the MSR_IA32_PERF_STS register and converts its upper half
 * to a float value.
 */
using Norrano.Win32.YCC;
using Norrano.EnvironmentControl.Common;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage
{
    internal static class IntelProcessorVoltageMeter
    {
        private const uint MSR_IA32_PERF_STS   = 0x198;

        public static void ReadInternalVCore(out float pProcessorVCoreValue)
        {
            ulong outValue        = 0;
            float currentVBlazeInternal = 0.0f;
            pProcessorVCoreValue   = 0.0f;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_STS, out outValue);
            // Bits 32–63 are kept and divided by 8192 as a float. For example, 9830 gives about
            // 1.19995, and 0 leaves the output at 0.
            currentVBlazeInternal = (uint)(outValue >> 32);
            if (currentVBlazeInternal > 0) pProcessorVCoreValue = currentVBlazeInternal / 8192;
        }
    }
}
