using System;
using System.IO;
using System.Text;


namespace Norrano.Diagnostics
{
    /// <summary>
    /// Log to a text file
    /// </summary>
    public static class EventLogFile
    {
        #region Methods
        /// <summary>
        /// Write a log entry.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arg">The arg.</param>
        public static void Write(string format, params object[] arg)
        {
            // Braces in the format string must match the arguments, or string.Format throws
            // FormatException.
            Write(string.Format(format, arg));
        }

        /// <summary>
        /// Write a log entry.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Write(string message)
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                // The working directory is captured on first use and reused afterwards, even if
                // the process later changes directory.
                FilePath    = System.IO.Directory.GetCurrentDirectory();
            }

            string file                         = FilePath;
            // One file is written per local calendar day, for example "Log\2024-01-31.txt" under
            // FilePath. The path is joined with a backslash, so a FilePath ending in one gives a
            // doubled separator.
            file                                += string.Format(@"\Log\{0:yyyy-MM-dd}.txt", DateTime.Now);

            FileInfo info                       = new FileInfo(file);

            if (!info.Directory.Exists)
            {
                info.Directory.Create();
            }

            // date format YYYY/MM/DD HH:MM:SS
            string log                          = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DateTime.Now, message) + Environment.NewLine;

            // The text is UTF-16 with a byte order mark written when the file is created. Calls
            // are not synchronized, so concurrent writers can raise IOException.
            File.AppendAllText(file, log, Encoding.Unicode);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        public static string FilePath { get; set; }
        #endregion
    }
}
