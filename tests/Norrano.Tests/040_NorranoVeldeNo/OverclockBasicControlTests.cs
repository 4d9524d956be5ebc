using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Overclock;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's OverclockBasicControl (the template copy the engine service wraps) on the stand-in
    /// board's Coffee Lake: the processor ratio through the Coffee Lake ratio manager, the memory
    /// ratio from the BIOS Easy Setup table (stubs/board.ini, application 0x09).
    /// </summary>
    [Collection("Stand-in board")]
    public class OverclockBasicControlTests
    {
        [Fact]
        public void AProcessorRatioIsSetOnEveryCore_ReadsBack_AndAsksForARestart()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // Coffee Lake, as [cpuid.0x1]
            uint[] before = QuickBoostTests.CoreRatios();
            try
            {
                OverclockBasicControl control = new OverclockBasicControl();
                Assert.True(control.IsSupported);

                bool reboot;
                control.SetProcessorRatio(40, out reboot);

                uint ratio = 0;
                TuningValueRange range = new TuningValueRange();
                control.GetProcessorRatio(ref ratio, ref range);
                Assert.Equal(40u, ratio);
                Assert.Equal(83u, range.MaximumValue);
                Assert.True(reboot);
                Assert.Equal(new uint[] { 40, 40, 40, 40, 40, 40, 40, 40 }, QuickBoostTests.CoreRatios());
            }
            finally
            {
                QuickBoostTests.SetCoreRatios(before);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void TheMemoryRatioComesFromTheSetupTable()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            try
            {
                TuningConfigData memory;
                new OverclockBasicControl().GetMemoryRatio(out memory);
                Assert.Equal(2133u, memory.DefaultValue);    // 21.33 at precision 100, current 0 = the default
                Assert.Equal(2133u, memory.CurrentValue);
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }
    }
}
