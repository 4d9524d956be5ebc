using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Norrano.USB
{
    /// <summary>
    /// Raises DeviceAttached and DeviceRemoved when a USB device is plugged into or pulled from the
    /// computer: registers a window for the USB device interface notifications and watches its
    /// WM_DEVICECHANGE messages.
    /// </summary>
    public class UsbDetect : IDisposable
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 0x0005;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x0000;
        private static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        private readonly IntPtr m_hWnd;
        private HwndSource m_hwndSource;
        private IntPtr m_hNotification = IntPtr.Zero;

        public UsbDetect(IntPtr hWnd)
        {
            m_hWnd = hWnd;
        }

        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        public void Register()
        {
            if (m_hNotification != IntPtr.Zero)
            {
                return;
            }

            m_hwndSource = HwndSource.FromHwnd(m_hWnd);
            if (m_hwndSource != null)
            {
                m_hwndSource.AddHook(WndProc);
            }

            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE));
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = GUID_DEVINTERFACE_USB_DEVICE;

            IntPtr buffer = Marshal.AllocHGlobal(filter.dbcc_size);
            try
            {
                Marshal.StructureToPtr(filter, buffer, false);
                m_hNotification = RegisterDeviceNotification(m_hWnd, buffer, DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public void UnRegister()
        {
            if (m_hNotification != IntPtr.Zero)
            {
                UnregisterDeviceNotification(m_hNotification);
                m_hNotification = IntPtr.Zero;
            }

            if (m_hwndSource != null)
            {
                m_hwndSource.RemoveHook(WndProc);
                m_hwndSource = null;
            }
        }

        public void Dispose()
        {
            UnRegister();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                switch (wParam.ToInt32())
                {
                    case DBT_DEVICEARRIVAL:
                        DeviceAttached?.Invoke(this, EventArgs.Empty);
                        break;
                    case DBT_DEVICEREMOVECOMPLETE:
                        DeviceRemoved?.Invoke(this, EventArgs.Empty);
                        break;
                }
            }

            return IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
