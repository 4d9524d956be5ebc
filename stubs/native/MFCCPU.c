/*
 * MFCCPU.c -> bin/libMFCCPU.so: stand-in for MFCCPU.dll, the processor information library
 * (Norrano.NativeFunctions.NativeCpuMethods, Norrano.NativeAPI NativeCpuApi). Not the library: it
 * reads the stand-in board's CPU (board.h) - CPUID leaves, MSRs and the [cpu] entries - and writes
 * each answer as text, as the callers display it.
 *
 * Commands (CpuApiCommand): -1 processor port ("0"), 0 threads, 1 cores (MSR 0x35, else [cpu]),
 * 2 code name, 3 technology, 4 package ([cpu] codename/technology/socket), 5 serial number (none),
 * 7 brand id, 8 family, 9 model, 10 stepping, 11 extended family, 12 extended model (CPUID leaf 1,
 * hexadecimal), 13 revision ([cpu] revision), 14 specification (the brand string), 21-24 L1 data,
 * L1 instruction, L2, L3 cache (CPUID leaf 4), 25 core clock (the ratio in IA32_PERF_STATUS x the
 * bus clock, MHz), 26 bus clock, 27 bus frequency ([cpu] bclk_mhz), 28 multiplier, 30 instruction
 * sets (CPUID feature bits), 31 name ([cpu] name, else the brand string), 36 TDP ([cpu] tdp).
 * An unknown command gives an empty text.
 */
#include "board.h"
#include <stdarg.h>

#define EXPORT __attribute__((visibility("default")))
#define OUT_MAX 255                      /* the callers pass 256-character buffers */

static const board_machine_api *m(void) { return board_machine(); }
static const board_ini *ini(void) { const board_machine_api *a = m(); return a ? a->ini() : board_ini_default(); }

static void leaf(uint32_t l, uint32_t sub, uint32_t r[4])
{
    if (!m() || m()->cpuid(l, sub, r)) memset(r, 0, 16);
}

static void brand(char *out, size_t len)
{
    uint32_t r[12];
    char *s;
    leaf(0x80000002u, 0, r); leaf(0x80000003u, 0, r + 4); leaf(0x80000004u, 0, r + 8);
    memcpy(out, r, len < 48 ? len : 48);
    out[len < 48 ? len - 1 : 47] = 0;
    for (s = out; *s == ' '; s++) ;
    memmove(out, s, strlen(s) + 1);
}

static void cache_text(char *out, size_t len, int level, int type)
{
    uint32_t r[4], sub;
    for (sub = 0; sub < 16; sub++) {
        uint64_t size;
        uint32_t cores, sharing;
        leaf(4, sub, r);
        if ((r[0] & 0x1F) == 0) break;
        if ((int)((r[0] >> 5) & 7) != level || (int)(r[0] & 0x1F) != type) continue;
        size = (uint64_t)((r[1] >> 22) + 1) * (((r[1] >> 12) & 0x3FF) + 1) * ((r[1] & 0xFFF) + 1) * (r[2] + 1);
        sharing = ((r[0] >> 14) & 0xFFF) + 1;
        cores = (uint32_t)board_ini_u64(ini(), "cpu", "threads", 1) / sharing;
        if (cores < 1) cores = 1;
        {
            int mb = size >= 1024 * 1024 && size % (1024 * 1024) == 0;
            unsigned long long n = mb ? size >> 20 : size >> 10;
            if (cores > 1) snprintf(out, len, "%u x %llu %s", cores, n, mb ? "MBytes" : "KBytes");
            else snprintf(out, len, "%llu %s", n, mb ? "MBytes" : "KBytes");
        }
        return;
    }
    out[0] = 0;
}

static double bclk(void) { return board_ini_double(ini(), "cpu", "bclk_mhz", 100.0); }

static unsigned ratio(void)
{
    uint64_t v = 0;
    if (!m() || m()->msr_read(0x198, &v)) return 0;
    return (unsigned)((v >> 8) & 0xFF);
}

static void instructions(char *out, size_t len)
{
    uint32_t r1[4], r7[4], re[4];
    static const struct { int reg, bit; const char *name; } f[] = {
        { 3, 23, "MMX" }, { 3, 25, "SSE" }, { 3, 26, "SSE2" }, { 2, 0, "SSE3" }, { 2, 9, "SSSE3" },
        { 2, 19, "SSE4.1" }, { 2, 20, "SSE4.2" }, { -1, 29, "EM64T" }, { 2, 5, "VT-x" }, { 2, 25, "AES" },
        { 2, 28, "AVX" }, { 7, 5, "AVX2" }, { 2, 12, "FMA3" }, { 7, 16, "AVX512F" }, { 7, 18, "RDSEED" },
    };
    size_t i;
    leaf(1, 0, r1); leaf(7, 0, r7); leaf(0x80000001u, 0, re);
    out[0] = 0;
    for (i = 0; i < sizeof f / sizeof f[0]; i++) {
        uint32_t word = f[i].reg == 7 ? r7[1] : f[i].reg == -1 ? re[3] : r1[f[i].reg];
        if (!((word >> f[i].bit) & 1)) continue;
        if (out[0]) strncat(out, ", ", len - strlen(out) - 1);
        strncat(out, f[i].name, len - strlen(out) - 1);
    }
}

static void answer(int cmd, char *out, size_t len)
{
    uint32_t r[4];
    uint64_t v;
    const char *s;
    out[0] = 0;
    leaf(1, 0, r);
    switch (cmd) {
    case -1: snprintf(out, len, "0"); break;
    case 0:
        if (m() && !m()->msr_read(0x35, &v)) snprintf(out, len, "%u", (unsigned)(v & 0xFFFF));
        else snprintf(out, len, "%u", (unsigned)board_ini_u64(ini(), "cpu", "threads", 1));
        break;
    case 1:
        if (m() && !m()->msr_read(0x35, &v)) snprintf(out, len, "%u", (unsigned)((v >> 16) & 0xFFFF));
        else snprintf(out, len, "%u", (unsigned)board_ini_u64(ini(), "cpu", "cores", 1));
        break;
    case 2: if ((s = board_ini_get(ini(), "cpu", "codename"))) snprintf(out, len, "%s", s); break;
    case 3: if ((s = board_ini_get(ini(), "cpu", "technology"))) snprintf(out, len, "%s", s); break;
    case 4: if ((s = board_ini_get(ini(), "cpu", "socket"))) snprintf(out, len, "%s", s); break;
    case 7: snprintf(out, len, "%X", r[1] & 0xFF); break;
    case 8: snprintf(out, len, "%X", (r[0] >> 8) & 0xF); break;
    case 9: snprintf(out, len, "%X", (r[0] >> 4) & 0xF); break;
    case 10: snprintf(out, len, "%X", r[0] & 0xF); break;
    case 11: snprintf(out, len, "%X", ((r[0] >> 8) & 0xF) + (((r[0] >> 8) & 0xF) == 0xF ? (r[0] >> 20) & 0xFF : 0)); break;
    case 12: snprintf(out, len, "%X", ((r[0] >> 12) & 0xF0) | ((r[0] >> 4) & 0xF)); break;
    case 13: if ((s = board_ini_get(ini(), "cpu", "revision"))) snprintf(out, len, "%s", s); break;
    case 14: brand(out, len); break;
    case 21: cache_text(out, len, 1, 1); break;
    case 22: cache_text(out, len, 1, 2); break;
    case 23: cache_text(out, len, 2, 3); break;
    case 24: cache_text(out, len, 3, 3); break;
    case 25: snprintf(out, len, "%.2f", ratio() * bclk()); break;
    case 26: case 27: snprintf(out, len, "%.2f", bclk()); break;
    case 28: snprintf(out, len, "%u", ratio()); break;
    case 30: instructions(out, len); break;
    case 31: if ((s = board_ini_get(ini(), "cpu", "name"))) snprintf(out, len, "%s", s); else brand(out, len); break;
    case 36: if ((s = board_ini_get(ini(), "cpu", "tdp"))) snprintf(out, len, "%s", s); break;
    }
}

/* The answer as text the library keeps (one buffer per command). */
EXPORT void *GBFunc(uint32_t Var1, uint32_t Var2, char *Param1, uint8_t Param2)
{
    static char texts[64][OUT_MAX + 1];
    static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
    char *t = texts[(Var1 + 1) & 63];
    (void)Var2; (void)Param1; (void)Param2;
    pthread_mutex_lock(&lock);
    answer((int)Var1, t, OUT_MAX + 1);
    pthread_mutex_unlock(&lock);
    return t;
}

/* The answer written into the caller's buffer Param2; returns its length. */
EXPORT int GBFunc2(int Var1, int Var2, char *Param1, char *Param2)
{
    (void)Var2; (void)Param1;
    if (!Param2) return 0;
    answer(Var1, Param2, OUT_MAX + 1);
    return (int)strlen(Param2);
}
