/*
 * Binds Cdecl exports of GPU_NV.dll that read and adjust GPU clock, memory clock, voltage and
 * power. InitializeApi hands back a GPU handle and a count, and every other call except UnLoadApi
 * takes that handle, so initialization must come first and unloading last.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace Norrano.EasyFunctions.NativeAPI
{
	[Serializable]
	[SuppressUnmanagedCodeSecurity]
	public class NativeNVAPIMethods
	{
		[NonSerialized]
		public const string ModuleName = "GPU_NV.dll";

		/// <summary>
		/// Both results are out parameters, so the caller receives them only when the call returns;
		/// hGpu must be kept for all the later calls.
		/// </summary>
		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="InitializeApi")]
		public static extern bool InitializeApi(out IntPtr hGpu, out int pCount);

		/// <summary>
		/// Each setter returns bool, so a rejected change shows up only in that returned value, not
		/// as an exception.
		/// </summary>
		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyGpuClock")]
		public static extern bool ModifyGpuClock(IntPtr hGpu, int delta);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyMemClock")]
		public static extern bool ModifyMemClock(IntPtr hGpu, int delta);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="ModifyGpuVol")]
		public static extern bool ModifyGpuVol(IntPtr hGpu, int delta);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="SetPowerCap")]
		public static extern bool SetPowerCap(IntPtr hGpu, int power);

		/// <summary>
		/// The four getters share one shape, the handle plus an integer type selector returning
		/// int, so a single wrapper method can serve all of them.
		/// </summary>
		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetGpuClock")]
		public static extern int GetGpuClock(IntPtr hGpu, int type);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetMemoryClock")]
		public static extern int GetMemoryClock(IntPtr hGpu, int type);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetGpuVoltage")]
		public static extern int GetGpuVoltage(IntPtr hGpu, int type);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="GetPowerInfo")]
		public static extern int GetPowerInfo(IntPtr hGpu, int type);

		[DllImport("GPU_NV.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, EntryPoint="UnLoadApi")]
		public static extern bool UnLoadApi();
	}
}
