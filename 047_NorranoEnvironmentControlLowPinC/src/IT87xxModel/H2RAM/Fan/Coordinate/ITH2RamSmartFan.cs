using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate
{
    /// <summary>
    /// The single-curve H2RAM smart fan of the secondary (0x4E/0x4F) chip, as the finders build it:
    /// the chip model, the environment controller's base address, the H2RAM window (its base
    /// address register value, with the smart-fan block at function offset 0x0900) and the version.
    /// Written from its callers (IT8XXXFinder, IT8XXXFinderEx, IT87XXFinder), which only build it.
    /// </summary>
    public class ITH2RamSmartFan : ITH2RamBase
    {
        protected const int EC_SPACE_OFFSET_BASE = 0x0900;

        public ITH2RamSmartFan(ChipModels chip, UInt16 baseAddress, uint h2ramAddressBits, byte version)
        {
            this.ChipModel = chip;
            this.Version = version;
            this.ECAddressMap.BaseAddress = baseAddress;

            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            this.IsSupported = (h2ramAddressBits != 0);
        }
    }
}
