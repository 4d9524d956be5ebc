/*
 * Regulator that reuses all of the HaswellE regulator's behaviour unchanged. Its constructors only
 * forward an IntelIccBroadwellE manager, or null, to that base constructor.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Norrano.VeldeNo.Overclock.Verification.Intel
{
    class OverclockRegulatorIntelBroadwellE : OverclockRegulatorIntelHaswellE
    {
        public OverclockRegulatorIntelBroadwellE()
            : this(null)
        {
        }

        public OverclockRegulatorIntelBroadwellE(IntelIccBroadwellE oIccManager)
            : base(oIccManager)
        {
        }
    }
}
