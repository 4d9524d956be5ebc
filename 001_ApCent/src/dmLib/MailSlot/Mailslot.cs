using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace dmLib.MailSlot
{
    public class MsgNotifydEventArgs : EventArgs
    {
        public MsgNotifydEventArgs(string msg)
        {
            Msg = msg;
        }

        public string Msg { get; private set; }
    }

    internal static class MailslotNative
    {
        public const uint MAILSLOT_WAIT_FOREVER = 0xFFFFFFFF;
        public const uint GENERIC_WRITE = 0x40000000;
        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint OPEN_EXISTING = 3;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateMailslot(string lpName, uint nMaxMessageSize,
            uint lReadTimeout, IntPtr lpSecurityAttributes);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(SafeFileHandle hFile, byte[] lpBuffer, uint nNumberOfBytesToRead,
            out uint lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(SafeFileHandle hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite,
            out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);
    }

    /// <summary>
    /// Listens on a Windows mailslot (\\.\mailslot\name) on a background thread and raises
    /// MsgNotify with each message (UTF-16 text), on that thread.
    /// </summary>
    public class MailslotServer
    {
        private SafeFileHandle slot;
        private Thread listener;

        public string MailslotName { get; set; }

        public event EventHandler<MsgNotifydEventArgs> MsgNotify;

        public void StartListen()
        {
            slot = MailslotNative.CreateMailslot(MailslotName, 0, MailslotNative.MAILSLOT_WAIT_FOREVER, IntPtr.Zero);
            if (slot.IsInvalid)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            listener = new Thread(Listen) { IsBackground = true };
            listener.Start();
        }

        private void Listen()
        {
            byte[] buffer = new byte[4096];
            SafeFileHandle h = slot;
            while (h != null && !h.IsClosed)
            {
                uint read;
                if (!MailslotNative.ReadFile(h, buffer, (uint)buffer.Length, out read, IntPtr.Zero))
                {
                    return;
                }
                string msg = Encoding.Unicode.GetString(buffer, 0, (int)read).TrimEnd('\0');
                EventHandler<MsgNotifydEventArgs> handler = MsgNotify;
                if (handler != null)
                {
                    handler(this, new MsgNotifydEventArgs(msg));
                }
            }
        }

        public void CloseSlot()
        {
            if (slot != null)
            {
                slot.Dispose();
            }
        }
    }

    /// <summary>Writes UTF-16 text messages to another program's mailslot.</summary>
    public class MailslotClient
    {
        private SafeFileHandle slot;

        public string MailslotName { get; set; }

        public bool CreateSlot()
        {
            slot = MailslotNative.CreateFile(MailslotName, MailslotNative.GENERIC_WRITE, MailslotNative.FILE_SHARE_READ,
                IntPtr.Zero, MailslotNative.OPEN_EXISTING, 0, IntPtr.Zero);
            return !slot.IsInvalid;
        }

        public bool WriteMailslot(string msg)
        {
            if ((slot == null || slot.IsInvalid) && !CreateSlot())
            {
                return false;
            }
            byte[] data = Encoding.Unicode.GetBytes(msg);
            uint written;
            return MailslotNative.WriteFile(slot, data, (uint)data.Length, out written, IntPtr.Zero);
        }
    }
}
