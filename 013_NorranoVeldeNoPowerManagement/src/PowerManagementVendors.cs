namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The maker of a regulator, as PowerManagementVendorFinder reports it.
    /// </summary>
    public enum PowerManagementVendors
    {
        Unknown = 0,
        InternationalRectifier,
        Intersil
    }
}
