/*
 * ycc.c -> bin/libycc.so: stand-in for ycc.dll, the first YCC driver library
 * (Norrano.NativeAPI.NativeYccMethods, Norrano.EasyFunctions.NativeAPI.NativeYccMethods,
 * NativeYccX64/X86Methods). Not a driver: every call goes to the stand-in board (board.h /
 * board.c), seeded from stubs/board.ini, which it shares with the V2/V3 stand-ins.
 */
#include "board.h"

#define M board_machine()
#define EXPORT __attribute__((visibility("default")))

EXPORT void *MapMem(int64_t Address, uint64_t Length)
{
    return (M && Address >= 0 && Length) ? M->phys_map((uint64_t)Address, Length) : NULL;
}

EXPORT int UnMapMem(void **ptr)
{
    if (!M || !ptr || !M->phys_of(*ptr)) return 0;
    *ptr = NULL;
    return 1;
}

EXPORT uint64_t MapMemEx(int64_t Address, uint64_t Length)
{
    return (uint64_t)(uintptr_t)MapMem(Address, Length);
}

EXPORT int UnMapMemEx(uint64_t ptr)
{
    return M && M->phys_of((const void *)(uintptr_t)ptr) != 0;
}

/* A software SMI with the 32-bit register set: AL goes to the port in DX. */
EXPORT int SMICmd(uint32_t *eax, uint32_t *ebx, uint32_t *ecx, uint32_t *edx, uint32_t *esi, uint32_t *edi, uint32_t *flag)
{
    uint64_t r[7];
    if (!M) return 0;
    r[0] = *eax; r[1] = *ebx; r[2] = *ecx; r[3] = *edx; r[4] = *esi; r[5] = *edi; r[6] = *flag;
    M->smi(r);
    *eax = (uint32_t)r[0]; *ebx = (uint32_t)r[1]; *ecx = (uint32_t)r[2]; *edx = (uint32_t)r[3];
    *esi = (uint32_t)r[4]; *edi = (uint32_t)r[5]; *flag = (uint32_t)r[6];
    return 1;
}

EXPORT uint32_t ReadMSR(uint32_t idx, uint64_t *data)
{
    *data = 0;
    return M ? (uint32_t)M->msr_read(idx, data) : 1;
}

EXPORT uint32_t WriteMSR(uint32_t idx, uint64_t *data)
{
    return M ? (uint32_t)M->msr_write(idx, *data) : 1;
}

EXPORT void gb_outp(uint32_t Port, uint8_t DataValue) { if (M) M->io_write(Port, DataValue, 1); }
EXPORT void gb_outpw(uint32_t Port, uint16_t DataValue) { if (M) M->io_write(Port, DataValue, 2); }
EXPORT void gb_outpd(uint32_t Port, uint64_t DataValue) { if (M) M->io_write(Port, (uint32_t)DataValue, 4); }
EXPORT uint8_t gb_inp(uint32_t Port) { return M ? (uint8_t)M->io_read(Port, 1) : 0xFF; }
EXPORT uint16_t gb_inpw(uint32_t Port) { return M ? (uint16_t)M->io_read(Port, 2) : 0xFFFF; }
EXPORT uint32_t gb_inpd(uint32_t Port) { return M ? M->io_read(Port, 4) : 0xFFFFFFFF; }

/* CPUID on the logical processor the lowest set bit of the mask selects; false (registers 0) when
   the board's CPU ([cpu] threads) has no such processor or no such leaf. Every processor of the
   board answers the same leaves. */
EXPORT int CPUID(uint32_t index, uint32_t subIndex, uint64_t threadAffinityMask,
                 uint32_t *eax, uint32_t *ebx, uint32_t *ecx, uint32_t *edx)
{
    uint32_t r[4] = { 0, 0, 0, 0 };
    uint64_t threads;
    int cpu = 0, ok = 0;
    if (M && threadAffinityMask) {
        threads = board_ini_u64(M->ini(), "cpu", "threads", 1);
        while (!(threadAffinityMask & 1)) { threadAffinityMask >>= 1; cpu++; }
        ok = (uint64_t)cpu < threads && M->cpuid(index, subIndex, r) == 0;
        if (!ok) memset(r, 0, sizeof r);
    }
    *eax = r[0]; *ebx = r[1]; *ecx = r[2]; *edx = r[3];
    return ok;
}
