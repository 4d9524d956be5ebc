/*
 * Wraps one storage device's identify record and works out, at construction, whether the device is
 * supported, its controller vendor, bus interface, manufacturer and temperature sensor count. The
 * constructor maps VendorID to a controller vendor and then calls a per-vendor helper, which turns
 * ConnectInterface into a bus interface. The device counts as supported only when that conversion
 * gives something other than None. Later calls use this state: ReadSmart chooses its path from
 * BusInterface, and GetLogicalDrives queries partitions by the device's physical address.
 * Endurance, secure erase and firmware writing are virtual and return false here.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Represents a generic storage device with its attributes and operations.
    /// </summary>
    public class GenericDiskDrive : IStorage
    {
        #region Constants and Protected Members
        protected const int VAL_MAXIMUM_LENGTH_STRINGBUILDER = 512;
        /// <summary>
        /// Holds the result of Clone on the constructor's argument, and backs IdentifyDeviceData.
        /// It is null after the parameterless constructor or when the argument is null.
        /// </summary>
        protected CommonIdentifyData m_identifyDeviceData;
        #endregion

        #region Constructors and Public Methods
        /// <summary>
        /// Assigns nothing, so every property keeps its type default and the identify data stays
        /// null until a derived type sets them through the protected setters.
        /// </summary>
        public GenericDiskDrive()
        {
        }

        public GenericDiskDrive(CommonIdentifyData identifyDeviceData)
        {
            StorageControllerVendors selectedVendor = StorageControllerVendors.Unknown;
            StorageBusInterfaceTypes selectedStorageInterface = StorageBusInterfaceTypes.None;

            // Every property is reset before the early returns, so a null argument or a
            // FeatureFlag of None gives an unsupported device with Unknown or None values and zero
            // sensors.
            m_identifyDeviceData = null;
            this.IsSupported = false;
            this.Manufacturer = StorageManufacturers.Unknown;
            this.BusInterface = StorageBusInterfaceTypes.None;
            this.ControllerVendor = StorageControllerVendors.Unknown;
            this.TemperatureSensorCount = 0;

            if (identifyDeviceData == null)
            {
                return;
            }
            else
            {
                // Stores the clone rather than the caller's reference, and the helpers below read
                // this field.
                m_identifyDeviceData = (CommonIdentifyData)identifyDeviceData.Clone();
                // When FeatureFlag is None, construction ends with ControllerVendor still Unknown
                // and TemperatureSensorCount at 0; past this check the count becomes 1.
                if (m_identifyDeviceData.FeatureFlag == StorageControllerFeatureTypes.None)
                {
                    return;
                }
                //Default
                this.TemperatureSensorCount = 1;

                // ControllerVendor is recorded before the helper runs, so it is kept even when the
                // helper reports no usable bus interface.
                selectedVendor = StorageDataConverter.ToControllerVendor(m_identifyDeviceData.VendorID);
                this.ControllerVendor = selectedVendor;
                switch (selectedVendor)
                {
                    case StorageControllerVendors.RealTek:
                        this.IsSupported = InitMemberVariable4Realtek(m_identifyDeviceData, out selectedStorageInterface);
                        this.BusInterface = selectedStorageInterface;
                        return;
                    case StorageControllerVendors.Phison:
                        this.IsSupported = InitMemberVariable4Phison(m_identifyDeviceData, out selectedStorageInterface);
                        this.BusInterface = selectedStorageInterface;
                        return;
                    default:
                        {
                            // Manufacturer is set only on this branch, by casting VendorID
                            // straight to StorageManufacturers; the two named vendor cases leave
                            // it Unknown.
                            this.IsSupported = InitMemberVariable4Other(m_identifyDeviceData, out selectedStorageInterface);
                            this.Manufacturer = (StorageManufacturers)m_identifyDeviceData.VendorID;
                            this.BusInterface = selectedStorageInterface;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// True only when the vendor helper produced a bus interface other than None.
        /// </summary>
        public bool IsSupported { get; protected set; }

        public StorageManufacturers Manufacturer { get; protected set; }

        public StorageBusInterfaceTypes BusInterface { get; protected set; }

        public CommonIdentifyData IdentifyDeviceData { get => m_identifyDeviceData; protected set => m_identifyDeviceData = value; }

        public StorageControllerVendors ControllerVendor { get; protected set; }

        public int TemperatureSensorCount { get; protected set; }

        /// <summary>
        /// A null list returns at once and is not changed. Otherwise the list is cleared and
        /// refilled in the order AtaSmart returns the partitions. IdentifyDeviceData must be
        /// non-null, because its PhysicalAddress is read.
        /// </summary>
        public virtual void GetLogicalDrives(ref List<string> pAvailableLogicalDrives)
        {
            string[] al_PartitionList = null;

            if (pAvailableLogicalDrives == null)
            {
                return;
            }
            else if (pAvailableLogicalDrives.Count > 0)
            {
                pAvailableLogicalDrives.Clear();
            }

            AtaSmart smart = new AtaSmart();
            al_PartitionList = smart.GetLogicalDrives(IdentifyDeviceData.PhysicalAddress);
            for (int i = 0; i < al_PartitionList.Count(); ++i)
            {
                pAvailableLogicalDrives.Add(al_PartitionList[i]);
            }
        }

        /// <summary>
        /// A null list returns false and is left as it was. Otherwise the list is cleared first, so
        /// every path that returns false leaves it empty.
        /// </summary>
        public virtual bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool result = false;

            if (pCurrentSmartAttributes == null)
            {
                return result;
            }
            else if (pCurrentSmartAttributes.Count > 0)
            {
                pCurrentSmartAttributes.Clear();
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    break;
                // Only PCIe fills attributes here; SATA and every other interface return false.
                case StorageBusInterfaceTypes.PCIe:
                    result = ReadSmartOnPCIe(IdentifyDeviceData, ref pCurrentSmartAttributes);
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Always sets the output to 0.0 and returns false; derived classes can override it.
        /// </summary>
        public virtual bool ReadEndurance(out float pCurrentEndurance)
        {
            bool result = false;
            pCurrentEndurance = 0.0F;

            return result;
        }

        /// <summary>
        /// Returns false whatever IsSupported holds.
        /// </summary>
        public virtual bool SecureErase()
        {
            bool result = false;

            switch (this.IsSupported)
            {
                default: break;
            }
            return result;
        }

        /// <summary>
        /// Returns false and does not use the path argument.
        /// </summary>
        public virtual bool WriteFirmware(string newFirmwareBinaryFilePath)
        {
            bool result = false;

            switch (this.IsSupported)
            {
                default: break;
            }
            return result;
        }
        #endregion

        #region Privated Methods
        /// <summary>
        /// The output is set to None first, so it is assigned even on failure. The conversion reads
        /// the field m_identifyDeviceData, which the constructor also passes in as the argument, so
        /// both refer to the same object.
        /// </summary>
        private bool InitMemberVariable4Phison(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            bool result = false;
            StorageBusInterfaceTypes selectedStorageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            selectedStorageInterface = PhisonDataConverter.ToStorageInterface(m_identifyDeviceData.ConnectInterface);
            if (selectedStorageInterface == StorageBusInterfaceTypes.None)
            {
                return result;
            }
            else
            {
                destinationStorageInterface = selectedStorageInterface;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// Follows the same pattern as InitMemberVariable4Phison but converts with
        /// RealTekDataConverter. It returns true only when the result is not None.
        /// </summary>
        private bool InitMemberVariable4Realtek(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            bool result = false;
            StorageBusInterfaceTypes selectedStorageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            selectedStorageInterface = RealTekDataConverter.ToStorageInterface(m_identifyDeviceData.ConnectInterface);
            if (selectedStorageInterface == StorageBusInterfaceTypes.None)
            {
                return result;
            }
            else
            {
                destinationStorageInterface = selectedStorageInterface;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// Converts ConnectInterface with PhisonDataConverter.ToStorageInterface. As in the other
        /// helpers, a result of None gives false and a None output.
        /// </summary>
        private bool InitMemberVariable4Other(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            bool result = false;
            StorageBusInterfaceTypes selectedStorageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            selectedStorageInterface = PhisonDataConverter.ToStorageInterface(m_identifyDeviceData.ConnectInterface);

            if (selectedStorageInterface == StorageBusInterfaceTypes.None)
            {
                return result;
            }
            else
            {
                destinationStorageInterface = selectedStorageInterface;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// ReadAttribute's zero return code means success. Only then is the filled STANDARD_SMART
        /// struct converted into the caller's list and true returned; any other code leaves the
        /// list as ReadSmart left it, which is empty.
        /// </summary>
        private bool ReadSmartOnPCIe(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool result = false;
            STANDARD_SMART genericSmartInfo = new STANDARD_SMART();

            if (0 == GenericPCIeCommand.ReadSmartAttribute(identifyDeviceData, ref genericSmartInfo))
            {
                SmartAttributeStructConverter.ToPCIe(genericSmartInfo, ref pCurrentSmartAttributes);
                result = true;
            }

            return result;
        }
        #endregion
    }
}
