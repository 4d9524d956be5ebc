/*
 * BDR_info.c - plain stand-in for BDR_info.dll, the board/driver information library that
 * 001_ApCent (GetFunction) and 003_DriverLib (BDR_Fun) call. It is no device: it answers the
 * board scan from a plain board data file, so that the project's own code builds its lists.
 *
 * Board data file: $NORRANO_BOARD if set, else ../stubs/board.ini beside this library's folder
 * (bin/). Sections it reads (ini style, "key=value", ';' or '#' comments):
 *   [BDR]          Model=<board model>  Chipset=<chipset>  Devices=<VVVVDDDD ids, comma separated>
 *   [BDR.Driver1]  one section per driver the scan finds (Driver1, Driver2, ... up to the first
 *                  missing one): Num, Status (1 driver, 2 app, 3 utility), Desp, Tip, Path, Exe,
 *                  Ver (version on the server), Installed (version found on the device), Item,
 *                  Option, RunFlag, Run, DevID, SubID (hex), Size (bytes).
 * Exports: GetFunction(int sel, const char *arg) -> ANSI text (1 model, 3 "1"/"0" device present,
 * 4 chipset); BDR_Fun(0, ...) -> pointer to the scan result (_Scan_Info with its _Driver_Info table).
 * The file is read again on each call, so a scan sees the board data as it is now.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <stdint.h>
#include <dlfcn.h>

typedef struct {
    uint32_t Driver_Counter;
    uint32_t AP_Counter;
    void *Driver_Table_Ptr;
    void *AP_Table_Ptr;
} Scan_Info;

typedef struct {
    uint32_t Table_Num;
    uint32_t Driver_Status;
    char *Driver_Desp;
    char *Driver_Tip;
    char *Driver_Path;
    char *Driver_Exe_File;
    int32_t Driver_Run;            /* Win32 BOOL */
    char *Driver_Ver;
    uint32_t Table_Check_Num;
    uint32_t Driver_Option;
    uint32_t Run_Flag;
    char *Current_Ver;
    uint32_t Num;
    uint32_t Driver_Num;
    uint32_t Driver_Item;
    uint32_t DevID;
    uint32_t SubID;
    uint32_t Driver_Size;
    char *Installed_Ver;
} Driver_Info;

#define MAX_DRIVERS 256

static Scan_Info scan;
static Driver_Info *table;
static char text[512];

static const char *board_path(char *buf, size_t len)
{
    const char *env = getenv("NORRANO_BOARD");
    Dl_info info;
    char *slash;
    if (env && *env)
        return env;
    if (dladdr((void *)board_path, &info) && info.dli_fname) {
        snprintf(buf, len, "%s", info.dli_fname);
        slash = strrchr(buf, '/');
        if (slash) {
            *slash = 0;
            strncat(buf, "/../stubs/board.ini", len - strlen(buf) - 1);
            return buf;
        }
    }
    return "../stubs/board.ini";
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Copies the value of key in [section] to out; returns 1 when found. */
static int ini_get(const char *section, const char *key, char *out, size_t len)
{
    char path[1024], line[2048], cur[256] = "";
    FILE *f = fopen(board_path(path, sizeof path), "r");
    int found = 0;
    if (!f)
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        char *s = trim(line), *eq;
        if (*s == ';' || *s == '#' || !*s)
            continue;
        if (*s == '[') {
            char *end = strchr(s, ']');
            if (end) { *end = 0; snprintf(cur, sizeof cur, "%s", trim(s + 1)); }
            continue;
        }
        eq = strchr(s, '=');
        if (!eq || strcasecmp(cur, section) != 0)
            continue;
        *eq = 0;
        if (strcasecmp(trim(s), key) == 0) {
            snprintf(out, len, "%s", trim(eq + 1));
            found = 1;
        }
    }
    fclose(f);
    return found;
}

static int section_exists(const char *section)
{
    char path[1024], line[2048];
    FILE *f = fopen(board_path(path, sizeof path), "r");
    int found = 0;
    if (!f)
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        char *s = trim(line), *end;
        if (*s != '[' || !(end = strchr(s, ']')))
            continue;
        *end = 0;
        found = strcasecmp(trim(s + 1), section) == 0;
    }
    fclose(f);
    return found;
}

static char *get_str(const char *section, const char *key)
{
    char v[2048] = "";
    ini_get(section, key, v, sizeof v);
    return strdup(v);
}

static uint32_t get_num(const char *section, const char *key, int base)
{
    char v[64] = "";
    if (!ini_get(section, key, v, sizeof v))
        return 0;
    return (uint32_t)strtoul(v, NULL, base);
}

static void free_table(void)
{
    uint32_t i;
    if (!table)
        return;
    for (i = 0; i < scan.Driver_Counter; i++) {
        free(table[i].Driver_Desp); free(table[i].Driver_Tip); free(table[i].Driver_Path);
        free(table[i].Driver_Exe_File); free(table[i].Driver_Ver); free(table[i].Current_Ver);
        free(table[i].Installed_Ver);
    }
    free(table);
    table = NULL;
}

static void scan_board(void)
{
    char sec[64];
    uint32_t n = 0;
    free_table();
    memset(&scan, 0, sizeof scan);
    table = calloc(MAX_DRIVERS, sizeof(Driver_Info));
    for (n = 0; n < MAX_DRIVERS; n++) {
        Driver_Info *d = &table[n];
        snprintf(sec, sizeof sec, "BDR.Driver%u", n + 1);
        if (!section_exists(sec))
            break;
        d->Table_Num = n;
        d->Driver_Status = get_num(sec, "Status", 10);
        d->Driver_Desp = get_str(sec, "Desp");
        d->Driver_Tip = get_str(sec, "Tip");
        d->Driver_Path = get_str(sec, "Path");
        d->Driver_Exe_File = get_str(sec, "Exe");
        d->Driver_Run = (int32_t)get_num(sec, "Run", 10);
        d->Driver_Ver = get_str(sec, "Ver");
        d->Table_Check_Num = n;
        d->Driver_Option = get_num(sec, "Option", 10);
        d->Run_Flag = get_num(sec, "RunFlag", 10);
        d->Current_Ver = get_str(sec, "Ver");
        d->Num = n;
        d->Driver_Num = get_num(sec, "Num", 10);
        d->Driver_Item = get_num(sec, "Item", 10);
        d->DevID = get_num(sec, "DevID", 16);
        d->SubID = get_num(sec, "SubID", 16);
        d->Driver_Size = get_num(sec, "Size", 10);
        d->Installed_Ver = get_str(sec, "Installed");
        if (d->Driver_Status == 2)
            scan.AP_Counter++;
    }
    scan.Driver_Counter = n;
    scan.Driver_Table_Ptr = table;
    scan.AP_Table_Ptr = NULL;
}

/* BDR_Fun(Fun_Sel, Fun_str, Byte_Size): 0 scans the board and returns the _Scan_Info. */
void *BDR_Fun(uint32_t Fun_Sel, void *Fun_str, uint32_t Byte_Size)
{
    (void)Fun_str; (void)Byte_Size;
    if (Fun_Sel != 0)
        return NULL;
    scan_board();
    return &scan;
}

/* GetFunction(sel, arg): 1 model, 3 "1" when the device arg (VVVVDDDD as listed) is on the board, 4 chipset. */
const char *GetFunction(int32_t x, const char *sVal)
{
    char devs[2048] = "", *tok, *save = NULL;
    text[0] = 0;
    switch (x) {
    case 1:
        ini_get("BDR", "Model", text, sizeof text);
        break;
    case 4:
        ini_get("BDR", "Chipset", text, sizeof text);
        break;
    case 3:
        strcpy(text, "0");
        if (!sVal || !ini_get("BDR", "Devices", devs, sizeof devs))
            break;
        for (tok = strtok_r(devs, ",", &save); tok; tok = strtok_r(NULL, ",", &save))
            if (strcasecmp(trim(tok), sVal) == 0) { strcpy(text, "1"); break; }
        break;
    default:
        break;
    }
    return text;
}
