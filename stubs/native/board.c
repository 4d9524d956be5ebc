/*
 * board.c -> bin/libboard.so: the stand-in board (a plain device model, no real hardware).
 *
 * It holds, once per process, the state of the board stubs/board.ini describes, and the native
 * stand-ins (ycc.c, yccV2.c, YccDrvv2.c, YccDrvv3.c, ...) reach it through board_machine() in
 * board.h. Everything starts from the file and changes only by what the program writes:
 *
 *   devices on the I/O ports, in the order a port is decoded
 *     - PCI configuration mechanism #1: CONFIG_ADDRESS 0xCF8 (dword), CONFIG_DATA 0xCFC-0xCFF
 *     - the SMBus host controller (Intel/AMD SMBus I/O registers) at the I/O base its PCI
 *       function's BAR holds, with its slaves        [smbus], [smbus.ADDR]
 *     - index/data chips (CMOS, Super I/O, a chip's environment controller)   [ioindex.NAME]
 *     - plain ports that keep what was last written                           [io]
 *     - nothing: reads give 0xFF (an idle bus), writes vanish
 *   the software SMI port (a write of AL with the register set of SMICmd)     [smi], [smi.N]
 *   PCI configuration space, also memory-mapped at the ECAM base              [pci], [pci.B.D.F]
 *     - base address registers answer sizing through 0xCF8/0xCFC (ECAM is memory) bar_size.0xOFFSET
 *   physical memory: one sparse 64 GiB space, all mappings alias it           [memory], [memory.*]
 *   MSRs of the CPU (absent ones fault)                                       [msr], [msr.*]
 *     - the Intel overclocking mailbox MSR, which answers commands             [ocmailbox]
 *       and reaches the memory controller's timing registers (040)           [ocmailbox_mc]
 *       and keeps the CPU voltage overrides per domain (040 volt)            [ocmailbox_vf]
 *   CPUID leaves                                                              [cpu], [cpuid.LEAF]
 *
 * A new device: parse its section in board_init() and claim its ports in io_read_byte() /
 * io_write_byte() ahead of the plain ports.
 */
#include "board.h"
#include <sys/mman.h>
#include <stdarg.h>

#define PHYS_SPACE (1ULL << 36)          /* the modelled physical address space, 64 GiB */
#define PAGE 4096ULL

static pthread_mutex_t lock;
static const board_ini *g_ini;
static uint8_t *g_phys;                  /* PHYS_SPACE bytes, reserved, touched on use */

/* ------------------------------------------------------------------ helpers */

static void warn(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fprintf(stderr, "norrano board: ");
    vfprintf(stderr, fmt, ap);
    fprintf(stderr, "\n");
    va_end(ap);
}

/* Writes a key's value at dst: one number is a little-endian dword, several are bytes. */
static size_t put_value(uint8_t *dst, size_t room, const char *value)
{
    if (board_count_numbers(value) == 1) {
        uint32_t v = (uint32_t)board_parse_u64(value, NULL);
        size_t n = room < 4 ? room : 4, i;
        for (i = 0; i < n; i++) dst[i] = (uint8_t)(v >> (8 * i));
        return n;
    }
    return board_parse_bytes(value, dst, room);
}

static int key_number(const char *name, uint64_t *out)
{
    int ok;
    *out = board_parse_u64(name, &ok);
    return ok;
}

/* ------------------------------------------------------------------ physical memory */

static void *phys_map(uint64_t address, uint64_t length)
{
    if (!g_phys || address >= PHYS_SPACE || length > PHYS_SPACE - address) return NULL;
    return g_phys + address;
}

static uint64_t phys_of(const void *mapped)
{
    const uint8_t *p = (const uint8_t *)mapped;
    if (!g_phys || p < g_phys || p >= g_phys + PHYS_SPACE) return 0;
    return (uint64_t)(p - g_phys);
}

static void seed_memory(const board_section *s)
{
    const board_key *k;
    for (k = s->keys; k; k = k->next) {
        uint64_t addr;
        const char *dot = strchr(k->name, '.');
        const char *kind = dot ? k->name : "";
        if (!key_number(dot ? dot + 1 : k->name, &addr)) continue;
        if (addr >= PHYS_SPACE) { warn("[%s] %s: beyond the physical space", s->name, k->name); continue; }
        if (!dot) {
            put_value(g_phys + addr, PHYS_SPACE - addr, k->value);
        } else if (strncasecmp(kind, "fill.", 5) == 0) {
            uint8_t lb[2] = { 0, 0 };
            uint64_t len = strtoull(k->value, NULL, 0);
            const char *sp = strpbrk(k->value, " \t,");
            if (sp) board_parse_bytes(sp, lb, 1);
            if (len > PHYS_SPACE - addr) len = PHYS_SPACE - addr;
            memset(g_phys + addr, lb[0], len);
        } else if (strncasecmp(kind, "text.", 5) == 0) {
            size_t len = strlen(k->value);
            if (len > PHYS_SPACE - addr) len = PHYS_SPACE - addr;
            memcpy(g_phys + addr, k->value, len);
        } else if (strncasecmp(kind, "file.", 5) == 0) {
            char path[4096];
            FILE *f;
            if (k->value[0] == '/') snprintf(path, sizeof path, "%s", k->value);
            else snprintf(path, sizeof path, "%s/%s", g_ini->dir, k->value);
            f = fopen(path, "rb");
            if (!f) { warn("[%s] %s: can't read %s", s->name, k->name, path); continue; }
            (void)fread(g_phys + addr, 1, PHYS_SPACE - addr, f);
            fclose(f);
        }
    }
}

/* Kernel pages for YCC_Alloc_Kernel_PhysMem: taken from [memory] kernel_pool = BASE SIZE. */
typedef struct kpage { uint64_t handle, address, size; struct kpage *next; } kpage;
static kpage *g_kpages;
static uint64_t g_pool_base, g_pool_size, g_next_handle = 1;

static uint32_t phys_alloc(uint32_t size, uint64_t *handle, uint64_t *address, void **mapped)
{
    uint64_t want = (size + PAGE - 1) / PAGE * PAGE, at = g_pool_base;
    kpage *p, *n;
    if (size == 0) return 87; /* ERROR_INVALID_PARAMETER */
    pthread_mutex_lock(&lock);
    /* first fit, pages in address order */
    for (p = g_kpages; p; p = p->next) {
        if (p->address >= at + want) break;
        if (p->address + p->size > at) at = p->address + p->size;
    }
    if (at + want > g_pool_base + g_pool_size) { pthread_mutex_unlock(&lock); return 8; }
    n = (kpage *)calloc(1, sizeof *n);
    n->handle = g_next_handle++;
    n->address = at;
    n->size = want;
    if (!g_kpages || g_kpages->address > at) { n->next = g_kpages; g_kpages = n; }
    else {
        for (p = g_kpages; p->next && p->next->address < at; p = p->next) ;
        n->next = p->next; p->next = n;
    }
    memset(g_phys + at, 0, want);
    *handle = n->handle;
    *address = at;
    *mapped = g_phys + at;
    pthread_mutex_unlock(&lock);
    return 0;
}

static uint32_t phys_free(uint64_t handle)
{
    kpage **pp;
    pthread_mutex_lock(&lock);
    for (pp = &g_kpages; *pp; pp = &(*pp)->next)
        if ((*pp)->handle == handle) {
            kpage *d = *pp;
            *pp = d->next;
            free(d);
            pthread_mutex_unlock(&lock);
            return 0;
        }
    pthread_mutex_unlock(&lock);
    return 6; /* ERROR_INVALID_HANDLE */
}

static int phys_of_handle(uint64_t handle, uint64_t *address)
{
    kpage *p;
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (p = g_kpages; p; p = p->next) if (p->handle == handle) { *address = p->address; ok = 1; break; }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* ------------------------------------------------------------------ PCI configuration space */

static uint64_t g_ecam_base = 0xE0000000ULL;
static uint32_t g_ecam_buses = 8;
static uint8_t g_pci_present[256 * 32 * 8 / 8];

static int pci_present(uint32_t bus, uint32_t dev, uint32_t fn)
{
    uint32_t i = (bus & 0xFF) << 8 | (dev & 31) << 3 | (fn & 7);
    return (g_pci_present[i >> 3] >> (i & 7)) & 1;
}

static uint8_t *pci_space(uint32_t bus, uint32_t dev, uint32_t fn)
{
    return g_phys + g_ecam_base + ((uint64_t)(bus & 0xFF) << 20 | (dev & 31) << 15 | (fn & 7) << 12);
}

static uint32_t pci_read(uint32_t bus, uint32_t dev, uint32_t fn, uint32_t offset, int size)
{
    uint32_t v = 0;
    int i;
    if (size != 1 && size != 2 && size != 4) return 0xFFFFFFFF;
    if (!pci_present(bus, dev, fn) || offset + size > 4096) return size == 4 ? 0xFFFFFFFF : (1u << (8 * size)) - 1;
    pthread_mutex_lock(&lock);
    for (i = 0; i < size; i++) v |= (uint32_t)pci_space(bus, dev, fn)[offset + i] << (8 * i);
    pthread_mutex_unlock(&lock);
    return v;
}

/* Base address registers with a size ([pci.B.D.F] bar_size.0xOFFSET): as a device decodes them, the
 * address bits below the size and the type bits (I/O 1:0, memory 3:0) are fixed, so all ones written
 * read back as the size mask with the type bits; a later write of the address restores it. */
typedef struct pci_bar { uint32_t function, offset, size; } pci_bar;
static pci_bar *g_bars;
static size_t g_bar_count;

/* The bits of the dword register holding offset o that a write changes. */
static uint32_t pci_writable(uint32_t bus, uint32_t dev, uint32_t fn, uint32_t o)
{
    uint32_t function = bus << 8 | dev << 3 | fn;
    size_t i;
    for (i = g_bar_count; i-- > 0; )      /* a key given twice: the last wins */
        if (g_bars[i].function == function && g_bars[i].offset == (o & ~3u))
            return ~(g_bars[i].size - 1) & ((pci_space(bus, dev, fn)[o & ~3u] & 1) ? ~0x3u : ~0xFu);
    return 0xFFFFFFFF;
}

/* Vendor/device id (0x00-0x03) and revision/class code (0x08-0x0B) are read-only. */
static void pci_write(uint32_t bus, uint32_t dev, uint32_t fn, uint32_t offset, uint32_t value, int size)
{
    int i;
    if (size != 1 && size != 2 && size != 4) return;
    if (!pci_present(bus, dev, fn) || offset + size > 4096) return;
    pthread_mutex_lock(&lock);
    for (i = 0; i < size; i++) {
        uint32_t o = offset + i;
        uint8_t *reg = &pci_space(bus, dev, fn)[o];
        uint8_t w = (uint8_t)(pci_writable(bus, dev, fn, o) >> (8 * (o & 3)));
        if (o <= 0x03 || (o >= 0x08 && o <= 0x0B)) continue;
        *reg = (uint8_t)((*reg & ~w) | ((uint8_t)(value >> (8 * i)) & w));
    }
    pthread_mutex_unlock(&lock);
}

static void seed_pci(const board_section *s)
{
    unsigned bus, dev, fn;
    const board_key *k;
    uint8_t *cfg;
    if (sscanf(s->name + 4, "%u.%u.%u", &bus, &dev, &fn) != 3 || bus > 255 || dev > 31 || fn > 7) {
        warn("[%s]: not pci.BUS.DEVICE.FUNCTION (decimal)", s->name);
        return;
    }
    if (bus >= g_ecam_buses) { warn("[%s]: bus beyond [pci] ecam_buses", s->name); return; }
    cfg = pci_space(bus, dev, fn);
    memset(cfg, 0, 4096);
    {
        uint32_t i = bus << 8 | dev << 3 | fn;
        g_pci_present[i >> 3] |= (uint8_t)(1u << (i & 7));
    }
    for (k = s->keys; k; k = k->next) {
        uint64_t off;
        if (strncasecmp(k->name, "bar_size.", 9) == 0) {
            uint64_t size = board_parse_u64(k->value, NULL);
            if (!key_number(k->name + 9, &off) || off < 0x10 || off > 0x24 || (off & 3) || size < 4 || size > 0x80000000u || (size & (size - 1))) {
                warn("[%s] %s: not a BAR offset (0x10-0x24) with a power-of-two size", s->name, k->name);
                continue;
            }
            g_bars = (pci_bar *)realloc(g_bars, (g_bar_count + 1) * sizeof *g_bars);
            g_bars[g_bar_count].function = bus << 8 | dev << 3 | fn;
            g_bars[g_bar_count].offset = (uint32_t)off;
            g_bars[g_bar_count++].size = (uint32_t)size;
            continue;
        }
        if (!key_number(k->name, &off) || off >= 4096) { warn("[%s] %s: not an offset", s->name, k->name); continue; }
        put_value(cfg + off, 4096 - off, k->value);
    }
}

/* ------------------------------------------------------------------ MSRs and CPUID */

typedef struct msr { uint32_t index; uint64_t value; } msr;
static msr *g_msrs;
static size_t g_msr_count;

static msr *msr_find(uint32_t index)
{
    size_t i;
    for (i = 0; i < g_msr_count; i++) if (g_msrs[i].index == index) return &g_msrs[i];
    return NULL;
}

static int msr_read(uint32_t index, uint64_t *value)
{
    msr *m;
    pthread_mutex_lock(&lock);
    m = msr_find(index);
    if (m) *value = m->value;
    pthread_mutex_unlock(&lock);
    return m ? 0 : 1;
}

static int ocmailbox_write(uint32_t index, uint64_t *value);

static int msr_write(uint32_t index, uint64_t value)
{
    msr *m;
    pthread_mutex_lock(&lock);
    ocmailbox_write(index, &value);
    m = msr_find(index);
    if (m) m->value = value;
    pthread_mutex_unlock(&lock);
    return m ? 0 : 1;
}

static void seed_msrs(const board_section *s)
{
    const board_key *k;
    for (k = s->keys; k; k = k->next) {
        uint64_t index;
        msr *m;
        if (!key_number(k->name, &index) || index > 0xFFFFFFFFULL) { warn("[%s] %s: not an MSR index", s->name, k->name); continue; }
        m = msr_find((uint32_t)index);
        if (!m) {
            g_msrs = (msr *)realloc(g_msrs, (g_msr_count + 1) * sizeof *g_msrs);
            m = &g_msrs[g_msr_count++];
            m->index = (uint32_t)index;
        }
        m->value = board_parse_u64(k->value, NULL);
    }
}

/* ------------------------------------------------------------------ Intel overclocking mailbox (045)
   [ocmailbox]: msr = 0x150 (the mailbox MSR), 0xCMD = the data command CMD answers. A write with bit 63
   (run/busy) set runs the command in bits 39:32; what a read then returns is the answer: bit 63 clear,
   the status in bits 39:32 (0 done, 1 a command the mailbox doesn't know) and the data in bits 31:0.
   A write without bit 63 is kept as written. */
static const board_section *g_ocmailbox;
static uint32_t g_ocmailbox_msr;

/* ------------------------------------------------------------------ memory controller timings via the OC mailbox (040 memory)
   [ocmailbox_mc]: read = CMD and write = CMD, the mailbox commands that read / write one memory controller
   timing register (Intel's realtime timing commands), and 0xINDEX = 0xADDR: the register with that index
   (bits 47:40 of the command) is the dword at that physical address, the MCHBAR register the controller
   also maps, so MapMem sees what the mailbox wrote. A read answers the dword in bits 31:0, a write stores
   bits 31:0 there; both with status 0. An index not listed answers status 1. */
static const board_section *g_mcmailbox;

static int mcmailbox_command(uint64_t command, uint64_t *value)
{
    const board_key *k;
    uint64_t index, addr;
    uint32_t dword;
    if (!g_mcmailbox || !g_phys) return 0;
    if (command != board_section_u64(g_mcmailbox, "read", 0x100) &&
        command != board_section_u64(g_mcmailbox, "write", 0x100)) return 0;
    for (k = g_mcmailbox->keys; k; k = k->next) {
        if (!key_number(k->name, &index) || index != ((*value >> 40) & 0xFF)) continue;
        addr = board_parse_u64(k->value, NULL);
        if (addr + 4 > PHYS_SPACE) break;
        if (command == board_section_u64(g_mcmailbox, "write", 0x100)) {
            dword = (uint32_t)*value;
            memcpy(g_phys + addr, &dword, 4);
        }
        memcpy(&dword, g_phys + addr, 4);
        *value = dword;
        return 1;
    }
    *value = 1ULL << 32;
    return 1;
}

/* ------------------------------------------------------------------ CPU voltage overrides via the OC mailbox (040 volt)
   [ocmailbox_vf]: read = CMD and write = CMD, the voltage/frequency override commands, and 0xDOMAIN = that
   domain's override dword (bits 18:8 target voltage in 1/1024 V, 20 the target mode, 31:21 the signed
   offset), what a read answers in bits 31:0. A write stores bits 31:0 for the domain in bits 47:40; both
   answer status 0. A domain not listed answers status 1. */
#define VF_DOMAINS 16
static const board_section *g_vfmailbox;
static uint32_t g_vf[VF_DOMAINS];
static int g_vf_listed[VF_DOMAINS];

static void seed_vfmailbox(const board_section *s)
{
    const board_key *k;
    uint64_t domain;
    g_vfmailbox = s;
    for (k = s->keys; k; k = k->next) {
        if (!key_number(k->name, &domain) || domain >= VF_DOMAINS) continue;
        g_vf[domain] = (uint32_t)board_parse_u64(k->value, NULL);
        g_vf_listed[domain] = 1;
    }
}

static int vfmailbox_command(uint64_t command, uint64_t *value)
{
    uint64_t domain;
    if (!g_vfmailbox) return 0;
    if (command != board_section_u64(g_vfmailbox, "read", 0x100) &&
        command != board_section_u64(g_vfmailbox, "write", 0x100)) return 0;
    domain = (*value >> 40) & 0xFF;
    if (domain >= VF_DOMAINS || !g_vf_listed[domain]) {
        *value = 1ULL << 32;
        return 1;
    }
    if (command == board_section_u64(g_vfmailbox, "write", 0x100)) g_vf[domain] = (uint32_t)*value;
    *value = g_vf[domain];
    return 1;
}

static int ocmailbox_write(uint32_t index, uint64_t *value)
{
    const board_key *k;
    uint64_t command, cmd;
    if (!g_ocmailbox || index != g_ocmailbox_msr || !(*value >> 63)) return 0;
    command = (*value >> 32) & 0xFF;
    if (mcmailbox_command(command, value)) return 1;
    if (vfmailbox_command(command, value)) return 1;
    for (k = g_ocmailbox->keys; k; k = k->next)
        if (key_number(k->name, &cmd) && cmd == command) {
            *value = board_parse_u64(k->value, NULL) & 0xFFFFFFFFULL;
            return 1;
        }
    *value = 1ULL << 32;
    return 1;
}

static void seed_ocmailbox(const board_section *s)
{
    msr *m;
    g_ocmailbox = s;
    g_ocmailbox_msr = (uint32_t)board_section_u64(s, "msr", 0x150);
    if (msr_find(g_ocmailbox_msr)) return;
    g_msrs = (msr *)realloc(g_msrs, (g_msr_count + 1) * sizeof *g_msrs);
    m = &g_msrs[g_msr_count++];
    m->index = g_ocmailbox_msr;
    m->value = 0;
}

/* [cpuid.LEAF] or [cpuid.LEAF.SUBLEAF] with eax, ebx, ecx, edx; [cpu] vendor and brand fill
   leaf 0 (ebx, edx, ecx) and leaves 0x80000002-0x80000004 when those sections don't. */
static int cpuid(uint32_t leaf, uint32_t subleaf, uint32_t regs[4])
{
    const board_section *s, *hit = NULL, *hit_any = NULL;
    uint32_t max_basic = 0, max_ext = 0;
    const char *vendor = board_ini_get(g_ini, "cpu", "vendor");
    const char *brand = board_ini_get(g_ini, "cpu", "brand");
    memset(regs, 0, 16);
    for (s = g_ini ? g_ini->first : NULL; s; s = s->next) {
        unsigned long l, sub = 0;
        char *end;
        int n = 1;
        if (!board_section_is(s, "cpuid.")) continue;
        l = strtoul(s->name + 6, &end, 0);
        if (end == s->name + 6) continue;
        if (*end == '.') { sub = strtoul(end + 1, NULL, 0); n = 2; }
        if (l == 0) max_basic = (uint32_t)board_section_u64(s, "eax", 0);
        if (l == 0x80000000u) max_ext = (uint32_t)board_section_u64(s, "eax", 0);
        if (l != leaf) continue;
        if (n == 2 && sub == subleaf) hit = s;
        if (n == 1) hit_any = s;
    }
    if (!hit) hit = hit_any;
    if (leaf < 0x80000000u ? leaf > max_basic : leaf > max_ext) return 1;
    if (hit) {
        regs[0] = (uint32_t)board_section_u64(hit, "eax", 0);
        regs[1] = (uint32_t)board_section_u64(hit, "ebx", 0);
        regs[2] = (uint32_t)board_section_u64(hit, "ecx", 0);
        regs[3] = (uint32_t)board_section_u64(hit, "edx", 0);
    }
    if (leaf == 0 && vendor && !board_section_get(hit, "ebx")) {
        char v[12] = { 0 };
        strncpy(v, vendor, 12);
        memcpy(&regs[1], v, 4);
        memcpy(&regs[3], v + 4, 4);
        memcpy(&regs[2], v + 8, 4);
    }
    if (leaf >= 0x80000002u && leaf <= 0x80000004u && brand && !hit) {
        char b[48] = { 0 };
        strncpy(b, brand, 47);
        memcpy(regs, b + (leaf - 0x80000002u) * 16, 16);
    }
    return 0;
}

/* ------------------------------------------------------------------ index/data chips */

typedef struct ioindex {
    char *name;
    uint32_t index_port, data_port, index_mask;
    uint8_t index;
    uint8_t regs[256];
    /* banks (a Super I/O's logical devices): registers at or above banked_from are per bank,
       the bank being the value of register bank_reg */
    int banked;
    uint8_t bank_reg, banked_from;
    uint8_t bank_mask, bank_shift;       /* the bank is a field of bank_reg: bank_mask = 0x60 (an ITE
                                            environment controller's bits 6:5); default 0xFF */
    uint8_t *bank_regs;                  /* 256 banks x 256 registers */
    /* entry key: until these bytes are written to the index port, the data port reads 0xFF */
    uint8_t unlock[16];
    size_t unlock_len, unlock_pos;
    int unlocked;
    int has_lock;                        /* writing lock_value to lock_reg locks again */
    uint8_t lock_reg, lock_value;
    struct ioindex *next;
} ioindex;
static ioindex *g_ioindex;

static uint8_t *ioindex_reg(ioindex *d, uint8_t r)
{
    if (d->banked && r >= d->banked_from)
        return &d->bank_regs[((d->regs[d->bank_reg] & d->bank_mask) >> d->bank_shift) * 256 + r];
    return &d->regs[r];
}

static void seed_ioindex(const board_section *s)
{
    ioindex *d = (ioindex *)calloc(1, sizeof *d);
    const board_key *k;
    const char *v;
    int fill = (int)board_section_u64(s, "fill", 0);
    d->name = s->name + 8;
    d->index_port = (uint32_t)board_section_u64(s, "index", 0);
    d->data_port = (uint32_t)board_section_u64(s, "data", 0);
    d->index_mask = (uint32_t)board_section_u64(s, "index_mask", 0xFF);
    if (!d->index_port || !d->data_port) { warn("[%s]: needs index and data ports", s->name); free(d); return; }
    memset(d->regs, fill, sizeof d->regs);
    if ((v = board_section_get(s, "bank"))) {
        d->banked = 1;
        d->bank_reg = (uint8_t)board_parse_u64(v, NULL);
        d->banked_from = (uint8_t)board_section_u64(s, "banked_from", 0x30);
        d->bank_mask = (uint8_t)board_section_u64(s, "bank_mask", 0xFF);
        if (!d->bank_mask) d->bank_mask = 0xFF;
        while (!((d->bank_mask >> d->bank_shift) & 1)) d->bank_shift++;
        d->bank_regs = (uint8_t *)malloc(256 * 256);
        memset(d->bank_regs, fill, 256 * 256);
    }
    if ((v = board_section_get(s, "unlock"))) d->unlock_len = board_parse_bytes(v, d->unlock, sizeof d->unlock);
    d->unlocked = d->unlock_len == 0;
    if ((v = board_section_get(s, "lock"))) {
        uint8_t b[2];
        if (board_parse_bytes(v, b, 2) == 2) { d->has_lock = 1; d->lock_reg = b[0]; d->lock_value = b[1]; }
    }
    for (k = s->keys; k; k = k->next) {
        uint64_t bank = 0, reg;
        const char *colon = strchr(k->name, ':');
        if (colon) {
            char tmp[64];
            snprintf(tmp, sizeof tmp, "%.*s", (int)(colon - k->name), k->name);
            if (!d->banked || !key_number(tmp, &bank) || bank > 255 || !key_number(colon + 1, &reg) || reg > 255) {
                warn("[%s] %s: not BANK:REGISTER", s->name, k->name);
                continue;
            }
            board_parse_bytes(k->value, &d->bank_regs[bank * 256 + reg], 256 - reg);
        } else if (key_number(k->name, &reg)) {
            if (reg > 255) { warn("[%s] %s: not a register", s->name, k->name); continue; }
            board_parse_bytes(k->value, &d->regs[reg], 256 - reg);
        }
    }
    d->next = g_ioindex;
    g_ioindex = d;
}

/* ------------------------------------------------------------------ SMBus */

typedef struct smslave {
    uint8_t address;                     /* 8-bit form: as written to the slave address register, R/W bit 0 */
    uint8_t regs[512];                   /* 256, or two pages of 256 (paged = 1, a DDR4 SPD EEPROM) */
    int paged;
    int sets_page;                       /* -1, or the page any transaction to this address selects */
    uint8_t pointer;                     /* for send/receive byte */
    uint8_t *blocks[256];                /* block.CMD: count byte then data */
    struct smslave *next;
} smslave;
static smslave *g_slaves;
static int g_spd_page;                   /* the EEPROM page the page-select addresses chose */

static uint8_t *sreg(smslave *s, uint8_t r)
{
    return s->paged ? &s->regs[(g_spd_page & 1) * 256 + r] : &s->regs[r];
}

static struct {
    int present;
    uint32_t bus, dev, fn, bar;          /* the host's PCI function and the BAR holding its I/O base */
    uint32_t fixed_base;                 /* or a fixed base */
    uint8_t regs[0x20];
    uint8_t block[33];
    uint8_t block_pos;
} g_smbus;

static smslave *slave_find(uint8_t address)
{
    smslave *s;
    for (s = g_slaves; s; s = s->next) if (s->address == (address & 0xFE)) return s;
    return NULL;
}

static uint32_t smbus_base(void)
{
    uint32_t bar, i;
    if (!g_smbus.present) return 0;
    if (g_smbus.fixed_base) return g_smbus.fixed_base;
    if (!pci_present(g_smbus.bus, g_smbus.dev, g_smbus.fn)) return 0;
    for (bar = 0, i = 0; i < 4; i++) bar |= (uint32_t)pci_space(g_smbus.bus, g_smbus.dev, g_smbus.fn)[g_smbus.bar + i] << (8 * i);
    if (!(bar & 1)) return 0;            /* not an I/O BAR */
    return bar & 0xFFE0;
}

/* Runs the transaction HCTL (the control register) starts. */
static void smbus_execute(uint8_t hctl)
{
    uint8_t *r = g_smbus.regs;
    uint8_t tsa = r[4], cmd = r[3], proto = (hctl >> 2) & 7;
    int rd = tsa & 1;
    smslave *s = slave_find(tsa);
    r[0] &= (uint8_t)~0x1E;
    if (!s) { r[0] |= 0x04; return; }    /* DEV_ERR: no slave answered */
    if (s->sets_page >= 0) g_spd_page = s->sets_page;
    switch (proto) {
    case 0:                              /* quick */
        break;
    case 1:                              /* send / receive byte */
        if (rd) r[5] = *sreg(s, s->pointer++); else s->pointer = cmd;
        break;
    case 2:                              /* byte data */
        if (rd) r[5] = *sreg(s, cmd); else *sreg(s, cmd) = r[5];
        break;
    case 3:                              /* word data */
        if (rd) { r[5] = *sreg(s, cmd); r[6] = *sreg(s, (uint8_t)(cmd + 1)); }
        else { *sreg(s, cmd) = r[5]; *sreg(s, (uint8_t)(cmd + 1)) = r[6]; }
        break;
    case 4:                              /* process call: write a word, read one back */
        *sreg(s, cmd) = r[5]; *sreg(s, (uint8_t)(cmd + 1)) = r[6];
        r[5] = *sreg(s, cmd); r[6] = *sreg(s, (uint8_t)(cmd + 1));
        break;
    case 5:                              /* block */
        if (rd) {
            uint8_t n;
            if (s->blocks[cmd]) { n = s->blocks[cmd][0]; memcpy(g_smbus.block, s->blocks[cmd] + 1, n); }
            else { n = 32; for (int i = 0; i < 32; i++) g_smbus.block[i] = *sreg(s, (uint8_t)(cmd + i)); }
            r[5] = n;
        } else {
            uint8_t n = r[5] > 32 ? 32 : r[5];
            if (!s->blocks[cmd]) s->blocks[cmd] = (uint8_t *)calloc(1, 33);
            s->blocks[cmd][0] = n;
            memcpy(s->blocks[cmd] + 1, g_smbus.block, n);
        }
        break;
    default:
        r[0] |= 0x04;
        return;
    }
    g_smbus.block_pos = 0;
    r[0] |= 0x02;                        /* INTR: done */
}

static uint8_t smbus_read(uint32_t off)
{
    if (off == 2) g_smbus.block_pos = 0; /* reading HCTL resets the block buffer pointer */
    if (off == 7) {
        uint8_t v = g_smbus.block[g_smbus.block_pos % 32];
        g_smbus.block_pos++;
        return v;
    }
    if (off == 2) return g_smbus.regs[2] & (uint8_t)~0x40;
    return g_smbus.regs[off];
}

static void smbus_write(uint32_t off, uint8_t v)
{
    if (off == 0) { g_smbus.regs[0] &= (uint8_t)~(v & 0xDE); return; }  /* write 1 to clear */
    if (off == 7) { g_smbus.block[g_smbus.block_pos % 32] = v; g_smbus.block_pos++; return; }
    g_smbus.regs[off] = v;
    if (off == 2 && (v & 0x40)) smbus_execute(v);
}

static void seed_smbus_slave(const board_section *s)
{
    uint64_t address;
    smslave *d;
    const board_key *k;
    if (!key_number(s->name + 6, &address) || address > 0xFF) { warn("[%s]: not smbus.ADDRESS", s->name); return; }
    d = (smslave *)calloc(1, sizeof *d);
    d->address = (uint8_t)(address & 0xFE);
    d->paged = board_section_u64(s, "paged", 0) != 0;
    d->sets_page = board_section_get(s, "sets_page") ? (int)board_section_u64(s, "sets_page", 0) : -1;
    memset(d->regs, (int)board_section_u64(s, "fill", 0), sizeof d->regs);
    for (k = s->keys; k; k = k->next) {
        uint64_t reg;
        if (strncasecmp(k->name, "block.", 6) == 0) {
            if (!key_number(k->name + 6, &reg) || reg > 255) continue;
            d->blocks[reg] = (uint8_t *)calloc(1, 33);
            d->blocks[reg][0] = (uint8_t)board_parse_bytes(k->value, d->blocks[reg] + 1, 32);
        } else if (key_number(k->name, &reg) && reg < (d->paged ? 512u : 256u)) {
            board_parse_bytes(k->value, &d->regs[reg], (d->paged ? 512 : 256) - reg);
        }
    }
    d->next = g_slaves;
    g_slaves = d;
}

/* ------------------------------------------------------------------ SMI (the firmware) */

static uint32_t g_smi_port = 0xB2;

/* EAX = 0xB000 + (request << 8) + function: 0 support, 1 buffer address (EBX, size in ECX),
   2 update from the buffer, 3 group number (EBX), 5 notice (EBX 1) or its probe (EBX 0).
   The firmware clears EAX when it served the request and leaves it as it was otherwise. */
static void firmware_smi(uint64_t regs[7])
{
    uint32_t eax = (uint32_t)regs[0], req, fn;
    char name[32];
    const board_section *s;
    if ((eax & 0xF000) != 0xB000) return;
    req = (eax >> 8) & 0xF;
    fn = eax & 0xFF;
    snprintf(name, sizeof name, "smi.%u", fn);
    s = board_ini_section(g_ini, name);
    if (!s) return;
    switch (req) {
    case 0:
        regs[0] = 0;
        break;
    case 1:
        if (!board_section_get(s, "buffer")) return;
        regs[1] = board_section_u64(s, "buffer", 0);
        regs[2] = board_section_u64(s, "size", 0);
        regs[0] = 0;
        break;
    case 2:
        if (board_section_u64(s, "update", 0)) regs[0] = 0;
        break;
    case 3:
        if (!board_section_get(s, "group")) return;
        regs[1] = board_section_u64(s, "group", 0);
        regs[0] = 0;
        break;
    case 5:
        if (board_section_u64(s, "notice", 0)) regs[0] = 0;
        break;
    }
}

/* ------------------------------------------------------------------ I/O space */

static uint32_t g_cf8;
static uint8_t g_io[65536];
static uint8_t g_io_claimed[65536];

static uint8_t io_read_byte(uint32_t port)
{
    ioindex *d;
    uint32_t base;
    port &= 0xFFFF;
    if (port >= 0xCF8 && port <= 0xCFB) return (uint8_t)(g_cf8 >> (8 * (port - 0xCF8)));
    if (port >= 0xCFC && port <= 0xCFF) {
        if (!(g_cf8 & 0x80000000u)) return 0xFF;
        return (uint8_t)pci_read((g_cf8 >> 16) & 0xFF, (g_cf8 >> 11) & 31, (g_cf8 >> 8) & 7,
                                 ((g_cf8 >> 16) & 0xF00) | (g_cf8 & 0xFC) | (port - 0xCFC), 1);
    }
    base = smbus_base();
    if (base && port >= base && port < base + 0x20) return smbus_read(port - base);
    for (d = g_ioindex; d; d = d->next) {
        if (port == d->index_port) return d->index;
        if (port == d->data_port) return d->unlocked ? *ioindex_reg(d, d->index) : 0xFF;
    }
    if (g_io_claimed[port]) return g_io[port];
    return 0xFF;
}

static void io_write_byte(uint32_t port, uint8_t v)
{
    ioindex *d;
    uint32_t base;
    port &= 0xFFFF;
    if (port >= 0xCF8 && port <= 0xCFB) {
        uint32_t sh = 8 * (port - 0xCF8);
        g_cf8 = (g_cf8 & ~(0xFFu << sh)) | ((uint32_t)v << sh);
        return;
    }
    if (port >= 0xCFC && port <= 0xCFF) {
        if (g_cf8 & 0x80000000u)
            pci_write((g_cf8 >> 16) & 0xFF, (g_cf8 >> 11) & 31, (g_cf8 >> 8) & 7,
                      ((g_cf8 >> 16) & 0xF00) | (g_cf8 & 0xFC) | (port - 0xCFC), v, 1);
        return;
    }
    base = smbus_base();
    if (base && port >= base && port < base + 0x20) { smbus_write(port - base, v); return; }
    for (d = g_ioindex; d; d = d->next) {
        if (port == d->index_port) {
            if (!d->unlocked) {
                d->unlock_pos = (v == d->unlock[d->unlock_pos]) ? d->unlock_pos + 1 : (v == d->unlock[0]);
                if (d->unlock_pos == d->unlock_len) { d->unlocked = 1; d->unlock_pos = 0; }
                return;
            }
            d->index = (uint8_t)(v & d->index_mask);
            return;
        }
        if (port == d->data_port) {
            if (!d->unlocked) return;
            if (d->has_lock && d->index == d->lock_reg && (v & d->lock_value) == d->lock_value) {
                d->unlocked = d->unlock_len == 0;
                return;
            }
            *ioindex_reg(d, d->index) = v;
            return;
        }
    }
    if (g_io_claimed[port]) g_io[port] = v;
}

static uint32_t io_read(uint32_t port, int size)
{
    uint32_t v = 0;
    int i;
    if (size != 1 && size != 2 && size != 4) return 0xFFFFFFFF;
    pthread_mutex_lock(&lock);
    for (i = 0; i < size; i++) v |= (uint32_t)io_read_byte(port + i) << (8 * i);
    pthread_mutex_unlock(&lock);
    return v;
}

static void io_write(uint32_t port, uint32_t value, int size)
{
    int i;
    if (size != 1 && size != 2 && size != 4) return;
    pthread_mutex_lock(&lock);
    for (i = 0; i < size; i++) io_write_byte(port + i, (uint8_t)(value >> (8 * i)));
    pthread_mutex_unlock(&lock);
}

static void smi(uint64_t regs[7])
{
    uint32_t port = (uint32_t)regs[3] & 0xFFFF;
    pthread_mutex_lock(&lock);
    io_write_byte(port, (uint8_t)regs[0]);
    if (port == g_smi_port) firmware_smi(regs);
    pthread_mutex_unlock(&lock);
}

static void seed_io(const board_section *s)
{
    const board_key *k;
    for (k = s->keys; k; k = k->next) {
        uint64_t port;
        uint8_t b[256];
        size_t n, i;
        if (!key_number(k->name, &port) || port > 0xFFFF) { warn("[%s] %s: not a port", s->name, k->name); continue; }
        n = board_parse_bytes(k->value, b, sizeof b);
        for (i = 0; i < n && port + i <= 0xFFFF; i++) { g_io[port + i] = b[i]; g_io_claimed[port + i] = 1; }
    }
}

/* ------------------------------------------------------------------ start */

static const board_ini *get_ini(void) { return g_ini; }

static board_machine_api g_api = {
    BOARD_MACHINE_VERSION,
    io_read, io_write, msr_read, msr_write, cpuid,
    phys_map, phys_of, phys_alloc, phys_free, phys_of_handle,
    pci_read, pci_write, smi, get_ini,
};

static int named(const board_section *s, const char *name)
{
    size_t n = strlen(name);
    return strncasecmp(s->name, name, n) == 0 && (s->name[n] == 0 || s->name[n] == '.');
}

static void board_init(void)
{
    pthread_mutexattr_t a;
    const board_section *s;
    const char *v;

    pthread_mutexattr_init(&a);
    pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&lock, &a);

    g_phys = (uint8_t *)mmap(NULL, PHYS_SPACE, PROT_READ | PROT_WRITE,
                             MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE, -1, 0);
    if (g_phys == MAP_FAILED) { g_phys = NULL; warn("can't reserve the physical space"); }

    g_ini = board_ini_default();
    if (!g_ini || !g_phys) return;

    g_ecam_base = board_ini_u64(g_ini, "pci", "ecam_base", g_ecam_base) & ~0xFFFFFULL;
    g_ecam_buses = (uint32_t)board_ini_u64(g_ini, "pci", "ecam_buses", g_ecam_buses);
    if (g_ecam_buses < 1 || g_ecam_buses > 256) g_ecam_buses = 8;
    if (g_ecam_base + ((uint64_t)g_ecam_buses << 20) > PHYS_SPACE) { warn("[pci] ecam_base beyond the physical space"); return; }
    /* absent functions read all ones through ECAM too */
    memset(g_phys + g_ecam_base, 0xFF, (size_t)g_ecam_buses << 20);

    g_smi_port = (uint32_t)board_ini_u64(g_ini, "smi", "port", g_smi_port);
    g_pool_base = 0x7F000000ULL;
    g_pool_size = 0x01000000ULL;
    if ((v = board_ini_get(g_ini, "memory", "kernel_pool"))) {
        char *end;
        uint64_t size;
        g_pool_base = strtoull(v, &end, 0);
        size = strtoull(end, NULL, 0);
        if (size) g_pool_size = size;
    }

    if ((v = board_ini_get(g_ini, "smbus", "host"))) {
        unsigned b, d, f;
        if (sscanf(v, "pci.%u.%u.%u", &b, &d, &f) == 3) {
            g_smbus.present = 1;
            g_smbus.bus = b; g_smbus.dev = d; g_smbus.fn = f;
            g_smbus.bar = (uint32_t)board_ini_u64(g_ini, "smbus", "bar", 0x20);
        }
    }
    if ((v = board_ini_get(g_ini, "smbus", "base"))) {
        g_smbus.present = 1;
        g_smbus.fixed_base = (uint32_t)board_parse_u64(v, NULL);
    }

    for (s = g_ini->first; s; s = s->next) {
        if (named(s, "memory")) seed_memory(s);
        else if (board_section_is(s, "pci.")) seed_pci(s);
        else if (named(s, "msr")) seed_msrs(s);
        else if (named(s, "ocmailbox")) seed_ocmailbox(s);
        else if (named(s, "ocmailbox_mc")) g_mcmailbox = s;
        else if (named(s, "ocmailbox_vf")) seed_vfmailbox(s);
        else if (named(s, "io")) seed_io(s);
        else if (board_section_is(s, "ioindex.")) seed_ioindex(s);
        else if (board_section_is(s, "smbus.")) seed_smbus_slave(s);
    }
}

const board_machine_api *board_machine_get(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, board_init);
    return &g_api;
}
