namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison
{
    /// <summary>
    /// Phison controller models. Each value is the chip's model number (PhisonSataConverter counts
    /// the SATA models from 3100 to 3199 and the loose firmware rule builds 3100 + digit), so a
    /// number casts straight to this enum. The S10 variants of PS3107 and PS3110 follow their
    /// base model, in the order PhisonSataCommand.WriteFirmware tests as ranges.
    /// </summary>
    public enum PhisonControllerChipModels
    {
        Unknown = 0,
        PS3107 = 3107,
        PS3108 = 3108,
        PS3109 = 3109,
        PS3110 = 3110,
        PS3111 = 3111,
        PS3112 = 3112,
        PS3107S10 = 31071,
        PS3107S10D = 31072,
        PS3110S10 = 31101,
        PS3110S10SSD = 31102,
        PS5007 = 5007,
        PS5008 = 5008,
        PS5012 = 5012,
        PS5016 = 5016,
    }

    /// <summary>
    /// Connect-interface code the Phison library reports for a drive (the same codes as
    /// RealTekCommandInterfaceTypes).
    /// </summary>
    public enum PhisonCommandInterfaceTypes
    {
        Unknown = 255,
        SATA_IDE = 254,
        PCIe_SCSI_NVME = 3,
        PCIe_NVME = 0x00,
    }
}

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    /// <summary>
    /// S10 flash type: the first character of the revision number, read as hex.
    /// </summary>
    public enum PhisonS10FlashTypes
    {
        Unknown = 0,
        NormalMlcSlc = 1,
        NormalMlcBeta = 2,
        NormalTlc3dTlc = 3,
        NormalTlcBeta = 4,
    }

    /// <summary>
    /// S10 firmware type: the second character of a TLC revision number, read as hex.
    /// </summary>
    public enum PhisonS10FirmwareTypes
    {
        Unknown = 0,
    }

    /// <summary>
    /// S11 flash type: the first character of the revision number, read as hex.
    /// </summary>
    public enum PhisonS11FlashTypes
    {
        Unknown = 0,
    }
}

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    /// <summary>
    /// E8 flash type: the flash character of the revision number.
    /// </summary>
    public enum PhisonE8FlashTypes
    {
        Unknown = 0,
    }

    /// <summary>
    /// E12 flash type: the flash character of the revision number.
    /// </summary>
    public enum PhisonE12FlashTypes
    {
        Unknown = 0,
    }
}
