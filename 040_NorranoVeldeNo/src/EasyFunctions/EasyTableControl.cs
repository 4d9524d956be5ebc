/*
 * Wraps an easy-table COM wrapper, which callers may pass in or leave to be created, and forwards
 * file path, file existence and language-pack queries to it. Rewriting the table file goes through
 * a named mutex, so only one holder at a time, in any process on the machine, runs the update.
 * Each member checks first for a missing wrapper and then returns an empty or failing result.
 */
using System.Threading;

using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;

namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary>
    /// The easy table control class
    /// </summary>
    public class EasyTableControl
    {
        private EasyTableComWrapper m_easyTableMgr;


        public EasyTableControl()
            : this(null)
        { }

        /// <summary>
        /// Any exception while the wrapper is being created is swallowed and the field stays null.
        /// The null checks in FilePath, FileExists, UpdateSmiDataFile and IsLanguagePackSupported
        /// guard against that case.
        /// </summary>
        public EasyTableControl(EasyTableComWrapper oEasyTableComWrapper)
        {
            try
            {
                if (oEasyTableComWrapper != null)
                {
                    m_easyTableMgr = oEasyTableComWrapper;
                }
                else
                {
                    m_easyTableMgr = new EasyTableComWrapper();
                }

                MutexName = @"EasyTableControl";
            }
            catch
            {  }
        }


        public string FilePath
        {
            get
            {
                if (m_easyTableMgr == null)
                {
                    return string.Empty;
                }

                return m_easyTableMgr.FilePath;
            }
        }

        public bool FileExists
        {
            get
            {
                if (m_easyTableMgr == null)
                {
                    return false;
                }

                return m_easyTableMgr.FileExists;
            }
        }

        public string MutexName
        {
            get;
            protected set;
        }



        public bool UpdateSmiDataFile()
        {
            bool bSuccess = false;
            bool bCreatedNew = false;
            Mutex mutex = null;

            if (m_easyTableMgr == null)
            {
                return bSuccess;
            }

            try
            {
                // Asks to own the named mutex when it is created. If the name already existed,
                // ownership is not granted, so the thread waits for the current holder to release
                // it before it touches the file. The finally block releases the mutex after both
                // success and failure.
                mutex = new Mutex(true, MutexName, out bCreatedNew);
                if (!bCreatedNew)
                {
                    // Another instance of this application already exists.
                    mutex.WaitOne();
                }

                this.m_easyTableMgr.UpdateFile();

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bSuccess;
        }

        public bool IsLanguagePackSupported()
        {
            if (m_easyTableMgr == null)
            {
                return false;
            }

            return m_easyTableMgr.IsLanguagePackSupported();
        }
    }
}
