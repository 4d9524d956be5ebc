/*
 * Shared base for fan coolers built on a coordinate-system smart-fan model: subclasses implement
 * curve get/set, temperature input selection, calibration PWM and sensor reads. The base holds the
 * chip manager and the synchronization manager that subclasses assign, plus helpers for switching
 * the SMBus slave 0 path and building a fixed duty-cycle profile. With the mutex option,
 * SetupSmbusSlave0 expects a disable call that takes the lock followed by an enable call with the
 * same Mutex reference, which releases it.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
  using System.Collections.Generic;
  using System.Threading;
  using Common.CoolingDevice.Fan;
  using Common.CoolingDevice.Fan.CoordinateSystem;
  using Common.HardwareMonitor;
  using LowPinCount.ITE;
  using LowPinCount.ITE.IT87xxModel;


  /// <summary>
  /// Subclasses must set m_it879XSynchronizationManager before calling SetupSmbusSlave0, which
  /// returns false while it is null.
  /// </summary>
  internal abstract class IT86xxCoordinateSystemFanCooler
  {
    protected const byte VAL_REGISTER_DEFAULT_UNKNOW = 0x80;
    protected const int VAL_FIXED_MODE_TEMPERATURE_FULLSPEED = 70;
    protected const int VAL_MAX_TEMPERATURE_FULLSPEED = 127;
    protected const int VAL_DEFAULT_INCREASE_PWM_STEP = 51;

    protected const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
    protected const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000; // unit: milliseconds
    protected const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;

    protected IT8XXXBase m_iteManager = null;
    protected IT879XSynchronizationManagement m_it879XSynchronizationManager = null;

    public bool IsSupported { get; protected set; }
    public EnvironmentControllerInfo HardwareInfo { get; protected set; }
    public bool H2RamFlag { get; protected set; }


    public abstract bool Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig);
    public abstract bool Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig);
    public abstract void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection);
    public abstract bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection);

    public abstract bool SetCalibrationPwm(int fanControlIndex, int pwmPercentage);
    public abstract void ResetCalibrationPwm();

    public abstract void GetSensorTitle(
                                        SensorTypes sensorType,
                                        int sensorIndex,
                                        out string pTitle
                                       );

    public abstract void GetHardwareMonitorDatas(
                                                 ref List<float> pTemperatureDatas,
                                                 ref List<float> pFanSpeedDatas
                                                );


    /// <summary>
    /// Everything starts empty and unsupported; subclasses fill in the managers, HardwareInfo,
    /// H2RamFlag and IsSupported after detection.
    /// </summary>
    public IT86xxCoordinateSystemFanCooler()
    {
      m_iteManager = null;
      m_it879XSynchronizationManager = null;
      IsSupported = false;
      HardwareInfo = null;
      H2RamFlag = false;
    }


    #region For Datas Access
    /// <summary>
    /// Convenience overload that never locks: the temporary Mutex stays null and bUsingMutex is
    /// false.
    /// </summary>
    protected bool SetupSmbusSlave0(bool bEnable)
    {
      Mutex currentMultipleExclusion = null;


      return SetupSmbusSlave0(bEnable, false, ref currentMultipleExclusion);
    }

    /// <summary>
    /// With bUsingMutex, the disable call acquires the lock into pCurrentMutualExclusion and the
    /// enable call releases it, so the caller has to keep the same Mutex variable between the two
    /// calls. When the synchronization manager reports no support, no lock is taken or released.
    /// </summary>
    protected bool SetupSmbusSlave0(
                                    bool bEnable,
                                    bool bUsingMutex,
                                    ref Mutex pCurrentMutualExclusion
                                   )
    {
      bool bResult = false;
      int nIndex = 0;


      if (m_it879XSynchronizationManager == null)
      {
        return bResult;
      }

      if (bUsingMutex == true)
      {
        // One failed lock attempt is followed by up to three more; if all fail, nothing is
        // programmed, and the matching enable call programs nothing either.
        if (
            (bEnable == false) &&
            (m_it879XSynchronizationManager.IsSupported == true) &&
            (m_it879XSynchronizationManager.Lock(out pCurrentMutualExclusion) == false)
           )
        {
          for (nIndex = 0; nIndex < 3; nIndex++)
          {
            if (m_it879XSynchronizationManager.Lock(out pCurrentMutualExclusion) == true)
            {
              break;
            }
          }
          if (nIndex == 3)
          {
            pCurrentMutualExclusion = null;
            return bResult;
          }
        }
        else if ((bEnable == true) && (pCurrentMutualExclusion == null) && (m_it879XSynchronizationManager.IsSupported == true))
        {
          // An enable call whose earlier disable got no mutex returns false here without
          // programming anything, which keeps an unlock from running without a matching lock.
          return bResult;
        }
      }

      try
      {
        bResult = m_it879XSynchronizationManager.SetupSmbusSlave0(bEnable);
      }
      catch
      {
        // Exceptions from the hardware call become false, and the finally block still releases the
        // lock.
        bResult = false;
      }
      finally
      {
        if (bUsingMutex == true)
        {
          if (
              (bEnable == true) &&
              (m_it879XSynchronizationManager.IsSupported == true)
             )
          {
            // Released after the enable attempt whether or not it succeeded, so a failed enable
            // does not leave the lock held.
            m_it879XSynchronizationManager.Unlock(ref pCurrentMutualExclusion);
          }
        }
      }

      return bResult;
    }
    #endregion // For Datas Access

    /// <summary>
    /// Builds a profile whose StartPWM carries the duty cycle, with Slope left at 0. The input is
    /// clamped first: 300 becomes 255, -5 becomes 0 and 128 stays 128, so Convert.ToByte cannot
    /// overflow.
    /// </summary>
    protected void RetrieveRPMFixedModeProfile(int newDutyCycle,
                                               out SmartGuardianFanConfig pNewSmartGuardianFanConfig)
    {
      int nCurrent = 0;
      float zSlope = 0;


      pNewSmartGuardianFanConfig = null;


      // Force DutyCycle in range 0~255
      nCurrent = newDutyCycle;
      if (newDutyCycle < 0)
      {
        nCurrent = 0;
      }
      if (newDutyCycle > 255)
      {
        nCurrent = 255;
      }

      pNewSmartGuardianFanConfig = new SmartGuardianFanConfig();
      pNewSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
      pNewSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 20;
      pNewSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 90;
      pNewSmartGuardianFanConfig.StartPWM = System.Convert.ToByte(nCurrent);
      pNewSmartGuardianFanConfig.Slope = zSlope;
      pNewSmartGuardianFanConfig.DeltaTemperature = 1;
      pNewSmartGuardianFanConfig.TargetZoneBoundary = 0;
    }
  }
}
