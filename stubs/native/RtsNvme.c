/*
 * RtsNvme.c - plain stand-in for RtsNvme.dll, the RealTek NVMe SSD library 039's
 * RealTekPCIeNativeMethodsX64/X86 call. No device: the drives are those of the board data file with
 * library = realtek and bus = nvme (see storage_drives.h): identify, SMART log, firmware
 * download/activate, erase, and the RealTek low-level entries over the drive's state (sectors
 * written by Write10, registers seeded from reg.0xADDR, firmware blocks from block.0xADDR, the NAND
 * READ ID answers from nand_id.CH.CE). The low-level entries need RtNvmeDiskOpen first. Entries
 * return a BOOL; RtNvmeGetErrorCode gives the last error of the disk: 0xF001 no such drive or not
 * opened (DeviceOpenFailed), 0xF002 I/O error.
 */
#include "storage_drives.h"

#define E_OPEN 0xF001
#define E_IO 0xF002
#define SCAN_TABLE 16
#define SECTOR 512

static uint64_t missing[SD_MAX_DRIVES];

static sd_drive *drive(int diskNum)
{
    sd_drive *d = sd_find(diskNum, "realtek", "nvme");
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

/* A drive opened with RtNvmeDiskOpen, for the low-level entries. */
static sd_drive *opened(int diskNum)
{
    sd_drive *d = drive(diskNum);
    if (d && !d->opened) {
        fail(d, E_OPEN);
        return NULL;
    }
    return d;
}

/* Fills the caller's table (16 entries) with the disk numbers of the RealTek NVMe drives. */
int32_t RtNvmeScanDisk(int32_t *pDiskNum, int32_t *pDiskCount)
{
    int i, n = 0;
    if (!pDiskNum || !pDiskCount) return 0;
    for (i = 0; i < SD_MAX_DRIVES && n < SCAN_TABLE; i++)
        if (sd_find(i, "realtek", "nvme"))
            pDiskNum[n++] = i;
    *pDiskCount = n;
    return 1;
}

int32_t RtNvmeIdentifyCtrl(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t page[4096];
    if (!d) return 0;
    if (!pBuffer || len <= 0) return fail(d, E_IO);
    sd_nvme_identify_controller(d, page);
    memcpy(pBuffer, page, (size_t)(len < 4096 ? len : 4096));
    return 1;
}

int32_t RtNvmeIdentifyNs(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t page[4096];
    if (!d) return 0;
    if (!pBuffer || len <= 0) return fail(d, E_IO);
    sd_nvme_identify_namespace(d, page);
    memcpy(pBuffer, page, (size_t)(len < 4096 ? len : 4096));
    return 1;
}

/* Pieces must follow each other (offset = bytes already downloaded). */
int32_t RtNvmeFwDownload(int32_t diskNum, int32_t offset, const uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    if (!pBuffer || len <= 0 || offset < 0 || (uint32_t)offset != d->fw_pending_len) return fail(d, E_IO);
    d->fw_pending_len = (uint32_t)(offset + len);
    return 1;
}

int32_t RtNvmeFwActive(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    if (d->fw_pending_len == 0) return fail(d, E_IO);
    d->fw_active_len = d->fw_pending_len;
    d->fw_pending_len = 0;
    d->fw_commits++;
    return 1;
}

int32_t RtNvmeReadSmart(int32_t diskNum, uint8_t *pBuffer, int32_t len)
{
    sd_drive *d = drive(diskNum);
    uint8_t log[512];
    if (!d) return 0;
    if (!pBuffer || len < 512) return fail(d, E_IO);
    sd_nvme_smart_log(d, log);
    memcpy(pBuffer, log, sizeof log);
    return 1;
}

int32_t RtNvmeSecurityErase(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    sd_erase(d);
    return 1;
}

/* Format with Secure Erase Setting 0 (no secure erase): the namespace is emptied all the same. */
int32_t RtNvmeSES0Erase(int32_t diskNum)
{
    return RtNvmeSecurityErase(diskNum);
}

uint64_t RtNvmeGetErrorCode(int32_t diskNum)
{
    sd_drive *d = sd_find(diskNum, "realtek", "nvme");
    if (d) return d->last_error;
    return (diskNum >= 0 && diskNum < SD_MAX_DRIVES) ? missing[diskNum] : E_OPEN;
}

int32_t RtNvmeDiskOpen(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    d->opened = 1;
    return 1;
}

int32_t RtNvmeDiskClose(int32_t diskNum)
{
    sd_drive *d = drive(diskNum);
    if (!d) return 0;
    if (!d->opened) return fail(d, E_OPEN);
    d->opened = 0;
    return 1;
}

/* One bit per block from slba (bit 0 of byte 0 first): 1 when the block holds written data. */
int32_t RtNvmeReadL2pBitMap(int32_t diskNum, uint64_t slba, int32_t nlb, int32_t len, uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    int32_t i;
    if (!d) return 0;
    if (!rbuffer || nlb <= 0 || len < (nlb + 7) / 8 || slba + (uint64_t)nlb > d->lba_count) return fail(d, E_IO);
    memset(rbuffer, 0, (size_t)len);
    for (i = 0; i < nlb; i++)
        if (sd_store_has(&d->sectors, (slba + (uint64_t)i) * SECTOR, SECTOR))
            rbuffer[i / 8] |= (uint8_t)(1u << (i % 8));
    return 1;
}

int32_t RtNvmeRead10(int32_t diskNum, uint32_t lba, int32_t secNum, int32_t len, uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!rbuffer || secNum <= 0 || len < secNum * SECTOR || (uint64_t)lba + (uint64_t)secNum > d->lba_count) return fail(d, E_IO);
    sd_store_read(&d->sectors, (uint64_t)lba * SECTOR, rbuffer, (size_t)secNum * SECTOR);
    return 1;
}

int32_t RtNvmeWrite10(int32_t diskNum, uint32_t lba, int32_t secNum, int32_t len, const uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!rbuffer || secNum <= 0 || len < secNum * SECTOR || (uint64_t)lba + (uint64_t)secNum > d->lba_count) return fail(d, E_IO);
    sd_store_write(&d->sectors, (uint64_t)lba * SECTOR, rbuffer, (size_t)secNum * SECTOR);
    d->nuse = d->lba_count;
    return 1;
}

int32_t RtNvmeReadReg(int32_t diskNum, uint32_t addr, int32_t length, uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!rbuffer || length <= 0) return fail(d, E_IO);
    sd_store_read(&d->regs, addr, rbuffer, (size_t)length);
    return 1;
}

int32_t RtNvmeWriteReg(int32_t diskNum, uint32_t addr, int32_t length, const uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!rbuffer || length <= 0) return fail(d, E_IO);
    sd_store_write(&d->regs, addr, rbuffer, (size_t)length);
    return 1;
}

/* Reads firmware blocks (secNum sectors from addr) into rbuffer (length bytes). */
int32_t RtNvmeReadBlk(int32_t diskNum, uint32_t addr, int32_t secNum, int32_t length, uint8_t *rbuffer)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!rbuffer || secNum <= 0 || length <= 0) return fail(d, E_IO);
    sd_store_read(&d->blocks, addr, rbuffer, (size_t)(length < secNum * SECTOR ? length : secNum * SECTOR));
    return 1;
}

/* Sends READ ID to the NAND at channel ch, chip enable ce; RtNvmeLlfResp returns its answer. */
int32_t RtNvmeLlfReadId(int32_t diskNum, uint8_t ch, uint8_t ce)
{
    sd_drive *d = opened(diskNum);
    int n;
    if (!d) return 0;
    n = sd_nand_id(diskNum, ch, ce, d->nand_resp, sizeof d->nand_resp);
    if (n <= 0) {
        d->nand_resp_len = 0;
        return fail(d, E_IO);                     /* no NAND there */
    }
    d->nand_resp_len = n;
    return 1;
}

int32_t RtNvmeLlfResp(int32_t diskNum, int32_t length, uint8_t *pDataOut)
{
    sd_drive *d = opened(diskNum);
    if (!d) return 0;
    if (!pDataOut || length <= 0 || d->nand_resp_len == 0) return fail(d, E_IO);
    memset(pDataOut, 0, (size_t)length);
    memcpy(pDataOut, d->nand_resp, (size_t)(length < d->nand_resp_len ? length : d->nand_resp_len));
    return 1;
}
