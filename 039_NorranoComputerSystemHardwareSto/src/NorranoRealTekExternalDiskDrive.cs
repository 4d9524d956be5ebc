/*
 * Models a drive behind a RealTek USB bridge, built on the generic bridge drive. After the base
 * constructor resolves BusInterface, this constructor sets Manufacturer from the model number. It
 * reports one temperature sensor for USB_NVME and none for plain USB. ReadSmart and ReadEndurance
 * act only on USB_NVME: they read the bridge's standard SMART structure and take endurance from
 * attribute 0x03, and every other interface returns false. The class also holds
 * SATA-through-bridge helpers with the same steps as in the AsMedia drive.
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
    /// 此類別代表 RealTek 晶片廠牌的 USB 儲存裝置。
    /// </summary>
    public class NorranoRealTekExternalDiskDrive : GenericExternalDiskDrive
    {
        public NorranoRealTekExternalDiskDrive(CommonIdentifyData identifyDeviceData)
            : base(identifyDeviceData)
        {
            // Runs after the base constructor, replacing the Unknown manufacturer it assigned.
            this.Manufacturer = USBControllerDataConverter.ToManufacturer(identifyDeviceData.ModelNumber);

            // Other interfaces keep the base value: 1 when FeatureFlag was nonzero, otherwise 0.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.USB: this.TemperatureSensorCount = 0; break;
                case StorageBusInterfaceTypes.USB_NVME: this.TemperatureSensorCount = 1; break;
            }
        }

        /// <summary>
        /// 讀取 SMART 資料
        /// </summary>
        public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool bResult = false;

            // A null list returns false; a non-empty list is cleared before dispatch.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            // Plain USB falls to the default branch and returns false, leaving the list already
            // cleared and empty.
            switch (this.BusInterface)
            {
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

            // IsSupported comes from the generic constructor's interface mapping; when false,
            // endurance stays 0.
            if (this.IsSupported == false) return bResult;

            // Only USB_NVME reads endurance; plain USB and None return false with endurance 0.
            switch (this.BusInterface)
            {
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

            // Identify data that is not USBIdentifyData has no bridge vendor to address, so the
            // read fails.
            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            // A 0 return is success, and ToPCIe then appends the parsed attributes. Any other
            // return leaves the list as it was and yields false.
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

            // The unsigned literal converts to float 0, which remains the result when attribute
            // 0x03 is missing.
            pCurrentEndurance = 0U;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBNvME(identifyDeviceData, ref currentSmartAttributes);
            if (bResult == false)
                return bResult;

            bResult = true;


            // Stops at the first attribute with Identifier 0x03. A missing attribute still returns
            // true, since only the SMART read's success decides the result.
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

            // A null list returns false before any bridge access, and a non-empty list is emptied
            // so decoded entries start fresh.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            USBControllerVendors usbVendor = usbIdentifyData.UsbVendorID;

            // The SATA-through-bridge command targets the physical address with device type 0.
            satAddr = new DiskTargetSatAddress();
            satAddr.Index = identifyDeviceData.PhysicalAddress;
            satAddr.DeviceType = 0U;


            // Success is a 0 return. The vendor is then inferred from the raw values: RealTek
            // decodes with the fixed RTS5735DL model, and Phison with a model from the firmware
            // revision. Other vendors leave the list empty while returning true.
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

            // The out vendor is left Unknown when the command failed or no vendor was recognised.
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
            // SATA, not BusInterface's USB, tells the parser how to read the SATA-decoded list.
            StorageBusInterfaceTypes busInterface = StorageBusInterfaceTypes.SATA;

            pCurrentEndurance = 0;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBSata(identifyDeviceData, ref currentSmartAttributes, out controllerVendor);
            if (bResult == false)
                return bResult;

            // ParseEndurance uses the vendor found during the SMART read, and its result is
            // returned as is.
            bResult = SmartAttributeConverter.ParseEndurance(controllerVendor, busInterface, currentSmartAttributes, out pCurrentEndurance);

            return bResult;
        }

    }
}
