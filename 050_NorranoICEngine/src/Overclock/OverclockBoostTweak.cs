/*
 * Drives the quick-boost overclock level through a QuickBoostControlModule created in the
 * constructor, with a lazily created shared instance. Support and the current level are read from
 * the module, and SetLevel chooses between the module's real-time setter and its regular setter.
 */
using System;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.Engine.VeldeNo.Overclock;
using Norrano.VeldeNo.Common;

namespace Norrano.IC.Engine.Overclock
{
    public class OverclockBoostTweak : IDisposable
    {
        #region -   Data   -
        private static OverclockBoostTweak m_instance;
        private QuickBoostControlModule m_overclockBooster;
        #endregion

        #region - Constructor and Destructor -
        public OverclockBoostTweak()
        {
            m_overclockBooster = null;
            this.IsDisposed = false;

            m_overclockBooster = new QuickBoostControlModule();
        }
        #endregion

        #region - Mehtod -
        /// <summary>
        /// Instance
        /// </summary>
        public static OverclockBoostTweak Instance
        {
            get
            {
                // Created on the first read and reused afterwards.
                return m_instance ?? (m_instance = new OverclockBoostTweak());
            }
        }

        /// <summary>
        /// False when no module exists; otherwise the module's own report.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                if (m_overclockBooster == null)
                {
                    return false;
                }
                return m_overclockBooster.IsSupported;
            }
        }

        /// <summary>
        /// Returns Default when the module is missing or reading its level throws, so this getter
        /// never passes an exception on to callers.
        /// </summary>
        public QuickBoostLevels CurrentLevel
        {
            get
            {
                QuickBoostLevels level = QuickBoostLevels.Default;
                if (m_overclockBooster == null)
                {
                    return level;
                }
                try
                {
                    level = m_overclockBooster.CurrentLevel;
                }
                catch
                {
                    level = QuickBoostLevels.Default;
                }
                return level;
            }
        }
        #endregion

        #region - Behavior -
        public void SetLevel(QuickBoostLevels newLevel)
        {
            if (IsSupported == false)
            {
                return;
            }
            // When the module's RealTimeOverclock flag is set, SetLevel_RealTime is used;
            // otherwise the plain SetLevel is used. Nothing happens when unsupported.
            if (m_overclockBooster.RealTimeOverclock)
            {
                m_overclockBooster.SetLevel_RealTime(newLevel);
            }
            else
            {
                m_overclockBooster.SetLevel(newLevel);
            }
        }
        #endregion

        #region - Resource -
        public bool IsDisposed
        {
            get;
            protected set;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The guard makes repeated calls do nothing; the module is disposed only when disposing is
        /// true, and IsDisposed is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (m_overclockBooster != null)
                    {
                        m_overclockBooster.Dispose();
                    }
                }
                this.IsDisposed = true;
            }
        }
        #endregion
    }
}
