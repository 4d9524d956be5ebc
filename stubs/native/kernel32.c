/*
 * kernel32.c -> bin/libkernel32.so: stand-in for the kernel32.dll functions that reach a device or
 * the processors, mapped (dllmap) for Norrano.StressTest.dll (026) and Norrano.dll (035). Once an
 * assembly maps kernel32 here, every kernel32 import it declares resolves to this library, so this
 * file holds exactly the functions those two declare, with their signatures:
 *
 *   processors  GetCurrentThread, SetThreadGroupAffinity (026 ProcessorThreadGroupAffinity);
 *               GetProcessAffinityMask, SetProcessAffinityMask, SetThreadAffinityMask (035
 *               NativeKernel32Api). The processors are those of the stand-in board's CPU ([cpu]
 *               threads in stubs/board.ini), numbered as Windows does: processor N is bit N % 64 of
 *               group N / 64. The masks live in memory only; the host's own scheduling is never
 *               touched. A process handle names the calling process (the only one this library
 *               knows); a thread handle must be the pseudo handle of the calling thread.
 *   memory      VirtualAlloc, VirtualFree (035 NativeKernel32Api): reserve/commit/decommit/release
 *               of the process's own pages (mmap).
 *   firmware    GetSystemFirmwareTable (035 ACPIMCFGTable): the 'ACPI' provider gives the ACPI
 *               table with the signature asked for, found through the RSDP in the board's physical
 *               memory (0xE0000-0xFFFFF, [memory.*] in stubs/board.ini) as the firmware lays it out.
 *   devices     CreateFile, DeviceIoControl, CloseHandle (035 IOAPISetWrapper, UserAccount): the
 *               SSDs of the stand-in board ([storage.N] in stubs/board.ini, read by
 *               storage_drives.h) as \\.\PHYSICALDRIVEN, answering the requests 038/039 send:
 *                 IOCTL_STORAGE_GET_DEVICE_NUMBER  the disk's number;
 *                 SMART_SEND_DRIVE_COMMAND / SMART_RCV_DRIVE_DATA  ATA SMART (B0h: D8h ENABLE
 *                   OPERATIONS, D0h READ DATA) to a SATA drive on the board's own SATA ports;
 *                 IOCTL_SCSI_PASS_THROUGH  INQUIRY on any drive; for a drive behind a USB bridge
 *                   (usb_bridge = jmicron | realtek | asmedia) the bridge's commands: ATA
 *                   PASS-THROUGH(12) (SAT, A1h: IDENTIFY DEVICE, SMART READ DATA) to a SATA drive,
 *                   and to an NVMe drive the bridge's NVMe pass-through (JMicron A1h with protocol
 *                   bits 100b: a 512-byte 'NVME' command block written, then its data read;
 *                   RealTek E4h: length, opcode, CDW10 low byte; ASMedia E6h: opcode, CDW10 low
 *                   byte, NUMDL) for Identify (CNS 0/1) and Get Log Page (SMART / Health, LID 2).
 *               What a drive answers is built from its board data (storage_drives.h), the same data
 *               the vendor-library stand-ins give. A command a drive does not take ends as the
 *               device ends it: an ATA abort, or CHECK CONDITION with ILLEGAL REQUEST sense.
 *
 * Errors are Win32 error codes left in errno, which Mono returns as Marshal.GetLastWin32Error()
 * for a DllImport with SetLastError = true.
 */
#include "storage_drives.h"
#include <errno.h>
#include <sys/mman.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

#define CURRENT_PROCESS ((void *)(intptr_t)-1)   /* the pseudo handle of the calling process */
#define CURRENT_THREAD ((void *)(intptr_t)-2)    /* the pseudo handle of the calling thread */
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

#define ERROR_INVALID_FUNCTION 1
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_ADDRESS 487
#define ERROR_IO_DEVICE 1117
#define ERROR_NOT_FOUND 1168

static pthread_mutex_t k_lock = PTHREAD_MUTEX_INITIALIZER;

/* ================================================================= processors */

typedef struct group_affinity {
    uint64_t Mask;        /* KAFFINITY (64-bit process) */
    uint16_t Group;
    uint16_t Reserved[3];
} group_affinity;

static __thread int t_set;
static __thread group_affinity t_affinity;
static uint64_t k_process_mask;   /* 0 until first read: all the board's processors of group 0 */

static uint64_t board_threads(void)
{
    return board_ini_u64(board_ini_default(), "cpu", "threads", 1);
}

/* The board's processors in one group, as a mask. */
static uint64_t group_mask(uint16_t group)
{
    uint64_t threads = board_threads(), first = (uint64_t)group * 64;
    if (threads <= first) return 0;
    if (threads - first >= 64) return ~0ULL;
    return (1ULL << (threads - first)) - 1;
}

static uint64_t process_mask(void)
{
    uint64_t mask;
    pthread_mutex_lock(&k_lock);
    if (!k_process_mask) k_process_mask = group_mask(0);
    mask = k_process_mask;
    pthread_mutex_unlock(&k_lock);
    return mask;
}

/* The calling thread's affinity; a thread starts on every processor of its process (group 0). */
static group_affinity *thread_affinity(void)
{
    if (!t_set) {
        t_affinity.Group = 0;
        t_affinity.Mask = process_mask();
        t_set = 1;
    }
    return &t_affinity;
}

EXPORT void *GetCurrentThread(void)
{
    return CURRENT_THREAD;
}

EXPORT int SetThreadGroupAffinity(void *hThread, const group_affinity *GroupAffinity, group_affinity *PreviousGroupAffinity)
{
    group_affinity *current;
    if (hThread != CURRENT_THREAD) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!GroupAffinity || !GroupAffinity->Mask || (GroupAffinity->Mask & ~group_mask(GroupAffinity->Group))) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    current = thread_affinity();
    if (PreviousGroupAffinity) *PreviousGroupAffinity = *current;
    current->Mask = GroupAffinity->Mask;
    current->Group = GroupAffinity->Group;
    return 1;
}

EXPORT int GetProcessAffinityMask(void *hProcess, uintptr_t *lpProcessAffinityMask, uintptr_t *lpSystemAffinityMask)
{
    if (!hProcess) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!lpProcessAffinityMask || !lpSystemAffinityMask) { errno = ERROR_INVALID_PARAMETER; return 0; }
    *lpProcessAffinityMask = (uintptr_t)process_mask();
    *lpSystemAffinityMask = (uintptr_t)group_mask(0);
    return 1;
}

/* The new mask must name processors of the system only; the process's threads move onto it. */
EXPORT int SetProcessAffinityMask(void *hProcess, uintptr_t dwProcessAffinityMask)
{
    if (!hProcess) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!dwProcessAffinityMask || ((uint64_t)dwProcessAffinityMask & ~group_mask(0))) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    pthread_mutex_lock(&k_lock);
    k_process_mask = dwProcessAffinityMask;
    pthread_mutex_unlock(&k_lock);
    thread_affinity()->Mask = dwProcessAffinityMask;
    thread_affinity()->Group = 0;
    return 1;
}

/* The previous mask of the thread, or 0 when the new one names a processor outside the process's. */
EXPORT uintptr_t SetThreadAffinityMask(void *hThread, uintptr_t dwThreadAffinityMask)
{
    group_affinity *current;
    uint64_t previous;
    if (hThread != CURRENT_THREAD) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!dwThreadAffinityMask || ((uint64_t)dwThreadAffinityMask & ~process_mask())) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    current = thread_affinity();
    previous = current->Mask;
    current->Mask = dwThreadAffinityMask;
    return (uintptr_t)previous;
}

/* ================================================================= memory */

#define MEM_COMMIT 0x1000
#define MEM_RESERVE 0x2000
#define MEM_DECOMMIT 0x4000
#define MEM_RELEASE 0x8000

typedef struct k_region {
    uint8_t *base;
    size_t size;
    struct k_region *next;
} k_region;

static k_region *k_regions;

static int page_protection(uint32_t protect)
{
    switch (protect & 0xFF) {
    case 0x01: return PROT_NONE;                                  /* NOACCESS */
    case 0x02: return PROT_READ;                                  /* READONLY */
    case 0x04: case 0x08: return PROT_READ | PROT_WRITE;          /* READWRITE, WRITECOPY */
    case 0x10: return PROT_EXEC;                                  /* EXECUTE */
    case 0x20: return PROT_READ | PROT_EXEC;                      /* EXECUTE_READ */
    case 0x40: case 0x80: return PROT_READ | PROT_WRITE | PROT_EXEC;
    default: return -1;
    }
}

static k_region *region_of(const uint8_t *address, size_t size)
{
    k_region *r;
    for (r = k_regions; r; r = r->next)
        if (address >= r->base && address + size <= r->base + r->size)
            return r;
    return NULL;
}

EXPORT void *VirtualAlloc(void *lpAddress, uintptr_t dwSize, uint32_t flAllocationType, uint32_t flProtect)
{
    size_t page = (size_t)sysconf(_SC_PAGESIZE);
    int prot = page_protection(flProtect);
    void *result = NULL;
    if (!dwSize || prot < 0 || !(flAllocationType & (MEM_COMMIT | MEM_RESERVE))) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    pthread_mutex_lock(&k_lock);
    if (!lpAddress) {
        /* a new region: reserved pages are no access until committed */
        size_t size = (dwSize + page - 1) / page * page;
        void *base = mmap(NULL, size, (flAllocationType & MEM_COMMIT) ? prot : PROT_NONE,
                          MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
        k_region *r = base == MAP_FAILED ? NULL : calloc(1, sizeof *r);
        if (!r) {
            if (base != MAP_FAILED) munmap(base, size);
            errno = ERROR_NOT_ENOUGH_MEMORY;
        } else {
            r->base = base;
            r->size = size;
            r->next = k_regions;
            k_regions = r;
            result = base;
        }
    } else if (flAllocationType & MEM_COMMIT) {
        /* commit pages of a region reserved before */
        uint8_t *first = (uint8_t *)((uintptr_t)lpAddress / page * page);
        uint8_t *end = (uint8_t *)(((uintptr_t)lpAddress + dwSize + page - 1) / page * page);
        if (!region_of(first, (size_t)(end - first)) || mprotect(first, (size_t)(end - first), prot) != 0)
            errno = ERROR_INVALID_ADDRESS;
        else
            result = first;
    } else {
        errno = ERROR_INVALID_ADDRESS;   /* a reservation at a chosen address: not in this process */
    }
    pthread_mutex_unlock(&k_lock);
    return result;
}

EXPORT int VirtualFree(void *lpAddress, uintptr_t dwSize, uint32_t dwFreeType)
{
    size_t page = (size_t)sysconf(_SC_PAGESIZE);
    int ok = 0;
    pthread_mutex_lock(&k_lock);
    if (dwFreeType == MEM_RELEASE) {
        /* the whole region, named by its base, with size 0 */
        k_region **p;
        for (p = &k_regions; *p; p = &(*p)->next)
            if ((*p)->base == lpAddress)
                break;
        if (!*p || dwSize) {
            errno = ERROR_INVALID_PARAMETER;
        } else {
            k_region *r = *p;
            *p = r->next;
            munmap(r->base, r->size);
            free(r);
            ok = 1;
        }
    } else if (dwFreeType == MEM_DECOMMIT) {
        /* the pages back to reserved: contents dropped, no access */
        uint8_t *first = (uint8_t *)((uintptr_t)lpAddress / page * page);
        k_region *r = region_of(first, 1);
        size_t size = dwSize ? ((uintptr_t)lpAddress + dwSize + page - 1) / page * page - (uintptr_t)first
                             : (r ? r->size - (size_t)(first - r->base) : 0);
        if (!r || !region_of(first, size)) {
            errno = ERROR_INVALID_ADDRESS;
        } else {
            madvise(first, size, MADV_DONTNEED);
            mprotect(first, size, PROT_NONE);
            ok = 1;
        }
    } else {
        errno = ERROR_INVALID_PARAMETER;
    }
    pthread_mutex_unlock(&k_lock);
    return ok;
}

/* ================================================================= firmware tables */

#define PROVIDER_ACPI 0x41435049u   /* 'ACPI' */

/* The ACPI table with that signature (its first four bytes), through the RSDP and the RSDT/XSDT. */
static const uint8_t *acpi_table(uint32_t signature, uint32_t *length)
{
    const board_machine_api *m = board_machine();
    const uint8_t *bios, *rsdp = NULL, *root;
    uint64_t root_address;
    uint32_t root_length, entry_size, i;
    if (!m || !(bios = m->phys_map(0xE0000, 0x20000)))
        return NULL;
    for (i = 0; i + 20 <= 0x20000; i += 16)
        if (!memcmp(bios + i, "RSD PTR ", 8)) { rsdp = bios + i; break; }
    if (!rsdp)
        return NULL;
    if (rsdp[15] >= 2 && (root_address = (uint64_t)rsdp[24] | (uint64_t)rsdp[25] << 8 | (uint64_t)rsdp[26] << 16 |
                          (uint64_t)rsdp[27] << 24 | (uint64_t)rsdp[28] << 32 | (uint64_t)rsdp[29] << 40 |
                          (uint64_t)rsdp[30] << 48 | (uint64_t)rsdp[31] << 56)) {
        entry_size = 8;   /* XSDT */
    } else {
        root_address = (uint32_t)(rsdp[16] | rsdp[17] << 8 | rsdp[18] << 16 | (uint32_t)rsdp[19] << 24);
        entry_size = 4;   /* RSDT */
    }
    if (!(root = m->phys_map(root_address, 36)))
        return NULL;
    root_length = root[4] | root[5] << 8 | root[6] << 16 | (uint32_t)root[7] << 24;
    if (root_length < 36 || !(root = m->phys_map(root_address, root_length)))
        return NULL;
    for (i = 36; i + entry_size <= root_length; i += entry_size) {
        uint64_t address = 0;
        const uint8_t *table;
        uint32_t j;
        for (j = 0; j < entry_size; j++)
            address |= (uint64_t)root[i + j] << (8 * j);
        if (!(table = m->phys_map(address, 8)))
            continue;
        if ((uint32_t)(table[0] | table[1] << 8 | table[2] << 16 | (uint32_t)table[3] << 24) != signature)
            continue;
        *length = table[4] | table[5] << 8 | table[6] << 16 | (uint32_t)table[7] << 24;
        return m->phys_map(address, *length);
    }
    return NULL;
}

/* The table's size; it is copied only when the buffer holds it all. 0 when there is no such table. */
EXPORT uint32_t GetSystemFirmwareTable(uint32_t FirmwareTableProviderSignature, uint32_t FirmwareTableID, void *pFirmwareTableBuffer, uint32_t BufferSize)
{
    const uint8_t *table;
    uint32_t length = 0;
    if (FirmwareTableProviderSignature != PROVIDER_ACPI) { errno = ERROR_INVALID_FUNCTION; return 0; }
    if (!(table = acpi_table(FirmwareTableID, &length)) || !length) { errno = ERROR_NOT_FOUND; return 0; }
    if (pFirmwareTableBuffer && BufferSize >= length)
        memcpy(pFirmwareTableBuffer, table, length);
    return length;
}

/* ================================================================= devices: the board's SSDs */

#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u

#define IOCTL_STORAGE_GET_DEVICE_NUMBER 0x002D1080u
#define SMART_SEND_DRIVE_COMMAND 0x0007C084u
#define SMART_RCV_DRIVE_DATA 0x0007C088u
#define IOCTL_SCSI_PASS_THROUGH 0x0004D004u

#define FILE_DEVICE_DISK 7
#define K_HANDLE_BASE 0x4B000   /* device handles: K_HANDLE_BASE + 4 * slot */
#define K_MAX_HANDLES 256

typedef struct {
    int used;
    int drive;             /* \\.\PHYSICALDRIVE<drive> */
    uint32_t access;
} k_handle;

static k_handle k_handles[K_MAX_HANDLES];

/* What a USB bridge keeps between two requests: the NVMe command block written to a JMicron. */
typedef struct {
    int pending;
    uint8_t command[64];
} k_bridge;

static k_bridge k_bridges[SD_MAX_DRIVES];

static k_handle *handle_of(void *h)
{
    intptr_t v = (intptr_t)h - K_HANDLE_BASE;
    if (v < 0 || v % 4 || v / 4 >= K_MAX_HANDLES || !k_handles[v / 4].used)
        return NULL;
    return &k_handles[v / 4];
}

/* The drive number of \\.\PHYSICALDRIVEn (any case), or -1. */
static int physical_drive(const char *path)
{
    static const char prefix[] = "\\\\.\\PHYSICALDRIVE";
    const char *p;
    char *end;
    long n;
    if (!path || strncasecmp(path, prefix, sizeof prefix - 1) != 0)
        return -1;
    p = path + sizeof prefix - 1;
    if (!isdigit((unsigned char)*p))
        return -1;
    n = strtol(p, &end, 10);
    return (*end || n < 0 || n >= SD_MAX_DRIVES) ? -1 : (int)n;
}

EXPORT void *CreateFile(const char *lpFileName, uint32_t dwDesiredAccess, uint32_t dwShareMode, void *lpSecurityAttributes,
                        uint32_t dwCreationDisposition, uint32_t dwFlagsAndAttributes, void *hTemplateFile)
{
    int drive = physical_drive(lpFileName), i;
    void *handle = INVALID_HANDLE_VALUE;
    (void)dwShareMode; (void)lpSecurityAttributes; (void)dwCreationDisposition; (void)dwFlagsAndAttributes; (void)hTemplateFile;
    pthread_mutex_lock(&k_lock);
    sd_load();
    if (drive < 0 || !sd_drives[drive].present) {
        pthread_mutex_unlock(&k_lock);
        errno = ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE_VALUE;
    }
    for (i = 0; i < K_MAX_HANDLES; i++) {
        if (!k_handles[i].used) {
            k_handles[i].used = 1;
            k_handles[i].drive = drive;
            k_handles[i].access = dwDesiredAccess;
            handle = (void *)(intptr_t)(K_HANDLE_BASE + 4 * i);
            break;
        }
    }
    pthread_mutex_unlock(&k_lock);
    if (handle == INVALID_HANDLE_VALUE)
        errno = ERROR_NOT_ENOUGH_MEMORY;
    return handle;
}

EXPORT int CloseHandle(void *hObject)
{
    k_handle *h;
    int ok = 1;
    if (hObject == CURRENT_PROCESS || hObject == CURRENT_THREAD)
        return 1;
    pthread_mutex_lock(&k_lock);
    if ((h = handle_of(hObject)) != NULL)
        h->used = 0;
    else
        ok = 0;
    pthread_mutex_unlock(&k_lock);
    if (!ok)
        errno = ERROR_INVALID_HANDLE;
    return ok;
}

static int drive_is(const sd_drive *d, const char *bus) { return !strcasecmp(d->bus, bus); }
static int behind_bridge(const sd_drive *d, const char *vendor) { return !strcasecmp(d->usb_bridge, vendor); }

/* ----------------------------------------------------------------- ATA commands */

/* An ATA command to a SATA drive (taskfile registers as the host sets them): 0 and up to 512 bytes
   of data in, or -1 when the drive aborts it. SMART needs the feature set (word 82 bit 0); READ
   DATA needs it enabled (word 85 bit 0), which ENABLE OPERATIONS does. */
static int ata_command(sd_drive *d, uint8_t command, uint8_t features, uint8_t lba_mid, uint8_t lba_high, uint8_t *data, size_t *length)
{
    *length = 0;
    if (command == 0xEC) {                                   /* IDENTIFY DEVICE */
        sd_ata_identify(d, data);
        *length = 512;
        return 0;
    }
    if (command != 0xB0 || lba_mid != 0x4F || lba_high != 0xC2 || !(d->word82 & 1))
        return -1;
    switch (features) {
    case 0xD8:                                               /* SMART ENABLE OPERATIONS */
        d->word85 |= 1;
        return 0;
    case 0xD0:                                               /* SMART READ DATA */
        if (!(d->word85 & 1))
            return -1;
        sd_ata_smart_data(d, data);
        *length = 512;
        return 0;
    default:
        return -1;
    }
}

/* SMART_SEND_DRIVE_COMMAND / SMART_RCV_DRIVE_DATA: SENDCMDINPARAMS in (cBufferSize, IDEREGS,
   bDriveNumber, ...), SENDCMDOUTPARAMS out (cBufferSize, DRIVERSTATUS, bBuffer). The disk driver
   takes them for a drive on the board's SATA ports only. */
static int smart_ioctl(sd_drive *d, uint32_t code, const uint8_t *in, uint32_t in_size, uint8_t *out, uint32_t out_size, uint32_t *returned)
{
    uint8_t data[512];
    size_t length;
    int data_in;
    if (!drive_is(d, "sata") || d->usb_bridge[0]) { errno = ERROR_INVALID_FUNCTION; return 0; }
    if (!in || in_size < 32 || !out || out_size < 16) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    data_in = in[10] == 0xEC || (in[10] == 0xB0 && in[4] == 0xD0);   /* commands with data: SMART_RCV_DRIVE_DATA */
    if (data_in != (code == SMART_RCV_DRIVE_DATA)) { errno = ERROR_INVALID_PARAMETER; return 0; }
    if (data_in && out_size < 16 + 512) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    memset(out, 0, 16);
    if (ata_command(d, in[10], in[4], in[7], in[8], data, &length) != 0) {
        out[4] = 1;                                          /* DRIVERSTATUS.bDriverError: SMART_IDE_ERROR */
        out[5] = 0x04;                                       /* bIDEError: ABRT */
        errno = ERROR_IO_DEVICE;
        return 0;
    }
    sd_put32(out, (uint32_t)length);
    memcpy(out + 16, data, length);
    *returned = 16 + (uint32_t)length;
    return 1;
}

/* ----------------------------------------------------------------- NVMe admin commands */

/* An admin command to an NVMe drive (CDW0 opcode, CDW10): 0 and its data, or -1 for Invalid Field. */
static int nvme_admin(const sd_drive *d, uint8_t opcode, uint32_t cdw10, uint8_t *data, size_t *length)
{
    if (opcode == 0x06 && (cdw10 & 0xFF) <= 1) {             /* Identify: CNS 0 namespace, 1 controller */
        if ((cdw10 & 0xFF) == 1) sd_nvme_identify_controller(d, data);
        else sd_nvme_identify_namespace(d, data);
        *length = 4096;
        return 0;
    }
    if (opcode == 0x02 && (cdw10 & 0xFF) == 0x02) {          /* Get Log Page: SMART / Health */
        size_t dwords = ((cdw10 >> 16) & 0x7FF) + 1;
        sd_nvme_smart_log(d, data);
        *length = dwords * 4 < 512 ? dwords * 4 : 512;
        return 0;
    }
    return -1;
}

/* ----------------------------------------------------------------- SCSI pass-through */

/* SCSI_PASS_THROUGH of a 64-bit process */
#define SPT_SIZE 56
#define SPT_SCSI_STATUS 2
#define SPT_CDB_LENGTH 6
#define SPT_SENSE_LENGTH 7
#define SPT_DATA_IN 8
#define SPT_TRANSFER_LENGTH 12
#define SPT_DATA_OFFSET 24
#define SPT_SENSE_OFFSET 32
#define SPT_CDB 36

typedef struct {
    uint8_t *spt, *data;
    const uint8_t *cdb;
    int data_in;                   /* SCSI_IOCTL_DATA_IN */
    uint32_t transfer;             /* DataTransferLength asked */
    uint8_t sense_key, asc;        /* set by a command that ends in CHECK CONDITION */
} k_request;

#define SK_ILLEGAL_REQUEST 0x05
#define SK_ABORTED_COMMAND 0x0B
#define ASC_INVALID_OPCODE 0x20
#define ASC_INVALID_FIELD 0x24
#define ASC_SEQUENCE_ERROR 0x2C

static int check_condition(k_request *r, uint8_t key, uint8_t asc)
{
    r->sense_key = key;
    r->asc = asc;
    return -1;
}

/* Data from the device to the host: as much as the host asked for. */
static uint32_t data_to_host(k_request *r, const uint8_t *data, size_t length)
{
    uint32_t n = length < r->transfer ? (uint32_t)length : r->transfer;
    memcpy(r->data, data, n);
    return n;
}

/* Standard INQUIRY data: direct-access device, SPC-4; vendor "ATA" / "NVMe", the drive's model and
   firmware; bytes 36-37 the bridge's ASIC number (usb_bridge_asic) for a drive behind a bridge. */
static int scsi_inquiry(const sd_drive *d, k_request *r, uint32_t *moved)
{
    uint8_t data[38];
    uint32_t allocation = r->cdb[4] | r->cdb[3] << 8;
    if (r->cdb[1] & 0x01)
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);   /* no vital product data pages */
    memset(data, 0, sizeof data);
    data[2] = 0x06;
    data[3] = 0x02;
    data[4] = sizeof data - 5;
    sd_text(data + 8, 8, drive_is(d, "nvme") ? "NVMe" : "ATA");
    sd_text(data + 16, 16, d->model);
    sd_text(data + 32, 4, d->firmware);
    if (d->usb_bridge[0])
        sd_put16(data + 36, d->usb_bridge_asic);
    if (allocation < r->transfer) r->transfer = allocation;
    *moved = data_to_host(r, data, sizeof data);
    return 0;
}

/* ATA PASS-THROUGH(12) (SAT): protocol 4 (PIO data-in) for IDENTIFY DEVICE and SMART READ DATA,
   3 (non-data) for the other SMART functions. */
static int sat_command(sd_drive *d, k_request *r, uint32_t *moved)
{
    const uint8_t *cdb = r->cdb;
    uint8_t protocol = (cdb[1] >> 1) & 0x0F, data[512];
    size_t length;
    if (protocol != 4 && protocol != 3)
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
    if (ata_command(d, cdb[9], cdb[3], cdb[6], cdb[7], data, &length) != 0)
        return check_condition(r, SK_ABORTED_COMMAND, 0x00);
    if ((protocol == 4) != (length > 0) || (length && !r->data_in))
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
    *moved = data_to_host(r, data, length);
    return 0;
}

/* The JMicron bridge's NVMe pass-through (A1h, CDB byte 1 = 100b << 5 | protocol, bytes 3-4 the
   length, little-endian): protocol 0 takes the 512-byte command block ('NVME', then the submission
   queue entry from byte 8: CDW0 ... CDW15), protocol 2 runs it and returns its data. */
static int jmicron_nvme(sd_drive *d, int number, k_request *r, uint32_t *moved)
{
    k_bridge *b = &k_bridges[number];
    uint32_t length = r->cdb[3] | (uint32_t)r->cdb[4] << 8;
    uint8_t data[4096];
    size_t produced;
    if (length < r->transfer) r->transfer = length;
    switch (r->cdb[1] & 0x1F) {
    case 0:
        if (r->data_in || r->transfer < sizeof b->command || memcmp(r->data, "NVME", 4) != 0)
            return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
        memcpy(b->command, r->data, sizeof b->command);
        b->pending = 1;
        *moved = r->transfer;
        return 0;
    case 2:
        if (!b->pending)
            return check_condition(r, SK_ILLEGAL_REQUEST, ASC_SEQUENCE_ERROR);
        b->pending = 0;
        if (!r->data_in || nvme_admin(d, b->command[8], b->command[48] | b->command[49] << 8 | b->command[50] << 16 | (uint32_t)b->command[51] << 24,
                                      data, &produced) != 0)
            return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
        *moved = data_to_host(r, data, produced);
        return 0;
    default:
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
    }
}

/* The RealTek bridge's NVMe pass-through: E4h, bytes 1-2 the length (little-endian), byte 3 the
   admin opcode, byte 4 the low byte of CDW10. */
static int realtek_nvme(sd_drive *d, k_request *r, uint32_t *moved)
{
    uint32_t length = r->cdb[1] | (uint32_t)r->cdb[2] << 8;
    uint8_t data[4096];
    size_t produced;
    if (length < r->transfer) r->transfer = length;
    if (!r->data_in || nvme_admin(d, r->cdb[3], r->cdb[4], data, &produced) != 0)
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
    *moved = data_to_host(r, data, produced);
    return 0;
}

/* The ASMedia bridge's NVMe pass-through: E6h, byte 1 the admin opcode, byte 3 the low byte of
   CDW10, byte 7 its bits 23:16 (NUMDL of a log page). */
static int asmedia_nvme(sd_drive *d, k_request *r, uint32_t *moved)
{
    uint8_t data[4096];
    size_t produced;
    if (!r->data_in || nvme_admin(d, r->cdb[1], r->cdb[3] | (uint32_t)r->cdb[7] << 16, data, &produced) != 0)
        return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_FIELD);
    *moved = data_to_host(r, data, produced);
    return 0;
}

/* One CDB to drive n: 0 (GOOD) with the bytes moved, or -1 with the sense set. */
static int scsi_command(sd_drive *d, int number, k_request *r, uint32_t *moved)
{
    int nvme = drive_is(d, "nvme");
    *moved = 0;
    switch (r->cdb[0]) {
    case 0x12:
        return scsi_inquiry(d, r, moved);
    case 0xA1:
        if (nvme && behind_bridge(d, "jmicron") && (r->cdb[1] & 0xE0) == 0x80)
            return jmicron_nvme(d, number, r, moved);
        if (!nvme && d->usb_bridge[0])
            return sat_command(d, r, moved);
        break;
    case 0xE4:
        if (nvme && behind_bridge(d, "realtek"))
            return realtek_nvme(d, r, moved);
        break;
    case 0xE6:
        if (nvme && behind_bridge(d, "asmedia"))
            return asmedia_nvme(d, r, moved);
        break;
    }
    return check_condition(r, SK_ILLEGAL_REQUEST, ASC_INVALID_OPCODE);
}

/* IOCTL_SCSI_PASS_THROUGH: the request and its buffers in one block, used for input and output. */
static int scsi_pass_through(sd_drive *d, int number, uint8_t *in, uint32_t in_size, uint8_t *out, uint32_t out_size, uint32_t *returned)
{
    uint8_t *spt = in;
    uint64_t data_offset;
    uint32_t sense_offset, moved = 0;
    uint8_t sense_length;
    k_request r;
    if (!in || in_size < SPT_SIZE || !out || out_size < SPT_SIZE || in != out) { errno = ERROR_INVALID_PARAMETER; return 0; }
    if ((spt[0] | spt[1] << 8) != SPT_SIZE || spt[SPT_CDB_LENGTH] < 6 || spt[SPT_CDB_LENGTH] > 16) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    memset(&r, 0, sizeof r);
    r.spt = spt;
    r.cdb = spt + SPT_CDB;
    r.data_in = spt[SPT_DATA_IN] == 1;
    memcpy(&r.transfer, spt + SPT_TRANSFER_LENGTH, 4);
    memcpy(&data_offset, spt + SPT_DATA_OFFSET, 8);
    memcpy(&sense_offset, spt + SPT_SENSE_OFFSET, 4);
    sense_length = spt[SPT_SENSE_LENGTH];
    if (r.transfer && (data_offset < SPT_SIZE || data_offset + r.transfer > (r.data_in ? out_size : in_size))) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (sense_length && (sense_offset < SPT_SIZE || (uint64_t)sense_offset + sense_length > out_size)) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    r.data = spt + data_offset;
    if (scsi_command(d, number, &r, &moved) == 0) {
        spt[SPT_SCSI_STATUS] = 0x00;                         /* GOOD */
        spt[SPT_SENSE_LENGTH] = 0;
    } else {
        uint8_t sense[18];
        memset(sense, 0, sizeof sense);
        sense[0] = 0x70;                                     /* fixed format, current */
        sense[2] = r.sense_key;
        sense[7] = sizeof sense - 8;
        sense[12] = r.asc;
        spt[SPT_SCSI_STATUS] = 0x02;                         /* CHECK CONDITION */
        spt[SPT_SENSE_LENGTH] = sense_length < sizeof sense ? sense_length : sizeof sense;
        memcpy(spt + sense_offset, sense, spt[SPT_SENSE_LENGTH]);
    }
    memcpy(spt + SPT_TRANSFER_LENGTH, &moved, 4);
    *returned = r.data_in ? (uint32_t)data_offset + moved : SPT_SIZE;
    return 1;
}

EXPORT int DeviceIoControl(void *hDevice, uint32_t dwIoControlCode, void *lpInBuffer, int32_t nInBufferSize,
                           void *lpOutBuffer, int32_t nOutBufferSize, int32_t *lpBytesReturned, void *lpOverlapped)
{
    k_handle *h;
    sd_drive *d;
    int number, ok = 0;
    uint32_t returned = 0, in_size = nInBufferSize > 0 ? (uint32_t)nInBufferSize : 0, out_size = nOutBufferSize > 0 ? (uint32_t)nOutBufferSize : 0;
    (void)lpOverlapped;
    pthread_mutex_lock(&k_lock);
    if (!(h = handle_of(hDevice))) {
        pthread_mutex_unlock(&k_lock);
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    number = h->drive;
    d = &sd_drives[number];
    switch (dwIoControlCode) {
    case IOCTL_STORAGE_GET_DEVICE_NUMBER:
        if (!lpOutBuffer || out_size < 12) {
            errno = ERROR_INSUFFICIENT_BUFFER;
        } else {
            sd_put32(lpOutBuffer, FILE_DEVICE_DISK);
            sd_put32((uint8_t *)lpOutBuffer + 4, (uint32_t)number);
            sd_put32((uint8_t *)lpOutBuffer + 8, 0);         /* the whole disk */
            returned = 12;
            ok = 1;
        }
        break;
    case SMART_SEND_DRIVE_COMMAND:
    case SMART_RCV_DRIVE_DATA:
        if ((h->access & (GENERIC_READ | GENERIC_WRITE)) != (GENERIC_READ | GENERIC_WRITE))
            errno = ERROR_ACCESS_DENIED;
        else
            ok = smart_ioctl(d, dwIoControlCode, lpInBuffer, in_size, lpOutBuffer, out_size, &returned);
        break;
    case IOCTL_SCSI_PASS_THROUGH:
        if ((h->access & (GENERIC_READ | GENERIC_WRITE)) != (GENERIC_READ | GENERIC_WRITE))
            errno = ERROR_ACCESS_DENIED;
        else
            ok = scsi_pass_through(d, number, lpInBuffer, in_size, lpOutBuffer, out_size, &returned);
        break;
    default:
        errno = ERROR_INVALID_FUNCTION;
        break;
    }
    pthread_mutex_unlock(&k_lock);
    if (lpBytesReturned)
        *lpBytesReturned = ok ? (int32_t)returned : 0;
    return ok;
}
