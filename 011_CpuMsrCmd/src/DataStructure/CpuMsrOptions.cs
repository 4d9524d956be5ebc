/*
 * Holds the command-line options for reading or writing one CPU MSR. The access can be pinned to
 * one logical processor, and the offset and value are given as hex text.
 */
using System;
using CommandLine;


namespace CpuMsrCmd.DataStructure
{
    class CpuMsrOptions
    {
        public CpuMsrOptions()
        {
            Read = false;
            Write = false;
            // -1 means no pinning. Empty Offset and Value count as missing, which makes the run
            // fail.
            ThreadIndex = -1;
            Offset = string.Empty;
            Value = string.Empty;
        }

        [Option('r', "Read", HelpText = "read CPU MSR")]
        public bool Read { get; set; }

        [Option('w', "Write", HelpText = "write CPU MSR")]
        public bool Write { get; set; }

        [Option('t', "ThreadIndex", HelpText = "CPU Thread Index")]
        public int ThreadIndex { get; set; }

        [Option('e', "Offset", HelpText = "CPU MSR offset")]
        public string Offset { get; set; }

        [Option('v', "Value", HelpText = "CPU MSR value")]
        public string Value { get; set; }
    }
}
