/*
 * Lists the log files in the working directory that match the prefix-and-extension mask. They come
 * either as plain paths or keyed by the date text the base class extracts from each path. The
 * keyed form builds on the plain list. It also adds an entry for today, using the name today's
 * file would have, even before that file exists, unless today's date text is empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogRecordDirectory : LogFile
    {
        #region Constructor
        public LogRecordDirectory()
        {
        }
        #endregion

        #region Methods
        public void GetFiles(ref System.Collections.Generic.SortedList<string, string> pNewFileArray)
        {
            RetrieveFiles(ref pNewFileArray);
        }

        public void GetFiles(ref List<string> pNewFileArray)
        {
            RetrieveFiles(ref pNewFileArray);
        }
        #endregion

        #region Internal Methods
        private void RetrieveFiles(ref System.Collections.Generic.SortedList<string, string> pNewFileArray)
        {
            string currentDateTimeText, currentFileName, currentFilePath;
            List<string> fileNameArray;

            if (pNewFileArray == null)
                return;

            if (pNewFileArray.Count > 0)
                pNewFileArray.Clear();
           
            fileNameArray = new List<string>();
            RetrieveFiles(ref fileNameArray);

            if (fileNameArray.Count > 0)
            {
                foreach (string path in fileNameArray)
                {
                    string dateFromFilePath = string.Empty;
                    RetrieveDateStringFromFilePath(path, ref dateFromFilePath);
                    if (dateFromFilePath.Length != 0)
                    {
                        // SortedList.Add throws ArgumentException if two paths yield the same date
                        // text. Paths that yield no date are left out.
                        pNewFileArray.Add(dateFromFilePath, path);
                    }
                }
            }

            currentDateTimeText = TranslateToDateString(DateTime.Now);
            currentFileName = RetrieveFileName(DateTime.Now);

            if (currentDateTimeText.Length == 0)
                return;

            if (pNewFileArray.TryGetValue(currentDateTimeText, out currentFilePath))
                return;

            pNewFileArray.Add(currentDateTimeText, currentFileName);
        }

        private void RetrieveFiles(ref List<string> pNewFileArray)
        {
            if (pNewFileArray == null)
                return;

            if (pNewFileArray.Count > 0)
                pNewFileArray.Clear();

            string workingDirectory = WorkingDirectory;
            string fileMask = string.Format("{0}*{1}", FileNamePrefix, FileNameExtension);
            // Directory.GetFiles returns paths that include the directory and throws if the
            // directory is missing; the order of its results is not guaranteed.
            string[] fileNameArray = System.IO.Directory.GetFiles(workingDirectory, fileMask);
            foreach (var fileName in fileNameArray)
            {
                pNewFileArray.Add(fileName);
            }
        }
        #endregion
    }
}
