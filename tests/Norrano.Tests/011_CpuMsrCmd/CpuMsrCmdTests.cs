using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.Processor;
using Norrano.Win32.YCC;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.CpuMsrCmd
{
    /// <summary>
    /// CpuMsrCmd's Main, run in this process so that the stand-in board's MSR state it leaves can be
    /// read back: the Coffee Lake processor (0x906ED) of stubs/board.ini, recorded as HardwareAid in the
    /// program's domain.
    /// </summary>
    public class CpuMsrCmdTests
    {
        const uint MSR_TURBO_RATIO_LIMIT = 0x1AD;
        const uint MSR_IA32_PERF_CTL = 0x199;
        static readonly string Bin = Path.GetDirectoryName(typeof(ProcessorInterpretor).Assembly.Location);

        /// <summary>
        /// Works in the program's domain: its console goes to the test's writer, and the processor
        /// is recorded there (Mono keeps a domain's registry writes in memory for a while).
        /// </summary>
        public class ProgramDomain : MarshalByRefObject
        {
            public void Prepare(TextWriter writer)
            {
                Console.SetOut(writer);
                new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // Coffee Lake, as the board
            }

            public void Clear()
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded, saved before the domain goes
                using (RegistryKey record = Registry.LocalMachine.OpenSubKey(RegistryNorranoKeyPath.Get("ThermalConsole", true, "HardwareAid")))
                {
                    record.Flush();
                }
            }
        }

        /// <summary>
        /// Main in a domain of its own, whose entry assembly is CpuMsrCmd.exe (Main changes to that
        /// folder); the native stand-in and so the board state are the process's.
        /// </summary>
        static string Run(params string[] args)
        {
            StringWriter text = new StringWriter();
            AppDomain program = AppDomain.CreateDomain("CpuMsrCmd", null, new AppDomainSetup { ApplicationBase = Bin });
            try
            {
                ProgramDomain domain = (ProgramDomain)program.CreateInstanceFromAndUnwrap(typeof(ProgramDomain).Assembly.Location, typeof(ProgramDomain).FullName);
                domain.Prepare(text);
                try { program.ExecuteAssembly(Path.Combine(Bin, "CpuMsrCmd.exe"), args); }
                finally { domain.Clear(); }
            }
            finally { AppDomain.Unload(program); }
            return text.ToString().Trim();
        }

        static ulong Msr(uint index)
        {
            ulong value;
            Assert.Equal(0u, NativeYccMethodWrapper.ReadMSR(index, out value));
            return value;
        }

        static void OnCoffeeLake(Action job)
        {
            ulong turbo = Msr(MSR_TURBO_RATIO_LIMIT), perfCtl = Msr(MSR_IA32_PERF_CTL);
            IntPtr affinity = Process.GetCurrentProcess().ProcessorAffinity;
            string cwd = Directory.GetCurrentDirectory();
            try { job(); }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turbo);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtl);
                Process.GetCurrentProcess().ProcessorAffinity = affinity;   // the ratio class pins each thread in turn
                Directory.SetCurrentDirectory(cwd);                         // Main changes to its exe's folder
            }
        }

        [Fact]
        public void AllCoresAt40_EveryCoreRatioOfTheTurboLimitAndThePerformanceRequestBecome40_And0GivesTheDefaultsBack()
        {
            OnCoffeeLake(() =>
            {
                Assert.Equal("status: Ok", Run("-a", "40"));
                Assert.Equal(0x2828282828282828UL, Msr(MSR_TURBO_RATIO_LIMIT));   // 8 cores, one byte each
                Assert.Equal(0x28UL, (Msr(MSR_IA32_PERF_CTL) >> 8) & 0xFF);

                Assert.Equal("status: Ok", Run("-a", "0"));   // the firmware's per-core defaults: 49 48 47 47 46 46 46 46
                Assert.Equal(0x2E2E2E2E2F2F3031UL, Msr(MSR_TURBO_RATIO_LIMIT));
            });
        }

        [Fact]
        public void ARatioOutside12To83_FailsAndLeavesTheRatiosAsTheyWere()
        {
            OnCoffeeLake(() =>
            {
                ulong before = Msr(MSR_TURBO_RATIO_LIMIT);
                Assert.Equal("status: failed", Run("-a", "11"));
                Assert.Equal("status: failed", Run("-a", "84"));
                Assert.Equal(before, Msr(MSR_TURBO_RATIO_LIMIT));
            });
        }

        [Fact]
        public void TheExportedCoreRatioList_EditedAndImported_SetsThatCoreRatioOnly()
        {
            string file = Path.Combine(Path.GetTempPath(), "cpu_msr_cmd_ratio_test.xml");
            OnCoffeeLake(() =>
            {
                Assert.Equal("status: Ok", Run("-o", file));
                XDocument list = XDocument.Load(file);
                XElement[] cores = list.Root.Elements("TuningConfigData").ToArray();
                Assert.Equal(8, cores.Length);
                Assert.Equal(new uint[] { 49, 48, 47, 47, 46, 46, 46, 46 }, cores.Select(c => (uint)c.Element("CurrentValue")).ToArray());   // the board's turbo limit

                cores[0].Element("CurrentValue").Value = "45";
                list.Save(file);
                Assert.Equal("status: Ok", Run("-i", file));
                Assert.Equal(0x2E2E2E2E2F2F302DUL, Msr(MSR_TURBO_RATIO_LIMIT));

                Assert.Equal("status: failed", Run("-i", file + ".missing"));
            });
            File.Delete(file);
        }
    }
}
