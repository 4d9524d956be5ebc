namespace Norrano.ComputerSystemHardware.Memory
{
    /// <summary>
    /// What a memory module's register probe found, kept so the hardware is probed once: whether
    /// the probe has run and whether the SPD write protection is on. Used by
    /// DDR5ExtremeMemoryProfile and IDDRPmIC.
    /// </summary>
    public class MemoryRegisterConfig
    {
        public bool HasChecked { get; set; }

        public bool IsWriteProtection { get; set; }
    }
}
