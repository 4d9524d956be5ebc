/*
 * Keeps one saved fan configuration per fan-control index, in either the Windows registry or XML
 * files, behind a single store object chosen by Initial. Every per-index operation turns the index
 * into a name such as FanConfig2.xml under a Profile folder in the working directory. File mode
 * uses that full path; registry mode uses the name without its extension as the profile name. The
 * constructor picks the registry store. Callers can switch stores with Initial before reading or
 * writing. The store's ProfilesChanged event is re-raised with this object as sender. Static
 * GetCount and DeleteAll work on every profile of one store without an instance.
 */
using System;
using System.IO;
using Norrano.App.DataPath;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SystemManagement;
namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Dispose detaches from the current store's event and disposes that store, so the store object
    /// is owned by this instance.
    /// </summary>
    public class SmartFanConfigProfileManagement : IDisposable
    {
        #region Constant Values

        /// <summary>
        /// Lowest fan-control index accepted by CreateNew and the delete paths; InitObjects copies
        /// it into StartIndex.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";                   // Default System Name Folder
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        /// <summary>
        /// Together with the prefix this makes per-index names like FanConfig0.xml, and the pattern
        /// FanConfig*.xml used by the static count and delete-all methods.
        /// </summary>
        private const string STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";
        #endregion
        
        #region Member Variables

        /// <summary>
        /// The current backing store, either SmartFanConfigDataRegistry or SmartFanConfigDataFile.
        /// Initial replaces it and moves the ProfilesChanged subscription to the new object. The
        /// per-store helpers cast it to the concrete type, so it must match ProfileSaveType.
        /// </summary>
        private SmartFanConfigAccessBase    m_profileCreater;
        
        #endregion
        
        #region Constructor and Destructor

        public SmartFanConfigProfileManagement()
            : this(0)
        {
        }

        public SmartFanConfigProfileManagement(int fanControlCount)
        {
            InitObjects(fanControlCount);
        }
        #endregion

        #region Object Events

        //
        // Summary:
        //     Occurs when [profiles changed].
        public event EventHandler ProfilesChanged;
        #endregion

        #region Object Properties
        /// summary
        /// The type of save profile.
        /// summary
        public ProfileSaveTypes ProfileSaveType
        {
            // InitObjects sets this to Unknown before its first call to Initial. Without that,
            // Initial could treat the first store as already chosen and return before creating it.
            get;
            protected set;
        }
        /// summary
        /// Indicates the start index of profile.
        /// <remarks> Default value is 0.</remarks>
        /// summary
        public int StartIndex
        {
            get;
            protected set;
        }
        /// <summary>
        /// Gets or sets a generic value which indicates the Fan Object Count
        /// </summary>
        public int FanControlCount
        {
            // Upper bound for the per-index methods: valid indexes run from StartIndex to
            // FanControlCount - 1. Zero means there is no fan, so IsExist returns false, CreateNew
            // throws and Delete does nothing. Because the setter is public, a later change alters
            // which indexes are accepted.
            get;
            set;
        }
        /// <summary>
        /// Gets a string value which indicates software profile folder name
        /// </summary>
        public string ProfileFolderName
        {
            get;
            protected set;
        }
        /// <summary>
        /// Gets or sets the profile directory path, you can change directory.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }
        #endregion

        #region Object Methods
        /// <summary>
        /// Switches the backing store. Calling it again with the current type is a no-op, so the
        /// existing store object and its subscription are kept.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if ( ProfileSaveType == saveType )
            {
                // No Need to change.
                return;
            }

            // The Unknown check skips unsubscribing during construction, when no store exists yet.
            if ( ProfileSaveType != ProfileSaveTypes.Unknown
                && m_profileCreater != null )
            {
                m_profileCreater.ProfilesChanged -= ProfileCreater_ProfilesChanged;
            }

            // Change Type.
            ProfileSaveType = saveType;

            switch( saveType )
            {
                case ProfileSaveTypes.WindowsRegistry:
                    m_profileCreater = new SmartFanConfigDataRegistry();
                    m_profileCreater.ProfilesChanged += ProfileCreater_ProfilesChanged;
                    break;
                case ProfileSaveTypes.File:
                    m_profileCreater = new SmartFanConfigDataFile();
                    m_profileCreater.ProfilesChanged += ProfileCreater_ProfilesChanged;
                    break;
                // For an unhandled type, ProfileSaveType is still updated but m_profileCreater is
                // left as it was. The dispatch methods then match no case and do nothing.
                default:
                    // Not Found SaveType.
                    break;
            }
        }

        /// <summary>
        /// Returns true only when every index from 0 to FanControlCount - 1 has a readable profile.
        /// For example, with a count of 3, a missing FanConfig1 stops the loop and returns false
        /// without checking index 2.
        /// </summary>
        public bool IsExist()
        {
            bool bRet = false;

            if ( FanControlCount == 0 )
            {
                return bRet;
            }

            // Only all file existing, It is returning true.
            for ( int fanControlIndex = 0; fanControlIndex < FanControlCount; fanControlIndex++ )
            {
                bRet = CheckProfileExist(fanControlIndex);
                if ( bRet == false )
                {
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Checks a single index against the current store. It is not range-checked here, and any
        /// failure is reported as false.
        /// </summary>
        public bool IsExist(int fanControlIndex)
        {
            return CheckProfileExist(fanControlIndex);
        }

        public void CreateNew(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            string fanControlTitle;         // Default Name
            
            // Default title is one-based. Index 0 becomes "Fan 1" and index 2 becomes "Fan 3".
            fanControlTitle = string.Format("Fan {0}", fanControlIndex + 1 );

            CreateNew(fanControlIndex,
                      true,
                      fanControlTitle,
                      FanSpeedControlModes.Voltage,
                      FanTemperatureInput.CPU,
                      ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Builds a new smart-mode configuration from the given curve points and saves it at the
        /// index through Write. It throws ArgumentOutOfRangeException when there is no fan or the
        /// index is outside the valid range. It throws ArgumentException when the collection is
        /// empty.
        /// </summary>
        public void CreateNew(int fanControlIndex,
                              bool bSwHardwareMonitor,
                              string fanControlTitle,
                              FanSpeedControlModes controlMode,
                              FanTemperatureInput temperatureInputSelection,
                              ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if ( FanControlCount == 0 )
            {
                // Not Exist Fan Device,
                throw new ArgumentOutOfRangeException();
            }

            // Indexes below StartIndex or at or above FanControlCount are rejected.
            if ( fanControlIndex < StartIndex || fanControlIndex >= FanControlCount )
            {
                // Out of Range
                throw new ArgumentOutOfRangeException();
            }

            // The collection must have at least one entry, because its first entry seeds the
            // fixed-mode settings below.
            if ( smartGuardianFanConfigs.Count == 0 )
            {
                // Not Found Fan Config.
                throw new ArgumentException();
            }


            try
            {
                SmartFanConfig temp = new SmartFanConfig();
                temp.Title = fanControlTitle;
                temp.ControlMode = controlMode;
                temp.TemperatureInput = temperatureInputSelection;
                temp.Mode = FanConfigMode.SmartFanMode;
                temp.SwHardwareMonitor = bSwHardwareMonitor;

                temp.SmartModeConfig = new SmartGuardianFanConfigCollection();
                temp.FixedModeConfig = new SmartGuardianFanConfig();

                // Every supplied curve point goes into the smart-mode list in the order the
                // caller's collection enumerates them.
                foreach ( SmartGuardianFanConfig config in smartGuardianFanConfigs )
                {
                    temp.SmartModeConfig.Add(config);
                }

                // The fixed-mode settings take the first entry's PWM, delta and zone values. The
                // three temperature thresholds are set to the constants 0, 70 and 72.
                SmartGuardianFanConfig config4Fixed = smartGuardianFanConfigs[0];

                temp.FixedModeConfig.TemperatureLimitValueOfFanOff = 0;
                temp.FixedModeConfig.TemperatureLimitValueOfFanStart = 70;
                temp.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = 72;
                temp.FixedModeConfig.StartPWM = config4Fixed.StartPWM;
                // Slope is reduced to a flag. A first-entry slope of 2.5 stores 1, and exactly 0.0
                // stores 0.
                temp.FixedModeConfig.Slope = (config4Fixed.Slope == 0.0f) ? 0 : 1;
                temp.FixedModeConfig.DeltaTemperature = config4Fixed.DeltaTemperature;
                temp.FixedModeConfig.TargetZoneBoundary = config4Fixed.TargetZoneBoundary;
                
                // Create a new fanControl.
                Write(fanControlIndex, ref temp);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves through the current store. Errors from the store reach the caller, and an Unknown
        /// store type writes nothing.
        /// </summary>
        public void Write(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                WriteFanConfig(fanControlIndex, ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads through the current store into pFanConfig. ReadFanConfig swallows every exception,
        /// so a missing or unreadable profile returns normally, and the caller cannot tell that
        /// from a successful read.
        /// </summary>
        public void Read(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                ReadFanConfig(fanControlIndex, ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the profile of every index from StartIndex to FanControlCount - 1 in the current
        /// store. Each DeleteFile call swallows its own errors, so one failed delete does not stop
        /// the rest.
        /// </summary>
        public void Delete()
        {
            if ( FanControlCount == 0 )
            {
                return;
            }

            for ( int i = StartIndex; i < FanControlCount; i++ )
            {
                DeleteFile(i);
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored silently by DeleteFile rather than rejected.
        /// </summary>
        public void Delete(int fanControlIndex)
        {
            DeleteFile(fanControlIndex);
        }
        #endregion

        #region Object Methods - IDisposable Interface Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Object Methods - Static Functions

        /// <summary>
        /// The parameterless overloads here and in DeleteAll always target the registry, whatever
        /// store an instance has chosen.
        /// </summary>
        public static int GetCount()
        {
            return GetCount( ProfileSaveTypes.WindowsRegistry );
        }

        /// <summary>
        /// Counts saved profiles of one store type. Registry counting is left to
        /// SmartFanConfigDataRegistry. File counting matches FanConfig*.xml in the working
        /// directory's Profile folder. Unhandled types return 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int      iCount        = 0;
            string   strProfilePath = string.Empty;
            string   strFilePattern = string.Empty;

            switch( saveType )
            {
                case ProfileSaveTypes.WindowsRegistry:
                    iCount = SmartFanConfigDataRegistry.GetCount();
                    break;
                case ProfileSaveTypes.File:

                    RetrieveProfileDirectoryPath(out strProfilePath);
                    strFilePattern = string.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    iCount = SmartFanConfigDataFile.GetCount(strProfilePath, strFilePattern);
                    break;
                default:
                    iCount = 0;
                    break;
            }
            return iCount;
        }

        public static void DeleteAll()
        {
            DeleteAll( ProfileSaveTypes.WindowsRegistry );
        }

        /// <summary>
        /// Removes every profile of one store type. File mode uses the same folder and
        /// FanConfig*.xml pattern as GetCount. Unhandled types do nothing.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string    strProfilePath = string.Empty;
            string    strFilePattern = string.Empty;

            switch( saveType )
            {
                case ProfileSaveTypes.WindowsRegistry:
                    SmartFanConfigDataRegistry.DeleteAll();
                    break;
                case ProfileSaveTypes.File:

                    RetrieveProfileDirectoryPath(out strProfilePath);
                    strFilePattern = string.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    SmartFanConfigDataFile.DeleteAll(strProfilePath, strFilePattern);
                    break;
            }
        }
        #endregion

        #region Object Helper Functions

        /// <summary>
        /// Unsubscribes before disposing, so a late event from the store is not forwarded. It uses
        /// whichever store object Initial last created.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if ( disposing )
            {
                m_profileCreater.ProfilesChanged -= ProfileCreater_ProfilesChanged;
                m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Sets the count and start index, then the ProfileDirectory and ProfileFolderName
        /// properties from the application data location. Then it resets the store to none, and the
        /// registry is selected as the default.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            FanControlCount = fanControlCount;
            StartIndex = VAL_IDX_START_PROFILE;

            string rootPath;

            AppDataLocation location = new AppDataLocation();
            location.GetPath(out rootPath);



            string profilePath = System.IO.Path.Combine(rootPath, STR_PROFILE_FOLDER_NAME);

            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory  = profilePath;


            m_profileCreater = null;
            // Must come before the Initial call. It makes Initial's equality check fail, so the
            // registry store is created, and it makes Initial skip unsubscribing from a null
            // store.
            ProfileSaveType = ProfileSaveTypes.Unknown;


            Initial( ProfileSaveTypes.WindowsRegistry );  // Default
        }

        /// <summary>
        /// Builds the per-index path in the working directory's Profile folder. Index 2 gives
        /// &lt;working dir&gt;\Profile\FanConfig2.xml. The folder is created with the Hidden
        /// attribute the first time it is missing, so even registry-mode calls can create it.
        /// Registry callers then use only the file name part, "FanConfig2", as the profile name.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string strModulePath      = string.Empty;
            string strProfilePath     = string.Empty;
            string strProfileFilePath = string.Empty;

            pProfileFilePath = string.Empty;

            strProfilePath = System.IO.Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_PROFILE_FOLDER_NAME);


            if (System.IO.Directory.Exists(strProfilePath) == false)
            {
                // Directory Not Exist, Create Profile Folder.
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(strProfilePath);
                // Set Hidden Attribute at Profile Folder.
                di.Attributes = System.IO.FileAttributes.Hidden |
                                     System.IO.FileAttributes.Directory;

                Console.WriteLine("The directory was created successfully at {0}.",
                                  System.IO.Directory.GetCreationTime(strProfilePath));
            }

            strProfileFilePath = string.Format("{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);
            pProfileFilePath = System.IO.Path.Combine(strProfilePath, strProfileFilePath);
        }

        /// <summary>
        /// Same folder as RetrieveProfileFilePath, but it never creates the folder. It is static so
        /// that GetCount and DeleteAll can use it without an instance.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string strModulePath      = string.Empty;
            string strProfilePath     = string.Empty;

            pProfilePath = string.Empty;

            strModulePath = WorkingDirectory.GetCurrentDirectory(true);
            strProfilePath = System.IO.Path.Combine(strModulePath, STR_PROFILE_FOLDER_NAME);

            pProfilePath = strProfilePath;
        }

        /// <summary>
        /// Forwards the store's event, so subscribers see this object as the sender rather than the
        /// store.
        /// </summary>
        private void ProfileCreater_ProfilesChanged(object sender, EventArgs e)
        {
            OnProfilesChanged(e);
        }

        private void OnProfilesChanged(EventArgs e)
        {
            if ( ProfilesChanged != null )
            {
                ProfilesChanged(this, e);
            }
        }

        /// <summary>
        /// Dispatches on ProfileSaveType. Unknown types and any exception both yield false, so
        /// callers never see an error from an existence check.
        /// </summary>
        private bool CheckProfileExist(int fanControlIndex)
        {
            bool bRet = false;
            try
            {
                switch( ProfileSaveType )
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        bRet = CheckProfileExist4WinRegistry(fanControlIndex);
                        break;
                    case ProfileSaveTypes.File:
                        bRet = CheckProfileExist4FileBase(fanControlIndex);
                        break;
                    default:
                        bRet = false;
                        break;
                }
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// A profile counts as present only if the store reports it exists and reading it into a
        /// throwaway object also succeeds. A stored but unreadable profile returns false.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int fanControlIndex)
        {
            bool                  bRet          = false;
            string                strProfilePath = string.Empty;

            try
            {
                string name;


                SmartFanConfigDataRegistry config = m_profileCreater as SmartFanConfigDataRegistry;

                RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
                name = System.IO.Path.GetFileNameWithoutExtension(strProfilePath);

                if ( string.IsNullOrEmpty(name) )
                {
                    // No Name.
                    return bRet;
                }

                // The name must be set before Exists is read, since Exists is evaluated for the
                // name the store currently holds.
                config.ProfileName = name;

                if ( m_profileCreater.Exists == false )
                {
                    return bRet;
                }

                SmartFanConfig smartGuardianConfig = new SmartFanConfig();

                config.Read(ref smartGuardianConfig);

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Same existence-plus-readability test as the registry version. Here the store is pointed
        /// at the per-index XML path instead of a profile name.
        /// </summary>
        private bool CheckProfileExist4FileBase(int fanControlIndex)
        {
            bool                bRet         = false;
            string              strProfilePath = string.Empty;

            try
            {
                SmartFanConfigDataFile config = m_profileCreater as SmartFanConfigDataFile;

                RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
                config.FilePath = strProfilePath;

                if ( m_profileCreater.Exists == false )
                {
                    return bRet;
                }

                SmartFanConfig smartGuardianConfig = new SmartFanConfig();

                config.Read(ref smartGuardianConfig);

                bRet = true;
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Exceptions from either store are passed on, so Write and CreateNew report a failed save
        /// to their caller.
        /// </summary>
        private void WriteFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            // An Unknown store type matches no case and returns without writing or throwing.
            try
            {
                switch( ProfileSaveType )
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
        /// Saves under the registry profile name derived from the file name, so FanConfig2.xml
        /// becomes profile FanConfig2. An empty path or name returns without writing.
        /// </summary>
        private void WriteFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string    strProfilePath = string.Empty;
            string    strFileName    = string.Empty;


            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if ( string.IsNullOrEmpty(strProfilePath) )
            {
                return;
            }

            strFileName = System.IO.Path.GetFileNameWithoutExtension(strProfilePath);
            if ( string.IsNullOrEmpty(strFileName) )
            {
                return;
            }
            

            SmartFanConfigDataRegistry config = m_profileCreater as SmartFanConfigDataRegistry;

            config.ProfileName = strFileName;

            config.Write( ref pFanConfig );
        }

        /// <summary>
        /// Points the file store at the per-index XML path and writes there. The Profile folder
        /// already exists at this point, because RetrieveProfileFilePath creates it.
        /// </summary>
        private void WriteFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string               strProfilePath = string.Empty;


            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if ( string.IsNullOrEmpty(strProfilePath) )
            {
                return;
            }

            SmartFanConfigDataFile config = m_profileCreater as SmartFanConfigDataFile;

            config.FilePath = strProfilePath;

            config.Write( ref pFanConfig );
        }

        /// <summary>
        /// Unlike WriteFanConfig, this swallows every exception, which is why Read never throws.
        /// </summary>
        private void ReadFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                switch( ProfileSaveType )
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
        /// Reads the profile named after the index, for example FanConfig0 for index 0, into
        /// pFanConfig.
        /// </summary>
        private void ReadFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string    strProfilePath = string.Empty;
            string    strFileName    = string.Empty;

            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if ( string.IsNullOrEmpty(strProfilePath) )
            {
                return;
            }

            strFileName = System.IO.Path.GetFileNameWithoutExtension(strProfilePath);
            if ( string.IsNullOrEmpty(strFileName) )
            {
                return;
            }
            
            SmartFanConfigDataRegistry config = m_profileCreater as SmartFanConfigDataRegistry;

            config.ProfileName = strFileName;
            
            config.Read(ref pFanConfig);
        }

        /// <summary>
        /// Reads from the per-index XML path into pFanConfig through the file store.
        /// </summary>
        private void ReadFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            string    strProfilePath = string.Empty;

            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if ( string.IsNullOrEmpty(strProfilePath) )
            {
                return;
            }

            SmartFanConfigDataFile config = m_profileCreater as SmartFanConfigDataFile;

            config.FilePath = strProfilePath;

            config.Read(ref pFanConfig);
        }

        /// <summary>
        /// Range-checks the index against StartIndex and FanControlCount, then dispatches on the
        /// store type. Errors from either store are swallowed, so deleting never throws.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if ( fanControlIndex < StartIndex )
            {
                // Invalid StartIndex.
                return;
            }

            if ( fanControlIndex >= FanControlCount )
            {
                // Invalid FanControlCount
                return;
            }


            try
            {
                switch( ProfileSaveType )
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry(fanControlIndex);
                        break;
                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase(fanControlIndex);
                        break;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Repeats DeleteFile's range checks, then resolves the registry profile name. It deletes
        /// only when the store reports the profile exists, so deleting an absent profile is a
        /// no-op.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            string                      strProfilePath = string.Empty;
            string                      strFileName    = string.Empty;
            SmartFanConfigDataRegistry  fanConfigHelper = null;

            if ( FanControlCount == 0 )
            {
                return;
            }

            if ( fanControlIndex < StartIndex )
            {
                // Invalid StartIndex.
                return;
            }

            if ( fanControlIndex >= FanControlCount )
            {
                // Invalid FanControlCount
                return;
            }

            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if ( string.IsNullOrEmpty(strProfilePath) )
            {
                return;
            }

            strFileName = System.IO.Path.GetFileNameWithoutExtension(strProfilePath);
            if ( string.IsNullOrEmpty(strFileName) )
            {
                return;
            }

            fanConfigHelper = m_profileCreater as SmartFanConfigDataRegistry;
            fanConfigHelper.ProfileName = strFileName;
                
            if ( fanConfigHelper.Exists == false )
            {
                return;
            }

            fanConfigHelper.Delete();
        }

        /// <summary>
        /// Deletes the per-index XML file directly with System.IO rather than through the store
        /// object. A missing file returns without error.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            string strProfilePath = string.Empty;

            if (FanControlCount == 0)
            {
                return;
            }

            if (fanControlIndex < StartIndex)
            {
                // Invalid StartIndex.
                return;
            }

            if (fanControlIndex >= FanControlCount)
            {
                // Invalid FanControlCount
                return;
            }

            RetrieveProfileFilePath(fanControlIndex, out strProfilePath);
            if (string.IsNullOrEmpty(strProfilePath))
            {
                return;
            }

            if ( System.IO.File.Exists(strProfilePath) == false )
            {
                return;
            }

            System.IO.File.Delete(strProfilePath);
        }
        #endregion
    }
}
