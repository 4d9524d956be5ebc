using Norrano.ComputerSystemHardware.BIOS.EasyFunctions;
using System;
using System.Threading;

namespace Norrano.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// For getting the address of EasyFunction from BIOS.
    /// Please utilize the method CreateFile() to retrieve the file.
    /// </summary>
    public class EasyFunctionAddressManagement
    {
        private EasyTableComWrapper m_easyTableMgr;

        /// <summary>
        /// Constructor
        /// </summary>
        public EasyFunctionAddressManagement() : this(null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oEasyTableComWrapper">an EasyTableComWrapper object or create an EasyTableComWrapper object in default</param>
        public EasyFunctionAddressManagement(EasyTableComWrapper oEasyTableComWrapper)
        {
            // Any exception here is swallowed. The members below handle a null m_easyTableMgr by
            // returning an empty path, false, or no file.
            try
            {
                if (null != oEasyTableComWrapper)
                {
                    m_easyTableMgr = oEasyTableComWrapper;
                }
                else
                {
                    m_easyTableMgr = new EasyTableComWrapper();
                }

                // Every instance uses the same mutex name, so table updates are serialized across
                // instances and processes.
                MutexName = "EasyTableControl";
            }
            catch
            {
            }
        }

        /// <summary>
        /// The file path of the mapped file from BIOS.
        /// </summary>
        public String FilePath
        {
            get
            {
                if (null == m_easyTableMgr)
                {
                    return String.Empty;
                }

                return m_easyTableMgr.FilePath;
            }
        }

        /// <summary>
        /// To check whether the mapped file from BIOS exists or not.
        /// </summary>
        public Boolean FileExists
        {
            get
            {
                if (null == m_easyTableMgr)
                {
                    return false;
                }

                return m_easyTableMgr.FileExists;
            }
        }


        /// <summary>
        /// Null if the constructor failed before this was set. The constructor sets it to the fixed
        /// value "EasyTableControl".
        /// </summary>
        public String MutexName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Retrieve the mapped file for BIOS EasyTable.
        /// </summary>
        /// <returns>True for the file has been created or false for the file creation failed.</returns>
        public Boolean CreateFile()
        {
            Boolean bResult = false;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            if (null == m_easyTableMgr)
            {
                return bResult;
            }

            try
            {
                // Holds the shared mutex while the table file is rewritten, so two callers never
                // update it at once.
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                // Any exception from the update is caught below and reported as false. The mutex
                // is still released.
                m_easyTableMgr.UpdateFile();

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// To check the language pack from BIOS has been loaded or not.
        /// </summary>
        /// <returns>True for language pack has been loaded or false for loaded not yet.</returns>
        public Boolean IsLanguagePackSupported()
        {
            if (null == m_easyTableMgr)
            {
                return false;
            }

            return m_easyTableMgr.IsLanguagePackSupported();
        }
    }
}
