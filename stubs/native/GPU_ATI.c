/* Stand-in for GPU_ATI.dll, the simple AMD (ATI) discrete card clock library of 019
 * (Norrano.EasyFunctions.NativeAPI.NativeATIAPIMethods). It holds the highest engine and memory
 * clock levels of the first AMD card of stubs/board.ini in memory, in MHz. Reads take a type:
 * 1 current, 2 minimum, 3 maximum, 4 default, 5 step; the setters take the new clock. */
#include "gpu_board.h"

typedef struct { int cur, min, max, def, step; } ati_clock;

static struct { int loaded, present; ati_clock gpu, mem; } card;

static void seed(ati_clock *c, const gpu_section *s, const char *levels, const char *prefix, int dmin, int dmax)
{
    int list[8], n = gpu_list(s, levels, list, 8);
    char key[32];
    c->def = c->cur = n ? list[n - 1] : dmin;
    snprintf(key, sizeof(key), "%s_min", prefix);  c->min = (int)gpu_int(s, key, dmin);
    snprintf(key, sizeof(key), "%s_max", prefix);  c->max = (int)gpu_int(s, key, dmax);
    snprintf(key, sizeof(key), "%s_step", prefix); c->step = (int)gpu_int(s, key, 1);
}

int InitializeApi_ATi(void)
{
    const gpu_section *s;
    if (!card.loaded) {
        card.loaded = 1;
        s = gpu_find("amd", 0, 0);
        if (s) {
            card.present = 1;
            seed(&card.gpu, s, "sclk_levels", "sclk", 300, 2000);
            seed(&card.mem, s, "mclk_levels", "mclk", 300, 2250);
        }
    }
    return card.present;
}

static int read_clock(const ati_clock *c, int type)
{
    if (!card.present) return 0;
    switch (type) {
    case 1: return c->cur;
    case 2: return c->min;
    case 3: return c->max;
    case 4: return c->def;
    case 5: return c->step;
    default: return 0;
    }
}

static int set_clock(ati_clock *c, int value)
{
    if (!card.present || value < c->min || value > c->max) return 0;
    c->cur = value;
    return 1;
}

int GetGpuClock_ATi(int type) { return read_clock(&card.gpu, type); }
int GetMemoryClock_ATi(int type) { return read_clock(&card.mem, type); }
int ModifyGpuClock(int value) { return set_clock(&card.gpu, value); }
int ModifyMemoryClock(int value) { return set_clock(&card.mem, value); }
