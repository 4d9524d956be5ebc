/*
 * Binds two MFCSPD.dll exports that take integer codes and StringBuilder buffers; GBFunc1 also
 * takes a native pointer and a second buffer, named rtnVal.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Norrano.EasyFunctions.NativeAPI
{
	public class NativeMemoryApi
	{
		[DllImport("MFCSPD.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true)]
		public static extern System.IntPtr GBFunc(int Var1, int Var2, System.Text.StringBuilder Param1, byte intptr);

		[DllImport("MFCSPD.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, CharSet=CharSet.Ansi)]
		public static extern int GBFunc1(uint Var1, uint Var2, System.Text.StringBuilder Param1, System.IntPtr intptr, System.Text.StringBuilder rtnVal);
	}
}
