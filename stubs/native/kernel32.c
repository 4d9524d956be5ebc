/*
 * kernel32.c -> bin/libkernel32.so: stand-in for the processor-group functions of kernel32.dll that
 * pin a thread to one logical processor before its MSRs are read (026 ProcessorThreadGroupAffinity:
 * GetCurrentThread, SetThreadGroupAffinity).
 *
 * The processors are those of the stand-in board's CPU ([cpu] threads in stubs/board.ini), numbered
 * as Windows does: processor N is bit N % 64 of group N / 64. Each thread keeps its own group
 * affinity (all of the board's processors of group 0 at first); setting one the board has no
 * processor in fails with ERROR_INVALID_PARAMETER and leaves it as it was.
 */
#include "board.h"
#include <errno.h>

#define EXPORT __attribute__((visibility("default")))

#define CURRENT_THREAD ((void *)(intptr_t)-2)   /* the pseudo handle of the calling thread */
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87

typedef struct group_affinity {
    uint64_t Mask;        /* KAFFINITY (64-bit process) */
    uint16_t Group;
    uint16_t Reserved[3];
} group_affinity;

static __thread int t_set;
static __thread group_affinity t_affinity;

static uint64_t board_threads(void)
{
    return board_ini_u64(board_ini_default(), "cpu", "threads", 1);
}

/* The board's processors in one group, as a mask. */
static uint64_t group_mask(uint16_t group)
{
    uint64_t threads = board_threads(), first = (uint64_t)group * 64;
    if (threads <= first) return 0;
    if (threads - first >= 64) return ~0ULL;
    return (1ULL << (threads - first)) - 1;
}

EXPORT void *GetCurrentThread(void)
{
    return CURRENT_THREAD;
}

EXPORT int SetThreadGroupAffinity(void *hThread, const group_affinity *GroupAffinity, group_affinity *PreviousGroupAffinity)
{
    if (hThread != CURRENT_THREAD) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!GroupAffinity || !GroupAffinity->Mask || (GroupAffinity->Mask & ~group_mask(GroupAffinity->Group))) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (!t_set) {
        t_affinity.Group = 0;
        t_affinity.Mask = group_mask(0);
        t_set = 1;
    }
    if (PreviousGroupAffinity) *PreviousGroupAffinity = t_affinity;
    t_affinity.Mask = GroupAffinity->Mask;
    t_affinity.Group = GroupAffinity->Group;
    return 1;
}
