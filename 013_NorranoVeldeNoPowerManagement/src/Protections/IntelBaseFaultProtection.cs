namespace Norrano.VeldeNo.PowerManagement.Protections
{
    /// <summary>
    /// Base of the Intel platform fault protection regulators.
    /// </summary>
    public class IntelBaseFaultProtection : PowerProtectionManagementBase
    {
    }
}
