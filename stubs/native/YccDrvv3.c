/*
 * YccDrvv3.c -> bin/libYccDrvv3.so: stand-in for YccDrvv3.dll, the YCC V3 driver library
 * (NativeYccV3X64Methods; 034 imports gb_outpd/gb_inpd from it). The V2 exports, over the same
 * stand-in board.
 */
#include "yccV2.c"
