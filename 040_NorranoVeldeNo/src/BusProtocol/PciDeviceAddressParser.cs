/*
 * Composes 32-bit PCI configuration addresses from bus, device, function and register offset.
 * ToConfigAddress4Pci gives the port-style form with bit 31 set, and ToConfigAddress4PciE gives a
 * memory-mapped address inside a window that starts at BaseAddress4PciE. No input is masked, so a
 * field wider than its slot spills into the bits of the field next to it. The constructor seeds
 * both base-address properties from the constants, and subclasses may replace them through the
 * protected setters.
 */
using System;

namespace Norrano.VeldeNo.BusProtocol
{
    public class PciDeviceAddressParser
    {
        #region Field
        private const uint VAL_PCI_BASE_ADDRESS = 0x80000000;
        private const uint VAL_PCIE_BASE_ADDRESS = 0xF8000000;
        private const uint VAL_EXTEBDED_BIOS_DATA_AREA_BASE_ADDRESS = 0xF0000;
        #endregion

        #region Property
        public uint BaseAddress4Pci { get; protected set; }
        public uint BaseAddress4PciE { get; protected set; }
        #endregion

        #region Construction

        public PciDeviceAddressParser()
        {
            BaseAddress4Pci = VAL_PCI_BASE_ADDRESS;
            BaseAddress4PciE = VAL_PCIE_BASE_ADDRESS;
        }

        #endregion

        #region Method
        public uint ToConfigAddress4Pci(uint indexBus, uint indexDevice, uint indexFunction, uint offset)
        {
            uint pciConfigValue = 0;

            pciConfigValue = VAL_PCI_BASE_ADDRESS;
            // Bus goes to bit 16 and up, device to bit 11 and function to bit 8. Example: bus 1,
            // device 2, function 0, offset 0x10 gives 0x80000000 | 0x10000 | 0x1000 | 0x10 =
            // 0x80011010. The base comes from the constant, so changing BaseAddress4Pci does not
            // change this result.
            pciConfigValue |= ((indexBus << 16) | (indexDevice << 11) | (indexFunction << 8) | (offset));

            return pciConfigValue;
        }
        
        /// <summary>
        /// Each function gets a 4 KB slice of the window. Example: bus 1, device 0, function 0,
        /// offset 0 gives 0xF8000000 | 0x100000 = 0xF8100000.
        /// </summary>
        public uint ToConfigAddress4PciE(uint indexBus, uint indexDevice, uint indexFunction, uint offset)
        {
            uint pciECfg = 0;

            pciECfg = BaseAddress4PciE;
            pciECfg |= ((indexBus << 20) | (indexDevice << 15) | (indexFunction << 12) | (offset));

            return pciECfg;
        }
        #endregion

        #region Internal
        private void RetrieveRsdpDescriptor(out RSDPDescriptor20 rsdpDescriptor)
        {
            uint mappingAddress = VAL_EXTEBDED_BIOS_DATA_AREA_BASE_ADDRESS;
            ulong virtualAddress = 0;
            ulong mappingRange = 0xFFFF;
            IntPtr retPointer = IntPtr.Zero;

            rsdpDescriptor = null;

            // Maps 0xFFFF bytes starting at 0xF0000 and unmaps them in finally whenever the
            // mapping returned a non-zero address. rsdpDescriptor is null on return, and any
            // exception from the mapping is dropped by the empty catch.
            try
            {
                virtualAddress = Norrano.NativeAPI.NativeYccMethods.MapMemEx(mappingAddress, mappingRange);

                if (0 == virtualAddress)
                    return;
            }
            catch
            {
            }
            finally
            {
                if (0 != virtualAddress)
                {
                    Norrano.NativeAPI.NativeYccMethods.UnMapMemEx(virtualAddress);
                }
            }
        }
        #endregion
    }
}
