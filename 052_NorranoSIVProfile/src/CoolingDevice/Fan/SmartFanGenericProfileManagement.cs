/*
 * Stores, loads, checks and deletes one configuration object of type T per fan-control index,
 * either in the Windows registry or as files named like FanConfig2.xml. The constructor records
 * the fan-control count and switches to registry mode through Initial, which replaces the backing
 * store object and moves the Changed subscription to it. That subscription is re-raised as
 * ProfilesChanged. Every public Read, Write, Delete and IsExist call dispatches on ProfileSaveType
 * to a registry or file helper. Each helper derives the same name "FanConfig{index}" under a
 * Profile folder in the working directory. Reads, deletes and existence checks swallow exceptions,
 * while writes let them reach the caller.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    using Norrano.App.DataPath;
    using Norrano.SystemManagement;
    using Norrano.Xml;
    using System;
    using System.IO;

    /// <summary>
    /// T needs a parameterless constructor because the existence checks build a blank T to read
    /// into.
    /// </summary>
    public class SmartFanGenericProfileManagement<T> : IDisposable where T : new()
    {
        /// <summary>
        /// Serves as the first index that Delete works on and as the fan-control count given by the
        /// parameterless constructor.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";

        /// <summary>
        /// Holds a GenericConfigurationRegister&lt;T&gt; in registry mode or a
        /// GenericConfigurationFile&lt;T&gt; in file mode. The helpers cast it with "as", so its
        /// concrete type must match ProfileSaveType; if it doesn't, the cast yields null.
        /// </summary>
        private GenericConfigurationAccessBase<T> m_profileCreater;

        /// <summary>
        /// Raised whenever the current backing store raises Changed, with this manager as sender
        /// and the store's event args passed on unchanged.
        /// </summary>
        public event EventHandler ProfilesChanged;

        /// <summary>
        /// Leaves FanControlCount at 0, so IsExist() returns false and Delete() does nothing until
        /// the count is set.
        /// </summary>
        public SmartFanGenericProfileManagement() : this(VAL_IDX_START_PROFILE)
        {
        }

        public SmartFanGenericProfileManagement(int fanControlCount)
        {
            this.InitObjects(fanControlCount);
        }

        /// <summary>
        /// Picks the branch every dispatcher takes. Only WindowsRegistry and File reach a helper;
        /// Read, Write and Delete do nothing for any other value, and existence checks return
        /// false.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }

        public int StartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Sets the upper bound (exclusive) for IsExist(), Delete() and the per-index delete
        /// checks. Changing it takes effect on the next call.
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
        /// Filled from the app data location in InitObjects. The profile paths built below come
        /// from WorkingDirectory.GetCurrentDirectory(true) instead, so this value does not decide
        /// where profiles are read or written.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }

        public void Initial(ProfileSaveTypes saveType)
        {
            string classTypeString = string.Empty;
            string registryRootFolder = string.Empty;

            // Asking for the current type again returns early, which keeps the existing store and
            // its single event subscription.
            if (this.ProfileSaveType == saveType)
            {
                return;
            }
            // Detaches the old store so its Changed no longer reaches this manager. It is skipped
            // in the Unknown state, which is how the first call from InitObjects avoids touching a
            // null store.
            if ((ProfileSaveTypes.Unknown != this.ProfileSaveType) && (null != this.m_profileCreater))
            {
                this.m_profileCreater.Changed -= new EventHandler(this.ProfileCreater_ProfilesChanged);
            }
            this.ProfileSaveType = saveType;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        // Builds "FanConfig" followed by "0", giving "FanConfig0".
                        registryRootFolder = string.Format("{0}0", STR_FAN_PROFILE_PREFIX_NAME);
                        // Turns the full type name of T into a registry sub path, so each
                        // configuration type gets its own key under the SIVProfileText root
                        // folder.
                        FanControlPlatformAnalyst.ClassTypeStringToRegSubPath(typeof(T).ToString(), out classTypeString);
                        this.m_profileCreater = new GenericConfigurationRegister<T>(SIVProfileText.Instance.RootFolder, classTypeString, registryRootFolder);
                        this.m_profileCreater.Changed += new EventHandler(this.ProfileCreater_ProfilesChanged);
                    }
                    break;
                case ProfileSaveTypes.File:
                    {
                        this.m_profileCreater = new GenericConfigurationFile<T>();
                        this.m_profileCreater.Changed += new EventHandler(this.ProfileCreater_ProfilesChanged);
                    }
                    break;
                // For any other value the previous store stays in the field but is no longer
                // subscribed, and ProfileSaveType is already changed, so later calls take no
                // branch.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only when every index from 0 to FanControlCount-1 has a readable profile,
        /// and it stops at the first missing one. With a count of 3 and index 1 missing, it checks
        /// indices 0 and 1 and returns false without checking 2. A count of 0 gives false.
        /// </summary>
        public bool IsExist()
        {
            bool isExist = false;

            if (this.FanControlCount == 0)
            {
                return isExist;
            }
            for (int i = 0; i < this.FanControlCount; i++)
            {
                isExist = CheckProfileExist(i, this.ProfileSaveType);
                if (false == isExist)
                {
                    break;
                }
            }
            return isExist;
        }

        /// <summary>
        /// No bounds check is done here, so any index is looked up by name.
        /// </summary>
        public bool IsExist(int fanControlIndex)
        {
            return CheckProfileExist(fanControlIndex, this.ProfileSaveType);
        }

        /// <summary>
        /// Exceptions from the store reach the caller. The index is not bounds-checked, so index 5
        /// writes FanConfig5 even when FanControlCount is 2.
        /// </summary>
        public void Write(int fanControlIndex, T newSmartFanConfig)
        {
            WriteFanConfig(fanControlIndex, newSmartFanConfig);
        }

        /// <summary>
        /// Errors are swallowed further down, so the caller cannot tell a failed read from a
        /// successful one. When no branch applies, the argument comes back as it was passed in.
        /// </summary>
        public void Read(int fanControlIndex, ref T pCurrentSmartFanConfig)
        {
            ReadFanConfig(fanControlIndex, ref pCurrentSmartFanConfig);
        }

        /// <summary>
        /// Deletes indices StartIndex to FanControlCount-1. Each index catches its own errors, so
        /// one failure does not stop the rest.
        /// </summary>
        public void Delete()
        {
            if (this.FanControlCount == 0)
            {
                return;
            }
            for (int i = this.StartIndex; i < this.FanControlCount; i++)
            {
                DeleteFile(i);
            }
        }

        public void Delete(int fanControlIndex)
        {
            DeleteFile(fanControlIndex);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes before disposing, so the store cannot call back into this manager
                // during or after its disposal.
                this.m_profileCreater.Changed -= new EventHandler(this.ProfileCreater_ProfilesChanged);
                this.m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Order matters here. The store is set to null and the mode to Unknown before Initial
        /// runs, so Initial neither returns early nor tries to unsubscribe from a store that does
        /// not exist.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            string appDataPath;

            this.FanControlCount = fanControlCount;
            this.StartIndex = VAL_IDX_START_PROFILE;
            AppDataLocation pAppDataLocation = new AppDataLocation();
            pAppDataLocation.GetPath(out appDataPath);
            string profileFolder = Path.Combine(appDataPath, STR_PROFILE_FOLDER_NAME);
            this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            this.ProfileDirectory = profileFolder;
            this.m_profileCreater = null;
            this.ProfileSaveType = ProfileSaveTypes.Unknown;
            this.Initial(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Called by every helper, including reads and existence checks, so any of them creates the
        /// Profile folder if it is missing. For index 2 the result is "&lt;working
        /// dir&gt;\Profile\FanConfig2.xml".
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string profileFolder = string.Empty;
            string fileName = string.Empty;

            pProfileFilePath = string.Empty;
            profileFolder = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_PROFILE_FOLDER_NAME);
            if (!System.IO.Directory.Exists(profileFolder))
            {
                // CreateDirectory returns the DirectoryInfo, and setting its Attributes marks the
                // new folder as hidden.
                System.IO.Directory.CreateDirectory(profileFolder).Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                Console.WriteLine("The directory was created successfully at {0}.", System.IO.Directory.GetCreationTime(profileFolder));
            }
            // The index goes into the name as it stands, so a negative index such as -1 yields
            // "FanConfig-1.xml".
            fileName = string.Format("{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(profileFolder, fileName);
        }
        /// <summary>
        /// Gives the same Profile folder path as RetrieveProfileFilePath, but without creating the
        /// folder or naming a file.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string fullPath = string.Empty;
            pProfilePath = string.Empty;

            fullPath = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(fullPath, STR_PROFILE_FOLDER_NAME);
        }

        /// <summary>
        /// Retrieves the name of the type.
        /// </summary>
        /// <param name="sourceClassTypeString">The soure class type string.</param>
        /// <param name="destinationClassName">The destination class name.</param>
        private static void RetrieveTypeName(string sourceClassTypeString, out string destinationClassName)
        {
            FanControlPlatformAnalyst.ClassTypeStringToClassName(sourceClassTypeString, out destinationClassName);
        }

        /// <summary>
        /// Bridges the store's Changed event to this manager's public ProfilesChanged event.
        /// </summary>
        private void ProfileCreater_ProfilesChanged(object sender, EventArgs e)
        {
            this.OnProfilesChanged(e);
        }

        private void OnProfilesChanged(EventArgs e)
        {
            // Without subscribers the delegate is null, so invoking it would throw.
            if (this.ProfilesChanged == null)
            {
                return;
            }
            this.ProfilesChanged(this, e);
        }

        /// <summary>
        /// Maps any exception, including a null store from a failed cast, to false, just as the
        /// default branch does.
        /// </summary>
        private bool CheckProfileExist(int fanControlIndex, ProfileSaveTypes currentProfileSaveType)
        {
            bool isExist = false;

            try
            {
                switch (currentProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        {
                            isExist = CheckProfileExist4WinRegistry(fanControlIndex);
                            break;
                        }
                    case ProfileSaveTypes.File:
                        {
                            isExist = CheckProfileExist4FileBase(fanControlIndex);
                            break;
                        }
                    default:
                        {
                            isExist = false;
                            break;
                        }
                }
            }
            catch
            {
                isExist = false;
            }
            return isExist;
        }

        /// <summary>
        /// A registry profile counts as existing only if its target exists and can be read into a
        /// fresh T. A read that throws is reported as missing.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int fanControlIndex)
        {
            bool isExist = false;
            string sProfileFilePath = string.Empty;

            try
            {
                GenericConfigurationRegister<T> pProfileCreater = this.m_profileCreater as GenericConfigurationRegister<T>;

                this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
                // Only the bare name is kept, so ".../FanConfig2.xml" becomes the registry target
                // "FanConfig2".
                string profileName = Path.GetFileNameWithoutExtension(sProfileFilePath);
                if (string.IsNullOrEmpty(profileName))
                {
                    return isExist;
                }
                // The one store object is shared by all indices, so its TargetName is reset before
                // each operation. Nothing else records which index is selected.
                pProfileCreater.TargetName = profileName;
                if (!pProfileCreater.Exists)
                {
                    return isExist;
                }
                T pDefSmartFanConfig = new T();
                pProfileCreater.Read(ref pDefSmartFanConfig);
                isExist = true;
            }
            catch
            {
                isExist = false;
            }
            return isExist;
        }

        /// <summary>
        /// Same rule as the registry check, but the store is pointed at the full file path instead
        /// of a bare name.
        /// </summary>
        private bool CheckProfileExist4FileBase(int fanControlIndex)
        {
            bool isExist = false;
            string sProfileFilePath = string.Empty;
            T pDefSmartFanConfig;
            GenericConfigurationFile<T> pProfileCreater = null;

            try
            {
                pProfileCreater = this.m_profileCreater as GenericConfigurationFile<T>;

                this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
                pProfileCreater.FilePath = sProfileFilePath;
                if (!pProfileCreater.Exists)
                {
                    return isExist;
                }
                pDefSmartFanConfig = new T();
                pProfileCreater.Read(ref pDefSmartFanConfig);
                isExist = true;
            }
            catch
            {
                isExist = false;
            }
            return isExist;
        }

        /// <summary>
        /// Exceptions are passed on to the caller, and Unknown writes nothing. The caller sees an
        /// exception when a write failed.
        /// </summary>
        private void WriteFanConfig(int fanControlIndex, T newSmartFanConfig)
        {
            try
            {
                // With no default branch, a mode other than WindowsRegistry or File returns
                // without writing and without an exception.
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteFanConfig4WinRegistry(fanControlIndex, newSmartFanConfig);
                        break;
                    case ProfileSaveTypes.File:
                        WriteFanConfig4FileBase(fanControlIndex, newSmartFanConfig);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Points the shared registry store at "FanConfig{index}" and then writes. Errors in Write
        /// propagate to the caller.
        /// </summary>
        private void WriteFanConfig4WinRegistry(int fanControlIndex, T newSmartFanConfig)
        {
            string sProfileFilePath = string.Empty;

            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            string profileName = Path.GetFileNameWithoutExtension(sProfileFilePath);
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            GenericConfigurationRegister<T> pProfileCreater = this.m_profileCreater as GenericConfigurationRegister<T>;
            pProfileCreater.TargetName = profileName;
            pProfileCreater.Write(newSmartFanConfig);
        }

        /// <summary>
        /// Points the shared file store at the full profile path and writes there. The folder
        /// already exists because the path lookup creates it.
        /// </summary>
        private void WriteFanConfig4FileBase(int fanControlIndex, T newSmartFanConfig)
        {
            string sProfileFilePath = string.Empty;

            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            GenericConfigurationFile<T> pProfileCreater = this.m_profileCreater as GenericConfigurationFile<T>;
            pProfileCreater.FilePath = sProfileFilePath;
            pProfileCreater.Write(newSmartFanConfig);
        }

        /// <summary>
        /// The empty catch discards every read failure, leaving the ref argument in whatever state
        /// the store left it.
        /// </summary>
        private void ReadFanConfig(int fanControlIndex, ref T pCurrentSmartFanConfig)
        {
            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadFanConfig4WinRegistry(fanControlIndex, ref pCurrentSmartFanConfig);
                        break;
                    case ProfileSaveTypes.File:
                        ReadFanConfig4FileBase(fanControlIndex, ref pCurrentSmartFanConfig);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Selects "FanConfig{index}" on the shared registry store, then reads into the caller's
        /// object.
        /// </summary>
        private void ReadFanConfig4WinRegistry(int fanControlIndex, ref T pCurrentSmartFanConfig)
        {
            string sProfileFilePath = string.Empty;

            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            string profileName = Path.GetFileNameWithoutExtension(sProfileFilePath);
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            GenericConfigurationRegister<T> pProfileCreater = this.m_profileCreater as GenericConfigurationRegister<T>;
            pProfileCreater.TargetName = profileName;
            pProfileCreater.Read(ref pCurrentSmartFanConfig);
        }

        /// <summary>
        /// Selects the full file path on the shared file store, then reads into the caller's
        /// object.
        /// </summary>
        private void ReadFanConfig4FileBase(int fanControlIndex, ref T pCurrentSmartFanMultiCurveConfig)
        {
            string sProfileFilePath = string.Empty;

            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            GenericConfigurationFile<T> pProfileCreater = this.m_profileCreater as GenericConfigurationFile<T>;
            pProfileCreater.FilePath = sProfileFilePath;
            pProfileCreater.Read(ref pCurrentSmartFanMultiCurveConfig);
        }

        /// <summary>
        /// Accepts only indices in the range StartIndex to FanControlCount-1. With a count of 2,
        /// index 2 or -1 returns silently, and the empty catch hides failures inside the range.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if (fanControlIndex < this.StartIndex)
            {
                return;
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }
            try
            {
                switch (this.ProfileSaveType)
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
        /// Repeats the count and range checks from DeleteFile before building the registry target
        /// name.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            string sProfileFilePath = string.Empty;
            GenericConfigurationRegister<T> pProfileCreater = null;

            if (this.FanControlCount == 0)
            {
                return;
            }
            if (fanControlIndex < this.StartIndex)
            {
                return;
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }
            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            string profileName = Path.GetFileNameWithoutExtension(sProfileFilePath);
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            pProfileCreater = this.m_profileCreater as GenericConfigurationRegister<T>;
            pProfileCreater.TargetName = profileName;
            // Deletes only an existing target, so removing an absent profile is a no-op.
            if (!pProfileCreater.Exists)
            {
                return;
            }
            pProfileCreater.Delete();
        }

        /// <summary>
        /// Repeats the same range checks, then removes the profile file only if it is present on
        /// disk.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            string sProfileFilePath = string.Empty;

            if (this.FanControlCount == 0)
            {
                return;
            }
            if (fanControlIndex < this.StartIndex)
            {
                return;
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }
            this.RetrieveProfileFilePath(fanControlIndex, out sProfileFilePath);
            if (string.IsNullOrEmpty(sProfileFilePath))
            {
                return;
            }
            if (!File.Exists(sProfileFilePath))
            {
                return;
            }
            File.Delete(sProfileFilePath);
        }
    }
}
