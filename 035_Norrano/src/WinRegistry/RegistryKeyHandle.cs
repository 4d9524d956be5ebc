using System;
using System.Linq;
using Microsoft.Win32;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// Every call reopens the hive's base key in View, so on 64-bit Windows Registry32 and
    /// Registry64 reach the redirected and native branches.
    /// </summary>
    public class RegistryKeyHandle
    {
        #region Constructors

        public RegistryKeyHandle()
        {
            // RegistryView.Default follows the process bitness, so a 32-bit process lands in the
            // redirected 32-bit branch.
            View = RegistryView.Default;
        }

        /// <summary>
        /// Create a registry key object with a reigstry view.
        /// </summary>
        /// <param name="view"></param>
        public RegistryKeyHandle(RegistryView view)
        {
            View = view;
        }


        #endregion

        #region Properties
        /// <summary>
        /// Get specified registry view.
        /// </summary>
        public RegistryView View
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Check if Value name is exist in a subkey.
        /// </summary>
        /// <param name="hKey"> Registry hive</param>
        /// <param name="subKey"> Subkey string in registry key hive.</param>
        /// <param name="valueName">Value name string in registry key hive subkey.</param>
        public bool IsValueNameExist(RegistryHive hKey, string subKey, string valueName)
        {
            bool isValueExist = false;

            // Empty names return false without touching the registry; a null name throws
            // NullReferenceException from Length.
            if (subKey.Length == 0)
            {
                return isValueExist;
            }

            if (valueName.Length == 0)
            {
                return isValueExist;
            }

            //Check if Value name is exist in the reigsry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                // Opened read-only; a missing subkey gives null rather than an exception.
                RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey);

                if (destinationSubKey == null)
                {
                    return isValueExist;
                }

                string[] valueNames = destinationSubKey.GetValueNames();
                if (valueNames.Count() > 0)
                {
                    foreach (string name in valueNames)
                    {
                        // Value names are matched case-insensitively, as the registry itself
                        // treats them.
                        if (string.Compare(name, valueName, true) == 0)
                        {
                            isValueExist = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return isValueExist;
        }

        /// <summary>
        /// Check if subkey is exist.
        /// </summary>
        public bool IsSubkeyExist(RegistryHive hKey, string subKey)
        {
            bool bIsSubkeyExist = false;

            if (subKey.Length == 0)
            {
                return bIsSubkeyExist;
            }

            //Check if Subkey is exist.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey);
                // A subkey that exists but cannot be read throws SecurityException from OpenSubKey
                // instead of reporting false.
                bIsSubkeyExist = (destinationSubKey == null) ? false : true;
            }
            catch (Exception)
            {
                throw;
            }

            return bIsSubkeyExist;
        }

        /// <summary>
        /// Delete a value in a registry subkey.
        /// </summary>
        public void DeleteValue(RegistryHive hKey, string subKey, string valueName)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            //Delete the value in the registry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                // CreateSubKey opens the key writable but also creates it when missing.
                // DeleteValue then throws ArgumentException when the value is absent.
                RegistryKey destinationSubKey = baseKey.CreateSubKey(subKey);

                destinationSubKey.DeleteValue(valueName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete a subkey in registry.
        /// </summary>
        public void DeleteSubKey(RegistryHive hKey, string subKey)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            //Delete the subkey tree in the registry key hive.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                // Removes the subkey with all its children; in .NET 4.0 a missing subkey throws
                // ArgumentException.
                baseKey.DeleteSubKeyTree(subKey);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create a subkey.
        /// </summary>
        public void CreateSubKey(RegistryHive hKey, string subKey)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            //Create the subkey in the registry key hive.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                // Missing intermediate keys are created too. An existing key is just opened, so
                // repeat calls change nothing.
                baseKey.CreateSubKey(subKey);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read string value from registry subkey.
        /// </summary>
        /// <param name="hKey"> Registry hive</param>
        /// <param name="subKey"> Subkey string in registry key hive.</param>
        /// <param name="valueName">Value name string in registry key hive subkey.</param>
        public void ReadStringValue(RegistryHive hKey, string subKey, string valueName, out string pValueText)
        {
            // Every early exit leaves the empty string, so a missing value and a stored empty
            // string look the same to callers.
            pValueText = string.Empty;

            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            //Check if Value name is exist in the reigsry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey);

                if (destinationSubKey == null)
                {
                    return;
                }

                bool isValueExist = false;

                string[] valueNames = destinationSubKey.GetValueNames();
                if (valueNames.Count() > 0)
                {
                    foreach (string name in valueNames)
                    {
                        if (string.Compare(name, valueName, true) == 0)
                        {
                            isValueExist = true;
                            break;
                        }
                    }
                }

                if (isValueExist == false)
                {
                    return;
                }

                // GetValue expands environment variables in expandable strings. A value of another
                // kind, such as a DWORD or multi-string, throws InvalidCastException.
                pValueText = (string)destinationSubKey.GetValue(valueName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write string value to registry subkey. If subkey is not exist, it will create subkey first.
        /// </summary>
        /// <param name="hKey"> Registry hive</param>
        /// <param name="subKey"> Subkey string in registry key hive.</param>
        /// <param name="valueName">Value name string in registry key hive subkey.</param>
        public void WriteStringValue(RegistryHive hKey, string subKey, string valueName, string valueText)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            //Write the value to the registry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                // Creates the subkey if missing and opens it writable. An existing value of any
                // kind is overwritten as a plain string.
                RegistryKey destinationSubKey = baseKey.CreateSubKey(subKey);

                destinationSubKey.SetValue(valueName, valueText, RegistryValueKind.String);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read dword value(Unsinged integer) from registry subkey.
        /// </summary>
        /// <param name="hKey"> Registry hive</param>
        /// <param name="subKey"> Subkey string in registry key hive.</param>
        /// <param name="valueName">Value name string in registry key hive subkey.</param>
        public void ReadDwordValue(RegistryHive hKey, string subKey, string valueName, out uint pDwordValue)
        {
            // Zero is left on every early exit, the same as a stored zero.
            pDwordValue = 0;

            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            //Check if Value name is exist in the reigsry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey);

                if (destinationSubKey == null)
                {
                    return;
                }

                bool isValueExist = false;

                string[] valueNames = destinationSubKey.GetValueNames();
                if (valueNames.Count() > 0)
                {
                    foreach (string name in valueNames)
                    {
                        if (string.Compare(name, valueName, true) == 0)
                        {
                            isValueExist = true;
                            break;
                        }
                    }
                }

                if (isValueExist == false)
                {
                    return;
                }

                // Goes through the text form, so a string value "12" reads as 12 and a non-numeric
                // string throws FormatException. A DWORD comes back as a signed int and its bits
                // are taken as unsigned, so -1 reads as 4294967295.
                object rawValue = destinationSubKey.GetValue(valueName, 0);
                pDwordValue = (rawValue is int) ? unchecked((uint)(int)rawValue) : UInt32.Parse(rawValue.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write dword value(Unsinged Integer) to registry subkey. If subkey is not exist, it will create subkey first.
        /// </summary>
        /// <param name="hKey"> Registry hive</param>
        /// <param name="subKey"> Subkey string in registry key hive.</param>
        /// <param name="valueName">Value name string in registry key hive subkey.</param>
        public void WriteDwordValue(RegistryHive hKey, string subKey, string valueName, uint dwordValue)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            //Write the value to the registry key hive subkey.
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
                RegistryKey destinationSubKey = baseKey.CreateSubKey(subKey);

                // Stored as REG_DWORD, replacing an existing value of any kind.
                destinationSubKey.SetValue(valueName, unchecked((int)dwordValue), RegistryValueKind.DWord);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the value names of a registry subkey; a missing subkey leaves the list empty.
        /// </summary>
        public void GetValueNames(RegistryHive hKey, string subKey, ref System.Collections.Generic.List<string> valueNames)
        {
            if (valueNames == null)
            {
                valueNames = new System.Collections.Generic.List<string>();
            }

            if (subKey.Length == 0)
            {
                return;
            }

            RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
            using (RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey))
            {
                if (destinationSubKey == null)
                {
                    return;
                }

                valueNames.AddRange(destinationSubKey.GetValueNames());
            }
        }

        /// <summary>
        /// Read a multi-string value (REG_MULTI_SZ) as one text, its lines joined by new lines.
        /// A missing value gives the empty string.
        /// </summary>
        public void ReadMultipleStringValue(RegistryHive hKey, string subKey, string valueName, out string data)
        {
            data = string.Empty;

            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
            using (RegistryKey destinationSubKey = baseKey.OpenSubKey(subKey))
            {
                string[] lines = destinationSubKey?.GetValue(valueName) as string[];
                if (lines != null)
                {
                    data = string.Join(Environment.NewLine, lines);
                }
            }
        }

        /// <summary>
        /// Write a text as a multi-string value (REG_MULTI_SZ), one line a string. If subkey is not exist, it will create subkey first.
        /// </summary>
        public void WriteMultipleStringValue(RegistryHive hKey, string subKey, string valueName, string data)
        {
            if (subKey.Length == 0)
            {
                return;
            }

            if (valueName.Length == 0)
            {
                return;
            }

            RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, View);
            using (RegistryKey destinationSubKey = baseKey.CreateSubKey(subKey))
            {
                string[] lines = (data ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                destinationSubKey.SetValue(valueName, lines, RegistryValueKind.MultiString);
            }
        }

        #endregion
    }
}
