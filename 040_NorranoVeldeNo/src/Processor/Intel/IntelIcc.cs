/*
 * Reads and sets the base clock through the ICC library proxy. The constructor asks the library
 * for its version and clock count, then looks for the clock id used for the system BCLK. It sets
 * Support true and IsClockDisabled false only after all three steps succeed, and an exception
 * marks the clock unsupported and disabled. GetBaseClock and SetBaseClock wrap RetrieveBaseClock
 * and UpdateBaseClock, which pass BaseClockClockID as a byte id to each library call and scale
 * frequencies by VAL_MEGA.
 */
using Norrano.Maths;
using System;
using Norrano.ComputerSystemHardware;
using Norrano.NativeFunctions;
using Norrano.Utilities;
using Interop.IccProxy;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Subclasses can override the virtual read and update methods and both check methods; this
    /// class answers false to both checks.
    /// </summary>
    internal class IntelIcc : IccBase
    {
        /// <summary>
        /// Created first in the constructor; every library call in this class goes through this
        /// object.
        /// </summary>
        protected IccProxyClockManipulationsClass m_iccProxyClockManipulater = null;

        public IntelIcc()
        {
            _ICC_LIB_STATUS eStatus = 0;
            byte byNumClocks = 0;

            int iBclkClockID = -1;

            try
            {
                m_iccProxyClockManipulater = new IccProxyClockManipulationsClass();
                // Version and BaseClockClockID get placeholder values before any library call, so
                // an early return leaves an empty version and id −1.
                Version = new _ICC_LIB_VERSION();
                BaseClockClockID = -1;

                #region RetrieveClockCount
                _ICC_LIB_VERSION oIccLibVer = new _ICC_LIB_VERSION();

                eStatus = m_iccProxyClockManipulater.IccLibGetInfo(out oIccLibVer, out byNumClocks);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    // A failed info query returns before ClockCount or Support is set here.
                    return;
                }
                Version = oIccLibVer;
                this.ClockCount = byNumClocks;
                // With zero clocks there is nothing to search for a BCLK id.
                if (byNumClocks == 0)
                {
                    return;
                }

                #endregion

                this.RetrieveClockId4BaseClock(out iBclkClockID);
                if (iBclkClockID == -1)
                {
                    return;
                }
                BaseClockClockID = iBclkClockID;

                Support = true;
                IsClockDisabled = false;
            }
            catch
            {
                // Any exception marks the clock absent, unsupported and disabled, whatever the
                // earlier steps set.
                ClockCount = 0;
                Support = false;
                IsClockDisabled = true;
            }

        }

        #region Public Properties

        public _ICC_LIB_VERSION Version
        {
            get;
            protected set;
        }

        public Int32 BaseClockClockID
        {
            get;
            protected set;
        }

        #endregion

        #region Public Methodes

        /// <summary>
        /// Any exception from RetrieveBaseClock is turned into a zero clock and a zeroed range
        /// instead of reaching the caller.
        /// </summary>
        public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            try
            {
                RetrieveBaseClock(out pClockValue, out pClockRange);
            }
            catch
            {
                pClockValue = 0.0f;
                pClockRange = new IccBaseClockRanges();
                pClockRange.FrequencyDefault = 0.00f;
                pClockRange.FrequencyMax = 0.00f;
                pClockRange.FrequencyMin = 0.00f;
                pClockRange.Precision = 0;
                pClockRange.StepSize = 0.00f;
            }
        }

        /// <summary>
        /// A failed update reports no reboot instead of throwing.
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
        /// No clock value is treated as risky here; IntelIccHaswellE overrides this.
        /// </summary>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            return false;
        }

        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            return false;
        }

        #endregion

        #region Protected Methodes

        /// <summary>
        /// Returns the lowest set bit of the bitmask the library reports for the system BCLK, so
        /// 0x0000000C (bits 2 and 3) gives id 2. pClockID stays −1 when there are no clocks, no
        /// proxy object, a failed query or an empty mask.
        /// </summary>
        protected void RetrieveClockId4BaseClock(out int pClockID)
        {
            _ICC_LIB_STATUS eStatus = 0;
            uint uiClockBitmask = 0;
            bool bIsMatch = false;

            pClockID = -1;
            if (this.ClockCount == 0)
            {
                return;
            }
            if (null == m_iccProxyClockManipulater)
            {
                return;
            }

            eStatus = m_iccProxyClockManipulater.IccLibGetClockId(_ICC_CLOCK_USAGE.ICC_CLOCK_USAGE_SYSTEM_BCLK, out uiClockBitmask);
            if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
            {
                return;
            }

            for (int iIndex = 0; iIndex < 32; iIndex++)
            {
                bIsMatch = BitWiseHelper.IsBitSet(uiClockBitmask, iIndex);
                if (bIsMatch)
                {
                    pClockID = iIndex;
                    break;
                }
            }
        }

        /// <summary>
        /// Outputs start zeroed, so each early return yields zeros for whatever was not yet filled.
        /// The current frequency is read first and divided by VAL_MEGA. Default boot settings and
        /// ranges follow; if either fails, the range stays zeroed while pClockValue already holds
        /// the current clock.
        /// </summary>
        protected virtual void RetrieveBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            _ICC_LIB_STATUS eStatus = 0;
            _ICC_CLOCK_SETTINGS oCurrentClockSetting, oDefaultClockSetting;
            _ICC_CLOCK_RANGES oClockRange;
            byte byClockId = 0;

            float fBCLK = 0.0f;
            float fValue = 0.0f;

            pClockValue = 0.0f;
            pClockRange = new IccBaseClockRanges();
            pClockRange.FrequencyDefault = 0.00f;
            pClockRange.FrequencyMax = 0.00f;
            pClockRange.FrequencyMin = 0.00f;
            pClockRange.Precision = 0;
            pClockRange.StepSize = 0.00f;

            if (Support == false)
            {
                return;
            }
            if (this.ClockCount == 0)
            {
                return;
            }

            byClockId = Convert.ToByte(this.BaseClockClockID);

            try
            {
                eStatus = m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(byClockId, out oCurrentClockSetting);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    return;
                }
                // A current frequency of zero leaves fValue at 0, so the reported clock is 0.
                if (oCurrentClockSetting.Frequency > 0)
                {
                    fBCLK = oCurrentClockSetting.Frequency;
                    fValue = fBCLK / VAL_MEGA;
                }

                // Rounded to two decimals with midpoints away from zero, so 99.996 becomes 100.00.
                pClockValue = (float)Math.Round((double)fValue, 2, MidpointRounding.AwayFromZero);

                eStatus = m_iccProxyClockManipulater.IccLibGetDefaultBootSettings(byClockId, out oDefaultClockSetting);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    return;
                }
                eStatus = m_iccProxyClockManipulater.IccLibGetClockRanges(byClockId, out oClockRange);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    return;
                }

                // Precision and step size are set only once both later queries have succeeded.
                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;
                if (oClockRange.FrequencyMax > 0)
                {
                    fBCLK = BasicMath.Division(oClockRange.FrequencyMax, VAL_MEGA);
                    pClockRange.FrequencyMax = (float)Math.Round((double)fBCLK, 2, MidpointRounding.AwayFromZero);
                }
                if (oClockRange.FrequencyMin > 0)
                {
                    fBCLK = BasicMath.Division(oClockRange.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (float)Math.Round((double)fBCLK, 2, MidpointRounding.AwayFromZero);
                }
                if (oDefaultClockSetting.Frequency > 0)
                {
                    fBCLK = BasicMath.Division(oDefaultClockSetting.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (float)Math.Round((double)fBCLK, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch
            {
                pClockValue = 0.0f;
                pClockRange.FrequencyDefault = 0.00f;
                pClockRange.FrequencyMax = 0.00f;
                pClockRange.FrequencyMin = 0.00f;
                pClockRange.Precision = 0;
                pClockRange.StepSize = 0.00f;
            }
        }

        /// <summary>
        /// Only the frequency field of the current settings is changed, so every other field read
        /// from the library is written back as it was. The write is skipped when the library
        /// already reports the requested frequency. bRebootSystem is always false here.
        /// </summary>
        protected virtual void UpdateBaseClock(float clockValue, out bool bRebootSystem)
        {
            _ICC_LIB_STATUS eStatus = 0;
            _ICC_CLOCK_SETTINGS oCurrentClockSetting;
            uint uiFrequency = 0;
            byte byClockID = 0;

            bRebootSystem = false;

            #region CheckAvailability

            // A clock of 0 is treated as no request.
            if (clockValue == 0.0f)
            {
                return;
            }
            if (Support == false)
            {
                return;
            }
            if (this.ClockCount == 0)
            {
                return;
            }
            if (IsClockDisabled)
            {
                return;
            }

            #endregion

            byClockID = Convert.ToByte(this.BaseClockClockID);

            try
            {
                // Convert.ToUInt32 rounds the scaled float to the nearest whole number and throws
                // for negative or too-large results, and the catch below rethrows.
                uiFrequency = Convert.ToUInt32(clockValue * VAL_MEGA);

                #region Get Current Clock Setting

                eStatus = m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(byClockID, out oCurrentClockSetting);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    return;
                }

                if (oCurrentClockSetting.Frequency == uiFrequency)
                {
                    return;
                }

                #endregion

                #region Set Current Clock Setting

                oCurrentClockSetting.Frequency = uiFrequency;
                eStatus = m_iccProxyClockManipulater.IccLibSetCurrentClockSettings(byClockID, oCurrentClockSetting);
                if (eStatus != _ICC_LIB_STATUS.ICC_SUCCESS)
                {
                    return;
                }
                
                #endregion
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
