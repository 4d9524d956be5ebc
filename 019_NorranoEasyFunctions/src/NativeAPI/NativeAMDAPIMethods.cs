/*
 * Binds three Cdecl exports of GPU_AMD.dll: an initializer that reports success, a clock reader
 * that takes an integer type selector, and a clock setter that reports success. ExactSpelling
 * makes the runtime look up each entry point by its exact name.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace Norrano.EasyFunctions.NativeAPI
{
	[Serializable]
	[SuppressUnmanagedCodeSecurity]
	public class NativeAMDAPIMethods
	{
		[NonSerialized]
		public const string ModuleName = "GPU_AMD.dll";

		[DllImport("GPU_AMD.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="InitializeApi_AMD")]
		public static extern bool InitializeApi_AMD();

		[DllImport("GPU_AMD.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetGpuClock_AMD")]
		public static extern int GetGpuClock_AMD(int type);

		[DllImport("GPU_AMD.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyGpuClock_AMD")]
		public static extern bool ModifyGpuClock_AMD(int Setting_value);
	}
}
