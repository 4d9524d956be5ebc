namespace Norrano.SystemInformation.FirmwareTable
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Reads the ACPI MCFG table (PCI Express memory-mapped configuration space) through the
    /// Windows firmware table provider, kernel32 GetSystemFirmwareTable('ACPI', 'MCFG'). Its
    /// caller, 038's PciDeviceAddressParser, uses IsExist() and GetBaseAddress(out ulong).
    /// Where the provider can't be reached (no such function in this process), the table counts as
    /// absent and the caller falls back to its own scan of physical memory.
    /// </summary>
    public class ACPIMCFGTable
    {
        /// <summary>
        /// 'ACPI' as the provider signature and 'MCFG' as the table id, both little-endian DWORDs.
        /// </summary>
        private const uint VAL_PROVIDER_ACPI = 0x41435049;
        private const uint VAL_TABLE_MCFG = 0x4746434D;

        /// <summary>
        /// The 36-byte ACPI header and 8 reserved bytes come before the first allocation entry,
        /// whose first 8 bytes are the base address.
        /// </summary>
        private const int VAL_OFFSET_FIRST_BASE_ADDRESS = 44;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint GetSystemFirmwareTable(uint FirmwareTableProviderSignature, uint FirmwareTableID, IntPtr pFirmwareTableBuffer, uint BufferSize);

        public bool IsExist()
        {
            return ReadTable() != null;
        }

        /// <summary>
        /// Base address of the first configuration space allocation; 0 and false without a table.
        /// </summary>
        public bool GetBaseAddress(out ulong pBaseAddress)
        {
            pBaseAddress = 0;
            byte[] table = ReadTable();
            if (table == null || table.Length < VAL_OFFSET_FIRST_BASE_ADDRESS + 8)
            {
                return false;
            }
            pBaseAddress = BitConverter.ToUInt64(table, VAL_OFFSET_FIRST_BASE_ADDRESS);
            return true;
        }

        private static byte[] ReadTable()
        {
            IntPtr buffer = IntPtr.Zero;
            try
            {
                uint size = GetSystemFirmwareTable(VAL_PROVIDER_ACPI, VAL_TABLE_MCFG, IntPtr.Zero, 0);
                if (size == 0)
                {
                    return null;
                }
                buffer = Marshal.AllocHGlobal((int)size);
                if (GetSystemFirmwareTable(VAL_PROVIDER_ACPI, VAL_TABLE_MCFG, buffer, size) != size)
                {
                    return null;
                }
                byte[] table = new byte[size];
                Marshal.Copy(buffer, table, 0, (int)size);
                return table;
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
    }
}
