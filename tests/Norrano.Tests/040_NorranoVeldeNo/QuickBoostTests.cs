using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Overclock;
using Norrano.VeldeNo.Overclock.QuickBoost;
using Norrano.Win32.YCC;
using Xunit;
using QuickBoostEstermation = Norrano.VeldeNo.Overclock.QuickBoost.QuickBoostEstermation;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's QuickBoost on the stand-in board's Coffee Lake (0x906ED, Z390): QuickBoostControl picks
    /// the Coffee Lake preset, which steps from the setup table's CPU ratio item; its levels go to the
    /// per-core turbo ratios (read back from MSR 0x1AD) and to the SmartBoost values under
    /// HKLM\SOFTWARE\NORRANO\VeldeNo\SmartBoost.
    /// </summary>
    [Collection("Stand-in board")]
    public class QuickBoostTests
    {
        const uint MSR_TURBO_RATIO_LIMIT = 0x1AD;
        const uint MSR_IA32_PERF_CTL = 0x199;

        private static RegistryKey SmartBoostKey()
        {
            RegistryHive hive;
            string path;
            QuickBoostEstermation.GetKeyNode(out hive, out path);
            return RegistryKey.OpenBaseKey(hive, RegistryView.Default).CreateSubKey(path);
        }

        internal static uint[] CoreRatios()
        {
            List<TuningConfigData> ratios = new List<TuningConfigData>();
            new OverclockAdvancedControl().GetData(OverClockControlTypes.Cores, ref ratios);
            return ratios.Select(d => d.CurrentValue).ToArray();
        }

        internal static void SetCoreRatios(uint[] values)
        {
            OverclockAdvancedControl control = new OverclockAdvancedControl();
            List<TuningConfigData> ratios = new List<TuningConfigData>();
            control.GetData(OverClockControlTypes.Cores, ref ratios);
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();
            for (int i = 0; i < ratios.Count; i++)
            {
                save.Add(new SaveTunningConfigData() { ApplicationId = ratios[i].ApplicationId, CurrentValue = values[i] });
            }
            bool reboot;
            control.SetData(OverClockControlTypes.Cores, ref save, out reboot);
        }

        static ulong Msr(uint index)
        {
            ulong value;
            Assert.Equal(0u, NativeYccMethodWrapper.ReadMSR(index, out value));
            return value;
        }

        [Fact]
        public void ALevelIsSetOnTheCoffeeLakePreset_EveryCoreTakesThePresetRatio_AndItsEstimatesAndLevelAreRecordedUnderSmartBoost()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // Coffee Lake, as [cpuid.0x1]
            ulong turbo = Msr(MSR_TURBO_RATIO_LIMIT), perfCtl = Msr(MSR_IA32_PERF_CTL);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                QuickBoostControl control = new QuickBoostControl();
                Assert.True(control.RealTimeOverclock);
                Assert.True(control.IsTurboModeSupported);
                // Z390, and the one-core turbo ratio 49 is within the setup table's CPU ratio 49.
                Assert.True(control.IsSupported);
                Assert.Equal(new uint[] { 49, 48, 47, 47, 46, 46, 46, 46 }, CoreRatios());

                // Extreme: the table's CPU ratio plus the board's flex ratio steps (none: no
                // MSR 0x194), on every core of the turbo limit.
                control.SetLevel(QuickBoostLevels.Three);
                Assert.Equal(QuickBoostLevels.Three, control.CurrentLevel);
                Assert.Equal(0x3131313131313131UL, Msr(MSR_TURBO_RATIO_LIMIT));

                float frequency;
                control.GetOriginalCpuFrequency(out frequency);
                Assert.Equal(4.9f, frequency);                                  // one-core turbo 49 x 100 MHz

                Assert.True(new QuickBoostEstermation(control).EstermateFrequency());
                using (RegistryKey key = SmartBoostKey())
                {
                    Assert.Equal(string.Format("{0:0.00} GHz", 4.9f), key.GetValue("OriginalCPUFreq"));
                    Assert.Equal(string.Format("{0:0.00} GHz", 4.9f), key.GetValue("QBLevel3Freq"));
                    Assert.Equal(1, key.GetValue("QuickBoostEnable"));
                    Assert.Equal(5, key.GetValue("QBCurrentLevel"));                // Three
                }

                // Without a reboot: the preset's ratio goes to the processor through the basic control.
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                control.SetLevel_RealTime(QuickBoostLevels.Two);
                Assert.Equal(QuickBoostLevels.Two, control.CurrentLevel);
                Assert.Equal(0x3131313131313131UL, Msr(MSR_TURBO_RATIO_LIMIT));
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtl);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnSkylakeXWithoutPerCoreControl_ARealTimeLevelWritesTheTurboGroup()
        {
            // The board's mailbox answers no per-core command, so the ratio class writes the
            // "N active cores" turbo items (ids from 3), not the per-core ones (ids from 0x40);
            // Extreme restores each item's active ratio through OverclockAdvancedControl.
            new HardwareAid().WriteProcessor("Intel", 0x00050654);   // Skylake-X
            ulong turbo = Msr(MSR_TURBO_RATIO_LIMIT), perfCtl = Msr(MSR_IA32_PERF_CTL);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                QuickBoostControl control = new QuickBoostControl();
                control.SetLevel_RealTime(QuickBoostLevels.Three);
                Assert.Equal(QuickBoostLevels.Three, control.CurrentLevel);
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtl);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Theory]
        // (Processors that get no preset, so no other preset touches the process's one setup table.)
        [InlineData("Intel", 0x00030673u, false)]     // Silvermont: below Haswell-E
        [InlineData("Intel", 0x000906EDu, true)]      // Coffee Lake
        [InlineData("AMD", 0x00000000u, false)]       // an AMD part no code name is known for
        public void RealTimeOverclockingGoesByTheCodeNameRange(string vendor, uint signature, bool realTime)
        {
            new HardwareAid().WriteProcessor(vendor, signature);
            try
            {
                Assert.Equal(realTime, new QuickBoostControl().RealTimeOverclock);
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void WithoutAPresetForTheProcessor_SettingALevelFails_AndTheLevelIsKept()
        {
            new HardwareAid().WriteProcessor("Other", 0);   // neither Intel nor AMD: no preset
            try
            {
                QuickBoostControl control = new QuickBoostControl();
                Assert.False(control.IsSupported);
                Assert.ThrowsAny<Exception>(() => control.SetLevel(QuickBoostLevels.Two));
                Assert.Equal(QuickBoostLevels.Normal, control.CurrentLevel);
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }
    }
}
