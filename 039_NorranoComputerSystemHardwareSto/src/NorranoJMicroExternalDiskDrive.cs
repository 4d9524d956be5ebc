/*
 * Gives JMicron bridge drives the same SMART and endurance reading as the AsMedia drive they
 * derive from. Construction runs the generic and AsMedia constructors first, so BusInterface,
 * Manufacturer and the sensor count are already set before this constructor runs. The AsMedia
 * helpers are private and cannot be reached here, so this class overrides ReadSmart and
 * ReadEndurance and keeps its own helpers with the same behaviour. Plain USB goes through the
 * SATA-through-bridge read and vendor-specific decoding, and USB_NVME through the bridge's
 * standard SMART structure.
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
    public class NorranoJMicroExternalDiskDrive : NorranoAsMediaExternalDiskDrive
    {
        public NorranoJMicroExternalDiskDrive(CommonIdentifyData identifyDeviceData)
            : base(identifyDeviceData)
        {
            // Sets Manufacturer from the model number after both base constructors have run.
            this.Manufacturer = USBControllerDataConverter.ToManufacturer(identifyDeviceData.ModelNumber);

            // Only USB_NVME is adjusted here. For plain USB, the AsMedia rule stays: 1 when
            // VendorID maps to RealTek, otherwise 0.
            if (this.BusInterface == StorageBusInterfaceTypes.USB_NVME)
                this.TemperatureSensorCount = 1;
        }

        /// <summary>
        /// 讀取 SMART 資料
        /// </summary>
        public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool bResult = false;
            StorageControllerVendors controllerVendor = StorageControllerVendors.Unknown;

            // A null list returns false. A non-empty list is cleared first, so the caller sees
            // only attributes from this read.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            // BusInterface alone picks the path, without checking IsSupported; None or any other
            // type returns false. The vendor out value from the SATA path is discarded.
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

            // IsSupported was set by the generic constructor from the bridge vendor's interface
            // mapping; when false, endurance stays 0 and no bridge command is sent.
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

            // Without USBIdentifyData there is no bridge vendor to address the command, so the
            // read fails.
            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            // Only a 0 return counts as success; on failure the list is left as it was and false
            // is returned.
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

            // The unsigned literal converts to float 0, the value kept when no matching attribute
            // is found.
            pCurrentEndurance = 0U;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBNvME(identifyDeviceData, ref currentSmartAttributes);
            if (bResult == false)
                return bResult;

            bResult = true;


            // Takes the first attribute with Identifier 0x03. If it is absent, the result is still
            // true with endurance 0, because success here only means the SMART read worked.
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

            // Clears the list itself, so the endurance path and ReadSmart both get a fresh set of
            // decoded attributes.
            if (pCurrentSmartAttributes == null)
                return bResult;

            if (pCurrentSmartAttributes.Count > 0)
                pCurrentSmartAttributes.Clear();

            usbIdentifyData = identifyDeviceData as USBIdentifyData;
            if (usbIdentifyData == null) return bResult;

            USBControllerVendors usbVendor = usbIdentifyData.UsbVendorID;

            // Targets the drive by its physical address with device type 0 for the
            // SATA-through-bridge command.
            satAddr = new DiskTargetSatAddress();
            satAddr.Index = identifyDeviceData.PhysicalAddress;
            satAddr.DeviceType = 0U;


            // A 0 return means the raw values arrived. The vendor is then inferred from those
            // values: RealTek decodes with the fixed RTS5735DL model, and Phison with a model from
            // the firmware revision. Other vendors leave the list empty but still return true.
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

            // The out vendor stays Unknown after a failed command or when the attributes named no
            // vendor.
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
            // SATA is passed instead of BusInterface, in line with the SATA decoding used for this
            // list.
            StorageBusInterfaceTypes busInterface = StorageBusInterfaceTypes.SATA;

            pCurrentEndurance = 0;

            currentSmartAttributes = new List<SmartAttribute>();

            bResult = this.ReadSmartOnUSBSata(identifyDeviceData, ref currentSmartAttributes, out controllerVendor);
            if (bResult == false)
                return bResult;

            // The vendor detected during the SMART read steers ParseEndurance, whose result is
            // returned directly.
            bResult = SmartAttributeConverter.ParseEndurance(controllerVendor, busInterface, currentSmartAttributes, out pCurrentEndurance);

            return bResult;
        }

    }
}
