/*
 * Declares marshaling layouts for NVMe Identify data: the controller structure and a 4-byte LBA
 * format entry. Both use sequential layout with Pack = 1, so fields sit back to back with no
 * padding, and each offset is the running sum of the declared sizes.
 */
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Win32.PCIe
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ADMIN_IDENTIFY_CONTROLLER
    {
        public ushort VID;
        public ushort SSVID;
        /// <summary>
        /// No CharSet is given, so the struct marshals as Ansi and each char element takes one
        /// byte. SN spans bytes 4-23, MN 24-63 and FR 64-71.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] SN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public char[] MN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] FR;

        /// <summary>
        /// Continues at byte 72. Fields through CTRATT end at 99 and Reserved1 covers 100-111,
        /// which places FGUID at 112.
        /// </summary>
        public byte RAB;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] IEEE;
        public byte CMIC;
        public byte MDTS;
        public ushort CNTLID;
        public uint VER;
        public uint RTD3R;
        public uint RTD3E;
        public uint OAES;
        public uint CTRATT;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] Reserved1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] FGUID;              /* bytes 112:127: FRU globally unique identifier                              */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] Reserved_128_255;

        /// <summary>
        /// Begins at byte 256, right after the 128-byte reserved block.
        /// </summary>
        public ushort OACS;
        public byte ACL;
        public byte AERL;
        public byte FRMW;
        public byte LPA;
        public byte ELPE;
        public byte NPSS;
        public byte AVSCC;
        public byte APSTA;
        public ushort WCTEMP;
        public ushort CCTEMP;
        public ushort MTFA;
        public uint HMPRE;
        public uint HMMIN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] TNVMCAP;              /* 280:295 Total NVM Capacity (TNVMCAP): Contains an estimate of the total   */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] UNVMCAP;             /* 296:311 Unallocated NVM Capacity (UNVMCAP): Contains an estimate of the   */
        public uint RPMBS;
        public ushort EDSTT;
        public byte DSTO;
        public byte FWUG;
        public ushort KAS;
        public ushort HCTMA;
        public ushort MNTMT;
        public ushort MXTMT;
        public uint SANICAP;
        /// <summary>
        /// 180 one-byte chars cover bytes 332-511, which places SQES at byte 512. Unicode
        /// marshaling would double this block and shift every field after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 180)]
        public char[] Reserved2;

        /* NVM Command Set Attributes */
        public byte SQES;
        public byte CQES;
        public ushort MAXCMD;
        public uint NN;
        public ushort ONCS;
        public ushort FUSES;
        public byte FNA;
        public byte VWC;
        public ushort AWUN;
        public ushort AWUPF;
        public byte NVSCC;
        public byte rsv_531;
        public ushort ACWU;                 /* Atomic Compare & Write unit (ACWU): computer the size in LB */
        public ushort rsv_534_535;
        public uint SGLS;
        /// <summary>
        /// Covers bytes 540-767, so SUBNQN starts at 768, and the two reserved arrays after it end
        /// this region at byte 2047.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 228)]
        public byte[] rsv_540_767;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] SUBNQN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 768)]
        public byte[] rsv_1024_1791;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] rsv_1792_2047;

        /* Power State Descriptors */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ADMIN_IDENTIFY_POWER_STATE_DESCRIPTOR[] PSDx;     /* 2048:3071 Power State Descriptors */
        /// <summary>
        /// VS and assert_num together take 1024 bytes after the power state descriptors.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1022)]
        public char[] VS;                       /* Vendor Specific (VS) */

        public ushort assert_num;
    }

    /// <summary>
    /// Each entry is 4 bytes: MS at bytes 0-1, LBADS at byte 2 and RP at byte 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ADMIN_IDENTIFY_FORMAT_DATA
    {
        public ushort MS;
        /// <summary>
        /// Holds the block size as a power of two, following the NVMe format: LBADS 9 gives 1
        /// &lt;&lt; 9 = 512-byte blocks, and 12 gives 4096.
        /// </summary>
        public byte LBADS;
        public byte RP;
    }

}
