/*
 * Manages one saved fan configuration per fan index, stored either as registry values or as XML
 * files, by delegating to a single storage object chosen in Initial. Each index maps to the name
 * FanConfig plus the index, so index 0 gives FanConfig0.xml. The registry store uses that name
 * without its extension as the value name, and the file store uses the full path. The instance
 * Read, Write, Delete and IsExist methods switch on ProfileSaveType, set the name or path on the
 * shared storage object, then call it, so that object's state changes on every call. Change
 * notifications from the storage object are re-raised through the ProfilesChanged event.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Norrano.SystemManagement;
using Norrano.App.DataPath;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// 提供與 Fan 管理控制有關的組態設定資料介面
    /// </summary>
    public class SmartFanConfigProfileManager : IDisposable
    {
        #region Const Member Variables

        /// <summary>
        /// First valid fan index. InitObjects assigns it to StartIndex, and the default constructor
        /// also passes it as the fan count.
        /// </summary>
        private const int      VAL_IDX_START_PROFILE    = 0;

        private const string   STR_DEFAULT_ROOT_FOLDER = "SIV";
        private const string   STR_PROFILE_FOLDER_NAME = "Profile";

        /// <summary>
        /// Profile files are named FanConfig&lt;index&gt;.xml, and GetCount and DeleteAll match
        /// them with the pattern FanConfig*.xml.
        /// </summary>
        private const string   STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string   STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";
        
        #endregion  // Const Member Variables

        #region Member Variables

        /// <summary>
        /// The single storage object behind all instance operations. Initial replaces it, and each
        /// profile operation sets its ProfileName or FilePath before using it.
        /// </summary>
        private SmartFanConfigAccessBase m_profileCreater = null;

        #endregion  // Member Variables

        #region Construction Destruction

        /// <summary>
        /// Gives FanControlCount 0. Until the count is set, IsExist returns false, Delete does
        /// nothing and CreateNew throws.
        /// </summary>
        public SmartFanConfigProfileManager() : this(VAL_IDX_START_PROFILE)
        {
        }

        /// <summary>
        /// Runs InitObjects, which selects registry storage. The registry store creates its keys
        /// during construction and may throw.
        /// </summary>
        public SmartFanConfigProfileManager(int fanControlCount)
        {
            InitObjects(fanControlCount);
        }

        #endregion  // Construction Destruction

        #region Public Events

        #region ProfilesChanged

        //
        // Using a private event for the event handle 
        // is the general way to avoid the thread-safe issue
        //
        private event EventHandler ProfilesChangedEvent;
         
        /// <summary>
         /// Occurs when profiles is changed.
         /// </summary>
        public event EventHandler ProfilesChanged
        {
            // Lock-free add: it reads the current delegate, combines the new handler with it, and
            // retries until no other thread changed the field in between.
            add
            {
                EventHandler handler = this.ProfilesChangedEvent;
                EventHandler assumed;
                
                do
                {
                    assumed = handler;
                    EventHandler currValue = (EventHandler)Delegate.Combine(assumed, value);
                    // CompareExchange stores currValue only if the field still equals assumed, and
                    // returns the field's earlier value. A mismatch means another thread changed
                    // the field, so the loop retries from that value.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ProfilesChangedEvent,
                                                                                         currValue,
                                                                                         assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                EventHandler handler = this.ProfilesChangedEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    // Delegate.Remove drops the last matching handler. Removing a handler that was
                    // never added leaves the list unchanged and still ends the loop.
                    EventHandler currValue = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ProfilesChangedEvent,
                                                                                         currValue,
                                                                                         assumed);
                }
                while (handler != assumed);
            }
        }

        #endregion  // ProfilesChanged

        #endregion  // Public Events
        #region Public Properties

        /// <summary>
        /// Unknown until InitObjects calls Initial. Initial compares against this value to skip a
        /// switch to the type already in use.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to 0 by InitObjects. It is the lower bound for indexes in CreateNew and the delete
        /// methods.
        /// </summary>
        public int StartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Exclusive upper bound for fan indexes. A value of zero makes IsExist return false,
        /// Delete do nothing and CreateNew throw.
        /// </summary>
        public int FanControlCount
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
        /// Set in InitObjects to the application data location plus the Profile folder name.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }

        #endregion  // Public Properties

        #region Public Methods

        /// <summary>
        /// 初始化實體儲存方式
        /// </summary>
        /// <param name="saveType">要儲存使用者設定檔的類型</param>
        public void Initial(ProfileSaveTypes saveType)
        {
            // Calling again with the current type keeps the existing storage object and its
            // subscription.
            if (ProfileSaveType == saveType)
                return;

            // Initail profile value depends on current Storage Type.
            if (ProfileSaveTypes.Unknown != ProfileSaveType && null != m_profileCreater)
            {
                // Detaches from the old store so that it no longer forwards changes to this
                // manager.
                m_profileCreater.ProfilesChanged -= ProfileCreater_ProfilesChanged;
            }

            ProfileSaveType = saveType;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        // Created with an empty profile name. Each later call sets ProfileName
                        // from the fan index.
                        m_profileCreater = new SmartFanConfigDataRegistry();

                        // Subscribed here so store changes reach ProfilesChanged. The next call
                        // that switches type detaches it again.
                        m_profileCreater.ProfilesChanged +=
                            new EventHandler(ProfileCreater_ProfilesChanged);
                    }
                    break;

                case ProfileSaveTypes.File:
                    {
                        // The file store gets no path here. Each operation sets FilePath from the
                        // fan index.
                        m_profileCreater = new SmartFanConfigDataFile();

                        m_profileCreater.ProfilesChanged +=
                            new EventHandler(ProfileCreater_ProfilesChanged);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 判別所有的Fan Profile設定檔是否存在
        /// </summary>
        /// <returns>true是存在；false否</returns>
        public bool IsExist()
        {
            // True only if every index from 0 to FanControlCount-1 has a readable profile, and the
            // loop stops at the first missing one. For example, with a count of 3 and index 1
            // missing, indexes 0 and 1 are checked and false is returned.
            bool existed = false;

            if( 0 == FanControlCount )
                return existed;

            for (int fanControlIndex = 0; fanControlIndex < FanControlCount; ++fanControlIndex)
            {
                existed = CheckProfileExist(fanControlIndex);
                if (!existed)
                    break;
            }

            return existed;
        }

        /// <summary>
        /// 判別指定的Fan Profile設定檔是否存在
        /// </summary>
        /// <param name="fanControlIndex">目標設定檔所屬的風扇 Index 值</param>
        /// <returns>true是存在；false否</returns>
        public bool IsExist(int fanControlIndex)
        {
            // Uses the same index-to-name mapping as reading and writing, and applies no range
            // check.
            return CheckProfileExist(fanControlIndex);
        }

        public void CreateNew(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Titles are one-based, so index 0 becomes "Fan 1".
            string fanControlTitle = string.Format("Fan {0}", fanControlIndex + 1);
            // Defaults: hardware monitoring on, voltage control mode and the system temperature
            // input.
            CreateNew(fanControlIndex, true, fanControlTitle, FanSpeedControlModes.Voltage, FanTemperatureInput.SYSTEM, ref smartGuardianFanConfigs);
        }

        //
        //  條列各散熱風扇支援監控的溫度來源／配置模式／配置值
        //
        public void CreateNew(int fanControlIndex,
                              bool bSwHardwareMonitor,
                              string fanControlTitle, 
                              FanSpeedControlModes controlMode, 
                              FanTemperatureInput temperatureInputSelection,
                              ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Builds a default profile from the given smart-mode entries and writes it through the
            // current store, replacing any profile already saved at this index. A count of zero
            // rejects every index before the range test is reached.
            if( 0 == FanControlCount )
                throw new ArgumentOutOfRangeException();

            // Indexes below StartIndex or at or above FanControlCount are rejected.
            if (fanControlIndex < StartIndex || fanControlIndex >= FanControlCount)
                throw new ArgumentOutOfRangeException();

            // At least one entry is required, because the first one seeds the fixed-mode settings.
            if (0 == smartGuardianFanConfigs.Count)
                throw new ArgumentException();

            try
            {
                //
                // 建立預設值
                //
                SmartFanConfig fanOptions = new SmartFanConfig();

                fanOptions.Title = fanControlTitle;
                fanOptions.ControlMode = controlMode;
                fanOptions.TemperatureInput = temperatureInputSelection;
                // New profiles always start in smart mode.
                fanOptions.Mode = FanConfigMode.SmartFanMode;
                fanOptions.SwHardwareMonitor = bSwHardwareMonitor;

                // MUST: Allocate memory spcae for Current SMART MODE and FIXED MODE
                fanOptions.SmartModeConfig = new SmartGuardianFanConfigCollection();
                fanOptions.FixedModeConfig = new SmartGuardianFanConfig();

                // MUST: For alloc. free sapce for record config of 6 temperature Zone
                foreach (var smartFanGuardianData in smartGuardianFanConfigs)
                {
                    fanOptions.SmartModeConfig.Add(smartFanGuardianData);
                }

                //
                // Setup default entities for FIXED Mode
                //
                SmartGuardianFanConfig firstApplicableFanConfig = smartGuardianFanConfigs[0];
                // Fixed mode starts from constant temperature limits: off at 0, start at 70 and
                // full speed at 72.
                fanOptions.FixedModeConfig.TemperatureLimitValueOfFanOff = 0;
                fanOptions.FixedModeConfig.TemperatureLimitValueOfFanStart = 70;
                fanOptions.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = 72;
                // Start PWM, delta temperature and zone boundary are copied from the first
                // smart-mode entry.
                fanOptions.FixedModeConfig.StartPWM = firstApplicableFanConfig.StartPWM;
                // Slope is reduced to a flag: 0 when the first entry's slope is exactly 0.0,
                // otherwise 1. A slope of 2.5 therefore becomes 1.
                fanOptions.FixedModeConfig.Slope = (firstApplicableFanConfig.Slope == 0.0f) ? 0 : 1;
                fanOptions.FixedModeConfig.DeltaTemperature = firstApplicableFanConfig.DeltaTemperature;
                fanOptions.FixedModeConfig.TargetZoneBoundary = firstApplicableFanConfig.TargetZoneBoundary;

                //
                // Record current user control profile
                //
                Write(fanControlIndex, ref fanOptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 寫入指定的設定值
        /// </summary>
        /// <param name="fanControlIndex">表示此設定檔所位屬的風扇 Index 值</param>
        /// <param name="pFanConfig">目標設定資料</param>
        public void Write(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            // WriteFanConfig passes every exception on, so a failed write throws here.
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
        /// pFanConfig keeps the value passed in when the profile is missing or unreadable, or when
        /// the save type is Unknown.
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
        /// 刪除設定值
        /// </summary>
        public void Delete()
        {
            if( 0 == FanControlCount )
                return;

            // Covers indexes from StartIndex to FanControlCount-1. A failure on one index is
            // swallowed by DeleteFile, and the loop continues with the next.
            for (int startIndex = StartIndex; startIndex < FanControlCount; ++startIndex)
            {
                DeleteFile(startIndex);
            }
        }

        public void Delete(int fanControlIndex)
        {
            // Out-of-range indexes are ignored rather than rejected.
            DeleteFile(fanControlIndex);
        }

        /// <summary>
        /// 釋放物件
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion  // Public Methods

        #region Public Static Methods

        public static int GetCount()
        {
            // With no type given, this counts registry profiles only.
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Static, so it uses each store's own path rules and not this instance's settings. Any
        /// other save type counts 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int nCount = 0;
            string profilePath = string.Empty;
            string profileNamePattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        // Counts every value name in the registry folder, including names that do
                        // not start with FanConfig.
                        nCount = SmartFanConfigDataRegistry.GetCount();
                    }
                    break;

                case ProfileSaveTypes.File:
                    {
                        // Working directory plus Profile, the same folder that
                        // RetrieveProfileFilePath writes into.
                        RetrieveProfileDirectoryPath(out profilePath);
                        profileNamePattern = string.Format("{0}*.{1}",
                                                            STR_FAN_PROFILE_PREFIX_NAME,
                                                            STR_FAN_PROFILE_EXTENSION_NAME);

                        nCount = SmartFanConfigDataFile.GetCount(profilePath, profileNamePattern);
                    }
                    break;

                default:
                    nCount = 0;
                    break;
            }

            return nCount;
        }

        public static void DeleteAll()
        {
            // With no type given, this clears the registry store only.
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }

        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string profilePath = string.Empty;
            string profileNamePattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        SmartFanConfigDataRegistry.DeleteAll();
                    }
                    break;

                case ProfileSaveTypes.File:
                    {
                        // Same folder and FanConfig*.xml pattern as the file branch of GetCount.
                        RetrieveProfileDirectoryPath(out profilePath);
                        profileNamePattern = string.Format("{0}*.{1}",
                                                            STR_FAN_PROFILE_PREFIX_NAME,
                                                            STR_FAN_PROFILE_EXTENSION_NAME);
                        SmartFanConfigDataFile.DeleteAll(profilePath, profileNamePattern);
                    }
                    break;


                default:
                    break;
            }
        }

        #endregion  // Public Static Methods

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes before disposing the store so that this manager stops receiving its
                // change events.
                m_profileCreater.ProfilesChanged -= this.ProfileCreater_ProfilesChanged;

                m_profileCreater.Dispose();
            }
        }

        #endregion  // Protected Methods

        #region Private Methods - Make sure to every profile creater has been created

        /// <summary>
        /// ProfileSaveType is set to Unknown before Initial is called, so the equality check there
        /// does not skip creating the registry store and no unsubscribe is attempted on a null
        /// store.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            FanControlCount = fanControlCount;
            StartIndex = VAL_IDX_START_PROFILE;

            string appInstalledLocation = string.Empty;
            AppDataLocation pathOfMachine = new AppDataLocation();
            pathOfMachine.GetPath(out appInstalledLocation);
            // ProfileDirectory is rooted in the app data location, while the profile path helpers
            // use the working directory.
            string profilePath = System.IO.Path.Combine(appInstalledLocation, STR_PROFILE_FOLDER_NAME);

            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory = profilePath;
            m_profileCreater = null;

            ProfileSaveType = ProfileSaveTypes.Unknown;
            // Selects registry storage by default. Initial(ProfileSaveTypes.File) switches to
            // files.
            Initial(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Builds &lt;working dir&gt;\Profile\FanConfig&lt;index&gt;.xml, so index 2 gives
        /// ...\Profile\FanConfig2.xml. It creates the Profile folder if it is missing, including
        /// when registry storage only needs the name.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string exeDir = string.Empty;
            string profileDir = string.Empty;
            string profileName = string.Empty;

            pProfileFilePath = string.Empty;

            exeDir = WorkingDirectory.GetCurrentDirectory(true);
            profileDir = Path.Combine(exeDir, STR_PROFILE_FOLDER_NAME);
            if (false == Directory.Exists(profileDir))
            {
                DirectoryInfo di = Directory.CreateDirectory(profileDir);
                // Marks the newly created folder as hidden.
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                // Writes the folder's creation time to the console.
                Console.WriteLine("The directory was created successfully at {0}.",
                                        Directory.GetCreationTime(profileDir));
            }
            // The index is not range-checked here; callers apply their own bounds.
            profileName = string.Format("{0}{1}.{2}",
                                        STR_FAN_PROFILE_PREFIX_NAME,
                                        fanControlIndex,
                                        STR_FAN_PROFILE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(profileDir, profileName);
        }

        /// <summary>
        /// Returns the same folder as RetrieveProfileFilePath but never creates it.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string exeDir = string.Empty;
            pProfilePath = string.Empty;

            exeDir = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(exeDir, STR_PROFILE_FOLDER_NAME);
        }

        /// <summary>
        /// Re-raises the store's change notification with this manager as sender.
        /// </summary>
        private void ProfileCreater_ProfilesChanged(object sender, EventArgs e)
        {
            OnProfilesChanged(e);
        }

        /// <summary>
        /// 觸發產生「ProfilesChange」事件
        /// </summary>
        /// <param name="e">觸發此事件的物件</param>
        private void OnProfilesChanged(EventArgs e)
        {
            // Returns quietly when no handler is subscribed.
            if (null == ProfilesChangedEvent)
                return;
            
            ProfilesChangedEvent(this, e);
        }

        /// <summary>
        /// Any exception, and any save type other than registry or file, counts as missing.
        /// </summary>
        private bool CheckProfileExist(int fanControlIndex)
        {
            bool isExisted = false;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        isExisted = CheckProfileExist4WinRegistry(fanControlIndex);
                        break;

                    case ProfileSaveTypes.File:
                        isExisted = CheckProfileExist4FileBase(fanControlIndex);
                        break;

                    default:
                        isExisted = false;
                        break;
                }
            }
            catch
            {
                isExisted = false;
            }

            return isExisted;
        }

        /// <summary>
        /// Counts a profile as present only if its value exists and it reads without throwing; the
        /// data read is discarded.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int fanControlIndex)
        {
            bool isExisted = false;

            string fullPathOfProfile = string.Empty;

            try
            {
                SmartFanConfigDataRegistry profileReader = m_profileCreater as SmartFanConfigDataRegistry;

                // MUST: Retrieve software DB. file name for target fan API
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                // FanConfig2.xml becomes the value name FanConfig2.
                string targetProfileName = Path.GetFileNameWithoutExtension(fullPathOfProfile);
                if( string.IsNullOrEmpty(targetProfileName) ) 
                    return isExisted;

                // Changes the ProfileName of the shared store, which later Read, Write and Delete
                // calls overwrite again.
                profileReader.ProfileName = targetProfileName;

                // Check sfwDB. exist or not
                if (!m_profileCreater.Exists)
                    return isExisted;

                // Read this target profile DB. via Inetrface class of IFanConfigAccess
                SmartFanConfig fanOptions = new SmartFanConfig();
                // The read confirms the stored XML deserializes. A parse error lands in the catch
                // and returns false.
                profileReader.Read(ref fanOptions);

                isExisted = true;
            }
            catch
            {
                isExisted = false;
            }

            return isExisted;
        }

        /// <summary>
        /// Same check for files, setting FilePath to the full profile path first.
        /// </summary>
        private bool CheckProfileExist4FileBase(int fanControlIndex)
        {
            bool isExisted = false;
            string fullPathOfProfile = string.Empty;

            try
            {
                SmartFanConfigDataFile profileReader = m_profileCreater as SmartFanConfigDataFile;

                // MUST: Retrieve software DB. file name for target fan API
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                // Sets the shared store's path, which later operations overwrite.
                profileReader.FilePath = fullPathOfProfile;

                // Check sfwDB. exist or not
                if (!m_profileCreater.Exists)
                    return isExisted;

                // Read this target profile DB. via Inetrface class of IFanConfigAccess
                SmartFanConfig fanOptions = new SmartFanConfig();
                profileReader.Read(ref fanOptions);

                isExisted = true;
            }
            catch
            {
                isExisted = false;
            }

            return isExisted;
        }

        /// <summary>
        /// 寫入指定的設定值
        /// </summary>
        /// <param name="fanControlIndex">設定資料的所屬項目</param>
        /// <param name="pFanConfig">暫存設定值</param>
        private void WriteFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            // All exceptions from the store-specific writers are passed on, so Write throws for
            // storage errors.
            try
            {
                // With any other save type nothing is written and no error is raised.
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteFanConfig4WinRegistry(fanControlIndex, ref pFanConfig);
                        break;

                    case ProfileSaveTypes.File:
                        WriteFanConfig4FileBase(fanControlIndex, ref pFanConfig);
                        break;

                    default:
                        break;
                }
            }
            catch
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// Maps the index to its registry value name and writes through the shared store. Store
        /// errors propagate.
        /// </summary>
        private void WriteFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string fullPathOfProfile = string.Empty;

                // Generate target profile path.
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if (string.IsNullOrEmpty(fullPathOfProfile))
                    return;

                string targetProfileName = Path.GetFileNameWithoutExtension(fullPathOfProfile);
                if (string.IsNullOrEmpty(targetProfileName))
                    return;

                // Write out the custom profile.
                SmartFanConfigDataRegistry profileWriter = m_profileCreater as SmartFanConfigDataRegistry;

                profileWriter.ProfileName = targetProfileName;
                // The registry store skips an empty serialized result without error.
                profileWriter.Write(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps the index to FanConfig&lt;index&gt;.xml in the Profile folder and writes through
        /// the shared file store. Errors propagate.
        /// </summary>
        private void WriteFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string fullPathOfProfile = string.Empty;

                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if( string.IsNullOrEmpty(fullPathOfProfile) )
                    return;

                SmartFanConfigDataFile profileWriter = m_profileCreater as SmartFanConfigDataFile;

                profileWriter.FilePath = fullPathOfProfile;
                profileWriter.Write(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Errors from either store are discarded here, which is why Read never throws.
        /// </summary>
        private void ReadFanConfig(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadFanConfig4WinRegistry(fanControlIndex, ref pFanConfig);
                        break;

                    case ProfileSaveTypes.File:
                        ReadFanConfig4FileBase(fanControlIndex, ref pFanConfig);
                        break;

                    default:
                        break;
                }
            }
            catch
            {
            }

            return;
        }

        /// <summary>
        /// Same name mapping as the registry write path. Errors reach ReadFanConfig, which drops
        /// them.
        /// </summary>
        private void ReadFanConfig4WinRegistry(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string fullPathOfProfile = string.Empty;

                // Generate target profile path.
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if (string.IsNullOrEmpty(fullPathOfProfile))
                    return;

                string targetProfileName = Path.GetFileNameWithoutExtension(fullPathOfProfile);
                if (string.IsNullOrEmpty(targetProfileName))
                    return;

                // Read the custom profile.
                SmartFanConfigDataRegistry profileWriter = m_profileCreater as SmartFanConfigDataRegistry;

                profileWriter.ProfileName = targetProfileName;
                // Leaves pFanConfig unchanged when the value is absent.
                profileWriter.Read(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the shared file store's path for this index and reads from it. Errors are dropped
        /// by ReadFanConfig.
        /// </summary>
        private void ReadFanConfig4FileBase(int fanControlIndex, ref SmartFanConfig pFanConfig)
        {
            try
            {
                string fullPathOfProfile = string.Empty;

                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if( string.IsNullOrEmpty(fullPathOfProfile) )
                    return;

                SmartFanConfigDataFile profileWriter = m_profileCreater as SmartFanConfigDataFile;

                profileWriter.FilePath = fullPathOfProfile;
                profileWriter.Read(ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Indexes outside StartIndex to FanControlCount-1 do nothing. Errors from either store are
        /// swallowed.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >= FanControlCount)
                return;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry(fanControlIndex);
                        break;

                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase(fanControlIndex);
                        break;

                    default:
                        break;
                }
            }
            catch
            {
            }

            return;
        }

        /// <summary>
        /// Repeats DeleteFile's range checks, then removes this index's registry value if it
        /// exists.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            if (0 == FanControlCount)
                return;

            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >= FanControlCount)
                return;

            try
            {
                string fullPathOfProfile = string.Empty;

                // Generate target profile path.
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if (string.IsNullOrEmpty(fullPathOfProfile))
                    return;

                // Delete the profile if it exists
                string profileName = Path.GetFileNameWithoutExtension(fullPathOfProfile);
                if (string.IsNullOrEmpty(profileName))
                    return;

                SmartFanConfigDataRegistry profileWriter = m_profileCreater as SmartFanConfigDataRegistry;
                profileWriter.ProfileName = profileName;
                // An absent value is skipped rather than treated as an error.
                if (!profileWriter.Exists )
                    return;

                profileWriter.Delete();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes FanConfig&lt;index&gt;.xml from the Profile folder if it is present. File.Delete
        /// errors propagate to DeleteFile, which drops them.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            if(0 == FanControlCount)
                return;

            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >= FanControlCount)
                return;

            try
            {
                string fullPathOfProfile = string.Empty;

                // Generate target profile path.
                RetrieveProfileFilePath(fanControlIndex, out fullPathOfProfile);
                if (string.IsNullOrEmpty(fullPathOfProfile))
                    return;

                // Delete the profile file if it exists
                if (!File.Exists(fullPathOfProfile))
                    return;

                File.Delete(fullPathOfProfile);
            }
            catch
            {
                throw;
            }
        }

        #endregion  // Private Methods
    }
}
