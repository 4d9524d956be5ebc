// PCI Extended Configuration Space Access

// ReSharper disable once CheckNamespace
namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// Has no members; it is a placeholder type.
    /// </summary>
    public class PCIExtendedConfigurationSpaceAccess
    {
        public PCIExtendedConfigurationSpaceAccess()
        {
        }
    }
}
