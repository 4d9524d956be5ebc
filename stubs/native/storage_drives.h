/*
 * storage_drives.h - the drives behind the storage stand-ins (ToolBoxDLL, RtsNvme, RtsAta, GtNvme).
 * Plain C, header only; each stand-in keeps its own copy of the drive state in memory.
 *
 * This is no device library: it reads the drives of the stand-in board from the board data file and
 * builds from them the data a drive gives its controller library (NVMe Identify Controller /
 * Identify Namespace / SMART-Health log, ATA IDENTIFY DEVICE / SMART READ DATA / thresholds), and it
 * keeps what the tools change (secure erase, firmware download, sectors and registers written).
 *
 * Board data file: stubs/board.ini (or $NORRANO_BOARD), read with board.h's reader once per process;
 * the state is never written back.
 *
 * Sections [storage.N], N = the physical drive number (0..31). Keys (';' or '#' start a comment):
 *   library     phison | realtek | generic   the controller library that answers for the drive
 *               (an Innogrit drive is a generic one with vid = 0x1DBE)
 *   bus         nvme | sata
 *   controller  controller model number (Phison: 5008 answers the standard NVMe entries, 5012/5016
 *               the VUC entries; SATA 3107..3112), default 0
 *   interface   connect-interface code the drive answers on: 0 NVMe, 3 SCSI-NVMe (Phison NVMe,
 *               default 3 for 5012/5016, else 0)
 *   bridge      1: the drive sits behind a bridge board (Phison SATA IsPhysical = false), default 0
 *   model, serial, firmware          identify strings
 *   vid, ssvid                        PCI vendor / subsystem vendor (NVMe)
 *   lba_count, lba_size               capacity in logical blocks and block size (512 or 4096)
 *   oacs, oncs, lpa, frmw             Identify Controller fields (NVMe)
 *   NVMe SMART / Health log: critical_warning, temperature (Kelvin), available_spare,
 *               spare_threshold, percentage_used, data_units_read, data_units_written, host_reads,
 *               host_writes, busy_time, power_cycles, power_on_hours, unsafe_shutdowns,
 *               media_errors, error_log_entries, warning_temp_time, critical_temp_time,
 *               temp_sensor1..temp_sensor8
 *   ATA (SATA): word76, word78, word82, word83, word85, word86, word169   IDENTIFY words
 *               attr.0xID = value worst raw [flags [threshold]]   a SMART attribute (raw: 48 bits)
 *               pe_cycles = rated erase cycles (endurance from the average erase count, default 3000)
 *   reg.0xADDR = byte list     controller registers (RealTek ReadReg/WriteReg)
 *   block.0xADDR = byte list   firmware blocks (RealTek ReadBlk)
 *   nand_id.CH.CE = byte list  NAND READ ID answer of channel CH, chip enable CE (RealTek LLF)
 *   usb_bridge  jmicron | realtek | asmedia: the drive sits in a USB enclosure behind that bridge
 *               (kernel32 stand-in: the bridge's SCSI pass-through commands reach it; give it
 *               library = none so that no controller library answers for it)
 *   usb_bridge_asic  the bridge's ASIC number, INQUIRY bytes 36-37 (ASMedia: 0x2362 ASM2362)
 */
#ifndef NORRANO_STORAGE_DRIVES_H
#define NORRANO_STORAGE_DRIVES_H

#include "board.h"

#define SD_UNUSED __attribute__((unused))
#define SD_MAX_DRIVES 32
#define SD_MAX_ATTRS 30
#define SD_PAGE 4096

typedef struct sd_page {
    uint64_t base;                 /* SD_PAGE aligned */
    uint8_t data[SD_PAGE];
    struct sd_page *next;
} sd_page;

typedef struct {
    uint8_t id, value, worst, threshold;
    uint16_t flags;
    uint64_t raw;
} sd_attr;

typedef struct {
    int present;
    char library[16], bus[8];
    char model[41], serial[21], firmware[9];
    uint32_t controller, iface, bridge;
    uint32_t vid, ssvid;
    uint64_t lba_count;
    uint32_t lba_size;
    uint32_t oacs, oncs, lpa, frmw;
    uint32_t critical_warning, temperature, available_spare, spare_threshold, percentage_used;
    uint64_t data_units_read, data_units_written, host_reads, host_writes, busy_time, power_cycles,
        power_on_hours, unsafe_shutdowns, media_errors, error_log_entries;
    uint32_t warning_temp_time, critical_temp_time, temp_sensor[8];
    uint32_t word76, word78, word82, word83, word85, word86, word169;
    sd_attr attr[SD_MAX_ATTRS];
    int attr_count;
    uint32_t pe_cycles;
    /* what the tools change */
    uint64_t nuse;
    uint32_t erase_count, fw_pending_len, fw_active_len, fw_commits;
    uint64_t last_error;
    int opened;                    /* RealTek DiskOpen */
    int powered;                   /* Phison bridge board power, on at start */
    sd_page *sectors, *regs, *blocks;
    uint8_t nand_resp[64];
    int nand_resp_len;
    char usb_bridge[16];
    uint32_t usb_bridge_asic;
} sd_drive;

static sd_drive sd_drives[SD_MAX_DRIVES];
static int sd_loaded;

/* ------------------------------------------------------------- byte stores */

static SD_UNUSED sd_page *sd_page_get(sd_page **list, uint64_t address, int create)
{
    uint64_t base = address & ~(uint64_t)(SD_PAGE - 1);
    sd_page *p;
    for (p = *list; p; p = p->next)
        if (p->base == base)
            return p;
    if (!create)
        return NULL;
    p = calloc(1, sizeof *p);
    p->base = base;
    p->next = *list;
    *list = p;
    return p;
}

static SD_UNUSED void sd_store_write(sd_page **list, uint64_t address, const uint8_t *src, size_t len)
{
    size_t i;
    for (i = 0; i < len; i++) {
        sd_page *p = sd_page_get(list, address + i, 1);
        p->data[(address + i) & (SD_PAGE - 1)] = src[i];
    }
}

static SD_UNUSED void sd_store_read(sd_page **list, uint64_t address, uint8_t *dst, size_t len)
{
    size_t i;
    for (i = 0; i < len; i++) {
        sd_page *p = sd_page_get(list, address + i, 0);
        dst[i] = p ? p->data[(address + i) & (SD_PAGE - 1)] : 0;
    }
}

static SD_UNUSED int sd_store_has(sd_page **list, uint64_t address, size_t len)
{
    size_t i;
    for (i = 0; i < len; i++) {
        sd_page *p = sd_page_get(list, address + i, 0);
        if (p && p->data[(address + i) & (SD_PAGE - 1)])
            return 1;
    }
    return 0;
}

static SD_UNUSED void sd_store_clear(sd_page **list)
{
    while (*list) {
        sd_page *n = (*list)->next;
        free(*list);
        *list = n;
    }
}

/* ------------------------------------------------------------- board file */

static void sd_copy(char *dst, size_t len, const char *v)
{
    snprintf(dst, len, "%s", v);
}

static void sd_set(sd_drive *d, const char *key, const char *v)
{
    uint64_t n = strtoull(v, NULL, 0);
    uint8_t bytes[512];
    size_t count;
    if (!strcasecmp(key, "library")) sd_copy(d->library, sizeof d->library, v);
    else if (!strcasecmp(key, "bus")) sd_copy(d->bus, sizeof d->bus, v);
    else if (!strcasecmp(key, "model")) sd_copy(d->model, sizeof d->model, v);
    else if (!strcasecmp(key, "serial")) sd_copy(d->serial, sizeof d->serial, v);
    else if (!strcasecmp(key, "firmware")) sd_copy(d->firmware, sizeof d->firmware, v);
    else if (!strcasecmp(key, "controller")) d->controller = (uint32_t)n;
    else if (!strcasecmp(key, "interface")) d->iface = (uint32_t)n;
    else if (!strcasecmp(key, "bridge")) d->bridge = (uint32_t)n;
    else if (!strcasecmp(key, "vid")) d->vid = (uint32_t)n;
    else if (!strcasecmp(key, "ssvid")) d->ssvid = (uint32_t)n;
    else if (!strcasecmp(key, "lba_count")) d->lba_count = n;
    else if (!strcasecmp(key, "lba_size")) d->lba_size = (uint32_t)n;
    else if (!strcasecmp(key, "oacs")) d->oacs = (uint32_t)n;
    else if (!strcasecmp(key, "oncs")) d->oncs = (uint32_t)n;
    else if (!strcasecmp(key, "lpa")) d->lpa = (uint32_t)n;
    else if (!strcasecmp(key, "frmw")) d->frmw = (uint32_t)n;
    else if (!strcasecmp(key, "critical_warning")) d->critical_warning = (uint32_t)n;
    else if (!strcasecmp(key, "temperature")) d->temperature = (uint32_t)n;
    else if (!strcasecmp(key, "available_spare")) d->available_spare = (uint32_t)n;
    else if (!strcasecmp(key, "spare_threshold")) d->spare_threshold = (uint32_t)n;
    else if (!strcasecmp(key, "percentage_used")) d->percentage_used = (uint32_t)n;
    else if (!strcasecmp(key, "data_units_read")) d->data_units_read = n;
    else if (!strcasecmp(key, "data_units_written")) d->data_units_written = n;
    else if (!strcasecmp(key, "host_reads")) d->host_reads = n;
    else if (!strcasecmp(key, "host_writes")) d->host_writes = n;
    else if (!strcasecmp(key, "busy_time")) d->busy_time = n;
    else if (!strcasecmp(key, "power_cycles")) d->power_cycles = n;
    else if (!strcasecmp(key, "power_on_hours")) d->power_on_hours = n;
    else if (!strcasecmp(key, "unsafe_shutdowns")) d->unsafe_shutdowns = n;
    else if (!strcasecmp(key, "media_errors")) d->media_errors = n;
    else if (!strcasecmp(key, "error_log_entries")) d->error_log_entries = n;
    else if (!strcasecmp(key, "warning_temp_time")) d->warning_temp_time = (uint32_t)n;
    else if (!strcasecmp(key, "critical_temp_time")) d->critical_temp_time = (uint32_t)n;
    else if (!strncasecmp(key, "temp_sensor", 11) && key[11] >= '1' && key[11] <= '8') d->temp_sensor[key[11] - '1'] = (uint32_t)n;
    else if (!strcasecmp(key, "word76")) d->word76 = (uint32_t)n;
    else if (!strcasecmp(key, "word78")) d->word78 = (uint32_t)n;
    else if (!strcasecmp(key, "word82")) d->word82 = (uint32_t)n;
    else if (!strcasecmp(key, "word83")) d->word83 = (uint32_t)n;
    else if (!strcasecmp(key, "word85")) d->word85 = (uint32_t)n;
    else if (!strcasecmp(key, "word86")) d->word86 = (uint32_t)n;
    else if (!strcasecmp(key, "word169")) d->word169 = (uint32_t)n;
    else if (!strcasecmp(key, "pe_cycles")) d->pe_cycles = (uint32_t)n;
    else if (!strcasecmp(key, "usb_bridge")) sd_copy(d->usb_bridge, sizeof d->usb_bridge, v);
    else if (!strcasecmp(key, "usb_bridge_asic")) d->usb_bridge_asic = (uint32_t)n;
    else if (!strncasecmp(key, "attr.", 5) && d->attr_count < SD_MAX_ATTRS) {
        sd_attr *a = &d->attr[d->attr_count++];
        char *end;
        a->id = (uint8_t)strtoul(key + 5, NULL, 0);
        a->value = (uint8_t)strtoul(v, &end, 0); v = end;
        a->worst = (uint8_t)strtoul(v, &end, 0); v = end;
        a->raw = strtoull(v, &end, 0) & 0xFFFFFFFFFFFFull; v = end;
        a->flags = (uint16_t)strtoul(v, &end, 0); v = end;
        a->threshold = (uint8_t)strtoul(v, &end, 0);
    } else if (!strncasecmp(key, "reg.", 4)) {
        count = board_parse_bytes(v, bytes, sizeof bytes);
        sd_store_write(&d->regs, strtoull(key + 4, NULL, 0), bytes, count);
    } else if (!strncasecmp(key, "block.", 6)) {
        count = board_parse_bytes(v, bytes, sizeof bytes);
        sd_store_write(&d->blocks, strtoull(key + 6, NULL, 0), bytes, count);
    }
    /* nand_id.CH.CE is looked up when a READ ID is sent (sd_nand_id) */
}

static void sd_load(void)
{
    const board_ini *ini;
    const board_section *sec;
    const board_key *k;
    int i;
    if (sd_loaded)
        return;
    sd_loaded = 1;
    ini = board_ini_default();
    if (!ini)
        return;
    for (sec = ini->first; sec; sec = sec->next) {
        sd_drive *d;
        int n;
        if (!board_section_is(sec, "storage.") || !isdigit((unsigned char)sec->name[8]))
            continue;
        n = atoi(sec->name + 8);
        if (n < 0 || n >= SD_MAX_DRIVES)
            continue;
        d = &sd_drives[n];
        d->present = 1;
        d->lba_size = 512;
        d->pe_cycles = 3000;
        d->iface = 0xFFFFFFFF;
        for (k = sec->keys; k; k = k->next)
            sd_set(d, k->name, k->value);
    }
    for (i = 0; i < SD_MAX_DRIVES; i++) {
        sd_drive *d = &sd_drives[i];
        if (!d->present)
            continue;
        if (d->iface == 0xFFFFFFFF)
            d->iface = (d->controller == 5012 || d->controller == 5016) ? 3 : 0;
        d->nuse = d->lba_count;
        d->powered = 1;
    }
}

/* The drive with that number if the library given answers for it on that bus, else NULL. */
static SD_UNUSED sd_drive *sd_find(int number, const char *library, const char *bus)
{
    sd_drive *d;
    sd_load();
    if (number < 0 || number >= SD_MAX_DRIVES)
        return NULL;
    d = &sd_drives[number];
    if (!d->present || strcasecmp(d->library, library) != 0 || strcasecmp(d->bus, bus) != 0)
        return NULL;
    return d;
}

static SD_UNUSED int sd_nand_id(int number, unsigned ch, unsigned ce, uint8_t *out, size_t max)
{
    char section[32], key[32];
    const char *v;
    snprintf(section, sizeof section, "storage.%d", number);
    snprintf(key, sizeof key, "nand_id.%u.%u", ch, ce);
    v = board_ini_get(board_ini_default(), section, key);
    return v ? (int)board_parse_bytes(v, out, max) : -1;
}

/* ------------------------------------------------------------- data builders */

static void sd_put16(uint8_t *p, uint32_t v) { p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); }
static void sd_put32(uint8_t *p, uint32_t v) { sd_put16(p, v); sd_put16(p + 2, v >> 16); }
static void sd_put64(uint8_t *p, uint64_t v) { sd_put32(p, (uint32_t)v); sd_put32(p + 4, (uint32_t)(v >> 32)); }

/* Space-padded ASCII field. */
static void sd_text(uint8_t *p, size_t len, const char *s)
{
    size_t i, n = strlen(s);
    for (i = 0; i < len; i++)
        p[i] = (uint8_t)(i < n ? s[i] : ' ');
}

/* ATA string: two characters per word, the first in the high byte. */
static void sd_ata_text(uint8_t *p, size_t len, const char *s)
{
    size_t i;
    sd_text(p, len, s);
    for (i = 0; i + 1 < len; i += 2) {
        uint8_t t = p[i];
        p[i] = p[i + 1];
        p[i + 1] = t;
    }
}

static unsigned sd_log2(uint32_t v)
{
    unsigned n = 0;
    while (v > 1) { v >>= 1; n++; }
    return n;
}

/* NVMe Identify Controller (4096 bytes). */
static SD_UNUSED void sd_nvme_identify_controller(const sd_drive *d, uint8_t *buf)
{
    memset(buf, 0, 4096);
    sd_put16(buf + 0, d->vid);
    sd_put16(buf + 2, d->ssvid ? d->ssvid : d->vid);
    sd_text(buf + 4, 20, d->serial);
    sd_text(buf + 24, 40, d->model);
    sd_text(buf + 64, 8, d->firmware);
    sd_put32(buf + 80, 0x00010300);              /* VER 1.3 */
    sd_put16(buf + 256, d->oacs);
    buf[260] = (uint8_t)(d->frmw ? d->frmw : 0x02);
    buf[261] = (uint8_t)d->lpa;
    sd_put16(buf + 266, 343);                    /* WCTEMP */
    sd_put16(buf + 268, 353);                    /* CCTEMP */
    sd_put64(buf + 280, d->lba_count * d->lba_size);   /* TNVMCAP (low 64 bits) */
    buf[512] = 0x66;                             /* SQES */
    buf[513] = 0x44;                             /* CQES */
    sd_put32(buf + 516, 1);                      /* NN */
    sd_put16(buf + 520, d->oncs);
}

/* NVMe Identify Namespace (4096 bytes), one LBA format. */
static SD_UNUSED void sd_nvme_identify_namespace(const sd_drive *d, uint8_t *buf)
{
    memset(buf, 0, 4096);
    sd_put64(buf + 0, d->lba_count);
    sd_put64(buf + 8, d->lba_count);
    sd_put64(buf + 16, d->nuse);
    buf[25] = 0;                                 /* NLBAF: one format */
    buf[26] = 0;                                 /* FLBAS: format 0 */
    buf[128 + 2] = (uint8_t)sd_log2(d->lba_size);   /* LBAF0.LBADS */
}

/* NVMe SMART / Health Information log (512 bytes). */
static SD_UNUSED void sd_nvme_smart_log(const sd_drive *d, uint8_t *buf)
{
    int i;
    memset(buf, 0, 512);
    buf[0] = (uint8_t)d->critical_warning;
    sd_put16(buf + 1, d->temperature);
    buf[3] = (uint8_t)d->available_spare;
    buf[4] = (uint8_t)d->spare_threshold;
    buf[5] = (uint8_t)d->percentage_used;
    sd_put64(buf + 32, d->data_units_read);
    sd_put64(buf + 48, d->data_units_written);
    sd_put64(buf + 64, d->host_reads);
    sd_put64(buf + 80, d->host_writes);
    sd_put64(buf + 96, d->busy_time);
    sd_put64(buf + 112, d->power_cycles);
    sd_put64(buf + 128, d->power_on_hours);
    sd_put64(buf + 144, d->unsafe_shutdowns);
    sd_put64(buf + 160, d->media_errors);
    sd_put64(buf + 176, d->error_log_entries);
    sd_put32(buf + 192, d->warning_temp_time);
    sd_put32(buf + 196, d->critical_temp_time);
    for (i = 0; i < 8; i++)
        sd_put16(buf + 200 + 2 * i, d->temp_sensor[i]);
}

/* ATA IDENTIFY DEVICE (512 bytes). */
static SD_UNUSED void sd_ata_identify(const sd_drive *d, uint8_t *buf)
{
    uint64_t lba28 = d->lba_count > 0x0FFFFFFF ? 0x0FFFFFFF : d->lba_count;
    uint8_t sum = 0;
    int i;
    memset(buf, 0, 512);
    sd_put16(buf + 2 * 0, 0x0040);               /* fixed device */
    sd_ata_text(buf + 2 * 10, 20, d->serial);
    sd_ata_text(buf + 2 * 23, 8, d->firmware);
    sd_ata_text(buf + 2 * 27, 40, d->model);
    sd_put16(buf + 2 * 47, 0x8010);
    sd_put16(buf + 2 * 49, 0x0F00);              /* LBA, DMA */
    sd_put32(buf + 2 * 60, (uint32_t)lba28);
    sd_put16(buf + 2 * 76, d->word76);
    sd_put16(buf + 2 * 78, d->word78);
    sd_put16(buf + 2 * 80, 0x03F0);              /* ATA8-ACS */
    sd_put16(buf + 2 * 82, d->word82);
    sd_put16(buf + 2 * 83, d->word83 | 0x0400);  /* 48-bit address */
    sd_put16(buf + 2 * 85, d->word85);
    sd_put16(buf + 2 * 86, d->word86 | 0x0400);
    sd_put64(buf + 2 * 100, d->lba_count);
    sd_put16(buf + 2 * 169, d->word169);
    sd_put16(buf + 2 * 217, 0x0001);             /* non-rotating */
    buf[510] = 0xA5;                             /* integrity word: signature, checksum */
    for (i = 0; i < 511; i++)
        sum = (uint8_t)(sum + buf[i]);
    buf[511] = (uint8_t)(0x100 - sum);
}

/* SMART READ DATA (512 bytes): version, 30 entries of 12 bytes, checksum. */
static SD_UNUSED void sd_ata_smart_data(const sd_drive *d, uint8_t *buf)
{
    uint8_t sum = 0;
    int i;
    memset(buf, 0, 512);
    sd_put16(buf, 0x0010);
    for (i = 0; i < d->attr_count; i++) {
        uint8_t *e = buf + 2 + 12 * i;
        const sd_attr *a = &d->attr[i];
        uint64_t raw = a->raw;
        e[0] = a->id;
        sd_put16(e + 1, a->flags);
        e[3] = a->value;
        e[4] = a->worst;
        sd_put32(e + 5, (uint32_t)raw);
        sd_put16(e + 9, (uint32_t)(raw >> 32));
    }
    for (i = 0; i < 511; i++)
        sum = (uint8_t)(sum + buf[i]);
    buf[511] = (uint8_t)(0x100 - sum);
}

/* SMART READ THRESHOLDS (512 bytes). */
static SD_UNUSED void sd_ata_smart_thresholds(const sd_drive *d, uint8_t *buf)
{
    int i;
    memset(buf, 0, 512);
    sd_put16(buf, 0x0010);
    for (i = 0; i < d->attr_count; i++) {
        buf[2 + 12 * i] = d->attr[i].id;
        buf[2 + 12 * i + 1] = d->attr[i].threshold;
    }
}

static SD_UNUSED const sd_attr *sd_attribute(const sd_drive *d, uint8_t id)
{
    int i;
    for (i = 0; i < d->attr_count; i++)
        if (d->attr[i].id == id)
            return &d->attr[i];
    return NULL;
}

/* Secure erase: every user block unmapped, the namespace empty. */
static SD_UNUSED void sd_erase(sd_drive *d)
{
    sd_store_clear(&d->sectors);
    d->nuse = 0;
    d->erase_count++;
}

#endif
