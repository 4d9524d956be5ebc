/*
 * Declares Win32 flag enums and kernel32 bindings that get and set process and thread
 * processor-affinity masks and that reserve, commit and free virtual memory. The enum values
 * mirror the Win32 MEM_ and PAGE_ constants, so members combine with | into a single argument.
 */
using System;
using System.Runtime.InteropServices;
namespace Norrano.EasyFunctions.NativeAPI
{
	[Serializable]
	public class NativeKernel32Api
	{
		/// <summary>
		/// COMMIT | RESERVE gives 0x3000, the usual pair for reserving and committing a range in
		/// one VirtualAlloc call.
		/// </summary>
		[Flags]
		public enum AllocationType : uint
		{
			COMMIT = 0x1000u,
			RESERVE = 0x2000u,
			RESET = 0x80000u,
			LARGE_PAGES = 0x20000000u,
			PHYSICAL = 0x400000u,
			TOP_DOWN = 0x100000u,
			WRITE_WATCH = 0x200000u
		}

		[Flags]
		public enum MemoryProtection : uint
		{
			EXECUTE = 16u,
			EXECUTE_READ = 32u,
			EXECUTE_READWRITE = 64u,
			EXECUTE_WRITECOPY = 128u,
			NOACCESS = 1u,
			READONLY = 2u,
			READWRITE = 4u,
			WRITECOPY = 8u,
			GUARD = 256u,
			NOCACHE = 512u,
			WRITECOMBINE = 1024u
		}

		[Flags]
		public enum FreeType
		{
			DECOMMIT = 16384,
			RELEASE = 32768
		}

		[NonSerialized]
		public const string ModuleName = "kernel32.dll";

		/// <summary>
		/// Only the two process-affinity bindings set SetLastError, so Marshal.GetLastWin32Error
		/// gives a meaningful result after them and not after the other calls.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true, EntryPoint="GetProcessAffinityMask")]
		public static extern bool GetProcessAffinityMask(IntPtr hProcess, out UIntPtr lpProcessAffinityMask, out UIntPtr lpSystemAffinityMask);

		/// <summary>
		/// Each mask bit stands for one logical processor, so 0x5 selects processors 0 and 2;
		/// UIntPtr gives the mask the width of a pointer.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true, EntryPoint="SetProcessAffinityMask")]
		public static extern bool SetProcessAffinityMask(IntPtr hProcess, UIntPtr dwProcessAffinityMask);

		[DllImport("kernel32.dll", EntryPoint="SetThreadAffinityMask")]
		public static extern UIntPtr SetThreadAffinityMask(IntPtr handle, UIntPtr mask);

		[DllImport("kernel32.dll", EntryPoint="GetCurrentThread")]
		public static extern IntPtr GetCurrentThread();

		[DllImport("kernel32.dll", EntryPoint="VirtualAlloc")]
		public static extern IntPtr VirtualAlloc(IntPtr lpAddress, UIntPtr dwSize, AllocationType flAllocationType, MemoryProtection flProtect);

		[DllImport("kernel32.dll", EntryPoint="VirtualFree")]
		public static extern bool VirtualFree(IntPtr lpAddress, UIntPtr dwSize, FreeType dwFreeType);
	}
}
