/* Stand-in for GPU_AMD.dll, the AMD APU graphics clock library of 035/019
 * (NativeAMDAPIMethods). It holds the graphics clock (MHz) of the first AMD GPU of
 * stubs/board.ini marked integrated = 1; without one, InitializeApi_AMD fails as on a board
 * without an APU. GetGpuClock_AMD takes a type: 1 current, 2 minimum, 3 maximum, 4 default. */
#include "gpu_board.h"

static struct { int loaded, present, cur, min, max, def; } gpu;

int InitializeApi_AMD(void)
{
    const gpu_section *s;
    if (!gpu.loaded) {
        gpu.loaded = 1;
        s = gpu_find("amd", 1, 0);
        if (s) {
            gpu.present = 1;
            gpu.def = gpu.cur = (int)gpu_int(s, "gpu_clock", 800);
            gpu.min = (int)gpu_int(s, "gpu_clock_min", 300);
            gpu.max = (int)gpu_int(s, "gpu_clock_max", 1200);
        }
    }
    return gpu.present;
}

int GetGpuClock_AMD(int type)
{
    if (!gpu.present) return 0;
    switch (type) {
    case 1: return gpu.cur;
    case 2: return gpu.min;
    case 3: return gpu.max;
    case 4: return gpu.def;
    default: return 0;
    }
}

int ModifyGpuClock_AMD(int value)
{
    if (!gpu.present || value < gpu.min || value > gpu.max) return 0;
    gpu.cur = value;
    return 1;
}
