using System.Linq;
using Norrano.ComputerSystemHardware.Memory;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Mainboard;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's module list from the SPD dump tool: MemorySPDCommand runs bin/spddump.exe (the stand-in,
    /// under Mono), which reads the SPD EEPROMs of the board's DDR4 modules in slots 0 and 2 (8 GiB,
    /// DDR4-3200) over SMBus and writes SPD_Dump.XML beside it.
    /// </summary>
    [Collection("Stand-in board")]
    public class SystemInfoMemoryTests
    {
        [Fact]
        public void GetMemoryInfos_FromTheSpdDump_ListsEachModuleWithItsSizeAndSpeed()
        {
            MemorySPDDumpFile dump = new MemorySPDDumpFile();
            MemoryInfoCollection infos = new MemoryInfoCollection();

            dump.Delete();                  // the list must come from this run of the tool
            try
            {
                new SystemInfoControl().GetMemoryInfos(true, ref infos);
            }
            finally
            {
                dump.Delete();
            }

            Assert.Equal(new[] { "Slot #0 DDR4 8192 MB DDR4-3200 (1600 MHz) SB4-3200-8G 12345678",
                                 "Slot #2 DDR4 8192 MB DDR4-3200 (1600 MHz) SB4-3200-8G 12345679" },
                         infos.Select(m => $"{m.Title} {m.Type} {m.Capacity} {m.MaxFrequency} {m.PartNumber} {m.SerialNumber}"));
        }
    }
}
