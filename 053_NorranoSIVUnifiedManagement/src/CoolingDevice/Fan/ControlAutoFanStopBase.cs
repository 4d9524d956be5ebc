/*
 * Keeps per-fan auto fan stop entries in step between a live settings module
 * (m_autoFanStopManager) and a saved config profile (m_autoFanStopConfigProfileManager), with
 * derived classes fixing the per-fan type T. Create copies the module's current entries into the
 * profile, and Setup pushes the profile back to the module. The EnableFanControl and Reset
 * families edit entries found by Title and write them to the module first and to the profile
 * second. Turning an enabled entry off is staged: its minimum temperature value is lowered to 2
 * and written, then the code waits 8 × 500 ms before the final write. The Async members run the
 * same edits on two lazily created BackgroundWorkers whose bodies share one lock and report
 * through EnableProgressChanged and EnableRunWorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;

using Norrano.SIV.Profile.CoolingDevice.Fan.AutoFanStopMode.Depositary;

using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;

using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Derived classes fix T and implement the list-based Setup and the two SetupAsync members;
    /// every other member here works on AutoFanStopConfig lists matched by their Title.
    /// </summary>
    public abstract class ControlAutoFanStopBase<T> : IDisposable
    {
        
        #region Field

        /// <summary>
        /// AutoFanStopManagementModule
        /// </summary>
        protected AutoFanStopManagementModule m_autoFanStopManager;

        /// <summary>
        /// AutoFanStopConfigProfileManagement
        /// </summary>
        protected AutoFanStopConfigProfileManagement m_autoFanStopConfigProfileManager;

        /// <summary>
        /// Created on first use by the single-entry StartEnableAutoFanStopBackgroundWorker and
        /// reused on later calls. Its DoWork body runs under m_autoFanStopWorkerLock, and Dispose
        /// releases it.
        /// </summary>
        protected BackgroundWorker m_enableAutoFanStopBackgroundWorker;

        /// <summary>
        /// Created on first use by the list overload of StartEnableAutoFanStopBackgroundWorker and
        /// reused after that. Unlike the single-entry worker, it is started without a busy check,
        /// so a start while a run is still in progress throws inside that method's try and returns
        /// false.
        /// </summary>
        protected BackgroundWorker m_bulkEnableAutoFanStopBackgroundWorker;

        /// <summary>
        /// Serializes the single-fan and bulk worker bodies so their profile and driver updates do not interleave.
        /// </summary>
        private readonly object m_autoFanStopWorkerLock = new object();

        /// <summary>
        /// Serves two roles. It is the number of 500 ms sleeps after a staged disable write (8 ×
        /// 500 = 4000 ms), and it is the number of busy polls before the single-entry worker start
        /// gives up.
        /// </summary>
        protected const int VAL_DISABLE_WAIT_COUNT = 8;

        /// <summary>
        /// Sleep length for each step of both the post-disable wait and the busy poll of the
        /// single-entry worker.
        /// </summary>
        protected const int VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS = 500;

        #endregion The End of Field

        #region Abstract method

        /// <summary>
        /// Setup the auto fan stop settings.
        /// </summary>
        /// <param name="targetSmartFanConfigs">The target smart fan configs</param>
        public abstract bool Setup(List<T> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults);

        public abstract bool SetupAsync(T targetSmartFanMultiCurveConfig, bool bAutoFanStop4CalibbrationTestResult);

        public abstract bool SetupAsync(List<T> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults);

        #endregion The End of Abstract method

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlAutoFanStopBase()
        {
            // Both flags start false, so an exception or an unsupported module leaves an instance
            // on which every public method returns early.
            IsSupported = false;
            IsDisposed = false;

            SmartFanControlGeneration = FanControlGenerations.Unknown;

            try
            {
                // When the module reports no support, the constructor returns here. That leaves
                // m_autoFanStopConfigProfileManager null and IsSupported false, and the methods
                // that touch the profile check both.
                m_autoFanStopManager = new AutoFanStopManagementModule();
                if (false == m_autoFanStopManager.IsSupported)
                {
                    return;
                }

                // IsSupported becomes true only after both objects are built. An exception from
                // either constructor lands in the catch and keeps it false, while a module already
                // assigned before the throw stays in its field for Dispose to release.
                m_autoFanStopConfigProfileManager = new AutoFanStopConfigProfileManagement();
                
                IsSupported = true;
            }
            catch
            {
                IsSupported = false;
            }
        }

        #region Event

        /// <summary>
        /// Occurs when background worker progress changed.
        /// </summary>
        public event ProgressChangedEventHandler EnableProgressChanged;

        /// <summary>
        /// Occurs when background worker is completed.
        /// </summary>
        public event RunWorkerCompletedEventHandler EnableRunWorkerCompleted;

        #endregion The End of Event

        #region Property

        /// <summary>
        /// Gets the smart fan control generation.
        /// </summary>
        public FanControlGenerations SmartFanControlGeneration { get; protected set; }

        /// <summary>
        /// Reports whether the saved profile exists. It is false whenever the profile manager was
        /// never created, which happens when the module is unsupported or construction threw.
        /// </summary>
        public bool Exist
        {
            get
            {
                bool bExist = false;

                if (null == m_autoFanStopConfigProfileManager)
                {
                    return bExist;
                }

                bExist = m_autoFanStopConfigProfileManager.Exists;

                return bExist;
            }
        }

        /// <summary>
        /// Check auto fan stop function is supported or not.
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// IsDisposed
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion The End of Property

        #region Method

        /// <summary>
        /// Create auto fan stop config profile from auto fan stop config.
        /// </summary>
        /// <param name="bOverwrite">overwrite the profile definition.</param>
        /// <returns>true: Successfully, false: failed</returns>
        public bool Create(bool bOverwrite)
        {
            // Copies the module's current entries into the profile. With an existing profile and
            // bOverwrite false, it returns true without reading or writing anything. A failed
            // module read or a failed profile write returns false, and any exception also becomes
            // false.
            bool bSuccess = false;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (m_autoFanStopConfigProfileManager.Exists && 
                false == bOverwrite)
            {
                bSuccess = true;
                return bSuccess;
            }

            try
            {
                originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

                bSuccess = m_autoFanStopManager.Read(ref originalAutoFanStopConfigs);
                if (false == bSuccess)
                {
                    return bSuccess;
                }

                // bSuccess is still true from the successful read at this point, so an empty
                // module list counts as success even though no profile is written.
                if (originalAutoFanStopConfigs.Count == 0)
                {
                    return bSuccess;
                }

                bSuccess = m_autoFanStopConfigProfileManager.Write(originalAutoFanStopConfigs);
                if (false == bSuccess)
                {
                    return bSuccess;
                }

                // After a write that reports success, the result is the profile's Exists flag, so
                // a write that leaves no profile behind still fails.
                bSuccess = m_autoFanStopConfigProfileManager.Exists;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Setup the auto fan stop settings.
        /// </summary>
        public bool Setup()
        {
            // Works in the opposite direction to Create: it reads the saved profile and writes it
            // to the module. A missing profile returns false instead of creating one.
            bool bSuccess = false;

            List<AutoFanStopConfig> autoFanStopConfigProfiles = null;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            autoFanStopConfigProfiles = new List<AutoFanStopConfig>();

            bSuccess = m_autoFanStopConfigProfileManager.Read(ref autoFanStopConfigProfiles);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            // As in Create, the read left bSuccess true, so an empty profile returns true without
            // any module write.
            if (autoFanStopConfigProfiles.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = m_autoFanStopManager.Write(autoFanStopConfigProfiles);

            return bSuccess;
        }

        /// <summary>
        /// Enable fan control.
        /// </summary>
        /// <param name="fanControlTitle">The target fan control title.</param>
        /// <param name="bEnableZeroRPMModeFanControl">Setting of Zero RPM Mode</param>
        public bool EnableFanControl(string fanControlTitle, bool bEnableZeroRPMModeFanControl)
        {
            // Toggles one entry found by title while keeping its stored temperature input index
            // and debounce value. The actual writes are done by the five-argument overload, which
            // reads the profile again on its own.
            bool bSuccess = false;

            int index = 0;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

            bSuccess = m_autoFanStopConfigProfileManager.Read(ref originalAutoFanStopConfigs);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            // Reset to false here so that an empty profile or an unknown title returns false.
            // Create and Setup behave differently and treat an empty list as success.
            bSuccess = false;

            if (originalAutoFanStopConfigs.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = false;
            index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, fanControlTitle);

            if ( -1 == index )
            {
                return bSuccess;
            }

            if (index >= originalAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            // The entry is already in the requested state, so the method returns true and writes
            // nothing; a repeated call causes no wait and no write.
            if (originalAutoFanStopConfigs[index].IsEnabled == bEnableZeroRPMModeFanControl)
            {
                bSuccess = true;
                return bSuccess;
            }

            // 可以直接把數值寫成2，因為Engine中有特別過濾，小於2就等於2了，
            // 但是為了此處的邏輯一致性，還是要設定一下
            if (false == bEnableZeroRPMModeFanControl)
            { 
                // Worked trace for disabling an entry stored with MinimumValue 5: this sets the
                // local copy to 2, the overload receives 2 as temperatureLimitValueOfFanOff, and
                // because 2 is nonzero it lowers its own freshly read stored value from 5 to 2 on
                // the staged path.
                originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = 2;
            }

            // The values passed come from this read, but the overload works on its own new read of
            // the profile, so only these parameters carry over.
            bSuccess = EnableFanControl(
                fanControlTitle,
                bEnableZeroRPMModeFanControl,
                originalAutoFanStopConfigs[index].TemperatureInputConfig.Index,
                originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue,
                originalAutoFanStopConfigs[index].TemperatureInputConfig.DebounceValue
                );

            return bSuccess;
        }

        /// <summary>
        /// Enable fan control.
        /// </summary>
        /// <param name="fanControlTitle">The target fan control title.</param>
        /// <param name="bEnableZeroRPMModeFanControl"><=> IsEnabled</param>
        /// <param name="temperatureInputSelection">Temperature Input Index</param>
        /// <param name="temperatureLimitValueOfFanOff">Temperature Input Minimum value</param>
        /// <param name="temperatureDebounceValue">Temperature Input Debounce value</param>
        public bool EnableFanControl(
            string fanControlTitle,
            bool bEnableZeroRPMModeFanControl,
            int temperatureInputSelection, 
            int temperatureLimitValueOfFanOff,
            int temperatureDebounceValue)
        {
            // Applies one entry's new settings by title and writes them to the module and then to
            // the profile. Disabling an entry that the profile shows as enabled takes the staged
            // path below and blocks the calling thread for about 4000 ms. Enabling, keeping an
            // entry disabled, or updating an enabled entry takes the single-write else branch.
            bool bSuccess = false;

            int index = 0;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

            bSuccess = m_autoFanStopConfigProfileManager.Read(ref originalAutoFanStopConfigs);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            bSuccess = false;

            if (originalAutoFanStopConfigs.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = false;
            index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, fanControlTitle);

            if ( -1 == index )
            {
                return bSuccess;
            }

            if (index >= originalAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            if (false == bEnableZeroRPMModeFanControl &&
                originalAutoFanStopConfigs[index].IsEnabled)
            {
                

                // 處於Enable狀態，而且要Disable
                // 處理Disable的安全機制
                // 先將數值設定為Minimum,寫入(這裡直接設定為2)

                // 但是要記得，其實_MIN == 2
                if (0 == temperatureLimitValueOfFanOff)
                {
                    originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = 2;
                }
                else
                {
                    if (originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue > 2)
                    {
                        originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = 2;
                    }
                }                       

                // 其實這裡又呼叫Write...但是沒關係...
                // 因為回傳值是由最後一行直接回傳了
                m_autoFanStopManager.Write(originalAutoFanStopConfigs);

                // 設定SMI又Delay的時間為500ms*8 = 4000ms
                // EM SMI是4000ms
                // Wait 4000+ ms for disable auto fan stop is ready
                for (int i = 0; i < VAL_DISABLE_WAIT_COUNT; i++)
                {
                    Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
                }

                // 完成上述動作之後，才是真的將所發送之寫行的設定搬到要寫入到auto fan stop
                originalAutoFanStopConfigs[index].IsEnabled = bEnableZeroRPMModeFanControl;
                // On the staged path only the index and debounce value come from the parameters.
                // The entry keeps the MinimumValue lowered above, and that value is what the final
                // write stores.
                originalAutoFanStopConfigs[index].TemperatureInputConfig.Index = temperatureInputSelection;
                // 不論Enable與否，DebounceValue都存在
                originalAutoFanStopConfigs[index].TemperatureInputConfig.DebounceValue = temperatureDebounceValue ;

            }
            else
            {
                // Single-step path: every field is taken from the parameters exactly as given,
                // including a MinimumValue of 0.
                originalAutoFanStopConfigs[index].IsEnabled = bEnableZeroRPMModeFanControl;
                originalAutoFanStopConfigs[index].TemperatureInputConfig.Index = temperatureInputSelection;
                originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = temperatureLimitValueOfFanOff;
                originalAutoFanStopConfigs[index].TemperatureInputConfig.DebounceValue = temperatureDebounceValue;
            }

            // The module is written first and the profile second. If the module write fails, the
            // profile is left with its old values.
            bSuccess = m_autoFanStopManager.Write(originalAutoFanStopConfigs);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            bSuccess = m_autoFanStopConfigProfileManager.Write(originalAutoFanStopConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Check the fan control is enable or not.
        /// </summary>
        /// <param name="fanControlTitle">The target fan control title.</param>
        public bool IsEnableFanControl(string fanControlTitle)
        {
            // Answers from the saved profile, not the module. Missing support, a missing profile,
            // a failed read, an empty list or an unknown title all return false, so false cannot
            // be told apart from a disabled entry.
            bool bEnable = false;

            int index = 0;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            if (false == IsSupported)
            {
                return bEnable;
            }

            if (null == m_autoFanStopManager)
            {
                return bEnable;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bEnable;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bEnable;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bEnable;
            }

            originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

            if (false == m_autoFanStopConfigProfileManager.Read(ref originalAutoFanStopConfigs))
            {
                return bEnable;
            }

            if (originalAutoFanStopConfigs.Count == 0)
            {
                return bEnable;
            }

            index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, fanControlTitle);
            if (-1 == index)
            {
                return bEnable;
            }

            if (index >= originalAutoFanStopConfigs.Count)
            {
                return bEnable;
            }

            bEnable = originalAutoFanStopConfigs[index].IsEnabled;

            return bEnable;
        }

        /// <summary>
        /// This function is for bluk fan control settings.
        /// This function will assign each auto fan stop setting to real chip.
        /// </summary>
        /// <param name="newAutoFanStopConfigs">
        /// New auto fan stop configs.
        /// It will find the fan control id and check the target data then write to auto fan stop.
        /// </param>
        /// <returns>true : successfully, false : failed</returns>
        public bool EnableFanControl(List<AutoFanStopConfig> newAutoFanStopConfigs)
        {
            // Synchronous bulk form. After the support and empty checks it runs
            // BulkEnableAutoFanStop on the calling thread, which can block for the 4000 ms staged
            // wait when any entry is being disabled.
            bool bSuccess = false;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (0 == newAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            bSuccess = BulkEnableAutoFanStop(newAutoFanStopConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Reset the auto fan stop settings.
        /// </summary>
        public bool Reset()
        {
            // Restores default values. It reads the profile and returns true without writing when
            // the profile already holds defaults. Otherwise it converts the list to defaults,
            // realigns each entry's temperature input index with the smart fan multi-curve
            // profile, and applies the result through the synchronous bulk path.
            bool bSuccess = false;

            List<AutoFanStopConfig> autoFanStopConfigProfiles = null;

            bool bTemperatureInputSelectionDataChanged = false;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            autoFanStopConfigProfiles = new List<AutoFanStopConfig>();

            bSuccess = m_autoFanStopConfigProfileManager.Read(ref autoFanStopConfigProfiles);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            if (autoFanStopConfigProfiles.Count == 0)
            {
                return bSuccess;
            }

            // The default check runs on the list as read, before any conversion, so the early
            // return below reflects what the profile stored.
            bool bIsDefaultValue = AutoFanStopConfigValueConverter.IsDefaultValue(autoFanStopConfigProfiles);
            if (false == bIsDefaultValue)
            {
                // 如果不是Default Value...就轉換一下Value...讓後面直接用Default Value來改
                AutoFanStopConfigValueConverter.Reset(ref autoFanStopConfigProfiles);
            }

            // 一般來說Reset在Driver是存在狀態下才會呼叫到了...
            // 但是保險起見還是保留這個判斷在這邊，如果已是Default...就不進行Enable
            if (true == bIsDefaultValue)
            {
                bSuccess = true;
                return bSuccess;
            }

            // The reset fails here when the smart fan profile reports no fan controls or reading
            // it throws; in that case nothing has been written.
            bSuccess = VerifyTemperatureInputFromSmartFanConfigProfile(ref autoFanStopConfigProfiles, out bTemperatureInputSelectionDataChanged);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            // Goes through the public list overload, so the IsSupported and empty-list checks run
            // again before BulkEnableAutoFanStop.
            bSuccess = EnableFanControl(autoFanStopConfigProfiles);

            return bSuccess;
        }

        #endregion The End of Method

        #region IDisposable

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases both modules and both workers; no finalizer is declared in
            // this class, so SuppressFinalize matters only for a derived class that adds one.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so each held object is disposed at most once through
            // this method.
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Free managed object.
                if (null != m_autoFanStopManager)
                {
                    m_autoFanStopManager.Dispose();
                }
                if (null != m_autoFanStopConfigProfileManager)
                {
                    m_autoFanStopConfigProfileManager.Dispose();
                }

                // The workers exist only if an Async method has been called; a null field means
                // that worker was never created.
                if (null != m_enableAutoFanStopBackgroundWorker)
                {
                    m_enableAutoFanStopBackgroundWorker.Dispose();
                }
                if (null != m_bulkEnableAutoFanStopBackgroundWorker)
                {
                    m_bulkEnableAutoFanStopBackgroundWorker.Dispose();
                }

            }

            IsDisposed = true;
        }

        #endregion The End of IDisposable

        #region Event handler for RaiseEvent

        /// <summary>
        /// Occurs when background worker progress changed.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected void OnEnableProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Re-raises the event with this instance as sender in place of the worker, so
            // subscribers see the controller. Nothing is raised when no handler is attached.
            if (null == EnableProgressChanged)
            {
                return;
            }
            EnableProgressChanged(this, e);
        }

        /// <summary>
        /// Occurs when background worker is completed.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected void OnEnableRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompletedEventArgs carries any exception that escaped a DoWork body,
            // because BackgroundWorker captures it there instead of rethrowing it on the worker
            // thread.
            if (null == EnableRunWorkerCompleted)
            {
                return;
            }
            EnableRunWorkerCompleted(this, e);
        }

        #endregion Event handler for RaiseEvent

        #region Sub function

        /// <summary>
        /// Enable each fan control settings on same thread.
        /// </summary>
        /// <param name="newAutoFanStopConfigs"></param>
        protected bool BulkEnableAutoFanStop(List<AutoFanStopConfig> newAutoFanStopConfigs)
        {
            // Applies a full list of entries, matched by title, in two phases. First, entries the
            // caller disables that the profile shows as enabled get a minimum of 2, which is
            // written to the module and followed by the 4000 ms wait. Then every entry's fields
            // are copied from the new list and written to the module and, on success, to the
            // profile. Both the synchronous and the asynchronous bulk paths end here, and any
            // exception makes it return false.
            bool bSuccess = false;

            int index = 0;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            List<int> userDisableIndexTable = null;

            if (0 == newAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            try
            {
                originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

                bSuccess = m_autoFanStopConfigProfileManager.Read(ref originalAutoFanStopConfigs);
                if (false == bSuccess)
                {
                    return bSuccess;
                }

                bSuccess = false;
                if (0 == originalAutoFanStopConfigs.Count)
                {
                    return bSuccess;
                }

                userDisableIndexTable = new List<int>();

                // first find any fan control to be disable
                bSuccess = FindDisableFanControl(newAutoFanStopConfigs, originalAutoFanStopConfigs, ref userDisableIndexTable);
                if (false == bSuccess)
                {
                    return bSuccess;
                }

                // handle the disable list
                if (userDisableIndexTable.Count > 0)
                {
                    for (int idx = 0; idx < userDisableIndexTable.Count; idx++)
                    {
                        // userDisableIndexTable holds positions in the caller's list, so each
                        // title is looked up again to find the matching profile position. The two
                        // positions can differ when the lists are ordered differently.
                        index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[userDisableIndexTable[idx]].Title);
                        // Unlike the single-entry path, the minimum is set to 2 whatever is
                        // stored, so a stored 1 also becomes 2.
                        originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = 2;
                    }
                    // update driver setting
                    m_autoFanStopManager.Write(originalAutoFanStopConfigs);

                    // delay for safety
                    for (int jdx = 0; jdx < VAL_DISABLE_WAIT_COUNT; jdx++)
                    {
                        Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
                    }
                }
                
                // start case by case assign
                for (int caseIdx = 0; caseIdx < originalAutoFanStopConfigs.Count; caseIdx++)
                {
                    // save assignment
                    index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[caseIdx].Title);
                    // In this phase a disabled entry gets its final MinimumValue from the caller's
                    // list, which replaces the temporary 2 written during the staged step.
                    originalAutoFanStopConfigs[index].IsEnabled = newAutoFanStopConfigs[caseIdx].IsEnabled;
                    originalAutoFanStopConfigs[index].TemperatureInputConfig.Index = newAutoFanStopConfigs[caseIdx].TemperatureInputConfig.Index;
                    originalAutoFanStopConfigs[index].TemperatureInputConfig.MinimumValue = newAutoFanStopConfigs[caseIdx].TemperatureInputConfig.MinimumValue;
                    originalAutoFanStopConfigs[index].TemperatureInputConfig.DebounceValue = newAutoFanStopConfigs[caseIdx].TemperatureInputConfig.DebounceValue;
                }
                
                // As on the single-entry path, the profile is written only after a successful
                // module write.
                bSuccess =m_autoFanStopManager.Write(originalAutoFanStopConfigs);
                if (false == bSuccess)
                {
                    return bSuccess;
                }

                bSuccess = m_autoFanStopConfigProfileManager.Write(originalAutoFanStopConfigs);
                if (false == bSuccess)
                {
                    return bSuccess;
                }



            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Find any fan control to be disable.
        /// This function will check all user data and find any fan control that is enabled in the profile and to be disabled by user.
        /// </summary>
        /// <param name="userAutoFanStopConfigs">User setting.</param>
        /// <param name="originalAutoFanStopConfigs">User configs in profile.</param>
        /// <param name="pUserDisableIndexTable">
        /// If user disable any fan control feature, it will store the index from user for table.
        /// </param>
        /// <returns>true: successfully, false: failed</returns>
        protected bool FindDisableFanControl(List<AutoFanStopConfig> userAutoFanStopConfigs, List<AutoFanStopConfig> originalAutoFanStopConfigs, ref List<int> pUserDisableIndexTable)
        {
            // Collects positions in the caller's list of entries that the caller marks disabled
            // while the profile, matched by title, still shows them enabled. For example, the
            // caller's [A on, B off, C off] against the profile's [A on, B on, C off] gives [1]. C
            // is skipped because it is already off, and a title missing from the profile is also
            // skipped. It returns false only for a null table or a length mismatch.
            bool bSuccess = false;

            int count = 0;
            int originalIndex = 0;

            if (null == pUserDisableIndexTable)
            {
                return bSuccess;
            }

            // The table is cleared first, so a reused list cannot carry positions left over from
            // an earlier call.
            if (pUserDisableIndexTable.Count > 0)
            {
                pUserDisableIndexTable.Clear();
            }

            if (userAutoFanStopConfigs.Count != originalAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            count = userAutoFanStopConfigs.Count;
            bSuccess = true;

            for (int caseIdx = 0; caseIdx < count; caseIdx++)
            {
                if (false == userAutoFanStopConfigs[caseIdx].IsEnabled)
                {
                    originalIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, userAutoFanStopConfigs[caseIdx].Title);
                    if (originalIndex >= 0)
                    {
                        // to check enable value with disable setting, then ignore all other sensor index setting by disable
                        if (userAutoFanStopConfigs[caseIdx].IsEnabled != originalAutoFanStopConfigs[originalIndex].IsEnabled)
                        {
                            pUserDisableIndexTable.Add(caseIdx);
                        }                    
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Verify the Temperature Input from smart fan config profile.
        /// If the temperature input selection is different from smart fan config profile data, this function will update the temperature input selection data. 
        /// </summary>
        /// <param name="targetAutoFanStopConfigs">The target auto fan stop configs.</param>
        /// <param name="pbDataChanged">If the data is changed or not.</param>
        /// <returns>true: successfully, false: failed</returns>
        private bool VerifyTemperatureInputFromSmartFanConfigProfile(ref List<AutoFanStopConfig> targetAutoFanStopConfigs, out bool pbDataChanged)
        {
            
            // Realigns each entry's temperature input index with the smart fan multi-curve
            // profile. It reads one smart fan entry for each position from 0 to count-1, where
            // count is the size of the auto fan stop list. For each smart fan entry whose title
            // matches a target entry, it copies TemperatureInputSelection into
            // TemperatureInputConfig.Index when the two differ and sets pbDataChanged.
            bool bSuccess = false;

            SmartFanMultiCurveConfigProfileManagement smartFanMultiCurveConfigProfileManager = null;

            int count = 0;
            int index = 0;
            List<SmartFanMultiCurveConfig> smartFanConfigProfiles = null;



            // Assigned before any return because it is an out parameter, so it stays false on
            // every early exit.
            pbDataChanged = false;

            if (null == targetAutoFanStopConfigs)
            {
                return bSuccess;
            }
            if (0 == targetAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            try
            {
                count = targetAutoFanStopConfigs.Count;

                smartFanConfigProfiles = new List<SmartFanMultiCurveConfig>();
                // The manager is built with the auto fan stop count, so both lists are walked with
                // the same count.
                smartFanMultiCurveConfigProfileManager = new SmartFanMultiCurveConfigProfileManagement(count);

                for (int idx = 0; idx < count; idx++)
                {
                    SmartFanMultiCurveConfig SmartFanMultiCurveConfig = new SmartFanMultiCurveConfig();

                    // Each position adds an entry whatever Read returns, so smartFanConfigProfiles
                    // holds exactly count items and the later loop by idx stays in range.
                    smartFanMultiCurveConfigProfileManager.Read(idx, ref SmartFanMultiCurveConfig);
                    smartFanConfigProfiles.Add(SmartFanMultiCurveConfig);
                }

                // A smart fan profile with zero fan controls fails the verification, which in turn
                // fails Reset and ResetAsync before any write.
                if (smartFanMultiCurveConfigProfileManager.FanControlCount == 0)
                {
                    return bSuccess;
                }



                // 要改值下去

                for (int idx = 0; idx < count; idx++)
                {
                    // Matching is by title, not by position, so the two profiles can list fans in
                    // different orders. Smart fan titles that are absent from the target list are
                    // skipped.
                    index = AutoFanStopConfigFinder.IndexOf(targetAutoFanStopConfigs, smartFanConfigProfiles[idx].Title);
                    if (-1 != index)
                    {
                        if (targetAutoFanStopConfigs[index].TemperatureInputConfig.Index != smartFanConfigProfiles[idx].TemperatureInputSelection)
                        {
                            // 使用的值...與存檔的值，不一樣就直接換
                            targetAutoFanStopConfigs[index].TemperatureInputConfig.Index = smartFanConfigProfiles[idx].TemperatureInputSelection;

                            if (false == pbDataChanged)
                            {

                                pbDataChanged = true;
                            }
                        }
                    }
                }



                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // The manager is disposed in finally, so it is also released on the early return
                // for zero fan controls and on the catch path.
                if (null != smartFanMultiCurveConfigProfileManager)
                {
                    smartFanMultiCurveConfigProfileManager.Dispose();
                }
            }



            return bSuccess;
        }

        #endregion Sub function

        #region Async Mode

        /// <summary>
        /// Enable fan control.
        /// This function will enable auto fan stop feature by background worker.
        /// </summary>
        /// <param name="fanControlTitle">The target fan control title.</param>
        ///  <param name="bEnableZeroRPMModeFanControl"><=> IsEnabled</param>
        /// <param name="temperatureInputSelection">Temperature Input Index</param>
        /// <param name="temperatureLimitValueOfFanOff">Temperature Input Minimum value</param>
        /// <param name="temperatureDebounceValue">Temperature Input Debounce value</param>
        /// <returns>true: successfully, false: failed</returns>
        public bool EnableFanControlAsync(
            string fanControlTitle,
            bool bEnableZeroRPMModeFanControl,
            int temperatureInputSelection,
            int temperatureLimitValueOfFanOff,
            int temperatureDebounceValue)
        {
            // Validates support, the profile and the title on the calling thread, then hands a new
            // AutoFanStopConfig built from the parameters to the single-entry worker. A true
            // result means only that the worker started; the outcome arrives through
            // EnableProgressChanged and EnableRunWorkerCompleted. The worker reads the profile
            // again, so it sees any entries changed in between.
            bool bSuccess = false;

            int index = 0;

            List<AutoFanStopConfig> originalAutoFanStopConfigs = null;

            AutoFanStopConfig autoFanStopConfig = null;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            originalAutoFanStopConfigs = new List<AutoFanStopConfig>();

            bSuccess = m_autoFanStopConfigProfileManager.Read(ref originalAutoFanStopConfigs);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            bSuccess = false;

            if (0 == originalAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            bSuccess = false;
            index = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, fanControlTitle);

            if (-1 == index)
            {
                return bSuccess;
            }

            if (index >= originalAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            // A fresh object is used instead of the profile entry, so the worker receives only the
            // caller's values and looks up the stored entry itself by Title.
            autoFanStopConfig = new AutoFanStopConfig();
            autoFanStopConfig.Title = fanControlTitle;
            autoFanStopConfig.IsEnabled = bEnableZeroRPMModeFanControl;
            autoFanStopConfig.TemperatureInputConfig.Index = temperatureInputSelection;
            autoFanStopConfig.TemperatureInputConfig.MinimumValue = temperatureLimitValueOfFanOff;
            autoFanStopConfig.TemperatureInputConfig.DebounceValue = temperatureDebounceValue;

            bSuccess = StartEnableAutoFanStopBackgroundWorker(autoFanStopConfig);

            return bSuccess;
        }

        /// <summary>
        /// This function is for bluk fan control settings asynchronously.
        /// This function will start another thread, and assign each auto fan stop setting to real chip.
        /// </summary>
        /// <param name="newAutoFanStopConfigs">
        /// New auto fan stop configs.
        /// It will find the fan control id and check the target data then write to auto fan stop.
        /// </param>
        /// <returns>true : successfully, false : failed</returns>
        public bool EnableFanControlAsync(List<AutoFanStopConfig> newAutoFanStopConfigs)
        {
            // Checks only support and an empty list before starting the bulk worker. The profile
            // checks happen inside BulkEnableAutoFanStop on the worker thread, so their result
            // does not appear in this return value.
            bool bSuccess = false;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (0 == newAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            bSuccess = StartEnableAutoFanStopBackgroundWorker(newAutoFanStopConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Reset the auto fan stop settings.
        /// </summary>
        public bool ResetAsync()
        {
            // Does the same preparation as Reset on the calling thread: the default check, the
            // conversion and the temperature input realignment all run synchronously, and only the
            // final bulk apply moves to the worker. A profile that already holds defaults returns
            // true and starts no worker.
            bool bSuccess = false;

            List<AutoFanStopConfig> autoFanStopConfigProfiles = null;

            bool bTemperatureInputSelectionDataChanged = false;

            if (false == IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopManager.IsSupported)
            {
                return bSuccess;
            }

            if (null == m_autoFanStopConfigProfileManager)
            {
                return bSuccess;
            }

            if (false == m_autoFanStopConfigProfileManager.Exists)
            {
                return bSuccess;
            }

            autoFanStopConfigProfiles = new List<AutoFanStopConfig>();
            
            bSuccess = m_autoFanStopConfigProfileManager.Read(ref autoFanStopConfigProfiles);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            if (autoFanStopConfigProfiles.Count == 0)
            {
                return bSuccess;
            }

            bool bIsDefaultValue = AutoFanStopConfigValueConverter.IsDefaultValue(autoFanStopConfigProfiles);
            if (false == bIsDefaultValue)
            {
                // 如果不是Default Value...就轉換一下Value...讓後面直接用Default Value來改
                AutoFanStopConfigValueConverter.Reset(ref autoFanStopConfigProfiles);
            }

            // 一般來說Reset在Driver是存在狀態下才會呼叫到了...
            // 但是保險起見還是保留這個判斷在這邊，如果已是Default...就不進行Enable
            if (true == bIsDefaultValue)
            {
                bSuccess = true;
                return bSuccess;
            }


            // Runs on the calling thread before any worker starts, so a smart fan profile with no
            // fan controls fails ResetAsync at once.
            bSuccess = VerifyTemperatureInputFromSmartFanConfigProfile(ref autoFanStopConfigProfiles, out bTemperatureInputSelectionDataChanged);
            if (false == bSuccess)
            {
                return bSuccess;
            }

            // A true result here means the bulk worker started, not that the values were applied.
            bSuccess = EnableFanControlAsync(autoFanStopConfigProfiles);

            return bSuccess;
        }

        #endregion The End of Async Mode

        #region Background worker function

        /// <summary>
        /// Check the background worker(m_enableAutoFanStopBackgroundWorker) is busy or not.
        /// </summary>
        /// <returns>true: busy, false: not busy</returns>
        private bool CheckBusy4EnableAutoFanStopBackgroundWorker()
        {
            // A worker that has never been created counts as not busy.
            bool bBusy = false;

            if ( null == m_enableAutoFanStopBackgroundWorker )
            {
                return bBusy;
            }

            bBusy = m_enableAutoFanStopBackgroundWorker.IsBusy;

            return bBusy;
        }

        /// <summary>
        /// This function will start a background worker for enable any auto fan stop feature.
        /// The auto fan stop have to enable one by one.
        /// </summary>
        /// <param name="targetAutoFanStopConfig">
        /// The target auto fan stop configuration that is same with driver have to assign.
        /// </param>
        /// <returns>true: successfully, false: failed</returns>
        private bool StartEnableAutoFanStopBackgroundWorker(AutoFanStopConfig targetAutoFanStopConfig)
        {
            // Creates and wires the single-entry worker once, then waits for it to be free. If it
            // is idle at the first check, the loop breaks without sleeping. If it stays busy
            // through all 8 checks, the method has slept 8 × 500 ms = 4000 ms and returns false
            // without queuing anything.
            bool bSuccess = false;

            bool bBusy = false;

            if (null == m_enableAutoFanStopBackgroundWorker)
            {
                m_enableAutoFanStopBackgroundWorker = new BackgroundWorker();

                // Required because the DoWork body calls ReportProgress, which throws on a worker
                // that has this flag off.
                m_enableAutoFanStopBackgroundWorker.WorkerReportsProgress = true;
                m_enableAutoFanStopBackgroundWorker.WorkerSupportsCancellation = false;
                // The lambda takes m_autoFanStopWorkerLock around the body, so this worker and the
                // bulk worker do not run their profile read-modify-write at the same time. A body
                // that starts while the other holds the lock waits for it.
                m_enableAutoFanStopBackgroundWorker.DoWork += new DoWorkEventHandler((sender, args) => { lock (m_autoFanStopWorkerLock) { EnableAutoFanStopBackgroundWorker_DoWork(sender, args); } });
                m_enableAutoFanStopBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(EnableAutoFanStopBackgroundWorker_ProgressChanged);
                m_enableAutoFanStopBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EnableAutoFanStopBackgroundWorker_RunWorkerCompleted);
            }

            for (int idx = 0; idx < VAL_DISABLE_WAIT_COUNT; idx++)
            {
                // check busy for new thread start.
                if (!CheckBusy4EnableAutoFanStopBackgroundWorker())
                {
                    bBusy = false;
                    break;
                }

                // Busy is set before sleeping, so leaving the loop after the last sleep keeps it
                // true.
                bBusy = true;
                Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
            }

            if (bBusy)
            {
                return bSuccess;
            }

            // The argument reaches the body as DoWorkEventArgs.Argument and is cast back to
            // AutoFanStopConfig there.
            m_enableAutoFanStopBackgroundWorker.RunWorkerAsync(targetAutoFanStopConfig);

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// This function will start a background worker for bulk auto fan stop settings.
        /// The fan controls to be disabled are handled first, then each auto fan stop setting is assigned to real chip.
        /// </summary>
        /// <param name="newAutoFanStopConfigs">
        /// New auto fan stop configs.
        /// It will find the fan control id and check the target data then write to auto fan stop.
        /// </param>
        /// <returns>true : successfully, false : failed</returns>
        private bool StartEnableAutoFanStopBackgroundWorker(List<AutoFanStopConfig> newAutoFanStopConfigs)
        {
            // Creates and wires the bulk worker once and starts it with the caller's list. There
            // is no busy wait: RunWorkerAsync throws InvalidOperationException while a run is in
            // progress, and the catch turns that into false.
            bool bSuccess = false;

            if (0 == newAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            try
            {
                if (null == m_bulkEnableAutoFanStopBackgroundWorker)
                {
                    m_bulkEnableAutoFanStopBackgroundWorker = new BackgroundWorker();

                    m_bulkEnableAutoFanStopBackgroundWorker.WorkerReportsProgress = true;
                    m_bulkEnableAutoFanStopBackgroundWorker.WorkerSupportsCancellation = false;
                    m_bulkEnableAutoFanStopBackgroundWorker.DoWork += new DoWorkEventHandler((sender, args) => { lock (m_autoFanStopWorkerLock) { BulkEnableAutoFanStopBackgroundWorker_DoWork(sender, args); } });
                    m_bulkEnableAutoFanStopBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(EnableAutoFanStopBackgroundWorker_ProgressChanged);
                    m_bulkEnableAutoFanStopBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EnableAutoFanStopBackgroundWorker_RunWorkerCompleted);
                }

                // The list object itself is passed, so the worker sees any changes the caller
                // makes to it before the body reads it.
                m_bulkEnableAutoFanStopBackgroundWorker.RunWorkerAsync(newAutoFanStopConfigs);
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// [For test new thread], This function will start a new background worker for bulk auto fan stop settings.
        /// The fan controls to be disabled are handled first, then each auto fan stop setting is assigned to real chip.
        /// </summary>
        /// <param name="newAutoFanStopConfigs">
        /// New auto fan stop configs.
        /// It will find the fan control id and check the target data then write to auto fan stop.
        /// </param>
        /// <returns>true : successfully, false : failed</returns>
        private bool StartEnableAutoFanStopBackgroundWorkerNew(List<AutoFanStopConfig> newAutoFanStopConfigs)
        {
            // Builds a new worker on every call instead of reusing
            // m_bulkEnableAutoFanStopBackgroundWorker, so there is no busy check and no
            // in-progress exception. The worker is referenced only by this local and by its own
            // running operation. Its DoWork handler is attached directly, not through the lambda
            // that takes m_autoFanStopWorkerLock.
            bool bSuccess = false;

            if (0 == newAutoFanStopConfigs.Count)
            {
                return bSuccess;
            }

            try
            {
                BackgroundWorker BulkEnableAutoFanStopBackgroundWorker = new BackgroundWorker();

                BulkEnableAutoFanStopBackgroundWorker.WorkerReportsProgress = true;
                BulkEnableAutoFanStopBackgroundWorker.WorkerSupportsCancellation = false;
                BulkEnableAutoFanStopBackgroundWorker.DoWork += new DoWorkEventHandler(BulkEnableAutoFanStopBackgroundWorker_DoWork);
                BulkEnableAutoFanStopBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(EnableAutoFanStopBackgroundWorker_ProgressChanged);
                BulkEnableAutoFanStopBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EnableAutoFanStopBackgroundWorker_RunWorkerCompleted);

                BulkEnableAutoFanStopBackgroundWorker.RunWorkerAsync(newAutoFanStopConfigs);
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Occurs when background worker started for "EnableAutoFanStop this device" event.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void EnableAutoFanStopBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Worker-thread body for one entry. It re-reads the profile, finds the entry by the
            // target's Title, and applies the same staged or single-step rules as the synchronous
            // five-argument EnableFanControl. It reports 10 when the staged disable begins and 100
            // only after both writes succeed. Each failure simply returns, so subscribers can tell
            // success from failure only by whether 100 was reported.
            BackgroundWorker worker = null;

            AutoFanStopConfig autoFanStopConfigTarget = null;

            int index = 0;

            List<AutoFanStopConfig> autoFanStopConfigProfiles = null;

            worker = sender as BackgroundWorker;
            if (null == worker)
            {
                return;
            }

            // The cast gives null when the argument is not an AutoFanStopConfig, and the run then
            // ends without reporting progress.
            autoFanStopConfigTarget = e.Argument as AutoFanStopConfig;
            if (null == autoFanStopConfigTarget)
            {
                return;
            }

            autoFanStopConfigProfiles = new List<AutoFanStopConfig>();
            if (false == m_autoFanStopConfigProfileManager.Read(ref autoFanStopConfigProfiles))
            {
                return;
            }
            if (autoFanStopConfigProfiles.Count == 0)
            {
                return;
            }

            index = AutoFanStopConfigFinder.IndexOf(autoFanStopConfigProfiles, autoFanStopConfigTarget.Title);
            if ( -1 == index )
            {
                return;
            }
            if (index >= autoFanStopConfigProfiles.Count)
            {
                return;
            }

            // The target is disabled while the stored entry is enabled, so this takes the staged
            // path, as in the synchronous overload.
            if (false == autoFanStopConfigTarget.IsEnabled &&
                autoFanStopConfigProfiles[index].IsEnabled)
            {
                // 處於Enable狀態，而且要Disable
                // 處理Disable的安全機制

                worker.ReportProgress(10);

                // 先將數值設定為Minimum,寫入

                // 但是要記得，其實_MIN == 2
                if (0 == autoFanStopConfigTarget.TemperatureInputConfig.MinimumValue)
                {
                    // The target's MinimumValue plays the role of temperatureLimitValueOfFanOff. A
                    // value of 0 forces 2, any other value only caps the stored value at 2, and
                    // the lowered stored value is what the final write keeps.
                    autoFanStopConfigProfiles[index].TemperatureInputConfig.MinimumValue = 2;
                }
                else
                {
                    if (autoFanStopConfigProfiles[index].TemperatureInputConfig.MinimumValue > 2)
                    {
                        autoFanStopConfigProfiles[index].TemperatureInputConfig.MinimumValue = 2;
                    }
                }

                // 其實這裡又呼叫Write...但是沒關係...
                // 因為回傳值是由最後一行直接回傳了
                m_autoFanStopManager.Write(autoFanStopConfigProfiles);

                // 設定SMI又Delay的時間為500ms*8 = 4000ms
                // EM SMI是4000ms
                for (int i = 0; i < VAL_DISABLE_WAIT_COUNT; i++)
                {
                    
                    Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
                }
                
                // 完成上述動作之後，才是真的將所發送之寫行的設定搬到要寫入到auto fan stop
                autoFanStopConfigProfiles[index].IsEnabled = autoFanStopConfigTarget.IsEnabled;
                // Only the index and the debounce value are copied from the target here;
                // MinimumValue stays as lowered above.
                autoFanStopConfigProfiles[index].TemperatureInputConfig.Index = autoFanStopConfigTarget.TemperatureInputConfig.Index;
                autoFanStopConfigProfiles[index].TemperatureInputConfig.DebounceValue = autoFanStopConfigTarget.TemperatureInputConfig.DebounceValue;




            }
            else
            {



                // Every field comes from the target, including a MinimumValue of 0.
                autoFanStopConfigProfiles[index].IsEnabled = autoFanStopConfigTarget.IsEnabled;
                autoFanStopConfigProfiles[index].TemperatureInputConfig.Index = autoFanStopConfigTarget.TemperatureInputConfig.Index;
                autoFanStopConfigProfiles[index].TemperatureInputConfig.MinimumValue = autoFanStopConfigTarget.TemperatureInputConfig.MinimumValue;
                autoFanStopConfigProfiles[index].TemperatureInputConfig.DebounceValue = autoFanStopConfigTarget.TemperatureInputConfig.DebounceValue;
            }

            // The profile is written only after the module write succeeds, and either failure
            // returns before progress 100 is reported.
            if (false == m_autoFanStopManager.Write(autoFanStopConfigProfiles))
            {
                return;
            }

            if (false == m_autoFanStopConfigProfileManager.Write(autoFanStopConfigProfiles))
            {
                return;
            }

            worker.ReportProgress(100);
            
        }

        /// <summary>
        /// Occurs when background worker started for "EnableAutoFanStop this device" event.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void BulkEnableAutoFanStopBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Worker-thread body for a list. It reports 10, runs BulkEnableAutoFanStop, then
            // reports 100 whatever that call returned, so here 100 marks the end of the run rather
            // than success.
            BackgroundWorker worker = null;

            List<AutoFanStopConfig> autoFanStopConfigTargets = null;
            

            worker = sender as BackgroundWorker;
            if (null == worker)
            {
                return;
            }

            // The cast gives null when the argument is not a List<AutoFanStopConfig>; a null or
            // empty list ends the run before progress 10.
            autoFanStopConfigTargets = e.Argument as List<AutoFanStopConfig>;
            if ( null == autoFanStopConfigTargets)
            {
                return;
            }
            if (autoFanStopConfigTargets.Count == 0)
            {
                return;
            }

            worker.ReportProgress(10);
            
            // Do work
            BulkEnableAutoFanStop(autoFanStopConfigTargets);

            worker.ReportProgress(100);
        }

        /// <summary>
        /// Occurs when background worker progress changed.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void EnableAutoFanStopBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards to OnEnableProgressChanged, which re-raises with this instance as sender.
            // Both workers share this handler, so subscribers cannot tell which worker reported.
            OnEnableProgressChanged(sender, e);
        }

        /// <summary>
        /// Occurs when background worker is completed.
        /// </summary>
        /// <param name="sender">The origin sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void EnableAutoFanStopBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both workers share this handler. e.Error holds any exception that escaped a DoWork
            // body, such as one from a store call in the single-entry body.
            OnEnableRunWorkerCompleted(sender, e);
        }

        #endregion Background worker function
    }
}
