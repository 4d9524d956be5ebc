/*
 * Extends the generic USB bridge drive with SMART and endurance reads. The constructor relies on
 * the base constructor having resolved BusInterface, then sets Manufacturer from the model number
 * and adjusts the temperature sensor count. ReadSmart and ReadEndurance dispatch on BusInterface.
 * A plain USB interface takes a SATA-through-bridge path that reads raw attribute values and
 * decodes them by the controller vendor those values reveal. USB_NVME takes a bridge command that
 * returns a standard SMART structure, which ToPCIe converts. Each endurance read fills its own
 * fresh list through the matching SMART read, then extracts one value from it.
 */
using System;
using System.Collections.Generic;

using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using Norrano.ComputerSystemHardware.Storage.Win32;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA;


namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// JMicron drives derive from this class but carry their own copies of the private helpers.
    /// </summary>
    public class NorranoAsMediaExternalDiskDrive : GenericExternalDiskDrive
    {
        public NorranoAsMediaExternalDiskDrive(CommonIdentifyData identifyDeviceData)
            : base(identifyDeviceData)
        {
            // Runs after the base constructor, so BusInterface is already set; this replaces the
            // Unknown manufacturer the base assigned.
            this.Manufacturer = USBControllerDataConverter.ToManufacturer(identifyDeviceData.ModelNumber);

            // Interfaces other than USB and USB_NVME keep the count the base left: 1 if
            // FeatureFlag was nonzero, otherwise 0.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.USB:
                    {
                        // On plain USB, a sensor is reported only when the identify data's
                        // VendorID maps to RealTek; a vendor ID that maps to anything else gives
                        // 0.
                        if (StorageDataConverter.ToControllerVendor(identifyDeviceData.VendorID) == StorageControllerVendors.RealTek)
                            this.TemperatureSensorCount = 1;
                        else
                            this.TemperatureSensorCount = 0;
                    }
                    break;

                case StorageBusInterfaceTypes.USB_NVME:
                    {
                        this.TemperatureSensorCount = 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// 讀取 SMART 資料
        /// </summary>
        public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool bResult = false;
            StorageControllerVendors controllerVendor = StorageControllerVendors.Unknown;

            // A null list returns false without any bridge access; a non-empty list is emptied so
            // the result holds only this read's attributes.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            // IsSupported is not consulted here, and BusInterface alone decides the path; None or
            // any other type returns false. The controller vendor from the SATA path is not passed
            // on.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.USB: bResult = this.ReadSmartOnUSBSata(this.IdentifyDeviceData, ref pCurrentSmartAttributes, out controllerVendor); break;
                case StorageBusInterfaceTypes.USB_NVME: bResult = this.ReadSmartOnUSBNvME(this.IdentifyDeviceData, ref pCurrentSmartAttributes); break;
                default: bResult = false; break;
            }

            return bResult;
        }

        /// <summary>
        /// 讀取 USB Bridge 裝置上的 Endurance 資料。
        /// </summary>
        public override bool ReadEndurance(out float pCurrentEndurance)
        {
            bool bResult = false;

            pCurrentEndurance = 0;

            // An unsupported drive returns false with endurance 0 before any bridge command is
            // sent.
            if (this.IsSupported == false) return bResult;

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.USB: bResult = this.ReadEnduranceOnUSBSata(this.IdentifyDeviceData, out pCurrentEndurance); break;
                case StorageBusInterfaceTypes.USB_NVME: bResult = this.ReadEnduranceOnUSBNvME(this.IdentifyDeviceData, out pCurrentEndurance); break;
                default: bResult = false; break;
            }

            return bResult;
        } 

        /// <summary>
        /// 讀取 USB to NVME 的 SMART 資料
        /// </summary>
        private bool ReadSmartOnUSBNvME(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool bResult = false;
            STANDARD_SMART stdSmart = default(STANDARD_SMART);
            USBIdentifyData usbIdentifyData = null;

            // Identify data that is not USBIdentifyData cannot supply a bridge vendor, so the read
            // returns false.
            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            // A return of 0 from the bridge command counts as success. Any other value leaves the
            // list untouched and returns false. This helper does not clear the list; ReadSmart
            // does that beforehand.
            if (USBBridgeCommand.ReadSmartAttribute(usbIdentifyData.UsbVendorID, identifyDeviceData.PhysicalAddress, ref stdSmart) == 0)
            {
                // 直接解析當前資料。
                SmartAttributeStructConverter.ToPCIe(stdSmart, ref pCurrentSmartAttributes);

                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// 取得 USB to NVME 的 Endurance 屬性值。
        /// </summary>
        private bool ReadEnduranceOnUSBNvME(CommonIdentifyData identifyDeviceData, out float pCurrentEndurance)
        {
            bool bResult = false;
            List<SmartAttribute> currentSmartAttributes = null;

            // 0U is an unsigned literal that converts to float 0.
            pCurrentEndurance = 0U;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBNvME(identifyDeviceData, ref currentSmartAttributes);
            if (bResult == false)
                return bResult;

            bResult = true;


            // The first attribute whose Identifier is 0x03 supplies the endurance. If none is
            // present, the method still returns true with endurance 0.
            foreach (SmartAttribute smartAttribute in currentSmartAttributes)
            {
                if (smartAttribute.Identifier == 0x03)
                {
                    pCurrentEndurance = smartAttribute.DecodeValue;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 取得 SMART 資料。
        /// </summary>
        private bool ReadSmartOnUSBSata(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes, out StorageControllerVendors pControllerVendor)
        {
            bool bResult = false;
            List<DriveAttributeValue> currentSmartValues = new List<DriveAttributeValue>();
            USBIdentifyData usbIdentifyData = null;
            DiskTargetSatAddress satAddr = null;
            StorageControllerVendors controllerVendor = StorageControllerVendors.Unknown;
            Controllers.RealTek.RealTekControllerChipModels controllerChipModel = Controllers.RealTek.RealTekControllerChipModels.RTS5735DL;

            pControllerVendor = StorageControllerVendors.Unknown;

            // Unlike the NVMe helper, this one clears the list itself, so decoded entries never
            // mix with earlier ones.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            USBControllerVendors usbVendor = usbIdentifyData.UsbVendorID;

            // Addresses the drive by its physical address, with device type 0, for the
            // SATA-through-bridge command.
            satAddr = new DiskTargetSatAddress();
            satAddr.Index = identifyDeviceData.PhysicalAddress;
            satAddr.DeviceType = 0U;


            // The vendor is inferred from the returned attribute list, not from the bridge.
            // RealTek data is decoded with the fixed RTS5735DL chip model, and Phison data with a
            // model derived from the firmware revision. Any other vendor leaves the list empty but
            // still returns true.
            if (USBBridgeSATACommand.ReadSmartAttribute(usbVendor, satAddr, ref currentSmartValues) == 0)
            {
                // 先行透過 Attribute List 來判斷控制晶片廠商類型。
                controllerVendor = StorageDataConverter.ToSATAControllerVendors(currentSmartValues);
                switch (controllerVendor)
                {
                    case StorageControllerVendors.RealTek:
                        {
                            Controllers.RealTek.SATA.RealTekSataSmartDecode.To(controllerChipModel, currentSmartValues, ref pCurrentSmartAttributes);
                        }
                        break;
                    case StorageControllerVendors.Phison:
                        {
                            // 透過 Firmware 版本資訊，自動推算控制晶片型號。
                            Controllers.Phison.PhisonControllerChipModels phisonSataChipModel = PhisonSataConverter.ToModel(identifyDeviceData.FirmwareRevision);
                            PhisonSataSmartDecode.To(phisonSataChipModel, currentSmartValues, ref pCurrentSmartAttributes);
                        }
                        break;
                    default:
                        break;
                }

                bResult = true;
            }

            // pControllerVendor stays Unknown when the command failed or the attributes did not
            // identify a vendor.
            if (controllerVendor != StorageControllerVendors.Unknown) pControllerVendor = controllerVendor;

            return bResult;
        }

        /// <summary>
        /// 取得 SATA 的 Endurance 屬性值。
        /// </summary>
        private bool ReadEnduranceOnUSBSata(CommonIdentifyData identifyDeviceData, out Single pCurrentEndurance)
        {
            bool bResult = false;
            List<SmartAttribute> currentSmartAttributes = null;
            StorageControllerVendors controllerVendor = StorageControllerVendors.Unknown;
            // The parser is told SATA rather than BusInterface's USB, matching the SATA attribute
            // decoding that produced the list.
            StorageBusInterfaceTypes busInterface = StorageBusInterfaceTypes.SATA;

            pCurrentEndurance = 0;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBSata(identifyDeviceData, ref currentSmartAttributes, out controllerVendor);
            if (bResult == false)
                return bResult;

            // The vendor found during the SMART read selects how ParseEndurance reads the list,
            // and its result becomes this method's result.
            bResult = SmartAttributeConverter.ParseEndurance(controllerVendor, busInterface, currentSmartAttributes, out pCurrentEndurance);

            return bResult;
        }

    }
}
