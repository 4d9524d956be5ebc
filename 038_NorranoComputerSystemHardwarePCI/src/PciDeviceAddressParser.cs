/*
 * Works out the base addresses used to build PCI configuration-space addresses: a fixed legacy
 * base with bit 31 set, and a PCI Express memory-mapped base looked up once in the constructor.
 * The constructor first asks the ACPI MCFG table reader for that base. Only if the reader gives
 * zero does it scan physical memory for the ACPI RSDP, follow its RSDT pointer and look through
 * the listed tables for one signed MCFG. The ToConfigAddress methods then OR bus, device, function
 * and offset into the matching base, and return zero when no base is available.
 */
using System;
using Norrano.SystemInformation.FirmwareTable;
using Norrano.Win32.YCC;

// ReSharper disable once CheckNamespace
namespace Norrano.ComputerSystemHardware.PCI
{
    public class PciDeviceAddressParser
    {
        private static PciDeviceAddressParser m_instance;

        public static PciDeviceAddressParser Instance
        {
            // Builds the parser, and so runs both base-address lookups, on the first read only;
            // later reads return that same object, while the public constructor can still make
            // separate instances.
            get { return m_instance ?? (m_instance = new PciDeviceAddressParser()); }
        }

        public PciDeviceAddressParser()
        {
            uint baseAddress4PciE = 0;
            ulong baseAddress4PciEviaMCFG = 0;
            BaseAddress4Pci = VAL_PCI_BASE_ADDRESS;
            BaseAddress4PciE = 0;
            // Stays false unless one of the lookups below yields a nonzero base;
            // ToConfigAddressUInt64 checks this flag before it uses BaseAddress4PciE.
            Status4BaseAddress4PciE = false;

            // The MCFG reader is tried first, and the memory scan runs only when it returns zero,
            // so a nonzero MCFG result is never replaced by the scan's 32-bit result.
            RetrieveBaseAddress4PcieViaMCFG(out baseAddress4PciEviaMCFG);
            if (baseAddress4PciEviaMCFG > 0)
            {
                BaseAddress4PciE = baseAddress4PciEviaMCFG;
                Status4BaseAddress4PciE = true;
            }
            else
            {
                RetrieveBaseAddress4PciE(out baseAddress4PciE);
                if (baseAddress4PciE > 0)
                {
                    BaseAddress4PciE = baseAddress4PciE;
                    Status4BaseAddress4PciE = true;
                }
            }
        }

        /// <summary>
        /// Starts as the legacy base with bit 31 set; setting it to zero makes ToConfigAddress4Pci
        /// return zero.
        /// </summary>
        public uint BaseAddress4Pci { get; set; }

        /// <summary>
        /// The public setter does not change Status4BaseAddress4PciE, so a base set here is used
        /// only if a lookup already succeeded.
        /// </summary>
        public ulong BaseAddress4PciE { get; set; }

        public bool Status4BaseAddress4PciE { get; private set; }

        public UInt32 ToConfigAddress4Pci(UInt32 indexBus, UInt32 indexDevice, UInt32 indexFunction, UInt32 offset)
        {
            UInt32 val = 0;
            if (BaseAddress4Pci == 0)
            {
                return val;
            }
            val = BaseAddress4Pci;
            // Fields are ORed without masking, so callers must keep bus at most 255, device at
            // most 31, function at most 7 and offset at most 255, or the fields overlap. Example:
            // bus 1, device 2, function 3, offset 0x10 give 0x80000000 | 0x10000 | 0x1000 | 0x300
            // | 0x10 = 0x80011310.
            val |= (indexBus << 16 | indexDevice << 11 | indexFunction << 8 | offset);
            return val;
        }

        public UInt32 ToConfigAddressUInt32(UInt32 indexBus, UInt32 indexDevice, UInt32 indexFunction, UInt32 offset)
        {
            UInt32 val = 0;
            UInt64 t = 0;

            t = ToConfigAddressUInt64(indexBus, indexDevice, indexFunction, offset);
            // Convert.ToUInt32 throws OverflowException for values above 0xFFFFFFFF; a missing
            // base passes through as zero.
            val = Convert.ToUInt32(t);
            return val;
        }

        public UInt64 ToConfigAddressUInt64(UInt32 indexBus, UInt32 indexDevice, UInt32 indexFunction, UInt32 offset)
        {
            UInt64 val = 0;
            // Both the constructor's status flag and a nonzero base are required, since the base
            // has a public setter.
            if (Status4BaseAddress4PciE == false)
            {
                return val;
            }
            if (BaseAddress4PciE == 0)
            {
                return val;
            }
            val = BaseAddress4PciE;
            // Each function gets a 4096-byte window, because the function number starts at bit 12,
            // the device at bit 15 and the bus at bit 20. The shifts run in 32 bits before the
            // result is widened. Example: with a base of 0xC0000000, bus 1, device 2, function 3,
            // offset 0x10 give 0xC0000000 | 0x100000 | 0x10000 | 0x3000 | 0x10 = 0xC0113010.
            val |= (indexBus << 20 | indexDevice << 15 | indexFunction << 12 | offset);
            return val;
        }

        private void RetrieveBaseAddress4PcieViaMCFG(out UInt64 pBaseAddress)
        {
            // Zero is the not-found value that the constructor tests.
            pBaseAddress = 0;

            // The reader is created once per parser and kept in the field for later calls.
            if (m_acpiMCFGTableReader == null)
                m_acpiMCFGTableReader = new ACPIMCFGTable();
            
            // When the table is absent, the method returns zero without calling GetBaseAddress.
            if (m_acpiMCFGTableReader.IsExist() == false)
                return;

            m_acpiMCFGTableReader.GetBaseAddress(out pBaseAddress);
        }

        /// <summary>
        /// Follows the ACPI tables by hand through MapMem. It finds the RSDP signature, reads the
        /// RSDT address from it, then checks the table behind each RSDT entry for the MCFG
        /// signature and reads the 32-bit base at offset 44. Any exception sets the result to zero,
        /// and the finally block unmaps any mapping that is still open.
        /// </summary>
        protected void RetrieveBaseAddress4PciE(out UInt32 pBaseAddress)
        {
            UInt32 baseAddressForTraverseDevicesInPciDeviceAddressSpace = VAL_EXTEBDED_BIOS_DATA_AREA_BASE_ADDRESS;
            UInt32 baseAddressForAccess = 0;
            IntPtr pointerForAccess = IntPtr.Zero;
            // Size of the RSDP scan window; the variable is reused for the later 256-byte mappings
            // so that the finally block unmaps with the size that was mapped.
            UInt32 mappingScopeForTraverseDevicesInPciDeviceAddressSpace = 65535;
            Int32 i32NbufferSize = 65535;
            IntPtr handle = IntPtr.Zero;
            bool isGot = false;
            pBaseAddress = 0;
            try
            {
                // Read EBDA. Recognize RSDP
                pointerForAccess = NativeYccMethodWrapper.MapMem(baseAddressForTraverseDevicesInPciDeviceAddressSpace, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                if (pointerForAccess == IntPtr.Zero)
                {
                    return;
                }
                var buffer = new byte[i32NbufferSize];
                System.Runtime.InteropServices.Marshal.Copy(pointerForAccess, buffer, 0, i32NbufferSize);
                // Stops 10 bytes short of the end so that the signature bytes read at i+1 to i+6
                // stay inside the buffer.
                for (int i = 0; i < i32NbufferSize - 10; i++)
                {
                    if (buffer[i] != 'R')
                        continue;
                    if (buffer[i + 1] != 'S')
                        continue;
                    if (buffer[i + 2] != 'D' || buffer[i + 3] != ' ')
                        continue;
                    if (buffer[i + 4] == 'P' && buffer[i + 5] == 'T' && buffer[i + 6] == 'R')
                    {
                        isGot = true;
                        // Bytes 16 to 19 after the signature start hold the RSDT address,
                        // assembled little-endian with the lowest byte at offset 16.
                        baseAddressForAccess |= (UInt32)(buffer[i + 16 + 3] << 24);
                        baseAddressForAccess |= (UInt32)(buffer[i + 16 + 2] << 16);
                        baseAddressForAccess |= (UInt32)(buffer[i + 16 + 1] << 8);
                        baseAddressForAccess |= buffer[i + 16 + 0];
                        break;
                    }
                }
                // The scan window is released before the next mapping, so only one mapping is open
                // at a time; zeroing the pointer keeps finally from unmapping it again.
                NativeYccMethodWrapper.UnMapMem(pointerForAccess, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                pointerForAccess = IntPtr.Zero;
                if (isGot == false)
                {
                    return;
                }
                mappingScopeForTraverseDevicesInPciDeviceAddressSpace = 256;
                pointerForAccess = NativeYccMethodWrapper.MapMem(baseAddressForAccess, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                if (pointerForAccess == IntPtr.Zero)
                {
                    return;
                }
                var buffer_rsdp = new byte[8];
                System.Runtime.InteropServices.Marshal.Copy(pointerForAccess, buffer_rsdp, 0, 8);
                // Bytes 4 to 7 of the RSDT header hold its total length in bytes, little-endian.
                i32NbufferSize = buffer_rsdp[7] << 24 |
                                 buffer_rsdp[6] << 16 |
                                 buffer_rsdp[5] << 8 |
                                 buffer_rsdp[4];

                // Entries follow the 36-byte standard table header, so the bytes after offset 36
                // are copied out before the RSDT mapping is released.
                var buffer_64Bit_Address = new byte[i32NbufferSize - 36];
                // ReSharper disable once PossibleInvalidOperationException
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)(pointerForAccess+36), buffer_64Bit_Address, 0, i32NbufferSize-36);
                NativeYccMethodWrapper.UnMapMem(pointerForAccess, 256);
                pointerForAccess = IntPtr.Zero;
                var buffer_forFourBytes = new byte[4];
                mappingScopeForTraverseDevicesInPciDeviceAddressSpace = 256;
                for (UInt32 i = 0; i < i32NbufferSize; i++)
                {
                    // Each entry is a little-endian 32-bit physical address, and the first 256
                    // bytes of the table it points to are mapped to read the four-byte signature.
                    pointerForAccess = NativeYccMethodWrapper.MapMem(
                        (UInt32)((buffer_64Bit_Address[i * 4 + 3] << 24) |
                                      (buffer_64Bit_Address[i * 4 + 2] << 16) |
                                      (buffer_64Bit_Address[i * 4 + 1] << 8) |
                                      (buffer_64Bit_Address[i * 4 + 0])), mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                    // A failed mapping ends the search with the result still zero.
                    if (pointerForAccess == IntPtr.Zero)
                        break;
                    System.Runtime.InteropServices.Marshal.Copy(pointerForAccess, buffer_forFourBytes, 0, 4);
                    if (buffer_forFourBytes[0] == 'M' &&
                        buffer_forFourBytes[1] == 'C' &&
                        buffer_forFourBytes[2] == 'F' &&
                        buffer_forFourBytes[3] == 'G')
                    {
                        var bufferMmioConfigBaseAddress = new byte[4];
                        // ReSharper disable once PossibleInvalidOperationException
                        System.Runtime.InteropServices.Marshal.Copy((IntPtr)(pointerForAccess+44), bufferMmioConfigBaseAddress, 0, 4);
                        pBaseAddress = (UInt32)((bufferMmioConfigBaseAddress[3] << 24) |
                                                (bufferMmioConfigBaseAddress[2] << 16) |
                                                (bufferMmioConfigBaseAddress[1] << 8) |
                                                bufferMmioConfigBaseAddress[0]);
                        NativeYccMethodWrapper.UnMapMem(pointerForAccess, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                        pointerForAccess = IntPtr.Zero;
                        break;
                    }
                    // Tables with other signatures are unmapped before the next entry, and the
                    // first MCFG found ends the loop.
                    NativeYccMethodWrapper.UnMapMem(pointerForAccess, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                    pointerForAccess = IntPtr.Zero;
                }
                return;
            }
            catch
            {
                // Any exception reports not found, so the constructor leaves the PCIe status
                // false.
                pBaseAddress = 0;
                return;
            }
            finally
            {
                if (pointerForAccess != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pointerForAccess, mappingScopeForTraverseDevicesInPciDeviceAddressSpace);
                }
            }
        }

        // private data members
        private const uint VAL_PCI_BASE_ADDRESS = 0x80000000;
        /// <summary>
        /// Physical address where the RSDP scan window begins.
        /// </summary>
        private const uint VAL_EXTEBDED_BIOS_DATA_AREA_BASE_ADDRESS = 983040;
        /// <summary>
        /// Created on first use in RetrieveBaseAddress4PcieViaMCFG.
        /// </summary>
        private ACPIMCFGTable m_acpiMCFGTableReader = null;
    }
}
