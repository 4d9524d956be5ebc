/*
 * Maps calendar days to daily CSV log file paths in a hidden Log folder under the application base
 * directory, and maps file names back to dates. The constructor fixes the folder, prefix and
 * extension and creates the folder if it is missing. Instance methods test for or delete a day's
 * file, format a date, and recover or parse the date part of a file name. The static methods give
 * the same date text and path without an instance.
 */
using Norrano.Diagnostics;
using System;
using System.IO;
using System.Linq;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogFile
    {
        protected const string STR_FOLDER_NAME = "Log";
        /// <summary>
        /// The composed name is "siv-", then a four-digit year, two-digit month and two-digit day
        /// joined by hyphens, then ".csv".
        /// </summary>
        protected const string STR_FILENAME_FORMAT = "siv-{0:yyyy-MM-dd}.csv";
        /// <summary>
        /// The same date text without prefix or extension; TranslateToYearMonthDay parses this
        /// shape back into numbers.
        /// </summary>
        protected const string STR_FILENAME_DATE_FORMAT = "{0:yyyy-MM-dd}";
        protected const string STR_DEFAULT_FILE_EXTENSION = ".csv";
        protected const string STR_DEFAULT_FILE_PREFIX = "siv-";

        #region Properties
        public string WorkingDirectory { get; protected set; }
        public string FileNamePrefix { get; protected set; }
        public string FileNameExtension { get; protected set; }
        #endregion

        public LogFile()
        {
            WorkingDirectory = RetrieveWorkingDirectory();
            FileNamePrefix = STR_DEFAULT_FILE_PREFIX;
            FileNameExtension = STR_DEFAULT_FILE_EXTENSION;
            // Runs after WorkingDirectory is set, so the folder exists before any file is checked
            // or deleted.
            CreateLogDirectory();
        }

        public bool IsFileExist(DateTime pickDataTime)
        {
            bool bRet = false;

            // The path is built from the base directory rather than from WorkingDirectory, though
            // both resolve to the same Log folder.
            string fileName = RetrieveFileName(pickDataTime);
            if (fileName.Length == 0)
            {
                return bRet;
            }

            bRet = File.Exists(fileName);
            return bRet;
        }

        public void DeleteFile(DateTime pickDataTime)
        {
            string fileName = RetrieveFileName(pickDataTime);
            if (fileName.Length == 0)
            {
                return;
            }
            if (!File.Exists(fileName))
            {
                return;
            }
            // A missing file is skipped; errors from File.Delete, such as a locked file, reach the
            // caller.
            File.Delete(fileName);
        }

        public string ToDateString(DateTime pickDateTime)
        {
            return TranslateToDateString(pickDateTime);
        }

        public string ToDateString(string fileName)
        {
            string pDateText = string.Empty;
            // Starts from an empty string, so a path that fails the name checks yields empty text.
            RetrieveDateStringFromFilePath(fileName, ref pDateText);
            return pDateText;
        }

        public bool ToYearMonthDay(string pickDate, out int pYear, out int pMonth, out int pDay)
        {
            return TranslateToYearMonthDay(pickDate, out pYear, out pMonth, out pDay);
        }

        #region Static methods
        public static void DateToString(DateTime pickDateTime, out string pDateText)
        {
            pDateText = string.Format(STR_FILENAME_DATE_FORMAT, pickDateTime);
        }

        public static void DateToFilePath(DateTime logDatTime, out string pFilePath)
        {
            pFilePath = string.Empty;
            pFilePath = RetrieveFileName(logDatTime);
        }
        #endregion

        #region Private methods
        protected void CreateLogDirectory()
        {
            string sLogDirectory;

            // An empty or null WorkingDirectory is refilled from the base directory before the
            // folder is created.
            if (WorkingDirectory == null || WorkingDirectory.Length == 0)
            {
                sLogDirectory = RetrieveWorkingDirectory();
                if (sLogDirectory.Length == 0)
                {
                    return;
                }
                WorkingDirectory = sLogDirectory;
            }
            else
            {
                sLogDirectory = WorkingDirectory;
            }

            if (!Directory.Exists(sLogDirectory))
            {
                DirectoryInfo log = Directory.CreateDirectory(sLogDirectory);
                // Only a newly created folder is marked hidden; an existing folder keeps its
                // attributes.
                log.Attributes = FileAttributes.Hidden | FileAttributes.Directory;

                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(sLogDirectory));
            }
        }

        protected string TranslateToDateString(DateTime date)
        {
            return string.Format(STR_FILENAME_DATE_FORMAT, date);
        }

        protected bool TranslateToYearMonthDay(string pickDate, out int pYear, out int pMonth, out int pDay)
        {
            bool bRet = false;
            int nTemp = 0;

            // All outputs start at zero. On failure, parts parsed before the failing one keep
            // their values: a numeric year with non-numeric month text leaves the year set and the
            // month and day 0.
            pYear = pMonth = pDay = 0;
            if (pickDate.Length == 0)
            {
                return bRet;
            }

            string[] values = pickDate.Split('-');
            if (values.Count() == 0)
            {
                return bRet;
            }
            // Exactly three hyphen-separated parts are required. The numbers are not
            // range-checked, so a month of 13 is accepted. A null string throws at the Length
            // check.
            if (values.Count() != 3)
            {
                return bRet;
            }
            if (!int.TryParse(values[0], out nTemp))
            {
                return bRet;
            }
            pYear = nTemp;
            if (!int.TryParse(values[1], out nTemp))
            {
                return bRet;
            }
            pMonth = nTemp;
            if (!int.TryParse(values[2], out nTemp))
            {
                return bRet;
            }
            pDay = nTemp;

            bRet = true;
            return bRet;
        }

        protected static string RetrieveWorkingDirectory()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogFile.STR_FOLDER_NAME);
        }

        protected static string RetrieveFileName(DateTime date)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogFile.STR_FOLDER_NAME, string.Format(STR_FILENAME_FORMAT, date));
        }

        protected bool CheckFileNameFormat(string filePath)
        {
            bool bRet = false;

            if (filePath.Length == 0)
            {
                return bRet;
            }

            string fileExtension = System.IO.Path.GetExtension(filePath);
            if (fileExtension.Length == 0)
            {
                return bRet;
            }
            // The extension is compared case-insensitively, so ".CSV" passes.
            if (string.Compare(fileExtension, STR_DEFAULT_FILE_EXTENSION, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return bRet;
            }

            string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(filePath);
            if (fileNameWithoutExtension.Length == 0)
            {
                return bRet;
            }

            // The name must begin with the prefix; IndexOf with a string is case-sensitive, so
            // "SIV-" fails.
            if (fileNameWithoutExtension.IndexOf(STR_DEFAULT_FILE_PREFIX) != 0)
            {
                return bRet;
            }

            bRet = true;
            return bRet;
        }

        protected void RetrieveDateStringFromFilePath(string filePath, ref string pDateText)
        {
            if (!CheckFileNameFormat(filePath))
            {
                return;
            }
            // A null reference is left unchanged.
            if (pDateText == null)
            {
                return;
            }

            pDateText = string.Empty;
            string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(filePath);
            if (fileNameWithoutExtension.Length == 0)
            {
                return;
            }
            if (fileNameWithoutExtension.IndexOf(STR_DEFAULT_FILE_PREFIX) != 0)
            {
                return;
            }

            // Returns everything after the prefix without checking that it is a date:
            // "siv-abc.csv" gives "abc".
            pDateText = fileNameWithoutExtension.Substring(STR_DEFAULT_FILE_PREFIX.Length);
        }
        #endregion
    }
}
