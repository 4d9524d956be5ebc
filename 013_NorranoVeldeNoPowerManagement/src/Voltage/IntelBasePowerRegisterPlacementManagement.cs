namespace Norrano.VeldeNo.PowerManagement.Voltage
{
    /// <summary>
    /// Base of the Intel board families' register placements.
    /// </summary>
    public class IntelBasePowerRegisterPlacementManagement : GenericBasePowerRegisterPlacementManagement
    {
    }
}
