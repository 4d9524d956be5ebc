/*
 * Regulator that inherits all of the Skylake regulator's checks and its PCIe power-protection
 * adjustment. Both constructors forward to the base, so passing null there creates an
 * IntelIccSkylake.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Norrano.VeldeNo.Overclock.Verification.Intel
{
    class OverclockRegulatorIntelKabylake : OverclockRegulatorIntelSkylake
    {
        public OverclockRegulatorIntelKabylake()
            : this(null)
        {
        }

        public OverclockRegulatorIntelKabylake(IccBase oIccManager)
            : base(oIccManager)
        {
        }
    }
}
