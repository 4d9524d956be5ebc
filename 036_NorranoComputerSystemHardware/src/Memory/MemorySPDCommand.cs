using System.Collections.Generic;
using System.IO;
using Norrano.SystemManagement;

namespace Norrano.ComputerSystemHardware.Memory
{
    /// <summary>
    /// Runs the bundled SPD dump tool (spddump.exe beside the program, as 001 launches it) and
    /// reads the module list it writes, SPD_Dump.XML, through MemorySPDDumpFile, as CPUDumpCommand
    /// runs cpudump.exe. Used by DDR4ExtremeMemoryProfileBySPDDumpExe and 045's SystemInfoControl.
    /// </summary>
    public class MemorySPDCommand
    {
        private const string STR_EXE_DUMP = @"spddump.exe";

        /// <summary>
        /// The tool is given 10 seconds, as cpudump.exe is.
        /// </summary>
        private const int VAL_TIMEOUT_MILLISECONDS = 10000;

        public MemorySPDCommand()
        {
            this.ExeFilePath = Path.Combine(new WorkingDirectory(true).ExeDirectory, STR_EXE_DUMP);
        }

        public string ExeFilePath { get; set; }

        /// <summary>
        /// Clears the list, then fills it with the modules the tool wrote; it stays empty when the
        /// tool is missing, runs past its time or writes nothing.
        /// </summary>
        public void GetInfo(ref List<MemorySPDInfo> pMemorySpdInfos)
        {
            AppProcess spdDumpProcess = null;

            if (pMemorySpdInfos == null)
            {
                return;
            }
            if (pMemorySpdInfos.Count > 0)
            {
                pMemorySpdInfos.Clear();
            }

            spdDumpProcess = new AppProcess();
            spdDumpProcess.Initialize(this.ExeFilePath);
            if (spdDumpProcess.Exists == false)
            {
                return;
            }
            if (spdDumpProcess.Start(true, false, VAL_TIMEOUT_MILLISECONDS) == false)
            {
                return;
            }

            new MemorySPDDumpFile().Read(ref pMemorySpdInfos);
        }
    }
}
