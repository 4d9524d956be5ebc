namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// One voltage/frequency override definition of an overclocking mailbox domain (command 0x10
    /// reads it, 0x11 writes it; domain 0 is the cores, 1 the graphics): the maximum overclock
    /// ratio, the voltage target (U12.2.10 volts), the voltage mode (0 adaptive, 1 override) and
    /// the voltage offset (S11.0.10 volts), as the mailbox's data dword holds them.
    /// </summary>
    internal class VolFreqOverrideParameter
    {
        public OC_MAILBOX_COMMAND Command { get; set; }
        public uint DomainId { get; set; }
        public uint MaxOcRatio { get; set; }
        public uint VoltageTarget { get; set; }
        public uint VoltageMode { get; set; }
        public uint VoltageOffset { get; set; }
    }
}
