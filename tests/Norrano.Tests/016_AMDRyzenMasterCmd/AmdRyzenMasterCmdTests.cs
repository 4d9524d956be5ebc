using System.Diagnostics;
using System.IO;
using Norrano.Processor;
using Xunit;

namespace Norrano.Tests.AmdRyzenMasterCmd
{
    public class AmdRyzenMasterCmdTests
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(ProcessorInterpretor).Assembly.Location);

        [Fact]
        public void OnTheIntelStandInBoardTheExportIsRefusedAndNoFileWritten()
        {
            string output = Path.Combine(Path.GetTempPath(), "amd_ryzen_master_cmd_output.xml");
            File.WriteAllText(output, "old");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "AMDRyzenMasterCmd.exe") + "\" --Type 2 --OutputFile \"" + output + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process program = Process.Start(start))
            {
                string text = program.StandardOutput.ReadToEnd();
                Assert.True(program.WaitForExit(30000));
                Assert.Equal("CPU is unsupported.\nstatus: failed\n", text.Replace("\r", ""));
            }
            // The vendor check comes before the export, which would delete an old file first.
            Assert.Equal("old", File.ReadAllText(output));
            File.Delete(output);
        }
    }
}
