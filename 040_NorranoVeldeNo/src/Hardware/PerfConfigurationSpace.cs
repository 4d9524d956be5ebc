namespace Norrano.Hardware.WmiPnpLpc
{
    /// <summary>
    /// PCI configuration addresses (as written to the index port) the Haswell base clock manager
    /// reads: the host bridge's register 0:0.0 0xE4 (bit 18 tested) and register 0x60 of function
    /// 0:22.0 (bits 1:0), the addresses the ICC proxy copy of the manager writes out as numbers.
    /// </summary>
    internal enum PerfConfigurationSpace : uint
    {
        DmiCpuRatio = 0x800000E4,
        PciExpressPowerSavingSetting = 0x8000B060,
    }
}
