/*
 * Discovers disk drives and wraps each one in a drive object chosen by its controller vendor.
 * Internal (SATA/PCIe) identify records come from a storage-controller manager, and external (USB)
 * records come from a USB-controller manager. The public Find empties the caller's list and runs
 * internal discovery when SATA or PCIe is requested. It then runs external discovery when USB_NVME
 * is requested, appending to the same list. Both managers are created once in the constructor and
 * reused on every call, and a null list makes Find return at once.
 */
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.USBControllers;

namespace Norrano.ComputerSystemHardware.Storage
{
    public class DiskDriveManagement
    {
        /// <summary>
        /// Source of internal identify records; a USB manager beside it supplies the external ones.
        /// </summary>
        private StorageControllerManagement     m_storageControllerManager;
        private USBControllerManagement         m_usbControllerManager;

        public DiskDriveManagement()
        {
            m_storageControllerManager = new StorageControllerManagement();
            m_usbControllerManager = new USBControllerManagement();

        } // Constructor

        /// <summary>
        /// The default mask holds only SATA and PCIe, so this overload never runs the USB_NVME
        /// external pass.
        /// </summary>
        public void Find(ref List<GenericDiskDrive> pAvailableDisks)
        {
            StorageBusInterfaceTypes defaultStorageInterface = (StorageBusInterfaceTypes.SATA | StorageBusInterfaceTypes.PCIe);
            Find(defaultStorageInterface, ref pAvailableDisks);

        } // Find

        /// <summary>
        /// Flags may be combined, e.g. SATA | USB_NVME runs both passes, and the list ends with
        /// internal drives first, then external ones.
        /// </summary>
        public void Find(StorageBusInterfaceTypes sourceStorageInterface, ref List<GenericDiskDrive> pAvailableDisks)
        {
            bool bClearAvailableDisks = false;

            if (pAvailableDisks == null)
            {
                return;
            }

            if (pAvailableDisks.Count > 0)
            {
                pAvailableDisks.Clear();
            }

            // find embedded / internal
            if ((sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.SATA)) || 
                (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe)))
            {
                FindInternalDevices(sourceStorageInterface, ref pAvailableDisks);
            }

            // This is true only when the internal pass added nothing; when internal drives were
            // found it is false, so the external pass appends after them rather than clearing
            // them.
            bClearAvailableDisks = (pAvailableDisks.Count == 0);

            // find external
            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.USB_NVME))
            {
                FindExternalDevices(sourceStorageInterface, bClearAvailableDisks, ref pAvailableDisks);
            }

        } // FindMethod


        /// <summary>
        /// Clears the list on its own, so it must run before the external pass or it would drop
        /// external results.
        /// </summary>
        private void FindInternalDevices(StorageBusInterfaceTypes sourceStorageInterface, ref List<GenericDiskDrive> pAvailableDisks)
        {
            StorageControllerVendors    eVendorType = StorageControllerVendors.Unknown;
            List<CommonIdentifyData>    pSatcInfoList = new List<CommonIdentifyData>();
            CommonIdentifyData           pSatcInfo = null;

            if (pAvailableDisks == null)
            {
                return;
            }

            if (pAvailableDisks.Count > 0)
            {
                pAvailableDisks.Clear();
            }

            pSatcInfoList = new List<CommonIdentifyData>();
            // The bus flags are passed through, so the manager decides which controllers match the
            // requested interfaces.
            m_storageControllerManager.GetSummary(sourceStorageInterface, ref pSatcInfoList);
            // No records means the list is left empty, which Find then reads as "clear allowed"
            // for the external pass.
            if (pSatcInfoList.Count == 0)
            {
                return;
            }
            
            foreach (var storageCtrlSummary in pSatcInfoList)
            {
                pSatcInfo = storageCtrlSummary;

                // Vendor IDs that map to none of the three listed vendors fall to the default
                // case, so every record yields exactly one drive.
                eVendorType = StorageDataConverter.ToControllerVendor(pSatcInfo.VendorID);

                switch (eVendorType)
                {
                    case StorageControllerVendors.Phison:
                        pAvailableDisks.Add(new NorranoPhisonDiskDrive(pSatcInfo));
                        break;

                    case StorageControllerVendors.RealTek:
                        pAvailableDisks.Add(new NorranoRealTekDiskDrive(pSatcInfo));
                        break;

                    case StorageControllerVendors.Innogrit:
                        pAvailableDisks.Add(new NorranoInnogritDiskDrive(pSatcInfo));
                        break;
                    default:
                        pAvailableDisks.Add(new GenericDiskDrive(pSatcInfo));
                        break;
                }
            }

        } // FindInternalDevices


        /// <summary>
        /// The clear flag from Find lets this pass empty the list only when internal discovery left
        /// it with no entries.
        /// </summary>
        private void FindExternalDevices(StorageBusInterfaceTypes sourceStorageInterface, bool bClearAvailableDisks, ref List<GenericDiskDrive> pAvailableDisks)
        {
            USBControllerVendors        eVendorType = USBControllerVendors.Unknown;
            List<CommonIdentifyData>    pSatcInfoList = new List<CommonIdentifyData>();
            USBIdentifyData             pSatcInfo = null;

            if (pAvailableDisks == null)
            {
                return;
            }

            if (bClearAvailableDisks && (pAvailableDisks.Count > 0))
            {
                pAvailableDisks.Clear();
            }

            pSatcInfoList = new List<CommonIdentifyData>();
            m_usbControllerManager.GetSummary(sourceStorageInterface, ref pSatcInfoList);
            if (pSatcInfoList.Count == 0)
            {
                return;
            }

            foreach (var storageCtrlSummary in pSatcInfoList)
            {
                // Records that are not USB identify data are skipped, since the external drive
                // types are built from USB-specific fields.
                pSatcInfo = storageCtrlSummary as USBIdentifyData;
                if (pSatcInfo == null)
                    continue;
                
                eVendorType = pSatcInfo.UsbVendorID;

                // There is no default case, so a USB vendor outside these three adds no drive,
                // unlike the internal pass, which falls back to a generic drive.
                switch (eVendorType)
                {
                    case USBControllerVendors.JMicron:
                        pAvailableDisks.Add(new NorranoJMicroExternalDiskDrive(pSatcInfo));
                        break;
                    case USBControllerVendors.RealTek:
                        pAvailableDisks.Add(new NorranoRealTekExternalDiskDrive(pSatcInfo));
                        break;
                    case USBControllerVendors.AsMedia:
                        pAvailableDisks.Add(new NorranoAsMediaExternalDiskDrive(pSatcInfo));
                        break;
                }
                
            }

        } // FindExternalDevices

    } // class DiskDriveManagement

} // namespace Norrano.ComputerSystemHardware.Storage
