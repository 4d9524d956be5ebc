/*
 * Declares two Cdecl entry points in MFCCPU.dll that write their results into StringBuilder
 * buffers the caller supplies, so each buffer needs enough capacity before the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.NativeFunctions
{
    public static class NativeCpuMethods
    {
        /// <summary>
        /// The IntPtr result comes back raw, and the marshaller does not free what it points to.
        /// </summary>
        [DllImport("MFCCPU.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GBFunc(uint Var1, uint Var2, StringBuilder  Param1, byte Param2);

        /// <summary>
        /// Both buffers are marshalled explicitly as ANSI char pointers.
        /// </summary>
        [DllImport("MFCCPU.dll", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GBFunc2(int Var1, int Var2, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param1, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Param2);
        
    }
}
