/*
 * Keeps a two-entry fan curve per fan control in <working directory>\Profile\FanConfig<N>.xml,
 * using SmartGuardianFanConfigFile. CreateNewProfiles makes S1 a copy of each input config and
 * derives S2 as a flat segment (slope 0). S2 starts at S1's full-speed temperature, at the PWM
 * that S1 reaches there. WriteFanConfig stores the pair in S1, S2 order and ReadFanConfig maps
 * entry 0 to S1 and entry 1 to S2, so both depend on that order. Resolving a path creates the
 * hidden Profile folder if it is missing.
 */
using System;
using System.Linq;
using System.IO;

using Norrano.VeldeNo.SystemManagement;
using Norrano.SystemManagement;
using Norrano.VeldeNo.Sensor;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// SmartGuardianFanConfig pairs stored in the Profile folder named FanConfigN.xml
    /// </summary>
    internal class FanControlProfile
    {
        #region Constant definition ======================================
        /// <summary>
        /// Entries per profile. ReadFanConfig ignores files with fewer entries and reads only the
        /// first two.
        /// </summary>
        private const int               MAX_SLOPE_COUNT             = 2;

        private const string            STR_PROFILE_FOLDER_NAME     = "Profile";
        private const string            STR_FAN_PROFILE_EXTENSION_NAME   = "xml";
        private const string            STR_FAN_PROFILE_PREFIX_NAME      = "FanConfig";
        #endregion

        #region Attributes ==============================================
        /// <summary>
        /// Only the IsProfileExist methods compare an index with this count. CreateNewProfiles
        /// checks only that it is nonzero, and the write, read and last-write-time methods do not
        /// use it.
        /// </summary>
        public int FanControlCount
        {
            get;
            set;
        }
        #endregion

        #region Public methods =========================================
        /// <summary>
        /// True only when every control has a profile file, stopping at the first missing index. It
        /// throws when the count is 0.
        /// </summary>
        public bool IsProfileExist()
        {
            bool bResult = false;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }

            for (int fanControlIndex = 0; fanControlIndex < FanControlCount; fanControlIndex++)
            {
                bResult = IsProfileExist(fanControlIndex);
                if (!bResult)
                {
                    break;
                }
            }
            return bResult;
        }

        public bool IsProfileExist(int fanControlIndex)
        {
            string filePath = string.Empty;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            RetrieveProfileFilePath(fanControlIndex, out filePath);
            return File.Exists(filePath);                

        }

        /// <summary>
        /// Writes one profile per input config, using the config's position as the control index,
        /// so the first config goes to FanConfig0.xml. How many files are written follows
        /// fanConfigs.Count, not FanControlCount.
        /// </summary>
        public void CreateNewProfiles(ref SmartGuardianFanConfigCollection fanConfigs)
        {
            int i = 0;
            // The same two objects are refilled on each pass, and every field set below is set
            // again on every pass. Values from one control do not carry over to the next.
            SmartGuardianFanConfig      fanConfigS1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig      fanConfigS2 = new SmartGuardianFanConfig();

            if (FanControlCount == 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (fanConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                double startPwmInS2;
                foreach (SmartGuardianFanConfig fanConfig in fanConfigs)
                {
                    fanConfigS1.TemperatureLimitValueOfFanOff = fanConfig.TemperatureLimitValueOfFanOff;
                    fanConfigS1.TemperatureLimitValueOfFanStart = fanConfig.TemperatureLimitValueOfFanStart;
                    fanConfigS1.TemperatureLimitValueOfFanFullSpeed = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                    fanConfigS1.StartPWM = fanConfig.StartPWM;
                    fanConfigS1.Slope = fanConfig.Slope;
                    fanConfigS1.DeltaTemperature = fanConfig.DeltaTemperature;
                    fanConfigS1.TargetZoneBoundary = fanConfig.TargetZoneBoundary;

                    fanConfigS2.TemperatureLimitValueOfFanOff = fanConfig.TemperatureLimitValueOfFanOff;
                    // S2 begins where S1 reaches full speed. Both its start and full-speed
                    // temperatures are the input's full-speed temperature.
                    fanConfigS2.TemperatureLimitValueOfFanStart = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                    fanConfigS2.TemperatureLimitValueOfFanFullSpeed = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                    // A slope of 0 keeps S2 at one PWM level across its range.
                    fanConfigS2.Slope = 0;
                    fanConfigS2.DeltaTemperature = fanConfig.DeltaTemperature;
                    fanConfigS2.TargetZoneBoundary = fanConfig.TargetZoneBoundary;

                    // S2's PWM is the level S1 reaches at full speed. Example: slope 2, start 40,
                    // full speed 70, StartPWM 60 gives 2*(70-40)+60 = 120. Values above 255 are
                    // held at 255 before the byte cast.
                    startPwmInS2 = (fanConfig.Slope) * (fanConfig.TemperatureLimitValueOfFanFullSpeed - fanConfig.TemperatureLimitValueOfFanStart)
                                	+ fanConfig.StartPWM;
                    // Math.Round uses its default midpoint-to-even rule: 120.5 becomes 120 and
                    // 121.5 becomes 122.
                    fanConfigS2.StartPWM = (byte)Math.Round(Math.Min(startPwmInS2, byte.MaxValue));

                    // Each pair is written before the next config is processed. A failure partway
                    // leaves the earlier files already updated.
                    WriteFanConfig(i, ref fanConfigS1, ref fanConfigS2);
                    ++i;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes no range check on the index. It throws FileNotFoundException when the file is
        /// missing, after the path lookup may already have created the Profile folder.
        /// </summary>
        public void GetLastWriteTime(int fanControlIndex, out DateTime lastWriteTime)
        {
            string filePath = string.Empty;

            RetrieveProfileFilePath(fanControlIndex, out filePath);
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            lastWriteTime = File.GetLastWriteTime(filePath);
        }

        /// <summary>
        /// Stores S1 then S2 as a two-entry collection. ReadFanConfig relies on this order.
        /// </summary>
        public void WriteFanConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            SmartGuardianFanConfigCollection smartGuardianFanConfigs = new SmartGuardianFanConfigCollection();
            string              filePath = string.Empty;

            try
            {
                smartGuardianFanConfigs.Add(fanConfigS1);
                smartGuardianFanConfigs.Add(fanConfigS2);

                RetrieveProfileFilePath(fanControlIndex, out filePath);

                SmartGuardianFanConfigFile  fanConfigFile = new SmartGuardianFanConfigFile(filePath);
                fanConfigFile.Write(ref smartGuardianFanConfigs);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills S1 from the first stored entry and S2 from the second. When the file holds fewer
        /// than two entries, both are left exactly as passed in and no error is raised, so
        /// unchanged values are the only sign.
        /// </summary>
        public void ReadFanConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            SmartGuardianFanConfigCollection smartGuardianFanConfigs = new SmartGuardianFanConfigCollection();
            string                      filePath = string.Empty;
            int                         readIndex = 0;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out filePath);

                SmartGuardianFanConfigFile  fanConfigFile = new SmartGuardianFanConfigFile(filePath);
                fanConfigFile.Read(ref smartGuardianFanConfigs);
                if (smartGuardianFanConfigs.Count < MAX_SLOPE_COUNT)
                {
                    return;
                }

                foreach (SmartGuardianFanConfig sondsFanConfig in smartGuardianFanConfigs)
                {
                    if (readIndex == 0)
                    {
                        fanConfigS1.TemperatureLimitValueOfFanOff = sondsFanConfig.TemperatureLimitValueOfFanOff;
                        fanConfigS1.TemperatureLimitValueOfFanStart = sondsFanConfig.TemperatureLimitValueOfFanStart;
                        fanConfigS1.TemperatureLimitValueOfFanFullSpeed = sondsFanConfig.TemperatureLimitValueOfFanFullSpeed;
                        fanConfigS1.StartPWM = sondsFanConfig.StartPWM;
                        fanConfigS1.Slope = sondsFanConfig.Slope;
                        fanConfigS1.DeltaTemperature = sondsFanConfig.DeltaTemperature;
                        fanConfigS1.TargetZoneBoundary = sondsFanConfig.TargetZoneBoundary;
                    }
                    else if (readIndex == 1)
                    {
                        fanConfigS2.TemperatureLimitValueOfFanOff = sondsFanConfig.TemperatureLimitValueOfFanOff;
                        fanConfigS2.TemperatureLimitValueOfFanStart = sondsFanConfig.TemperatureLimitValueOfFanStart;
                        fanConfigS2.TemperatureLimitValueOfFanFullSpeed = sondsFanConfig.TemperatureLimitValueOfFanFullSpeed;
                        fanConfigS2.StartPWM = sondsFanConfig.StartPWM;
                        fanConfigS2.Slope = sondsFanConfig.Slope;
                        fanConfigS2.DeltaTemperature = sondsFanConfig.DeltaTemperature;
                        fanConfigS2.TargetZoneBoundary = sondsFanConfig.TargetZoneBoundary;
                    }

                    readIndex++;
                    // Stops after two entries. Any further entries in the file are ignored.
                    if (readIndex >= MAX_SLOPE_COUNT)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private methods ========================================
        /// <summary>
        /// Same folder scheme as the calibration file class, but with the FanConfig prefix.
        /// Example: index 1 gives &lt;working directory&gt;\Profile\FanConfig1.xml. Creates and
        /// logs the hidden Profile folder when it is missing.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string currentDirectory = string.Empty;
            string profilePath = string.Empty;
            string fileName = string.Empty;

            pProfileFilePath = string.Empty;

            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            profilePath = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
            if (!Directory.Exists(profilePath))
            {
                DirectoryInfo di = Directory.CreateDirectory(profilePath);
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilePath));
            }

            fileName = string.Format("{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(profilePath, fileName);
        }

        /// <summary>
        /// Returns the folder path without checking for or creating the folder.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string currentDirectory = string.Empty;

            pProfilePath = string.Empty;

            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
        }
        #endregion
    }
}
