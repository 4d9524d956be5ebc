/*
 * Binds two cdecl exports of MFCSPD.dll. GBFunc sets no CharSet, so its StringBuilder is
 * marshalled as ANSI by default. GBFunc1 states ANSI explicitly and returns an int.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Norrano.NativeAPI
{
    public class NativeMemoryApi
    {
        [DllImport("MFCSPD.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GBFunc(int Var1, int Var2, StringBuilder Param1, byte intptr);
        [DllImport("MFCSPD.dll", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GBFunc1(uint Var1, uint Var2, StringBuilder Param1, IntPtr intptr, StringBuilder rtnVal);
    }
}
