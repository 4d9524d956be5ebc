using System;
using System.Globalization;
using System.IO;

namespace Norrano.ComputerSystemHardware.Storage.Win32.FileSystem
{
    // The placeholder ("dummy") files StorageFileSystem's optimisation workers fill a drive's free
    // space with and delete again.

    /// <summary>
    /// Names, counts and progress of the placeholder files.
    /// </summary>
    public static class DummyFileRule
    {
        public const string TXT_FILE_PREFIX = "NorranoDummy";
        public const string TXT_FILE_EXTENSION = ".tmp";

        /// <summary>
        /// Path of placeholder file number index under rootPath.
        /// </summary>
        public static string GetFilePath(string rootPath, long index)
        {
            return Path.Combine(rootPath, string.Format(CultureInfo.InvariantCulture, "{0}{1:D8}{2}", TXT_FILE_PREFIX, index, TXT_FILE_EXTENSION));
        }

        /// <summary>
        /// The pattern Directory.GetFiles finds the placeholder files with.
        /// </summary>
        public static string GetSearchPattern()
        {
            return TXT_FILE_PREFIX + "*" + TXT_FILE_EXTENSION;
        }

        /// <summary>
        /// How many whole files of fileSize bytes fit in the free space of the drive holding
        /// rootPath; 0 for a missing folder or a size of 0.
        /// </summary>
        public static long GetDummyFileCount(string rootPath, long fileSize)
        {
            if (string.IsNullOrWhiteSpace(rootPath) || fileSize <= 0 || !Directory.Exists(rootPath))
            {
                return 0;
            }

            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(rootPath)));
            return drive.AvailableFreeSpace / fileSize;
        }

        /// <summary>
        /// Progress after file number index (0-based) of total: 100 after the last one.
        /// </summary>
        public static int ToPercetage(long index, long total)
        {
            if (total <= 0)
            {
                return 100;
            }

            long percentage = ((index + 1) * 100) / total;
            return (int)Math.Min(100, Math.Max(0, percentage));
        }
    }

    /// <summary>
    /// Creates and deletes one placeholder file.
    /// </summary>
    public class DummyFileCommand
    {
        /// <summary>
        /// Creates placeholder file number index under rootPath with fileSize bytes allocated; false
        /// if it exists already or cannot be written (for example a full drive).
        /// </summary>
        public bool CreateNew(string rootPath, long index, long fileSize)
        {
            string path = DummyFileRule.GetFilePath(rootPath, index);

            try
            {
                using (FileStream stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    stream.SetLength(fileSize);
                }

                return true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return false;
        }

        /// <summary>
        /// Deletes the file; false if it could not be deleted.
        /// </summary>
        public bool Delete(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return !File.Exists(filePath);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return false;
        }
    }
}
