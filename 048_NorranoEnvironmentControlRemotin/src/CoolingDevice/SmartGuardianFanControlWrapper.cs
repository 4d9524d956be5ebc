/*
 * Exposes a fan controller through .NET remoting by forwarding each read and write to one inner
 * SmartGuardianFanControl, which the constructor creates. The constructor zeroes the capability
 * properties and then copies the counts, support flag and group number from the inner controller,
 * but only when that controller reports itself supported. Every operation first checks that the
 * inner controller exists and otherwise returns a default value. Writes that go through raise
 * Changed or FanSpeedControlModeChanged. Each subscriber is started separately with BeginInvoke,
 * and EndAsyncEvent completes the call and prints any exception the handler threw to the console.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;


namespace Norrano.EnvironmentControl.Remoting.CoolingDevice
{
    /// <summary>
    /// Deriving from MarshalByRefObject gives remote clients a proxy, so every call below runs in
    /// the process that created this instance and acts on its inner controller.
    /// </summary>
    [Serializable]
    public class SmartGuardianFanControlWrapper : MarshalByRefObject, ISmartGuardianFanControlWrapper
    {
        /// <summary>
        /// The defaults are assigned before InitObjects so that an unsupported controller leaves
        /// the capability properties at zero and false.
        /// </summary>
        public SmartGuardianFanControlWrapper()
            : base()
        {
            #region Default
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            IsSupported = false;
            GroupNumber = 0;
            #endregion
            // Must run after the defaults because it overwrites them only when the inner
            // controller is supported.
            InitObjects();
        }

        #region  Events, Members & Properties
        /// <summary>
        /// NonSerialized on the backing fields keeps the subscriber delegates out of any serialized
        /// copy of this object.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed = null;
        [field: NonSerialized]
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged = null;
        [field: NonSerialized]
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged = null;

        /// <summary>
        /// Created once by InitObjects and shared by every operation. The null checks in each
        /// method make calls return defaults instead of throwing if it is absent.
        /// </summary>
        private Norrano.EnvironmentControl.CoolingDevice.Fan.SmartGuardianFanControl m_fanManager = null;

        public int FanControlCount { get; protected set; }
        public int FanTachometerInputCount { get; protected set; }
        public int TemperatureInputCount { get; protected set; }
        public bool IsSupported { get; protected set; }
        public ulong GroupNumber { get; protected set; }

        #endregion  Events, Members, & Properties

        #region  Operations
        /// <summary>
        /// When there is no inner controller, the caller's config is left exactly as it was passed
        /// in.
        /// </summary>
        public void Get(int fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
        }

        /// <summary>
        /// Changed is raised only after the inner Set returns. If the inner Set throws, no event
        /// fires and the exception reaches the caller.
        /// </summary>
        public void Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, newSmartFanControlConfig);
            this.OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same forwarding and Changed notification as the two-argument Set, with the calibrate
        /// flag passed through.
        /// </summary>
        public void Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
            this.OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a slope index that selects which part of the config the inner controller updates.
        /// Changed is raised the same way.
        /// </summary>
        public void Set(int fanControlIndex, int slopeIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, slopeIndex, newSmartFanControlConfig);
            this.OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Combines the slope index and the calibrate flag and raises Changed after forwarding.
        /// </summary>
        public void Set(int fanControlIndex, int slopeIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, slopeIndex, bCalibrateMode, newSmartFanControlConfig);
            this.OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// A GroupNumber of 0, which InitObjects leaves in place when the controller is
        /// unsupported, answers false without querying the inner controller.
        /// </summary>
        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool rstSuccess = false;
            if (GroupNumber == 0) return rstSuccess;
            if (m_fanManager == null) return rstSuccess;

            // Any exception from the query becomes false, so callers can read false as "cannot
            // change" whatever the cause.
            try
            {
                rstSuccess = m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                // Error occurred, return not supported.
                rstSuccess = false;
            }
            return rstSuccess;
        }

        /// <summary>
        /// The out parameter is set to AutoMode first so it is assigned even without an inner
        /// controller. It is then passed by ref so the inner controller can overwrite it.
        /// </summary>
        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            pCurrentMode = FanSpeedControlModes.AutoMode;
            if (m_fanManager == null) return;
            m_fanManager.GetFanSpeedControlMode(fanControlIndex, ref pCurrentMode);
        }

        /// <summary>
        /// Unlike the Is...Changeable queries, this method neither checks GroupNumber nor catches
        /// exceptions, so failures from the inner controller propagate.
        /// </summary>
        public bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            bool rstSuccess = false;
            FanSpeedControlModeChangedEventArgs eventArgs = null;
            if (m_fanManager == null) return rstSuccess;
            rstSuccess = m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);
            // FanSpeedControlModeChanged fires only when the inner controller reports success, and
            // it carries the requested mode.
            if (false == rstSuccess) return rstSuccess;

            eventArgs = new FanSpeedControlModeChangedEventArgs();
            eventArgs.FanSpeedControlMode = newMode;
            this.OnFanSpeedControlModeChanged(this, eventArgs);

            return rstSuccess;
        }

        public bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
        {
            bool rstSuccess = false;
            if (GroupNumber == 0) return rstSuccess;
            if (m_fanManager == null) return rstSuccess;

            try
            {
                rstSuccess = m_fanManager.IsTemperatureInputSelectionChangeable(fanControlIndex);
            }
            catch
            {
                // Error occurred, return not supported.
                rstSuccess = false;
            }
            return rstSuccess;
        }

        /// <summary>
        /// -1 is the value returned when there is no inner controller, or when the inner controller
        /// leaves the ref value untouched.
        /// </summary>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            pCurrentTemperatureInputSelection = -1;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperatureInputSelection(fanControlIndex, ref pCurrentTemperatureInputSelection);
        }

        /// <summary>
        /// No event is raised here, unlike SetFanSpeedControlMode, so subscribers learn of a new
        /// temperature source only by polling GetTemperatureInputSelection.
        /// </summary>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool rstSuccess = false;
            if (m_fanManager == null) return rstSuccess;
            rstSuccess = m_fanManager.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            if (false == rstSuccess) return rstSuccess;

            // Notice: server doesn't support temperature source change event now.

            return rstSuccess;
        }

        /// <summary>
        /// Follows the same guard pattern as IsFanSpeedControlModeChangeable: group 0 and
        /// exceptions both yield false.
        /// </summary>
        public bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            bool rstSuccess = false;
            if (GroupNumber == 0) return rstSuccess;
            if (m_fanManager == null) return rstSuccess;

            try
            {
                rstSuccess = m_fanManager.IsEnableTachometerClosedLoopMode(fanControlIndex);
            }
            catch
            {
                // Error occurred, return not supported.
                rstSuccess = false;
            }
            return rstSuccess;
        }

        /// <summary>
        /// No event is raised on success, so clients must re-read any mode they cache after a true
        /// result.
        /// </summary>
        public bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool rstSuccess = false;
            if (m_fanManager == null) return rstSuccess;
            rstSuccess = m_fanManager.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
            if (false == rstSuccess) return rstSuccess;

            // Notice: if the server return true, mean that mode has been changed (Ex: from overclocking mode to closedloop mode)

            return rstSuccess;
        }

        /// <summary>
        /// Forwarded without raising Changed, so calibration PWM updates are not announced to
        /// subscribers.
        /// </summary>
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        public void ResetCalibrationPwm()
        {
            if (m_fanManager == null) return;
            m_fanManager.ResetCalibrationPwm();
        }

        /// <summary>
        /// The title defaults to an empty string when there is no inner controller.
        /// </summary>
        public void GetFanControlTitle(int fanControlIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanControlTitle(fanControlIndex, ref pTitle);
        }

        public void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanTachometerInputTitle(fanTachometerIndex, ref pTitle);
        }

        public void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperatureInputTitle(temperatureInputIndex, ref pTitle);
        }

        /// <summary>
        /// Both lists are passed by ref so the inner controller can fill or replace them. Without
        /// it, the caller's lists are returned unchanged.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<Single> pTemperatureDatas, ref List<Single> pFanSpeedDatas)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }

        public bool IsSoftwareOperationMode(int fanControlIndex)
        {
            bool rstIsSoftwareOperationMode = false;
            if (m_fanManager == null) return rstIsSoftwareOperationMode;
            rstIsSoftwareOperationMode = m_fanManager.IsSoftwareOperationMode(fanControlIndex);
            return rstIsSoftwareOperationMode;
        }

        /// <summary>
        /// Returns false without an inner controller. Otherwise it returns the inner result, so
        /// callers may check IsWrite2NVRAMSupported first.
        /// </summary>
        public bool Write2NVRAM()
        {
            bool rstIsWriteSuccess = false;
            if (m_fanManager == null) return rstIsWriteSuccess;
            rstIsWriteSuccess = m_fanManager.Write2NVRAM();
            return rstIsWriteSuccess;
        }

        public bool IsWrite2NVRAMSupported()
        {
            bool rstSupported = false;
            if (m_fanManager != null) rstSupported = m_fanManager.IsWrite2NVRAMSupported();
            return rstSupported;
        }

        #endregion  Operations

        #region  Protected, Internal methods
        /// <summary>
        /// Virtual so a derived class can act before the asynchronous dispatch or replace it.
        /// </summary>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            this.SafeInvokeChanged(sender, e);
        }

        protected virtual void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            this.SafeInvokeCalibrateStatusChanged(sender, e);
        }

        protected virtual void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            this.SafeInvokeFanSpeedControlModeChanged(sender, e);
        }
        #endregion  Protected, Internal methods

        #region Private methods
        /// <summary>
        /// The inner controller is created only if the field is still null, so repeated calls reuse
        /// it.
        /// </summary>
        void InitObjects()
        {
            if (m_fanManager == null)
            {
                m_fanManager = new Norrano.EnvironmentControl.CoolingDevice.Fan.SmartGuardianFanControl();
            }
            // When unsupported, none of the five properties is copied, so IsSupported stays false
            // and GroupNumber stays 0.
            if (false == m_fanManager.IsSupported) return;

            FanControlCount = m_fanManager.FanControlCount;
            FanTachometerInputCount = m_fanManager.FanTachometerInputCount;
            TemperatureInputCount = m_fanManager.TemperatureInputCount;
            IsSupported = m_fanManager.IsSupported;
            GroupNumber = m_fanManager.GroupNumber;
        }
        private void ReleaseObjectResources()
        {
        }

        /// <summary>
        /// GetInvocationList takes a snapshot, so removing a handler inside the loop does not
        /// disturb the iteration. Each subscriber is started on its own through BeginInvoke, so a
        /// slow or remote handler does not block the caller or the other subscribers.
        /// </summary>
        private void SafeInvokeChanged(object sender, EventArgs e)
        {
            if (Changed == null) return;

            EventHandler eventHandler = null;
            Delegate[] delegateArray = Changed.GetInvocationList();
            foreach (Delegate delegateItem in delegateArray)
            {
                try
                {
                    eventHandler = (EventHandler)delegateItem;
                    eventHandler.BeginInvoke(sender, e, new AsyncCallback(EndAsyncEvent), null);
                }
                catch
                {
                    // Only a failure to start the call unsubscribes the handler. A handler that
                    // throws while running stays subscribed, and its exception surfaces in
                    // EndAsyncEvent instead.
                    this.Changed -= eventHandler;
                }
            }
        }

        /// <summary>
        /// Same snapshot, per-subscriber BeginInvoke and unsubscribe-on-failure scheme as
        /// SafeInvokeChanged.
        /// </summary>
        private void SafeInvokeCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            if (this.CalibrateStatusChanged == null) return;

            CalibrateStatusChangedEventHandler eventHandler = null;
            Delegate[] delegateArray = this.CalibrateStatusChanged.GetInvocationList();
            foreach (Delegate delegateItem in delegateArray)
            {
                try
                {
                    eventHandler = (CalibrateStatusChangedEventHandler)delegateItem;
                    eventHandler.BeginInvoke(sender, e, new AsyncCallback(EndAsyncEvent), null);
                }
                catch
                {
                    this.CalibrateStatusChanged -= eventHandler;
                }
            }
        }

        /// <summary>
        /// Same dispatch scheme as SafeInvokeChanged, applied to mode-change subscribers.
        /// </summary>
        private void SafeInvokeFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            if (this.FanSpeedControlModeChanged == null) return;

            FanSpeedControlModeChangedEventHandler eventHandler = null;
            Delegate[] delegateArray = this.FanSpeedControlModeChanged.GetInvocationList();
            foreach (Delegate delegateItem in delegateArray)
            {
                try
                {
                    eventHandler = (FanSpeedControlModeChangedEventHandler)delegateItem;
                    eventHandler.BeginInvoke(sender, e, new AsyncCallback(EndAsyncEvent), null);
                }
                catch
                {
                    this.FanSpeedControlModeChanged -= eventHandler;
                }
            }
        }

        /// <summary>
        /// Runs on the thread that completes each asynchronous handler. EndInvoke must be called on
        /// the delegate that started the call, both to finish it and to rethrow any exception the
        /// handler raised.
        /// </summary>
        private void EndAsyncEvent(IAsyncResult iar)
        {
            // The cast holds because delegate BeginInvoke passes an AsyncResult to its callback,
            // and AsyncDelegate yields the delegate that was invoked.
            var ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            var invokedMethod = ar.AsyncDelegate;

            try
            {
                if (invokedMethod is EventHandler) ((EventHandler)invokedMethod).EndInvoke(iar);
                else if (invokedMethod is CalibrateStatusChangedEventHandler) ((CalibrateStatusChangedEventHandler)invokedMethod).EndInvoke(iar);
                else if (invokedMethod is FanSpeedControlModeChangedEventHandler) ((FanSpeedControlModeChangedEventHandler)invokedMethod).EndInvoke(iar);
            }
            catch (Exception ex)
            {
                // Handler exceptions are printed rather than rethrown, so they never reach the
                // thread that raised the event.
                Console.WriteLine(ex);
            }
        }
        #endregion Private methods
    }
} // end - namespace Norrano.EnvironmentControl.Remoting.CoolingDevice
