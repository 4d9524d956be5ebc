using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Copies between marshalled structures and raw byte buffers for device command data.
    /// </summary>
    internal class CommonStructConverter
    {
        #region Method

        /// <summary>
        /// Byte To Struct
        /// </summary>
        /// <typeparam name="T">Template data type</typeparam>
        /// <param name="bytes">Byte Array</param>
        /// <returns>The struct data with byte array</returns>
        public static T Byte_To_Struct<T>(ref byte[] bytes) where T : struct
        {
            // The array is pinned so the garbage collector cannot move it while its address is
            // read.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T stuff = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            // The handle is not freed if PtrToStructure throws, which leaves the array pinned.
            handle.Free();
            return stuff;
        }


        /// <summary>
        /// Struct To Byte
        /// </summary>
        /// <typeparam name="T">Template data type</typeparam>
        /// <param name="data">Struct data</param>
        /// <returns>The byte array with struct data</returns>
        public static byte[] Struct_To_Byte<T>(T data) where T : struct
        {
            // The buffer size comes from the marshalled layout, which can differ from the managed
            // size.
            byte[] _ByteValue = new byte[Marshal.SizeOf(data)];
            GCHandle handle = GCHandle.Alloc(_ByteValue, GCHandleType.Pinned);
            try
            {
                IntPtr ptr = handle.AddrOfPinnedObject();
                // false means no old structure is freed at the target, which is correct for a
                // freshly zeroed array.
                Marshal.StructureToPtr(data, ptr, false);
            }
            finally
            {
                // Freed in finally so the buffer is unpinned even when marshalling fails.
                handle.Free();
            }
            return _ByteValue;
        }
        #endregion
    }
}
