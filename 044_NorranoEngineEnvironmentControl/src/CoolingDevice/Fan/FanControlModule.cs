/*
 * Exposes fan and temperature control in this process by forwarding each call to a remote
 * IFanControlWrapper reached over a .NET Remoting IPC channel. The constructor derives the
 * endpoint URL, channel name, port name and a cross-process mutex name, then connects and
 * subscribes to the remote events through a local event-proxy object. Most of the operations below
 * take the named mutex around the remote call, so calls from every process that opens a mutex of
 * the same name run one at a time. Remote events come in through the proxy object and are raised
 * again from this module's own events. Explicit disposal detaches those event subscriptions and
 * unregisters the channel.
 */
namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan {
    using System;
    using System.Runtime.Serialization.Formatters;
    using System.Collections.Generic;
    using System.Threading;
    using System.Security.Principal;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;

    using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    /// <summary>
    /// Client-side facade for the fan-control service. Every public member checks m_controlWrapper
    /// first, so when connecting fails before the proxy is assigned, the members return defaults
    /// instead of throwing.
    /// </summary>
    [Serializable]
    public class FanControlModule : EnvironmentControlBaseModule, IFanControlWrapper, IFanControl, IFanControlEventHandler, IDisposable {
        /// <summary>
        /// The two feature names form the last segments of the endpoint URL, and the sub-feature
        /// name also appears in the channel, port and mutex names.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "FanControl";

        /// <summary>
        /// Transparent proxy to the remote fan-control object. It stays null until InitObjects
        /// succeeds in creating it, and every member treats null as "no service".
        /// </summary>
        private IFanControlWrapper m_controlWrapper = null;
        /// <summary>
        /// Local object that the remote service raises events on. It owns the path by which events
        /// reach this module's Changed, CalibrateStatusChanged and FanSpeedControlModeChanged
        /// events.
        /// </summary>
        private FanControlWrapperEventProxy m_eventProxyHandler = null;

        /// <summary>
        /// Derives every name the connection needs before InitObjects runs, because InitObjects
        /// reads ProxyURL, ChannelName and PortName, and the mutex-guarded members read MutexName.
        /// </summary>
        public FanControlModule() {
            // Holds only the prefix of the mutex name. It is combined with the sub-feature name
            // just below.
            string strMutexDevicePort = string.Empty;

            IsEngineSupported = false;
            ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            strMutexDevicePort = string.Format("{0}Mutex", ProxyPortName);

            // A fresh GUID on each construction makes this instance's own listening port name
            // unique, so two modules do not try to create the same local port.
            ChannelGuid = Guid.NewGuid();
            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            // With the GUID this becomes something like "FanControlPort.<guid>". It is the port
            // that the remote service connects back to when it delivers events.
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            // With a ProxyPortName of "Svc" this yields "SvcMutex.FanControl". Every process that
            // builds the name the same way shares one kernel mutex.
            MutexName = string.Format("{0}.{1}", strMutexDevicePort, STR_SUB_FEATURE_NAME);

            // Any failure to connect is swallowed here and only marks the engine unsupported. If
            // the failure happens after the proxy was assigned, m_controlWrapper stays set and the
            // members below still try the remote object.
            try {
                InitObjects();
            } catch {
                IsEngineSupported = false;
            }
        }
        /// <summary>
        /// The finalizer passes false, so it only marks the instance disposed. The event proxy and
        /// the IPC channel are released only through an explicit Dispose call.
        /// </summary>
        ~FanControlModule() {
            Dispose(false);
        }
        /// <summary>
        /// These three events are raised again from the matching events of m_eventProxyHandler,
        /// which the remote service raises.
        /// </summary>
        public event EventHandler Changed;
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;

        #region IFanControl Members
        /// <summary>
        /// Returns 0 when there is no proxy or when the remote call throws, so a caller cannot tell
        /// a failed call from a real count of zero.
        /// </summary>
        public int FanControlCount {
            get {
                int iValue = 0;
                if (m_controlWrapper == null) {
                    return iValue;
                }

                try {
                    iValue = m_controlWrapper.FanControlCount;
                } catch {
                    iValue = 0;
                }
                return iValue;
            }
        }
        /// <summary>
        /// Same fallback as FanControlCount: 0 when there is no proxy or when the remote call
        /// fails.
        /// </summary>
        public int FanCount {
            get {
                int iValue = 0;
                if (m_controlWrapper == null) {
                    return iValue;
                }

                try {
                    iValue = m_controlWrapper.FanCount;
                } catch {
                    iValue = 0;
                }
                return iValue;
            }
        }
        /// <summary>
        /// Same fallback as FanControlCount: 0 when there is no proxy or when the remote call
        /// fails.
        /// </summary>
        public int TemperatureCount {
            get {
                int iValue = 0;
                if (m_controlWrapper == null) {
                    return iValue;
                }

                try {
                    iValue = m_controlWrapper.TemperatureCount;
                } catch {
                    iValue = 0;
                }
                return iValue;
            }
        }
        /// <summary>
        /// Same fallback as FanControlCount: 0 when there is no proxy or when the remote call
        /// fails.
        /// </summary>
        public int MaxPwmValue {
            get {
                int iValue = 0;
                if (m_controlWrapper == null) {
                    return iValue;
                }

                try {
                    iValue = m_controlWrapper.MaxPwmValue;
                } catch {
                    iValue = 0;
                }
                return iValue;
            }
        }
        /// <summary>
        /// Unlike the counters, this has no try/catch, so an exception from the remote call reaches
        /// the caller.
        /// </summary>
        public bool IsSupported {
            get {
                if (m_controlWrapper == null) {
                    return false;
                }

                return m_controlWrapper.IsSupported;
            }
        }
        /// <summary>
        /// Reads without the mutex. It falls back to false when there is no proxy or when the
        /// remote call fails.
        /// </summary>
        public bool UsingExtendedTemperature {
            get {
                bool bValue = false;
                if (m_controlWrapper == null) {
                    return bValue;
                }

                try {
                    bValue = m_controlWrapper.UsingExtendedTemperature;
                } catch {
                    bValue = false;
                }
                return bValue;
            }
            // The write is dropped silently when there is no proxy, and any remote exception is
            // swallowed, so the caller gets no sign of failure.
            set {
                if (m_controlWrapper == null) {
                    return;
                }

                try {
                    m_controlWrapper.UsingExtendedTemperature = value;
                } catch {}
            }
        }
        /// <summary>
        /// Returns 0 when there is no proxy or when the call fails. IsFanSpeedControlModeChangeable
        /// treats 0 as "do not ask the service".
        /// </summary>
        public UInt32 HealthNumber {
            get {
                UInt32 uiHealthNumber = 0;
                if (m_controlWrapper == null) {
                    return uiHealthNumber;
                }

                try {
                    uiHealthNumber = m_controlWrapper.HealthNumber;
                } catch {
                    uiHealthNumber = 0;
                }
                return uiHealthNumber;
            }
        }
        /// <summary>
        /// Sets the protection values of all slopes for one fan control through the shared mutex.
        /// Every mutex-guarded member below follows the same steps: return if there is no proxy,
        /// open or create the named mutex, wait for it, make the remote call, and release the mutex
        /// in finally.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            // Always false, so the mutex is never requested as owned at creation, and ownership
            // comes only from WaitOne.
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                // Opens the existing named mutex or creates it. The out flag reports whether this
                // call created it.
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                // Because bInitiallyOwned is false, the && is false and the negation is true, so
                // WaitOne runs on every call whether or not the mutex was just created.
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                // The collection is passed by ref, so the remote side can replace or change it
                // before it comes back to the caller.
                m_controlWrapper.SetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);
            } catch {
                // Rethrows the exception with its original stack, after the finally block below
                // has released the mutex.
                throw;
            } finally {
                // The null check covers a throw from the Mutex constructor. In that case nothing
                // was acquired and there is nothing to release.
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Overload that targets a single slope by slopeIndex and follows the same mutex pattern.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Overload that passes the calibrate-mode flag through to the service unchanged.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Overload that combines a slope index with the calibrate-mode flag.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// When there is no proxy, the ref collection is returned exactly as the caller passed it,
        /// because nothing resets it first.
        /// </summary>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfigs);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Single-config form of SetProtectValue. It uses the same mutex pattern and returns the
        /// config by ref.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, ref smartGuardianFanConfig);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Reads one config into the ref argument. With no proxy, the caller's value is left
        /// unchanged.
        /// </summary>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfig);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Asks the service which entry of the given collection applies at currentTemperature. With
        /// no proxy, the index the caller passed in stays as it was.
        /// </summary>
        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetSlopeIndex(currentTemperature, ref smartGuardianFanConfigs, ref pSmartGuardianFanConfigIndex);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Sets a fixed PWM percentage for one fan control. The byte type alone bounds the value to
        /// 0 through 255.
        /// </summary>
        public void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetFanSpeedFixedMode(fanControlIndex, pwmPercentage);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Asks the service only when HealthNumber is nonzero. HealthNumber is itself a remote
        /// read, so one call of this method can reach the service twice.
        /// </summary>
        public bool IsFanSpeedControlModeChangeable(int fanControlIndex) {
            bool bValue = false;

            // A HealthNumber of 0 covers three cases: no proxy, a failed remote read, or a real
            // value of 0. Each of them returns false here.
            if (HealthNumber == 0) {
                return bValue;
            }

            if (m_controlWrapper == null) {
                return bValue;
            }

            try {
                bValue = m_controlWrapper.IsFanSpeedControlModeChangeable(fanControlIndex);
            } catch {
                bValue = false;
            }

            return bValue;
        }
        /// <summary>
        /// This method and SetFanSpeedControlMode call the service without taking the mutex, and
        /// they let remote exceptions through to the caller.
        /// </summary>
        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode) {
            // The out value defaults to Auto, so a missing proxy reports Auto mode.
            pCurrentMode = FanSpeedControlModes.Auto;

            if (m_controlWrapper == null) {
                return;
            }

            m_controlWrapper.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }
        /// <summary>
        /// Returns silently with no proxy. Any change notice comes back through the
        /// FanSpeedControlModeChanged event path, not from this call.
        /// </summary>
        public void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode) {
            if (m_controlWrapper == null) {
                return;
            }

            m_controlWrapper.SetFanSpeedControlMode(fanControlIndex, newMode);
        }
        /// <summary>
        /// Sets the calibration PWM percentage for one fan control under the mutex.
        /// </summary>
        public void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Takes no index, so the reset applies to whatever the service resets as a whole.
        /// </summary>
        public void ResetCalibrationPwm() {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.ResetCalibrationPwm();
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Converts a raw duty cycle to a percentage. The service does the conversion, so the scale
        /// is whatever it defines. MaxPwmValue exposes its maximum raw value.
        /// </summary>
        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            // The out value is set before the null check, so a missing proxy gives 0 instead of
            // leaving the value unassigned.
            dutyCyclePercetage = 0;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.ConvertPwm2Percetage(dutyCycle, out dutyCyclePercetage);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Inverse of ConvertPwm2Percetage. It also sets its out value to 0 when there is no proxy.
        /// </summary>
        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            dutyCycle = 0;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.ConvertPercetage2Pwm(dutyCyclePercetage, out dutyCycle);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Turns calibrate-status reporting on or off in the service. Changes are reported through
        /// CalibrateStatusChanged.
        /// </summary>
        public void EnableCalibrateStatus(Boolean bEnable) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.EnableCalibrateStatus(bEnable);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Returns false with no proxy. A remote failure is rethrown, not turned into false.
        /// </summary>
        public Boolean IsEnableCalibrateStatus() {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            Boolean bIsEnableCalibrateStatus = false;

            if (m_controlWrapper == null) {
                return bIsEnableCalibrateStatus;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                bIsEnableCalibrateStatus = m_controlWrapper.IsEnableCalibrateStatus();
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }

            return bIsEnableCalibrateStatus;
        }
        /// <summary>
        /// Reads the CPU fan speed. The speed is 0 when there is no proxy.
        /// </summary>
        public void GetCpuFanSpeed(out float fanSpeed) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            fanSpeed = 0f;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetCpuFanSpeed(out fanSpeed);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Reads the speed of the fan at fanIndex, with a fallback of 0.
        /// </summary>
        public void GetFanSpeed(int fanIndex, out float fanSpeed) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            fanSpeed = 0f;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetFanSpeed(fanIndex, out fanSpeed);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Passes bSwitchFanIndex through unchanged. How it changes the lookup is decided by the
        /// service.
        /// </summary>
        public void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            fanSpeed = 0f;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetFanSpeed(fanIndex, bSwitchFanIndex, out fanSpeed);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Looks up a fan's name. The out value defaults to an empty string when there is no proxy.
        /// </summary>
        public void GetFanDisplayName(int fanIndex, out string displayName) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            displayName = string.Empty;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetFanDisplayName(fanIndex, out displayName);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Works like GetFanDisplayName but is indexed by fan control, not by fan.
        /// </summary>
        public void GetFanControlDisplayName(int fanControlIndex, out string displayName) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            displayName = string.Empty;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetFanControlDisplayName(fanControlIndex, out displayName);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Reads the sensor at temperatureIndex. TemperatureCount gives the number of sensors.
        /// </summary>
        public void GetTemperature(int temperatureIndex, out float targetTemperature) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            targetTemperature = 0f;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetTemperature(temperatureIndex, out targetTemperature);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Although the argument is ref, the caller's value is overwritten with Unknown before
        /// anything else, so Unknown is what comes back when there is no proxy.
        /// </summary>
        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Returns false with no proxy, and rethrows on a remote failure.
        /// </summary>
        public Boolean IsRequireSoftwareMonitor(int fanControlIndex) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            Boolean bIsRequireSoftwareMonitor = false;

            if (m_controlWrapper == null) {
                return bIsRequireSoftwareMonitor;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                bIsRequireSoftwareMonitor = m_controlWrapper.IsRequireSoftwareMonitor(fanControlIndex);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }

            return bIsRequireSoftwareMonitor;
        }
        /// <summary>
        /// Both early exits return false, which reads as "fan not stopped" whenever there is no
        /// proxy.
        /// </summary>
        public Boolean IsFanStop(int fanControlIndex) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            Boolean bValue = false;

            if (m_controlWrapper == null) {
                return false;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                bValue = m_controlWrapper.IsFanStop(fanControlIndex);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }

            return bValue;
        }
        /// <summary>
        /// Reads a sensor's name, with an empty-string fallback.
        /// </summary>
        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;
            pDisplayName = string.Empty;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetTemperatureDisplayName(temperatureIndex, out pDisplayName);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// The two lists go by ref. The service fills or replaces them in one call, so both
        /// readings come from the same locked section.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas) {
            bool bFlasg = false;
            Mutex mutexPort = null;
            bool bInitiallyOwned = false;

            if (m_controlWrapper == null) {
                return;
            }

            try {
                mutexPort = new Mutex(bInitiallyOwned, MutexName, out bFlasg);
                if (!(bInitiallyOwned && bFlasg)) {
                    mutexPort.WaitOne();
                }

                m_controlWrapper.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
            } catch {
                throw;
            } finally {
                if (mutexPort != null) {
                    mutexPort.ReleaseMutex();
                }
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// The public Dispose runs the full cleanup and then stops the finalizer, because nothing
        /// is left for it to do.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// IsDisposed makes repeated calls harmless. Only the first call with disposing true
        /// releases the remote resources.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!IsDisposed) {
                if (disposing) {
                    // Only the explicit path touches the proxy and the channel, since during
                    // finalization those objects may already be finalized.
                    ReleaseObjectResources();
                }

                IsDisposed = true;
            }
        }
        #endregion

        #region IFanControlEventHandler Members
        /// <summary>
        /// Target of m_eventProxyHandler.Changed. It raises this module's Changed event with the
        /// original sender, so subscribers see the proxy-side sender and not this module.
        /// </summary>
        protected void OnChanged(Object sender, EventArgs e) {
            if (Changed == null) {
                return;
            }

            // Reads the field once after the null check. A subscriber removed on another thread in
            // between could still leave it null at this point.
            Changed(sender, e);
        }
        /// <summary>
        /// Forwards CalibrateStatusChanged from the event proxy to this module's subscribers.
        /// </summary>
        protected void OnCalibrateStatusChanged(Object sender, CalibrateStatusChangedEventArgs e) {
            if (CalibrateStatusChanged == null) {
                return;
            }

            CalibrateStatusChanged(sender, e);
        }
        /// <summary>
        /// Forwards FanSpeedControlModeChanged from the event proxy to this module's subscribers.
        /// </summary>
        protected void OnFanSpeedControlModeChanged(Object sender, FanSpeedControlModeChangedEventArgs e) {
            if (FanSpeedControlModeChanged == null) {
                return;
            }

            FanSpeedControlModeChanged(sender, e);
        }
        #endregion

        #region private Members
        /// <summary>
        /// Connects only once, guarded by the null wrapper. The channel, the type registration and
        /// the proxy object all follow from the names built in the constructor.
        /// </summary>
        private void InitObjects() {
            try {
                string strProxyURL = ProxyURL;
                string strChannelName = ChannelName;
                string strPortName = PortName;


                if (m_controlWrapper == null) {
                    // A channel registered earlier under the same name, for example by another
                    // instance in this AppDomain, is reused instead of registered twice.
                    m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;
                    if (m_ipcClientChannel == null) {
                        // The channel gets both a server and a client sink, because it also has to
                        // receive incoming calls, which is how the remote service delivers events
                        // to this process.
                        BinaryServerFormatterSinkProvider srvProvider = new BinaryServerFormatterSinkProvider();
                        // .NET Remoting needs the Full filter level for calls that carry object
                        // references or delegates, as the event subscriptions below do.
                        srvProvider.TypeFilterLevel = TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                        Dictionary<string, string> channelProperties = new Dictionary<string, string>();
                        NTAccount ntAccountGroup;

                        // Starts from the well-known SID and not a group name, so the lookup works
                        // on systems whose Administrators group has a localized name.
                        SecurityIdentifier securityIdentifierGroup = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

                        ntAccountGroup = securityIdentifierGroup.Translate(typeof (NTAccount)) as NTAccount;

                        // Restricts connections to this channel's listening side to members of the
                        // local Administrators group.
                        channelProperties.Add("authorizedGroup", ntAccountGroup.Value);
                        // The GUID-based port name built in the constructor.
                        channelProperties.Add("portName", strPortName);
                        // Tells the channel not to claim its port name exclusively.
                        channelProperties.Add("exclusiveAddressUse", "false");
                        // The name used for the GetChannel lookup above, so a later instance can
                        // find this channel again.
                        channelProperties.Add("name", strChannelName);

                        // Construction opens this process's listening port under strPortName.
                        m_ipcClientChannel = new IpcChannel(channelProperties, clientProvider, srvProvider);
                        // The false argument registers the channel without requiring remoting
                        // security on it.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);
                        // Registers the client type only if it is not registered yet, because
                        // registering a second time would conflict.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof (IFanControlWrapper)) == null) {
                             RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IFanControlWrapper), strProxyURL));
                        }
                    }

                    // Activator.GetObject only builds a transparent proxy. The service is first
                    // contacted when a member is used, which is the event subscription in
                    // InitEventProxy.
                    m_controlWrapper = (IFanControlWrapper)Activator.GetObject(typeof (IFanControlWrapper), strProxyURL);
                    // The flag is set before the service has been contacted. If InitEventProxy
                    // then throws, the constructor's catch resets it to false.
                    IsEngineSupported = true;

                    // Runs only on the first connection, because of the enclosing null check.
                    InitEventProxy();
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Each step has its own try/catch, so a failure detaching events still lets the channel be
        /// unregistered.
        /// </summary>
        private void ReleaseObjectResources() {
            try {
                // Detaches the remote subscriptions first, while the channel they travel on is
                // still registered.
                ReleaseEventProxy();
            } catch (Exception) {
            }

            try {
                if (m_ipcClientChannel != null) {
                    // Unregistering stops this process's listening port. The field is cleared, so
                    // a repeated call does nothing.
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    m_ipcClientChannel = null;
                }
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Subscribes to the remote events through an intermediate handler object instead of
        /// directly to this module's methods, so the remote side calls that object when it raises
        /// an event.
        /// </summary>
        private void InitEventProxy() {
            try {
                if (m_eventProxyHandler == null) {
                    m_eventProxyHandler = new FanControlWrapperEventProxy();

                    // The local forwarding is wired first, so an event that arrives as soon as the
                    // remote subscription exists already reaches this module's subscribers.
                    m_eventProxyHandler.Changed += new EventHandler(OnChanged);
                    m_eventProxyHandler.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                    m_eventProxyHandler.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                    // These += calls go through the proxy to the remote object, so they are the
                    // first real contact with the service and can throw on connection failure.
                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                    m_controlWrapper.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                    m_controlWrapper.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Undoes InitEventProxy in the same order. It returns early if the event proxy was never
        /// created.
        /// </summary>
        private void ReleaseEventProxy() {
            if (m_eventProxyHandler == null) {
                return;
            }

            try {
                // Removal with new delegate instances works because delegates compare equal when
                // their target and method match.
                m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
                m_eventProxyHandler.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                m_eventProxyHandler.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                // These -= calls are remote calls too. An exception here is rethrown to
                // ReleaseObjectResources, which swallows it.
                m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                m_controlWrapper.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                m_controlWrapper.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
            } catch {
                throw;
            }
        }
        #endregion
    }
}
