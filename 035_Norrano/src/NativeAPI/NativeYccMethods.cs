/*
 * Declares P/Invoke entry points into the native ycc.dll module for low-level hardware access:
 * mapping a physical address range and releasing it, a register-based command call, reading and
 * writing model-specific registers, and port input and output at several widths. Every import uses
 * the Cdecl convention with ExactSpelling, so each declaration must match the native export's name
 * and argument layout exactly. MapMem returns an IntPtr that UnMapMem takes by reference, while
 * MapMemEx returns a ulong that UnMapMemEx takes by value. The class holds no state, and every
 * member is static.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Norrano.NativeAPI
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission stack walk on
    /// each call to these imports.
    /// </summary>
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public class NativeYccMethods
    {
        #region Module name

        /// <summary>
        /// One module name shared by every DllImport below, so the library is resolved from this
        /// single string.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = "ycc.dll";

        #endregion
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "MapMem")]
        public static extern IntPtr MapMem(long Address, ulong Length);

        /// <summary>
        /// The pointer is passed by reference, so the native side can overwrite the caller's
        /// variable.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "UnMapMem")]
        public static extern bool UnMapMem(ref IntPtr ptr);

        /// <summary>
        /// Returns the mapping as a 64-bit integer rather than IntPtr, so its width does not depend
        /// on process bitness.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "MapMemEx")]
        public static extern ulong MapMemEx(long Address, ulong Length);

        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "UnMapMemEx")]
        public static extern bool UnMapMemEx(ulong ptr);

        /// <summary>
        /// All seven values go by reference, so the native side can both read and change them, and
        /// callers read results from the same variables after the call.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "SMICmd")]
        public static extern bool SMICmd(ref uint eax, ref uint ebx, ref uint ecx, ref uint edx, ref uint esi, ref uint edi, ref uint flag);

        /// <summary>
        /// The register value comes back through the out parameter; the uint return value is
        /// separate from the data.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "ReadMSR")]
        public static extern uint ReadMSR(uint idx, out ulong data);

        /// <summary>
        /// The 64-bit value to write is passed by reference.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "WriteMSR")]
        public static extern uint WriteMSR(uint idx, ref ulong data);

        /// <summary>
        /// Port writes take the port number and the value to write, and return nothing.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outp")]
        public static extern void gb_outp(uint Port, byte DataValue);

        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outpw")]
        public static extern void gb_outpw(uint Port, ushort DataValue);

        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outpd")]
        public static extern void gb_outpd(uint Port, ulong DataValue);

        /// <summary>
        /// Port reads return the value read at byte, 16-bit and 32-bit width.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inp")]
        public static extern byte gb_inp(uint Port);

        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inpw")]
        public static extern ushort gb_inpw(uint Port);

        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inpd")]
        public static extern uint gb_inpd(uint Port);
    }
}
