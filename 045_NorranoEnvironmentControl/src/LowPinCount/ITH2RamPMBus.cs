/*
 * Reads power-supply PMBus values that the embedded controller's firmware exposes through an H2RAM
 * memory window, and accepts only the IT8790F and IT8791E. The constructor first derives the
 * window address from the address bits. It then requires firmware 6.x with sub-version 4 or
 * higher, probes the status byte through IsExist, and only then builds the table that maps each
 * PMBus command code to byte offsets in the window. Enable, IsEnable, IsExist and the manufacturer
 * Get all follow the same sequence: optional named mutex, EnableShareMemory(true),
 * MountShareMemory(256), one read or write, then unmount, conditional EnableShareMemory(false) and
 * mutex release in finally. The sensor Get decodes raw words from the table into
 * HardwareMonitoredData entries. The Supported flag is the shared state: Enable, IsEnable, IsExist
 * and both Get methods return early while it is false, and Enable clears it on any exception.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Norrano.Utilities;

using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// An instance is only usable when the constructor finishes with Supported true, because that
    /// is the only path on which the offset table gets built.
    /// </summary>
    class ITH2RamPMBus : ITH2RamBase
    {
        /// <summary>
        /// Length passed to MountShareMemory by every method that mounts the window. All table
        /// offsets fall inside these 256 bytes; the highest is 79 (0x4F).
        /// </summary>
        private const int MAX_EC_SPACE_BUFFER_SIZE = 256;
        /// <summary>
        /// Added to the derived H2RAM address in the constructor, so H2RamBaseAddress points 0x0F00
        /// bytes past the computed window start.
        /// </summary>
        private const int EC_SPACE_OFFSET_BASE = 0x0F00;

        /// <summary>
        /// Offset of the status byte. RetrievePMBusStatus reads it and Enable rewrites it. Its
        /// HasData and Disable bits drive the results of IsExist, IsEnable and Enable.
        /// </summary>
        private const byte EC_SPACE_OFFSET_STATUS = 0x00;
        private const byte EC_SPACE_OFFSET_COMMAND_00H = 0x02; // PAGE Command
        private const byte EC_SPACE_OFFSET_COMMAND_03H = 0x03; // Clear Fault Command

        /// <summary>
        /// Stays null until InitMemorySpaceOffset runs, which happens only at the end of a fully
        /// successful constructor. Every lookup goes through ITEPMBusFindData.IndexOf on this list,
        /// matching by command code.
        /// </summary>
        private List<ITEPMBusDataMemorySpace> m_pmbusDataMemorySpaceTable;

        /// <summary>
        /// Throws NotSupportedException only for an unlisted chip or for zero address bits. Any
        /// later check that fails leaves a constructed object with Supported false instead of
        /// throwing.
        /// </summary>
        public ITH2RamPMBus(
            ChipModels chip
            , ushort h2ramAddressBits
            , byte version
            )
        {
            // Becomes true only when the chip matches one of the cases below.
            bool bCheck = false;

            #region 檢查晶片是否支援PMBus要求。
            // Both listed chips fall through to the same block. Any other model reaches default,
            // and the constructor throws below.
            switch (chip)
            {
                case ChipModels.IT8790F:   // Low-Pin Count 4.0 有支援PMBus要求。                
                case ChipModels.IT8791E:   // Low-Pin Count 4.0 有支援PMBus要求。
                    {
                        bCheck = true;
                        break;
                    }
                default:
                    bCheck = false;
                    break;
            }

            if (!bCheck)
            {
                throw new NotSupportedException();
            }
            #endregion

            // Zero is refused before any address is derived from it.
            if (h2ramAddressBits == 0)
            {
                throw new NotSupportedException();
            }

            // These base-class values are reset to zero. Supported starts false, so the object
            // stays unusable unless every check below passes and explicitly turns it on.
            this.BaseAddress = 0;
            this.ChipModel = chip;
            this.Version = version;
            this.AddressRegister = 0;
            this.DataRegister = 0;
            this.GpioAddress = 0;
            this.Supported = false;

            this.H2RamAddressBits = h2ramAddressBits;
            uint h2ramAddress = h2ramAddressBits;

            unchecked
            {
                // The bits are shifted left by the product of the two ToNumber.ToByte results.
                // Example, assuming a shift of 16: bits 0x00AB give 0x00AB0000, the next line
                // makes that 0xFFAB0000, and adding EC_SPACE_OFFSET_BASE gives 0xFFAB0F00.
                h2ramAddress <<= ToNumber.ToByte(TypeCode.UInt16) * ToNumber.ToByte(TypeCode.Byte);
                // Forcing the top byte to 0xFF places the result in the highest 16 MB of the
                // 32-bit address space, whatever the address bits were.
                h2ramAddress |= 0xFF000000;
            }
            h2ramAddress += EC_SPACE_OFFSET_BASE;
            this.H2RamBaseAddress = h2ramAddress;
            this.H2RamPhysicalAddress = 0;

            int currentMain = 0;
            int currentSub = 0;
            // The version comes from a separate ITH2RamFirmwareVersion built with the same chip,
            // address bits and version. Both numbers come back 0 when that object is unsupported,
            // reports 0.0, or throws.
            this.RetrieveFirmwareVersion(out currentMain, out currentSub);
            this.FirmwareMainVersion = currentMain;
            this.FirmwareSubVersion = currentSub;
            // Main version 0 means no version was read. Supported stays false and the table is
            // never built.
            if (currentMain == 0)
            {
                return;
            }

            #region 檢查晶片燒錄的H2RAM程式版本是否支援PMBus要求。
            // Only main version 6 with sub-version 4 or higher sets Supported. For example, 6.4
            // and 6.9 pass, while 6.3 and 7.0 do not.
            switch (currentMain)
            {
                case 6: // v6.4是有支援PMBus要求。 
                    {
                        if (currentSub >= 4)
                        {
                            this.Supported = true;
                        }
                        break;
                    }
                default:
                    this.Supported = false;
                    break;
            }

            // Any version that failed above ends construction here with Supported false.
            if (!this.Supported)
            {
                return;
            }
            #endregion

            #region 檢查晶片燒錄的H2RAM程式是否有PMBus Driver。
            // Supported must already be true at this point, because IsExist returns false
            // immediately while it is false. IsExist then replaces Supported with the HasData
            // result from the status byte.
            this.Supported = this.IsExist();
            if (!this.Supported)
            {
                return;
            }
            #endregion

            // Built last, so m_pmbusDataMemorySpaceTable is still null after every earlier return.
            // The lookup paths are reached only through methods that check Supported first.
            this.InitMemorySpaceOffset();
        }

        /// <summary>
        /// Set once in the constructor from RetrieveFirmwareVersion. A value of 0 means no version
        /// could be read.
        /// </summary>
        public int FirmwareMainVersion
        {
            get;
            protected set;
        }

        public int FirmwareSubVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Sets or clears the Disable bit of the status byte at offset 0, and writes only when the
        /// requested state differs from the current one. It does nothing when the object is
        /// unsupported, the mount fails or HasData is clear.
        /// </summary>
        public void Enable(
            bool bEnable
            )
        {
            // These flags record what was acquired, so finally undoes only that: the mount result,
            // the EnableShareMemory out flag, and whether the named mutex was newly created.
            bool bMountShareMemoryResult = false;
            bool bCheckShareMemoryResult = false;
            bool bNeedClearShareMemory = false;

            System.Threading.Mutex mtx = null;
            int offset = 0;

            byte individualStatus = 0;
            byte newIndividualStatus = 0;
            bool bCurrentEnable = false;
            bool bIsSupport = false;

            // An unsupported object never touches the mutex or the window.
            if (!this.Supported)
            {
                return;
            }

            try
            {
                #region 申請EC通訊界面的專屬權。
                // The condition is true only for a null or empty name; in that case no mutex is
                // used. A name made only of white space still creates a named mutex.
                if (string.IsNullOrEmpty(this.MutexName) && string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // 在Ring-0不使用MutexName機制。Nothing
                }
                else
                {
                    // Passing true requests initial ownership. When the out flag comes back true,
                    // this thread already owns the mutex. Otherwise the mutex already existed, and
                    // WaitOne blocks until its current holder releases it.
                    mtx = new System.Threading.Mutex(true, this.MutexName, out bNeedClearShareMemory);
                    if (bNeedClearShareMemory)
                    {
                        // MutexName不存在,先申請。
                    }
                    else
                    {
                        // MutexName已存在,等待本例,釋放...，再申請。
                        mtx.WaitOne();
                    }
                }
                #endregion

                // 確認底下有以EC掛載的Map在H2Ram中。
                #region 檢查FPBT中是否有掛載EC在Memory Mapping裡面的權限。
                this.EnableShareMemory(true, out bCheckShareMemoryResult);
                #endregion

                #region 申請EC記憶體映射的使用權。
                {
                    // The mount must succeed before any ReadByteEx or WriteByteEx. Returning here
                    // still runs finally: it skips the unmount because the flag is false, but
                    // still calls EnableShareMemory(false) if needed and releases the mutex.
                    bMountShareMemoryResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                    if (!bMountShareMemoryResult) { return; }
                }
                #endregion

                #region 實行動作

                // Only the raw byte and the exist flag are used from this call. The current state
                // is recomputed from the raw byte on the next lines, and a clear HasData bit
                // returns without writing.
                this.RetrievePMBusStatus(out individualStatus, out bCurrentEnable, out bIsSupport);
                if (!bIsSupport)
                {
                    return;
                }

                // The current state is the inverse of the Disable bit, so a byte with Disable set
                // counts as disabled, and Enable(true) must clear that bit.
                bCurrentEnable = !individualStatus.IsBitSet((byte)PMBusStatusBits.Disable);
                // When the requested and current states match, the method returns without any
                // write to the window.
                if (bEnable == bCurrentEnable)
                {
                    // Nothing
                    return;
                }

                if (bEnable)
                {
                    newIndividualStatus = individualStatus.SetBit((byte)PMBusStatusBits.Disable, false);    // Clear Bit 1
                }
                else
                {
                    newIndividualStatus = individualStatus.SetBit((byte)PMBusStatusBits.Disable, true);     // Set Bit 1
                }

                // The write goes back to the same offset the status byte was read from, while the
                // window is still mounted.
                offset = (int)EC_SPACE_OFFSET_STATUS;
                this.WriteByteEx(offset, newIndividualStatus);       // 設定STATUS_BYTE。
                #endregion
            }
            catch
            {
                // Any exception marks the whole object unsupported. After that, every later
                // Enable, IsEnable, IsExist and Get call returns its default immediately, without
                // reaching the hardware.
                this.Supported = false;
            }
            finally
            {
                // Cleanup runs in reverse order of acquisition. It unmounts only if the mount
                // succeeded, calls EnableShareMemory(false) only when the out flag of the earlier
                // EnableShareMemory(true) came back false, and releases the mutex last.
                if (bMountShareMemoryResult)
                {
                    this.UnmountShareMemory();
                }
                if (bCheckShareMemoryResult)
                {
                    // Nothing。
                }
                else
                {
                    this.EnableShareMemory(false);
                }

                // A null mtx means the name was null or empty, so no mutex is held and there is
                // nothing to release.
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Returns true only when the status byte has HasData set and Disable clear. An unsupported
        /// object, a failed mount, a failed read, a clear HasData bit or any exception all give
        /// false.
        /// </summary>
        public bool IsEnable()
        {
            bool bMountShareMemoryResult = false;
            bool bCheckShareMemoryResult = false;
            bool bNeedClearShareMemory = false;

            System.Threading.Mutex mtx = null;

            byte individualStatus = 0;
            bool bCurrentEnable = false;
            bool bIsSupport = false;

            // Unlike Enable, this returns a value instead of changing state, and an exception here
            // does not clear Supported.
            if (!this.Supported)
            {
                return false;
            }

            try
            {
                #region 申請EC通訊界面的專屬權。
                // Same rule as in Enable: only a null or empty MutexName skips the mutex.
                if (string.IsNullOrEmpty(this.MutexName) && string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // 在Ring-0不使用MutexName機制。Nothing
                }
                else
                {
                    // This waits for any other holder of the same named mutex before the window is
                    // mounted.
                    mtx = new System.Threading.Mutex(true, this.MutexName, out bNeedClearShareMemory);
                    if (bNeedClearShareMemory)
                    {
                        // MutexName不存在,先申請。
                    }
                    else
                    {
                        // MutexName已存在,等待本例,釋放...，再申請。
                        mtx.WaitOne();
                    }
                }
                #endregion

                // 確認底下有以EC掛載的Map在H2Ram中。
                #region 檢查FPBT中是否有掛載EC在Memory Mapping裡面的權限。
                this.EnableShareMemory(true, out bCheckShareMemoryResult);
                #endregion

                #region 申請EC記憶體映射的使用權。
                {
                    bMountShareMemoryResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                    // bCurrentEnable is still false here, so a failed mount reports disabled.
                    if (!bMountShareMemoryResult) { return bCurrentEnable; }
                }
                #endregion

                #region 實行動作
                this.RetrievePMBusStatus(out individualStatus, out bCurrentEnable, out bIsSupport);
                // RetrievePMBusStatus reports Disable as true by default, so this is false
                // whenever the read fails or HasData is clear. Example: HasData set and Disable
                // clear give true && !false = true.
                bCurrentEnable = bIsSupport && !bCurrentEnable;
                #endregion
            }
            catch
            {
                // Failure is reported as disabled. Supported is left unchanged.
                bCurrentEnable = false;
            }
            finally
            {
                if (bMountShareMemoryResult)
                {
                    this.UnmountShareMemory();
                }
                if (bCheckShareMemoryResult)
                {
                    // Nothing。
                }
                else
                {
                    this.EnableShareMemory(false);
                }

                // The mutex is released in finally whether the value came from the read, the early
                // return or the catch.
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                }
            }

            return bCurrentEnable;
        }

        /// <summary>
        /// Reports the HasData bit of the status byte. The constructor uses this as its last
        /// support check before building the table.
        /// </summary>
        public bool IsExist()
        {
            bool bMountShareMemoryResult = false;
            bool bCheckShareMemoryResult = false;
            bool bNeedClearShareMemory = false;

            System.Threading.Mutex mtx = null;

            byte individualStatus = 0;
            bool bCurrentEnable = false;
            bool bIsSupport = false;

            // While Supported is false this returns false without reading. That is why the
            // constructor sets Supported before calling it.
            if (!this.Supported)
            {
                return bIsSupport;
            }

            try
            {
                #region 申請EC通訊界面的專屬權。
                if (string.IsNullOrEmpty(this.MutexName) && string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // 在Ring-0不使用MutexName機制。Nothing
                }
                else
                {
                    // Mutex, share-memory and mount handling match Enable, so the same rules about
                    // release order apply.
                    mtx = new System.Threading.Mutex(true, this.MutexName, out bNeedClearShareMemory);
                    if (bNeedClearShareMemory)
                    {
                        // MutexName不存在,先申請。
                    }
                    else
                    {
                        // MutexName已存在,等待本例,釋放...，再申請。
                        mtx.WaitOne();
                    }
                }
                #endregion

                // 確認底下有以EC掛載的Map在H2Ram中。
                #region 檢查FPBT中是否有掛載EC在Memory Mapping裡面的權限。
                this.EnableShareMemory(true, out bCheckShareMemoryResult);
                #endregion

                #region 申請EC記憶體映射的使用權。
                {
                    // A failed mount reports no PMBus data, because bIsSupport is still false.
                    bMountShareMemoryResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                    if (!bMountShareMemoryResult) { return bIsSupport; }
                }
                #endregion

                #region 實行動作
                // bIsSupport is true only when the read succeeded and HasData is set. The raw byte
                // and the Disable flag are ignored here.
                this.RetrievePMBusStatus(out individualStatus, out bCurrentEnable, out bIsSupport);
                if (!bIsSupport)
                {
                    return bIsSupport;
                }
                #endregion
            }
            catch
            {
                // An exception reports no PMBus data but leaves Supported unchanged.
                bIsSupport = false;
            }
            finally
            {
                if (bMountShareMemoryResult)
                {
                    this.UnmountShareMemory();
                }
                if (bCheckShareMemoryResult)
                {
                    // Nothing。
                }
                else
                {
                    this.EnableShareMemory(false);
                }

                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                }
            }

            return bIsSupport;
        }

        /// <summary>
        /// Fills ID and Model from the MFR_ID and MFR_MODEL strings in the window.
        /// RetrieveManufacture never assigns the revision from the firmware, so Revision always
        /// ends as "-".
        /// </summary>
        public void Get(ref PowerDeviceManufacture pManufacture)
        {
            bool bMountShareMemoryResult = false;
            bool bCheckShareMemoryResult = false;
            bool bNeedClearShareMemory = false;

            System.Threading.Mutex mtx = null;

            string manufacturerID = string.Empty;
            string manufacturerModel = string.Empty;
            string manufacturerRevision = string.Empty;

            // Placeholders are set before any check, so the caller sees "-" in every field after
            // an early return or a failure.
            pManufacture.ID = "-";
            pManufacture.Model = "-";
            pManufacture.Revision = "-";

            // Like the other methods, an unsupported object skips the mutex and the mount
            // entirely.
            if (!this.Supported)
            {
                return;
            }

            try
            {
                #region 申請EC通訊界面的專屬權。
                if (string.IsNullOrEmpty(this.MutexName) && string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // 在Ring-0不使用MutexName機制。Nothing
                }
                else
                {
                    // Access is serialised through the same named mutex as the status methods.
                    mtx = new System.Threading.Mutex(true, this.MutexName, out bNeedClearShareMemory);
                    if (bNeedClearShareMemory)
                    {
                        // MutexName不存在,先申請。
                    }
                    else
                    {
                        // MutexName已存在,等待本例,釋放...，再申請。
                        mtx.WaitOne();
                    }
                }
                #endregion

                // 確認底下有以EC掛載的Map在H2Ram中。
                #region 檢查FPBT中是否有掛載EC在Memory Mapping裡面的權限。
                this.EnableShareMemory(true, out bCheckShareMemoryResult);
                #endregion

                #region 申請EC記憶體映射的使用權。
                {
                    // Strings are read only while the window is mounted. A failed mount leaves the
                    // placeholders in place.
                    bMountShareMemoryResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                    if (!bMountShareMemoryResult) { return; }
                }
                #endregion

                #region 實行動作

                // Each output is either text read from the window or "-". Blank text has already
                // been replaced by the placeholder.
                this.RetrieveManufacture(out manufacturerID
                                       , out manufacturerModel
                                       , out manufacturerRevision);

                pManufacture.ID = manufacturerID;
                pManufacture.Model = manufacturerModel;
                pManufacture.Revision = manufacturerRevision;
                #endregion
            }
            catch
            {
            }
            finally
            {
                if (bMountShareMemoryResult)
                {
                    this.UnmountShareMemory();
                }
                if (bCheckShareMemoryResult)
                {
                    // Nothing。
                }
                else
                {
                    this.EnableShareMemory(false);
                }

                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Clears the collection and refills it with up to four readings, in this order: input
        /// voltage, input current, output voltage, output current. A reading that fails, or that
        /// decodes from a raw 0, is left out. Unlike the other public methods, this one takes no
        /// mutex and does not mount the window itself.
        /// </summary>
        public void Get(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            HardwareMonitoredData newHardwareMonitoredData_Input_Voltage = null;
            HardwareMonitoredData newHardwareMonitoredData_Input_Current = null;
            HardwareMonitoredData newHardwareMonitoredData_Output_Voltage = null;

            if (!this.Supported)
            {
                return;
            }

            // A null collection is left untouched. A non-null one is emptied before refilling, so
            // the caller's previous entries are lost even when no new reading succeeds.
            if (pHardwareMonitoredDatas == null)
            {
                return;
            }

            if (pHardwareMonitoredDatas.Count > 0)
            {
                pHardwareMonitoredDatas.Clear();
            }

            try
            {
                #region 實行動作

                {
                    #region 讀取Input Voltage
                    // Input voltage, input current and output current all use the 11-bit mantissa,
                    // 5-bit exponent decoding in RetrieveHardwareMonitoredData.
                    RetrieveHardwareMonitoredData((int)ITEPMBusCommands.READ_VIN
                                                    , out newHardwareMonitoredData_Input_Voltage);
                    if (newHardwareMonitoredData_Input_Voltage != null)
                    {
                        pHardwareMonitoredDatas.Add(newHardwareMonitoredData_Input_Voltage);
                    }
                    #endregion

                    #region 讀取Input Current
                    RetrieveHardwareMonitoredData((int)ITEPMBusCommands.READ_IIN
                                                    , out newHardwareMonitoredData_Input_Current);
                    if (newHardwareMonitoredData_Input_Current != null)
                    {
                        pHardwareMonitoredDatas.Add(newHardwareMonitoredData_Input_Current);
                    }
                    #endregion

                    #region 讀取Output Voltage
                    // Output voltage is decoded differently. Its exponent comes from VOUT_MODE,
                    // and it is produced only when that byte selects Linear mode.
                    this.Retrieve4ReadVoutCommand(out newHardwareMonitoredData_Output_Voltage);
                    if (newHardwareMonitoredData_Output_Voltage != null)
                    {
                        pHardwareMonitoredDatas.Add(newHardwareMonitoredData_Output_Voltage);
                    }
                    #endregion

                    #region 讀取Output Current
                    HardwareMonitoredData newHardwareMonitoredData_Output_Current;
                    // Output current is added last; its local is declared here rather than with
                    // the other three.
                    RetrieveHardwareMonitoredData((int)ITEPMBusCommands.READ_IOUT
                                                    , out newHardwareMonitoredData_Output_Current);
                    if (newHardwareMonitoredData_Output_Current != null)
                    {
                        pHardwareMonitoredDatas.Add(newHardwareMonitoredData_Output_Current);
                    }
                    #endregion
                }
                #endregion
            }
            catch
            {
                // Exceptions reach the caller. Entries added before the failure stay in the
                // collection.
                throw;
            }
        }

        public void PageCommand()
        {
        }

        public void ClearFaultCommand()
        {
        }

        /// <summary>
        /// Returns 0.0 unless a fresh ITH2RamFirmwareVersion is supported and reports a non-zero
        /// version. Any exception is swallowed and also gives 0.0.
        /// </summary>
        protected void RetrieveFirmwareVersion(
                        out int pMainVersion
                        , out int pSubVersion
            )
        {
            pMainVersion = 0;
            pSubVersion = 0;

            try
            {
                ITH2RamFirmwareVersion h2ram4Version = new ITH2RamFirmwareVersion(this.ChipModel
                                                                                , this.H2RamAddressBits
                                                                                , this.Version);
                if (!h2ram4Version.Supported)
                {
                    return;
                }

                // A 0.0 report is treated as no version, so the caller sees the same result as for
                // an unsupported reader.
                if (h2ram4Version.MainVersion == 0
                    && h2ram4Version.SubVersion == 0)
                {
                    return;
                }

                pMainVersion = h2ram4Version.MainVersion;
                pSubVersion = h2ram4Version.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }
        }

        #region 下層功能區域

        /// <summary>
        /// Reads the status byte at offset 0 and splits it into the raw value, the Disable bit and
        /// the HasData bit. The defaults are status 0, disable true and exist false. A failed read
        /// keeps all three defaults. A clear HasData bit still returns the raw byte but keeps
        /// disable true and exist false.
        /// </summary>
        protected void RetrievePMBusStatus(
            out byte pStatus
            , out bool pbDisable
            , out bool pbExist
            )
        {
            int offset = 0;
            bool bResult = false;
            byte newIndividualStatus = 0;

            // The defaults are set before the read, so every early return gives callers a
            // "disabled and absent" answer.
            pStatus = 0;
            pbDisable = true;
            pbExist = false;

            try
            {
                offset = (int)EC_SPACE_OFFSET_STATUS;
                // Read through ReadByteEx, which reports success separately, so a failed read is
                // never mistaken for a zero status byte.
                newIndividualStatus = this.ReadByteEx(offset, out bResult);
                if (!bResult)
                {
                    return;
                }
                pStatus = newIndividualStatus;

                // Without HasData, the Disable bit is not examined at all.
                if (!newIndividualStatus.IsBitSet((byte)PMBusStatusBits.HasData))
                {
                    return;
                }

                // pbDisable
                pbDisable = newIndividualStatus.IsBitSet((byte)PMBusStatusBits.Disable);

                // pbExist
                pbExist = newIndividualStatus.IsBitSet((byte)PMBusStatusBits.HasData);
            }
            catch
            {
                // Exceptions go to the caller, whose catch block decides the fallback value.
                throw;
            }

        }

        /// <summary>
        /// Looks up the MFR_ID and MFR_MODEL entries and reads each as a zero-terminated string
        /// from its 16 offsets. Missing entries or blank text leave "-". The revision output is
        /// never assigned beyond its placeholder.
        /// </summary>
        protected void RetrieveManufacture(
            out string pIdentification
            , out string pModel
            , out string pRevision
            )
        {
            int offset = 0;
            ITEPMBusDataMemorySpace memorySpaceCmdName = null;

            pIdentification = "-";
            pModel = "-";
            pRevision = "-";

            // IndexOf returns -1 when no entry has this command code. A missing MFR_ID entry
            // returns before the model lookup, so pModel also stays "-".
            offset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , (byte)ITEPMBusCommands.MFR_ID);
            if (offset == -1)
            {
                return;
            }

            memorySpaceCmdName = this.m_pmbusDataMemorySpaceTable[offset];
            this.RetrieveString(memorySpaceCmdName.Offsets
                                        , out pIdentification);
            // A string that is empty or only white space is replaced by the placeholder. A string
            // padded with NUL characters is not white space, so it passes this check.
            if (string.IsNullOrEmpty(pIdentification) || string.IsNullOrWhiteSpace(pIdentification))
            {
                pIdentification = "-";
            }

            // A missing MFR_MODEL entry returns with pModel still "-".
            offset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , (byte)ITEPMBusCommands.MFR_MODEL);
            if (offset == -1)
            {
                return;
            }

            memorySpaceCmdName = this.m_pmbusDataMemorySpaceTable[offset];
            this.RetrieveString(memorySpaceCmdName.Offsets
                                        , out pModel);
            if (string.IsNullOrEmpty(pModel) || string.IsNullOrWhiteSpace(pModel))
            {
                pModel = "-";
            }
        }

        /// <summary>
        /// Decodes the revision byte at table offset 0x0A into two version strings. Each defaults
        /// to "1.0" when the entry is missing, the read fails, or its field matches neither listed
        /// case.
        /// </summary>
        protected void RetrievePMBusRevision(
            out string pRevision4Part1
            , out string pRevision4Part2
            )
        {
            int offset = 0;
            ITEPMBusDataMemorySpace memorySpaceCmdName = null;
            byte pmbusValue = 0;
            bool dataresult = false;
            int revision400_402 = 0;
            int revision403_404 = 0;

            pRevision4Part1 = "1.0";
            pRevision4Part2 = "1.0";

            offset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , (byte)ITEPMBusCommands.PMBUS_REVISION);
            if (offset == -1)
            {
                return;
            }

            memorySpaceCmdName = this.m_pmbusDataMemorySpaceTable[offset];
            // Only the first offset of the entry is read. The table gives this entry a single
            // offset, 0x0A.
            pmbusValue = this.ReadByteEx(memorySpaceCmdName.Offsets[0]
                                       , out dataresult);
            if (!dataresult)
            {
                return;
            }

            // Bits 7 to 5 form the first field. Shift binds tighter than &, so this is (value >>
            // 5) & 0x07. Example: 0x22 gives 1 here and 2 for the low nibble below.
            revision400_402 = pmbusValue >> 5 & 0x07;
            switch (revision400_402)
            {
                case (int)PMBusRevisions.PART1_V11:
                    {
                        pRevision4Part1 = "1.1";
                        break;
                    }
                case (int)PMBusRevisions.PART1_V12:
                    {
                        pRevision4Part1 = "1.2";
                        break;
                    }
            }

            // Bits 3 to 0 form the second field. Bit 4 belongs to neither field and is ignored.
            revision403_404 = pmbusValue & 0x0F;

            switch (revision403_404)
            {
                case (int)PMBusRevisions.PART2_V11:
                    {
                        pRevision4Part2 = "1.1";
                        break;
                    }
                case (int)PMBusRevisions.PART2_V12:
                    {
                        pRevision4Part2 = "1.2";
                        break;
                    }
            }
        }

        /// <summary>
        /// Looks up the command's two-byte entry, reads it as a word, and decodes it as an 11-bit
        /// signed mantissa times two raised to a 5-bit signed exponent. The result is wrapped in a
        /// new HardwareMonitoredData, or null on any miss.
        /// </summary>
        protected void RetrieveHardwareMonitoredData(
            byte commandCode
            , out HardwareMonitoredData pNewHardwareMonitoredData
            )
        {

            int offset = 0;
            ushort resultValue = 0;
            double result = 0;
            ITEPMBusDataMemorySpace memorySpaceCmdName = null;

            pNewHardwareMonitoredData = null;

            try
            {
                offset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , commandCode);
                // -1 means the command is not in the table. An entry with no offsets would leave
                // nothing to read.
                if (offset == -1) { return; }
                if (this.m_pmbusDataMemorySpaceTable[offset].Offsets.Count == 0)
                {
                    return;
                }

                memorySpaceCmdName = this.m_pmbusDataMemorySpaceTable[offset];
                this.RetrieveValue(this.m_pmbusDataMemorySpaceTable[offset].Offsets
                                            , out resultValue);
                // RetrieveValue also returns 0 when a read fails, so a raw 0 produces no entry. A
                // genuine zero reading is therefore dropped the same way as a failed read.
                if (resultValue == 0)
                {
                    return;
                }

                #region 更新數值。
                int data = 0;
                // The low 11 bits hold the mantissa.
                data = resultValue & 0x7ff;  // 取後11Bit - 00000111 11111111

                int hexV1;
                // When the sign test reports the bit set, the mantissa is negated as an 11-bit
                // two's complement value. For example, 0x7FF becomes -((0x7FF ^ 0x7FF) + 1) = -1,
                // and 0x400 becomes -((0x3FF) + 1) = -1024.
                if (data.IsBitSet(11))    // 大於2048
                { hexV1 = -((data ^ 0x7ff) + 1); }
                else                      // 小於等於2048
                { hexV1 = (int)data; }

                // The top 5 bits hold the exponent. Example: raw 0xF064 gives mantissa 0x064 = 100
                // and exponent field 0x1E = 30.
                int part2 = (resultValue & 0xF800) >> 11; // 只取前5Bit - 11111000 00000000

                int hexV2;
                // When the sign test reports the bit set, the exponent is negated as a 5-bit two's
                // complement value, so 0x1E becomes -((0x1E ^ 0x1F) + 1) = -2.
                if (part2.IsBitSet(5))    // 大於0x20
                { hexV2 = (int)(-((part2 ^ 0x1F) + 1)); }
                else                      // 小於等於0x20
                { hexV2 = (int)(part2); }

                // Continuing the example, with exponent -2 the reading is 100 × 2^-2 = 25.
                result = hexV1 * Math.Pow(2, hexV2);
                #endregion

                pNewHardwareMonitoredData = new HardwareMonitoredData();
                // The sensor type is derived from the entry's unit string. DeviceUUID holds the
                // PMBus command code of the entry.
                pNewHardwareMonitoredData.Type = SensorTypeConvertor.ToType(memorySpaceCmdName.Unit);
                pNewHardwareMonitoredData.Title = memorySpaceCmdName.Title;
                pNewHardwareMonitoredData.DeviceUUID = (ushort)memorySpaceCmdName.CommandCode;
                pNewHardwareMonitoredData.Value = Convert.ToSingle(result);
                pNewHardwareMonitoredData.Unit = memorySpaceCmdName.Unit;
                // The timestamp is local time taken at decode time, not when the firmware sampled
                // the value.
                pNewHardwareMonitoredData.DetectionTime = System.DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                // Any exception yields null, which the caller skips instead of adding.
                pNewHardwareMonitoredData = null;
            }
        }

        /// <summary>
        /// Returns the raw VOUT_MODE byte from the entry's first offset, 0x04. It returns 0 when
        /// the entry is missing, has no offsets, the read fails or an exception occurs.
        /// </summary>
        protected void Retrieve4VoutModeCommand(
            out byte pCurrentValue
            )
        {
            int offset = 0;
            bool dataresult = false;
            byte pmbusValue = 0;
            int currentOffset = 0;

            pCurrentValue = 0;
            try
            {
                currentOffset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , (byte)ITEPMBusCommands.VOUT_MODE);
                if (currentOffset == -1)
                {
                    return;
                }
                if (this.m_pmbusDataMemorySpaceTable[currentOffset].Offsets.Count == 0)
                {
                    return;
                }

                offset = this.m_pmbusDataMemorySpaceTable[currentOffset].Offsets[0];
                // ReadByteEx reports success separately, and the byte is passed on only when the
                // read succeeded.
                pmbusValue = this.ReadByteEx(offset, out dataresult);
                if (!dataresult) { return; }

                pCurrentValue = pmbusValue;
            }
            catch
            {
                pCurrentValue = 0;
            }
        }

        /// <summary>
        /// Produces the output-voltage reading only when VOUT_MODE selects Linear. The READ_VOUT
        /// word is then treated as an unsigned mantissa scaled by 2 to the exponent held in
        /// VOUT_MODE.
        /// </summary>
        protected void Retrieve4ReadVoutCommand(
            out HardwareMonitoredData pNewHardwareMonitoredData
            )
        {
            int offset = 0;
            OutputVoltageModes currentMode = OutputVoltageModes.Linear;
            int currentParameter = 0;
            ushort resultValue = 0;
            double result = 0;
            byte pmbusValue = 0;
            ITEPMBusDataMemorySpace memorySpaceCmdName = null;

            pNewHardwareMonitoredData = null;

            try
            {
                // Get VOUT_MODE
                this.Retrieve4VoutModeCommand(out pmbusValue);

                // Mode is Linear
                this.ToMode(pmbusValue, out currentMode, out currentParameter);
                // ToMode falls back to Linear with parameter 0 when the mode field matches no
                // listed case. Such a byte passes this check, and READ_VOUT is then scaled by 2^0.
                if (currentMode != OutputVoltageModes.Linear) { return; }

                offset = ITEPMBusFindData.IndexOf(this.m_pmbusDataMemorySpaceTable
                                                               , (byte)ITEPMBusCommands.READ_VOUT);
                if (offset == -1)
                {
                    return;
                }
                if (this.m_pmbusDataMemorySpaceTable[offset].Offsets.Count == 0)
                {
                    return;
                }

                // Read VOUT
                memorySpaceCmdName = this.m_pmbusDataMemorySpaceTable[offset];
                this.RetrieveValue(this.m_pmbusDataMemorySpaceTable[offset].Offsets
                                            , out resultValue);
                // As for the other readings, a raw 0 from RetrieveValue, whether real or from a
                // failed read, yields no entry.
                if (resultValue == 0)
                {
                    return;
                }

                // The raw word is not sign-decoded here. Example: with a parameter of -12, a raw
                // 0x3000 (12288) gives 12288 / 4096 = 3.0.
                result = resultValue * Math.Pow(2, currentParameter);

                pNewHardwareMonitoredData = new HardwareMonitoredData();
                // The type is fixed to voltage instead of being derived from the unit. The cast
                // goes through int, from the SensorTypes enum in scope to the HardwareMonitor
                // enum.
                pNewHardwareMonitoredData.Type = (Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes)((int)SensorTypes.Voltage);
                pNewHardwareMonitoredData.Title = memorySpaceCmdName.Title;
                pNewHardwareMonitoredData.DeviceUUID = (ushort)memorySpaceCmdName.CommandCode;
                pNewHardwareMonitoredData.Value = Convert.ToSingle(result);
                pNewHardwareMonitoredData.Unit = memorySpaceCmdName.Unit;
                pNewHardwareMonitoredData.DetectionTime = System.DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                pNewHardwareMonitoredData = null;
            }
        }

        /// <summary>
        /// Builds the lookup table from PMBus command code to byte offsets inside the mounted
        /// window. It holds single-byte status and mode entries, two-byte readings, and 16-byte
        /// manufacturer strings.
        /// </summary>
        private void InitMemorySpaceOffset()
        {
            int dataMapOffset = 0;

            // The list is created on first use and cleared on reuse, so a second call does not
            // append a duplicate set of entries.
            if (this.m_pmbusDataMemorySpaceTable == null)
            {
                this.m_pmbusDataMemorySpaceTable = new List<ITEPMBusDataMemorySpace>();
            }
            if (this.m_pmbusDataMemorySpaceTable.Count > 0)
            {
                this.m_pmbusDataMemorySpaceTable.Clear();
            }

            #region 0x00 - 255, PMBus內部暫存器範圍
            byte COMMAND_CODE_VOUT_MODE = (byte)ITEPMBusCommands.VOUT_MODE;                 // 00100000
            // dataMapOffset always names the entry just added. Only the last Offsets.Add of each
            // entry post-increments it, so every new entry must receive its offsets before the
            // next Add, or they attach to the wrong entry.
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
                                                    {
                                                        Title = "VOUT_MODE"
                                                        , Unit = string.Empty
                                                        , CommandCode = COMMAND_CODE_VOUT_MODE
                                                        , CommandName = ((ITEPMBusCommands)COMMAND_CODE_VOUT_MODE).ToString()
                                                    });
            #region Register 04h
            // VOUT_MODE sits at offset 0x04. Retrieve4VoutModeCommand reads only Offsets[0].
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)4);

            #endregion

            byte COMMAND_CODE_STATUS_VOUT = (byte)ITEPMBusCommands.STATUS_VOUT;             // 01111010
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_VOUT"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_VOUT
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_VOUT).ToString()
            });
            #region Register 05h
            // The single-byte status entries run from 0x05 to 0x09, one offset each.
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)5);
            #endregion

            byte COMMAND_CODE_STATUS_IOUT = (byte)ITEPMBusCommands.STATUS_IOUT;             // 01111011
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_IOUT"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_IOUT
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_IOUT).ToString()
            });
            #region Register 06h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)6);
            #endregion

            byte COMMAND_CODE_STATUS_INPUT = (byte)ITEPMBusCommands.STATUS_INPUT;           // 01111100
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_INPUT"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_INPUT
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_INPUT).ToString()
            });
            #region Register 07h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)7);
            #endregion

            byte COMMAND_CODE_STATUS_TEMPERATURE = (byte)ITEPMBusCommands.STATUS_TEMPERATURE; // 01111101
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_TEMPERATURE"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_TEMPERATURE
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_TEMPERATURE).ToString()
            });
            #region Register 08h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)8);
            #endregion

            byte COMMAND_CODE_STATUS_FANS_1_2 = (byte)ITEPMBusCommands.STATUS_FANS_1_2;     // 10000001
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_FANS_1_2"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_FANS_1_2
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_FANS_1_2).ToString()
            });
            #region Register 09h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)9);
            #endregion

            byte COMMAND_CODE_PMBUS_REVISION = (byte)ITEPMBusCommands.PMBUS_REVISION;       // 10011000
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "Revision"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_PMBUS_REVISION
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_PMBUS_REVISION).ToString()
            });
            #region Register 0Ah
            // The revision byte sits at 0x0A and is read by RetrievePMBusRevision through
            // Offsets[0].
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)10);
            #endregion

            byte COMMAND_CODE_STATUS_WORD = (byte)ITEPMBusCommands.STATUS_WORD;             // 01111001
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_WORD"
                ,
                Unit = string.Empty
                ,
                CommandCode = COMMAND_CODE_STATUS_WORD
                ,
                CommandName = ((ITEPMBusCommands)COMMAND_CODE_STATUS_WORD).ToString()
            });
            #region Register 10h, 11h
            // Two-byte entries list the lower offset first. RetrieveValue hands the bytes to
            // BitConverter in this order, so on a little-endian machine offset 0x10 supplies the
            // low byte.
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)16);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)17);
            #endregion

            // The unit comes from ITEPMBusUnit.ToUnit, and RetrieveHardwareMonitoredData later
            // maps it to the sensor type.
            byte COMMAND_CODE_READ_VIN = (byte)ITEPMBusCommands.READ_VIN;                   // 10001000
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_VIN"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_VIN)
                , CommandCode = COMMAND_CODE_READ_VIN
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_VIN).ToString()
            });
            #region Register 12h, 13h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)18);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)19);
            #endregion

            byte COMMAND_CODE_READ_IIN = (byte)ITEPMBusCommands.READ_IIN;                   // 10001001
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_IIN"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_IIN)
                , CommandCode = COMMAND_CODE_READ_IIN
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_IIN).ToString()
            });
            #region Register 14h, 15h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)20);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)21);
            #endregion

            // READ_VOUT is decoded by Retrieve4ReadVoutCommand with the VOUT_MODE exponent, not by
            // the 11-bit path.
            byte COMMAND_CODE_READ_VOUT = (byte)ITEPMBusCommands.READ_VOUT;                 // 10001011
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_VOUT"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_VOUT)
                , CommandCode = COMMAND_CODE_READ_VOUT
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_VOUT).ToString()
            });
            #region Register 16h, 17h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)22);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)23);
            #endregion

            byte COMMAND_CODE_READ_IOUT = (byte)ITEPMBusCommands.READ_IOUT;                 // 10001100
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_IOUT"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_IOUT)
                , CommandCode = COMMAND_CODE_READ_IOUT
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_IOUT).ToString()
            });
            #region Register 18h, 19h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)24);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)25);
            #endregion

            // The sensor Get requests only READ_VIN, READ_IIN, READ_VOUT and READ_IOUT. Reporting
            // these later entries needs a matching call there.
            byte COMMAND_CODE_READ_TEMPERATURE_1 = (byte)ITEPMBusCommands.READ_TEMPERATURE_1;   // 10001101
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_TEMPERATURE_1"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_TEMPERATURE_1)
                , CommandCode = COMMAND_CODE_READ_TEMPERATURE_1
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_TEMPERATURE_1).ToString()
            });
            #region Register 1Ah, 1Bh
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)26);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)27);
            #endregion

            byte COMMAND_CODE_READ_TEMPERATURE_2 = (byte)ITEPMBusCommands.READ_TEMPERATURE_2;   // 10001110
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_TEMPERATURE_2"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_TEMPERATURE_2)
                , CommandCode = COMMAND_CODE_READ_TEMPERATURE_2
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_TEMPERATURE_2).ToString()
            });
            #region Register 1Ch, 1Dh
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)28);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)29);
            #endregion

            byte COMMAND_CODE_READ_FAN_SPEED_1 = (byte)ITEPMBusCommands.READ_FAN_SPEED_1;   // 10010000
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_FAN_SPEED_1"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_FAN_SPEED_1)
                , CommandCode = COMMAND_CODE_READ_FAN_SPEED_1
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_FAN_SPEED_1).ToString()
            });
            #region Register 1Eh, 1Fh
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)30);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)31);
            #endregion

            byte COMMAND_CODE_READ_FAN_SPEED_2 = (byte)ITEPMBusCommands.READ_FAN_SPEED_2;   // 10010001
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_FAN_SPEED_2"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_FAN_SPEED_2)
                , CommandCode = COMMAND_CODE_READ_FAN_SPEED_2
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_FAN_SPEED_2).ToString()
            });
            #region Register 20h, 21h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)32);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)33);
            #endregion

            byte COMMAND_CODE_READ_POUT = (byte)ITEPMBusCommands.READ_POUT;                 // 10010110
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_POUT"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_POUT)
                , CommandCode = COMMAND_CODE_READ_POUT
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_POUT).ToString()
            });
            #region Register 22h, 23h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)34);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)35);
            #endregion

            byte COMMAND_CODE_READ_PIN = (byte)ITEPMBusCommands.READ_PIN;                   // 10010111
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "READ_PIN"
                , Unit = ITEPMBusUnit.ToUnit(COMMAND_CODE_READ_PIN)
                , CommandCode = COMMAND_CODE_READ_PIN
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_READ_PIN).ToString()
            });
            #region Register 24h, 25h
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)36);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)37);
            #endregion

            // MFR_ID spans the 16 consecutive offsets 0x30 to 0x3F. RetrieveString reads them in
            // order and stops at the first zero byte.
            byte COMMAND_CODE_MFR_ID = (byte)ITEPMBusCommands.MFR_ID;                       // 10011001
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "MFR_ID"
                , Unit = string.Empty
                , CommandCode = COMMAND_CODE_MFR_ID
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_MFR_ID).ToString()
            });
            #region Register 30h - 3Fh
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)48);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)49);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)50);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)51);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)52);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)53);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)54);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)55);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)56);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)57);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)58);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)59);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)60);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)61);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)62);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)63);
            #endregion

            // MFR_MODEL spans 0x40 to 0x4F. These are the highest offsets in the table and still
            // fit within the 256-byte mount.
            byte COMMAND_CODE_MFR_MODEL = (byte)ITEPMBusCommands.MFR_MODEL;                 // 10011010
            this.m_pmbusDataMemorySpaceTable.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "MFR_MODEL"
                , Unit = string.Empty
                , CommandCode = COMMAND_CODE_MFR_MODEL
                , CommandName = ((ITEPMBusCommands)COMMAND_CODE_MFR_MODEL).ToString()
            });
            #region Register 40h - 4Fh
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)64);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)65);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)66);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)67);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)68);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)69);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)70);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)71);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)72);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)73);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)74);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)75);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)76);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)77);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset].Offsets.Add((byte)78);
            this.m_pmbusDataMemorySpaceTable[dataMapOffset++].Offsets.Add((byte)79);
            #endregion
            #endregion
        }

        #region 2nd Driver

        /// <summary>
        /// Reads the listed offsets in order into a buffer sized to the list, then decodes the
        /// buffer with the process default encoding. It returns an empty string for an empty list,
        /// a failed read or an exception.
        /// </summary>
        private void RetrieveString(
                List<byte> offsetTable
                , out string pNewText)
        {
            byte byteValue = 0;
            bool dataresult = false;

            pNewText = string.Empty;

            if (offsetTable.Count == 0) { return; }

            try
            {
                byte[] extByteValue = new byte[offsetTable.Count];
                for (int i = 0; i < offsetTable.Count; i++)
                {
                    // A zero byte ends the string with dataresult still true, so the text read so
                    // far is kept. A failed read leaves dataresult false, and the method returns
                    // an empty string.
                    byteValue = this.ReadByte(offsetTable[i], out dataresult);
                    if (!dataresult || byteValue == 0)
                    {
                        break;
                    }
                    extByteValue[i] = byteValue;
                }

                if (!dataresult)
                {
                    return;
                }

                // Bytes after a terminating zero stay zero in the buffer and are decoded too. For
                // example, a 5-character name in a 16-byte field yields 16 characters, the last 11
                // of them NUL.
                pNewText = System.Text.Encoding.Default.GetString(extByteValue);

            }
            catch
            {
                pNewText = string.Empty;
            }
        }

        /// <summary>
        /// Reads each listed offset and combines the first two bytes into a word with BitConverter,
        /// which uses machine byte order. It returns 0 for an empty list, a failed read or an
        /// exception.
        /// </summary>
        private void RetrieveValue(
            List<byte> offsetTable
            , out ushort pNewValue)
        {
            byte byteValue = 0;
            bool dataresult = false;

            pNewValue = 0;

            if (offsetTable.Count == 0) { return; }

            try
            {
                byte[] extByteValue = new byte[offsetTable.Count];
                for (int i = 0; i < offsetTable.Count; i++)
                {
                    // Any failed read stops the loop, and the check after it returns 0.
                    byteValue = this.ReadByte(offsetTable[i], out dataresult);
                    if (!dataresult)
                    {
                        break;
                    }
                    extByteValue[i] = byteValue;
                }

                if (!dataresult)
                {
                    return;
                }

                // Only bytes 0 and 1 are used. A one-entry list makes ToUInt16 throw
                // ArgumentException, which the catch turns into 0. Example: bytes 0x64 then 0xF0
                // give 0xF064 on a little-endian machine.
                pNewValue = BitConverter.ToUInt16(extByteValue, 0);
            }
            catch
            {
                pNewValue = 0;
            }
        }

        /// <summary>
        /// Splits a VOUT_MODE byte into a mode taken from bits 7 to 5 and a parameter taken from
        /// bits 4 to 0. The meaning of the parameter depends on which mode case matched.
        /// </summary>
        private void ToMode(
            byte currentVoutModeValue
            , out OutputVoltageModes pCurrentMode
            , out int pCurrentParameter
            )
        {
            int data = 0;
            int IntValue = 0;

            pCurrentMode = OutputVoltageModes.Linear;
            pCurrentParameter = 0;

            // Example: 0x14 gives a mode field of 0 and a low field of 0x14 (20).
            data = currentVoutModeValue >> 5 & 0x07;
            switch (data)
            {
                case (int)OutputVoltageModes.Linear:
                    {
                        pCurrentMode = OutputVoltageModes.Linear;
                        // For Linear, the 5-bit field becomes a signed exponent through
                        // TwoComplement.ToInt32. Retrieve4ReadVoutCommand uses that value as the
                        // power of two.
                        IntValue = currentVoutModeValue & 0x1F;
                        UInt32 vTemp = Convert.ToUInt32(IntValue);
                        Norrano.Utilities.TwoComplement.ToInt32(vTemp, out pCurrentParameter);
                        break;
                    }
                case (int)OutputVoltageModes.VID:
                    {
                        pCurrentMode = OutputVoltageModes.VID;
                        // For VID, the 5 bits are passed through unsigned, with no sign
                        // conversion.
                        pCurrentParameter = currentVoutModeValue & 0x1F;
                        break;
                    }
                case (int)OutputVoltageModes.Direct:
                    {
                        // Direct leaves the parameter at 0.
                        pCurrentMode = OutputVoltageModes.Direct;
                        break;
                    }
                default:
                    // An unlisted mode field returns the defaults, Linear with parameter 0.
                    return;
            }
        }

        #endregion

        #endregion
    }
}
