/*
 * Maps PCI devices to the numbers Windows gives their physical disks, through the SetupAPI and
 * configuration manager calls wrapped by DeviceInterfaceWrapper. GetDevice with a list of PCI
 * addresses matches each address against the enumerated PCI devices and hands each match to
 * GetDeviceNumber. GetDeviceNumber finds the device by instance ID and walks down to a
 * SCSI-adapter child and then a disk-drive grandchild. RetrieveStorageDeviceNumber finds that
 * disk's interface path and asks the opened disk for its number. GetParentDeviceProperty walks
 * upward instead, from a device to its adapter parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

using Norrano.Win32.MS.DeviceInstallation;
using Norrano.Win32.MS.IOAPISet;

namespace Norrano.ComputerSystemHardware.PCI.MassStorage
{
    public class PCIClassDiskDriveManagement : PCIClassBase
    {
        /// <summary>
        /// Backing field for DiskDriveInstance; it is created on first access and then reused.
        /// </summary>
        private static PCIClassDiskDriveManagement m_instance = null;

        /// <summary>
        /// Class texts that CheckSameClassText compares against while walking the device tree: the
        /// adapter text one level below a PCI device, the disk text one level further down.
        /// </summary>
        private const string TXT_SCSI_ADAPTER = "SCSIAdapter";
        private const string TXT_DISK_DRIVE = "DiskDrive";

        /// <summary>
        /// Device I/O control code sent to an opened disk; its output is read as a
        /// STORAGE_DEVICE_NUMBER.
        /// </summary>
        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

        /// <summary>
        /// PCIClassDiskDriveManagement class get instance readonly property
        /// </summary>
        public static PCIClassDiskDriveManagement DiskDriveInstance
        {
            get
            {
                return m_instance ?? (m_instance = new PCIClassDiskDriveManagement());
            }
        }

        /// <summary>
        /// Fills destinationPhysicalDisk with one entry per address in sourcePCIAddress, in the
        /// same order. Each entry holds the disk number, or -1 when the address is not among the
        /// enumerated PCI devices, has no hardware ID, or GetDeviceNumber fails. For example,
        /// addresses [A, B] where only A leads to disk 0 give [0, -1]. The method returns false
        /// early for a null destination list, an empty address list or a failed PCI enumeration.
        /// </summary>
        public bool GetDevice(List<PCIAddress> sourcePCIAddress, ref List<int> destinationPhysicalDisk)
        {
            bool bRet = false;

            List<PCIDeviceProperty> pciPathList = null;
            List<PCIDeviceProperty> resultPCIList = null;
            List<string>            foundPCIPathList = null;

            string              strDevicePath = string.Empty;

            if (null == destinationPhysicalDisk)
            {
                return bRet;
            }

            // Clearing first keeps earlier contents from breaking the index alignment with
            // sourcePCIAddress.
            if (destinationPhysicalDisk.Count > 0)
            {
                destinationPhysicalDisk.Clear();
            }

            if (0 == sourcePCIAddress.Count)
            {
                return bRet;
            }

            pciPathList = new List<PCIDeviceProperty>();
            // The string overload fills pciPathList with the devices under the PCI enumerator;
            // each entry's DevicePath is then compared with an address's ToString form.
            bRet = GetDevice("PCI", ref pciPathList);

            if (!bRet)
            {
                return bRet;
            }

            // The first pass records which address strings exist in the enumeration. A repeated
            // address is recorded once per occurrence, which does not change the IndexOf test
            // below.
            foundPCIPathList = new List<string>();

            foreach (var oAddress in sourcePCIAddress)
            {
                strDevicePath = oAddress.ToString();

                for (int i = 0; i < pciPathList.Count; i++)
                {
                    if (0 == string.Compare(pciPathList[i].DevicePath, strDevicePath, true, CultureInfo.InvariantCulture))
                    {
                        foundPCIPathList.Add(strDevicePath);
                        break;
                    }
                }
            }

            resultPCIList = new List<PCIDeviceProperty>();

            foreach (var oAddress in sourcePCIAddress)
            {
                strDevicePath = oAddress.ToString();

                // An unmatched address gets a new PCIDeviceProperty as a placeholder, so
                // resultPCIList stays index-aligned with sourcePCIAddress; the loop below turns it
                // into -1 when its HardwareID is blank.
                if (-1 == foundPCIPathList.IndexOf(strDevicePath))
                {
                    resultPCIList.Add(new PCIDeviceProperty());
                }
                else
                {
                    for (int i = 0; i < pciPathList.Count; i++)
                    {
                        if (0 == string.Compare(pciPathList[i].DevicePath, strDevicePath, true, CultureInfo.InvariantCulture))
                        {
                            // The first case-insensitive match wins, and its Clone result is
                            // stored.
                            resultPCIList.Add((PCIDeviceProperty)pciPathList[i].Clone());
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < resultPCIList.Count; i++)
            {
                // GetDeviceNumber needs a HardwareID as its enumerator filter, so an entry without
                // one gets -1 and the lookup is skipped.
                if (string.IsNullOrEmpty(resultPCIList[i].HardwareID) || string.IsNullOrWhiteSpace(resultPCIList[i].HardwareID))
                {
                    destinationPhysicalDisk.Add(-1);
                    continue;
                }

                int iStoragDeviceNumber = 0;
                bRet = GetDeviceNumber(resultPCIList[i], out iStoragDeviceNumber);

                if (!bRet)
                {
                    destinationPhysicalDisk.Add(-1);
                    continue;
                }

                destinationPhysicalDisk.Add(iStoragDeviceNumber);
            }

            return bRet;
        }
        /// <summary>
        /// Finds the device whose InstanceID matches sourcePNPDeviceID, ignoring case, among the
        /// devices listed for enumeratorSelection, and returns the Clone of the first match. A
        /// blank ID, a failed enumeration or no match gives false and leaves
        /// destinationDeviceProperty null.
        /// </summary>
        public bool GetDevice(string enumeratorSelection,
                              string sourcePNPDeviceID,
                              out PCIDeviceProperty destinationDeviceProperty)

        {
            bool bRet = false;
            List<PCIDeviceProperty> deviceProperties = null;

            //  Assign default value
            destinationDeviceProperty = null;

            if (string.IsNullOrEmpty(sourcePNPDeviceID) || string.IsNullOrWhiteSpace(sourcePNPDeviceID))
            {
                return bRet;
            }

            deviceProperties = new List<PCIDeviceProperty>();

            bRet = GetDevice(enumeratorSelection, ref deviceProperties);

            if (!bRet)
            {
                return bRet;
            }

            for (int i = 0; i < deviceProperties.Count; i++)
            {
                if (0 != string.Compare(deviceProperties[i].InstanceID, sourcePNPDeviceID, true, CultureInfo.InvariantCulture))
                {
                    continue;
                }

                destinationDeviceProperty = (PCIDeviceProperty)deviceProperties[i].Clone();
                break;
            }
            // Success depends on whether a match was found, not on the enumeration result.
            bRet = (null != destinationDeviceProperty);

            return bRet;
        }

        /// <summary>
        /// Searches present devices of all classes, filtered by the property's HardwareID as
        /// enumerator, for the one whose instance ID equals InstanceID. Only that device's first
        /// child is checked for the adapter class text, and only that child's first child for the
        /// disk class text; siblings are not visited. When both checks pass, the disk's device
        /// instance is resolved to a storage number, and destinationStorageDeviceNumber stays -1
        /// unless that step finds one.
        /// </summary>
        public bool GetDeviceNumber(PCIDeviceProperty sourceDeviceProperty,
                                    out int destinationStorageDeviceNumber)
        {
            bool bRet = false;
            bool bStop = false;

            IntPtr hDiskDriveDevices = IntPtr.Zero;

            uint uiIndex = 0;

            string strClassText = string.Empty;
            string strDisplayText = string.Empty;
            IntPtr hBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
            string strNextLevelClassText = string.Empty;
            string strDevice = string.Empty;

            destinationStorageDeviceNumber = -1;

            try
            {
                hDiskDriveDevices = DeviceInterfaceWrapper.SetupDiGetClassDevs(IntPtr.Zero, sourceDeviceProperty.HardwareID, IntPtr.Zero, (int)(DeviceInterfaceWrapper.DIGCF.DIGCF_ALLCLASSES | DeviceInterfaceWrapper.DIGCF.DIGCF_PRESENT));

                // An invalid set leaves nothing to search, so the number stays -1 and false is
                // returned.
                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE == hDiskDriveDevices)
                {
                    long lLastError = Marshal.GetLastWin32Error();
                    return bRet;
                }

                // uiIndex walks the set from zero. When SetupDiEnumDeviceInfo fails past the last
                // entry, the loop ends with bRet false, meaning no device passed every check.
                while (!bStop)
                {
                    uint uiRequiredSize = 0;
                    IntPtr hEnum = IntPtr.Zero;

                    DeviceInterfaceWrapper.SP_DEVINFO_DATA pCommonDevInfoiData = default(DeviceInterfaceWrapper.SP_DEVINFO_DATA);
                    pCommonDevInfoiData.cbSize = (uint)Marshal.SizeOf(pCommonDevInfoiData);

                    bRet = DeviceInterfaceWrapper.SetupDiEnumDeviceInfo(hDiskDriveDevices,
                                                                        uiIndex,
                                                                        ref pCommonDevInfoiData);

                    if (!bRet)
                    {
                        bStop = true;
                        continue;
                    }

                    // Receives the current device's instance ID, which is compared
                    // case-insensitively with InstanceID; any failed check moves on to the next
                    // index.
                    StringBuilder strInstancePathID = new StringBuilder(BUFFER_SIZE);

                    bRet = DeviceInterfaceWrapper.SetupDiGetDeviceInstanceId(hDiskDriveDevices,
                                                                             ref pCommonDevInfoiData,
                                                                             strInstancePathID,
                                                                             1024,
                                                                             out uiRequiredSize);

                    if (!bRet)
                    {
                        uiIndex++;
                        continue;
                    }

                    strDevice = strInstancePathID.ToString();

                    if (0 != string.Compare(sourceDeviceProperty.InstanceID, strDevice, true, CultureInfo.InvariantCulture))
                    {
                        uiIndex++;
                        continue;
                    }

                    uint ioParentDevInst = 0;
                    uint ioChildDevInst = 0;

                    // CM_Get_Child yields the first child of the matched device. ioParentDevInst
                    // holds that child because it becomes the parent for the next CM_Get_Child
                    // call.
                    if (DeviceInterfaceWrapper.CR_SUCCESS != DeviceInterfaceWrapper.CM_Get_Child(out ioParentDevInst,
                                                                          pCommonDevInfoiData.DevInst,
                                                                          0))
                    {
                        uiIndex++;
                        continue;
                    }

                    if (!CheckSameClassText(ioParentDevInst, TXT_SCSI_ADAPTER))
                    {
                        uiIndex++;
                        continue;
                    }

                    if (DeviceInterfaceWrapper.CR_SUCCESS != DeviceInterfaceWrapper.CM_Get_Child(out ioChildDevInst,
                                                                                                 ioParentDevInst,
                                                                                                 0))
                    {
                        uiIndex++;
                        continue;
                    }

                    if (!CheckSameClassText(ioChildDevInst, TXT_DISK_DRIVE))
                    {
                        uiIndex++;
                        continue;
                    }

                    // bRet becomes true once the disk-drive grandchild is reached, whether or not
                    // this lookup leaves the number at -1.
                    RetrieveStorageDeviceNumber(ioChildDevInst, out destinationStorageDeviceNumber);

                    bRet = true;
                    break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions go back to the caller after the finally block has released the device
                // set and the buffer.
                throw ex;
            }
            finally
            {
                // The device information set is released on every path out of the try, including
                // the early returns.
                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE != hDiskDriveDevices)
                {
                    DeviceInterfaceWrapper.SetupDiDestroyDeviceInfoList(hDiskDriveDevices);
                }

                if (IntPtr.Zero != hBuffer)
                {
                    Marshal.FreeHGlobal(hBuffer);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Looks up the device whose instance ID equals InstanceID, using that ID as the enumerator
        /// filter over present devices that expose interfaces. It then checks that the device's
        /// immediate parent has the adapter class text. RetrieveDeviceProperty reads that parent's
        /// properties, with a fixed setup class GUID, into destinationDeviceProperty. Exceptions
        /// are caught and reported as false, and destinationDeviceProperty stays null on any early
        /// failure.
        /// </summary>
        public bool GetParentDeviceProperty(PCIDeviceProperty sourceDeviceProperty,
                                            out PCIDeviceProperty destinationDeviceProperty)
        {
            bool bRet = false;
            bool bStop = false;

            IntPtr hDiskDriveDevices = IntPtr.Zero;

            uint uiIndex = 0;

            string strClassText = string.Empty;
            string strDisplayText = string.Empty;
            IntPtr hBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
            string strNextLevelClassText = string.Empty;
            string strDevice = string.Empty;
            DeviceInterfaceWrapper.DIGCF flags = DeviceInterfaceWrapper.DIGCF.DIGCF_ALLCLASSES | DeviceInterfaceWrapper.DIGCF.DIGCF_PRESENT;
            // DIGCF_DEVICEINTERFACE is added to the all-classes and present-only flags that
            // GetDeviceNumber uses.
            flags |= DeviceInterfaceWrapper.DIGCF.DIGCF_DEVICEINTERFACE;

            destinationDeviceProperty = null;

            try
            {
                hDiskDriveDevices = DeviceInterfaceWrapper.SetupDiGetClassDevs(IntPtr.Zero, sourceDeviceProperty.InstanceID, IntPtr.Zero, (uint)flags);

                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE == hDiskDriveDevices)
                {
                    long lLastError = Marshal.GetLastWin32Error();
                    return bRet;
                }

                while (!bStop)
                {
                    uint uiRequiredSize = 0;
                    IntPtr hEnum = IntPtr.Zero;

                    DeviceInterfaceWrapper.SP_DEVINFO_DATA pCommonDevInfoiData = default(DeviceInterfaceWrapper.SP_DEVINFO_DATA);
                    pCommonDevInfoiData.cbSize = (uint)Marshal.SizeOf(pCommonDevInfoiData);

                    bRet = DeviceInterfaceWrapper.SetupDiEnumDeviceInfo(hDiskDriveDevices,
                                                                        uiIndex,
                                                                        ref pCommonDevInfoiData);

                    if (!bRet)
                    {
                        bStop = true;
                        continue;
                    }

                    StringBuilder strInstancePathID = new StringBuilder(BUFFER_SIZE);

                    bRet = DeviceInterfaceWrapper.SetupDiGetDeviceInstanceId(hDiskDriveDevices,
                                                                             ref pCommonDevInfoiData,
                                                                             strInstancePathID,
                                                                             1024,
                                                                             out uiRequiredSize);

                    if (!bRet)
                    {
                        uiIndex++;
                        continue;
                    }

                    strDevice = strInstancePathID.ToString();

                    if (0 != string.Compare(sourceDeviceProperty.InstanceID, strDevice, true, CultureInfo.InvariantCulture))
                    {
                        uiIndex++;
                        continue;
                    }

                    uint ioParentDevInst = 0;

                    // Unlike GetDeviceNumber, this checks one level up: CM_Get_Parent yields the
                    // device's parent node.
                    if (DeviceInterfaceWrapper.CR_SUCCESS != DeviceInterfaceWrapper.CM_Get_Parent(out ioParentDevInst,
                                                                          pCommonDevInfoiData.DevInst,
                                                                          0))
                    {
                        uiIndex++;
                        continue;
                    }

                    if (!CheckSameClassText(ioParentDevInst, TXT_SCSI_ADAPTER))
                    {
                        uiIndex++;
                        continue;
                    }

                    // The loop stops at the first device that passes both checks, and
                    // RetrieveDeviceProperty's outcome becomes the result.
                    bRet = RetrieveDeviceProperty(ioParentDevInst, new Guid("4D36E97B-E325-11CE-BFC1-08002BE10318"),
                                                 out destinationDeviceProperty);
                    break;
                }
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE != hDiskDriveDevices)
                {
                    DeviceInterfaceWrapper.SetupDiDestroyDeviceInfoList(hDiskDriveDevices);
                }

                if (IntPtr.Zero != hBuffer)
                {
                    Marshal.FreeHGlobal(hBuffer);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Resolves a device instance handle to a storage number by scanning present devices that
        /// expose the interface class in guidDIskInterface. The same uiIndex drives both
        /// SetupDiEnumDeviceInterfaces and SetupDiEnumDeviceInfo, so the n-th interface is paired
        /// with the n-th device in the set. For the device whose DevInst equals sourceDevInst, the
        /// interface detail supplies a device path, which the string overload opens to read the
        /// number.
        /// </summary>
        protected bool RetrieveStorageDeviceNumber(uint sourceDevInst,
                                                   out int destinationStorageDeviceNumber)
        {
            bool bRet = false;
            bool bStop = false;


            IntPtr hDiskDriveDevices = IntPtr.Zero;

            uint uiIndex = 0;

            string strClassText = string.Empty;
            string strDisplayText = string.Empty;
            string strNextLevelClassText = string.Empty;
            string strDevice = string.Empty;

            destinationStorageDeviceNumber = -1;

            try
            {
                Guid guidDIskInterface = new Guid("53f56307-b6bf-11d0-94f2-00a0c91efb8b");

                hDiskDriveDevices = DeviceInterfaceWrapper.SetupDiGetClassDevs(ref guidDIskInterface,
                                                                               IntPtr.Zero,
                                                                               IntPtr.Zero,
                                                                               (uint)(DeviceInterfaceWrapper.DIGCF.DIGCF_DEVICEINTERFACE | DeviceInterfaceWrapper.DIGCF.DIGCF_PRESENT));

                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE == hDiskDriveDevices)
                {
                    long lLastError = Marshal.GetLastWin32Error();
                    return bRet;
                }

                // If either enumeration fails, the scan ends; when nothing matches,
                // destinationStorageDeviceNumber stays -1.
                while (!bStop)
                {
                    DeviceInterfaceWrapper.SP_DEVICE_INTERFACE_DATA pDeviceInterfaceData = default(DeviceInterfaceWrapper.SP_DEVICE_INTERFACE_DATA);
                    pDeviceInterfaceData.cbSize = (uint)Marshal.SizeOf(pDeviceInterfaceData);

                    bRet = DeviceInterfaceWrapper.SetupDiEnumDeviceInterfaces(hDiskDriveDevices,
                                                                              IntPtr.Zero,
                                                                              ref guidDIskInterface,
                                                                              uiIndex,
                                                                              ref pDeviceInterfaceData);

                    if (!bRet)
                    {
                        bStop = true;
                        continue;
                    }

                    // Get device information
                    DeviceInterfaceWrapper.SP_DEVINFO_DATA pDevInfoiData = default(DeviceInterfaceWrapper.SP_DEVINFO_DATA);
                    pDevInfoiData.cbSize = (uint)Marshal.SizeOf(pDevInfoiData);

                    bRet = DeviceInterfaceWrapper.SetupDiEnumDeviceInfo(hDiskDriveDevices,
                                                                        uiIndex,
                                                                        ref pDevInfoiData);

                    if (!bRet)
                    {
                        bStop = true;
                        continue;
                    }

                    if (pDevInfoiData.DevInst != sourceDevInst)
                    {
                        uiIndex++;
                        continue;
                    }

                    // Initialize SP_DEVINFO_DATA structure
                    DeviceInterfaceWrapper.SP_DEVINFO_DATA pStorageDevInfoiData = default(DeviceInterfaceWrapper.SP_DEVINFO_DATA);
                    pStorageDevInfoiData.cbSize = (uint)Marshal.SizeOf(pStorageDevInfoiData);

                    uint ioRequiredDetailLength = 0;

                    // The first detail call passes no buffer, only to learn the required size in
                    // ioRequiredDetailLength. Its return value is not checked, since a sizing call
                    // without a buffer reports failure.
                    DeviceInterfaceWrapper.SetupDiGetDeviceInterfaceDetail(hDiskDriveDevices,
                                                                           ref pDeviceInterfaceData,
                                                                           IntPtr.Zero,
                                                                           0,
                                                                           out ioRequiredDetailLength,
                                                                           ref pStorageDevInfoiData);

                    // A zero size means no detail is available for this interface, so it is
                    // skipped.
                    if (0 == ioRequiredDetailLength)
                    {
                        uiIndex++;
                        continue;
                    }

                    IntPtr pDeviceInterfaceDetailData = Marshal.AllocHGlobal((int)ioRequiredDetailLength);

                    DeviceInterfaceWrapper.DeviceInterfaceDetailData oInterfaceDetailData = new DeviceInterfaceWrapper.DeviceInterfaceDetailData();
                    // The path array takes the required length minus the 4-byte cbSize field; a
                    // required length of 100 gives 96 bytes.
                    oInterfaceDetailData.devicePath = new byte[ioRequiredDetailLength - 4];

                    // From MSDN : The cbSize member of SP_DEVICE_INTERFACE_DETAIL_DATA should contain the size, 
                    // in bytes, of the fixed part of the structure.For a 32 - bit system this value is 6. 
                    // For 64 - bit systems, the value is 8.
                    if (IntPtr.Size == 8)
                    {
                        oInterfaceDetailData.cbSize = 8;
                    }
                    else
                    {
                        oInterfaceDetailData.cbSize = 4 + Marshal.SystemDefaultCharSize;
                    }

                    // The header with cbSize is copied into unmanaged memory before the second
                    // call, because SetupDiGetDeviceInterfaceDetail checks cbSize in the buffer it
                    // fills.
                    Marshal.StructureToPtr(oInterfaceDetailData, pDeviceInterfaceDetailData, false);

                    bRet = DeviceInterfaceWrapper.SetupDiGetDeviceInterfaceDetail(hDiskDriveDevices,
                                                                                  ref pDeviceInterfaceData,
                                                                                  pDeviceInterfaceDetailData,
                                                                                  ioRequiredDetailLength,
                                                                                  out ioRequiredDetailLength,
                                                                                  ref pStorageDevInfoiData);

                    if (!bRet)
                    {
                        Marshal.FreeHGlobal(pDeviceInterfaceDetailData);
                        uiIndex++;
                        continue;
                    }

                    // The path string starts after the 4-byte cbSize at the head of the buffer,
                    // and the buffer is freed only after the string has been read out.
                    string strDevicePath = Marshal.PtrToStringAuto(IntPtr.Add(pDeviceInterfaceDetailData, 4));
                    Marshal.FreeHGlobal(pDeviceInterfaceDetailData);

                    // The string overload supplies the number; a failed open or query leaves it at
                    // -1.
                    RetrieveStorageDeviceNumber(strDevicePath, out destinationStorageDeviceNumber);
                    bRet = true;
                    break;
                } // end of while(!bStop)

                // This runs on every exit from the loop, so true is returned unless an exception
                // occurred; a missing match shows only as a -1 number.
                bRet = true;
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE != hDiskDriveDevices)
                {
                    DeviceInterfaceWrapper.SetupDiDestroyDeviceInfoList(hDiskDriveDevices);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Opens the device path and sends IOCTL_STORAGE_GET_DEVICE_NUMBER. Returns true only when
        /// a non-negative number was read; otherwise the output stays -1, as it does for an empty
        /// or null path.
        /// </summary>
        protected bool RetrieveStorageDeviceNumber(string sourceDevicePath,
                                                   out int destinationStorageDeviceNumber)
        {
            bool bRet = false;
            int lBytesReturned = 0;

            destinationStorageDeviceNumber = -1;

            if (string.IsNullOrEmpty(sourceDevicePath) || string.IsNullOrEmpty(sourceDevicePath))
            {
                return bRet;
            }

            // Access and share modes of 0 open the device for querying only, without read or write
            // access; trailing backslashes are removed from the path first.
            IntPtr hStorageDevice = IOAPISetWrapper.CreateFile(sourceDevicePath.TrimEnd('\\'),
                                                               0,
                                                               0,
                                                               IntPtr.Zero,
                                                               IOAPISetWrapper.FileMode.OPEN_EXISTING,
                                                               0,
                                                               IntPtr.Zero);

            if (DeviceInterfaceWrapper.INVALID_HANDLE_VALUE == hStorageDevice)
            {
                return bRet;
            }

            IOAPISetWrapper.STORAGE_DEVICE_NUMBER oStorageDeviceNumber = default(IOAPISetWrapper.STORAGE_DEVICE_NUMBER);
            int lOutBufferSize = Marshal.SizeOf(oStorageDeviceNumber);
            // The output buffer holds exactly one STORAGE_DEVICE_NUMBER and is freed after the
            // call, whether or not the call succeeded.
            IntPtr pStorageDeviceNumber = Marshal.AllocHGlobal(lOutBufferSize);

            bRet = IOAPISetWrapper.DeviceIoControl(hStorageDevice,
                                                   IOCTL_STORAGE_GET_DEVICE_NUMBER,
                                                   IntPtr.Zero, 0,
                                                   pStorageDeviceNumber, lOutBufferSize,
                                                   out lBytesReturned, IntPtr.Zero);
            
            if (bRet) 
            {
                // Only DeviceNumber is copied out of the returned structure.
                oStorageDeviceNumber = (IOAPISetWrapper.STORAGE_DEVICE_NUMBER) Marshal.PtrToStructure(pStorageDeviceNumber, typeof(IOAPISetWrapper.STORAGE_DEVICE_NUMBER));
                destinationStorageDeviceNumber = oStorageDeviceNumber.DeviceNumber;
            }

            Marshal.FreeHGlobal(pStorageDeviceNumber);

            IOAPISetWrapper.CloseHandle(hStorageDevice);

            // Success is judged from the number itself, so a call that succeeds but yields a
            // negative value still counts as failure.
            bRet = (destinationStorageDeviceNumber >= 0);
            return bRet;
        }
    }
}
