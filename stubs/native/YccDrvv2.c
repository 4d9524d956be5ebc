/*
 * YccDrvv2.c -> bin/libYccDrvv2.so: stand-in for x64\YccDrvv2.dll, the YCC V2 driver library of a
 * 64-bit process (NativeYccV2X64Methods; Norrano.Win32.YCC.dll.config maps the name). The same
 * exports as yccV2.c, over the same stand-in board.
 */
#include "yccV2.c"
