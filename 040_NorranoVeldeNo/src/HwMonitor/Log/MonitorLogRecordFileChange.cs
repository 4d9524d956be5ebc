/*
 * Watches one directory, without subdirectories, for files matching a filter, and republishes each
 * Changed or Created notification through the FileChanged event. The parameterless constructor
 * watches the application base directory with "*.*". A watcher error disposes the current
 * FileSystemWatcher and builds a new one from the stored WatchFilePath and FilterString; Dispose
 * stops and releases it.
 */
using System;
using System.IO;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    public class MonitorLogRecordFileChange : IDisposable
    {
        /// <summary>
        /// Null until a watcher is built with a non-empty path and filter, and null again after
        /// Dispose.
        /// </summary>
        private FileSystemWatcher m_fileWatcher;

        /// <summary>
        /// Raised with the FileSystemWatcher as sender, not this object, on the thread the watcher
        /// uses for its callbacks.
        /// </summary>
        public event FileSystemEventHandler FileChanged;


        public MonitorLogRecordFileChange()
        {
            InitObjects(AppDomain.CurrentDomain.BaseDirectory, "*.*");
        }
        public MonitorLogRecordFileChange(string watchFilePath, string filterString)
        {
            InitObjects(watchFilePath, filterString);
        }


        public string WatchFilePath { get; protected set; }

        public string FilterString { get; protected set; }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Setting the field to null makes a second Dispose call do nothing.
            if ((disposing == true) && (m_fileWatcher != null))
            {
                m_fileWatcher.EnableRaisingEvents = false;
                m_fileWatcher.Dispose();
                m_fileWatcher = null;
            }
        }


        void InitObjects(string watchFilePath, string filterString)
        {
            InitFileSystemWatcher(watchFilePath, filterString);
        }
        void InitFileSystemWatcher()
        {
            InitFileSystemWatcher(WatchFilePath, FilterString);
        }
        void InitFileSystemWatcher(string watchFilePath, string filterString)
        {
            // An empty path or filter leaves no watcher and keeps the previous WatchFilePath and
            // FilterString; a null argument throws on Length.
            if ((watchFilePath.Length == 0) || (filterString.Length == 0))
                return;

            WatchFilePath = watchFilePath;
            FilterString = filterString;

            m_fileWatcher = new FileSystemWatcher(WatchFilePath);
            // Changes to last write, last access, creation time and security all arrive through
            // Changed; new files arrive through Created.
            m_fileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;
            m_fileWatcher.IncludeSubdirectories = false;
            m_fileWatcher.Filter = filterString;
            m_fileWatcher.Changed += new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Created += new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Error += new ErrorEventHandler(FileWatcher_Error);
            m_fileWatcher.EnableRaisingEvents = true;
        }
        void FileWatcher_Error(object sender, ErrorEventArgs e)
        {
            // Events are disabled before Dispose so the failed instance raises no more callbacks.
            // The rebuild reuses the path and filter stored by the last successful setup.
            if (m_fileWatcher != null)
            {
                m_fileWatcher.EnableRaisingEvents = false;
                m_fileWatcher.Dispose();
            }
            InitFileSystemWatcher();
        }
        void FileWatcher_OnChanged(Object source, FileSystemEventArgs e)
        {
            // If nothing has subscribed, the notification is dropped.
            if (FileChanged != null)
                FileChanged(source, e);
        }
    }
}
