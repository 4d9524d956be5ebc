using System;
using System.IO;

using Norrano.WinRegistry;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
	/// <summary>
	/// Event notification for HardwareMonitorLogFile
	/// </summary>
	public class MonitorLogRecordFileChange : IDisposable
    {
        private FileSystemWatcher m_fileWatcher = null;

		#region Public Members

		public MonitorLogRecordFileChange() 
		{ 
			// With no arguments the watcher covers the application base directory and every file
			// name.
			InitObjects(AppDomain.CurrentDomain.BaseDirectory, "*.*");
        }

        public MonitorLogRecordFileChange(string watchFilePath, string filterString)
        {
            InitObjects(watchFilePath, filterString);
        }

		#endregion
	
		#region Public Properties

		/// <summary>
		/// Watch file path
		/// </summary>
		public string WatchFilePath { get; protected set; }

		/// <summary>
		/// Watch file path filter string
        /// e.g. *.exe, or test*.txt, or *.*
		/// </summary>
		public string FilterString { get; protected set; }

		#endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Actually does the cleanup for the class
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
 			// The watcher is released only on an explicit Dispose, because this class has no
 			// finalizer.
 			if(disposing)
			{
				if(m_fileWatcher != null)
				{
					// Turn off the watcher.
					m_fileWatcher.EnableRaisingEvents = false;		   
					m_fileWatcher.Dispose();
					m_fileWatcher = null;
				}
			}          
        }

        /// <summary>
        /// The event handler declaration for FileChanged
        /// </summary>
        public event FileSystemEventHandler FileChanged = null;

        #endregion

        #region Implementation

		private void InitObjects(string watchFilePath, string filterString)
		{
			InitFileSystemWatcher(watchFilePath, filterString);
		}

        /// <summary>
        /// InitFileSystemWatcher
        /// </summary>
        private void InitFileSystemWatcher()
        {
            // Uses the stored path and filter so that the error handler can rebuild the watcher
            // with the settings it was given first.
            InitFileSystemWatcher(this.WatchFilePath, this.FilterString);
        }

        /// <summary>
        /// InitFileSystemWatcher
        /// </summary>
        private void InitFileSystemWatcher(string watchFilePath, string filterString)
        {
            // Sanity check
            if (watchFilePath.Length == 0 || filterString.Length == 0)
                return;

            // Watch file path
            this.WatchFilePath = watchFilePath;
            this.FilterString = filterString;

            // create the file watcher object
            m_fileWatcher = new System.IO.FileSystemWatcher(this.WatchFilePath);

            // Watch for changes in LastWrite, LastAccess, CreationTime and Security.
            m_fileWatcher.NotifyFilter = NotifyFilters.LastWrite
                                       | NotifyFilters.LastAccess
                                       | NotifyFilters.CreationTime
                                       | NotifyFilters.Security;

            // Only watch files matching the filter in this folder.
            m_fileWatcher.IncludeSubdirectories = false;
            m_fileWatcher.Filter = filterString;

            // Add event handlers.
            m_fileWatcher.Changed += new FileSystemEventHandler(FileWatcher_OnChanged);
            // Created goes through the same handler as Changed, so subscribers must look at
            // e.ChangeType to tell them apart.
            m_fileWatcher.Created += new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Error += new ErrorEventHandler(FileWatcher_Error);

            // Turn on the watcher.
            m_fileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The old watcher is stopped and disposed before a new one replaces it.
        /// </summary>
        private void FileWatcher_Error(object sender, ErrorEventArgs e)
        {
            if (m_fileWatcher != null)
            {
                m_fileWatcher.EnableRaisingEvents = false;
                m_fileWatcher.Dispose();
            }
            InitFileSystemWatcher();
        }

		/// <summary>
		/// The FileChanged handler  
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void FileWatcher_OnChanged(object source, FileSystemEventArgs e)
		{
			// The event is raised on the watcher's thread pool thread, so handlers that touch UI
			// must marshal the call.
			if(FileChanged == null)
				return;

			FileChanged(source, e);
        }
        #endregion
	}
}
