/*
 * Describes one wanted setup for the LPC bridge decode. It holds a 16-bit mask whose ValueType
 * tells ToBIOSDecodeValue whether MMIO sets or clears the masked bits, plus two 32-bit range
 * values, one for Normal and one for MMIO. The two static builders derive both ranges from the
 * upper 16 bits of a memory address and return null for address 0. Clone and Equals copy and
 * compare all four values.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    using System;

    // Import
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters;
    using Norrano.Win32.YCC.IO;


    public class IntelLPCIoMemPortConfig : IEquatable<IntelLPCIoMemPortConfig>
    {
        public IntelLPCIoMemPortConfig()
        {
            // The default mask is 0, which IntelISABridgeSwitch treats as not configured.
            this.BIOSDecodeEnable = new DecodeBitmaskValue<UInt16>()
            {
                ValueType = DecodeBitmaskValueTypes.Normal,
                Value     = 0x00,
            };

            this.LPCGenericMemoryRange = new DecodeAddressSet();
        }

        public DecodeBitmaskValue<UInt16> BIOSDecodeEnable { get; set; }

        public DecodeAddressSet LPCGenericMemoryRange { get; set; }

        /// <summary>
        /// The nested initializers fill in the objects the constructor just created, so the copy
        /// shares no mask or range object with this instance.
        /// </summary>
        public object Clone()
        {
            return new IntelLPCIoMemPortConfig()
            {
                BIOSDecodeEnable =
                    {
                        ValueType = BIOSDecodeEnable.ValueType,
                        Value     = BIOSDecodeEnable.Value
                    },

                LPCGenericMemoryRange =
                    {
                        Normal    = LPCGenericMemoryRange.Normal,
                        MMIO      = LPCGenericMemoryRange.MMIO,
                    }
            };
        }

        /// <summary>
        /// Example: 0xFD882700 keeps 0xFD88, giving Normal 0xFD880000 and MMIO 0xFD880001, so the
        /// two ranges differ only in bit 0. The mask is fixed at 0x0001 with ReverseBit, so MMIO
        /// clears that bit and Normal sets it.
        /// </summary>
        public static void SIO2E2FTo(uint sourceEcHWMMMIOBaseAddress, out IntelLPCIoMemPortConfig destinationConfig)
        {
            uint sio_base_address = 0;
            IntelLPCIoMemPortConfig newConfig = null;
            destinationConfig = null;
            if (sourceEcHWMMMIOBaseAddress == 0) {
                return;
            }

            sio_base_address = ( sourceEcHWMMMIOBaseAddress >> 16 ) & 0xFFFF;

            // Set order is 2E and 2F
            newConfig = new IntelLPCIoMemPortConfig();
            newConfig.BIOSDecodeEnable.ValueType = DecodeBitmaskValueTypes.ReverseBit;
            newConfig.BIOSDecodeEnable.Value     = 0x0001;
            newConfig.LPCGenericMemoryRange.Normal = (sio_base_address << 16);
            newConfig.LPCGenericMemoryRange.MMIO   = (sio_base_address << 16) + 1;

            destinationConfig = newConfig;
        }

        /// <summary>
        /// Builds the same ranges as SIO2E2FTo. Only the mask differs: it comes from
        /// ToBIOSDecodeEnableBit applied to the full address.
        /// </summary>
        public static void SIO4E4FTo(uint sourceEcHWMMMIOBaseAddress, out IntelLPCIoMemPortConfig destinationConfig)
        {
            uint sio_base_address = 0;
            IntelLPCIoMemPortConfig newConfig = null;
            destinationConfig = null;
            if (sourceEcHWMMMIOBaseAddress == 0) {
                return;
            }

            sio_base_address = ( sourceEcHWMMMIOBaseAddress >> 16 ) & 0xFFFF;

            // Set order is 4E and 4F
            newConfig = new IntelLPCIoMemPortConfig();
            newConfig.BIOSDecodeEnable.ValueType = DecodeBitmaskValueTypes.ReverseBit;
            newConfig.BIOSDecodeEnable.Value     = IntelBIOSDecodeEnableRegisterValue.ToBIOSDecodeEnableBit(sourceEcHWMMMIOBaseAddress);
            newConfig.LPCGenericMemoryRange.Normal = (sio_base_address << 16);
            newConfig.LPCGenericMemoryRange.MMIO   = (sio_base_address << 16) + 1;

            destinationConfig = newConfig;
        }

        /// <summary>
        /// Compares mask type, mask value, Normal range and MMIO range in that order, and the first
        /// difference returns false.
        /// </summary>
        public bool Equals(IntelLPCIoMemPortConfig other)
        {
            bool equals = false;

            if( this.BIOSDecodeEnable.ValueType != other.BIOSDecodeEnable.ValueType ) {
                return equals;
            }

            if( this.BIOSDecodeEnable.Value != other.BIOSDecodeEnable.Value ) {
                return equals;
            }

            if( this.LPCGenericMemoryRange.Normal != other.LPCGenericMemoryRange.Normal ) {
                return equals;
            }

            if( this.LPCGenericMemoryRange.MMIO != other.LPCGenericMemoryRange.MMIO ) {
                return equals;
            }

            // Complete
            return true;
        }
     }

}
