/*
 * Maps a profile index to the file "gpucfg{index}.xml" in a "Profile" folder next to this
 * library's assembly, creating that folder as hidden on construction. IsExist, Delete and
 * GetFilePath all build the path through RetrieveFilePath, so a relative WorkDirectory makes them
 * return false, do nothing, or return an empty path.
 */
using System;
using System.IO;
using System.Reflection;

namespace Norrano.GraphicsCard.Common.Profiles
{
    public class SaveConfigFile
    {
        #region Local Variables
        /// <summary>
        /// Prefix and extension match the file names stored by ProfileIndex, so an index read there
        /// resolves to a file here.
        /// </summary>
        protected const string STR_FOLDER_NAME              = "Profile";
        protected const string STR_EXTENSION_NAME           = "xml";
        protected const string STR_PREFIX_NAME              = "gpucfg";
        #endregion

        #region Constructor
        public SaveConfigFile()
        {
            string workDirname;
            // True selects the folder of the assembly holding this class, not the folder of the
            // host executable.
            this.RetrieveDirectory(true, out workDirname);
            this.WorkDirectory = workDirname;
            this.CreateWorkDirectory(workDirname);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Assigning a new path later does not create that folder.
        /// </summary>
        public string WorkDirectory { get; set; }
        #endregion

        #region Methods

        public bool IsDirectoryExist()
        {
            return Directory.Exists(this.WorkDirectory);
        }

        public virtual bool IsExist(int index)
        {
            bool bResult = false;
            string pFilePath;

            this.RetrieveFilePath(index, this.WorkDirectory, STR_PREFIX_NAME, STR_EXTENSION_NAME, out pFilePath);
            if (string.IsNullOrEmpty(pFilePath)) return bResult;

            bResult = File.Exists(pFilePath);
            return bResult;
        }

        public virtual void Delete(int index)
        {
            string pFilePath;

            this.RetrieveFilePath(index, this.WorkDirectory, STR_PREFIX_NAME, STR_EXTENSION_NAME, out pFilePath);
            if (string.IsNullOrEmpty(pFilePath)) return;

            if (!File.Exists(pFilePath)) return;
            File.Delete(pFilePath);
        }

        public virtual void GetFilePath(int index, out string pFilePath)
        {
            pFilePath = string.Empty;

            string result;
            this.RetrieveFilePath(index, this.WorkDirectory, STR_PREFIX_NAME, STR_EXTENSION_NAME, out result);
            if (string.IsNullOrEmpty(result)) return;

            pFilePath = result;
        }
        #endregion

        #region Helpers
        protected void CreateWorkDirectory(string directoryPath)
        {
            // Determine whether the directory exists.
            if (Directory.Exists(directoryPath))
            {
                return;
            }
            
            // Try to create the directory.
            DirectoryInfo di = Directory.CreateDirectory(directoryPath);
            // The Hidden attribute is set only on a newly created folder; an existing folder keeps
            // its attributes.
            di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

            Console.WriteLine("The directory was created successfully at {0}.",
                Directory.GetCreationTime(directoryPath));
        }

        protected virtual void RetrieveFilePath(int index, string directoryPath, string prefixToken, string extensionName, out string pNewFilePath)
        {
            string tokenName = string.Empty;
            pNewFilePath = string.Empty;

            // A relative directory gives an empty path, which every caller treats as no file.
            if (!Path.IsPathRooted(directoryPath)) return;
     
            // For example, index 2 with "C:\App\Profile" gives "C:\App\Profile\gpucfg2.xml", and a
            // negative index produces names like "gpucfg-2.xml".
            tokenName = string.Format("{0}{1}.{2}", prefixToken, index, extensionName);
            pNewFilePath = Path.Combine(directoryPath, tokenName);
        }

        protected void RetrieveDirectory(bool bFromReferencedDLL, out string pNewDirectory)
        {
            pNewDirectory = Directory.GetCurrentDirectory();

            string pathToken;
            if (bFromReferencedDLL)
                pathToken = Assembly.GetExecutingAssembly().Location;

            else
                pathToken = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

            string folderName = Path.GetDirectoryName(pathToken);
            // The folder path is rebuilt on each call from the chosen module path and is not
            // checked for existence.
            pNewDirectory = Path.Combine(folderName, STR_FOLDER_NAME);
        }
        #endregion
    }
}
