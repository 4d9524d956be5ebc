/* Stand-in support for the graphics card libraries (IxtelioNvGpuLib, atiadlxx, GvVGAConfig,
 * GPU_NV, GPU_ATI, GPU_AMD): a minimal reader of the [gpu.N] sections of the board data file
 * stubs/board.ini, so that each library seeds its cards from the same description.
 * The file is found through $NORRANO_BOARD, else ../stubs/board.ini beside the library's bin/
 * folder, else stubs/board.ini under the current directory. */
#ifndef GPU_BOARD_H
#define GPU_BOARD_H

#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define GPU_MAX_CARDS 8
#define GPU_MAX_KEYS 96

typedef struct {
    char section[32];
    int nkeys;
    char key[GPU_MAX_KEYS][40];
    char value[GPU_MAX_KEYS][128];
} gpu_section;

static gpu_section gpu_sections[GPU_MAX_CARDS];
static int gpu_section_count = -1;

static inline char *gpu_trim(char *s)
{
    char *e;
    while (*s && isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static inline FILE *gpu_open_board(void)
{
    const char *env = getenv("NORRANO_BOARD");
    char path[1024];
    Dl_info info;
    FILE *f;

    if (env && *env && (f = fopen(env, "r")) != NULL) return f;
    if (dladdr((void *)&gpu_open_board, &info) && info.dli_fname) {
        char *slash;
        snprintf(path, sizeof(path), "%s", info.dli_fname);
        slash = strrchr(path, '/');
        if (slash) {
            *slash = 0;
            strncat(path, "/../stubs/board.ini", sizeof(path) - strlen(path) - 1);
            if ((f = fopen(path, "r")) != NULL) return f;
        }
    }
    return fopen("stubs/board.ini", "r");
}

/* Loads every [gpu.N] section once; other sections belong to other stand-ins and are skipped. */
static inline void gpu_board_load(void)
{
    char line[512];
    gpu_section *cur = NULL;
    FILE *f;

    if (gpu_section_count >= 0) return;
    gpu_section_count = 0;
    f = gpu_open_board();
    if (!f) return;
    while (fgets(line, sizeof(line), f)) {
        char *s = gpu_trim(line), *eq, *semi;
        if (*s == ';' || *s == '#' || *s == 0) continue;
        if (*s == '[') {
            char *end = strchr(s, ']');
            cur = NULL;
            if (!end) continue;
            *end = 0;
            if (strncmp(s + 1, "gpu.", 4) == 0 && isdigit((unsigned char)s[5]) && gpu_section_count < GPU_MAX_CARDS) {
                cur = &gpu_sections[gpu_section_count++];
                snprintf(cur->section, sizeof(cur->section), "%.31s", s + 1);
            }
            continue;
        }
        if (!cur || cur->nkeys >= GPU_MAX_KEYS) continue;
        eq = strchr(s, '=');
        if (!eq) continue;
        *eq = 0;
        semi = strchr(eq + 1, ';');
        if (semi) *semi = 0;
        snprintf(cur->key[cur->nkeys], sizeof(cur->key[0]), "%.39s", gpu_trim(s));
        snprintf(cur->value[cur->nkeys], sizeof(cur->value[0]), "%.127s", gpu_trim(eq + 1));
        cur->nkeys++;
    }
    fclose(f);
}

static inline const char *gpu_str(const gpu_section *s, const char *key, const char *def)
{
    int i;
    for (i = 0; i < s->nkeys; i++)
        if (strcmp(s->key[i], key) == 0) return s->value[i];
    return def;
}

static inline long gpu_int(const gpu_section *s, const char *key, long def)
{
    const char *v = gpu_str(s, key, NULL);
    return v ? strtol(v, NULL, 0) : def;
}

/* Reads a comma separated list of integers into out[], returns how many were read. */
static inline int gpu_list(const gpu_section *s, const char *key, int *out, int max)
{
    const char *v = gpu_str(s, key, NULL);
    int n = 0;
    char *end;
    while (v && *v && n < max) {
        out[n++] = (int)strtol(v, &end, 0);
        if (end == v) break;
        v = end;
        while (*v == ',' || isspace((unsigned char)*v)) v++;
    }
    return n;
}

/* The index-th section whose vendor is the given one (and, when integrated >= 0, whose
 * integrated flag matches), or NULL. */
static inline const gpu_section *gpu_find(const char *vendor, int integrated, int index)
{
    int i;
    gpu_board_load();
    for (i = 0; i < gpu_section_count; i++) {
        const gpu_section *s = &gpu_sections[i];
        if (strcmp(gpu_str(s, "vendor", ""), vendor) != 0) continue;
        if (integrated >= 0 && gpu_int(s, "integrated", 0) != integrated) continue;
        if (index-- == 0) return s;
    }
    return NULL;
}

#endif
