/*
 * Declares integer command codes for CPU, memory and motherboard queries, and binds two MFCCPU.dll
 * exports that take these codes together with ANSI text buffers. The StringBuilder arguments are
 * marshaled as writable buffers, so a caller sets their capacity before the call and reads the
 * text back afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace Norrano.EasyFunctions.NativeAPI
{
	/// <summary>
	/// The codes skip values such as 5, 6 and 29, and CpuPort is -1, so callers pass the named
	/// members rather than counting positions.
	/// </summary>
	public enum CpuApiCommand
	{
		CpuPort = -1,
		ThreadCount = 0,
		CoreCount = 1,
		CodeName = 2,
		Technology = 3,
		Package = 4,
		BrandId = 7,
		Family = 8,
		Model = 9,
		Stepping = 10,
		ExtFamily = 11,
		ExtModel = 12,
		Revision = 13,
		Specification = 14,
		L1DataCache = 21,
		L1TraceCache = 22,
		L2Cache = 23,
		L3Cache = 24,
		CpuFrequency = 25,
		BclkFrequency = 26,
		BusFrequency = 27,
		Multipilier = 28,
		Instructions = 30,
		Name = 31,
		TDP = 36
	}

	public enum MemoryApiCommand
	{
		Initialize = 0,
		DimmCount = 1,
		DimmType = 2,
		DimmSize = 3,
		DimmMaxBandwidth = 4,
		DimmBrand = 5,
		DimmManufactureDate = 8,
		JDECSpeed = 58,
		XMP1Speed = 59,
		XMP2Speed = 60,
		Release = 999
	}

	public enum MotherboardApiCommand
	{
		Model = 2,
		BiosVersion = 16
	}

	public static class NativeCpuApi
	{
		/// <summary>
		/// GBFunc takes unsigned codes, so a CpuApiCommand has to be cast; under an unchecked cast,
		/// CpuPort's -1 arrives as 4294967295.
		/// </summary>
		[DllImport("MFCCPU.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, CharSet=CharSet.Ansi, EntryPoint="GBFunc")]
		public static extern IntPtr GBFunc(uint Var1, uint Var2, StringBuilder Param1, byte Param2);

		[DllImport("MFCCPU.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, CharSet=CharSet.Ansi, EntryPoint="GBFunc2")]
		public static extern int GBFunc2(int Var1, int Var2, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param1, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param2);
	}
}
