using System;

namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// Base of the processor base clock (BCLK) managers (Processor/Intel, Processor/Amd and their
    /// IntegratedClockController folders): how many clocks the controller drives, whether it is
    /// supported, disabled or backed by an external clock buffer, and the base clock calls.
    /// </summary>
    public abstract class IccBase
    {
        protected const Single VAL_MEGA = 1000000.0f;

        // The base clock straps (MHz): 100, 125, 166 and 250.
        protected const Single VAL_BCLKLEVEL1 = 100.0f;
        protected const Single VAL_BCLKLEVEL2 = 125.0f;
        protected const Single VAL_BCLKLEVEL3 = 166.0f;
        protected const Single VAL_BCLKLEVEL4 = 250.0f;

        public IccBase()
        {
            ClockCount = 0;
            Support = false;
        }

        /// <summary>
        /// Number of clock sources this controller drives; zero means none.
        /// </summary>
        public Int32 ClockCount { get; protected set; }

        public Boolean Support { get; protected set; }

        public Boolean IsClockDisabled { get; protected set; }

        /// <summary>
        /// True when the base clock is driven by an external programmable clock buffer.
        /// </summary>
        public Boolean IsClockBufferSupported { get; protected set; }

        /// <summary>
        /// The current base clock in MHz and its allowed range.
        /// </summary>
        public abstract void GetBaseClock(out Single pClockValue, out IccBaseClockRanges pClockRange);

        /// <summary>
        /// bRebootSystem is true when the value was only stored in firmware setup and takes effect
        /// after a restart.
        /// </summary>
        public abstract void SetBaseClock(Single clockValue, out Boolean bRebootSystem);

        public abstract Boolean IsCauseSystemInstability(Single clockValue);

        public abstract Boolean IsRequireIncreaseDdrVoltage(Single clockValue);
    }
}
