/*
 * Reuses the Haswell-E base-clock handling unchanged; the table given to the second constructor is
 * not passed on, so the base starts without one.
 */
using Norrano.ComputerSystemHardware;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;
using Norrano.Utilities;
using Interop.IccProxy;
namespace Norrano.VeldeNo.Processor.Intel
{
    internal class IntelIccBroadwellE : IntelIccHaswellE
    {
        #region Constructors

        public IntelIccBroadwellE() : this(null)
        {
        }

        public IntelIccBroadwellE(EasySetupTable oEasySetupTableManager)
        {
        }

        #endregion
    }
}
