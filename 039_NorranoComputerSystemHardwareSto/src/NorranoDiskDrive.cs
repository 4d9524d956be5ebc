/*
 * Adapts a drive that sits behind a Phison controller to the GenericDiskDrive operations: reading
 * SMART attributes and endurance, secure erase, and writing firmware. Each public method first
 * branches on BusInterface to a SATA or PCIe helper. That helper then casts
 * IdentifyDeviceData.ControllerID to PhisonControllerChipModels and calls the matching Phison
 * command, where a return code of 0 means success. Unknown interfaces and unlisted controllers end
 * in false rather than an exception. On SATA, SMART is read as a raw buffer, sliced into 12-byte
 * records and decoded per controller model; on PCIe it arrives as a STANDARD_SMART structure.
 */
using System.IO;
using System.Collections.Generic; /* for List<T> */
using System.Diagnostics; /* for Stopwatch */

using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;


namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Represent a NORRANO specific storage device which controlled by Phison controller.
    /// </summary>
    public class NorranoDiskDrive : GenericDiskDrive
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="NorranoDiskDrive"/> class.
        /// </summary>
        /// <param name="identifyDeviceData">The data gets from Identify Device API on Windows operating system.</param>
        public NorranoDiskDrive(CommonIdentifyData identifyDeviceData)
            : base(identifyDeviceData)
        {
            // The manufacturer is derived from the model number string instead of being taken from
            // a dedicated identify field.
            this.Manufacturer = PhisonDataConverter.ToManufacturer(identifyDeviceData.ModelNumber);

            // Sets the sensor count by bus: none for SATA and one for PCIe; any other interface
            // keeps whatever value the base constructor left.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    this.TemperatureSensorCount = 0;
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    this.TemperatureSensorCount = 1;
                    break;
            }
        }

        /// <summary>
        /// Reads the current SMART attributes on the device.
        /// </summary>
        /// <param name="pCurrentSmartAttributes">A collection of <see cref="SmartAttribute"/> that represent each SMART attribute.</param>
        /// <returns>True if function success, otherwise value is false.</returns>
        public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            // Every public operation starts from false and only turns true when the chosen helper
            // reports success, so an unhandled case needs no extra code.
            bool pSuccessful = false;

            // A null list cannot be filled through the ref parameter, so the call fails at once
            // instead of creating a list for the caller.
            if (pCurrentSmartAttributes == null)
            {
                return pSuccessful;
            }

            // Clearing first means the caller only ever gets attributes from this read, never
            // leftovers from an earlier call; on failure the list is left empty.
            if (pCurrentSmartAttributes.Count > 0)
            {
                pCurrentSmartAttributes.Clear();
            }

            // Unlike ReadEndurance, SecureErase and WriteFirmware, this method does not check
            // IsSupported before dispatching on the bus type.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    pSuccessful = this.ReadSmartOnSATA(this.IdentifyDeviceData, ref pCurrentSmartAttributes);
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    pSuccessful = this.ReadSmartOnPCIe(this.IdentifyDeviceData, ref pCurrentSmartAttributes);
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        /// <summary>
        /// Reads the current endurance (also called "wear leveling") on the device.
        /// </summary>
        /// <param name="pCurrentEndurance">A floating point value represent the current endurance.</param>
        /// <returns>True if function success, otherwise value is false.</returns>
        /// <remarks>
        /// The value stands for solid state drive lifetime. The value ranges from 0 to 100. 
        /// 100 means brand new, 0 means this solid state drive should be update ASAP.
        /// </remarks>
        public override bool ReadEndurance(out float pCurrentEndurance)
        {
            bool pSuccessful = false;
            // The out value is set before any early return so the caller sees 0 whenever the read
            // fails.
            pCurrentEndurance = 0f;

            // Unsupported drives are rejected before any device command is issued.
            if (this.IsSupported == false)
            {
                return pSuccessful;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    pSuccessful = this.ReadEnduranceOnSATA(this.IdentifyDeviceData, out pCurrentEndurance);
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    pSuccessful = this.ReadEnduranceOnPCIe(this.IdentifyDeviceData, out pCurrentEndurance);
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        /// <summary>
        /// Securely erases the device.
        /// </summary>
        /// <returns>True if function success, otherwise value is false.</returns>
        public override bool SecureErase()
        {
            bool pSuccessful = false;

            // Erase commands are only sent to drives that IsSupported accepts; everything else
            // returns false without touching the device.
            if (this.IsSupported == false)
            {
                return pSuccessful;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    pSuccessful = this.SecureEraseOnSATA(this.IdentifyDeviceData);
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    pSuccessful = this.SecureEraseOnPCIe(this.IdentifyDeviceData);
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        /// <summary>
        /// Writes new firmware to drive.
        /// </summary>
        /// <param name="newFirmwareBinaryFilePath">A string represents the file path of new firmware binary data.</param>
        /// <returns>True if function success, otherwise value is false.</returns>
        public override bool WriteFirmware(string newFirmwareBinaryFilePath)
        {
            bool pSuccessful = false;

            if (this.IsSupported == false)
            {
                return pSuccessful;
            }

            // The path is checked before dispatch so that neither the SATA nor the PCIe firmware
            // command is handed a file that does not exist.
            if (File.Exists(newFirmwareBinaryFilePath) == false)
            {
                return pSuccessful;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    pSuccessful = this.WriteFirmwareOnSATA(this.IdentifyDeviceData, newFirmwareBinaryFilePath);
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    pSuccessful = this.WriteFirmwareOnPCIe(this.IdentifyDeviceData, newFirmwareBinaryFilePath);
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        private bool InitMemberVariable4Phison(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            bool pSuccessful = false;

            /* Storage interface type */
            StorageBusInterfaceTypes temp_StorageBusInterfaceType = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            // The interface type is worked out from the identify data's ConnectInterface field and
            // handed back through the out parameter only when the converter recognises it.
            temp_StorageBusInterfaceType = PhisonDataConverter.ToStorageInterface(this.m_identifyDeviceData.ConnectInterface);

            if (temp_StorageBusInterfaceType == StorageBusInterfaceTypes.None)
            {
                return pSuccessful;
            }

            destinationStorageInterface = temp_StorageBusInterfaceType;

            return pSuccessful;
        }

        /// <summary>
        /// Reads the raw attribute records first, then decodes them with the table for this
        /// controller model; success requires at least one decoded SmartAttribute.
        /// </summary>
        private bool ReadSmartOnSATA(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool pSuccessful = false;

            List<DriveAttributeValue> pCurrentDriveAttributeValues = new List<DriveAttributeValue>();

            pSuccessful = this.ReadDriveAttributeValueOnSATA(identifyDeviceData, ref pCurrentDriveAttributeValues);

            if (!pSuccessful)
            {
                return pSuccessful;
            }

            // A successful native read that yields no records counts as failure, because there is
            // nothing to decode.
            if (pCurrentDriveAttributeValues.Count == 0)
            {
                return pSuccessful;
            }

            // The decoder needs the controller model because how attributes are interpreted
            // depends on the chip.
            PhisonSataSmartDecode.To(
                (PhisonControllerChipModels)identifyDeviceData.ControllerID,
                pCurrentDriveAttributeValues,
                ref pCurrentSmartAttributes);

            // Success here depends on the decoded list, not on the raw read, so a decoder that
            // recognises no attribute makes the call fail.
            pSuccessful = pCurrentSmartAttributes.Count > 0;

            return pSuccessful;
        }

        /// <summary>
        /// Copies the native SMART data into a managed array and splits it into fixed 12-byte
        /// attribute records that follow a 2-byte leading field.
        /// </summary>
        private bool ReadDriveAttributeValueOnSATA(CommonIdentifyData identifyDeviceData, ref List<DriveAttributeValue> pCurrentDriveAttributeValues)
        {
            bool pSuccessful = false;
            byte physicalDriveNumber = 0;

            /* int pointer */
            System.IntPtr dataBuffer = System.IntPtr.Zero;
            byte[] smartData = null;
            // The same length sizes the unmanaged buffer, the managed array and the Marshal.Copy
            // count, so all three stay in step.
            int size = VAL_MAXIMUM_LENGTH_STRINGBUILDER;

            /* SMART attribute */
            byte[] tempBuffer = null;
            // Each attribute record occupies 12 bytes, which is also the size of the tempBuffer
            // passed to the struct converter.
            int size_IDENTIFY_SMART_ATTRIBUTE = 12;

            /* for loop */
            int loop_Times = 0;
            int startOffset = 0;
            int dataOffset = 0;

            /* for performance benchmark */
            Stopwatch benchmarkStopWathc = null;

            if (pCurrentDriveAttributeValues == null)
            {
                return pSuccessful;
            }

            if (pCurrentDriveAttributeValues.Count > 0)
            {
                pCurrentDriveAttributeValues.Clear();
            }

            // The native SATA call takes the drive number as a byte, so PhysicalAddress is
            // narrowed here.
            physicalDriveNumber = (byte)identifyDeviceData.PhysicalAddress;

            smartData = new byte[size];

            // Unmanaged memory is allocated because the native call writes into a raw pointer; the
            // finally block below frees it on every path after this point.
            dataBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            if (dataBuffer == System.IntPtr.Zero)
            {
                return pSuccessful;
            }

            try
            {
                benchmarkStopWathc = Stopwatch.StartNew();
                // The elapsed time of the native read is measured and printed to the console for
                // each call.
                pSuccessful = PhisonSataNativeMethods.ReadSmartData(physicalDriveNumber, true, dataBuffer);
                benchmarkStopWathc.Stop();
                System.Console.WriteLine("ReadSmartData is spent {0} ms", benchmarkStopWathc.ElapsedMilliseconds);

                // The whole buffer is copied back before parsing, so smartData must be at least 2
                // + 42 * 12 = 506 bytes for the indexing below.
                System.Runtime.InteropServices.Marshal.Copy(dataBuffer, smartData, 0, size);

                /* remove first element -- first element is version field, it always 01 00. */
                loop_Times = 510 / size_IDENTIFY_SMART_ATTRIBUTE; /* default is 42 */
                // One 12-byte scratch array is reused for every record; each record is handed to
                // Byte_To_Struct in turn before the next one overwrites the scratch bytes.
                tempBuffer = new byte[12];
                // Worked offsets: i = 0 starts at byte 2, i = 1 at byte 14, and the last record, i
                // = 41, covers bytes 494 to 505.
                for (int i = 0; i < loop_Times; i++)
                {
                    /* 2 + (i*12) */
                    startOffset = 2; /* fixed */
                    if (i > 0)
                    {
                        startOffset = 2 + (i * 12);
                    }


                    // A zero first byte in a record marks the end of the populated entries, so
                    // parsing stops at the first empty slot instead of reading all 42.
                    if (smartData[startOffset] == 0)
                    {
                        break;
                    }

                    for (int d = 0; d < size_IDENTIFY_SMART_ATTRIBUTE; d++)
                    {
                        dataOffset = startOffset + d;
                        tempBuffer[d] = smartData[dataOffset];
                    }

                    // The 12 bytes are reinterpreted as a DriveAttributeValue structure, so the
                    // field layout of that struct must match the record layout.
                    DriveAttributeValue attributeValue = CommonStructConverter.Byte_To_Struct<DriveAttributeValue>(ref tempBuffer);

                    pCurrentDriveAttributeValues.Add(attributeValue);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions during copying or parsing are written to the console and turned into
                // a false result; records added before the failure stay in the list.
                System.Console.WriteLine(ex);
                pSuccessful = false;
            }
            finally
            {
                // The pointer is known to be non-zero here because a zero allocation returned
                // earlier; freeing in finally releases the buffer even after an exception.
                if (dataBuffer != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(dataBuffer);
                }
            }

            return pSuccessful;
        }

        private bool ReadEnduranceOnSATA(CommonIdentifyData identifyDeviceData, out float pCurrentEndurance)
        {
            bool pSuccessful = false;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;

            pCurrentEndurance = 0f;

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            // SATA endurance is only queried for the PS3107, PS3108, PS3110 and PS3111 models; any
            // other model returns false with endurance left at 0.
            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                    // The command reports success with a return code of 0 and writes the endurance
                    // value straight into the out parameter.
                    pSuccessful = PhisonSataCommand.ReadEndurance(identifyDeviceData.PhysicalAddress, out pCurrentEndurance) == 0;
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        private bool SecureEraseOnSATA(CommonIdentifyData identifyDeviceData)
        {
            bool pSuccessful = false;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                    // The erase command needs the controller type as well as the drive address, so
                    // the chip model is converted with PhisonSataConverter first; only the four
                    // listed models are sent the command.
                    pSuccessful = PhisonSataCommand.SecureErase(identifyDeviceData.PhysicalAddress, PhisonSataConverter.ToControllerType(controllerChipModel)) == 0;
                    break;
                default:
                    pSuccessful = false;
                    break;
            }

            return pSuccessful;
        }

        private bool WriteFirmwareOnSATA(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            // Unlike the other SATA helpers, this one does not check the controller model and
            // passes the full identify data to the command, which returns 0 on success.
            return PhisonSataCommand.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath) == 0;
        }

        /// <summary>
        /// Queries feature support (Trim, NCQ, SMART, AHCI) and two counters (power-on hours and
        /// average erase), printing each to the console; the return values of the two counter reads
        /// are not checked, so a failed read prints 0.
        /// </summary>
        private void TestInfoFunctionOnSATA(CommonIdentifyData identifyDeviceData)
        {
            bool enable = false;
            int hourValue = 0;
            int averageValue = 0;

            /* Trim support */
            enable = PhisonSataCommand.IsTrimSupport(identifyDeviceData.PhysicalAddress);
            System.Console.WriteLine("Trim support = {0}", enable.ToString());

            /* NCQ support */
            enable = PhisonSataCommand.IsNCQSupport(identifyDeviceData.PhysicalAddress);
            System.Console.WriteLine("NCQ support = {0}", enable.ToString());

            /* SMART support */
            enable = PhisonSataCommand.IsSMARTSupport(identifyDeviceData.PhysicalAddress);
            System.Console.WriteLine("SMART support = {0}", enable.ToString());

            /* AHCI support */
            enable = PhisonSataCommand.IsAhciSupport(identifyDeviceData.PhysicalAddress);
            System.Console.WriteLine("AHCI support = {0}", enable.ToString());

            /* Power on hour */
            PhisonSataCommand.ReadPowerOnHour(identifyDeviceData.PhysicalAddress, out hourValue);
            System.Console.WriteLine("Power On Hour = {0}", hourValue);

            /* Average Erase */
            PhisonSataCommand.ReadAverageErase(identifyDeviceData.PhysicalAddress, out averageValue);
            System.Console.WriteLine("Average Erase = {0}", averageValue);
        }

        /// <summary>
        /// PS5008 and PS5012 each have their own command class, but both fill the same
        /// STANDARD_SMART structure, which is then converted into the caller's list.
        /// </summary>
        private bool ReadSmartOnPCIe(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool pSuccessful = false;
            int result = 0;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;
            STANDARD_SMART smartInfo = new STANDARD_SMART();

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS5008:
                    result = PhisonPCIeCommandE8.ReadSmartAttribute(identifyDeviceData, ref smartInfo);
                    break;
                case PhisonControllerChipModels.PS5012:
                    result = PhisonPCIeCommandE12.ReadSmartAttribute(identifyDeviceData, ref smartInfo);
                    break;
                case PhisonControllerChipModels.Unknown:
                default:
                    // Unknown controllers get a non-zero code so that they drop through the result
                    // == 0 test below as a failure.
                    result = 50;
                    break;
            }

            if (result == 0)
            {
                // The conversion appends to the list the public ReadSmart already cleared, so only
                // attributes from this read are present.
                SmartAttributeStructConverter.ToPCIe(smartInfo, ref pCurrentSmartAttributes);
                pSuccessful = true;
            }

            return pSuccessful;
        }

        /// <summary>
        /// Formats the NVM through a controller-specific native call and maps a return code of 0 to
        /// success.
        /// </summary>
        private bool SecureEraseOnPCIe(CommonIdentifyData identifyDeviceData)
        {
            int result = 0;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS5008:
                    // PS5008 uses the generic Format_Nvm call with fixed arguments, addressing the
                    // drive by its narrowed physical address and its ConnectInterface value.
                    result = PhisonPCIeNativeMethods.Format_Nvm(
                        (byte)identifyDeviceData.PhysicalAddress,
                        identifyDeviceData.ConnectInterface,
                        1u,
                        1,
                        0);
                    break;
                case PhisonControllerChipModels.PS5012:
                    // PS5012 goes through a vendor-specific format call instead; the argument
                    // comments record the normal format and namespace modes and zeroed ranges.
                    result = PhisonPCIeNativeMethods.Vuc_Format_Nvm_5012(
                        (byte)identifyDeviceData.PhysicalAddress,
                        identifyDeviceData.ConnectInterface,
                        1, /* Int32 formatMode --> 1: Normal */
                        0, /* Int32 signalsMapping */
                        0, /* Int32 startLBA */
                        0, /* Int32 LBRange */
                        0, /* Int32 MediaCleaning */
                        1  /* Int32 NamespaceFormatMode --> 1: Normal */);
                    break;
                case PhisonControllerChipModels.Unknown:
                default:
                    result = 50;
                    break;
            }

            return result == 0;
        }

        /// <summary>
        /// Endurance on PCIe is not a separate command: it reads the same SMART structure as
        /// ReadSmartOnPCIe and reports one field of it.
        /// </summary>
        private bool ReadEnduranceOnPCIe(CommonIdentifyData identifyDeviceData, out float pCurrentEndurance)
        {
            bool pSuccessful = false;
            int result = 0;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;
            STANDARD_SMART smartInfo = new STANDARD_SMART();

            pCurrentEndurance = 0f;

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS5008:
                    result = PhisonPCIeCommandE8.ReadSmartAttribute(identifyDeviceData, ref smartInfo);
                    break;
                case PhisonControllerChipModels.PS5012:
                    result = PhisonPCIeCommandE12.ReadSmartAttribute(identifyDeviceData, ref smartInfo);
                    break;
                default:
                    result = 50;
                    break;
            }

            if (result == 0)
            {
                // The reported endurance is the structure's AvailSpare value converted to float;
                // when the read fails the out value stays 0.
                pCurrentEndurance = smartInfo.AvailSpare;
                pSuccessful = true;
            }

            return pSuccessful;
        }

        /// <summary>
        /// Firmware writing uses the same PS5008 and PS5012 split as the other PCIe helpers, and
        /// unlisted controllers fail without any device call.
        /// </summary>
        private bool WriteFirmwareOnPCIe(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            int result = 0;
            PhisonControllerChipModels controllerChipModel = PhisonControllerChipModels.Unknown;

            controllerChipModel = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            switch (controllerChipModel)
            {
                case PhisonControllerChipModels.PS5008:
                    result = PhisonPCIeCommandE8.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath);
                    break;
                case PhisonControllerChipModels.PS5012:
                    result = PhisonPCIeCommandE12.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath);
                    break;
                default:
                    result = 50;
                    break;
            }

            return result == 0;
        }
    }
}
