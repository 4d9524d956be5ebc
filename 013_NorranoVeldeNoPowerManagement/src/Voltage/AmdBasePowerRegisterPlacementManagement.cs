namespace Norrano.VeldeNo.PowerManagement.Voltage
{
    /// <summary>
    /// Base of the AMD board families' register placements.
    /// </summary>
    public class AmdBasePowerRegisterPlacementManagement : GenericBasePowerRegisterPlacementManagement
    {
    }
}
