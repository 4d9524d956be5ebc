using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;
using Norrano.Win32.YCC;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The package power limit through OverclockAdvancedControl and the Coffee Lake voltage class, on the
    /// stand-in board's Coffee Lake (stubs/board.ini [msr]: MSR_RAPL_POWER_UNIT 1/8 W, MSR_PKG_POWER_LIMIT
    /// PL1 95 W = 760 units).
    /// </summary>
    [Collection("Stand-in board")]
    public class OverclockAdvancedControlPowerTests
    {
        const uint MSR_PKG_POWER_LIMIT = 0x610;
        const int PowerLimit = 0x2000;

        [Fact]
        public void ThePowerLimitIsReadInRaplUnits_AndWrittenIntoBothLimitFieldsOnly()
        {
            ulong limit;
            NativeYccMethodWrapper.ReadMSR(MSR_PKG_POWER_LIMIT, out limit);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();
                List<TuningConfigData> power = new List<TuningConfigData>();
                control.GetData(OverClockControlTypes.Power, ref power);
                TuningConfigData pl1 = power.Single();
                Assert.Equal(PowerLimit, pl1.ApplicationId);
                Assert.Equal(760u, pl1.CurrentValue);
                Assert.Equal(8u, pl1.ValueRanges[0].Precision);

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = PowerLimit, Type = TuningConfigDataType.PowerLimit, CurrentValue = 800, IsEditable = true }   // 100 W
                };
                bool reboot;
                control.SetData(OverClockControlTypes.Power, ref save, out reboot);
                ulong written;
                NativeYccMethodWrapper.ReadMSR(MSR_PKG_POWER_LIMIT, out written);
                Assert.Equal(0x0042832000DD8320UL, written);   // PL1 and PL2 800; enable, clamp and time windows kept
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(MSR_PKG_POWER_LIMIT, ref limit);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded
            }
        }
    }
}
