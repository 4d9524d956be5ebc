/*
 * Base for base-clock controllers: subclasses report and set the clock and set Support and
 * ClockCount, which start as false and 0.
 */
using System;

namespace Norrano.VeldeNo.CPU
{
    abstract class IccBase
    {
        protected const Single VAL_MEGA = 1000000.0f;

        public IccBase()
        {
            try
            {
                ClockCount = 0;
                Support = false;
            }
            catch (Exception) { throw; }
        }

        #region -Properties-
        public Int32 ClockCount { get; protected set; }

        public Boolean Support { get; protected set; }

        /// <summary>
        /// Stays false unless a subclass sets it.
        /// </summary>
        public Boolean IsClockDisabled { get; protected set; }

        #endregion


        #region -Methods-
        public abstract void GetCurrentBaseClock(out Single pClockValue, out IXTELIO_ICC_BASE_CLOCK_RANGES pClockRange);

        public abstract void SetCurrentBaseClock(Single clockValue, out Boolean bRebootSystem);

        public abstract Boolean IsCauseSystemInstability(Single clockValue);

        public abstract Boolean IsRequireIncreaseDdrVoltage(Single clockValue);
        #endregion
    }
}
