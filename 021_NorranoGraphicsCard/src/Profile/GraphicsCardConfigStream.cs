/*
 * Saves, loads, checks and deletes numbered graphics-card profiles, either as registry values or
 * as XML files. A profile index is validated against StartIndex and MaxCount (1 to 4 by default),
 * turned into the name gpucfg<index>, and handed to the single store object held in
 * m_profileCreater. ProfileSaveType selects which private helper runs, and each helper casts
 * m_profileCreater to the matching store type, so the two must change together through Initial.
 * Registry storage is the starting mode; Initial(ProfileSaveTypes.File) switches to files, by
 * default in a Profile folder beside the executing assembly.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

using Norrano.GraphicsCard.Common.Profiles;
namespace Norrano.GraphicsCard.Profile
{
    public class GraphicsCardConfigStream
    {
        #region Private member variable(s)
        /// <summary>
        /// Default upper bound of valid indices; MaxCount starts here but has a public setter, so
        /// the range can be widened or narrowed.
        /// </summary>
        private const int VAL_MAX_PROFILE = 4;

        private const int VAL_IDX_UNKNOW_PROFILE = 0;      //依Profile編號來決定
        private const int VAL_IDX_START_PROFILE = 1;       //依Profile編號來決定

        private const string STR_PROFILE_FOLDER_NAME = "Profile";     //創profile檔的folder name

        /// <summary>
        /// Prefix, index and extension combine into file names such as gpucfg1.xml.
        /// </summary>
        private const string STR_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_PROFILE_PREFIX_NAME = "gpucfg";

        /// <summary>
        /// The single store object reused for every call; its ProfileName or FilePath is reset
        /// before each operation, so the last assignment decides which profile it targets.
        /// </summary>
        private GraphicsCardConfigDataAccessBase m_profileCreater;

        #endregion Private member variable(s)

        #region Constructor

        public GraphicsCardConfigStream()
        {
            this.MaxCount = VAL_MAX_PROFILE;
            this.StartIndex = VAL_IDX_START_PROFILE;

            // Passing true takes the folder of the executing assembly rather than that of the
            // process's main module, so the profile folder sits beside this library.
            string strCurrentDirectory = RetrieveCurrentDirectory(true);
            string strProfileDirectory = Path.Combine(strCurrentDirectory, STR_PROFILE_FOLDER_NAME);

            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory = strProfileDirectory;

            // Registry storage is the default, and the registry store's constructor already
            // creates its subkey.
            ProfileSaveType = ProfileSaveTypes.WindowsRegistry;
            m_profileCreater = new GraphicsCardConfigDataRegistry();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Changed only through Initial or by subclasses, and read by every dispatcher to pick a
        /// store.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType { get; protected set; }

        public int StartIndex { get; protected set; }

        public int MaxCount { get; set; }

        public string ProfileFolderName { get; protected set; }

        public string ProfileDirectory { get; set; }

        #endregion Properties

        #region Public Method

        /// <summary>
        /// Passing the current type returns early and keeps the existing store object; switching to
        /// the other type replaces it with a fresh store of that kind, whose target is set again on
        /// the next call.
        /// </summary>
        public void Initial(ProfileSaveTypes saveType)
        {
            if (ProfileSaveType == saveType)
                return;

            ProfileSaveType = saveType;
            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    m_profileCreater = new GraphicsCardConfigDataRegistry();
                    break;

                case ProfileSaveTypes.File:
                    m_profileCreater = new GraphicsCardConfigDataFile();
                    break;
            }
        }

        /// <summary>
        /// Indices outside StartIndex..MaxCount throw IndexOutOfRangeException; with the defaults,
        /// 0 and 5 throw while 1 to 4 reach the store.
        /// </summary>
        public void Write(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            try
            {
                WriteProfileData(profileIndex, ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// When the profile is absent the variable keeps whatever the caller passed in, so a
        /// default object comes back unchanged rather than as null.
        /// </summary>
        public void Read(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (profileIndex < StartIndex)
                throw new IndexOutOfRangeException();

            if (profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            try
            {
                ReadProfileData(profileIndex, ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Out-of-range indices and any exception give false instead of throwing, so this is the
        /// non-throwing way to probe a slot.
        /// </summary>
        public bool IsExist(int profileIndex)
        {
            bool res = false;

            if (profileIndex < StartIndex)
                return res;

            if (profileIndex > MaxCount)
                return res;

            try
            {
                res = CheckProfileExist(profileIndex);
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Out-of-range indices and all failures are ignored, so a caller cannot tell whether
        /// anything was removed.
        /// </summary>
        public void Delete(int profileIndex)
        {
            if (profileIndex < StartIndex)
                return;

            if (profileIndex > MaxCount)
                return;

            try
            {
                DeleteFile(profileIndex);
            }
            catch
            {
            }
        }

        public void GetCurrentProfileIndex(out int profileIndex)
        {
            profileIndex = VAL_IDX_UNKNOW_PROFILE;  //根據profile number來回傳.
            return;
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Builds &lt;ProfileDirectory&gt;\gpucfg&lt;index&gt;.xml, so index 3 gives gpucfg3.xml.
        /// The index is checked again here, and the directory is created and marked hidden when it
        /// is missing, so even Read and IsExist can create the folder as a side effect. Registry
        /// callers use only the file name without its extension as the value name.
        /// </summary>
        private void RetrieveProfileFilePath(int profileIndex, out string pProfileFilePath)
        {
            string outputFile = string.Empty;
            string strOutputProfileDirectory = string.Empty;
            string strOutputProfileFileName = string.Empty;
            pProfileFilePath = string.Empty;

            if (profileIndex < StartIndex || profileIndex > MaxCount)
                throw new IndexOutOfRangeException();

            strOutputProfileDirectory = ProfileDirectory;

            if (!Directory.Exists(strOutputProfileDirectory))
            {
                DirectoryInfo di = Directory.CreateDirectory(strOutputProfileDirectory);
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                // The creation time is written to the console only when the folder was just made.
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(strOutputProfileDirectory));
            }

            strOutputProfileFileName = string.Format("{0}{1}.{2}"
                , STR_PROFILE_PREFIX_NAME
                , profileIndex
                , STR_PROFILE_EXTENSION_NAME
            );

            pProfileFilePath = Path.Combine(strOutputProfileDirectory, strOutputProfileFileName);
        }

        /// <summary>
        /// Returns the folder containing the executing assembly when the flag is true, or the
        /// folder of the process's main executable otherwise.
        /// </summary>
        private string RetrieveCurrentDirectory(bool bFromReferencedDLL)
        {
            string retPath = string.Empty;

            string strFilePath = string.Empty;

            string _strCurrentDirectory = Directory.GetCurrentDirectory();

            if (bFromReferencedDLL)
            {
                strFilePath = Assembly.GetExecutingAssembly().Location;
            }
            else
            {
                strFilePath = Process.GetCurrentProcess().MainModule.FileName;
            }

            retPath = Path.GetDirectoryName(strFilePath);

            return retPath;
        }

        /// <summary>
        /// Dispatches on ProfileSaveType; for a type with no case nothing is read and the caller's
        /// object stays as passed.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref newProfileData);
                        break;

                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref newProfileData);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        private void ReadProfileData4WinRegistry(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (m_profileCreater == null)
                return;

            try
            {
                string profileFilePath;
                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                    return;

                // Strips the folder and the extension, so index 2 reads the registry value named
                // gpucfg2.
                string targetProfileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(targetProfileName))
                    return;

                // Relies on Initial having installed a registry store while ProfileSaveType is
                // WindowsRegistry.
                GraphicsCardConfigDataRegistry profileCreater = (m_profileCreater as GraphicsCardConfigDataRegistry);
                profileCreater.ProfileName = targetProfileName;
                // An absent value returns here, leaving the caller's object unchanged.
                if (!profileCreater.Exists)
                    return;

                profileCreater.Read(ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        private void ReadProfileData4FileBase(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (m_profileCreater == null)
                return;

            try
            {
                string profileFilePath;
                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                    return;

                GraphicsCardConfigDataFile profileCreater = (m_profileCreater as GraphicsCardConfigDataFile);
                // The file store's path is reassigned on every call, so it always points at the
                // file for this index.
                profileCreater.FilePath = profileFilePath;
                if (!profileCreater.Exists)
                    return;

                profileCreater.Read(ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        private void WriteProfileData(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteProfileData4WinRegistry(profileIndex, ref newProfileData);
                        break;

                    case ProfileSaveTypes.File:
                        WriteProfileData4FileBase(profileIndex, ref newProfileData);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProfileData4WinRegistry(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (m_profileCreater == null)
                return;

            try
            {
                string profileFilePath;
                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                    return;

                string targetProfileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(targetProfileName))
                    return;

                GraphicsCardConfigDataRegistry profileCreater = (m_profileCreater as GraphicsCardConfigDataRegistry);
                // No existence check is made before writing, unlike the read and delete paths.
                profileCreater.ProfileName = targetProfileName;
                profileCreater.Write(ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        private void WriteProfileData4FileBase(int profileIndex, ref GraphicsCardConfigData newProfileData)
        {
            if (m_profileCreater == null)
                return;

            try
            {
                string profileFilePath;
                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                    return;

                GraphicsCardConfigDataFile profileCreater = (m_profileCreater as GraphicsCardConfigDataFile);
                profileCreater.FilePath = profileFilePath;

                // The file store writes through a temporary file and hides the result; its
                // empty-path exception cannot occur here because the path was just built.
                profileCreater.Write(ref newProfileData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Repeats the range check so a direct call with a bad index does nothing; exceptions from
        /// either store are swallowed here.
        /// </summary>
        private void DeleteFile(int profileIndex)
        {
            if (profileIndex < StartIndex)
                return;

            if (profileIndex > MaxCount)
                return;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry(profileIndex);
                        break;

                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase(profileIndex);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the file directly with File.Delete instead of going through m_profileCreater, so
        /// the file store's FilePath is not changed.
        /// </summary>
        private void DeleteFile4FileBase(int profileIndex)
        {
            string profileFilePath;
            RetrieveProfileFilePath(profileIndex, out profileFilePath);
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
                throw;
            }
        }

        private void DeleteFile4WinRegistry(int profileIndex)
        {
            try
            {
                string profileFilePath;
                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                if (string.IsNullOrEmpty(profileFilePath))
                    return;

                string targetProfileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(targetProfileName))
                    return;

                GraphicsCardConfigDataRegistry profileCreater = (m_profileCreater as GraphicsCardConfigDataRegistry);
                profileCreater.ProfileName = targetProfileName;
                // Deleting a value that is not stored returns here without error.
                if (!profileCreater.Exists)
                    return;

                profileCreater.Delete();
            }
            catch
            {
                throw;
            }
        }

        private bool CheckProfileExist(int profileIndex)
        {
            bool res = false;

            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    res = CheckProfileExist4WinRegistry(profileIndex);
                    break;

                case ProfileSaveTypes.File:
                    res = CheckProfileExist4FileBase(profileIndex);
                    break;

                // Any save type without its own case reports false.
                default:
                    res = false;
                    break;
            }

            return res;
        }

        /// <summary>
        /// A profile counts as present only if the file exists and its contents deserialize without
        /// throwing; the parsed object is discarded.
        /// </summary>
        private bool CheckProfileExist4FileBase(int profileIndex)
        {
            bool res = false;

            string profileFilePath = string.Empty;

            try
            {
                GraphicsCardConfigDataFile profileCreater = (m_profileCreater as GraphicsCardConfigDataFile);

                RetrieveProfileFilePath(profileIndex, out profileFilePath);
                profileCreater.FilePath = profileFilePath;
                // m_profileCreater and profileCreater are the same object, so this checks the path
                // just assigned.
                if (!m_profileCreater.Exists)
                    return res;

                // A new default object receives the parse, so the check cannot change any caller's
                // data.
                GraphicsCardConfigData newProfileData = new GraphicsCardConfigData();
                profileCreater.Read(ref newProfileData);

                //read config data correctly
                res = true;
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Same test for the registry: the value must exist and its XML must parse; any failure,
        /// including a bad index thrown by RetrieveProfileFilePath, yields false.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int profileIndex)
        {
            bool res = false;

            string profileFilePath = string.Empty;

            try
            {
                GraphicsCardConfigDataRegistry profileCreater = (m_profileCreater as GraphicsCardConfigDataRegistry);

                RetrieveProfileFilePath(profileIndex, out profileFilePath);

                if (string.IsNullOrEmpty(profileFilePath))
                    return res;

                string targetProfileName = Path.GetFileNameWithoutExtension(profileFilePath);
                if (string.IsNullOrEmpty(targetProfileName))
                    return res;

                profileCreater.ProfileName = targetProfileName;
                if (!m_profileCreater.Exists)
                    return res;

                GraphicsCardConfigData newProfileData = new GraphicsCardConfigData();
                profileCreater.Read(ref newProfileData);

                //read config data correctly
                res = true;
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Reads the profile through the normal dispatch into a throwaway object, and any exception
        /// gives false.
        /// </summary>
        private bool CheckProfileCorrectFormat(int profileIndex)
        {
            bool res = false;
            bool bExceptionOccur = false;

            try
            {
                GraphicsCardConfigData newProfileData = new GraphicsCardConfigData();

                ReadProfileData(profileIndex, ref newProfileData);

                //read config data correctly
                res = bExceptionOccur;
            }
            catch
            {
                res = false;
            }

            return res;
        }

        #endregion Private Method
    }
}
