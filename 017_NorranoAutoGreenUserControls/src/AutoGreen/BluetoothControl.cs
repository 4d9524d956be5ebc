using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// The computer's Bluetooth radio (the dongle) and the devices it finds, through the Windows
    /// Bluetooth API (bthprops.cpl): Init looks for the radio and lists the devices (paired,
    /// remembered and those answering an inquiry of TimeoutMultiplier × 1.28 s); Authenticate
    /// pairs a device. The device the current user chose (AutoGreenConfig) is listed selected.
    /// </summary>
    public class BluetoothControl
    {
        /// <summary>
        /// The API's largest inquiry timeout multiplier.
        /// </summary>
        private const uint VAL_MAX_TIMEOUT_MULTIPLIER = 48;
        private const int MITM_PROTECTION_NOT_REQUIRED = 0;

        private readonly List<BluetoothDeviceInfo> m_deviceInfos = new List<BluetoothDeviceInfo>();

        public BluetoothControl()
        {
            TimeoutMultiplier = 3;
        }

        public uint TimeoutMultiplier { get; set; }

        /// <summary>
        /// Whether the last Init found a radio.
        /// </summary>
        public bool DongleExist { get; private set; }

        /// <summary>
        /// The number of devices the last Init found.
        /// </summary>
        public int DeviceCount
        {
            get { return m_deviceInfos.Count; }
        }

        public bool IsDongleExist()
        {
            IntPtr hRadio = FindRadio();
            if (hRadio == IntPtr.Zero)
            {
                return false;
            }

            CloseHandle(hRadio);
            return true;
        }

        public void Init()
        {
            m_deviceInfos.Clear();

            IntPtr hRadio = FindRadio();
            DongleExist = hRadio != IntPtr.Zero;
            if (!DongleExist)
            {
                return;
            }

            try
            {
                string chosenName = string.Empty;
                string chosenAddress = string.Empty;
                using (AutoGreenConfig config = new AutoGreenConfig())
                {
                    config.ReadBluetoothDeviceInfo(ref chosenName, ref chosenAddress);
                }

                BLUETOOTH_DEVICE_SEARCH_PARAMS searchParams = new BLUETOOTH_DEVICE_SEARCH_PARAMS();
                searchParams.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_SEARCH_PARAMS));
                searchParams.fReturnAuthenticated = true;
                searchParams.fReturnRemembered = true;
                searchParams.fReturnUnknown = true;
                searchParams.fReturnConnected = true;
                searchParams.fIssueInquiry = true;
                searchParams.cTimeoutMultiplier = (byte)Math.Min(TimeoutMultiplier, VAL_MAX_TIMEOUT_MULTIPLIER);
                searchParams.hRadio = hRadio;

                BLUETOOTH_DEVICE_INFO deviceInfo = NewDeviceInfo();
                IntPtr hFind = BluetoothFindFirstDevice(ref searchParams, ref deviceInfo);
                if (hFind == IntPtr.Zero)
                {
                    return;
                }

                try
                {
                    do
                    {
                        BluetoothDeviceInfo info = new BluetoothDeviceInfo(deviceInfo.szName, FormatAddress(deviceInfo.Address), deviceInfo.fAuthenticated);
                        if (string.Equals(info.Address, chosenAddress, StringComparison.OrdinalIgnoreCase))
                        {
                            info.IsSelected = true;
                            info.IsActive = true;
                        }

                        m_deviceInfos.Add(info);
                        deviceInfo = NewDeviceInfo();
                    }
                    while (BluetoothFindNextDevice(hFind, ref deviceInfo));
                }
                finally
                {
                    BluetoothFindDeviceClose(hFind);
                }
            }
            finally
            {
                CloseHandle(hRadio);
            }
        }

        public void GetDeviceInfos(ref List<BluetoothDeviceInfo> pDeviceInfos)
        {
            if (pDeviceInfos == null)
            {
                pDeviceInfos = new List<BluetoothDeviceInfo>();
            }

            pDeviceInfos.Clear();
            pDeviceInfos.AddRange(m_deviceInfos);
        }

        /// <summary>
        /// Pairs the device with this computer; throws Win32Exception when Windows refuses.
        /// </summary>
        public void Authenticate(BluetoothDeviceInfo info)
        {
            IntPtr hRadio = FindRadio();
            if (hRadio == IntPtr.Zero)
            {
                throw new InvalidOperationException("No Bluetooth radio.");
            }

            try
            {
                BLUETOOTH_DEVICE_INFO deviceInfo = NewDeviceInfo();
                deviceInfo.Address = ParseAddress(info.Address);
                deviceInfo.szName = info.Name;

                uint result = BluetoothAuthenticateDeviceEx(IntPtr.Zero, hRadio, ref deviceInfo, IntPtr.Zero, MITM_PROTECTION_NOT_REQUIRED);
                if (result != 0)
                {
                    throw new Win32Exception((int)result);
                }
            }
            finally
            {
                CloseHandle(hRadio);
            }
        }

        private static IntPtr FindRadio()
        {
            BLUETOOTH_FIND_RADIO_PARAMS radioParams = new BLUETOOTH_FIND_RADIO_PARAMS();
            radioParams.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_FIND_RADIO_PARAMS));

            IntPtr hRadio;
            IntPtr hFind = BluetoothFindFirstRadio(ref radioParams, out hRadio);
            if (hFind == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            BluetoothFindRadioClose(hFind);
            return hRadio;
        }

        private static BLUETOOTH_DEVICE_INFO NewDeviceInfo()
        {
            BLUETOOTH_DEVICE_INFO deviceInfo = new BLUETOOTH_DEVICE_INFO();
            deviceInfo.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_INFO));
            return deviceInfo;
        }

        /// <summary>
        /// 0x001122334455 gives "00:11:22:33:44:55".
        /// </summary>
        private static string FormatAddress(ulong address)
        {
            string[] bytes = new string[6];
            for (int i = 0; i < 6; i++)
            {
                bytes[5 - i] = ((address >> (8 * i)) & 0xFF).ToString("X2", CultureInfo.InvariantCulture);
            }

            return string.Join(":", bytes);
        }

        private static ulong ParseAddress(string address)
        {
            return ulong.Parse(address.Replace(":", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        #region Windows Bluetooth API
        [StructLayout(LayoutKind.Sequential)]
        private struct BLUETOOTH_FIND_RADIO_PARAMS
        {
            public uint dwSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct BLUETOOTH_DEVICE_SEARCH_PARAMS
        {
            public uint dwSize;
            [MarshalAs(UnmanagedType.Bool)] public bool fReturnAuthenticated;
            [MarshalAs(UnmanagedType.Bool)] public bool fReturnRemembered;
            [MarshalAs(UnmanagedType.Bool)] public bool fReturnUnknown;
            [MarshalAs(UnmanagedType.Bool)] public bool fReturnConnected;
            [MarshalAs(UnmanagedType.Bool)] public bool fIssueInquiry;
            public byte cTimeoutMultiplier;
            public IntPtr hRadio;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BLUETOOTH_DEVICE_INFO
        {
            public uint dwSize;
            public ulong Address;
            public uint ulClassofDevice;
            [MarshalAs(UnmanagedType.Bool)] public bool fConnected;
            [MarshalAs(UnmanagedType.Bool)] public bool fRemembered;
            [MarshalAs(UnmanagedType.Bool)] public bool fAuthenticated;
            public SYSTEMTIME stLastSeen;
            public SYSTEMTIME stLastUsed;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 248)] public string szName;
        }

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern IntPtr BluetoothFindFirstRadio(ref BLUETOOTH_FIND_RADIO_PARAMS pbtfrp, out IntPtr phRadio);

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern bool BluetoothFindRadioClose(IntPtr hFind);

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern IntPtr BluetoothFindFirstDevice(ref BLUETOOTH_DEVICE_SEARCH_PARAMS pbtsp, ref BLUETOOTH_DEVICE_INFO pbtdi);

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern bool BluetoothFindNextDevice(IntPtr hFind, ref BLUETOOTH_DEVICE_INFO pbtdi);

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern bool BluetoothFindDeviceClose(IntPtr hFind);

        [DllImport("bthprops.cpl", SetLastError = true)]
        private static extern uint BluetoothAuthenticateDeviceEx(IntPtr hwndParentIn, IntPtr hRadioIn, ref BLUETOOTH_DEVICE_INFO pbtdiInout, IntPtr pbtOobData, int authenticationRequirement);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
        #endregion
    }
}
