/*
 * Provides a disposable base for controlling a high-amperage fan header whose profile type is the
 * generic parameter, leaving qualification, profile modification and profile writing to
 * subclasses. Subclasses fill the protected-set properties and the manager field. The shared
 * queries return false until IsSupported is true, and IsEnable also needs the manager to be set.
 * Disposal releases the manager at most once, guarded by IsDisposed.
 */
using System;
using System.Globalization;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan;


namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.HighAmperage
{
    public abstract class ControlHighAmperageFanHeaderBase<T> : IDisposable
    {
        /// <summary>
        /// Assigned by subclasses and may stay null, which IsEnable treats as disabled and Dispose
        /// skips.
        /// </summary>
        protected HighAmperageFanHeaderManagementModule m_highAmperageFanHeaderManager;

        public abstract bool IsQualify(T targetSmartFanConfig);

        public abstract bool ModifyProfile(int targetFanControlIndex, SmartFanLevels targetFanLevel, ref T targetSmartFanConfig, out bool pbModifyContent);

        public abstract bool WriteProfile(int targetFanControlIndex, SmartFanLevels targetFanLevel, ref T targetSmartFanConfig, out bool pbModifyContent);

        public string FanControlTitle { get; protected set; }

        public int MinimumDutyCyclePercentage { get; protected set; }

        public bool IsSupported { get; protected set; }

        public FanControlGenerations SmartFanControlGeneration { get; protected set; }

        public bool IsDisposed { get; protected set; }

        public bool IsEnable()
        {
            bool result = false;
            if (!IsSupported)
            {
                return result;
            }
            if (m_highAmperageFanHeaderManager == null)
            {
                return result;
            }

            // Once both guards pass, the result comes straight from the manager.
            result = m_highAmperageFanHeaderManager.IsEnable();

            return result;
        }

        public bool IsHighAmperageFanTitle(string targetTitle)
        {
            bool result = false;
            if (!IsSupported)
            {
                return result;
            }
            // A blank or whitespace-only title never matches, so two whitespace titles are not
            // treated as equal.
            if (string.IsNullOrEmpty(targetTitle) || string.IsNullOrWhiteSpace(targetTitle))
            {
                return result;
            }
            if (string.IsNullOrEmpty(FanControlTitle) || string.IsNullOrWhiteSpace(FanControlTitle))
            {
                return result;
            }

            // Ignores case under the invariant culture, so "Abc" matches "ABC" whatever the
            // current locale is.
            result = (string.Compare(FanControlTitle, targetTitle, true, CultureInfo.InvariantCulture) == 0);

            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // The manager is released only when disposing is true, as it is from the public
                // Dispose.
                if (disposing)
                {
                    if (m_highAmperageFanHeaderManager != null)
                    {
                        m_highAmperageFanHeaderManager.Dispose();
                    }
                }

                // Set even when disposing is false, so any later Dispose call does nothing and the
                // manager is never released.
                IsDisposed = true;
            }
        }
    }
}
