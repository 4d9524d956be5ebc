/*
 * Lists the day log files in the log folder. The List overload returns the full paths of files
 * named prefix*extension in WorkingDirectory. The SortedList overload builds on that list and keys
 * each path by the text after the prefix, normally the date. It then adds today's expected path if
 * no file for today is listed yet, so the current day always appears.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    public class LogRecordDirectory :LogFile
    {
        public LogRecordDirectory()
        {
        }


        public void GetFiles(ref SortedList<String, String> pNewFileArray)
        {
            RetrieveFiles(ref pNewFileArray);
        }
        public void GetFiles(ref List<String> pNewFileArray)
        {
            RetrieveFiles(ref pNewFileArray);
        }

        private void RetrieveFiles(ref SortedList<String, String> pNewFileArray)
        {
            if (pNewFileArray == null) { return; }
            if (pNewFileArray.Count > 0) { pNewFileArray.Clear(); }

            //Before retrieving files, the current log file (ex: siv-2010-08-26.csv) should be attached.
            List<String> files = new List<String>();

            RetrieveFiles(ref files);
            if (files.Count > 0)
            {
                foreach (String file in files)
                {
                    String fileDate = String.Empty;

                    //Get the date string
                    RetrieveDateStringFromFilePath(file, ref fileDate);

                    // RetrieveDateStringFromFilePath leaves fileDate empty for names that fail
                    // CheckFileNameFormat, such as one whose extension is not .csv, so those files
                    // are left out.
                    if (fileDate.Length == 0) { continue; }
                    // Keys in yyyy-MM-dd form sort in date order.
                    pNewFileArray.Add(fileDate, file);
                }
            }

            //Get current date-time
            String currentLogDate = this.TranslateToDateString(DateTime.Now);

            //value shuold be current log file (ex: siv-2010-08-26.csv)
            String currentLogFilePath = LogFile.RetrieveFileName(DateTime.Now);

            if (currentLogDate.Length == 0) { return; }
            String filePath;
            //Key format : yyyy-mm-dd
            if (pNewFileArray.TryGetValue(currentLogDate, out filePath)) { return; }

            // Today's key gets the path LogRecord writes to, even though that file may not exist
            // yet.
            pNewFileArray.Add(currentLogDate, currentLogFilePath);
        }
        private void RetrieveFiles(ref List<String> pNewFileArray)
        {
            if (pNewFileArray == null) { return; }
            if (pNewFileArray.Count > 0) { pNewFileArray.Clear(); }

            String directory = this.WorkingDirectory;
            // With the default properties the pattern is "siv-*.csv". Directory.GetFiles returns
            // full paths.
            String extension = String.Format(@"{0}*{1}", this.FileNamePrefix, this.FileNameExtension);
            String[] files = Directory.GetFiles(directory, extension);
            foreach (String file in files)
            {
                pNewFileArray.Add(file);
            }
        }
    }
}
