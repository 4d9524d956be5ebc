/*
 * yccV2.c -> bin/libyccV2.so: stand-in for the YCC V2 driver library (yccV2.dll, the 32-bit
 * name; YccDrvv2.c and YccDrvv3.c build the same exports under their names). Not a driver: every
 * call goes to the stand-in board (board.h / board.c), whose state is seeded from stubs/board.ini.
 * The functions and signatures are those NativeYccV2X64Methods / NativeYccV2X86Methods declare.
 */
#include "board.h"

#define M board_machine()
#define EXPORT __attribute__((visibility("default")))

typedef struct { uint64_t dwHandle; void *pVoid; } TPAGEADDR;

/* Physical memory: the returned address aliases the board's memory at Address. */
EXPORT void *MapMem(uint32_t Address, uint32_t Length)
{
    return (M && Length) ? M->phys_map(Address, Length) : NULL;
}

EXPORT void UnMapMem(void *ptr, uint32_t Length)
{
    (void)ptr; (void)Length;            /* the board's memory stays; nothing to release */
}

EXPORT void *MapMemEx(uint64_t Address, uint64_t Length)
{
    return (M && Length) ? M->phys_map(Address, Length) : NULL;
}

EXPORT int UnMapMemEx(void *ptr)
{
    return M && M->phys_of(ptr) != 0;
}

/* A software SMI: AL goes to the port in DX; the firmware leaves its results in the registers. */
static int smi(uint64_t *eax, uint64_t *ebx, uint64_t *ecx, uint64_t *edx, uint64_t *esi, uint64_t *edi, uint64_t *flag)
{
    uint64_t r[7];
    if (!M) return 0;
    r[0] = *eax; r[1] = *ebx; r[2] = *ecx; r[3] = *edx; r[4] = *esi; r[5] = *edi; r[6] = *flag;
    M->smi(r);
    *eax = r[0]; *ebx = r[1]; *ecx = r[2]; *edx = r[3]; *esi = r[4]; *edi = r[5]; *flag = r[6];
    return 1;
}

EXPORT int SMICmd(uint64_t *eax, uint64_t *ebx, uint64_t *ecx, uint64_t *edx, uint64_t *esi, uint64_t *edi, uint64_t *flag)
{
    return smi(eax, ebx, ecx, edx, esi, edi, flag);
}

EXPORT int SMICmd64(uint64_t *eax, uint64_t *ebx, uint64_t *ecx, uint64_t *edx, uint64_t *esi, uint64_t *edi, uint64_t *flag)
{
    return smi(eax, ebx, ecx, edx, esi, edi, flag);
}

/* MSRs: 0 is success; an MSR the board's CPU lacks faults (1). */
EXPORT uint32_t ReadMSR(uint32_t idx, uint64_t *data)
{
    *data = 0;
    return M ? (uint32_t)M->msr_read(idx, data) : 1;
}

EXPORT uint32_t WriteMSR(uint32_t idx, uint64_t *data)
{
    return M ? (uint32_t)M->msr_write(idx, *data) : 1;
}

/* The 16-byte buffer holds the low 32 bits of the MSR, then the high 32 bits. */
EXPORT uint32_t ReadMSR64(uint64_t idx, uint64_t *data)
{
    uint64_t v = 0;
    if (!M || idx > 0xFFFFFFFFULL || M->msr_read((uint32_t)idx, &v)) return 1;
    data[0] = v & 0xFFFFFFFFULL;
    data[1] = v >> 32;
    return 0;
}

EXPORT uint32_t WriteMSR64(uint64_t idx, uint64_t *data)
{
    if (!M || idx > 0xFFFFFFFFULL) return 1;
    return (uint32_t)M->msr_write((uint32_t)idx, (data[0] & 0xFFFFFFFFULL) | (data[1] << 32));
}

/* Port I/O. */
EXPORT void gb_outp(uint32_t Port, uint8_t DataValue) { if (M) M->io_write(Port, DataValue, 1); }
EXPORT void gb_outpw(uint32_t Port, uint16_t DataValue) { if (M) M->io_write(Port, DataValue, 2); }
EXPORT void gb_outpd(uint32_t Port, uint32_t DataValue) { if (M) M->io_write(Port, DataValue, 4); }
EXPORT uint8_t gb_inp(uint32_t Port) { return M ? (uint8_t)M->io_read(Port, 1) : 0xFF; }
EXPORT uint16_t gb_inpw(uint32_t Port) { return M ? (uint16_t)M->io_read(Port, 2) : 0xFFFF; }
EXPORT uint32_t gb_inpd(uint32_t Port) { return M ? M->io_read(Port, 4) : 0xFFFFFFFF; }

/* Kernel pages: taken from the board's kernel pool ([memory] kernel_pool). */
EXPORT uint32_t YCC_Alloc_Kernel_PhysMem(uint32_t dwSize, TPAGEADDR *page)
{
    uint64_t handle = 0, address = 0;
    void *mapped = NULL;
    uint32_t ret;
    if (!M) return 8;
    ret = M->phys_alloc(dwSize, &handle, &address, &mapped);
    if (ret == 0 && page) { page->dwHandle = handle; page->pVoid = mapped; }
    return ret;
}

EXPORT uint32_t YCC_Free_Kernel_PhysMem(uint64_t dwHandle)
{
    return M ? M->phys_free(dwHandle) : 6;
}

EXPORT int YCC_TranslateLinsToPhys(uint64_t dwHandle, uint64_t *pPhysAddr)
{
    return M && M->phys_of_handle(dwHandle, pPhysAddr);
}

/* Copies size bytes from the process address dwSrc to physical memory at Dest. */
EXPORT int YCC_MapMem_Copy_Userbuf_To_Phys(uint64_t dwSrc, uint64_t Dest, uint32_t size)
{
    void *dst;
    if (!M || !dwSrc) return 0;
    dst = M->phys_map(Dest, size);
    if (!dst) return 0;
    memcpy(dst, (const void *)(uintptr_t)dwSrc, size);
    return 1;
}

/* op 0 reads the port into *outData, op 1 writes inData; data_len 1, 2 or 4. */
EXPORT int access_io_port(uint16_t port, uint32_t inData, uint32_t *outData, uint16_t op, uint16_t data_len)
{
    if (!M || (data_len != 1 && data_len != 2 && data_len != 4) || op > 1) return 0;
    if (op == 0) *outData = M->io_read(port, data_len);
    else M->io_write(port, inData, data_len);
    return 1;
}
