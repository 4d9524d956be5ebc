/*
 * Reads a program's uninstall registration from the 32-bit view of the HKLM Uninstall key, then
 * either runs its uninstaller or deletes the registration. The constructor or Init caches install
 * location, modify path, uninstall string, display version and log file. It looks first under the
 * "InstallShield_"-prefixed GUID subkey and falls back to the plain GUID subkey when no uninstall
 * string was found. A non-blank cached install location counts as installed. Uninstall launches
 * the uninstaller through ProcessMgmt when the plain GUID key has a DisplayName. Otherwise it
 * deletes the prefixed key.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.ServiceProcess;

namespace InstUpd
{
    public class UninstallApp
    {
        #region static key names

        private const string REG_UNSTALL_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string REG_VALUE_NAME_INSTALL_LOCATION = @"InstallLocation";
        private const string REG_VALUE_NAME_MODIFY_PATH = @"ModifyPath";
        private const string REG_VALUE_NAME_UNINSTALL_STRING = @"UninstallString";
        private const string REG_VALUE_NAME_DISPLAY_VERSION = @"DisplayVersion";
        private const string REG_VALUE_NAME_LOG_FILE = @"LogFile";
        private const string REG_VALUE_NAME_DISPLAY_NAME = @"DisplayName";

        /// <summary>
        /// The GUID is appended directly after the trailing "InstallShield_", with no backslash, so
        /// this constant already names the parent key plus the start of the child name.
        /// </summary>
        private const string REG_UNSTALL_IS_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\InstallShield_";
        /// <summary>
        /// The same child-name prefix, used when the Uninstall key is opened on its own so that a
        /// child can be deleted beneath it.
        /// </summary>
        private const string TXT_IS_PREFIX = "InstallShield_";

        #endregion

        /// <summary>
        /// These fields are filled by InitMemberVariables. A missing registry value comes back as
        /// null through the string cast, so after a lookup these fields may be null rather than
        /// empty.
        /// </summary>
        private string m_installLocation;
        private string m_modifyPath;
        private string m_uninstallString;
        private string m_logFile;
        /// <summary>
        /// Set to true in both the constructor and Init and never set to false, so the silent
        /// uninstall arguments are always used.
        /// </summary>
        private bool m_slientMode;
        private string m_displayVersion;

        public UninstallApp() : this(null)
        { }
        public UninstallApp(AppInfo targetAppInfo)
        {
            m_installLocation = string.Empty;
            m_modifyPath = string.Empty;
            m_uninstallString = string.Empty;
            m_logFile = string.Empty;
            m_slientMode = true;
            m_displayVersion = string.Empty;

            // Info is assigned before either early return, so it is never null. With a null or
            // blank GUID, nothing is read from the registry and the fields stay empty.
            Info = new AppInfo();
            if (targetAppInfo == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(targetAppInfo.ProgramGuid)
                || string.IsNullOrWhiteSpace(targetAppInfo.ProgramGuid))
            {
                return;
            }

            Info = (AppInfo)targetAppInfo.Clone();

            InitMemberVariables(targetAppInfo.ProgramGuid);
        }


        #region Property-------------------------------------------
        public AppInfo Info { get; private set; }
        public string InstallLocation { get { return m_installLocation; } }
        public string ModifyPath { get { return m_modifyPath; } }
        public string UninstallString { get { return m_uninstallString; } }
        public string DisplayVersion { get { return m_displayVersion; } }
        public string LogFile { get { return m_logFile; } }
        #endregion

        #region Operations

        /// <summary>
        /// Init re-reads only the cached registry values. Info, which IsInstalled and Uninstall
        /// validate, keeps whatever the constructor set.
        /// </summary>
        public void Init(string programGuid)
        {
            m_slientMode = true;
            InitMemberVariables(programGuid);
        }

        /// <summary>
        /// Throws ArgumentException when Info has no GUID. Otherwise the answer comes only from the
        /// cached install location, not from a fresh registry read.
        /// </summary>
        public bool IsInstalled()
        {
            if (string.IsNullOrEmpty(Info.ProgramGuid)
                || string.IsNullOrEmpty(Info.ProgramGuid))
            {
                throw new System.ArgumentException();
            }
            return CheckProgramInstalled();
        }

        public void Uninstall()
        {
            int keywordPosition = 0;
            bool useIS = false;

            if (string.IsNullOrEmpty(Info.ProgramGuid)
                || string.IsNullOrEmpty(Info.ProgramGuid))
            {
                throw new System.ArgumentException();
            }

            if (CheckProgramInstalled() == false)
            {
                return;
            }

            // useIS is still false here, so this checks the plain {GUID} key for a non-blank
            // DisplayName.
            if (CheckRegAppGuidExist(Info.ProgramGuid, useIS))
            { /* IS 11+ */
                // Requiring a position above 0 ensures at least one character precedes "/M{", so
                // ExecIS11Uninstall can cut the command before it.
                keywordPosition = m_uninstallString.IndexOf("/M{", StringComparison.InvariantCultureIgnoreCase);
                if (keywordPosition > 0)
                {
                    ExecIS11Uninstall(keywordPosition);
                    return;
                }
                /* IS 2011+ */
                ExecIS2011Uninstall(Info.UpgradeIss, m_slientMode);
                return;
            }
            // Only reached when the plain GUID key has no DisplayName. It removes the
            // InstallShield_-prefixed registration key and launches nothing.
            useIS = true;
            RegDeleteAppGuid(Info.ProgramGuid, useIS);
        }

        #endregion

        #region private functions

        /// <summary>
        /// LogFile is read only from the prefixed key and is not cleared here, so a fallback lookup
        /// leaves its previous value. A GUID string that Guid cannot parse throws FormatException
        /// from GuidToSubKey.
        /// </summary>
        private void InitMemberVariables(string programGuid)
        {
            string subkey = string.Empty;
            RegistryKey regMachine = null;
            RegistryKey regKey = null;

            m_installLocation = string.Empty;
            m_modifyPath = string.Empty;
            m_uninstallString = string.Empty;
            m_displayVersion = string.Empty;

            if (string.IsNullOrEmpty(programGuid)
                || string.IsNullOrWhiteSpace(programGuid))
            {
                throw new System.ArgumentException();
            }
            subkey = GuidToSubKey(programGuid, true);
            // The 32-bit registry view is used so that, on 64-bit Windows, the lookup targets the
            // WOW6432Node branch where 32-bit installers register.
            regMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            regKey = regMachine.OpenSubKey(subkey);
            if (regKey != null)
            {
                m_installLocation = (string)regKey.GetValue(REG_VALUE_NAME_INSTALL_LOCATION);
                m_modifyPath = (string)regKey.GetValue(REG_VALUE_NAME_MODIFY_PATH);
                m_uninstallString = (string)regKey.GetValue(REG_VALUE_NAME_UNINSTALL_STRING);
                m_displayVersion = (string)regKey.GetValue(REG_VALUE_NAME_DISPLAY_VERSION);
                m_logFile = (string)regKey.GetValue(REG_VALUE_NAME_LOG_FILE);
            }
            
            // The fallback is triggered by a blank uninstall string, not by a missing key. If the
            // plain key is also absent, the fields keep the values from the first lookup.
            if (string.IsNullOrEmpty(m_uninstallString)
                ||string.IsNullOrWhiteSpace(m_uninstallString))
            {
                subkey = GuidToSubKey(programGuid, false);
                regKey = regMachine.OpenSubKey(subkey);
                if (regKey == null)
                {
                    return;
                }
                m_installLocation = (string)regKey.GetValue(REG_VALUE_NAME_INSTALL_LOCATION);
                m_modifyPath = (string)regKey.GetValue(REG_VALUE_NAME_MODIFY_PATH);
                m_uninstallString = (string)regKey.GetValue(REG_VALUE_NAME_UNINSTALL_STRING);
                m_displayVersion = (string)regKey.GetValue(REG_VALUE_NAME_DISPLAY_VERSION);
            }
        }

        /// <summary>
        /// Only the install location decides the result. Any non-whitespace value means installed,
        /// even if the uninstall string is empty.
        /// </summary>
        private bool CheckProgramInstalled()
        {
            bool isInstalled = false;
            if (string.IsNullOrEmpty(m_installLocation)
                || string.IsNullOrWhiteSpace(m_installLocation))
            { /* not installed */
                return isInstalled;
            }
            isInstalled = true;
            return isInstalled;
        }

        private void ExecIS11Uninstall(int keywordPosition)
        {
            string strArgument = string.Empty;
            string strCommand = string.Empty;
            if (keywordPosition > 0)
            {
                // Dropping one extra character removes the separator before the keyword. For
                // example, in "a.exe /M{x}" the keyword is at 6, so the command is "a.exe" and the
                // argument is "/M{x}", which silent mode extends to "/M{x} /uninst".
                strCommand = m_uninstallString.Substring(0, keywordPosition - 1);
                strArgument = m_uninstallString.Substring(keywordPosition);

                if (m_slientMode == true)
                {
                    strArgument = strArgument + " /uninst";
                }
                ProcessMgmt proc = new ProcessMgmt();
                proc.Start(strCommand, strArgument, true);
            }
        }

        private void ExecIS2011Uninstall(string setupUpgradeIss, bool bSilentMode)
        {
            string strArgument = string.Empty;
            string strCommand = string.Empty;
            int keywordPosition = 0;
            string iss = string.Empty;

            if (string.IsNullOrEmpty(setupUpgradeIss)
                || string.IsNullOrWhiteSpace(setupUpgradeIss))
            {
                return;
            }

            // If "-runfromtemp" is absent or at the start, nothing runs.
            keywordPosition = m_uninstallString.IndexOf("-runfromtemp", StringComparison.InvariantCultureIgnoreCase);
            if (keywordPosition < 1)
            {
                return;
            }
            // As in the IS11 path, the character just before "-runfromtemp" is dropped, so the
            // command ends before the separating space.
            strCommand = m_uninstallString.Substring(0, keywordPosition - 1);
            strArgument = m_uninstallString.Substring(keywordPosition);


            if (bSilentMode == true)
            { //修改silent mode解除安裝參數
                // The response file is resolved against the process's current working directory,
                // not the executable's folder. If setupUpgradeIss is already rooted, Path.Combine
                // returns it unchanged.
                iss = Path.Combine(Directory.GetCurrentDirectory(), setupUpgradeIss);
                // In silent mode, the whole argument tail, including "-runfromtemp", is replaced
                // by the silent switch and the response file path. Without silent mode, the
                // registry arguments are passed through as they are.
                strArgument = string.Format("-s -f1\"{0}\"", iss);
            }
            ProcessMgmt proc = new ProcessMgmt();
            proc.Start(strCommand, strArgument, true);
        }

        /// <summary>
        /// 偵測是否有指定的 InstallShield_appGuid
        /// </summary>
        private bool CheckRegAppGuidExist(string programGuid, bool bPrefix4InstallShield)
        {
            // Returns true only when the key opens and its DisplayName is non-blank. Despite the
            // summary, Uninstall calls this with the prefix flag false, so it checks the plain
            // GUID key.
            bool isExist = false;
            string programGuidKeyName = string.Empty;
            RegistryKey regMachine = null;
            RegistryKey regKey = null;
            string displayName = null;

            if (string.IsNullOrEmpty(programGuid)
                || string.IsNullOrWhiteSpace(programGuid))
            {
                return isExist;
            }

            // This runs outside the try, so an unparsable GUID still throws FormatException to the
            // caller. Only registry failures are swallowed and reported as false.
            programGuidKeyName = GuidToSubKey(programGuid, bPrefix4InstallShield);
            try
            {
                regMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                
                regKey = regMachine.OpenSubKey(programGuidKeyName);
                if (regKey == null)
                {
                    return isExist;
                }
                displayName = (string)regKey.GetValue(REG_VALUE_NAME_DISPLAY_NAME);
                if (!string.IsNullOrEmpty(displayName)
                    && !string.IsNullOrWhiteSpace(displayName))
                {
                    isExist = true;
                }
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
                if (regMachine != null)
                {
                    regMachine.Close();
                }
            }
            return isExist;
        }

        /// <summary>
        /// The parent key is opened writable and the child is deleted from it. DeleteSubKey throws
        /// if the child is missing or has subkeys of its own, and the catch swallows both cases, so
        /// a failed delete is silent.
        /// </summary>
        private void RegDeleteAppGuid(string programGuid, bool bPrefix4InstallShield)
        {
            string uninstallSubKey = null;
            string programGuidSubKey = null;
            RegistryKey regMachine = null;
            RegistryKey regKey = null;

            if (string.IsNullOrEmpty(programGuid)
                || string.IsNullOrWhiteSpace(programGuid))
            {
                return;
            }
            GuidToRootSubKey(programGuid, bPrefix4InstallShield, out uninstallSubKey, out programGuidSubKey);

            try
            {
                regMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

                regKey = regMachine.OpenSubKey(uninstallSubKey, true);
                if (regKey != null)
                {
                    regKey.DeleteSubKey(programGuidSubKey);
                }
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
                if (regMachine != null)
                {
                    regMachine.Close();
                }
            }
        }

        private string GuidToSubKey(string programGuid, bool bPrefix4InstallShield)
        {
            string subKey = null;
            Guid proGuid = Guid.Empty;

            if (string.IsNullOrEmpty(programGuid)
                || string.IsNullOrWhiteSpace(programGuid))
            {
                return subKey;
            }
            // Parsing and reformatting with "B" normalizes any accepted GUID spelling, with or
            // without braces or hyphens, into a braced, lowercase, hyphenated form.
            proGuid = new Guid(programGuid);
            if (bPrefix4InstallShield == true)
            {
                // For example, with the prefix the result is "...Uninstall\InstallShield_{guid}",
                // and without it the result is "...Uninstall\{guid}".
                subKey = string.Format(@"{0}{1}", REG_UNSTALL_IS_PATH, proGuid.ToString("B"));
            }
            else
            {
                subKey = string.Format(@"{0}\{1}", REG_UNSTALL_PATH, proGuid.ToString("B"));
            }
            return subKey;
        }

        /// <summary>
        /// Produces the same key as GuidToSubKey, split into the Uninstall parent path and the
        /// child name. The split is needed because deletion works on a child relative to its opened
        /// parent.
        /// </summary>
        private void GuidToRootSubKey(string programGuid, bool bPrefix4InstallShield,
                                             out string uninstallSubkey, out string programGuidSubkey)
        {
            Guid proGuid = Guid.Empty;

            uninstallSubkey = null;
            programGuidSubkey = null;

            if (string.IsNullOrEmpty(programGuid)
                || string.IsNullOrWhiteSpace(programGuid))
            {
                return;
            }
            uninstallSubkey = REG_UNSTALL_PATH;

            proGuid = new Guid(programGuid);
            if (bPrefix4InstallShield == true)
            {
                programGuidSubkey = string.Format(@"{0}{1}", TXT_IS_PREFIX, proGuid.ToString("B"));
            }
            else
            {
                programGuidSubkey = proGuid.ToString("B");
            }
        }

        #endregion
    }
}
