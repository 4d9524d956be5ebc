/*
 * IxtelioAmdRyzenMasterLib64.c -> bin/libIxtelioAmdRyzenMasterLib64.so: stand-in for
 * AMD\Ryzen\IxtelioAmdRyzenMasterLib64.dll, the Ryzen Master library 054 (NativeAmdRyzenMasterX64Methods)
 * binds; Norrano.Win32.Processor.Amd.dll.config maps the name. Not the library: it answers from the
 * stand-in board (board.h). The processor is supported when the board's CPUID says AuthenticAMD,
 * family 0x17 or later; its integrated graphics and SoC voltage come from [ryzen]:
 *   [ryzen]  gfx_clock, gfx_min, gfx_max, gfx_step (MHz), gfx_oc = 1 (graphics overclocking),
 *            vddcr_soc, soc_min, soc_max, soc_step (V), frequency (MHz, the current core clock)
 *   [ryzen.minmax.N]  what BIOSExGetMinMaxStepBuffer(N) gives: min, max, step, or buffer = list;
 *            readable, writable (1/0)
 * CPUExSetGfxClock changes the graphics clock and SoC voltage (within the limits) for the process.
 * Status: 0 success, -1 not supported (no Ryzen, or nothing in the board file), -2 out of range.
 */
#include "board.h"

#define EXPORT __attribute__((visibility("default")))

/* The structures as the declaring C# code marshals them (054's NativeAmdRyzenMasterX64Methods.cs). */
typedef struct {
    double fMinimum, fMaximum, fStep;
    uint32_t uBuffer[100];
    uint32_t uBuffLen;
    uint8_t bIsReadable;                 /* [MarshalAs(UnmanagedType.U1)] */
    uint8_t bIsWritable;
    uint32_t Reserved;
} GARMMinMaxStepInfo;

typedef struct {
    uint32_t uMin, uMax, uStep;
    uint32_t uBuffer[100];
    uint32_t uBuffLen;
    int32_t bIsReadable;                 /* bool without MarshalAs: a 4-byte BOOL */
    int32_t bIsWritable;
    uint32_t Reserved;
} MinMaxStepInfo;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int g_loaded;
static double g_soc;
static uint32_t g_gfx;

static const board_ini *ini(void) { return board_ini_default(); }

static int ryzen(void)
{
    const board_machine_api *m = board_machine();
    uint32_t r[4];
    char vendor[13] = { 0 };
    uint32_t family;
    if (!m || m->cpuid(0, 0, r)) return 0;
    memcpy(vendor, &r[1], 4); memcpy(vendor + 4, &r[3], 4); memcpy(vendor + 8, &r[2], 4);
    if (strcmp(vendor, "AuthenticAMD") || m->cpuid(1, 0, r)) return 0;
    family = (r[0] >> 8) & 0xF;
    if (family == 0xF) family += (r[0] >> 20) & 0xFF;
    return family >= 0x17;
}

static void load(void)
{
    if (g_loaded) return;
    g_soc = board_ini_double(ini(), "ryzen", "vddcr_soc", 0);
    g_gfx = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_clock", 0);
    g_loaded = 1;
}

EXPORT int IsSupportedProcessor(void)
{
    return ryzen();
}

EXPORT int CPUExGetBaseFamily(uint64_t *puBaseFamily)
{
    const board_machine_api *m = board_machine();
    uint32_t r[4];
    if (!ryzen() || m->cpuid(1, 0, r)) return -1;
    *puBaseFamily = (r[0] >> 8) & 0xF;
    return 0;
}

EXPORT int CPUExGetCurrentFrequency(double *pdFrequency)
{
    if (!ryzen() || !board_ini_get(ini(), "ryzen", "frequency")) return -1;
    *pdFrequency = board_ini_double(ini(), "ryzen", "frequency", 0);
    return 0;
}

EXPORT int CPUExGetVDDCR_SOC(double *pfvoltage)
{
    int st = -1;
    if (!ryzen()) return -1;
    pthread_mutex_lock(&lock);
    load();
    if (g_soc > 0) { *pfvoltage = g_soc; st = 0; }
    pthread_mutex_unlock(&lock);
    return st;
}

EXPORT int CPUExGetVDDCR_SOCEx(double *pfvoltage, GARMMinMaxStepInfo *info)
{
    int st = CPUExGetVDDCR_SOC(pfvoltage);
    if (st) return st;
    memset(info, 0, sizeof *info);
    info->fMinimum = board_ini_double(ini(), "ryzen", "soc_min", 0);
    info->fMaximum = board_ini_double(ini(), "ryzen", "soc_max", 0);
    info->fStep = board_ini_double(ini(), "ryzen", "soc_step", 0);
    info->bIsReadable = 1;
    info->bIsWritable = info->fStep > 0 && info->fMaximum > info->fMinimum;
    return 0;
}

EXPORT int CPUExGetGfxClock(uint32_t *puCurrentGfxClock)
{
    int st = -1;
    if (!ryzen()) return -1;
    pthread_mutex_lock(&lock);
    load();
    if (g_gfx) { *puCurrentGfxClock = g_gfx; st = 0; }
    pthread_mutex_unlock(&lock);
    return st;
}

EXPORT int CPUExGetGfxClockEx(uint32_t *puCurrentGfxClock, uint32_t *puMinGfxClock, uint32_t *puMaxGfxClock, uint32_t *puStep)
{
    int st = CPUExGetGfxClock(puCurrentGfxClock);
    if (st) return st;
    *puMinGfxClock = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_min", 0);
    *puMaxGfxClock = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_max", 0);
    *puStep = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_step", 0);
    return 0;
}

EXPORT int CPUExSetGfxClock(uint32_t uGfxClock, double fVddcrSocVoltage)
{
    uint32_t lo = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_min", 0), hi = (uint32_t)board_ini_u64(ini(), "ryzen", "gfx_max", 0);
    double vlo = board_ini_double(ini(), "ryzen", "soc_min", 0), vhi = board_ini_double(ini(), "ryzen", "soc_max", 0);
    if (!ryzen() || !board_ini_u64(ini(), "ryzen", "gfx_oc", 0)) return -1;
    if (uGfxClock < lo || uGfxClock > hi || fVddcrSocVoltage < vlo || fVddcrSocVoltage > vhi) return -2;
    pthread_mutex_lock(&lock);
    load();
    g_gfx = uGfxClock;
    g_soc = fVddcrSocVoltage;
    pthread_mutex_unlock(&lock);
    return 0;
}

EXPORT int CPUExIsGfxOverclockingSupported(int32_t *bStatus)
{
    /* bool by ref without MarshalAs: a 4-byte BOOL */
    if (!ryzen()) return -1;
    *bStatus = board_ini_u64(ini(), "ryzen", "gfx_oc", 0) != 0;
    return 0;
}

EXPORT int BIOSExGetMinMaxStepBuffer(int iCommandID, MinMaxStepInfo *info)
{
    char name[48];
    const board_section *s;
    const char *buffer;
    if (!ryzen()) return -1;
    snprintf(name, sizeof name, "ryzen.minmax.%d", iCommandID);
    s = board_ini_section(ini(), name);
    if (!s) return -1;
    memset(info, 0, sizeof *info);
    info->uMin = (uint32_t)board_section_u64(s, "min", 0);
    info->uMax = (uint32_t)board_section_u64(s, "max", 0);
    info->uStep = (uint32_t)board_section_u64(s, "step", 0);
    if ((buffer = board_section_get(s, "buffer"))) {
        const char *p = buffer;
        while (*p && info->uBuffLen < 100) {
            char *end;
            unsigned long v = strtoul(p, &end, 0);
            if (end == p) break;
            info->uBuffer[info->uBuffLen++] = (uint32_t)v;
            p = end;
            while (*p == ' ' || *p == ',' || *p == '\t') p++;
        }
    }
    info->bIsReadable = (int32_t)board_section_u64(s, "readable", 1);
    info->bIsWritable = (int32_t)board_section_u64(s, "writable", 0);
    return 0;
}
