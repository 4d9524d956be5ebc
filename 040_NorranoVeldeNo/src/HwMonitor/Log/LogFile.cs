using System;
using System.Linq;
using System.IO;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    /// <summary>
    /// Base for the log writer, reader and directory lister: all of them resolve a day's log to
    /// "&lt;program folder&gt;\Log\siv-yyyy-MM-dd.csv".
    /// </summary>
    public class LogFile
    {
        #region Protected member variables
        protected const string STR_FOLDER_NAME = "Log";
        /// <summary>
        /// Must stay in step with STR_DEFAULT_FILE_PREFIX and STR_DEFAULT_FILE_EXTENSION, because
        /// listing and date extraction search and strip by those two values. Example: 26 Aug 2010
        /// gives "siv-2010-08-26.csv".
        /// </summary>
        protected const string STR_FILENAME_FORMAT = "siv-{0:yyyy-MM-dd}.csv";
        /// <summary>
        /// The date part alone, so a key from TranslateToDateString matches the text that
        /// RetrieveDateStringFromFilePath cuts out of a file name.
        /// </summary>
        protected const string STR_FILENAME_DATE_FORMAT = "{0:yyyy-MM-dd}";
        protected const string STR_DEFAULT_FILE_EXTENSION = ".csv";
        protected const string STR_DEFAULT_FILE_PREFIX = "siv-";


        #endregion  //Protected member variables
        #region construction & destruction
        public LogFile()
        {
            // Set before CreateLogDirectory, which otherwise has to fall back to computing the
            // same path itself.
            this.WorkingDirectory = LogFile.RetrieveWorkingDirectory();
            this.FileNamePrefix = STR_DEFAULT_FILE_PREFIX;
            this.FileNameExtension = STR_DEFAULT_FILE_EXTENSION;

            //Create the log subdirectory.
            CreateLogDirectory();
        }
        #endregion  //construction & destruction

        #region public properties
        /// <summary>
        /// Directory to save the log data files.
        /// </summary>
        public string WorkingDirectory
        {
            get;
            protected set;
        }
        /// <summary>
        /// Prefix of the log file name.
        /// </summary>
        public string FileNamePrefix
        {
            get;
            protected set;
        }
        /// <summary>
        /// The file extension of the log file name.
        /// </summary>
        public string FileNameExtension
        {
            get;
            protected set;
        }
        #endregion  //public properties

        #region public methods
        /// <summary>
        /// Check the existence of the log file of the pick date-time.
        /// </summary>
        /// <param name="pickDataTime">Pick date-time for getting the log.</param>
        /// <returns>True : log file is existence;\n False : log file is inexistence.</returns>
        public bool IsFileExist(DateTime pickDataTime)
        {
            bool isExist = false;

            String filePath = LogFile.RetrieveFileName(pickDataTime);
            // Guard for an empty path; RetrieveFileName always combines the program folder and a
            // file name, so this return is not reached in practice.
            if (filePath.Length == 0) { return isExist; }

            isExist = File.Exists(filePath);

            return isExist;
        }
        /// <summary>
        /// Delete the log file of the pick date-time.
        /// </summary>
        /// <param name="pickDataTime">Pick date-time for deleting the log.</param>
        public void DeleteFile(DateTime pickDataTime)
        {
            String filePath = LogFile.RetrieveFileName(pickDataTime);
            if (filePath.Length == 0) { return; }

            if (!File.Exists(filePath)) { return; }

            File.Delete(filePath);
        }
        /// <summary>
        /// Translate date-time object to string.
        /// </summary>
        /// <param name="pickDateTime">Date-time.</param>
        /// <returns>Date string (yyyy-mm-dd).</returns>
        public string ToDateString(DateTime pickDateTime)
        {
            return this.TranslateToDateString(pickDateTime);
        }
        /// <summary>
        /// Get the date string from log file path.
        /// </summary>
        /// <param name="fileName">Log file path.</param>
        public string ToDateString(String fileName)
        {
            String dateString = String.Empty;

            // Passing String.Empty rather than null matters: the helper returns early on a null
            // reference and would leave it untouched.
            this.RetrieveDateStringFromFilePath(fileName, ref dateString);

            return dateString;
        }
        /// <summary>
        /// Translate the date-time string to year, month and day.
        /// </summary>
        /// <param name="pickDate">Date-time string, ex:yyyy-mm-dd.</param>
        /// <param name="pYear">year</param>
        /// <param name="pMonth">month</param>
        /// <param name="pDay">day</param>
        public bool ToYearMonthDay(string pickDate, out int pYear, out int pMonth, out int pDay)
        {
            return this.TranslateToYearMonthDay(pickDate, out pYear, out pMonth, out pDay);
        }
        #endregion  //public methods

        #region protected methods
        /// <summary>
        /// Creates the folder only when it is missing and marks it hidden; an existing folder keeps
        /// whatever attributes it already has.
        /// </summary>
        protected void CreateLogDirectory()
        {
            string logDirectory;
            if ((this.WorkingDirectory == null) || (this.WorkingDirectory.Length == 0))
            {
                logDirectory = LogFile.RetrieveWorkingDirectory();
                if (logDirectory.Length == 0) { return; }

                this.WorkingDirectory = logDirectory;
            }
            else
            {
                logDirectory = this.WorkingDirectory;
            }


            if (!Directory.Exists(logDirectory))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(logDirectory);
                // Directory must stay in the flags, because setting Attributes replaces the whole
                // set.
                directoryInfo.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(logDirectory));
            }
        }

        /// <summary>
        /// Translate date-time object to string.
        /// </summary>
        /// <param name="date">DateTime object.</param>
        /// <returns>DateTime string (yyyy-MM-dd).</returns>
        protected string TranslateToDateString(DateTime date)
        {
            return String.Format(LogFile.STR_FILENAME_DATE_FORMAT, date);
        }
        /// <summary>
        /// Translate the date-time string to year, month and day.
        /// </summary>
        /// <param name="pickDate">Date-time string, ex:yyyy-mm-dd.</param>
        /// <param name="pYear">year</param>
        /// <param name="pMonth">month</param>
        /// <param name="pDay">day</param>
        protected bool TranslateToYearMonthDay(string pickDate, out int pYear, out int pMonth, out int pDay)
        {
            bool isValid = false;
            bool textIsOk = false;
            int aNumber = 0;
            pYear = pMonth = pDay = 0;

            // A null pickDate throws here instead of returning false.
            if (pickDate.Length == 0) { return isValid; }



            String[] tokens = pickDate.Split('-');
            // Split always returns at least one element, so it is the count of three that rejects
            // input.
            if (tokens.Count() == 0) { return isValid; }
            if (tokens.Count() != 3) { return isValid; }

            //Year
            textIsOk = int.TryParse(tokens[0], out aNumber);
            if (textIsOk == false) { return isValid; }
            pYear = aNumber;

            //Month
            textIsOk = int.TryParse(tokens[1], out aNumber);
            if (textIsOk == false) { return isValid; }
            pMonth = aNumber;

            //Day
            textIsOk = int.TryParse(tokens[2], out aNumber);
            if (textIsOk == false) { return isValid; }
            pDay = aNumber;

            isValid = true;

            return isValid;
        }

        /// <summary>
        /// Retrieve the directory to save log files.
        /// </summary>
        protected static string RetrieveWorkingDirectory()
        {
            // Uses the program's base folder, not the current directory, so the location is the
            // same however the program is started.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogFile.STR_FOLDER_NAME);
        }
        /// <summary>
        /// Retrieve the full file path of log.
        /// </summary>
        /// <param name="date">Date of the log.</param>
        protected static string RetrieveFileName(DateTime date)
        {
            // Builds the path from the fixed folder and ignores WorkingDirectory, so a changed
            // WorkingDirectory has no effect on the reading, writing or deleting of a day's file.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                LogFile.STR_FOLDER_NAME,
                                String.Format(LogFile.STR_FILENAME_FORMAT, date));
        }
        /// <summary>
        /// Accepts any name that starts with "siv-" and ends in .csv, ignoring case for the
        /// extension only. The date part is not checked, so "siv-notes.csv" passes.
        /// </summary>
        protected bool CheckFileNameFormat(string filePath)
        {
            bool isValid = false;

            if (filePath.Length == 0) { return isValid; }

            String fileExt = Path.GetExtension(filePath);
            if (fileExt.Length == 0) { return isValid; }
            if (String.Compare(fileExt, STR_DEFAULT_FILE_EXTENSION, true) != 0) { return isValid; }

            String fileName = Path.GetFileNameWithoutExtension(filePath);
            if (fileName.Length == 0) { return isValid; }

            int prefixStart = fileName.IndexOf(STR_DEFAULT_FILE_PREFIX);
            // Requires the prefix at position 0; IndexOf here is culture-sensitive and
            // case-sensitive.
            if (prefixStart != 0) { return isValid; }

            isValid = true;

            return isValid;
        }
        /// <summary>
        /// Leaves pDateText unchanged when the name does not match, and sets it to empty when it
        /// cannot be extracted. For "...\siv-2010-08-26.csv" it yields "2010-08-26".
        /// </summary>
        protected void RetrieveDateStringFromFilePath(string filePath, ref String pDateText)
        {
            if (!CheckFileNameFormat(filePath)) { return; }
            if (pDateText == null) { return; }

            pDateText = String.Empty;

            String fileName = Path.GetFileNameWithoutExtension(filePath);
            if (fileName.Length == 0) { return; }

            int prefixStart = fileName.IndexOf(STR_DEFAULT_FILE_PREFIX);
            if (prefixStart != 0) { return; }

            pDateText = fileName.Substring(STR_DEFAULT_FILE_PREFIX.Length);      
        }
        #endregion  //protected methods
    }
}
