/*
 * Manages one named value under the RunOnce key of HKEY_LOCAL_MACHINE through RegistryKeyHandle,
 * checking, reading, writing or deleting the command stored for a program name. Every method
 * returns early on an empty name, and Delete and Read call IsExist first, doing nothing for a name
 * that is not present.
 */
#region

using System;
using Norrano.WinRegistry;
using static System.String;

#endregion

namespace Norrano.SystemManagement
{
    public class AppRunOnce
    {
        private const string REG_RUNONCE_KEY = "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\RunOnce";

        /// <summary>
        /// programName must not be null, since its Length is read first.
        /// </summary>
        public void Delete(string programName)
        {
            if (programName.Length == 0)
            {
                return;
            }

            bool bIsExist = IsExist(programName);
            if (!bIsExist)
            {
                return;
            }

            var oRegistryKeyHandle = new RegistryKeyHandle();
            oRegistryKeyHandle.DeleteValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_RUNONCE_KEY, programName);
        }

        public bool IsExist(string programName)
        {
            var bResult = false;

            if (programName.Length == 0)
            {
                return bResult;
            }

            var oRegistryKeyHandle = new RegistryKeyHandle();
            bResult = oRegistryKeyHandle.IsValueNameExist(Microsoft.Win32.RegistryHive.LocalMachine, REG_RUNONCE_KEY,
                programName);

            return bResult;
        }

        /// <summary>
        /// pExeFilePath is cleared first, so a missing name or an empty stored value leaves it
        /// empty rather than holding the caller's earlier value.
        /// </summary>
        public void Read(string programName, ref string pExeFilePath)
        {
            var exeFilePath = Empty;

            pExeFilePath = Empty;

            if (programName.Length == 0)
            {
                return;
            }

            bool bIsExist = IsExist(programName);
            if (!bIsExist)
            {
                return;
            }

            var oRegistryKeyHandle = new RegistryKeyHandle();
            oRegistryKeyHandle.ReadStringValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_RUNONCE_KEY, programName, out exeFilePath);

            if (exeFilePath.Length > 0)
            {
                pExeFilePath = exeFilePath;
            }
        }

        /// <summary>
        /// Neither argument may be null. An empty name or path writes nothing, and no existence
        /// check is made before writing.
        /// </summary>
        public void Write(string programName, string exeFilePath)
        {
            if (programName.Length == 0)
            {
                return;
            }

            if (exeFilePath.Length == 0)
            {
                return;
            }

            var oRegistryKeyHandle = new RegistryKeyHandle();
            oRegistryKeyHandle.WriteStringValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_RUNONCE_KEY, programName, exeFilePath);
        }
    }
}
