using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// Maker of a drive's controller. The values are the PCI (or USB bridge) vendor IDs
    /// StorageDataConverter.ToControllerVendor maps, so an ID casts straight to its member.
    /// </summary>
    public enum StorageControllerVendors
    {
        Unknown = 0,
        RealTek = 0x10EC,
        SiliconMotionInc = 0x126F,
        Samsung = 0x144D,
        JMicron = 0x152D,
        AsMedia = 0x174C,
        Phison = 0x1987,
        Innogrit = 0x1DBE,
        Intel = 0x8086,
    }

    /// <summary>
    /// The jobs a drive's controller library offers for it (CommonIdentifyData.FeatureFlag).
    /// </summary>
    [Flags]
    public enum StorageControllerFeatureTypes
    {
        None = 0x00,
        Summary = 0x01,
        Smart = 0x02,
        SecureErase = 0x04,
        FirmwareUpdate = 0x08,
        Optimization = 0x10,
    }

    /// <summary>
    /// Where a drive sits: a standard drive, one asked for on the physical board, an integrated
    /// device, or a drive behind a bridge.
    /// </summary>
    public enum StorageCircuitBoardTypes
    {
        Standard = 0,
        Physical = 1,
        IntegratedDevice = 2,
        Bridge = 3,
    }

    /// <summary>
    /// Which identify fields the brand check looks at.
    /// </summary>
    [Flags]
    public enum ProductNameValidationTypes
    {
        None = 0x00,
        Model = 0x01,
        SerialNumber = 0x02,
        FirmwareRevision = 0x04,
    }

    /// <summary>
    /// Version of the product naming rules ProductNamingConventionBase.CreateInstance selects.
    /// </summary>
    public enum ProductNamingRules
    {
        Version1 = 1,
        Version2 = 2,
    }

    /// <summary>
    /// Connect-interface code of a drive reached as a plain NVMe device (the code the Phison and
    /// RealTek libraries give PCIe_NVME).
    /// </summary>
    public enum ControllerConnectInterfaceTypes
    {
        NVMe = 0x00,
    }

    /// <summary>
    /// Result codes of the PCIe commands (0 is success; the others are the values
    /// PhisonPCIeCommandE12 returns for the same cases).
    /// </summary>
    internal enum ResultType
    {
        Success = 0x00,
        InvalidOperation = 0x02,
        OperationFailure = 0x05,
        InsufficientResource = 0x0E,
        NoDataDetected = 0x37,
        FileNotFound = 0x50,
        InvalidParameter = 0xA0,
    }

    /// <summary>
    /// Sizes of the buffers the NVMe admin commands fill.
    /// </summary>
    internal enum BufferSize
    {
        /// <summary>
        /// One Identify data structure (controller or namespace): 4096 bytes.
        /// </summary>
        Pciei_Identify_Ctrl = 4096,
    }
}
