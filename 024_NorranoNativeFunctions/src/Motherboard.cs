using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.NativeFunctions
{
	public enum MotherboardMethodCommands
	{
		/// <summary>
		/// Get name and model.
		/// </summary>
		Model = 0x02,

		/// <summary>
		/// Get Bios version.
		/// </summary>
		BiosVersion = 0x10,
	}

	public static class NativeMotherboardMethods
	{
		/// <summary>
		/// Resolved at first call; a missing DLL throws DllNotFoundException then, not at load.
		/// </summary>
		public const string ModuleName = "MFCMB.dll";

		/// <summary>
		/// Cdecl with an exact export name; both buffers are marshaled as ANSI strings, so callers
		/// must give them enough capacity for output.
		/// </summary>
		[DllImport(
			ModuleName,
			CharSet = CharSet.Ansi,
			CallingConvention = CallingConvention.Cdecl,
			ExactSpelling = true)]
		public static extern System.IntPtr GBFunc(
			int Var1,
			int Var2,
			[MarshalAs(UnmanagedType.LPStr)] StringBuilder Param1,
			[MarshalAs(UnmanagedType.LPStr)] StringBuilder Param2);
	}
}
