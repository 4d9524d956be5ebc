/*
 * Keeps one fan-speed calibration profile per fan control, indexed from 0 up to FanControlCount
 * exclusive, stored either as registry values or as hidden XML files. The constructor records the
 * count and installs the registry accessor; Initial can switch to the file accessor, and each
 * per-index call then goes through a switch on ProfileSaveType to a registry or file variant that
 * casts m_profileCreater to the matching concrete type. Both variants derive the profile name from
 * the index through RetrieveProfileFilePath, so index 2 becomes FanCalibrate2.xml on disk or the
 * value name FanCalibrate2 in the registry. The static GetCount and DeleteAll act on all stored
 * profiles without needing an instance.
 */
using System;
using System.IO;

using Norrano.App.DataPath;
using Norrano.SystemManagement;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class FanCalibrateDataManager
    {
        #region Variables
        /// <summary>
        /// First profile index. The parameterless constructor also passes it as the fan count, so
        /// that manager has FanControlCount 0, and IsExist, Delete, Read and Write reject or skip
        /// every index until FanControlCount is set.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        /// <summary>
        /// Instance paths are built as prefix + index + "." + extension, and the static members
        /// search for prefix*.extension, so both address the same set of files.
        /// </summary>
        private const string STR_FAN_CALIBRATE_EXTENSION_NAME = "xml";
        private const string STR_FAN_CALIBRATE_PREFIX_NAME = "FanCalibrate";

        /// <summary>
        /// Cast with "as" to FanSpeedDataRegistry or FanSpeedDataFile according to ProfileSaveType;
        /// InitObjects and Initial set the two together so the casts line up.
        /// </summary>
        private FanSpeedDataAccessBase m_profileCreater = null;
        #endregion


        #region Constructor
        public FanCalibrateDataManager()
            : this(VAL_IDX_START_PROFILE)
        {

        }
        public FanCalibrateDataManager(int fanControlCount)
        {
            InitObjects(fanControlCount);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Starts as WindowsRegistry, set by InitObjects during construction.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType { get; protected set; }
        public int StartIndex { get; protected set; }
        /// <summary>
        /// Exclusive upper bound for every index check in the read, write and delete paths; because
        /// it is publicly settable, changing it changes which indices those calls accept.
        /// </summary>
        public int FanControlCount { get; set; }
        public string ProfileFolderName { get; protected set; }
        public string ProfileDirectory { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns at once when the type is unchanged, so calling it with WindowsRegistry right
        /// after construction keeps the accessor InitObjects made. Each change to Registry or File
        /// creates a fresh accessor. Unknown only records the type, after which the per-index
        /// methods take their default branches and do nothing.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if (ProfileSaveType == saveType)
                return;

            ProfileSaveType = saveType;

            switch (saveType)
            {
                case ProfileSaveTypes.Unknown:
                    break;
                case ProfileSaveTypes.WindowsRegistry:
                    m_profileCreater = new FanSpeedDataRegistry();
                    break;
                case ProfileSaveTypes.File:
                    m_profileCreater = new FanSpeedDataFile();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True only when every index from 0 to FanControlCount - 1 holds a profile with at least
        /// one entry, and the loop stops at the first missing one. With 3 fans and index 1 missing,
        /// it checks 0 and 1 and returns false; with a count of 0 it returns false without checking
        /// anything.
        /// </summary>
        public bool IsExist()
        {
            bool bExist = false;

            if (FanControlCount == 0)
                return bExist;

            for (int idx = VAL_IDX_START_PROFILE; idx < FanControlCount; idx++)
            {
                bExist = CheckCalibrateFileExist(idx);
                if (!bExist)
                    break;
            }

            return bExist;
        }

        /// <summary>
        /// The index is not checked against FanControlCount here; any index whose profile can't be
        /// found or read yields false.
        /// </summary>
        public bool IsExist(int fanControlIndex)
        {
            return CheckCalibrateFileExist(fanControlIndex);
        }

        /// <summary>
        /// When the profile is missing or unreadable, the caller finds the collection unchanged,
        /// cleared, or partly filled, depending on where the read stopped.
        /// </summary>
        public void Read(int fanControlIndex,
                            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                ReadCalibrateData(fanControlIndex,
                                    ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// WriteCalibrateData passes on all exceptions, including the range and empty-collection
        /// checks, so a failed write reaches the caller.
        /// </summary>
        public void Write(int fanControlIndex,
                            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                WriteCalibrateData(fanControlIndex,
                                    ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Visits each index from StartIndex to FanControlCount - 1. DeleteFile swallows errors, so
        /// one failed removal does not stop the rest.
        /// </summary>
        public void Delete()
        {
            if (FanControlCount == 0)
                return;

            for (int idx = StartIndex; idx < FanControlCount; idx++)
                DeleteFile(idx);
        }

        /// <summary>
        /// An index outside StartIndex to FanControlCount - 1 is ignored rather than reported.
        /// </summary>
        public void Delete(int fanControlIndex)
        {
            DeleteFile(fanControlIndex);
        }

        /// <summary>
        /// Without an argument it counts registry profiles, the same default store the constructor
        /// installs.
        /// </summary>
        public static int GetCount()
        {
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }
        /// <summary>
        /// Registry mode counts every value name under the profile subkey. File mode counts files
        /// matching FanCalibrate*.xml in the Profile folder under the working directory. Unknown
        /// gives 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int iCount = 0;
            string strProfileDirectoryPath = string.Empty;
            string strFileSearchPattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    iCount = FanSpeedDataRegistry.GetCount();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out strProfileDirectoryPath);
                    strFileSearchPattern = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME,
                                                                                    STR_FAN_CALIBRATE_EXTENSION_NAME);
                    iCount = FanSpeedDataFile.GetCount(strProfileDirectoryPath,
                                                            strFileSearchPattern);
                    break;
                default:
                    iCount = 0;
                    break;
            }

            return iCount;
        }

        /// <summary>
        /// Defaults to the registry store, mirroring GetCount().
        /// </summary>
        public static void DeleteAll()
        {
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }
        /// <summary>
        /// Registry mode removes the whole profile subkey. File mode deletes only the files
        /// matching the FanCalibrate*.xml pattern in the working-directory Profile folder, not
        /// every file there.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string strProfileDirectoryPath = string.Empty;
            string strFileSearchPattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    FanSpeedDataRegistry.DeleteAll();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out strProfileDirectoryPath);
                    strFileSearchPattern = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME,
                                                                                    STR_FAN_CALIBRATE_EXTENSION_NAME);
                    FanSpeedDataFile.DeleteAll(strProfileDirectoryPath,
                                                    strFileSearchPattern);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Private Methods
        #region Initial Files
        /// <summary>
        /// Runs from the constructor. It records the count, fixes StartIndex at 0, stores the
        /// app-data Profile path and name, and installs the registry accessor as the default store.
        /// Creating FanSpeedDataRegistry also creates its registry subkeys and rethrows failures,
        /// so construction can throw.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            FanControlCount = fanControlCount;
            StartIndex = VAL_IDX_START_PROFILE;

            string strTargetPath = string.Empty;
            string strProfileFolderPath = string.Empty;

            AppDataLocation appDataLoc = new AppDataLocation();
            appDataLoc.GetPath(out strTargetPath);

            strProfileFolderPath = Path.Combine(strTargetPath,
                                                STR_PROFILE_FOLDER_NAME);

            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory = strProfileFolderPath;

            //Default Enviroment.
            if (m_profileCreater == null)
            {
                m_profileCreater = new FanSpeedDataRegistry();
                ProfileSaveType = ProfileSaveTypes.WindowsRegistry;
            }
        }
        #endregion
        #region Common
        /// <summary>
        /// Builds &lt;working directory&gt;\Profile\FanCalibrate&lt;index&gt;.xml, and as a side
        /// effect creates the Profile folder as hidden when it is missing. Registry calls trigger
        /// this too, because they use this method to get the name. Example: index 0 gives
        /// ...\Profile\FanCalibrate0.xml.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string strCurrentDirectoryPath = string.Empty;
            string strProfileDirectoryPath = string.Empty;
            string strFilePath = string.Empty;

            pProfileFilePath = string.Empty;

            strCurrentDirectoryPath = WorkingDirectory.GetCurrentDirectory(true);
            strProfileDirectoryPath = Path.Combine(strCurrentDirectoryPath,
                                                        STR_PROFILE_FOLDER_NAME);

            //Create Profile Folder.
            if (!Directory.Exists(strProfileDirectoryPath))
            {
                DirectoryInfo di = Directory.CreateDirectory(strProfileDirectoryPath);
                // Assigning the attributes outright marks the new folder hidden, matching the
                // hidden attribute later given to each written file.
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                Console.WriteLine("The directory was created successfully at {0}.",
                                        Directory.GetCreationTime(strProfileDirectoryPath));
            }

            // Example: prefix FanCalibrate, index 3 and extension xml give FanCalibrate3.xml.
            strFilePath = string.Format("{0}{1}.{2}",
                                            STR_FAN_CALIBRATE_PREFIX_NAME,
                                            fanControlIndex,
                                            STR_FAN_CALIBRATE_EXTENSION_NAME);

            pProfileFilePath = Path.Combine(strProfileDirectoryPath, strFilePath);
        }

        /// <summary>
        /// Gives the same folder as RetrieveProfileFilePath but does not create it, so the static
        /// file count and delete see a missing folder as having no files.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string strCurrentDirectoryPath = string.Empty;

            pProfilePath = string.Empty;

            strCurrentDirectoryPath = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(strCurrentDirectoryPath,
                                            STR_PROFILE_FOLDER_NAME);
        }
        #endregion

        #region Check Profile Exist State
        /// <summary>
        /// An Unknown save type counts as no profile.
        /// </summary>
        private bool CheckCalibrateFileExist(int profileIndex)
        {
            bool bExist = false;

            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    bExist = CheckCalibrateFileExist4WinRegistry(profileIndex);
                    break;
                case ProfileSaveTypes.File:
                    bExist = CheckCalibrateFileExist4FileBase(profileIndex);
                    break;
                default:
                    bExist = false;
                    break;
            }

            return bExist;
        }

        /// <summary>
        /// A file that exists but holds no entries, or fails to load, counts as absent, and any
        /// exception becomes false. The whole file is read into a throwaway collection just to test
        /// it.
        /// </summary>
        private bool CheckCalibrateFileExist4FileBase(int profileIndex)
        {
            bool bExist = false;

            string strFilePath = string.Empty;

            try
            {
                FanSpeedDataFile fanProfile = m_profileCreater as FanSpeedDataFile;
                RetrieveProfileFilePath(profileIndex, out strFilePath);

                fanProfile.FilePath = strFilePath;
                if (!fanProfile.Exists)
                    return bExist;

                FanSpeedDataCollection fanDatas = new FanSpeedDataCollection();
                fanProfile.Read(ref fanDatas);

                bExist = fanDatas.Count > 0;
            }
            catch
            {
                bExist = false;
            }

            return bExist;
        }

        /// <summary>
        /// Maps the index to the value name FanCalibrate&lt;index&gt;, for example index 1 to
        /// FanCalibrate1. It returns true only when that value exists and parses to at least one
        /// entry; any exception gives false.
        /// </summary>
        private bool CheckCalibrateFileExist4WinRegistry(int profileIndex)
        {
            bool bExist = false;

            string strFilePath = string.Empty;

            try
            {
                FanSpeedDataRegistry fanProfile = m_profileCreater as FanSpeedDataRegistry;
                RetrieveProfileFilePath(profileIndex, out strFilePath);

                string strTargetName = Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strTargetName))
                    return bExist;

                fanProfile.ProfileName = strTargetName;
                if (!fanProfile.Exists)
                    return bExist;

                FanSpeedDataCollection fanDatas = new FanSpeedDataCollection();
                fanProfile.Read(ref fanDatas);

                bExist = fanDatas.Count > 0;
            }
            catch
            {
                bExist = false;
            }

            return bExist;
        }
        #endregion

        #region Read Methods
        /// <summary>
        /// The empty catch turns every read failure, including IndexOutOfRangeException from the
        /// variants, into a silent return. This is why Read's rethrow never fires.
        /// </summary>
        private void ReadCalibrateData(int fanControlIndex,
                                        ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadCalibrateData4WinRegistry(fanControlIndex, ref pFanSpeedDatas);
                        break;
                    case ProfileSaveTypes.File:
                        ReadCalibrateData4FileBase(fanControlIndex, ref pFanSpeedDatas);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Rejects a zero count or an index at or above FanControlCount. A missing value returns
        /// before FanSpeedDataRegistry.Read, leaving the caller's collection untouched.
        /// </summary>
        private void ReadCalibrateData4WinRegistry(int fanControlIndex,
                                                    ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (FanControlCount == 0) throw new IndexOutOfRangeException();
            if (fanControlIndex >= FanControlCount) throw new IndexOutOfRangeException();

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);

                if (string.IsNullOrEmpty(strFilePath))
                    return;

                string strTargetName = Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strTargetName))
                    return;

                FanSpeedDataRegistry fanProfile = m_profileCreater as FanSpeedDataRegistry;
                fanProfile.ProfileName = strTargetName;

                if (!fanProfile.Exists)
                    return;

                fanProfile.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Checks Exists first, because FanSpeedDataFile.Read throws FileNotFoundException for a
        /// missing file; here a missing file simply leaves the collection untouched.
        /// </summary>
        private void ReadCalibrateData4FileBase(int fanControlIndex,
                                                    ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (FanControlCount == 0) throw new IndexOutOfRangeException();
            if (fanControlIndex >= FanControlCount) throw new IndexOutOfRangeException();

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);
                if (string.IsNullOrEmpty(strFilePath))
                    return;

                FanSpeedDataFile fanProfile = m_profileCreater as FanSpeedDataFile;
                fanProfile.FilePath = strFilePath;

                if (!fanProfile.Exists)
                    return;

                fanProfile.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Write Methods
        /// <summary>
        /// An Unknown save type writes nothing and reports nothing.
        /// </summary>
        private void WriteCalibrateData(int fanControlIndex,
                                        ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteCalibrateData4WinRegistry(fanControlIndex, ref pFanSpeedDatas);
                        break;
                    case ProfileSaveTypes.File:
                        WriteCalibrateData4FileBase(fanControlIndex, ref pFanSpeedDatas);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// An empty collection is rejected here with ArgumentException, whereas
        /// FanSpeedDataRegistry.Write would silently skip it. The value is created or overwritten
        /// without an Exists check.
        /// </summary>
        private void WriteCalibrateData4WinRegistry(int fanControlIndex,
                                                    ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (FanControlCount == 0) throw new IndexOutOfRangeException();
            if (fanControlIndex >= FanControlCount) throw new IndexOutOfRangeException();

            if (pFanSpeedDatas.Count == 0) throw new ArgumentException();

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);

                if (string.IsNullOrEmpty(strFilePath))
                    return;

                string strTargetName = Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strTargetName))
                    return;

                FanSpeedDataRegistry fanProfile = m_profileCreater as FanSpeedDataRegistry;
                fanProfile.ProfileName = strTargetName;

                fanProfile.Write(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rejects a zero count, an out-of-range index or an empty collection before touching disk,
        /// so the file on disk is never replaced by an empty profile.
        /// </summary>
        private void WriteCalibrateData4FileBase(int fanControlIndex,
                                                    ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (FanControlCount == 0) throw new IndexOutOfRangeException();
            if (fanControlIndex >= FanControlCount) throw new IndexOutOfRangeException();

            if (pFanSpeedDatas.Count == 0) throw new ArgumentException();

            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);

                if (string.IsNullOrEmpty(strFilePath))
                    return;

                FanSpeedDataFile fanProfile = m_profileCreater as FanSpeedDataFile;
                fanProfile.FilePath = strFilePath;

                // The accessor saves to a temporary file first and replaces the old file only
                // after that save succeeded, so a failed save keeps the previous calibration.
                fanProfile.Write(ref pFanSpeedDatas);

                // After the write, Hidden is added to the file's existing attributes only if it is
                // not already set, so other attributes are kept.
                FileAttributes srcFileAttrib = File.GetAttributes(strFilePath);
                if ((srcFileAttrib & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(strFilePath, File.GetAttributes(strFilePath) | FileAttributes.Hidden);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Delete Method
        /// <summary>
        /// Bounds are checked here and again in each variant. Every exception is swallowed, so one
        /// failed index doesn't abort a bulk Delete.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            if (fanControlIndex < StartIndex) return;
            if (fanControlIndex >= FanControlCount) return;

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
        }

        /// <summary>
        /// Removes only the registry value for this index; the subkey stays even when it becomes
        /// empty.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            if (FanControlCount == 0) return;
            if (fanControlIndex < StartIndex) return;
            if (fanControlIndex >= FanControlCount) return;
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);

                if (string.IsNullOrEmpty(strFilePath))
                    return;

                string strTargetName = Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strTargetName))
                    return;

                FanSpeedDataRegistry fanProfile = m_profileCreater as FanSpeedDataRegistry;
                fanProfile.ProfileName = strTargetName;

                if (!fanProfile.Exists)
                    return;

                fanProfile.Delete();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the file directly with File.Delete, and a missing file is not treated as an
        /// error. IO errors are rethrown, but DeleteFile then swallows them.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            if (FanControlCount == 0) return;
            if (fanControlIndex < StartIndex) return;
            if (fanControlIndex >= FanControlCount) return;
            try
            {
                string strFilePath = string.Empty;
                RetrieveProfileFilePath(fanControlIndex, out strFilePath);

                if (string.IsNullOrEmpty(strFilePath))
                    return;

                if (!File.Exists(strFilePath))
                    return;

                File.Delete(strFilePath);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #endregion
    }
}
