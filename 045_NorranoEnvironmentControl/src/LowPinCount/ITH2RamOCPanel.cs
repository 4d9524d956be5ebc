/*
 * Exposes a table of OCPanel control records kept in the chip's H2RAM shared memory, for IT8790F
 * and IT8791E chips only. The constructor probes two chip registers and the firmware version and
 * sets Supported, and every public method returns early while it is false. Each memory operation
 * enables shared memory, mounts a 0x200-byte window, runs one table action, then reverts the
 * enable and unmounts in its finally block. The table action is one of zero, create, update, read,
 * or flip one attribute bit per slot. The table is DeviceControlMaxCount slots of 32 bytes at byte
 * i * 32, with every 32-bit field byte-swapped on little-endian hosts on the way in and out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.OCPanel;
using Norrano.Utilities;
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Built on ITH2RamBase, which supplies the register and shared-memory access used here;
    /// construction throws NotSupportedException for other chips and otherwise leaves Supported
    /// false unless every probe step passes.
    /// </summary>
    internal class ITH2RamOCPanel : ITH2RamBase
    {
        /// <summary>
        /// Bytes per control slot: slot i starts at i * 32, so 16 slots span exactly 512 (0x200)
        /// bytes, the size mounted and cleared below.
        /// </summary>
        private const int VAL_MAX_CTRL_CHUNK_SIZE = 32;
        /// <summary>
        /// Number of application IDs reported once a firmware version is found; it equals the nine
        /// IDs accepted by CheckSupport4ApplicationID.
        /// </summary>
        private const int VAL_MAX_CTRL_COUNT = 9;

        /// <summary>
        /// 0x0B00 is the same offset the constructor adds to the H2RAM base address.
        /// </summary>
        private const int EC_SPACE_OFFSET_BASE = 0x0B00;
        /// <summary>
        /// 512 bytes, from 0x0B00 up to but not including 0x0D00, which is 16 slots of 32 bytes.
        /// </summary>
        private const int MAX_EC_SPACE_BUFFER_SIZE = 0x0200;//0x0B~0x0D
        /// <summary>
        /// Byte offsets of the seven 32-bit fields inside one slot; the ID, precision and current
        /// value at 0, 4 and 8 are also written as literals below, and bytes 28 to 31 of a slot are
        /// only ever zeroed by ClearMemory.
        /// </summary>
        private const int EC_SPACE_OFFSET_CTRL_ID = 0;
        private const int EC_SPACE_OFFSET_CTRL_PRECISION = 4;
        private const int EC_SPACE_OFFSET_CTRL_CURRENT = 8;
        private const int EC_SPACE_OFFSET_CTRL_INCREMENT = 12;
        private const int EC_SPACE_OFFSET_CTRL_MINIMUM = 16;
        private const int EC_SPACE_OFFSET_CTRL_MAXIMUM = 20;
        private const int EC_SPACE_OFFSET_CTRL_ATTRIBUTE = 24;

        /// <summary>
        /// Bit numbers within the attribute word after ToLittleEndian: bit 4 (mask 0x10) is toggled
        /// by EnableSoftwareActiveBit, bit 30 (0x40000000) set by RaiseSoftwareRefreshBit, and bit
        /// 31 (0x80000000) cleared by ClearRefreshBit.
        /// </summary>
        private const int ATTRIBUTE_BITPOS_SW_ACTIVEBIT = 4;
        private const int ATTRIBUTE_BITPOS_SW_REFRESHBIT = 30;
        private const int ATTRIBUTE_BITPOS_EC_REFRESHBIT = 31;

        #region "Public Property"
        /// <summary>
        /// Set to VAL_MAX_CTRL_COUNT (9) when a nonzero firmware version is read, otherwise left at
        /// 0; Supported is true exactly when this is above 0.
        /// </summary>
        public int AppilcationIdCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Number of slots every scan loop walks; 16 once a firmware version is found, else 0,
        /// which makes those loops do nothing.
        /// </summary>
        public int DeviceControlMaxCount
        {
            get;
            protected set;
        }
        #endregion

        #region "Public Method"
        /// <summary>
        /// Probes in order: chip model, register 0x58, bit 4 of register 0x00, firmware version;
        /// any failed step after the chip check returns early with Supported still false instead of
        /// throwing.
        /// </summary>
        public ITH2RamOCPanel(Chip chip, ushort baseAddress, ushort gpioAddress, ushort h2ramAddressBits, byte version)
        {
            bool bHandled = false;
            int mainVersion = 0;
            int subVersion = 0;

            // Only these two chip models pass; any other value throws before any field is set.
            if ((chip == Chip.IT8790F) || (chip == Chip.IT8791E))
            {
                bHandled = true;
            }

            if (!bHandled)
            {
                throw new NotSupportedException();
            }

            this.BaseAddress = baseAddress;
            this.chip = chip;
            this.Version = version;
            // Register reads go through an address register at base + 5 and a data register at
            // base + 6, e.g. base 0x0A00 gives 0x0A05 and 0x0A06.
            this.AddressRegister = (ushort)(baseAddress + 0x05);
            this.DataRegister = (ushort)(baseAddress + 0x06);
            this.GpioAddress = gpioAddress;
            this.Supported = false;

            //1.Check this function is supported or not
            bool bIsSuccess = false;
            // Register 0x58 must read back 0x90 with success reported, otherwise the object stays
            // unsupported.
            byte val = this.ReadByte(0x58, out bIsSuccess);

            if (!bIsSuccess || (val != 0x90))
                return;

            // Bit 4 (0x10) of register 0x00 must be set, and that read must also report success.
            if ((this.ReadByte(0x00, out bIsSuccess) & 0x10) == 0)
                return;

            if (!bIsSuccess)
                return;

            this.H2RamAddressBits = h2ramAddressBits;

            //2.Get H2Ram Address
            uint chipAddressBits = h2ramAddressBits;
            // Address build, e.g. h2ramAddressBits 0xE0: 0xFF000000 | (0xE0 << 16) = 0xFFE00000,
            // plus 0x0B00 gives an H2RamBaseAddress of 0xFFE00B00.
            uint param = 0xFF000000 | (chipAddressBits << 16);

            param += 0x0B00;

            this.H2RamBaseAddress = param;

            this.H2RamPhysicalAddress = (ulong)0;

            //3.Determine firmware version
            RetrieveFirmwareVersion(out mainVersion, out subVersion);

            // A 0.0 version is the failure value from RetrieveFirmwareVersion, so Supported stays
            // false.
            if ((mainVersion == 0) && (subVersion == 0))
                return;

            int applicationIdCount = 0;
            int deviceControlMaxCount = 0;
            // Any nonzero version yields 9 application IDs and 16 slots.
            this.RetrieveBasicConfig(mainVersion, subVersion, out applicationIdCount, out deviceControlMaxCount);
            this.AppilcationIdCount = applicationIdCount;
            this.DeviceControlMaxCount = deviceControlMaxCount;
            this.Supported = (applicationIdCount > 0);
        }

        /// <summary>
        /// Zeroes the whole 512-byte table; errors from enabling, mounting or writing are
        /// swallowed, so the caller gets no signal of failure. Afterwards IsInitMemory reports
        /// false until WriteData(true, ...) writes an entry with an accepted ID into slot 0.
        /// </summary>
        public void Clear()
        {
            if (!this.Supported)
                return;

            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                this.ClearMemory();

            }
            catch
            {
            }
            finally
            {
                // Mirrors the enable at the top: shared memory is switched off only when the out
                // flag from EnableShareMemory(true, ...) came back false, and unmount runs only
                // after a successful mount.
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }

        /// <summary>
        /// Reports whether slot 0 holds one of the nine accepted application IDs; returns false
        /// when unsupported, when the mount fails, or on any exception.
        /// </summary>
        public bool IsInitMemory()
        {
            bool bIsMemInitialized = false;
            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            if (!this.Supported)
                return bIsMemInitialized;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return bIsMemInitialized;

                // Checked while the window is mounted, since CheckInitMemory reads slot 0
                // directly.
                bIsMemInitialized = this.CheckInitMemory();
            }
            catch
            {
                bIsMemInitialized = false;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }

            return bIsMemInitialized;
        }

        /// <summary>
        /// Update-only write: slots already holding a listed ID are changed in place, and no slot
        /// is added or cleared.
        /// </summary>
        public void WriteData(ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!this.Supported)
                return;

            WriteData(false, ref deviceControlConfigDatas);
        }

        /// <summary>
        /// With bClearMemory true the table is zeroed and rebuilt from the list in ApplicationID
        /// order starting at slot 0; with false only slots whose stored ID appears in the list are
        /// rewritten. When the write goes ahead the caller's list is sorted in place, and
        /// exceptions, such as ArgumentException for more entries than DeviceControlMaxCount,
        /// propagate after cleanup.
        /// </summary>
        public void WriteData(bool bClearMemory, ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!this.Supported)
                return;

            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                if (bClearMemory)
                {
                    this.ClearMemory();
                    this.CreateDataInShareMemory(ref deviceControlConfigDatas);
                }
                else
                {
                    this.UpdateDataInShareMemory(ref deviceControlConfigDatas);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }

        /// <summary>
        /// Reads every slot holding an accepted application ID, with no attribute filtering.
        /// </summary>
        public void ReadData(ref List<OCPanelConfigData> pDeviceControlConfigDatas)
        {
            ReadData(false, ref pDeviceControlConfigDatas);
        }

        /// <summary>
        /// With bRefreshBit false the caller's list is cleared and refilled; with true, entries are
        /// appended without clearing, keeping only those whose Attribute OCPanelConvert.ToType
        /// marks as handled.
        /// </summary>
        public void ReadData(bool bRefreshBit, ref List<OCPanelConfigData> pDeviceControlConfigDatas)
        {
            bool bHandle = false;
            OCPanelControlType controlType = OCPanelControlType.Frequency;
            bool bIsHandled = false;
            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            if (!this.Supported)
                return;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                if (!bRefreshBit)
                {
                    this.RetrieveDataFromShareMemory(ref pDeviceControlConfigDatas);
                }
                else
                {
                    List<OCPanelConfigData> pTempDeviceControlConfigDatas = new List<OCPanelConfigData>();

                    this.RetrieveDataFromShareMemory(ref pTempDeviceControlConfigDatas);

                    foreach (OCPanelConfigData pTempDeviceControlConfigData in pTempDeviceControlConfigDatas)
                    {
                        // Only the bIsHandled output decides inclusion; bHandle and controlType
                        // are not read afterwards.
                        OCPanelConvert.ToType(pTempDeviceControlConfigData.Attribute, out bHandle, out controlType, out bIsHandled);

                        if (bIsHandled)
                        {
                            pDeviceControlConfigDatas.Add(pTempDeviceControlConfigData);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }

        /// <summary>
        /// An unaccepted ID returns before any memory access; otherwise this delegates to the list
        /// overload with a one-element list.
        /// </summary>
        public void ClearRefreshBit(OCPanelApplicationID targetApplicationID)
        {
            if (!this.Supported)
                return;

            if (!CheckSupport4ApplicationID(targetApplicationID))
                return;

            List<OCPanelApplicationID> targetApplicationIDs = new List<OCPanelApplicationID>();
            targetApplicationIDs.Add(targetApplicationID);

            ClearRefreshBit(ref targetApplicationIDs);
        }

        /// <summary>
        /// Collects the accepted ApplicationIDs of the given entries, in list order with duplicates
        /// kept, and clears the EC refresh bit in every slot holding one of them; if no entry has
        /// an accepted ID nothing is mounted.
        /// </summary>
        public void ClearRefreshBit(ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!this.Supported)
                return;

            if (deviceControlConfigDatas == null)
                return;

            if (deviceControlConfigDatas.Count == 0)
                return;

            List<OCPanelApplicationID> targetApplicationIDs = new List<OCPanelApplicationID>();
            OCPanelApplicationID pOCPanelApplicationID;

            foreach (OCPanelConfigData deviceControlConfigData in deviceControlConfigDatas)
            {
                if (CheckSupport4ApplicationID(deviceControlConfigData.ApplicationID))
                {
                    pOCPanelApplicationID = (OCPanelApplicationID)deviceControlConfigData.ApplicationID;
                    targetApplicationIDs.Add(pOCPanelApplicationID);
                }
            }

            if (targetApplicationIDs.Count == 0)
                return;

            ClearRefreshBit(ref targetApplicationIDs);
        }

        /// <summary>
        /// Scans all DeviceControlMaxCount slots rather than stopping at the first match, so every
        /// slot holding a target ID has bit 31 of its attribute cleared; slots with unaccepted or
        /// untargeted IDs are left as they are.
        /// </summary>
        public void ClearRefreshBit(ref List<OCPanelApplicationID> targetApplicationIDs)
        {
            int applicationID = (int)0;
            bool isContain = false;
            OCPanelApplicationID pOCPanelControlDeviceType = OCPanelApplicationID.Unknown;
            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            if (!this.Supported)
                return;

            if (targetApplicationIDs == null)
                return;

            if (targetApplicationIDs.Count == 0)
                return;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                int i;

                // With 16 slots this visits indexes 0 to 15, reading slot i's ID from byte i * 32.
                for (i = 0; i < this.DeviceControlMaxCount; i++)
                {
                    RetrieveApplicatioIdFromShareMemory(i, out applicationID);

                    if (CheckSupport4ApplicationID(applicationID))
                    {
                        pOCPanelControlDeviceType = (OCPanelApplicationID)applicationID;
                        // IndexOf is a linear search, so duplicate targets do no harm; e.g.
                        // targets [CpuRatio] with CpuRatio stored in slot 5 clears only slot 5's
                        // bit.
                        isContain = (targetApplicationIDs.IndexOf(pOCPanelControlDeviceType) == -1) ? false : true;

                        if (isContain)
                        {
                            this.RemoveRefreshBitInShareMemory(i);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }

        /// <summary>
        /// Same slot scan as ClearRefreshBit, but sets bit 30 of the attribute in each slot whose
        /// ID is in the target list.
        /// </summary>
        public void RaiseSoftwareRefreshBit(ref List<OCPanelApplicationID> targetApplicationIDs)
        {
            int applicationID = (int)OCPanelApplicationID.Unknown;
            bool isContain = false;
            OCPanelApplicationID pOCPanelControlDeviceType = OCPanelApplicationID.Unknown;
            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            if (!this.Supported)
                return;

            if (targetApplicationIDs == null)
                return;

            if (targetApplicationIDs.Count == 0)
                return;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                int i;

                for (i = 0; i < this.DeviceControlMaxCount; i++)
                {
                    RetrieveApplicatioIdFromShareMemory(i, out applicationID);

                    if (CheckSupport4ApplicationID(applicationID))
                    {
                        pOCPanelControlDeviceType = (OCPanelApplicationID)applicationID;

                        isContain = (targetApplicationIDs.IndexOf(pOCPanelControlDeviceType) == -1) ? false : true;

                        if (isContain)
                        {
                            this.EnableSoftwareRefreshBitInShareMemory(i, true);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }

        /// <summary>
        /// Same slot scan, setting bit 4 of the attribute when bEnableSoftwareActiveBit is true and
        /// clearing it when false, in each slot whose ID is in the target list.
        /// </summary>
        public void EnableSoftwareActiveBit(ref List<OCPanelApplicationID> targetApplicationIDs, bool bEnableSoftwareActiveBit)
        {
            int applicationID = (int)OCPanelApplicationID.Unknown;
            bool isContain = false;
            OCPanelApplicationID pOCPanelControlDeviceType = OCPanelApplicationID.Unknown;
            bool bMountSuccess = false;
            bool bIsShareMemoryIndexModeEnabled = false;

            if (!this.Supported)
                return;

            if (targetApplicationIDs == null)
                return;

            if (targetApplicationIDs.Count == 0)
                return;

            try
            {
                this.EnableShareMemory(true, out bIsShareMemoryIndexModeEnabled);
                bMountSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!bMountSuccess)
                    return;

                int i;

                for (i = 0; i < this.DeviceControlMaxCount; i++)
                {
                    RetrieveApplicatioIdFromShareMemory(i, out applicationID);

                    if (CheckSupport4ApplicationID(applicationID))
                    {
                        pOCPanelControlDeviceType = (OCPanelApplicationID)applicationID;

                        isContain = (targetApplicationIDs.IndexOf(pOCPanelControlDeviceType) == -1) ? false : true;

                        if (isContain)
                        {
                            this.EnableSoftwareActiveBitInShareMemory(i, bEnableSoftwareActiveBit);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!bIsShareMemoryIndexModeEnabled)
                    this.EnableShareMemory(false);

                if (bMountSuccess)
                    this.UnmountShareMemory();
            }
        }
        #endregion

        #region "Private Method"
        /// <summary>
        /// Builds a separate ITH2RamFirmwareVersion over the same chip settings; both outputs stay
        /// 0 when it is unsupported, reports 0.0, or throws, so 0.0 is the single failure value the
        /// constructor checks.
        /// </summary>
        private void RetrieveFirmwareVersion(out int pMainVersion, out int pSubVersion)
        {
            pMainVersion = 0;
            pSubVersion = 0;

            try
            {
                ITH2RamFirmwareVersion itH2RamFirmwareVersion = new ITH2RamFirmwareVersion(this.chip, this.BaseAddress, this.GpioAddress, this.H2RamAddressBits, this.Version);

                if (!itH2RamFirmwareVersion.Supported)
                    return;

                if ((itH2RamFirmwareVersion.MainVersion == 0) && (itH2RamFirmwareVersion.SubVersion == 0))
                    return;

                pMainVersion = itH2RamFirmwareVersion.MainVersion;
                pSubVersion = itH2RamFirmwareVersion.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }
        }

        /// <summary>
        /// Versions are not told apart: any version other than 0.0 gives the same counts.
        /// </summary>
        private void RetrieveBasicConfig(int mainVersion, int subVersion, out int pApplicationIdCount, out int pDeviceControlMaxCount)
        {
            pApplicationIdCount = 0;
            pDeviceControlMaxCount = 0;

            if ((mainVersion == 0) && (subVersion == 0))
                return;

            pApplicationIdCount = VAL_MAX_CTRL_COUNT;
            pDeviceControlMaxCount = 16;
        }

        /// <summary>
        /// Reads the 32-bit word at byte i * 32 and byte-swaps it through ToLittleEndian; e.g. slot
        /// 2 reads from byte 64. The result is 0 when unsupported, or when the swapped value
        /// exceeds int.MaxValue, since Convert.ToInt32 then throws and the catch sets 0.
        /// </summary>
        private void RetrieveApplicatioIdFromShareMemory(int indexControlDeviceTable, out int pApplicationID)
        {
            int startAddress = 0;
            int index = 0;

            uint value = 0;
            uint temp = 0;

            bool bIsSuccess = false;

            pApplicationID = 0;

            if (!this.Supported)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    // Slot 0 takes the first branch, which gives the same 0 the multiplication
                    // would.
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }

                index = startAddress;
                temp = this.ReadUInt32Ex(index, out bIsSuccess);
                ToLittleEndian(temp, out value);

                pApplicationID = Convert.ToInt32(value);
            }
            catch
            {
                pApplicationID = 0;
            }
        }

        /// <summary>
        /// Clears the caller's list, reads each of the DeviceControlMaxCount slots into a new entry
        /// and keeps it only if its ApplicationID is nonzero. The per-slot reader leaves the ID at
        /// 0 for unaccepted IDs, so the result holds only accepted IDs, in slot order. A null list
        /// returns with nothing read.
        /// </summary>
        private void RetrieveDataFromShareMemory(ref List<OCPanelConfigData> pDeviceControlConfigDatas)
        {
            if (!this.Supported)
                return;

            if (pDeviceControlConfigDatas == null)
                return;

            if (pDeviceControlConfigDatas.Count > 0)
            {
                pDeviceControlConfigDatas.Clear();
            }

            try
            {
                int i;
                OCPanelConfigData deviceControlConfigData;

                for (i = 0; i < this.DeviceControlMaxCount; i++)
                {
                    deviceControlConfigData = new OCPanelConfigData();
                    RetrieveDataFromShareMemory(i, ref deviceControlConfigData);

                    // A zero ID marks a slot that is empty, unaccepted or skipped by the per-slot
                    // reader.
                    if (deviceControlConfigData.ApplicationID != 0)
                    {
                        pDeviceControlConfigDatas.Add(deviceControlConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes entries to consecutive slots 0, 1, 2 ... after sorting them by ApplicationID;
        /// e.g. entries with IDs 7, 3, 5 land as 3 in slot 0, 5 in slot 1, 7 in slot 2. Slots past
        /// the list are not written; its one caller zeroes the table first.
        /// </summary>
        private void CreateDataInShareMemory(ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!this.Supported)
                return;

            if (deviceControlConfigDatas == null)
                return;

            if (deviceControlConfigDatas.Count == 0)
                return;

            // More entries than slots is an error rather than a truncation.
            if (deviceControlConfigDatas.Count > this.DeviceControlMaxCount)
                throw new ArgumentException();

            try
            {
                //Sort the order
                deviceControlConfigDatas.Sort(delegate(OCPanelConfigData x, OCPanelConfigData y) { return x.ApplicationID.CompareTo(y.ApplicationID); });

                int index;

                for (index = 0; index < deviceControlConfigDatas.Count; index++)
                {
                    OCPanelConfigData deviceControlConfigData = deviceControlConfigDatas[index];

                    // A null entry leaves its slot unwritten but still uses up the index, so later
                    // entries keep their sorted positions.
                    if (deviceControlConfigData != null)
                    {
                        this.UpdateDataInShareMemory(index, deviceControlConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Matches entries to slots by ApplicationID: for each slot whose stored ID is accepted,
        /// the entry with that ID, found through FindData.IndexOf with -1 meaning none, is
        /// rewritten into that same slot. IDs not already in the table are ignored, and nothing is
        /// written unless slot 0 holds an accepted ID.
        /// </summary>
        private void UpdateDataInShareMemory(ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            int startAddress = 0;
            int index = 0;

            if (!this.Supported)
                return;

            if (deviceControlConfigDatas == null)
                return;

            if (deviceControlConfigDatas.Count == 0)
                return;

            if (deviceControlConfigDatas.Count > this.DeviceControlMaxCount)
                throw new ArgumentException();

            try
            {
                if (!CheckInitMemory())
                {
                    return;
                }

                //Sort the order
                deviceControlConfigDatas.Sort(delegate(OCPanelConfigData x, OCPanelConfigData y) { return x.ApplicationID.CompareTo(y.ApplicationID); });

                // The sort above changes only the caller's list order; which slot gets written
                // depends solely on the IDs already stored in memory.
                int i;

                for (i = 0; i < this.DeviceControlMaxCount; i++)
                {
                    int pIndex = 0;
                    int applicationID = 0;
                    uint temp = 0;

                    bool bIsSuccess = false;

                    if (i == 0)
                    {
                        startAddress = 0;
                    }
                    else
                    {
                        startAddress = i * VAL_MAX_CTRL_CHUNK_SIZE;
                    }

                    index = startAddress;
                    temp = this.ReadUInt32Ex(index, out bIsSuccess);
                    // Uses the int overload of ToLittleEndian, so a swapped value above
                    // int.MaxValue comes out negative and is rejected by
                    // CheckSupport4ApplicationID instead of throwing.
                    ToLittleEndian(temp, out applicationID);

                    if (CheckSupport4ApplicationID(Convert.ToInt32(applicationID)))
                    {
                        pIndex = FindData.IndexOf(applicationID, ref deviceControlConfigDatas);

                        if (pIndex != -1)
                        {
                            OCPanelConfigData pDeviceControlConfigData = deviceControlConfigDatas[pIndex];
                            if (pDeviceControlConfigData != null)
                            {
                                this.UpdateDataInShareMemory(i, pDeviceControlConfigData);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes all seven fields of one entry into slot indexControlDeviceTable, overwriting the
        /// whole attribute word, refresh and active bits included, with the entry's value. Indexes
        /// above DeviceControlMaxCount return without writing.
        /// </summary>
        private void UpdateDataInShareMemory(int indexControlDeviceTable, OCPanelConfigData deviceControlConfigData)
        {
            int startAddress = 0;
            int index = 0;

            if (indexControlDeviceTable > this.DeviceControlMaxCount)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }

                // Each value becomes 4 bytes; on a little-endian host they are reversed so the
                // most significant byte goes to the lowest address, e.g. ApplicationID 5 is
                // written as 00 00 00 05 at offsets 0 to 3.
                byte[] applicationID = BitConverter.GetBytes(deviceControlConfigData.ApplicationID);
                byte[] precision = BitConverter.GetBytes(deviceControlConfigData.ValueRange.Precision);
                byte[] current = BitConverter.GetBytes(deviceControlConfigData.CurrentValue);
                byte[] increment = BitConverter.GetBytes(deviceControlConfigData.ValueRange.Increment);
                byte[] maximum = BitConverter.GetBytes(deviceControlConfigData.ValueRange.Maximum);
                byte[] minimum = BitConverter.GetBytes(deviceControlConfigData.ValueRange.Minimum);
                byte[] attribute = BitConverter.GetBytes(deviceControlConfigData.Attribute);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(applicationID);
                    Array.Reverse(precision);
                    Array.Reverse(current);
                    Array.Reverse(increment);
                    Array.Reverse(maximum);
                    Array.Reverse(minimum);
                    Array.Reverse(attribute);
                }

                // Byte-by-byte writes through WriteByteEx, each field starting at its slot offset;
                // e.g. for slot 1 the ID fills bytes 32 to 35 and the attribute bytes 56 to 59.
                index = startAddress;
                this.WriteByteEx(index, applicationID[0]);

                index += 1;
                this.WriteByteEx(index, applicationID[1]);

                index += 1;
                this.WriteByteEx(index, applicationID[2]);

                index += 1;
                this.WriteByteEx(index, applicationID[3]);

                index = startAddress + 4;
                this.WriteByteEx(index, precision[0]);

                index += 1;
                this.WriteByteEx(index, precision[1]);

                index += 1;
                this.WriteByteEx(index, precision[2]);

                index += 1;
                this.WriteByteEx(index, precision[3]);

                index = startAddress + 8;
                this.WriteByteEx(index, current[0]);

                index += 1;
                this.WriteByteEx(index, current[1]);

                index += 1;
                this.WriteByteEx(index, current[2]);

                index += 1;
                this.WriteByteEx(index, current[3]);

                index = startAddress + EC_SPACE_OFFSET_CTRL_INCREMENT;
                this.WriteByteEx(index, increment[0]);

                index += 1;
                this.WriteByteEx(index, increment[1]);

                index += 1;
                this.WriteByteEx(index, increment[2]);

                index += 1;
                this.WriteByteEx(index, increment[3]);

                // Minimum is stored before maximum (offsets 16 and 20), the reverse of the order
                // of the GetBytes calls above.
                index = startAddress + EC_SPACE_OFFSET_CTRL_MINIMUM;
                this.WriteByteEx(index, minimum[0]);

                index += 1;
                this.WriteByteEx(index, minimum[1]);

                index += 1;
                this.WriteByteEx(index, minimum[2]);

                index += 1;
                this.WriteByteEx(index, minimum[3]);

                index = startAddress + EC_SPACE_OFFSET_CTRL_MAXIMUM;
                this.WriteByteEx(index, maximum[0]);

                index += 1;
                this.WriteByteEx(index, maximum[1]);

                index += 1;
                this.WriteByteEx(index, maximum[2]);

                index += 1;
                this.WriteByteEx(index, maximum[3]);

                index = startAddress + EC_SPACE_OFFSET_CTRL_ATTRIBUTE;
                this.WriteByteEx(index, attribute[0]);

                index += 1;
                this.WriteByteEx(index, attribute[1]);

                index += 1;
                this.WriteByteEx(index, attribute[2]);

                index += 1;
                this.WriteByteEx(index, attribute[3]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Read-modify-write of the attribute word at slot start + 24: read, swap to host order,
        /// pass bit 31 to BitWiseHelper.ZeroBit, swap back, and write the whole word. For slot 3
        /// that word is at byte 120.
        /// </summary>
        private void RemoveRefreshBitInShareMemory(int indexControlDeviceTable)
        {
            int startAddress = 0;
            int index = 0;

            bool bIsSuccess = false;

            uint buffer = 0;
            uint temp = 0;
            uint value = 0;

            if (indexControlDeviceTable > this.DeviceControlMaxCount)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }

                index = startAddress + EC_SPACE_OFFSET_CTRL_ATTRIBUTE;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                buffer = BitWiseHelper.ZeroBit(buffer, ATTRIBUTE_BITPOS_EC_REFRESHBIT);
                ToLittleEndian(buffer, out value);
                this.WriteUInt32Ex(index, value);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same read-modify-write as RemoveRefreshBitInShareMemory on bit 30, setting it through
        /// BitWiseHelper.BitSet or clearing it through ZeroBit; the one caller here passes true.
        /// </summary>
        private void EnableSoftwareRefreshBitInShareMemory(int indexControlDeviceTable, bool bEnableSoftwareRefreshBit)
        {
            int startAddress = 0;
            int index = 0;

            bool bIsSuccess = false;

            uint buffer = 0;
            uint temp = 0;
            uint value = 0;

            if (indexControlDeviceTable > this.DeviceControlMaxCount)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }

                index = startAddress + EC_SPACE_OFFSET_CTRL_ATTRIBUTE;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                
                if(bEnableSoftwareRefreshBit)
                    buffer = BitWiseHelper.BitSet(buffer, ATTRIBUTE_BITPOS_SW_REFRESHBIT);
                else
                    buffer = BitWiseHelper.ZeroBit(buffer, ATTRIBUTE_BITPOS_SW_REFRESHBIT);

                ToLittleEndian(buffer, out value);
                this.WriteUInt32Ex(index, value);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same read-modify-write on bit 4 of the attribute word, set or cleared according to
        /// bEnableSoftwareActiveBit.
        /// </summary>
        private void EnableSoftwareActiveBitInShareMemory(int indexControlDeviceTable, bool bEnableSoftwareActiveBit)
        {
            int startAddress = 0;
            int index = 0;

            bool bIsSuccess = false;

            uint buffer = 0;
            uint temp = 0;
            uint value = 0;

            if (indexControlDeviceTable > this.DeviceControlMaxCount)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }

                index = startAddress + EC_SPACE_OFFSET_CTRL_ATTRIBUTE;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);

                if (bEnableSoftwareActiveBit)
                    buffer = BitWiseHelper.BitSet(buffer, ATTRIBUTE_BITPOS_SW_ACTIVEBIT);
                else
                    buffer = BitWiseHelper.ZeroBit(buffer, ATTRIBUTE_BITPOS_SW_ACTIVEBIT);

                ToLittleEndian(buffer, out value);
                this.WriteUInt32Ex(index, value);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills one entry from slot indexControlDeviceTable. ApplicationID is reset to 0 first, so
        /// the list reader can recognise a skipped slot, meaning an index above
        /// DeviceControlMaxCount or an unaccepted ID. Each later field is read from its offset and
        /// byte-swapped the same way.
        /// </summary>
        private void RetrieveDataFromShareMemory(int indexControlDeviceTable, ref OCPanelConfigData deviceControlConfigData)
        {
            int startAddress = 0;
            int index = 0;

            uint buffer = 0;
            uint temp = 0;

            bool bIsSuccess = false;

            int applicationID = 0;

            deviceControlConfigData.ApplicationID = 0;

            if (indexControlDeviceTable > this.DeviceControlMaxCount)
                return;

            try
            {
                if (indexControlDeviceTable == 0)
                {
                    startAddress = 0;
                }
                else
                {
                    startAddress = indexControlDeviceTable * VAL_MAX_CTRL_CHUNK_SIZE;
                }       

                index = startAddress;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                // Unlike RetrieveApplicatioIdFromShareMemory, an overflow from Convert.ToInt32
                // here is rethrown to the caller rather than mapped to 0.
                applicationID = Convert.ToInt32(buffer);

                // For an unaccepted ID the remaining fields of the entry are left as the caller
                // created them.
                if (!CheckSupport4ApplicationID(applicationID))
                    return;

                deviceControlConfigData.ApplicationID = applicationID;

                index = startAddress + 4;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.ValueRange.Precision = buffer;

                index = startAddress + 8;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.CurrentValue = buffer;

                index = startAddress + EC_SPACE_OFFSET_CTRL_INCREMENT;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.ValueRange.Increment = buffer;

                index = startAddress + EC_SPACE_OFFSET_CTRL_MINIMUM;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.ValueRange.Minimum = buffer;

                index = startAddress + EC_SPACE_OFFSET_CTRL_MAXIMUM;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.ValueRange.Maximum = buffer;

                index = startAddress + EC_SPACE_OFFSET_CTRL_ATTRIBUTE;
                temp = this.ReadUInt32Ex(index, out bIsSuccess); ToLittleEndian(temp, out buffer);
                deviceControlConfigData.Attribute = buffer;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reverses the four bytes on a little-endian host and leaves them as they are on a
        /// big-endian one, so applying it twice restores the value; e.g. 0x00000005 becomes
        /// 0x05000000.
        /// </summary>
        private void ToLittleEndian(uint sourceValue, out uint destiunationValue)
        {
            destiunationValue = 0;

            // Zero maps to zero either way, so it returns before the byte work.
            if (sourceValue == 0)
                return;

            byte[] temp = BitConverter.GetBytes(sourceValue);

            // Prints the source bytes as hyphenated hex, e.g. 05-00-00-00, on every call.
            Console.WriteLine(BitConverter.ToString(temp));

            if (BitConverter.IsLittleEndian)
                Array.Reverse(temp);


            destiunationValue = BitConverter.ToUInt32(temp, 0);
        }

        /// <summary>
        /// Same swap, read back as signed, so a swapped value with bit 31 set comes out negative
        /// instead of overflowing.
        /// </summary>
        private void ToLittleEndian(uint sourceValue, out int destiunationValue)
        {
            destiunationValue = 0;

            if (sourceValue == 0)
                return;

            byte[] temp = BitConverter.GetBytes(sourceValue);

            Console.WriteLine(BitConverter.ToString(temp));

            if (BitConverter.IsLittleEndian)
                Array.Reverse(temp);

            destiunationValue = BitConverter.ToInt32(temp, 0);
        }

        /// <summary>
        /// Writes 0 to each of the 512 bytes one at a time, wiping all 16 slots including bytes 28
        /// to 31 of each; a write exception propagates to the public caller.
        /// </summary>
        private void ClearMemory()
        {
            try
            {
                int i;

                for (i = 0; i < MAX_EC_SPACE_BUFFER_SIZE; i++)
                {
                    this.WriteByteEx(i, 0x00);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Treats the table as initialized when slot 0 holds an accepted ID, which is true after a
        /// create whose lowest-sorted entry is non-null with an accepted ID.
        /// </summary>
        private bool CheckInitMemory()
        {
            bool bIsInitMem = false;
            int applicationId = 0;

            try
            {
                this.RetrieveApplicatioIdFromShareMemory(0, out applicationId);
                bIsInitMem = CheckSupport4ApplicationID(applicationId);
            }
            catch
            {
                bIsInitMem = false;
            }

            return bIsInitMem;
        }

        /// <summary>
        /// Casts the int to OCPanelApplicationID and defers to the enum overload; values with no
        /// listed member fall to the default case and return false.
        /// </summary>
        private bool CheckSupport4ApplicationID(int applicationID)
        {
            bool bIsSupport = false;

            try
            {
                OCPanelApplicationID pApplicationID = (OCPanelApplicationID)applicationID;
                bIsSupport = CheckSupport4ApplicationID(pApplicationID);
            }
            catch
            {
                bIsSupport = false;
            }

            return bIsSupport;
        }

        /// <summary>
        /// Exactly nine IDs are accepted; Port80 and every other value, including Unknown, return
        /// false. This decides which slots the scans, reads and updates act on.
        /// </summary>
        private bool CheckSupport4ApplicationID(OCPanelApplicationID applicationID)
        {
            bool bIsSupport = false;

            try
            {
                OCPanelApplicationID pApplicationID=applicationID;

                switch (pApplicationID)
                {
                    case OCPanelApplicationID.CpuVcore:
                    case OCPanelApplicationID.VppChannelABCtrl:
                    case OCPanelApplicationID.VppChannelCDCtrl:
                    case OCPanelApplicationID.DdrChanelABCtrl:
                    case OCPanelApplicationID.DdrChanelCDCtrl:
                    case OCPanelApplicationID.CpuRatio:
                    case OCPanelApplicationID.CpuBclk:
                    case OCPanelApplicationID.CpuFrequency4HardwareMonitor:
                    case OCPanelApplicationID.CpuRatio4HardwareMonitor:
                        bIsSupport = true;
                        break;
                    case OCPanelApplicationID.Port80:
                    default:
                        bIsSupport = false;
                        break;
                }
            }
            catch
            {
                bIsSupport = false;
            }

            return bIsSupport;
        }
        #endregion
    }
}
