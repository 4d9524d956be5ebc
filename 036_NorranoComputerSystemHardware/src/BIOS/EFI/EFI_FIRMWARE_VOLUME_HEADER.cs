namespace Norrano.ComputerSystemHardware.BIOS.EFI
{
    using System;
    using System.Runtime.InteropServices;

    #region EFI_FIRMWARE_VOLUME_HEADER

    /// <summary>
    /// EFI_FIRMWARE_VOLUME_HEADER
    /// </summary>
    internal struct EFI_FIRMWARE_VOLUME_HEADER
    {
        /// <summary>
        /// Reserved
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x10)]
        public byte[] ZeroVector;

        /// <summary>
        /// File system GUID
        /// </summary>
        public Guid FileSystemGuid;

        /// <summary>
        /// Length of the firmware volume
        /// </summary>
        public UInt64 FvLength;

        /// <summary>
        /// FVH signature
        /// </summary>
        public UInt32 Signature;

        /// <summary>
        /// EFI_FV_ATTRIBUTES
        /// </summary>
        public UInt32 Attributes;

        /// <summary>
        /// Header length
        /// </summary>
        public UInt16 HeaderLength;

        /// <summary>
        /// Header checksum
        /// </summary>
        public UInt16 Checksum;

        /// <summary>
        /// Byte offset of the firmware volume header to the extension header.
        /// If this value is zero, there is no extension header.
        /// </summary>
        public UInt16 ExtHeaderOffset;

        /// <summary>
        /// Reserved
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x01)]
        public Byte[] Reserved;

        /// <summary>
        /// Header revision
        /// </summary>
        public Byte Revision;

        /// <summary>
        /// Block map
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x01)]
        public EFI_FV_BLOCK_MAP_ENTRY[] BlockMap;
    }

    #endregion

    #region EFI_FV_BLOCK_MAP_ENTRY

    /// <summary>
    /// One 8-byte block map entry covers NumBlocks × Length bytes, so 16 blocks of 4096 bytes cover
    /// 65536 bytes. The header marshals only the first entry because its array is declared with one
    /// element.
    /// </summary>
    internal struct EFI_FV_BLOCK_MAP_ENTRY
    {
        /// <summary>
        /// FVH blocks count
        /// </summary>
        public UInt32 NumBlocks;

        /// <summary>
        /// Block length
        /// </summary>
        public UInt32 Length;
    }

    #endregion
}
