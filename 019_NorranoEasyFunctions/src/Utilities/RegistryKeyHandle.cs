/*
 * Wraps registry access under one hive at a time: existence checks, value deletion, and reading
 * and writing string and DWORD values under a subkey path. Each method opens the hive's base key
 * in the default view and then the subkey. Readers use OpenSubKey and return quietly when the
 * subkey is missing, while writers use CreateSubKey, which creates the path if it is absent. An
 * empty subKey, or an empty valueName where one is taken, makes the method return early with its
 * default result. Registry exceptions are rethrown to the caller unchanged.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Security;
namespace Norrano.EasyFunctions.Utilities
{
	internal class RegistryKeyHandle
	{
		/// <summary>
		/// Returns true when the subkey exists and holds a value whose name matches valueName
		/// ignoring case, so Path finds a value stored as PATH; a null argument throws
		/// NullReferenceException at the Length check.
		/// </summary>
		public bool IsValueNameExist(RegistryHive hKey, string subKey, string valueName)
		{
			bool result = false;
			if (subKey.Length == 0)
			{
				return result;
			}
			if (valueName.Length == 0)
			{
				return result;
			}
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.OpenSubKey(subKey);
				if (registryKey2 == null)
				{
					return result;
				}
				string[] valueNames = registryKey2.GetValueNames();
				if (valueNames.Count<string>() != 0)
				{
					string[] array = valueNames;
					foreach (string text in array)
					{
						if (string.Compare(text, valueName, true) == 0)
						{
							result = true;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		/// <summary>
		/// The result shows only whether OpenSubKey found the path; missing read permission
		/// surfaces as an exception, not as false.
		/// </summary>
		public bool IsSubkeyExist(RegistryHive hKey, string subKey)
		{
			bool result = false;
			if (subKey.Length == 0)
			{
				return result;
			}
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.OpenSubKey(subKey);
				result = registryKey2 != null;
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		/// <summary>
		/// CreateSubKey opens or creates the path, so a missing subkey is created before deletion;
		/// RegistryKey.DeleteValue then throws ArgumentException when the value is absent.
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
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.CreateSubKey(subKey);
				registryKey2.DeleteValue(valueName);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// pValueText stays empty when the subkey or the value name is missing; the name is matched
		/// ignoring case before GetValue fetches the data.
		/// </summary>
		public void ReadStringValue(RegistryHive hKey, string subKey, string valueName, out string pValueText)
		{
			pValueText = string.Empty;
			if (subKey.Length == 0)
			{
				return;
			}
			if (valueName.Length == 0)
			{
				return;
			}
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.OpenSubKey(subKey);
				if (registryKey2 == null)
				{
					return;
				}
				bool flag = false;
				string[] valueNames = registryKey2.GetValueNames();
				if (valueNames.Count<string>() != 0)
				{
					string[] array = valueNames;
					foreach (string text in array)
					{
						if (string.Compare(text, valueName, true) == 0)
						{
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					return;
				}
				// The cast expects string data, so a DWORD stored under this name throws
				// InvalidCastException.
				pValueText = (string)registryKey2.GetValue(valueName);
			}
			catch (Exception)
			{
				throw;
			}
		}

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
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				// SetValue overwrites any existing value of that name, and its kind is replaced by
				// String.
				RegistryKey registryKey2 = registryKey.CreateSubKey(subKey);
				registryKey2.SetValue(valueName, valueText, RegistryValueKind.String);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// pDwordValue is set to 0 first, so each early return, whether for empty arguments, a
		/// missing subkey or a missing name, yields 0.
		/// </summary>
		public void ReadDwordValue(RegistryHive hKey, string subKey, string valueName, out uint pDwordValue)
		{
			pDwordValue = 0u;
			if (subKey.Length == 0)
			{
				return;
			}
			if (valueName.Length == 0)
			{
				return;
			}
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.OpenSubKey(subKey);
				if (registryKey2 == null)
				{
					return;
				}
				bool flag = false;
				string[] valueNames = registryKey2.GetValueNames();
				if (valueNames.Count<string>() != 0)
				{
					string[] array = valueNames;
					foreach (string text in array)
					{
						if (string.Compare(text, valueName, true) == 0)
						{
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					return;
				}
				// Parsing the text form accepts DWORD or numeric strings; a DWORD comes back as a
				// signed int and its bits are taken as unsigned, so -1 reads as 4294967295.
				object rawValue = registryKey2.GetValue(valueName, 0);
				// A string value 42 reaches uint.Parse and yields 42, while -5 or abc makes Parse
				// throw, and the exception propagates to the caller.
				pDwordValue = (rawValue is int) ? unchecked((uint)(int)rawValue) : uint.Parse(rawValue.ToString());
			}
			catch (Exception)
			{
				throw;
			}
		}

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
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Default);
				RegistryKey registryKey2 = registryKey.CreateSubKey(subKey);
				// The registry stores DWORD as int, so the value's bits are passed as int.
				registryKey2.SetValue(valueName, unchecked((int)dwordValue), RegistryValueKind.DWord);
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
