/*
 * Stores, reads, checks and deletes one fan multi-curve configuration profile per fan control
 * index, using a single accessor that writes either to the Windows registry or to XML files in a
 * Profile folder under the working directory. Each index maps to the name FanConfig{index}, which
 * is a registry target name or the file FanConfig{index}.xml. Per-index reads, writes and
 * existence checks first point the shared accessor at that name and then dispatch on
 * ProfileSaveType. Initial chooses the backend and relays the accessor's Changed event as
 * ProfilesChanged, and the constructor starts in registry mode. Static members count or delete all
 * profiles or build one in memory without needing an instance, and the copy helpers rebuild curve
 * data with FanSpeed reset to zero.
 */
using System;
using System.IO;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Xml;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    /// <summary>
    /// Dispose detaches from the current accessor and disposes it.
    /// </summary>
    public class SmartFanMultiCurveConfigProfileManagement : IDisposable
    {
        /// <summary>
        /// Lowest index handled by Delete() and DeleteFile through StartIndex, and the index in the
        /// registry default profile name. It is also the fan count that the parameterless
        /// constructor passes on.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;

        private const String STR_DEFAULT_ROOT_FOLDER = "SIV";
        /// <summary>
        /// Folder name under the working directory that holds profile files. Registry mode creates
        /// this folder too, because profile names are derived through RetrieveProfileFilePath.
        /// </summary>
        private const String STR_PROFILE_FOLDER_NAME = "Profile";
        private const String STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        /// <summary>
        /// Every profile name is this prefix plus the fan control index, so index 3 gives
        /// FanConfig3 (FanConfig3.xml on disk). GetCount and DeleteAll use the pattern
        /// FanConfig*.xml.
        /// </summary>
        private const String STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";

        /// <summary>
        /// The one accessor for the current backend: a GenericConfigurationRegister in registry
        /// mode, a GenericConfigurationFile in file mode. Its TargetName or FilePath is shared
        /// state that each per-index operation overwrites just before using it.
        /// </summary>
        private GenericConfigurationAccessBase<SmartFanMultiCurveConfig> m_profileCreater;

        /// <summary>
        /// Passes VAL_IDX_START_PROFILE (0) as the fan count. Until FanControlCount is assigned,
        /// IsExist() returns false, Delete() does nothing and DeleteFile ignores every index.
        /// </summary>
        public SmartFanMultiCurveConfigProfileManagement()
            : this(VAL_IDX_START_PROFILE)
        {
        }

        /// <summary>
        /// Stores the count and selects registry storage; see InitObjects for the order of setup.
        /// </summary>
        public SmartFanMultiCurveConfigProfileManagement(int fanControlCount)
        {
            InitObjects(fanControlCount);
        }

        /// <summary>
        /// Raised with this manager as sender whenever the current accessor raises Changed. Once
        /// Initial moves to another backend, the old accessor's events no longer reach it.
        /// </summary>
        public event EventHandler ProfilesChanged;

        /// <summary>
        /// Changed only through Initial or by subclasses. It chooses the branch taken by every
        /// existence check, read, write and single delete.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Lower bound of the index range [StartIndex, FanControlCount) used by Delete() and
        /// DeleteFile; InitObjects sets it to 0.
        /// </summary>
        public int StartIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// Exclusive upper bound of the indices that Delete() and DeleteFile act on and that
        /// IsExist() checks. It is publicly settable, and a new value changes that range at once.
        /// </summary>
        public int FanControlCount
        {
            get;
            set;
        }

        public String ProfileFolderName
        {
            get;
            protected set;
        }

        /// <summary>
        /// InitObjects sets this to the Profile folder under the application-data path.
        /// </summary>
        public String ProfileDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Switches the storage backend. It does nothing if saveType is already current; otherwise
        /// it detaches the relay from the old accessor, creates an accessor for the new type and
        /// attaches the relay to it.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            String targetName = String.Empty;
            // Gives FanConfig0, which is passed to the registry accessor as its default profile
            // name.
            String defaultProfile = String.Format("{0}{1}", STR_FAN_PROFILE_PREFIX_NAME, VAL_IDX_START_PROFILE);

            // Keeps the existing accessor and its single subscription, so calling Initial again
            // with the same type does not subscribe twice.
            if (ProfileSaveType == saveType)
                return;

            // Skipped on the first call from InitObjects, where the type is still Unknown and no
            // accessor exists yet.
            if ((ProfileSaveType != ProfileSaveTypes.Unknown) && (m_profileCreater != null))
                m_profileCreater.Changed -= new EventHandler(ProfileCreater_ProfilesChanged);

            // Set before the switch. If Unknown is passed after another type, no case runs and the
            // old accessor stays in m_profileCreater without the relay. Later checks, reads,
            // writes and deletes then match no branch.
            ProfileSaveType = saveType;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    // The registry sub-path comes from the namespace-qualified type name of
                    // SmartFanMultiCurveConfig. GetCount and DeleteAll derive it the same way, so
                    // all three address the same location.
                    RetrieveRegSubPath(typeof(SmartFanMultiCurveConfig).ToString(), out targetName);

                    m_profileCreater = new GenericConfigurationRegister<SmartFanMultiCurveConfig>(SIVProfileText.Instance.RootFolder, targetName, defaultProfile);
                    m_profileCreater.Changed += new EventHandler(ProfileCreater_ProfilesChanged);
                    break;

                case ProfileSaveTypes.File:
                    // The file accessor gets no path here; each operation sets FilePath for its
                    // index before using it.
                    m_profileCreater = new GenericConfigurationFile<SmartFanMultiCurveConfig>();
                    m_profileCreater.Changed += new EventHandler(ProfileCreater_ProfilesChanged);
                    break;
            }
        }
        
        /// <summary>
        /// True only when every index from 0 to FanControlCount - 1 has a readable profile, and it
        /// stops at the first missing one. A count of 0 or below gives false.
        /// </summary>
        public Boolean IsExist()
        {
            Boolean isExist = false;

            if (FanControlCount == 0)
                return isExist;

            for (int deviceIndex = 0; deviceIndex < FanControlCount; deviceIndex++)
            {
                isExist = CheckProfileExist(deviceIndex);

                if (!isExist)
                    break;
            }

            return isExist;
        }

        /// <summary>
        /// Checks one index without comparing it to FanControlCount; any error counts as missing.
        /// </summary>
        public Boolean IsExist(int fanControlIndex)
        {
            return CheckProfileExist(fanControlIndex);
        }

        /// <summary>
        /// Replaces the profile at this index. The mode is always Manual, and every extra vector in
        /// both curves takes temperatureInputSelection. Write failures are passed on to the caller.
        /// </summary>
        public void Create(int fanControlIndex, Boolean bSoftwareOperationMode, String fanControlTitle, FanSpeedControlModes fanSpeedControlMode, int temperatureInputSelection, SmartFanControlConfig newSmartModeConfig, SmartFanControlConfig newFixedModeConfig)
        {
            SmartFanMultiCurveConfig newSmartFanMultiCurveConfig = null;
            SmartFanControlConfig     mirrorSmartModeConfig      = null;
            SmartFanControlConfig     mirrorFixedModeConfig      = null;
            
            // Removes any old profile first. DeleteFile ignores indices outside [StartIndex,
            // FanControlCount) and swallows errors, so the write below still happens for such an
            // index.
            DeleteFile(fanControlIndex);

            newSmartFanMultiCurveConfig = new SmartFanMultiCurveConfig();

            newSmartFanMultiCurveConfig.Title = fanControlTitle;
            newSmartFanMultiCurveConfig.ControlMode = fanSpeedControlMode;
            newSmartFanMultiCurveConfig.TemperatureInputSelection = temperatureInputSelection;
            newSmartFanMultiCurveConfig.Mode = FanConfigMode.ManualMode;
            newSmartFanMultiCurveConfig.SoftwareOperationMode = bSoftwareOperationMode;

            // The copy helpers fill the objects taken from the new config in place and do not
            // reassign the ref arguments.
            mirrorSmartModeConfig = newSmartFanMultiCurveConfig.SmartModeConfig;
            CopySmartModeConfig(newSmartModeConfig, temperatureInputSelection, ref mirrorSmartModeConfig);

            mirrorFixedModeConfig = newSmartFanMultiCurveConfig.FixedModeConfig;
            // The fixed curve's DeltaTemperature is taken from the smart curve, not from
            // newFixedModeConfig. CopyFixedModeConfig converts it with Convert.ToByte, so a value
            // outside 0 to 255 throws OverflowException after the old profile was deleted and
            // before anything is written.
            CopyFixedModeConfig(newFixedModeConfig, temperatureInputSelection, newSmartModeConfig.FanConfig.DeltaTemperature, ref mirrorFixedModeConfig);

            Write(fanControlIndex, newSmartFanMultiCurveConfig);
        }

        
        /// <summary>
        /// Unlike Create, this does not delete first and does not range-check the index.
        /// </summary>
        public void Write(int fanControlIndex, SmartFanMultiCurveConfig newSmartFanMultiCurveConfig)
        {
            WriteFanConfig(fanControlIndex, newSmartFanMultiCurveConfig);
        }

        /// <summary>
        /// Fills the ref argument from the stored profile. ReadFanConfig swallows every failure, so
        /// a missing or unreadable profile raises no error and looks like a normal return. Call
        /// IsExist first when the difference matters.
        /// </summary>
        public void Read(int fanControlIndex, ref SmartFanMultiCurveConfig pCurrentSmartFanMultiCurveConfig)
        {
            ReadFanConfig(fanControlIndex, ref pCurrentSmartFanMultiCurveConfig);
        }
        
        /// <summary>
        /// Deletes indices StartIndex to FanControlCount - 1 one at a time. DeleteFile swallows
        /// each failure, so the loop carries on past a failed index.
        /// </summary>
        public void Delete()
        {
            if (FanControlCount == 0)
                return;

            for (int deviceIndex = StartIndex; deviceIndex < FanControlCount; deviceIndex++)
            {
                DeleteFile(deviceIndex);
            }
        }

        /// <summary>
        /// Out-of-range indices and backend errors are ignored without notice.
        /// </summary>
        public void Delete(int fanControlIndex)
        {
            DeleteFile(fanControlIndex);
        }
        
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        
        // Module functions
        public static int GetCount()
        {
            // Counts profiles in the registry, the backend the constructor selects.
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Static, so it does not depend on any instance's backend. Registry mode passes the root
        /// folder and the type's sub-path to the registry accessor's count. File mode passes the
        /// Profile folder and the pattern FanConfig*.xml to the file accessor's count. Other types
        /// give 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int    profileCount      = 0;
            String profileDirectory  = String.Empty;
            String searchPattern     = String.Empty;
            String registrySubPath   = String.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    RetrieveRegSubPath(typeof(SmartFanMultiCurveConfig).ToString(), out registrySubPath);

                    profileCount = GenericConfigurationRegister<SmartFanMultiCurveConfig>.GetCount(SIVProfileText.Instance.RootFolder, registrySubPath);
                    break;

                case ProfileSaveTypes.File:
                    // Unlike RetrieveProfileFilePath, this does not create the folder when it is
                    // missing.
                    RetrieveProfileDirectoryPath(out profileDirectory);

                    searchPattern = String.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);

                    profileCount = GenericConfigurationFile<SmartFanMultiCurveConfig>.GetCount(profileDirectory, searchPattern);
                    break;

                default:
                    profileCount = 0;
                    break;
            }

            return profileCount;
        }

        /// <summary>
        /// Deletes all profiles in the registry.
        /// </summary>
        public static void DeleteAll()
        {
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Passes the same location and pattern that GetCount uses to the accessor's static
        /// DeleteAll, without regard to FanControlCount. Other save types do nothing.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            String profileDirectory = String.Empty;
            String searchPattern    = String.Empty;
            String registrySubPath  = String.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    RetrieveRegSubPath(typeof(SmartFanMultiCurveConfig).ToString(), out registrySubPath);

                    GenericConfigurationRegister<SmartFanMultiCurveConfig>.DeleteAll(SIVProfileText.Instance.RootFolder, registrySubPath);
                    break;

                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out profileDirectory);

                    searchPattern = String.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    
                    GenericConfigurationFile<SmartFanMultiCurveConfig>.DeleteAll(profileDirectory, searchPattern);
                    break;
            }
        }

        /// <summary>
        /// Builds a config in memory without storing it. Unlike Create, it takes the mode from
        /// fanConfigMode and appends to the new config's extra vector lists without clearing them.
        /// Each smart-curve vector keeps its own TemperatureInputSelection, while fixed-curve
        /// vectors take temperatureInputSelection.
        /// </summary>
        public static void Generate(int fanControlIndex, Boolean bSoftwareOperationMode, String fanControlTitle, FanSpeedControlModes fanSpeedControlMode, FanConfigMode fanConfigMode, int temperatureInputSelection, SmartFanControlConfig newSmartModeConfig, SmartFanControlConfig newFixedModeConfig, out SmartFanMultiCurveConfig pNewSmartFanMultiCurveConfig)
        {
            pNewSmartFanMultiCurveConfig = new SmartFanMultiCurveConfig();

            pNewSmartFanMultiCurveConfig.Title = fanControlTitle;
            pNewSmartFanMultiCurveConfig.ControlMode = fanSpeedControlMode;
            pNewSmartFanMultiCurveConfig.TemperatureInputSelection = temperatureInputSelection;
            pNewSmartFanMultiCurveConfig.Mode = fanConfigMode;
            pNewSmartFanMultiCurveConfig.SoftwareOperationMode = bSoftwareOperationMode;

            SmartFanControlConfig smartModeConfig = pNewSmartFanMultiCurveConfig.SmartModeConfig;
            smartModeConfig.TachometerClosedLoopMode = newSmartModeConfig.TachometerClosedLoopMode;
            smartModeConfig.FanConfig.TemperatureLimitValueOfFanOff = newSmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff;
            smartModeConfig.FanConfig.TemperatureLimitValueOfFanStart = newSmartModeConfig.FanConfig.TemperatureLimitValueOfFanStart;
            smartModeConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = newSmartModeConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            smartModeConfig.FanConfig.StartPWM = newSmartModeConfig.FanConfig.StartPWM;
            smartModeConfig.FanConfig.Slope = newSmartModeConfig.FanConfig.Slope;
            smartModeConfig.FanConfig.DeltaTemperature = newSmartModeConfig.FanConfig.DeltaTemperature;
            smartModeConfig.FanConfig.TargetZoneBoundary = newSmartModeConfig.FanConfig.TargetZoneBoundary;
            // Every generated or copied curve starts with FanSpeed 0.
            smartModeConfig.FanConfig.FanSpeed = 0;
                
            for (int i = 0; i < newSmartModeConfig.ExtraVectorConfigs.Count; i++)
            {
                smartModeConfig.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                                                       {
                                                           StartLimit = newSmartModeConfig.ExtraVectorConfigs[i].StartLimit,
                                                           Slope = newSmartModeConfig.ExtraVectorConfigs[i].Slope,
                                                           TemperatureInputSelection = newSmartModeConfig.ExtraVectorConfigs[i].TemperatureInputSelection,
                                                           RangeSelection = newSmartModeConfig.ExtraVectorConfigs[i].RangeSelection,
                                                           FullLimit = newSmartModeConfig.ExtraVectorConfigs[i].FullLimit
                });
            }

            SmartFanControlConfig fixedModeConfig = pNewSmartFanMultiCurveConfig.FixedModeConfig;
            fixedModeConfig.TachometerClosedLoopMode = newFixedModeConfig.TachometerClosedLoopMode;
            fixedModeConfig.FanConfig.TemperatureLimitValueOfFanOff = newFixedModeConfig.FanConfig.TemperatureLimitValueOfFanOff;
            fixedModeConfig.FanConfig.TemperatureLimitValueOfFanStart = newFixedModeConfig.FanConfig.TemperatureLimitValueOfFanStart;
            fixedModeConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = newFixedModeConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            fixedModeConfig.FanConfig.StartPWM = newFixedModeConfig.FanConfig.StartPWM;
            fixedModeConfig.FanConfig.Slope = newFixedModeConfig.FanConfig.Slope;
            // Taken from the smart curve, as in Create, but assigned directly with no
            // Convert.ToByte range check.
            fixedModeConfig.FanConfig.DeltaTemperature = newSmartModeConfig.FanConfig.DeltaTemperature;
            fixedModeConfig.FanConfig.TargetZoneBoundary = newFixedModeConfig.FanConfig.TargetZoneBoundary;
            fixedModeConfig.FanConfig.FanSpeed = 0;

            for (int i = 0; i < newFixedModeConfig.ExtraVectorConfigs.Count; i++)
            {
                fixedModeConfig.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                                                       {
                                                           StartLimit = newFixedModeConfig.ExtraVectorConfigs[i].StartLimit,
                                                           Slope = newFixedModeConfig.ExtraVectorConfigs[i].Slope,
                                                           RangeSelection = newFixedModeConfig.ExtraVectorConfigs[i].RangeSelection,
                                                           FullLimit = newFixedModeConfig.ExtraVectorConfigs[i].FullLimit,
                                                           TemperatureInputSelection = temperatureInputSelection
                });
            }
        }

        // Protected functions
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                m_profileCreater.Changed -= new EventHandler(ProfileCreater_ProfilesChanged);

                m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Copies a curve into an existing destination. The old extra vectors are cleared first so
        /// repeated copies do not pile up, then scalar settings are copied and FanSpeed is reset.
        /// Each extra vector is rebuilt as a new object with the given input selection. For
        /// example, a source with two vectors copied into a destination with three leaves exactly
        /// two.
        /// </summary>
        protected static void CopySmartModeConfig(SmartFanControlConfig sourceData, int temperatureInputSelection, ref SmartFanControlConfig destinationData)
        {
            if (destinationData.ExtraVectorConfigs.Count > 0)
                destinationData.ExtraVectorConfigs.Clear();

            destinationData.TachometerClosedLoopMode = sourceData.TachometerClosedLoopMode;

            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData.FanConfig.TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData.FanConfig.StartPWM;
            destinationData.FanConfig.Slope = sourceData.FanConfig.Slope;
            destinationData.FanConfig.DeltaTemperature = sourceData.FanConfig.DeltaTemperature;
            destinationData.FanConfig.TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary;
            destinationData.FanConfig.FanSpeed = 0;

            for (int i = 0; i < sourceData.ExtraVectorConfigs.Count; i++)
            {
                destinationData.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                                                      {
                                                          StartLimit = sourceData.ExtraVectorConfigs[i].StartLimit,
                                                          Slope = sourceData.ExtraVectorConfigs[i].Slope,
                                                          TemperatureInputSelection = temperatureInputSelection,
                                                          RangeSelection = sourceData.ExtraVectorConfigs[i].RangeSelection,
                                                          FullLimit = sourceData.ExtraVectorConfigs[i].FullLimit
                });
            }
        }

        /// <summary>
        /// Same as CopySmartModeConfig except DeltaTemperature, which comes from
        /// deltaTemperatureInterval instead of the source.
        /// </summary>
        protected static void CopyFixedModeConfig(SmartFanControlConfig sourceData, int temperatureInputSelection, int deltaTemperatureInterval, ref SmartFanControlConfig destinationData)
        {
            if (destinationData.ExtraVectorConfigs.Count > 0)
                destinationData.ExtraVectorConfigs.Clear();

            destinationData.TachometerClosedLoopMode = sourceData.TachometerClosedLoopMode;

            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData.FanConfig.TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData.FanConfig.StartPWM;
            destinationData.FanConfig.Slope = sourceData.FanConfig.Slope;
            // Convert.ToByte checks the range: 5 gives 5, while 256 or -1 throw OverflowException.
            destinationData.FanConfig.DeltaTemperature = Convert.ToByte(deltaTemperatureInterval);
            destinationData.FanConfig.TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary;
            destinationData.FanConfig.FanSpeed = 0;

            for (int i = 0; i < sourceData.ExtraVectorConfigs.Count; i++)
            {
                destinationData.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                                                      {
                                                          StartLimit = sourceData.ExtraVectorConfigs[i].StartLimit,
                                                          Slope = sourceData.ExtraVectorConfigs[i].Slope,
                                                          TemperatureInputSelection = temperatureInputSelection,
                                                          RangeSelection = sourceData.ExtraVectorConfigs[i].RangeSelection,
                                                          FullLimit = sourceData.ExtraVectorConfigs[i].FullLimit
                });
            }
        }

        // Private functions
        private void InitObjects(int fanControlCount)
        {
            // Setup order matters. Bounds and directory come first; then the accessor is cleared
            // and the type set to Unknown, so Initial(WindowsRegistry) neither returns early nor
            // tries to unsubscribe from a missing accessor.
            FanControlCount    = fanControlCount;
            StartIndex         = VAL_IDX_START_PROFILE;

            String currentDirectory = String.Empty;

            Norrano.App.DataPath.AppDataLocation location = new Norrano.App.DataPath.AppDataLocation();
            // The out argument receives the application-data base path, which the Profile folder
            // name is appended to.
            location.GetPath(out currentDirectory);

            String defaultProfileDirectory = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
            
            ProfileFolderName  = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory   = defaultProfileDirectory;

            m_profileCreater  = null;

            ProfileSaveType    = ProfileSaveTypes.Unknown;

            Initial(ProfileSaveTypes.WindowsRegistry);
        }

        /// <summary>
        /// Builds &lt;working directory&gt;\Profile\FanConfig{index}.xml and creates the folder as
        /// hidden if it is missing. Registry mode also calls it, only to derive the name
        /// FanConfig{index}. Index 2 gives ...\Profile\FanConfig2.xml, and with no range check
        /// here, index -1 gives FanConfig-1.xml.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out String pProfileFilePath)
        {
            String currentDirectory       = String.Empty;
            String profileDirectory       = String.Empty;
            String profileName            = String.Empty;

            pProfileFilePath       = String.Empty;
            
            currentDirectory = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);
            
            profileDirectory = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
            
            if (!Directory.Exists(profileDirectory))
            {
                // Setting Attributes hides the new folder while keeping its Directory flag.
                Directory.CreateDirectory(profileDirectory).Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profileDirectory));
            }

            profileName = String.Format("{0}{1}.{2}", STR_FAN_PROFILE_PREFIX_NAME, fanControlIndex, STR_FAN_PROFILE_EXTENSION_NAME);

            pProfileFilePath = Path.Combine(profileDirectory, profileName);
        }

        /// <summary>
        /// Same folder as RetrieveProfileFilePath, but static and without creating it.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out String pProfilePath)
        {
            String currentDirectory = String.Empty;
            
            pProfilePath       = String.Empty;
            
            currentDirectory   = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);
            
            pProfilePath       = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
        }

        private static void RetrieveTypeName(String sourceClassTypeString, out String destinationClassName)
        {
            FanControlPlatformAnalyst.ClassTypeStringToClassName(sourceClassTypeString, out destinationClassName);
        }

        /// <summary>
        /// Turns a type name into the registry sub-path shared by Initial, GetCount and DeleteAll.
        /// </summary>
        private static void RetrieveRegSubPath(String sourceTypeFullName, out String pCurrentTypeName)
        {
            FanControlPlatformAnalyst.ClassTypeStringToRegSubPath(sourceTypeFullName, out pCurrentTypeName);
        }

        /// <summary>
        /// Relays the accessor's Changed event and replaces the sender with this manager.
        /// </summary>
        private void ProfileCreater_ProfilesChanged(object sender, EventArgs e)
        {
            OnProfilesChanged(e);
        }

        private void OnProfilesChanged(EventArgs e)
        {
            // With no subscribers there is nothing to raise.
            if (ProfilesChanged == null)
                return;

            ProfilesChanged(this, e);
        }
        
        /// <summary>
        /// Dispatches on the backend; any exception, and a type with no case, give false.
        /// </summary>
        private Boolean CheckProfileExist(int fanControlIndex)
        {
            Boolean isExist = false;
            
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        isExist = CheckProfileExist4WinRegistry(fanControlIndex);
                        break;

                    case ProfileSaveTypes.File:
                        isExist = CheckProfileExist4FileBase(fanControlIndex);
                        break;

                    default:
                        isExist = false;
                        break;
                }
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// Counts a profile as present only if the entry exists and can be read, because the read
        /// into a throwaway config turns an unreadable entry into false. If m_profileCreater is not
        /// a registry accessor, the as-cast gives null and the exception that follows is caught,
        /// also giving false.
        /// </summary>
        private Boolean CheckProfileExist4WinRegistry(int fanControlIndex)
        {
            Boolean isExist = false;
            String  profileFilePath = String.Empty;

            try
            {
                GenericConfigurationRegister<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationRegister<SmartFanMultiCurveConfig>;

                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
            
                String profileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (String.IsNullOrEmpty(profileName))
                    return isExist;

                profileCreater.TargetName = profileName;
                // Exists is read through the base reference, the same object whose TargetName was
                // just set.
                if (!m_profileCreater.Exists)
                    return isExist;

                SmartFanMultiCurveConfig loadedSmartFanMultiCurveConfig = new SmartFanMultiCurveConfig();

                profileCreater.Read(ref loadedSmartFanMultiCurveConfig);

                isExist = true;
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// File version: the file must exist and must load into a throwaway config.
        /// </summary>
        private Boolean CheckProfileExist4FileBase(int fanControlIndex)
        {
            Boolean isExist = false;
            String  profileFilePath = String.Empty;

            try
            {
                GenericConfigurationFile<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationFile<SmartFanMultiCurveConfig>;

                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                profileCreater.FilePath = profileFilePath;
                if (!m_profileCreater.Exists)
                    return isExist;

                SmartFanMultiCurveConfig loadedSmartFanMultiCurveConfig = new SmartFanMultiCurveConfig();

                profileCreater.Read(ref loadedSmartFanMultiCurveConfig);

                isExist = true;
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }
        
        /// <summary>
        /// All write errors are passed on, so a failed save is reported to the caller.
        /// </summary>
        private void WriteFanConfig(int fanControlIndex, SmartFanMultiCurveConfig newSmartFanMultiCurveConfig)
        {
            try
            {
                // Unknown matches no case, so nothing is written and no error is raised.
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteFanConfig4WinRegistry(fanControlIndex, newSmartFanMultiCurveConfig);
                        break;

                    case ProfileSaveTypes.File:
                        WriteFanConfig4FileBase(fanControlIndex, newSmartFanMultiCurveConfig);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Points the registry accessor at the target FanConfig{index} and writes. For example,
        /// index 1 writes target FanConfig1 of the accessor that Initial created.
        /// </summary>
        private void WriteFanConfig4WinRegistry(int fanControlIndex, SmartFanMultiCurveConfig newSmartFanMultiCurveConfig)
        {
            String profileFilePath = String.Empty;
            
            RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

            if (String.IsNullOrEmpty(profileFilePath))
                return;

            String profileName = Path.GetFileNameWithoutExtension(profileFilePath);
            if (String.IsNullOrEmpty(profileName))
                return;

            GenericConfigurationRegister<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationRegister<SmartFanMultiCurveConfig>;

            profileCreater.TargetName = profileName;

            profileCreater.Write(newSmartFanMultiCurveConfig);
        }

        /// <summary>
        /// Points the file accessor at FanConfig{index}.xml and writes. The folder exists by then
        /// because RetrieveProfileFilePath creates it.
        /// </summary>
        private void WriteFanConfig4FileBase(int fanControlIndex, SmartFanMultiCurveConfig newSmartFanMultiCurveConfig)
        {
            String profileFilePath = String.Empty;
            
            RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

            if (String.IsNullOrEmpty(profileFilePath))
                return;
            
            GenericConfigurationFile<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationFile<SmartFanMultiCurveConfig>;

            profileCreater.FilePath = profileFilePath;

            profileCreater.Write(newSmartFanMultiCurveConfig);
        }
        
        /// <summary>
        /// This catch-all is why the rethrows in the per-backend readers never reach callers of
        /// Read.
        /// </summary>
        private void ReadFanConfig(int fanControlIndex, ref SmartFanMultiCurveConfig pCurrentSmartFanMultiCurveConfig)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadFanConfig4WinRegistry(fanControlIndex, ref pCurrentSmartFanMultiCurveConfig);
                        break;

                    case ProfileSaveTypes.File:
                        ReadFanConfig4FileBase(fanControlIndex, ref pCurrentSmartFanMultiCurveConfig);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the target FanConfig{index} into the ref argument and rethrows any error, leaving
        /// ReadFanConfig to decide what happens.
        /// </summary>
        private void ReadFanConfig4WinRegistry(int fanControlIndex, ref SmartFanMultiCurveConfig pCurrentSmartFanMultiCurveConfig)
        {
            String profileFilePath = String.Empty;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                if (String.IsNullOrEmpty(profileFilePath))
                    return;

                String profileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (String.IsNullOrEmpty(profileName))
                    return;

                GenericConfigurationRegister<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationRegister<SmartFanMultiCurveConfig>;

                profileCreater.TargetName = profileName;
                
                profileCreater.Read(ref pCurrentSmartFanMultiCurveConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads FanConfig{index}.xml into the ref argument through the file accessor and rethrows
        /// any error to ReadFanConfig.
        /// </summary>
        private void ReadFanConfig4FileBase(int fanControlIndex, ref SmartFanMultiCurveConfig pCurrentSmartFanMultiCurveConfig)
        {
            String profileFilePath = String.Empty;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                if (String.IsNullOrEmpty(profileFilePath))
                    return;

                GenericConfigurationFile<SmartFanMultiCurveConfig> profileCreater = m_profileCreater as GenericConfigurationFile<SmartFanMultiCurveConfig>;

                profileCreater.FilePath = profileFilePath;

                profileCreater.Read(ref pCurrentSmartFanMultiCurveConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Range gate for every single delete: only StartIndex &lt;= index &lt; FanControlCount is
        /// acted on. With FanControlCount 2, indices 0 and 1 are deleted and 2 is ignored. Backend
        /// errors are swallowed here.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >=FanControlCount)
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
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the bounds again, then deletes the target only if it exists, so a missing profile
        /// is not an error. Errors are rethrown to DeleteFile.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            String                                           profileFilePath = String.Empty;
            GenericConfigurationRegister<SmartFanMultiCurveConfig> profileCreater  = null;

            if (FanControlCount == 0)
                return;

            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >= FanControlCount)
                return;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                if (String.IsNullOrEmpty(profileFilePath))
                    return;

                String profileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (String.IsNullOrEmpty(profileName))
                    return;

                profileCreater = m_profileCreater as GenericConfigurationRegister<SmartFanMultiCurveConfig>;

                profileCreater.TargetName = profileName;

                if (!profileCreater.Exists)
                    return;

                profileCreater.Delete();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the file directly with File.Delete instead of through the accessor. A missing
        /// file returns quietly, and other errors are rethrown to DeleteFile.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            String profileFilePath = String.Empty;

            if (FanControlCount == 0)
                return;

            if (fanControlIndex < StartIndex)
                return;

            if (fanControlIndex >= FanControlCount)
                return;

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out profileFilePath);

                if (String.IsNullOrEmpty(profileFilePath))
                    return;

                if (!File.Exists(profileFilePath))
                    return;

                File.Delete(profileFilePath);
            }
            catch
            {
                throw;
            }
        }
    }
}
