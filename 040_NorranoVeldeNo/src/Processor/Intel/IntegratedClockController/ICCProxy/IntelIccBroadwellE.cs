/*
 * Adds nothing to IntelIccHaswellE; both constructors pass the optional EasySetupTableManagement,
 * null by default, to its constructor.
 */
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    internal class IntelIccBroadwellE : IntelIccHaswellE
    {
        public IntelIccBroadwellE()
            : this(null)
        { }

        public IntelIccBroadwellE(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        { }
    }


}
