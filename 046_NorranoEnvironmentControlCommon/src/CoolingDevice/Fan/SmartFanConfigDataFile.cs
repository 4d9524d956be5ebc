/*
 * Stores a single SmartFanConfig as a hidden XML file at FilePath, using XmlGenerater
 * serialization. Read replaces the caller's reference with the deserialized object. Write
 * serializes through a temporary file, hides the result and raises ProfilesChanged. Delete removes
 * the file without raising the event. The static GetCount and DeleteAll work on a directory and
 * search pattern, looking only at top-level files.
 */
using System;
using System.IO;
using System.Linq;


using Norrano.WinRegistry;
using Norrano.Xml;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    internal class SmartFanConfigDataFile : SmartFanConfigAccessBase
    {
        #region Constructor
        public SmartFanConfigDataFile()
            : this(string.Empty)
        {

        }

        public SmartFanConfigDataFile(string filePath)
            : base()
        {
            this.FilePath = filePath;
        }
        #endregion

        #region Properties
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// A blank or whitespace-only path counts as not existing, which also makes Read and Delete
        /// no-ops.
        /// </summary>
        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FilePath))
                    return false;

                if (string.IsNullOrWhiteSpace(this.FilePath))
                    return false;

                return File.Exists(this.FilePath);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A missing file returns without change, so the caller keeps the object it passed in.
        /// Deserialization errors propagate, and on success the passed reference points to a newly
        /// built object.
        /// </summary>
        public override void Read(ref SmartFanConfig pFanConfig)
        {
            if (!this.Exists)
                return;

            try
            {
                pFanConfig = XmlGenerater.SerializeObjectFromXML<SmartFanConfig>(this.FilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The config is serialized to a temporary file that replaces the existing file only after
        /// serializing succeeded. ProfilesChanged is raised only after the write succeeds and the
        /// file is hidden.
        /// </summary>
        public override void Write(ref SmartFanConfig pFanConfig)
        {
            if (string.IsNullOrEmpty(this.FilePath))
                return;

            if (string.IsNullOrWhiteSpace(this.FilePath))
                return;

            try
            {
                string tempPath = this.FilePath + ".tmp";
                XmlGenerater.SerializeObjectToXML<SmartFanConfig>(pFanConfig, tempPath);
                if (File.Exists(this.FilePath))
                    File.Delete(this.FilePath);
                File.Move(tempPath, this.FilePath);

                // Hidden is added to the existing attributes only when it is missing, so other
                // attributes are kept.
                FileAttributes srcFileAttrib = File.GetAttributes(this.FilePath);
                if ((srcFileAttrib & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | FileAttributes.Hidden);
                }

                OnProfilesChanged(this, EventArgs.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does not raise ProfilesChanged, unlike Write, so subscribers learn of writes but not of
        /// deletions.
        /// </summary>
        public override void Delete()
        {
            if (!this.Exists)
                return;

            File.Delete(this.FilePath);
        }

        /// <summary>
        /// Returns 0 for a blank or missing directory, a blank pattern, or any error; otherwise it
        /// returns the number of top-level files matching the pattern.
        /// </summary>
        public static int GetCount(string saveDirectoryPath, string searchPattern)
        {
            int iResult = 0;
            string strDirectory = string.Empty;
            string strFileExtension = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
                    return iResult;
                if (!Directory.Exists(saveDirectoryPath))
                    return iResult;

                strDirectory = saveDirectoryPath;

                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                    return iResult;

                strFileExtension = searchPattern;

                iResult = Directory.GetFiles(strDirectory, strFileExtension).Count();
            }
            catch
            {
                iResult = 0;
            }

            return iResult;
        }

        /// <summary>
        /// A blank pattern deletes every top-level file in the directory. Errors end the loop
        /// silently, leaving the remaining files in place.
        /// </summary>
        public static void DeleteAll(string saveDirectoryPath, string searchPattern)
        {
            if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
                return;
            if (!Directory.Exists(saveDirectoryPath))
                return;

            try
            {
                string[] filePaths;
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                    filePaths = Directory.GetFiles(saveDirectoryPath);
                else
                    filePaths = Directory.GetFiles(saveDirectoryPath, searchPattern);
                if (filePaths.Count() == 0)
                    return;

                foreach (string filePath in filePaths)
                    File.Delete(filePath);
            }
            catch
            {
            }
        }
        #endregion
    }
}
