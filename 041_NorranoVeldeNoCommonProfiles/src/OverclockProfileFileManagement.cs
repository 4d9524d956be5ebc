/*
 * Keeps a fixed set of numbered overclock profiles as XML files in a hidden Profile folder under
 * the application data path, and moves settings between those files and the caller. Every indexed
 * operation goes through RetrieveProfileFilePath, which turns an index into a file name such as
 * ocProfile1.xml and creates the folder if it is missing. Reads go through an
 * OverclockProfileDataFile, and the tuning overloads also pass through TuningConfigDataConverter.
 * Writes run the converter the other way, write the file, and then record the index and path in
 * XmlProfileIndexRegistry so GetCurrentProfileIndex can look them up later. One shared
 * OverclockProfileDataFile is retargeted by writes and by both file checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using Norrano.VeldeNo.Common;
using Common = Norrano.VeldeNo.Common;
using Norrano.App.DataPath;

namespace Norrano.VeldeNo.Common.Profiles
{
	/// <summary>
	/// Public entry point for profile files. Callers work with indices from StartIndex to MaxCount,
	/// but the path lookup enforces the fixed range 1 to 2 from the constants below.
	/// </summary>
	public class OverclockProfileFileManagement
    {
        #region constant definitions
        /// <summary>
        /// Highest valid profile index. Together with VAL_IDX_OC_START_PROFILE it gives exactly two
        /// profile slots, 1 and 2.
        /// </summary>
        private const int VAL_MAX_OC_PROFILE       = 2;
        /// <summary>
        /// Index reported by GetCurrentProfileIndex when no usable current profile can be found. It
        /// lies below the start index, so it never names a real file.
        /// </summary>
        private const int VAL_IDX_OC_UNKNOW_PROFILE = 0;
        private const int VAL_IDX_OC_START_PROFILE = 1;
        private const string STR_DEFAULT_ROOT_FOLDER = "VeldeNo";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";

        private const string STR_PROFILE_EXTENSION_NAME = "xml";
        /// <summary>
        /// Prefix and extension are joined with the index. Index 2 becomes "ocProfile2.xml".
        /// </summary>
        private const string STR_PROFILE_PREFIX_NAME = "ocProfile";

 
        #endregion

        /// <summary>
        /// Shared reader/writer used by the three-list-type WriteConfig, CheckProfileExist and
        /// CheckProfileCorrectFormat. Each of them sets FilePath immediately before use, so none
        /// relies on a path left by an earlier call.
        /// </summary>
        private OverclockProfileDataFile m_profileCreater;
		

        /// <summary>
        /// Starts with indices 1..2 and a profile directory of the AppDataLocation data folder plus
        /// "Profile". The directory is not created here; RetrieveProfileFilePath creates it on
        /// first use.
        /// </summary>
        public OverclockProfileFileManagement()
        {
            this.MaxCount = VAL_MAX_OC_PROFILE;
            this.StartIndex = VAL_IDX_OC_START_PROFILE;

			string dataFolder;
            AppDataLocation appDataLocation = new AppDataLocation();

            appDataLocation.GetPath(out dataFolder);
            string profileFolder = Path.Combine(dataFolder, STR_PROFILE_FOLDER_NAME);

            this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            this.ProfileDirectory = profileFolder;

            m_profileCreater = new OverclockProfileDataFile();
        }

        /// <summary>
        /// First valid profile index. Only this class or a subclass can change it.
        /// </summary>
        public int StartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Last index walked by the looping methods. It is publicly settable, but
        /// RetrieveProfileFilePath still rejects any index above 2, so raising it past 2 makes
        /// those loops reach an index that throws or is reported as failing.
        /// </summary>
        public int MaxCount
        {
            get;
            set;
        }

        public string ProfileFolderName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Folder holding the profile files. It can be replaced after construction, and every later
        /// path lookup uses the new value.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true only if every profile from StartIndex to MaxCount exists and parses. It
        /// stops at the first failure. If StartIndex exceeds MaxCount the loop never runs and the
        /// result is false.
        /// </summary>
        public bool IsExist()
        {
            bool existStatus = false;

            for (int pCount = StartIndex; pCount <= MaxCount; pCount++)
            {
                existStatus = CheckProfileExist(pCount);

                if(!existStatus)
                    break;
            }

            return existStatus;
        }

        /// <summary>
        /// Single-index form of the check. Out-of-range indices return false rather than throwing,
        /// because CheckProfileExist catches the exception.
        /// </summary>
        public bool IsExist(int profileIndex)
        {
            return CheckProfileExist(profileIndex);
        }

        /// <summary>
        /// Removes every profile file in range. Each Delete(int) call ignores missing files and
        /// delete failures, so one failure does not stop the rest.
        /// </summary>
        public void Delete()
        {
            for (int pCount = StartIndex; pCount <= MaxCount; pCount++)
            {
                this.Delete(pCount);
            }
        }

        /// <summary>
        /// Best-effort removal. An out-of-range index, a missing file or a failing File.Delete all
        /// return silently without any signal to the caller.
        /// </summary>
        public void Delete(int profileIndex)
        {
            if (profileIndex < StartIndex)
                return;

            if (profileIndex > MaxCount)
                return;

            string profileFilePath;
            this.RetrieveProfileFilePath(profileIndex, out profileFilePath);

            if (string.IsNullOrEmpty(profileFilePath))
                return;

            if (!File.Exists(profileFilePath))
                return;

            try
            {
                File.Delete(profileFilePath);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Asks the registry for the stored index and file name and resolves the name against
        /// ProfileDirectory. If the registry holds an absolute path, Path.Combine returns that path
        /// unchanged. Any failure, or a file that does not exist, yields VAL_IDX_OC_UNKNOW_PROFILE
        /// (0).
        /// </summary>
        public void GetCurrentProfileIndex(out int profileIndex)
        {
            XmlProfileIndexRegistry registryMgr = new XmlProfileIndexRegistry();
            OverclockProfileDataFile ocDataCtrl = new OverclockProfileDataFile();

            string profileFileName = string.Empty;
            string profileFilePath = string.Empty;
            string tempProfileDirectory = string.Empty;

            try
            {
                // Set first so that profileIndex is definitely assigned on every path, including
                // the catch block.
                profileIndex = VAL_IDX_OC_UNKNOW_PROFILE;

                registryMgr.GetProfileIndexForOverclock(out profileIndex ,out profileFileName);
                profileFilePath = Path.Combine(this.ProfileDirectory, profileFileName);

                ocDataCtrl.FilePath = profileFilePath;

                // The registry entry alone is not trusted. A recorded profile whose file has since
                // been removed is reported as unknown.
                if (!ocDataCtrl.Exists)
                    profileIndex = VAL_IDX_OC_UNKNOW_PROFILE;
            }
            catch //filter all exception
            {
                profileIndex = VAL_IDX_OC_UNKNOW_PROFILE;
            }
        }

        /// <summary>
        /// Index-based read into raw profile lists. The index is mapped to a path and the path
        /// overload is called. An index outside 1..2 throws IndexOutOfRangeException from the path
        /// lookup, and the empty-path return is a guard that the lookup never triggers, since it
        /// always returns a path or throws.
        /// </summary>
        public void ReadConfig(int profileIndex, 
                                ref List<OverclockProfileData> pCoresDatas,
                                ref List<OverclockProfileData> pFrequencyDatas,
                                ref List<OverclockProfileData> pGraphicDatas,
                                ref List<OverclockProfileData> pVoltageDatas,
                                ref List<OverclockProfileData> pPowerLimitDatas,
                                bool bIgnoreCompatibleCheck,
                                out bool pbCompatibleProfile )
        {
            try
            {
                pbCompatibleProfile = false;
                string configFile;

                RetrieveProfileFilePath(profileIndex, out configFile);

                if (string.IsNullOrEmpty(configFile))
                    return;

                this.ReadConfig(configFile, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Raw read from an explicit path. A null or empty path throws ArgumentException and a
        /// missing file throws FileNotFoundException. All five lists must be non-null, because
        /// their Count is read before reading the file.
        /// </summary>
        public void ReadConfig(String xmlFilePath, 
                                ref List<OverclockProfileData> pCoresDatas,
                                ref List<OverclockProfileData> pFrequencyDatas,
                                ref List<OverclockProfileData> pGraphicDatas,
                                ref List<OverclockProfileData> pVoltageDatas,
                                ref List<OverclockProfileData> pPowerLimitDatas,
                                bool bIgnoreCompatibleCheck, 
                                out bool pbCompatibleProfile)
        {
            // Assigned before any throw so the out parameter is always defined.
            pbCompatibleProfile = false;

            if(String.IsNullOrEmpty(xmlFilePath))
                throw new ArgumentException();

            if (!File.Exists(xmlFilePath))
                throw new FileNotFoundException();

            OverclockProfileDataFile ocDataCtrl = new OverclockProfileDataFile();
            
            ocDataCtrl.FilePath = xmlFilePath;

            if (!ocDataCtrl.Exists)
                throw new FileNotFoundException();

            // The caller's lists are emptied so the file's entries replace earlier contents rather
            // than being appended to them.
            if (pCoresDatas.Count > 0)
                pCoresDatas.Clear();

            if (pFrequencyDatas.Count > 0)
                pFrequencyDatas.Clear();

            if (pGraphicDatas.Count > 0)
                pGraphicDatas.Clear();

            if (pVoltageDatas.Count > 0)
                pVoltageDatas.Clear();

            if (pPowerLimitDatas.Count > 0)
                pPowerLimitDatas.Clear();

            try
            {
                ocDataCtrl.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Index-based read into tuning lists. It resolves the path and delegates to the path
        /// overload, passing bUpdateCurrentValue through to the converter.
        /// </summary>
        public void ReadConfig( int profileIndex,
                                ref List<TuningConfigData> pCoresDatas,
                                ref List<TuningConfigData> pFrequencyDatas,
                                ref List<TuningConfigData> pGraphicDatas,
                                ref List<TuningConfigData> pVoltageDatas,
                                ref List<TuningConfigData> pPowerLimitDatas,
                                bool bUpdateCurrentValue,
                                bool bIgnoreCompatibleCheck,
                                out bool pbCompatibleProfile )
        {
            try
            {
                pbCompatibleProfile = false;
                string configFile;

                RetrieveProfileFilePath(profileIndex, out configFile);

                if ( string.IsNullOrEmpty(configFile) )
                    return;

                this.ReadConfig(configFile, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue, bIgnoreCompatibleCheck, out pbCompatibleProfile );
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the file into fresh profile lists and converts each group into the caller's tuning
        /// lists. Unlike the raw overload, the caller's lists are not cleared here, so their final
        /// contents depend on ToConfigData.
        /// </summary>
        public void ReadConfig(String xmlFilePath,
                                ref List<TuningConfigData> pCoresDatas,
                                ref List<TuningConfigData> pFrequencyDatas,
                                ref List<TuningConfigData> pGraphicDatas,
                                ref List<TuningConfigData> pVoltageDatas,
                                ref List<TuningConfigData> pPowerLimitDatas,
                                bool bUpdateCurrentValue,
                                bool bIgnoreCompatibleCheck,
                                out bool pbCompatibleProfile )
        {
            // Stays false when validation fails. Read overwrites it once the file has been parsed.
            pbCompatibleProfile = false;

            if (String.IsNullOrEmpty(xmlFilePath))
                throw new ArgumentException();

            if (!File.Exists(xmlFilePath))
                throw new FileNotFoundException();

            List<OverclockProfileData> cpuDatas;
            List<OverclockProfileData> frequencyDatas;
            List<OverclockProfileData> graphicDatas;
            List<OverclockProfileData> voltageDatas;
            List<OverclockProfileData> powerLimitDatas;

            OverclockProfileDataFile ocDataCtrl = new OverclockProfileDataFile();

            ocDataCtrl.FilePath = xmlFilePath;

            // FilePath is set before Exists is queried, so the check applies to this path and not
            // to a default.
            if (!ocDataCtrl.Exists)
                throw new FileNotFoundException();

            try
            {
                cpuDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerLimitDatas = new List<OverclockProfileData>();

                // This overload reads all five groups, including the power-limit settings.
                ocDataCtrl.Read(ref cpuDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile );

                //profileFile -> not correct versionn, return NOK status
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                    return;

                // Conversion runs only when the compatibility check passed or was ignored. On an
                // incompatible profile with the check enabled, the caller's lists are left
                // untouched and pbCompatibleProfile is false.
                TuningConfigDataConverter convertMgr = new TuningConfigDataConverter();

                convertMgr.ToConfigData(ref cpuDatas, ref pCoresDatas, bUpdateCurrentValue);
                convertMgr.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                convertMgr.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                convertMgr.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                // The groups are converted in the same order they were read, and each profile list
                // feeds its matching caller list.
                convertMgr.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
       }

        /// <summary>
        /// Writes to the standard file for the index. The range is checked before the path lookup
        /// so that a bad index raises the same exception type here as in the other overloads.
        /// </summary>
        public void WriteConfig(
            int profileIndex,
            ref List<SaveTunningConfigData> coresDatas,
            ref List<SaveTunningConfigData> frequencyDatas,
            ref List<SaveTunningConfigData> graphicDatas,
            ref List<SaveTunningConfigData> voltageDatas,
            ref List<SaveTunningConfigData> powerLimitDatas)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            try
            {
                string xmlFilePath;

                this.RetrieveProfileFilePath(profileIndex, out xmlFilePath);

                WriteConfig(profileIndex, xmlFilePath, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts tuning data into fresh profile lists and writes them to any path, which need
        /// not lie inside ProfileDirectory. The index is still checked against the range and is
        /// recorded with the path.
        /// </summary>
        public void WriteConfig(
            int profileIndex,
            string newXmlFilePath,
            ref List<SaveTunningConfigData> coresDatas,
            ref List<SaveTunningConfigData> frequencyDatas,
            ref List<SaveTunningConfigData> graphicDatas,
            ref List<SaveTunningConfigData> voltageDatas,
            ref List<SaveTunningConfigData> powerLimitDatas)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            if (string.IsNullOrEmpty(newXmlFilePath))
                throw new ArgumentException();

            try
            {
                TuningConfigDataConverter convertMgr = new TuningConfigDataConverter();
                List<OverclockProfileData> cpuDatas;
                List<OverclockProfileData> profileFrequencyDatas;
                List<OverclockProfileData> profileGraphicDatas;
                List<OverclockProfileData> profileVoltageDatas;
                List<OverclockProfileData> profilePowerLimitDatas;

                cpuDatas = new List<OverclockProfileData>();
                profileFrequencyDatas = new List<OverclockProfileData>();
                profileGraphicDatas = new List<OverclockProfileData>();
                profileVoltageDatas = new List<OverclockProfileData>();
                profilePowerLimitDatas = new List<OverclockProfileData>();

                convertMgr.ToProfileData(ref coresDatas, ref cpuDatas);
                convertMgr.ToProfileData(ref frequencyDatas, ref profileFrequencyDatas);
                convertMgr.ToProfileData(ref graphicDatas, ref profileGraphicDatas);
                convertMgr.ToProfileData(ref voltageDatas, ref profileVoltageDatas);
                convertMgr.ToProfileData(ref powerLimitDatas, ref profilePowerLimitDatas);

                // Because the arguments are now List<OverclockProfileData>, this call resolves to
                // the overload that does the actual file write and registry update.
                WriteConfig(profileIndex, newXmlFilePath, ref cpuDatas, ref profileFrequencyDatas, ref profileGraphicDatas, ref profileVoltageDatas, ref profilePowerLimitDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lowest-level write. It writes the file through the shared m_profileCreater and then
        /// records the index and path in the registry.
        /// </summary>
        public void WriteConfig(
            int profileIndex, 
            string newXmlFilePath, 
            ref List<OverclockProfileData> coresDatas,
            ref List<OverclockProfileData> frequencyDatas,
            ref List<OverclockProfileData> graphicDatas,
            ref List<OverclockProfileData> voltageDatas,
            ref List<OverclockProfileData> powerDatas)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            if (string.IsNullOrEmpty(newXmlFilePath))
                throw new ArgumentException();

            try
            {
                // FilePath must be set before Write, because the same instance may still point at
                // a file from an earlier check.
                m_profileCreater.FilePath = newXmlFilePath;
                m_profileCreater.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerDatas);

                XmlProfileIndexRegistry registryMgr = new XmlProfileIndexRegistry();
                
                // The registry is updated only after Write returns. An exception from Write skips
                // this step, so the previously registered profile stays in place.
                registryMgr.SetProfileIndexForOverclock(profileIndex, newXmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the caller's list with indices whose file is missing, fails to read, or is
        /// reported incompatible. For example, if only ocProfile2.xml is unreadable, the list
        /// becomes [2]. A null list makes the call do nothing.
        /// </summary>
        public void VerifyCurrentProfiles(ref List<int> pIncorrectProfileIndexTable)
        {
            bool profileStatus = false;

            if (pIncorrectProfileIndexTable == null)
                return;

            // The list is cleared so the result reflects only this scan.
            if (pIncorrectProfileIndexTable.Count > 0)
                pIncorrectProfileIndexTable.Clear();

            for (int i = StartIndex; i <= this.MaxCount; i++)
            {
                profileStatus = CheckProfileCorrectFormat(i);

                if (!profileStatus)
                    pIncorrectProfileIndexTable.Add(i);
            }
        }

        /// <summary>
        /// Writes the same settings into every slot from StartIndex to MaxCount. An exception stops
        /// the loop, so slots written before the failure keep the new data.
        /// </summary>
        public void CreateNewProfiles(
            ref List<SaveTunningConfigData> coresDatas,
            ref List<SaveTunningConfigData> frequencyDatas,
            ref List<SaveTunningConfigData> graphicDatas,
            ref List<SaveTunningConfigData> voltageDatas,
            ref List<SaveTunningConfigData> powerLimitDatas)
        {
            try
            {
                for (int i = StartIndex; i <= this.MaxCount; i++)
                {
                    this.CreateNewProfiles(i, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces a profile by deleting its file and writing a new one. Delete swallows its own
        /// failures, so the write is attempted even if the old file could not be removed.
        /// </summary>
        public void CreateNewProfiles(
            int profileIndex,
            ref List<SaveTunningConfigData> coresDatas,
            ref List<SaveTunningConfigData> frequencyDatas,
            ref List<SaveTunningConfigData> graphicDatas,
            ref List<SaveTunningConfigData> voltageDatas,
            ref List<SaveTunningConfigData> powerLimitDatas)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            try
            {
                this.Delete(profileIndex);

                this.WriteConfig(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A profile counts as existing when its file is present and the compatibility-free Read
        /// overload parses it without throwing. The path lookup sits inside the try, so an
        /// out-of-range index yields false instead of an exception.
        /// </summary>
        bool CheckProfileExist(int profileIndex)
        {
            bool fileFormatVerify = false;
            string profileFilePath=string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out profileFilePath);

                m_profileCreater.FilePath = profileFilePath;

                // A missing file returns false without attempting to read it.
                if (!m_profileCreater.Exists)
                    return fileFormatVerify;

                List<OverclockProfileData> cpuDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();

                // The lists are only parsing targets. They are discarded, and only the absence of
                // an exception matters.
                m_profileCreater.Read(ref cpuDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);

                fileFormatVerify = true;
            }
            catch
            {
                fileFormatVerify = false;
            }

            return fileFormatVerify;
        }

        /// <summary>
        /// Stricter than CheckProfileExist. The compatibility check is enforced, and the result is
        /// Read's compatibility flag. The path lookup is outside the try, so an out-of-range index
        /// throws here instead of returning false.
        /// </summary>
        bool CheckProfileCorrectFormat(int profileIndex)
        {
            bool fileFormatVerify = false;
            bool compatibleStatus;
            string profileFilePath;

            RetrieveProfileFilePath(profileIndex, out profileFilePath);

            if (string.IsNullOrEmpty(profileFilePath))
                return fileFormatVerify;

            if (!File.Exists(profileFilePath))
                return fileFormatVerify;

            try
            {
                List<OverclockProfileData> cpuDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();

                m_profileCreater.FilePath = profileFilePath;

                // Passing false means incompatibility is not ignored, so compatibleStatus reports
                // whether the file matches the expected format.
                m_profileCreater.Read(ref cpuDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, false, out compatibleStatus);
                fileFormatVerify = compatibleStatus;
            }
            catch
            {
                fileFormatVerify = false;
            }

            return fileFormatVerify;
        }

		/// <summary>
		/// Maps an index to ProfileDirectory plus "ocProfile{index}.xml". For index 1 and directory
		/// D the result is D\ocProfile1.xml. The range check uses the constants rather than
		/// StartIndex and MaxCount, so only 1 and 2 are accepted.
		/// </summary>
		private void RetrieveProfileFilePath(int profileIndex, out string pProfileFilePath)
		{
            string profileDir = string.Empty;
            string profileFileName = string.Empty;
		    string folderPath = string.Empty;
			
			pProfileFilePath = string.Empty;

            // The output is already set to empty before this throw, but the exception means
            // callers never see that value.
            if (profileIndex < VAL_IDX_OC_START_PROFILE || profileIndex > VAL_MAX_OC_PROFILE)
                throw new IndexOutOfRangeException();

            folderPath = this.ProfileDirectory;


            // Every lookup, including those made by read-only checks, creates the folder if it is
            // missing and marks it hidden. As a result, callers never see a missing directory.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath).Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(folderPath));
            }

            profileDir = folderPath;

            profileFileName = string.Format("{0}{1}.{2}", STR_PROFILE_PREFIX_NAME, profileIndex, STR_PROFILE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(profileDir, profileFileName);
        }
	}
}
