/*
 * Binds five Cdecl exports of GPU_ATI.dll: an initializer, GPU and memory clock readers chosen by
 * an integer type, and two setters that each take one setting value. No handle crosses the
 * boundary, so the module keeps any per-device state itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace Norrano.EasyFunctions.NativeAPI
{
	[Serializable]
	[SuppressUnmanagedCodeSecurity]
	public class NativeATIAPIMethods
	{
		[NonSerialized]
		public const string ModuleName = "GPU_ATI.dll";

		[DllImport("GPU_ATI.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="InitializeApi_ATi")]
		public static extern bool InitializeApi_ATi();

		[DllImport("GPU_ATI.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetGpuClock_ATi")]
		public static extern int GetGpuClock_ATi(int type);

		[DllImport("GPU_ATI.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetMemoryClock_ATi")]
		public static extern int GetMemoryClock_ATi(int type);

		/// <summary>
		/// The two setters use entry point names without the suffix that the other three carry, so
		/// EntryPoint must match these exact names for the lookup to succeed.
		/// </summary>
		[DllImport("GPU_ATI.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyGpuClock")]
		public static extern bool ModifyGpuClock(int Setting_value);

		[DllImport("GPU_ATI.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyMemoryClock")]
		public static extern bool ModifyMemoryClock(int Setting_value);
	}
}
