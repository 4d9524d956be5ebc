/*
 * Declares an internal class that has only an empty parameterless constructor and holds no state.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters
{
    internal class IntelLPCConfigurationRegisters
    {
        #region constructors
        public IntelLPCConfigurationRegisters ()
        {
        }
        #endregion
    }
}
