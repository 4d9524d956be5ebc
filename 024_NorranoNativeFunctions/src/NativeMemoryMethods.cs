/*
 * Declares two Cdecl entry points in the module named by ModuleName, passing StringBuilder buffers
 * that the native side fills, so callers must size them first.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.NativeFunctions
{
    public static class NativeMemoryMethods
    {
        /// <summary>
        /// Both imports read this constant, so changing its value retargets each of them.
        /// </summary>
        public const String ModuleName = "MFCSPD.dll";

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr GBFunc(int Var1, int Var2, StringBuilder Param1, byte intptr);

        /// <summary>
        /// Unlike GBFunc, this import sets CharSet.Ansi explicitly and takes a raw pointer and a
        /// second output buffer, rtnVal.
        /// </summary>
        [DllImport(ModuleName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int GBFunc1(uint Var1,uint Var2, StringBuilder Param1,IntPtr intptr,StringBuilder rtnVal);
        
        
    }
}
