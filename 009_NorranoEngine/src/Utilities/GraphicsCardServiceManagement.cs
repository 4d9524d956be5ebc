/*
 * Finds the directory of a Windows service's executable and manages a GraphicsCardEngine.exe
 * process in that directory. It reads the service's ImagePath from the registry first and queries
 * WMI's Win32_Service only when that gives nothing. When neither source yields a directory,
 * FileName stays empty and the process manager stays null. Start, Stop and IsProcessExist then do
 * nothing or report false. The derived class starts or kills the process the same way, then raises
 * Running or Stopped after a 500 ms delay without blocking the caller.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Management;
using System.Threading.Tasks;

namespace Norrano.Engine.Utilities
{
    /// <summary>
    /// Graphics card engine process management class
    /// </summary>
    public class GraphicsCardServiceManagement
    {
        #region Private Const Fields
        /// <summary>
        /// Service name used both as the registry subkey under Services and as the Name matched in
        /// the WMI query.
        /// </summary>
        private const string STR_NAME_SERVICE = "VeldeNoEngineService";
        private const Int32 VAL_TIMEOUT_WAIT_FOR_STATUS = 6;
        #endregion

        /// <summary>
        /// Created only once an engine directory is found, so every operation checks it for null
        /// first; protected so the derived class can drive the same process.
        /// </summary>
        protected Norrano.SystemManagement.AppProcess m_appProcessMgr;
        private WinRegistry.RegistryKeyHandle m_registryKeyManager;


        public GraphicsCardServiceManagement()
        {
            // Stays empty if both lookups fail, which the checks below rely on.
            String sPathName = String.Empty;
            this.FileName = String.Empty;

            //Registry access management
            m_registryKeyManager = new WinRegistry.RegistryKeyHandle();

            //Retrieve from Registry directly.
            RetriveEnginePath4Reg(STR_NAME_SERVICE, out sPathName);

            //Retrieve from WMI, if Error occurs.
            if (String.IsNullOrEmpty(sPathName) || String.IsNullOrWhiteSpace(sPathName))
            {
                // Fallback for when the registry key or value is missing, empty, or reading it
                // threw.
                RetriveEnginePath4Wmi(STR_NAME_SERVICE, out sPathName);
            }

            // Neither source gave a directory: leave FileName empty and the process manager null.
            if (String.IsNullOrEmpty(sPathName) || String.IsNullOrWhiteSpace(sPathName))
            {
                return;
            }
            
            // The engine file sits beside the service's executable, e.g. "C:\Engine" becomes
            // "C:\Engine\GraphicsCardEngine.exe".
            this.FileName = Path.Combine(sPathName, "GraphicsCardEngine.exe");
            m_appProcessMgr = new Norrano.SystemManagement.AppProcess(this.FileName);
        }

        #region Public Property
        public String FileName { get; protected set; }
        /// <summary>
        /// Checks the disk on each read, so it can change after construction.
        /// </summary>
        public Boolean Exists
        {
            get
            {
                if (String.IsNullOrEmpty(this.FileName) || String.IsNullOrWhiteSpace(this.FileName))
                {
                    return false; 
                }
                
                return File.Exists(this.FileName);
            }
        }



        #endregion

        public virtual void Start()
        {
            // No engine path was found at construction.
            if (m_appProcessMgr == null)
            {
                return;
            }

            // Avoids launching a second instance when one is already running.
            if (m_appProcessMgr.IsProcessExist() == true)
            {
                return;
            }

            m_appProcessMgr.Start(true);
        }

        public virtual void Stop()
        {
            if (m_appProcessMgr == null)
            {
                return;
            }

            // Kill is attempted only while the process is present.
            if (m_appProcessMgr.IsProcessExist() == false)
            {
                return;
            }

            m_appProcessMgr.Kill();
        }

        public Boolean IsProcessExist()
        {
            Boolean blnExisted = false;

            // No process manager means there is no process to find, so report false.
            if (m_appProcessMgr == null)
            {
                return blnExisted;
            }

            if (m_appProcessMgr.IsProcessExist() == false)
            {
                return blnExisted;
            }

            blnExisted = true;
            return blnExisted;
        }

        /*--------------------------------------------
        * Core: 取得Engine檔案路徑
        *-------------------------------------------*/
        private void RetriveEnginePath4Reg(String serviceName, out String pPathName)
        {
            String tmpSubKey = String.Empty;
            String tmpValueName = String.Empty;
            String tmpExeAndArgs = String.Empty;
            String tmppPathName = String.Empty;

            pPathName = String.Empty;

            if (String.IsNullOrEmpty(serviceName)) { return; }
            if (String.IsNullOrWhiteSpace(serviceName)) { return; }

            try
            {
                // Key path under HKEY_LOCAL_MACHINE where Windows keeps each service's
                // configuration, including ImagePath.
                tmpSubKey = String.Format(@"SYSTEM\CurrentControlSet\Services\{0}", serviceName);

                tmpValueName = "ImagePath";

                //若該路徑不存在, 表示該MB不支持當前程式的運行.
                if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, tmpSubKey) == false)
                {
                    return;
                }

                //若該參數值不存在, 表示該MB不支持當前程式的運行.
                if (m_registryKeyManager.IsValueNameExist(RegistryHive.LocalMachine, tmpSubKey, tmpValueName) == false)
                {
                    return;
                }

                //Retrieve value configuration
                m_registryKeyManager.ReadStringValue(RegistryHive.LocalMachine, tmpSubKey, tmpValueName, out tmpExeAndArgs);
                
                // ImagePath is often quoted; e.g. "\"C:\Engine\Svc.exe\"" becomes
                // C:\Engine\Svc.exe, whose directory C:\Engine is returned.
                tmppPathName = tmpExeAndArgs.Replace("\"","");

                if (String.IsNullOrEmpty(tmppPathName))
                {
                    return;
                }

                pPathName = Path.GetDirectoryName(tmppPathName);
            }
            catch
            {
                // Any registry failure yields an empty path so the constructor moves on to WMI.
                pPathName = String.Empty;
            }
        }

        private void RetriveEnginePath4Wmi(String serviceName, out String pPathName)
        {
            String tmpSqlQuery = String.Empty;
            String tmpExeAndArgs = String.Empty;
            String tmppPathName = String.Empty;

            pPathName = String.Empty;

            if (String.IsNullOrEmpty(serviceName)) { return; }
            if (String.IsNullOrWhiteSpace(serviceName)) { return; }

            try
            {
                // Escapes backslashes and single quotes so the name fits inside the quoted WQL
                // literal, e.g. O'x becomes O\'x.
                String tmpEscapedName = serviceName.Replace(@"\", @"\\").Replace("'", @"\'");
                tmpSqlQuery = String.Format(@"SELECT * FROM Win32_Service WHERE Name = '{0}'", tmpEscapedName);
                var searcher = new ManagementObjectSearcher(@"root\CIMV2", tmpSqlQuery);
                // Only the first matching service is read.
                foreach (var item in searcher.Get())
                {
                    tmpExeAndArgs = item["PathName"].ToString();
                    break;
                }

                if (String.IsNullOrEmpty(tmpExeAndArgs))
                {
                    return;
                }

                if (String.IsNullOrWhiteSpace(tmpExeAndArgs))
                {
                    return; 
                }

                // Same quote stripping as the registry path before taking the directory.
                tmppPathName = tmpExeAndArgs.Replace("\"", "");

                if (String.IsNullOrEmpty(tmppPathName))
                {
                    return;
                }

                pPathName = Path.GetDirectoryName(tmppPathName);
            }
            catch
            {
                // A failed query leaves the path empty, which the constructor treats as no engine.
                pPathName = String.Empty;
            }
        }
    }

    /// <summary>
    /// Graphics card engine process management class with delayed notifications
    /// </summary>
    public class GraphicsCardServiceAsynchronizeManagement : GraphicsCardServiceManagement, IDisposable
    {
        #region Public Properties
        /// <summary>
        /// Set by Dispose; nothing else in this class reads it.
        /// </summary>
        public Boolean IsDisposed { get; protected set; }
        #endregion

        #region Events ...
        /// <summary>
        /// Raised after the delay in Execute, possibly on a different thread from the one that
        /// called Start or Stop.
        /// </summary>
        public event EventHandler Running;
        public event EventHandler Stopped;
        #endregion

        #region Construction
        public GraphicsCardServiceAsynchronizeManagement()
            : base()
        {
        }
        #endregion

        #region GraphicsCardServiceManagement Members

        /// <summary>
        /// Repeats the base checks instead of calling base.Start, so Running is raised only when
        /// this call actually launched the process.
        /// </summary>
        public override void Start()
        {
            if (m_appProcessMgr == null)
            {
                return;
            }

            if (m_appProcessMgr.IsProcessExist() == true)
            {
                return;
            }

            m_appProcessMgr.Start(true);

            Action action = new Action(() =>
            {
                this.OnRunning(this, EventArgs.Empty);
            });

            // Gives the new process 500 ms before subscribers are told it is running.
            Execute(action, 500);
        }

        public override void Stop()
        {
            if (m_appProcessMgr == null)
            {
                return;
            }

            if (m_appProcessMgr.IsProcessExist() == false)
            {
                return;
            }

            m_appProcessMgr.Kill();

            Action action = new Action(() =>
            {
                this.OnStopped(this, EventArgs.Empty);
            });

            // Stopped likewise follows the kill by 500 ms.
            Execute(action, 500);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Only marks the instance as disposed; calling it again changes nothing.
            if (!this.IsDisposed)
            {
                this.IsDisposed = true;
            }
        }
        #endregion

        #region Event Handlers
        protected void OnRunning(Object sender, EventArgs e)
        {
            // Skips raising when there are no subscribers.
            if (this.Running == null) { return; }
            this.Running(sender, e);
        }

        protected void OnStopped(Object sender, EventArgs e)
        {
            if (this.Stopped == null) { return; }
            this.Stopped(sender, e);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Async void: the caller regains control at the await and cannot wait on or observe the
        /// delayed action.
        /// </summary>
        public async void Execute(Action action, Int32 timeoutInMilliseconds)
        {
            await Task.Delay(timeoutInMilliseconds);
            action();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Forwards an exit notification as Stopped, with this instance as the sender.
        /// </summary>
        private void Process_Exited(Object sender, EventArgs e)
        {
            this.OnStopped(this, e);
        }
        #endregion
    }

}
