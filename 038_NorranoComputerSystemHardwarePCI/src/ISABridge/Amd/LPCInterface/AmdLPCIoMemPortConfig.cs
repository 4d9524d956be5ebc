/*
 * Holds one memory-decode setup for the LPC bridge: an enable mask for register 0x48 and, for each
 * of the two address registers, a Normal and an MMIO value. Two static builders derive a full
 * setup from a single 32-bit base address. Clone and Equals copy and compare all five values.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface
{
    public class AmdLPCIoMemPortConfig : IEquatable <AmdLPCIoMemPortConfig>
    {
        #region constructors
        public AmdLPCIoMemPortConfig ()
        {
            IoMemPortDecodeEnable = 0;
            PCIMemoryStartAddressForLpcTargetCycles = new DecodeAddressSet ();
            ROMAddressRange2 = new DecodeAddressSet ();
        }
        #endregion

        #region properties
        #region PCR_Memory
        public uint IoMemPortDecodeEnable { get; set; }
        public DecodeAddressSet PCIMemoryStartAddressForLpcTargetCycles { get; set; }
        public DecodeAddressSet ROMAddressRange2 { get; set; }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// Uses nested initializers, so the sets created by the new object's constructor are filled
        /// in rather than shared with this object. The copy therefore changes independently of the
        /// original.
        /// </summary>
        public object Clone ()
        {
            return (new AmdLPCIoMemPortConfig (){
                IoMemPortDecodeEnable = IoMemPortDecodeEnable,
                PCIMemoryStartAddressForLpcTargetCycles = { Normal = PCIMemoryStartAddressForLpcTargetCycles.Normal, MMIO = PCIMemoryStartAddressForLpcTargetCycles.MMIO },
                ROMAddressRange2 = { Normal = ROMAddressRange2.Normal, MMIO = ROMAddressRange2.MMIO }
            });
        }

        /// <summary>
        /// Returns null for a zero base. Otherwise the upper byte of the high half forms both
        /// words: for 0xFE0B0000, firstAddress is 0xFE00 and nextAddress is 0xFE01, so the MMIO
        /// start becomes 0xFE01FE00. The Normal start is 0, and both ROM values are 0xFFFFFF00.
        /// </summary>
        public static void SIO2E2FTo (uint sourceEcHWMMMIOBaseAddress
            , out AmdLPCIoMemPortConfig destinationConfig)
        {
            uint firstAddress = 0, nextAddress = 0;

            destinationConfig = null;
            if (sourceEcHWMMMIOBaseAddress == 0) return;

            firstAddress = (sourceEcHWMMMIOBaseAddress >> 16) & 0x0000FF00;
            nextAddress = (sourceEcHWMMMIOBaseAddress >> 16) & 0x0000FF00;
            nextAddress++;

            destinationConfig = new AmdLPCIoMemPortConfig ();
            // 0x20 is the same bit that UpdateRegisterValue4MemoryDecode clears before ORing this
            // mask into register 0x48.
            destinationConfig.IoMemPortDecodeEnable = 32;// 0x20
            destinationConfig.PCIMemoryStartAddressForLpcTargetCycles.Normal = 0;
            destinationConfig.PCIMemoryStartAddressForLpcTargetCycles.MMIO = (nextAddress << 16) + firstAddress;

            destinationConfig.ROMAddressRange2.Normal = 0xFFFFFF00;
            destinationConfig.ROMAddressRange2.MMIO = 0xFFFFFF00;
        }

        /// <summary>
        /// Keeps the whole high half. For 0xFE0B0000: firstAddress 0xFE0B, nextAddress 0xFE0C,
        /// Normal start 0xFE0CFE00, MMIO start 0xFE0CFE0B, ROM Normal 0xFFFFFE00, ROM MMIO
        /// 0xFFFFFE0C. For a base of 0xFFFF0000, nextAddress is 0x10000, and shifting it left by 16
        /// drops it to 0.
        /// </summary>
        public static void SIO4E4FTo (uint sourceEcHWMMMIOBaseAddress
            , out AmdLPCIoMemPortConfig destinationConfig)
        {
            uint firstAddress = 0, nextAddress = 0;
            uint targetRomAreaR1 = 0xFFFF0000;

            destinationConfig = null;
            if (sourceEcHWMMMIOBaseAddress == 0) return;

            firstAddress = (sourceEcHWMMMIOBaseAddress >> 16) & 0x0000FFFF;
            nextAddress = (sourceEcHWMMMIOBaseAddress >> 16) & 0x0000FFFF;
            nextAddress++;

            destinationConfig = new AmdLPCIoMemPortConfig ();
            destinationConfig.IoMemPortDecodeEnable = 32;// 0x20
            destinationConfig.PCIMemoryStartAddressForLpcTargetCycles.Normal = ((nextAddress << 16) + (firstAddress & 0x0000FF00));
            destinationConfig.PCIMemoryStartAddressForLpcTargetCycles.MMIO = (nextAddress << 16) + firstAddress;
            destinationConfig.ROMAddressRange2.Normal = (targetRomAreaR1 + (firstAddress & 0x0000FF00));
            destinationConfig.ROMAddressRange2.MMIO = targetRomAreaR1 + nextAddress;
        }

        /// <summary>
        /// other must not be null; the first value that differs ends the comparison with false.
        /// </summary>
        public bool Equals (AmdLPCIoMemPortConfig other)
        {
            bool retValue = false;

            #region compare all fields
            if (IoMemPortDecodeEnable != other.IoMemPortDecodeEnable) return retValue;
            if (PCIMemoryStartAddressForLpcTargetCycles.Normal != other.PCIMemoryStartAddressForLpcTargetCycles.Normal) return retValue;
            if (PCIMemoryStartAddressForLpcTargetCycles.MMIO != other.PCIMemoryStartAddressForLpcTargetCycles.MMIO) return retValue;
            if (ROMAddressRange2.Normal != other.ROMAddressRange2.Normal) return retValue;
            if (ROMAddressRange2.MMIO != other.ROMAddressRange2.MMIO) return retValue;
            #endregion

            retValue = true;
            return retValue;
        }
        #endregion
    }
}
