/*
 * Holds the command-line options for three modes: export current CPU ratio settings to a file,
 * apply settings from a file, or set one ratio on every core.
 */
using System.Linq;
using CommandLine;


namespace CpuMsrCmd.DataStructure
{
    class CpuMsrFileOptions
    {
        public CpuMsrFileOptions()
        {
            OutputFile = string.Empty;
            InputFile = string.Empty;
            // -1 marks the all-core ratio as not given. Zero and above select the all-core mode.
            SetupAllCore = -1;
        }

        [Option('o', "OutputFile", HelpText = "Exports CPU Ratio settings to the specified file.")]
        public string OutputFile { get; set; }

        [Option('i', "InputFile", HelpText = "Setup CPU Ratio settings from the specified file.")]
        public string InputFile { get; set; }

        [Option('a', "SetupAllCore", HelpText = "Setup CPU all core Ratio from command line.")]
        public int SetupAllCore { get; set; }
    }
}
