using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.NativeAPI
{
    // ====================== Kernel 32 native calls =============================== //
    
    [Serializable]
    public class NativeKernel32Api
    {
        /// <summary>
        /// Const fields are not instance data, so NonSerialized has no effect on serialisation
        /// here.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = "kernel32.dll";

        /// <summary>
        /// This function is used to retrieve the affinity mask
        /// </summary>
        /// <param name="hProcess"></param>
        /// <param name="lpProcessAffinityMask"></param>
        /// <param name="lpSystemAffinityMask"></param>
        /// <returns></returns>
        [DllImport(ModuleName, SetLastError = true)]
        public static extern bool GetProcessAffinityMask(IntPtr hProcess, out UIntPtr lpProcessAffinityMask, out UIntPtr lpSystemAffinityMask);
        
        /// <summary>
        /// This function is used to set the affinity mask
        /// </summary>
        /// <param name="hProcess"></param>
        /// <param name="dwProcessAffinityMask"></param>
        /// <returns></returns>

        [DllImport(ModuleName, SetLastError = true)]
        public static extern bool SetProcessAffinityMask(IntPtr hProcess, UIntPtr dwProcessAffinityMask);
        
        /// <summary>
        /// This function is used to set thread affinity mask 
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        [DllImport(ModuleName)]
        public static extern UIntPtr SetThreadAffinityMask(IntPtr handle, UIntPtr mask);


        /// <summary>
        /// This function is used to get the current thread
        /// </summary>
        /// <returns></returns>
        [DllImport(ModuleName)]
        public static extern IntPtr GetCurrentThread();

         /// <summary>
        /// This function is used to allocate memory
        /// </summary>
        /// <param name="lpAddress"></param>
        /// <param name="dwSize"></param>
        /// <param name="flAllocationType"></param>
        /// <param name="flProtect"></param>
        /// <returns></returns>
        [DllImport(ModuleName)]
        public static extern IntPtr VirtualAlloc(IntPtr lpAddress,
            UIntPtr dwSize, AllocationType flAllocationType, MemoryProtection flProtect);

        /// <summary>
        /// This function is used to release the allocated memory space
        /// </summary>
        /// <param name="lpAddress"></param>
        /// <param name="dwSize"></param>
        /// <param name="dwFreeType"></param>
        /// <returns></returns>
        [DllImport(ModuleName)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool VirtualFree(IntPtr lpAddress, UIntPtr dwSize, FreeType dwFreeType);

        /// <summary>
        /// Values match the Win32 MEM_ flags for VirtualAlloc; COMMIT and RESERVE are combined with
        /// | to reserve and commit in one call.
        /// </summary>
        [Flags]
        public enum AllocationType : uint
        {
            COMMIT = 0x1000,
            RESERVE = 0x2000,
            RESET = 0x80000,
            LARGE_PAGES = 0x20000000,
            PHYSICAL = 0x400000,
            TOP_DOWN = 0x100000,
            WRITE_WATCH = 0x200000
        }

        /// <summary>
        /// Values match the Win32 PAGE_ protection constants; GUARD, NOCACHE and WRITECOMBINE are
        /// modifiers combined with one base protection.
        /// </summary>
        [Flags]
        public enum MemoryProtection : uint
        {
            EXECUTE = 0x10,
            EXECUTE_READ = 0x20,
            EXECUTE_READWRITE = 0x40,
            EXECUTE_WRITECOPY = 0x80,
            NOACCESS = 0x01,
            READONLY = 0x02,
            READWRITE = 0x04,
            WRITECOPY = 0x08,
            GUARD = 0x100,
            NOCACHE = 0x200,
            WRITECOMBINE = 0x400,
        }

        /// <summary>
        /// Values match Win32 MEM_DECOMMIT and MEM_RELEASE; with RELEASE, Win32 requires dwSize to
        /// be zero and the address returned by VirtualAlloc.
        /// </summary>
        [Flags]
        public enum FreeType
        {
            DECOMMIT = 0x4000,
            RELEASE = 0x8000,
        }   
    }
}
