#region Using Directives

using System;
using System.IO;

#endregion

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Watches one folder, without subfolders, and forwards Created and Changed events through
    /// FileChanged on the watcher's thread.
    /// </summary>
    public class MonitorLogRecordFileChange : IDisposable
    {
        #region Private Members
        private FileSystemWatcher m_fileWatcher = null;
        #endregion

        #region Construction
        public MonitorLogRecordFileChange()
        {
            // Defaults to the application's base folder with every file matching.
            InitObjects(AppDomain.CurrentDomain.BaseDirectory, "*.*");
        }

        public MonitorLogRecordFileChange(
            string watchFilePath,
            string filterString)
        {
            InitObjects(watchFilePath, filterString);
        }
        #endregion

        #region Public Properties
        public string WatchFilePath { get; protected set; }

        public string FilterString { get; protected set; }
        #endregion

        #region Event
        public event FileSystemEventHandler FileChanged;
        #endregion

        #region IDisposable
        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose all managed resources.
                if (null != m_fileWatcher)
                {
                    m_fileWatcher.EnableRaisingEvents = false;
                    m_fileWatcher.Dispose();
                    m_fileWatcher = null;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Create a new FileSystemWatcher and set its properties.
        /// </summary>
        private void InitObjects(
            string watchFilePath,
            string filterString)
        {
            InitFileSystemWatcher(watchFilePath, filterString);
        }

        /// <summary>
        /// Create a new FileSystemWatcher and set its properties.
        /// </summary>
        private void InitFileSystemWatcher()
        {
            InitFileSystemWatcher(WatchFilePath, FilterString);
        }

        /// <summary>
        /// Create a new FileSystemWatcher and set its properties.
        /// </summary>
        private void InitFileSystemWatcher(
            string watchFilePath,
            string filterString)
        {
            // Check
            if (0 == watchFilePath.Length || 0 == filterString.Length)
                return;

            // Record Value
            WatchFilePath = watchFilePath;
            FilterString = filterString;

            // Create a new FileSystemWatcher and set its properties.
            m_fileWatcher = new FileSystemWatcher(WatchFilePath);

            // FileName and DirectoryName are not included, so renames and deletions are not
            // reported.
            m_fileWatcher.NotifyFilter =
                  NotifyFilters.LastWrite
                | NotifyFilters.LastAccess
                | NotifyFilters.CreationTime
                | NotifyFilters.Security
                ;

            // Not Watch Subfolder.
            m_fileWatcher.IncludeSubdirectories = false;

            m_fileWatcher.Filter = filterString;

            // Add event handlers.
            m_fileWatcher.Changed   += new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Created   += new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Error     += new ErrorEventHandler(FileWatcher_Error);

            // Begin watching.
            m_fileWatcher.EnableRaisingEvents = true;
        }

        private void FileWatcher_Error(object sender, ErrorEventArgs e)
        {
            // After a watcher error the old watcher is released and a new watcher replaces it.
            if (null != m_fileWatcher)
            {
                m_fileWatcher.EnableRaisingEvents = false;
                m_fileWatcher.Changed   -= new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Created   -= new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Error     -= new ErrorEventHandler(FileWatcher_Error);
                m_fileWatcher.Dispose();
                m_fileWatcher = null;
            }
            InitFileSystemWatcher();
            return;
        }

        private void FileWatcher_OnChanged(object source, FileSystemEventArgs e)
        {
            // Copying to a local before the call would avoid a race if the last handler
            // unsubscribes between the check and the invocation.
            if (null == FileChanged)
                return;

            FileChanged(source, e);
        }
        #endregion
    }
}
