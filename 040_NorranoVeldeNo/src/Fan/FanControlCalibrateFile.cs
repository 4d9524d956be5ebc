/*
 * Stores one calibration data file per fan control at <working
 * directory>\Profile\FanCalibrate<N>.xml, reading and writing it through FanSpeedDataFile. Every
 * public method gets its path from RetrieveProfileFilePath, which creates the Profile folder as
 * hidden when it is missing, so even an existence check can create that folder. FanControlCount
 * must be set first: a count of 0, or an index at or above it, throws IndexOutOfRangeException
 * before any file is touched.
 */
using System;
using System.IO;

using Norrano.VeldeNo.SystemManagement;
using Norrano.SystemManagement;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// Fan speed calibration data stored in the Profile folder named FanCalibrateN.xml
    /// </summary>
    internal class FanControlCalibrateFile
    {
        #region Constant definition ======================================
        private const string            STR_PROFILE_FOLDER_NAME             = "Profile";
        private const string            STR_FAN_CALIBRATE_EXTENSION_NAME    = "xml";
        private const string            STR_FAN_CALIBRATE_PREFIX_NAME       = "FanCalibrate";
        #endregion

        #region Attributes ==============================================
        /// <summary>
        /// Upper bound for every index passed to this class. It has to be set before any method is
        /// called.
        /// </summary>
        public int FanControlCount
        {
            get;
            set;
        }
        #endregion

        #region Public methods =========================================
        /// <summary>
        /// True only when each control from 0 to FanControlCount-1 has a file, stopping at the
        /// first missing one. Example: with 3 controls and files only for 0 and 2, index 1 returns
        /// false and index 2 is never checked.
        /// </summary>
        public bool IsCalibrateFileExist()
        {
            bool bResult = false;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }

            for (int fanControlIndex = 0; fanControlIndex < FanControlCount; fanControlIndex++)
            {
                bResult = IsCalibrateFileExist(fanControlIndex);
                if (!bResult)
                {
                    break;
                }
            }
            return bResult;
        }

        public bool IsCalibrateFileExist(int fanControlIndex)
        {
            string filePath = string.Empty;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            // Only the upper bound is checked. The index goes into the file name exactly as given.
            if (fanControlIndex >= FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            RetrieveProfileFilePath(fanControlIndex, out filePath);
            return File.Exists(filePath);                
        }

        public void ReadCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            string filePath = string.Empty;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out filePath);
                FanSpeedDataFile fanSpeedDataFile = new FanSpeedDataFile(filePath);
                // A missing file is reported as FileNotFoundException before any read is
                // attempted.
                if (!fanSpeedDataFile.FileExist)
                {
                    throw new FileNotFoundException();
                }
                fanSpeedDataFile.Read(ref pFanSpeedDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void WriteCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            string filePath = string.Empty;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }
            // An empty collection is refused, so this method never writes an empty collection.
            if (pFanSpeedDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out filePath);
                FanSpeedDataFile fanSpeedDataFile = new FanSpeedDataFile(filePath);
                fanSpeedDataFile.Write(ref pFanSpeedDatas);
                // After each write the file is marked hidden if it is not already. OR-ing in
                // Hidden keeps the file's other attributes.
                FileAttributes attributes = File.GetAttributes(filePath); 
                if((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.Hidden);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void DeleteCalibrateData(int fanControlIndex)
        {
            string filePath = string.Empty;

            if (FanControlCount == 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (fanControlIndex >= FanControlCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                RetrieveProfileFilePath(fanControlIndex, out filePath);
                // Deleting a file that does not exist is a no-op, not an error.
                if (!File.Exists(filePath))
                {
                    return;
                }
                File.Delete(filePath);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private methods ========================================
        /// <summary>
        /// On first use this creates the Profile folder, sets it hidden, and logs the creation time
        /// to the console. Example: index 2 gives &lt;working
        /// directory&gt;\Profile\FanCalibrate2.xml.
        /// </summary>
        private void RetrieveProfileFilePath(int fanControlIndex, out string pProfileFilePath)
        {
            string currentDirectory = string.Empty;
            string profilePath = string.Empty;
            string fileName = string.Empty;

            pProfileFilePath = string.Empty;

            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            profilePath = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
            if (!Directory.Exists(profilePath))
            {
                DirectoryInfo di = Directory.CreateDirectory(profilePath);
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilePath));
            }

            fileName = string.Format("{0}{1}.{2}", STR_FAN_CALIBRATE_PREFIX_NAME, fanControlIndex, STR_FAN_CALIBRATE_EXTENSION_NAME);
            pProfileFilePath = Path.Combine(profilePath, fileName);
        }

        /// <summary>
        /// Builds the same folder path without checking for or creating the folder.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string currentDirectory = string.Empty;

            pProfilePath = string.Empty;

            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(currentDirectory, STR_PROFILE_FOLDER_NAME);
        }
        #endregion
    }
}
