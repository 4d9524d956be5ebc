using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;
using Norrano.Win32.YCC;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The per-core ratio entries through OverclockAdvancedControl and the Intel ratio classes on the
    /// stand-in board's turbo ratio limit (stubs/board.ini [msr] 0x1AD: 49 48 47 47 46 46 46 46).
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

        // The ratio classes are internal to 040; these are built as OverclockAdvancedControl builds them.
        static CpuRatio Create(string name)
        {
            Type t = typeof(CpuRatio).Assembly.GetType("Norrano.VeldeNo.Processor.Intel.Ratio." + name, true);
            return (CpuRatio)Activator.CreateInstance(t, true);
        }

        // The three copies of the older Intel ratio manager (CPU/, Processor/Intel/, Processor/Intel/Ratio/).
        static CpuRatio CreateOlder(string name)
        {
            Type t = typeof(CpuRatio).Assembly.GetType("Norrano.VeldeNo." + name, true);
            return (CpuRatio)Activator.CreateInstance(t, true);
        }

        // Runs with the firmware's real-time word (0xFF: per-core mode, else the real-time ratio) set to mode.
        static void WithRealTimeWord(int mode, Action run)
        {
            IntPtr realtime = NativeYccMethodWrapper.MapMem(0xFED15990, 4);
            int saved = Marshal.ReadInt32(realtime);
            try
            {
                Marshal.WriteInt32(realtime, mode);
                run();
            }
            finally
            {
                Marshal.WriteInt32(realtime, saved);
                NativeYccMethodWrapper.UnMapMem(realtime, 4);
            }
        }

        [Theory]
        [InlineData("CPU.IntelCpuRatio")]
        [InlineData("Processor.Intel.IntelCpuRatio")]
        [InlineData("Processor.Intel.Ratio.IntelCpuRatio")]
        public void InRealTimeMode_TheRatioRangeTopsAtTheRatioNotZero(string name)
        {
            WithRealTimeWord(40, () =>
            {
                uint value = 0;
                CpuRatioRange range = new CpuRatioRange();
                CreateOlder(name).GetRatio(ref value, ref range);

                Assert.Equal(40u, value);
                Assert.Equal(40u, range.RatioMax);   // no flex bins: the ratio itself, not the unread loop's 0
            });
        }

        [Theory]
        [InlineData("CPU.IntelCpuRatio")]
        [InlineData("Processor.Intel.IntelCpuRatio")]
        public void InPerCoreMode_EachActiveCoreEntryShowsItsTurboLimitByte(string name)
        {
            WithRealTimeWord(0xFF, () =>
            {
                List<TuningConfigData> ratios = new List<TuningConfigData>();
                CreateOlder(name).GetRatio(ref ratios);

                Assert.Equal(new uint[] { 49, 48, 47, 47, 46, 46, 46, 46 }, ratios.Select(d => d.CurrentValue));   // not 255 each
            });
        }

        [Fact]
        public void SixSavedCoreRatiosGoToTheirOwnTurboLimitBytes()
        {
            ulong turbo;
            NativeYccMethodWrapper.ReadMSR(0x1AD, out turbo);
            IntPtr realtime = NativeYccMethodWrapper.MapMem(0xFED15990, 4);   // the mode dword the save marks
            int mode = Marshal.ReadInt32(realtime);
            try
            {
                List<SaveTunningConfigData> save = new uint[] { 45, 44, 43, 42, 41, 40 }
                    .Select(r => new SaveTunningConfigData() { Type = TuningConfigDataType.CpuCoreRatio, CurrentValue = r }).ToList();
                bool reboot;
                Create("IntelCpuRatioSandyBridgeE").SetRatio(ref save, out reboot);   // the base class's save

                ulong written;
                NativeYccMethodWrapper.ReadMSR(0x1AD, out written);
                Assert.Equal(0x2E2E28292A2B2C2DUL, written);   // 1..6 cores from the entries, 7 and 8 kept
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(0x1AD, ref turbo);
                Marshal.WriteInt32(realtime, mode);
                NativeYccMethodWrapper.UnMapMem(realtime, 4);
            }
        }

        [Theory]
        [InlineData("CPU.IntelCpuRatioSandyBridgeE")]                 // the three base classes' save
        [InlineData("Processor.Intel.IntelCpuRatioIvyBridgeE")]
        [InlineData("Processor.Intel.Ratio.IntelCpuRatioSandyBridgeE")]
        [InlineData("CPU.IntelCpuRatioHaswell")]
        [InlineData("Processor.Intel.IntelCpuRatioHaswell")]
        [InlineData("Processor.Intel.Ratio.IntelCpuRatioHaswell")]
        public void EightSavedCoreRatiosFillAllEightTurboLimitBytes(string name)
        {
            ulong turbo, perfCtl;
            NativeYccMethodWrapper.ReadMSR(0x1AD, out turbo);
            NativeYccMethodWrapper.ReadMSR(0x199, out perfCtl);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            WithRealTimeWord(0xFF, () =>
            {
                try
                {
                    List<SaveTunningConfigData> save = new uint[] { 45, 44, 43, 42, 41, 40, 39, 38 }
                        .Select(r => new SaveTunningConfigData() { Type = TuningConfigDataType.CpuCoreRatio, CurrentValue = r }).ToList();
                    bool reboot;
                    CreateOlder(name).SetRatio(ref save, out reboot);

                    ulong written;
                    NativeYccMethodWrapper.ReadMSR(0x1AD, out written);
                    Assert.Equal(0x262728292A2B2C2DUL, written);   // 7 and 8 cores from the entries, not 0
                }
                finally
                {
                    NativeYccMethodWrapper.WriteMSR(0x1AD, ref turbo);
                    NativeYccMethodWrapper.WriteMSR(0x199, ref perfCtl);
                    Process.GetCurrentProcess().ProcessorAffinity = affinity;
                }
            });
        }

        [Theory]
        [InlineData("Processor.Intel.IntelCpuRatioHaswell")]
        [InlineData("Processor.Intel.Ratio.IntelCpuRatioHaswell")]
        public void ARealTimeRatioIsSavedWhileTheSetupTableHoldsPerCoreItems(string name)
        {
            ulong flex, perfCtl;
            NativeYccMethodWrapper.ReadMSR(0x194, out flex);
            NativeYccMethodWrapper.ReadMSR(0x199, out perfCtl);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            WithRealTimeWord(0xFF, () =>
            {
                try
                {
                    List<SaveTunningConfigData> save = new List<SaveTunningConfigData>() {
                        new SaveTunningConfigData() { Type = TuningConfigDataType.CpuCoreRatio, ApplicationId = 2, CurrentValue = 40 } };
                    bool reboot;
                    CreateOlder(name).SetRatio(ref save, out reboot);   // [memory.easy_quickboost]: 1- to 8-core items

                    IntPtr realtime = NativeYccMethodWrapper.MapMem(0xFED15990, 4);
                    int mode = Marshal.ReadInt32(realtime);
                    NativeYccMethodWrapper.UnMapMem(realtime, 4);
                    Assert.Equal(40, mode);   // the real-time ratio, not an index past the one entry
                }
                finally
                {
                    NativeYccMethodWrapper.WriteMSR(0x194, ref flex);
                    NativeYccMethodWrapper.WriteMSR(0x199, ref perfCtl);
                    Process.GetCurrentProcess().ProcessorAffinity = affinity;
                }
            });
        }

        [Fact]
        public void OnTenCores_TheAllCoreRatioIsTheLastTurboLimitByte()
        {
            ulong counts, cores = 0x000A000AUL;   // 10 cores, 10 threads
            NativeYccMethodWrapper.ReadMSR(0x35, out counts);
            NativeYccMethodWrapper.WriteMSR(0x35, ref cores);
            try
            {
                CpuRatio ratio = Create("IntelCpuRatioBroadwellE");
                Assert.Equal(10u, ratio.CoreCount);

                uint value = 0;
                CpuRatioRange range = new CpuRatioRange();
                ratio.GetRatio(ref value, ref range);
                Assert.Equal(46u, value);   // bits 63:56 of the board's 0x1AD, not a low byte
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(0x35, ref counts);
            }
        }

        [Fact]
        public void OnRaptorLake_ABigAndSmallCoreRatioFillTheTurboLimitWithNoPerfControlBits()
        {
            ulong turbo, perfCtl;
            NativeYccMethodWrapper.ReadMSR(0x1AD, out turbo);
            NativeYccMethodWrapper.ReadMSR(0x199, out perfCtl);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                bool reboot;
                Create("IntelCpuRatioRaptorlake").SetRatio(45u, 45u, out reboot);

                ulong written;
                NativeYccMethodWrapper.ReadMSR(0x1AD, out written);
                Assert.Equal(0x2D2D2D2D2D2D2D2DUL, written);   // 45 for each of the 8 cores, not 0xFF in byte 1
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(0x1AD, ref turbo);
                NativeYccMethodWrapper.WriteMSR(0x199, ref perfCtl);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;
            }
        }
    }
}
