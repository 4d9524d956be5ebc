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
    /// The ring (uncore) ratio through OverclockAdvancedControl and the Coffee Lake ratio class, on
    /// the stand-in board's Coffee Lake processor (0x906ED, recorded as HardwareAid).
    /// </summary>
    public class OverclockAdvancedControlRatioTests
    {
        const uint MSR_RING_RATIO_LIMIT = 0x620;

        [Fact]
        public void TheRingRatioIsReadFromItsLimit_AndASavedRingItemIsWrittenAsItsMinimumAndMaximum()
        {
            ulong ring;
            NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out ring);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();
                Assert.True(control.IsSupported);
                List<TuningConfigData> uncore = new List<TuningConfigData>();
                control.GetData(OverClockControlTypes.UnCore, ref uncore);
                Assert.Equal(47u, uncore.Single(d => d.ApplicationId == 16384).CurrentValue);   // the board's 0x082F: maximum 47

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 16384, Type = TuningConfigDataType.Uncore, CurrentValue = 40 }
                };
                bool reboot;
                control.SetData(ref save, out reboot);   // mixed items, sorted by type
                ulong written;
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out written);
                Assert.Equal(0x2828UL, written & 0x7F7F);
                Assert.False(reboot);
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref ring);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded
            }
        }
    }
}
