using System;
using System.Runtime.InteropServices;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// The kernel page record YCC_Alloc_Kernel_PhysMem fills: the page handle and the address the
    /// page is mapped at in the process.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TPAGEADDR
    {
        public ulong dwHandle;

        public IntPtr pVoid;
    }
}
