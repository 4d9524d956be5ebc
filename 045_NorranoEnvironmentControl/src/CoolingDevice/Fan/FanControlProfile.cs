/*
 * Stores and reads per-fan two-segment curve profiles as XML files in a hidden Profile folder
 * under the directory returned by WorkingDirectory.GetCurrentDirectory(true). Every public
 * operation finds its file through RetrieveProfileFilePath, so index n maps to FanConfig{n}.xml.
 * The folder is created on first use, even by a plain existence check. CreateNewProfiles turns
 * each incoming segment into a first segment plus a zero-slope second segment and passes both to
 * WriteFanConfig. ReadFanConfig reverses this by taking the first two stored entries in order.
 * FanControlCount must be set before the existence checks and CreateNewProfiles, which throw while
 * it is zero.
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
    class FanControlProfile
    {
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";

        /// <summary>
        /// Number of curve segments stored per profile file. ReadFanConfig needs at least this many
        /// entries and copies no more than this many.
        /// </summary>
        const int MAX_SLOPE_COUNT = 2;

        /// <summary>
        /// Number of fans. IsProfileExist and CreateNewProfiles throw while it is zero, and
        /// IsProfileExist(int) also rejects indexes at or above it.
        /// </summary>
        public Int32 FanControlCount { get; set; }

        /// <summary>
        /// Returns true only when a file exists for every index from 0 to FanControlCount - 1. The
        /// loop stops at the first missing file, so the result is that file's false.
        /// </summary>
        public bool IsProfileExist()
        {
            bool isExist = false;

            if(FanControlCount == 0)
            { throw new IndexOutOfRangeException(); }

            for(int i = 0; i < FanControlCount; i++)
            {
                isExist = IsProfileExist(i);
                if(isExist == false)
                { break; }
            }

            return isExist;
        }

        /// <summary>
        /// Checks one fan's profile file. An index at or above FanControlCount throws
        /// IndexOutOfRangeException, and resolving the path may create the Profile folder as a side
        /// effect.
        /// </summary>
        public bool IsProfileExist(int fanControlIndex)
        {
            string profileFilePath = string.Empty;

            if(FanControlCount == 0)
            { throw new IndexOutOfRangeException(); }

            if(fanControlIndex >= FanControlCount)
            { throw new IndexOutOfRangeException(); }

            RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

            return File.Exists(profileFilePath);
        }

        /// <summary>
        /// Writes one profile per element of fanConfigs and uses the element's position as the fan
        /// index. The first element goes to FanConfig0.xml, the second to FanConfig1.xml, and so
        /// on.
        /// </summary>
        public void CreateNewProfiles(ref SmartGuardianFanConfigCollection fanConfigs)
        {
            int fanControlIndex = 0;
            // Both segment objects are reused on every pass. Each pass sets all seven fields of
            // both objects and writes them before the next pass overwrites them.
            SmartGuardianFanConfig fanConfigS1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig fanConfigS2 = new SmartGuardianFanConfig();

            if (FanControlCount == 0) { throw new ArgumentOutOfRangeException(); }
            // An empty collection is rejected, so a call that completes without an exception has
            // written at least one profile.
            if (fanConfigs.Count == 0) { throw new ArgumentException(); }
            try
            {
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
                    // The second segment starts at the first segment's full-speed temperature and
                    // has slope 0.
                    fanConfigS2.TemperatureLimitValueOfFanStart = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                    fanConfigS2.TemperatureLimitValueOfFanFullSpeed = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                    fanConfigS2.Slope = 0;
                    fanConfigS2.DeltaTemperature = fanConfig.DeltaTemperature;
                    fanConfigS2.TargetZoneBoundary = fanConfig.TargetZoneBoundary;

                    // The second segment's start PWM is the first segment's value at its
                    // full-speed temperature. For Slope 1.7, start 20, full speed 50 and StartPWM
                    // 77 this gives 1.7 × 30 + 77 = 128. Math.Round here uses banker's rounding,
                    // so both 127.5 and 128.5 become 128.
                    double d = fanConfig.Slope * (fanConfig.TemperatureLimitValueOfFanFullSpeed - fanConfig.TemperatureLimitValueOfFanStart) + fanConfig.StartPWM;
                    // A computed value above 255 is clamped to 255 before the cast to byte.
                    fanConfigS2.StartPWM = (byte)Math.Min(255.0, Math.Round(d));


                    // The pair is written in S1, S2 order, which is the order ReadFanConfig relies
                    // on when it maps stored entries back.
                    WriteFanConfig(fanControlIndex, ref fanConfigS1, ref fanConfigS2);

                    fanControlIndex ++;
                }
            }
            catch
            { throw; }
         }

        /// <summary>
        /// Resolves the fan's file, creating the Profile folder if needed, and returns its last
        /// write time in local time. A missing file throws FileNotFoundException.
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
        /// Packs the two segments into a new collection and writes it to the fan's file through
        /// SmartGuardianFanConfigFile. The catch block rethrows, so any failure reaches the caller
        /// unchanged.
        /// </summary>
        public void WriteFanConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            SmartGuardianFanConfigCollection fanConfigs = new SmartGuardianFanConfigCollection();
            string profileFilePath = string.Empty;

            try
            {
                fanConfigs.Add(fanConfigS1);
                fanConfigs.Add(fanConfigS2);

                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                SmartGuardianFanConfigFile fanConfigFIle = new SmartGuardianFanConfigFile(profileFilePath);
                fanConfigFIle.Write(ref fanConfigs);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Fills the caller's two segment objects field by field from the fan's file instead of
        /// replacing them.
        /// </summary>
        public void ReadFanConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            SmartGuardianFanConfigCollection fanConfigs = new SmartGuardianFanConfigCollection();
            string profileFilePath = string.Empty;
            int configIndex = 0;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                SmartGuardianFanConfigFile fanConfigFile = new SmartGuardianFanConfigFile(profileFilePath);
                fanConfigFile.Read(ref fanConfigs);

                // A file with fewer than two entries returns early, with no error, and leaves both
                // objects as the caller passed them.
                if (fanConfigs.Count < MAX_SLOPE_COUNT) { return; }

                foreach (SmartGuardianFanConfig fanConfig in fanConfigs)
                {
                    if (configIndex == 0)
                    {
                        fanConfigS1.TemperatureLimitValueOfFanOff = fanConfig.TemperatureLimitValueOfFanOff;
                        fanConfigS1.TemperatureLimitValueOfFanStart = fanConfig.TemperatureLimitValueOfFanStart;
                        fanConfigS1.TemperatureLimitValueOfFanFullSpeed = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                        fanConfigS1.StartPWM = fanConfig.StartPWM;
                        fanConfigS1.Slope = fanConfig.Slope;
                        fanConfigS1.DeltaTemperature = fanConfig.DeltaTemperature;
                        fanConfigS1.TargetZoneBoundary = fanConfig.TargetZoneBoundary;

                    }
                    else if (configIndex == 1)
                    {
                        fanConfigS2.TemperatureLimitValueOfFanOff = fanConfig.TemperatureLimitValueOfFanOff;
                        fanConfigS2.TemperatureLimitValueOfFanStart = fanConfig.TemperatureLimitValueOfFanStart;
                        fanConfigS2.TemperatureLimitValueOfFanFullSpeed = fanConfig.TemperatureLimitValueOfFanFullSpeed;
                        fanConfigS2.StartPWM = fanConfig.StartPWM;
                        fanConfigS2.Slope = fanConfig.Slope;
                        fanConfigS2.DeltaTemperature = fanConfig.DeltaTemperature;
                        fanConfigS2.TargetZoneBoundary = fanConfig.TargetZoneBoundary;
                    }
                
                    configIndex ++;
                    // Entries beyond the second are ignored.
                    if(configIndex >= MAX_SLOPE_COUNT)
                    { break; }
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Builds the full path for one fan's profile; for index 2 the file name is FanConfig2.xml
        /// inside the Profile folder. If the folder is absent, it is created, marked hidden, and a
        /// creation message is written to the console.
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
        /// Returns the same Profile folder path that RetrieveProfileFilePath uses, but neither
        /// checks for the folder nor creates it.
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
