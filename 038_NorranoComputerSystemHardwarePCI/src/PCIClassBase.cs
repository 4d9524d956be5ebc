/*
 * Gathers Windows device properties into PCIDeviceProperty objects through SetupAPI and the
 * configuration manager. GetDevice walks every present device under an enumerator name and fills a
 * caller's list. The protected RetrieveDeviceProperty overloads build one object for a single
 * device instance handle, either straight from the configuration manager or by finding the handle
 * in a device interface set and passing the matching entry to the overload that reads from a set
 * entry. CheckSameClassText compares a device's setup class name with a given text. The methods
 * that read properties each allocate their own 1024-byte unmanaged buffer, free it in a finally
 * block, and leave any longer property unread.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    #region references
    using Norrano.Win32.MS;
    using Norrano.Win32.MS.DeviceInstallation;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Text; 
    #endregion

    /// <summary>
    /// Holds no instance state, so the shared Instance and any derived object behave the same. Each
    /// call opens and releases its own device information set and buffers.
    /// </summary>
    public class PCIClassBase
    {
        #region properties
        /// <summary>
        /// Cast to IntPtr, this gives the all-ones handle that SetupDiGetClassDevs returns on
        /// failure. Every handle check in the class compares against it.
        /// </summary>
        protected const Int64 INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// Byte size of each unmanaged property buffer, also passed to the native calls as the
        /// buffer length. Any property whose data needs more than 1024 bytes fails its query, and
        /// that field keeps its fallback value.
        /// </summary>
        protected const int BUFFER_SIZE = 1024;

        /// <summary>
        /// Created on the first read of Instance and then reused for the rest of the process.
        /// </summary>
        private static PCIClassBase m_instance = null;

        public static PCIClassBase Instance
        {
            get
            {
                // The null-coalescing assignment builds the object only when none exists yet, so
                // later reads return the same reference.
                m_instance = m_instance ?? new PCIClassBase();
                return m_instance;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Returns true only when at least one device was added to pCurrentDeviceProperties. The
        /// list is cleared first, so it never mixes results from two calls. enumeratorSelection is
        /// passed as the enumerator filter of SetupDiGetClassDevs. Together with DIGCF_PRESENT and
        /// DIGCF_ALLCLASSES, this lists devices of every setup class that are currently present
        /// under that enumerator. A device is skipped, not reported, when its hardware ID cannot be
        /// read or needs more than BUFFER_SIZE bytes.
        /// </summary>
        public bool GetDevice(string enumeratorSelection, ref List<PCIDeviceProperty> pCurrentDeviceProperties)
        {
        #region local variables
            bool bResult = false;
            bool bEnd = false;
            IntPtr hDeviceInfoSet = System.IntPtr.Zero;
            uint nCurrentDeviceIndex = 0;
            string strEnumerator = enumeratorSelection;
            string strTemp = string.Empty;
            string className = string.Empty;
            // One buffer is reused for every property of every device. Each successful query
            // overwrites it, and the result is copied out as a managed string before the next
            // query runs.
            IntPtr pBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
        #endregion

            // A null list cannot be filled, so the method reports false without touching SetupAPI.
            if (pCurrentDeviceProperties == null)
            {
                return bResult;
            }

            // Stale entries from an earlier call are dropped, which keeps the final Count check a
            // true measure of this enumeration.
            if ( pCurrentDeviceProperties.Count > 0)
            {
                pCurrentDeviceProperties.Clear();
            }

            try
            {
                // Opens the device information set that the loop indexes into. The finally block
                // destroys it only when it is not the invalid handle.
                hDeviceInfoSet = DeviceInterfaceWrapper.SetupDiGetClassDevs(
                    System.IntPtr.Zero,
                    strEnumerator,
                    System.IntPtr.Zero,
                    (uint)(DeviceInterfaceWrapper.DIGCF.DIGCF_PRESENT | DeviceInterfaceWrapper.DIGCF.DIGCF_ALLCLASSES));

                // When the set cannot be created, the method returns false here. The finally block
                // still frees pBuffer.
                if ( hDeviceInfoSet == (IntPtr)INVALID_HANDLE_VALUE)
                    return bResult;

                uint nSizeOfMemoryReceiveData = 0;
                uint RegDataType = 0;
                IntPtr pMemoryReceiveData = IntPtr.Zero;
                DeviceInterfaceWrapper.SP_DEVINFO_DATA DeviceInfoData = new DeviceInterfaceWrapper.SP_DEVINFO_DATA();

                // Retrieve a context structure for a device interface of a device information set.
                while (!bEnd)
                {
                    // cbSize must be set to the structure size before each SetupDiEnumDeviceInfo
                    // call, because the API checks it to accept the structure.
                    DeviceInfoData.cbSize = (uint)Marshal.SizeOf<DeviceInterfaceWrapper.SP_DEVINFO_DATA>(DeviceInfoData);
                    // Enumeration ends at the first index SetupDiEnumDeviceInfo rejects, which
                    // happens once the index passes the last device. Every other path advances
                    // nCurrentDeviceIndex by one so the loop moves on. For example, with three
                    // devices, indices 0 to 2 are read and index 3 ends the loop.
                    bResult = DeviceInterfaceWrapper.SetupDiEnumDeviceInfo(hDeviceInfoSet, nCurrentDeviceIndex, ref DeviceInfoData);
                    if( !bResult )
                    {
                        bEnd = true;
                        continue;
                    }

                    // Call this function with PropertyBuffer set to null to get the buffersize only
                    // Call it again with a proper size buffer to get the registry property
                    // buffer overrun, means your hardwareid has more than 1024 bytes
                    DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                            hDeviceInfoSet,
                            ref DeviceInfoData,
                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_HARDWAREID,
                            ref RegDataType,
                            IntPtr.Zero,
                            0,
                            ref nSizeOfMemoryReceiveData);

                    // The return value below is ERROR_INSUFFICIENT_BUFFER, so forget again
                    Int64 nGetLastError = Marshal.GetLastWin32Error();
                    // The sizing call with a null buffer is expected to fail with
                    // ERROR_INSUFFICIENT_BUFFER, which proves a hardware ID exists and sets the
                    // required size. Any other error means the device has no readable hardware ID,
                    // so it is skipped.
                    if (nGetLastError != (Int64)DeviceInterfaceWrapper.ErrorCode.ERROR_INSUFFICIENT_BUFFER)
                    {
                      // Increment the iterator
                      nCurrentDeviceIndex++;
                      continue;
                    }
                    else
                    {
                        // The required size is in bytes. A hardware ID list needing, say, 1100
                        // bytes would not fit the 1024-byte buffer, so that device is skipped
                        // rather than read partially.
                        if (nSizeOfMemoryReceiveData > BUFFER_SIZE)
                        {
                            // Increment the iterator
                            nCurrentDeviceIndex++;
                            continue;
                        }
                        else
                        {
                            // This second call actually fills pBuffer with the hardware ID list.
                            // If it still fails, the device is skipped and nothing is added for
                            // it.
                            bResult = DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                hDeviceInfoSet,
                                ref DeviceInfoData,
                                (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_HARDWAREID,
                                ref RegDataType,
                                pBuffer,
                                BUFFER_SIZE,
                                ref nSizeOfMemoryReceiveData);

                            if (!bResult)
                            {

                                // Increment the iterator
                                nCurrentDeviceIndex++;
                                continue;
                            }

                            PCIDeviceProperty pCurrentDeviceProperty = new PCIDeviceProperty();
                            // PtrToStringAuto stops at the first null character. For a
                            // multi-string property such as the hardware ID list, only the first
                            // entry is kept.
                            string strBuffer = Marshal.PtrToStringAuto(pBuffer);
                            pCurrentDeviceProperty.HardwareID = strBuffer;
                            strBuffer = strBuffer.ToLowerInvariant();

                            // Each optional property is first set to an empty string and then
                            // overwritten only when its query succeeds. A device without, for
                            // example, a friendly name still gets a non-null value.
                            pCurrentDeviceProperty.FriendlyName = string.Empty;
                            // The same pBuffer and BUFFER_SIZE are used for every property.
                            // nSizeOfMemoryReceiveData and RegDataType are overwritten by each
                            // call and are not read afterwards.
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_FRIENDLYNAME,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.FriendlyName = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DeviceType = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_DEVTYPE,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DeviceType = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DeviceClass = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_CLASS,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DeviceClass = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DeviceManufacturer = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_MFG,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DeviceManufacturer = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DeviceLocation = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                          hDeviceInfoSet,
                                                          ref DeviceInfoData,
                                                          (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_LOCATION_INFORMATION,
                                                          ref RegDataType,
                                                          pBuffer,
                                                          BUFFER_SIZE,
                                                          ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DeviceLocation = Marshal.PtrToStringAuto(pBuffer);
                            }

                            
                            pCurrentDeviceProperty.DevicePath = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_LOCATION_PATHS,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DevicePath = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DevicePhysicalObjectName = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_PHYSICAL_DEVICE_OBJECT_NAME,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DevicePhysicalObjectName = Marshal.PtrToStringAuto(pBuffer);
                            }

                            pCurrentDeviceProperty.DeviceDescription = string.Empty;
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_DEVICEDESC,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.DeviceDescription = Marshal.PtrToStringAuto(pBuffer);
                            }

                            // InstanceID
                            StringBuilder sbInstanceId = new StringBuilder(BUFFER_SIZE);
                            // Reads the instance ID into a StringBuilder of BUFFER_SIZE
                            // characters. If this fails, InstanceID is not assigned and keeps
                            // whatever PCIDeviceProperty starts with.
                            if ( DeviceInterfaceWrapper.SetupDiGetDeviceInstanceId(
                                                        hDeviceInfoSet,
                                                        ref DeviceInfoData,
                                                        sbInstanceId,
                                                        BUFFER_SIZE,
                                                        out nSizeOfMemoryReceiveData))
                            {
                                pCurrentDeviceProperty.InstanceID = sbInstanceId.ToString();
                            }

                            // A return of 0 (CR_SUCCESS) means the configuration manager wrote the
                            // device ID for this devnode into pBuffer. On any other code, DeviceID
                            // is left unassigned.
                            if ( DeviceInterfaceWrapper.CM_Get_Device_ID(DeviceInfoData.DevInst, pBuffer, BUFFER_SIZE, 0) == 0)
                            {
                                pCurrentDeviceProperty.DeviceID = Marshal.PtrToStringAuto(pBuffer);
                            }

                            uint nDevNodeStatus = 0;
                            uint nProblemNumber = 0;
                            // Enable is set only when the devnode status can be read. If
                            // CM_Get_DevNode_Status fails, Enable keeps its initial value.
                            if ( DeviceInterfaceWrapper.CM_Get_DevNode_Status(out nDevNodeStatus, out nProblemNumber, DeviceInfoData.DevInst, 0) == 0)
                            {
                                // A device counts as disabled only when DN_HAS_PROBLEM is set and
                                // DN_DISABLEABLE is clear. A problem device that can still be
                                // disabled, or any device without a problem flag, is reported as
                                // enabled.
                                if ((((nDevNodeStatus & DeviceInterfaceWrapper.DN_HAS_PROBLEM) > 0) && ((nDevNodeStatus & DeviceInterfaceWrapper.DN_DISABLEABLE) <= 0)))
                                {
                                    pCurrentDeviceProperty.Enable = false;
                                }
                                else
                                {
                                    pCurrentDeviceProperty.Enable = true;
                                }

                            }

                            // Only devices that got past the hardware ID checks reach this point,
                            // so every list entry has a HardwareID.
                            pCurrentDeviceProperties.Add(pCurrentDeviceProperty);

                            // Increment the iterator
                            nCurrentDeviceIndex++;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the native calls are passed on to the caller, but only after the
                // finally block has released the set and the buffer.
                throw ex;
            }
            finally
            {
                //
                // Free any resource
                //
                if ( hDeviceInfoSet != (IntPtr)INVALID_HANDLE_VALUE)
                    DeviceInterfaceWrapper.SetupDiDestroyDeviceInfoList(hDeviceInfoSet);
                // Frees the shared property buffer on every path that reaches the try, including
                // the early return on an invalid set handle.
                if ( pBuffer != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(pBuffer);
            }

            // The return value depends only on the list, so a run where every device was skipped
            // reports false even though enumeration succeeded.
            bResult = (pCurrentDeviceProperties.Count > 0);
            return bResult;
        }

        /// <summary>
        /// Checks whether the setup class name of a device instance matches the given class text.
        /// </summary>
        protected bool CheckSameClassText(uint targetDevInst, string targetClassText)
        {
        #region local constants
            // Configuration manager property codes are the SetupAPI SPDRP codes plus one. This one
            // asks for the device's setup class name.
            const uint CM_DRP_CLASS = 0x08;
        #endregion
        #region local variables
            bool bResult = false;
            IntPtr pBuffer = System.IntPtr.Zero;
            uint nBufferSize = BUFFER_SIZE;
            RegistryValueKind registryValueKind = RegistryValueKind.None;
            uint targetProperty = CM_DRP_CLASS;
            string deviceClassText = string.Empty;
        #endregion

            // An empty or blank class text can never match, so the method returns false without
            // querying the device.
            if( string.IsNullOrEmpty(targetClassText) || string.IsNullOrWhiteSpace(targetClassText))
            {
                return bResult;
            }

            try
            {
                pBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
                // nBufferSize is passed in as the buffer length and updated by the call. A match
                // is only attempted when the call returns 0 and reports a non-zero size.
                if ( (DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                        targetDevInst,
                                                                        targetProperty,
                                                                        out registryValueKind,
                                                                        pBuffer,
                                                                        ref nBufferSize,
                                                                        0 )== 0) 
                                                                        && ( nBufferSize > 0))
                {
                    // The buffer is read as an ANSI string and compared with the target ignoring
                    // case under the invariant culture. For example, a device class of "net"
                    // matches a target of "Net".
                    bResult =  string.Compare(
                                   Marshal.PtrToStringAnsi(pBuffer),
                                   targetClassText,
                                   ignoreCase: true,
                                   CultureInfo.InvariantCulture) == 0;
  
                }
            }
            catch
            {
                // Any exception, including one from the native call, is reported as no match
                // instead of reaching the caller.
                bResult = false;
            }
            finally
            {
                if (pBuffer != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(pBuffer);
            }

            return bResult;
        }

        /// <summary>
        /// Retrieves a device's properties through the configuration manager based on the device instance handle.
        /// </summary>
        protected bool RetrieveDeviceProperty(uint targetDevInst, out PCIDeviceProperty pCurrentDeviceProperty)
        {
        #region local constants
            // These codes address devnode registry properties through
            // CM_Get_DevNode_Registry_Property, where each value is one above the matching SPDRP
            // code.
            const uint CM_DRP_DEVICEDESC = 0x01;
            const uint CM_DRP_HARDWAREID = 0x02;
            const uint CM_DRP_CLASS = 0x08;
            const uint CM_DRP_MFG = 0x0C;
            const uint CM_DRP_FRIENDLYNAME = 0x0D;
            const uint CM_DRP_LOCATION_INFORMATION = 0x0E;
            const uint CM_DRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0F;
            // Derived from the SetupAPI enum plus one rather than written as a literal, following
            // the same offset the other codes use.
            const uint CM_DRP_LOCATION_PATHS = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_LOCATION_PATHS + 1;
        #endregion
        #region local variables
            bool bResult = false;
            IntPtr pBuffer = System.IntPtr.Zero;
            uint nBufferSize = BUFFER_SIZE;
            RegistryValueKind registryValueKind = RegistryValueKind.None;
            uint targetProperty = CM_DRP_CLASS;
            string strBuffer = string.Empty;
            uint nDevNodeStatus = 0;
            uint nProblemNumber = 0;
            pCurrentDeviceProperty = null;
        #endregion
            
            try
            {
                pBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
                // The object is created before any query, so the caller gets a non-null result
                // whenever no exception occurs, even if every query below fails. DeviceType is
                // never set by this overload.
                pCurrentDeviceProperty = new PCIDeviceProperty();

                // Query the description of a device instance.
                targetProperty = CM_DRP_HARDWAREID;
                // This first query uses the nBufferSize value from initialization. A hardware ID
                // that cannot be read leaves HardwareID unassigned, but the method continues.
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                          targetDevInst,
                                                          targetProperty,
                                                          out registryValueKind,
                                                          pBuffer,
                                                          ref nBufferSize,
                                                          0) == 0)
                {
                    pCurrentDeviceProperty.HardwareID = Marshal.PtrToStringAuto(pBuffer);
                }

                // CM_Get_DevNode_Registry_Property overwrites nBufferSize with the size it used,
                // so it is reset to the full buffer length before each call. Without the reset, a
                // 40-byte hardware ID would limit the next query to 40 bytes.
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_Device_ID(
                                                targetDevInst,
                                                pBuffer, 
                                                (int)(nBufferSize), 
                                                0) == 0)
                {
                    // Both InstanceID and DeviceID take the same configuration manager device ID
                    // string in this overload.
                    pCurrentDeviceProperty.InstanceID = Marshal.PtrToStringAuto(pBuffer);
                    pCurrentDeviceProperty.DeviceID = Marshal.PtrToStringAuto(pBuffer);
                }

                //Friendly Name
                targetProperty = CM_DRP_FRIENDLYNAME;
                // Each remaining property follows the same pattern: reset the length, select the
                // code, and assign the field only when the call returns 0. A failed query leaves
                // that field as PCIDeviceProperty initializes it.
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                   targetDevInst,
                                                                   targetProperty,
                                                                   out registryValueKind,
                                                                   pBuffer,
                                                                   ref nBufferSize,
                                                                   0 ) == 0)
                {

                    pCurrentDeviceProperty.FriendlyName = Marshal.PtrToStringAuto(pBuffer);
                }

                //Device Description
                targetProperty = CM_DRP_DEVICEDESC;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                    targetDevInst,
                                                                    targetProperty,
                                                                    out registryValueKind,
                                                                    pBuffer,
                                                                    ref nBufferSize,
                                                                    0 ) == 0)
                {
                    pCurrentDeviceProperty.DeviceDescription = Marshal.PtrToStringAuto(pBuffer);
                }

                //Manufacturer
                targetProperty = CM_DRP_MFG;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                       targetDevInst,
                                                                       targetProperty,
                                                                       out registryValueKind,
                                                                       pBuffer,
                                                                       ref nBufferSize,
                                                                       0) == 0)
                {
                    pCurrentDeviceProperty.DeviceManufacturer = Marshal.PtrToStringAuto(pBuffer);
                }


                targetProperty = CM_DRP_CLASS;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                       targetDevInst,
                                                                       targetProperty,
                                                                       out registryValueKind,
                                                                       pBuffer,
                                                                       ref nBufferSize,
                                                                       0 ) == 0)
                {
                    pCurrentDeviceProperty.DeviceClass = Marshal.PtrToStringAuto(pBuffer);
                }

                // Location Information
  
                targetProperty = CM_DRP_LOCATION_INFORMATION;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                        targetDevInst,
                                                                        targetProperty,
                                                                        out registryValueKind,
                                                                        pBuffer,
                                                                        ref nBufferSize,
                                                                        0) == 0)
                {
                    pCurrentDeviceProperty.DeviceLocation = Marshal.PtrToStringAuto(pBuffer);
                }

                targetProperty = CM_DRP_LOCATION_PATHS;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                       targetDevInst,
                                                                       targetProperty,
                                                                       out registryValueKind,
                                                                       pBuffer,
                                                                       ref nBufferSize,
                                                                       0) == 0)
                {
                    pCurrentDeviceProperty.DevicePath = Marshal.PtrToStringAuto(pBuffer);
                }

          
  
                 targetProperty = CM_DRP_PHYSICAL_DEVICE_OBJECT_NAME;
                nBufferSize = BUFFER_SIZE;
                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Registry_Property(
                                                                      targetDevInst,
                                                                      targetProperty,
                                                                      out registryValueKind,
                                                                      pBuffer,
                                                                      ref nBufferSize,
                                                                      0) == 0)
                {
                    pCurrentDeviceProperty.DevicePhysicalObjectName = Marshal.PtrToStringAuto(pBuffer);
                }

                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Status(
                                                        out nDevNodeStatus,
                                                        out nProblemNumber,
                                                        targetDevInst,
                                                        0) == 0)
                {
                    // Uses the same rule as GetDevice: a device is disabled only when it has a
                    // problem and cannot be disabled. Enable stays unassigned when the status
                    // query fails.
                    if ((((nDevNodeStatus & DeviceInterfaceWrapper.DN_HAS_PROBLEM) > 0) && 
                                                        ( (nDevNodeStatus & DeviceInterfaceWrapper.DN_DISABLEABLE) <= 0)))
                    { 
                        pCurrentDeviceProperty.Enable = false;
                    }
                    else
                    {
                        pCurrentDeviceProperty.Enable = true;
                    }

                }

                // Reaching this line means no exception occurred, so true is returned whatever the
                // individual queries reported.
                bResult = true;
            }
            catch
            {
                // An exception is reported as false. pCurrentDeviceProperty may still hold the
                // partly filled object created above.
                bResult = false;
            }
            finally
            {
                if (pBuffer != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(pBuffer);
            }
            return bResult;
        }

        /// <summary>
        /// Retrieves a device's properties by searching the present devices of a device interface class for the device instance handle.
        /// </summary>
        protected bool RetrieveDeviceProperty(
                                uint targetDevInst,
                                Guid targetDeviceInterfaceGuid,
                                out PCIDeviceProperty pCurrentDeviceProperty)
        {
        #region local variables
            bool bResult = false;
            bool bEnd = false;
            IntPtr hDeviceInfoSet = System.IntPtr.Zero;
            uint nCurrentDeviceIndex = 0;
            string strHardwareId = string.Empty;
            string strFriendlyName = string.Empty;
            string strDeviceDescription = string.Empty;
            string strDeviceClass = string.Empty;
            Guid targetDeviceGuid = targetDeviceInterfaceGuid;
        #endregion
        #region local constants
            // The set holds present devices that expose device interfaces. The loop below then
            // matches entries by device instance handle rather than by interface.
            DeviceInterfaceWrapper.DIGCF DIGCFFlag = DeviceInterfaceWrapper.DIGCF.DIGCF_PRESENT |
                                                     DeviceInterfaceWrapper.DIGCF.DIGCF_ALLCLASSES |
                                                     DeviceInterfaceWrapper.DIGCF.DIGCF_DEVICEINTERFACE;
        #endregion
            
            // Stays null unless a matching entry is found and the set-entry overload succeeds, so
            // null is the signal that no properties were obtained.
            pCurrentDeviceProperty = null;

            try
            {
                // The interface GUID is passed by reference through a local copy, as the ref
                // overload of SetupDiGetClassDevs requires.
                hDeviceInfoSet = DeviceInterfaceWrapper.SetupDiGetClassDevs(
                                                                    ref targetDeviceGuid,
                                                                    IntPtr.Zero,
                                                                    IntPtr.Zero,
                                                                    (uint)DIGCFFlag);

                // Retrieve a context structure for a device interface of a device information set.

                if( hDeviceInfoSet == (IntPtr)INVALID_HANDLE_VALUE)
                {
                     Int64 code = Marshal.GetLastWin32Error();
                    return bResult;
                }
                DeviceInterfaceWrapper.SP_DEVINFO_DATA DeviceInfoData = new DeviceInterfaceWrapper.SP_DEVINFO_DATA();

                // A linear search: each entry's DevInst is compared with targetDevInst until a
                // match is found or SetupDiEnumDeviceInfo runs out of entries.
                while (!bEnd)
                {
                    DeviceInfoData.cbSize = (uint)Marshal.SizeOf<DeviceInterfaceWrapper.SP_DEVINFO_DATA>(DeviceInfoData);
                    bResult = DeviceInterfaceWrapper.SetupDiEnumDeviceInfo(hDeviceInfoSet, nCurrentDeviceIndex, ref DeviceInfoData);
                    if( !bResult )
                    {
                        bEnd = true;
                        continue;
                    }

                    // Non-matching entries only advance the index. Their properties are never
                    // read.
                    if ( DeviceInfoData.DevInst != targetDevInst)
                    {
                        nCurrentDeviceIndex++;
                        continue;
                    }
                    else
                    {
                        if (pCurrentDeviceProperty == null)
                        {
                            pCurrentDeviceProperty = new PCIDeviceProperty();
                        }
                        // The set-entry overload sets its out parameter to null on entry and
                        // assigns it only on success. The object created just above is therefore
                        // replaced, and a failed read leaves pCurrentDeviceProperty null.
                        bResult = this.RetrieveDeviceProperty(hDeviceInfoSet, ref DeviceInfoData, out pCurrentDeviceProperty);
                        bEnd = true;
                    }
                }

                // After enumeration finishes without an exception, true is returned even when no
                // entry matched or the delegated read failed. A null pCurrentDeviceProperty is
                // what tells those cases apart.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // Destroys the set on every path where it was created. The invalid-handle early
                // return skips this because the handle equals INVALID_HANDLE_VALUE.
                if ( hDeviceInfoSet != (IntPtr)INVALID_HANDLE_VALUE)
                    DeviceInterfaceWrapper.SetupDiDestroyDeviceInfoList(hDeviceInfoSet);
            }
            return bResult;
        }

        /// <summary>
        /// Retrieves a device's properties from a device information set.
        /// </summary>
        protected bool RetrieveDeviceProperty(
                       IntPtr hDeviceInfoSet,
                       ref DeviceInterfaceWrapper.SP_DEVINFO_DATA DeviceInfoData,
                       out PCIDeviceProperty pCurrentDeviceProperty)
        {
        #region local variables
            bool bResult = false;
            // Unlike GetDevice, there is no sizing call here. Properties are queried straight into
            // this 1024-byte buffer, and anything larger fails its query.
            IntPtr pBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
            uint nBufferSize = BUFFER_SIZE;
            uint nSizeOfMemoryReceiveData = 0;
            uint RegDataType = 0;
            uint targetProperty = 0;
            uint nDevNodeStatus = 0;
            uint nProblemNumber = 0;
            pCurrentDeviceProperty = null;
        #endregion

            try
            {
                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_HARDWAREID;
                // The hardware ID is required. If it cannot be read into the buffer, the method
                // returns false with pCurrentDeviceProperty still null, and no other property is
                // queried.
                bResult = DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                          hDeviceInfoSet,
                          ref DeviceInfoData,
                          targetProperty,
                          ref RegDataType,
                          pBuffer,
                          BUFFER_SIZE,
                          ref nSizeOfMemoryReceiveData);

                if (!bResult)
                {
                    return bResult;
                }

                // All reads go into this local object. The out parameter is only assigned at the
                // end, so an exception part way through never hands back a half-filled result.
                PCIDeviceProperty pLocalCurrentDeviceProperty = new PCIDeviceProperty();

                pLocalCurrentDeviceProperty.HardwareID = Marshal.PtrToStringAuto(pBuffer);

                // Each optional property is set to an empty string before its query and
                // overwritten only on success, so every string field except the IDs is non-null.
                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_FRIENDLYNAME;
                pLocalCurrentDeviceProperty.FriendlyName = string.Empty;
                if (DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                           hDeviceInfoSet,
                                                           ref DeviceInfoData,
                                                           targetProperty,
                                                           ref RegDataType,
                                                           pBuffer,
                                                           BUFFER_SIZE,
                                                           ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.FriendlyName = Marshal.PtrToStringAuto(pBuffer);
                }

                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_DEVTYPE;
                pLocalCurrentDeviceProperty.DeviceType = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                              hDeviceInfoSet,
                                                              ref DeviceInfoData,
                                                              targetProperty,
                                                              ref RegDataType,
                                                              pBuffer,
                                                              BUFFER_SIZE,
                                                              ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.DeviceType = Marshal.PtrToStringAuto(pBuffer);
                }


                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_CLASS;
                pLocalCurrentDeviceProperty.DeviceClass = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            targetProperty,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.DeviceClass = Marshal.PtrToStringAuto(pBuffer);
                }


                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_MFG;
                pLocalCurrentDeviceProperty.DeviceManufacturer = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                       hDeviceInfoSet,
                                       ref DeviceInfoData,
                                       targetProperty,
                                       ref RegDataType,
                                       pBuffer,
                                       BUFFER_SIZE,
                                       ref nSizeOfMemoryReceiveData)) {
                    pLocalCurrentDeviceProperty.DeviceManufacturer = Marshal.PtrToStringAuto(pBuffer);
                }


                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_LOCATION_INFORMATION;
                pLocalCurrentDeviceProperty.DeviceLocation = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                                            targetProperty,
                                                            ref RegDataType,
                                                            pBuffer,
                                                            BUFFER_SIZE,
                                                            ref nSizeOfMemoryReceiveData)) {
                    pLocalCurrentDeviceProperty.DeviceLocation = Marshal.PtrToStringAuto(pBuffer);
                }

                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_LOCATION_PATHS;
                pLocalCurrentDeviceProperty.DevicePath = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                              hDeviceInfoSet,
                                                              ref DeviceInfoData,
                                                              targetProperty,
                                                              ref RegDataType,
                                                              pBuffer,
                                                              BUFFER_SIZE,
                                                              ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.DevicePath = Marshal.PtrToStringAuto(pBuffer);
                }

                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_PHYSICAL_DEVICE_OBJECT_NAME;
                pLocalCurrentDeviceProperty.DevicePhysicalObjectName = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                              hDeviceInfoSet,
                                                              ref DeviceInfoData,
                                                              targetProperty,
                                                              ref RegDataType,
                                                              pBuffer,
                                                              BUFFER_SIZE,
                                                              ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.DevicePhysicalObjectName = Marshal.PtrToStringAuto(pBuffer);
                }

                targetProperty = (uint)DeviceInterfaceWrapper.eSPDRP.SPDRP_DEVICEDESC;
                pLocalCurrentDeviceProperty.DeviceDescription = string.Empty;
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceRegistryProperty(
                                                               hDeviceInfoSet,
                                                               ref DeviceInfoData,
                                                               targetProperty,
                                                               ref RegDataType,
                                                               pBuffer,
                                                               BUFFER_SIZE,
                                                               ref nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.DeviceDescription = Marshal.PtrToStringAuto(pBuffer);
                }


                // InstanceID
                StringBuilder sbInstanceId = new StringBuilder((int)nBufferSize);
                // nBufferSize stays at BUFFER_SIZE throughout this overload, so it serves as both
                // the StringBuilder capacity and the length limit for the instance ID and device
                // ID calls.
                if ( DeviceInterfaceWrapper.SetupDiGetDeviceInstanceId(
                                                            hDeviceInfoSet,
                                                            ref DeviceInfoData,
                                             sbInstanceId,
                                             nBufferSize,
                                             out nSizeOfMemoryReceiveData))
                {
                    pLocalCurrentDeviceProperty.InstanceID = sbInstanceId.ToString();
                }

                // A return of 0 means the device ID string was written to pBuffer for this entry's
                // devnode.
                if ( DeviceInterfaceWrapper.CM_Get_Device_ID(
                                                DeviceInfoData.DevInst,
                                                pBuffer,
                                                ( int )( nBufferSize ),
                                                0 ) == 0)
                {
                    pLocalCurrentDeviceProperty.DeviceID = Marshal.PtrToStringAuto(pBuffer);
                }

                if ( DeviceInterfaceWrapper.CM_Get_DevNode_Status(
                                                        out nDevNodeStatus,
                                                        out nProblemNumber,
                                                        DeviceInfoData.DevInst,
                                                        0) == 0)
                {
                    // Uses the same status rule as the other methods: disabled only when a problem
                    // is flagged and the device is not disableable.
                    if ((((nDevNodeStatus & DeviceInterfaceWrapper.DN_HAS_PROBLEM) > 0) &&
                                                      ((nDevNodeStatus & DeviceInterfaceWrapper.DN_DISABLEABLE) <= 0)))
                    { 
                        pLocalCurrentDeviceProperty.Enable = false;
                    }
                    else
                    {
                        pLocalCurrentDeviceProperty.Enable = true;
                    }

                }
                // The caller receives a clone of the local object rather than the local object
                // itself.
                pCurrentDeviceProperty = (PCIDeviceProperty)pLocalCurrentDeviceProperty.Clone();
                bResult = true;
            }
            catch
            {
                // Any exception makes the method return false and leaves pCurrentDeviceProperty
                // null, since the clone above would not have been reached.
                bResult = false;
            }
            finally
            {
                if (pBuffer != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(pBuffer);
            }
            return bResult;
        }

        #endregion
    }
}
