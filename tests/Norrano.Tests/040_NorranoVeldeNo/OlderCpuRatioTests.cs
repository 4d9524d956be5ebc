using System;
using Norrano.NativeAPI;
using Norrano.VeldeNo.Processor;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The older (CPU/) Intel ratio manager on the stand-in board: it reads the non-turbo ratio and the
    /// core/thread counts from the MSRs and sets all-core ratios through MSR 0x1AD and IA32_PERF_CTL.
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class OlderCpuRatioTests
    {
        const uint MSR_TURBO_RATIO_LIMIT = 0x1AD;
        const uint MSR_IA32_PERF_CTL = 0x199;

        // Internal to 040, as OverclockControl builds it.
        static CpuRatio Create()
        {
            Type t = typeof(CpuRatio).Assembly.GetType("Norrano.VeldeNo.CPU.IntelCpuRatio", true);
            return (CpuRatio)Activator.CreateInstance(t, true);
        }

        static ulong Msr(uint index)
        {
            ulong value;
            Assert.Equal(0u, NativeYccMethods.ReadMSR(index, out value));
            return value;
        }

        [Fact]
        public void AllCoreRatioGoesToEveryTurboLimitByte_AndPerfCtlAsksForTurboAtOrAboveNonTurbo()
        {
            ulong turbo = Msr(MSR_TURBO_RATIO_LIMIT), perfCtl = Msr(MSR_IA32_PERF_CTL);
            try
            {
                CpuRatio ratio = Create();
                bool reboot;

                Assert.Equal(8u, ratio.CoreCount);                  // MSR 0x35: 8 cores, 8 threads
                Assert.Equal(8u, ratio.ThreadCount);
                Assert.Equal(36u, ratio.MaximumNonTurboRatio);      // MSR 0xCE bits 15:8

                ratio.SetRatio(40u, 1, out reboot);
                Assert.Equal(0x28282828UL, Msr(MSR_TURBO_RATIO_LIMIT));
                Assert.Equal(0xFF00UL, Msr(MSR_IA32_PERF_CTL) & 0xFF00);   // 40 >= 36: turbo request

                ratio.SetRatio(30u, 1, out reboot);
                Assert.Equal(0x1E1E1E1EUL, Msr(MSR_TURBO_RATIO_LIMIT));
                Assert.Equal(0x1E00UL, Msr(MSR_IA32_PERF_CTL) & 0xFF00);   // below: the ratio itself
                Assert.True(reboot);                                 // set once every MSR write returned
            }
            finally
            {
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtl);
            }
        }
    }
}
