/*
 * Declares static entry points into one native library, each bound by its exact export name with
 * the Cdecl calling convention, so the native side must export undecorated cdecl functions
 * matching these signatures.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;



namespace Norrano.VeldeNo.Processor.Amd
{
    /// <summary>
    /// Encapsulation of the native AMD helper library IxtelioAmdCpuLib.dll
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [Serializable]
    public class NativeAmdCpuApi
    {
        [NonSerialized]        
        public const string ModuleName = @"AMD\AOD\IxtelioAmdCpuLib.dll";

        /// <summary>
        /// With no MarshalAs attribute, the bool result is marshaled as a 4-byte Win32 BOOL, so the
        /// native function must return a 32-bit int where any nonzero value means true.
        /// </summary>
        [DllImport(ModuleName, EntryPoint = "InitializeApi_AMD", ExactSpelling = true,
           CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitializeApi_AMD();

        [DllImport(ModuleName, EntryPoint = "GetGpuClock_AMD", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetGpuClock_AMD(int type);
        
		[DllImport(ModuleName, EntryPoint = "ModifyGpuClock_AMD", ExactSpelling = true,
           CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ModifyGpuClock_AMD(int Setting_value);


    }

}
