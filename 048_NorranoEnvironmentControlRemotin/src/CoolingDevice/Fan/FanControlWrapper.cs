/*
 * Exposes one FanControl hardware manager to remote callers. It forwards fan, temperature and PWM
 * queries, protect-value curves and speed-mode changes to that manager. Every member checks the
 * shared m_fanManager field first. While it is null, properties return 0 or false and methods
 * leave their outputs at 0 or empty text. The field becomes null after HandlePowerEvent(false) and
 * gets a new manager on HandlePowerEvent(true). Several setters then raise Changed, and mode and
 * calibration changes raise their own events. All events start asynchronously, one subscriber at a
 * time, and complete in EndAsyncEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    /// <summary>
    /// Deriving from MarshalByRefObject means remote clients hold a proxy, so every call runs in
    /// this process against the one hardware manager instead of a serialized copy.
    /// </summary>
    [Serializable()]
    public class FanControlWrapper : MarshalByRefObject, IFanControlWrapper
    {
        #region Member Variables
        /// <summary>
        /// The one hardware manager shared by every member; null means suspended, and each member
        /// then takes its fallback path.
        /// </summary>
        FanControl m_fanManager = null;
        #endregion //Member Variables

        #region Constructors
        public FanControlWrapper()
        {
            // InitObjects creates a manager only when none exists, so construction always starts
            // with a live manager.
            this.InitObjects();
        }
        #endregion //Constructors

        #region Events
        /// <summary>
        /// Raised after a protect value or fixed-mode speed is written; each subscriber is called
        /// asynchronously and dropped if its call cannot be started.
        /// </summary>
        public event EventHandler Changed;
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;
        #endregion //Events

        #region Properties
        public int FanControlCount
        {
            get
            {
                // Counts fall back to 0 while suspended, so a caller looping from 0 to a count
                // does no iterations instead of calling into a missing manager.
                if (this.m_fanManager == null)
                    return 0;

                return this.m_fanManager.FanControlCount;
            }
        }

        public int FanCount
        {
            get
            {
                if (this.m_fanManager == null)
                    return 0;

                return this.m_fanManager.FanCount;
            }
        }

        public int TemperatureCount
        {
            get
            {
                if (this.m_fanManager == null)
                    return 0;

                return this.m_fanManager.TemperatureCount;
            }
        }

        public int MaxPwmValue
        {
            get
            {
                if (this.m_fanManager == null)
                    return 0;

                return this.m_fanManager.MaxPwmValue;
            }
        }

        public Boolean IsSupported
        {
            get
            {
                if (this.m_fanManager == null)
                    return false;

                return this.m_fanManager.IsSupported;
            }
        }

        public Boolean UsingExtendedTemperature
        {
            get
            {
                if (this.m_fanManager == null)
                    return false;

                return this.m_fanManager.UsingExtendedTemperature;
            }

            set
            {
                // A write while suspended is discarded; the wrapper keeps no copy, so the value is
                // not reapplied when HandlePowerEvent(true) creates a new manager.
                if (this.m_fanManager == null)
                    return;

                this.m_fanManager.UsingExtendedTemperature = value;
            }
        }

        public UInt32 HealthNumber
        {
            get
            {
                // A result of 0 here also makes IsFanSpeedControlModeChangeable report false.
                if (this.m_fanManager == null)
                    return 0;

                return this.m_fanManager.HealthNumber;
            }
        }
        #endregion //Properties

        #region Methods
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (this.m_fanManager == null)
                return;

            // Passing the collection by ref means any replacement or change the manager makes to
            // it is visible to the caller after the call.
            this.m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);

            this.OnChanged(this, EventArgs.Empty);
        }

        public void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);

            this.OnChanged(this, EventArgs.Empty);
        }

        public void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Unlike the other SetProtectValue overloads, this calibration-mode variant raises no
            // Changed event after forwarding.
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetProtectValue(fanControlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);

            this.OnChanged(this, EventArgs.Empty);
        }

        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfigs);
        }

        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfig);

            this.OnChanged(this, EventArgs.Empty);
        }

        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfig);
        }

        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex)
        {
            // The index is passed by ref and not reset here, so while suspended it keeps whatever
            // value the caller passed in.
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetSlopeIndex(currentTemperature, ref smartGuardianFanConfigs, ref pSmartGuardianFanConfigIndex);
        }

        public void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetFanSpeedFixedMode(fanControlIndex, pwmPercentage);

            this.OnChanged(this, EventArgs.Empty);
        }

        public Boolean IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            // Returns false in three cases: when HealthNumber is 0, when the manager is absent,
            // and when the manager throws, because the catch turns any exception into false.
            Boolean bChangeable = false;

            if (this.HealthNumber == 0)
                return bChangeable;

            if (this.m_fanManager == null)
                return bChangeable;

            try
            {
                bChangeable = this.m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bChangeable = false;
            }

            return bChangeable;
        }

        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // The default 0 is cast to FanSpeedControlModes, and callers receive it while
            // suspended.
            pCurrentMode = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        public void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);

            // The event carries the requested mode, not a value read back from hardware. This
            // method raises no Changed event.
            FanSpeedControlModeChangedEventArgs eArgs = new FanSpeedControlModeChangedEventArgs();
            eArgs.FanSpeedControlMode = newMode;

            this.OnFanSpeedControlModeChanged(this, eArgs);
        }

        public void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            if (this.m_fanManager == null)
                return;

            // The calibration PWM calls raise no event; only EnableCalibrateStatus notifies about
            // calibration.
            this.m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        public void ResetCalibrationPwm()
        {
            if (this.m_fanManager == null)
                return;

            this.m_fanManager.ResetCalibrationPwm();
        }

        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            // The output is set to 0 first, so the conversion yields 0 while suspended and the
            // caller cannot tell that from a real result of 0.
            dutyCyclePercetage = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.ConvertPwm2Percetage(dutyCycle, out dutyCyclePercetage);
        }

        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            dutyCycle = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.ConvertPercetage2Pwm(dutyCyclePercetage, out dutyCycle);
        }

        public void EnableCalibrateStatus(Boolean bEnable)
        {
            if (this.m_fanManager == null)
                return;

            // If the manager throws here, the exception leaves the method before any event is
            // built, so subscribers are only told about calls that returned.
            this.m_fanManager.EnableCalibrateStatus(bEnable);

            CalibrateStatusChangedEventArgs eArgs = new CalibrateStatusChangedEventArgs();
            eArgs.CalibrateStatus = bEnable;

            this.OnCalibrateStatusChanged(this, eArgs);
        }

        public Boolean IsEnableCalibrateStatus()
        {
            if (this.m_fanManager == null)
                return false;

            return this.m_fanManager.IsEnableCalibrateStatus();
        }

        public void GetCpuFanSpeed(out float fanSpeed)
        {
            fanSpeed = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetCpuFanSpeed(out fanSpeed);
        }

        public void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            fanSpeed = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetFanSpeed(fanIndex, out fanSpeed);
        }

        public void GetFanSpeed(int fanIndex, Boolean bSwitchFanIndex, out float fanSpeed)
        {
            fanSpeed = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetFanSpeed(fanIndex, bSwitchFanIndex, out fanSpeed);
        }

        public void GetFanDisplayName(int fanIndex, out String displayName)
        {
            displayName = String.Empty;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetFanDisplayName(fanIndex, out displayName);
        }

        public void GetFanControlDisplayName(int fanControlIndex, out String displayName)
        {
            displayName = String.Empty;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetFanControlDisplayName(fanControlIndex, out displayName);
        }

        public void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            targetTemperature = 0;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetTemperature(temperatureIndex, out targetTemperature);
        }

        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            // The caller's value is reset to 0 before forwarding, so any value passed in is
            // discarded whether or not the manager exists. The catch rethrows, so manager
            // exceptions reach the caller unchanged.
            pTemperatureInputSelection = 0;

            if (this.m_fanManager == null)
                return;

            try
            {
                this.m_fanManager.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
            }
            catch
            {
                throw;
            }
        }

        public Boolean IsRequireSoftwareMonitor(int fanControlIndex)
        {
           Boolean bRequire = false;

            if (this.m_fanManager == null)
                return bRequire;

            try
            {
                // Any exception from the manager is turned into false, which callers see the same
                // way as a fan control that does not need a software monitor.
                bRequire = this.m_fanManager.IsRequireSoftwareMonitor(fanControlIndex);
            }
            catch
            {
                bRequire = false;
            }

            return bRequire;
        }

        public Boolean IsFanStop(int fanControlIndex)
        {
            if (this.m_fanManager == null)
                return false;

            // Unlike the two checks above, this call has no try block, so exceptions from the
            // manager propagate to the caller.
            return this.m_fanManager.IsFanStop(fanControlIndex);
        }

        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            pDisplayName = String.Empty;

            if (this.m_fanManager == null)
                return;

            this.m_fanManager.GetTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (this.m_fanManager == null)
                return;

            // Both lists are left untouched while suspended, so the caller keeps whatever contents
            // they already had.
            this.m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }

        public void HandlePowerEvent(bool bResumeSuspend)
        {
            // bInit receives whether this call created the named mutex. bMutext is passed as
            // initiallyOwned.
            bool bInit = false;
            Mutex mutex = null;
            String mutexName = "FanControlMutex4HandlePowerEvent";
            bool bMutext = false;
            try
            {
                // 为了同时只能有一个实例操作硬件
                mutex = new Mutex(bMutext, mutexName, out bInit);
                // bMutext is false, so the condition is always true and every call waits to own
                // the named mutex before touching m_fanManager.
                if (!(bMutext & bInit))
                {
                    mutex.WaitOne();
                }

                // Resume creates a manager only if none exists, so repeated resume calls keep the
                // same instance. Suspend drops the reference, which sends every other member to
                // its fallback until the next resume.
                if (bResumeSuspend)
                {
                    if (this.m_fanManager == null)
                    {
                        this.m_fanManager = new FanControl();
                    }
                }
                else
                {
                    this.m_fanManager = null;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                {
                    // Releasing and closing in finally lets the next waiting instance take the
                    // mutex. If the constructor threw, mutex is still null and nothing is
                    // released.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease gives this remoted object an infinite lifetime, so clients' proxies are
            // not disconnected by lease expiry.
            return null;
        }

        virtual protected void OnChanged(object sender, EventArgs e)
        {
            SafeInvokeChanged(sender, e);
        }

        virtual protected void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            SafeInvokeCalibrateStatusChanged(sender, e);
        }

        virtual protected void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            SafeInvokeFanSpeedControlModeChanged(sender, e);
        }

        void InitObjects()
        {
            if (this.m_fanManager == null)
            {
                this.m_fanManager = new FanControl();
            }
        }

        void ReleaseObjectResources()
        {
        }

        void SafeInvokeChanged(object sender, EventArgs e)
        {
            // GetInvocationList returns a snapshot array, so removing a handler inside the loop
            // does not disturb the iteration. Each handler is started separately because
            // asynchronous delegate invocation needs a single target. For example, with three
            // subscribers, if the second one's BeginInvoke throws, the first and third still
            // receive the event and the second is unsubscribed.
            if (this.Changed != null)
            {
                foreach (Delegate d in this.Changed.GetInvocationList())
                {
                    try
                    {
                        EventHandler eh = (EventHandler)d;
                        eh.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                    }
                    catch
                    {
                        this.Changed -= (EventHandler)d;
                    }
                }
            }
        }

        void SafeInvokeCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            if (this.CalibrateStatusChanged != null)
            {
                // Same per-subscriber asynchronous delivery and removal as SafeInvokeChanged,
                // applied to CalibrateStatusChanged.
                foreach (Delegate d in this.CalibrateStatusChanged.GetInvocationList())
                {
                    try
                    {
                        CalibrateStatusChangedEventHandler eh = (CalibrateStatusChangedEventHandler)d;
                        eh.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                    }
                    catch
                    {
                        this.CalibrateStatusChanged -= (CalibrateStatusChangedEventHandler)d;
                    }
                }
            }
        }

        void SafeInvokeFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            if (this.FanSpeedControlModeChanged != null)
            {
                // Same per-subscriber asynchronous delivery and removal as SafeInvokeChanged,
                // applied to FanSpeedControlModeChanged.
                foreach (Delegate d in this.FanSpeedControlModeChanged.GetInvocationList())
                {
                    try
                    {
                        FanSpeedControlModeChangedEventHandler eh = (FanSpeedControlModeChangedEventHandler)d;
                        eh.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                    }
                    catch
                    {
                        this.FanSpeedControlModeChanged -= (FanSpeedControlModeChangedEventHandler)d;
                    }
                }
            }
        }

        void EndAsyncEvent(IAsyncResult iar)
        {
            // The callback serves all three events. It recovers the started delegate from the
            // AsyncResult and calls EndInvoke on its exact type, which completes the call and
            // rethrows anything the handler threw. That exception is only written to the console,
            // so a handler that fails while running stays subscribed.
            var ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            var invokedMethod = ar.AsyncDelegate;

            try
            {
                if (invokedMethod is EventHandler)
                    ((EventHandler)invokedMethod).EndInvoke(iar);
                else if (invokedMethod is CalibrateStatusChangedEventHandler)
                    ((CalibrateStatusChangedEventHandler)invokedMethod).EndInvoke(iar);
                else if (invokedMethod is FanSpeedControlModeChangedEventHandler)
                    ((FanSpeedControlModeChangedEventHandler)invokedMethod).EndInvoke(iar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion //Methods
    }
}
