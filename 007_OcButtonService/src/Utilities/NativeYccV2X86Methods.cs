/*
 * Declares cdecl imports from yccV2.dll, one plain and one 64-suffixed, each passing seven
 * register values by reference so the native code can read inputs and write results back.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OcButtonService.Utilities
{
	/// <summary>
	/// The native methods from yccv2.dll
	/// </summary>
	[Serializable]
	[SuppressUnmanagedCodeSecurity]
	public static class NativeYccV2X86Methods
	{
		[NonSerialized]
		public const string ModuleName = "yccV2.dll";

		/// <summary>
		/// ExactSpelling looks up this exact export name with no A or W suffix.
		/// </summary>
		[DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		public static extern bool SMICmd(
	                    ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx,
	                    ref ulong esi, ref ulong edi, ref ulong flag);

		[DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		public static extern bool SMICmd64(
	                    ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx,
	                    ref ulong esi, ref ulong edi, ref ulong flag);
	}
}
