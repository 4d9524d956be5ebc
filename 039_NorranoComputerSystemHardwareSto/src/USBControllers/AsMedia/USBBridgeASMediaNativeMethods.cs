/*
 * Holds ASMedia USB bridge definitions: a chip-model enum and two structs that mirror fixed-size
 * byte records. Neither struct carries a StructLayout attribute, so C#'s default sequential layout
 * applies. Each byte[] field marshals as an inline array of its SizeConst length.
 */
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.AsMedia
{
    public enum AsMediaUsbControllerChipModels
    {
        Unknown = 0x0000,
        ASM2362 = 0x2362,
    }

    /// <summary>
    /// Marshals to 38 bytes: eight single bytes, then 28 bytes of identifier arrays, then the
    /// 2-byte ASIC at offset 36.
    /// </summary>
    internal struct STANDARD_INQUIRY_ASIC
    {
        public byte PeripheralQualifierDeviceType;

        public byte RMBReserved;

        public byte VersionOfSPCstandard;

        public byte Reserved2;

        public byte AdditionalLength;

        public byte Reserved3;

        public byte Reserved4;

        public byte Reserved5;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] T10VendorID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ProductID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ProductRevisionLevel;

        public ushort ASIC;
    }

    /// <summary>
    /// Its fields total 64 bytes: 20 + 2 + 2 + 24 + 4 + 12.
    /// </summary>
    internal struct USB_NVME_BRIDGE_INFORMATION
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] USBSerialNumber;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] USBVID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] USBPID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] Reserved;

        public byte PCIeDeviceDetectedByDetectingCircuit;

        public byte PCIeSpeed;

        public byte PCIeLaneWidth;

        public byte PCIePowerControl;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] Reserved2;
    }

}
