/*
 * Manages one stored fan configuration per fan-control index and routes every create, read, write,
 * existence check and delete to either a registry backend or an XML-file backend. The backend is
 * picked in Initial, which the constructor calls with WindowsRegistry. Every per-index operation
 * first turns the index into a profile path under a "Profile" folder in the working directory. It
 * then sets that path, or the file name without its extension, on the shared backend object before
 * calling it. The backend's ProfilesChanged event is relayed to this class's own ProfilesChanged.
 * Static GetCount and DeleteAll work on all stored profiles without needing an instance.
 */
using Norrano.App.DataPath;
using System;
using System.IO;
using Norrano.SystemManagement;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Disposable because it subscribes to, and owns, the backend object held in m_profileCreater.
    /// </summary>
    public class SmartFanConfigProfileManagement : IDisposable
    {
        #region Private Member Variables
        /// <summary>
        /// Used both as the lowest valid fan-control index (StartIndex) and as the fan count the
        /// parameterless constructor passes on.
        /// </summary>
        private const int               VAL_IDX_START_PROFILE       = 0;
        private const string            STR_DEFAULT_ROOT_FOLDER     = "SIV";
        private const string            STR_PROFILE_FOLDER_NAME     = "Profile";
        /// <summary>
        /// Profile files are named prefix + index + "." + extension, so index 2 gives
        /// "FanConfig2.xml". Prefix + "*." + extension gives the search pattern "FanConfig*.xml"
        /// used by GetCount and DeleteAll.
        /// </summary>
        private const string            STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string            STR_FAN_PROFILE_PREFIX_NAME    = "FanConfig";

        /// <summary>
        /// The active backend. Its ProfileName or FilePath is overwritten before each per-index
        /// call, so its state only holds for the operation that just set it.
        /// </summary>
        private SmartFanConfigAccessBase m_profileCreater = null;
        #endregion Private Member Variables

        #region Public Member Variables
        /// <summary>
        /// Raised with this manager as sender, passing on the EventArgs of the backend's own
        /// ProfilesChanged.
        /// </summary>
        public event EventHandler       ProfilesChanged;

        /// <summary>
        /// Stays Unknown only until InitObjects calls Initial. Initial compares against it to skip
        /// rebuilding the backend when the type is unchanged.
        /// </summary>
        public ProfileSaveTypes         ProfileSaveType
        { 
            get; 
            protected set; 
        }

        /// <summary>
        /// Lowest accepted index, always VAL_IDX_START_PROFILE (0). CreateNew and the delete paths
        /// reject indexes below it.
        /// </summary>
        public int                      StartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Exclusive upper bound for indexes. When it is 0, IsExist returns false, CreateNew throws
        /// and Delete does nothing.
        /// </summary>
        public int                      FanControlCount
        {
            get;
            set;
        }

        public string                   ProfileFolderName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set in InitObjects to the application-data root combined with "Profile".
        /// </summary>
        public string                   ProfileDirectory
        {
            get;
            set;
        }
        #endregion Public Member Variables

        #region Constructor
        /// <summary>
        /// Passes 0 as the fan count, so FanControlCount must be set before IsExist(), CreateNew or
        /// Delete() will act.
        /// </summary>
        public SmartFanConfigProfileManagement()
            : this(VAL_IDX_START_PROFILE)
        {
        }

        public SmartFanConfigProfileManagement(int fanControlCount)
        {
            this.InitObjects(fanControlCount);
        }
        #endregion Constructor


        #region Public Member Functions
        /// <summary>
        /// Returns at once if the type is unchanged. Otherwise it unhooks the old backend's event
        /// and stores the new type. For Registry or File it creates and hooks a new backend. Any
        /// other value only changes ProfileSaveType, so later read, write, check and delete calls
        /// fall to their default branches and take no action.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if (this.ProfileSaveType == saveType)
            {
                return;
            }

            // During construction the type is Unknown and no backend exists yet, so there is
            // nothing to unhook.
            if (this.ProfileSaveType != ProfileSaveTypes.Unknown)
            {
                if (m_profileCreater != null)
                {
                    m_profileCreater.ProfilesChanged -= ProfileCreater_ProfilesChanged;
                }
            }

            this.ProfileSaveType = saveType;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        m_profileCreater = new SmartFanConfigDataRegistry();
                        m_profileCreater.ProfilesChanged += ProfileCreater_ProfilesChanged;
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        m_profileCreater = new SmartFanConfigDataFile();
                        m_profileCreater.ProfilesChanged += ProfileCreater_ProfilesChanged;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// True only when every index from 0 to FanControlCount - 1 has a readable profile.
        /// </summary>
        public bool IsExist()
        {
            bool bIsExist = false;

            if (FanControlCount == 0)
            {
                return bIsExist;
            }

            // Stops at the first missing index. With a count of 3 and index 1 missing, it checks 0
            // and 1 and returns false.
            for (int iFanControlIndex = 0; iFanControlIndex < FanControlCount; iFanControlIndex++)
            {
                bIsExist = CheckProfileExist(iFanControlIndex);
                if (bIsExist == false)
                {
                    break;
                }
            }

            return bIsExist;
        }

        /// <summary>
        /// No range check here. CheckProfileExist turns any backend error into false.
        /// </summary>
        public bool IsExist(int fanControlIndex)
        {
            return CheckProfileExist(fanControlIndex);
        }

        /// <summary>
        /// Builds a default title from the 1-based index: index 0 becomes "Fan 1". Hardware
        /// monitoring is on, with Voltage control and SYSTEM temperature input.
        /// </summary>
        public void CreateNew(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            string strFanControlName = string.Empty;
            strFanControlName = String.Format("Fan {0}", fanControlIndex + 1);
            this.CreateNew(fanControlIndex, true, strFanControlName, FanSpeedControlModes.Voltage, FanTemperatureInput.SYSTEM, ref smartGuardianFanConfigs);
        }

        public void CreateNew(int fanControlIndex, bool bSwHardwareMonitor, string fanControlTitle, FanSpeedControlModes controlMode, FanTemperatureInput temperatureInputSelection,
                                ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // A zero count means no index can be valid, so this is reported as out of range before
            // the index itself is checked.
            if (FanControlCount == 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Indexes below StartIndex or at or above FanControlCount are rejected.
            if (fanControlIndex < StartIndex || fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // At least one entry is needed because the fixed-mode settings below are taken from
            // the first one.
            if (smartGuardianFanConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                SmartFanConfig pFanConfig = new SmartFanConfig();
                pFanConfig.Title = fanControlTitle;
                pFanConfig.ControlMode = controlMode;
                pFanConfig.TemperatureInput = temperatureInputSelection;
                pFanConfig.Mode = FanConfigMode.SmartFanMode;
                pFanConfig.SwHardwareMonitor = bSwHardwareMonitor;
                // The entries are added to a new collection, so later Add or Remove calls on the
                // caller's collection do not change this config's list.
                pFanConfig.SmartModeConfig = new SmartGuardianFanConfigCollection();
                pFanConfig.FixedModeConfig = new SmartGuardianFanConfig();
                foreach (SmartGuardianFanConfig pSmartGuardianFanConfig in smartGuardianFanConfigs)
                {
                    pFanConfig.SmartModeConfig.Add(pSmartGuardianFanConfig);
                }

                // The fixed-mode limits 0, 70 and 72 are constants. Only StartPWM, Slope,
                // DeltaTemperature and TargetZoneBoundary come from the first smart-mode entry.
                SmartGuardianFanConfig pSmartGuardianFanConfigTemp = smartGuardianFanConfigs[0];
                pFanConfig.FixedModeConfig.TemperatureLimitValueOfFanOff = 0;
                pFanConfig.FixedModeConfig.TemperatureLimitValueOfFanStart = 70;
                pFanConfig.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = 72;
                pFanConfig.FixedModeConfig.StartPWM = pSmartGuardianFanConfigTemp.StartPWM;
                // Any non-zero slope becomes 1. A first-entry slope of 5 gives 1, and 0 stays 0.
                pFanConfig.FixedModeConfig.Slope = (pSmartGuardianFanConfigTemp.Slope == 0) ? 0 : 1;
                pFanConfig.FixedModeConfig.DeltaTemperature = pSmartGuardianFanConfigTemp.DeltaTemperature;
                pFanConfig.FixedModeConfig.TargetZoneBoundary = pSmartGuardianFanConfigTemp.TargetZoneBoundary;
                // Write goes through WriteFanConfig, which passes backend errors on, so a failed
                // save throws from CreateNew.
                this.Write(fanControlIndex, ref pFanConfig);

            }
            catch
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Errors from the storage layer are passed on by WriteFanConfig, so a failed save throws.
        /// </summary>
        public void Write(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                this.WriteFanConfig(fanControlIndex, ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// ReadFanConfig swallows every exception, so this returns normally even when the backend
        /// fails. An unknown save type also leaves pFanConfig untouched.
        /// </summary>
        public void Read(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                this.ReadFanConfig(fanControlIndex, ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes index by index. DeleteFile swallows errors, so one failed delete does not stop
        /// the rest.
        /// </summary>
        public void Delete()
        {
            if (FanControlCount == 0)
            {
                return;
            }

            for (int iFanControlIndex = StartIndex; iFanControlIndex < FanControlCount; iFanControlIndex++)
            {
                this.DeleteFile(iFanControlIndex);
            }
        }

        /// <summary>
        /// Indexes outside StartIndex to FanControlCount - 1 are ignored without error.
        /// </summary>
        public void Delete(int fanControlIndex)
        {
            this.DeleteFile(fanControlIndex);
        }

        /// <summary>
        /// Standard dispose pattern: the real work is in Dispose(bool), and finalization is
        /// suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Public Member Functions

        #region Static Functions
        /// <summary>
        /// Counts registry profiles unless a save type is given.
        /// </summary>
        public static int GetCount()
        {
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// For File, counts entries matching "FanConfig*.xml" in the working directory's "Profile"
        /// folder. Unknown types give 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int iProfileCount = 0;

            string strProfilePath = string.Empty;
            string strFilePath = string.Empty;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    iProfileCount = SmartFanConfigDataRegistry.GetCount();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out strProfilePath);
                    strFilePath = string.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    iProfileCount = SmartFanConfigDataFile.GetCount(strProfilePath, strFilePath);
                    break;
                default:
                    iProfileCount = 0;
                    break;
            }

            return iProfileCount;
        }

        public static void DeleteAll()
        {
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Clears profiles for the given backend type. For File, this is every entry matching
        /// "FanConfig*.xml" in the working directory's "Profile" folder.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string strProfilePath = string.Empty;
            string strFilePath = string.Empty;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    SmartFanConfigDataRegistry.DeleteAll();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out strProfilePath);
                    strFilePath = string.Format(@"{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    SmartFanConfigDataFile.DeleteAll(strProfilePath, strFilePath);
                    break;
                default:
                    break;
            }
        }
        #endregion Static Functions


        #region Private Memeber Function
        /// <summary>
        /// Unhooks the event before disposing the backend, so the disposed object keeps no
        /// reference back to this manager.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_profileCreater.ProfilesChanged -= ProfileCreater_ProfilesChanged;
                m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Order matters. The count and start index are set first, and the type is forced to
        /// Unknown with no backend. Initial(WindowsRegistry) then sees a changed type, skips
        /// unhooking and builds the registry backend.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            FanControlCount = fanControlCount;
            StartIndex = VAL_IDX_START_PROFILE;

            string strRootPath = string.Empty;
            // The application-data root from AppDataLocation only feeds ProfileDirectory.
            // Per-index profile paths are built from the working directory instead.
            AppDataLocation pAppDataPath = new AppDataLocation();
            pAppDataPath.GetPath(out strRootPath);

            string strDefaultProfilePath = Path.Combine(strRootPath, STR_PROFILE_FOLDER_NAME);
            this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            this.ProfileDirectory = strDefaultProfilePath;

            m_profileCreater = null;
            this.ProfileSaveType = ProfileSaveTypes.Unknown;
            this.Initial(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Produces "&lt;working dir&gt;\Profile\FanConfig&lt;index&gt;.xml". The registry paths
        /// use this too, keeping only the file name without its extension as the profile name.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex,
            out string pProfileFilePath)
        {
            string strRootPath = string.Empty;
            string strProfilePath = string.Empty;
            string strFilePath = string.Empty;

            pProfileFilePath = string.Empty;
            string strCurrDir = WorkingDirectory.GetCurrentDirectory(true);

            strProfilePath = Path.Combine(strCurrDir, STR_PROFILE_FOLDER_NAME);

            // Creating the folder here means any check, read, write or delete, for either backend,
            // makes a hidden "Profile" folder if it is missing.
            if (!Directory.Exists(strProfilePath))
            {
                Directory.CreateDirectory(strProfilePath).Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(strProfilePath));
            }
            // Index 0 gives "FanConfig0.xml", and the registry profile name becomes "FanConfig0".
            strFilePath = string.Format(@"{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(strProfilePath, strFilePath);
        }

        /// <summary>
        /// Same folder as RetrieveProfileFilePath, but it neither checks for nor creates the
        /// folder. Being static, it serves GetCount and DeleteAll.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string strRootPath = string.Empty;
            pProfilePath = string.Empty;
            string strCurrDir = WorkingDirectory.GetCurrentDirectory(true);
            
            pProfilePath = Path.Combine(strCurrDir, STR_PROFILE_FOLDER_NAME);
        }

        /// <summary>
        /// Relays the backend's change notification to this manager's subscribers.
        /// </summary>
        void ProfileCreater_ProfilesChanged(object sender, EventArgs e)
        {
            this.OnProfilesChanged(e);
        }

        /// <summary>
        /// Returns early when nothing is subscribed, since invoking a null delegate would throw.
        /// </summary>
        void OnProfilesChanged(EventArgs e)
        {
            if (ProfilesChanged == null)
            {
                return;
            }

            ProfilesChanged(this, e);
        }

        /// <summary>
        /// Any exception, from path building or the backend, counts as "does not exist". An unknown
        /// save type also gives false.
        /// </summary>
        private bool CheckProfileExist(int fanControlIndex)
        {
            bool bIsExist = false;

            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        bIsExist = CheckProfileExist4WinRegistry(fanControlIndex);
                        break;
                    case ProfileSaveTypes.File:
                        bIsExist = CheckProfileExist4FileBase(fanControlIndex);
                        break;
                    default:
                        bIsExist = false;
                        break;
                }
            }
            catch
            {
                bIsExist = false;
            }

            return bIsExist;
        }

        /// <summary>
        /// A profile counts as present only if the backend reports it exists and reading it into a
        /// throwaway config succeeds.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int fanControlIndex)
        {
            bool bResult = false;
            string strFilePath = string.Empty;

            try
            {
                // ProfileSaveType and the backend are assigned together in Initial, so in the
                // Registry branch this cast gives the registry backend.
                SmartFanConfigDataRegistry pProfileCreater = this.m_profileCreater as SmartFanConfigDataRegistry;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                string strProfileName = string.Empty;
                strProfileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strProfileName))
                {
                    return bResult;
                }
                // The name must be set before Exists and Read, because both act on whatever
                // profile the shared backend currently names.
                pProfileCreater.ProfileName = strProfileName;

                if (this.m_profileCreater.Exists == false)
                {
                    return bResult;
                }

                // The read result is discarded. The read only serves to prove the stored data can
                // be loaded.
                SmartFanConfig pFanConfig = new SmartFanConfig();
                pProfileCreater.Read(ref pFanConfig);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Same rule as the registry check, but the backend is pointed at the full XML file path.
        /// </summary>
        private bool CheckProfileExist4FileBase(int fanControlIndex)
        {
            bool bResult = false;
            string strFilePath = string.Empty;

            try
            {
                SmartFanConfigDataFile pProfileCreater = this.m_profileCreater as SmartFanConfigDataFile;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                pProfileCreater.FilePath = strFilePath;

                if (this.m_profileCreater.Exists == false)
                {
                    return bResult;
                }

                SmartFanConfig pFanConfig = new SmartFanConfig();
                pProfileCreater.Read(ref pFanConfig);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Exceptions from either backend are passed on to the caller.
        /// </summary>
        private void WriteFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                // With an unknown save type neither branch runs, so nothing is written and no
                // exception is raised.
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteFanConfig4WinRegistry(fanControlIndex, ref pFanConfig);
                        break;
                    case ProfileSaveTypes.File:
                        WriteFanConfig4FileBase(fanControlIndex, ref pFanConfig);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the config under the profile name derived from the index's file name, such as
        /// "FanConfig0". Errors propagate to the caller.
        /// </summary>
        private void WriteFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                // Returns without writing if no path or name could be formed.
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                string strProfileName = string.Empty;
                strProfileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strProfileName))
                {
                    return;
                }

                SmartFanConfigDataRegistry pProfileCreater = this.m_profileCreater as SmartFanConfigDataRegistry;
                pProfileCreater.ProfileName = strProfileName;
                pProfileCreater.Write(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Points the file backend at the index's XML path and writes there. Errors propagate.
        /// </summary>
        private void WriteFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                SmartFanConfigDataFile pProfileCreater = this.m_profileCreater as SmartFanConfigDataFile;
                pProfileCreater.FilePath = strFilePath;
                pProfileCreater.Write(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Dispatches on the save type. Every exception from either backend is swallowed here,
        /// which is why Read never throws.
        /// </summary>
        private void ReadFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadFanConfig4WinRegistry(fanControlIndex, ref pFanConfig);
                        break;
                    case ProfileSaveTypes.File:
                        ReadFanConfig4FileBase(fanControlIndex, ref pFanConfig);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the profile named after the index's file name, such as "FanConfig0", into
        /// pFanConfig. Errors propagate up to ReadFanConfig.
        /// </summary>
        private void ReadFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                string strProfileName = string.Empty;
                strProfileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strProfileName))
                {
                    return;
                }

                SmartFanConfigDataRegistry pProfileCreater = this.m_profileCreater as SmartFanConfigDataRegistry;
                pProfileCreater.ProfileName = strProfileName;
                pProfileCreater.Read(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads from the index's XML path. Errors propagate up to ReadFanConfig.
        /// </summary>
        private void ReadFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                SmartFanConfigDataFile pProfileCreater = this.m_profileCreater as SmartFanConfigDataFile;
                pProfileCreater.FilePath = strFilePath;
                pProfileCreater.Read(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Out-of-range indexes return silently. Backend errors are swallowed, so deleting never
        /// throws to Delete or Delete(int).
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if (fanControlIndex < StartIndex)
            {
                return;
            }
            if (fanControlIndex >= FanControlCount)
            {
                return;
            }

            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        this.DeleteFile4WinRegistry(fanControlIndex);
                        break;
                    case ProfileSaveTypes.File:
                        this.DeleteFile4FileBase(fanControlIndex);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// These guards repeat DeleteFile's bounds and also stop when the count is 0.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            if (FanControlCount == 0)
            {
                return;
            }
            if (fanControlIndex < StartIndex)
            {
                return;
            }
            if (fanControlIndex >= FanControlCount)
            {
                return;
            }

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                string strProfileName = string.Empty;
                strProfileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strProfileName))
                {
                    return;
                }

                SmartFanConfigDataRegistry pProfileCreater = this.m_profileCreater as SmartFanConfigDataRegistry;
                pProfileCreater.ProfileName = strProfileName;

                // Deleting only after Exists confirms the profile means a missing index is simply
                // skipped.
                if (pProfileCreater.Exists == false)
                {
                    return;
                }

                pProfileCreater.Delete();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the index's XML file directly with File.Delete rather than through the backend
        /// object.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            if (FanControlCount == 0)
            {
                return;
            }
            if (fanControlIndex < StartIndex)
            {
                return;
            }
            if (fanControlIndex >= FanControlCount)
            {
                return;
            }

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                // A missing file is skipped, so deleting the same index twice is harmless.
                if (!File.Exists(strFilePath))
                {
                    return;
                }

                File.Delete(strFilePath);
            }
            catch
            {
                throw;
            }
        }
        #endregion Private Memeber Function
    }   // End of Class SmartFanConfigProfileManagement
}   // End of Namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
