/* Stand-in for GPU_NV.dll, the simple NVIDIA clock library of 019 (Norrano.EasyFunctions.NativeAPI
 * .NativeNVAPIMethods). It holds the first NVIDIA card of stubs/board.ini in memory, in MHz, mV and
 * percent: the clock and voltage setters take an offset from the default, the power setter a
 * value. Reads take an info type: 1 current, 2 minimum, 3 maximum, 4 default. */
#include "gpu_board.h"

typedef struct { int cur, min, max, def; } nv_value;

static struct { int loaded, present; nv_value gpu, mem, vol, power; } card;

static void load(void)
{
    const gpu_section *s;
    int base, mem;
    if (card.loaded) return;
    card.loaded = 1;
    s = gpu_find("nvidia", 0, 0);
    if (!s) return;
    card.present = 1;
    base = (int)gpu_int(s, "base_clock", 1500000) / 1000;
    mem = (int)gpu_int(s, "memory_clock", 7000000) / 1000;
    card.gpu.def = card.gpu.cur = base;
    card.gpu.min = base + (int)gpu_int(s, "engine_offset_min", -500000) / 1000;
    card.gpu.max = base + (int)gpu_int(s, "engine_offset_max", 1000000) / 1000;
    card.mem.def = card.mem.cur = mem;
    card.mem.min = mem + (int)gpu_int(s, "memory_offset_min", -500000) / 1000;
    card.mem.max = mem + (int)gpu_int(s, "memory_offset_max", 1500000) / 1000;
    card.vol.def = card.vol.cur = (int)gpu_int(s, "voltage", 1000);
    card.vol.min = (int)gpu_int(s, "min_voltage_min", 600);
    card.vol.max = (int)gpu_int(s, "max_voltage_max", 1100);
    card.power.def = card.power.cur = (int)gpu_int(s, "power_default", 100000) / 1000;
    card.power.min = (int)gpu_int(s, "power_min", 50000) / 1000;
    card.power.max = (int)gpu_int(s, "power_max", 115000) / 1000;
}

static int handle_ok(void *hGpu) { return card.present && hGpu == (void *)&card; }

int InitializeApi(void **hGpu, int *pCount)
{
    load();
    *hGpu = card.present ? (void *)&card : NULL;
    *pCount = card.present;
    return card.present;
}

static int read_value(void *hGpu, const nv_value *v, int type)
{
    if (!handle_ok(hGpu)) return 0;
    switch (type) {
    case 1: return v->cur;
    case 2: return v->min;
    case 3: return v->max;
    case 4: return v->def;
    default: return 0;
    }
}

static int set_value(void *hGpu, nv_value *v, int value)
{
    if (!handle_ok(hGpu) || value < v->min || value > v->max) return 0;
    v->cur = value;
    return 1;
}

int ModifyGpuClock(void *hGpu, int delta) { return set_value(hGpu, &card.gpu, card.gpu.def + delta); }
int ModifyMemClock(void *hGpu, int delta) { return set_value(hGpu, &card.mem, card.mem.def + delta); }
int ModifyGpuVol(void *hGpu, int delta) { return set_value(hGpu, &card.vol, card.vol.def + delta); }
int SetPowerCap(void *hGpu, int power) { return set_value(hGpu, &card.power, power); }
int GetGpuClock(void *hGpu, int type) { return read_value(hGpu, &card.gpu, type); }
int GetMemoryClock(void *hGpu, int type) { return read_value(hGpu, &card.mem, type); }
int GetGpuVoltage(void *hGpu, int type) { return read_value(hGpu, &card.vol, type); }
int GetPowerInfo(void *hGpu, int type) { return read_value(hGpu, &card.power, type); }
int UnLoadApi(void) { return card.present; }
