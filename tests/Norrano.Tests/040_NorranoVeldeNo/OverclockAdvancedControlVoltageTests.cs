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
    /// The CPU core voltage through OverclockAdvancedControl and the Comet Lake voltage class, over the
    /// stand-in board's overclocking mailbox (stubs/board.ini [ocmailbox_vf]: the IA core's override dword,
    /// adaptive target 0x4CD = 1.200 V).
    /// </summary>
    [Collection("Stand-in board")]
    public class OverclockAdvancedControlVoltageTests
    {
        const uint MSR_OC_MAILBOX = 0x150;
        const int Vcore = 0x1100;

        internal static TuningConfigData Read(OverclockAdvancedControl control, int applicationId)
        {
            List<TuningConfigData> voltages = new List<TuningConfigData>();
            control.GetData(OverClockControlTypes.Voltage, ref voltages);
            return voltages.Single(d => d.ApplicationId == applicationId);
        }

        // Puts the IA core's override dword back to the board's target, the process back on its
        // processors, and records no processor.
        internal static void Restore(IntPtr affinity)
        {
            ulong initial = 0x0004CD00UL | (0x11UL << 32) | (1UL << 63);
            NativeYccMethodWrapper.WriteMSR(MSR_OC_MAILBOX, ref initial);
            Process.GetCurrentProcess().ProcessorAffinity = affinity;
            new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded
        }

        [Fact]
        public void TheCoreVoltageTargetIsReadFromTheMailbox_AndWrittenBackAsATargetInItsField()
        {
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            new HardwareAid().WriteProcessor("Intel", 0x000A0655);   // family 6 model 0xA5: Comet Lake
            try
            {
                OverclockAdvancedControl control = new OverclockAdvancedControl();
                Assert.Equal(1229u, Read(control, Vcore).CurrentValue);        // 0x4CD / 1024 V
                Assert.Equal(0x80000002u, Read(control, 0x8110).CurrentValue); // the mode item: a target (static), no offset

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = Vcore, Type = TuningConfigDataType.Voltage, CurrentValue = 1280, IsEditable = true }   // 1.250 V
                };
                bool reboot;
                control.SetData(OverClockControlTypes.Voltage, ref save, out reboot);

                ulong answer = (0x10UL << 32) | (1UL << 63);     // read the IA core's override dword
                NativeYccMethodWrapper.WriteMSR(MSR_OC_MAILBOX, ref answer);
                NativeYccMethodWrapper.ReadMSR(MSR_OC_MAILBOX, out answer);
                Assert.Equal(0x150000UL, answer & 0xFFFFFF00);        // target mode bit 20, 1280 in bits 18:8 (the ratio byte is kept)
                Assert.Equal(1280u, Read(control, Vcore).CurrentValue);
            }
            finally
            {
                Restore(affinity);
            }
        }
    }
}
