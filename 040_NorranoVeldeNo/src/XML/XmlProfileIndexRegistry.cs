/*
 * Stores the current overclock profile index and file name as two values under
 * SOFTWARE\NORRANO\VeldeNo in the 32-bit view of HKEY_LOCAL_MACHINE. The constructor checks that
 * both value names exist and, if either is missing, writes both defaults: index 1 and
 * ocProfile1.xml. The public get and set methods pass straight to private helpers, and each helper
 * opens the base key and creates or opens the subkey on every call. Any registry error is rethrown
 * to the caller.
 */
using System;
using Microsoft.Win32;
using System.Linq;

namespace Norrano.VeldeNo.XML
{
    internal class XmlProfileIndexRegistry
    {
        const string REG_SUBKEY_VELDENO = @"SOFTWARE\NORRANO\VeldeNo";

        /// <summary>
        /// These exact value names are what reads and writes look for, so renaming them would make
        /// reads miss values already stored under the old names.
        /// </summary>
        const string STR_KEYNAME_OVERCLOCK_PROFILE_INDEX = @"ocProfieIndex";
        const string STR_KEYNAME_OVERCLOCK_PROFILE_NAME = @"ocProfieName";

        const int VAL_OC_IDX_START = 1;
        const string STR_OC_PROFILE_NAME = @"ocProfile1.xml";
  
        /// <summary>
        /// If only one of the two values exists, CreateIndexKey overwrites both, resetting a stored
        /// index or name to the defaults.
        /// </summary>
        public XmlProfileIndexRegistry() {

            if(IsKeyExist() == false) {
                CreateIndexKey();
            }

            return;
        }

        public void GetProfileIndexForOverclock(out int pProfileIndex, out string pProfileFileName) {

            try {
                RetrieveIndexKeyForOverclock(out pProfileIndex, out pProfileFileName);
            }
            catch (Exception) {
                throw;
            }

            return;
        }

        /// <summary>
        /// Writes both the index and the file name passed in.
        /// </summary>
        public void SetProfileIndexForOverclock(int newProfileIndex, string newProfileFileName) {

            try {
                UpdateIndexKeyForOverclock(newProfileIndex, newProfileFileName);
            }
            catch (Exception) {
                throw;
            }

            return;
        }

        private void CreateIndexKey() {

            RegistryKey localMachine_x64;
            RegistryKey target_subKey;

            string keyName = string.Empty;
            
            int profileIndex = 0;
            string profileName = string.Empty;

            try {

                // Registry32 selects the 32-bit registry view whatever the variable name says, so
                // on 64-bit Windows a 64-bit process lands in the redirected 32-bit location.
                localMachine_x64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // CreateSubKey opens the key if it already exists, leaving its other values alone.
                // Writing under HKEY_LOCAL_MACHINE needs administrator rights; without them this
                // throws and the exception is rethrown.
                target_subKey = localMachine_x64.CreateSubKey(REG_SUBKEY_VELDENO);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_INDEX;
                profileIndex = VAL_OC_IDX_START;
                // The index is stored as a DWord so that RetrieveIndexKeyForOverclock can unbox it
                // straight to int.
                target_subKey.SetValue(keyName, profileIndex, RegistryValueKind.DWord);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_NAME;
                profileName = STR_OC_PROFILE_NAME;
                target_subKey.SetValue(keyName, profileName, RegistryValueKind.String);
            }
            catch (Exception) {
                throw;
            }

            return;
        }

        private void UpdateIndexKeyForOverclock(int profileIndex, string profileFileName) {

            RegistryKey localMachine_x64;
            RegistryKey target_subKey;

            string keyName = string.Empty;
            
            int val_profileIndex = 0;

            try {

                localMachine_x64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                target_subKey = localMachine_x64.CreateSubKey(REG_SUBKEY_VELDENO);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_INDEX;
                val_profileIndex = profileIndex;
                target_subKey.SetValue(keyName, val_profileIndex, RegistryValueKind.DWord);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_NAME;
                // The file name is written as given. RegistryKey.SetValue throws
                // ArgumentNullException if it is null.
                target_subKey.SetValue(keyName, profileFileName, RegistryValueKind.String);

            }
            catch (Exception) {
                throw;
            }

            return;
        }

        private void RetrieveIndexKeyForOverclock(out int pProfileIndex, out string pProfileFileName) {

            RegistryKey localMachine_x64;
            RegistryKey target_subKey;

            string keyName = string.Empty;

            int profileIndex = 0;
            string profileName = string.Empty;

            try {

                localMachine_x64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // CreateSubKey is used even for reading, so reading also needs write access and
                // creates the key if it is absent.
                target_subKey = localMachine_x64.CreateSubKey(REG_SUBKEY_VELDENO);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_INDEX;
                // The (int) cast unboxes the value. It throws NullReferenceException when the
                // value is missing and InvalidCastException when it is stored as another kind,
                // such as a string.
                profileIndex = (int)target_subKey.GetValue(keyName);

                keyName = STR_KEYNAME_OVERCLOCK_PROFILE_NAME;
                // Unlike the index, a missing name gives null rather than an exception.
                profileName = (string)target_subKey.GetValue(keyName);

                pProfileIndex = profileIndex;
                pProfileFileName = profileName;
            }
            catch (Exception) {
                throw;
            }

            return;
        }

        /// <summary>
        /// True only when both value names exist; the check stops at the first one that is missing.
        /// </summary>
        private bool IsKeyExist() {

            bool isExist = false;

            isExist = IsKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_INDEX);
            if (isExist == false) {
                return isExist;
            }

            isExist = IsKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_NAME);
            if (isExist == false) {
                return isExist;
            }

            return isExist;
        }

        /// <summary>
        /// An empty name throws ArgumentException before any registry access. Otherwise the method
        /// scans the subkey's value names for a match.
        /// </summary>
        private bool IsKeyExist(string keyName) {

            RegistryKey localMachine_x64;
            RegistryKey target_subKey;

            string compareKey = string.Empty;

            bool isFind = false;

            if (keyName.Length == 0) {
                throw new ArgumentException();
            }

            try {

                localMachine_x64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                target_subKey = localMachine_x64.CreateSubKey(REG_SUBKEY_VELDENO);

                compareKey = keyName;

                string[] arr_keyName = target_subKey.GetValueNames();

                if (arr_keyName.Count() > 0) {

                    foreach (string xName in arr_keyName) {
                        // ignoreCase is true, so a stored name written entirely in capitals still
                        // counts as a match.
                        if (string.Compare(xName, compareKey, true) == 0) {
                            isFind = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception) {
                throw;
            }


            return isFind;
        }
    }
}
