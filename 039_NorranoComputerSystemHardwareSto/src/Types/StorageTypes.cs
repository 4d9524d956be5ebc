using System;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Bus a drive is reached through. Flags: the finders take several at once
    /// (SATA | PCIe | USB | USB_NVME) and test them with HasFlag.
    /// </summary>
    [Flags]
    public enum StorageBusInterfaceTypes
    {
        None = 0x00,
        SATA = 0x01,
        PCIe = 0x02,
        USB = 0x04,
        USB_NVME = 0x08,
        SCSI = 0x10,
        IDE = 0x20,
        SAS = 0x40,
    }

    /// <summary>
    /// Maker of a drive as the naming convention reads it from the model and serial numbers.
    /// </summary>
    public enum StorageManufacturers
    {
        Unknown = 0,
        Norrano = 1,
        Seltevia = 2,
        RealTek = 3,
        Intel = 4,
        WDC = 5,
        Kingston = 6,
    }

    /// <summary>
    /// Health level StorageEnduranceRule gives an endurance percentage.
    /// </summary>
    public enum StorageHealthLevels
    {
        Good = 0,
        Caution = 1,
        Bad = 2,
    }

    /// <summary>
    /// Media type of Win32_DiskDrive.MediaType.
    /// </summary>
    public enum DeviceMediaTypes
    {
        Unknown = 0,
        ExternalHardDiskMedia = 1,
        RemovableMedia = 2,
        FixedHardDisk = 3,
    }

    /// <summary>
    /// Whether a SmartAttribute holds the raw reading only (Original) or a decoded value (Interpret).
    /// </summary>
    public enum SmartAttributeDataTypes
    {
        Original = 0,
        Interpret = 1,
    }

    /// <summary>
    /// Unit of SmartAttribute.DecodeValue.
    /// </summary>
    public enum SmartAttributeUnitTypes
    {
        None = 0,
        Count,
        Percetage,
        TemperatureInCelsius,
        TemperatureInFahrenheit,
        TemperatureInKelvin,
        TimeInHours,
        TimeInMinumtes,
        Sectors1000,
    }

    /// <summary>
    /// ATA SMART attribute identifiers (the byte at the start of each 12-byte table entry).
    /// Standard IDs where the ATA SMART tables define one; the vendor IDs as the Phison and
    /// RealTek layouts in StorageDataConverter list them.
    /// </summary>
    public enum SmartLegacyAttributeIDs
    {
        Invalid = 0,
        RawReadErrorRate = 1,
        ReallocatedSectorsCount = 5,
        PowerOnHours = 9,
        PowerCycleCount = 12,
        GDN = 160,
        SSDProtectMode = 161,
        MaxPECycle = 162,
        TotalBadBlockCount = 163,
        TotalEraseCount = 164,
        MaxEraseCount = 165,
        MinEraseCount = 166,
        AverageEraseCount = 167,
        PhysicalErrorCount = 168,
        Health = 169,
        BadBlockCount = 170,
        SSDProgramFailCount = 171,
        SSDEraseFailCount = 172,
        EraseCount = 173,
        UnexpectedPowerLossCountRts = 174,
        ECCFailCount = 175,
        Non4kAlignedAccessCount = 176,
        ReportedUncorrectableErrors = 187,
        UnexpectedPowerLossCount = 192,
        HDATemperature = 194,
        HardwareECCRecovered = 195,
        ReallocationCount = 196,
        UltraDmaCrcErrorCount = 199,
        CRCErrorCount = 218,
        LifeLeft = 231,
        AvailableReservedSpace = 232,
        MediaWearoutIndicator = 233,
        LifetimeWriteFromHost = 241,
        TotalLBAsWritten = 241,
        LifetimeReadFromHost = 242,
        TotalLBAsRead = 242,
        TotalNANDWrites = 249,
        NANDWrites1GB = 249,
        ReadErrorRetryRate = 250,
        NANDReads1GB = 251,
    }

    /// <summary>
    /// Identifiers given to the fields of the NVMe SMART / Health Information log (0x01 to 0x19,
    /// in the order of the log).
    /// </summary>
    public enum SmartPCIeAttributeIDs
    {
        Invalid = 0x00,
        CriticalWarning = 0x01,
        CompositeTemperature = 0x02,
        AvailableSpare = 0x03,
        AvailableSpareThreshold = 0x04,
        PercentageUsed = 0x05,
        DataUnitsRead = 0x06,
        DataUnitsWritten = 0x07,
        HostReadCommands = 0x08,
        HostWriteCommands = 0x09,
        ControllerBusyTime = 0x0A,
        PowerCycles = 0x0B,
        PowerOnHours = 0x0C,
        UnsafeShutdowns = 0x0D,
        MediaErrors = 0x0E,
        ErrorLogNumber = 0x0F,
        WarningCompositeTemperatureTime = 0x10,
        CriticalCompositeTemperatureTime = 0x11,
        TemperatureSensor1 = 0x12,
        TemperatureSensor2 = 0x13,
        TemperatureSensor3 = 0x14,
        TemperatureSensor4 = 0x15,
        TemperatureSensor5 = 0x16,
        TemperatureSensor6 = 0x17,
        TemperatureSensor7 = 0x18,
        TemperatureSensor8 = 0x19,
    }
}
