/*
 * Persists the auto-overclock state as a DWORD and two file paths as strings under one
 * HKEY_LOCAL_MACHINE subkey. Each call opens a fresh RegistryKeyHandle, and no state is kept
 * between calls. Writes skip empty paths. Path reads return a value only when the stored path is
 * non-empty and an OverclockProfileDataFile pointed at it reports that it exists; otherwise the
 * ref argument ends up as an empty string.
 */
using System;

using Norrano.VeldeNo.DataStructure;
using Norrano.WinRegistry;
using Microsoft.Win32;

namespace Norrano.VeldeNo.AutoTuning
{
    /// <summary>
    /// Reads and writes overclock state and profile paths under the VeldeNo key in
    /// HKEY_LOCAL_MACHINE. Every registry failure is swallowed, so callers never see an exception
    /// from these calls.
    /// </summary>
    public class AtuOverclockStatus
    {
        private const string REG_SUBKEY_VELDENO = "SOFTWARE\\\\Norrano\\\\VeldeNo";
        /// <summary>
        /// Value names shared by each Write/Read pair; a read only finds what a write stored under
        /// exactly the same name.
        /// </summary>
        private const string REG_OC_NAME = "OC_STATE";
        private const string REG_EXPORT_NAME = "exportName";
        private const string REG_OC_PROFILE_NAME = "ocProfieName";

        /// <summary>
        /// Any read failure returns AutoOverclockState.Default. A stored number is cast without
        /// checking that it is a defined enum member.
        /// </summary>
        public AutoOverclockState Read()
        {
            AutoOverclockState ocState = AutoOverclockState.Default;
            RegistryKeyHandle handle = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                handle.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, out value);
                ocState = (AutoOverclockState)value;
            }
            catch(Exception)
            { }

            return ocState;
        }

        public void Write(AutoOverclockState newState)
        {
            RegistryKeyHandle handle = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                // The enum is stored as its numeric value, the same form Read casts back from.
                value = (uint)newState;
                handle.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_NAME, value);
            }
            catch(Exception)
            { }
        }

        public void WriteExportFilePath(string filePath)
        {
            // An empty path returns before the registry is touched, so a previously stored path is
            // kept rather than cleared.
            if (filePath.Length == 0)
            {
                return;
            }

            try
            {
                RegistryKeyHandle handle = new RegistryKeyHandle();
                handle.WriteStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_EXPORT_NAME, filePath);
            }
            catch (Exception)
            { }
        }

        public void ReadExportFilePath(ref string pFilePath)
        {
            // Cleared up front so a failing registry read leaves an empty string.
            pFilePath = string.Empty;
            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            try
            {
                RegistryKeyHandle handle = new RegistryKeyHandle();
                string newFilePath = string.Empty;

                handle.ReadStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_EXPORT_NAME, out newFilePath);
                if ((newFilePath != null) && (newFilePath.Length > 0))
                {
                    pFilePath = newFilePath;
                }

                ocFile.FilePath = newFilePath;

                // A non-empty stored path that no longer names an existing file is discarded, so
                // callers get an empty string both for a missing registry value and for a stale
                // path.
                if (!ocFile.Exists)
                {
                    pFilePath = string.Empty;
                }
            }
            catch (Exception)
            { }
        }

        public void WriteOCProfilePath(string filePath)
        {
            if (filePath.Length == 0)
            {
                return;
            }

            try
            {
                RegistryKeyHandle handle = new RegistryKeyHandle();
                handle.WriteStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_PROFILE_NAME, filePath);
            }
            catch (Exception)
            { }
        }

        public void ReadOCProfilePath(ref string pFilePath)
        {
            pFilePath = string.Empty;
            OverclockProfileDataFile ocFile = new OverclockProfileDataFile();

            try
            {
                RegistryKeyHandle handle = new RegistryKeyHandle();
                string newFilePath = string.Empty;

                handle.ReadStringValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_OC_PROFILE_NAME, out newFilePath);

                // Unlike ReadExportFilePath, the file object is pointed at the path before
                // pFilePath is set. The end result is the same: non-empty only for a stored path
                // whose file exists.
                ocFile.FilePath = newFilePath;
                if ((newFilePath != null) && (newFilePath.Length > 0))
                {
                    pFilePath = newFilePath;
                }

                if (!ocFile.Exists)
                {
                    pFilePath = string.Empty;
                }
            }
            catch (Exception)
            { }
        }
    }
}
