/*
 * Reads the current core voltage from the IA32_PERF_STATUS register through the native MSR call,
 * and reports zero volts when the read throws.
 */
using Norrano.NativeFunctions;
using Norrano.Win32.YCC;
using System;

namespace Norrano.StressTest.Processor.Intel
{
    internal class IntelCoreVoltage
    {
        // MSR
        private const uint MSR_IA32_PERF_STS = 0x198;

        public IntelCoreVoltage()
        {
        }

        public void Read(out double pCoreVoltage)
        {
            UInt64 processorRawData = 0UL;
            double rawData = 0.0D;
            double multiplier = 8192.0D;

            pCoreVoltage = 0.0D;

            try
            {
                NativeYccV2Methods.ReadMSR(MSR_IA32_PERF_STS, out processorRawData);
                // Bits 47:32 hold the voltage in units of 1/8192 V; for example, a field value of
                // 6554 gives 6554 / 8192 ≈ 0.80 V.
                rawData = (processorRawData >> 32) & 0xffff;
                pCoreVoltage = (rawData) / multiplier;                
            }
            catch
            {
                pCoreVoltage = 0;
            }
        }
    }
}
