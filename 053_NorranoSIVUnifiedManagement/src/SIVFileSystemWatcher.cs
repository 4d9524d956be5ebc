/*
 * Watches one directory, without subdirectories, for files matching a wildcard filter, and passes
 * their change and creation notifications on through the FileChanged event. The constructor
 * normalises its arguments, then InitFileSystemWatcher builds and starts the single underlying
 * FileSystemWatcher. Watching begins as soon as construction returns, so subscribers attached
 * later can miss early notifications. Dispose stops raising, detaches the handlers and releases
 * the watcher, after which both properties report empty strings.
 */
using System;
using System.IO;

namespace Norrano.SIV.UnifiedManagement
{
    internal class SIVFileSystemWatcher : IDisposable
    {
        #region **SIVFileSystemWatcher Fields**
        private FileSystemWatcher m_fileWatcher;
        #endregion

        #region **SIVFileSystemWatcher Constructors**
        /// <summary>
        /// Watches the process's current directory with the match-all filter, through the fallbacks
        /// in the two-argument constructor.
        /// </summary>
        public SIVFileSystemWatcher()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Blank or whitespace arguments fall back to defaults: for example, ("", " ") watches
        /// Directory.GetCurrentDirectory() with "*.*". A path naming a missing directory makes the
        /// FileSystemWatcher constructor throw, so that error surfaces here.
        /// </summary>
        public SIVFileSystemWatcher(string watchFilePath, string filterString)
        {
            string newWatchFilePath = string.Empty;
            string newFilterString = string.Empty;

            if (!string.IsNullOrEmpty(watchFilePath)
                && !string.IsNullOrWhiteSpace(watchFilePath))
            {
                newWatchFilePath = watchFilePath;
            }
            else
            {
                newWatchFilePath = Directory.GetCurrentDirectory();
            }

            if (!string.IsNullOrEmpty(filterString)
                && !string.IsNullOrWhiteSpace(filterString))
            {
                newFilterString = filterString;
            }
            else
            {
                newFilterString = "*.*";
            }

            // This must be null before the call, because InitFileSystemWatcher returns without
            // doing anything when a watcher already exists.
            m_fileWatcher = null;
            InitFileSystemWatcher(newWatchFilePath, newFilterString);
        }
        #endregion

        #region **SIVFileSystemWatcher Events**
        /// <summary>
        /// Raised for both Changed and Created notifications, on whatever thread the
        /// FileSystemWatcher uses, with the watcher itself as sender.
        /// </summary>
        public event FileSystemEventHandler FileChanged;
        #endregion

        #region **SIVFileSystemWatcher Public Properties**
        /// <summary>
        /// Reads through to the live watcher, so it yields an empty string once Dispose has
        /// released it.
        /// </summary>
        public string WatchFilePath
        {
            get
            {
                string returnPath = string.Empty;
                if (m_fileWatcher != null)
                {
                    returnPath = m_fileWatcher.Path;
                }
                return returnPath;
            }
        }

        public string FilterString
        {
            get
            {
                string returnString = string.Empty;
                if (m_fileWatcher != null)
                {
                    returnString = m_fileWatcher.Filter;
                }
                return returnString;
            }
        }

        #endregion
        #region **SIVFileSystemWatcher Public/Protected Methods**
        public void Dispose()
        {
            // Dispose of the resources (other than memory) used by this instance.
            Dispose(true);
            // Take this object off the finalization queue in the garbage
            // collector.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource. 
            if (disposing)
            {
                // Raising is switched off first so that no notification arrives while the handlers
                // are being detached. Removing a freshly built delegate works because delegates
                // compare equal by target and method.
                if (m_fileWatcher != null)
                {
                    // Cleanup managed objects by calling their  
                    // Dispose() methods.
                    m_fileWatcher.EnableRaisingEvents = false;
                    m_fileWatcher.Changed -=
                        new FileSystemEventHandler(FileWatcher_OnChanged);
                    m_fileWatcher.Created -=
                        new FileSystemEventHandler(FileWatcher_OnChanged);
                    m_fileWatcher.Error -=
                        new ErrorEventHandler(FileWatcher_Error);
                    m_fileWatcher.Dispose();
                    m_fileWatcher = null;
                }
            }
        }
        #endregion

        #region **SIVFileSystemWatcher Private Methods**
        private void InitFileSystemWatcher(string watchFilePath, string filterString)
        {
            // Size and FileName are not included, so Changed fires only for timestamp or security
            // changes. A rename is not passed on because Renamed is not subscribed.
            var notifyFilters = NotifyFilters.LastWrite
                | NotifyFilters.LastAccess
                | NotifyFilters.CreationTime
                | NotifyFilters.Security;

            if (string.IsNullOrEmpty(watchFilePath)
                || string.IsNullOrWhiteSpace(watchFilePath))
            {
                return;
            }

            if (string.IsNullOrEmpty(filterString)
                || string.IsNullOrWhiteSpace(filterString))
            {
                return;
            }

            // Makes setup one-shot: a second call keeps the existing watcher and ignores the new
            // path and filter.
            if (m_fileWatcher != null)
            {
                return;
            }

            m_fileWatcher = new FileSystemWatcher(watchFilePath);
            m_fileWatcher.NotifyFilter = notifyFilters;
            m_fileWatcher.IncludeSubdirectories = false;
            m_fileWatcher.Filter = filterString;

            m_fileWatcher.Changed +=
                new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Created +=
                new FileSystemEventHandler(FileWatcher_OnChanged);
            m_fileWatcher.Error +=
                new ErrorEventHandler(FileWatcher_Error);

            m_fileWatcher.EnableRaisingEvents = true;
        }
        #endregion

        #region **SIVFileSystemWatcher EventMethod**
        private static void PrintException(Exception ex)
        {
            if (ex != null)
            {
                PrintException(ex.InnerException);
            }
        }

        private void FileWatcher_Error(object sender, ErrorEventArgs e)
        {
            PrintException(e.GetException());
        }

        private void FileWatcher_OnChanged(object source, FileSystemEventArgs e)
        {
            // With no subscribers the notification is dropped rather than queued.
            if (FileChanged == null)
            {
                return;
            }

            FileChanged(source, e);
        }
        #endregion
    }
}
