/*
 * Shares the current smart-fan level through a DWORD value named FanMode under a LocalMachine
 * registry key built from "Common" and "SmartFan", and raises LevelChanged whenever that value
 * changes. The constructor first makes sure the key path and the value exist, writing 0 when the
 * value is missing, and then starts a registry value-change watcher on it. Read maps the DWORD
 * back to SmartFanLevels and ignores out-of-range numbers, and Write stores the enum's number.
 * Dispose stops the watcher once.
 */
using System;
using System.Management;
using Microsoft.Win32;

using Norrano.EnvironmentControl.Common;
using Norrano.WinRegistry;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanGraphicsSynchronization : IDisposable
    {
        #region CONST Definition...

        /// <summary>
        /// Passed as the productName argument when the key path is built, and kept in ProductName.
        /// </summary>
        const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "Common";

        const string REG_SUBKEY_FOLDER = @"SmartFan";

        const string REG_MODE_NAME = @"FanMode";

        #endregion

        #region Event Definition...

        public event EventHandler LevelChanged;

        #endregion

        #region Properties Definition...

        /// <summary>
        /// Holds "Common", the first argument given to InitObjests.
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Set to LocalMachine in InitObjests; BeginNotification only starts watching when it has
        /// that value.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// The deepest path returned by RegistryNorranoKeyPath.Get; Read, Write and CheckExist all
        /// use it.
        /// </summary>
        public string Subkey { get; protected set; }

        public bool IsDisposed { get; protected set; }

        #endregion

        private RegistryKeyHandle m_registryKeyManager = null;
        private RegistryValueChange m_registryValueChange = null;

        #region Constructor and Destructor Processing Function...

        /// <summary>
        /// A registry failure in InitObjests is rethrown and fails construction, while a failure to
        /// start watching is swallowed, leaving LevelChanged never raised.
        /// </summary>
        public SmartFanGraphicsSynchronization()
        {
            InitObjests(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);

            BeginNotification();
        }

        #endregion

        #region External Request...

        /// <summary>
        /// Leaves pLevel at Unknow if the key or value is missing or the number is not below the
        /// count of enum names. For example, with five names a stored 3 maps to the member whose
        /// value is 3, while 5 or more stays Unknow.
        /// </summary>
        public void Read(out SmartFanLevels pLevel)
        {
            string strValueName = REG_MODE_NAME;

            uint iTargetValue = 0;
            int iEnumCount = Enum.GetNames(typeof(SmartFanLevels)).Length;

            pLevel = SmartFanLevels.Unknow;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return;
            }

            if (m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, strValueName) == false)
            {
                return;
            }

            m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, strValueName, out iTargetValue);

            if (iTargetValue >= iEnumCount)
            {
                return;
            }

            pLevel = (SmartFanLevels)iTargetValue;
        }

        /// <summary>
        /// Writes only when the subkey already exists; unlike InitObjests, it never creates the
        /// key.
        /// </summary>
        public void Write(SmartFanLevels newLevel)
        {
            string strValueName = REG_MODE_NAME;
            uint iTargetValue = (uint)newLevel;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return;
            }

            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, strValueName, iTargetValue);
        }

        public bool IsExist()
        {
            return this.CheckExist();
        }

        /// <summary>
        /// Always reports false.
        /// </summary>
        public bool IsInstall()
        {
            return false;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Implement destructor function and initial function...

        /// <summary>
        /// The IsDisposed flag makes repeated calls no-ops; the watcher is stopped only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (disposing == true)
            {
                this.TerminateNotification();
            }

            this.IsDisposed = true;
        }

        /// <summary>
        /// Forwards the watcher's sender and event args unchanged to LevelChanged subscribers.
        /// </summary>
        protected void OnLevelChanged(Object sender, EventArgs e)
        {
            if (this.LevelChanged == null)
            {
                return;
            }

            this.LevelChanged(sender, e);
        }

        /// <summary>
        /// Creates the three path levels parent first, each only if missing, then seeds FanMode
        /// with 0 so CheckExist succeeds and BeginNotification can start right after. subFolderName
        /// only shapes the path; ProductName keeps productName.
        /// </summary>
        private void InitObjests(string productName, string subFolderName)
        {
            try
            {
                if (null == m_registryKeyManager)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;
                RegistryNorranoKeyPath.Get(productName,
                                            subFolderName,
                                            true, 
                                            out string defaultPath,
                                            out string subPath1,
                                            out string targetPath);
                
                this.Subkey = targetPath;

                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, defaultPath))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, defaultPath);
                }

                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, subPath1))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, subPath1);
                }

                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, targetPath))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, targetPath);
                }

                if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_MODE_NAME))
                {
                    m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_MODE_NAME, 0);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region ...

        /// <summary>
        /// If a watcher already exists it is just restarted. Otherwise the key and value must exist
        /// and BaseKey must be LocalMachine before a watcher is created and subscribed. Any
        /// exception yields false, and the constructor ignores the result.
        /// </summary>
        private bool BeginNotification()
        {
            bool bSuccessed = false;
            bool bIsValidRoot = false;

            RegistryKey managerRegistryKey = Microsoft.Win32.Registry.LocalMachine; ;
            string managerSubKey = string.Empty;

            if (m_registryValueChange != null)
            {
                m_registryValueChange.Start();
                bSuccessed = true;
                return bSuccessed;
            }

            try
            {
                if (this.IsExist() == false)
                {
                    return bSuccessed;
                }

                if (this.BaseKey == RegistryHive.LocalMachine)
                {
                    managerRegistryKey = Microsoft.Win32.Registry.LocalMachine;
                    bIsValidRoot = true;
                }
                else
                {
                    bIsValidRoot = false;
                }

                if (bIsValidRoot == false)
                {
                    return bSuccessed;
                }

                // The watcher gets the key path with every backslash doubled, e.g. A\B becomes
                // A\\B.
                managerSubKey = this.Subkey.Replace(@"\", @"\\");

                m_registryValueChange = new RegistryValueChange(managerRegistryKey,
                                                                managerSubKey,
                                                                REG_MODE_NAME);
                m_registryValueChange.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(SmartFanMode_RegistryValueChanged);

                m_registryValueChange.Start();
                bSuccessed = true;
            }
            catch
            {
                bSuccessed = false;
            }
            return bSuccessed;
        }

        private void TerminateNotification()
        {
            if (m_registryValueChange != null)
            {
                m_registryValueChange.Stop();
            }
        }

        private void SmartFanMode_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            this.OnLevelChanged(sender, e);
        }

        /// <summary>
        /// Stores Unknow as the level, which only takes effect if the subkey exists.
        /// </summary>
        private void GenerateTable()
        {
            this.Write(SmartFanLevels.Unknow);
        }

        /// <summary>
        /// True only when the registry helper exists and both the subkey and the FanMode value are
        /// present.
        /// </summary>
        private bool CheckExist()
        {
            bool bPassed = false;
            string strValueName = string.Empty;

            if (m_registryKeyManager == null)
            {
                return bPassed;
            }

            if (m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return bPassed;
            }

            strValueName = REG_MODE_NAME;

            if (m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, strValueName) == false)
            {
                return bPassed;
            }

            bPassed = true;

            return bPassed;
        }

        #endregion
    }
}
