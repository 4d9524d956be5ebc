using System;
using System.Runtime.InteropServices;

namespace Norrano.NativeFunctions
{
	internal static class StructTransform
	{
		/// <summary>
		/// Struct to bytes.
		/// </summary>
		/// <param name='structObj'>
		/// Struct object.
		/// </param>
		public static byte[] StructToBytes(object structObj)
		{
			// Size is the unmanaged marshaled layout, which can differ from the managed size; a
			// non-blittable or generic object makes SizeOf throw.
			int objSize = Marshal.SizeOf(structObj);
			IntPtr objPtr = Marshal.AllocHGlobal(objSize);
			try
			{
				// fDeleteOld is false because the buffer is freshly allocated and holds no prior
				// structure to release.
				Marshal.StructureToPtr(structObj, objPtr, false);
				byte[] byteArray = new byte[objSize];
				Marshal.Copy(objPtr, byteArray, 0, objSize);
				return byteArray;
			}
			finally
			{
				// Freed on every path, including a failed marshal, so no unmanaged memory leaks.
				Marshal.FreeHGlobal(objPtr);
			}
		}

		/// <summary>
		/// Bytes to struct.
		/// </summary>
		/// <param name='bytes'>
		/// Bytes.
		/// </param>
		/// <param name='strcutType'>
		/// Struct type.
		/// </param>
		public static object BytesToStruct(byte[] bytes, Type strcutType)
		{
			int objSize = Marshal.SizeOf(strcutType);
			IntPtr objPtr = Marshal.AllocHGlobal(objSize);
			try
			{
				// Copies exactly the struct size; an array shorter than that throws, and extra
				// trailing bytes are ignored.
				Marshal.Copy(bytes, 0, objPtr, objSize);
				return Marshal.PtrToStructure(objPtr, strcutType);
			}
			finally
			{
				Marshal.FreeHGlobal(objPtr);
			}
		}
	}
}
