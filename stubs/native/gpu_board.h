/* Stand-in support for the graphics card libraries (IxtelioNvGpuLib, atiadlxx, GvVGAConfig,
 * GPU_NV, GPU_ATI, GPU_AMD): their cards are the [gpu.N] sections of the board data file, read
 * through board.h. */
#ifndef GPU_BOARD_H
#define GPU_BOARD_H

#include "board.h"

#define GPU_MAX_CARDS 8

typedef board_section gpu_section;

static BOARD_UNUSED const char *gpu_str(const gpu_section *s, const char *key, const char *def)
{
    const char *v = board_section_get(s, key);
    return v ? v : def;
}

/* A signed C-style number, or def when the key is absent. */
static BOARD_UNUSED long gpu_int(const gpu_section *s, const char *key, long def)
{
    const char *v = board_section_get(s, key);
    return v ? strtol(v, NULL, 0) : def;
}

/* A comma separated list of numbers into out[]; returns how many were read. */
static BOARD_UNUSED int gpu_list(const gpu_section *s, const char *key, int *out, int max)
{
    const char *v = board_section_get(s, key);
    int n = 0;
    char *end;
    while (v && *v && n < max) {
        out[n++] = (int)strtol(v, &end, 0);
        if (end == v) { n--; break; }
        v = end;
        while (*v == ',' || isspace((unsigned char)*v)) v++;
    }
    return n;
}

/* The index-th [gpu.N] section of the given vendor (and, when integrated >= 0, whose integrated
 * flag matches), or NULL. */
static BOARD_UNUSED const gpu_section *gpu_find(const char *vendor, int integrated, int index)
{
    const board_ini *ini = board_ini_default();
    const gpu_section *s;
    for (s = ini ? ini->first : NULL; s; s = s->next) {
        if (!board_section_is(s, "gpu.")) continue;
        if (strcasecmp(gpu_str(s, "vendor", ""), vendor) != 0) continue;
        if (integrated >= 0 && gpu_int(s, "integrated", 0) != integrated) continue;
        if (index-- == 0) return s;
    }
    return NULL;
}

#endif
