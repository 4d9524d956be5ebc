using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// Records, once at construction, the current directory and the directory of either the main
    /// executable or this library, for switching back and forth later.
    /// </summary>
    public class WorkingDirectory
    {
        #region Constructors

        public WorkingDirectory()
        {
            InitObjects(false);
        }

        /// <summary>
        /// When bFromReferencedDLL is true the paths come from this library's file, which may sit
        /// in a different folder from the executable.
        /// </summary>
        public WorkingDirectory(bool bFromReferencedDLL)
        {
            InitObjects(bFromReferencedDLL);
        }
        #endregion

        #region Properties

        public string OriginalDirectory
        {
            get;
            protected set;
        }

        public string ExeDirectory
        {
            get;
            protected set;
        }

        public string ExeFilePath
        {
            get;
            protected set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Both targets are fixed at construction. The working directory is process-wide, so this
        /// also affects every other thread.
        /// </summary>
        public void Change2ExeDirectory()
        {
            Directory.SetCurrentDirectory(ExeDirectory);
        }

        public void Change2OriginalDirectory()
        {
            Directory.SetCurrentDirectory(OriginalDirectory);
        }

        /// <summary>
        /// Set Current Working Directory to .exe file directory.
        /// </summary>
        public static void ChangeToExeDirectory()
        {
            // Always uses the main executable and keeps no record of the directory it leaves.
            string exeDirectory = string.Empty;     //Dir of Application
            string absoluteFilePath = string.Empty;
            string originalDirectory = string.Empty;

            originalDirectory = Directory.GetCurrentDirectory();

            absoluteFilePath = Assembly.GetEntryAssembly().Location; // the program's file (the process's main module is the runtime under Mono)
            exeDirectory = Path.GetDirectoryName(absoluteFilePath);

            Directory.SetCurrentDirectory(exeDirectory);
        }

        /// <summary>
        /// Get current directory.
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Get the directory of the executable file, or of this library when bFromReferencedDLL is true.
        /// </summary>
        public static string GetCurrentDirectory(bool bFromReferencedDLL)
        {
            string exeDirectory = string.Empty;     //Dir of Application
            string originalDirectory = string.Empty;
            string absoluteFilePath = string.Empty;

            originalDirectory = Directory.GetCurrentDirectory();

            if (bFromReferencedDLL == true)
            {
                absoluteFilePath = Assembly.GetExecutingAssembly().Location;
            }
            else
            {
                absoluteFilePath = Assembly.GetEntryAssembly().Location; // the program's file (the process's main module is the runtime under Mono)
            }

            exeDirectory = Path.GetDirectoryName(absoluteFilePath);
            return exeDirectory;
        }

        /// <summary>
        /// Change the Working Directory to assigned path if the path exists.
        /// </summary>
        /// <param name="path"></param>
        public static void ChangeCurrentDirectory(string path)
        {
            // A path that does not exist is ignored without an exception, and the working
            // directory stays unchanged.
            if (Directory.Exists(path) == true)
            {
                Directory.SetCurrentDirectory(path);
            }
        }

        private void InitObjects(bool bFromReferencedDLL)
        {
            string exeDirectory = string.Empty;     //Dir of Application
            string originalDirectory = string.Empty;
            string absoluteFilePath = string.Empty;

            originalDirectory = Directory.GetCurrentDirectory();

            if (bFromReferencedDLL == true)
            {
                absoluteFilePath = Assembly.GetExecutingAssembly().Location;
            }
            else
            {
                absoluteFilePath = Assembly.GetEntryAssembly().Location; // the program's file (the process's main module is the runtime under Mono)
            }

            exeDirectory = Path.GetDirectoryName(absoluteFilePath);

            OriginalDirectory = originalDirectory;
            ExeDirectory = exeDirectory;
            ExeFilePath = absoluteFilePath;
        }

        #endregion
    }
}
