/*
 * Stores, reads, checks and deletes per-fan calibration data, one record per fan control index,
 * either as a registry profile or as an XML file, choosing the store from ProfileSaveType. Public
 * methods go through private dispatchers that switch on ProfileSaveType and then call a registry
 * or file routine, each of which casts the shared m_profileCreater to the matching concrete type.
 * Both stores name a record after a path built from the working directory's Profile folder and the
 * index, such as FanCalibrate3.xml; the registry store uses only FanCalibrate3. Construct with the
 * fan count, call Initial to pick a store, then use IsExist, Read, Write and Delete, while the
 * static GetCount and DeleteAll act on a whole store without an instance.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    using System;
    using System.IO;

    using Norrano.App.DataPath;
    using Norrano.SystemManagement;

    using DSC = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    /// <summary>
    /// ProfileSaveType and the concrete type of m_profileCreater must stay in step, because every
    /// store routine casts the shared accessor without checking; on a mismatch the cast throws,
    /// which the existence check turns into false, Read drops and Write passes on.
    /// </summary>
    public class FanCalibrateDataManagement
    {
        #region Constants

        /// <summary>
        /// Lowest fan control index. It seeds StartIndex and is also the fan count that the
        /// parameterless constructor passes on, so such an instance has zero fans until
        /// FanControlCount is set.
        /// </summary>
        private const int VAL_IDX_START_PROFILE = 0;

        private const string STR_DEFAULT_ROOT_FOLDER            = "SIV";
        private const string STR_PROFILE_FOLDER_NAME            = "Profile";
        /// <summary>
        /// Together these give per-fan names of the form FanCalibrate{index}.xml and the store-wide
        /// search pattern FanCalibrate*.xml.
        /// </summary>
        private const string STR_FAN_CALIBRATE_EXTENSION_NAME   = "xml";
        private const string STR_FAN_CALIBRATE_PREFIX_NAME      = "FanCalibrate";

        #endregion Constants

        #region Fields

        /// <summary>
        /// One accessor is reused for every index. Each routine sets its FilePath or ProfileName
        /// just before calling it, so a single instance serves all fans in turn.
        /// </summary>
        private FanSpeedDataAccessBase  m_profileCreater;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// With zero fans, IsExist returns false, Delete does nothing and Write throws for every
        /// index until FanControlCount is set.
        /// </summary>
        public FanCalibrateDataManagement()
            : this(VAL_IDX_START_PROFILE)
        {
        }

        public FanCalibrateDataManagement(int fanControlCount)
        {
            // Sets the count, the start index and the profile folder, and starts on the registry
            // store.
            this.InitObjects(fanControlCount);
        }

        #endregion Constructor

        #region Accessor

        /// <summary>
        /// InitObjects sets this to WindowsRegistry, so the first Initial(WindowsRegistry) call
        /// changes nothing.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType             { get; protected set; }

        public int              StartIndex                  { get; protected set; }
        /// <summary>
        /// Exclusive upper bound for every index check. It is public, so a caller can change it
        /// after construction, and read, write and delete apply the new bound on their next call.
        /// </summary>
        public int              FanControlCount             { get; set; }

        public string           ProfileFolderName           { get; protected set; }
        public string           ProfileDirectory            { get; set; }

        #endregion Accessor

        #region Methods

        /// <summary>
        /// Swaps the accessor only when the type changes, so a repeated call keeps the existing
        /// accessor and the last path or profile name it was given. A value matching neither case
        /// still updates ProfileSaveType but keeps the old accessor, and the dispatchers then fall
        /// to their default branches.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if (this.ProfileSaveType == saveType)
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
            }
        }

        /// <summary>
        /// True only when every index from 0 to FanControlCount - 1 holds non-empty data, stopping
        /// at the first miss. Example: with three fans and index 1 missing, index 0 is checked,
        /// index 1 gives false and index 2 is never read.
        /// </summary>
        public bool IsExist()
        {
            bool isExist = false;
            if (this.FanControlCount == 0)
            {
                return isExist;
            }

            for(int fanControlIndex = 0; fanControlIndex < this.FanControlCount; fanControlIndex++)
            {
                isExist = CheckCalibrateFileExist(fanControlIndex);
                if (!isExist)
                {
                    break;
                }
            }

            return isExist;
        }

        public bool IsExist(int fanControlIndex)
        {
            // Checks one index without comparing it to FanControlCount, so any index that names
            // stored data returns true.
            return CheckCalibrateFileExist(fanControlIndex);
        }

        /// <summary>
        /// ReadCalibrateData drops every exception, so Read returns normally even for an
        /// out-of-range index or a failed read. Callers have to inspect pFanSpeedDatas to tell what
        /// happened.
        /// </summary>
        public void Read(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                this.ReadCalibrateData(fanControlIndex, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Errors inside WriteCalibrateData, including the zero-count and out-of-range checks,
        /// are passed on to the caller, so a rejected write throws.
        /// </summary>
        public void Write(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                this.WriteCalibrateData(fanControlIndex, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the record for each index from StartIndex up to FanControlCount - 1. The first
        /// exception ends the loop silently, so the remaining indices keep their data.
        /// </summary>
        public void Delete()
        {
            if (this.FanControlCount == 0)
            {
                return;
            }

            try
            {
                for (int fanControlIndex = this.StartIndex; fanControlIndex < this.FanControlCount; fanControlIndex++)
                {
                    this.DeleteFile(fanControlIndex);
                }
            }
            catch
            {
            }
        }

        public void Delete(int fanControlIndex)
        {
            try
            {
                // DeleteFile ignores out-of-range indices, and any exception is swallowed here, so
                // this call never throws.
                this.DeleteFile(fanControlIndex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the registry store, the same store a new instance starts on.
        /// </summary>
        public static int GetCount()
        {
            ProfileSaveTypes saveType = ProfileSaveTypes.WindowsRegistry;
            return GetCount(saveType);
        }

        /// <summary>
        /// In file mode this counts files matching FanCalibrate*.xml in the working directory's
        /// Profile folder, so any file with that prefix counts, not just indices below some fan
        /// count. A store type matching neither case gives 0.
        /// </summary>
        public static int GetCount(ProfileSaveTypes saveType)
        {
            int count = 0;
            string directoryPath = string.Empty;
            string searchPattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    count = FanSpeedDataRegistry.GetCount();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out directoryPath);

                    searchPattern = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME, STR_FAN_CALIBRATE_EXTENSION_NAME);
                    count = FanSpeedDataFile.GetCount(directoryPath, searchPattern);
                    break;
                default:
                    count = 0;
                    break;
            }

            return count;
        }

        public static void DeleteAll()
        {
            ProfileSaveTypes saveType = ProfileSaveTypes.WindowsRegistry;
            DeleteAll(saveType);
        }

        /// <summary>
        /// Needs no instance, so it clears every record in the chosen store whatever the fan count.
        /// In file mode it deletes each FanCalibrate*.xml file in the Profile folder.
        /// </summary>
        public static void DeleteAll(ProfileSaveTypes saveType)
        {
            string directoryPath = string.Empty;
            string searchPattern = string.Empty;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    FanSpeedDataRegistry.DeleteAll();
                    break;
                case ProfileSaveTypes.File:
                    RetrieveProfileDirectoryPath(out directoryPath);

                    searchPattern = string.Format("{0}*.{1}", STR_FAN_CALIBRATE_PREFIX_NAME, STR_FAN_CALIBRATE_EXTENSION_NAME);
                    FanSpeedDataFile.DeleteAll(directoryPath, searchPattern);
                    break;
            }
        }

        #endregion Methods

        #region Routines

        /// <summary>
        /// Only the constructor calls this, so m_profileCreater is still null here and a new
        /// instance always starts on the registry store.
        /// </summary>
        private void InitObjects(int fanControlCount)
        {
            this.FanControlCount = fanControlCount;

            this.StartIndex = VAL_IDX_START_PROFILE;

            string sAppDataPath = string.Empty;
            // ProfileDirectory comes from the application data location, while the per-fan paths
            // built below come from WorkingDirectory.
            AppDataLocation dataLocator = new AppDataLocation();
            dataLocator.GetPath(out sAppDataPath);

            string profileDirectory = Path.Combine(sAppDataPath, STR_PROFILE_FOLDER_NAME);
            this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            this.ProfileDirectory = profileDirectory;

            if (this.m_profileCreater == null)
            {
                this.m_profileCreater = new FanSpeedDataRegistry();
                this.ProfileSaveType = ProfileSaveTypes.WindowsRegistry;
            }
        }

        /// <summary>
        /// Builds {working directory}\Profile\FanCalibrate{index}.xml; for example, index 2 gives
        /// FanCalibrate2.xml. It creates the Profile folder on first use and also runs for registry
        /// calls, so even a registry read or check can create that folder.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string directoryPath        = string.Empty;
            string fileName             = string.Empty;

            pProfileFilePath = string.Empty;

            directoryPath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_PROFILE_FOLDER_NAME);
            if (!Directory.Exists(directoryPath))
            {
                // The new folder gets Hidden alongside Directory. The creation time is only
                // written to the console.
                Directory.CreateDirectory(directoryPath).Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(directoryPath));
            }

            fileName = string.Format("{0}{1}.{2}", STR_FAN_CALIBRATE_PREFIX_NAME, fanControlIndex, STR_FAN_CALIBRATE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(directoryPath, fileName);
        }

        /// <summary>
        /// Builds the same folder path without creating it, so the static GetCount and DeleteAll
        /// find nothing while the folder does not exist yet.
        /// </summary>
        private static void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string sCurrentDirectory = string.Empty;

            pProfilePath = string.Empty;

            sCurrentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(sCurrentDirectory, STR_PROFILE_FOLDER_NAME);
        }

        /// <summary>
        /// Routes by ProfileSaveType. A type matching neither store counts as absent.
        /// </summary>
        private bool CheckCalibrateFileExist(int profileIndex)
        {
            bool isExist = false;
            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    isExist = CheckCalibrateFileExist4WinRegistry(profileIndex);
                    break;
                case ProfileSaveTypes.File:
                    isExist = this.CheckCalibrateFileExist4FileBase(profileIndex);
                    break;
                default:
                    isExist = false;
                    break;
            }
            return isExist;
        }

        /// <summary>
        /// A record counts as present only when the file exists and reads into at least one entry.
        /// A wrong accessor type, an unreadable file or any other exception gives false, and the
        /// accessor's FilePath is left pointing at this index.
        /// </summary>
        private bool CheckCalibrateFileExist4FileBase(int profileIndex)
        {
            bool isExist = false;
            string sFilePath = string.Empty;

            try
            {
                DSC.FanSpeedDataCollection fanSpeedDatas = null;
                FanSpeedDataFile fsdFile = (FanSpeedDataFile)this.m_profileCreater;

                this.RetrieveProfileFilePath(profileIndex, out sFilePath);
                fsdFile.FilePath = sFilePath;

                if (!fsdFile.Exists)
                {
                    return isExist;
                }

                fanSpeedDatas = new DSC.FanSpeedDataCollection();
                fsdFile.Read(ref fanSpeedDatas);

                isExist = fanSpeedDatas.Count > 0;
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// Registry records are keyed by the file name without its extension, so index 4 looks up
        /// profile FanCalibrate4. A record is present only when that profile exists and reads into
        /// a non-empty collection; any exception gives false.
        /// </summary>
        private bool CheckCalibrateFileExist4WinRegistry(int profileIndex)
        {
            bool isExist = false;
            string sFilePath = string.Empty;

            try
            {
                string sFileName = string.Empty;
                DSC.FanSpeedDataCollection fanSpeedDatas = null;
                FanSpeedDataRegistry fsdReg = (FanSpeedDataRegistry)this.m_profileCreater;

                this.RetrieveProfileFilePath(profileIndex, out sFilePath);
                sFileName = Path.GetFileNameWithoutExtension(sFilePath);
                if (string.IsNullOrEmpty(sFileName))
                {
                    return isExist;
                }

                fsdReg.ProfileName = sFileName;

                if (!fsdReg.Exists)
                {
                    return isExist;
                }

                fanSpeedDatas = new DSC.FanSpeedDataCollection();
                fsdReg.Read(ref fanSpeedDatas);

                isExist = fanSpeedDatas.Count > 0;
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// Every exception from the store routines, including their index checks, is caught here
        /// and dropped.
        /// </summary>
        private void ReadCalibrateData(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        this.ReadCalibrateData4WinRegistry(fanControlIndex, ref pFanSpeedDatas);
                        break;
                    case ProfileSaveTypes.File:
                        this.ReadCalibrateData4FileBase(fanControlIndex, ref pFanSpeedDatas);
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
        /// Throws for a zero fan count or an index at or past FanControlCount, although
        /// ReadCalibrateData drops that exception. A missing profile returns with pFanSpeedDatas
        /// untouched; otherwise the accessor's Read fills it.
        /// </summary>
        private void ReadCalibrateData4WinRegistry(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                string sFilePath = string.Empty;
                string sFileName = string.Empty;
                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                sFileName = Path.GetFileNameWithoutExtension(sFilePath);
                if (string.IsNullOrEmpty(sFileName))
                {
                    return;
                }

                FanSpeedDataRegistry fsdReg = (FanSpeedDataRegistry)this.m_profileCreater;
                fsdReg.ProfileName = sFileName;

                if (!fsdReg.Exists)
                {
                    return;
                }

                fsdReg.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same index checks as the registry reader. A missing file leaves pFanSpeedDatas
        /// untouched; otherwise FanSpeedDataFile.Read clears it and then adds the parsed entries.
        /// </summary>
        private void ReadCalibrateData4FileBase(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            if (this.FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                string sFilePath = string.Empty;
                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                FanSpeedDataFile fsdFile = (FanSpeedDataFile)this.m_profileCreater;
                fsdFile.FilePath = sFilePath;

                if (!fsdFile.Exists)
                {
                    return;
                }

                fsdFile.Read(ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Any exception, including the argument checks below, is rethrown here.
        /// </summary>
        private void WriteCalibrateData(int fanControlIndex, ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            try
            {
                switch (this.ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        this.WriteCalibrateData4WinRegistry(fanControlIndex, pFanSpeedDatas);
                        break;
                    case ProfileSaveTypes.File:
                        this.WriteCalibrateData4FileBase(fanControlIndex, pFanSpeedDatas);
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
        /// Index checks throw IndexOutOfRangeException and an empty collection throws
        /// ArgumentException, all before the profile is touched. A null collection fails on Count
        /// with NullReferenceException.
        /// </summary>
        private void WriteCalibrateData4WinRegistry(int fanControlIndex, DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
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

            try
            {
                string sFilePath = string.Empty;
                string sFileName = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                sFileName = Path.GetFileNameWithoutExtension(sFilePath);
                if (string.IsNullOrEmpty(sFileName))
                {
                    return;
                }

                FanSpeedDataRegistry fsdReg = (FanSpeedDataRegistry)this.m_profileCreater;
                fsdReg.ProfileName = sFileName;

                // The Boolean result is discarded, so a false result from the store still lets the
                // call end normally.
                fsdReg.Write(pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same checks and exceptions as the registry writer. The file is written to the index's
        /// path under the Profile folder.
        /// </summary>
        private void WriteCalibrateData4FileBase(int fanControlIndex, DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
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

            try
            {
                string sFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                FanSpeedDataFile fsdFile = (FanSpeedDataFile)this.m_profileCreater;
                fsdFile.FilePath = sFilePath;

                // FanSpeedDataFile.Write replaces the file with a new one, so the hidden bit is
                // added again on each write; the OR keeps any other attributes. If Write returns
                // false without leaving a file at this path, GetAttributes throws
                // FileNotFoundException, which propagates.
                fsdFile.Write(pFanSpeedDatas);

                if ((File.GetAttributes(sFilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(sFilePath, File.GetAttributes(sFilePath) | FileAttributes.Hidden);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Out-of-range indices are ignored silently here, whereas Write rejects them by throwing.
        /// </summary>
        private void DeleteFile(int fanControlIndex)
        {
            // Check index is invalid
            if (fanControlIndex < this.StartIndex)
            {
                return;
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    this.DeleteFile4WinRegistry(fanControlIndex);
                    break;
                case ProfileSaveTypes.File:
                    this.DeleteFile4FileBase(fanControlIndex);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Deletes only an existing profile; a missing one is not an error. Exceptions are rethrown
        /// to Delete, which swallows them.
        /// </summary>
        private void DeleteFile4WinRegistry(int fanControlIndex)
        {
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

            try
            {
                string sFilePath = string.Empty;
                string sFileName = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                sFileName = Path.GetFileNameWithoutExtension(sFilePath);
                if (string.IsNullOrEmpty(sFileName))
                {
                    return;
                }

                FanSpeedDataRegistry fsdReg = (FanSpeedDataRegistry)this.m_profileCreater;
                fsdReg.ProfileName = sFileName;

                if (!fsdReg.Exists)
                {
                    return;
                }

                fsdReg.Delete();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the file with File.Delete directly instead of through m_profileCreater, so no
        /// accessor cast happens on this path.
        /// </summary>
        private void DeleteFile4FileBase(int fanControlIndex)
        {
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

            try
            {
                string sFilePath = string.Empty;

                this.RetrieveProfileFilePath(fanControlIndex, out sFilePath);
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return;
                }

                // A missing file counts as already deleted.
                if (!File.Exists(sFilePath))
                {
                    return;
                }

                File.Delete(sFilePath);
            }
            catch
            {
                throw;
            }
        }

        #endregion Routines
    }
}
