/*
 * Stores a FanSpeedDataCollection as an XML file at FilePath. Writing turns each entry into one
 * child element of a FanSpeedDatas root via XmlGenerater, and reading turns each child of the root
 * back into a FanSpeedData. Writing saves to a .tmp file beside the target and then moves it into
 * place. The instance methods act on the single path held in FilePath, which callers set before
 * each use, while the static methods count or delete files that match a pattern in a directory.
 */
using Norrano.Xml;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    internal class FanSpeedDataFile : FanSpeedDataAccessBase
    {
        #region ## Construct ##
        public FanSpeedDataFile()
            : this(string.Empty)
        {
        }
        public FanSpeedDataFile(string filePath)
        {
            this.FilePath = filePath;
        }
        #endregion

        #region ## Properties ##
        public string FilePath { get; set; }
        /// <summary>
        /// An empty path counts as absent instead of being passed to File.Exists.
        /// </summary>
        public override bool Exists
        {
            get 
            {
                if (string.IsNullOrEmpty(this.FilePath))
                {
                    return false;
                }
                return File.Exists(this.FilePath);
            }
        }
        #endregion

        #region ## Public Methods ##
        /// <summary>
        /// Returns false without change for a null collection; otherwise it clears the collection
        /// first, so a missing file leaves it empty. Any load or deserialize error is caught and
        /// returns false, and entries added before the error stay in the collection.
        /// </summary>
        public override bool Read(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            bool bIsOK = false;

            #region ## Check Parameters ##
            if (pFanSpeedDatas == null)
            {
                return bIsOK;
            }
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }
            #endregion

            #region ## Exist ##
            if (!this.Exists)
            {
                return bIsOK;
            }
            #endregion

            try
            {
                // Only the direct children of the root are read, and the root element's own name
                // is not checked.
                foreach (XElement xFanSpeedData
                                  in XElement.Load(FilePath).Elements())
                {
                    FanSpeedData fanSpeedData =
                        XmlGenerater.FromXElement<FanSpeedData>(xFanSpeedData);

                    pFanSpeedDatas.Add(fanSpeedData);
                }

                bIsOK = true;
            }
            catch
            {
                bIsOK = false;
            }
            return bIsOK;
        }
        /// <summary>
        /// Returns false without touching the disk for a blank path or an empty collection. On
        /// success the target holds exactly the new entries; on any failure the .tmp file is
        /// removed as far as possible and false is returned.
        /// </summary>
        public override bool Write(FanSpeedDataCollection newFanSpeedDatas)
        {
            bool bIsOK = false;
            const string STR_ROOT_NAME = "FanSpeedDatas";

            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(this.FilePath)
                || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return bIsOK;
            }
            if (newFanSpeedDatas.Count == 0)
            {
                return bIsOK;
            }
            #endregion

            // For FanCalibrate2.xml the temporary file is FanCalibrate2.xml.tmp in the same
            // folder, so the final File.Move stays within one directory.
            string tempFilePath = FilePath + ".tmp";
            try
            {
                #region ## Root element ##
                XElement xProfileArray = new XElement(STR_ROOT_NAME);
                #endregion

                #region ## Add children element ##
                foreach (FanSpeedData tFanSpeedData in newFanSpeedDatas)
                {
                    XElement xSmartFanControl =
                        XmlGenerater.ToXElement<FanSpeedData>(tFanSpeedData);
                    xProfileArray.Add(xSmartFanControl);
                }
                #endregion

                #region ## Write File ##
                xProfileArray.Save(tempFilePath);
                #endregion

                #region ## Delete file ##
                // The old file is removed only after the new content has been saved,
                // so a failure before this point leaves the old file in place.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
                #endregion
                File.Move(tempFilePath, FilePath);
                bIsOK = true;
            }
            catch
            {
                bIsOK = false;
                // Errors during cleanup are swallowed so that the method still returns false
                // instead of throwing.
                try
                {
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                }
                catch
                {
                }
            }

            return bIsOK;
        }
        /// <summary>
        /// Returns quietly for a blank path or a missing file; an error raised by File.Delete is
        /// not caught here.
        /// </summary>
        public override void Delete()
        {
            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(this.FilePath)
                || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }
            if (!File.Exists(FilePath))
            {
                return;
            }
            #endregion

            File.Delete(FilePath);
        }

        #region ## Static Methods ##
        /// <summary>
        /// Returns the number of files in the top level of the directory that match the pattern, or
        /// 0 for a blank argument, a missing directory or any error.
        /// </summary>
        public static int GetCount(
                            string saveDirectoryPath,
                            string searchPattern)
        {
            int fileCount = 0;

            #region ## Check Paramters ##
            try
            {
                #region ## Check parameter of saveDirectoryPath ##
                if (string.IsNullOrEmpty(saveDirectoryPath)
                    || string.IsNullOrWhiteSpace(saveDirectoryPath))
                {
                    return fileCount;
                }
                if (!Directory.Exists(saveDirectoryPath))
                {
                    return fileCount;
                }
                #endregion
                #region ## Check parameter of Extension ##
                if (string.IsNullOrEmpty(searchPattern)
                    || string.IsNullOrWhiteSpace(searchPattern))
                {
                    return fileCount;
                }
                #endregion
                fileCount = Directory.GetFiles(saveDirectoryPath, searchPattern)
                                     .Count();
            }
            catch
            {
                fileCount = 0;
            }
            #endregion

            return fileCount;
        }
        /// <summary>
        /// A blank pattern deletes every file in the directory. Errors are swallowed: a failing
        /// delete ends the loop, and files already removed stay removed.
        /// </summary>
        public static void DeleteAll(
                            string saveDirectoryPath,
                            string searchPattern)
        {
            #region ## Check Paramters ##
            #region ## Check parameter of saveDirectoryPath ##
            if (string.IsNullOrEmpty(saveDirectoryPath)
                || string.IsNullOrWhiteSpace(saveDirectoryPath))
            {
                return;
            }
            if (!Directory.Exists(saveDirectoryPath))
            {
                return;
            }
            #endregion
            #endregion
            #region ## remove Files ##
            try
            {
                string[] filesName;

                #region ## retrieve file name ##
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    filesName = Directory.GetFiles(saveDirectoryPath);
                }
                else
                {
                    filesName = Directory.GetFiles(saveDirectoryPath, searchPattern);
                }
                #endregion
                #region ## check count ##
                if (filesName.Count() == 0)
                {
                    return;
                }
                #endregion
                #region ## delete file ##
                foreach (string fileName in filesName)
                {
                    File.Delete(fileName);
                }
                #endregion
            }
            catch
            {
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
