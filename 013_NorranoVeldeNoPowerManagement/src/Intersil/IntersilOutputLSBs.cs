namespace Norrano.VeldeNo.PowerManagement.Intersil
{
    /// <summary>
    /// Output current LSB of an Intersil controller, as a power of 2 (One = 2^0 A).
    /// </summary>
    public enum IntersilOutputCurrentLSBs
    {
        One = 0
    }

    /// <summary>
    /// Output power LSB of an Intersil controller, as a power of 2 (Two = 2^1 W).
    /// </summary>
    public enum IntersilOutputPowerLSBs
    {
        Two = 1
    }
}
