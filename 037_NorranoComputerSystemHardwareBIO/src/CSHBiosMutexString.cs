/*
 * Holds three shared constants: two timeout values and a name string ending in Mutex.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal static class CSHBiosMutexString
    {
        public const Int32 VAL_TIMEOUT_INTERVAL = 800;
        public const Int32 VAL_TIMEOUT_INFITE_INTERVAL = -1;
        public const String TXT_EC_H2RAM = "ITH2RamBaseMutex";
    }
}
