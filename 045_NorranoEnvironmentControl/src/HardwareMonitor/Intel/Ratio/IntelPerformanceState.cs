using System;
using Norrano.Win32.YCC;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Ratio
{
    /// <summary>
    /// Reads the current core ratio and voltage from one performance status register read.
    /// </summary>
    internal class IntelPerformanceState
    {
        /// <summary>
        /// Current Performance State Value (R)
        /// </summary>
        private const UInt32 MSR_IA32_PERF_STS = 0x198;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelPerformanceState"/> class.
        /// </summary>
        public IntelPerformanceState()
        {

        }

        /// <summary>
        /// Reads the specified p current core p state ratio.
        /// </summary>
        /// <param name="pCurrentVoltage">The p current voltage.</param>
        /// <param name="pCurrentCorePStateRatio">The p current core p state ratio.</param>
        public void Read(out Single pCurrentVoltage, out UInt32 pCurrentCorePStateRatio)
        {
            UInt64 nResult = 0;
            UInt64 nChannel = 0L;
            Single fResult = 0.0f;

            pCurrentVoltage = 0.0f;
            pCurrentCorePStateRatio = 0x00;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_STS, out nResult);
            // A zero register value gives zero for both outputs, which callers cannot tell apart
            // from a missing reading.
            if (nResult == 0L)
            {
                return;
            }

            // Bits 8 to 15 hold the ratio; for example 0x2400 gives a ratio of 0x24, that is 36.
            nChannel = nResult & 0x00000000FF00UL;
            if (nChannel > 0)
            {
                pCurrentCorePStateRatio = Convert.ToUInt32(nChannel >> 8);
            }

            // Bits 32 to 47 are the voltage in units of 1/8192 V; a field value of 0x2000 (8192)
            // reads as 1.0 V.
            nChannel = nResult & 0xFFFF00000000UL;
            if (nChannel > 0)
            {
                fResult = nChannel >> 32;
                pCurrentVoltage = fResult / 8192.0f;
            }
        }
    }
}
