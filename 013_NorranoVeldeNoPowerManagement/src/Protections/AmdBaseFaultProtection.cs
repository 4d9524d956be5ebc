namespace Norrano.VeldeNo.PowerManagement.Protections
{
    /// <summary>
    /// Base of the AMD platform fault protection regulators.
    /// </summary>
    public class AmdBaseFaultProtection : PowerProtectionManagementBase
    {
    }
}
