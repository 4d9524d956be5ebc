using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Norrano.NativeFunctions;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// 이 클래스는 YCC V2 버전을 지원하기 위해 만든 것입니다.
    /// </summary>
    /// <remarks></remarks>
    [Serializable]
    public class NativeYccV2Methods
    {
        #region public static methods
        /// <summary>
        /// Yccv2.dll이 사용 가능한지 확인합니다.
        /// </summary>
        /// <returns>사용 가능하면 true, 존재하지 않으면 false</returns>
        /// <remarks>
        /// 64비트 프로세스는 x64 폴더의 파일을, 32비트 프로세스는 현재 폴더의 파일을 찾아본다.
        /// </remarks>
        public static bool IsExist()
        {
            // Starts empty and always gets one of the two relative paths below.
            var dllPath = string.Empty;

            // A 64-bit process looks under the x64 subfolder, and a 32-bit process looks in the
            // current folder. The file names differ between the two branches.
            if (IntPtr.Size == 8)
            {
                // This is a relative path, so it resolves against the process working directory,
                // not the assembly folder. If the working directory changes, the result of this
                // check can change too.
                dllPath = @"x64\YccDrvv2.dll";
            }
            else
            {
                dllPath = @"yccV2.dll";
            }

            // This only checks that the file exists. It does not prove that the library loads or
            // that its driver is present.
            return System.IO.File.Exists(dllPath);
        }
        
        /// <summary>
        /// 물리 메모리의 주소를 논리적으로 매핑합니다.
        /// </summary>
        /// <param name="Address">논리적으로 매핑될 물리적인 메모리의 시작 주소</param>
        /// <param name="Length">매핑될 물리적인 메모리의 크기(4바이트 단위))</param>
        /// <returns>성공적으로 매핑되면 매핑된 메모리를 가리키는 논리주소를 리턴하고, <br />실패하면 IntPtr.Zero 를 리턴합니다.</returns>
        /// <remarks></remarks>
        public static IntPtr MapMem(uint Address, uint Length)
        {
            // Stays IntPtr.Zero only if the binding returns zero. Callers treat zero as a failed
            // mapping.
            IntPtr ret = IntPtr.Zero;
            if (IntPtr.Size == 8)
            {
                // The address and length are 32-bit here, so this path cannot reach physical
                // addresses at or above 4 GiB.
                ret = NativeYccV2X64Methods.MapMem(Address, Length);
            }
            else
            {
                ret = NativeYccV2X86Methods.MapMem(Address, Length);
            }

            return ret;
        }

        /// <summary>
        /// 논리 주소를 언맵합니다.
        /// </summary>
        /// <param name="ptr">MapMem 를 호출하여 리턴된 논리주소</param>
        /// <param name="Length">물리적인 메모리 매핑할 때 지정한 메모리 크기(4바이트 단위)</param>
        /// <remarks></remarks>
        public static void UnMapMem(IntPtr ptr, uint Length)
        {
            // Length should be the same value that was given to MapMem for this ptr. No check here
            // ties the two together.
            if (IntPtr.Size == 8)
            {
                NativeYccV2X64Methods.UnMapMem(ptr, Length);
            }
            else
            {
                NativeYccV2X86Methods.UnMapMem(ptr, Length);
            }
        }

        /// <summary>
        /// 물리 메모리의 주소를 논리적으로 매핑합니다.
        /// </summary>
        /// <param name="Address">논리적으로 매핑될 물리적인 메모리의 시작 주소</param>
        /// <param name="Length">매핑될 물리적인 메모리의 크기(바이트 단위))</param>
        /// <returns>성공적으로 매핑되면 매핑된 메모리를 가리키는 논리주소를 리턴하고, <br />실패하면 Int.Zero 를 리턴합니다.</returns>
        /// <remarks></remarks>
        [Obsolete("This method is obsolete. Call MapMem instead.", true)]
        public static IntPtr MapMemEx(UInt64 Address, UInt64 Length)
        {
            // The method is marked obsolete with error=true, so any code that calls it fails to
            // compile. Only reflection or existing binaries can still reach it.
            var ret = IntPtr.Zero;

            if (IntPtr.Size == 8)
            {
                // This passes 64-bit address and length values, unlike the 32-bit MapMem.
                ret = NativeYccV2X64Methods.MapMemEx(Address, Length);
            }
            else
            {
                ret = NativeYccV2X86Methods.MapMemEx(Address, Length);
            }

            return ret;
        }

        /// <summary>
        /// 논리 주소를 언맵합니다.
        /// </summary>
        /// <param name="ptr">MapMemEx 를 호출하여 리턴된 논리주소</param>
        /// <returns>성공하면 true, 실패하면 false를 리턴</returns>
        /// <remarks></remarks>
        [Obsolete("This method is obsolete. Call UnMapMem instead.", true)]
        public static bool UnMapMemEx(IntPtr ptr)
        {
            // Also marked obsolete with error=true. It pairs only with MapMemEx, not with MapMem.
            var ret = false;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.UnMapMemEx(ptr);
            }
            else
            {
                ret = NativeYccV2X86Methods.UnMapMemEx(ptr);
            }

            return ret;
        }

        /// <summary>
        /// 시스템 관리 모드(SMM: System Management Mode)에서의 32비트용 범용 레지스터
        /// 로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
        /// SMI 수행 후에 리턴(out) 되는 값(레지스터 값)이 포함됩니다.
        /// </summary>
        /// <param name="eax">32비트용 범용 레지스터: EAX</param>
        /// <param name="ebx">32비트용 범용 레지스터: EBX</param>
        /// <param name="ecx">32비트용 범용 레지스터: ECX</param>
        /// <param name="edx">32비트용 범용 레지스터: EDX</param>
        /// <param name="esi">32비트용 범용 레지스터: ESI</param>
        /// <param name="edi">32비트용 범용 레지스터: EDI</param>
        /// <param name="flag">레지스터 플레그 값</param>
        /// <returns>요청을 실행하면 true, 그렇지 않으면 false를 리턴</returns>
        /// <remarks></remarks>
        public static bool SMICmd(ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx, ref ulong esi, ref ulong edi, ref ulong flag)
        {
            // Unlike the first class, the registers are ulong here. The full 64-bit values go to
            // the native side and come back by ref.
            var ret = false;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }
            else
            {
                ret = NativeYccV2X86Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }

            return ret;
        }

        /// <summary>
        /// 64비트 OS에서 시스템 관리 모드(SMM: System Management Mode)에서의 64비트용 모델 특성 레지스터
        /// 로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
        /// </summary>
        /// <param name="eax">64비트용 범용 레지스터: RAX</param>
        /// <param name="ebx">64비트용 범용 레지스터: RBX</param>        
        /// <param name="ecx">64비트용 범용 레지스터: RCX</param>        
        /// <param name="edx">64비트용 범용 레지스터: RDX</param>        
        /// <param name="esi">64비트용 범용 레지스터: RSI</param>        
        /// <param name="edi">64비트용 범용 레지스터: RDI</param>        
        /// <param name="flag">64비트 64비트용 범용 레지스터: RFlags</param>        
        /// <returns>성공하면 true, 실패하면 false를 리턴</returns>
        public static bool SMICmd64(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx,
                    ref UInt64 edx, ref UInt64 esi, ref UInt64 edi,
                    ref UInt64 flag)
        {
            var ret = false;

            // The 64-bit SMI call is dispatched on process bitness as well, so a 32-bit process
            // still calls the x86 binding's SMICmd64.
            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.SMICmd64(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }
            else
            {
                ret = NativeYccV2X86Methods.SMICmd64(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }

            return ret;
        }

        /// <summary>
        /// 64비트 모델 특성 레지스터(MSR: Model Specific Register)에서 32비트 데이터를 읽습니다.<br />
        /// 64비트 레지스터에 읽은 값 중에 상위 32비트 값을 삭제합니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 읽을 MSR 레지스터를 선택합니다.</param><param name="data">지정한 MSR에서 읽은 64비트 값을 리턴합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 읽는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint ReadMSR(uint idx, out ulong data)
        {
            // Same pattern as in the first class: the result code is initialized first and then
            // replaced on both branches.
            uint ret = 0;
            data = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.ReadMSR(idx, out data);
            }
            else
            {
                ret = NativeYccV2X86Methods.ReadMSR(idx, out data);
            }

            return ret;
        }

        /// <summary>
        /// 64비트 모델 특성 레지스터(MSR: Model Specific Register)에서 64비트만큼의 데이터를 읽습니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 읽을 MSR 레지스터를 선택합니다.</param>
        /// <param name="data">지정한 MSR에서 읽은 64비트 값을 리턴합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 읽는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public unsafe static uint ReadMSR64(ulong idx, ref List<ulong> data)
        {
            // Starts at 1, which this method uses as its failure code on every early exit.
            uint ret = 1;
            IntPtr writeData = IntPtr.Zero;

            // A null list is rejected with 1 before any unmanaged memory is allocated.
            if (data == null)
            {
                return ret;
            }

            // The list is cleared first, so on failure the caller gets an empty list, never stale
            // values.
            if (data.Count > 0)
            {
                data.Clear();
            }

            try
            {
                // The buffer holds two ulongs, 16 bytes in all. The native side writes both halves
                // of the result into it.
                writeData = Marshal.AllocHGlobal(2 * sizeof(ulong));

                if (IntPtr.Size == 8)
                {
                    ret = NativeYccV2X64Methods.ReadMSR64(idx, writeData);
                }
                else
                {
                    ret = NativeYccV2X86Methods.ReadMSR64(idx, writeData);
                }

                // Only exactly 1 is treated as failure. Any other return code, including a
                // non-zero one, still leads to both values being read and added.
                if (ret == 1)
                {
                    return ret;
                }

                // An unsafe pointer is used so the two 8-byte slots can be read directly from the
                // unmanaged buffer.
                ulong* writedDataPointer = (ulong*)writeData.ToPointer();

                // After a successful read the list always holds exactly two entries, in buffer
                // order: slot 0 first, then slot 1.
                data.Add(writedDataPointer[0]);
                data.Add(writedDataPointer[1]);
            }
            catch
            {
                // Any managed exception, including a failed allocation, is reported as code 1.
                ret = 1;
            }
            finally
            {
                // The buffer is freed on every path, including the early return inside the try
                // block.
                if (writeData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(writeData);
                }
            }

            return ret;
        }


        /// <summary>
        /// 인자로 주어진 idx 에 해당하는 MSR 레지스터에 상위 32비트를 무시하고, data 값을 씁니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 쓸 MSR 레지스터를 선택합니다. <br /></param>
        /// <param name="data">지정한 MSR에 쓸 값을 지정합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 쓰는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint WriteMSR(uint idx, ref ulong data)
        {
            // Holds the native return code. By the documented contract 0 means success.
            uint ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.WriteMSR(idx, ref data);
            }
            else
            {
                ret = NativeYccV2X86Methods.WriteMSR(idx, ref data);
            }

            return ret;
        }

        /// <summary>
        /// 인자로 주어진 idx 에 해당하는 MSR 레지스터에 값을 씁니다.<br />
        /// 아무값도 입력되지 않으면, 64비트에 0을 설정합니다.<br />
        /// 하나의 값이 입력되면 64비트에 상위 32비트를 무시하고, 입력된 값을 넣습니다.<br />
        /// 두개의 값이 입력되면, 하위 64비그 입력된 첫번째 값을 넣습니다. 
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 쓸 MSR 레지스터를 선택합니다. <br /></param>
        /// <param name="data">
        /// 64비트에 입력될 데이타입니다.
        /// </param> 
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 쓰는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint WriteMSR64(ulong idx, List<ulong> data)
        {
            // 1 is the failure code for a list that is too long, a failed allocation, and any
            // exception.
            uint ret = 1;
            // This zero value is used to clear both slots before the caller's values are copied
            // in.
            ulong val = 0;
            int size = 0;
            IntPtr writeData = IntPtr.Zero;

            // Lists with more than two entries are rejected before allocation. A null list is not
            // checked, so it throws here, before the try block.
            if (data.Count > 2)
            {
                return ret;
            }

            try
            {
                // 8 bytes per slot, so the buffer is 16 bytes.
                size = sizeof(ulong);

                //Define the required bytes
                //allocate memory
                writeData = Marshal.AllocHGlobal(size * 2);

                // The buffer check happens before any copy is made into it.
                if (writeData == IntPtr.Zero)
                {
                    return ret;
                }


                // The 8 zero bytes that clear each slot.
                byte[] bval = BitConverter.GetBytes(val);

                // Copy the array to unmanaged memory.                  
                int offset = 0;
                // Clears slot 0, the low 8 bytes, so an empty list sends zeros.
                Marshal.Copy(bval, offset, writeData, size);

                // Copy the array to unmanaged memory.                  
                offset = size;
                // Clears slot 1, the high 8 bytes.
                Marshal.Copy(bval, 0, IntPtr.Add(writeData, offset), size);

                // One entry fills only slot 0, and slot 1 stays zero. Example: {0x10} sends 0x10
                // in the low slot and 0 in the high slot.
                if (data.Count == 2 || data.Count == 1)
                {
                    // BitConverter uses the machine byte order, which is little-endian on the x86
                    // and x64 processors this code targets.
                    bval = BitConverter.GetBytes(data[0]);

                    // Copy the array to unmanaged memory.                  
                    offset = 0;
                    Marshal.Copy(bval, offset, writeData, size);
                }

                // A second entry overwrites the zeroed slot 1 at byte offset 8.
                if (data.Count == 2)
                {
                    bval = BitConverter.GetBytes(data[1]);

                    // Copy the array to unmanaged memory.                  
                    offset = size;
                    Marshal.Copy(bval, 0, IntPtr.Add(writeData, offset), size);
                }

                if (IntPtr.Size == 8)
                {
                    // The 64-bit binding receives a pointer to the 16-byte buffer and its return
                    // code is passed straight back to the caller.
                    ret = NativeYccV2X64Methods.WriteMSR64(idx, writeData);
                }
                else
                {
                    ret = NativeYccV2X86Methods.WriteMSR64(idx, writeData);
                }

            }
            catch
            {
                // Any exception, whether from the copies or from the native call, is reported as
                // 1.
                ret = 1;
            }
            finally
            {
                // The buffer is freed on every path that allocated it.
                if (writeData != IntPtr.Zero)
                {
                    // free allocated memory
                    Marshal.FreeHGlobal(writeData);
                }
            }

            return ret;
        }

        /// <summary>
        /// 특수목적 명령을 사용하여 I/O 포트에 값을 출력(32비트 모드)합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">수행할 연산이 끝난 결과값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public static void gb_outp(UInt32 Port, byte DataValue)
        {
            // Dispatches the byte write by bitness and returns nothing.
            if (IntPtr.Size == 8)
            {
                NativeYccV2X64Methods.gb_outp(Port, DataValue);
            }
            else
            {
                NativeYccV2X86Methods.gb_outp(Port, DataValue);
            }
        }

        /// <summary>
        /// WORD를 I/O 포트에서 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">WORD 값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public static void gb_outpw(UInt32 Port, ushort DataValue)
        {
            if (IntPtr.Size == 8)
            {
                NativeYccV2X64Methods.gb_outpw(Port, DataValue);
            }
            else
            {
                NativeYccV2X86Methods.gb_outpw(Port, DataValue);
            }
        }

        /// <summary>
        /// I/O 포트에서 DWORD 값을 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">DWORD 값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public static void gb_outpd(UInt32 Port, uint DataValue)
        {
            // DataValue is a uint in this class, not the ulong used in the first class.
            if (IntPtr.Size == 8)
            {
                NativeYccV2X64Methods.gb_outpd(Port, DataValue);
            }
            else
            {
                NativeYccV2X86Methods.gb_outpd(Port, DataValue);
            }
        }

        /// <summary>
        /// 특수목적 명령을 사용하여 BYTE를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0~FFh)을 리턴</returns>
        /// <remarks></remarks>
        public static byte gb_inp(UInt32 Port)
        {
            // Starts at 0, and the native read replaces it.
            byte ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.gb_inp(Port);
            }
            else
            {
                ret = NativeYccV2X86Methods.gb_inp(Port);
            }

            return ret;
        }

        /// <summary>
        /// WORD를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0000~FFFFh)을 리턴</returns>
        /// <remarks></remarks>
        public static UInt16 gb_inpw(UInt32 Port)
        {
            // Starts at 0, and the native read replaces it.
            UInt16 ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.gb_inpw(Port);
            }
            else
            {
                ret = NativeYccV2X86Methods.gb_inpw(Port);
            }

            return ret;
        }


        /// <summary>
        /// DWORD 값을 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값</returns>
        /// <remarks></remarks>
        public static UInt32 gb_inpd(UInt32 Port)
        {
            // Starts at 0, and the native read replaces it.
            UInt32 ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.gb_inpd(Port);
            }
            else
            {
                ret = NativeYccV2X86Methods.gb_inpd(Port);
            }

            return ret;
        }

        /// <summary>
        /// 커널 공간에서 지정한 크기(Byte)만큼 물리 메모리를 할당합니다.
        /// </summary>
        /// <param name="dwSize">물리 메모리의 크기[바이트 단위]</param>
        /// <param name="kernelPageAddress">kernelPageAddress 할당된 물리 메모리에 대한 정보</param>
        /// <returns>실행 결과 코드를 리턴합니다. <br />성공할 경우 0을 리턴합니다.<br />물리메모리 할당이 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint YCC_Alloc_Kernel_PhysMem(uint dwSize, out YCCPageAddress kernelPageAddress)
        {
            // Holds the native status. By the documented contract 0 means success.
            uint ret = 0;
            IntPtr data = IntPtr.Zero;
            // The struct is zeroed before marshaling so the native side starts from a known
            // content.
            TPAGEADDR page;
            page.dwHandle = 0;
            page.pVoid = (IntPtr)0;
            // Stays null unless the native call completes and the buffer is read back.
            kernelPageAddress = null;

            try
            {
                // 메모리를 할당합니다.
                // Allocate the unmanaged memory.
                data = Marshal.AllocHGlobal(Marshal.SizeOf(page));

                // copy the struct to unmanaged memory.
                Marshal.StructureToPtr(page, data, false);

                if (IntPtr.Size == 8)
                {
                    // The native side fills the handle and address fields in place through this
                    // pointer.
                    ret = NativeYccV2X64Methods.YCC_Alloc_Kernel_PhysMem(dwSize, data);
                }
                else
                {
                    ret = NativeYccV2X86Methods.YCC_Alloc_Kernel_PhysMem(dwSize, data);
                }

                // Tests the local buffer pointer, not the return code. The page is read back
                // whatever status the native side returned.
                if (data == IntPtr.Zero)
                {
                    return ret;
                }

                // Copies the native result out before the buffer is freed in the finally block.
                page = (TPAGEADDR)Marshal.PtrToStructure(data, typeof(TPAGEADDR));

                // This handle is the one later given to YCC_Free_Kernel_PhysMem and
                // YCC_TranslateLinsToPhys.
                kernelPageAddress = new YCCPageAddress { dwHandle = page.dwHandle, pVoid = page.pVoid };
            }
            catch
            {
                // An exception sets the code to 0, and kernelPageAddress stays null in that case.
                ret = 0;
            }
            finally
            {
                // The marshal buffer is always freed. This does not release the kernel memory;
                // that needs YCC_Free_Kernel_PhysMem.
                if (data != IntPtr.Zero)
                {
                    // Free the unmanaged memory.  
                    Marshal.FreeHGlobal(data);
                }
            }

            return ret;
        }

        /// <summary>
        /// 이전에 할당한 물리 메모리를 해제합니다.
        /// </summary>
        /// <param name="dwHandle">물리 메모리를 할당받을 때 획득한 핸들 값</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />물리메모리 할당 해제가 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint YCC_Free_Kernel_PhysMem(ulong dwHandle)
        {
            // Holds the native status. By the documented contract 0 means success.
            uint ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccV2X64Methods.YCC_Free_Kernel_PhysMem(dwHandle);
            }
            else
            {
                ret = NativeYccV2X86Methods.YCC_Free_Kernel_PhysMem(dwHandle);
            }

            return ret;
        }

        /// <summary>
        /// 가상 메모리 주소를 물리 메모리 주소로 변환합니다.
        /// </summary>
        /// <param name="dwHandle">물리 메모리를 할당받을 때 획득한 핸들 값</param>
        /// <param name="pPhysAddr">pPhysAddr 핸들에 의해서 구해진 물리 메모리 시작 주소</param>
        /// <returns>성공할 경우 true를 리턴합니다. 실패할 경우 false를 리턴합니다.</returns>
        /// <remarks></remarks>
        public static bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // pPhysAddr is passed by ref, and the native side writes the physical start
                // address into it.
                ret = NativeYccV2X64Methods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);
            }
            else
            {
                ret = NativeYccV2X86Methods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);
            }

            return ret;
        }

        /// <summary>
        /// 논리 메모리 공간의 데이터를 물리 메모리 공간으로 복사합니다.
        /// </summary>
        /// <param name="dwSrc">논리 메모리 시작 주소</param>
        /// <param name="Dest">물리 메모리 시작 주소</param>
        /// <param name="size">복사하고자 하는 물리 메모리 크기[바이트 단위]</param>
        /// <returns>성공할 경우 true를 리턴합니다. 실패할 경우 false를 리턴합니다.</returns>
        /// <remarks></remarks>
        public static bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // dwSrc and Dest are passed as raw ulong values, with no validation of either.
                ret = NativeYccV2X64Methods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);
            }
            else
            {
                ret = NativeYccV2X86Methods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);
            }

            return ret;
        }

        /// <summary>
        /// 커널 공간을 통해 IO 포트에 값을 입력 또는 출력합니다.
        /// </summary> 
        /// <param name="port">입/출력하고자 하는 IO 포트 주소</param> 
        /// <param name="inData">설정 하고자 하는 출력 값</param> 
        /// <param name="outData">포트로부터 입력된 값</param> 
        /// <param name="op"> 연산 구분자 -> [0(입력) or 1(출력)]</param> 
        /// <param name="data_len">입력 또는 출력 포트 데이터 크기 [1(Byte), 2(WORD), 4(DWORD)]</param> 
        /// <returns>성공할 경우 true를 리턴합니다. 실패할 경우 false를 리턴합니다.</returns> 
        public static bool access_io_port(UInt16 port, uint inData, ref uint outData, UInt16 op, UInt16 data_len)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // The meaning of op and data_len is defined by the native side. The documented
                // values are op 0 for input and 1 for output, and data_len 1, 2 or 4.
                ret = NativeYccV2X64Methods.access_io_port(port, inData, ref outData, op, data_len);
            }
            else
            {
                ret = NativeYccV2X86Methods.access_io_port(port, inData, ref outData, op, data_len);
            }

            return ret;
        }
        #endregion
    }
}
