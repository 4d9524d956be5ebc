/* Stand-in for atiadlxx.dll, the AMD Display Library that 021 (Norrano.GraphicsCard.Amd.ADL) calls.
 * It holds the AMD cards of stubs/board.ini ([gpu.N] sections with vendor = amd) in memory: the
 * engine and memory clock levels (10 kHz units, as ADL), their voltages (mV), the power limit
 * (percent), the fan (percent, with its RPM range) and the readings. A card answers the calls of
 * its Overdrive generation (od_version 5, 6, 7 = OverdriveN, 8 = PM log); the Overdrive 5 fan and
 * temperature calls, which the library also uses for OverdriveN cards, answer for 5 to 7; other
 * calls return ADL_ERR_NOT_SUPPORTED, as the driver does. The card runs at its highest enabled
 * level, so the current clocks are those of that level. Tables ADL returns are allocated through
 * the caller's ADL_Main_Memory_Alloc callback. */
#include "gpu_board.h"
#include <stdint.h>

#define ADL_OK 0
#define ADL_ERR (-1)
#define ADL_ERR_NOT_INIT (-2)
#define ADL_ERR_INVALID_PARAM (-3)
#define ADL_ERR_INVALID_PARAM_SIZE (-4)
#define ADL_ERR_INVALID_ADL_IDX (-5)
#define ADL_ERR_NOT_SUPPORTED (-8)
#define ADL_ERR_NULL_POINTER (-9)

#define MAX_LEVELS 8
#define MAX_ADAPTERS 16

typedef void *(*ADL_Main_Memory_Alloc)(int);

typedef struct {
    int Size, AdapterIndex;
    char UDID[256];
    int BusNumber, DeviceNumber, FunctionNumber, VendorID;
    char AdapterName[256], DisplayName[256];
    int Present, Exist;
    char DriverPath[256], DriverPathExt[256], PNPString[256];
    int OSDisplayIndex;
} AdapterInfo;

typedef struct { char strPartNumber[256], strVersion[256], strDate[256]; } BiosInfo;
typedef struct { int iNumLinkAdapter; int iAdaptLink[3]; } CrossfireComb;
typedef struct { int iErrorCode, iState, iSupported; } CrossfireInfo;
typedef struct { int iDisplayLogicalIndex, iDisplayPhysicalIndex, iDisplayLogicalAdapterIndex, iDisplayPhysicalAdapterIndex; } DisplayID;
typedef struct {
    DisplayID displayID;
    int iDisplayControllerIndex;
    char strDisplayName[256], strDisplayManufacturerName[256];
    int iDisplayType, iDisplayOutputType, iDisplayConnector, iDisplayInfoMask, iDisplayInfoValue;
} DisplayInfo;
typedef struct { int iDefaultClock, iCurrentClock, iMaxClock, iMinClock, iRequestedClock, iStepClock; } ODClockSetting;
typedef struct { int iSize, iFlags; ODClockSetting sMemoryClock, sEngineClock; } ODClockInfo;
typedef struct { int iSize, iFlags, iMemoryClock, iEngineClock; } ODClockConfig;
typedef struct { int iSize, iEngineClock, iMemoryClock, iVddc, iActivityPercent, iCurrentPerformanceLevel, iCurrentBusSpeed, iCurrentBusLanes, iMaximumBusLanes, iReserved; } PMActivity;
typedef struct { int iSize, iTemperature; } Temperature;
typedef struct { int iSize, iFlags, iMinPercent, iMaxPercent, iMinRPM, iMaxRPM; } FanSpeedInfo;
typedef struct { int iSize, iSpeedType, iFanSpeed, iFlags; } FanSpeedValue;
typedef struct { int iMin, iMax, iStep; } ParameterRange;
typedef struct { int iSize, iNumberOfPerformanceLevels, iActivityReportingSupported, iDiscretePerformanceLevels, iReserved; ParameterRange sEngineClock, sMemoryClock, sVddc; } ODParameters;
typedef struct { int iEngineClock, iMemoryClock, iVddc; } ODPerformanceLevel;
typedef struct { int iSize, iReserved; ODPerformanceLevel aLevels[1]; } ODPerformanceLevels;
typedef struct { int iMinValue, iMaxValue, iStepValue; } PowerControlInfo;
typedef struct { int iCapabilities, iSupportedStates, iNumberOfPerformanceLevels; ParameterRange sEngineClockRange, sMemoryClockRange; int iExtValue, iExtMask; } OD6Capabilities;
typedef struct { int iCapabilities, iSupportedStates; ParameterRange sEngineClockPercent, sMemoryClockPercent, sPowerControlPercent; int iExtValue, iExtMask; } OD6CapabilitiesEx;
typedef struct { int iEngineClock, iMemoryClock, iActivityPercent, iCurrentPerformanceLevel, iCurrentBusSpeed, iCurrentBusLanes, iMaximumBusLanes, iExtValue, iExtMask; } OD6CurrentStatus;
typedef struct { int iSpeedType, iFanSpeedPercent, iFanSpeedRPM, iExtValue, iExtMask; } OD6FanSpeedInfo;
typedef struct { int iSpeedType, iFanSpeed, iExtValue, iExtMask; } OD6FanSpeedValue;
typedef struct { int iMinValue, iMaxValue, iStepValue, iExtValue, iExtMask; } OD6PowerControlInfo;
typedef struct { int iEngineClockPercent, iMemoryClockPercent, iPowerControlPercent, iExtValue, iExtMask; } OD6StateEx;
typedef struct { int iEngineClock, iMemoryClock; } OD6PerformanceLevel;
typedef struct { int iNumberOfPerformanceLevels, iExtValue, iExtMask; OD6PerformanceLevel aLevels[2]; } OD6StateInfo;
typedef struct { int iCapabilities, iFanMinPercent, iFanMaxPercent, iFanMinRPM, iFanMaxRPM, iExtValue, iExtMask; } OD6ThermalControllerCaps;
typedef struct { int iMode, iMin, iMax, iStep, iDefault; } ODNParameterRange;
typedef struct {
    int iMaximumNumberOfPerformanceLevels;
    ODNParameterRange sEngineClockRange, sMemoryClockRange, svddcRange, power, powerTuneTemperature, fanTemperature, fanSpeed, minimumPerformanceClock;
} ODNCapabilities;
typedef struct { int iClock, iVddc, iEnabled; } ODNPerformanceLevel;
typedef struct { int iSize, iMode, iNumberOfPerformanceLevels; ODNPerformanceLevel aLevels[1]; } ODNPerformanceLevels;
typedef struct { int iMode, iFanControlMode, iCurrentFanSpeedMode, iCurrentFanSpeed, iTargetFanSpeed, iTargetTemperature, iMinPerformanceClock, iMinFanLimit; } ODNFanControl;
typedef struct { int iMode, iTDPLimit, iMaxOperatingTemperature; } ODNPowerLimitSetting;
typedef struct {
    int iCoreClock, iMemoryClock, iDCEFClock, iGFXClock, iUVDClock, iVCEClock, iGPUActivityPercent, iCurrentCorePerformanceLevel,
        iCurrentMemoryPerformanceLevel, iCurrentDCEFPerformanceLevel, iCurrentGFXPerformanceLevel, iUVDPerformanceLevel, iVCEPerformanceLevel,
        iCurrentBusSpeed, iCurrentBusLanes, iMaximumBusLanes, iVDDC, iVDDCI;
} ODNPerformanceStatus;
typedef struct { int supported, value; } SingleSensorData;
typedef struct { int size; SingleSensorData sensors[256]; } PMLogDataOutput;

typedef struct {
    char name[128], udid[128], pnp[128];
    char bios_part[64], bios_version[64], bios_date[64];
    char display_name[128], display_manufacturer[64];
    int display_type, display_output_type, display_connector;
    int bus, device, function, adapter_id, logical_adapters, first_adapter;
    int od_version, od_enabled, crossfire_enabled;
    int sclk_count, mclk_count;
    int sclk[MAX_LEVELS], sclk_default[MAX_LEVELS], vddc[MAX_LEVELS], vddc_default[MAX_LEVELS];
    int mclk[MAX_LEVELS], mclk_default[MAX_LEVELS];
    int sclk_min, sclk_max, sclk_step, mclk_min, mclk_max, mclk_step; /* 10 kHz */
    int vddc_min, vddc_max, vddc_step;                                  /* mV */
    int power, power_default, power_min, power_max, power_step;         /* percent */
    int temperature, activity, bus_speed, bus_lanes, bus_lanes_max;
    int fan, fan_default, fan_min, fan_max, rpm_min, rpm_max, fan_user_defined;
} amd_card;

static amd_card cards[GPU_MAX_CARDS];
static int card_count = -1;
static int adapter_count;
static int adapter_card[MAX_ADAPTERS];
static ADL_Main_Memory_Alloc memory_alloc;
static int initialized;

static int levels_from(const gpu_section *s, const char *key, int *out, int scale)
{
    int n = gpu_list(s, key, out, MAX_LEVELS), i;
    for (i = 0; i < n; i++) out[i] *= scale;
    return n;
}

static void load(void)
{
    const gpu_section *s;
    int i;
    if (card_count >= 0) return;
    card_count = 0;
    adapter_count = 0;
    while (card_count < GPU_MAX_CARDS && (s = gpu_find("amd", 0, card_count)) != NULL) {
        amd_card *c = &cards[card_count];
        snprintf(c->name, sizeof(c->name), "%s", gpu_str(s, "name", "AMD Radeon"));
        snprintf(c->udid, sizeof(c->udid), "%s", gpu_str(s, "udid", ""));
        snprintf(c->bios_part, sizeof(c->bios_part), "%s", gpu_str(s, "vbios_part", ""));
        snprintf(c->bios_version, sizeof(c->bios_version), "%s", gpu_str(s, "vbios", ""));
        snprintf(c->bios_date, sizeof(c->bios_date), "%s", gpu_str(s, "vbios_date", ""));
        snprintf(c->display_name, sizeof(c->display_name), "%s", gpu_str(s, "display_name", ""));
        snprintf(c->display_manufacturer, sizeof(c->display_manufacturer), "%s", gpu_str(s, "display_manufacturer", ""));
        c->display_type = (int)gpu_int(s, "display_type", 0);
        c->display_output_type = (int)gpu_int(s, "display_output_type", 4);
        c->display_connector = (int)gpu_int(s, "display_connector", 15);
        c->bus = (int)gpu_int(s, "bus", 1);
        c->device = (int)gpu_int(s, "device", 0);
        c->function = (int)gpu_int(s, "function", 0);
        snprintf(c->pnp, sizeof(c->pnp), "PCI\\VEN_1002&DEV_%04lX&SUBSYS_%08lX&REV_%02lX",
                 gpu_int(s, "device_id", 0), gpu_int(s, "subsystem_id", 0), gpu_int(s, "revision", 0));
        c->adapter_id = (int)gpu_int(s, "adapter_id", 0);
        c->logical_adapters = (int)gpu_int(s, "logical_adapters", 1);
        c->od_version = (int)gpu_int(s, "od_version", 7);
        c->od_enabled = (int)gpu_int(s, "od_enabled", 1);
        c->crossfire_enabled = (int)gpu_int(s, "crossfire_enabled", 0);
        c->sclk_count = levels_from(s, "sclk_levels", c->sclk, 100);
        c->mclk_count = levels_from(s, "mclk_levels", c->mclk, 100);
        gpu_list(s, "vddc_levels", c->vddc, MAX_LEVELS);
        memcpy(c->sclk_default, c->sclk, sizeof(c->sclk));
        memcpy(c->mclk_default, c->mclk, sizeof(c->mclk));
        memcpy(c->vddc_default, c->vddc, sizeof(c->vddc));
        c->sclk_min = (int)gpu_int(s, "sclk_min", 300) * 100;
        c->sclk_max = (int)gpu_int(s, "sclk_max", 2000) * 100;
        c->sclk_step = (int)gpu_int(s, "sclk_step", 1) * 100;
        c->mclk_min = (int)gpu_int(s, "mclk_min", 300) * 100;
        c->mclk_max = (int)gpu_int(s, "mclk_max", 2250) * 100;
        c->mclk_step = (int)gpu_int(s, "mclk_step", 1) * 100;
        c->vddc_min = (int)gpu_int(s, "vddc_min", 750);
        c->vddc_max = (int)gpu_int(s, "vddc_max", 1150);
        c->vddc_step = (int)gpu_int(s, "vddc_step", 1);
        c->power_default = (int)gpu_int(s, "power_default", 0);
        c->power_min = (int)gpu_int(s, "power_min", -50);
        c->power_max = (int)gpu_int(s, "power_max", 50);
        c->power_step = (int)gpu_int(s, "power_step", 1);
        c->power = c->power_default;
        c->temperature = (int)gpu_int(s, "temperature", 50);
        c->activity = (int)gpu_int(s, "activity", 10);
        c->bus_speed = (int)gpu_int(s, "bus_speed", 8000);
        c->bus_lanes = (int)gpu_int(s, "bus_lanes", 16);
        c->bus_lanes_max = (int)gpu_int(s, "bus_lanes_max", 16);
        c->fan_default = (int)gpu_int(s, "fan_default", 35);
        c->fan_min = (int)gpu_int(s, "fan_min", 0);
        c->fan_max = (int)gpu_int(s, "fan_max", 100);
        c->rpm_min = (int)gpu_int(s, "fan_rpm_min", 0);
        c->rpm_max = (int)gpu_int(s, "fan_rpm_max", 3200);
        c->fan = c->fan_default;
        c->first_adapter = adapter_count;
        for (i = 0; i < c->logical_adapters && adapter_count < MAX_ADAPTERS; i++)
            adapter_card[adapter_count++] = card_count;
        card_count++;
    }
}

static amd_card *card_of(int adapterIndex)
{
    if (!initialized) return NULL;
    if (adapterIndex < 0 || adapterIndex >= adapter_count) return NULL;
    return &cards[adapter_card[adapterIndex]];
}

#define CARD(c, idx) amd_card *c = card_of(idx); if (!c) return initialized ? ADL_ERR_INVALID_ADL_IDX : ADL_ERR_NOT_INIT
#define OD(c, lo, hi) if (c->od_version < (lo) || c->od_version > (hi)) return ADL_ERR_NOT_SUPPORTED

static int top(const int *levels, int count) { return count > 0 ? levels[count - 1] : 0; }
static int rpm_of(const amd_card *c, int percent) { return c->rpm_min + (c->rpm_max - c->rpm_min) * percent / 100; }
static int percent_of(const amd_card *c, int rpm) { return c->rpm_max > c->rpm_min ? (rpm - c->rpm_min) * 100 / (c->rpm_max - c->rpm_min) : 0; }
static int set_fan(amd_card *c, int percent)
{
    if (percent < c->fan_min || percent > c->fan_max) return ADL_ERR_INVALID_PARAM;
    c->fan = percent;
    c->fan_user_defined = 1;
    return ADL_OK;
}
static void reset_fan(amd_card *c) { c->fan = c->fan_default; c->fan_user_defined = 0; }

/* Main control */
int ADL_Main_Control_Create(ADL_Main_Memory_Alloc callback, int enumConnectedAdapters)
{
    (void)enumConnectedAdapters;
    if (!callback) return ADL_ERR_INVALID_PARAM;
    load();
    if (card_count == 0) return ADL_ERR;   /* no AMD driver without an AMD card */
    memory_alloc = callback;
    initialized = 1;
    return ADL_OK;
}

int ADL_Main_Control_Destroy(void) { return ADL_OK; }

#define CONTEXT_TAG 0x41444C32u
int ADL2_Main_Control_Create(ADL_Main_Memory_Alloc callback, int enumConnectedAdapters, void **context)
{
    int status = ADL_Main_Control_Create(callback, enumConnectedAdapters);
    uint32_t *ctx;
    if (status != ADL_OK) return status;
    ctx = malloc(sizeof(*ctx));
    *ctx = CONTEXT_TAG;
    *context = ctx;
    return ADL_OK;
}

int ADL2_Main_Control_Destroy(void *context)
{
    if (!context || *(uint32_t *)context != CONTEXT_TAG) return ADL_ERR_INVALID_PARAM;
    *(uint32_t *)context = 0;
    free(context);
    return ADL_OK;
}

#define CONTEXT(ctx) if (!(ctx) || *(uint32_t *)(ctx) != CONTEXT_TAG) return ADL_ERR_INVALID_PARAM

/* Adapters */
int ADL_Adapter_NumberOfAdapters_Get(int *numAdapters)
{
    if (!initialized) return ADL_ERR_NOT_INIT;
    if (!numAdapters) return ADL_ERR_NULL_POINTER;
    *numAdapters = adapter_count;
    return ADL_OK;
}

int ADL_Adapter_AdapterInfo_Get(AdapterInfo *info, int inputSize)
{
    int i;
    if (!initialized) return ADL_ERR_NOT_INIT;
    if (!info) return ADL_ERR_NULL_POINTER;
    if (inputSize < (int)sizeof(AdapterInfo) * adapter_count) return ADL_ERR_INVALID_PARAM_SIZE;
    for (i = 0; i < adapter_count; i++) {
        amd_card *c = &cards[adapter_card[i]];
        AdapterInfo *a = &info[i];
        memset(a, 0, sizeof(*a));
        a->Size = sizeof(*a);
        a->AdapterIndex = i;
        snprintf(a->UDID, sizeof(a->UDID), "%s_%d", c->udid, i - c->first_adapter);
        a->BusNumber = c->bus;
        a->DeviceNumber = c->device;
        a->FunctionNumber = c->function;
        a->VendorID = 1002;
        snprintf(a->AdapterName, sizeof(a->AdapterName), "%s", c->name);
        snprintf(a->DisplayName, sizeof(a->DisplayName), "\\\\.\\DISPLAY%d", i + 1);
        a->Present = 1;
        a->Exist = 1;
        snprintf(a->PNPString, sizeof(a->PNPString), "%s", c->pnp);
        a->OSDisplayIndex = i;
    }
    return ADL_OK;
}

int ADL_Adapter_Active_Get(int adapterIndex, int *status)
{
    CARD(c, adapterIndex);
    /* The first logical adapter of a card drives its display. */
    *status = (adapterIndex == c->first_adapter);
    return ADL_OK;
}

int ADL_Adapter_ID_Get(int adapterIndex, int *adapterId)
{
    CARD(c, adapterIndex);
    *adapterId = c->adapter_id;
    return ADL_OK;
}

int ADL_Adapter_VideoBiosInfo_Get(int adapterIndex, BiosInfo *biosInfo)
{
    CARD(c, adapterIndex);
    snprintf(biosInfo->strPartNumber, sizeof(biosInfo->strPartNumber), "%s", c->bios_part);
    snprintf(biosInfo->strVersion, sizeof(biosInfo->strVersion), "%s", c->bios_version);
    snprintf(biosInfo->strDate, sizeof(biosInfo->strDate), "%s", c->bios_date);
    return ADL_OK;
}

/* CrossFire pairs this card with each other AMD card of the board. */
int ADL_Adapter_NumberOfCrossfireCaps_Get(int adapterIndex, int *numComb)
{
    CARD(c, adapterIndex);
    (void)c;
    if (card_count < 2) return ADL_ERR_NOT_SUPPORTED;
    *numComb = card_count - 1;
    return ADL_OK;
}

int ADL_Adapter_Crossfire_Caps(int adapterIndex, int *preferred, int *numComb, CrossfireComb **table)
{
    int i, n = 0;
    CrossfireComb *t;
    CARD(c, adapterIndex);
    *table = NULL;
    if (card_count < 2) return ADL_ERR_NOT_SUPPORTED;
    t = memory_alloc((int)sizeof(CrossfireComb) * (card_count - 1));
    for (i = 0; i < card_count; i++) {
        if (&cards[i] == c) continue;
        t[n].iNumLinkAdapter = 1;
        t[n].iAdaptLink[0] = cards[i].first_adapter;
        t[n].iAdaptLink[1] = t[n].iAdaptLink[2] = 0;
        n++;
    }
    *preferred = 0;
    *numComb = n;
    *table = t;
    return ADL_OK;
}

int ADL_Adapter_Crossfire_Get(int adapterIndex, CrossfireComb *comb, CrossfireInfo *info)
{
    CARD(c, adapterIndex);
    if (card_count < 2 || comb->iNumLinkAdapter < 1) return ADL_ERR_NOT_SUPPORTED;
    info->iErrorCode = 0;
    info->iState = c->crossfire_enabled;
    info->iSupported = 1;
    return ADL_OK;
}

int ADL_Overdrive_Caps(int adapterIndex, int *supported, int *enabled, int *version)
{
    CARD(c, adapterIndex);
    *supported = c->od_version > 0;
    *enabled = c->od_enabled;
    *version = c->od_version;
    return ADL_OK;
}

/* Displays: a card with a display_name has that display connected and mapped on its first
 * logical adapter. */
int ADL_Display_DisplayInfo_Get(int adapterIndex, int *numDisplays, DisplayInfo **info, int forceDetect)
{
    DisplayInfo *d;
    CARD(c, adapterIndex);
    (void)forceDetect;
    *info = NULL;
    *numDisplays = 0;
    if (adapterIndex != c->first_adapter || !c->display_name[0]) return ADL_OK;
    d = memory_alloc((int)sizeof(DisplayInfo));
    memset(d, 0, sizeof(*d));
    d->displayID.iDisplayLogicalAdapterIndex = adapterIndex;
    d->displayID.iDisplayPhysicalAdapterIndex = adapterIndex;
    snprintf(d->strDisplayName, sizeof(d->strDisplayName), "%s", c->display_name);
    snprintf(d->strDisplayManufacturerName, sizeof(d->strDisplayManufacturerName), "%s", c->display_manufacturer);
    d->iDisplayType = c->display_type;
    d->iDisplayOutputType = c->display_output_type;
    d->iDisplayConnector = c->display_connector;
    d->iDisplayInfoMask = 0x3;
    d->iDisplayInfoValue = 0x3; /* connected, mapped */
    *numDisplays = 1;
    *info = d;
    return ADL_OK;
}

static void clock_setting(ODClockSetting *s, int def, int cur, int min, int max, int step)
{
    s->iDefaultClock = def; s->iCurrentClock = cur; s->iMaxClock = max; s->iMinClock = min;
    s->iRequestedClock = cur; s->iStepClock = step;
}

int ADL_Display_ODClockInfo_Get(int adapterIndex, ODClockInfo *info)
{
    CARD(c, adapterIndex);
    OD(c, 1, 8);
    info->iFlags = 0;
    clock_setting(&info->sEngineClock, top(c->sclk_default, c->sclk_count), top(c->sclk, c->sclk_count), c->sclk_min, c->sclk_max, c->sclk_step);
    clock_setting(&info->sMemoryClock, top(c->mclk_default, c->mclk_count), top(c->mclk, c->mclk_count), c->mclk_min, c->mclk_max, c->mclk_step);
    return ADL_OK;
}

int ADL_Display_ODClockConfig_Set(int adapterIndex, ODClockConfig *config)
{
    CARD(c, adapterIndex);
    OD(c, 1, 8);
    if (config->iEngineClock < c->sclk_min || config->iEngineClock > c->sclk_max) return ADL_ERR_INVALID_PARAM;
    if (config->iMemoryClock < c->mclk_min || config->iMemoryClock > c->mclk_max) return ADL_ERR_INVALID_PARAM;
    if (c->sclk_count) c->sclk[c->sclk_count - 1] = config->iEngineClock;
    if (c->mclk_count) c->mclk[c->mclk_count - 1] = config->iMemoryClock;
    return ADL_OK;
}

int ADL_Flush_Driver_Data(int adapterIndex) { CARD(c, adapterIndex); (void)c; return ADL_OK; }

/* Overdrive 5 */
int ADL_Overdrive5_CurrentActivity_Get(int adapterIndex, PMActivity *a)
{
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    a->iEngineClock = top(c->sclk, c->sclk_count);
    a->iMemoryClock = top(c->mclk, c->mclk_count);
    a->iVddc = top(c->vddc, c->sclk_count);
    a->iActivityPercent = c->activity;
    a->iCurrentPerformanceLevel = c->sclk_count - 1;
    a->iCurrentBusSpeed = c->bus_speed;
    a->iCurrentBusLanes = c->bus_lanes;
    a->iMaximumBusLanes = c->bus_lanes_max;
    return ADL_OK;
}

int ADL_Overdrive5_Temperature_Get(int adapterIndex, int thermalControllerIndex, Temperature *t)
{
    CARD(c, adapterIndex);
    OD(c, 5, 7);
    if (thermalControllerIndex != 0) return ADL_ERR_INVALID_PARAM;
    t->iTemperature = c->temperature * 1000;
    return ADL_OK;
}

int ADL_Overdrive5_FanSpeedInfo_Get(int adapterIndex, int thermalControllerIndex, FanSpeedInfo *f)
{
    CARD(c, adapterIndex);
    OD(c, 5, 7);
    if (thermalControllerIndex != 0) return ADL_ERR_INVALID_PARAM;
    f->iFlags = 0x1 | 0x2 | 0x4 | 0x8; /* percent and RPM, read and write */
    f->iMinPercent = c->fan_min;
    f->iMaxPercent = c->fan_max;
    f->iMinRPM = c->rpm_min;
    f->iMaxRPM = c->rpm_max;
    return ADL_OK;
}

int ADL_Overdrive5_FanSpeed_Get(int adapterIndex, int thermalControllerIndex, FanSpeedValue *v)
{
    CARD(c, adapterIndex);
    OD(c, 5, 7);
    if (thermalControllerIndex != 0) return ADL_ERR_INVALID_PARAM;
    if (v->iSpeedType == 1) v->iFanSpeed = c->fan;
    else if (v->iSpeedType == 2) v->iFanSpeed = rpm_of(c, c->fan);
    else return ADL_ERR_INVALID_PARAM;
    v->iFlags = c->fan_user_defined ? 1 : 0;
    return ADL_OK;
}

int ADL_Overdrive5_FanSpeed_Set(int adapterIndex, int thermalControllerIndex, FanSpeedValue *v)
{
    CARD(c, adapterIndex);
    OD(c, 5, 7);
    if (thermalControllerIndex != 0) return ADL_ERR_INVALID_PARAM;
    if (v->iSpeedType == 1) return set_fan(c, v->iFanSpeed);
    if (v->iSpeedType == 2) return set_fan(c, percent_of(c, v->iFanSpeed));
    return ADL_ERR_INVALID_PARAM;
}

int ADL_Overdrive5_FanSpeedToDefault_Set(int adapterIndex, int thermalControllerIndex)
{
    CARD(c, adapterIndex);
    OD(c, 5, 7);
    if (thermalControllerIndex != 0) return ADL_ERR_INVALID_PARAM;
    reset_fan(c);
    return ADL_OK;
}

int ADL_Overdrive5_ODParameters_Get(int adapterIndex, ODParameters *p)
{
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    p->iNumberOfPerformanceLevels = c->sclk_count;
    p->iActivityReportingSupported = 1;
    p->iDiscretePerformanceLevels = 1;
    p->sEngineClock.iMin = c->sclk_min; p->sEngineClock.iMax = c->sclk_max; p->sEngineClock.iStep = c->sclk_step;
    p->sMemoryClock.iMin = c->mclk_min; p->sMemoryClock.iMax = c->mclk_max; p->sMemoryClock.iStep = c->mclk_step;
    p->sVddc.iMin = c->vddc_min; p->sVddc.iMax = c->vddc_max; p->sVddc.iStep = c->vddc_step;
    return ADL_OK;
}

/* Overdrive 5 level i pairs engine level i with memory level i (the last memory level for the
 * levels above it). */
static int od5_mclk_index(const amd_card *c, int i) { return i < c->mclk_count ? i : c->mclk_count - 1; }

int ADL_Overdrive5_ODPerformanceLevels_Get(int adapterIndex, int getDefault, ODPerformanceLevels *levels)
{
    int i;
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    if (levels->iSize < (int)(sizeof(int) * 2 + sizeof(ODPerformanceLevel) * c->sclk_count)) return ADL_ERR_INVALID_PARAM_SIZE;
    for (i = 0; i < c->sclk_count; i++) {
        levels->aLevels[i].iEngineClock = getDefault ? c->sclk_default[i] : c->sclk[i];
        levels->aLevels[i].iMemoryClock = getDefault ? c->mclk_default[od5_mclk_index(c, i)] : c->mclk[od5_mclk_index(c, i)];
        levels->aLevels[i].iVddc = getDefault ? c->vddc_default[i] : c->vddc[i];
    }
    return ADL_OK;
}

int ADL_Overdrive5_ODPerformanceLevels_Set(int adapterIndex, ODPerformanceLevels *levels)
{
    int i;
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    if (levels->iSize < (int)(sizeof(int) * 2 + sizeof(ODPerformanceLevel) * c->sclk_count)) return ADL_ERR_INVALID_PARAM_SIZE;
    for (i = 0; i < c->sclk_count; i++) {
        const ODPerformanceLevel *l = &levels->aLevels[i];
        if (l->iEngineClock < c->sclk_min || l->iEngineClock > c->sclk_max) return ADL_ERR_INVALID_PARAM;
        if (l->iMemoryClock < c->mclk_min || l->iMemoryClock > c->mclk_max) return ADL_ERR_INVALID_PARAM;
    }
    for (i = 0; i < c->sclk_count; i++) {
        c->sclk[i] = levels->aLevels[i].iEngineClock;
        c->mclk[od5_mclk_index(c, i)] = levels->aLevels[i].iMemoryClock;
        if (levels->aLevels[i].iVddc) c->vddc[i] = levels->aLevels[i].iVddc;
    }
    return ADL_OK;
}

int ADL_Overdrive5_PowerControl_Caps(int adapterIndex, int *supported) { CARD(c, adapterIndex); OD(c, 5, 5); *supported = 1; return ADL_OK; }

int ADL_Overdrive5_PowerControlInfo_Get(int adapterIndex, PowerControlInfo *p)
{
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    p->iMinValue = c->power_min; p->iMaxValue = c->power_max; p->iStepValue = c->power_step;
    return ADL_OK;
}

int ADL_Overdrive5_PowerControl_Get(int adapterIndex, int *currentValue, int *defaultValue)
{
    CARD(c, adapterIndex);
    OD(c, 5, 5);
    *currentValue = c->power;
    *defaultValue = c->power_default;
    return ADL_OK;
}

static int set_power(amd_card *c, int value)
{
    if (value < c->power_min || value > c->power_max) return ADL_ERR_INVALID_PARAM;
    c->power = value;
    return ADL_OK;
}

int ADL_Overdrive5_PowerControl_Set(int adapterIndex, int value) { CARD(c, adapterIndex); OD(c, 5, 5); return set_power(c, value); }

/* Overdrive 6: two performance levels, the lowest and the highest of the card. */
int ADL_Overdrive6_Capabilities_Get(int adapterIndex, OD6Capabilities *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    p->iCapabilities = 0x1 | 0x2 | 0x4; /* engine clock, memory clock, activity monitor */
    p->iSupportedStates = 0x1;          /* performance */
    p->iNumberOfPerformanceLevels = 2;
    p->sEngineClockRange.iMin = c->sclk_min; p->sEngineClockRange.iMax = c->sclk_max; p->sEngineClockRange.iStep = c->sclk_step;
    p->sMemoryClockRange.iMin = c->mclk_min; p->sMemoryClockRange.iMax = c->mclk_max; p->sMemoryClockRange.iStep = c->mclk_step;
    return ADL_OK;
}

static int percent_change(int value, int base) { return base ? (value - base) * 100 / base : 0; }

int ADL_Overdrive6_CapabilitiesEx_Get(int adapterIndex, OD6CapabilitiesEx *p)
{
    int sdef, mdef;
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    sdef = top(c->sclk_default, c->sclk_count);
    mdef = top(c->mclk_default, c->mclk_count);
    p->iCapabilities = 0x1 | 0x2;
    p->iSupportedStates = 0x1;
    p->sEngineClockPercent.iMin = percent_change(c->sclk_min, sdef); p->sEngineClockPercent.iMax = percent_change(c->sclk_max, sdef); p->sEngineClockPercent.iStep = 1;
    p->sMemoryClockPercent.iMin = percent_change(c->mclk_min, mdef); p->sMemoryClockPercent.iMax = percent_change(c->mclk_max, mdef); p->sMemoryClockPercent.iStep = 1;
    p->sPowerControlPercent.iMin = c->power_min; p->sPowerControlPercent.iMax = c->power_max; p->sPowerControlPercent.iStep = c->power_step;
    return ADL_OK;
}

int ADL_Overdrive6_StateEx_Get(int adapterIndex, int stateType, OD6StateEx *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    (void)stateType;
    memset(p, 0, sizeof(*p));
    p->iEngineClockPercent = percent_change(top(c->sclk, c->sclk_count), top(c->sclk_default, c->sclk_count));
    p->iMemoryClockPercent = percent_change(top(c->mclk, c->mclk_count), top(c->mclk_default, c->mclk_count));
    p->iPowerControlPercent = c->power;
    return ADL_OK;
}

int ADL_Overdrive6_CurrentStatus_Get(int adapterIndex, OD6CurrentStatus *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    p->iEngineClock = top(c->sclk, c->sclk_count);
    p->iMemoryClock = top(c->mclk, c->mclk_count);
    p->iActivityPercent = c->activity;
    p->iCurrentPerformanceLevel = 1;
    p->iCurrentBusSpeed = c->bus_speed;
    p->iCurrentBusLanes = c->bus_lanes;
    p->iMaximumBusLanes = c->bus_lanes_max;
    return ADL_OK;
}

int ADL_Overdrive6_FanSpeed_Get(int adapterIndex, OD6FanSpeedInfo *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    p->iSpeedType = 0x1 | 0x2 | (c->fan_user_defined ? 0x100 : 0);
    p->iFanSpeedPercent = c->fan;
    p->iFanSpeedRPM = rpm_of(c, c->fan);
    return ADL_OK;
}

int ADL_Overdrive6_FanSpeed_Set(int adapterIndex, OD6FanSpeedValue *v)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    if (v->iSpeedType & 0x1) return set_fan(c, v->iFanSpeed);
    if (v->iSpeedType & 0x2) return set_fan(c, percent_of(c, v->iFanSpeed));
    return ADL_ERR_INVALID_PARAM;
}

int ADL_Overdrive6_FanSpeed_Reset(int adapterIndex) { CARD(c, adapterIndex); OD(c, 6, 6); reset_fan(c); return ADL_OK; }
int ADL_Overdrive6_PowerControl_Caps(int adapterIndex, int *supported) { CARD(c, adapterIndex); OD(c, 6, 6); *supported = 1; return ADL_OK; }

int ADL_Overdrive6_PowerControlInfo_Get(int adapterIndex, OD6PowerControlInfo *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    p->iMinValue = c->power_min; p->iMaxValue = c->power_max; p->iStepValue = c->power_step;
    return ADL_OK;
}

int ADL_Overdrive6_PowerControl_Get(int adapterIndex, int *currentValue, int *defaultValue)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    *currentValue = c->power;
    *defaultValue = c->power_default;
    return ADL_OK;
}

int ADL_Overdrive6_PowerControl_Set(int adapterIndex, int value) { CARD(c, adapterIndex); OD(c, 6, 6); return set_power(c, value); }

/* State type 1 reads the defaults; the others read the levels in force. */
int ADL_Overdrive6_StateInfo_Get(int adapterIndex, int stateType, OD6StateInfo *p)
{
    int def = (stateType == 1);
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    if (c->sclk_count == 0 || c->mclk_count == 0) return ADL_ERR;
    p->iNumberOfPerformanceLevels = 2;
    p->aLevels[0].iEngineClock = def ? c->sclk_default[0] : c->sclk[0];
    p->aLevels[0].iMemoryClock = def ? c->mclk_default[0] : c->mclk[0];
    p->aLevels[1].iEngineClock = def ? top(c->sclk_default, c->sclk_count) : top(c->sclk, c->sclk_count);
    p->aLevels[1].iMemoryClock = def ? top(c->mclk_default, c->mclk_count) : top(c->mclk, c->mclk_count);
    return ADL_OK;
}

int ADL_Overdrive6_State_Set(int adapterIndex, int stateType, OD6StateInfo *p)
{
    int i;
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    if (stateType != 1 || p->iNumberOfPerformanceLevels != 2) return ADL_ERR_INVALID_PARAM;
    for (i = 0; i < 2; i++) {
        if (p->aLevels[i].iEngineClock < c->sclk_min || p->aLevels[i].iEngineClock > c->sclk_max) return ADL_ERR_INVALID_PARAM;
        if (p->aLevels[i].iMemoryClock < c->mclk_min || p->aLevels[i].iMemoryClock > c->mclk_max) return ADL_ERR_INVALID_PARAM;
    }
    c->sclk[0] = p->aLevels[0].iEngineClock;
    c->mclk[0] = p->aLevels[0].iMemoryClock;
    c->sclk[c->sclk_count - 1] = p->aLevels[1].iEngineClock;
    c->mclk[c->mclk_count - 1] = p->aLevels[1].iMemoryClock;
    return ADL_OK;
}

int ADL_Overdrive6_Temperature_Get(int adapterIndex, int *temperature) { CARD(c, adapterIndex); OD(c, 6, 6); *temperature = c->temperature * 1000; return ADL_OK; }

int ADL_Overdrive6_ThermalController_Caps(int adapterIndex, OD6ThermalControllerCaps *p)
{
    CARD(c, adapterIndex);
    OD(c, 6, 6);
    memset(p, 0, sizeof(*p));
    p->iCapabilities = 0x1 | 0x2 | 0x100 | 0x200 | 0x400 | 0x800; /* thermal controller, fan control, percent and RPM read/write */
    p->iFanMinPercent = c->fan_min;
    p->iFanMaxPercent = c->fan_max;
    p->iFanMinRPM = c->rpm_min;
    p->iFanMaxRPM = c->rpm_max;
    return ADL_OK;
}

/* OverdriveN: the engine and the memory lists both hold iMaximumNumberOfPerformanceLevels
 * entries; memory entries past the card's memory levels are disabled. */
static void odn_range(ODNParameterRange *r, int min, int max, int step, int def)
{
    r->iMode = 0; r->iMin = min; r->iMax = max; r->iStep = step; r->iDefault = def;
}

int ADL2_OverdriveN_Capabilities_Get(void *context, int adapterIndex, ODNCapabilities *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    memset(p, 0, sizeof(*p));
    p->iMaximumNumberOfPerformanceLevels = c->sclk_count;
    odn_range(&p->sEngineClockRange, c->sclk_min, c->sclk_max, c->sclk_step, top(c->sclk_default, c->sclk_count));
    odn_range(&p->sMemoryClockRange, c->mclk_min, c->mclk_max, c->mclk_step, top(c->mclk_default, c->mclk_count));
    odn_range(&p->svddcRange, c->vddc_min, c->vddc_max, c->vddc_step, top(c->vddc_default, c->sclk_count));
    odn_range(&p->power, c->power_min, c->power_max, c->power_step, c->power_default);
    odn_range(&p->powerTuneTemperature, 60, 90, 1, 85);
    odn_range(&p->fanTemperature, 25, 90, 1, 75);
    odn_range(&p->fanSpeed, c->rpm_min, c->rpm_max, 1, rpm_of(c, c->fan_default));
    odn_range(&p->minimumPerformanceClock, c->sclk_min, c->sclk_max, c->sclk_step, c->sclk_default[0]);
    return ADL_OK;
}

static int odn_levels_get(amd_card *c, int memory, ODNPerformanceLevels *p)
{
    int n = c->sclk_count, i, count = memory ? c->mclk_count : c->sclk_count;
    if (p->iNumberOfPerformanceLevels < n || p->iSize < (int)(sizeof(int) * 3 + sizeof(ODNPerformanceLevel) * n)) return ADL_ERR_INVALID_PARAM_SIZE;
    p->iMode = 0;
    p->iNumberOfPerformanceLevels = n;
    for (i = 0; i < n; i++) {
        p->aLevels[i].iClock = i < count ? (memory ? c->mclk[i] : c->sclk[i]) : 0;
        p->aLevels[i].iVddc = memory ? 0 : c->vddc[i];
        p->aLevels[i].iEnabled = i < count;
    }
    return ADL_OK;
}

static int odn_levels_set(amd_card *c, int memory, ODNPerformanceLevels *p)
{
    int i, count = memory ? c->mclk_count : c->sclk_count;
    int min = memory ? c->mclk_min : c->sclk_min, max = memory ? c->mclk_max : c->sclk_max;
    if (p->iMode != 3) return ADL_ERR_INVALID_PARAM; /* manual */
    if (p->iNumberOfPerformanceLevels < count) return ADL_ERR_INVALID_PARAM_SIZE;
    for (i = 0; i < count; i++)
        if (p->aLevels[i].iEnabled && (p->aLevels[i].iClock < min || p->aLevels[i].iClock > max)) return ADL_ERR_INVALID_PARAM;
    for (i = 0; i < count; i++) {
        if (!p->aLevels[i].iEnabled) continue;
        if (memory) c->mclk[i] = p->aLevels[i].iClock;
        else {
            c->sclk[i] = p->aLevels[i].iClock;
            if (p->aLevels[i].iVddc >= c->vddc_min && p->aLevels[i].iVddc <= c->vddc_max) c->vddc[i] = p->aLevels[i].iVddc;
        }
    }
    return ADL_OK;
}

int ADL2_OverdriveN_SystemClocks_Get(void *context, int adapterIndex, ODNPerformanceLevels *p) { CONTEXT(context); CARD(c, adapterIndex); OD(c, 7, 8); return odn_levels_get(c, 0, p); }
int ADL2_OverdriveN_SystemClocks_Set(void *context, int adapterIndex, ODNPerformanceLevels *p) { CONTEXT(context); CARD(c, adapterIndex); OD(c, 7, 8); return odn_levels_set(c, 0, p); }
int ADL2_OverdriveN_MemoryClocks_Get(void *context, int adapterIndex, ODNPerformanceLevels *p) { CONTEXT(context); CARD(c, adapterIndex); OD(c, 7, 8); return odn_levels_get(c, 1, p); }
int ADL2_OverdriveN_MemoryClocks_Set(void *context, int adapterIndex, ODNPerformanceLevels *p) { CONTEXT(context); CARD(c, adapterIndex); OD(c, 7, 8); return odn_levels_set(c, 1, p); }

int ADL2_OverdriveN_FanControl_Get(void *context, int adapterIndex, ODNFanControl *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    memset(p, 0, sizeof(*p));
    p->iMode = c->fan_user_defined ? 3 : 2;
    p->iFanControlMode = 1; /* RPM */
    p->iCurrentFanSpeedMode = c->fan_user_defined ? 3 : 2;
    p->iCurrentFanSpeed = rpm_of(c, c->fan);
    p->iTargetFanSpeed = rpm_of(c, c->fan);
    p->iTargetTemperature = 75;
    p->iMinPerformanceClock = c->sclk[0];
    p->iMinFanLimit = c->rpm_min;
    return ADL_OK;
}

/* Mode 1 (default) gives the fan back to the driver; mode 3 (manual) sets the target RPM. */
int ADL2_OverdriveN_FanControl_Set(void *context, int adapterIndex, ODNFanControl *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    if (p->iMode == 1 || p->iMode == 2) { reset_fan(c); return ADL_OK; }
    if (p->iMode == 3) {
        if (p->iTargetFanSpeed < c->rpm_min || p->iTargetFanSpeed > c->rpm_max) return ADL_ERR_INVALID_PARAM;
        return set_fan(c, percent_of(c, p->iTargetFanSpeed));
    }
    return ADL_ERR_INVALID_PARAM;
}

int ADL2_OverdriveN_PowerLimit_Get(void *context, int adapterIndex, ODNPowerLimitSetting *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    p->iMode = c->power == c->power_default ? 2 : 3;
    p->iTDPLimit = c->power;
    p->iMaxOperatingTemperature = 85;
    return ADL_OK;
}

int ADL2_OverdriveN_PowerLimit_Set(void *context, int adapterIndex, ODNPowerLimitSetting *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    if (p->iMode != 3) return ADL_ERR_INVALID_PARAM;
    return set_power(c, p->iTDPLimit);
}

int ADL2_OverdriveN_Temperature_Get(void *context, int adapterIndex, int temperatureType, int *temperature)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    if (temperatureType != 1) return ADL_ERR_NOT_SUPPORTED; /* the core (edge) sensor only */
    *temperature = c->temperature * 1000;
    return ADL_OK;
}

int ADL2_OverdriveN_PerformanceStatus_Get(void *context, int adapterIndex, ODNPerformanceStatus *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 7, 8);
    memset(p, 0, sizeof(*p));
    p->iCoreClock = top(c->sclk, c->sclk_count);
    p->iMemoryClock = top(c->mclk, c->mclk_count);
    p->iGFXClock = p->iCoreClock;
    p->iGPUActivityPercent = c->activity;
    p->iCurrentCorePerformanceLevel = c->sclk_count - 1;
    p->iCurrentMemoryPerformanceLevel = c->mclk_count - 1;
    p->iCurrentBusSpeed = c->bus_speed;
    p->iCurrentBusLanes = c->bus_lanes;
    p->iMaximumBusLanes = c->bus_lanes_max;
    p->iVDDC = top(c->vddc, c->sclk_count);
    return ADL_OK;
}

/* PM log sensors in display units: clocks in MHz, temperature in degrees C, percentages. */
int ADL2_New_QueryPMLogData_Get(void *context, int adapterIndex, PMLogDataOutput *p)
{
    CONTEXT(context);
    CARD(c, adapterIndex);
    OD(c, 8, 8);
    memset(p, 0, sizeof(*p));
    p->size = sizeof(*p);
    p->sensors[1].supported = 1;  p->sensors[1].value = top(c->sclk, c->sclk_count) / 100;
    p->sensors[2].supported = 1;  p->sensors[2].value = top(c->mclk, c->mclk_count) / 100;
    p->sensors[8].supported = 1;  p->sensors[8].value = c->temperature;
    p->sensors[14].supported = 1; p->sensors[14].value = rpm_of(c, c->fan);
    p->sensors[15].supported = 1; p->sensors[15].value = c->fan;
    p->sensors[19].supported = 1; p->sensors[19].value = c->activity;
    return ADL_OK;
}
