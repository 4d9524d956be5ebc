/*
 * Binds the GBFunc export of MFCMB.dll, which takes two integer codes and two ANSI string buffers
 * and returns a native pointer.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Norrano.EasyFunctions.NativeAPI
{
	public class NativeMbApi
	{
		[DllImport("MFCMB.dll", CallingConvention=CallingConvention.Cdecl, ExactSpelling=true, CharSet=CharSet.Ansi)]
		public static extern System.IntPtr GBFunc(int Var1, int Var2, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Param1, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Param2);
	}
}
