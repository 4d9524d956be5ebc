using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice
{
    /// <summary>
    /// Provides the utility to control CPU and Analog Temperatures
    /// </summary>
    [Serializable]
    public class FanControlWrapper : MarshalByRefObject, IFanControlWrapper
    {
        /// <summary>
        /// Null only after HandlePowerEvent(false) releases hardware on suspend; every member below
        /// checks it first so calls made while suspended return defaults instead of throwing.
        /// </summary>
        private EnvironmentControl.CoolingDevice.Fan.FanControl m_fanManager = null;

        /// <summary>
        /// Implementation of IFanControlEventHandler interface
        /// Occurs while the value of KeyName has been changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Implementation of IFanControlEventHandler interface
        /// Occurs while the calibrate status changed.
        /// </summary>
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;

        /// <summary>
        /// Implementation of IFanControlEventHandler interface
        /// Occurs while the fan speed control mode changed.
        /// <remarks>
        /// This event handler is defined for auto fan speed control mode
        /// 在 Thermal Watch中, Auto fan speed control mode, 
        /// Hardware monitor 會自動依據 +Target與-Target去偵測並接回溫度數值供Thermal Watch去產生設定檔 
        /// 此時便需使用event handler去Disable 掉Auto fan speed control mode,以供 Thermal Watch可以將之強制設為Manual fan speed control mode
        /// </remarks>
        /// </summary>
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;

        
        /// <summary>
        /// Default constructor
        /// </summary>
        public FanControlWrapper()
        {
            // The hardware manager is created eagerly, so a freshly published wrapper is usable
            // before any power event arrives.
            InitObjects();
        }

        #region IFanControlWrapper Implementation

        /// <summary>
        /// GetFanControlCount
        /// </summary>
        public int FanControlCount
        {
            get
            {
                // A count of zero while suspended lets clients loop over fans or controls without
                // hitting the released manager.
                if (m_fanManager == null) return 0;
                return m_fanManager.FanControlCount;
            }
        }

        /// <summary>
        /// GetFanCount
        /// </summary>
        public int FanCount
        {
            get
            {
                if (m_fanManager == null) return 0;
                return m_fanManager.FanCount;
            }
        }

        /// <summary>
        /// GetTemperatureCount
        /// </summary>
        public int TemperatureCount
        {
            get
            {
                if (m_fanManager == null) return 0;
                return m_fanManager.TemperatureCount;
            }
        }

        /// <summary>
        /// Get Max Pwm Value
        /// </summary>
        public int MaxPwmValue
        {
            get
            {
                if (m_fanManager == null) return 0;
                return m_fanManager.MaxPwmValue;
            }
        }

        /// <summary>
        /// Is Fan Control Support?
        /// </summary>
        public bool IsSupported
        {
            get
            {
                // Reports false while suspended, so clients that check support first will skip fan
                // control until resume.
                if (m_fanManager == null) return false;
                return m_fanManager.IsSupported;
            }
        }

        /// <summary>
        /// using Extended Temperature?
        /// </summary>
        public bool UsingExtendedTemperature
        {
            get
            {
                if (m_fanManager == null) return false;
                return m_fanManager.UsingExtendedTemperature;
            }
            set 
            {
                // Writes made while suspended are dropped, not queued; a client must set this
                // again after resume.
                if (m_fanManager == null) return;
                m_fanManager.UsingExtendedTemperature = value;
            }
        }

        /// <summary>
        /// Health Service number
        /// </summary>
        public uint HealthNumber
        {
            get
            {
                if (m_fanManager == null) return 0;
                else return m_fanManager.HealthNumber;
            }
        }

        #region Smartguardian

        /// <summary>
        /// Set 目前所有的設定值，包含起轉溫度、啟動時間、平穩時間等
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="smartGuardianFanConfigs">FanConfigs</param>
        /// <see cref="IFanControl.SetProtectValue(int, ref SmartGuardianFanConfigCollection)"/>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);

            // Changed is raised only after the hardware call returns, so a throwing set never
            // notifies listeners.
            OnChanged(this, EventArgs.Empty);
        }

        public void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);

            OnChanged(this, EventArgs.Empty);
        }

        /// <see cref="IFanControl.SetProtectValue(int, bool, ref SmartGuardianFanConfigCollection)"/>
        public void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // This calibration overload raises no Changed event, unlike the other SetProtectValue
            // overloads, so calibration writes stay silent.
            if (m_fanManager == null) return;
            m_fanManager.SetProtectValue(fanControlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        /// <see cref="IFanControl.SetProtectValue(int, int, bool, ref SmartGuardianFanConfigCollection)"/>
        public void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);

            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get 目前所有的設定值，包含起轉溫度、啟動時間、平穩時間等
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="pSmartGuardianFanConfigs">FanConfigs</param>
        /// <see cref="IFanControl.GetProtectValue(int, ref SmartGuardianFanConfigCollection)"/>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfigs);
        }

        /// <summary>
        /// Set 目前所有的設定值
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="smartGuardianFanConfig">FanConfig</param>
        /// <see cref="IFanControl.SetProtectValue(int, ref SmartGuardianFanConfig)"/>
        public void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetProtectValue(fanControlIndex, ref smartGuardianFanConfig);

            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get 目前所有的設定值，包含起轉溫度、啟動時間、平穩時間
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="pSmartGuardianFanConfig">SmartGuardianFanConfig</param>
        /// <see cref="IFanControl.GetProtectValue(int, ref SmartGuardianFanConfig)"/>
        public void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetProtectValue(fanControlIndex, ref pSmartGuardianFanConfig);
        }

        /// <summary>
        /// 設定slope index
        /// </summary>
        /// <param name="currentTemperature"></param>
        /// <param name="smartGuardianFanConfigs"></param>
        /// <param name="pSmartGuardianFanConfigIndex">配置數值，直接在config文件里SmartGuardianFanConfig</param>
        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetSlopeIndex(currentTemperature, ref smartGuardianFanConfigs, ref pSmartGuardianFanConfigIndex);
        }

        /// <summary>
        /// 設定Fan Speed Fixed Mode
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="pwmPercentage">pwm percentage，取值范围0~100</param>
        /// <see cref="IFanControl.SetFanSpeedFixedMode(int, byte)"/>
        public void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetFanSpeedFixedMode(fanControlIndex, pwmPercentage);

            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// 檢查目前風扇轉速控制設定模式是否可改變
        /// 當為 True 時, 可使用 Set/GetFanSpeedControlMode 來設定制定模式
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <returns>可否改變</returns>
        /// <see cref="IFanControl.IsFanSpeedControlModeChangeable(int)"/>
        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool bRet = false;
            // A health number of zero is treated as no hardware monitor, so the mode is reported
            // as fixed before the manager is queried.
            if (this.HealthNumber == 0) return bRet;

            if (m_fanManager == null) return bRet;

            // Any failure in the query is reported as not changeable rather than thrown across the
            // remoting boundary.
            try
            {
                bRet = m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Get Fan Speed Control Mode
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="pCurrentMode">取得目前風扇轉速控制模式</param>
        /// <see cref="IFanControl.GetFanSpeedControlMode(int, out FanSpeedControlModes)"/>
        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // The out value needs a definite value before the early return; suspended callers see
            // automatic mode.
            pCurrentMode = FanSpeedControlModes.FanControlMode_AutomaticFanSpeedControl;
            if (m_fanManager == null) return;
            m_fanManager.GetFanSpeedControlMode(fanControlIndex, ref pCurrentMode);
        }

        /// <summary>
        /// Set Fan Speed Control Mode
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="newMode">設定的風扇轉速控制模式</param>
        /// <see cref="IFanControl.SetFanSpeedControlMode(int, FanSpeedControlModes)"/>
        public void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            FanSpeedControlModeChangedEventArgs eventArgs = null;
            if (m_fanManager == null) return;
            // The event carries the requested mode, not a mode read back from hardware; if the set
            // throws, no event is raised.
            m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);
            
            eventArgs = new FanSpeedControlModeChangedEventArgs();
            eventArgs.FanSpeedControlMode = newMode;
            OnFanSpeedControlModeChanged(this, eventArgs);
        }

        #region Calibration
        /// <summary>
        /// 設定 Manual Mode 下的 PWM 值 (for DC2DC)
        /// </summary>
        /// <param name="pwmPercentage">取值范围0~100</param>
        /// <see cref="IFanControl.SetCalibrationPwm(int, byte)"/>
        public void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        /// <summary>
        /// 將 Manual Mode 下的 PWM 值復原成Calibration前的數值 (for DC2DC)
        /// </summary>
        /// <see cref="IFanControl.ResetCalibrationPwm()"/>
        public void ResetCalibrationPwm()
        {
            if (m_fanManager == null) return;
            m_fanManager.ResetCalibrationPwm();
        }

        /// <summary>
        /// 將 Pwm Value 轉換成 Pwm Percentage
        /// </summary>
        /// <param name="dutyCycle">pwm value，pwm value与pwm percentage的换算，与具体显卡相关，通用的卡为：pwm percentage = pwm value * 100 / 127</param>
        /// <param name="dutyCyclePercetage">pwm percentage，取值范围0~100</param>
        /// <see cref="IFanControl.ConvertPwm2Percetage(int, out int)"/>
        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            // Zero is returned while suspended; as the parameter notes, a card with a 127 scale
            // maps 127 to 100 and 64 to 50 (64 * 100 / 127, truncated).
            dutyCyclePercetage = 0;
            if (m_fanManager == null) return;
            m_fanManager.ConvertPwm2Percetage(dutyCycle, ref dutyCyclePercetage);
        }

        /// <summary>
        /// 將 Pwm Percentage 轉換成 Pwm Value
        /// </summary>
        /// <param name="dutyCyclePercetage">pwm percentage，取值范围0~100</param>
        /// <param name="dutyCycle">pwm value，pwm value与pwm percentage的换算，与具体显卡相关，通用的卡为：pwm percentage = pwm value * 100 / 127</param>
        /// <see cref="IFanControl.ConvertPercetage2Pwm(int, out int)"/>
        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            dutyCycle = 0;
            if (m_fanManager == null) return;
            m_fanManager.ConvertPercetage2Pwm(dutyCyclePercetage, ref dutyCycle);
        }

        /// <summary>
        /// 設定 Calibrate 狀態
        /// </summary>
        /// <param name="bEnable">true為開啟，false為關閉</param>
        public void EnableCalibrateStatus(bool bEnable)
        {
            CalibrateStatusChangedEventArgs eventArgs = null;
            if (m_fanManager == null) return;
            m_fanManager.EnableCalibrateStatus(bEnable);
            
            // The event reports the requested calibrate state right after the hardware call,
            // without reading the state back.
            eventArgs = new CalibrateStatusChangedEventArgs();
            eventArgs.CalibrateStatus = bEnable;
            OnCalibrateStatusChanged(this, eventArgs);
        }

        /// <summary>
        /// 取得 Calibrate 狀態
        /// </summary>
        /// <returns>true 目前為 Calibrate 狀態，false 目前為非 Calibrate 狀態</returns>
        public bool IsEnableCalibrateStatus()
        {
            if (m_fanManager == null) return false;
            return m_fanManager.IsEnableCalibrateStatus();
        }

        #endregion //Calibration

        #endregion //Smartguardian

        #region CPU Fan

        /// <summary>
        /// Get CPU Fan Speed (Rotations Per Minute)
        /// </summary>
        /// <param name="fanSpeed">風扇轉速</param>
        public void GetCpuFanSpeed(out float fanSpeed)
        {
            // The out value is zeroed first so suspended callers get 0 RPM instead of an
            // unassigned value.
            fanSpeed = 0;
            if (m_fanManager == null) return;
            m_fanManager.GetCpuFanSpeed(ref fanSpeed);
        }

        /// <summary>
        /// Get Fan Speed (Rotations Per Minute)
        /// </summary>
        /// <param name="fanIndex">fanIndex</param>
        /// <param name="fanSpeed">風扇轉速</param>
        /// <see cref="IFanControl.GetFanSpeed(int, out float)"/>
        public void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            fanSpeed = 0;
            if (m_fanManager == null) return;
            m_fanManager.GetFanSpeed(fanIndex, ref fanSpeed);
        }

        public void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            fanSpeed = 0;
            if (m_fanManager == null) return;
            m_fanManager.GetFanSpeed(fanIndex, bSwitchFanIndex, ref fanSpeed);
        }

        /// <summary>
        /// Get Fan Name
        /// </summary>
        /// <param name="fanIndex">fanIndex</param>
        /// <param name="displayName">fan display name</param>
        /// <see cref="IFanControl.GetFanDisplayName(int, out string)"/>
        public void GetFanDisplayName(int fanIndex, out string displayName)
        {
            displayName = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanDisplayName(fanIndex, ref displayName);
        }

        /// <summary>
        /// Get Fan Control Name
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="displayName">fan control display name</param>
        /// <see cref="IFanControl.GetFanControlDisplayName(int, out string)"/>
        public void GetFanControlDisplayName(int fanControlIndex, out string displayName)
        {
            displayName = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanControlDisplayName(fanControlIndex, ref displayName);
        }

        /// <summary>
        /// The temperature (Degree Celsius)
        /// </summary>
        /// <param name="temperatureIndex">temperature index</param>
        /// <param name="targetTemperature">temperature ex:26.5</param>
        public void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            targetTemperature = 0;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperature(temperatureIndex, ref targetTemperature);
        }

        /// <summary>
        /// 温度来源选择设定.
        /// <remarks> 由于板卡设定的不同,风扇转速资料在温度与风扇转速图上分别有画底线和不画底线的实作方式,
        /// 此方式会直接影响风扇在不同温度其风扇转速的实际表现.
        /// 此接口会告诉uplift需以画底线或不画底线的方式实作其温度与风扇转速图。
        /// 画的方式与接口回传值(风格比较维持在Auto mode state):在gbt上可知画底线的为TemperatureInput0, 不画底线其为AnotherTemperatureInput
        /// </remarks>
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        /// <param name="pTemperatureInputSelection">目前风扇转速控制模式</param>
        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            // The default input is set before the null check so callers still get a value while
            // suspended; exceptions from the manager reach the caller unchanged.
            pTemperatureInputSelection = FanTemperatureInput.TemperatureInput0;
            if (m_fanManager == null) return;
            try
            {
                m_fanManager.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 判断是否需要Software Monitor处理
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        public bool IsRequireSoftwareMonitor(int fanControlIndex)
        {
            bool bRet = false;
            if (m_fanManager == null) return bRet;
            try
            {
                // A failure is reported as no software monitoring needed rather than surfacing to
                // the client.
                bRet = m_fanManager.IsRequireSoftwareMonitor(fanControlIndex);
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Get Fan is stop
        /// </summary>
        /// <param name="fanControlIndex">fanControlIndex</param>
        public bool IsFanStop(int fanControlIndex)
        {
            if (m_fanManager == null) return false;
            return m_fanManager.IsFanStop(fanControlIndex);
        }

        /// <summary>
        /// Get temperature name
        /// </summary>
        /// <param name="temperatureIndex">temperatureIndex</param>
        /// <param name="pDisplayName">temperature display name</param>
        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperatureDisplayName(temperatureIndex, ref pDisplayName);
        }

        /// <summary>
        /// 取得 temperature 和 Fan Speed 的 data
        /// </summary>
        /// <param name="pTemperatureDatas">用float泛型集合類別來表示Temperature</param>
        /// <param name="pFanSpeedDatas">用float泛型集合類別來表示Fan Speed</param>
        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }
        #endregion

        /// <summary>
        /// Handle power event, release or initialize resource
        /// </summary>
        /// <param name="bResumeSuspend">in resume/suspend workitem, true与deviceManager相关的需要进行初始化、false与deviceManager相关的需要释放</param>        
        public void HandlePowerEvent(bool bResumeSuspend)        
        {
            // Suspend and resume may arrive on separate threads; a machine-wide named mutex
            // serialises them so the manager is never created and released at once.
            bool bCreate = false;
            Mutex deviceMutex = null;
            const string DEVICE_MUTEX_NAME = "FanControlMutex4HandlePowerEvent";
            
            try
            {
                //Get avoid Resume/Suspend re-entry threading issue
                deviceMutex = new Mutex(true, DEVICE_MUTEX_NAME, out bCreate);
                if (!bCreate)
                {
                    deviceMutex.WaitOne();
                }

                if (bResumeSuspend)
                {
                    // A resume without a prior suspend keeps the existing manager rather than
                    // opening the hardware twice.
                    if (m_fanManager == null)
                        m_fanManager = new EnvironmentControl.CoolingDevice.Fan.FanControl();
                }
                else
                {
                    // Dropping the reference makes every member fall back to defaults until the
                    // next resume recreates the manager.
                    m_fanManager = null;
                }
            }
            catch
            {
                throw;
            }
            finally
            {                
                //Cleanup
                if (deviceMutex != null)
                    deviceMutex.ReleaseMutex();
            }
        }
                      
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Override InitializeLifetimeService(). This function returns null. We are signifying
        /// here that this object has infinite lifetime. If we don't override this function the
        /// remoting service would consider the object to be dead after about 5 minutes of inactivity
        /// and thus making the object susceptible to garbage collection.
        /// </summary>
        /// <returns>Returns a ILease sponsor. Returns null to signify infinitely valid.</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting runtime never expires this object, so clients keep
            // one long-lived instance.
            return null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises event Changed
        /// </summary>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            this.SafeInvokeChanged(sender, e);
        }

        /// <summary>
        /// Raises event CalibrateStatusChanged
        /// </summary>
        protected virtual void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            this.SafeInvokeCalibrateStatusChanged(sender, e); 
        }

        /// <summary>
        /// Raises event FanSpeedControlModeChanged
        /// <remarks>
        /// 在 Thermal Watch中, Auto fan speed control mode, 
        /// Hardware monitor 會自動依據 +Target與-Target去偵測並接回溫度數值供Thermal Watch去產生設定檔 
        /// 此時便需使用event handler去Disable 掉Auto fan speed control mode,以供 Thermal Watch可以將之強制設為Manual fan speed control mode
        /// </remarks>        
        /// </summary>
        protected virtual void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            this.SafeInvokeFanSpeedControlModeChanged(sender, e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialize all the related device components
        /// </summary>
        private void InitObjects()
        {
            if (m_fanManager == null)
                m_fanManager = new EnvironmentControl.CoolingDevice.Fan.FanControl();            
        }

        /// <summary>
        /// Release all the unmanaged device components
        /// </summary>
        private void ReleaseObjectResources()
        {
        }

        /// <summary>
        /// Raises a change notification indicating that all bound property values have changed
        /// </summary>
        private void SafeInvokeChanged(object sender, EventArgs e)
        {
            // Returns early when nothing is subscribed, because GetInvocationList would throw on a
            // null delegate.
            if (Changed == null) return;

            EventHandler EventHandlerInstance = null;
            // Each subscriber is invoked separately so one dead remote client cannot stop the
            // others from being notified.
            Delegate[] DelegateList = Changed.GetInvocationList();
            foreach (Delegate delegateItem in DelegateList)
            {
                try
                {
                    EventHandlerInstance = (EventHandler)delegateItem;

                    //Try-Catch in place of asynchronous EndInvoke
                    EventHandlerInstance.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                }
                catch
                {
                    // A subscriber whose invocation throws is unsubscribed so later notifications
                    // do not fail on it again.
                    this.Changed -= EventHandlerInstance;
                }
            }
        }

        /// <summary>
        /// Raises a change notification indicating that all bound property values have changed
        /// </summary>
        private void SafeInvokeCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            if (CalibrateStatusChanged == null) return;

            CalibrateStatusChangedEventHandler EventHandlerInstance = null;
            // Same per-subscriber dispatch and removal rule as SafeInvokeChanged.
            Delegate[] DelegateList = CalibrateStatusChanged.GetInvocationList();
            foreach (Delegate delegateItem in DelegateList)
            {
                try
                {
                    EventHandlerInstance = (CalibrateStatusChangedEventHandler)delegateItem;

                    //Try-Catch in place of asynchronous EndInvoke
                    EventHandlerInstance.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                }
                catch
                {
                    this.CalibrateStatusChanged -= EventHandlerInstance;
                }
            }
        }

        /// <summary>
        /// Raises a change notification indicating that all bound property values have changed
        /// </summary>
        private void SafeInvokeFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            if (FanSpeedControlModeChanged == null) return;

            FanSpeedControlModeChangedEventHandler EventHandlerInstance = null;
            // Same per-subscriber dispatch and removal rule as SafeInvokeChanged.
            Delegate[] DelegateList = FanSpeedControlModeChanged.GetInvocationList();
            foreach (Delegate delegateItem in DelegateList)
            {
                try
                {
                    EventHandlerInstance = (FanSpeedControlModeChangedEventHandler)delegateItem;

                    //Try-Catch in place of asynchronous EndInvoke
                    EventHandlerInstance.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                }
                catch
                {
                    this.FanSpeedControlModeChanged -= EventHandlerInstance;
                }
            }
        }

        /// <summary>
        /// Async End Event Implementation for preventing client app block. 
        /// </summary>
        private void EndAsyncEvent(IAsyncResult iar)
        {
            // The cast holds for delegate BeginInvoke results, which give back the original
            // delegate for EndInvoke.
            System.Runtime.Remoting.Messaging.AsyncResult ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            object target = ar.AsyncDelegate;

            // EndInvoke rethrows any exception from a client handler; it is logged here so it
            // never reaches the thread pool.
            try
            {
                if (target is EventHandler)
                    ((EventHandler)target).EndInvoke(iar);
                else if (target is CalibrateStatusChangedEventHandler)
                    ((CalibrateStatusChangedEventHandler)target).EndInvoke(iar);
                else if (target is FanSpeedControlModeChangedEventHandler)
                    ((FanSpeedControlModeChangedEventHandler)target).EndInvoke(iar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
