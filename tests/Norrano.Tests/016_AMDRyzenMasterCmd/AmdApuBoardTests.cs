using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Norrano.Tests.AmdRyzenMasterCmd
{
    /// <summary>
    /// AMDRyzenMasterCmd's program, in a domain of its own whose Ryzen Master stand-in first loads on the AMD
    /// APU board (one such domain per test run).
    /// </summary>
    public sealed class AmdApuBoard : IDisposable
    {
        readonly BoardDomain domain = new BoardDomain("board-amd-apu.ini");
        public readonly ProgramSteps Program;

        public class ProgramSteps : MarshalByRefObject
        {
            Type program;
            public void Load(string exe) { program = Assembly.LoadFrom(exe).GetType("AMDRyzenMasterCmd.Program"); }
            object Run(string step, params object[] args) { return program.GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); }
            public bool Export(string file) { return (bool)Run("ExportFile4Gfx", file); }
            public bool Import(string file) { return (bool)Run("ImportFile4Gfx", file, false); }
        }

        public AmdApuBoard()
        {
            Program = domain.Create<ProgramSteps>();
            Program.Load(InCopy("AMDRyzenMasterCmd.exe"));
            domain.OnBoard(() => Program.Export(InCopy("loaded.xml")));   // the stand-ins load here, on the AMD board
        }

        public string InCopy(string name) { return domain.InCopy(name); }

        public void Dispose()
        {
            domain.Dispose();
        }
    }

    /// <summary>
    /// The GFX export and import on the AMD APU stand-in board (stubs/board-amd-apu.ini: Picasso, graphics
    /// clock 1400 MHz in 200..2500, SoC voltage 1.1 V in 0.75..1.35). Main takes the vendor from WMI
    /// (ProcessorInterpretor.GetManuature), which Mono lacks, so under Mono it stops at "CPU is
    /// unsupported."; these run the steps Main runs after that check (ExportFile4Gfx, ImportFile4Gfx).
    /// </summary>
    public class AmdApuBoardTests : IClassFixture<AmdApuBoard>
    {
        readonly AmdApuBoard board;
        readonly string file;

        public AmdApuBoardTests(AmdApuBoard board)
        {
            this.board = board;
            file = board.InCopy("gfx.xml");
        }

        /// <summary>Exports; gives the clock and voltage entries.</summary>
        XElement[] Export()
        {
            Assert.True(board.Program.Export(file));
            XElement[] entries = XDocument.Load(file).Root.Elements("TuningConfigData").ToArray();
            Assert.Equal(new[] { "11", "4354" }, entries.Select(e => e.Element("ApplicationId").Value));   // clock, voltage
            return entries;
        }

        static uint Current(XElement entry) { return (uint)entry.Element("CurrentValue"); }

        static string[] Range(XElement entry) { return new[] { "BaseValue", "Increment", "MaximumValue" }.Select(n => entry.Descendants(n).Single().Value).ToArray(); }

        /// <summary>Exports, edits the clock and voltage entries' current values, imports.</summary>
        bool Import(params uint[] clockAndVoltage)
        {
            XElement[] entries = Export();
            entries[0].Element("CurrentValue").Value = clockAndVoltage[0].ToString();
            entries[1].Element("CurrentValue").Value = clockAndVoltage[1].ToString();
            entries[0].Document.Save(file);
            return board.Program.Import(file);
        }

        [Fact]
        public void Export_WritesTheBoardsGraphicsClockAndSocVoltageWithTheirRanges()
        {
            XElement[] entries = Export();
            Assert.Equal(1400u, Current(entries[0]));
            Assert.Equal(new[] { "200", "1", "2500" }, Range(entries[0]));
            Assert.Equal(110000u, Current(entries[1]));   // 1.1 V in tuning units (1/100000)
            Assert.Equal(new[] { "75000", "625", "135000" }, Range(entries[1]));
        }

        [Fact]
        public void TheExportedFile_EditedAndImported_SetsClockAndVoltage_ReadBackByASecondExport()
        {
            try
            {
                Assert.True(Import(1600, 120000));
                XElement[] entries = Export();
                Assert.Equal(1600u, Current(entries[0]));
                Assert.Equal(120000u, Current(entries[1]));
                Assert.False(board.Program.Import(file + ".missing"));
            }
            finally { Assert.True(Import(1400, 110000)); }
        }

        [Fact]
        public void AClockAboveItsExportedRange_IsDroppedFromTheImport_WhichFailsAndChangesNothing()
        {
            Assert.False(Import(2600, 110000));   // the voltage unchanged: an entry equal to its active value is not applied either
            XElement[] entries = Export();
            Assert.Equal(1400u, Current(entries[0]));
            Assert.Equal(110000u, Current(entries[1]));
        }
    }
}
