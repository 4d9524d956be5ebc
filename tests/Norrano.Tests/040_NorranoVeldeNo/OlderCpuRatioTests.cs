using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Norrano.NativeAPI;
using Norrano.VeldeNo.Common;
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
        const uint MSR_TURBO_RATIO_LIMIT1 = 0x1AE;
        const uint MSR_CORE_THREAD_COUNT = 0x35;
        const uint MSR_IA32_MISC_ENABLE = 0x1A0;

        // Internal to 040, as OverclockControl builds it.
        static CpuRatio Create(string name = "IntelCpuRatio")
        {
            Type t = typeof(CpuRatio).Assembly.GetType("Norrano.VeldeNo.CPU." + name, true);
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

        [Fact]
        public void PerCoreRatiosOfCores9AndUpGoToTheSecondTurboLimitRegister()
        {
            ulong turbo = Msr(MSR_TURBO_RATIO_LIMIT), turbo1 = Msr(MSR_TURBO_RATIO_LIMIT1), perfCtl = Msr(MSR_IA32_PERF_CTL), counts = Msr(MSR_CORE_THREAD_COUNT), misc = Msr(MSR_IA32_MISC_ENABLE);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                ulong tenCores = 0x000A0001;   // 10 cores, 1 thread (only CPU 0 is pinned)
                NativeYccMethods.WriteMSR(MSR_CORE_THREAD_COUNT, ref tenCores);
                CpuRatio ratio = Create("IntelCpuRatioHaswellE");
                bool reboot;

                // one entry per core, 50 down to 41, then the base clock entry
                List<SaveTunningConfigData> entries = Enumerable.Range(0, 10).Select(i => new SaveTunningConfigData { CurrentValue = (uint)(50 - i) }).ToList();
                entries.Add(new SaveTunningConfigData { CurrentValue = 100 });
                ratio.SetRatio(ref entries, out reboot);

                Assert.Equal(0x2B2C2D2E2F303132UL, Msr(MSR_TURBO_RATIO_LIMIT));   // cores 1..8: 50..43
                Assert.Equal(0x292AUL, Msr(MSR_TURBO_RATIO_LIMIT1));               // cores 9, 10: 42, 41
            }
            finally
            {
                NativeYccMethods.WriteMSR(MSR_CORE_THREAD_COUNT, ref counts);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref turbo1);
                NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtl);
                NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLE, ref misc);
                OverclockAdvancedControlVoltageTests.Restore(affinity);   // the mailbox's IA core dword (it wrote the ratio there)
            }
        }
    }
}
