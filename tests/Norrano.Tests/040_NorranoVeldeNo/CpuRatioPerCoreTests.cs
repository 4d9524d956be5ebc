using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The per-core ratio entries through OverclockAdvancedControl on the stand-in board's turbo ratio
    /// limit (stubs/board.ini [msr] 0x1AD: 49 48 47 47 46 46 46 46).
    /// </summary>
    [Collection("Stand-in board")]
    public class CpuRatioPerCoreTests
    {
        [Theory]
        [InlineData(0x00090672u)]   // family 6 model 0x97: Alder Lake
        [InlineData(0x000A0671u)]   // family 6 model 0xA7: Rocket Lake
        public void EachCoreShowsItsOwnTurboRatio(uint signature)
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", signature);
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();
                List<TuningConfigData> ratios = new List<TuningConfigData>();
                control.GetData(OverClockControlTypes.Cores, ref ratios);

                Assert.Equal(49u, ratios.Single(d => d.ApplicationId == 64).CurrentValue);   // core 0: byte 0
                Assert.Equal(48u, ratios.Single(d => d.ApplicationId == 65).CurrentValue);   // core 1: byte 1
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded
            }
        }
    }
}
