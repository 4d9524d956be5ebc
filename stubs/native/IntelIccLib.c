/*
 * IntelIccLib.c -> bin/libIntelIccLib.so: stand-in for IntelIccLib.dll, the Intel integrated clock
 * controller (ICC) library, which reaches the chipset's clock generator through the management
 * engine. Not the library: the clocks are the stand-in board's [icc] section (board.h), kept in
 * memory for the process:
 *   [icc]  version = MAJOR MINOR HOTFIX BUILD, clocks = number of clocks, bclk_clock = the clock id
 *          of the processor base clock (usage "system BCLK"), default = its boot frequency in Hz
 *          (else [cpu] bclk_mhz), min, max = the settable range in Hz, ssc_percent_max.
 *   Without an [icc] section the hardware is unsupported (status 0x15).
 * Exports: the instance API 040's CPU/IntelIcc.cs imports (CreateInstance, DisposeInstance,
 * IsSupport, GetInfo, GetBclkFrequency, SetBclkFrequency, GetBclkClockRange,
 * GetBclkDefaultBootSettings) and the per-clock API the stand-in Interop.IccProxy forwards to
 * (IccGetInfo, IccGetClockId, IccGetClockRanges, IccGetCurrentClockSettings,
 * IccSetCurrentClockSettings, IccGetDefaultBootSettings). A frequency outside [min, max] is
 * refused (FREQ_TOO_LOW / FREQ_TOO_HIGH) and leaves the clock as it was.
 */
#include "board.h"

#define EXPORT __attribute__((visibility("default")))

enum {
    ICC_SUCCESS = 0x00, ICC_INVALID_PARAMS = 0x01, ICC_INVALID_CLOCK_NUMBER = 0x02,
    ICC_FREQ_TOO_LOW = 0x05, ICC_FREQ_TOO_HIGH = 0x06, ICC_UNSUPPORTED_HW = 0x15,
    ICC_NO_USAGE_DEFINED_FOR_THE_CLOCK = 0x1D
};

#define ICC_USAGE_SYSTEM_BCLK 0

/* The callers' structures (sequential layout, as declared in C#). */
typedef struct { uint16_t Build, Hotfix, Major, Minor; } icc_version;
typedef struct { uint32_t DmiPegRatio; uint32_t Frequency; uint32_t SscMode; uint8_t SscPercent; } icc_settings;
typedef struct {
    uint32_t FrequencyMax, FrequencyMin;
    uint8_t SscCenterAllowed, SscChangeAllowed, SscDownAllowed, SscHaltAllowed, SscPercentMax, SscUpAllowed;
    uint16_t UsageMask;
} icc_ranges;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int g_loaded;
static int g_supported;
static uint32_t g_clocks, g_bclk, g_default, g_min, g_max, g_current;
static uint8_t g_ssc_max;
static uint16_t g_version[4];

static const board_ini *ini(void)
{
    const board_machine_api *m = board_machine();
    return m ? m->ini() : board_ini_default();
}

static void load(void)
{
    const board_ini *b;
    const char *v;
    pthread_mutex_lock(&g_lock);
    if (!g_loaded) {
        b = ini();
        g_loaded = 1;
        if (b && board_ini_section(b, "icc")) {
            g_supported = 1;
            g_clocks = (uint32_t)board_ini_u64(b, "icc", "clocks", 1);
            g_bclk = (uint32_t)board_ini_u64(b, "icc", "bclk_clock", 0);
            g_default = (uint32_t)board_ini_u64(b, "icc", "default",
                (uint64_t)(board_ini_double(b, "cpu", "bclk_mhz", 100.0) * 1000000.0 + 0.5));
            g_min = (uint32_t)board_ini_u64(b, "icc", "min", g_default);
            g_max = (uint32_t)board_ini_u64(b, "icc", "max", g_default);
            g_ssc_max = (uint8_t)board_ini_u64(b, "icc", "ssc_percent_max", 0);
            g_current = g_default;
            if ((v = board_ini_get(b, "icc", "version")) != NULL) {
                unsigned a = 0, c = 0, d = 0, e = 0;
                sscanf(v, "%u %u %u %u", &a, &c, &d, &e);
                g_version[0] = (uint16_t)a; g_version[1] = (uint16_t)c;
                g_version[2] = (uint16_t)d; g_version[3] = (uint16_t)e;
            }
        }
    }
    pthread_mutex_unlock(&g_lock);
}

static int check_clock(uint8_t clock)
{
    load();
    if (!g_supported) return ICC_UNSUPPORTED_HW;
    if (clock >= g_clocks) return ICC_INVALID_CLOCK_NUMBER;
    return ICC_SUCCESS;
}

/* The other clocks of the controller run fixed at their boot frequency (100 MHz). */
static uint32_t boot_frequency(uint8_t clock) { return clock == g_bclk ? g_default : 100000000u; }

EXPORT int IccGetInfo(icc_version *version, uint8_t *clocks)
{
    load();
    if (!version || !clocks) return ICC_INVALID_PARAMS;
    memset(version, 0, sizeof *version);
    *clocks = 0;
    if (!g_supported) return ICC_UNSUPPORTED_HW;
    version->Major = g_version[0]; version->Minor = g_version[1];
    version->Hotfix = g_version[2]; version->Build = g_version[3];
    *clocks = (uint8_t)g_clocks;
    return ICC_SUCCESS;
}

EXPORT int IccGetClockId(uint32_t usage, uint32_t *bitmask)
{
    load();
    if (!bitmask) return ICC_INVALID_PARAMS;
    *bitmask = 0;
    if (!g_supported) return ICC_UNSUPPORTED_HW;
    if (usage != ICC_USAGE_SYSTEM_BCLK) return ICC_NO_USAGE_DEFINED_FOR_THE_CLOCK;
    *bitmask = 1u << g_bclk;
    return ICC_SUCCESS;
}

EXPORT int IccGetClockRanges(uint8_t clock, icc_ranges *ranges)
{
    int st = check_clock(clock);
    if (!ranges) return ICC_INVALID_PARAMS;
    memset(ranges, 0, sizeof *ranges);
    if (st) return st;
    if (clock == g_bclk) {
        ranges->FrequencyMin = g_min;
        ranges->FrequencyMax = g_max;
        ranges->SscPercentMax = g_ssc_max;
        ranges->UsageMask = 1u << ICC_USAGE_SYSTEM_BCLK;
    } else {
        ranges->FrequencyMin = ranges->FrequencyMax = boot_frequency(clock);
    }
    return ICC_SUCCESS;
}

EXPORT int IccGetDefaultBootSettings(uint8_t clock, icc_settings *settings)
{
    int st = check_clock(clock);
    if (!settings) return ICC_INVALID_PARAMS;
    memset(settings, 0, sizeof *settings);
    if (st) return st;
    settings->Frequency = boot_frequency(clock);
    return ICC_SUCCESS;
}

EXPORT int IccGetCurrentClockSettings(uint8_t clock, icc_settings *settings)
{
    int st = check_clock(clock);
    if (!settings) return ICC_INVALID_PARAMS;
    memset(settings, 0, sizeof *settings);
    if (st) return st;
    pthread_mutex_lock(&g_lock);
    settings->Frequency = clock == g_bclk ? g_current : boot_frequency(clock);
    pthread_mutex_unlock(&g_lock);
    return ICC_SUCCESS;
}

EXPORT int IccSetCurrentClockSettings(uint8_t clock, uint32_t frequency)
{
    int st = check_clock(clock);
    uint32_t lo, hi;
    if (st) return st;
    lo = clock == g_bclk ? g_min : boot_frequency(clock);
    hi = clock == g_bclk ? g_max : boot_frequency(clock);
    if (frequency < lo) return ICC_FREQ_TOO_LOW;
    if (frequency > hi) return ICC_FREQ_TOO_HIGH;
    if (clock == g_bclk) {
        pthread_mutex_lock(&g_lock);
        g_current = frequency;
        pthread_mutex_unlock(&g_lock);
    }
    return ICC_SUCCESS;
}

/* ---- the instance API of CPU/IntelIcc.cs: one instance per caller, all on the BCLK clock */

EXPORT void *CreateInstance(void) { load(); return calloc(1, 1); }
EXPORT void DisposeInstance(void *instance) { free(instance); }
EXPORT int IsSupport(void *instance) { (void)instance; load(); return g_supported; }

EXPORT int GetInfo(void *instance, icc_version *version, uint8_t *clocks)
{
    (void)instance;
    return IccGetInfo(version, clocks);
}

EXPORT int GetBclkFrequency(void *instance, uint32_t *frequency)
{
    icc_settings s;
    int st;
    (void)instance;
    if (!frequency) return ICC_INVALID_PARAMS;
    load();
    st = IccGetCurrentClockSettings((uint8_t)g_bclk, &s);
    *frequency = st ? 0 : s.Frequency;
    return st;
}

EXPORT int SetBclkFrequency(void *instance, uint32_t frequency)
{
    (void)instance;
    load();
    return IccSetCurrentClockSettings((uint8_t)g_bclk, frequency);
}

EXPORT int GetBclkClockRange(void *instance, icc_ranges *ranges)
{
    (void)instance;
    load();
    return IccGetClockRanges((uint8_t)g_bclk, ranges);
}

EXPORT int GetBclkDefaultBootSettings(void *instance, icc_settings *settings)
{
    (void)instance;
    load();
    return IccGetDefaultBootSettings((uint8_t)g_bclk, settings);
}
