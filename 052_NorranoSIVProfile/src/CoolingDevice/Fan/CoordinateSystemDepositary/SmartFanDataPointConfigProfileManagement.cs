/*
 * Stores one SmartFanDataPointConfig per fan index through the generic profile base and adds
 * helpers around it. Create replaces a fan's saved entry with a new smart-fan-mode config, while
 * the static Generate builds the same kind of config in memory without saving it. The static
 * GetCount and DeleteAll act on the whole saved set. The set lives either under a registry subpath
 * derived from the SmartFanDataPointConfig type name, or as FanConfig*.xml files in a Profile
 * folder under the working directory, and both methods default to the registry.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Xml;
using Norrano.SystemManagement;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;


namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    public class SmartFanDataPointConfigProfileManagement 
        : SmartFanGenericProfileManagement<SmartFanDataPointConfig>
    {
        // Constant for internal usage
        const int VAL_IDX_START_PROFILE = 0;

        #region Const for occupation usage : Save/Read Profile
        const string STR_DEFAULT_ROOT_FOLDER = "SIV";

        /// <summary>
        /// These name parts combine into the pattern FanConfig*.xml, which GetCount and DeleteAll
        /// use for file storage in the Profile folder.
        /// </summary>
        const string STR_PROFILE_FOLDER_NAME = "Profile";
        const string STR_FAN_PROFILE_EXTENSION_NAME = "xml";
        const string STR_FAN_PROFILE_PREFIX_NAME = "FanConfig";
        #endregion



        // Public constructor.

        public SmartFanDataPointConfigProfileManagement()
            : this(VAL_IDX_START_PROFILE)
        {
        }
        /// <summary>
        /// The count is handed to the base class; the parameterless constructor passes 0.
        /// </summary>
        public SmartFanDataPointConfigProfileManagement(int fanControlCount)
            : base(fanControlCount)
        {
        }


        // Public Function
        public void Create(int fanControlIndex, bool bSoftwareOperationMode, string fanControlTitle, FanSpeedControlModes fanSpeedControlMode, int temperatureInputSelection, List<SmartFanDataPointSet> newSmartFanConfigs)
        {
            
            #region STEP 0 : Pre-condition check.

            SmartFanDataPointConfig newSmartFanMultiCurveConfig = null;
            // An empty list returns before the delete, so the fan keeps its old saved entry.
            if (newSmartFanConfigs.Count == 0)
            {
                return; 
            }
            #endregion

            #region STEP 1 : Delete exist fan profile by parameter index.

            // The old entry is removed first, so none of its mode settings survive into the new
            // one.
            this.Delete(fanControlIndex);
            #endregion

            #region STEP 2 : Create profile of fan config by parameter and save to register.

            newSmartFanMultiCurveConfig = new SmartFanDataPointConfig();
            newSmartFanMultiCurveConfig.Title = fanControlTitle;
            newSmartFanMultiCurveConfig.ControlMode = fanSpeedControlMode;
            newSmartFanMultiCurveConfig.TemperatureInputSelection = temperatureInputSelection;
            // Created configs always start in smart-fan mode, whatever modes the given sets carry.
            newSmartFanMultiCurveConfig.Mode = FanConfigMode.SmartFanMode;
            foreach (SmartFanDataPointSet newSmartFanDataPointSet in newSmartFanConfigs)
            {
                // Sets are added as given, not cloned, so the new config refers to the caller's
                // objects.
                newSmartFanMultiCurveConfig.ModeSettings.Add(newSmartFanDataPointSet);
            }

            this.Write(fanControlIndex, newSmartFanMultiCurveConfig);

            #endregion
        }
        public static int GetCount()
        {
            // Counts the saved configs in the registry.
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int count = 0;
            string profilePath = string.Empty;
            string strFilePattern = string.Empty;
            string subPath = string.Empty;


            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry :
                    RetrieveRegSubPath(typeof(SmartFanDataPointConfig).ToString(), out subPath);
                    count = GenericConfigurationRegister<SmartFanMultiCurveConfig>.GetCount(SIVProfileText.Instance.RootFolder, subPath);
                    break;

                case ProfileSaveTypes.File :
                    RetrieveProfileDirectoryPath(out profilePath);
                    // Example: with the constants above, the pattern is "FanConfig*.xml".
                    strFilePattern = string.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    count = GenericConfigurationFile<SmartFanMultiCurveConfig>.GetCount(profilePath, strFilePattern);
                    break;
                    
                // Any other save type counts as 0.
                default :
                    count = 0;
                    break;
            }

            return count;
        }
        /// <summary>
        /// Builds a config without saving it. The out value is null when the set list is empty or
        /// the title is blank. Each set is cloned, so callers can clear and refill their list, or
        /// share one set across fans, without changing the result.
        /// </summary>
        public static void Generate(int fanControlIndex, bool bSoftwareOperationMode, string fanControlTitle, FanSpeedControlModes fanSpeedControlMode, FanConfigMode fanConfigMode, int temperatureInputSelection, List<SmartFanDataPointSet> newSmartFamConfigs, out SmartFanDataPointConfig pNewSmartFanConfig)
        {
            pNewSmartFanConfig = null;

            // STEP 1 : Check parameter
            if (newSmartFamConfigs.Count == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(fanControlTitle) || string.IsNullOrWhiteSpace(fanControlTitle))
            {
                return;
            }


            // STEP 2 : Generate profile via parameter.
            pNewSmartFanConfig = new SmartFanDataPointConfig();
            pNewSmartFanConfig.Title = fanControlTitle;
            pNewSmartFanConfig.ControlMode = fanSpeedControlMode;
            pNewSmartFanConfig.TemperatureInputSelection = temperatureInputSelection;
            pNewSmartFanConfig.Mode = fanConfigMode;
            foreach (SmartFanDataPointSet newSmartFanDataPointSet in newSmartFamConfigs)
            { 
                pNewSmartFanConfig.ModeSettings.Add((SmartFanDataPointSet)newSmartFanDataPointSet.Clone());
            }
        }
        public static void DeleteAll()
        {
            // Removes every saved config from the registry.
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }
        public static void DeleteAll(ProfileSaveTypes saveType)
        {

            string profilePath = string.Empty;
            string strFilePattern = string.Empty;
            string subPath = string.Empty;

            // Save types other than the registry and files do nothing here.
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    RetrieveRegSubPath(typeof(SmartFanDataPointConfig).ToString(), out subPath);
                    GenericConfigurationRegister<SmartFanDataPointConfig>.DeleteAll(SIVProfileText.Instance.RootFolder, subPath);
                    break;

                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out profilePath);
                    strFilePattern = string.Format("{0}*.{1}", STR_FAN_PROFILE_PREFIX_NAME, STR_FAN_PROFILE_EXTENSION_NAME);
                    GenericConfigurationFile<SmartFanDataPointConfig>.DeleteAll(profilePath, strFilePattern);
                    break;
            }
        }


        // Private Function 
        static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string currentDirectory = string.Empty;
            pProfilePath = string.Empty;

            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            // Example: a working directory W gives the path W\Profile through Path.Combine.
            pProfilePath = (System.IO.Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME));
        }
        static void RetrieveTypeName(string sourceClassTypeString, out string destinationClassName)
        {
            FanControlPlatformAnalyst.ClassTypeStringToClassName(sourceClassTypeString, out destinationClassName);
        }
        static void RetrieveRegSubPath(string sourceTypeFullName, out string pCurrentTypeName)
        {
            // The registry subpath is derived from a type's full name. GetCount and DeleteAll both
            // pass the full name of SmartFanDataPointConfig.
            FanControlPlatformAnalyst.ClassTypeStringToRegSubPath(sourceTypeFullName, out pCurrentTypeName);
        }
    }
}
