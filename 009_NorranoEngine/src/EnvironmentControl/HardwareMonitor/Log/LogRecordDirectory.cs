using System;
using System.IO;
using System.Collections.Generic;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Presents a class used to process the log files info about the records.
    /// i.e. the class is a wrapper for method "Directory.GetFiles()". The class' instance has following two
    /// functional methods:
    /// 
    ///   GetFiles( SortedList)
    ///   GetFiles( List)
    /// 
    /// </summary>
    public class LogRecordDirectory : LogFile
    {
        #region Public methods of LogRecordDirectory
        /// <summary>
        /// LogRecordDirectory's constructor.
        /// </summary>
        public LogRecordDirectory()
        {
        }

        /// <summary>
        /// Get log records files that in the working folder, keyed by their date string.
        /// </summary>
        /// <param name="pNewFileArray">Gets all of the file names that in the working folder.</param>
        public void GetFiles( ref SortedList<string, string> pNewFileArray )
        {
            this.RetrieveFiles( ref pNewFileArray );
        }

        /// <summary>
        /// Get log records files that in the working folder.
        /// Here, the StringArray are the name list that in the working folder.
        /// </summary>
        /// <param name="pNewFileArray">Gets all of the file names that in the working folder.</param>
        public void GetFiles( ref List<string> pNewFileArray )
        {
            this.RetrieveFiles( ref pNewFileArray );
        }
        #endregion

        #region Private members of LogRecordDirectory
        /// <summary>
        /// Retrieves files by means of searching filter.
        /// </summary>
        /// <param name="pNewFileArray">Returns the list of all file name what searching result.</param>
        private void RetrieveFiles( ref SortedList<string, string> pNewFileArray )
        {
            if( pNewFileArray == null )
            {
                return;
            }

            if( pNewFileArray.Count > 0 )
            {
                // The list is cleared here; a null list is ignored without error.
                pNewFileArray.Clear();
            }

            List<string> files = new List<string>();

            this.RetrieveFiles( ref files );
            string key;

            // Check the result list data.
            if( files.Count > 0 )
            {
                string varKey;

                foreach( string varString in files )
                {
                    varKey = string.Empty;
                    // Files whose name yields no date string are left out.
                    this.RetrieveDateStringFromFilePath(varString, ref varKey);
                    
                    if( varKey.Length != 0 )
                    {
                        // SortedList.Add throws if two files give the same date key.
                        pNewFileArray.Add( varKey, varString );
                    }
                }
            }

            // Add the Full Path by date indicator for today. 
            key = TranslateToDateString( DateTime.Now );

            // Get the today File Path.
            string fullPath = RetrieveFileName( DateTime.Now );

            if( key.Length == 0 )
            {
                return;
            }

            string result;
            // An existing entry for today is kept as is, not replaced by the built path.
            if( pNewFileArray.TryGetValue( key, out result ) )
            {
                return;
            }

            pNewFileArray.Add( key, fullPath );
        }

        /// <summary>
        /// Retrieves files.
        /// </summary>
        /// <param name="pNewFileArray">Returns the list of all file name what searching result.</param>
        private void RetrieveFiles( ref List<string> pNewFileArray  )
        {
            if( pNewFileArray == null )
            {
                return;
            }

            if( pNewFileArray.Count > 0 )
            {
                pNewFileArray.Clear();
            }

            string path = WorkingDirectory;
            // The pattern uses the same prefix and extension as the log file names, so unrelated
            // files in the folder are ignored.
            string pattern = string.Format( "{0}*{1}", FileNamePrefix, FileNameExtension );

            // Directory.GetFiles throws if the working directory is missing, and does not promise
            // any order.
            string[] resultStrings = Directory.GetFiles( path, pattern );

            foreach( string varString in resultStrings )
            {
                pNewFileArray.Add( varString );
            }
        }
        #endregion
    }
}
