/*
 * MFCSPD.c -> bin/libMFCSPD.so: stand-in for MFCSPD.dll, the memory module (SPD) library
 * (Norrano.NativeFunctions.NativeMemoryMethods, 036 MemorySPD, 040 ExtremeMemoryProfile). Not the
 * library: like it, it finds the SMBus controller on the stand-in board's PCI bus (class 0x0C05,
 * I/O base in BAR 0x20), reads each module's SPD EEPROM (addresses 0xA0-0xAE) with SMBus
 * transactions through the board's ports, and decodes DDR4 SPD (JEDEC 21-C annex L; XMP 2.0
 * profiles at 0x189 and 0x1B8, cycle time at +3 and its fine correction at +38).
 *
 * GBFunc1(command, slot, param, -, result): the answer goes into result as text; slot counts the
 * modules found (0 = the first). Commands (MemoryApiCommand): 0 initialize (scan), 1 module count,
 * 2 type ("DDR4"), 3 size (MB), 4 maximum bandwidth ("PC4-25600 (1600 MHz)"), 5 maker, 6 part
 * number, 7 serial number, 8 manufacture date ("Week 10 / 2019"), 50 JEDEC timing count,
 * 51-55 and 61-63 the timing set (index in param): frequency (MHz), tRCD, tRP, tRAS, CL, tRC,
 * command rate, voltage; 58 JEDEC speed, 59/60 XMP profile 1/2 speed (MHz, 0 if none), 999
 * release. Returns 1 when answered, 0 otherwise. GBFunc is declared by the callers but not called.
 */
#include "board.h"

#define EXPORT __attribute__((visibility("default")))
#define OUT_MAX 255

typedef struct { uint8_t address; uint8_t b[512]; } module;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static module g_modules[8];
static int g_count = -1;

static const board_machine_api *m(void) { return board_machine(); }

static uint32_t smbus_base(void)
{
    uint32_t dev, fn;
    for (dev = 0; dev < 32; dev++)
        for (fn = 0; fn < 8; fn++) {
            uint32_t cls = m()->pci_read(0, dev, fn, 0x08, 4) >> 8;
            if (cls == 0x0C0500) {
                uint32_t bar = m()->pci_read(0, dev, fn, 0x20, 4);
                return (bar & 1) ? (bar & 0xFFE0) : 0x0B00;
            }
        }
    return 0;
}

/* One SMBus transaction: protocol 0 quick, 2 byte data; returns the data byte, -1 if no ack. */
static int smbus(uint32_t base, uint8_t address, int read, uint8_t command, int protocol)
{
    int i;
    uint8_t st = 0;
    m()->io_write(base + 0, 0xFE, 1);
    m()->io_write(base + 4, (uint8_t)(address | (read ? 1 : 0)), 1);
    m()->io_write(base + 3, command, 1);
    m()->io_write(base + 2, (uint8_t)(0x40 | (protocol << 2)), 1);
    for (i = 0; i < 1000; i++) {
        st = (uint8_t)m()->io_read(base + 0, 1);
        if (st & 0x1E) break;
    }
    if (!(st & 0x02) || (st & 0x1C)) return -1;
    return (int)m()->io_read(base + 5, 1);
}

static void scan(void)
{
    uint32_t base;
    uint8_t a;
    g_count = 0;
    if (!m() || !(base = smbus_base())) return;
    for (a = 0xA0; a <= 0xAE; a += 2) {
        module *mod = &g_modules[g_count];
        int page, r, v;
        if (smbus(base, a, 1, 0, 2) < 0) continue;
        mod->address = a;
        for (page = 0; page < 2; page++) {
            smbus(base, page ? 0x6E : 0x6C, 0, 0, 0);
            for (r = 0; r < 256; r++) {
                v = smbus(base, a, 1, (uint8_t)r, 2);
                mod->b[page * 256 + r] = (uint8_t)(v < 0 ? 0xFF : v);
            }
        }
        smbus(base, 0x6C, 0, 0, 0);
        g_count++;
    }
}

/* DDR4 time from a medium (0.125 ns) and a signed fine (1 ps) timebase value, in ns. */
static double t_ns(uint8_t mtb, uint8_t ftb) { return mtb * 0.125 + (int8_t)ftb * 0.001; }

/* Clock in MHz from a cycle time, rounded to the nearest 100/3 MHz step (1066, 1200, 1333, ...). */
static int mhz(double tck)
{
    if (tck <= 0) return 0;
    return (int)((int)(1000.0 / tck * 3.0 / 100.0 + 0.5) * 100.0 / 3.0);
}

static const char *maker(uint8_t bank, uint8_t id)
{
    static const struct { uint8_t bank, id; const char *name; } t[] = {
        { 0x80, 0xCE, "Samsung" }, { 0x80, 0xAD, "SK Hynix" }, { 0x80, 0x2C, "Micron Technology" },
        { 0x01, 0x98, "Kingston" }, { 0x04, 0xCD, "G.Skill" }, { 0x02, 0x9E, "Corsair" },
        { 0x05, 0x1D, "Crucial Technology" }, { 0x06, 0x9B, "Team Group" }, { 0x83, 0x0B, "Nanya Technology" },
    };
    size_t i;
    for (i = 0; i < sizeof t / sizeof t[0]; i++) if (t[i].bank == bank && t[i].id == id) return t[i].name;
    return "Unknown";
}

/* The JEDEC speed bins the module reaches: DDR4-1600 .. its own maximum. */
static int bins(const module *d, double tck_out[8])
{
    static const double tck[] = { 1.25, 1.071, 0.937, 0.833, 0.75, 0.682, 0.625 };
    double tmin = t_ns(d->b[18], d->b[125]);
    int i, n = 0;
    for (i = 0; i < 7; i++) if (tck[i] + 0.0005 >= tmin) tck_out[n++] = tck[i];
    return n;
}

/* Clock cycles covering ns at cycle time tck (rounded up, with the JEDEC 2.5 % guard band). */
static int cycles(double ns, double tck)
{
    double c = ns / tck - 0.025;
    int n = (int)c;
    return n + (c > n);
}

static void answer(uint32_t cmd, uint32_t slot, const char *param, char *out)
{
    const module *d;
    double tk[8];
    int n, idx;
    out[0] = 0;
    if (cmd == 0) { scan(); return; }
    if (cmd == 999) return;
    if (g_count < 0) scan();
    if (cmd == 1) { snprintf(out, OUT_MAX + 1, "%d", g_count); return; }
    if (cmd == 58 || cmd == 59 || cmd == 60) {
        int best = 0;
        for (idx = 0; idx < g_count; idx++) {
            const uint8_t *b = g_modules[idx].b;
            int f = 0;
            if (cmd == 58) f = mhz(t_ns(b[18], b[125]));
            else if (b[384] == 0x0C && b[385] == 0x4A && (b[386] & (cmd == 59 ? 1 : 2))) {
                int p = cmd == 59 ? 393 : 440;
                f = mhz(t_ns(b[p + 3], b[p + 38]));
            }
            if (idx == 0 || f < best) best = f;          /* all modules run at the slowest one's */
        }
        snprintf(out, OUT_MAX + 1, "%d", best);
        return;
    }
    if ((int)slot >= g_count) return;
    d = &g_modules[slot];
    if (cmd == 2) {
        snprintf(out, OUT_MAX + 1, "%s", d->b[2] == 0x0C ? "DDR4" : d->b[2] == 0x0B ? "DDR3" : d->b[2] == 0x12 ? "DDR5" : "Unknown");
        return;
    }
    if (d->b[2] != 0x0C) return;                      /* only DDR4 is decoded */
    switch (cmd) {
    case 3: {
        uint64_t die_mb = 256ULL << (d->b[4] & 0xF);                   /* SDRAM capacity per die, Mb */
        int width = 4 << (d->b[12] & 7), bus = 8 << (d->b[13] & 7), ranks = ((d->b[12] >> 3) & 7) + 1;
        snprintf(out, OUT_MAX + 1, "%llu", (unsigned long long)(die_mb / 8 * bus / width * ranks));
        break;
    }
    case 4: {
        int f = mhz(t_ns(d->b[18], d->b[125]));
        snprintf(out, OUT_MAX + 1, "PC4-%d (%d MHz)", f * 2 * 8 / 100 * 100, f);
        break;
    }
    case 5: snprintf(out, OUT_MAX + 1, "%s", maker(d->b[320], d->b[321])); break;
    case 6: {
        int i;
        memcpy(out, d->b + 329, 20);
        out[20] = 0;
        for (i = 19; i >= 0 && (out[i] == ' ' || out[i] == 0); i--) out[i] = 0;
        break;
    }
    case 7: snprintf(out, OUT_MAX + 1, "%02X%02X%02X%02X", d->b[325], d->b[326], d->b[327], d->b[328]); break;
    case 8: snprintf(out, OUT_MAX + 1, "Week %X / 20%02X", d->b[324], d->b[323]); break;
    case 50: snprintf(out, OUT_MAX + 1, "%d", bins(d, tk)); break;
    default:
        n = bins(d, tk);
        idx = param ? atoi(param) : 0;
        if (idx < 0 || idx >= n) return;
        {
            double t = tk[idx];
            double taa = t_ns(d->b[24], d->b[123]), trcd = t_ns(d->b[25], d->b[122]), trp = t_ns(d->b[26], d->b[121]);
            double tras = ((d->b[27] & 0x0F) << 8 | d->b[28]) * 0.125;
            double trc = ((d->b[27] >> 4) << 8 | d->b[29]) * 0.125 + (int8_t)d->b[120] * 0.001;
            switch (cmd) {
            case 51: snprintf(out, OUT_MAX + 1, "%d", mhz(t)); break;
            case 52: snprintf(out, OUT_MAX + 1, "%d", cycles(trcd, t)); break;
            case 53: snprintf(out, OUT_MAX + 1, "%d", cycles(trp, t)); break;
            case 54: snprintf(out, OUT_MAX + 1, "%d", cycles(tras, t)); break;
            case 55: snprintf(out, OUT_MAX + 1, "%d", cycles(taa, t)); break;
            case 61: snprintf(out, OUT_MAX + 1, "%d", cycles(trc, t)); break;
            case 62: break;                       /* command rate: not in the SPD */
            case 63: snprintf(out, OUT_MAX + 1, "%s", (d->b[11] & 1) ? "1.20 V" : ""); break;
            }
        }
    }
}

EXPORT int GBFunc1(uint32_t Var1, uint32_t Var2, char *Param1, void *intptr, char *rtnVal)
{
    char out[OUT_MAX + 1];
    (void)intptr;
    pthread_mutex_lock(&lock);
    answer(Var1, Var2, Param1, out);
    pthread_mutex_unlock(&lock);
    if (rtnVal) snprintf(rtnVal, OUT_MAX + 1, "%s", out);
    return out[0] != 0 || Var1 == 0 || Var1 == 999;
}

EXPORT void *GBFunc(int Var1, int Var2, char *Param1, uint8_t intptr)
{
    static char text[OUT_MAX + 1];
    (void)intptr;
    pthread_mutex_lock(&lock);
    answer((uint32_t)Var1, (uint32_t)Var2, Param1, text);
    pthread_mutex_unlock(&lock);
    return text;
}
