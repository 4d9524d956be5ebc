/*
 * ToolBoxDLL.c - plain stand-in for ToolBoxDLL.dll, the Phison SSD tool-box library that 039's
 * PhisonSataNativeMethods(V01) and PhisonPCIeNativeMethods call. No device: the drives are those of
 * the board data file with library = phison (see storage_drives.h), and what the tools do to them
 * (secure erase, firmware download) lasts for the process.
 * SATA entries answer drives with bus = sata; the standard NVMe entries drives with bus = nvme and
 * controller 5007/5008, the VUC_5012 entries controller 5012/5016, on the drive's connect interface.
 * NVMe entries return 0 or an error code: 2 no such drive, 0x37 not supported by the drive,
 * 0xA0 bad argument.
 */
#include "storage_drives.h"

#define OK 0
#define E_NO_DRIVE 2
#define E_NOT_SUPPORTED 0x37
#define E_BAD_ARGUMENT 0xA0

typedef int32_t BOOL32;

/* ---------------------------------------------------------------- SATA */

static sd_drive *sata(uint8_t drive, BOOL32 is_physical)
{
    sd_drive *d = sd_find(drive, "phison", "sata");
    if (!d)
        return NULL;
    if (!is_physical != !!d->bridge)      /* IsPhysical asks for an on-board drive */
        return NULL;
    return d;
}

static uint32_t average_erase(const sd_drive *d)
{
    const sd_attr *a = sd_attribute(d, 173);      /* bytes 2-3 of the raw value: average */
    return a ? (uint32_t)((a->raw >> 16) & 0xFFFF) : 0;
}

static float endurance(const sd_drive *d)
{
    const sd_attr *life = sd_attribute(d, 231);   /* SSD life left: percent in raw byte 0 */
    uint32_t average;
    if (life)
        return (float)(life->raw & 0xFF);
    average = average_erase(d);
    if (average >= d->pe_cycles)
        return 0.0f;
    return 100.0f - (100.0f * (float)average / (float)d->pe_cycles);
}

BOOL32 GetIdentifyInfo(uint8_t Driver, BOOL32 IsPhysical, uint8_t *IdentifyBuffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    if (!d || !IdentifyBuffer)
        return 0;
    sd_ata_identify(d, IdentifyBuffer);
    return 1;
}

BOOL32 Check_AHCI_Support(uint8_t Driver, BOOL32 IsPhysical)
{
    sd_drive *d = sata(Driver, IsPhysical);
    return d && (d->word76 & 0x0100);             /* NCQ needs the AHCI interface */
}

BOOL32 Check_NCQ_Support(uint8_t Driver, BOOL32 IsPhysical)
{
    sd_drive *d = sata(Driver, IsPhysical);
    return d && (d->word76 & 0x0100);
}

BOOL32 Check_SMART_Support(uint8_t Driver, BOOL32 IsPhysical)
{
    sd_drive *d = sata(Driver, IsPhysical);
    return d && (d->word82 & 0x0001);
}

BOOL32 Check_Trim_Support(uint8_t Driver, BOOL32 IsPhysical)
{
    sd_drive *d = sata(Driver, IsPhysical);
    return d && (d->word169 & 0x0001);
}

BOOL32 ReadSmartData(uint8_t Driver, BOOL32 IsPhysical, uint8_t *SmartBuffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    if (!d || !SmartBuffer)
        return 0;
    sd_ata_smart_data(d, SmartBuffer);
    return 1;
}

int32_t PowerOnHours(uint8_t Driver, BOOL32 IsPhysical, uint8_t *SmartBuffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    const sd_attr *a = d ? sd_attribute(d, 9) : NULL;
    if (d && SmartBuffer)
        sd_ata_smart_data(d, SmartBuffer);
    return a ? (int32_t)(uint32_t)a->raw : 0;
}

int32_t AverageErase(uint8_t Driver, BOOL32 IsPhysical, uint8_t *buffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    if (d && buffer)
        sd_ata_smart_data(d, buffer);
    return d ? (int32_t)average_erase(d) : 0;
}

float GetEndurance(uint8_t Driver, BOOL32 IsPhysical, uint8_t *buffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    if (!d) {
        if (buffer)
            strcpy((char *)buffer, "Drive not found.");
        return 0.0f;
    }
    return endurance(d);
}

float GetEnduranceEx(uint8_t Driver, BOOL32 IsPhysical, char *Err_Msg)
{
    return GetEndurance(Driver, IsPhysical, (uint8_t *)Err_Msg);
}

/* Controller_Type: the model number less 3100 (PhisonSataConverter.ToControllerType). */
BOOL32 Security_Erase(uint8_t Driver, BOOL32 IsPhysical, int32_t Windows_Ver, int32_t Controller_Type, char *Err_Msg)
{
    sd_drive *d = sata(Driver, IsPhysical);
    (void)Windows_Ver;
    if (!d) {
        if (Err_Msg) strcpy(Err_Msg, "Drive not found.");
        return 0;
    }
    if (Controller_Type <= 0 || (uint32_t)Controller_Type != d->controller - 3100) {
        if (Err_Msg) strcpy(Err_Msg, "Controller type mismatch.");
        return 0;
    }
    sd_erase(d);
    if (Err_Msg) Err_Msg[0] = 0;
    return 1;
}

BOOL32 DownLoadMicroCode_ATA(uint8_t Driver, BOOL32 IsPhysical, BOOL32 IsPreformat, const uint8_t *RawBuffer, int32_t RawBufferLength, char *ReplyBuffer)
{
    sd_drive *d = sata(Driver, IsPhysical);
    (void)IsPreformat;
    if (!d) {
        if (ReplyBuffer) strcpy(ReplyBuffer, "Create Handle Failed.");
        return 0;
    }
    if (!RawBuffer || RawBufferLength <= 0) {
        if (ReplyBuffer) strcpy(ReplyBuffer, "DownLoadMicroCode Failed.");
        return 0;
    }
    d->fw_active_len = (uint32_t)RawBufferLength;
    d->fw_commits++;
    if (ReplyBuffer) strcpy(ReplyBuffer, "DownLoadMicroCode OK.");
    return 1;
}

/* ---------------------------------------------------------------- NVMe */

static int nvme(uint8_t drive, int32_t iface, int vuc, sd_drive **out)
{
    sd_drive *d = sd_find(drive, "phison", "nvme");
    int is_vuc;
    *out = NULL;
    if (!d)
        return E_NO_DRIVE;
    is_vuc = (d->controller == 5012 || d->controller == 5016);
    if (is_vuc != vuc || (uint32_t)iface != d->iface)
        return E_NOT_SUPPORTED;
    *out = d;
    return OK;
}

int32_t Identify_Controller(uint8_t DriveNumber, int32_t ConnectInterface, uint8_t *Buffer)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    if (r) return r;
    if (!Buffer) return E_BAD_ARGUMENT;
    sd_nvme_identify_controller(d, Buffer);
    return OK;
}

int32_t Identify_Namespace(uint8_t DriveNumber, int32_t ConnectInterface, uint8_t *Buffer)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    if (r) return r;
    if (!Buffer) return E_BAD_ARGUMENT;
    sd_nvme_identify_namespace(d, Buffer);
    return OK;
}

/* NamespaceId 1 or 0xFFFFFFFF (the controller's log); this drive keeps one log for both. */
int32_t Get_Standard_Smart(uint8_t DriveNumber, int32_t ConnectInterface, uint32_t NamespaceId, uint8_t *Buffer)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    if (r) return r;
    if (!Buffer || (NamespaceId != 1 && NamespaceId != 0xFFFFFFFFu)) return E_BAD_ARGUMENT;
    sd_nvme_smart_log(d, Buffer);
    return OK;
}

int32_t Firmware_Download(uint8_t DriveNumber, int32_t ConnectInterface, const uint8_t *Image, uint32_t ImageLength)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    if (r) return r;
    if (!Image || ImageLength == 0) return E_BAD_ARGUMENT;
    d->fw_pending_len = ImageLength;
    return OK;
}

/* CommitAction 0/1: replace the image in the slot (1: and activate it at the next reset). */
int32_t Firmware_Commit(uint8_t DriveNumber, int32_t ConnectInterface, int32_t FirmwareSlot, int32_t CommitAction)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    (void)FirmwareSlot;
    if (r) return r;
    if (CommitAction < 0 || CommitAction > 3) return E_BAD_ARGUMENT;
    if (d->fw_pending_len == 0) return 0x07;          /* no image downloaded */
    d->fw_active_len = d->fw_pending_len;
    d->fw_pending_len = 0;
    d->fw_commits++;
    return OK;
}

/* SecureEraseSettings 1: user data erase. */
int32_t Format_Nvm(uint8_t DriveNumber, int32_t ConnectInterface, uint32_t NamespaceId, int32_t SecureEraseSettings, int32_t LbaFormat)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 0, &d);
    if (r) return r;
    if (NamespaceId != 1 || LbaFormat != 0 || SecureEraseSettings < 0 || SecureEraseSettings > 2) return E_BAD_ARGUMENT;
    sd_erase(d);
    return OK;
}

/* Cns 1: controller, Cns 0: namespace NamespaceId. */
int32_t Vuc_Identify_5012(uint8_t DriveNumber, int32_t ConnectInterface, uint8_t Cns, uint32_t NamespaceId, uint8_t *Buffer, uint32_t BufferLength)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    if (r) return r;
    if (!Buffer || BufferLength < 4096) return E_BAD_ARGUMENT;
    if (Cns == 1)
        sd_nvme_identify_controller(d, Buffer);
    else if (Cns == 0 && NamespaceId == 1)
        sd_nvme_identify_namespace(d, Buffer);
    else
        return E_BAD_ARGUMENT;
    return OK;
}

int32_t Vuc_Get_Log_Page_Loop_5012(uint8_t DriveNumber, int32_t ConnectInterface, uint8_t LogId, uint8_t NamespaceId, uint32_t Offset, uint8_t *Buffer, uint32_t BufferLength)
{
    sd_drive *d;
    uint8_t log[512];
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    (void)NamespaceId;
    if (r) return r;
    if (!Buffer || LogId != 0x02 || Offset >= sizeof log) return E_BAD_ARGUMENT;
    sd_nvme_smart_log(d, log);
    memset(Buffer, 0, BufferLength);
    memcpy(Buffer, log + Offset, BufferLength < sizeof log - Offset ? BufferLength : sizeof log - Offset);
    return OK;
}

int32_t Vuc_Download_Image_Loop_5012(uint8_t DriveNumber, int32_t ConnectInterface, const uint8_t *Image, uint32_t ImageLength)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    if (r) return r;
    if (!Image || ImageLength == 0) return E_BAD_ARGUMENT;
    d->fw_pending_len = ImageLength;
    return OK;
}

int32_t Vuc_Commit_Image_5012(uint8_t DriveNumber, int32_t ConnectInterface, int32_t FirmwareSlot, int32_t CommitAction, int32_t BootPartitionId)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    (void)FirmwareSlot; (void)BootPartitionId;
    if (r) return r;
    if (CommitAction < 0 || CommitAction > 3) return E_BAD_ARGUMENT;
    if (d->fw_pending_len == 0) return 0x07;
    d->fw_active_len = d->fw_pending_len;
    d->fw_pending_len = 0;
    d->fw_commits++;
    return OK;
}

/* FormatMode 1: normal format; NamespaceFormatMode 1: the namespace only. */
int32_t Vuc_Format_Nvm_5012(uint8_t DriveNumber, int32_t ConnectInterface, int32_t FormatMode, int32_t SignalsMapping, int32_t StartLba, int32_t LbaRange, int32_t MediaCleaning, int32_t NamespaceFormatMode)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    (void)SignalsMapping; (void)MediaCleaning;
    if (r) return r;
    if (FormatMode != 1 || NamespaceFormatMode != 1 || StartLba < 0 || LbaRange < 0) return E_BAD_ARGUMENT;
    sd_erase(d);
    return OK;
}

/* Renames the active image's slot before a PS5016 download; nothing to keep here. */
int32_t Reset_FW_Name_5016(uint8_t DriveNumber, int32_t ConnectInterface)
{
    sd_drive *d;
    int r = nvme(DriveNumber, ConnectInterface, 1, &d);
    if (r) return r;
    return d->controller == 5016 ? OK : E_NOT_SUPPORTED;
}

/* ---------------------------------------------------------------- PCIe bridge board */

static sd_drive *bridged(uint8_t drive)
{
    sd_drive *d = sd_find(drive, "phison", "nvme");
    return (d && d->bridge) ? d : NULL;
}

int32_t Phison_Bridge_PowerON(uint8_t DriveNumber)
{
    sd_drive *d = bridged(DriveNumber);
    if (!d) return E_NO_DRIVE;
    d->powered = 1;
    return OK;
}

int32_t Phison_Bridge_PowerOFF(uint8_t DriveNumber)
{
    sd_drive *d = bridged(DriveNumber);
    if (!d) return E_NO_DRIVE;
    d->powered = 0;
    return OK;
}

int32_t Phison_Bridge_ReadSMART(uint8_t DriveNumber, uint8_t *Buffer)
{
    sd_drive *d = bridged(DriveNumber);
    if (!d) return E_NO_DRIVE;
    if (!d->powered) return E_NOT_SUPPORTED;      /* powered off */
    if (!Buffer) return E_BAD_ARGUMENT;
    sd_nvme_smart_log(d, Buffer);
    return OK;
}

int32_t Phison_Bridge_ReadIdentify(uint8_t DriveNumber, uint8_t *Buffer)
{
    sd_drive *d = bridged(DriveNumber);
    if (!d) return E_NO_DRIVE;
    if (!d->powered) return E_NOT_SUPPORTED;
    if (!Buffer) return E_BAD_ARGUMENT;
    sd_nvme_identify_controller(d, Buffer);
    return OK;
}
