/*
 * Binds ycc.dll exports that map address ranges into the process, issue register-level commands,
 * read and write model-specific registers, and do port I/O at byte, word and dword width. Mapping
 * comes in two pairs whose types match: MapMem returns an IntPtr that UnMapMem takes, and MapMemEx
 * returns a ulong that UnMapMemEx takes. Each mapping is released through the counterpart of the
 * pair that created it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace Norrano.EasyFunctions.NativeAPI
{
	[Serializable]
	[SuppressUnmanagedCodeSecurity]
	public class NativeYccMethods
	{
		[NonSerialized]
		public const string ModuleName = "ycc.dll";

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="MapMem")]
		public static extern IntPtr MapMem(long Address, ulong Length);

		/// <summary>
		/// The pointer is passed by ref, so the module can rewrite the caller's variable when the
		/// call returns.
		/// </summary>
		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="UnMapMem")]
		public static extern bool UnMapMem(ref IntPtr ptr);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="MapMemEx")]
		public static extern ulong MapMemEx(long Address, ulong Length);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="UnMapMemEx")]
		public static extern bool UnMapMemEx(ulong ptr);

		/// <summary>
		/// All seven values are passed by ref, so each one is an input and, after the call, holds
		/// whatever the module wrote back; callers read the results from the same variables they
		/// loaded.
		/// </summary>
		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="SMICmd")]
		public static extern bool SMICmd(ref uint eax, ref uint ebx, ref uint ecx, ref uint edx, ref uint esi, ref uint edi, ref uint flag);

		/// <summary>
		/// ReadMSR returns a status code and delivers the 64-bit register contents through data;
		/// WriteMSR passes its 64-bit value by ref.
		/// </summary>
		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ReadMSR")]
		public static extern uint ReadMSR(uint idx, out ulong data);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="WriteMSR")]
		public static extern uint WriteMSR(uint idx, ref ulong data);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_outp")]
		public static extern void gb_outp(uint Port, byte DataValue);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_outpw")]
		public static extern void gb_outpw(uint Port, ushort DataValue);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_outpd")]
		public static extern void gb_outpd(uint Port, ulong DataValue);

		/// <summary>
		/// The readers return 8-, 16- and 32-bit values matching their inp, inpw and inpd names,
		/// and every port number is passed as uint.
		/// </summary>
		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_inp")]
		public static extern byte gb_inp(uint Port);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_inpw")]
		public static extern ushort gb_inpw(uint Port);

		[DllImport("ycc.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="gb_inpd")]
		public static extern uint gb_inpd(uint Port);
	}
}
