/*
 * Builds the shared state for a storage device behind a USB bridge from a copy of its identify
 * data. It first resets every reported property to an unknown or unsupported value. When the data
 * is present and its FeatureFlag is nonzero, it sets one temperature sensor, picks a controller
 * vendor, and hands the bridge vendor to a matching step that resolves the bus interface behind
 * the bridge. Each of the JMicron, RealTek and AsMedia steps returns whether the connect interface
 * maps to a known type, and that result becomes IsSupported. Derived drive classes run this
 * constructor first, then refine Manufacturer and TemperatureSensorCount from the BusInterface it
 * leaves.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.USBControllers;


namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// 此類別代表普遍的 USB 儲存裝置。
    /// </summary>
    public class GenericExternalDiskDrive : GenericDiskDrive
    {
        public GenericExternalDiskDrive(CommonIdentifyData identifyDeviceData)
        {
            StorageControllerVendors controllerVendor = StorageControllerVendors.Unknown;
            StorageBusInterfaceTypes destinationStorageInterface = StorageBusInterfaceTypes.None;
            USBControllerVendors usbVendor = USBControllerVendors.Unknown;
            USBIdentifyData usbIdentifyDeviceData = null;

            // The defaults are assigned before any early return, so a null or feature-less input
            // still leaves a fully defined object with IsSupported false and BusInterface None.
            this.m_identifyDeviceData = null;
            this.IsSupported = false;
            this.Manufacturer = StorageManufacturers.Unknown;
            this.BusInterface = StorageBusInterfaceTypes.None;
            this.ControllerVendor = StorageControllerVendors.Unknown;
            this.TemperatureSensorCount = 0;

            if (identifyDeviceData == null) return;

            // Every later step reads this stored clone rather than the caller's argument,
            // including the three vendor steps.
            this.m_identifyDeviceData = (CommonIdentifyData)identifyDeviceData.Clone();

            // A zero FeatureFlag stops here: the identify data is kept, but the drive stays
            // unsupported with no temperature sensor.
            if (this.m_identifyDeviceData.FeatureFlag == 0) return;

            this.TemperatureSensorCount = 1;

            // Identify data that is not USBIdentifyData leaves ControllerVendor Unknown and
            // BusInterface None, while TemperatureSensorCount stays 1.
            usbIdentifyDeviceData = this.m_identifyDeviceData as USBIdentifyData;
            if (usbIdentifyDeviceData != null)
            {
                usbVendor = usbIdentifyDeviceData.UsbVendorID;
                controllerVendor = StorageDataConverter.ToControllerVendor((int)usbVendor);
                // Example: a USB vendor the converter cannot map gives Unknown, which is reported
                // as RealTek. A RealTek bridge is forced to RealTek whatever the converter
                // returns. A mapped JMicron keeps its mapped value.
                if ((controllerVendor == StorageControllerVendors.Unknown) || (usbVendor == USBControllerVendors.RealTek))
                    controllerVendor = StorageControllerVendors.RealTek;

                this.ControllerVendor = controllerVendor;

                // Only these three bridge vendors resolve a bus interface; any other vendor leaves
                // IsSupported false and BusInterface None.
                switch (usbVendor)
                {
                    case USBControllerVendors.JMicron:
                        {
                            this.IsSupported = InitMemberVariable4JMicron(this.m_identifyDeviceData, out destinationStorageInterface);
                            this.BusInterface = destinationStorageInterface;
                        }
                        break;

                    case USBControllerVendors.RealTek:                        
                        {
                            this.IsSupported = InitMemberVariable4RealTek(this.m_identifyDeviceData, out destinationStorageInterface);
                            this.BusInterface = destinationStorageInterface;
                        }
                        break;

                    case USBControllerVendors.AsMedia:
                        {
                            this.IsSupported = InitMemberVariable4AsMedia(this.m_identifyDeviceData, out destinationStorageInterface);
                            this.BusInterface = destinationStorageInterface;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 根據給定的 IdentifyData 初始化 Member Variable。
        /// </summary>
        private bool InitMemberVariable4AsMedia(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            // Returns true only when ConnectInterface of the stored copy m_identifyDeviceData maps
            // to a type other than None; the out value then carries that type.
            bool bResult = false;
            StorageBusInterfaceTypes storageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            // 透過介面類型來判斷連接到 USBBridge 的裝置介面類型為 SATA 或 NVMe。
            storageInterface = USBControllerDataConverter.ToStorageInterface(this.m_identifyDeviceData.ConnectInterface);
            // An unmapped interface returns false with the out value left at None, and the
            // constructor copies both into IsSupported and BusInterface.
            if (storageInterface == StorageBusInterfaceTypes.None) return bResult;

            destinationStorageInterface = storageInterface;

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// 根據給定的 IdentifyData 初始化 Member Variable。
        /// </summary>
        private bool InitMemberVariable4JMicron(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            // Uses the same mapping as the AsMedia step: true and the mapped interface when it is
            // not None, otherwise false and None.
            bool bResult = false;
            StorageBusInterfaceTypes storageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            // 透過介面類型來判斷連接到 USBBridge 的裝置介面類型為 SATA 或 NVMe。
            storageInterface = USBControllerDataConverter.ToStorageInterface(this.m_identifyDeviceData.ConnectInterface);
            if (storageInterface == StorageBusInterfaceTypes.None) return bResult;

            destinationStorageInterface = storageInterface;

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// 根據給定的 IdentifyData 初始化 Member Variable。
        /// </summary>
        private bool InitMemberVariable4RealTek(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
        {
            // Chosen only when UsbVendorID is RealTek, not when the controller vendor merely
            // defaulted to RealTek; the mapping is the same as in the other two steps.
            bool bResult = false;
            StorageBusInterfaceTypes storageInterface = StorageBusInterfaceTypes.None;

            destinationStorageInterface = StorageBusInterfaceTypes.None;

            // 透過介面類型來判斷連接到 USBBridge 的裝置介面類型為 SATA 或 NVMe。
            storageInterface = USBControllerDataConverter.ToStorageInterface(this.m_identifyDeviceData.ConnectInterface);
            if (storageInterface == StorageBusInterfaceTypes.None) return bResult;

            destinationStorageInterface = storageInterface;

            bResult = true;

            return bResult;
        }

    }
}
