/*
 * MFCMB.c -> bin/libMFCMB.so: stand-in for MFCMB.dll, the mainboard information library
 * (Norrano.NativeFunctions.NativeMotherboardMethods, Norrano.NativeAPI.NativeMbApi). It answers from
 * the stand-in board's [board] section: command 2 the model ([board] product), 16 the BIOS version
 * ([board] bios_version); the text goes into Param2 and is also returned. Other commands: empty.
 */
#include "board.h"

#define EXPORT __attribute__((visibility("default")))

EXPORT void *GBFunc(int Var1, int Var2, char *Param1, char *Param2)
{
    static char text[256];
    const char *key = Var1 == 0x02 ? "product" : Var1 == 0x10 ? "bios_version" : NULL;
    const char *v = key ? board_ini_get(board_ini_default(), "board", key) : NULL;
    (void)Var2; (void)Param1;
    snprintf(text, sizeof text, "%s", v ? v : "");
    if (Param2) snprintf(Param2, 256, "%s", text);
    return text;
}
