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
using static Norrano.Tests.VeldeNo.OverclockAdvancedControlVoltageTests;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The CPU core voltage offset through OverclockAdvancedControl, over the stand-in board's
    /// overclocking mailbox (stubs/board.ini [ocmailbox_vf]): an offset saved as the UI gives it
    /// (signed, in the 11-bit field at bit 21) reads back as the same offset.
    /// </summary>
    [Collection("Stand-in board")]
    public class CpuVoltageOffsetTests
    {
        const int VcoreOffset = 0x1101;

        static void Save(OverclockAdvancedControl control, int offset)
        {
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
            {
                new SaveTunningConfigData() { ApplicationId = VcoreOffset, Type = TuningConfigDataType.Voltage, CurrentValue = unchecked((uint)offset), IsEditable = true }
            };
            bool reboot;
            control.SetData(OverClockControlTypes.Voltage, ref save, out reboot);
        }

        [Fact]
        public void OnCometLake_APositiveAndANegativeCoreOffsetReadBackAsSaved()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000A0655);   // family 6 model 0xA5: Comet Lake
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();

                Save(control, 50);                                   // +50/1024 V
                Assert.Equal(50u, Read(control, VcoreOffset).CurrentValue);
                Assert.Equal(0x80000001u, Read(control, 0x8110).CurrentValue);   // the mode item: dynamic offset

                Save(control, -10);
                Assert.Equal(unchecked((uint)-10), Read(control, VcoreOffset).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Fact]
        public void OnAlderLake_ASavedMillivoltOffsetReadsBackAsSaved()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x00090672);   // family 6 model 0x97: Alder Lake
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();

                Save(control, -50);                                  // -50 mV
                Assert.Equal(unchecked((uint)-50), Read(control, VcoreOffset).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Fact]
        public void OnRaptorLake_AStaticCoreVoltageAndAPositiveOffsetReadBackAsSaved()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000B0671);   // family 6 model 0xB7: Raptor Lake
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 0x1100, Type = TuningConfigDataType.Voltage, CurrentValue = 1250, IsEditable = true }   // 1.250 V
                };
                bool reboot;
                control.SetData(OverClockControlTypes.Voltage, ref save, out reboot);
                Assert.Equal(1250u, Read(control, 0x1100).CurrentValue);

                Save(control, 50);                                   // +50 mV
                Assert.Equal(50u, Read(control, VcoreOffset).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Fact]
        public void OnHaswellE_ANegativeCoreOffsetReadsBackAsSaved()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000306F2);   // family 6 model 0x3F: Haswell-E
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();

                Save(control, -10);                                  // -10/1024 V
                Assert.Equal(unchecked((uint)-10), Read(control, VcoreOffset).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Fact]
        public void OnNovaLake_ACoreOffsetInTheMailboxReadsBackAsItsMillivolts()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x00300F11);   // family 0x12 model 0x01: Nova Lake
            try
            {
                ulong offset = (51UL << 21) | 0x0004CD00UL | (0x11UL << 32) | (1UL << 63);   // +51/1024 V on the IA core
                NativeYccMethodWrapper.WriteMSR(0x150, ref offset);

                List<TuningConfigData> voltages = new List<TuningConfigData>();
                new OverclockBasicControl().GetVoltageConfig(ref voltages);
                Assert.Equal(50u, voltages.First(d => d.ApplicationId == VcoreOffset).CurrentValue);   // +50 mV
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Fact]
        public void OnNovaLake_ASavedNegativeOffsetReadsBackAsSaved()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x00300F11);   // family 0x12 model 0x01: Nova Lake
            try
            {
                OverclockBasicControl control = new OverclockBasicControl();
                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = VcoreOffset, Type = TuningConfigDataType.Voltage, CurrentValue = unchecked((uint)-50), IsEditable = true }   // -50 mV
                };
                control.SetVoltageConfig(ref save);

                List<TuningConfigData> voltages = new List<TuningConfigData>();
                control.GetVoltageConfig(ref voltages);
                Assert.Equal(unchecked((uint)-50), voltages.First(d => d.ApplicationId == VcoreOffset).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }

        [Theory]
        [InlineData(0x000C0662u)]   // family 6 model 0xC6: Arrow Lake
        [InlineData(0x00300F11u)]   // family 0x12 model 0x01: Nova Lake
        public void AnAutoCoreVoltageInTheMailboxReadsAsThe1300Default(uint signature)
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", signature);
            try
            {
                ulong auto = (0x11UL << 32) | (1UL << 63);   // IA core: no voltage, no offset
                NativeYccMethodWrapper.WriteMSR(0x150, ref auto);

                List<TuningConfigData> voltages = new List<TuningConfigData>();
                new OverclockBasicControl().GetVoltageConfig(ref voltages);
                Assert.Equal(1300u, voltages.First(d => d.ApplicationId == 0x1100).CurrentValue);   // saved back, 1300 writes auto
            }
            finally
            {
                Restore(affinity);
            }
        }
    }
}
