using System;
using System.IO;
using Microsoft.Win32;
using System.Xml.Serialization;
using Norrano.SystemManagement;
using Norrano.WinRegistry;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.AutoTuning
{
    /// <summary>
    /// Keeps the overclock state in two places: a one-line status file under the Windows folder and
    /// a DWORD under the VeldeNo registry key, plus the paths of the export file and the active
    /// profile.
    /// </summary>
    public class AutoOverclockStatus
    {
        private const string INI_CONFIG_FILE_NAME = "OCStatus.ini";
        /// <summary>
        /// Registry Key
        /// </summary>
        private const string REG_SUBKEY_VELDENO = @"SOFTWARE\\Norrano\\VeldeNo";
        /// <summary>
        /// QuickBoost Register Name
        /// </summary>
        private const string REG_OC_NAME = @"OC_STATUS";
        private const string REG_EXPORT_NAME = @"exportName";
        private const string REG_OC_PROFILE_NAME = @"ocProfieName";
        /// <summary>
        /// Default VeldeNo Register Root Folder Name
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = @"VeldeNo";

        private const string STR_KEYNAME_OVERCLOCK_PROFILE_INDEX = "ocProfieIndex";
        private const string STR_KEYNAME_OVERCLOCK_PROFILE_NAME  = "ocProfieName";

        private const int VAL_OC_IDX_START = 1;
        private const string STR_OC_PROFILE_PREFIX_NAME = "ocProfile";
        private const string STR_PROFILE_EXTENSION = "xml";
	
        /// <summary>
        /// Registry key handler
        /// </summary>
        private RegistryKeyHandle m_registryKeyMgr = null;

        public AutoOverclockStatus()
        {
            WorkingDirectory.GetCurrentDirectory(true);
             string fileName = INI_CONFIG_FILE_NAME;
            // Status_FilePath is never empty after construction, so the Length checks below only
            // trip if a caller sets it to an empty string.
            this.Status_FilePath = Path.Combine(System.Environment.GetEnvironmentVariable("SystemRoot"), fileName);
        }

        /// <summary>
        /// OCStatus.ini file path.
        /// </summary>
        public string Status_FilePath { get; set; }
        /// <summary>
        /// Setting file exists or not.
        /// </summary>
        public bool Status_FileExists
        {
            get
            {
                bool result = false;
                if (string.IsNullOrEmpty(Status_FilePath)) return result;
                result = File.Exists(Status_FilePath);
                return result;
            }
        }
        /// <summary>
        /// Read OCStatus.ini from file
        /// </summary>
        /// <param name="status">AutoOverclockState: Default, Overclocking, QuickBoost, Unknow.</param>
        public void ReadOCStatusfromFile(ref AutoOverclockState status)
        {
            status = AutoOverclockState.Default;
            // A null path throws NullReferenceException here rather than FileNotFoundException.
            if (Status_FilePath.Length == 0) throw new FileNotFoundException();
            // A missing file is created holding "status=Default", so the read below always finds a
            // first line.
            if (!File.Exists(Status_FilePath)) WriteOCStatetoFile(AutoOverclockState.Default);

            try
            {
                string sLineRead = null;
                StreamReader objReader = new StreamReader(Status_FilePath);
                sLineRead = objReader.ReadLine();

                // From here on, anything that matches no known name is reported as Unknow,
                // including an empty file.
                status = AutoOverclockState.Unknow;
                if (sLineRead == null)
                {
                    objReader.Close();
                    return;
                }

                // IndexOf must be greater than zero, so a name only counts after a prefix such as
                // "status=". A line that starts with the name falls through to Unknow.
                if (sLineRead.IndexOf("Default") > 0)
                    status = AutoOverclockState.Default;

                if (sLineRead.IndexOf("Overclocking") > 0)
                    status = AutoOverclockState.Overclocking;

                // The checks run in this order and later matches win, so a line holding both
                // "Default" and "QuickBoost" reads as QuickBoost.
                if (sLineRead.IndexOf("QuickBoost") > 0)
                    status = AutoOverclockState.QuickBoost;
                objReader.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("[{0}] Error: {1}",
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Write OCStatus.ini to file.
        /// </summary>
        /// <param name="newState">AutoOverclockState: Default, Overclocking, QuickBoost, Unknow.</param>
        public void WriteOCStatetoFile(AutoOverclockState newState)
        {
            if (Status_FilePath.Length == 0)  throw new FileNotFoundException();
            // Deleting first means a failed write leaves no file, and the next read recreates it
            // as Default.
            if (File.Exists(Status_FilePath)) File.Delete(Status_FilePath);

            try
            {
                string sLineWrite = "status=";
                // The enum is written by name, for example "status=Overclocking", which is the
                // text the read side searches for.
                sLineWrite += newState;
                File.WriteAllText(Status_FilePath, sLineWrite);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("[{0}] Error: {1}",
                   System.Reflection.MethodBase.GetCurrentMethod().Name,
                   ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Read QuickBoost flag from registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <returns>State for QuickBoost AutoOverclockState</returns>
        public AutoOverclockState Read()
        {
            // Any registry failure is swallowed, so callers get Default instead of an exception.
            AutoOverclockState result = AutoOverclockState.Default;
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                keyManager.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, out value);
                // The DWORD is cast without a range check, so a stored value outside the enum
                // comes back as an unnamed AutoOverclockState.
                result = (AutoOverclockState)value;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Write QuickBoost flag to registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <param name="newState">New state for QuickBoost</param>
        public void QBWrite(AutoOverclockState newState)
        {
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                // Stores the enum's numeric value. Write and QBWrite target the same OC_STATUS
                // value, and Read and QBRead both read it, so the two pairs are interchangeable.
                value = (uint)newState;
                keyManager.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read QuickBoost flag from registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <returns>State for QuickBoost AutoOverclockState</returns>
        public AutoOverclockState QBRead()
        {
            AutoOverclockState result = AutoOverclockState.Default;
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                keyManager.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, out value);
                result = (AutoOverclockState)value;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Write QuickBoost flag to registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <param name="newState">New state for QuickBoost</param>
        public void Write(AutoOverclockState newState)
        {
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                value = (uint)newState;
                keyManager.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write Export file Path to registry key define in REG_SUBKEY_VELDENO (VeldeNo Root).
        /// </summary>
        /// <param name="filePath">Export file path</param>
        public void WriteExportFilePath(string filePath)
        {
            // An empty path leaves the stored value unchanged. A null path throws here, before the
            // try block.
            if (filePath.Length == 0) return;

            try
            {
                RegistryKeyHandle keyManager = new RegistryKeyHandle();
                keyManager.WriteStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_EXPORT_NAME, filePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read Export file Path to registry key define in REG_SUBKEY_VELDENO (VeldeNo Root).
        /// </summary>
        /// <param name="pFilePath">Export file Path</param>
        public void ReadExportFilePath(ref string pFilePath)
        {
            pFilePath = string.Empty;
            
            try
            {
                RegistryKeyHandle keyManager = new RegistryKeyHandle();
                string pValue;
                keyManager.ReadStringValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_EXPORT_NAME, out pValue);
                //Check if the input string is null or empty?
                if ((pValue != null) && (pValue.Length > 0))
                {
                    pFilePath = pValue;
                }

                // The stored value is cleared again if the file it names does not exist, so
                // callers only receive a path to an existing file or an empty string.
                Norrano.VeldeNo.DataStructure.OverclockProfileDataFile oFile = new OverclockProfileDataFile();
                oFile.FilePath = pValue;
                if(!oFile.Exists)
                    pFilePath = string.Empty;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Write OC Profile file info to registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <param name="filePath">Export file path</param>
        public void WriteOCProfilePath(string filePath)
        {
            if (filePath.Length == 0) return;

            try
            {
                RegistryKeyHandle keyManager = new RegistryKeyHandle();
                keyManager.WriteStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_PROFILE_NAME, filePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors ReadExportFilePath for the active profile path: the result is empty unless the
        /// stored file exists.
        /// </summary>
        public void ReadOCProfilePath(ref string pFilePath)
        {
            pFilePath = string.Empty;

            try
            {
                RegistryKeyHandle keyManager = new RegistryKeyHandle();
                string pValue;
                keyManager.ReadStringValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_PROFILE_NAME, out pValue);

                Norrano.VeldeNo.DataStructure.OverclockProfileDataFile oFile = new OverclockProfileDataFile();
                oFile.FilePath = pValue;

                //Check if the input string is null or empty?
                if ((pValue != null) && (pValue.Length > 0))
                {
                    pFilePath = pValue;
                }

                if (!oFile.Exists)
                    pFilePath = string.Empty;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// pFilePath is taken in as the base folder and replaced with the full profile path. For
        /// example, a base of C:\ET with index 2 gives C:\ET\Profile\ocProfile2.xml.
        /// </summary>
        public void ReadCurrentProfilePath(ref string pFilePath)
        {
            try
            {
                //OCProfileIndex in Registry
                RegistryKeyHandle keyManager = new RegistryKeyHandle();
                uint uiProfileIdex = 0;
                // If the index read fails, the catch leaves pFilePath holding the unchanged base
                // folder, not an empty string.
                keyManager.ReadDwordValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_SUBKEY_VELDENO
                                        , STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, out uiProfileIdex);



                //OCProfile.xml
                string pValue = "Profile\\ocProfile";
                pValue += uiProfileIdex.ToString();
                pValue += ".xml";

                Norrano.VeldeNo.DataStructure.OverclockProfileDataFile oFile = new OverclockProfileDataFile();

                if ((pValue != null) && (pValue.Length > 0))
                {
                    pFilePath = Path.Combine(pFilePath, pValue);
                }

                oFile.FilePath = pFilePath;

                if (!oFile.Exists)
                    pFilePath = string.Empty;
            }
            catch (Exception)
            {
            }
        }
    }
}
