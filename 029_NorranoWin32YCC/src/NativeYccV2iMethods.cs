using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Norrano.NativeFunctions;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// Provides method calling to the native YCC dll library(YCC.dll).<br />
    /// This class support YCC V2 version dll library.
    /// </summary>
    [Serializable]
    public class NativeYccV2iMethods : INativeYccMethods
    {
        #region private static fields

        /// <summary>
        /// singleton instance
        /// </summary>
        private static NativeYccV2iMethods m_instance;

        #endregion

        #region constructors

        /// <summary>
        /// 이 클래스의 기본 생성자
        /// </summary>
        public NativeYccV2iMethods()
        {
            // Fixed at construction. The property is still settable by any caller afterwards.
            this.DllVersion = NativeYccVersion.Version2;
        }

        #endregion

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
            var dllPath = string.Empty;

            // These paths must stay in step with the paths in NativeYccV2Methods.IsExist.
            if (IntPtr.Size == 8)
            {
                // This is a relative path, so the result depends on the working directory.
                dllPath = @"x64\YccDrvv2.dll";
            }
            else
            {
                dllPath = @"yccV2.dll";
            }

            return File.Exists(dllPath);
        }

        #endregion

        #region public static properties

        /// <summary>
        /// 이 클래스의 싱글톤 오브젝트를 설정 또는 취득한다.
        /// </summary>
        public static NativeYccV2iMethods Instance
        {
            get
            {
                // Lazy singleton creation with no lock, so concurrent first access can create more
                // than one instance.
                return m_instance ?? (m_instance = new NativeYccV2iMethods());
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// YccV2dll 버전을 리턴
        /// </summary>
        /// <remarks></remarks>
        public NativeYccVersion DllVersion
        {
            get;
            set;
        }

        #endregion

        #region public methods

        /// <summary>
        /// 물리 메모리의 주소를 논리적으로 매핑합니다.
        /// </summary>
        /// <param name="Address">논리적으로 매핑될 물리적인 메모리의 시작 주소</param>
        /// <param name="Length">매핑될 물리적인 메모리의 크기(바이트 단위))</param>
        /// <returns>성공적으로 매핑되면 매핑된 메모리를 가리키는 논리주소를 리턴하고, <br />실패하면 Int.Zero 를 리턴합니다.</returns>
        /// <remarks></remarks>
        public IntPtr MapMem(uint Address, uint Length)
        {
            IntPtr ret = IntPtr.Zero;

            if (IntPtr.Size == 8)
            {
                // Address and Length are 32-bit, so this cannot map physical addresses above 4
                // GiB.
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
        /// <param name="Length">물리적인 메모리 매핑할 때 지정한 메모리 크기(바이트 단위)</param>        
        public void UnMapMem(IntPtr ptr, uint Length)
        {
            // The ptr and Length values must come from the matching MapMem call.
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
        /// 시스템 관리 모드(SMM: System Management Mode)로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
        /// SMI 수행 후에 리턴(out) 되는 값(레지스터 값)이 포함됩니다.
        /// </summary>
        /// <param name="eax">32비트용 범용 레지스터: EAX</param><param name="ebx">32비트용 범용 레지스터: EBX</param><param name="ecx">32비트용 범용 레지스터: ECX</param><param name="edx">32비트용 범용 레지스터: EDX</param><param name="esi">32비트용 범용 레지스터: ESI</param><param name="edi">32비트용 범용 레지스터: EDI</param><param name="flag">레지스터 플레그 값</param>
        /// <returns>요청을 실행하면 true, 그렇지 않으면 false를 리턴</returns>
        /// <remarks></remarks>
        public bool SMICmd(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx,
                            ref UInt64 edx, ref UInt64 esi, ref UInt64 edi,
                            ref UInt64 flag)
        {
            var ret = false;

            if (IntPtr.Size == 8)
            {
                // Dispatches the 64-bit register set to the SMICmd binding of the running bitness.
                ret = NativeYccV2X64Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }
            else
            {
                ret = NativeYccV2X86Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }

            return ret;
        }

        /// <summary>
        /// 64비트 OS에서 시스템 관리 모드(SMM: System Management Mode)로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
        /// </summary>
        /// <param name="eax">64비트용 범용 레지스터: RAX</param>
        /// <param name="ebx">64비트용 범용 레지스터: RBX</param>        
        /// <param name="ecx">64비트용 범용 레지스터: RCX</param>        
        /// <param name="edx">64비트용 범용 레지스터: RDX</param>        
        /// <param name="esi">64비트용 범용 레지스터: RSI</param>        
        /// <param name="edi">64비트용 범용 레지스터: RDI</param>        
        /// <param name="flag">64비트 64비트용 범용 레지스터: RFlags</param>        
        /// <returns>성공하면 true, 실패하면 false를 리턴</returns>
        public bool SMICmd64(ref ulong eax, ref ulong ebx, ref ulong ecx,
                    ref ulong edx, ref ulong esi, ref ulong edi,
                    ref ulong flag)
        {
            var ret = false;

            if (IntPtr.Size == 8)
            {
                // The registers are passed by ref, and their values after the call come from the
                // native side.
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
        public uint ReadMSR(uint idx, out ulong data)
        {
            uint ret = 0;
            // Assigned before the call so the out parameter is always set.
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
        /// 64비트 모델 특성 레지스터(MSR: Model Specific Register)에서 64비트 데이터를 읽습니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 읽을 MSR 레지스터를 선택합니다.</param>
        /// <param name="data">지정한 MSR에서 읽은 64비트 값을 리턴합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 읽는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public unsafe uint ReadMSR64(ulong idx, ref List<ulong> data)
        {
            // 1 is the failure code on every early exit and on any exception.
            var ret = (uint)1;
            IntPtr writeData = IntPtr.Zero;

            // A null list is rejected before any allocation.
            if (data == null)
            {
                return ret;
            }

            // The list is cleared so that a failed call leaves it empty.
            if (data.Count > 0)
            {
                data.Clear();
            }

            try
            {
                // The buffer holds two ulongs, 16 bytes in all, for the low and high result slots.
                writeData = Marshal.AllocHGlobal(2 * sizeof(ulong));

                if (IntPtr.Size == 8)
                {
                    ret = NativeYccV2X64Methods.ReadMSR64(idx, writeData);
                }
                else
                {
                    ret = NativeYccV2X86Methods.ReadMSR64(idx, writeData);
                }

                // Only exactly 1 counts as failure. Other codes still read both slots.
                if (ret == 1)
                {
                    return ret;
                }

                ulong* writedDataPointer = (ulong*)writeData.ToPointer();

                // After a successful read the list holds two entries: slot 0 first, then slot 1.
                data.Add(writedDataPointer[0]);
                data.Add(writedDataPointer[1]);
            }
            catch
            {
                // Any exception, including a failed allocation, is reported as 1.
                ret = 1;
            }
            finally
            {
                // The buffer is freed on every path, including the early return.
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
        public uint WriteMSR(uint idx, ref ulong data)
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
        /// <param name="data">64비트에 입력될 데이타입니다.</param> 
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 쓰는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public uint WriteMSR64(ulong idx, List<ulong> data)
        {
            // 1 is the failure code for a list that is too long, a failed allocation, and any
            // exception.
            uint ret = 1;
            ulong val = 0;
            int size = 0;
            IntPtr writeData = IntPtr.Zero;

            // Lists with more than two entries are rejected. A null list throws before the try
            // block.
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

                if (writeData == IntPtr.Zero)
                {
                    return ret;
                }


                // The 8 zero bytes that clear each slot before the caller's values are copied.
                byte[] bval = BitConverter.GetBytes(val);

                // Copy the array to unmanaged memory.                  
                int offset = 0;
                // Clears slot 0, so an empty list writes zeros.
                Marshal.Copy(bval, offset, writeData, size);

                // Copy the array to unmanaged memory.                  
                offset = size;
                // Clears slot 1 at byte offset 8.
                Marshal.Copy(bval, 0, IntPtr.Add(writeData, offset), size);

                // One entry fills only slot 0. Example: {0x10} sends low = 0x10 and high = 0.
                if (data.Count == 2 || data.Count == 1)
                {
                    bval = BitConverter.GetBytes(data[0]);

                    // Copy the array to unmanaged memory.                  
                    offset = 0;
                    Marshal.Copy(bval, offset, writeData, size);
                }

                // A second entry fills slot 1 and overwrites the zeros.
                if (data.Count == 2)
                {
                    bval = BitConverter.GetBytes(data[1]);

                    // Copy the array to unmanaged memory.                  
                    offset = size;
                    Marshal.Copy(bval, 0, IntPtr.Add(writeData, offset), size);
                }

                if (IntPtr.Size == 8)
                {
                    // Passes a pointer to the 16-byte buffer, and the native return code is passed
                    // back unchanged.
                    ret = NativeYccV2X64Methods.WriteMSR64(idx, writeData);
                }
                else
                {
                    ret = NativeYccV2X86Methods.WriteMSR64(idx, writeData);
                }

            }
            catch
            {
                // Any exception is reported as 1.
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

        #region Port I/O

        /// <summary>
        /// 특수목적 명령을 사용하여 I/O 포트에 값을 출력(32비트 모드)합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">수행할 연산이 끝난 결과값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public void gb_outp(UInt32 Port, Byte DataValue)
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
        public void gb_outpw(UInt32 Port, UInt16 DataValue)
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
        public void gb_outpd(UInt32 Port, uint DataValue)
        {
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
        public Byte gb_inp(UInt32 Port)
        {
            // Starts at 0, and the native read replaces it.
            Byte ret = 0;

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
        public UInt16 gb_inpw(UInt32 Port)
        {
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
        public UInt32 gb_inpd(UInt32 Port)
        {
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

        #endregion

        #region Advanced methods - SMU

        /// <summary>
        /// 커널 공간에서 물리 메모리(RAM)을 할당합니다.
        /// </summary>
        /// <param name="dwSize">Kernel page 크기를 바이트 수만큼 할당합니다.</param>
        /// <param name="kernelPageAddress">할당한 커널 페이지(Kernel page) 정보를 획득합니다.</param>
        /// <returns>
        /// <para>ERROR_NOT_ENOUGH_MEMORY (8):  
        ///     지정한 크기보다 할당하여 사용할 수 있는 물리 메모리가 부족할 때 발생.
        /// </para>
        /// <para>
        /// 오류가 발생하면, kernelPageAddress에는 쓰레기 값이 그대로 있습니다.
        /// 이 함수가 실패하면, 더 이상의 처리는 의미가 없습니다.
        /// 이 함수가 성공적으로 리턴하면 handle 과 Address 는 유효한 값을 갖습니다.
        /// </para>
        /// </returns>
        public uint YCC_Alloc_Kernel_PhysMem(uint dwSize, out YCCPageAddress kernelPageAddress)
        {
            // Holds the native status. The remarks above list 8 as the out-of-memory code.
            uint ret = 0;
            IntPtr data = IntPtr.Zero;
            // The struct is zeroed so the native side starts from known content.
            TPAGEADDR page;
            page.dwHandle = 0;
            page.pVoid = (IntPtr)0;
            // Stays null on an exception or before the buffer is read back.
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
                    // The native side fills the handle and the address through this pointer.
                    ret = NativeYccV2X64Methods.YCC_Alloc_Kernel_PhysMem(dwSize, data);
                }
                else
                {
                    ret = NativeYccV2X86Methods.YCC_Alloc_Kernel_PhysMem(dwSize, data);
                }

                // Tests the local buffer, not the return code, so the page is read back whatever
                // the status is.
                if (data == IntPtr.Zero)
                {
                    return ret;
                }

                // Copies the result out before the finally block frees the buffer.
                page = (TPAGEADDR)Marshal.PtrToStructure(data, typeof(TPAGEADDR));

                // This handle is the value later given to the free and translate calls.
                kernelPageAddress = new YCCPageAddress { dwHandle = page.dwHandle, pVoid = page.pVoid };
            }
            catch
            {
                // An exception sets the code to 0, and kernelPageAddress stays null.
                ret = 0;
            }
            finally
            {
                // Frees only the marshal buffer. The kernel memory stays allocated until
                // YCC_Free_Kernel_PhysMem is called.
                if (data != IntPtr.Zero)
                {
                    // Free the unmanaged memory.  
                    Marshal.FreeHGlobal(data);
                }
            }

            return ret;
        }

        /// <summary>
        /// 이전에 할당받은 물리 메모리를 해제합니다.
        /// </summary>
        /// <param name="dwHandle">커널 페이지(Kernel page) 핸들 정보</param>
        /// <returns>
        /// <para>ERROR_INVALID_HANDLE (6):
        ///     유효하지 않은 커널 페이지(Kernel page) 핸들 값을 인자로 지정할 때 발생.
        /// </para>
        /// </returns>
        public uint YCC_Free_Kernel_PhysMem(ulong dwHandle)
        {
            // Holds the native status. The remarks above list 6 for an invalid handle.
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
        /// 커널 페이지 핸들을 가상 메모리에 대한 물리 주소를 획득합니다.
        /// </summary>
        /// <param name="dwHandle">Kernel page 핸들</param>
        /// <param name="pPhysAddr">물리 주소</param>
        /// <returns>
        /// <para>GB_API_TRUE: 
        ///     성공.
        /// </para>
        /// <para>GB_API_FALSE: 
        ///     실패.
        /// </para>
        /// </returns>
        public bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // The native side writes the physical start address into pPhysAddr by ref.
                ret = NativeYccV2X64Methods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);
            }
            else
            {
                ret = NativeYccV2X86Methods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);
            }

            return ret;
        }

        /// <summary>
        /// 논리 메모리 데이터를 물리 메모리로 복사합니다.
        /// </summary>
        /// <param name="dwSrc">논리 메모리 주소</param>
        /// <param name="Dest">물리 메모리</param>
        /// <param name="size">건너가고자 하는 크기 바이트 수만큼</param>
        /// <returns>
        /// <para>GB_API_TRUE: 
        ///     성공.
        /// </para>
        /// <para>GB_API_FALSE: 
        ///     실패.
        /// </para>
        /// </returns>
        public bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // Source, destination and size are passed as given, without validation.
                ret = NativeYccV2X64Methods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);
            }
            else
            {
                ret = NativeYccV2X86Methods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);
            }

            return ret;
        }

        /// <summary>
        /// 커널 공간에서 IO 포트에 값을 입력 또는 출력합니다.
        /// </summary> 
        /// <param name="port">I/O 포트 주소</param> 
        /// <param name="inData">출력할 input 값</param> 
        /// <param name="outData">포트로 부터의 output 값</param> 
        /// <param name="op">AIOP_INP: 입력, AIOP_OUTP: 출력</param> 
        /// <param name="data_len">AIOP_BYTE(1), AIOP_WORD(2), AIOP_DWORD(4)</param> 
        /// <returns>
        /// <para>GB_API_TRUE: 
        ///     성공.
        /// </para>
        /// <para>GB_API_FALSE: 
        ///     실패.
        /// </para>
        /// </returns> 
        public bool access_io_port(UInt16 port, UInt32 inData, ref UInt32 outData,
                                    UInt16 op, UInt16 data_len)
        {
            bool ret = false;

            if (IntPtr.Size == 8)
            {
                // The op and data_len codes are interpreted by the native side. outData is written
                // back by ref.
                ret = NativeYccV2X64Methods.access_io_port(port, inData, ref outData, op, data_len);
            }
            else
            {
                ret = NativeYccV2X86Methods.access_io_port(port, inData, ref outData, op, data_len);
            }

            return ret;
        }

        #endregion

        #endregion
    }
}
