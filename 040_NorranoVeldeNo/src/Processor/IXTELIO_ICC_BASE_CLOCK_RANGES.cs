using System;

namespace Norrano.VeldeNo.Processor
{
    /// <example><code>IXTELIO_ICC_BASE_CLOCK_RANGES baseClockRange;
    /// 
    /// Console.WriteLine("Tool defined base clock of CPU is : " + baseClockRange.FrequencyDefault.ToString() + " .\n");
    /// Console.WriteLine("Tool defined base clock plus of CPU is : " + (baseClockRange.FrequencyDefault + 10f).ToString() + " .\n");
    /// Console.WriteLine("Tool defined stride of the base clock to be designed OC by user : " + baseClockRange.StepSize.ToString() + " .\n");
    /// Console.WriteLine("Tool to adjust base clock is demain it to be OCed to " + (baseClockRange.FrequencyDefault + 10f).ToString() + " , is it OC success ? " + (baseClockRange.FrequencyMax >= (baseClockRange.FrequencyDefault + 10f) ? "Yes.\n" : "No.\n"));</code></example>
    public struct IXTELIO_ICC_BASE_CLOCK_RANGES
    {
        /// <summary>
        /// MHz, rounded to Precision decimals. 0 means ICC reported no value.
        /// </summary>
        public float FrequencyMax;
        public float FrequencyMin;
        public float FrequencyDefault;
        /// <summary>
        /// 0.01 MHz after a successful read. 0 means adjustment is unavailable.
        /// </summary>
        public float StepSize;
        /// <summary>
        /// Number of decimal places the frequencies are rounded to. 0 means the fields are unset.
        /// </summary>
        public int Precision;
    }
}
