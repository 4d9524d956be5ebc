/*
 * Manages the same per-fan FanConfig{index}.xml files in the hidden Profile folder, but stores one
 * SmartFanConfig per fan. That object carries a title, control settings, every curve segment and a
 * fixed-mode segment. CreateNewProfile assembles the object, and WriteFanConfig and ReadFanConfig
 * pass it to SmartFanConfigFile. Unlike FanControlProfile, the existence checks return false
 * instead of throwing when FanControlCount is zero or an index is too high. Both classes map an
 * index to the same path, so for a given fan they read and write the same file.
 */
using System;
using System.IO;

using Norrano.SystemManagement;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Contains methods for operating a <paramref name="FanControl"/>'s user/default profiles.
    /// </summary>
    class FanControlProfileEx
    {
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";

        public Int32 FanControlCount { get; set; }

        /// <summary>
        /// Returns true only when every index from 0 to FanControlCount - 1 has a file. Zero fans
        /// gives false, and the loop stops at the first missing file.
        /// </summary>
        public bool IsProfileExist()
        {
            bool isExist = false;

            if (FanControlCount == 0) { return isExist; }

            for (int i = 0; i < FanControlCount; i++)
            {
                isExist = IsProfileExist(i);
                if(isExist == false)
                { break; }
            }

            return isExist;
        }

        /// <summary>
        /// An index at or above FanControlCount gives false instead of an exception. Otherwise the
        /// result is whether the resolved file exists.
        /// </summary>
        public bool IsProfileExist(int fanControlIndex)
        {
            string profileFilePath = string.Empty;

            if (FanControlCount == 0) { return false; }

            if (fanControlIndex >= FanControlCount) { return false; }

            RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

            return File.Exists(profileFilePath);
        }

        /// <summary>
        /// Applies default settings: the title "Fan " plus the index (index 0 gives "Fan 0"),
        /// software hardware monitoring on, voltage control mode, and the SYSTEM temperature input.
        /// </summary>
        public void CreateNewProfile(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            string title = string.Format("Fan {0}", fanControlIndex);

            CreateNewProfile(fanControlIndex, true, title, FanSpeedControlModes.Voltage, FanTemperatureInput.SYSTEM, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Checks that the fan count is nonzero, that the index is in range and that at least one
        /// segment is given. It then builds a smart-mode SmartFanConfig and writes it to that fan's
        /// file.
        /// </summary>
        public void CreateNewProfile(int fanControlIndex, bool bSwHardwareMonitor, string fanControlTitle, FanSpeedControlModes controlMode, FanTemperatureInput temperatureInputSelection, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            SmartFanConfig fanConfig = null;

            if (FanControlCount == 0) 
            { throw new ArgumentOutOfRangeException(); }

            // Indexes below 0 or at or above FanControlCount are rejected.
            if (fanControlIndex < 0 || fanControlIndex >= FanControlCount)
            { throw new ArgumentOutOfRangeException(); }

            if (smartGuardianFanConfigs.Count == 0) 
            { throw new ArgumentException(); }

            try
            {
                fanConfig = new SmartFanConfig();

                fanConfig.Title = fanControlTitle;
                fanConfig.ControlMode = controlMode;
                fanConfig.TemperatureInput = temperatureInputSelection;
                fanConfig.Mode = FanConfigMode.SmartFanMode;
                fanConfig.SwHardwareMonitor = bSwHardwareMonitor;

                fanConfig.SmartModeConfig = new SmartGuardianFanConfigCollection();
                fanConfig.FixedModeConfig = new SmartGuardianFanConfig();

                // Every segment is added to SmartModeConfig in the given order, so the stored
                // smart curve keeps the caller's segment count and order.
                foreach (SmartGuardianFanConfig smartGuardianFanConfig in smartGuardianFanConfigs)
                {
                    fanConfig.SmartModeConfig.Add(smartGuardianFanConfig);
                }

                // The fixed-mode segment takes StartPWM, DeltaTemperature and TargetZoneBoundary
                // from the first segment, while its three temperature limits are set to 0, 70 and
                // 72.
                SmartGuardianFanConfig config = smartGuardianFanConfigs[0];

                fanConfig.FixedModeConfig.TemperatureLimitValueOfFanOff = 0;
                fanConfig.FixedModeConfig.TemperatureLimitValueOfFanStart = 70;
                fanConfig.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = 72;
                fanConfig.FixedModeConfig.StartPWM = config.StartPWM;
                // Slope becomes 0 or 1: a first segment with slope 2.83 gives 1, and one with
                // slope 0 keeps 0.
                fanConfig.FixedModeConfig.Slope = (config.Slope == 0 ? 0 : 1);
                fanConfig.FixedModeConfig.DeltaTemperature = config.DeltaTemperature;
                fanConfig.FixedModeConfig.TargetZoneBoundary = config.TargetZoneBoundary;

                WriteFanConfig(fanControlIndex, ref fanConfig);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Throws FileNotFoundException when the fan's file is absent; otherwise returns its last
        /// write time in local time. Resolving the path may create the Profile folder.
        /// </summary>
        public void GetLastWriteTime(int fanControlIndex, out DateTime lastWriteTime)
        {
            string profilePath = string.Empty;

            RetrieveProfileFilePath(fanControlIndex, out profilePath);

            if (File.Exists(profilePath) == false)
            {
                throw new FileNotFoundException();
            }

            lastWriteTime = File.GetLastWriteTime(profilePath);
        }

        /// <summary>
        /// Writes the whole SmartFanConfig to the fan's file. Exceptions from resolving the path or
        /// from the write are rethrown unchanged.
        /// </summary>
        public void WriteFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string profileFilePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                SmartFanConfigFile fanConfigFIle = new SmartFanConfigFile(profileFilePath);
                fanConfigFIle.Write(ref pFanConfig);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Loads the fan's file into pFanConfig through SmartFanConfigFile.Read, and failures reach
        /// the caller.
        /// </summary>
        public void ReadFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string profileFilePath = string.Empty;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                SmartFanConfigFile fanConfigFile = new SmartFanConfigFile(profileFilePath);
                fanConfigFile.Read(ref pFanConfig);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Returns the path FanConfig{index}.xml in the Profile folder, for example FanConfig1.xml
        /// for index 1. If the folder does not exist, it is created and hidden first.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string profilePath = string.Empty;
            string profilefolderPath = string.Empty;
            string profilename = string.Empty;

            pProfileFilePath = string.Empty;

            profilePath = WorkingDirectory.GetCurrentDirectory(true);
    
            profilefolderPath = Path.Combine(profilePath, STR_PROFILE_FOLDER_NAME);
            if(Directory.Exists(profilefolderPath) == false)
            {
                DirectoryInfo di = Directory.CreateDirectory(profilefolderPath);
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilefolderPath));
            }

            profilename = string.Format("{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);

            pProfileFilePath = Path.Combine(profilefolderPath, profilename);
        }

        /// <summary>
        /// Returns the Profile folder path without checking for it or creating it.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string profilePath = string.Empty;

            pProfilePath = string.Empty;

            profilePath = WorkingDirectory.GetCurrentDirectory(true);

            pProfilePath = Path.Combine(profilePath, STR_PROFILE_FOLDER_NAME);
        }
    }
}
