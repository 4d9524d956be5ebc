using System;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// 이 클래스는 기존 YCC를 지원하기 위해 만든 것입니다.
    /// </summary>
    /// <remarks>이 클래스는 곧 폐지됩니다. YCC V2 버전 임베디드 코드는 NativeYccV2Methods 클래스를 사용하십시오.</remarks>
    [Serializable]
    [Obsolete("This NativeYccMethods class is obsolete.", true)]
    public class NativeYccMethods
    {
        /// <summary>
        /// 물리 메모리의 주소를 논리적으로 매핑합니다.
        /// </summary>
        /// <param name="Address">논리적으로 매핑될 물리적인 메모리의 시작 주소</param>
        /// <param name="Length">매핑될 물리적인 메모리의 크기(바이트 단위))</param>
        /// <returns>성공적으로 매핑되면 매핑된 메모리를 가리키는 논리주소를 리턴하고, <br />실패하면 0을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static ulong MapMemEx(Int64 Address, ulong Length)
        {
            // Starts at 0 so the return value is defined on both branches, although each branch
            // overwrites it with the native result.
            ulong ret = 0;

            // IntPtr.Size is 8 only in a 64-bit process, so this picks the binding whose native
            // library matches the process bitness. A library of the other bitness cannot be loaded
            // into the process.
            if (IntPtr.Size == 8)
            {
                // The 64-bit binding receives the signed Address unchanged. No sign or range check
                // is made here, so a negative value reaches the native side as is.
                ret = NativeYccX64Methods.MapMemEx(Address, Length);
            }
            else
            {
                ret = NativeYccX86Methods.MapMemEx(Address, Length);
            }

            return ret;
        }

        /// <summary>
        /// 논리 주소를 언맵합니다.
        /// </summary>
        /// <param name="ptr">MapMemEx 를 호출하여 리턴된 논리주소</param>
        /// <returns>성공하면 true, 실패하면 false를 리턴</returns>
        /// <remarks></remarks>
        public static bool UnMapMemEx(ulong ptr)
        {
            // Starts as false, but both branches replace it with the native result. The caller
            // therefore only sees what the native unmap reported.
            bool ret = false;

            // Uses the same bitness test as MapMemEx. A pointer returned by one binding is only
            // passed back to that same binding, because the bitness of a process never changes
            // while it runs.
            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.UnMapMemEx(ptr);
            }
            else
            {
                ret = NativeYccX86Methods.UnMapMemEx(ptr);
            }

            return ret;
        }

        /// <summary>
        /// 시스템 관리 모드(SMM: System Management Mode)로 진입하기 위한 입력 값(레지스터 세트)을 정의하고, SMI(System Management Interrupt) 요청을 수행합니다.
        /// SMI 수행 후에 리턴(out) 되는 값(레지스터 값)이 포함됩니다.
        /// </summary>
        /// <param name="eax">32비트용 범용 레지스터: EAX</param><param name="ebx">32비트용 범용 레지스터: EBX</param><param name="ecx">32비트용 범용 레지스터: ECX</param><param name="edx">32비트용 범용 레지스터: EDX</param><param name="esi">32비트용 범용 레지스터: ESI</param><param name="edi">32비트용 범용 레지스터: EDI</param><param name="flag">레지스터 플레그 값</param>
        /// <returns>요청을 실행하면 true, 그렇지 않으면 false를 리턴</returns>
        /// <remarks></remarks>
        public static bool SMICmd(ref uint eax, ref uint ebx, ref uint ecx, ref uint edx, ref uint esi, ref uint edi, ref uint flag)
        {
            // Every register argument is passed by ref. After the call the caller's variables hold
            // the register values the native side returned, not the values that were passed in.
            bool ret = false;

            // Both bindings take 32-bit register values here. This method is the only SMI entry
            // point in this class.
            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }
            else
            {
                ret = NativeYccX86Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }

            return ret;
        }

        /// <summary>
        /// 64비트 모델 특성 레지스터(MSR: Model Specific Register)에서 데이터를 읽습니다.<br />
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 읽을 MSR 레지스터를 선택합니다.</param><param name="data">지정한 MSR에서 읽은 64비트 값을 리턴합니다.</param>
        /// <returns>실행 결과 코드를 리턴합니다. 성공할 경우 0을 리턴합니다.<br />MSR 을 읽는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint ReadMSR(uint idx, out ulong data)
        {
            // Set before the call so the method always has a return code. The native result
            // replaces it on both paths.
            uint ret = 0;
            // An out parameter must be assigned before the method returns. The native call assigns
            // it again, so this 0 is only seen if nothing else writes it.
            data = 0;

            // Dispatches on process bitness, like every other method in this class.
            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.ReadMSR(idx, out data);
            }
            else
            {
                ret = NativeYccX86Methods.ReadMSR(idx, out data);
            }

            return ret;
        }

        /// <summary>
        /// 인자로 주어진 idx 에 해당하는 MSR 레지스터에 data 값을 씁니다.
        /// </summary>
        /// <param name="idx">MSR 인덱스 번호로 쓸 MSR 레지스터를 선택합니다. <br /></param>
        /// <param name="data">지정한 MSR에 쓸 값을 지정합니다.</param>
        /// <returns>성공할 경우 0을 리턴합니다.<br />MSR 을 쓰는 도중에 npf 예외가 발생하거나 기타 이유로 실패할 경우 0 이외의 값을 리턴합니다.</returns>
        /// <remarks></remarks>
        public static uint WriteMSR(uint idx, ref ulong data)
        {
            // Holds the native return code. By the documented contract 0 means success, so this
            // initial value is never reported on its own; one branch always overwrites it.
            uint ret = 0;

            // The data value is passed by ref, so the native side may change the caller's
            // variable.
            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.WriteMSR(idx, ref data);
            }
            else
            {
                ret = NativeYccX86Methods.WriteMSR(idx, ref data);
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
        public static void gb_outp(uint Port, byte DataValue)
        {
            // Nothing is returned, so a failed port write cannot be detected from this wrapper.
            if (IntPtr.Size == 8)
            {
                NativeYccX64Methods.gb_outp(Port, DataValue);
            }
            else
            {
                NativeYccX86Methods.gb_outp(Port, DataValue);
            }
        }        

        /// <summary>
        /// WORD를 I/O 포트에서 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param><param name="DataValue">수행할 연산이 끝난 결과값 (0000~FFFFh)</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public static void gb_outpw(uint Port, ushort DataValue)
        {
            if (IntPtr.Size == 8)
            {
                NativeYccX64Methods.gb_outpw(Port, DataValue);
            }
            else
            {
                NativeYccX86Methods.gb_outpw(Port, DataValue);
            }
        }

        /// <summary>
        /// I/O 포트에서 DWORD 값을 출력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param><param name="DataValue">수행할 연산이 끝난 결과값</param>
        /// <returns>없음</returns>
        /// <remarks></remarks>
        public static void gb_outpd(uint Port, ulong DataValue)
        {
            // DataValue is a ulong here. Each binding decides how much of it reaches the port.
            if (IntPtr.Size == 8)
            {
                NativeYccX64Methods.gb_outpd(Port, DataValue);
            }
            else
            {
                NativeYccX86Methods.gb_outpd(Port, DataValue);
            }
        }

        /// <summary>
        /// 특수목적 명령을 사용하여 BYTE를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0~FFh)을 리턴</returns>
        /// <remarks></remarks>
        public static Byte gb_inp(uint Port)
        {
            // Starts at 0, and the native read on either branch replaces it.
            Byte ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.gb_inp(Port);
            }
            else
            {
                ret = NativeYccX86Methods.gb_inp(Port);
            }

            return ret;
        }

        /// <summary>
        /// WORD를 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값(0000~FFFFh)을 리턴</returns>
        /// <remarks></remarks>
        public static ushort gb_inpw(uint Port)
        {
            // Starts at 0, and the value read from the port replaces it.
            ushort ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.gb_inpw(Port);
            }
            else
            {
                ret = NativeYccX86Methods.gb_inpw(Port);
            }

            return ret;
        }

        /// <summary>
        /// DWORD 값을 I/O 포트에서 입력합니다.
        /// </summary>
        /// <param name="Port">I/O 포트 주소</param>
        /// <returns>입력값</returns>
        /// <remarks></remarks>
        public static uint gb_inpd(uint Port)
        {
            // Starts at 0, and the 32-bit value read from the port replaces it.
            uint ret = 0;

            if (IntPtr.Size == 8)
            {
                ret = NativeYccX64Methods.gb_inpd(Port);
            }
            else
            {
                ret = NativeYccX86Methods.gb_inpd(Port);
            }

            return ret;
        }
    }
}
