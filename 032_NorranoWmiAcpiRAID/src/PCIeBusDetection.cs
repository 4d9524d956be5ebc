/*
 * Reads the PCIe slot layout that the firmware reports through a WMI ACPI method class and turns
 * it into per-slot records. PCIeBusDetection is a lazily created singleton whose constructor gets
 * the WMI instance name and capability word from the base class. Only when the capability bit is
 * set does it read the hardware ID and create its cache list. Read walks every PCIeSlotIDs value,
 * fetches a UI text and an item text for each through WMI method calls, converts them into
 * PCIeDeviceDetectingInfo records, caches them and hands the caller clones. Static helpers find
 * entries whose Share value points at another slot, and PCIeSlotLocation expands a slot's bus,
 * device and function lists into PCIAddress values.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.WmiAcpi.RAID
{
    #region PCIeDeviceDetectingInfo

    /// <summary>
    /// One slot's detected settings. The constructor sets every enum property to its None,
    /// Unspecified or Unknown value, so a fresh instance describes no slot, and Clone and Equals
    /// both cover all eleven properties.
    /// </summary>
    public class PCIeDeviceDetectingInfo : IEquatable<PCIeDeviceDetectingInfo>
    {
        #region Constructor

        public PCIeDeviceDetectingInfo()
        {
            SlotID = PCIeSlotIDs.None;
            Title = string.Empty;
            Share = PCIeShareTypes.Unspecified;
            Port = PCIePortModes.Unspecified;
            Lanes = PCIeLanesModes.Unspecified;
            // Starts with empty device and function lists rather than null, which Clone, Equals
            // and RemoveShareSlot rely on when they read PcieBusAddress.
            PcieBusAddress = new PCIeSlotLocation();
            EcAddress = 0;
            Exist = false;
            I2CLocation = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.Unknown;
            DiskOffset = 0;
            bIsSwitchFlag = false;
        }

        #endregion

        /// <summary>
        /// Linear search that returns the index of the first entry whose SlotID matches, or -1 when
        /// the list is empty or holds no match; later entries with the same slot are never reached.
        /// </summary>
        public static int IndexOf(PCIeSlotIDs targetPCIeSlotID, List<PCIeDeviceDetectingInfo> targetPCIeDeviceDetectingInfos)
        {
            int tmpNotFoundIndex = -1;
            if (targetPCIeDeviceDetectingInfos.Count == 0)
            {
                return tmpNotFoundIndex;
            }

            for (int i = 0; i < targetPCIeDeviceDetectingInfos.Count; i++)
            {
                if (targetPCIeSlotID == targetPCIeDeviceDetectingInfos[i].SlotID)
                {
                    tmpNotFoundIndex = i;
                    break;
                }
            }

            return tmpNotFoundIndex;
        }

        #region Properties

        public PCIeSlotIDs SlotID { get; set; }

        public string Title { get; set; }

        public PCIeShareTypes Share { get; set; }

        public PCIePortModes Port { get; set; }

        public PCIeLanesModes Lanes { get; set; }

        public PCIeSlotLocation PcieBusAddress { get; set; }

        public UInt32 EcAddress { get; set; }

        public Boolean Exist { get; set; }

        public Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation I2CLocation
        {
            get;
            set;
        }

        public UInt32 DiskOffset { get; set; }

        public Boolean bIsSwitchFlag { get; set; }

        #endregion

        #region Clone

        public object Clone()
        {
            PCIeDeviceDetectingInfo other = new PCIeDeviceDetectingInfo();

            other.SlotID = SlotID;
            other.Title = Title;
            other.Share = Share;
            other.Port = Port;
            other.Lanes = Lanes;
            other.PcieBusAddress = PcieBusAddress;
            other.EcAddress = EcAddress;
            other.Exist = Exist;
            other.I2CLocation = I2CLocation;
            other.DiskOffset = DiskOffset;
            other.bIsSwitchFlag = bIsSwitchFlag;

            // Replaces the reference copied above with a separate copy of the location, so
            // changing the clone's device or function lists leaves this instance untouched.
            other.PcieBusAddress = (PCIeSlotLocation)PcieBusAddress.Clone();
            return other;
        }

        #endregion

        #region IEquatable<PCIeDeviceDetectingInfo> Implement

        /// <summary>
        /// Checks the fields one by one and returns false at the first difference; Title is
        /// compared case-insensitively under the invariant culture, so "Slot A" and "SLOT a" count
        /// as equal.
        /// </summary>
        public bool Equals(PCIeDeviceDetectingInfo other)
        {
            Boolean tmpReturn = false;

            if (SlotID != other.SlotID)
            {
                return tmpReturn;
            }

            if (Share != other.Share)
            {
                return tmpReturn;
            }

            if (Port != other.Port)
            {
                return tmpReturn;
            }

            if (Lanes != other.Lanes)
            {
                return tmpReturn;
            }

            // Compares the bus number and the device and function lists by value, so a clone
            // equals its source.
            if (!Object.ReferenceEquals(PcieBusAddress, other.PcieBusAddress) && (PcieBusAddress == null || other.PcieBusAddress == null || !PcieBusAddress.Equals(other.PcieBusAddress)))
            {
                return tmpReturn;
            }

            if (Exist != other.Exist)
            {
                return tmpReturn;
            }

            if (String.Compare(Title, other.Title, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return tmpReturn;
            }

            if (EcAddress != other.EcAddress)
            {
                return tmpReturn;
            }

            if (I2CLocation != other.I2CLocation)
            {
                return tmpReturn;
            }

            if (DiskOffset != other.DiskOffset)
            {
                return tmpReturn;
            }

            if(bIsSwitchFlag != other.bIsSwitchFlag)
            {
                return tmpReturn;
            }

            tmpReturn = true;
            return tmpReturn;
        }

        #endregion
    }

    #endregion

    #region PCIeBusDetection

    /// <summary>
    /// Singleton detector for the slot layout. The slot records are read from WMI by the first Read
    /// call that converts any of them, and are kept in m_pcieDeviceDescriptions for the life of the
    /// instance.
    /// </summary>
    public class PCIeBusDetection : GAS1PCIeDetectionBase
    {
        #region Constructor

        public PCIeBusDetection() : base()
        {
            UInt32 tmpCapability = 0;
            Boolean tmpRetrieveInstanceNameSuccessful = false;
            String tmpInstanceName = String.Empty;

            UInt32 tmpHardwareID = 0;

            // The instance name is stored first; RetrieveUIInfo, RetrieveItem and the other shown
            // WMI helpers return empty text without a call while it is blank.
            base.RetrieveInstanceName(out tmpRetrieveInstanceNameSuccessful, out tmpInstanceName);
            base.InstanceName = tmpInstanceName;

            base.RetrieveCapability(out tmpCapability);
            base.Capability = tmpCapability;
            // Supported only when the capability word has every bit of VAL_CAPABILITY_MASK set:
            // 0x00002001 masks to 0x2000 and passes, while 0x00000001 masks to 0 and fails.
            base.IsSupported = ((base.Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);

            // An unsupported instance keeps HardwareID at 0 and leaves m_pcieDeviceDescriptions
            // null; Read tests IsSupported before it touches the list.
            if(!base.IsSupported)
            {
                return;
            }

            RetrieveHardwareID(out tmpHardwareID);
            HardwareID = tmpHardwareID;

            m_pcieDeviceDescriptions = new List<PCIeDeviceDetectingInfo>();
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Created on first access and returned unchanged on later accesses while the field is set.
        /// </summary>
        public static PCIeBusDetection Instance
        {
            get
            {
                if ((m_instance) == null)
                {
                    m_instance = new PCIeBusDetection();
                }

                return m_instance;
            }
        }

        #endregion

        /// <summary>
        /// Writes newText to the firmware item with this ID through UpdateItem; blank text or a
        /// blank instance name makes it do nothing, and WMI errors propagate to the caller.
        /// </summary>
        public void EnableI2cSwitchbySlotItem(UInt32 applicationID, String newText)
        { 
            UpdateItem(applicationID, newText);
        }

        /// <summary>
        /// Returns true as soon as one entry has a Share other than Unspecified, which is the value
        /// given to slots that share with nothing. An empty list returns false.
        /// </summary>
        public static Boolean IsAnyShareSlot(List<PCIeDeviceDetectingInfo> pcieDeviceInfos)
        {
            Boolean bIsAnyShareSlot = false;

            if (pcieDeviceInfos.Count == 0)
            {
                return bIsAnyShareSlot;
            }

            foreach(PCIeDeviceDetectingInfo pcieDeviceInfoItem in pcieDeviceInfos)
            {
               if(pcieDeviceInfoItem.Share != PCIeShareTypes.Unspecified)
                {
                    bIsAnyShareSlot = true;
                    break;
                }
            }

            return bIsAnyShareSlot;
        }

        /// <summary>
        /// Fills the destination with clones of sharing entries that outweigh their partner. For
        /// each entry whose Share names another slot, the partner is found through To, and the
        /// entry is kept when it has more device numbers or more function numbers than the partner.
        /// The partner's SlotID is then recorded so that the partner is skipped when the loop
        /// reaches it. When the counts are equal, neither side is kept.
        /// </summary>
        public static void RemoveShareSlot(List<PCIeDeviceDetectingInfo> sourcePCIeDeviceInfos, ref List<PCIeDeviceDetectingInfo> destinationPCIeDeviceInfos)
        {
            List<PCIeSlotIDs> tmpSlots = null;
            int tmpFoundIndex = -1;
            Boolean tmpFound = false;

            int tmpM2DeviceNumberCount = 0;
            int tmpSameM2DeviceNumberCount = 0;
            int tmpM2FunctionNumberCount = 0;
            int tmpSameM2FunctionNumberCount = 0;

            // A null destination returns at once; otherwise it is cleared even when the source is
            // empty, so results from an earlier call do not carry over.
            if (destinationPCIeDeviceInfos == null)
            {
                return;
            }

            if(destinationPCIeDeviceInfos.Count > 0)
            {
                destinationPCIeDeviceInfos.Clear();
            }

            if (sourcePCIeDeviceInfos.Count == 0)
            {
                return;
            }

            tmpSlots = new List<PCIeSlotIDs>();

            for (int i = 0; i < sourcePCIeDeviceInfos.Count; i++)
            {
                // Entries whose Share is Unspecified are never copied to the destination.
                if(sourcePCIeDeviceInfos[i].Share != PCIeShareTypes.Unspecified)
                {
                    tmpFound = false;
                    if (tmpSlots.Count > 0)
                    {
                        // Skips an entry whose slot was already recorded as the losing partner of
                        // an earlier entry.
                        foreach(PCIeSlotIDs tmpTargetSlot in tmpSlots)
                        {
                            if(sourcePCIeDeviceInfos[i].SlotID == tmpTargetSlot)
                            {
                                tmpFound = true;
                                break;
                            }
                        }

                        if (tmpFound)
                        {
                            continue;
                        }
                    }

                    // Finds the partner slot. ShareWithM_2 maps to None, so such an entry finds a
                    // partner only if some entry has SlotID None.
                    tmpFoundIndex = PCIeDeviceDetectingInfo.IndexOf(To(sourcePCIeDeviceInfos[i].Share), sourcePCIeDeviceInfos);
                    if (tmpFoundIndex != -1)
                    {

                        tmpM2DeviceNumberCount = sourcePCIeDeviceInfos[i].PcieBusAddress.DeviceNumber.Count;
                        tmpSameM2DeviceNumberCount = sourcePCIeDeviceInfos[tmpFoundIndex].PcieBusAddress.DeviceNumber.Count;

                        tmpM2FunctionNumberCount = sourcePCIeDeviceInfos[i].PcieBusAddress.FunctionNumber.Count;
                        tmpSameM2FunctionNumberCount = sourcePCIeDeviceInfos[tmpFoundIndex].PcieBusAddress.FunctionNumber.Count;

                        // Example: Slot1, sharing with Slot2, has devices [0, 1], and Slot2,
                        // sharing with Slot1, has [0]; 2 > 1, so Slot2 is recorded and a clone of
                        // Slot1 is added, and Slot2 is skipped later. Either count being larger is
                        // enough.
                        if (tmpM2DeviceNumberCount > tmpSameM2DeviceNumberCount || tmpM2FunctionNumberCount > tmpSameM2FunctionNumberCount)
                        {
                            tmpSlots.Add(sourcePCIeDeviceInfos[tmpFoundIndex].SlotID);
                            destinationPCIeDeviceInfos.Add((PCIeDeviceDetectingInfo)sourcePCIeDeviceInfos[i].Clone());
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Maps ShareWithSlot1 through ShareWithSlot6 onto the matching slot ID by adding the slot
        /// base: ShareWithSlot3 (0x03) gives 0x20000003, which is Slot3. ShareWithM_2, Unspecified
        /// and any other value give None.
        /// </summary>
        public static PCIeSlotIDs To(PCIeShareTypes sourcePCIeShareType)
        {
            PCIeSlotIDs tmpReturn = PCIeSlotIDs.None;

            switch(sourcePCIeShareType)
            {
                case PCIeShareTypes.ShareWithSlot1:
                case PCIeShareTypes.ShareWithSlot2:
                case PCIeShareTypes.ShareWithSlot3:
                case PCIeShareTypes.ShareWithSlot4:
                case PCIeShareTypes.ShareWithSlot5:
                case PCIeShareTypes.ShareWithSlot6:
                    tmpReturn = (PCIeSlotIDs)(0x20000000 + (Int32)sourcePCIeShareType);
                    break;
                default:
                    break;
            }

            return tmpReturn;
        }

        #region Implement of GAS1PCIeDetectionBase

        /// <summary>
        /// Clears the caller's list, fills the cache from WMI if it is empty, then appends a clone
        /// of each cached record. A null list returns false untouched, and an unsupported instance
        /// returns false with the list cleared.
        /// </summary>
        public override bool Read(ref List<PCIeDeviceDetectingInfo> pCurrentInfos)
        {
            Boolean tmpReturn = false;
            UInt32 applicationID;
            String tmpCurrentUITextToken = String.Empty, tmpCurrentItemTextToken = String.Empty, TmpHardwareIDDecryptedToken = String.Empty, SMB = String.Empty;

            if (pCurrentInfos == null)
            {
                return tmpReturn;
            }

            if (pCurrentInfos.Count > 0)
            {
                pCurrentInfos.Clear();
            }

            if (!(base.IsSupported))
            {
                return tmpReturn;
            }

            // The cache is filled only while it is empty, so once any slot has been converted,
            // later calls make no WMI queries here; a call that converted nothing is retried on
            // the next call.
            if (m_pcieDeviceDescriptions.Count == 0)
            {
                // Enum.GetValues includes None and I2cSwitchMethod, so those IDs are queried too;
                // the enum value itself is the ID sent to the firmware.
                foreach (PCIeSlotIDs tmpSlot in Enum.GetValues(typeof(PCIeSlotIDs)))
                {
                    applicationID = (UInt32)tmpSlot;

                    // An exception for one slot is swallowed, so a failing query or conversion
                    // skips only that slot and the loop moves on.
                    try
                    {
                        RetrieveUIInfo(applicationID, out tmpCurrentUITextToken);
                        RetrieveItem(applicationID, out tmpCurrentItemTextToken);

                        if (applicationID == (UInt32)PCIeSlotIDs.I2cSwitchMethod)
                        {
                            PcieSlotsI2CSwitchInfo tmpDevicePcieInfo = new PcieSlotsI2CSwitchInfo();
                            tmpDevicePcieInfo.CurString = tmpCurrentItemTextToken;
                        }
                        else
                        {
                            PCIeDeviceDetectingInfo tmpDevicePcieInfo = null;

                            // A null result leaves the slot out of the cache.
                            PCIeDeviceConverter.To(tmpSlot, tmpCurrentUITextToken, tmpCurrentItemTextToken, TmpHardwareIDDecryptedToken, out tmpDevicePcieInfo);
                            if (tmpDevicePcieInfo != null)
                            { 
                                m_pcieDeviceDescriptions.Add(tmpDevicePcieInfo);
                            }
                        }
                    }
                    catch(Exception)
                    {
                        // no process
                    }
                }
            }

            if (m_pcieDeviceDescriptions.Count > 0)
            {
                for (int i = 0; i < m_pcieDeviceDescriptions.Count; i++)
                {
                    // Clones go out so that callers cannot change the cached records through the
                    // list they receive.
                    pCurrentInfos.Add((PCIeDeviceDetectingInfo)(m_pcieDeviceDescriptions[i]).Clone());
                }
            }

            // True only when at least one clone was added; on the early returns above the result
            // stays false.
            tmpReturn = (pCurrentInfos.Count > 0);

            return tmpReturn;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Backing field of Instance; null until the first access.
        /// </summary>
        private static PCIeBusDetection m_instance;

        /// <summary>
        /// Cache filled by Read; it is created only when the capability check in the constructor
        /// passes.
        /// </summary>
        private List<PCIeDeviceDetectingInfo> m_pcieDeviceDescriptions;

        #endregion
    }

    #endregion

    #region GAS1PCIeDetectionBase

    /// <summary>
    /// Base for detectors that call methods of the GSA1_ACPIMethod WMI class in root\WMI. Each
    /// helper builds the object path from ManagementPath and InstanceName and passes the method and
    /// parameter names defined below.
    /// </summary>
    public abstract class GAS1PCIeDetectionBase : GAS1AcpiMethodBase
    {
        #region Constant

        protected const String TXT_METHOD_GET_HARDWARE_ID = "EZVGetHwId";
        protected const String TXT_METHOD_GET_UI_INFO = "EZVGetUIInfo";
        protected const String TXT_PARAMETER_ID = "Id";

        protected const String TXT_PARAMETER_VALUE = "Value";

        protected const String TXT_METHOD_GET_ITEM = "EZVGetItem";
        protected const String TXT_METHOD_SET_ITEM = "EZVSetItem";
        
        protected const String TXT_METHOD_GET_VOLTAGE = "EZVGetVoltage";
        protected const String TXT_METHOD_SET_VOLTAGE = "EZVSetVoltage";

        protected const String TXT_METHOD_GET_FW_TAG = "GsaGetFWTagString";

        protected const String TXT_METHOD_SMB_SEND_BYTE = "SMBSendByte";
        protected const String TXT_METHOD_SMB_REC_BYTE = "SMBReceiveByte";
        protected const String TXT_PARAMETER_I2C_ADDR = "i2cAddr";

        /// <summary>
        /// Bit that PCIeBusDetection requires in Capability before it reports itself supported.
        /// </summary>
        protected const UInt32 VAL_CAPABILITY_MASK = 0x00002000;
        protected const UInt32 VAL_VOLTAGE_SETTING_AUTO = 0x00;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the WMI location and resets the detection state; a blank MutexName means the
        /// helpers below run without a mutex.
        /// </summary>
        public GAS1PCIeDetectionBase() : base()
        {
            WmiNamespace = "root\\WMI";
            ManagementPath = "GSA1_ACPIMethod";
            InstanceName = String.Empty;
            Capability = 0;
            HardwareID = 0;
            IsSupported = false;
            IsDisposed = false;

            MutexName = String.Empty;
        }

        #endregion
        
        /// <summary>
        /// PCIeBusDetection implements this by clearing the list, filling it with cloned slot
        /// records and returning whether any were added.
        /// </summary>
        public abstract Boolean Read(ref List<PCIeDeviceDetectingInfo> pCurrentInfos);

        #region Properties

        public UInt32 HardwareID { get; protected set; }

        /// <summary>
        /// Name of a system-wide mutex held around RetrieveItem, RetrievePartNumber and
        /// SMBRetrieveByte; a blank name turns the locking off.
        /// </summary>
        public String MutexName { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Any failure of the firmware read yields 0, so a failed read cannot be told apart from a
        /// hardware ID that is actually 0.
        /// </summary>
        protected void RetrieveHardwareID(out UInt32 pHardwareID)
        {
            try
            {
                base.RetrieveDataFromBios(TXT_METHOD_GET_HARDWARE_ID, out pHardwareID);
            }
            catch
            {
                pHardwareID = 0;
            }
        }

        /// <summary>
        /// Calls EZVGetUIInfo with the slot ID in Id and returns its Value output as text. A blank
        /// instance name returns an empty string without a call, no mutex is taken, and WMI
        /// exceptions reach the caller.
        /// </summary>
        protected void RetrieveUIInfo(UInt32 applicationID, out String pCurrentTextToken)
        {
            ManagementBaseObject tmpInMethodParameters;
            ManagementBaseObject tmpOutMethodParameters;
            String tmpMethodName = TXT_METHOD_GET_UI_INFO;
            String tmpInstancePath = String.Empty;

            pCurrentTextToken = String.Empty;

            if (String.IsNullOrEmpty(InstanceName) || String.IsNullOrWhiteSpace(InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(tmpMethodName) || String.IsNullOrWhiteSpace(tmpMethodName))
            {
                return;
            }

            // Example: with instance name ABC the path becomes GSA1_ACPIMethod.InstanceName='ABC',
            // looked up in root\WMI.
            tmpInstancePath = String.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
            ManagementObject tmpManagementObject = new ManagementObject(WmiNamespace, tmpInstancePath, null);

            tmpInMethodParameters = tmpManagementObject.GetMethodParameters(tmpMethodName);

            // The ID is cast to Int32 before it is stored; the slot IDs, such as 0x20000001, fit
            // in that range.
            tmpInMethodParameters["Id"] = (Int32)applicationID;

            tmpOutMethodParameters = tmpManagementObject.InvokeMethod(tmpMethodName, tmpInMethodParameters, null);
            // Convert.ToString turns a null Value into an empty string.
            pCurrentTextToken = Convert.ToString(tmpOutMethodParameters[TXT_PARAMETER_VALUE]);
        }

        /// <summary>
        /// Same query as RetrieveUIInfo, but against EZVGetItem and, when MutexName is set, under
        /// the named mutex.
        /// </summary>
        protected void RetrieveItem(UInt32 applicationID, out String pCurrentTextToken)
        {
            ManagementBaseObject tmpInMethodParameters;
            ManagementBaseObject tmpOutMethodParameters;

            String tmpMethodName = TXT_METHOD_GET_ITEM;
            String tmpInstancePath = String.Empty;

            Boolean bRet = false;
            Mutex tmpMutex = null;

            pCurrentTextToken = String.Empty;

            if (String.IsNullOrEmpty(InstanceName) || String.IsNullOrWhiteSpace(InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(tmpMethodName) || String.IsNullOrWhiteSpace(tmpMethodName))
            {
                return;
            }

            try
            {
                if (!String.IsNullOrEmpty(MutexName) && !String.IsNullOrWhiteSpace(MutexName))
                {
                    // Asks for initial ownership. When the mutex already exists, the constructor
                    // does not grant ownership, so WaitOne blocks until the holder releases it and
                    // this thread owns it.
                    tmpMutex = new Mutex(true, MutexName, out bRet);
                    if (!bRet)
                    {
                        tmpMutex.WaitOne();
                    }
                }

                tmpInstancePath = String.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
                ManagementObject tmpManagementObject = new ManagementObject(WmiNamespace, tmpInstancePath, null);

                tmpInMethodParameters = tmpManagementObject.GetMethodParameters(tmpMethodName);

                tmpInMethodParameters[TXT_PARAMETER_ID] = (Int32)applicationID;

                tmpOutMethodParameters = tmpManagementObject.InvokeMethod(tmpMethodName, tmpInMethodParameters, null);
                pCurrentTextToken = Convert.ToString(tmpOutMethodParameters[TXT_PARAMETER_VALUE]);
            }
            catch
            {
                // Rethrows the exception unchanged; the finally block still runs and releases the
                // mutex.
                throw;
            }
            finally
            {
                // Released on success and on failure alike, so other processes waiting on the same
                // name are not left blocked by a failed call.
                if (tmpMutex != null)
                {
                    tmpMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Calls EZVSetItem with the ID and the new text. Its output is not read, so only the
        /// absence of an exception signals success. Blank text or a blank instance name returns
        /// without a call, and no mutex is taken.
        /// </summary>
        protected void UpdateItem(UInt32 applicationID, string newText)
        {
            ManagementBaseObject tmpInMethodParameters;

            String tmpMethodName = TXT_METHOD_SET_ITEM;
            String tmpInstancePath = String.Empty;

            if (String.IsNullOrEmpty(newText) || String.IsNullOrWhiteSpace(newText))
            {
                return;
            }

            if (String.IsNullOrEmpty(InstanceName) || String.IsNullOrWhiteSpace(InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(tmpMethodName) || String.IsNullOrWhiteSpace(tmpMethodName))
            {
                return;
            }

            try
            {              
                tmpInstancePath = String.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
                ManagementObject tmpManagementObject = new ManagementObject(WmiNamespace, tmpInstancePath, null);

                tmpInMethodParameters = tmpManagementObject.GetMethodParameters(tmpMethodName);

                tmpInMethodParameters[TXT_PARAMETER_ID] = (Int32)applicationID;
                tmpInMethodParameters[TXT_PARAMETER_VALUE] = newText;

                tmpManagementObject.InvokeMethod(tmpMethodName, tmpInMethodParameters, null);
            }
            catch
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// Calls GsaGetFWTagString with its input parameters left at their defaults and returns the
        /// Value output as text, under the named mutex when one is set.
        /// </summary>
        protected void RetrievePartNumber(out String pCurrentTextToken)
        {
            ManagementBaseObject tmpInMethodParameters;
            ManagementBaseObject tmpOutMethodParameters;

            String tmpMethodName = TXT_METHOD_GET_FW_TAG;
            String tmpInstancePath = String.Empty;

            Boolean bRet = false;
            Mutex tmpMutex = null;

            pCurrentTextToken = String.Empty;

            if (String.IsNullOrEmpty(InstanceName) || String.IsNullOrWhiteSpace(InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(tmpMethodName) || String.IsNullOrWhiteSpace(tmpMethodName))
            {
                return;
            }

            try
            {
                if (!String.IsNullOrEmpty(MutexName) && !String.IsNullOrWhiteSpace(MutexName))
                {
                    tmpMutex = new Mutex(true, MutexName, out bRet);
                    if (!bRet)
                    {
                        tmpMutex.WaitOne();
                    }
                }

                tmpInstancePath = String.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
                ManagementObject tmpManagementObject = new ManagementObject(WmiNamespace, tmpInstancePath, null);

                tmpInMethodParameters = tmpManagementObject.GetMethodParameters(tmpMethodName);

                tmpOutMethodParameters = tmpManagementObject.InvokeMethod(tmpMethodName, tmpInMethodParameters, null);
                pCurrentTextToken = Convert.ToString(tmpOutMethodParameters[TXT_PARAMETER_VALUE]);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (tmpMutex != null)
                {
                    tmpMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Calls SMBReceiveByte and returns its Value output as text, under the named mutex when
        /// one is set.
        /// </summary>
        protected void SMBRetrieveByte(out String pCurrentTextToken)
        {
            ManagementBaseObject tmpInMethodParameters;
            ManagementBaseObject tmpOutMethodParameters;

            String tmpMethodName = TXT_METHOD_SMB_REC_BYTE;
            String tmpInstancePath = String.Empty;

            Boolean bRet = false;
            Mutex tmpMutex = null;

            pCurrentTextToken = String.Empty;

            if (String.IsNullOrEmpty(InstanceName) || String.IsNullOrWhiteSpace(InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(tmpMethodName) || String.IsNullOrWhiteSpace(tmpMethodName))
            {
                return;
            }

            try
            {
                if (!String.IsNullOrEmpty(MutexName) && !String.IsNullOrWhiteSpace(MutexName))
                {
                    tmpMutex = new Mutex(true, MutexName, out bRet);
                    if (!bRet)
                    {
                        tmpMutex.WaitOne();
                    }
                }

                tmpInstancePath = String.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);
                ManagementObject tmpManagementObject = new ManagementObject(WmiNamespace, tmpInstancePath, null);

                tmpInMethodParameters = tmpManagementObject.GetMethodParameters(tmpMethodName);

                // The address is a fixed value; this method gives a caller no way to choose
                // another.
                tmpInMethodParameters[TXT_PARAMETER_I2C_ADDR] = 0xEE;

                tmpOutMethodParameters = tmpManagementObject.InvokeMethod(tmpMethodName, tmpInMethodParameters, null);
                pCurrentTextToken = Convert.ToString(tmpOutMethodParameters[TXT_PARAMETER_VALUE]);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (tmpMutex != null)
                {
                    tmpMutex.ReleaseMutex();
                }
            }
        }

        #endregion
    }

    #endregion

    #region PCIeSlotIDs

    /// <summary>
    /// Slot IDs double as the firmware IDs sent in Id. Each SlotN is 0x20000000 plus N, which is
    /// the arithmetic To(PCIeShareTypes) relies on, and None (0) is the value a fresh
    /// PCIeDeviceDetectingInfo holds.
    /// </summary>
    public enum PCIeSlotIDs : int
    {
        None = 0x00000000,
        I2cSwitchMethod = 0x20000000,
        Slot1 = 0x20000001,
        Slot2 = 0x20000002,
        Slot3 = 0x20000003,
        Slot4 = 0x20000004,
        Slot5 = 0x20000005,
        Slot6 = 0x20000006,
    }

    #endregion

    #region Internal Enums

    internal enum PCIeDeviceArrangeRules : int
    {
        NotSupported = 0,
        OneSlot = 1,
        SeveralSlot = 2,

    }

    #endregion
    
    #region PCIePortModes

    /// <summary>
    /// Unspecified (0xFF) is the default that the PCIeDeviceDetectingInfo constructor gives Port.
    /// </summary>
    public enum PCIePortModes : int
    {
        PE1 = 0x00,
        PE2 = 0x01,
        PE3 = 0x02,
        Unspecified = 0xFF
    }

    #endregion

    #region PCIeLanesModes

    public enum PCIeLanesModes : int
    {
        Lanes_X16 = 0x00,
        /// <summary>
        /// AnyLane has the same value as Lanes_X16, so the two compare equal and cannot be told
        /// apart at run time.
        /// </summary>
        AnyLane = Lanes_X16,
        Lanes_X8_Low = 0x01,
        Lanes_X8_High = 0x02,

        /// <summary>
        /// Each R variant is the plain value with 0x08 added: 0x01 becomes 0x09 and 0x02 becomes
        /// 0x0A.
        /// </summary>
        Lanes_R_X16 = 0x08,
        Lanes_R_X8_Low = 0x09,
        Lanes_R_X8_High = 0x0A,

        Unspecified = 0xFF
    }

    #endregion

    #region PCIeShareTypes

    /// <summary>
    /// ShareWithSlotN equals N so that To can add it to the slot base; ShareWithM_2 has no slot
    /// counterpart and maps to None.
    /// </summary>
    public enum PCIeShareTypes : int
    {
        ShareWithSlot1 = 0x01,
        ShareWithSlot2 = 0x02,
        ShareWithSlot3 = 0x03,
        ShareWithSlot4 = 0x04,
        ShareWithSlot5 = 0x05,
        ShareWithSlot6 = 0x06,
        ShareWithM_2 = 0x64,
        Unspecified = 0xFF
    }

    #endregion

    #region PCIeSlotLocation

    /// <summary>
    /// Bus number plus lists of device and function numbers for one slot; a slot may list several
    /// devices under one function, or several functions under one device.
    /// </summary>
    public class PCIeSlotLocation
    {
        public PCIeSlotLocation()
        {
            BusNumber = 0x00;
            DeviceNumber = new List<UInt32>();
            FunctionNumber = new List<UInt32>();
        }


        public UInt32 BusNumber { get; set; }
        public List<UInt32> DeviceNumber { get; set; }
        public List<UInt32> FunctionNumber { get; set; }

        /// <summary>
        /// Copies both lists element by element into fresh lists, so the copy and the source can
        /// change independently.
        /// </summary>
        public object Clone()
        {
            PCIeSlotLocation pcieSlotLocation = new PCIeSlotLocation();

            pcieSlotLocation.BusNumber = BusNumber;

            for (Int32 i = 0; i < DeviceNumber.Count; i++)
            {
                pcieSlotLocation.DeviceNumber.Add(DeviceNumber[i]);
            }

            for (Int32 i = 0; i < FunctionNumber.Count; i++)
            {
                pcieSlotLocation.FunctionNumber.Add(FunctionNumber[i]);
            }

            return pcieSlotLocation;
        }

        /// <summary>
        /// Compares the bus number and both lists entry by entry; lists of different length
        /// compare unequal.
        /// </summary>
        public bool Equals(PCIeSlotLocation other)
        {
            Boolean tmpReturn = false;

            if (BusNumber != other.BusNumber)
            {
                return tmpReturn;
            }

            if (DeviceNumber.Count != other.DeviceNumber.Count || FunctionNumber.Count != other.FunctionNumber.Count)
            {
                return tmpReturn;
            }

            tmpReturn = true;
            // Order matters: device lists [1, 2] and [2, 1] compare unequal.
            for (Int32 i = 0; i < DeviceNumber.Count; i++)
            {
                if (other.DeviceNumber[i] != DeviceNumber[i])
                {
                    tmpReturn = false;
                    break;
                }
            }

            if (!tmpReturn)
            {
                return tmpReturn;
            }

            for (Int32 i = 0; i < FunctionNumber.Count; i++)
            {
                if (other.FunctionNumber[i] != FunctionNumber[i])
                {
                    tmpReturn = false;
                    break;
                }
            }

            return tmpReturn;
        }

        /// <summary>
        /// Expands the location into one PCIAddress per device or per function. The destination is
        /// left empty when either list is empty, or when both hold several.
        /// </summary>
        public static void To(PCIeSlotLocation sourcePosition, ref List<PCIAddress> destinationPosition)
        {
            // A null destination returns unchanged; otherwise the destination is cleared before
            // any other check.
            if(destinationPosition == null)
            {
                return;
            }

            if(destinationPosition.Count > 0)
            {
                destinationPosition.Clear();
            }

            if(sourcePosition.DeviceNumber.Count == 0)
            { 
                return;
            }

            if (sourcePosition.FunctionNumber.Count == 0)
            {
                return;
            }

            // One or several devices share one function number.
            if (sourcePosition.DeviceNumber.Count >= 1 && sourcePosition.FunctionNumber.Count == 1)
            {
                // Example: bus 3, devices [0, 1] and function [0] give two addresses, bus 3 device
                // 0 function 0 and bus 3 device 1 function 0.
                for(int i = 0; i < sourcePosition.DeviceNumber.Count; i++)
                {
                    destinationPosition.Add(new PCIAddress
                    {
                        BusNumber = sourcePosition.BusNumber,
                        DeviceNumber = sourcePosition.DeviceNumber[i],
                        FunctionNumber = sourcePosition.FunctionNumber[0]
                    });
                }

                return;
            }

            // Example: bus 3, device [2] and functions [0, 1] give bus 3 device 2 function 0 and
            // bus 3 device 2 function 1.
            if(sourcePosition.DeviceNumber.Count == 1 && sourcePosition.FunctionNumber.Count > 1)
            {
                for(int i = 0; i < sourcePosition.FunctionNumber.Count; i++)
                { 
                    destinationPosition.Add(new PCIAddress
                    {
                        BusNumber = sourcePosition.BusNumber,
                        DeviceNumber = sourcePosition.DeviceNumber[0],
                        FunctionNumber = sourcePosition.FunctionNumber[i]
                    });
                }
            }
        }
    }

    #endregion

    #region PcieSlotsI2CSwitchInfo

    /// <summary>
    /// Holds the text returned for the I2cSwitchMethod ID, together with an index, a title and a
    /// list of strings.
    /// </summary>
    public class PcieSlotsI2CSwitchInfo : IEquatable<PcieSlotsI2CSwitchInfo>
    {
        #region Constructor

        public PcieSlotsI2CSwitchInfo()
        {
            CurIndex = 0;
            Title = string.Empty;
            // Slots starts as null rather than as an empty list, so code that reads it must check
            // for null.
            Slots = null;
            CurString = string.Empty;
        }

        #endregion

        public static int IndexOf(PCIeSlotIDs targetPCIeSlotID, List<PcieSlotsI2CSwitchInfo> targetPCIeDeviceDetectingInfos)
        {
            int tmpNotFoundIndex = -1;
          
            return tmpNotFoundIndex;
        }

        public int CurIndex { get; set; }

        public string Title { get; set; } 

        public List<string> Slots { get; set; }

        public string CurString { get; set; }
      
        #region Clone

        /// <summary>
        /// Title and CurString are immutable strings, but Slots is assigned by reference, so the
        /// clone and the source share one list.
        /// </summary>
        public object Clone()
        {
            PcieSlotsI2CSwitchInfo other = new PcieSlotsI2CSwitchInfo();

            other.CurIndex = CurIndex;
            other.Title = Title;
            other.Slots = Slots;
            other.CurString = CurString;

            return other;
        }

        #endregion

        #region IEquatable<PcieSlotsI2CSwitchInfo> Implement

        /// <summary>
        /// Compares CurIndex, then Title and CurString case-insensitively under the invariant
        /// culture; Slots takes no part, so two instances with different lists can be equal.
        /// </summary>
        public bool Equals(PcieSlotsI2CSwitchInfo other)
        {
            Boolean tmpReturn = false;

            if (CurIndex != other.CurIndex)
            {
                return tmpReturn;
            }

            if (String.Compare(Title, other.Title, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return tmpReturn;
            }

            if (String.Compare(CurString, other.CurString, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return tmpReturn;
            }

            tmpReturn = true;
            return tmpReturn;
        }

        #endregion
    }

    #endregion
}
