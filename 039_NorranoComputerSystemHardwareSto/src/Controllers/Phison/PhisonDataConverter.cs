/*
 * Converts raw values from the controller layer into this library's storage types: an interface
 * code into a bus type, a model number into a manufacturer (optionally gated by the firmware
 * revision's format), an unmanaged byte buffer into trimmed ASCII text, and the running OS version
 * into a small integer code. IsCorrectFirmareRevisionFormat is the gate used by two of the
 * ToManufacturer overloads. The private ToStorageBusInterfaceType applies the same length and
 * first-letter rules to infer the bus from a revision. Every member is a stateless static helper.
 */
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison
{
    internal static class PhisonDataConverter
    {
        /// <summary>
        /// The integer is cast straight to the command interface enum, so any value is accepted,
        /// even one with no matching member. Only the two PCIe command interfaces map to PCIe and
        /// SATA_IDE maps to SATA; everything else yields None. RetrieveIdentifyData stores
        /// (int)SATA_IDE in ConnectInterface, so its records come back as SATA here.
        /// </summary>
        public static StorageBusInterfaceTypes ToStorageInterface(int sourceConnectInterface)
        {
            StorageBusInterfaceTypes destinationDeviceInterfaceType = StorageBusInterfaceTypes.None;

            PhisonCommandInterfaceTypes interfaceType = PhisonCommandInterfaceTypes.Unknown;
            interfaceType = (PhisonCommandInterfaceTypes)sourceConnectInterface;
            switch (interfaceType)
            {
                case PhisonCommandInterfaceTypes.PCIe_NVME:
                case PhisonCommandInterfaceTypes.PCIe_SCSI_NVME:
                    destinationDeviceInterfaceType = StorageBusInterfaceTypes.PCIe;
                    break;
                case PhisonCommandInterfaceTypes.SATA_IDE:
                    destinationDeviceInterfaceType = StorageBusInterfaceTypes.SATA;
                    break;
            }
            return destinationDeviceInterfaceType;
        }

        /// <summary>
        /// Applies the Version2 naming rule to the model number alone, with no firmware-revision
        /// check, unlike the other two overloads.
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber)
        {
            return ProductNamingConventionBase
                .CreateInstance(ProductNamingRules.Version2)
                .ToManufacturer(sourceModelNumber);
        }

        /// <summary>
        /// Returns Unknown without consulting the naming rule unless the firmware revision matches
        /// the interface; otherwise the Version2 rule decides from both the model number and the
        /// serial number.
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber, string sourceSerialNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            StorageManufacturers destination = StorageManufacturers.Unknown;
            ProductNamingRules rule = ProductNamingRules.Version2;
            if (!IsCorrectFirmareRevisionFormat(sourceInterfaceType, sourceFirmwareRevision))
                return destination;

            destination = ProductNamingConventionBase
                .CreateInstance(rule)
                .ToManufacturer(sourceModelNumber, sourceSerialNumber);
            return destination;
        }

        /// <summary>
        /// Same firmware gate as the overload above, but the Version2 rule sees only the model
        /// number.
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            StorageManufacturers destination = StorageManufacturers.Unknown;
            ProductNamingRules rule = ProductNamingRules.Version2;
            if(!IsCorrectFirmareRevisionFormat(sourceInterfaceType, sourceFirmwareRevision))
                return destination;

            destination = ProductNamingConventionBase
                .CreateInstance(rule)
                .ToManufacturer(sourceModelNumber);
            return destination;
        }

        /// <summary>
        /// The output is null when the pointer is zero or the size is 0, so callers must handle a
        /// null result as well as an empty string.
        /// </summary>
        public static void ToText(IntPtr unmanagedMemoryBuffer, int unmanagedMemoryBufferSize, out string pNewText)
        {
            pNewText = null;

            byte[] characters = null;

            if (unmanagedMemoryBuffer == IntPtr.Zero || unmanagedMemoryBufferSize == 0)
                return;

            characters = new byte[unmanagedMemoryBufferSize];
            Marshal.Copy(unmanagedMemoryBuffer, characters, 0, unmanagedMemoryBufferSize);

            // Every zero byte is removed, not only trailing padding, so text on either side of an
            // embedded NUL is joined. For example, bytes 'A','B',0,'C',0,0 give "ABC", which is
            // then decoded as ASCII and trimmed of surrounding whitespace.
            byte[] byte10s = characters.Where(x => x != '\0').ToArray();
            pNewText = Encoding.ASCII.GetString(byte10s).Trim();
        }

        /// <summary>
        /// Maps Environment.OSVersion major.minor to the integer code that SecureErase passes to
        /// the native erase call: 4.0→1, 4.10→2, 4.90→3, 5.0→4, 5.1→5, 5.2→6, 6.0→7, 6.1→8, and 6.2
        /// or 6.3→9. Any other pair, such as 6.4 or 11.0, gives 0.
        /// </summary>
        public static int ToWindowsVersion()
        {
            int destination = 0;

            OperatingSystem os = Environment.OSVersion;
            switch (os.Version.Major)
            {
                case 4:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            destination = 1;
                            break;
                        case 10:
                            destination = 2;
                            break;
                        case 90:
                            destination = 3;
                            break;
                    }
                    break;

                case 5:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            destination = 4;
                            break;
                        case 1:
                            destination = 5;
                            break;
                        case 2:
                            destination = 6;
                            break;
                    }
                    break;

                case 6:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            destination = 7;
                            break;
                        case 1:
                            destination = 8;
                            break;
                        case 2:
                        case 3:
                            destination = 9;
                            break;
                    }
                    break;
                // Major version 10 returns 9 for every minor value, the same code as 6.2 and 6.3.
                case 10:
                    switch (os.Version.Minor)
                    {
                        default:
                            destination = 9;
                            break;
                    }
                    break;
            }
            return destination;
        }

        /// <summary>
        /// True only for a non-blank revision of exactly 8 characters whose first character matches
        /// the bus, case-sensitively: 'S' for SATA and 'E' for PCIe. Every other bus type gives
        /// false. For example, "S1234567" passes for SATA but fails for PCIe, and "S123456" fails
        /// on length alone.
        /// </summary>
        public static bool IsCorrectFirmareRevisionFormat(StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmareRevision)
        {
            bool returnResult = false;

            if (string.IsNullOrEmpty(sourceFirmareRevision) || string.IsNullOrWhiteSpace(sourceFirmareRevision))
                return returnResult;

            if (sourceFirmareRevision.Length != 8)
                return returnResult;

            switch (sourceInterfaceType)
            {
                case StorageBusInterfaceTypes.SATA:
                    // IndexOf(...) == 0 acts as a starts-with test, so a revision that contains
                    // the letter only later in the string still fails.
                    returnResult = sourceFirmareRevision.IndexOf("S", StringComparison.InvariantCulture) == 0;
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    returnResult = sourceFirmareRevision.IndexOf("E", StringComparison.InvariantCulture) == 0;
                    break;

                default:
                    returnResult = false;
                    break;
            }

            return returnResult;
        }

        /// <summary>
        /// Works in the opposite direction to the check above: it infers the bus from the
        /// revision's first character under the same blank and length rules. It returns None when
        /// neither 'S' nor 'E' leads.
        /// </summary>
        static StorageBusInterfaceTypes ToStorageBusInterfaceType(string sourceFirmareRevision)
        {
            StorageBusInterfaceTypes storageBusInterfaceType = StorageBusInterfaceTypes.None;

            if (string.IsNullOrEmpty(sourceFirmareRevision) || string.IsNullOrWhiteSpace(sourceFirmareRevision))
                return storageBusInterfaceType;

            if (sourceFirmareRevision.Length != 8)
                return storageBusInterfaceType;

            if (sourceFirmareRevision.IndexOf("S", StringComparison.InvariantCulture) == 0)
                storageBusInterfaceType = StorageBusInterfaceTypes.SATA;
            else if (sourceFirmareRevision.IndexOf("E", StringComparison.InvariantCulture) == 0)
                storageBusInterfaceType = StorageBusInterfaceTypes.PCIe;

            return storageBusInterfaceType;
        }
    }
}
