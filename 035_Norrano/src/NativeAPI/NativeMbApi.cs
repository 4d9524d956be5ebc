/*
 * Binds one cdecl export of MFCMB.dll. Both StringBuilder arguments are passed as writable ANSI
 * buffers, and the native pointer is returned unchanged.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Norrano.NativeAPI
{
    public class NativeMbApi
    {
        [DllImport("MFCMB.dll", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GBFunc(int Var1, int Var2, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param1, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param2);
    }
}
