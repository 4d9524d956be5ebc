using System;
using System.Collections.Generic;
using Norrano.NativeFunctions;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// 이 클래스는 YCC V2 버전을 지원하기 위해 만든 것입니다.
    /// </summary>
    /// <remarks></remarks>
    [Serializable]
    public class NativeYccMethodWrapperEx : INativeYccMethods
    {
        #region private static fields

        /// <summary>
        /// singleton instance
        /// </summary>
        private static NativeYccMethodWrapperEx m_instance;

        #endregion

        #region private fields

        /// <summary>
        /// yccv2i 또는 yccv2 중에서 가능한(사용 가능한) 초기화된 타입부터 참조합니다.
        /// </summary>
        private INativeYccMethods m_nativeYccMethods;

        #endregion

        #region constructors

        /// <summary>
        /// 이 클래스의 생성자는 다음에 명시된 순서대로 초기화를 시도한다.
        /// <list type="number">
        /// <item>
        ///     <description>NativeYccV3i.</description>
        /// </item>
        /// <item>
        ///     <description>NativeYccV2i.</description>
        /// </item>
        /// </list>
        /// </summary>
        public NativeYccMethodWrapperEx()
        {
            // Null means no backing library was found. Every method below then returns its default
            // value without calling anything.
            this.m_nativeYccMethods = null;

            // V3i is tried first, and the early return keeps V2i from replacing it when both
            // libraries are present.
            if (NativeYccV3iMethods.IsExist() == true)
            {
                // The wrapper holds the shared singleton of the chosen implementation, not a
                // private copy.
                this.m_nativeYccMethods = NativeYccV3iMethods.Instance;
                return;
            }

            // The fallback only applies when V3i is absent. If neither library exists, the field
            // stays null.
            if (NativeYccV2iMethods.IsExist() == true)
            {
                this.m_nativeYccMethods = NativeYccV2iMethods.Instance;
            }
        }

        #endregion

        #region public static properties

        /// <summary>
        /// 이 클래스의 싱글톤 오브젝트를 설정 또는 취득한다.
        /// </summary>
        public static NativeYccMethodWrapperEx Instance
        {
            get
            {
                // The instance is created lazily on first access, and the library choice is fixed
                // at that moment. A library file added afterwards is not picked up. No lock guards
                // this initialization.
                return m_instance ?? (m_instance = new NativeYccMethodWrapperEx());
            }
        }

        #endregion

        #region public properties

        public NativeYccVersion DllVersion
        {
            get
            {
                // Reports None when no library was selected instead of throwing.
                if (this.m_nativeYccMethods == null)  
                {
                    return NativeYccVersion.None;
                }

                return this.m_nativeYccMethods.DllVersion;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// 물리 메모리의 주소를 논리적으로 매핑합니다.
        /// </summary>
        /// <param name="Address">논리적으로 매핑될 물리적인 메모리의 시작 주소</param>
        /// <param name="Length">매핑될 물리적인 메모리의 크기(4바이트 단위))</param>
        /// <returns>성공적으로 매핑되면 매핑된 메모리를 가리키는 논리주소를 리턴하고, <br />실패하면 Int.Zero 를 리턴합니다.</returns>
        /// <remarks></remarks>
        public IntPtr MapMem(uint Address, uint Length)
        {
            var ret = IntPtr.Zero;

            // With no library, the wrapper returns IntPtr.Zero, the same value that signals a
            // failed mapping.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.MapMem(Address, Length);

            return ret;
        }

        /// <summary>
        /// 논리 주소를 언맵합니다.
        /// </summary>
        /// <param name="ptr">MapMem 를 호출하여 리턴된 논리주소</param>
        /// <param name="Length">물리적인 메모리 매핑할 때 지정한 메모리 크기(4바이트 단위)</param>        
        public void UnMapMem(IntPtr ptr, uint Length)
        {
            // With no library, the unmap is silently skipped.
            if (this.m_nativeYccMethods == null)
            {
                return;
            }

            this.m_nativeYccMethods.UnMapMem(ptr, Length);
        }

        /// <summary>
        /// 시스템 관리 모드(SMM: System Management Mode)에서의 32비트용 범용 레지스터
        /// 로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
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

            // With no library, returns false and leaves the registers unchanged.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);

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
        public bool SMICmd64(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx,
                            ref UInt64 edx, ref UInt64 esi, ref UInt64 edi,
                            ref UInt64 flag)
        {
            var ret = false;

            // With no library, returns false and leaves the registers unchanged.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.SMICmd64(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);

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
            // The out value is set first so the early return below is valid.
            data = 0;
            
            // With no library, the method returns 0 without calling anything.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.ReadMSR(idx, out data);
            
            return ret;
        }

        /// <summary>
        /// 64비트 모델 특성 레지스터(MSR: Model Specific Register)에서 64비트만큼의 데이터를 읽습니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 읽을 MSR 레지스터를 선택합니다.</param>
        /// <param name="data">지정한 MSR에서 읽은 64비트 값을 리턴합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 읽는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public uint ReadMSR64(UInt64 idx, ref List<UInt64> data)
        {
            // 1 is the failure code on both early exits.
            var ret = (uint)1;
                    
            if (data == null)
            {
                return ret;
            }

            // The list is cleared before the library check, so even without a library the caller
            // gets an empty list.
            if (data.Count > 0)
            {
                data.Clear();
            }

            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            // The implementation clears the list again and fills it itself.
            ret = this.m_nativeYccMethods.ReadMSR64(idx, ref data);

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
            // Starts at 0. Without a library it is returned unchanged.
            uint ret = 0;

            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.WriteMSR(idx, ref data);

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
        public uint WriteMSR64(UInt64 idx, List<UInt64> data)
        {
            uint ret = 1;

            // Limits the list to at most two entries, matching the 16-byte buffer of the
            // implementation. A null list throws here.
            if (data.Count > 2)
            {
                return ret;
            }

            // With no library, returns 1.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.WriteMSR64(idx, data);

            return ret;
        }

        /// <summary>
        /// 특수목적 명령을 사용하여 I/O 포트에 값을 출력(32비트 모드)합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">수행할 연산이 끝난 결과값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public void gb_outp(UInt32 Port, byte DataValue)
        {
            // With no library, the port write is silently skipped.
            if (this.m_nativeYccMethods == null)
            {
                return;
            }

            this.m_nativeYccMethods.gb_outp(Port, DataValue);
        }

        /// <summary>
        /// WORD를 I/O 포트에서 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">WORD 값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public void gb_outpw(uint Port, ushort DataValue)
        {
            if (this.m_nativeYccMethods == null)
            {
                return;
            }

            this.m_nativeYccMethods.gb_outpw(Port, DataValue);
        }

        /// <summary>
        /// I/O 포트에서 DWORD 값을 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <param name="DataValue">DWORD 값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public void gb_outpd(uint Port, uint DataValue)
        {
            if (this.m_nativeYccMethods == null)
            {
                return;
            }

            this.m_nativeYccMethods.gb_outpd(Port, DataValue);
        }

        /// <summary>
        /// 특수목적 명령을 사용하여 BYTE를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0~FFh)을 리턴</returns>
        /// <remarks></remarks>
        public byte gb_inp(UInt32 Port)
        {
            byte ret = 0;

            // With no library, returns 0 instead of reading the port.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.gb_inp(Port);

            return ret;
        }

        /// <summary>
        /// WORD를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0000~FFFFh)을 리턴</returns>
        /// <remarks></remarks>
        public ushort gb_inpw(UInt32 Port)
        {
            ushort ret = 0;

            // With no library, returns 0.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.gb_inpw(Port);

            return ret;
        }

        /// <summary>
        /// DWORD 값을 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값</returns>
        /// <remarks></remarks>
        public uint gb_inpd(UInt32 Port)
        {
            uint ret = 0;

            // With no library, returns 0.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.gb_inpd(Port);

            return ret;
        }

        /// <summary>
        /// 커널 공간에서 지정한 크기(Byte)만큼 물리 메모리를 할당합니다.
        /// </summary>
        /// <param name="dwSize">물리 메모리의 크기[바이트 단위]</param>
        /// <param name="kernelPageAddress">kernelPageAddress 할당된 물리 메모리에 대한 정보</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />물리메모리 할당이 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public uint YCC_Alloc_Kernel_PhysMem(uint dwSize, out YCCPageAddress kernelPageAddress)
        {
            uint ret = 0;
            // Stays null whenever no library is available.
            kernelPageAddress = null;

            // With no library, returns 0 and kernelPageAddress stays null. Callers should check
            // for null instead of relying on the code alone.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.YCC_Alloc_Kernel_PhysMem(dwSize, out kernelPageAddress);

            return ret;
        }

        /// <summary>
        /// 이전에 할당한 물리 메모리를 해제합니다.
        /// </summary>
        /// <param name="dwHandle">물리 메모리를 할당받을 때 획득한 핸들 값</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />물리메모리 할당 해제가 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        public uint YCC_Free_Kernel_PhysMem(ulong dwHandle)
        {
            uint ret = 0;

            // With no library, returns 0 without freeing anything.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.YCC_Free_Kernel_PhysMem(dwHandle);

            return ret;
        }

        /// <summary>
        /// 가상 메모리 주소를 물리 메모리 주소로 변환합니다.
        /// </summary>
        /// <param name="dwHandle">물리 메모리를 할당받을 때 획득한 핸들 값</param>
        /// <param name="pPhysAddr">pPhysAddr 핸들에 의해서 구해진 물리 메모리 시작 주소</param>
        /// <returns>성공할 경우 true를 리턴합니다. 실패할 경우 false를 리턴합니다.</returns>
        /// <remarks></remarks>
        public bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr)
        {
            bool ret = false;

            // With no library, returns false and pPhysAddr is left unchanged.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);

            return ret;
        }

        /// <summary>
        /// 논리 메모리 공간의 데이터를 물리 메모리 공간으로 복사합니다.
        /// </summary>
        /// <param name="dwSrc">논리 메모리 시작 주소</param>
        /// <param name="Dest">물리 메모리 시작 주소</param>
        /// <param name="size">복사하고자 하는 물리 메모리 크기[바이트 단위]</param>
        /// <returns>성공할 경우 true를 리턴합니다. 실패할 경우 false를 리턴합니다.</returns>
        public bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size)
        {
            bool ret = false;

            // With no library, returns false and nothing is copied.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);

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
        public bool access_io_port(UInt16 port, UInt32 inData, ref UInt32 outData, UInt16 op, UInt16 data_len)
        {
            bool ret = false;
                    
            // With no library, returns false and outData is left unchanged.
            if (this.m_nativeYccMethods == null)
            {
                return ret;
            }

            ret = this.m_nativeYccMethods.access_io_port(port, inData, ref outData, op, data_len);

            return ret;
        }

        #endregion

    }
}
