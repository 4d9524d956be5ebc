/*
 * Reads and controls power-supply telemetry that IT8790F/IT8791E firmware exposes through a
 * host-mapped memory window. The constructor checks the chip and derives the window address from
 * h2ramAddressBits. It then accepts the object only for a recent enough firmware version and at
 * least one supply flagged present, and builds one offset table per supply. Each public operation
 * uses the same bracket: take the named mutex when MutexName is set, enable and mount a 256-byte
 * window, read or write through ReadByteEx/WriteByteEx, then in finally unmount, possibly disable
 * the window, and release the mutex. The helpers that touch the window never lock or mount it
 * themselves, so they must run inside that bracket. A status byte at offset 0 carries a disable
 * bit and two presence bits; sensor words sit in two-byte slots, and the second supply's slots lie
 * 0x50 above the first's.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// ITE PMBus (Power Management Bus) class for instance by IT8790 / IT8791.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item><description>Since 1st.2017.05 (PMBus added)</description></item>
    /// <item><description>Since 1st.2019.06</description></item>
    /// </list>
    /// <para>Create / Update 2017-05-02 => PMBus power consumption sensors add into IT8790 & IT8791 firmware based on ITE white paper on 2016-07-18</para>
    /// <para>Create / Update 2019-06-17 => Include sensor type - Power / Energy data</para>
    /// </remarks>
    internal class ITH2RamPMBus : ITH2RamBase
    {
        /// <summary>
        /// Offset table for the first power supply (index 0), filled by InitMemorySpaceOffset(0,
        /// ...) at the end of a fully successful constructor and null after any early return there;
        /// the public methods check Supported before any path that reaches it. Each entry pairs a
        /// PMBus command code, title and unit with the window offsets that hold its bytes.
        /// </summary>
        List<ITEPMBusDataMemorySpace> m_dataMemorySpaceTable4psu1;
        /// <summary>
        /// Same layout for the second supply (index 1), with every offset shifted up by
        /// EC_SPACE_OFFSET_PSU2_RESERVED (0x50). Lookups for index 1 search this table; every other
        /// accepted index falls back to the first table.
        /// </summary>
        List<ITEPMBusDataMemorySpace> m_dataMemorySpaceTable4psu2;

        /// <summary>
        /// Byte length requested from MountShareMemory by each mount in this class. The highest
        /// offset any table uses is 0x50 + 0x4F = 0x9F, the last MFR_MODEL byte of the second
        /// supply, so all slots lie inside this length.
        /// </summary>
        const int MAX_EC_SPACE_BUFFER_SIZE = 256;

        /// <summary>
        /// Added to the 0xFFxx0000 base in the constructor, so window offset 0 corresponds to base
        /// + 0x0F00; all EC_SPACE_OFFSET_* constants and table offsets are relative to that point.
        /// </summary>
        const int EC_SPACE_OFFSET_BASE = 0x0F00;
        // STATUS_BYTE = 01h
        const byte EC_SPACE_OFFSET_STATUS = 0x00;
        // command-00h (PAGE)
        const byte EC_SPACE_OFFSET_COMMAND_00H = 0x02;
        // command-03h (CLEAR_FAULTS)
        const byte EC_SPACE_OFFSET_COMMAND_03H = 0x03;
        // command-20h (VOUT_MODE)
        const byte EC_SPACE_OFFSET_COMMAND_20H = 0x04;

        // PSU#2 need offset + 50h
        const byte EC_SPACE_OFFSET_PSU2_RESERVED = 0x50;
        // command-00h (PAGE)
        const byte EC_SPACE_OFFSET_PSU2_COMMAND_00H = EC_SPACE_OFFSET_PSU2_RESERVED + EC_SPACE_OFFSET_COMMAND_00H;
        // command-03h (CLEAR_FAULTS)
        const byte EC_SPACE_OFFSET_PSU2_COMMAND_03H = EC_SPACE_OFFSET_PSU2_RESERVED + EC_SPACE_OFFSET_COMMAND_03H;

        /// <summary>
        /// Only two conditions throw NotSupportedException: a chip other than IT8790F or IT8791E,
        /// and a zero h2ramAddressBits. Every later failure (unreadable or too old firmware, no
        /// supply present) returns normally with Supported left false, so callers must check
        /// Supported rather than rely on an exception. The order of steps matters: Supported is
        /// raised by the version check before GetAmount runs, because GetAmount returns a count of
        /// 0 immediately while Supported is false.
        /// </summary>
        public ITH2RamPMBus(ChipModels chip, ushort h2ramAddressBits, byte version)
        {
            bool isSupported = false;

            // Only these two chip models pass; the default branch sends every other model to the
            // exception below before any property is set.
            switch (chip)
            {
                case ChipModels.IT8790F:
                case ChipModels.IT8791E:
                    isSupported = true;
                    break;
                default:
                    isSupported = false;
                    break;
            }

            if (!isSupported)
            {
                throw new NotSupportedException();
            }

            // A zero value is refused here, before any address is computed or any state is stored.
            if (h2ramAddressBits == 0x00)
            {
                throw new NotSupportedException();
            }
            else
            {
            }

            // Port-related base fields are cleared and Supported starts false, so that each early
            // return below leaves the object in its unsupported state with no table built.
            this.BaseAddress = 0;
            this.ChipModel = chip;
            this.Version = version;
            this.AddressRegister = 0;
            this.DataRegister = 0;
            this.GpioAddress = 0;
            this.Supported = false;

            this.H2RamAddressBits = h2ramAddressBits;

            // The address bits are shifted to bit 16 and up and ORed under a fixed 0xFF top byte:
            // for h2ramAddressBits = 0x0E this gives 0xFF0E0000, and adding EC_SPACE_OFFSET_BASE
            // below yields an H2RamBaseAddress of 0xFF0E0F00.
            uint phyAddr4bits = Convert.ToUInt32(h2ramAddressBits);
            uint memAddr = 0xFF000000 | (phyAddr4bits << 16);

            memAddr += EC_SPACE_OFFSET_BASE;

            this.H2RamBaseAddress = memAddr;
            this.H2RamPhysicalAddress = 0;

            // Retrieve Firmware version & check again
            int mainVersion = 0, subVersion = 0;

            // The version is read through a separate ITH2RamFirmwareVersion instance; both outputs
            // come back 0 on any failure or when that reader reports 0.0.
            RetrieveFirmwareVersion(out mainVersion, out subVersion);

            this.FirmwareMainVersion = mainVersion;
            this.FirmwareSubVersion = subVersion;

            // Main version 0 stands for "version not read", so the object stays unsupported with
            // both version properties at 0.
            if (mainVersion == 0)
            {
                return;
            }
            else
            {
            }

            // Minimum firmware per main version: 6 needs sub-version 0x0D or later and 5 needs
            // 0x50 or later, so 5.0x4F is rejected while 6.0x0D and 5.0x50 are accepted. Any other
            // main version, lower or higher, leaves Supported false.
            switch (mainVersion)
            {
                case 6:
                    if (subVersion >= 0x0D)
                    {
                        this.Supported = true;
                    }
                    else
                    {
                    }
                    break;
                case 5:
                    if (subVersion >= 0x50)
                    {
                        this.Supported = true;
                    }
                    else
                    {
                    }
                    break;
                default:
                    this.Supported = false;
                    break;
            }

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            // Limit used by the index guards throughout the class. These guards test with '>' and
            // not '>=', so an index of 2 passes them. IsExist and RetrieveManufacturerInformation
            // then answer false or null for it, while the page and table helpers route it to the
            // first supply's offsets.
            this.PowerSupplyUnitMaximumCount = 2;

            int totalOfPowerSupplyUnit;

            // This is the first access to the window. GetAmount runs its own full lock, mount,
            // read and unmount sequence and counts the two presence bits of the status byte,
            // giving 0, 1 or 2.
            GetAmount(out totalOfPowerSupplyUnit);

            // Support finally requires at least one supply flagged present; with none, the count
            // and the offset tables are never set.
            this.Supported = (totalOfPowerSupplyUnit > 0);

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            // This stores a count, not an index: with only the second supply present it is 1, yet
            // that supply is still addressed with index 1.
            this.PowerSupplyUnitCount = totalOfPowerSupplyUnit;

            // Both tables are built even when only one supply is present, so lookups for an absent
            // supply still find offsets. Presence is judged separately from the live status byte
            // where the code needs it.
            InitMemorySpaceOffset(0, ref m_dataMemorySpaceTable4psu1);
            InitMemorySpaceOffset(1, ref m_dataMemorySpaceTable4psu2);

            return;
        }

        /// <summary>
        /// Filled from RetrieveFirmwareVersion in the constructor even when the version is later
        /// rejected; 0 when no version could be read.
        /// </summary>
        public int FirmwareMainVersion { get; protected set; }

        public int FirmwareSubVersion { get; protected set; }

        /// <summary>
        /// Number of supplies flagged present at construction, 1 or 2 when Supported; nothing in
        /// this class refreshes it afterwards.
        /// </summary>
        public int PowerSupplyUnitCount { get; protected set; }

        /// <summary>
        /// Assigned 2 only on the constructor path where the firmware version is accepted;
        /// otherwise it keeps its default of 0.
        /// </summary>
        public int PowerSupplyUnitMaximumCount { get; protected set; }

        /// <summary>
        /// Hardware monitor will retrieve PMBus information from ITE SIO FW via H2RAM feature. So any third party software can't interrupt process.
        /// This item enables the PMBus function with Enable or Disable.
        /// </summary>
        /// <param name="bEnable">[boolean]True will Enable PMBus function; [boolean]False will Disable PMBus function.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Since 1st.2017.05</description></item>
        /// </list>
        /// </remarks>
        public void Enable(bool bEnable)
        {
            // Set only when MountShareMemory succeeds, so finally unmounts only a window this call
            // mounted.
            bool isOpenedECSpace = false;

            // Out flag from EnableShareMemory(true, ...); finally calls EnableShareMemory(false)
            // only when this flag comes back false.
            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            // Named mutex shared with any code that uses the same MutexName. It stays null when no
            // name is set; the call then runs with no locking at all, and finally has nothing to
            // release.
            Mutex hMutexEvent = null;

            int ecSpaceOffset = 0;

            byte pmbusStatus = 0;
            byte newPmbusStatus = 0;

            bool bEnable4psu1 = false;
            bool bExist4psu1 = false;

            bool bExist4psu2 = false;

            // An unsupported object returns before any lock or mapping is attempted.
            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            try
            {
                // The condition holds for any non-null, non-empty MutexName. The mutex is
                // requested with initial ownership. When the mutex already existed that ownership
                // is not granted, so WaitOne blocks until its current holder releases it. Either
                // way the thread owns the mutex afterwards, which the ReleaseMutex call in finally
                // depends on.
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                // When this returns false, the return below still passes through finally, which
                // skips the unmount but still handles the enable state and releases the mutex.
                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // The enable output is recomputed from the raw byte below; only the raw status and
                // the two presence flags are used from this call.
                RetrievePMBusStatus(out pmbusStatus, out bEnable4psu1, out bExist4psu1, out bExist4psu2);

                // With neither supply flagged present nothing is written, whichever state the
                // caller asked for.
                if (!bExist4psu1 && !bExist4psu2)
                {
                    return;
                }
                else
                {
                }

                // Bit 0 set means disabled, so a clear bit 0 is read as enabled: status 0x06 reads
                // as enabled, 0x07 as disabled.
                bEnable4psu1 = ((pmbusStatus & 0x01) == 0x00);

                // No write happens when the requested state already holds, so the status byte is
                // changed only on a real transition.
                if (bEnable == bEnable4psu1)
                {
                    return;
                }
                else
                {
                }

                // Only bit 0 changes; the presence bits and all other bits are written back as
                // read. Enabling from 0x07 writes 0x06, and disabling from 0x06 writes 0x07.
                if (bEnable)
                {
                    newPmbusStatus = Convert.ToByte(pmbusStatus & 0xFE);
                }
                else
                {
                    newPmbusStatus = Convert.ToByte(pmbusStatus | 0x01);
                }

                // The status byte sits at EC_SPACE_OFFSET_STATUS (0x00), the same offset
                // RetrievePMBusStatus reads.
                ecSpaceOffset = 0x00;

                WriteByteEx(ecSpaceOffset, newPmbusStatus);
            }
            catch
            {
                // Any exception while locked or mapped marks the whole object unsupported, so
                // every later public call returns its default without touching the window again.
                this.Supported = false;
            }
            finally
            {
                // Cleanup undoes setup in reverse order: unmount, then disable the window when
                // this call's flag asks for it, then release the mutex. It runs on each early
                // return inside the try as well as after exceptions.
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return;
        }

        /// <summary>
        /// Check the PMBus enable / disable status.
        /// </summary>
        /// <returns>[boolean]True means PMBus enabled.</returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Since 1st.2017.05</description></item>
        /// </list>
        /// </remarks>
        public bool IsEnable()
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            byte pmbusStatus = 0;

            // Overwritten by RetrievePMBusStatus, which reports true (disabled) when the status
            // read fails.
            bool bEnable4psu1 = true;
            bool bExist4psu1 = false;

            bool bExist4psu2 = false;

            // The result stays false for an unsupported object, a failed mount, no supply present,
            // or any exception, so false does not by itself mean the firmware reported "disabled".
            bool retVal = false;

            if (!this.Supported)
            {
                return retVal;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return retVal;
                }
                else
                {
                }

                RetrievePMBusStatus(out pmbusStatus, out bEnable4psu1, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2)
                {
                    return retVal;
                }
                else
                {
                }

                // The status helper returns a disable flag, so the answer is its negation: bit 0
                // clear gives true.
                retVal = !bEnable4psu1;

                return retVal;
            }
            catch
            {
                // Exceptions are swallowed here and, unlike in Enable, do not clear Supported.
                retVal = false;
                return retVal;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// How many supported Power Supply Unit?
        /// </summary>
        /// <param name="pTotalOfPowerSupplyUnit">[Information]How many supported Power Supply unit?. Range 0, 1 or 2.</param>
        public void GetAmount(out int pTotalOfPowerSupplyUnit)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            byte pmbusStatus = 0;
            bool bEnable4psu1 = false;
            bool bExist4psu1 = false;
            bool bExist4psu2 = false;

            // Starts at 0 so that each early exit, an unsupported object and the catch all report
            // no supplies.
            pTotalOfPowerSupplyUnit = 0;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                RetrievePMBusStatus(out pmbusStatus, out bEnable4psu1, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2)
                {
                    return;
                }
                else
                {
                }

                // Counts the two presence bits: status 0x06 gives 2, while 0x02 or 0x04 gives 1,
                // even though 0x04 means only the second supply is present.
                if (bExist4psu1)
                {
                    pTotalOfPowerSupplyUnit = 1;
                }
                else
                {
                }

                if (bExist4psu2)
                {
                    pTotalOfPowerSupplyUnit = pTotalOfPowerSupplyUnit + 1;
                }
                else
                {
                }

            }
            catch
            {
                // A failure partway through discards any partial count rather than returning it.
                pTotalOfPowerSupplyUnit = 0;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return;
        }

        /// <summary>
        /// Now exist or not based on the power supply unit index?
        /// </summary>
        /// <param name="powerSupplyUnitIndex">[Parameter]0=Index to first PowerSupplyUnit; 1=Index to second PowerSupplyUnit.</param>
        /// <returns>[boolean]True means exist.</returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Since 1st.2017.05</description></item>
        /// </list>
        /// </remarks>
        public bool IsExist(int powerSupplyUnitIndex)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            byte pmbusStatus = 0;
            bool bEnable = false;
            bool bExist4psu1 = false;
            bool bExist4psu2 = false;

            bool retval = false;

            if (!this.Supported)
            {
                return retval;
            }
            else
            {
            }

            // The guard compares against PowerSupplyUnitMaximumCount (2), so index 2 and negative
            // indexes get through and reach the default branch below, which answers false.
            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return false;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return retval;
                }
                else
                {
                }

                RetrievePMBusStatus(out pmbusStatus, out bEnable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2)
                {
                    return retval;
                }
                else
                {
                }

                // Index 0 reads bit 1 and index 1 reads bit 2 of the status byte as it is now, not
                // the count stored at construction, so a supply removed since then reports false.
                switch (powerSupplyUnitIndex)
                {
                    case 0:
                        retval = (bExist4psu1);
                        break;
                    case 1:
                        retval = (bExist4psu2);
                        break;
                    default:
                        retval = false;
                        break;
                }
            }
            catch
            {
                retval = false;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return retval;
        }

        public void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            ManufacturerInformation pManufacturerInformation4psu1 = null;
            ManufacturerInformation pManufacturerInformation4psu2 = null;

            // A null list is left alone. A non-null list is emptied before the Supported check, so
            // an unsupported object hands back an empty list rather than stale entries.
            if (pManufacturerInformations == null)
            {
                return;
            }
            else
            {
            }

            if (pManufacturerInformations.Count > 0)
            {
                pManufacturerInformations.Clear();
            }
            else
            {
            }

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // Supplies are queried in index order, so when both are present the entry at
                // position 0 is supply 0. An absent supply yields null and is skipped, which
                // leaves a one-entry list whose single item may be either supply; its Index field
                // tells which.
                RetrieveManufacturerInformation(0, out pManufacturerInformation4psu1);

                if (pManufacturerInformation4psu1 != null)
                {
                    pManufacturerInformations.Add(pManufacturerInformation4psu1);
                }
                else
                {
                }

                // An exception from the first query skips this one. The catch below is empty, so
                // the caller receives whatever was added before the failure.
                RetrieveManufacturerInformation(1, out pManufacturerInformation4psu2);

                if (pManufacturerInformation4psu2 != null)
                {
                    pManufacturerInformations.Add(pManufacturerInformation4psu2);
                }
                else
                {
                }
            }
            catch
            {
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return;
        }

        public void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            // Null is the result on every failure path; exceptions are swallowed by the empty
            // catch.
            pManufacturerInformation = null;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // The helper rechecks presence from the live status byte and returns null for an
                // absent supply or for an index other than 0 or 1.
                RetrieveManufacturerInformation(powerSupplyUnitIndex, out pManufacturerInformation);
            }
            catch
            {
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return;
        }

        /// <summary>
        /// Retrieve the hardware monitored data from Power Supply Unit.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">[Parameter]Limitation: 0=First Power Supply Unit; 1=Second Power Supply Unit.</param>
        /// <param name="pHardwareMonitoredDatas"></param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Since 1st.2017.05</description></item>
        /// <item><description>Since 1st.2019.06</description></item>
        /// </list>
        /// </remarks>
        public void Get(int powerSupplyUnitIndex, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            // One slot per reading. A slot stays null when its entry is missing, its raw word is
            // 0, its value fails validation or its read throws; null readings are left out of the
            // collection.
            HardwareMonitoredData hardwareMonitoredDataByVin = null;
            HardwareMonitoredData hardwareMonitoredDataByIin = null;
            HardwareMonitoredData hardwareMonitoredDataByVout = null;
            HardwareMonitoredData hardwareMonitoredDataByIout = null;
            HardwareMonitoredData hardwareMonitoredDataByTemp1 = null;
            HardwareMonitoredData hardwareMonitoredDataByTemp2 = null;
            HardwareMonitoredData hardwareMonitoredDataByFan1 = null;
            HardwareMonitoredData hardwareMonitoredDataByFan2 = null;
            HardwareMonitoredData hardwareMonitoredDataByPout = null;
            HardwareMonitoredData hardwareMonitoredDataByPin = null;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            // Unlike the list overload, the collection is cleared only after the Supported and
            // index checks pass, so those early returns leave the caller's previous contents in
            // place.
            if (pHardwareMonitoredDatas == null)
            {
                return;
            }
            else
            {
            }

            if (pHardwareMonitoredDatas.Count > 0)
            {
                pHardwareMonitoredDatas.Clear();
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // Readings are appended in a fixed order: VIN, IIN, VOUT, IOUT, two temperatures,
                // two fans, POUT, PIN. Skipped readings shift every later position, so callers
                // should identify readings by DeviceUUID or Title rather than by position.
                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_VIN, out hardwareMonitoredDataByVin);

                if (hardwareMonitoredDataByVin != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByVin);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_IIN, out hardwareMonitoredDataByIin);

                if (hardwareMonitoredDataByIin != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByIin);
                }
                else
                {
                }

                // READ_VOUT is first decoded with the exponent held in VOUT_MODE. When that yields
                // null (VOUT_MODE 0xFF, a non-linear mode, a zero word or any failure), the word
                // is decoded again by the Linear11 path.
                RetrieveHardwareMonitoredData4VoutModeCommand(powerSupplyUnitIndex, PMBusCommandCodes.READ_VOUT, out hardwareMonitoredDataByVout);

                if (hardwareMonitoredDataByVout == null)
                {
                    RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_VOUT, out hardwareMonitoredDataByVout);
                }
                else
                {
                }

                if (hardwareMonitoredDataByVout != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByVout);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_IOUT, out hardwareMonitoredDataByIout);

                if (hardwareMonitoredDataByIout != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByIout);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_TEMPERATURE_1, out hardwareMonitoredDataByTemp1);

                if (hardwareMonitoredDataByTemp1 != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByTemp1);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_TEMPERATURE_2, out hardwareMonitoredDataByTemp2);

                if (hardwareMonitoredDataByTemp2 != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByTemp2);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_FAN_SPEED_1, out hardwareMonitoredDataByFan1);

                if (hardwareMonitoredDataByFan1 != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByFan1);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_FAN_SPEED_2, out hardwareMonitoredDataByFan2);

                // The second fan is kept only when its decoded value is 500 or more, so a reading
                // such as 120 is dropped; the first fan has no such threshold.
                if ((hardwareMonitoredDataByFan2 != null) && (hardwareMonitoredDataByFan2.Value >= 500.0f))
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByFan2);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_POUT, out hardwareMonitoredDataByPout);

                if (hardwareMonitoredDataByPout != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByPout);
                }
                else
                {
                }

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_PIN, out hardwareMonitoredDataByPin);

                if (hardwareMonitoredDataByPin != null)
                {
                    pHardwareMonitoredDatas.Add(hardwareMonitoredDataByPin);
                }
                else
                {
                }
            }
            catch
            {
                // Exceptions are rethrown after finally has run, so the caller sees them and may
                // also find some readings already added.
                throw;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }

            return;
        }

        public void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            // Pages 0 to 31 and 0xFF are accepted. The check runs before any lock is taken, so a
            // value such as 32 throws with nothing to undo.
            if (newPageIndex > 31 && newPageIndex != 0xFF)
            {
                throw new ArgumentOutOfRangeException();
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // The write is made only when the stored page differs from the requested one.
                SetIndex4PageCommand(powerSupplyUnitIndex, newPageIndex);
            }
            catch
            {
                // Rethrown after finally runs, so the caller sees lock, mount or write failures.
                throw;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }
        }

        public void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            // Returns 0 on every failure path, which the caller cannot tell apart from a stored
            // page 0.
            pCurrentPageIndex = 0;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }


                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // Reads offset 0x02 for index 0 and 0x52 for index 1; indexes other than 1 read
                // 0x02.
                RetrieveIndex4PageCommand(powerSupplyUnitIndex, out pCurrentPageIndex);
            }
            catch
            {
                pCurrentPageIndex = 0;
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }
        }

        public void ClearFaults(int powerSupplyUnitIndex)
        {
            bool isOpenedECSpace = false;

            bool bEnableSharedMemory = false;

            bool bCreatedNew = false;

            Mutex hMutexEvent = null;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    hMutexEvent = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                    {
                        hMutexEvent.WaitOne();
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Enable ACPI_EC_WRITE_READ (0xFF000000),if not enabled.
                EnableShareMemory(true, out bEnableSharedMemory);

                isOpenedECSpace = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (!isOpenedECSpace)
                {
                    return;
                }
                else
                {
                }

                // Briefly changes the byte at the selected offset and restores it. Any exception,
                // including one from the lock or mount, is swallowed by the empty catch below.
                Set4ClearFaultsCommand(powerSupplyUnitIndex);
            }
            catch
            {
            }
            finally
            {
                if (isOpenedECSpace)
                {
                    UnmountShareMemory();
                }
                else
                {
                }

                if (!bEnableSharedMemory)
                {
                    EnableShareMemory(false);
                }
                else
                {
                }

                if (hMutexEvent != null)
                {
                    hMutexEvent.ReleaseMutex();
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Retrieve firmware version of current H2RAM application.
        /// </summary>
        /// <param name="pMainVersion"></param>
        /// <param name="pSubVersion"></param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Since 1st.2019.06</description></item>
        /// </list>
        /// </remarks>
        protected void RetrieveFirmwareVersion(out int pMainVersion, out int pSubVersion)
        {
            // Both outputs default to 0, the value the constructor treats as "no version".
            pMainVersion = 0;

            pSubVersion = 0;

            try
            {
                // Built with this instance's chip model, address bits and Version. Any exception
                // from it, or from its properties, is caught below and reported as version 0.0.
                ITH2RamFirmwareVersion hardwareTypeProgram = new ITH2RamFirmwareVersion(this.ChipModel, this.H2RamAddressBits, Version);

                if (!hardwareTypeProgram.Supported)
                {
                    return;
                }
                else
                {
                }

                // A reported 0.0 is treated like a failed read, so the outputs stay 0.
                if (hardwareTypeProgram.MainVersion == 0x00 && hardwareTypeProgram.SubVersion == 0x00)
                {
                    return;
                }
                else
                {
                }

                pMainVersion = hardwareTypeProgram.MainVersion;
                pSubVersion = hardwareTypeProgram.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }

            return;
        }

        /// <summary>
        /// Same presence test as IsExist, but it reads the window directly with no lock or mount of
        /// its own, so the caller must already hold both. Its index guard uses PowerSupplyUnitCount
        /// instead of the maximum. With one supply present, index 1 therefore still passes the
        /// guard and is answered from bit 2.
        /// </summary>
        protected bool CheckExist(int powerSupplyUnitIndex)
        {
            byte pmbusStatus = 0;
            bool bEnable = false;
            bool bExist4psu1 = false;
            bool bExist4psu2 = false;

            bool retval = false;

            if (!this.Supported)
            {
                return false;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitCount)
            {
                return false;
            }
            else
            {
            }

            try
            {
                RetrievePMBusStatus(out pmbusStatus, out bEnable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2)
                {
                    return retval;
                }
                else
                {
                }

                switch (powerSupplyUnitIndex)
                {
                    case 0:
                        retval = (bExist4psu1);
                        break;
                    case 1:
                        retval = (bExist4psu2);
                        break;
                    default:
                        retval = false;
                        break;
                }
            }
            catch
            {
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Splits the status byte at offset 0 into the raw value, a disable flag (bit 0), and
        /// presence flags for the first (bit 1) and second (bit 2) supply. When the read fails,
        /// callers see a raw 0, disabled, and no supply present. Exceptions from ReadByteEx
        /// propagate to the caller.
        /// </summary>
        protected void RetrievePMBusStatus(out byte pStatus, out bool pbDisable, out bool pbExist4psu1, out bool pbExist4psu2)
        {
            int ecSpaceOffset;
            bool isReadByteExWorked;
            byte bTempVal;

            pStatus = 0;
            pbDisable = true;
            pbExist4psu1 = false;
            pbExist4psu2 = false;

            try
            {
                ecSpaceOffset = 0x00;

                bTempVal = ReadByteEx(ecSpaceOffset, out isReadByteExWorked);

                if (!isReadByteExWorked)
                {
                    return;
                }
                else
                {
                }

                pStatus = bTempVal;

                // Example: 0x06 gives enabled with both supplies present; 0x03 gives disabled with
                // only the first present.
                pbDisable = ((bTempVal & 0x01) == 0x01);
                pbExist4psu1 = ((bTempVal & 0x02) == 0x02);
                pbExist4psu2 = ((bTempVal & 0x04) == 0x04);

                return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the MFR_ID and MFR_MODEL slots, each a 16-byte NUL-terminated string. The outputs
        /// start as "-", and that is what a caller sees when a slot lookup fails or the text is
        /// blank. If the MFR_ID lookup fails, the model is not read at all.
        /// </summary>
        protected void RetrieveManufacture(int powerSupplyUnitIndex, out string pIdentification, out string pModel, out string pRevision)
        {
            bool ret = false;
            ITEPMBusDataMemorySpace dataMemorySpace = null;

            pIdentification = "-";
            pModel = "-";
            pRevision = "-";

            ret = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, PMBusCommandCodes.MFR_ID, ref dataMemorySpace);

            if (!ret)
            {
                return;
            }
            else
            {
            }

            if (dataMemorySpace == null)
            {
                return;
            }
            else
            {
            }

            // MFR_ID
            RetrieveString(dataMemorySpace.Offsets, out pIdentification);

            // Empty or whitespace-only text, for instance when the first byte is NUL, is shown as
            // "-" rather than blank.
            if (string.IsNullOrEmpty(pIdentification) || string.IsNullOrWhiteSpace(pIdentification))
            {
                pIdentification = "-";
            }
            else
            {
            }

            // Reset before the second lookup, which stores an entry only when it finds one.
            dataMemorySpace = null;

            ret = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, PMBusCommandCodes.MFR_MODEL, ref dataMemorySpace);

            if (!ret)
            {
                return;
            }
            else
            {
            }

            if (dataMemorySpace == null)
            {
                return;
            }
            else
            {
            }

            // MFR_MODEL
            RetrieveString(dataMemorySpace.Offsets, out pModel);

            if (string.IsNullOrEmpty(pModel) || string.IsNullOrWhiteSpace(pModel))
            {
                pModel = "-";
            }
            else
            {
            }
        }

        /// <summary>
        /// Turns the PMBUS_REVISION byte into two version strings. Part 1 comes from bits 7 to 5
        /// and part 2 from bits 3 to 0; values 0, 1 and 2 map to "1.0", "1.1" and "1.2", and
        /// anything else leaves "-". Example: 0x22 gives part 1 = (0x22 &gt;&gt; 5) &amp; 7 = 1,
        /// "1.1", and part 2 = 0x22 &amp; 0x0F = 2, "1.2". Bit 4 is not used.
        /// </summary>
        protected void RetrievePMBusRevision(int powerSupplyUnitIndex, out string pRevision4Part1, out string pRevision4Part2)
        {
            bool ret = false;
            byte byRevision = 0;

            int revision_part1_counter = 0;
            int revision_part2_counter = 0;

            pRevision4Part1 = "-";
            pRevision4Part2 = "-";

            // Both parts stay "-" when the helper returns false.
            ret = RetrieveValue4PMBusRevision(powerSupplyUnitIndex, out byRevision);

            if (!ret)
            {
                return;
            }
            else
            {
            }

            revision_part1_counter = ((byRevision >> 5) & 0x07);

            switch (revision_part1_counter)
            {
                case 0x00:
                    pRevision4Part1 = "1.0";
                    break;
                case 0x01:
                    pRevision4Part1 = "1.1";
                    break;
                case 0x02:
                    pRevision4Part1 = "1.2";
                    break;
            }

            revision_part2_counter = (byRevision & 0x0F);

            switch (revision_part2_counter)
            {
                case 0x00:
                    pRevision4Part2 = "1.0";
                    break;
                case 0x01:
                    pRevision4Part2 = "1.1";
                    break;
                case 0x02:
                    pRevision4Part2 = "1.2";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the single byte at the first offset of the PMBUS_REVISION entry: 0x0A for the
        /// first supply, 0x5A for the second. Returns false when no entry is found, and
        /// pCurrentValue changes from 0 only after a successful read.
        /// </summary>
        protected bool RetrieveValue4PMBusRevision(int powerSupplyUnitIndex, out byte pCurrentValue)
        {
            bool isRetrievedDataSuccess = false;
            ITEPMBusDataMemorySpace dataMemorySpace = null;

            byte newValue = 0;
            bool isReadByteExWorked = false;

            pCurrentValue = 0;

            dataMemorySpace = null;

            isRetrievedDataSuccess = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, PMBusCommandCodes.PMBUS_REVISION, ref dataMemorySpace);

            if (!isRetrievedDataSuccess)
            {
                return isRetrievedDataSuccess;
            }
            else
            {
            }

            if (dataMemorySpace == null)
            {
                return isRetrievedDataSuccess;
            }
            else
            {
            }

            if (dataMemorySpace.Offsets.Count == 0)
            {
                return isRetrievedDataSuccess;
            }
            else
            {
            }

            newValue = ReadByteEx(dataMemorySpace.Offsets[0], out isReadByteExWorked);

            if (!isReadByteExWorked)
            {
                return isRetrievedDataSuccess;
            }
            else
            {
            }

            isRetrievedDataSuccess = true;

            pCurrentValue = newValue;

            return isRetrievedDataSuccess;
        }

        /// <summary>
        /// Decodes one PMBus Linear11 reading, a 16-bit word whose low 11 bits are a signed
        /// mantissa and whose high 5 bits are a signed exponent, giving value = m × 2^e. The result
        /// is null when the command has no entry or no offsets, the raw word is 0,
        /// PMBusValueInspection rejects the value, or anything throws.
        /// </summary>
        protected void RetrieveHardwareMonitoredData(int powerSupplyUnitIndex, PMBusCommandCodes commandCode, out HardwareMonitoredData pNewHardwareMonitoredData)
        {
            bool isRetrievedDataSuccess = false;

            ushort wTemp = 0;
            double value = 0.0;

            ITEPMBusDataMemorySpace dataMemorySpace = null;

            pNewHardwareMonitoredData = null;

            try
            {
                isRetrievedDataSuccess = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, commandCode, ref dataMemorySpace);

                if (!isRetrievedDataSuccess)
                {
                    return;
                }
                else
                {
                }

                if (dataMemorySpace == null)
                {
                    return;
                }
                else
                {
                }

                if (dataMemorySpace.Offsets.Count == 0)
                {
                    return;
                }
                else
                {
                }

                // Combines the entry's two bytes into one word, with the first offset as the low
                // byte on a little-endian host; a failed read also yields 0.
                RetrieveValue(dataMemorySpace.Offsets, out wTemp);

                // A raw 0 is treated as "no reading", so a genuine zero value is never reported
                // for these sensors.
                if (wTemp == 0)
                {
                    return;
                }
                else
                {
                }

                // Worked example: wTemp 0xF0C8 has low 11 bits 0x0C8 with bit 10 clear, so m =
                // 200. Its top 5 bits are 0x1E with bit 4 set, so e = -((0x1E ^ 0x1F) + 1) = -2,
                // and the value is 200 × 2^-2 = 50. A mantissa field of 0x7FF becomes -((0x7FF ^
                // 0x7FF) + 1) = -1.
                int m;
                int e;

                // m
                m = ((wTemp & 0x07FF) & 0x0400) == 0x0400 ? -(((wTemp & 0x07FF) ^ 0x07FF) + 0x0001) : ((wTemp & 0x07FF));

                // e
                e = ((wTemp & 0xF800) >> 11);
                // Sign-extends the 5-bit exponent: 0x10 to 0x1F map to -16 to -1, so 0x1F gives
                // -1, while 0x0F stays 15.
                e = ((e & 0x10) == 0x10) ? -((e ^ 0x1F) + 0x01) : e;

                // x = m × 2^e

                value = (m) * Math.Pow(2, e);

                // The range check depends on the command code and runs on the unrounded value.
                if (!PMBusValueInspection.IsValid(commandCode, value))
                {
                    return;
                }
                else
                {
                }

                pNewHardwareMonitoredData = new HardwareMonitoredData();

                // The sensor type is derived from the entry's unit string, so readings with the
                // same unit share a type.
                pNewHardwareMonitoredData.Type = SensorTypeConvertor.ToType(dataMemorySpace.Unit);

                pNewHardwareMonitoredData.Title = dataMemorySpace.Title;
                // DeviceUUID holds the numeric PMBus command code of the reading.
                pNewHardwareMonitoredData.DeviceUUID = Convert.ToUInt16(dataMemorySpace.CommandCode);
                // Rounded to 3 decimals, with midpoints away from zero, before the float
                // conversion: 12.0625 becomes 12.063.
                pNewHardwareMonitoredData.Value = Convert.ToSingle(Math.Round(value, 3, MidpointRounding.AwayFromZero));
                pNewHardwareMonitoredData.Unit = dataMemorySpace.Unit;
                pNewHardwareMonitoredData.DetectionTime = DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                pNewHardwareMonitoredData = null;
            }

            return;
        }

        /// <summary>
        /// Decodes READ_VOUT using the exponent carried by VOUT_MODE rather than one inside the
        /// word: the raw 16-bit value is an unsigned mantissa, and value = raw × 2^exponent.
        /// Returns null for VOUT_MODE 0xFF, for any mode other than Linear, for a missing entry,
        /// for a raw 0, and on any exception; the caller then falls back to the Linear11 path.
        /// Unlike that path, the value is not passed through PMBusValueInspection.
        /// </summary>
        protected void RetrieveHardwareMonitoredData4VoutModeCommand(int powerSupplyUnitIndex, PMBusCommandCodes commandCode, out HardwareMonitoredData pNewHardwareMonitoredData)
        {
            bool isRetrievedDataSuccess = false;

            OutputVoltageModes outputVoltageMode = OutputVoltageModes.Linear;
            int exponent = 0;
            ushort wTemp = 0;
            double value = 0.0;

            byte outputVoltageModeValue = 0;
            ITEPMBusDataMemorySpace dataMemorySpace = null;

            pNewHardwareMonitoredData = null;

            try
            {
                Retrieve4VoutModeCommand(powerSupplyUnitIndex, out outputVoltageModeValue);

                // 0xFF is handled as "no mode available". A failed read inside
                // Retrieve4VoutModeCommand returns 0 instead, and that 0 goes on to ToMode.
                if (outputVoltageModeValue == 0xFF)
                {
                    return;
                }
                else
                {
                }

                // ToMode splits the byte into a mode and the exponent used below.
                OutputVoltageModeConvertor.ToMode(outputVoltageModeValue, out outputVoltageMode, out exponent);

                if (outputVoltageMode != OutputVoltageModes.Linear)
                {
                    // Not supported
                    return;
                }
                else
                {
                }

                isRetrievedDataSuccess = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, commandCode, ref dataMemorySpace);

                if (!isRetrievedDataSuccess)
                {
                    return;
                }
                else
                {
                }

                if (dataMemorySpace == null)
                {
                    return;
                }
                else
                {
                }

                // RetrieveValue returns 0 for an empty offset list, so the zero check below also
                // covers an entry without offsets.
                RetrieveValue(dataMemorySpace.Offsets, out wTemp);

                if (wTemp == 0)
                {
                    return;
                }
                else
                {
                }

                // Example: exponent -9 and raw 0x1800 (6144) give 6144 × 2^-9 = 12.0.
                value = wTemp * Math.Pow(2, exponent);

                pNewHardwareMonitoredData = new HardwareMonitoredData();

                pNewHardwareMonitoredData.Type = SensorTypes.Temperature;

                pNewHardwareMonitoredData.Title = dataMemorySpace.Title;
                pNewHardwareMonitoredData.DeviceUUID = Convert.ToUInt16(dataMemorySpace.CommandCode);
                pNewHardwareMonitoredData.Value = Convert.ToSingle(Math.Round(value, 3, MidpointRounding.AwayFromZero));
                pNewHardwareMonitoredData.Unit = dataMemorySpace.Unit;
                pNewHardwareMonitoredData.DetectionTime = DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                pNewHardwareMonitoredData = null;
            }

            return;
        }

        /// <summary>
        /// Reads the one-byte VOUT_MODE slot, offset 0x04 for the first supply and 0x54 for the
        /// second. Returns 0 when the entry is missing or empty, the read fails, or anything
        /// throws.
        /// </summary>
        protected void Retrieve4VoutModeCommand(int powerSupplyUnitIndex, out byte pCurrentValue)
        {
            bool isRetrievedDataSuccess = false;

            int ecSpaceOffset;
            bool isReadByteExWorked;
            byte bTempVal;
            ITEPMBusDataMemorySpace dataMemorySpace = null;

            pCurrentValue = 0;

            try
            {
                isRetrievedDataSuccess = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, PMBusCommandCodes.VOUT_MODE, ref dataMemorySpace);

                if (!isRetrievedDataSuccess)
                {
                    return;
                }
                else
                {
                }

                if (dataMemorySpace == null)
                {
                    return;
                }
                else
                {
                }

                if (dataMemorySpace.Offsets.Count == 0)
                {
                    return;
                }
                else
                {
                }

                ecSpaceOffset = dataMemorySpace.Offsets[0];

                bTempVal = ReadByteEx(ecSpaceOffset, out isReadByteExWorked);

                if (!isReadByteExWorked)
                {
                    return;
                }
                else
                {
                }

                pCurrentValue = bTempVal;
            }
            catch
            {
                pCurrentValue = 0;
            }

            return;
        }

        /// <summary>
        /// Writes the PAGE byte for one supply and skips the write when the stored byte already
        /// equals the requested page. Index 1 selects offset 0x52; every other index, including 2
        /// and negatives, selects 0x02. A failed read yields 0, so a request for page 0 is then
        /// treated as already set.
        /// </summary>
        protected void SetIndex4PageCommand(int powerSupplyUnitIndex, byte newPageIndex)
        {
            byte currentPageIndex;
            byte pageIndexOffset = 0x00;

            try
            {
                switch (powerSupplyUnitIndex)
                {
                    case 0x01:
                        pageIndexOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                        break;
                    default:
                        pageIndexOffset = EC_SPACE_OFFSET_COMMAND_00H;
                        break;
                }

                RetrieveValue(pageIndexOffset, out currentPageIndex);

                if (newPageIndex == currentPageIndex)
                {
                    return;
                }
                else
                {
                }

                WriteByteEx(pageIndexOffset, newPageIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same index-to-offset mapping as SetIndex4PageCommand. A failed read returns 0,
        /// and exceptions propagate to the caller.
        /// </summary>
        protected void RetrieveIndex4PageCommand(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            byte pageIndexOffset = 0x00;

            pCurrentPageIndex = 0;

            try
            {
                switch (powerSupplyUnitIndex)
                {
                    case 0x01:
                        pageIndexOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                        break;
                    default:
                        pageIndexOffset = EC_SPACE_OFFSET_COMMAND_00H;
                        break;
                }

                RetrieveValue(pageIndexOffset, out pCurrentPageIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Makes a short-lived change to one byte and then restores it. It reads the current value,
        /// writes value + 1, waits, and writes the original back. The selected offset is
        /// EC_SPACE_OFFSET_COMMAND_00H (0x02), or EC_SPACE_OFFSET_PSU2_COMMAND_00H (0x52) for index
        /// 1. Example: a stored 0x05 is written as 0x06 and then restored to 0x05.
        /// </summary>
        protected void Set4ClearFaultsCommand(int powerSupplyUnitIndex)
        {
            byte clearFaultsOffset = 0x00;
            byte clearFaultsVal = 0x00;
            byte newClearFaultsVal = 0x00;

            try
            {
                switch (powerSupplyUnitIndex)
                {
                    case 0x01:
                        clearFaultsOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                        break;
                    default:
                        clearFaultsOffset = EC_SPACE_OFFSET_COMMAND_00H;
                        break;
                }

                RetrieveValue(clearFaultsOffset, out clearFaultsVal);

                // clearFaultsVal is a byte, so this test matches only 0xFF. That value wraps to
                // 0x00 because Convert.ToByte would throw an OverflowException on 256.
                if (clearFaultsVal >= 0xFF)
                {
                    newClearFaultsVal = 0x00;
                }
                else
                {
                    newClearFaultsVal = Convert.ToByte(clearFaultsVal + 0x01);
                }

                WriteByteEx(clearFaultsOffset, newClearFaultsVal);

                // The changed value stays in place for at least 10 ms before the original is
                // written back, and the caller holds its lock for that whole time.
                Thread.Sleep(10);

                WriteByteEx(clearFaultsOffset, clearFaultsVal);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the first supply's table from literal offsets, producing the same entries, in the
        /// same order, as InitMemorySpaceOffset(0, ...). Each entry is appended and then addressed
        /// through loopCounter, which advances after the entry's last offset. The counter must
        /// therefore always equal the new entry's list position, or offsets land on the wrong
        /// entry.
        /// </summary>
        private void InitMemorySpaceOffset4psu1()
        {
            int loopCounter = 0;

            if (m_dataMemorySpaceTable4psu1 == null)
            {
                m_dataMemorySpaceTable4psu1 = new List<ITEPMBusDataMemorySpace>();
            }
            else
            {
            }

            if (m_dataMemorySpaceTable4psu1.Count > 0)
            {
                m_dataMemorySpaceTable4psu1.Clear();
            }
            else
            {
            }

            #region [PSU #1 - PMBus PMBUS_REVISION]

            // A new ITEPMBusDataMemorySpace must already hold an Offsets list, because offsets are
            // added straight after construction without assigning one.
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "VOUT_MODE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.VOUT_MODE,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x04);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_VOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_VOUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x05);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_IOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_IOUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x06);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_INPUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_INPUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x07);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_TEMPERATURE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_TEMPERATURE,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x08);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_FANS_1_2",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_FANS_1_2,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x09);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "Revision",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.PMBUS_REVISION,
            });

            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x0A);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_WORD",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_WORD,
            });

            // Word-sized entries get two offsets; RetrieveValue treats the first as the low byte
            // on a little-endian host.
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x10);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x11);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VIN),
                CommandCode = PMBusCommandCodes.READ_VIN,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x12);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x13);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IIN),
                CommandCode = PMBusCommandCodes.READ_IIN,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x14);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x15);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VOUT),
                CommandCode = PMBusCommandCodes.READ_VOUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x16);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x17);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IOUT),
                CommandCode = PMBusCommandCodes.READ_IOUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x18);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x19);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_1),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_1,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x1A);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x1B);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_2),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_2,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x1C);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x1D);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_1),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_1,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x1E);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x1F);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_2),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_2,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x20);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x21);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_POUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_POUT),
                CommandCode = PMBusCommandCodes.READ_POUT,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x22);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x23);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_PIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_PIN),
                CommandCode = PMBusCommandCodes.READ_PIN,
            });

            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x24);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x25);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_ID),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_ID,
            });

            // MFR_ID spans 16 bytes, 0x30 to 0x3F, which RetrieveString reads up to the first NUL.
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x30);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x31);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x32);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x33);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x34);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x35);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x36);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x37);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x38);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x39);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x3A);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x3B);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x3C);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x3D);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x3E);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x3F);

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_MODEL),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_MODEL,
            });

            // MFR_MODEL spans the next 16 bytes, 0x40 to 0x4F.
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x40);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x41);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x42);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x43);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x44);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x45);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x46);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x47);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x48);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x49);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x4A);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x4B);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x4C);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x4D);
            m_dataMemorySpaceTable4psu1[loopCounter].Offsets.Add(0x4E);
            m_dataMemorySpaceTable4psu1[loopCounter++].Offsets.Add(0x4F);

            #endregion

            return;
        }

        /// <summary>
        /// Builds the offset table for one supply into pNewDataMemorySpaces, creating the list when
        /// it is null and clearing it otherwise. Index 1 adds EC_SPACE_OFFSET_PSU2_RESERVED (0x50)
        /// to every offset, and any other index uses base 0. The 20 entries come in a fixed order:
        /// one-byte slots from 0x04 to 0x0A, two-byte words from 0x10 to 0x25, and two 16-byte
        /// strings starting at 0x30 and 0x40.
        /// </summary>
        private void InitMemorySpaceOffset(int powerSupplyUnitIndex, ref List<ITEPMBusDataMemorySpace> pNewDataMemorySpaces)
        {
            int loopCounter = 0;
            int pmbusBaseOffset = 0;
            int pmbusOffset = 0;

            if (pNewDataMemorySpaces == null)
            {
                pNewDataMemorySpaces = new List<ITEPMBusDataMemorySpace>();
            }
            else
            {
            }

            if (pNewDataMemorySpaces.Count > 0)
            {
                pNewDataMemorySpaces.Clear();
            }
            else
            {
            }

            // Example for index 1: VOUT_MODE lands at 0x54, READ_VIN at 0x62 and 0x63, and
            // MFR_MODEL ends at 0x9F.
            if (powerSupplyUnitIndex == 1)
            {
                pmbusBaseOffset = EC_SPACE_OFFSET_PSU2_RESERVED;
            }
            else
            {
            }

            #region [PMBus PMBUS_REVISION]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "VOUT_MODE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.VOUT_MODE,
            });

            // VOUT_MODE = 20h
            pmbusOffset = pmbusBaseOffset + EC_SPACE_OFFSET_COMMAND_20H;
            // Offsets are stored as bytes, and Convert.ToByte throws above 255. With base 0x50 the
            // largest offset is 0x9F, so every entry fits.
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_VOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_VOUT,
            });

            // STATUS_VOUT = 7Ah
            pmbusOffset = pmbusBaseOffset + 0x05;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_IOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_IOUT,
            });

            // STATUS_IOUT = 7Bh
            pmbusOffset = pmbusBaseOffset + 0x06;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_INPUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_INPUT,
            });

            // STATUS_INPUT = 7Ch
            pmbusOffset = pmbusBaseOffset + 0x07;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_TEMPERATURE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_TEMPERATURE,
            });

            // STATUS_TEMPERATURE = 7Dh
            pmbusOffset = pmbusBaseOffset + 0x08;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_FANS_1_2",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_FANS_1_2,
            });

            // STATUS_FANS_1_2 = 81h
            pmbusOffset = pmbusBaseOffset + 0x09;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "Revision",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.PMBUS_REVISION,
            });

            // PMBUS_REVISION = 98h
            pmbusOffset = pmbusBaseOffset + 0x0A;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus STATUS_WORD]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_WORD",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_WORD,
            });

            // STATUS_WORD = 79h
            pmbusOffset = pmbusBaseOffset + 0x10;
            // STATUS_WORD takes two offsets; loopCounter advances only after the second, so both
            // go to the same entry.
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x11;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_VIN]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VIN),
                CommandCode = PMBusCommandCodes.READ_VIN,
            });

            // READ_VIN = 88h
            pmbusOffset = pmbusBaseOffset + 0x12;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x13;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_IIN]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IIN),
                CommandCode = PMBusCommandCodes.READ_IIN,
            });

            // READ_IIN = 89h
            pmbusOffset = pmbusBaseOffset + 0x14;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x15;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_VOUT]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VOUT),
                CommandCode = PMBusCommandCodes.READ_VOUT,
            });

            // READ_VOUT = 8Bh
            pmbusOffset = pmbusBaseOffset + 0x16;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x17;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_IOUT]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IOUT),
                CommandCode = PMBusCommandCodes.READ_IOUT,
            });

            // READ_IOUT = 8Ch
            pmbusOffset = pmbusBaseOffset + 0x18;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x19;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_TEMPERATURE_1]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_1),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_1,
            });

            // READ_TEMPERATURE_1 = 8Dh
            pmbusOffset = pmbusBaseOffset + 0x1A;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x1B;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_TEMPERATURE_2]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_2),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_2,
            });

            // READ_TEMPERATURE_2 = 8Eh
            pmbusOffset = pmbusBaseOffset + 0x1C;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x1D;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_FAN_SPEED_1]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_1),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_1,
            });

            // READ_FAN_SPEED_1 = 90h
            pmbusOffset = pmbusBaseOffset + 0x1E;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x1F;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_FAN_SPEED_2]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_2),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_2,
            });

            // READ_FAN_SPEED_2 = 91h
            pmbusOffset = pmbusBaseOffset + 0x20;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x21;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_POUT]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_POUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_POUT),
                CommandCode = PMBusCommandCodes.READ_POUT,
            });

            // READ_POUT = 96h
            pmbusOffset = pmbusBaseOffset + 0x22;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x23;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus READ_PIN]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_PIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_PIN),
                CommandCode = PMBusCommandCodes.READ_PIN,
            });

            // READ_PIN = 97h
            pmbusOffset = pmbusBaseOffset + 0x24;
            pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            pmbusOffset = pmbusBaseOffset + 0x25;
            pNewDataMemorySpaces[loopCounter++].Offsets.Add(Convert.ToByte(pmbusOffset));

            #endregion

            #region [PMBus MFR_ID]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_ID),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_ID,
            });

            // MFR_ID = 99h
            for (int i = 0; i < 16; i++)
            {
                // i from 0 to 15 gives 0x30 to 0x3F for the first supply and 0x80 to 0x8F for the
                // second.
                pmbusOffset = pmbusBaseOffset + 0x30 + i;
                pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            }
            // Advanced once after the loop because all 16 offsets belong to a single entry.
            loopCounter++;

            #endregion

            #region [PMBus MFR_MODEL]

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_MODEL),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_MODEL,
            });

            // MFR_MODEL = 9Ah
            for (int i = 0; i < 16; i++)
            {
                // Gives 0x40 to 0x4F for the first supply and 0x90 to 0x9F for the second.
                pmbusOffset = pmbusBaseOffset + 0x40 + i;
                pNewDataMemorySpaces[loopCounter].Offsets.Add(Convert.ToByte(pmbusOffset));
            }
            loopCounter++;

            #endregion

        }

        /// <summary>
        /// Finds the table entry for a command code: index 1 searches the second table, and any
        /// other index up to the maximum searches the first. Returns true only when an entry is
        /// found, and pTargetDataMemorySpace then holds it. An index above
        /// PowerSupplyUnitMaximumCount returns false before pTargetDataMemorySpace is touched,
        /// which is why callers set it to null themselves beforehand.
        /// </summary>
        private bool RetrieveVariable4DataMemorySpace(int powerSupplyUnitIndex, PMBusCommandCodes commandCode, ref ITEPMBusDataMemorySpace pTargetDataMemorySpace)
        {
            bool isExist = false;

            int index = 0;

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return isExist;
            }
            else
            {
            }

            try
            {
                pTargetDataMemorySpace = null;

                switch (powerSupplyUnitIndex)
                {
                    case 1:
                        index = ITEPMBusFindData.IndexOf(m_dataMemorySpaceTable4psu2, commandCode);

                        // A negative IndexOf result means the command has no entry in this table,
                        // and the target stays null.
                        if (index >= 0)
                        {
                            pTargetDataMemorySpace = m_dataMemorySpaceTable4psu2[index];
                            isExist = true;
                        }
                        else
                        {
                        }
                        break;
                    default:
                        index = ITEPMBusFindData.IndexOf(m_dataMemorySpaceTable4psu1, commandCode);

                        if (index >= 0)
                        {
                            pTargetDataMemorySpace = m_dataMemorySpaceTable4psu1[index];
                            isExist = true;
                        }
                        else
                        {
                        }
                        break;
                }

                // The result is taken from whether an entry was stored, which agrees with the
                // flags set in the branches above.
                isExist = (pTargetDataMemorySpace != null);
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// Builds the record for one supply only when the live status byte flags it present: index
        /// 0 checks bit 1, index 1 checks bit 2, and any other index yields null. It fills Index,
        /// PlugIn, the inventory ID and model, and both PMBus revision parts, with "-" wherever
        /// text cannot be read. Exceptions propagate, so each public Get overload decides how they
        /// are handled.
        /// </summary>
        private void RetrieveManufacturerInformation(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            byte pmbusStatus = 0;
            bool bEnable;

            bool bExist4psu1 = false;
            bool bExist4psu2 = false;

            bool bExist = false;

            string identification, model, revision;

            string revision4part1, revision4part2;

            pManufacturerInformation = null;

            if (!this.Supported)
            {
                return;
            }
            else
            {
            }

            if (powerSupplyUnitIndex > this.PowerSupplyUnitMaximumCount)
            {
                return;
            }
            else
            {
            }

            try
            {
                RetrievePMBusStatus(out pmbusStatus, out bEnable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2)
                {
                    return;
                }
                else
                {
                }

                switch (powerSupplyUnitIndex)
                {
                    case 0:
                        bExist = bExist4psu1;
                        break;
                    case 1:
                        bExist = bExist4psu2;
                        break;
                    default:
                        bExist = false;
                        break;
                }

                if (!bExist)
                {
                    return;
                }
                else
                {
                }

                pManufacturerInformation = new ManufacturerInformation();

                // Inventory and PMBus are created here only if the new object did not already
                // supply them.
                if (pManufacturerInformation.Inventory == null)
                {
                    pManufacturerInformation.Inventory = new InventoryInformation();
                }

                if (pManufacturerInformation.PMBus == null)
                {
                    pManufacturerInformation.PMBus = new PMBusRevision();
                }

                pManufacturerInformation.Index = powerSupplyUnitIndex;

                pManufacturerInformation.PlugIn = bExist;

                // Reads MFR_ID, MFR_MODEL and then PMBUS_REVISION in turn, so a single call makes
                // up to 33 byte reads for one supply.
                RetrieveManufacture(powerSupplyUnitIndex, out identification, out model, out revision);

                pManufacturerInformation.Inventory.ID = identification;
                pManufacturerInformation.Inventory.Model = model;

                RetrievePMBusRevision(powerSupplyUnitIndex, out revision4part1, out revision4part2);

                pManufacturerInformation.PMBus.Part1 = revision4part1;
                pManufacturerInformation.PMBus.Part2 = revision4part2;
            }
            catch
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// Reads one byte per offset and decodes them with Encoding.Default, whose code page
        /// depends on the runtime and system. Reading stops at the first NUL or failed read, and
        /// unread positions stay 0 and are trimmed off. Example: bytes 'A', 'B', 0 stop at i = 2,
        /// leaving "AB" plus 14 zero bytes, which trims to "AB".
        /// </summary>
        private void RetrieveString(List<byte> offsetTable, out string pNewText)
        {
            byte bTempVal = 0x00;
            bool isRetrivedVal = false;
            byte[] data;
            string temp = string.Empty;

            pNewText = string.Empty;

            if (offsetTable.Count == 0)
            {
                return;
            }
            else
            {
            }

            try
            {
                data = new byte[offsetTable.Count];

                for (int i = 0; i < offsetTable.Count; i++)
                {
                    bTempVal = ReadByteEx(offsetTable[i], out isRetrivedVal);

                    if (!isRetrivedVal || bTempVal == 0x00)
                    {
                        break;
                    }
                    else
                    {
                    }

                    data[i] = bTempVal;
                }

                // After the loop this flag reflects the last read attempted. A stop on NUL leaves
                // it true, so decoding goes ahead, while a failed read returns an empty string
                // even when earlier bytes were read.
                if (!isRetrivedVal)
                {
                    return;
                }
                else
                {
                }

                temp = Encoding.Default.GetString(data);

                pNewText = temp.TrimEnd('\0');
            }
            catch
            {
                pNewText = string.Empty;
            }

            return;
        }

        /// <summary>
        /// Reads every listed byte and combines the first two into a ushort with BitConverter,
        /// which follows host byte order: on a little-endian host, bytes 0xC8 and 0xF0 give 0xF0C8.
        /// Any failed read returns 0. A list with a single offset also returns 0, because
        /// BitConverter then throws and the catch sets 0.
        /// </summary>
        private void RetrieveValue(List<byte> offsetTable, out ushort pNewValue)
        {
            byte bTempVal = 0x00;
            bool isRetrivedVal = false;

            pNewValue = 0;

            if (offsetTable.Count == 0)
            {
                return;
            }
            else
            {
            }

            try
            {
                byte[] data = new byte[offsetTable.Count];

                for (int i = 0; i < offsetTable.Count; i++)
                {
                    bTempVal = ReadByteEx(offsetTable[i], out isRetrivedVal);

                    if (!isRetrivedVal)
                    {
                        break;
                    }
                    else
                    {
                    }

                    data[i] = bTempVal;
                }

                if (!isRetrivedVal)
                {
                    return;
                }
                else
                {
                }

                pNewValue = BitConverter.ToUInt16(data, 0);
            }
            catch
            {
                pNewValue = 0;
            }
        }


        /// <summary>
        /// Reads one byte at a window offset. A failed read or an exception returns 0, which
        /// callers cannot tell apart from a stored 0.
        /// </summary>
        private void RetrieveValue(int h2ramOffset, out byte pNewValue)
        {
            byte bTempVal = 0x00;
            bool isRetrivedVal = false;

            pNewValue = 0;

            try
            {
                bTempVal = ReadByteEx(h2ramOffset, out isRetrivedVal);

                if (!isRetrivedVal)
                {
                    return;
                }
                else
                {
                }

                pNewValue = bTempVal;
            }
            catch
            {
                pNewValue = 0;
            }
        }
    }
}
