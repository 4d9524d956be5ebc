namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// How a power manager reaches the hardware: not at all, directly through the driver (MSR,
    /// I/O, SMBus), or through the BIOS (ELPP) interface.
    /// </summary>
    public enum PowerManagementAccess
    {
        NotExist = 0,
        MsrAccess,
        ElppDriverAccess
    }
}
