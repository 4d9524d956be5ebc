/*
 * Provides the AM4 register placement used for RavenRidge and Picasso processors: Read rejects a
 * null list and empties any list it is given before returning its result.
 */
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Processor.Amd;
using Norrano.Processor;

namespace Norrano.VeldeNo.PowerManagement.Voltage.Amd.AM4
{
    internal class AmdAm4SeriesPowerRegisterPlacementManagement : AmdBasePowerRegisterPlacementManagement
    {
        public override bool Read(ref System.Collections.Generic.List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            return bRet;
        }
    }
}
