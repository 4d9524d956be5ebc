/* Stand-in for GvVGAConfig.dll, the graphics card configuration store that 021
 * (Norrano.GraphicsCard.Synchronization.GvVGAConfigSync) shares with the card vendor's tool. It
 * keeps, per card (its IDs and index), the performance offsets and fan mode last written, in
 * memory; a card never written reads as zero offsets and automatic fan. The mask selects the
 * items a call reads or writes. */
#include <stdint.h>
#include <string.h>

#define GVAPI_OK 0u
#define GVAPI_VGAERR_ERR_FOUNDREG 0x20000001u
#define MAX_ENTRIES 16

typedef struct { int nGpuClk, nMemClk, nGpuVol, nPower, nTemperature, nFanMode; } Performance;
typedef struct { uint16_t wVID, wDID, wSSID, wSVID; } VgaId;

static struct { VgaId id; int card; Performance perf; } entries[MAX_ENTRIES];
static int entry_count;

static Performance *find(VgaId id, int card, int create)
{
    int i;
    for (i = 0; i < entry_count; i++)
        if (memcmp(&entries[i].id, &id, sizeof(id)) == 0 && entries[i].card == card) return &entries[i].perf;
    if (!create || entry_count == MAX_ENTRIES) return NULL;
    entries[entry_count].id = id;
    entries[entry_count].card = card;
    memset(&entries[entry_count].perf, 0, sizeof(Performance));
    return &entries[entry_count++].perf;
}

static void copy(uint32_t mask, Performance *to, const Performance *from)
{
    if (mask & 1) to->nGpuClk = from->nGpuClk;
    if (mask & 2) to->nMemClk = from->nMemClk;
    if (mask & 4) to->nGpuVol = from->nGpuVol;
    if (mask & 8) to->nPower = from->nPower;
    if (mask & 16) to->nTemperature = from->nTemperature;
    if (mask & 32) to->nFanMode = from->nFanMode;
}

uint32_t GvCfgGetPerformances(uint32_t dwPerfs, Performance *perfs, VgaId vgaId, int nCard)
{
    static const Performance none;
    Performance *p = find(vgaId, nCard, 0);
    if (vgaId.wVID == 0 || vgaId.wDID == 0) return GVAPI_VGAERR_ERR_FOUNDREG;
    copy(dwPerfs, perfs, p ? p : &none);
    return GVAPI_OK;
}

uint32_t GvCfgSetPerformances(uint32_t dwPerfs, Performance *perfs, VgaId vgaId, int nCard)
{
    Performance *p;
    if (vgaId.wVID == 0 || vgaId.wDID == 0) return GVAPI_VGAERR_ERR_FOUNDREG;
    p = find(vgaId, nCard, 1);
    if (!p) return GVAPI_VGAERR_ERR_FOUNDREG;
    copy(dwPerfs, p, perfs);
    return GVAPI_OK;
}
