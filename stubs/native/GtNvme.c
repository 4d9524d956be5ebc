/*
 * GtNvme.c - plain stand-in for GtNvme.dll, the generic NVMe library 039's GenericPCIeNativeMethods
 * and InnogritPCIeNativeMethods call (the code names no module; the name follows their GtNvme*
 * entries). No device: the drives are those of the board data file with library = generic and
 * bus = nvme (see storage_drives.h; an Innogrit drive has vid = 0x1DBE). Entries return a BOOL;
 * GtNvmeGetErrorCode gives the last error of the disk: 0xF001 no such drive, 0xF002 I/O error.
 */
#include "storage_drives.h"

#define E_OPEN 0xF001
#define E_IO 0xF002

static uint64_t missing[SD_MAX_DRIVES];

static sd_drive *drive(int diskNum)
{
    sd_drive *d = sd_find(diskNum, "generic", "nvme");
    if (!d && diskNum >= 0 && diskNum < SD_MAX_DRIVES)
        missing[diskNum] = E_OPEN;
    if (d)
        d->last_error = 0;
    return d;
}

static int32_t fail(sd_drive *d, uint64_t error)
{
    d->last_error = error;
    return 0;
}

int32_t GtNvmeIdentifyCtrl(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t page[4096];
    if (!d) return 0;
    if (!pBuffer || len <= 0) return fail(d, E_IO);
    sd_nvme_identify_controller(d, page);
    memcpy(pBuffer, page, (size_t)(len < 4096 ? len : 4096));
    return 1;
}

int32_t GtNvmeIdentifyNs(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t page[4096];
    if (!d) return 0;
    if (!pBuffer || len <= 0) return fail(d, E_IO);
    sd_nvme_identify_namespace(d, page);
    memcpy(pBuffer, page, (size_t)(len < 4096 ? len : 4096));
    return 1;
}

int32_t GtNvmeReadSmart(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t log[512];
    if (!d) return 0;
    if (!pBuffer || len < 512) return fail(d, E_IO);
    sd_nvme_smart_log(d, log);
    memcpy(pBuffer, log, sizeof log);
    return 1;
}

/* Format NVM with user data erase; the drive must support Format NVM (OACS bit 1). */
int32_t GtNvmeSecurityErase(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    if (!(d->oacs & 0x0002)) return fail(d, E_IO);
    sd_erase(d);
    return 1;
}

uint64_t GtNvmeGetErrorCode(int32_t diskNum)
{
    sd_drive *d = sd_find(diskNum, "generic", "nvme");
    if (d) return d->last_error;
    return (diskNum >= 0 && diskNum < SD_MAX_DRIVES) ? missing[diskNum] : E_OPEN;
}
