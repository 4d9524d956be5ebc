/*
 * Reads and sets the CPU base clock through the IccProxy interop library. The constructor asks the
 * library for its version and clock count. It then looks up the clock ID linked to CPU usage. Only
 * when all three steps succeed does it set Support true and IsClockDisabled false. GetBaseClock
 * and SetBaseClock hand off to the virtual RetrieveBaseClock and UpdateBaseClock, which rely on
 * the ClockCount, Support and BaseClockClockID set during construction. Library frequencies are
 * divided by VAL_MEGA to get MHz and rounded to two decimals.
 */
using System;
using Interop.IccProxy;
using Norrano.Utilities;
using Norrano.Maths;


namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    internal class IntelIcc : IccBase
    {
        #region private properties

        /// <summary>
        /// Interop handle used by every library call in this class and its subclasses; it is
        /// created first in the constructor, before any query.
        /// </summary>
        protected IccProxyClockManipulationsClass m_iccProxyClockManipulater = null;
        #endregion

        #region constructor

        public IntelIcc()
            : base()
        {
            // This local hides the ClockCount property, so the library's count lands here and is
            // copied to this.ClockCount afterwards.
            byte ClockCount = 0;
            int tmpBClockClockID = -1;

            try
            {
                m_iccProxyClockManipulater = new IccProxyClockManipulationsClass();
                Version = new _ICC_LIB_VERSION();
                // -1 is the "no clock found" value; it stays set if any later step returns early.
                BaseClockClockID = -1;

                _ICC_LIB_VERSION aIccLibVersion = new _ICC_LIB_VERSION();
                // On a failed info call the constructor returns with Support and IsClockDisabled
                // left as they were before.
                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetInfo(out aIccLibVersion,
                        out ClockCount))
                {
                    return;
                }
                Version = aIccLibVersion;
                this.ClockCount = ClockCount;

                if (ClockCount == 0)
                    return;

                // RetrieveClockId4BaseClock reads this.ClockCount, so the copy above must happen
                // first.
                RetrieveClockId4BaseClock(out tmpBClockClockID);
                
                if (tmpBClockClockID == -1)
                    return;

                BaseClockClockID = tmpBClockClockID;
                // Reached only when the library info, a non-zero clock count and a CPU clock ID
                // were all obtained.
                Support = true;
                IsClockDisabled = false;
            }
            catch
            {
                // Any exception from the interop marks the clock unsupported and disabled; Version
                // and BaseClockClockID keep whatever they held when it was thrown.
                this.ClockCount = 0;
                Support = false;
                IsClockDisabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Version from IccLibGetInfo, or a default-constructed struct when that call fails.
        /// </summary>
        public _ICC_LIB_VERSION Version { get; protected set; }

        public int BaseClockClockID { get; protected set; }

        /// <summary>
        /// Values are in MHz; pClockRange comes back null when Support is false or ClockCount is
        /// zero.
        /// </summary>
        public override void GetBaseClock(out float pClockValue,
            out IccBaseClockRanges pClockRange)
        {
            RetrieveBaseClock(out pClockValue, out pClockRange);
        }
        /// <summary>
        /// Exceptions from UpdateBaseClock are swallowed; the base UpdateBaseClock never sets
        /// bRebootSystem true, so this path always reports false.
        /// </summary>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            try
            {
                UpdateBaseClock(clockValue, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Always false here; IntelIccCoffeelake overrides this with a check against the easy setup
        /// table.
        /// </summary>
        public override bool IsCauseSystemInstability(
            float clockValue)
        {
            return false;
        }
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            return false;
        }

        #region private methods
        
        /// <summary>
        /// Asks the library for the clock mask tied to CPU usage and scans bits 0 to 31, returning
        /// the first index where BitWiseHelper.IsBitSet holds. pClockID stays -1 when ClockCount is
        /// zero, the handle is null, the call fails, or no bit matches.
        /// </summary>
        protected void RetrieveClockId4BaseClock(out int pClockID)
        {
            UInt32 flags = 0;
            pClockID = -1;
            if (ClockCount == 0)
            {
                return;
            }

            if (m_iccProxyClockManipulater == null)
                return;

            if (_ICC_LIB_STATUS.IClibSUCCESS !=
                m_iccProxyClockManipulater.IccLibGetClockId(_ICC_CLOCK_USAGE.ICskCPU,
                    out flags))
            {
                return;
            }
            for (int i = 0; i < 32; i++)
            {
                if (BitWiseHelper.IsBitSet(flags, i))
                {
                    pClockID = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the current, default-boot and range frequencies for BaseClockClockID in that
        /// order, converting each to MHz. A failed call returns early, so any range fields not yet
        /// reached keep the values of a fresh IccBaseClockRanges while pClockValue may already be
        /// filled.
        /// </summary>
        protected virtual void RetrieveBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            _ICC_CLOCK_SETTINGS pIccCs, pIccCurrentCs;
            _ICC_CLOCK_RANGES clockRanges = new _ICC_CLOCK_RANGES();
            byte bClockID = 0;

            // default in unit MHz
            float valueClockFreq = 0.0f;
            float valueBclock = 0.0f;

            pClockValue = 0.0f;
            pClockRange = null;
            
            if (false == Support)
            {
                return;
            }

            if (ClockCount == 0)
            {
                return;
            }

            // This conversion runs outside the try, so an ID outside 0–255 throws to the caller;
            // Support is only true after a valid ID has been stored.
            bClockID = Convert.ToByte(BaseClockClockID);

            pClockRange = new IccBaseClockRanges();

            try
            {
                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(bClockID, out pIccCurrentCs))
                {
                    return;
                }
                // A zero or negative current frequency leaves the reported value at 0.
                if (pIccCurrentCs.Frequency > 0)
                {
                    valueClockFreq = pIccCurrentCs.Frequency;
                    valueBclock = valueClockFreq / VAL_MEGA;
                }

                // Rounds away from zero to two decimals; for example, a quotient of 100.125
                // becomes 100.13.
                pClockValue = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetDefaultBootSettings(bClockID, out pIccCs))
                {
                    return;
                }

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetClockRanges(bClockID, out clockRanges))
                {
                    return;
                }

                // Precision 2 and StepSize 0.01 match the two-decimal rounding used for every
                // value.
                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;
                // Limits that are not positive leave that range field at its initial value.
                if (clockRanges.FrequencyMax > 0)
                {
                    valueBclock = BasicMath.Division(clockRanges.FrequencyMax, VAL_MEGA);
                    pClockRange.FrequencyMax = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }

                if (clockRanges.FrequencyMin > 0)
                {
                    valueBclock = BasicMath.Division(clockRanges.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }

                if (pIccCs.Frequency > 0)
                {
                    valueBclock = BasicMath.Division(pIccCs.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch
            {
                // pClockRange was created before the try, so it can be zeroed here; every output
                // reads 0 after an exception.
                pClockValue = 0.0f;
                pClockRange.FrequencyDefault = 0.0f;
                pClockRange.FrequencyMax = 0.0f;
                pClockRange.FrequencyMin = 0.0f;
                pClockRange.Precision = 0;
                pClockRange.StepSize = 0.0f;
            }
        }

        /// <summary>
        /// Converts MHz back to library units by multiplying by VAL_MEGA and writes only when the
        /// value differs from the current frequency. It returns quietly for a zero value,
        /// unsupported or disabled clocks, or no clocks. Exceptions are rethrown to the caller.
        /// </summary>
        protected virtual void UpdateBaseClock(float clockValue, out bool bRebootSystem)
        {
            _ICC_CLOCK_SETTINGS pIccCs;
            UInt32 iccValue = 0;
            byte bClockID = 0;
            bRebootSystem = false;

            if (clockValue == 0)
                return;

            if (false == Support) 
            {
                return;
            }

            if (ClockCount == 0)
            {
                return;
            }

            if (IsClockDisabled)
            {
                return;
            }

            bClockID = Convert.ToByte(BaseClockClockID);

            try
            {
                // Convert.ToUInt32 rounds to the nearest integer (ties to even) and throws
                // OverflowException for negative or too-large products.
                iccValue = Convert.ToUInt32(clockValue * VAL_MEGA);

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(bClockID, out pIccCs))
                {
                    return;
                }

                // Writing is skipped when the requested value already matches the current setting.
                if (pIccCs.Frequency == iccValue)
                {
                    return;
                }

                pIccCs.Frequency = iccValue;

                m_iccProxyClockManipulater.IccLibSetCurrentClockSettings(bClockID, pIccCs);
            }
            catch 
            {
                throw;
            }
        }

        #endregion
    }
}
