using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using Norrano.EnvironmentControl.CoolingDevice.Fan;


namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    /// <summary>
    /// Marshalled by reference, so remote callers work on this single instance in the hosting
    /// process, and every call reaches the hardware layer here.
    /// </summary>
    [Serializable]
    public class SmartGuardianFanControlWrapper : MarshalByRefObject, ISmartGuardianFanControlWrapper, ISmartGuardianFanControl, IFanControlEventHandler
    {       
        #region Private Fields
        /// <summary>
        /// Created once in InitObjects from the constructor; every member checks it for null and
        /// falls back to a default result instead of throwing.
        /// </summary>
        private SmartGuardianFanControl m_fanManager;
        #endregion Private Fields

        #region Constructors
        public SmartGuardianFanControlWrapper()
        {
            // Neutral values stay in place until InitObjects copies the real ones, so a failure in
            // construction never leaves stale data.
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            IsSupported = false;
            GroupNumber = 0;

            // Capabilities are copied once at construction, so later hardware changes are not
            // reflected in these properties.
            InitObjects();
        }
        #endregion Constructors      

        #region Implement interface ISmartGuardianFanControlWrapper

        #region Event handler
        //Changed event
        public event EventHandler Changed;
        //For sending "CalibrateStatusChanged" event     
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;
        //For sending "FanSpeedControlModeChanged" event     
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;
        #endregion Event handler


        #region Implement interface ISmartGuardianFanControl
        /// <summary>
        /// Fan control number
        /// </summary>
        public int FanControlCount { get; protected set; }

        /// <summary>
        /// Fan tachometer input number
        /// </summary>
        public int FanTachometerInputCount { get; protected set; }

        /// <summary>
        /// Temperature input number
        /// </summary>
        public int TemperatureInputCount { get; protected set; }

        /// <summary>
        /// Check support or not
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Group number of the computer
        /// 0: Unknown
        /// </summary>
        public ulong GroupNumber { get; protected set; }

        /// <summary>
        /// Get normal smart fan control
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pCurrentSmartFanControlConfig">current smart fan control</param>
        public void Get(int fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
        }

        /// <summary>
        /// Set normal smart fan control
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="newSmartFanControlConfig">new smart fan control</param>
        public void Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, newSmartFanControlConfig);
            // Changed is raised after every Set, even when the hardware layer rejects the config,
            // because its Set returns nothing to check.
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Set normal smart fan control
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="newSmartFanControlConfig">new smart fan control</param>
        public void Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Set normal smart fan control
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="slopeIndex">slope index</param>
        /// <param name="newSmartFanControlConfig">new smart fan control</param>
        public void Set(int fanControlIndex, int slopeIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, slopeIndex, newSmartFanControlConfig);
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Set normal smart fan control
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>        
        /// <param name="slopeIndex">slope index</param>
        /// <param name="newSmartFanControlConfig">new smart fan control</param>
        public void Set(int fanControlIndex, int slopeIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            if (m_fanManager == null) return;
            m_fanManager.Set(fanControlIndex, slopeIndex, bCalibrateMode, newSmartFanControlConfig);
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Check EC function "IsFanSpeedControlModeChangeable" which indicates if we can change fan control mode in UI or not.       
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>True: Changeable, False: Readonly</returns>
        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool bResult = false;
            // A group number of 0 means unknown, so the hardware is never queried and the mode is
            // reported as read-only.
            if (GroupNumber == 0) return bResult;
            if (m_fanManager == null) return bResult;
            // Any exception from the hardware query is reported as not changeable instead of
            // reaching the remote caller.
            try
            {
                bResult = m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Get the current speed control mode (Manually or Smart) of fan.     
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pCurrentMode">current mode</param>
        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // The out value must be assigned before the early return.
            pCurrentMode = default(FanSpeedControlModes);

            if (m_fanManager == null) return;
            m_fanManager.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        /// <summary>
        /// Set the current speed control mode (Manually or Smart) of fan.      
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="newMode">new mode</param>
        /// <returns>Result true/false</returns>
        public bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            bool bResult = false;
            FanSpeedControlModeChangedEventArgs args = null;

            if (m_fanManager == null) return bResult;
            bResult = m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);

            // The mode-changed event is raised only after the hardware reports success, so
            // subscribers never see a mode that was not applied.
            if (!bResult) return bResult;

            args = new FanSpeedControlModeChangedEventArgs();
            args.FanSpeedControlMode = newMode;

            OnFanSpeedControlModeChanged(this, args);

            return bResult;
        }

        /// <summary>
        /// Check EC function "IsTemperatureInputSelectionChangeable" which indicates if we can change Temperature Input selection in UI or not.
        /// This function is derived from ISmartGuardianFanControl.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>True: Changeable, False: Readonly</returns>
        public bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
        {
            bool bResult = false;
            // Same rule as the mode check: with an unknown group number the selection is reported
            // as read-only.
            if (GroupNumber == 0) return bResult;
            if (m_fanManager == null) return bResult;
            try
            {
                bResult = m_fanManager.IsTemperatureInputSelectionChangeable(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Get the current temperature input selection.
        /// This function is derived from ISmartGuardianFanControl.
        /// -1 reports that no specifies temperature input source.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pCurrentTemperatureInputSelection">current temperature input selection</param>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            // -1 stands for no specific temperature input and is what callers get when there is no
            // manager.
            pCurrentTemperatureInputSelection = -1;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
        }

        /// <summary>
        /// Set the current temperature input selection.
        /// This function is derived from ISmartGuardianFanControl.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="newTemperatureInputSelection">new temperature input selection</param>
        /// <returns>Result true/false</returns>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bResult = false;
            if (m_fanManager == null) return bResult;

            // Unlike the mode setter, a successful selection change raises no event, so
            // subscribers must poll for it.
            bResult = m_fanManager.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);

            return bResult;
        }

        /// <summary>
        /// Check EC function "IsEnableTachometerClosedLoopMode" which indicates if we can enable or disable Tachometer Closed Loop Mode in UI.     
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>True: Enable, False: Disable</returns>
        public bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            bool bResult = false;
            // With an unknown group number closed-loop mode is reported as not enabled, without
            // asking the hardware.
            if (GroupNumber == 0) return bResult;
            if (m_fanManager == null) return bResult;
            try
            {
                bResult = m_fanManager.IsEnableTachometerClosedLoopMode(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Enable or disable EC Tachometer Closed Loop Mode.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="bEnable">true: enable, false: disable</param>
        /// <returns>Result true/false</returns>
        public bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool bResult = false;
            if (m_fanManager == null) return bResult;

            // No event is raised here either, whatever the result.
            bResult = m_fanManager.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);

            return bResult;
        }        

        /// <summary>
        /// Set Calibration PWM in Manually Speed mode
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>        
        /// <param name="pwmPercentage">pwm percentage value</param>        
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            if (m_fanManager == null) return;
            m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        /// <summary>
        /// Reset Calibration PWM in Manually Speed mode
        /// </summary>
        public void ResetCalibrationPwm()
        {
            if (m_fanManager == null) return;
            m_fanManager.ResetCalibrationPwm();
        }          

        /// <summary>
        /// Get Fan control title.
        /// </summary>
        /// <param name="fanControlIndex">index</param>
        /// <param name="pTitle">fan control title</param>
        public void GetFanControlTitle(int fanControlIndex, out string pTitle)
        {
            // Callers get an empty title instead of null when the manager is absent.
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanControlTitle(fanControlIndex, out pTitle);
        }

        /// <summary>
        /// Get Fan tachometer input title.
        /// </summary>
        /// <param name="fanTachometerIndex">index</param>
        /// <param name="pTitle">fan tachometer input title</param>
        public void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetFanTachometerInputTitle(fanTachometerIndex, out pTitle);
        }

        /// <summary>
        /// Get temperature input title.     
        /// </summary>
        /// <param name="temperatureInputIndex">index</param>
        /// <param name="pTitle">temperature input title</param>
        public void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_fanManager == null) return;
            m_fanManager.GetTemperatureInputTitle(temperatureInputIndex, out pTitle);
        }

        /// <summary>
        /// Both lists are passed by ref so the hardware layer can fill or replace them; they are
        /// left untouched when there is no manager.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (m_fanManager == null) return;
            m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }

        public bool IsSoftwareOperationMode(int fanControlIndex)
        {
            bool bResult = false;
            if (m_fanManager == null) return bResult;

            bResult = m_fanManager.IsSoftwareOperationMode(fanControlIndex);

            return bResult;
        }

        /// <summary>
        /// write back to NVRAM for saving settings   
        /// </summary>
        public bool Write2NVRAM()
        {
            bool bResult = false;
            if (m_fanManager == null) return bResult;

            bResult = m_fanManager.Write2NVRAM();

            return bResult;
        }

        /// <summary>
        /// Checck this feature is support or not
        /// </summary>
        public bool IsWrite2NVRAMSupported()
        {
            bool bResult = false;

            if (m_fanManager != null)
            {
                bResult = m_fanManager.IsWrite2NVRAMSupported();
            }

            return bResult;
        }

        #endregion Implement interface ISmartGuardianFanControl


        #region Event handler routine
        /// <summary>
        /// For sending event "Changed"
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnChanged(Object sender, EventArgs e)
        {
            SafeInvokeChanged(sender, e);
        }       

        /// <summary>
        /// For sending event "CalibrateStatusChanged"
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnCalibrateStatusChanged(Object sender, CalibrateStatusChangedEventArgs e)
        {
            SafeInvokeCalibrateStatusChanged(sender, e);
        }

        /// <summary>
        /// For sending event "FanSpeedControlModeChanged"
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnFanSpeedControlModeChanged(Object sender, FanSpeedControlModeChangedEventArgs e)
        {
            SafeInvokeFanSpeedControlModeChanged(sender, e);
        }
        #endregion Event handler routine        
        #endregion Implement interface ISmartGuardianFanControlWrapper

        #region Private Methods
        /// <summary>
        /// Init
        /// </summary>
        private void InitObjects()
        {
            // The null check keeps a manager that already exists, so calling this again only
            // refreshes the cached capabilities.
            if (m_fanManager == null)
                m_fanManager = new SmartGuardianFanControl();

            FanControlCount = m_fanManager.FanControlCount;
            FanTachometerInputCount = m_fanManager.FanTachometerInputCount;
            TemperatureInputCount = m_fanManager.TemperatureInputCount;
            IsSupported = m_fanManager.IsSupported;
            GroupNumber = m_fanManager.GroupNumber;
        }

        /// <summary>
        /// Release
        /// </summary>
        private void ReleaseObjectResources()
        {

        }

        /// <summary>
        /// Safely invoke Changed event
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">EventArgs</param>
        private void SafeInvokeChanged(object sender, EventArgs e)
        {
            // Each subscriber is started on its own asynchronous call, so a slow or blocked remote
            // client never holds up the caller that changed the fan.
            if (Changed == null) return;
            foreach (EventHandler d in Changed.GetInvocationList())
            {
                try
                {
                    // An exception that is thrown synchronously removes that subscriber, so a
                    // client that cannot be reached is dropped instead of failing every later
                    // notification.
                    d.BeginInvoke(sender, e, EndAsyncEvent, null);
                }
                catch
                {
                    // Unsubscribing inside the loop is allowed because GetInvocationList returned
                    // a snapshot array.
                    Changed -= d;
                }
            }
        }

        /// <summary>
        /// Safely invoke CalibrateStatusChanged event
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">CalibrateStatusChangedEventArgs</param>
        private void SafeInvokeCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            if (CalibrateStatusChanged == null) return;
            foreach (CalibrateStatusChangedEventHandler d in CalibrateStatusChanged.GetInvocationList())
            {
                try
                {
                    d.BeginInvoke(sender, e, EndAsyncEvent, null);
                }
                catch
                {
                    CalibrateStatusChanged -= d;
                }
            }
        }

        /// <summary>
        /// Safely invoke FanSpeedControlModeChanged event
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">FanSpeedControlModeChangedEventArgs</param>
        private void SafeInvokeFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            if (FanSpeedControlModeChanged == null) return;
            foreach (FanSpeedControlModeChangedEventHandler d in FanSpeedControlModeChanged.GetInvocationList())
            {
                try
                {
                    d.BeginInvoke(sender, e, EndAsyncEvent, null);
                }
                catch
                {
                    FanSpeedControlModeChanged -= d;
                }
            }
        }

        /// <summary>
        /// Shared completion callback for all three event types; EndInvoke must run on the matching
        /// delegate type, or the call's resources and any exception stay unobserved.
        /// </summary>
        private void EndAsyncEvent(IAsyncResult iar)
        {
            // BeginInvoke on a delegate always hands back a Remoting AsyncResult, so this cast
            // holds for every callback registered here.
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
                // Exceptions thrown by handlers are only logged and never removed, so a subscriber
                // that fails asynchronously stays registered.
                Console.WriteLine(ex);
            }
        }
        #endregion Private Methods
    }
}
