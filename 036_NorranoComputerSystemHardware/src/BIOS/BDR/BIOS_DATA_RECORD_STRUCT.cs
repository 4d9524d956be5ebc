namespace Norrano.ComputerSystemHardware.BIOS.BDR
{
    using System;
    using System.Runtime.InteropServices;

    #region BIOS_DATA_RECORD_STRUCT

    /// <summary>
    /// BIOS Data Record Shared Data Structure
    /// </summary>
    /// <remarks>Contains the communication methods used between the
    /// utility tools and the BIOS.</remarks>
    internal struct BIOS_DATA_RECORD_STRUCT
    {
        /// <summary>
        /// Offset: 000h, Length: 4 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] BdrID;

        /// <summary>
        /// Offset: 004h, Length: 4 Bytes
        /// </summary>
        public UInt32 TotalLength;

        /// <summary>
        /// Offset: 008h, Length: 2 Bytes
        /// </summary>
        public UInt16 Signature2;

        /// <summary>
        /// Offset: 00Ah, Length: 1 Bytes
        /// </summary>
        public byte MajorVersion;
        /// <summary>
        /// Offset: 00Bh, Length: 1 Bytes
        /// </summary>
        public byte MinorVersion;

        /// <summary>
        /// Offset: 00Ch, Length: 1 Bytes
        /// </summary>
        public byte FWUtilityMajorVersion;
        /// <summary>
        /// Offset: 00Dh, Length: 1 Bytes
        /// </summary>
        public byte FWUtilityMinorVersion;

        /// <summary>
        /// Offset: 00Eh, Length: 1 Bytes
        /// </summary>
        public byte SWUtilityMajorVersion;
        /// <summary>
        /// Offset: 00Fh, Length: 1 Bytes
        /// </summary>
        public byte SWUtilityMinorVersion;

        /// <summary>
        /// Offset: 010h, Length: 4 Bytes
        /// </summary>
        public UInt32 FlashPhySize;

        /// <summary>
        /// Offset: 014h, Length: 4 Bytes
        /// </summary>
        public UInt32 BiosSize;

        /// <summary>
        /// Offset: 018h, Length: 4 Bytes
        /// </summary>
        public UInt32 FlashBlockSize;

        /// <summary>
        /// Offset: 01Ch, Length: 4 Bytes
        /// </summary>
        public UInt32 MiscFeature;

        /// <summary>
        /// Offset: 020h, Length: 8 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] BiosPartNumber;

        /// <summary>
        /// Offset: 028h, Length: 4 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] BiosVersion;

        /// <summary>
        /// Offset: 02Ch, YEAR-2 Bytes
        /// </summary>
        public UInt16 BiosDateYear;
        /// <summary>
        /// Offset: 02Eh, Length: 1 Bytes
        /// </summary>
        public byte BiosDateMonth;
        /// <summary>
        /// Offset: 02Fh, Length: 1 Bytes
        /// </summary>
        public byte BiosDateDay;

        /// <summary>
        /// Offset: 030h. Length: 5 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] ProjectID;

        /// <summary>
        /// Offset: 035h, Length: 4 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] dReserved01;

        /// <summary>
        /// Offset: 039h, Length: 4 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] dReserved02;

        /// <summary>
        /// Offset: 03Ch, Length: 2 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] SwSmiPort;

        /// <summary>
        /// Offset: 03Eh, Length: 1 Bytes
        /// </summary>
        public byte BDRSwSmi;

        /// <summary>
        /// Offset: 03Fh, Length: 32 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ModelName;

        /// <summary>
        /// Offset: 05Fh, Length: 2 Bytes
        /// </summary>
        public UInt16 AddrImageLayoutSection;

        /// <summary>
        /// Offset: 061h, Length: 1 Bytes
        /// </summary>
        public byte NumberofFVs;

        /// <summary>
        /// Offset: 062h, Length: 1 Bytes
        /// </summary>
        public byte BiosIntegrity;

        /// <summary>
        /// Offset: 063, Length: 2 Bytes
        /// </summary>
        public UInt16 AddrBDRListSection;

        /// <summary>
        /// Offset: 065h, Length: 1 Bytes
        /// </summary>
        public byte NumberofBDRList;

        /// <summary>
        /// Offset: 066h, Length: 1 Bytes
        /// </summary>
        public byte MeReport;

        /// <summary>
        /// Offset: 067h, Length: 1 Bytes
        /// </summary>
        public byte DualbiosType;

        /// <summary>
        /// Offset: 068h, Length: 3 Bytes
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] bReserved;

        /// <summary>
        /// Offset: 06Ch, Length: 4 Bytes
        /// </summary>
        public uint dReserved2;

        /// <summary>
        /// Offset: 070h, Length: 4 Bytes
        /// </summary>
        public uint dReserved3;

        /// <summary>
        /// Offset: 074h, Length: 4 Bytes
        /// </summary>
        public uint dReserved4;

        /// <summary>
        /// Offset: 078h, Length: 4 Bytes
        /// </summary>
        public uint dReserved5;

        /// <summary>
        /// Offset: 07Ch, Length: 4 Bytes
        /// </summary>
        public uint dReserved6;

        /// <summary>
        /// Offset: 080h, Length: 4 Bytes
        /// </summary>
        public uint BDRHeaderUsedSize;

        /// <summary>
        /// Offset: 084h, Length: 4 Bytes
        /// </summary>
        public uint ImageSectionUsedSize;

        /// <summary>
        /// Offset: 088h, Length: 4 Bytes
        /// </summary>
        public uint BDRListSectionUsedSize;

        /// <summary>
        /// Offset: 08Ch, Length: 4 Bytes
        /// </summary>
        public uint dReserved7;

        /// <summary>
        /// Offset: 090h, Length: 4 Bytes
        /// </summary>
        public uint dReserved8;

        /// <summary>
        /// Offset: 094h, Length: 4 Bytes
        /// </summary>
        public uint dReserved9;

        /// <summary>
        /// Offset: 098h, Length: 4 Bytes
        /// </summary>
        public uint dReserved10;

        /// <summary>
        /// Offset: 09Ch, Length: 4 Bytes
        /// </summary>
        public uint dReserved11;

        /// <summary>
        /// Offset: 0A0h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag1;

        /// <summary>
        /// Offset: 0A4h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag2;

        /// <summary>
        /// Offset: 0A8h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag3;

        /// <summary>
        /// Offset: 0ACh, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag4;

        /// <summary>
        /// Offset: 0B0h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag5;

        /// <summary>
        /// Offset: 0B4h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag6;

        /// <summary>
        /// Offset: 0B8h, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag7;

        /// <summary>
        /// Offset: 0BCh, Length: 4 Bytes
        /// </summary>
        public uint MiscDataFlag8;

        /// <summary>
        /// Offset: 0C0h, Length: 2 Bytes
        /// </summary>
        public UInt16 OutOfBiosLevel;
        /// <summary>
        /// Offset: 0C2h, Length: 2 Bytes
        /// </summary>
        public UInt16 WReserved0;

        /// <summary>
        /// Offset: 0C4h, Length: 4 Bytes
        /// </summary>
        public uint dReservedC4;

        /// <summary>
        /// Offset: 0C8h
        /// </summary>
        public uint dReservedC8;

        /// <summary>
        /// Offset: 0CCh
        /// </summary>
        public uint dReservedCC;

        /// <summary>
        /// Offset: 0D0h
        /// </summary>
        public uint dReservedD0;

        /// <summary>
        /// Offset: 0D4h
        /// </summary>
        public uint dReservedD4;

        /// <summary>
        /// Offset: 0D8h
        /// </summary>
        public uint dReservedD8;

        /// <summary>
        /// Offset: 0DCh
        /// </summary>
        public uint dReservedDC;

        /// <summary>
        /// Offset: 0E0h
        /// </summary>
        public uint dReservedE0;

        /// <summary>
        /// Offset: 0E4h
        /// </summary>
        public uint dReservedE4;

        /// <summary>
        /// Offset: 0E8h
        /// </summary>
        public uint dReservedE8;

        /// <summary>
        /// Offset: 0ECh
        /// </summary>
        public uint dReservedEC;

        /// <summary>
        /// Offset: 0F0h
        /// </summary>
        public uint dReservedF0;

        /// <summary>
        /// Offset: 0F4h
        /// </summary>
        public uint dReservedF4;

        /// <summary>
        /// Offset: 0F8h
        /// </summary>
        public uint dReservedF8;

        /// <summary>
        /// Offset: 0FCh
        /// </summary>
        public uint dReservedFC;

        /// <summary>
        /// Offset: 100h
        /// </summary>
        public uint dReserved100;

        /// <summary>
        /// Offset: 104h
        /// </summary>
        public uint dReserved104;

        /// <summary>
        /// Offset: 108h
        /// </summary>
        public uint dReserved108;

        /// <summary>
        /// Offset: 10Ch
        /// </summary>
        public uint dReserved10C;

        /// <summary>
        /// Offset: 110h
        /// </summary>
        public uint dReserved110;

        /// <summary>
        /// Offset: 114h
        /// </summary>
        public uint dReserved114;

        /// <summary>
        /// Offset: 118h
        /// </summary>
        public uint dReserved118;

        /// <summary>
        /// Offset: 11Ch
        /// </summary>
        public uint dReserved11C;

        /// <summary>
        /// Offset: 120h
        /// </summary>
        public uint dReserved120;

        /// <summary>
        /// Offset: 124h
        /// </summary>
        public uint dReserved124;

        /// <summary>
        /// Offset: 128h
        /// </summary>
        public uint dReserved128;

        /// <summary>
        /// Offset: 12Ch
        /// </summary>
        public uint dReserved12C;

        /// <summary>
        /// Offset: 130h
        /// </summary>
        public uint dReserved130;

        /// <summary>
        /// Offset: 134h
        /// </summary>
        public uint dReserved134;

        /// <summary>
        /// Offset: 138h
        /// </summary>
        public uint dReserved138;

        /// <summary>
        /// Offset: 13Ch
        /// </summary>
        public uint dReserved13C;

        /// <summary>
        /// Offset: 140h
        /// </summary>
        public uint dReserved140;

        /// <summary>
        /// Offset: 144h
        /// </summary>
        public uint dReserved144;

        /// <summary>
        /// Offset: 148h
        /// </summary>
        public uint dReserved148;

        /// <summary>
        /// Offset: 14Ch, Total Length: 150h
        /// </summary>
        public uint dReserved14C;

    }
    #endregion
}
