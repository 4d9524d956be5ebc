namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    /// <summary>
    /// Numbered 0 to 5 so the value can serve as a controller index.
    /// </summary>
    public enum I2CControllerLocation
    {
        I2C0 = 0,
        I2C1,
        I2C2,
        I2C3,
        I2C4,
        I2C5,
        // Any controller, and none known (032's PCIe slot table).
        Any,
        Unknown,
        // The SMBus host controller of the south bridge (040's clock chips, address 0xD2), and
        // the first PCH/CPU I2C controller, as 040's clock generator code names them.
        SMBus,
        Host = SMBus,
        SBController = SMBus,
        PCH_CPU = I2C0,
        Primary = I2C0,
    }

    public enum I2CDeviceByteCountTypes
    {
        NoByteCount = 0,
        SendByteCount = 1,
        // 040's name for a plain data transfer.
        DATA = NoByteCount
    }

    public enum I2CBitAddressingModes
    {
        TransferIn7bit = 0,
        TransferIn10bit = 1,
        SevenBit = TransferIn7bit,
    }

    public enum I2CBusSpeed
    {
        /// <summary>
        /// Starts at 1, so zero is not a valid speed.
        /// </summary>
        StandardMode = 0x1,
        FastMode = 0x2,
        HighSpeedMode = 0x3,
        // SMBus 2.0 runs at up to 100 kHz, the standard mode.
        SmBus2_0 = StandardMode
    }

    public enum I2CSharingMode
    {
        Exclusive = 0,
        Shared = 1,
    }


    /// <summary>
    /// Only D0 and D3hot are listed; the values match their power state numbers.
    /// </summary>
    public enum I2CPowerState
    {
        D0 = 0,
        D3HOT = 3
    }
    public enum I2CTransferStatus
    {
        Success = 0,
        UnknownError = 1,
        ArgumentError = 2,
        DeviceNotExist = 3,
        DeviceError = 4,
        BusBusyTimeout = 5,
    }
}
