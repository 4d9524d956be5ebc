using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Win32.PCIe
{
    // NVMe admin data structures the PCIe commands read (layouts of the NVM Express base
    // specification; only the fields named by the callers carry names of their own), beside
    // ADMIN_IDENTIFY_CONTROLLER in NVMeProtocol.cs.

    /// <summary>
    /// Power State Descriptor of Identify Controller (32 bytes; 32 of them from byte 2048).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ADMIN_IDENTIFY_POWER_STATE_DESCRIPTOR
    {
        public ushort MP;                 /* 00:01 Maximum Power (centiwatts) */
        public byte Reserved0;
        public byte MXPS_NOPS;            /* 03 bit 0 MXPS, bit 1 NOPS */
        public uint ENLAT;                /* 04:07 Entry Latency (us) */
        public uint EXLAT;                /* 08:11 Exit Latency (us) */
        public byte RRT;
        public byte RRL;
        public byte RWT;
        public byte RWL;
        public ushort IDLP;               /* 16:17 Idle Power */
        public byte IPS;
        public byte Reserved1;
        public ushort ACTP;               /* 20:21 Active Power */
        public byte APW_APS;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public byte[] Reserved2;          /* 23:31 */
    }

    /// <summary>
    /// Identify Namespace data structure (4096 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ADMIN_IDENTIFY_NAMESPACE
    {
        public ulong NSZE;                /* 00:07 Namespace Size (logical blocks) */
        public ulong NCAP;                /* 08:15 Namespace Capacity */
        public ulong NUSE;                /* 16:23 Namespace Utilization */
        public byte NSFEAT;
        public byte NLBAF;                /* 25 Number of LBA Formats (0's based) */
        public byte FLBAS;                /* 26 Formatted LBA Size: bits 3:0 select LBAFx */
        public byte MC;
        public byte DPC;
        public byte DPS;
        public byte NMIC;
        public byte RESCAP;
        public byte FPI;
        public byte DLFEAT;
        public ushort NAWUN;
        public ushort NAWUPF;
        public ushort NACWU;
        public ushort NABSN;
        public ushort NABO;
        public ushort NABSPF;
        public ushort NOIOB;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] NVMCAP;             /* 48:63 NVM Capacity */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] Reserved_64_103;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] NGUID;              /* 104:119 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] EUI64;              /* 120:127 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public ADMIN_IDENTIFY_FORMAT_DATA[] LBAFx;   /* 128:191 LBA Format 0 to 15 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192)]
        public byte[] Reserved_192_383;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3712)]
        public byte[] VS;                 /* 384:4095 Vendor Specific */
    }

    /// <summary>
    /// SMART / Health Information log page (log identifier 02h, 512 bytes). The 128-bit counters
    /// are kept as 16-byte arrays, little-endian.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STANDARD_SMART
    {
        public byte CriticalWarning;                      /* 00 */
        public ushort CompositeTemperature;               /* 01:02 Kelvin */
        public byte AvailSpare;                           /* 03 percent */
        public byte AvailSpareThreshold;                  /* 04 percent */
        public byte PercentageUsed;                       /* 05 percent */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] Reserved0;                          /* 06:31 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] DataUnitRead;                       /* 32:47 (1000 x 512 bytes) */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] DataUnitWrite;                      /* 48:63 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] HostRdCmds;                         /* 64:79 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] HostWTCmds;                         /* 80:95 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] CntlrBusyTime;                      /* 96:111 minutes */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] PowerCycle;                         /* 112:127 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] PowerOnHours;                       /* 128:143 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] UnsafeShutdowns;                    /* 144:159 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] MediaErr;                           /* 160:175 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] NumOfErrInfoLogEntries;             /* 176:191 */
        public uint WarningCompositeTemperatureTimeMins;  /* 192:195 */
        public uint CriticalCompositeTemperatureTimeMins; /* 196:199 */
        public ushort TemperatureSensor1;                 /* 200:201 Kelvin */
        public ushort TemperatureSensor2;
        public ushort TemperatureSensor3;
        public ushort TemperatureSensor4;
        public ushort TemperatureSensor5;
        public ushort TemperatureSensor6;
        public ushort TemperatureSensor7;
        public ushort TemperatureSensor8;                 /* 214:215 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 296)]
        public byte[] Reserved1;                          /* 216:511 */
    }

    /// <summary>
    /// Optional NVM Command Support (Identify Controller ONCS, bytes 520:521), bit for bit.
    /// </summary>
    [Flags]
    public enum OptionalNVMCommandSupportTypes : ushort
    {
        None = 0x0000,
        Compare = 0x0001,
        WriteUncorrectable = 0x0002,
        DatasetManagement = 0x0004,
        WriteZeroes = 0x0008,
        SaveSelectField = 0x0010,
        Reservations = 0x0020,
        Timestamp = 0x0040,
        Verify = 0x0080,
    }

    /// <summary>
    /// Converts Identify Controller fields into the storage layer's types.
    /// </summary>
    internal static class PCIeConverter
    {
        /// <summary>
        /// ONCS word to flags; bits the enum does not name are dropped.
        /// </summary>
        public static OptionalNVMCommandSupportTypes ToOptionalNVMCommandSupported(ushort sourceONCS)
        {
            return (OptionalNVMCommandSupportTypes)(sourceONCS & 0x00FF);
        }
    }
}
