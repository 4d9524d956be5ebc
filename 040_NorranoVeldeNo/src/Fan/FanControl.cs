/*
 * Fronts the fan hardware for the rest of the program. The constructor picks a fan manager by CPU
 * vendor and, on Intel, by processor signature and board group number. Nearly every live-hardware
 * call then passes straight to that one manager in m_fanMgr. Profile and calibration-file calls
 * are served instead by a new FanControlProfileEx or FanControlCalibrateFile built per call, each
 * given the manager's current FanControlCount, so the hardware count also bounds which files are
 * valid. The calibration-status flag lives in the registry under
 * HKLM\SOFTWARE\NORRANO\<ProductName>, and InitObjects sets ProductName before any other call can
 * run.
 */
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

using Norrano.VeldeNo.Sensor;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo;
using Norrano.WinRegistry;
using Norrano.VeldeNo.SystemManagement;
using Norrano.EasyFunctions;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// Implements the profile and calibration interfaces. The manager type chosen at construction
    /// decides how every hardware call behaves.
    /// </summary>
    public class FanControl:IFanProfile, IFanCalibrate, IFanCalibrateFile
    {
        /// <summary>
        /// Values for the calibration-status DWORD. IsEnableCalibrateStatus treats only a stored 1
        /// as enabled.
        /// </summary>
        private const uint  VAL_FLAG_STOP               = 0;
        private const uint  VAL_FLAG_START              = 1;

        /// <summary>
        /// Joined with ProductName to form the registry subkey
        /// SOFTWARE\NORRANO\&lt;ProductName&gt;. With the default product name this is
        /// SOFTWARE\NORRANO\ThermalConsole.
        /// </summary>
        private const string    REG_SUBKEY_ROOT_COMPANY                 = @"SOFTWARE\NORRANO";
        private const string    REG_SUBKEY_DEFAULT_ROOT_FOLDER          = "ThermalConsole";
        private const string    REG_FAN_CALIBRATE_STATUS                = "FanCalibrateStatus";

        /// <summary>
        /// Fan manager chosen by InitIntelObjects or InitAmdObjects, which the constructor calls.
        /// Every hardware property and call reads through it, and no other method assigns it.
        /// </summary>
        private FanCooler                   m_fanMgr;
        /// <summary>
        /// Assigned the vendor-specific CPU object during init. On the Intel path it supplies the
        /// processor signature.
        /// </summary>
        private GenericCPU                  m_processorInfo;
        /// <summary>
        /// Created only on the Intel path for a signature at or above 0x306C0, and only if still
        /// null. It is used to read the fan-control group number.
        /// </summary>
        private EasySmartFanComWrapper      m_smartFanMgr;

        #region Constructor ============================================
        public FanControl()
        {
            // Always passes the default product name, which fixes the registry subkey used by the
            // calibration-status methods.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }
        #endregion

        #region Attributes ============================================
        /// <summary>
        /// Set once by InitObjects. It forms the last part of the registry subkey.
        /// </summary>
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// The count properties read the manager on every access rather than caching a value.
        /// FanControlCount is also handed to each profile and calibration-file object as its index
        /// bound.
        /// </summary>
        public int FanControlCount
        {
            get
            {
                return m_fanMgr.FanControlCount;
            }
        }

        public int FanCount
        {
            get
            {
                return m_fanMgr.FanCount;
            }
        }

        public int TemperatureCount
        {
            get
            {
                return m_fanMgr.TemperatureCount;
            }
        }

        public int MaxPwmValue
        {
            get
            {
                return m_fanMgr.MaxPwmValue;
            }
        }

        public bool Support
        {
            get
            {
                return m_fanMgr.Support;
            }
        }

        /// <summary>
        /// The Intel init paths set this to false. The AMD path leaves whatever value the manager
        /// starts with.
        /// </summary>
        public bool UsingExtendedTemperature
        {
            get
            {
                return m_fanMgr.UsingExtendedTemperature;
            }
            set
            {
                m_fanMgr.UsingExtendedTemperature = value;
            }
        }

        /// <summary>
        /// Holds the group number cast to the enum on the newer-Intel path. On the older-Intel and
        /// AMD paths it is never set and keeps the enum's default value.
        /// </summary>
        public MotherboardHealthIdentification HealthId
        {
            get;
            protected set;
        }
        #endregion

        #region IControl members =======================================
        #region Fan Speed control ==========================================
        /// <summary>
        /// Every SetProtectValue and GetProtectValue overload forwards to the manager with the same
        /// arguments. The catch uses a bare throw, so exceptions reach the caller with their
        /// original stack trace.
        /// </summary>
        public void SetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                m_fanMgr.SetProtectValue(fanCtrlIndex, ref smartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetProtectValue(int fanCtrlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                m_fanMgr.SetProtectValue(fanCtrlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetProtectValue(int fanCtrlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                m_fanMgr.SetProtectValue(fanCtrlIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetProtectValue(int fanCtrlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                m_fanMgr.SetProtectValue(fanCtrlIndex, slopeIndex, bCalibrateMode, ref smartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            try
            {
                m_fanMgr.GetProtectValue(fanCtrlIndex, ref pSmartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            try
            {
                m_fanMgr.SetProtectValue(fanCtrlIndex, ref smartGuardianFanConfig);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            try
            {
                m_fanMgr.GetProtectValue(fanCtrlIndex, ref pSmartGuardianFanConfig);
            }
            catch (Exception)
            {
                throw;
            }
        }
 

        /// <summary>
        /// Picks the highest-index config whose fan-start temperature is strictly below
        /// currentTemperature, scanning down to index 1. Index 0 is never tested and is the
        /// fallback. Example with start temperatures 30, 50, 70: a reading of 60 fails index 2 (60
        /// &lt;= 70) and passes index 1, giving 1. A reading of 50 gives 0, because 50 &lt;= 50 at
        /// index 1.
        /// </summary>
        public void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex)
        {
            // Reset first so that an empty collection, or no matching entry, leaves the result at
            // 0.
            pSmartGuardianFanConfigIndex = 0;

            if (smartGuardianFanConfigs.Count == 0)
            {
                return;
            }
            for (int smartGuardianFanConfigIndex = smartGuardianFanConfigs.Count-1; smartGuardianFanConfigIndex > 0; smartGuardianFanConfigIndex--)
            {
                if (currentTemperature <= smartGuardianFanConfigs[smartGuardianFanConfigIndex].TemperatureLimitValueOfFanStart)
                {
                    continue;
                }
                else
                {
                    pSmartGuardianFanConfigIndex = smartGuardianFanConfigIndex;
                    break;
                }
            }
        }

        /// <summary>
        /// The speed, name and temperature getters forward to the manager. Their out values are
        /// whatever the manager sets.
        /// </summary>
        public void GetCpuFanSpeed(out float fanSpeed)
        {
            try
            {
                m_fanMgr.GetCpuFanSpeed(out fanSpeed);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            try
            {
                m_fanMgr.GetFanSpeed(fanIndex, out fanSpeed);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            try
            {
                m_fanMgr.GetFanSpeed(fanIndex, bSwitchFanIndex, out fanSpeed);
            }
            catch(Exception )
            {
                throw;
            }
        }

        public void GetFanDisplayName(int fanIndex, out string displayName)
        {
            try
            {
                m_fanMgr.GetFanDisplayName(fanIndex, out displayName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetFanControlDisplayName(int fanCtrlIndex, out string displayName)
        {
            try
            {
                m_fanMgr.GetFanControlDisplayName(fanCtrlIndex, out displayName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            try
            {
                m_fanMgr.GetTemperature(temperatureIndex, out targetTemperature);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reports a stop only when both readings are zero: the normal read and, if that is zero, a
        /// second read with the switch flag set to true. The control index is used as the fan index
        /// in both reads.
        /// </summary>
        public bool IsFanStop(int fanCtrlIndex)
        {
            bool bResult = false;
            float fanSpeed = 0.0f;

            try
            {
                m_fanMgr.GetFanSpeed(fanCtrlIndex, out fanSpeed);

                // Exact float comparison, so any nonzero reading, however small, counts as running
                // and skips the second read.
                if (fanSpeed == 0.0f)
                {
                    m_fanMgr.GetFanSpeed(fanCtrlIndex, true, out fanSpeed);
                }
                
                bResult = (fanSpeed == 0.0f);

            }
            catch (Exception)
            {
                throw;
            }

            return bResult;
        }

        /// <summary>
        /// Unlike the calls above, these two have no try block. Exceptions still reach the caller
        /// unchanged.
        /// </summary>
        public void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            m_fanMgr.GetTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            m_fanMgr.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
        }

        /// <summary>
        /// Calibration PWM, fixed-mode PWM and the duty-cycle/percentage conversions are all done
        /// by the manager. This class adds no range check on pwmPercentage or dutyCycle.
        /// </summary>
        public void SetCalibrationPwm(int fanCtrlIndex, byte pwmPercentage)
        {
            try
            {
                m_fanMgr.SetCalibrationPwm(fanCtrlIndex, pwmPercentage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ResetCalibrationPwm()
        {
            try
            {
                m_fanMgr.ResetCalibrationPwm();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetFanSpeedFixedMode(int fanCtrlIndex, byte pwmPercentage)
        {
            try
            {
                m_fanMgr.SetFanSpeedFixedMode(fanCtrlIndex, pwmPercentage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            try
            {
                m_fanMgr.ConvertPwm2Percetage(dutyCycle, out dutyCyclePercetage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            try
            {
                m_fanMgr.ConvertPercetage2Pwm(dutyCyclePercetage, out dutyCycle);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Fan Calibrate status control ============================
        /// <summary>
        /// Stores 1 or 0 as a DWORD named FanCalibrateStatus under
        /// HKLM\SOFTWARE\NORRANO\&lt;ProductName&gt;. Writing under LocalMachine normally needs
        /// administrator rights on Windows.
        /// </summary>
        public void EnableCalibrateStatus(bool bEnable)
        {
            uint        status = VAL_FLAG_START;
            RegistryKeyHandle   registryHandle = new RegistryKeyHandle();
            string              subKeyRoot = string.Format(@"{0}\{1}", REG_SUBKEY_ROOT_COMPANY, ProductName);

            // Replaces the initial VAL_FLAG_START, so the stored value depends only on bEnable.
            status = (uint)(bEnable?1:0);
            registryHandle.WriteDwordValue(
                        RegistryHive.LocalMachine,
                        subKeyRoot,
                        REG_FAN_CALIBRATE_STATUS,
                        status);
        }

        /// <summary>
        /// Only a stored value of exactly 1 gives true. A value of 0 or any other number gives
        /// false.
        /// </summary>
        public bool IsEnableCalibrateStatus()
        {
            bool        bResult = false;
            uint        status = VAL_FLAG_STOP;
            RegistryKeyHandle   registryHandle = new RegistryKeyHandle();
            string              subKeyRoot = string.Format(@"{0}\{1}", REG_SUBKEY_ROOT_COMPANY, ProductName);

            registryHandle.ReadDwordValue(
                                        RegistryHive.LocalMachine,
                                        subKeyRoot,
                                        REG_FAN_CALIBRATE_STATUS,
                                        out status);
            bResult = (status==1?true:false);
            return bResult;
        }

        #endregion
        #endregion Fan Speed control

        #region IFanProfile members ====================================
        /// <summary>
        /// Builds a fresh FanControlProfileEx on each call with the current FanControlCount. No
        /// profile object is kept between calls.
        /// </summary>
        public bool IsProfileExist()
        {
            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            return fanControlProfile.IsProfileExist();
        }

        public bool IsProfileExist(int fanControlIndex)
        {
            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            return fanControlProfile.IsProfileExist(fanControlIndex);
        }

        /// <summary>
        /// Returns true when the live config differs from the saved profile, checking Mode first,
        /// then the smart-mode entries, then the fixed-mode entry. Each entry compares only Slope,
        /// StartPWM and the full-speed, off and start temperatures; DeltaTemperature and
        /// TargetZoneBoundary are not compared. It returns false without reading a file when the
        /// index is greater than FanControlCount, the live smart list is empty, or no profile
        /// exists for the index.
        /// </summary>
        public bool IsFanConfigChange4Profile(int fanControlIndex, ref SmartFanConfig currentFanConfig)
        {
            bool bResult = false;
            SmartFanConfig FileFanConfig;

            if (fanControlIndex > this.FanControlCount)
            {
                return bResult;
            }

            if (currentFanConfig.SmartModeConfig.Count == 0)
            {
                return bResult;
            }

            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            
            if (!fanControlProfile.IsProfileExist(fanControlIndex))
            {
                return bResult;
            }

            //Read Profile Settings
            FileFanConfig = new SmartFanConfig();
            fanControlProfile.ReadFanConfig(fanControlIndex, ref FileFanConfig);
            // From this point a Mode mismatch alone counts as a change.
            bResult = true;

            if (currentFanConfig.Mode != FileFanConfig.Mode)
            {
                return bResult;
            }

            //Check SmartMode setting change
            bResult = false;
            // The loop runs over the file's entry count and reads the live list at the same
            // positions. The live list must therefore hold at least as many entries as the file.
            int smartGuardianFanConfigIndex;
            SmartGuardianFanConfig currentSmartGuardianFanConfig, fileSmartGuardianFanConfig;
            for (smartGuardianFanConfigIndex = 0; smartGuardianFanConfigIndex < FileFanConfig.SmartModeConfig.Count; smartGuardianFanConfigIndex++)
            {
                currentSmartGuardianFanConfig = currentFanConfig.SmartModeConfig[smartGuardianFanConfigIndex];
                fileSmartGuardianFanConfig = FileFanConfig.SmartModeConfig[smartGuardianFanConfigIndex];

                if (currentSmartGuardianFanConfig.Slope != fileSmartGuardianFanConfig.Slope)
                {
                    bResult = true;
                    break;
                }
                if (currentSmartGuardianFanConfig.StartPWM != fileSmartGuardianFanConfig.StartPWM)
                {
                    bResult = true;
                    break;
                }
                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed != 
                    fileSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
                {
                    bResult = true;
                    break;
                }
                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff != fileSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
                {
                    bResult = true;
                    break;
                }
                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart != fileSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
                {
                    bResult = true;
                    break;
                }
            }

            // Any smart-mode difference ends the check. The fixed-mode entry is compared only when
            // every smart entry matches.
            if (bResult)
            {
                return bResult;
            }

            //Check FixedMode setting change
            bResult = true;
            // bResult was preset to true, so each early return below reports a change. Reaching
            // the end means nothing compared differs.
            currentSmartGuardianFanConfig = currentFanConfig.FixedModeConfig;
            fileSmartGuardianFanConfig = FileFanConfig.FixedModeConfig;
            if (currentSmartGuardianFanConfig.Slope != fileSmartGuardianFanConfig.Slope)
            {
                return bResult;
            }
            if (currentSmartGuardianFanConfig.StartPWM != fileSmartGuardianFanConfig.StartPWM)
            {
                return bResult;
            }
            if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed !=
                fileSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
            {
                return bResult;
            }
            if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff != fileSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
            {
                return bResult;
            }
            if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart != fileSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
            {
                return bResult;
            }
            bResult = false;
            return bResult;
        }

        /// <summary>
        /// Writes one profile per fan control, from index 0 to FanControlCount-1. An exception
        /// stops the loop but leaves the profiles already written in place.
        /// </summary>
        public void CreateNewProfiles()
        {
            for (int fanControlIndex = 0; fanControlIndex < FanControlCount; fanControlIndex++)
            {
                CreateNewProfile(fanControlIndex);
            }
        }

        /// <summary>
        /// Collects the live protect values, software-monitor flag, display name and temperature
        /// input for one control, then hands them to the profile writer together.
        /// </summary>
        public void CreateNewProfile(int fanControlIndex)
        {
            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };

            // This check runs after the profile object is built. A count of zero ends in
            // ArgumentException before any hardware read.
            if (this.FanControlCount == 0)
            {
                throw new ArgumentException();
            }

            string fanControlDisplayName = string.Empty;
            FanTemperatureInput fanTemperatureInput = FanTemperatureInput.Unknown;
            bool bRequireSoftwareMonitor = false;
            SmartGuardianFanConfigCollection smartGuardianFanConfigs = new SmartGuardianFanConfigCollection();

            try
            {
                m_fanMgr.GetProtectValue(fanControlIndex, ref smartGuardianFanConfigs);
                bRequireSoftwareMonitor = m_fanMgr.IsRequireSoftwareMonitor(fanControlIndex);
                m_fanMgr.GetFanControlDisplayName(fanControlIndex, out fanControlDisplayName);
                m_fanMgr.GetTemperatureInputSelection(fanControlIndex, ref fanTemperatureInput);

                fanControlProfile.CreateNewProfile(fanControlIndex,
                                        bRequireSoftwareMonitor,
                                        fanControlDisplayName,
                                        fanTemperatureInput,
                                        ref smartGuardianFanConfigs);

            }
            catch (Exception ex)
            {
                // Logs the message to the console, then rethrows the original exception.
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
        }

        public void GetProfileLastWriteTime(int fanControlIndex, out DateTime lastWriteTime)
        {
            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            fanControlProfile.GetLastWriteTime(fanControlIndex, out lastWriteTime);
        }

        public void ReadFanConfigFromProfile(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            fanControlProfile.ReadFanConfig(fanControlIndex, ref pFanConfig);
        }

        /// <summary>
        /// Overwrites the caller's SwHardwareMonitor with the manager's answer before writing. The
        /// stored flag therefore reflects the hardware, and the caller sees the change through the
        /// ref parameter.
        /// </summary>
        public void WriteFanConfigInProfile(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            pFanConfig.SwHardwareMonitor = m_fanMgr.IsRequireSoftwareMonitor(fanControlIndex);

            FanControlProfileEx fanControlProfile = new FanControlProfileEx()
            {
                FanControlCount = this.FanControlCount,
            };
            fanControlProfile.WriteFanConfig(fanControlIndex, ref pFanConfig);
        }
        #endregion

        #region IFanCalibrate members =============================================
        /// <summary>
        /// The calibration file class decides the result: true only when every control has a file.
        /// </summary>
        public bool IsCalibrateFileExist()
        {
            FanControlCalibrateFile fanControlCalibrateFile = new FanControlCalibrateFile()
            {
                FanControlCount = this.FanControlCount,
            };
            return fanControlCalibrateFile.IsCalibrateFileExist();
        }

        public bool IsCalibrateFileExist(int fanControlIndex)
        {
            FanControlCalibrateFile fanControlCalibrateFile = new FanControlCalibrateFile()
            {
                FanControlCount = this.FanControlCount,
            };
            return fanControlCalibrateFile.IsCalibrateFileExist(fanControlIndex);
        }

        /// <summary>
        /// Any read failure is turned into FileNotFoundException. If a file exists but could not be
        /// read, it is deleted first, so the next read of that index also finds no file.
        /// </summary>
        public void ReadCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            FanControlCalibrateFile fanControlCalibrateFile = new FanControlCalibrateFile();
            try
            {
                // The count is set inside the try, before the read. If the read failed because the
                // index is out of range, the existence check in the handler throws
                // IndexOutOfRangeException, and that exception escapes instead of
                // FileNotFoundException.
                fanControlCalibrateFile.FanControlCount = this.FanControlCount;
                fanControlCalibrateFile.ReadCalibrateData(fanControlIndex, ref pFanSpeedDatas);
            }
            catch (Exception)
            {
                if (fanControlCalibrateFile.IsCalibrateFileExist(fanControlIndex))
                {
                    fanControlCalibrateFile.DeleteCalibrateData(fanControlIndex);
                }
                // The original exception is dropped, so callers see only FileNotFoundException.
                throw new FileNotFoundException();
            }
        }

        /// <summary>
        /// The file class throws on empty data, on a control count of zero, or on an index at or
        /// above the count.
        /// </summary>
        public void WriteCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            FanControlCalibrateFile fanControlCalibrateFile = new FanControlCalibrateFile()
            {
                FanControlCount = this.FanControlCount,
            };
            fanControlCalibrateFile.WriteCalibrateData(fanControlIndex, ref pFanSpeedDatas);
        }

        public void DeleteCalibrateData(int fanControlIndex)
        {
            FanControlCalibrateFile fanControlCalibrateFile = new FanControlCalibrateFile()
            {
                FanControlCount = this.FanControlCount,
            };
            fanControlCalibrateFile.DeleteCalibrateData(fanControlIndex);
        }
        #endregion                                                                                    



        #region --- Private methods ------------------------------------------
        /// <summary>
        /// Sets ProductName before choosing a manager. Any vendor other than Intel takes the AMD
        /// path.
        /// </summary>
        private void InitObjects(string productName)
        {
            this.ProductName = productName;

            // This temporary CPU object is used only for the vendor test. The chosen init method
            // then creates its own vendor-specific CPU object.
            GenericCPU cpuObj = new GenericCPU();
            if (cpuObj.Vendor == ProcessorFamilyVendor.Intel)
            {
                InitIntelObjects();
            }
            else
            {
                InitAmdObjects();
            }
        }

        /// <summary>
        /// For a processor signature at or above 0x306C0, asks the smart-fan wrapper for a group
        /// number. A group number of 0 gives FanRegulatorEx, and any other value gives
        /// FanRegulatorEx2 built with that number as the board id. Lower signatures get
        /// FanRegulator.
        /// </summary>
        private void InitIntelObjects()
        {
            IntelCPU cpu;
            uint fanControlGroupNumbers = 0;

            try
            {
                m_processorInfo = new IntelCPU();
                // The as cast cannot yield null here, because m_processorInfo was just assigned an
                // IntelCPU.
                cpu = m_processorInfo as IntelCPU;

                if (cpu.ProcessorSignature >= 0x306C0)
                {
                    if (m_smartFanMgr == null)
                    {
                        m_smartFanMgr = new EasySmartFanComWrapper();
                    }

                    m_smartFanMgr.GetGroupNumber(out fanControlGroupNumbers);
                    // HealthId is set even when the group number is 0.
                    this.HealthId = (MotherboardHealthIdentification)fanControlGroupNumbers;

                    if (fanControlGroupNumbers == 0)
                    {
                        m_fanMgr = new FanRegulatorEx();
                    }
                    else
                    {
                        m_fanMgr = new FanRegulatorEx2((MotherboardHealthIdentification)fanControlGroupNumbers);
                    }
                }
                else
                {
                    m_fanMgr = new FanRegulator();
                }
                // Runs after each of the three Intel manager choices.
                m_fanMgr.UsingExtendedTemperature = false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This path makes no signature or group-number check. HealthId stays unset and
        /// UsingExtendedTemperature keeps the manager's own value.
        /// </summary>
        private void InitAmdObjects()
        {
            try
            {
                m_processorInfo = new AmdCPU();
                m_fanMgr = new FanRegulatorEx3();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
