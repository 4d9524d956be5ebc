/*
 * Gives the engine a local front for fan and temperature control that forwards its calls over a
 * .NET Remoting IPC channel to a remote object reached through the IFanControlWrapper interface.
 * The constructor builds the proxy URL and the channel, port and mutex names, then InitObjects
 * registers or reuses a named IPC channel, gets a remote proxy and routes the remote events
 * through a FanControlWrapperEventProxy into this class's public events. Most methods take a named
 * system mutex around the remote call and release it in finally, so callers using the same mutex
 * name run one at a time; the property getters and the fan speed control mode methods skip the
 * mutex. When the remote object was never created, members return 0, false, an empty string or an
 * Unknown enum value, or do nothing. Dispose unhooks the events and unregisters the channel, while
 * the finalizer only marks the object disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Implements IFanControlWrapper itself, the same interface as the remote object it forwards
    /// to, so a caller can hold this module where that interface is expected and get the null
    /// checks, locking and event relay added here.
    /// </summary>
    [Serializable]
    public class FanControlModule : EngineControlModule
                                   ,IFanControlWrapper
                                   ,IFanControl
                                   ,IFanControlEventHandler
                                   ,IDisposable
    {

        #region Constructor

        /// <summary>
        /// Does all remoting setup at construction time; any exception from InitObjects is caught
        /// and leaves IsEngineSupported false, so channel or remoting failures never escape the
        /// constructor and only show later as default results.
        /// </summary>
        public FanControlModule()
        {
            // Only a temporary holder for the mutex name prefix; MutexName, not this local, is
            // what the locking methods read.
            string strMutexGuid = String.Empty;

            // Defined engine is not shopping is default.
            IsEngineSupported = false;

            // Defined Proxy URL.
            ProxyURL = String.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

            // Defined Mutex name.
            strMutexGuid = String.Format("{0}Mutex", ProxyPortName);
            // A fresh GUID per instance gives each instance its own port name, while the channel
            // name is the same fixed text for every instance, and InitObjects looks the channel up
            // by that shared name.
            ChannelGuid = Guid.NewGuid();
            ChannelName = String.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            PortName = String.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            // With the same port name P, MutexName is "PMutex.FanControl". Every instance built
            // from the same P gets the same name and so locks against the others, whatever their
            // GUIDs are.
            MutexName = String.Format("{0}.{1}", strMutexGuid, STR_SUB_FEATURE_NAME);

            // Init objects.
            try
            {
                // Must run after every name above is set, because InitObjects reads ProxyURL,
                // ChannelName and PortName.
                InitObjects();
            }
            catch
            {
                // Swallows the failure so the object can still be built. Callers should check
                // IsEngineSupported or IsSupported instead of catching exceptions here.
                IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~FanControlModule()
        {
            // Managed objects (the shared channel) are released only by Dispose.
            Dispose(false);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from OnChanged when the event proxy, hooked to the remote object's Changed event
        /// in InitEventProxy, raises its own Changed event.
        /// </summary>
        public event EventHandler Changed;
        /// <summary>
        /// Raised from OnCalibrateStatusChanged through the same proxy chain as Changed.
        /// </summary>
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;
        /// <summary>
        /// Raised from OnFanSpeedControlModeChanged through the same proxy chain as Changed.
        /// </summary>
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// The number of fan control channels as reported by the remote object. A missing remote
        /// object and a failed remote call both give 0, so a caller cannot tell them apart from a
        /// real count of zero.
        /// </summary>
        public int FanControlCount
        {
            get
            {
                int intFanControlCount = 0;

                // Return 0 if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return intFanControlCount;
                }

                try
                {
                    // A remoting call; any exception, for example a service that is not running,
                    // is caught below and turned into 0.
                    intFanControlCount = m_controlWrapper.FanControlCount;
                }
                catch
                {
                    intFanControlCount = 0;
                }

                return intFanControlCount;
            }
        } 

        /// <summary>
        /// Same pattern as FanControlCount: remote value, or 0 when there is no remote object or
        /// the call throws.
        /// </summary>
        public int FanCount
        {
            get
            {
                int intFanCount = 0;

                // Return 0 if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return intFanCount;
                }

                try
                {
                    intFanCount = m_controlWrapper.FanCount;
                }
                catch
                {
                    intFanCount = 0;
                }

                return intFanCount;
            }
        }

        /// <summary>
        /// Same pattern as FanControlCount for the temperature sensor count.
        /// </summary>
        public int TemperatureCount
        {
            get
            {
                int intTemperatureCount = 0;

                // Return 0 if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return intTemperatureCount;
                }

                try
                {
                    intTemperatureCount = m_controlWrapper.TemperatureCount;
                }
                catch
                {
                    intTemperatureCount = 0;
                }

                return intTemperatureCount;
            }
        }

        /// <summary>
        /// Upper bound of the raw PWM scale as reported by the remote object, or 0 when it is
        /// unavailable. It takes no mutex, like the other getters.
        /// </summary>
        public int MaxPwmValue
        {
            get
            {
                int intMaxPwmValue = 0;

                // Return 0 if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return intMaxPwmValue;
                }

                try
                {
                    intMaxPwmValue = m_controlWrapper.MaxPwmValue;
                }
                catch
                {
                    intMaxPwmValue = 0;
                }

                return intMaxPwmValue;
            }
        }

        /// <summary>
        /// Unlike the other getters, this one has no try/catch, so an exception from the remote
        /// call reaches the caller instead of becoming false.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                // Return false if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return false;
                }

                return m_controlWrapper.IsSupported;
            }
        }

        /// <summary>
        /// A setter with no remote object does nothing, and a failed remote set is swallowed, so
        /// the caller gets no sign that the value was not applied.
        /// </summary>
        public bool UsingExtendedTemperature
        {
            set
            {
                // Return if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return;
                }

                try
                {
                    m_controlWrapper.UsingExtendedTemperature = value;
                }
                catch
                {
                }
            }
            get
            {
                // The getter follows the count properties: false when there is no remote object or
                // when the remote read throws.
                bool bUsingExtendedTemperature = false;

                // Return false if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return bUsingExtendedTemperature;
                }

                try
                {
                    bUsingExtendedTemperature = m_controlWrapper.UsingExtendedTemperature;
                }
                catch
                {
                    bUsingExtendedTemperature = false;
                }

                return bUsingExtendedTemperature;
            }
        }

        /// <summary>
        /// Returns 0 when there is no remote object or the remote read fails.
        /// IsFanSpeedControlModeChangeable treats 0 as a reason to refuse.
        /// </summary>
        public uint HealthNumber
        {
            get
            {
                uint uintHealthNumber = 0;

                // Return 0 if remoting object not been created.
                if (m_controlWrapper == null)
                {
                    return uintHealthNumber;
                }

                try
                {
                    uintHealthNumber = m_controlWrapper.HealthNumber;
                }
                catch
                {
                    uintHealthNumber = 0;
                }

                return uintHealthNumber;
            }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Sends a whole collection of config entries for one fan control index under the named
        /// mutex. The ref collection goes to the remote side, and whatever comes back is assigned
        /// to the caller's variable.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Set by the Mutex constructor to report whether this call created the named mutex or
            // opened one that already existed.
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                // new Mutex(true, name, out created) grants ownership only when it creates the
                // mutex. If the mutex already existed, for example held by another instance, this
                // call does not own it yet and must wait.
                if (bIsNewMutex == false)
                {
                    // Waits with no timeout, so a holder that never releases blocks this thread
                    // for good. Once WaitOne returns, this thread owns the mutex and the release
                    // in finally is balanced.
                    objMutex.WaitOne();
                }

                // The remote call runs while the mutex is held, so a slow service delays every
                // other caller that locks the same MutexName.
                m_controlWrapper.SetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);
            }
            catch
            {
                // Rethrows unchanged; the finally block still releases the mutex first, so a
                // failed remote call does not leave it held.
                throw;
            }
            finally
            {
                // objMutex is null only when the Mutex constructor itself threw. In that case
                // nothing is owned and nothing must be released.
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same locking as the first SetProtectValue overload, and also passes a slope index for
        /// the remote side to use.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                // The index and the collection go to the remote object unchecked; range checks, if
                // any, happen on the remote side.
                m_controlWrapper.SetProtectValue(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same locking as the first SetProtectValue overload, and also passes the calibrate mode
        /// flag to the remote side.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same locking as the first SetProtectValue overload, and passes both the slope index and
        /// the calibrate mode flag.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the config collection for one fan control index through the ref parameter, under
        /// the named mutex. With no remote object, the caller's collection is returned untouched.
        /// </summary>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Overload for a single config entry rather than a collection, with the same locking.
        /// </summary>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.SetProtectValue(fanControlIndex, ref smartGuardianFanConfig);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Fills a single config entry by ref. When there is no remote object the caller's entry is
        /// left as passed in, so callers should not read meaning into it.
        /// </summary>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfig);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Asks the remote object which entry of the given collection matches currentTemperature
        /// and gets the answer through the ref index. With no remote object the index keeps the
        /// value the caller passed in.
        /// </summary>
        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetSlopeIndex(currentTemperature, ref smartGuardianFanConfigs, ref pSmartGuardianFanConfigIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Sets a fixed PWM percentage for one fan control index on the remote side, under the
        /// named mutex. The byte is passed as given, and this code does not check that it is at
        /// most 100.
        /// </summary>
        public void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.SetFanSpeedFixedMode(fanControlIndex, pwmPercentage);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Unlike most members, it takes no mutex. HealthNumber is read first, and because it gives
        /// 0 when the remote object is missing or its read fails, those cases return false without
        /// a second remote call.
        /// </summary>
        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool bChangeable = false;

            // Return false if writing protect.
            if (HealthNumber == 0)
            {
                return bChangeable;
            }

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return bChangeable;
            }

            try
            {
                // Remote failures are turned into false, so an error reads the same as "not
                // changeable".
                bChangeable = m_controlWrapper.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bChangeable = false;
            }

            return bChangeable;
        }

        /// <summary>
        /// No mutex and no try/catch: remote exceptions reach the caller.
        /// </summary>
        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // Set before the null check so the out value is defined as Unknown when there is no
            // remote object.
            pCurrentMode = FanSpeedControlModes.FanSpeedControlMode_Unknown;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            m_controlWrapper.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        /// <summary>
        /// Like GetFanSpeedControlMode, it runs without the mutex, and exceptions from the remote
        /// set reach the caller. With no remote object the request is dropped with no sign.
        /// </summary>
        public void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            m_controlWrapper.SetFanSpeedControlMode(fanControlIndex, newMode);
        }

        /// <summary>
        /// Sends a calibration PWM percentage for one fan control index, under the named mutex.
        /// </summary>
        public void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Asks the remote object to reset calibration PWM; it takes no index, and which fan
        /// control indexes the reset covers is decided on the remote side.
        /// </summary>
        public void ResetCalibrationPwm()
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.ResetCalibrationPwm();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The conversion from a raw duty cycle to a percentage is done on the remote side, since
        /// the scale depends on the hardware. This method only locks and forwards.
        /// </summary>
        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            // An out parameter must be assigned on every path; 0 is what the caller sees when
            // there is no remote object.
            dutyCyclePercetage = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.ConvertPwm2Percetage(dutyCycle, out dutyCyclePercetage);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The reverse of ConvertPwm2Percetage, also done on the remote side under the named mutex;
        /// dutyCycle is 0 when there is no remote object.
        /// </summary>
        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            dutyCycle = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.ConvertPercetage2Pwm(dutyCyclePercetage, out dutyCycle);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Turns the remote calibrate status on or off. Any CalibrateStatusChanged notification
        /// comes back later through the event proxy chain, not from this call.
        /// </summary>
        public void EnableCalibrateStatus(bool bEnable)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.EnableCalibrateStatus(bEnable);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the remote calibrate status under the named mutex; false when there is no remote
        /// object.
        /// </summary>
        public bool IsEnableCalibrateStatus()
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            bool bIsEnabled = false;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return bIsEnabled;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                bIsEnabled = m_controlWrapper.IsEnableCalibrateStatus();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            // Reached only after the finally block has released the mutex, so the value is
            // returned outside the lock.
            return bIsEnabled;
        }

        /// <summary>
        /// Reads a CPU fan speed from the remote object. fanSpeed is 0 when there is no remote
        /// object, so 0 can also mean that the value is unavailable.
        /// </summary>
        public void GetCpuFanSpeed(out float fanSpeed)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            fanSpeed = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetCpuFanSpeed(out fanSpeed);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the speed of the fan at fanIndex, which counts fans (see FanCount), not fan
        /// control channels.
        /// </summary>
        public void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            fanSpeed = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetFanSpeed(fanIndex, out fanSpeed);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same as the two-argument GetFanSpeed but passes bSwitchFanIndex on to the remote object,
        /// which decides what it does.
        /// </summary>
        public void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            fanSpeed = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetFanSpeed(fanIndex, bSwitchFanIndex, out fanSpeed);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets the display name for a fan index; an empty string means there was no remote object.
        /// </summary>
        public void GetFanDisplayName(int fanIndex, out string displayName)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            displayName = String.Empty;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetFanDisplayName(fanIndex, out displayName);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same as GetFanDisplayName but indexed by fan control channel rather than by fan.
        /// </summary>
        public void GetFanControlDisplayName(int fanControlIndex, out string displayName)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            displayName = String.Empty;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetFanControlDisplayName(fanControlIndex, out displayName);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the temperature for a sensor index; 0 when there is no remote object, so 0 can
        /// also mean that the value is unavailable.
        /// </summary>
        public void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            targetTemperature = 0;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetTemperature(temperatureIndex, out targetTemperature);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The ref parameter is overwritten with Unknown before anything else, so whatever value
        /// the caller passed in is lost on every path.
        /// </summary>
        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            pTemperatureInputSelection = FanTemperatureInput.FanTemperatureInput_Unknown;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Asks the remote object whether this fan control index needs software monitoring; false
        /// when there is no remote object.
        /// </summary>
        public bool IsRequireSoftwareMonitor(int fanControlIndex)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            bool bIsRequire = false;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return bIsRequire;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                bIsRequire = m_controlWrapper.IsRequireSoftwareMonitor(fanControlIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            return bIsRequire;
        }

        /// <summary>
        /// The return sits inside try, so the remote result is computed first, then finally
        /// releases the mutex, then the value goes back to the caller.
        /// </summary>
        public bool IsFanStop(int fanControlIndex)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return false if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return false;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                return m_controlWrapper.IsFanStop(fanControlIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Display name for a temperature sensor index; empty when there is no remote object.
        /// </summary>
        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;
            pDisplayName = String.Empty;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetTemperatureDisplayName(temperatureIndex, out pDisplayName);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        #endregion

        #region Hardware Monitor Access

        /// <summary>
        /// Fetches temperature and fan speed samples together in one locked remote call, so both
        /// lists come from the same call. The lists are passed by ref, so the remote side's result
        /// is assigned back to the caller's variables.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            bool bIsNewMutex = false;
            Mutex objMutex = null;

            // Return if remoting object not been created.
            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Create mutex object.
                objMutex = new Mutex(true, MutexName, out bIsNewMutex);

                if (bIsNewMutex == false)
                {
                    objMutex.WaitOne();
                }

                m_controlWrapper.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        #endregion

        #region Interface Members

        /// <summary>
        /// Runs the managed cleanup and then stops the finalizer. Calling it again is harmless
        /// because Dispose(bool) checks IsDisposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done all cleanup, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected functions

        /// <summary>
        /// The standard dispose pattern: disposing is true only when called from Dispose(). Only
        /// then are the event proxy and the channel released, because from the finalizer those
        /// managed objects may already be gone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeat calls do nothing, so ReleaseObjectResources runs at most
            // once.
            if (IsDisposed == false)
            {
                // Release all class member objects.
                if (disposing)
                {
                    ReleaseObjectResources();
                }

                // Set on both paths, so a finalizer run marks the object disposed even though it
                // released nothing.
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Wired to the event proxy's Changed event in InitEventProxy. The sender and args are
        /// passed on unchanged, so subscribers see the proxy's sender, not this module.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            // Invoke base event handler.
            if (Changed == null)
            {
                // With no subscribers, invoking a null delegate would throw
                // NullReferenceException.
                return;
            }

            Changed(sender, e);
        }

        /// <summary>
        /// Relays CalibrateStatusChanged from the event proxy to this module's subscribers, passing
        /// sender and args unchanged.
        /// </summary>
        protected void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            // Invoke base event handler.
            if (CalibrateStatusChanged == null)
            {
                return;
            }

            CalibrateStatusChanged(sender, e);
        }

        /// <summary>
        /// Relays FanSpeedControlModeChanged from the event proxy to this module's subscribers,
        /// passing sender and args unchanged.
        /// </summary>
        protected void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            // Invoke base event handler.
            if (FanSpeedControlModeChanged == null)
            {
                return;
            }

            FanSpeedControlModeChanged(sender, e);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Sets up the client side of the remoting link: finds or creates the named IPC channel,
        /// registers the client type, gets the remote proxy and hooks the events. Exceptions go
        /// back to the constructor, which turns them into IsEngineSupported false.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string urlIPCFanControlWrapper = String.Empty;
                string ipcClientChannelName = String.Empty;
                string ipcClientPortName = String.Empty;

                // Defined Proxy URL.
                urlIPCFanControlWrapper = ProxyURL;
                ipcClientChannelName = ChannelName;
                ipcClientPortName = PortName;

                // Skips all setup once a remote proxy exists, so a second call would neither
                // register another channel nor double-subscribe events.
                if (m_controlWrapper == null)
                {
                    // Looks the channel up by its fixed name, so an instance created after another
                    // one in the same application domain reuses the channel that is already
                    // registered.
                    m_ipcClientChannel = ChannelServices.GetChannel(ipcClientChannelName) as IpcChannel;

                    // Only the first instance builds and registers the channel. Registering a
                    // second channel under the same name would fail.
                    if (m_ipcClientChannel == null)
                    {
                        // Create a new IPC client channel for interacting with service.
                        BinaryServerFormatterSinkProvider objBinaryServerFormatterSinkProvider = new BinaryServerFormatterSinkProvider();
                        // The server-side sink on this client channel receives the callbacks the
                        // remote object makes for events. Full filter level is what lets delegates
                        // and object references in those callbacks be deserialized, so without it
                        // event subscription would fail.
                        objBinaryServerFormatterSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

                        BinaryClientFormatterSinkProvider objBinaryClientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();

                        Hashtable ipcClientChannelProperties = new Hashtable();

                        // WellKnownSidType.BuiltinAdministratorsSid = Administrators
                        SecurityIdentifier mySID = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        // Translate turns the SID into the account name as this system spells it,
                        // so authorizedGroup does not depend on a hard-coded, language-specific
                        // group name.
                        NTAccount everyone = mySID.Translate(typeof(NTAccount)) as NTAccount;

                        // Allow the service (LocalSystem, an administrator) to call back.
                        ipcClientChannelProperties.Add("authorizedGroup", everyone.Value);

                        // Uses the per-instance GUID port name, so this channel's listening pipe
                        // gets a name no other instance has picked.
                        ipcClientChannelProperties.Add("portName", ipcClientPortName);
                        // Passed as text, like the other values in this property table; IpcChannel
                        // parses the values from the Hashtable.
                        ipcClientChannelProperties.Add("exclusiveAddressUse", "false");
                        ipcClientChannelProperties.Add("name", ipcClientChannelName);

                        // The client sink provider formats outgoing calls and the server sink
                        // provider handles incoming callbacks, so both directions use binary
                        // formatting.
                        m_ipcClientChannel = new IpcChannel(ipcClientChannelProperties,
                                                            objBinaryClientFormatterSinkProvider,
                                                            objBinaryServerFormatterSinkProvider);

                        // Register IPC client channel.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Registering the same well-known client type twice raises an error, so
                        // registration only happens when no entry for IFanControlWrapper exists
                        // yet.
                        WellKnownClientTypeEntry remoteType = RemotingConfiguration.IsWellKnownClientType(typeof(IFanControlWrapper));

                        // Inside the branch that creates a channel. When the channel is reused,
                        // the type was registered by the instance that created that channel.
                        if (remoteType == null)
                        {
                            // Register client type.
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IFanControlWrapper), urlIPCFanControlWrapper));
                        }
                    }

                    // Create remoting object.
                    m_controlWrapper = (IFanControlWrapper)Activator.GetObject(typeof(IFanControlWrapper), urlIPCFanControlWrapper);

                    // Defined engine is shopping is supporting.
                    IsEngineSupported = true;

                    // Init event proxy.
                    InitEventProxy();
                }
            }
            catch
            {
                // Rethrows to the constructor, whose catch sets IsEngineSupported to false.
                throw;
            }
        }

        /// <summary>
        /// Runs the two cleanup steps on their own. A failure unhooking events is written to the
        /// console and does not stop the channel from being unregistered.
        /// </summary>
        private void ReleaseObjectResources()
        {
            // Release Event Proxy.
            try
            {
                // Unhooking the remote events is itself a remote call, so it can fail when the
                // service has gone away.
                ReleaseEventProxy();
            }
            catch(Exception ex)
            {
                // Errors are only written to the console; Dispose never throws because of them.
                Console.WriteLine(ex);
            }

            // Unregister channel.
            try
            {
                // The channel is unregistered by name from the whole application domain, even when
                // another instance first registered it and this one only looked it up.
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Set to null so a second release attempt skips the unregister.
                    m_ipcClientChannel = null;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the relay chain: the remote object's events go to the proxy's LocallyHandle
        /// methods, and the proxy's events go to this module's On methods, which raise the public
        /// events.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                // Guards against subscribing twice, which would make each handler run twice per
                // event.
                if (m_eventProxyHandler == null)
                {
                    // A local object handed to the remote side as the target of its event
                    // callbacks, so the remote object calls into this process through the server
                    // sink set up in InitObjects.
                    m_eventProxyHandler = new FanControlWrapperEventProxy();
                    // The local handlers are attached before the remote subscriptions below, so a
                    // callback that arrives right away already has a path to this module's public
                    // events.
                    m_eventProxyHandler.Changed += new EventHandler(OnChanged);
                    m_eventProxyHandler.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                    m_eventProxyHandler.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                    // Each += here is a remote call that passes a delegate to the proxy. If the
                    // service is not reachable this throws, and the exception travels up to the
                    // constructor.
                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                    m_controlWrapper.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                    m_controlWrapper.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
                }
            }
            catch
            {
                // Propagates to InitObjects and from there to the constructor.
                throw;
            }
        }

        /// <summary>
        /// Undoes InitEventProxy in the same order. Returns early when InitEventProxy never created
        /// the proxy.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                // A new delegate instance still removes the earlier subscription, because delegate
                // removal matches on the target object and method rather than on the instance.
                m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
                m_eventProxyHandler.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                m_eventProxyHandler.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                // These removals go to the remote object and fail if it is unreachable.
                // ReleaseObjectResources catches that and logs it.
                m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                m_controlWrapper.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                m_controlWrapper.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
            }
            catch
            {
                // Propagates to ReleaseObjectResources, which writes it to the console and goes on
                // to unregister the channel.
                throw;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// The middle part of the proxy URL built in the constructor.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        /// <summary>
        /// Used in the proxy URL, channel name, port name and mutex name, so changing it changes
        /// all four names together.
        /// </summary>
        private const string STR_SUB_FEATURE_NAME  = "FanControl";

        /// <summary>
        /// The remote proxy. Every member checks it for null before use, and it is assigned only in
        /// InitObjects.
        /// </summary>
        private IFanControlWrapper m_controlWrapper;
        /// <summary>
        /// The local relay between the remote object's events and this module's events. It is
        /// created once in InitEventProxy and unhooked in ReleaseEventProxy.
        /// </summary>
        private FanControlWrapperEventProxy m_eventProxyHandler;

        #endregion
    }
}
