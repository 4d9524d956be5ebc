/*
 * board.h - the stand-in board, for the native stand-ins in stubs/native (plain C, header only).
 *
 * One data file, stubs/board.ini, describes ONE board: its CPU (CPUID leaves, MSRs), its I/O
 * ports and index/data chips (CMOS, Super I/O, ...), the PCI configuration space of its devices,
 * its SMBus slaves, its physical memory and the software-SMI functions of its firmware. The format
 * is described at the top of stubs/board.ini.
 *
 * The file is found at $NORRANO_BOARD, else at <folder of the stand-in .so>/../stubs/board.ini
 * (bin/../stubs/board.ini in this repository).
 *
 * Two things here:
 *
 * 1. A small INI reader, for any stand-in that needs data from the board file (a GPU stand-in
 *    reading its [gpu.N] section, ...):
 *        const board_ini *ini = board_ini_default();           // parsed once, never freed
 *        const char *v = board_ini_get(ini, "cpu", "brand");     // NULL if absent
 *        uint64_t n = board_ini_u64(ini, "cpu", "cores", 1);     // number with a default
 *        for (const board_section *s = ini->first; s; s = s->next)
 *            if (board_section_is(s, "pci.")) ...               // sections by prefix
 *        board_parse_bytes("01 02 0x03", buf, sizeof buf);       // byte lists
 *    Section and key names compare case-insensitively; a key given twice keeps its last value.
 *
 * 2. The machine: the device state seeded from the file (ports, PCI configuration space,
 *    physical memory, MSRs, SMBus, SMI) lives once per process in libboard.so (board.c), so every
 *    stand-in that reaches the hardware (ycc.dll, yccV2.dll, YccDrvv2.dll, YccDrvv3.dll, ...)
 *    sees the same state; a write through one is read back through another. A stand-in gets it
 *    with board_machine(), which loads libboard.so from its own folder:
 *        const board_machine_api *m = board_machine();   // NULL only if libboard.so is missing
 *        m->io_write(0x70, 0x10, 1); uint32_t v = m->io_read(0x71, 1);
 *    The state is in memory only: it starts from the file in each process and is never saved.
 *
 * A new kind of device: add its section format to the comment in board.ini and its model to
 * board.c (see the device list there); stand-ins with their own API just read their sections.
 */
#ifndef NORRANO_BOARD_H
#define NORRANO_BOARD_H

#ifndef _GNU_SOURCE
#define _GNU_SOURCE
#endif
#include <dlfcn.h>
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <pthread.h>

#define BOARD_UNUSED __attribute__((unused))

/* ---------------------------------------------------------------- INI reader */

typedef struct board_key {
    char *name;
    char *value;
    struct board_key *next;
} board_key;

typedef struct board_section {
    char *name;
    board_key *keys;
    struct board_section *next;
} board_section;

typedef struct board_ini {
    char *path;    /* the file read */
    char *dir;     /* its folder, for paths given relative to it */
    board_section *first;
} board_ini;

static BOARD_UNUSED char *board_trim(char *s)
{
    char *e;
    while (*s && isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Parses the file; NULL if it can't be read. */
static BOARD_UNUSED board_ini *board_ini_load(const char *path)
{
    FILE *f = fopen(path, "r");
    char line[4096];
    board_ini *ini;
    board_section *cur = NULL, *last = NULL;
    board_key *lastkey = NULL;
    char *slash;

    if (!f) return NULL;
    ini = (board_ini *)calloc(1, sizeof *ini);
    ini->path = strdup(path);
    ini->dir = strdup(path);
    slash = strrchr(ini->dir, '/');
    if (slash) *slash = 0; else strcpy(ini->dir, ".");

    while (fgets(line, sizeof line, f)) {
        char *s = board_trim(line), *eq, *c;
        board_key *k;
        if (!*s || *s == ';' || *s == '#') continue;
        if (*s == '[') {
            char *end = strchr(s, ']');
            if (!end) continue;
            *end = 0;
            cur = (board_section *)calloc(1, sizeof *cur);
            cur->name = strdup(board_trim(s + 1));
            if (last) last->next = cur; else ini->first = cur;
            last = cur;
            lastkey = NULL;
            continue;
        }
        eq = strchr(s, '=');
        if (!eq || !cur) continue;
        *eq = 0;
        /* a ';' or '#' after the value starts a comment */
        for (c = eq + 1; *c; c++) if (*c == ';' || *c == '#') { *c = 0; break; }
        k = (board_key *)calloc(1, sizeof *k);
        k->name = strdup(board_trim(s));
        k->value = strdup(board_trim(eq + 1));
        if (lastkey) lastkey->next = k; else cur->keys = k;
        lastkey = k;
    }
    fclose(f);
    return ini;
}

static BOARD_UNUSED int board_section_is(const board_section *s, const char *prefix)
{
    return strncasecmp(s->name, prefix, strlen(prefix)) == 0;
}

static BOARD_UNUSED const board_section *board_ini_section(const board_ini *ini, const char *name)
{
    const board_section *s, *found = NULL;
    if (!ini) return NULL;
    for (s = ini->first; s; s = s->next)
        if (strcasecmp(s->name, name) == 0) found = s;
    return found;
}

static BOARD_UNUSED const char *board_section_get(const board_section *s, const char *key)
{
    const board_key *k;
    const char *v = NULL;
    if (!s) return NULL;
    for (k = s->keys; k; k = k->next)
        if (strcasecmp(k->name, key) == 0) v = k->value;
    return v;
}

static BOARD_UNUSED const char *board_ini_get(const board_ini *ini, const char *section, const char *key)
{
    return board_section_get(board_ini_section(ini, section), key);
}

/* A C-style number (0x.., 0.., decimal); *ok says whether the whole text was one number. */
static BOARD_UNUSED uint64_t board_parse_u64(const char *text, int *ok)
{
    char *end = NULL;
    uint64_t v;
    if (ok) *ok = 0;
    if (!text || !*text) return 0;
    v = strtoull(text, &end, 0);
    if (end == text) return 0;
    while (*end && isspace((unsigned char)*end)) end++;
    if (ok) *ok = (*end == 0);
    return v;
}

static BOARD_UNUSED uint64_t board_section_u64(const board_section *s, const char *key, uint64_t dflt)
{
    int ok;
    uint64_t v = board_parse_u64(board_section_get(s, key), &ok);
    return ok ? v : dflt;
}

static BOARD_UNUSED uint64_t board_ini_u64(const board_ini *ini, const char *section, const char *key, uint64_t dflt)
{
    return board_section_u64(board_ini_section(ini, section), key, dflt);
}

static BOARD_UNUSED double board_ini_double(const board_ini *ini, const char *section, const char *key, double dflt)
{
    const char *t = board_ini_get(ini, section, key);
    char *end = NULL;
    double v;
    if (!t) return dflt;
    v = strtod(t, &end);
    return (end && end != t) ? v : dflt;
}

/* A list of numbers separated by spaces or commas, each one byte; returns how many were read. */
static BOARD_UNUSED size_t board_parse_bytes(const char *text, uint8_t *out, size_t max)
{
    size_t n = 0;
    const char *p = text;
    while (p && *p && n < max) {
        char *end;
        unsigned long v;
        while (*p && (isspace((unsigned char)*p) || *p == ',')) p++;
        if (!*p) break;
        v = strtoul(p, &end, 0);
        if (end == p) break;
        out[n++] = (uint8_t)v;
        p = end;
    }
    return n;
}

/* How many numbers a value holds (1: a single number, 2 or more: a byte list). */
static BOARD_UNUSED int board_count_numbers(const char *text)
{
    int n = 0;
    const char *p = text;
    while (p && *p) {
        char *end;
        while (*p && (isspace((unsigned char)*p) || *p == ',')) p++;
        if (!*p) break;
        strtoull(p, &end, 0);
        if (end == p) break;
        n++;
        p = end;
    }
    return n;
}

/* Where the board file is: $NORRANO_BOARD, else <folder of this .so>/../stubs/board.ini. */
static BOARD_UNUSED const char *board_path(void)
{
    static char path[4096];
    const char *env = getenv("NORRANO_BOARD");
    Dl_info info;
    if (env && *env) return env;
    if (dladdr((void *)&board_path, &info) && info.dli_fname) {
        char *slash;
        snprintf(path, sizeof path, "%s", info.dli_fname);
        slash = strrchr(path, '/');
        if (slash) *slash = 0; else strcpy(path, ".");
        strncat(path, "/../stubs/board.ini", sizeof path - strlen(path) - 1);
        return path;
    }
    return "stubs/board.ini";
}

/* The board file, parsed once per stand-in (NULL if it can't be read; a message goes to stderr). */
static BOARD_UNUSED board_ini *board__ini;

static BOARD_UNUSED void board__ini_init(void)
{
    board__ini = board_ini_load(board_path());
    if (!board__ini) fprintf(stderr, "norrano stand-in: board file %s not readable\n", board_path());
}

static BOARD_UNUSED const board_ini *board_ini_default(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, board__ini_init);
    return board__ini;
}

/* ---------------------------------------------------------------- the machine (libboard.so) */

#define BOARD_MACHINE_VERSION 1

typedef struct board_machine_api {
    int version;
    /* I/O space; size is 1, 2 or 4 bytes. A port nothing decodes reads all ones. */
    uint32_t (*io_read)(uint32_t port, int size);
    void (*io_write)(uint32_t port, uint32_t value, int size);
    /* MSRs: 0 on success, 1 when the CPU has no such MSR (the board file lists those it has). */
    int (*msr_read)(uint32_t index, uint64_t *value);
    int (*msr_write)(uint32_t index, uint64_t value);
    /* CPUID: 0 on success, 1 for a leaf above the maximum (regs are then 0). */
    int (*cpuid)(uint32_t leaf, uint32_t subleaf, uint32_t regs[4]);
    /* Physical memory: the process address of [address, address + length); NULL beyond the
       modelled space. Every mapping of one address aliases the same bytes. */
    void *(*phys_map)(uint64_t address, uint64_t length);
    /* The physical address of a process address phys_map returned; 0 if it is none. */
    uint64_t (*phys_of)(const void *mapped);
    /* Kernel pages: 0 on success, 8 when the pool is exhausted, 6 for an unknown handle. */
    uint32_t (*phys_alloc)(uint32_t size, uint64_t *handle, uint64_t *address, void **mapped);
    uint32_t (*phys_free)(uint64_t handle);
    int (*phys_of_handle)(uint64_t handle, uint64_t *address);
    /* PCI configuration space (bus, device, function, offset; size 1, 2 or 4). An absent
       function reads all ones. */
    uint32_t (*pci_read)(uint32_t bus, uint32_t dev, uint32_t fn, uint32_t offset, int size);
    void (*pci_write)(uint32_t bus, uint32_t dev, uint32_t fn, uint32_t offset, uint32_t value, int size);
    /* A software SMI: regs = eax, ebx, ecx, edx, esi, edi, flags; the port is the low 16 bits of
       edx and AL is written to it. The firmware's results are left in regs. */
    void (*smi)(uint64_t regs[7]);
    /* The board file the machine was seeded from (NULL if unreadable). */
    const board_ini *(*ini)(void);
} board_machine_api;

/* The machine of this process, loaded from libboard.so beside the calling stand-in. */
static BOARD_UNUSED const board_machine_api *board__api;

static BOARD_UNUSED void board__machine_init(void)
{
    char path[4096];
    Dl_info info;
    void *lib = NULL;
    const board_machine_api *(*get)(void);
    if (dladdr((void *)&board__machine_init, &info) && info.dli_fname) {
        char *slash;
        snprintf(path, sizeof path, "%s", info.dli_fname);
        slash = strrchr(path, '/');
        if (slash) {
            *slash = 0;
            strncat(path, "/libboard.so", sizeof path - strlen(path) - 1);
            lib = dlopen(path, RTLD_NOW);
        }
    }
    if (!lib) lib = dlopen("libboard.so", RTLD_NOW);
    if (!lib) { fprintf(stderr, "norrano stand-in: libboard.so not found (%s)\n", dlerror()); return; }
    get = (const board_machine_api *(*)(void))dlsym(lib, "board_machine_get");
    if (get) board__api = get();
    if (board__api && board__api->version != BOARD_MACHINE_VERSION) board__api = NULL;
}

static BOARD_UNUSED const board_machine_api *board_machine(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, board__machine_init);
    return board__api;
}

#endif
