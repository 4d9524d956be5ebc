/*
 * Declares the command-line options that Main parses: the overclock control type, plus an output
 * path for exporting settings or an input path for importing them. When both paths are given, the
 * export path is used.
 */
using CommandLine;
using Norrano.VeldeNo.Common.Overclock;
using System;
using System.Linq;

namespace AMDRyzenMasterCmd.DataStructure
{
    class RyzenMasterOptions
    {
        [Option('t', "Type", HelpText = "Control Type of OverClock")]
        public OverClockControlTypes Type { get; set; }

        [Option('o', "OutputFile", HelpText = "Exports CPU settings to the specified file.")]
        public string OutputFile { get; set; }

        [Option('i', "InputFile", HelpText = "Setup CPU settings from the specified file.")]
        public string InputFile { get; set; }
    }
}
