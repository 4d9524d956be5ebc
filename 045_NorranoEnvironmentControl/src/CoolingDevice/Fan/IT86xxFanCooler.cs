/*
 * Abstract base for fan coolers: it declares the per-fan-control contract (smart fan configs,
 * speed-control mode, temperature input selection, closed-loop and calibration PWM, titles,
 * monitored data, NVRAM writes) and supplies helpers that derived classes call. The sensor-count
 * helpers build a HardwareMonitorSmi and count its readings by sensor type. CheckActivated and
 * CheckEnableFanControlOutputMode judge a config or an output, and both are virtual.
 * SetupSmbusSlave0 programs the synchronization manager and, when asked, keeps a mutex held from a
 * disable call to the following enable call. RetrieveRPMFixedModeProfile builds a zero-slope
 * profile for one duty cycle.
 */
using Norrano.WmiAcpi;
using System;
using System.Collections.Generic;
using EnvCtrl = Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.HardwareMonitor;
using System.Threading;
using EnvLpc = Norrano.EnvironmentControl.LowPinCount;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    internal abstract class IT86xxFanCooler
    {
        #region CONSTS
        protected const byte VAL_REGISTER_DEFAULT_UNKNOW = 0x80;
        /// <summary>
        /// Full-speed temperature written into the profile that RetrieveRPMFixedModeProfile builds.
        /// </summary>
        protected const int VAL_FIXED_MODE_TEMPERATURE_FULLSPEED = 70;
        protected const int VAL_MAX_TEMPERATURE_FULLSPEED = 127;
        protected const int VAL_DEFAULT_INCREASE_PWM_STEP = 51;
        protected const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        protected const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        protected const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;
        #endregion

        #region MEMBERS
        protected IT8XXXBase m_iteMgr;
        /// <summary>
        /// While this is null, both SetupSmbusSlave0 overloads return false without touching
        /// hardware or any mutex.
        /// </summary>
        protected IT879XSynchronizationManagement m_it879XSynchronizationManager = null;
        #endregion

        #region ABSTRACT METHODS
        public abstract bool Get(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig);

        public abstract bool Set(int fanControlIndex, SmartFanControlConfig newConfig);

        public abstract bool Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig smartGuardianFanConfigs);

        public abstract bool IsFanSpeedControlModeChangeable(int fanControlIndex);

        public abstract void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode);

        public abstract bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode);

        public abstract bool IsTemperatureInputSelectionChangeable(int fanControlIndex);

        public abstract void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection);

        public abstract bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection);

        public abstract bool IsEnableTachometerClosedLoopMode(int fanControlIndex);

        public abstract bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable);

        public abstract bool SetCalibrationPwm(int fanControlIndex, int pwmPercentage);

        public abstract void ResetCalibrationPwm();

        public abstract void GetFanControlTitle(int fanControlIndex, out string pTitle);

        public abstract void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle);

        public abstract void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle);

        public abstract void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        public abstract bool IsSoftwareOperationMode(int fanControlIndex);

        public abstract bool Write2NVRAM();

        public abstract bool IsWrite2NVRAMSupported();
        #endregion

        #region PROPERTIES
        /// <summary>
        /// The protected setters let derived classes publish the counts and the support flag;
        /// nothing in this base class assigns them.
        /// </summary>
        public int FanControlCount { get; protected set; }
        public int FanTachometerInputCount { get; protected set; }
        public int TemperatureInputCount { get; protected set; }
        public bool IsSupported { get; protected set; }
        #endregion

        #region METHODS


        /// <summary>
        /// Counts fan, temperature and voltage readings from a single SMI snapshot in one pass. All
        /// three counts stay 0 when SMI reports itself unsupported, and a reading of any other type
        /// adds to none of them.
        /// </summary>
        protected void RetrieveFanAndTemperatureCountViaSmiCommand(out int pFanTachometerInputCount, out int pTemperatureInputCount, out int pVoltageInputCount)
        {
            HardwareMonitorSmi smi = null;
            HardwareMonitoredDataCollection hardwareMonitoredDatas = null;

            pFanTachometerInputCount = 0;
            pTemperatureInputCount = 0;
            pVoltageInputCount = 0;
            hardwareMonitoredDatas = new HardwareMonitoredDataCollection();
            smi = new HardwareMonitorSmi();

            if (!smi.Supported)
            {
                return;
            }


            smi.GetCurrentMonitoredData(ref hardwareMonitoredDatas, false);

            foreach (HardwareMonitoredData monitorData in hardwareMonitoredDatas)
            {
                if (monitorData.Type == SensorTypes.Fan)
                {
                    pFanTachometerInputCount++;
                }

                if (monitorData.Type == SensorTypes.Temperature)
                {
                    pTemperatureInputCount++;
                }

                if (monitorData.Type == SensorTypes.Voltage)
                {
                    pVoltageInputCount++;
                }
            }
        }

        /// <summary>
        /// Asks SMI for fan readings only and uses their number as the tachometer input count, or 0
        /// when SMI is unsupported.
        /// </summary>
        protected void RetrieveFanCountViaSmiCommand(out int pFanTachometerInputCount)
        {
            HardwareMonitorSmi smi = null;
            HardwareMonitoredDataCollection hardwareMonitoredDatas = null;
            pFanTachometerInputCount = 0;
            hardwareMonitoredDatas = new HardwareMonitoredDataCollection();
            smi = new HardwareMonitorSmi();

            if (smi.Supported)
            {
                smi.GetCurrentMonitoredData(SensorTypes.Fan, ref hardwareMonitoredDatas);
                pFanTachometerInputCount = hardwareMonitoredDatas.Count;
            }
        }

        /// <summary>
        /// Same pattern as the fan count, filtered to temperature readings instead.
        /// </summary>
        protected void RetrieveTemperatureInputCountViaSmiCommand(out int pTemperatureInputCount)
        {
            HardwareMonitorSmi smi = null;
            HardwareMonitoredDataCollection hardwareMonitoredDatas = null;
            pTemperatureInputCount = 0;
            hardwareMonitoredDatas = new HardwareMonitoredDataCollection();
            smi = new HardwareMonitorSmi();

            if (smi.Supported)
            {
                smi.GetCurrentMonitoredData(SensorTypes.Temperature, ref hardwareMonitoredDatas);
                pTemperatureInputCount = hardwareMonitoredDatas.Count;
            }
        }

        /// <summary>
        /// In this base version every path returns false, whatever the index or m_iteMgr; a derived
        /// class has to override it to report an enabled output.
        /// </summary>
        protected virtual bool CheckEnableFanControlOutputMode(int fanControlIndex)
        {
            bool bEnabled = false;

            if (fanControlIndex < 0)
            {
                return bEnabled;
            }

            if (this.m_iteMgr == null)
            {
                return bEnabled;
            }

            return bEnabled;
        }

        /// <summary>
        /// A config counts as active when any one of fan-off limit, fan-start limit, start PWM or
        /// slope is above zero. Null, or all four at zero, gives false; for example, every field 0
        /// except StartPWM 10 returns true at the StartPWM check.
        /// </summary>
        protected virtual bool CheckActivated(SmartGuardianFanConfig targetSmartGuardianFanConfig)
        {
            bool bEnabled = false;

            if (targetSmartGuardianFanConfig == null)
            {
                return bEnabled;
            }

            bEnabled = true;

            if (targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff > 0)
            {
                return bEnabled;
            }

            if (targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart > 0)
            {
                return bEnabled;
            }

            if (targetSmartGuardianFanConfig.StartPWM > 0)
            {
                return bEnabled;
            }

            if (targetSmartGuardianFanConfig.Slope > 0.0f)
            {
                return bEnabled;
            }

            bEnabled = false;

            return bEnabled;
        }

        /// <summary>
        /// Plain form with no mutex: both lock branches are skipped, so this only forwards bEnable
        /// and turns exceptions into false.
        /// </summary>
        protected bool SetupSmbusSlave0(bool bEnable)
        {
            Mutex dummyMutex = null;
            return this.SetupSmbusSlave0(bEnable, false, ref dummyMutex);
        }

        /// <summary>
        /// With bUsingMutex set, calls come in pairs: the disable call takes the lock and leaves it
        /// held in pCurrentMutualExclusion, and the later enable call, given the same reference,
        /// programs the hardware and releases it. When the manager is not supported, no lock is
        /// taken at all. Any exception from the manager becomes a false result.
        /// </summary>
        protected bool SetupSmbusSlave0(bool bEnable, bool bUsingMutex, ref Mutex pCurrentMutualExclusion)
        {
            bool bSuccess = false;
            if (this.m_it879XSynchronizationManager == null)
            {
                return bSuccess;
            }

            // Block Probe task until FSPI re-select Main SPI.
            if ((bUsingMutex) && (bEnable == false) && (m_it879XSynchronizationManager.IsSupported))
            {
                // Lock returns the mutex through pCurrentMutualExclusion, which the caller must
                // pass to the matching enable call.
                bool bLocked = m_it879XSynchronizationManager.Lock(out pCurrentMutualExclusion);
                if (bLocked == false)
                {
                    // After a failed first lock there are up to three more attempts; if all fail
                    // nothing is programmed.
                    for (int i = 0; i < 3; i++)
                    {
                        if (this.m_it879XSynchronizationManager.Lock(out pCurrentMutualExclusion))
                        {
                            bLocked = true;
                            break;
                        }
                    }
                }
                if (bLocked == false)
                {
                    // Clearing the reference is what tells the matching enable call that the lock
                    // was never taken.
                    pCurrentMutualExclusion = null;
                    return bSuccess;
                }
            }
            // The disable call got no lock and programmed nothing, so neither does the enable call.
            else if ((bUsingMutex) && (pCurrentMutualExclusion == null) && (m_it879XSynchronizationManager.IsSupported))
            {
                return bSuccess;
            }

            try
            {
                bSuccess = this.m_it879XSynchronizationManager.SetupSmbusSlave0(bEnable);
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Un-block Probe task until FSPI re-select Main SPI.
                if (bUsingMutex)
                {
                    // Only the enable half unlocks, and it does so even when programming failed or
                    // threw, so the lock taken by the disable half is released once per pair.
                    if ((bEnable) && (this.m_it879XSynchronizationManager.IsSupported))
                    {
                        this.m_it879XSynchronizationManager.Unlock(ref pCurrentMutualExclusion);
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Builds a profile whose start PWM is the clamped duty cycle and whose slope is 0, with
        /// fan-off 0, fan-start 20 and full speed at VAL_FIXED_MODE_TEMPERATURE_FULLSPEED. It adds
        /// three extra vectors with ascending start limits of 30, 40 and 50.
        /// </summary>
        protected void RetrieveRPMFixedModeProfile(int newDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            int currentDutyCycle = 0;
            FanExtraVectorConfig newExtraConfig30 = null;
            FanExtraVectorConfig newExtraConfig40 = null;
            FanExtraVectorConfig newExtraConfig50 = null;
            float slope = 0.0f;

            pNewSmartFanControlConfig = null;

            // Force duty-cycle in range [0, 255].
            currentDutyCycle = newDutyCycle;

            // Clamping first keeps Convert.ToByte below from throwing on out-of-range input; for
            // example, 300 becomes 255 and -5 becomes 0.
            if (newDutyCycle < 0)
            {
                currentDutyCycle = 0;
            }

            if (newDutyCycle > 255)
            {
                currentDutyCycle = 255;
            }

            // Construct new config from parameters.
            pNewSmartFanControlConfig = new SmartFanControlConfig();
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = VAL_FIXED_MODE_TEMPERATURE_FULLSPEED;
            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(currentDutyCycle);
            pNewSmartFanControlConfig.FanConfig.Slope = slope;
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 0x03; // This setting is for hardware. Don't change it.
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;

            // Now set extra vector 1.
            newExtraConfig30 = new FanExtraVectorConfig();
            newExtraConfig30.StartLimit = 30;
            newExtraConfig30.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(newExtraConfig30);

            // Now set extra vector 2.
            newExtraConfig40 = new FanExtraVectorConfig();
            newExtraConfig40.StartLimit = 40;
            newExtraConfig40.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(newExtraConfig40);

            // Now set extra vector 3.
            newExtraConfig50 = new FanExtraVectorConfig();
            newExtraConfig50.StartLimit = 50;
            newExtraConfig50.RangeSelection = 0;
            // Only the last vector gets a full limit, 100; the first two leave FullLimit at the
            // FanExtraVectorConfig default.
            newExtraConfig50.FullLimit = 100;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(newExtraConfig50);
        }
        #endregion
    }
}
