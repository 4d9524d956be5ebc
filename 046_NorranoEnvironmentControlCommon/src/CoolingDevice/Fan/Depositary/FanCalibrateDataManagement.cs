/*
 * Stores, checks, reads and deletes per-fan calibration data, one set of FanSpeedData for each fan
 * control index, either in the Windows registry or as XML files. Construction fixes the fan count
 * and selects the registry backend, and Initial swaps m_profileCreater for the chosen backend.
 * Every later instance call dispatches on ProfileSaveType to a registry or file helper, which
 * reuses that one accessor after setting its ProfileName or FilePath for the index. Both backends
 * share one naming scheme from RetrieveProfileFilePath, so index 2 maps to the file
 * FanCalibrate2.xml under the Profile folder, or to the registry profile FanCalibrate2. The static
 * GetCount and DeleteAll act on all stored sets without needing an instance.
 */
using Norrano.App.DataPath;
using Norrano.SystemManagement;
using System;
using System.IO;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    public class FanCalibrateDataManagement
    {
        /// <summary>
        /// First fan control index handled by Delete and the per-index delete helpers; it is copied
        /// into StartIndex at construction.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_FAN_CALIBRATE_EXTENSION_NAME = "xml";
        /// <summary>
        /// File names are built as prefix, index, a dot and the extension, and the static GetCount
        /// and DeleteAll match them with the pattern FanCalibrate*.xml.
        /// </summary>
        private const string STR_FAN_CALIBRATE_PREFIX_NAME = "FanCalibrate";
        /// <summary>
        /// Single backend accessor shared by all instance operations. Each helper casts it to the
        /// concrete type for ProfileSaveType and retargets it to the index before use, so its path
        /// or profile name carries over between calls.
        /// </summary>
        private FanSpeedDataAccessBase m_profileCreater;
        #region ## Construct ##
        /// <summary>
        /// With a count of 0, IsExist returns false, Delete does nothing and the read and write
        /// helpers reject every index until FanControlCount is set.
        /// </summary>
        public FanCalibrateDataManagement()
            : this(0)
        {
        }
        /// <summary>
        /// Valid fan control indexes for this instance run from 0 to fanControlCount - 1.
        /// </summary>
        public FanCalibrateDataManagement(int fanControlCount)
        {
            this.InitObjects(fanControlCount);
        }
        #endregion

        #region ## Properties ##
        public ProfileSaveTypes ProfileSaveType { get; protected set; }
        public int StartIndex { get; protected set; }
        /// <summary>
        /// Exclusive upper bound checked by every index-based helper; changing it after
        /// construction widens or narrows which indexes can be read, written or deleted.
        /// </summary>
        public int FanControlCount { get; set; }
        public string ProfileFolderName { get; protected set; }
        /// <summary>
        /// Set from the application data location at construction; the per-index paths used for
        /// reading, writing and checking come from RetrieveProfileFilePath, which combines the
        /// working directory instead.
        /// </summary>
        public string ProfileDirectory { get; set; }
        #endregion

        #region ## Public Methods ##
        /// <summary>
        /// Selects the storage backend and creates a fresh accessor for it. A call with the current
        /// type does nothing, and because construction already selects the registry,
        /// Initial(WindowsRegistry) keeps the existing accessor.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if (ProfileSaveType == saveType)
            {
                return;
            }

            this.ProfileSaveType = saveType;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    this.m_profileCreater = new FanSpeedDataRegistry();
                    break;
                case ProfileSaveTypes.File:
                    this.m_profileCreater = new FanSpeedDataFile();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns true only when every index from 0 to FanControlCount - 1 has stored data with at
        /// least one entry, stopping at the first index that fails. With FanControlCount 3 and data
        /// only for indexes 0 and 2, index 1 returns false and index 2 is never checked.
        /// </summary>
        public bool IsExist()
        {
            bool bIsOK = false;

            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                return bIsOK;
            }
            #endregion
            for (int i = 0; i < this.FanControlCount; i++)
            {
                bIsOK = CheckCalibrateFileExist(i);
                if (!bIsOK)
                {
                    break;
                }
            }

            return bIsOK;
        }
        /// <summary>
        /// Checks one index with no range check; an index with no stored data, or one whose lookup
        /// throws, gives false.
        /// </summary>
        public bool IsExist(int fanControlIndex)
        {
            return CheckCalibrateFileExist(fanControlIndex);
        }
        /// <summary>
        /// ReadCalibrateData swallows every exception, including the range errors thrown by its
        /// helpers, so this call returns normally even for a bad index; when no data is stored, the
        /// collection is left as it was passed in.
        /// </summary>
        public void Read(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                ReadCalibrateData(fanControlIndex, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Unlike Read, failures underneath are passed on to the caller, so an out-of-range index
        /// or an empty collection writes nothing and raises an error.
        /// </summary>
        public void Write(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                WriteCalibrateData(fanControlIndex, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Deletes the stored data of each index from StartIndex up to FanControlCount - 1;
        /// DeleteFile swallows per-index failures, so one failing entry does not stop the rest.
        /// </summary>
        public void Delete()
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                return;
            }
            #endregion
            for (int i = this.StartIndex; i < this.FanControlCount; i++)
            {
                DeleteFile(i);
            }
        }
        /// <summary>
        /// Indexes outside the valid range are ignored without an error.
        /// </summary>
        public void Delete(int fanControlIndex)
        {
            DeleteFile(fanControlIndex);
        }

        #region ## Static Methods ##
        /// <summary>
        /// Counts stored sets in the registry, whichever backend any instance uses.
        /// </summary>
        public static int GetCount()
        {
            return GetCount(ProfileSaveTypes.WindowsRegistry);
        }
        /// <summary>
        /// For the file backend, this counts every file matching FanCalibrate*.xml in the Profile
        /// folder, whatever follows the prefix. An unknown save type gives 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int fanCalibrateCount = 0;
            string profileDirectoryPath = string.Empty;
            string profileFilePathName = string.Empty;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    fanCalibrateCount = FanSpeedDataRegistry.GetCount();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out profileDirectoryPath);
                    profileFilePathName = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME, STR_FAN_CALIBRATE_EXTENSION_NAME);
                    fanCalibrateCount = FanSpeedDataFile.GetCount(profileDirectoryPath, profileFilePathName);
                    break;
                default:
                    fanCalibrateCount = 0;
                    break;
            }
            return fanCalibrateCount;
        }
        /// <summary>
        /// Removes every stored set from the registry backend only.
        /// </summary>
        public static void DeleteAll()
        {
            DeleteAll(ProfileSaveTypes.WindowsRegistry);
        }
        /// <summary>
        /// For the file backend, this deletes all FanCalibrate*.xml files in the Profile folder;
        /// FanSpeedDataFile.DeleteAll returns quietly when that folder is missing.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string profileDirectoryPath = string.Empty;
            string profileFilePathName = string.Empty;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    FanSpeedDataRegistry.DeleteAll();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out profileDirectoryPath);
                    profileFilePathName = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME, STR_FAN_CALIBRATE_EXTENSION_NAME);
                    FanSpeedDataFile.DeleteAll(profileDirectoryPath, profileFilePathName);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion

        #region ## Private Methods ##
        /// <summary>
        /// m_profileCreater is still null when this runs from a constructor, so a new instance
        /// always starts on the registry backend.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            this.FanControlCount = fanControlCount;
            this.StartIndex = VAL_IDX_START_PROFILE;

            string strAppPath = null;
            // GetPath fills strAppPath through its out parameter, and Path.Combine then appends
            // the Profile folder name.
            new AppDataLocation().GetPath(out strAppPath);
            string strProfileFolderPath =
                Path.Combine(strAppPath, STR_PROFILE_FOLDER_NAME);
            this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            this.ProfileDirectory = strProfileFolderPath;

            if (this.m_profileCreater == null)
            {
                this.m_profileCreater = new FanSpeedDataRegistry();
                this.ProfileSaveType = ProfileSaveTypes.WindowsRegistry;
            }
        }
        /// <summary>
        /// Builds the path from the working directory, the Profile folder and FanCalibrate plus the
        /// index plus .xml, for example FanCalibrate2.xml for index 2. A missing Profile directory
        /// is created as hidden, even when the caller only checks or reads, or uses the registry
        /// backend.
        /// </summary>
        private void RetrieveProfileFilePath(
            int fanControlIndex,
            out string pProfileFilePath)
        {
            string profileName = string.Empty;
            string profilePath = string.Empty;

            pProfileFilePath = string.Empty;

            #region ## Folder Path ##
            profilePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_PROFILE_FOLDER_NAME);
            #region ## Check Exist ##
            if (!Directory.Exists(profilePath))
            {
                // CreateDirectory returns the DirectoryInfo, whose attributes are set at once so
                // the new folder is hidden from the start.
                Directory.CreateDirectory(profilePath).Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilePath));
            }
            #endregion
            #endregion
            #region ## file name ##
            profileName = string.Format("{0}{1}.{2}",
                                            STR_FAN_CALIBRATE_PREFIX_NAME,
                                            fanControlIndex,
                                            STR_FAN_CALIBRATE_EXTENSION_NAME);
            #endregion
            #region ## Write Back ##
            pProfileFilePath = Path.Combine(profilePath, profileName);
            #endregion
        }
        /// <summary>
        /// Gives the same folder as RetrieveProfileFilePath but does not create it, so static
        /// counting and deleting leave the disk unchanged when the folder is absent.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string curDirectory = string.Empty;

            pProfilePath = string.Empty;

            curDirectory = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(curDirectory, STR_PROFILE_FOLDER_NAME);
        }
        /// <summary>
        /// Any save type other than the two known ones reports that no data exists.
        /// </summary>
        private bool CheckCalibrateFileExist(int profileIndex)
        {
            bool bIsOK = false;

            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    bIsOK = this.CheckCalibrateFileExist4WinRegistry(profileIndex);
                    break;
                case ProfileSaveTypes.File:
                    bIsOK = this.CheckCalibrateFileExist4FileBase(profileIndex);
                    break;
                default:
                    bIsOK = false;
                    break;
            }

            return bIsOK;
        }
        /// <summary>
        /// Data counts as present only when the file exists and reads back at least one entry; a
        /// missing, empty or unreadable file, or any exception, gives false.
        /// </summary>
        private bool CheckCalibrateFileExist4FileBase(int profileIndex)
        {
            bool bIsOK = false;
            string profileFilePath = string.Empty;

            #region ## Check ##
            try
            {
                FanSpeedDataCollection 檔案風扇速度單元集合 = null;
                FanSpeedDataFile 檔案資料庫 = this.m_profileCreater as FanSpeedDataFile;

                this.RetrieveProfileFilePath(profileIndex, out profileFilePath);
                檔案資料庫.FilePath = profileFilePath;
                if (!檔案資料庫.Exists)
                {
                    return bIsOK;
                }

                檔案風扇速度單元集合 = new FanSpeedDataCollection();
                // The boolean returned by Read is not used; the result depends only on how many
                // entries end up in the temporary collection.
                檔案資料庫.Read(ref 檔案風扇速度單元集合);

                bIsOK = (檔案風扇速度單元集合.Count > 0);
            }
            catch
            {
                bIsOK = false;
            }
            #endregion

            return bIsOK;
        }
        /// <summary>
        /// The registry profile name is the file name without its extension, for example
        /// FanCalibrate2 for index 2, so both backends share one naming scheme.
        /// RetrieveProfileFilePath still creates the Profile directory on disk.
        /// </summary>
        private bool CheckCalibrateFileExist4WinRegistry(int profileIndex)
        {
            bool bIsOK = false;
            string profileFilePath = string.Empty;

            #region ## Check ##
            try
            {
                string profileFilename = string.Empty;
                FanSpeedDataRegistry 註冊表資料庫 = this.m_profileCreater as FanSpeedDataRegistry;

                this.RetrieveProfileFilePath(profileIndex, out profileFilePath);
                profileFilename = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(profileFilename))
                {
                    return bIsOK;
                }

                註冊表資料庫.ProfileName = profileFilename;
                if (!註冊表資料庫.Exists)
                {
                    return bIsOK;
                }

                FanSpeedDataCollection 暫存風扇速度單元集合 = new FanSpeedDataCollection();
                註冊表資料庫.Read(ref 暫存風扇速度單元集合);

                bIsOK = (暫存風扇速度單元集合.Count > 0);
            }
            catch
            {
                bIsOK = false;
            }
            #endregion

            return bIsOK;
        }
        /// <summary>
        /// Dispatches on ProfileSaveType and discards every exception from the helpers, so range
        /// errors never reach the caller of Read.
        /// </summary>
        private void ReadCalibrateData(
            int fanControlIndex,
            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (this.ProfileSaveType)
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
        /// Throws IndexOutOfRangeException when FanControlCount is 0 or the index is at or above
        /// it. When the registry profile does not exist, it returns without touching the
        /// collection.
        /// </summary>
        private void ReadCalibrateData4WinRegistry(
            int fanControlIndex,
            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                string profileFilename = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(profileFilename))
                {
                    return;
                }
                FanSpeedDataRegistry 註冊表資料庫 = this.m_profileCreater as FanSpeedDataRegistry;

                註冊表資料庫.ProfileName = profileFilename;
                if (!註冊表資料庫.Exists)
                {
                    return;
                }

                註冊表資料庫.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Runs the same range checks as the registry variant. When the file exists,
        /// FanSpeedDataFile.Read clears the collection before filling it, so earlier entries are
        /// replaced rather than appended to.
        /// </summary>
        private void ReadCalibrateData4FileBase(
            int fanControlIndex,
            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                FanSpeedDataFile 檔案資料庫 = this.m_profileCreater as FanSpeedDataFile;

                檔案資料庫.FilePath = profileFilePath;
                if (!檔案資料庫.Exists)
                {
                    return;
                }

                檔案資料庫.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The write helpers receive the collection without ref, so they cannot replace the
        /// caller's reference even though Write takes it by ref.
        /// </summary>
        private void WriteCalibrateData(
            int fanControlIndex,
            ref FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteCalibrateData4WinRegistry(fanControlIndex, pFanSpeedDatas);
                        break;
                    case ProfileSaveTypes.File:
                        WriteCalibrateData4FileBase(fanControlIndex, pFanSpeedDatas);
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
        /// Checks in order that FanControlCount is not 0, that the index is below it and that the
        /// collection is not empty, throwing for the first that fails; it then targets the profile
        /// FanCalibrate plus index and writes the collection there.
        /// </summary>
        private void WriteCalibrateData4WinRegistry(
            int fanControlIndex,
            FanSpeedDataCollection pFanSpeedDatas)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }
            if (pFanSpeedDatas.Count == 0)
            {
                throw new ArgumentException();
            }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                string profileFilename = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(profileFilename))
                {
                    return;
                }
                FanSpeedDataRegistry 註冊表資料庫 = this.m_profileCreater as FanSpeedDataRegistry;

                註冊表資料庫.ProfileName = profileFilename;
                註冊表資料庫.Write(pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Runs the same checks as the registry variant. FanSpeedDataFile.Write replaces any
        /// earlier file through a .tmp copy, and the result is then marked hidden.
        /// </summary>
        private void WriteCalibrateData4FileBase(
            int fanControlIndex,
            FanSpeedDataCollection pFanSpeedDatas)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }
            if (pFanSpeedDatas.Count == 0)
            {
                throw new ArgumentException();
            }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                FanSpeedDataFile 檔案資料庫 = this.m_profileCreater as FanSpeedDataFile;

                檔案資料庫.FilePath = profileFilePath;
                檔案資料庫.Write(pFanSpeedDatas);

                #region ## Hidden File ##
                // Hidden is OR-ed into the current attributes, so other flags such as ReadOnly
                // stay as they were, and a file that is already hidden is left alone.
                if ((File.GetAttributes(profileFilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(profileFilePath, File.GetAttributes(profileFilePath) | FileAttributes.Hidden);
                }
                #endregion
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Skips indexes outside StartIndex to FanControlCount - 1 without an error and swallows
        /// every exception from the helpers, so a delete never reports failure.
        /// </summary>
        private void DeleteFile(int profileIndex)
        {
            #region ## Check parameter ##
            if (profileIndex < this.StartIndex)
            {
                return;
            }
            if (profileIndex >= this.FanControlCount)
            {
                return;
            }
            #endregion

            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry(profileIndex);
                        break;
                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase(profileIndex);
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
        /// Does nothing when the registry profile for the index does not exist.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0) { return; }

            if (fanControlIndex < this.StartIndex) { return; }
            if (fanControlIndex >= this.FanControlCount) { return; }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                #region ## Retrieve File Path ##
                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                string profileFilename = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(profileFilename))
                {
                    return;
                }
                #endregion

                #region ## Delete File ##
                FanSpeedDataRegistry 註冊表資料庫 = this.m_profileCreater as FanSpeedDataRegistry;

                註冊表資料庫.ProfileName = profileFilename;
                if (!註冊表資料庫.Exists)
                {
                    return;
                }

                註冊表資料庫.Delete();
                #endregion
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Deletes the file directly with File.Delete instead of through the shared accessor; a
        /// missing file is not treated as an error.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
            #region ## Check Parameter ##
            if (this.FanControlCount == 0) { return; }

            if (fanControlIndex < this.StartIndex) { return; }
            if (fanControlIndex >= this.FanControlCount) { return; }
            #endregion

            try
            {
                string profileFilePath = string.Empty;

                #region ## Retrieve File Path ##
                this.RetrieveProfileFilePath(fanControlIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                {
                    return;
                }
                #endregion

                #region ## Delete File ##
                if (!File.Exists(profileFilePath))
                {
                    return;
                }

                File.Delete(profileFilePath);
                #endregion
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
