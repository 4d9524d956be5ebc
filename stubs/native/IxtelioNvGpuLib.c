/* Stand-in for IxtelioNvGpuLib.dll, the NVIDIA GPU library 021 (Norrano.GraphicsCard.Nvidia.NvApiWrapper)
 * binds at run time. It holds the NVIDIA cards of stubs/board.ini ([gpu.N] sections with
 * vendor = nvidia) in memory: clocks as offsets from the base clocks (kHz), core voltages (mV),
 * the cooler level (percent), power (per cent mille) and thermal (1/256 degree C) policies.
 * Reads are computed from that state; writes check the limits and change it. */
#include "gpu_board.h"
#include <stdint.h>

#define NVAPI_OK 0
#define NVAPI_ERROR (-1)
#define NVAPI_INVALID_ARGUMENT (-5)
#define NVAPI_NVIDIA_DEVICE_NOT_FOUND (-6)
#define NVAPI_INVALID_HANDLE (-8)
#define NVAPI_NOT_SUPPORTED (-104)

#define COOLER_POLICY_MANUAL 1
#define COOLER_POLICY_TEMPERATURE_CONTINUOUS 8

typedef struct { int iDefault, iCurrent, iMaximum, iMinimum, iStep; } GDLParameterSetting;
typedef struct { GDLParameterSetting sMemoryClock, sEngineClock; } GDLAdapterClockInfo;
typedef struct { int bSupported; int iCurrentPolicy; GDLParameterSetting sCooler; } GDLAdapterCoolerSetting;
typedef struct { int bSupported; GDLParameterSetting sEngineVoltage; } GDLAdapterCoreVoltageInfo;
typedef struct { int policyId, channelId; uint32_t min, def, max, cur; } GDLPolicyInfo;
typedef struct { uint32_t IsPresent, Percentage; } Utilization;
typedef struct { int iEngineClock, iMemoryClock; Utilization UtilizationTable[8]; } GDLCurrentStatus;

typedef struct { int coolerId; uint32_t bTachSupported, reservedBits, rpmMin, rpmMax; uint8_t reserved[32]; } CoolerInfo;
typedef struct { uint32_t version, bIsSupported, reservedBits; uint8_t numCoolers; uint8_t reserved[32]; CoolerInfo coolers[32]; } CoolersInfo;
typedef struct { int coolerId; uint32_t rpmCurr, levelMin, levelMax, levelTarget; uint8_t reserved[32]; } CoolerStatus;
typedef struct { uint32_t version; uint8_t numCoolers; uint8_t reserved[32]; CoolerStatus coolers[32]; } CoolersStatus;

typedef struct {
    char name[128], vbios[64];
    int bus, slot, bus_type;
    uint32_t device_id, subsystem_id, revision, ext_device_id;
    int base_clock, memory_clock;                  /* kHz */
    GDLParameterSetting engine_offset, memory_offset; /* kHz */
    GDLParameterSetting core_voltage;              /* percent of the voltage boost */
    GDLParameterSetting min_voltage, max_voltage;  /* mV */
    int voltage;                                   /* mV under load, within min..max */
    int temperature;                               /* degree C */
    int tach;                                      /* the card reports its tachometer */
    int fan_policy;
    GDLParameterSetting fan;                       /* percent */
    int fan_count, rpm_min, rpm_max;
    int power_policy, thermal_policy;
    uint32_t power_min, power_def, power_max, power_cur;     /* per cent mille */
    uint32_t thermal_min, thermal_def, thermal_max, thermal_cur; /* 1/256 degree C */
    int usage[4];                                  /* GPU, frame buffer, video engine, bus */
} nv_card;

static nv_card cards[GPU_MAX_CARDS];
static int card_count = -1;
static int sli_supported, sli_enabled;
static int driver_version;
static char driver_branch[64];

static void setting(GDLParameterSetting *p, const gpu_section *s, const char *prefix, int def, int min, int max, int step)
{
    char key[64];
    snprintf(key, sizeof(key), "%s_default", prefix); p->iDefault = (int)gpu_int(s, key, def);
    snprintf(key, sizeof(key), "%s_min", prefix);     p->iMinimum = (int)gpu_int(s, key, min);
    snprintf(key, sizeof(key), "%s_max", prefix);     p->iMaximum = (int)gpu_int(s, key, max);
    snprintf(key, sizeof(key), "%s_step", prefix);    p->iStep = (int)gpu_int(s, key, step);
    p->iCurrent = p->iDefault;
}

static void load(void)
{
    const gpu_section *s;
    if (card_count >= 0) return;
    card_count = 0;
    while (card_count < GPU_MAX_CARDS && (s = gpu_find("nvidia", 0, card_count)) != NULL) {
        nv_card *c = &cards[card_count++];
        snprintf(c->name, sizeof(c->name), "%s", gpu_str(s, "name", "NVIDIA GPU"));
        snprintf(c->vbios, sizeof(c->vbios), "%s", gpu_str(s, "vbios", ""));
        c->bus = (int)gpu_int(s, "bus", 1);
        c->slot = (int)gpu_int(s, "slot", 0);
        c->bus_type = (int)gpu_int(s, "bus_type", 3);
        c->device_id = (uint32_t)((gpu_int(s, "device_id", 0) << 16) | 0x10DE);
        c->subsystem_id = (uint32_t)gpu_int(s, "subsystem_id", 0);
        c->revision = (uint32_t)gpu_int(s, "revision", 0);
        c->ext_device_id = (uint32_t)gpu_int(s, "device_id", 0);
        c->base_clock = (int)gpu_int(s, "base_clock", 1500000);
        c->memory_clock = (int)gpu_int(s, "memory_clock", 7000000);
        setting(&c->engine_offset, s, "engine_offset", 0, -500000, 1000000, 1000);
        setting(&c->memory_offset, s, "memory_offset", 0, -500000, 1500000, 1000);
        setting(&c->core_voltage, s, "core_voltage", 0, 0, 100, 1);
        setting(&c->min_voltage, s, "min_voltage", 700, 600, 900, 1);
        setting(&c->max_voltage, s, "max_voltage", 1050, 900, 1100, 1);
        c->voltage = (int)gpu_int(s, "voltage", 1000);
        c->temperature = (int)gpu_int(s, "temperature", 50);
        c->tach = (int)gpu_int(s, "tach", 1);
        c->fan_policy = COOLER_POLICY_TEMPERATURE_CONTINUOUS;
        setting(&c->fan, s, "fan", 40, 0, 100, 1);
        c->fan_count = (int)gpu_int(s, "fan_count", 2);
        c->rpm_min = (int)gpu_int(s, "fan_rpm_min", 0);
        c->rpm_max = (int)gpu_int(s, "fan_rpm_max", 3000);
        c->power_policy = (int)gpu_int(s, "power_policy", 1);
        c->power_def = (uint32_t)gpu_int(s, "power_default", 100000);
        c->power_min = (uint32_t)gpu_int(s, "power_min", 50000);
        c->power_max = (uint32_t)gpu_int(s, "power_max", 115000);
        c->power_cur = c->power_def;
        c->thermal_policy = (int)gpu_int(s, "thermal_policy", 1);
        c->thermal_def = (uint32_t)gpu_int(s, "thermal_default", 83) * 256;
        c->thermal_min = (uint32_t)gpu_int(s, "thermal_min", 65) * 256;
        c->thermal_max = (uint32_t)gpu_int(s, "thermal_max", 91) * 256;
        c->thermal_cur = c->thermal_def;
        c->usage[0] = (int)gpu_int(s, "usage_gpu", 10);
        c->usage[1] = (int)gpu_int(s, "usage_framebuffer", 5);
        c->usage[2] = (int)gpu_int(s, "usage_video", 0);
        c->usage[3] = (int)gpu_int(s, "usage_bus", 1);
        if (card_count == 1) {
            sli_supported = (int)gpu_int(s, "sli_supported", 0);
            sli_enabled = (int)gpu_int(s, "sli_enabled", 0);
            driver_version = (int)gpu_int(s, "driver_version", 53141);
            snprintf(driver_branch, sizeof(driver_branch), "%s", gpu_str(s, "driver_branch", "r530_00"));
        }
    }
}

/* An instance is a live allocation carrying this tag. */
#define INSTANCE_TAG 0x4E564750u
typedef struct { uint32_t tag; } nv_instance;

static nv_card *card(void *instance, int index)
{
    load();
    if (!instance || ((nv_instance *)instance)->tag != INSTANCE_TAG) return NULL;
    if (index < 0 || index >= card_count) return NULL;
    return &cards[index];
}

#define CARD_OR_FAIL(c, inst, idx) nv_card *c = card(inst, idx); if (!c) return NVAPI_INVALID_ARGUMENT

static int in_range(const GDLParameterSetting *p, int v) { return v >= p->iMinimum && v <= p->iMaximum; }

/* Fan speed in RPM follows the cooler level across the fan's range. */
static int fan_rpm(const nv_card *c) { return c->rpm_min + (c->rpm_max - c->rpm_min) * c->fan.iCurrent / 100; }

int NvGetDriverVersion(uint32_t *pDriverVersion, char *pszBuildBranchString)
{
    load();
    if (card_count == 0) return NVAPI_NVIDIA_DEVICE_NOT_FOUND;
    *pDriverVersion = (uint32_t)driver_version;
    if (pszBuildBranchString) strcpy(pszBuildBranchString, driver_branch);
    return NVAPI_OK;
}

void *NvCreateInstance(void)
{
    nv_instance *i;
    load();
    if (card_count == 0) return NULL;
    i = malloc(sizeof(*i));
    i->tag = INSTANCE_TAG;
    return i;
}

int NvDisposeInstance(void *pInstance)
{
    if (!pInstance || ((nv_instance *)pInstance)->tag != INSTANCE_TAG) return NVAPI_INVALID_HANDLE;
    ((nv_instance *)pInstance)->tag = 0;
    free(pInstance);
    return NVAPI_OK;
}

int NvGetPrecision(void *pInstance) { (void)pInstance; return 1000; /* kHz per MHz */ }
int NvGetVoltagePrecision(void *pInstance) { (void)pInstance; return 1; }
int NvGetPhyGpuCount(void *pInstance) { if (!card(pInstance, 0) && card_count > 0) return 0; return card_count; }

int NvGetErrorMessage(void *pInstance, int nr, char *pszDesc, int *pszDescLength)
{
    const char *text;
    (void)pInstance;
    switch (nr) {
    case NVAPI_OK: text = "Success"; break;
    case NVAPI_INVALID_ARGUMENT: text = "Invalid argument"; break;
    case NVAPI_NVIDIA_DEVICE_NOT_FOUND: text = "No NVIDIA device found"; break;
    case NVAPI_INVALID_HANDLE: text = "Invalid handle"; break;
    case NVAPI_NOT_SUPPORTED: text = "Not supported"; break;
    default: text = "Error"; break;
    }
    if (pszDesc && pszDescLength && *pszDescLength > 0) {
        snprintf(pszDesc, (size_t)*pszDescLength, "%s", text);
        *pszDescLength = (int)strlen(pszDesc);
    }
    return NVAPI_OK;
}

int NvGetSLIGroupStatus(void *pInstance, int *pbSupported, int *pbEnabled)
{
    if (!card(pInstance, 0)) return NVAPI_INVALID_ARGUMENT;
    *pbSupported = sli_supported;
    *pbEnabled = sli_enabled;
    return NVAPI_OK;
}

int NvGetVbiosVersionString(void *pInstance, int iAdapterIndex, char *pszBiosRevision)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    strcpy(pszBiosRevision, c->vbios);
    return NVAPI_OK;
}

int NvGetGpuUsage(void *pInstance, int iAdapterIndex)
{
    nv_card *c = card(pInstance, iAdapterIndex);
    return c ? c->usage[0] : 0;
}

int NvGetGpuTemperature(void *pInstance, int iAdapterIndex, int *nMin, int *nCurrent, int *nMax)
{
    nv_card *c = card(pInstance, iAdapterIndex);
    if (!c) return 0;
    *nMin = 0;
    *nCurrent = c->temperature;
    *nMax = (int)(c->thermal_max / 256);
    return 1;
}

int NvGetGpuName(void *pInstance, int iAdapterIndex, char *szName, int nBuffSize)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (nBuffSize <= 0) return NVAPI_INVALID_ARGUMENT;
    snprintf(szName, (size_t)nBuffSize, "%s", c->name);
    return NVAPI_OK;
}

int NvGetClockInfo(void *pInstance, int iAdapterIndex, GDLAdapterClockInfo *ps)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    ps->sEngineClock = c->engine_offset;
    ps->sMemoryClock = c->memory_offset;
    return NVAPI_OK;
}

/* The clocks are offsets (kHz) from the base clocks. */
int NvSetClock(void *pInstance, int iAdapterIndex, int engineClock, int memoryClock)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!in_range(&c->engine_offset, engineClock) || !in_range(&c->memory_offset, memoryClock)) return NVAPI_INVALID_ARGUMENT;
    c->engine_offset.iCurrent = engineClock;
    c->memory_offset.iCurrent = memoryClock;
    return NVAPI_OK;
}

static int get_voltage(nv_card *c, GDLParameterSetting *p, GDLAdapterCoreVoltageInfo *ps)
{
    if (!c) return NVAPI_INVALID_ARGUMENT;
    ps->bSupported = 1;
    ps->sEngineVoltage = *p;
    return NVAPI_OK;
}

static int set_voltage(nv_card *c, GDLParameterSetting *p, int value)
{
    if (!c) return NVAPI_INVALID_ARGUMENT;
    if (!in_range(p, value)) return NVAPI_INVALID_ARGUMENT;
    p->iCurrent = value;
    return NVAPI_OK;
}

int NvGetCoreVoltageInfo(void *i, int a, GDLAdapterCoreVoltageInfo *ps) { nv_card *c = card(i, a); return get_voltage(c, c ? &c->core_voltage : NULL, ps); }
int NvSetCoreVoltage(void *i, int a, int v) { nv_card *c = card(i, a); return set_voltage(c, c ? &c->core_voltage : NULL, v); }
int NvGetMaximumCoreVoltageInfo(void *i, int a, GDLAdapterCoreVoltageInfo *ps) { nv_card *c = card(i, a); return get_voltage(c, c ? &c->max_voltage : NULL, ps); }
int NvSetMaximumCoreVoltage(void *i, int a, int v) { nv_card *c = card(i, a); return set_voltage(c, c ? &c->max_voltage : NULL, v); }
int NvGetMinimumCoreVoltageInfo(void *i, int a, GDLAdapterCoreVoltageInfo *ps) { nv_card *c = card(i, a); return get_voltage(c, c ? &c->min_voltage : NULL, ps); }
int NvSetMinimumCoreVoltage(void *i, int a, int v) { nv_card *c = card(i, a); return set_voltage(c, c ? &c->min_voltage : NULL, v); }

/* The voltage under load stays between the minimum and maximum core voltages in force (mV). */
int NvGetVoltageStatus(void *pInstance, int iAdapterIndex, int *pCurrentVoltage)
{
    int v;
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    v = c->voltage;
    if (v < c->min_voltage.iCurrent) v = c->min_voltage.iCurrent;
    if (v > c->max_voltage.iCurrent) v = c->max_voltage.iCurrent;
    *pCurrentVoltage = v;
    return NVAPI_OK;
}

int NvGetGpuCoolerLevels(void *pInstance, int iAdapterIndex, GDLAdapterCoolerSetting *ps)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    ps->bSupported = 1;
    ps->iCurrentPolicy = c->fan_policy;
    ps->sCooler = c->fan;
    return NVAPI_OK;
}

int NvSetGpuCoolerLevels(void *pInstance, int iAdapterIndex, int currentLevel)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!in_range(&c->fan, currentLevel)) return NVAPI_INVALID_ARGUMENT;
    c->fan.iCurrent = currentLevel;
    c->fan_policy = COOLER_POLICY_MANUAL;
    return NVAPI_OK;
}

int NvRestoreCoolerSettings(void *pInstance, int iAdapterIndex)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    c->fan.iCurrent = c->fan.iDefault;
    c->fan_policy = COOLER_POLICY_TEMPERATURE_CONTINUOUS;
    return NVAPI_OK;
}

int NvGetTachReading(void *pInstance, int iAdapterIndex, int *pFanSpeed)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!c->tach) return NVAPI_NOT_SUPPORTED;
    *pFanSpeed = fan_rpm(c);
    return NVAPI_OK;
}

int NvIsSupportClientPowerPolicyInterfaces(void *i, int a) { nv_card *c = card(i, a); return c && c->power_policy; }
int NvIsSupportClientThermalPolicyInterfaces(void *i, int a) { nv_card *c = card(i, a); return c && c->thermal_policy; }

int NvGetInfo4ClientPowerPolicies(void *pInstance, int iAdapterIndex, GDLPolicyInfo *p)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!c->power_policy) return NVAPI_NOT_SUPPORTED;
    p->policyId = 0; p->channelId = 0;
    p->min = c->power_min; p->def = c->power_def; p->max = c->power_max; p->cur = c->power_cur;
    return NVAPI_OK;
}

int NvSetPowerPolicy(void *pInstance, int iAdapterIndex, int policyId, uint32_t powerValue)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!c->power_policy) return NVAPI_NOT_SUPPORTED;
    if (policyId != 0 || powerValue < c->power_min || powerValue > c->power_max) return NVAPI_INVALID_ARGUMENT;
    c->power_cur = powerValue;
    return NVAPI_OK;
}

int NvGetInfo4ClientThermalPolicy(void *pInstance, int iAdapterIndex, GDLPolicyInfo *p)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!c->thermal_policy) return NVAPI_NOT_SUPPORTED;
    p->policyId = 1; p->channelId = 0;
    p->min = c->thermal_min; p->def = c->thermal_def; p->max = c->thermal_max; p->cur = c->thermal_cur;
    return NVAPI_OK;
}

int NvSetThermalPolicy(void *pInstance, int iAdapterIndex, int policyId, uint32_t temperatureValue)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    if (!c->thermal_policy) return NVAPI_NOT_SUPPORTED;
    if (policyId != 1 || temperatureValue < c->thermal_min || temperatureValue > c->thermal_max) return NVAPI_INVALID_ARGUMENT;
    c->thermal_cur = temperatureValue;
    return NVAPI_OK;
}

/* The running clocks are the base clocks plus the offsets in force (kHz). */
int NvGetCurrentStatus(void *pInstance, int iAdapterIndex, GDLCurrentStatus *ps)
{
    int d;
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    memset(ps, 0, sizeof(*ps));
    ps->iEngineClock = c->base_clock + c->engine_offset.iCurrent;
    ps->iMemoryClock = c->memory_clock + c->memory_offset.iCurrent;
    for (d = 0; d < 4; d++) {
        ps->UtilizationTable[d].IsPresent = 1;
        ps->UtilizationTable[d].Percentage = (uint32_t)c->usage[d];
    }
    return NVAPI_OK;
}

int NvGetPCIIdentifiers(void *pInstance, int iAdapterIndex, uint32_t *pDeviceId, uint32_t *pSubSystemId, uint32_t *pRevisionId, uint32_t *pExtDeviceId)
{
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    *pDeviceId = c->device_id;
    *pSubSystemId = c->subsystem_id;
    *pRevisionId = c->revision;
    *pExtDeviceId = c->ext_device_id;
    return NVAPI_OK;
}

int NvGetBusType(void *i, int a) { nv_card *c = card(i, a); return c ? c->bus_type : 0; }
int NvGetBusId(void *i, int a) { nv_card *c = card(i, a); return c ? c->bus : 0; }
int NvGetBusSlotId(void *i, int a) { nv_card *c = card(i, a); return c ? c->slot : 0; }

int NvClientFanCoolersGetInfo(void *pInstance, int iAdapterIndex, CoolersInfo *p)
{
    int n;
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    memset(p, 0, sizeof(*p));
    p->version = sizeof(*p) | (1u << 16);
    p->bIsSupported = 1;
    p->numCoolers = (uint8_t)c->fan_count;
    for (n = 0; n < c->fan_count && n < 32; n++) {
        p->coolers[n].coolerId = n + 1;
        p->coolers[n].bTachSupported = (uint32_t)c->tach;
        p->coolers[n].rpmMin = (uint32_t)c->rpm_min;
        p->coolers[n].rpmMax = (uint32_t)c->rpm_max;
    }
    return NVAPI_OK;
}

int NvClientFanCoolersGetStatus(void *pInstance, int iAdapterIndex, CoolersStatus *p)
{
    int n;
    CARD_OR_FAIL(c, pInstance, iAdapterIndex);
    memset(p, 0, sizeof(*p));
    p->version = sizeof(*p) | (1u << 16);
    p->numCoolers = (uint8_t)c->fan_count;
    for (n = 0; n < c->fan_count && n < 32; n++) {
        p->coolers[n].coolerId = n + 1;
        p->coolers[n].rpmCurr = (uint32_t)fan_rpm(c);
        p->coolers[n].levelMin = (uint32_t)c->fan.iMinimum;
        p->coolers[n].levelMax = (uint32_t)c->fan.iMaximum;
        p->coolers[n].levelTarget = (uint32_t)c->fan.iCurrent;
    }
    return NVAPI_OK;
}
