/*
 * Finds the engine executable through the installed engine service, then starts, stops and checks
 * that process through an AppProcess instance. The constructor first reads the service's ImagePath
 * from the registry and falls back to the PathName that WMI's Win32_Service class reports. Both
 * lookups strip quotes and keep only the directory, to which the engine executable name is added.
 * If neither source gives a directory, the process manager stays null and Start, Stop and
 * IsProcessExist do nothing or report false.
 */
using System;

namespace Norrano.Engine.GraphicsCard.ServiceProcess
{
    using Norrano.SystemManagement;
    using Norrano.WinRegistry;
    using Microsoft.Win32;
    using System.IO;
    using System.Management;

    public class GraphicsCardServiceManagement
    {
        #region Private Read-Only Variable(s)...
        /// <summary>
        /// Null when no engine path was found, and every member that uses it, including those in
        /// derived classes, checks for that first. It is protected so the asynchronous subclass can
        /// drive the same process.
        /// </summary>
        protected AppProcess m_appProcessMgr;
        private RegistryKeyHandle m_registryKeyManager;
        #endregion

        #region Contructor(s)...
        public GraphicsCardServiceManagement()
        {
            string enginePathName = string.Empty;

            this.FileName = string.Empty;

            m_registryKeyManager = new RegistryKeyHandle();

            this.RetriveEnginePath4Reg("VeldeNoEngineService", out enginePathName);

            // The WMI query runs only when the registry gave nothing, e.g. when the key or its
            // ImagePath value is missing or reading it threw.
            if (string.IsNullOrEmpty(enginePathName) || string.IsNullOrWhiteSpace(enginePathName))
            {
                this.RetriveEnginePath4Wmi("VeldeNoEngineService", out enginePathName);
            }

            if (string.IsNullOrEmpty(enginePathName) || string.IsNullOrWhiteSpace(enginePathName))
            {
                return;
            }

            // A directory of C:\Engine gives C:\Engine\GraphicsCardEngine.exe.
            this.FileName = Path.Combine(enginePathName, "GraphicsCardEngine.exe");

            m_appProcessMgr = new AppProcess(this.FileName);
        }
        #endregion

        #region Public Properties...
        public string FileName { get; protected set; }

        /// <summary>
        /// Checks only that the file is on disk, not whether the process is running.
        /// </summary>
        public bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FileName) || string.IsNullOrWhiteSpace(this.FileName))
                {
                    return false;
                }

                return File.Exists(this.FileName);
            }
        }
        #endregion

        #region Public Methods Implementation...
        public virtual void Start()
        {
            if (null == m_appProcessMgr)
            {
                return;
            }

            // Start and Stop are no-ops when the process is already in the requested state.
            if (m_appProcessMgr.IsProcessExist())
            {
                return;
            }

            m_appProcessMgr.Start(true);
        }

        public virtual void Stop()
        {
            if (null == m_appProcessMgr)
            {
                return;
            }

            if (!m_appProcessMgr.IsProcessExist())
            {
                return;
            }

            m_appProcessMgr.Kill();
        }

        public bool IsProcessExist()
        {
            bool isProcessRunning = false;

            if (null == m_appProcessMgr)
            {
                return isProcessRunning;
            }

            if (!m_appProcessMgr.IsProcessExist())
            {
                return isProcessRunning;
            }

            isProcessRunning = true;

            return isProcessRunning;
        }
        #endregion

        #region Private Methods Implementation(s)...
        private void RetriveEnginePath4Reg(string serviceName, out string pPathName)
        {
            string key = string.Empty;
            string value = string.Empty;
            string rawImagePath = string.Empty;
            string formattedImagePath = string.Empty;

            pPathName = string.Empty;

            if (string.IsNullOrEmpty(serviceName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(serviceName))
            {
                return;
            }

            try
            {
                key = string.Format(@"SYSTEM\CurrentControlSet\Services\{0}", serviceName);
                value = "ImagePath";

                if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, key))
                {
                    return;
                }

                if (!m_registryKeyManager.IsValueNameExist(RegistryHive.LocalMachine, key, value))
                {
                    return;
                }

                m_registryKeyManager.ReadStringValue(RegistryHive.LocalMachine, key, value, out rawImagePath);

                // Quotes are removed before GetDirectoryName. An ImagePath of "C:\Engine\svc.exe"
                // -x becomes C:\Engine\svc.exe -x, and its directory part is C:\Engine.
                formattedImagePath = rawImagePath.Replace("\"", "");
                if (!string.IsNullOrEmpty(formattedImagePath))
                {
                    pPathName = Path.GetDirectoryName(formattedImagePath);
                }
            }
            catch
            {
                // Any registry failure gives an empty result, which sends the constructor on to
                // the WMI lookup.
                pPathName = string.Empty;
            }
        }

        private void RetriveEnginePath4Wmi(string serviceName, out string pPathName)
        {
            string queryString = string.Empty;
            string rawImagePath = string.Empty;
            string formattedImagePath = string.Empty;

            pPathName = string.Empty;

            if (string.IsNullOrEmpty(serviceName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(serviceName))
            {
                return;
            }

            try
            {
                // Backslash and single quote are escaped because the name is placed inside a
                // quoted WQL string literal.
                string escapedServiceName = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
                queryString = string.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", escapedServiceName);

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", queryString);
                foreach (ManagementObject mo in searcher.Get())
                {
                    // Only the first matching service is used. A null PathName makes ToString
                    // throw, and the catch turns that into an empty result.
                    rawImagePath = mo["PathName"].ToString();
                    break;
                }

                if (string.IsNullOrEmpty(rawImagePath))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(rawImagePath))
                {
                    return;
                }

                formattedImagePath = rawImagePath.Replace("\"", "");
                if (!string.IsNullOrEmpty(formattedImagePath))
                {
                    pPathName = Path.GetDirectoryName(formattedImagePath);
                }
            }
            catch
            {
                // An empty result here leaves the constructor without a file name or process
                // manager.
                pPathName = string.Empty;
            }
        }
        #endregion
    }
}
