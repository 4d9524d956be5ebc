using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// Hardware-change detection of the overclock back-end on the stand-in Intel board: after the
    /// board is recorded (HKLM\SOFTWARE\NORRANO\VeldeNo\Verification) nothing differs; a recorded
    /// processor signature or BIOS version that no longer matches is reported as that change.
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class HardwareChangeTests
    {
        const string Key = @"SOFTWARE\NORRANO\VeldeNo\Verification";

        // Internal to 040; OverclockControl hands it the processor it identified (its signature
        // comes from CPUID there: 0x906EA is the stand-in's Coffee Lake).
        static object Create(out Type t)
        {
            t = typeof(global::Norrano.VeldeNo.Diagnostics.HadwareChangeStatus).Assembly
                .GetType("Norrano.VeldeNo.Diagnostics.IntelHardwareAid", true);
            global::Norrano.Processor.GenericCPU cpu = new global::Norrano.Processor.GenericCPU();
            cpu.ProcessorSignature = 0x000906EA;
            return Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { cpu, null }, null);
        }

        static T Call<T>(Type t, object aid, string name)
        {
            return (T)t.GetMethod(name).Invoke(aid, null);
        }

        [Fact]
        public void ARecordedBoardIsUnchanged_AnotherProcessorOrBiosIsReportedAsThatChange()
        {
            Type t;
            object aid = Create(out t);
            t.GetMethod("CreateHardwareRegInfo").Invoke(aid, null);
            Assert.True(Call<bool>(t, aid, "IsHardwareRegInfoExist"));
            Assert.False(Call<bool>(t, aid, "IsHardwareDifferent"));

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key, true))
            {
                int signature = (int)key.GetValue("ProcessorSignature");
                string bios = (string)key.GetValue("MotherboardBiosVersion");
                try
                {
                    key.SetValue("MotherboardBiosVersion", bios + "x");
                    Assert.True(Call<bool>(t, aid, "IsHardwareDifferent"));
                    Assert.Equal("HwChange_BiosVersion", t.GetProperty("ChangeStatus").GetValue(aid).ToString());

                    key.SetValue("ProcessorSignature", signature + 1, RegistryValueKind.DWord);
                    Assert.True(Call<bool>(t, aid, "IsProcessorDifferent"));
                    Assert.True(Call<bool>(t, aid, "IsHardwareDifferent"));
                    Assert.Equal("HwChange_Processor", t.GetProperty("ChangeStatus").GetValue(aid).ToString());
                }
                finally
                {
                    key.SetValue("ProcessorSignature", signature, RegistryValueKind.DWord);
                    key.SetValue("MotherboardBiosVersion", bios);
                }
            }
        }
    }
}
