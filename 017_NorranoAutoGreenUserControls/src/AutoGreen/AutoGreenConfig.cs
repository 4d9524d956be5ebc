using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// Auto Green's settings, shared with the monitor process AutoGreenBG.exe through the registry
    /// key HKLM\SOFTWARE\Norrano\AutoGreen: the energy-saving mode, the Bluetooth scan settings,
    /// the flags, and per user (under Users\&lt;user name&gt;) the paired device. The logon user
    /// and password are the Windows auto-logon values (Winlogon DefaultUserName, DefaultPassword,
    /// AutoAdminLogon); running after logon is the current user's Run entry of AutoGreenBG.exe.
    /// </summary>
    public class AutoGreenConfig : IDisposable
    {
        private const string STR_REG_PROJECT_NAME = "AutoGreen";
        private const string STR_REG_USERS = "Users";
        private const string REG_VALUE_MODE = "Mode";
        private const string REG_VALUE_DEVICE_SCAN_TIME = "DeviceScanTime";
        private const string REG_VALUE_DEVICE_RESCAN_TIMES = "DeviceRescanTimes";
        private const string REG_VALUE_TIMEOUT_MULTIPLIER = "TimeoutMultiplier4RefreshScan";
        private const string REG_VALUE_REQUIRE_PASSWORD_ON_WAKEUP = "RequirePasswordOnWakeup";
        private const string REG_VALUE_DEVICE_NAME = "DeviceName";
        private const string REG_VALUE_DEVICE_ADDRESS = "DeviceAddress";

        private const string REG_SUBKEY_WINLOGON = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string REG_VALUE_DEFAULT_USER_NAME = "DefaultUserName";
        private const string REG_VALUE_DEFAULT_PASSWORD = "DefaultPassword";
        private const string REG_VALUE_AUTO_ADMIN_LOGON = "AutoAdminLogon";

        private const string REG_SUBKEY_RUN = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string REG_VALUE_RUN = "AutoGreenBG";
        private const string STR_AUTOGREENBG_EXE = "AutoGreenBG.exe";

        private readonly string m_subkey;

        public AutoGreenConfig()
        {
            m_subkey = RegistryNorranoKeyPath.Get(STR_REG_PROJECT_NAME, true);
            Refresh();
        }

        public EnergySavingModes Mode { get; private set; }

        /// <summary>
        /// Seconds of one scan for the paired device.
        /// </summary>
        public uint DeviceScanTime { get; private set; }

        /// <summary>
        /// Scans that must miss the device before the energy-saving mode is applied.
        /// </summary>
        public uint DeviceRescanTimes { get; private set; }

        /// <summary>
        /// Inquiry timeout multiplier of a refresh of the device list; 0 when not set.
        /// </summary>
        public uint TimeoutMultiplier4RefreshScan { get; private set; }

        /// <summary>
        /// Reads the settings again, e.g. after the monitor process changed the mode.
        /// </summary>
        public void Refresh()
        {
            Mode = (EnergySavingModes)ReadDword(REG_VALUE_MODE);
            DeviceScanTime = ReadDword(REG_VALUE_DEVICE_SCAN_TIME);
            DeviceRescanTimes = ReadDword(REG_VALUE_DEVICE_RESCAN_TIMES);
            TimeoutMultiplier4RefreshScan = ReadDword(REG_VALUE_TIMEOUT_MULTIPLIER);
        }

        public void WriteMode(EnergySavingModes mode)
        {
            WriteDword(REG_VALUE_MODE, (uint)mode);
            Mode = mode;
        }

        public void WriteDeviceScanTime(uint seconds)
        {
            WriteDword(REG_VALUE_DEVICE_SCAN_TIME, seconds);
            DeviceScanTime = seconds;
        }

        public void WriteDeviceRescanTimes(uint times)
        {
            WriteDword(REG_VALUE_DEVICE_RESCAN_TIMES, times);
            DeviceRescanTimes = times;
        }

        public bool IsEnableRequirePasswordOnWakeup()
        {
            return ReadDword(REG_VALUE_REQUIRE_PASSWORD_ON_WAKEUP) != 0;
        }

        public void EnableRequirePasswordOnWakeup(bool bEnable)
        {
            WriteDword(REG_VALUE_REQUIRE_PASSWORD_ON_WAKEUP, bEnable ? 1u : 0u);
        }

        public bool IsEnableRunAfterUserLogon()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_SUBKEY_RUN))
            {
                return key != null && key.GetValue(REG_VALUE_RUN) != null;
            }
        }

        /// <summary>
        /// Adds or removes the current user's Run entry that starts AutoGreenBG.exe, found beside
        /// this assembly, at logon.
        /// </summary>
        public void EnableRunAfterUserLogon(bool bEnable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_SUBKEY_RUN))
            {
                if (bEnable)
                {
                    string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), STR_AUTOGREENBG_EXE);
                    key.SetValue(REG_VALUE_RUN, "\"" + exePath + "\"", RegistryValueKind.String);
                }
                else
                {
                    key.DeleteValue(REG_VALUE_RUN, false);
                }
            }
        }

        public bool IsEnableAutoLogon()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_WINLOGON))
            {
                return key != null && string.Equals(key.GetValue(REG_VALUE_AUTO_ADMIN_LOGON) as string, "1");
            }
        }

        public void EnableAutoLogon(bool bEnable)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_WINLOGON))
            {
                key.SetValue(REG_VALUE_AUTO_ADMIN_LOGON, bEnable ? "1" : "0", RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Stores the user and password Windows logs on with automatically.
        /// </summary>
        public void WriteLogonConfig(string userName, string password)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_WINLOGON))
            {
                key.SetValue(REG_VALUE_DEFAULT_USER_NAME, userName ?? string.Empty, RegistryValueKind.String);
                key.SetValue(REG_VALUE_DEFAULT_PASSWORD, password ?? string.Empty, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// The stored logon password when it was stored for userName; else password is left as it is.
        /// </summary>
        public void ReadLogonConfig(string userName, ref string password)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_WINLOGON))
            {
                if (key == null)
                {
                    return;
                }

                if (!string.Equals(key.GetValue(REG_VALUE_DEFAULT_USER_NAME) as string, userName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                password = key.GetValue(REG_VALUE_DEFAULT_PASSWORD) as string ?? string.Empty;
            }
        }

        /// <summary>
        /// The Bluetooth device paired with the current user; name and address are left as they
        /// are when none is stored.
        /// </summary>
        public void ReadBluetoothDeviceInfo(ref string name, ref string address)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GetUserSubkey(Environment.UserName)))
            {
                if (key == null)
                {
                    return;
                }

                name = key.GetValue(REG_VALUE_DEVICE_NAME) as string ?? name;
                address = key.GetValue(REG_VALUE_DEVICE_ADDRESS) as string ?? address;
            }
        }

        public void WriteBluetoothDeviceInfo(string name, string address)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(GetUserSubkey(Environment.UserName)))
            {
                key.SetValue(REG_VALUE_DEVICE_NAME, name ?? string.Empty, RegistryValueKind.String);
                key.SetValue(REG_VALUE_DEVICE_ADDRESS, address ?? string.Empty, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Forgets the current user's device when it has this address.
        /// </summary>
        public void DeleteBluetoothDeviceInfo(string address)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GetUserSubkey(Environment.UserName), true))
            {
                if (key == null)
                {
                    return;
                }

                if (!string.Equals(key.GetValue(REG_VALUE_DEVICE_ADDRESS) as string, address, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                key.DeleteValue(REG_VALUE_DEVICE_NAME, false);
                key.DeleteValue(REG_VALUE_DEVICE_ADDRESS, false);
            }
        }

        public bool IsBluetoothDeviceInfoExist(string userName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GetUserSubkey(userName)))
            {
                return key != null
                    && !string.IsNullOrEmpty(key.GetValue(REG_VALUE_DEVICE_NAME) as string)
                    && !string.IsNullOrEmpty(key.GetValue(REG_VALUE_DEVICE_ADDRESS) as string);
            }
        }

        public void Dispose()
        {
        }

        private string GetUserSubkey(string userName)
        {
            return m_subkey + @"\" + STR_REG_USERS + @"\" + userName;
        }

        private uint ReadDword(string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(m_subkey))
            {
                object value = key?.GetValue(valueName);
                return value is int ? unchecked((uint)(int)value) : 0u;
            }
        }

        private void WriteDword(string valueName, uint value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(m_subkey))
            {
                key.SetValue(valueName, unchecked((int)value), RegistryValueKind.DWord);
            }
        }
    }
}
