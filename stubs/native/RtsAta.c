/*
 * RtsAta.c - plain stand-in for RtsAta.dll, the RealTek SATA SSD library 039's
 * RealTekSataNativeMethodsX64/X86 call. No device: the drives are those of the board data file with
 * library = realtek and bus = sata (see storage_drives.h). Entries return a BOOL; RtAtaGetErrorCode
 * gives the last error of the disk: 0xF001 no such drive (DeviceOpenFailed), 0xF002 I/O error.
 */
#include "storage_drives.h"

#define E_OPEN 0xF001
#define E_IO 0xF002
#define SCAN_TABLE 16

static uint64_t missing[SD_MAX_DRIVES];

static sd_drive *drive(int diskNum)
{
    sd_drive *d = sd_find(diskNum, "realtek", "sata");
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

/* Fills the caller's table (16 entries) with the disk numbers of the RealTek SATA drives. */
int32_t RtAtaScanDisk(int32_t *pDiskNum, int32_t *pDiskCount)
{
    int i, n = 0;
    if (!pDiskNum || !pDiskCount) return 0;
    for (i = 0; i < SD_MAX_DRIVES && n < SCAN_TABLE; i++)
        if (sd_find(i, "realtek", "sata"))
            pDiskNum[n++] = i;
    *pDiskCount = n;
    return 1;
}

int32_t RtAtaIdentify(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t data[512];
    if (!d) return 0;
    if (!pBuffer || len < 512) return fail(d, E_IO);
    sd_ata_identify(d, data);
    memcpy(pBuffer, data, sizeof data);
    return 1;
}

/* Downloads the image in pieces (DOWNLOAD MICROCODE with offsets); the last piece activates it. */
int32_t RtAtaFwDownload(int32_t diskNum, int32_t offset, const uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    if (!pBuffer || len <= 0 || offset < 0 || (uint32_t)offset != d->fw_pending_len) return fail(d, E_IO);
    d->fw_pending_len = (uint32_t)(offset + len);
    d->fw_active_len = d->fw_pending_len;
    d->fw_commits++;
    return 1;
}

int32_t RtAtaReadSmart(int32_t diskNum, uint8_t *pSmartData, uint8_t *pSmartThreshold, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t data[512];
    if (!d) return 0;
    if (!pSmartData || len < 512) return fail(d, E_IO);
    sd_ata_smart_data(d, data);
    memcpy(pSmartData, data, sizeof data);
    if (pSmartThreshold) {
        sd_ata_smart_thresholds(d, data);
        memcpy(pSmartThreshold, data, sizeof data);
    }
    return 1;
}

int32_t RtAtaSecurityErase(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    sd_erase(d);
    d->fw_pending_len = 0;
    return 1;
}

uint64_t RtAtaGetErrorCode(int32_t diskNum)
{
    sd_drive *d = sd_find(diskNum, "realtek", "sata");
    if (d) return d->last_error;
    return (diskNum >= 0 && diskNum < SD_MAX_DRIVES) ? missing[diskNum] : E_OPEN;
}
