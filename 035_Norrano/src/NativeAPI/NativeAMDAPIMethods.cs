/*
 * Declares cdecl entry points exported by GPU_AMD.dll. The DLL is loaded when one of them is first
 * called. ExactSpelling means each export name must match its method name exactly, with no A or W
 * suffix tried.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.NativeAPI
{
    [SuppressUnmanagedCodeSecurity]
    [Serializable]
    public class NativeAMDAPIMethods
    {
        [NonSerialized]
        public const string ModuleName = "GPU_AMD.dll";

        /// <summary>
        /// This function is used to initialize the AMD GPU API.
        /// </summary>
        /// <returns></returns>
        [DllImport(ModuleName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitializeApi_AMD();

        [DllImport(ModuleName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetGpuClock_AMD(int type);

        /// <summary>
        /// By default the bool result is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(ModuleName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ModifyGpuClock_AMD(int Setting_value);
    }
}
