/*
 * Reads and controls up to two PMBus power supply units through a 256-byte block of
 * embedded-controller shared memory, for the IT8790F and IT8791E chips only. The constructor
 * checks the chip and the firmware version, counts the present units from the status byte at
 * offset 0, and builds one offset table per unit that maps each PMBus command code to the bytes
 * holding its data. Every public method follows the same order: take the named mutex when one is
 * set, enable the shared memory, mount the 256-byte block, call protected helpers that read or
 * write bytes through ReadByteEx and WriteByteEx, then unmount, disable and release in a finally
 * block. The helpers turn those bytes into results: 11-bit mantissa and 5-bit exponent readings,
 * VOUT_MODE-scaled voltages, zero-terminated strings and revision bit fields. IsSupported is the
 * shared gate. The constructor sets it, Enable clears it on failure, and every public method
 * returns its empty default while it is false.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus
{
    public class ITH2RamPMBus : ITH2RamBase
    {
        /// <summary>
        /// Byte count passed to MountShareMemory. Every offset in both tables falls inside it, up
        /// to 0x50 + 79 = 159 for the second unit's last model byte.
        /// </summary>
        protected const int MAX_EC_SPACE_BUFFER_SIZE = 256;
        protected const int EC_SPACE_OFFSET_BASE = 0xF00;
        /// <summary>
        /// Status byte: bit 0 set means disabled, bit 1 set means the first unit is present, bit 2
        /// set means the second unit is present. RetrievePMBusStatus splits it, and Enable rewrites
        /// only bit 0.
        /// </summary>
        protected const byte EC_SPACE_OFFSET_STATUS = 0x00;

        /// <summary>
        /// First-unit slots: 0x02 holds the page index that SetPage, GetPage and ClearFaults work
        /// on, and 0x04 holds the VOUT_MODE byte used to scale READ_VOUT.
        /// </summary>
        const byte EC_SPACE_OFFSET_COMMAND_00H = 0x02;
        const byte EC_SPACE_OFFSET_COMMAND_03H = 0x03;
        const byte EC_SPACE_OFFSET_COMMAND_20H = 0x04;

        /// <summary>
        /// Start of the second unit's block. InitMemorySpaceOffset adds 0x50 to every first-unit
        /// offset, so READ_VIN moves from bytes 18–19 to 98–99, and 0x52 is 0x50 + 0x02.
        /// </summary>
        const byte EC_SPACE_OFFSET_PSU2_RESERVED = 0x50;
        const byte EC_SPACE_OFFSET_PSU2_COMMAND_00H = 0x52;
        const byte EC_SPACE_OFFSET_PSU2_COMMAND_03H = 0x53;
        /// <summary>
        /// Lookup tables for unit index 0 and unit index 1. RetrieveVariable4DataMemorySpace uses
        /// the second table only for index 1 and the first table for any other index. Only the
        /// four-argument constructor fills them, and only after a unit has been counted.
        /// </summary>
        protected List<ITEPMBusDataMemorySpace> m_dataMemorySpaceTable4psu1;
        protected List<ITEPMBusDataMemorySpace> m_dataMemorySpaceTable4psu2;

        /// <summary>
        /// Sets no chip, version, count or table, so both tables stay null until something else
        /// fills them.
        /// </summary>
        public ITH2RamPMBus()
        {

        }

        /// <summary>
        /// Forwards the nonzero default offset, so the full probe in the next constructor runs.
        /// </summary>
        public ITH2RamPMBus(ChipModels chip, UInt32 h2ramAddressBits, byte version)
            : this(chip, h2ramAddressBits, version, EC_SPACE_OFFSET_BASE)
        {

        }

        /// <summary>
        /// The probe order matters. The firmware version is read first, then IsSupported and the
        /// maximum count are set, then GetAmount runs, then the tables are built. GetAmount returns
        /// 0 at once while IsSupported is false, so the flag must be raised before the call.
        /// </summary>
        public ITH2RamPMBus(ChipModels chip, UInt32 h2ramAddressBits, byte version, Int32 h2ramSpaceBaseOffset)
        {
            bool bRetVal = false;
            Int32 intAmount = 0;

            // A zero offset skips every step below without throwing, so the object keeps its
            // defaults.
            if (h2ramSpaceBaseOffset == 0) return;

            // Only these two chip models get past the check. Any other model, or zero address
            // bits, throws NotSupportedException before any state is set.
            if ((chip == ChipModels.IT8791E) || (chip == ChipModels.IT8790F))
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }

            if (!bRetVal) throw new NotSupportedException();

            if (h2ramAddressBits == 0) throw new NotSupportedException();

            // IsSupported starts false here. An early return below therefore leaves every public
            // method returning its empty default.
            ECAddressMap.BaseAddress = 0x0000;
            ChipModel = chip;
            Version = version;
            GpioAddress = 0;
            IsSupported = false;

            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // A main version of 0 covers three cases: the version reader was unsupported, it
            // threw, or it reported 0.0. All three leave the object unsupported.
            int mainVersion = 0, subVersion = 0;
            RetrieveFirmwareVersion(ChipModel, H2RAMBaseAddressSet.RegisterValue.Value,
                Version, out mainVersion, out subVersion);
            this.FirmwareMainVersion = mainVersion;
            this.FirmwareSubVersion = subVersion;

            if (mainVersion == 0) return;

            // Raised before GetAmount so the guard inside it lets the status read through. The
            // maximum of 2 is what the index checks in the public methods compare against.
            IsSupported = true;
            PowerSupplyUnitMaximumCount = 2;

            // The count comes from the presence bits. Status 0x06 gives 2, 0x02 gives 1, and 0x01
            // gives 0, which clears IsSupported and skips building the tables.
            GetAmount(out intAmount);

            IsSupported = (intAmount > 0);
            if (!IsSupported) return;
            PowerSupplyUnitCount = intAmount;

            // Both tables are built even when only one unit is present. Presence is decided by the
            // status bits at each call, not by whether a table exists.
            InitMemorySpaceOffset(0, ref m_dataMemorySpaceTable4psu1);
            InitMemorySpaceOffset(1, ref m_dataMemorySpaceTable4psu2);
        }

        #region "Properties"
        public int FirmwareMainVersion { get; protected set; }
        public int FirmwareSubVersion { get; protected set; }
        public int PowerSupplyUnitCount { get; protected set; }
        public int PowerSupplyUnitMaximumCount { get; protected set; }
        #endregion

        #region "Interface"
        /// <summary>
        /// Changes only bit 0 of the status byte: cleared to enable, set to disable, with the
        /// presence bits kept. It does nothing when unsupported, when the block cannot be mounted,
        /// when no unit is present, or when bit 0 already has the wanted value.
        /// </summary>
        public virtual void Enable(bool bEnable)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            byte bytValue = 0, bytRetByte = 0;
            bool bolDisable = false, bExist4psu1 = false, bExist4psu2 = false;


            if (!IsSupported) return;

            try
            {
                // Serialises access with every other holder of the same named mutex. The first
                // argument is false, so the if branch is never taken and the wait runs each time.
                // The mutex is released in the finally block.
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                // Enable comes before mount, and the finally block undoes both in reverse order.
                // If MountShareMemory returns false, bNeedMount stays false, so the unmount is
                // skipped but the disable still runs.
                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                RetrievePMBusStatus(out bytValue, out bolDisable, out bExist4psu1, out bExist4psu2);

                // With no presence bit set there is nothing to switch, so the status byte is left
                // untouched.
                if (!bExist4psu1 && !bExist4psu2) return;

                // The flag is reused here with a different meaning: it is true when bit 0 is
                // clear, which is the state Enable(true) writes. With status 0x07, Enable(true)
                // sees false and writes 0x07 & 0xFE = 0x06. Enable(false) also sees false, matches
                // its argument, and returns without writing.
                bolDisable = ((bytValue & 0x01) == 0);

                if (bEnable == bolDisable) return;

                if (bEnable)
                {
                    bytRetByte = Convert.ToByte(bytValue & 0xFE);
                }
                else
                {
                    bytRetByte = Convert.ToByte(bytValue | 0x01);
                }

                // Written back at offset 0 with bits 1 and 2 unchanged. For example, disabling
                // from 0x06 writes 0x06 | 0x01 = 0x07.
                WriteByteEx(EC_SPACE_OFFSET_STATUS, bytRetByte);
            }
            catch
            {
                // Any exception during mount, read or write makes the object unsupported for all
                // later calls. The query methods, by contrast, only return a default for that
                // call.
                IsSupported = false;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                // Released only after the block is unmounted and disabled, so the whole
                // enable-mount-unmount-disable sequence runs under the lock. This also holds for
                // the early returns inside try.
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when bit 0 of the status byte is clear and at least one presence bit
        /// is set. So 0x02 gives true, 0x03 gives false and 0x00 gives false. An unmounted block or
        /// an exception also gives false.
        /// </summary>
        public virtual bool IsEnable()
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            byte bytStatus = 0;
            bool bolDisable = true, bRetBool = false;
            bool bExist4psu1 = false, bExist4psu2 = false;

            if (!IsSupported) return bRetBool;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return bRetBool;

                RetrievePMBusStatus(out bytStatus, out bolDisable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2) return bRetBool;
                // RetrievePMBusStatus sets the flag from bit 0 being set, so a cleared bit reports
                // as enabled.
                bRetBool = !bolDisable;
            }
            catch
            {
                bRetBool = false;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }

            return bRetBool;
        }

        /// <summary>
        /// Counts presence bits 1 and 2 of the status byte, giving 0 to 2. The constructor stores
        /// the result as PowerSupplyUnitCount and uses a zero count to drop support.
        /// </summary>
        public virtual void GetAmount(out int pTotalOfPowerSupplyUnit)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            byte bytStatus = 0;
            bool bolDisable = true;
            bool bExist4psu1 = false, bExist4psu2 = false;

            // Set before any guard, so callers always get a defined count of 0 on every early
            // return.
            pTotalOfPowerSupplyUnit = 0;

            if (!IsSupported) return;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                RetrievePMBusStatus(out bytStatus, out bolDisable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2) return;

                // Status 0x04 gives 1 (second unit only), and 0x06 gives 1 + 1 = 2.
                if (bExist4psu1) pTotalOfPowerSupplyUnit = 1;
                if (bExist4psu2) pTotalOfPowerSupplyUnit = pTotalOfPowerSupplyUnit + 1;
            }
            catch
            {
                pTotalOfPowerSupplyUnit = 0;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// Index 0 reads bit 1 and index 1 reads bit 2 of the status byte, read fresh under the
        /// lock. Any other index gives false, as does any failure.
        /// </summary>
        public virtual bool IsExist(int powerSupplyUnitIndex)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            byte bytStatus = 0;
            bool bolDisable = true;
            bool bRetBool = false;

            if (!IsSupported) return bRetBool;

            // Compared against the maximum of 2, not against the number of present units.
            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return bRetBool;

            bool bExist4psu1 = false, bExist4psu2 = false;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return bRetBool;

                RetrievePMBusStatus(out bytStatus, out bolDisable, out bExist4psu1, out bExist4psu2);

                if (!bExist4psu1 && !bExist4psu2) return bRetBool;

                if (powerSupplyUnitIndex == 0)
                {
                    bRetBool = bExist4psu1;
                }
                else if (powerSupplyUnitIndex == 1)
                {
                    bRetBool = bExist4psu2;
                }
                else
                {
                    bRetBool = false;
                }
            }
            catch
            {
                bRetBool = false;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }

            return bRetBool;
        }

        /// <summary>
        /// Clears the caller's list first, so an unsupported object or a failed mount returns it
        /// empty rather than stale. Each unit is added only when RetrieveManufacturerInformation
        /// returns an object. If only the second unit is present, the list has one entry with Index
        /// 1.
        /// </summary>
        public virtual void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            ManufacturerInformation pNewManufacturerInformation1 = null;
            ManufacturerInformation pNewManufacturerInformation2 = null;

            if (pManufacturerInformations == null) return;

            if (pManufacturerInformations.Count > 0) pManufacturerInformations.Clear();

            if (!IsSupported) return;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                // The try block has an empty catch. If the second unit's read throws, the first
                // unit's entry stays in the list.
                RetrieveManufacturerInformation(0, out pNewManufacturerInformation1);
                if (pNewManufacturerInformation1 != null) pManufacturerInformations.Add(pNewManufacturerInformation1);

                RetrieveManufacturerInformation(1, out pNewManufacturerInformation2);
                if (pNewManufacturerInformation2 != null) pManufacturerInformations.Add(pNewManufacturerInformation2);
            }
            catch
            {
                // Do nothing
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// The out value stays null when unsupported, when the index is above the maximum, when the
        /// block cannot be mounted, when the unit's presence bit is clear, or when any exception
        /// occurs.
        /// </summary>
        public virtual void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;

            pManufacturerInformation = null;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                RetrieveManufacturerInformation(powerSupplyUnitIndex, out pManufacturerInformation);
            }
            catch
            {
                // Do nothing
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// Fills the collection in a fixed order: input voltage, input current, output voltage,
        /// output current, two temperatures, two fans, output power, input power. A reading that
        /// fails, reads as zero or fails PMBusValueInspection is left out rather than added as
        /// zero.
        /// </summary>
        public virtual void Get(int powerSupplyUnitIndex, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;
            HardwareMonitoredData pNewHardwareMonitoredData4vin = null;
            HardwareMonitoredData pNewHardwareMonitoredData4iin = null;
            HardwareMonitoredData pNewHardwareMonitoredData4vout = null;
            HardwareMonitoredData pNewHardwareMonitoredData4iout = null;
            HardwareMonitoredData pNewHardwareMonitoredData4t1 = null;
            HardwareMonitoredData pNewHardwareMonitoredData4t2 = null;
            HardwareMonitoredData pNewHardwareMonitoredData4fan1 = null;
            HardwareMonitoredData pNewHardwareMonitoredData4fan2 = null;
            HardwareMonitoredData pNewHardwareMonitoredData4pout = null;
            HardwareMonitoredData pNewHardwareMonitoredData4pin = null;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            if (pHardwareMonitoredDatas == null) return;

            // Cleared only after the null and index checks pass. An early return before this point
            // leaves the caller's old items in place.
            if (pHardwareMonitoredDatas.Count > 0) pHardwareMonitoredDatas.Clear();

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_VIN, out pNewHardwareMonitoredData4vin);
                if (pNewHardwareMonitoredData4vin != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4vin);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_IIN, out pNewHardwareMonitoredData4iin);
                if (pNewHardwareMonitoredData4iin != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4iin);

                // READ_VOUT first tries the VOUT_MODE exponent. If the mode byte is 0xFF, the mode
                // is not linear, or the raw word is zero, it falls back to the same
                // mantissa-exponent decode used for the other readings.
                RetrieveHardwareMonitoredData4VoutModeCommand(powerSupplyUnitIndex, PMBusCommandCodes.READ_VOUT, out pNewHardwareMonitoredData4vout);
                if (pNewHardwareMonitoredData4vout == null) RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_VOUT, out pNewHardwareMonitoredData4vout);
                if (pNewHardwareMonitoredData4vout != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4vout);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_IOUT, out pNewHardwareMonitoredData4iout);
                if (pNewHardwareMonitoredData4iout != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4iout);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_TEMPERATURE_1, out pNewHardwareMonitoredData4t1);
                if (pNewHardwareMonitoredData4t1 != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4t1);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_TEMPERATURE_2, out pNewHardwareMonitoredData4t2);
                if (pNewHardwareMonitoredData4t2 != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4t2);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_FAN_SPEED_1, out pNewHardwareMonitoredData4fan1);
                if (pNewHardwareMonitoredData4fan1 != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4fan1);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_FAN_SPEED_2, out pNewHardwareMonitoredData4fan2);
                // The second fan is kept only when it reads at least 500. A reading of 300 is
                // dropped, while 500 and above are added. The first fan has no such floor.
                if ((pNewHardwareMonitoredData4fan2 != null) && (pNewHardwareMonitoredData4fan2.Value >= 500f))
                    pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4fan2);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_POUT, out pNewHardwareMonitoredData4pout);
                if (pNewHardwareMonitoredData4pout != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4pout);

                RetrieveHardwareMonitoredData(powerSupplyUnitIndex, PMBusCommandCodes.READ_PIN, out pNewHardwareMonitoredData4pin);
                if (pNewHardwareMonitoredData4pin != null) pHardwareMonitoredDatas.Add(pNewHardwareMonitoredData4pin);
            }
            catch
            {
                // Rethrown after the finally block has unmounted, disabled and released. Each
                // helper above catches its own errors and returns null, though.
                throw;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// The page must be 0 to 31 or exactly 0xFF; values 32 to 254 throw
        /// ArgumentOutOfRangeException before any lock is taken. The index goes to 0x52 for unit 1
        /// and to 0x02 for any other index. Exceptions from the write propagate after cleanup.
        /// </summary>
        public virtual void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            if ((newPageIndex > 31) && (newPageIndex != 0xFF)) throw new ArgumentOutOfRangeException();

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                // Only writes when the slot holds a different page. Calling it twice with the same
                // page writes once.
                SetIndex4PageCommand(powerSupplyUnitIndex, newPageIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// Reads the same slot that SetPage writes. It returns 0 when unsupported or unmounted and
        /// on failure, which looks the same as a real page 0.
        /// </summary>
        public virtual void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;

            pCurrentPageIndex = 0;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                RetrieveIndex4PageCommand(powerSupplyUnitIndex, out pCurrentPageIndex);
            }
            catch
            {
                pCurrentPageIndex = 0;
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }

        /// <summary>
        /// Changes the page slot and then restores it (see Set4ClearFaultsCommand). Failures are
        /// swallowed, so the caller gets no sign that the writes did not happen.
        /// </summary>
        public virtual void ClearFaults(int powerSupplyUnitIndex)
        {
            bool bNeedMount = false;
            bool bRetVal = false;
            bool bIgnoredRetVal = false;
            Mutex pMutex = null;
            bool bIgnoredRetMutex = false;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    pMutex = new Mutex(bIgnoredRetMutex, H2RAMBaseAddressSet.MutexName, out bIgnoredRetVal);
                    if (bIgnoredRetMutex && bIgnoredRetVal)
                    {
                        // Mutex doesn't exist
                    }
                    else
                    {
                        // Mutex exsits
                        pMutex.WaitOne();
                    }
                }

                EnableShareMemory(true, out bRetVal);

                bNeedMount = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bNeedMount) return;

                Set4ClearFaultsCommand(powerSupplyUnitIndex);
            }
            catch
            {
                // Do nothing
            }
            finally
            {
                // Unmount EC memory space buffer
                if (bNeedMount)
                {
                    UnmountShareMemory();
                }

                // Disable Runtime EC space
                EnableShareMemory(false);

                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
            }
        }
        #endregion

        #region "Private Method"
        /// <summary>
        /// Builds a separate ITH2RamFirmwareVersion for the same chip and address. An unsupported
        /// reader, a version of 0.0 or any exception all give 0.0, which the constructor treats as
        /// no firmware.
        /// </summary>
        protected void RetrieveFirmwareVersion(ChipModels chiModel, uint h2ramAddressBits,
            byte chipVersion, out int pMainVersion, out int pSubVersion)
        {
            pMainVersion = 0;
            pSubVersion = 0;

            try
            {
                ITH2RamFirmwareVersion ramVersion = new ITH2RamFirmwareVersion(chiModel, h2ramAddressBits, chipVersion);
                if (!ramVersion.IsSupported) return;
                if ((ramVersion.MainVersion == 0) && (ramVersion.SubVersion == 0)) return;

                pMainVersion = ramVersion.MainVersion;
                pSubVersion = ramVersion.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }
        }

        /// <summary>
        /// Works like IsExist but takes no mutex and mounts nothing, so its read depends on a block
        /// the caller has already opened. Its index guard compares against the present-unit count,
        /// not the maximum.
        /// </summary>
        protected bool CheckExist(int powerSupplyUnitIndex)
        {
            byte bytRetByte = 0;
            bool bolDisable = false, bExist4psu1 = false, bExist4psu2 = false;
            bool bRetBool = false;


            if (!IsSupported) return bRetBool;

            if (powerSupplyUnitIndex > PowerSupplyUnitCount) return bRetBool;

            try
            {
                RetrievePMBusStatus(out bytRetByte, out bolDisable, out bExist4psu1, out bExist4psu2);


                if (!bExist4psu1 && !bExist4psu2) return bRetBool;

                if (powerSupplyUnitIndex == 0)
                {
                    bRetBool = bExist4psu1;
                }
                else if (powerSupplyUnitIndex == 1)
                {
                    bRetBool = bExist4psu2;
                }
                else
                {
                    bRetBool = false;
                }
            }
            catch
            {
                bRetBool = false;
            }

            return bRetBool;
        }

        /// <summary>
        /// Reads offset 0 and splits it. For example, 0x05 gives disable true, first unit absent
        /// and second unit present. When the read fails, every output keeps its default (status 0,
        /// disable true, both units absent), so callers treat a failed read as no units.
        /// </summary>
        protected void RetrievePMBusStatus(out byte pStatus, out bool pbDisable, out bool pbExist4psu1, out bool pbExist4psu2)
        {
            int intOffset = 0;
            bool bRetVal = false;
            byte bytValue = 0;

            pStatus = 0;
            pbDisable = true;
            pbExist4psu1 = false;
            pbExist4psu2 = false;

            try
            {
                intOffset = EC_SPACE_OFFSET_STATUS;
                bytValue = ReadByteEx(intOffset, out bRetVal);
                if (!bRetVal) return;

                pStatus = bytValue;
                pbDisable = ((bytValue & 0x01) == (0x01));
                pbExist4psu1 = ((bytValue & 0x02) == 0x02);
                pbExist4psu2 = ((bytValue & 0x04) == 0x04);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the unit's MFR_ID and MFR_MODEL strings. Each stays "-" when its table entry is
        /// missing or its text is empty or whitespace. A missing MFR_ID entry returns before the
        /// model is read, leaving the model as "-" too.
        /// </summary>
        protected void RetrieveManufacture(int powerSupplyUnitIndex, out string pIdentification,
            out string pModel, out string pRevision)
        {
            ITEPMBusDataMemorySpace pTargetDataMemorySpace = null;

            pIdentification = "-";
            pModel = "-";
            pRevision = "-";

            if (!RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex,
                PMBusCommandCodes.MFR_ID, ref pTargetDataMemorySpace)) return;
            if (pTargetDataMemorySpace == null) return;
            RetrieveString(pTargetDataMemorySpace.Offsets, out pIdentification);
            if (string.IsNullOrEmpty(pIdentification) || string.IsNullOrWhiteSpace(pIdentification)) pIdentification = "-";

            pTargetDataMemorySpace = null;

            if (!RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex,
                PMBusCommandCodes.MFR_MODEL, ref pTargetDataMemorySpace)) return;
            if (pTargetDataMemorySpace == null) return;
            RetrieveString(pTargetDataMemorySpace.Offsets, out pModel);
            if (string.IsNullOrEmpty(pModel) || string.IsNullOrWhiteSpace(pModel)) pModel = "-";
        }

        /// <summary>
        /// Splits the PMBUS_REVISION byte. Bits 7..5 give part 1 and bits 3..0 give part 2, and
        /// each of codes 0, 1 and 2 maps to "1.0", "1.1" and "1.2". Any other code leaves "-". Byte
        /// 0x22 gives part 1 "1.1" and part 2 "1.2", and bit 4 plays no part.
        /// </summary>
        protected void RetrievePMBusRevision(int powerSupplyUnitIndex, out string pRevision4Part1,
            out string pRevision4Part2)
        {
            byte bytValue = 0;
            Int32 iTemp1 = 0;
            Int32 iTemp2 = 0;

            pRevision4Part1 = "-";
            pRevision4Part2 = "-";

            if (!RetrieveValue4PMBusRevision(powerSupplyUnitIndex, out bytValue)) return;

            iTemp1 = ((bytValue >> 5) & 0x07);
            switch (iTemp1)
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

            iTemp2 = (bytValue & 0x0F);
            switch (iTemp2)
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
            }
        }

        /// <summary>
        /// Returns false with a value of 0 unless the entry exists, has at least one offset and the
        /// byte read succeeds. Only the first offset is read.
        /// </summary>
        protected bool RetrieveValue4PMBusRevision(int powerSupplyUnitIndex, out byte pCurrentValue)
        {
            bool bRetVal = false;
            ITEPMBusDataMemorySpace pTargetDataMemorySpace = null;
            Byte bytValue = 0;
            bool bAccess = false;

            pCurrentValue = 0;

            pTargetDataMemorySpace = null;
            bRetVal = RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex,
                PMBusCommandCodes.PMBUS_REVISION, ref pTargetDataMemorySpace);
            if (!bRetVal) return bRetVal;

            if (pTargetDataMemorySpace == null) return bRetVal;
            if (pTargetDataMemorySpace.Offsets.Count == 0) return bRetVal;

            bytValue = ReadByteEx(pTargetDataMemorySpace.Offsets[0], out bAccess);
            if (!bAccess) return bRetVal;

            bRetVal = true;
            pCurrentValue = bytValue;

            return bRetVal;
        }

        /// <summary>
        /// Looks up the command's entry for the unit, reads its two bytes, decodes them, checks the
        /// value, and builds a displayable result whose title, unit and type come from the table
        /// entry. Any failure leaves the output null. A raw word of zero counts as no reading.
        /// </summary>
        protected void RetrieveHardwareMonitoredData(int powerSupplyUnitIndex,
            PMBusCommandCodes commandCode, out HardwareMonitoredData pNewHardwareMonitoredData)
        {
            ushort usValue = 0;
            double dblValue = 0.00;
            ITEPMBusDataMemorySpace pTargetDataMemorySpace = null;

            pNewHardwareMonitoredData = null;

            try
            {
                if (!RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, commandCode,
                    ref pTargetDataMemorySpace)) return;
                if (pTargetDataMemorySpace == null) return;

                if (pTargetDataMemorySpace.Offsets.Count == 0) return;
                // On a little-endian host, the first offset in the entry (the one marked low)
                // becomes the low byte of the word. Bytes 0xC8 then 0xF8 give 0xF8C8.
                RetrieveValue(pTargetDataMemorySpace.Offsets, out usValue);
                if (usValue == 0) return;

                // The low 11 bits are a signed mantissa and the high 5 bits a signed exponent, and
                // the value is mantissa × 2^exponent. For 0xF8C8, the mantissa is 0x0C8 = 200 and
                // the exponent is 0x1F = −1, so the value is 100.0.
                int iTemp1 = (usValue & 0x07FF);
                int iTemp1_5 = 0;
                if ((iTemp1 & 0x0400) == 0x0400)
                {
                    // Two's complement on 11 bits: 0x7FF becomes −((0x7FF ^ 0x7FF) + 1) = −1, and
                    // 0x400 becomes −(0x3FF + 1) = −1024. The mantissa therefore spans −1024 to
                    // 1023.
                    iTemp1_5 = -(((iTemp1 ^ 0x07FF) + 1));
                }
                else
                {
                    iTemp1_5 = iTemp1;
                }

                int iTemp2 = ((usValue & 0xF800) >> 11);
                int iTemp2_5 = 0;
                if ((iTemp2 & 0x10) == 0x10)
                {
                    // The same conversion on 5 bits, so the exponent spans −16 to 15. 0x1F gives
                    // −1 and 0x10 gives −16.
                    iTemp2_5 = -(((iTemp2 ^ 0x1F) + 1));
                }
                else
                {
                    iTemp2_5 = iTemp2;
                }

                dblValue = (iTemp1_5 * Math.Pow(2, iTemp2_5));

                // A value that PMBusValueInspection rejects for this command is dropped, and the
                // output stays null.
                if (!PMBusValueInspection.IsValid(commandCode, dblValue))
                {
                    return;
                }

                pNewHardwareMonitoredData = new HardwareMonitoredData();
                pNewHardwareMonitoredData.Type = SensorTypeConvertor.ToType(pTargetDataMemorySpace.Unit);
                pNewHardwareMonitoredData.Title = pTargetDataMemorySpace.Title;
                // The numeric command code becomes the reading's device ID, which tells which
                // PMBus command the value came from.
                pNewHardwareMonitoredData.DeviceUUID = Convert.ToUInt16(pTargetDataMemorySpace.CommandCode);
                // Rounded to three decimals, with halves going away from zero, before narrowing to
                // float. A mantissa of 17 with exponent −4 gives 1.0625, which becomes 1.063.
                pNewHardwareMonitoredData.Value = Convert.ToSingle(Math.Round(dblValue, 3, MidpointRounding.AwayFromZero));
                pNewHardwareMonitoredData.Unit = pTargetDataMemorySpace.Unit;
                pNewHardwareMonitoredData.DetectionTime = DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                pNewHardwareMonitoredData = null;
            }
        }

        /// <summary>
        /// Scales the raw READ_VOUT word, taken as an unsigned 16-bit mantissa, by 2 to the
        /// exponent that OutputVoltageModeConvertor takes from the VOUT_MODE byte. With exponent
        /// −9, a raw 6144 gives 12.0. A null output lets the caller fall back to the general
        /// decode.
        /// </summary>
        protected void RetrieveHardwareMonitoredData4VoutModeCommand(int powerSupplyUnitIndex,
            PMBusCommandCodes commandCode, out HardwareMonitoredData pNewHardwareMonitoredData)
        {
            OutputVoltageModes enumMode = OutputVoltageModes.Linear;
            int intExp;
            ushort uwdValue;
            double dblValue = 0.00;
            byte bytValue = 0;
            ITEPMBusDataMemorySpace pTargetDataMemorySpace = null;

            pNewHardwareMonitoredData = null;

            try
            {
                Retrieve4VoutModeCommand(powerSupplyUnitIndex, out bytValue);
                // 0xFF in the mode slot means no reading. A failed read reports 0 instead and goes
                // on to the mode conversion.
                if (bytValue == 0xFF) return;

                OutputVoltageModeConvertor.ToMode(bytValue, out enumMode, out intExp);
                if (enumMode != OutputVoltageModes.Linear) return;

                if (!RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex, commandCode, ref pTargetDataMemorySpace)) return;
                if (pTargetDataMemorySpace == null) return;
                RetrieveValue(pTargetDataMemorySpace.Offsets, out uwdValue);
                if (uwdValue == 0) return;

                // Unlike the general decode, no sign handling and no PMBusValueInspection check
                // are applied here, and the type is fixed to voltage.
                dblValue = uwdValue * Math.Pow(2, intExp);

                pNewHardwareMonitoredData = new HardwareMonitoredData();
                pNewHardwareMonitoredData.Type = SensorTypes.Voltage;
                pNewHardwareMonitoredData.Title = pTargetDataMemorySpace.Title;
                pNewHardwareMonitoredData.DeviceUUID = Convert.ToUInt16(pTargetDataMemorySpace.CommandCode);
                pNewHardwareMonitoredData.Value = Convert.ToSingle(Math.Round(dblValue, 3, MidpointRounding.AwayFromZero));
                pNewHardwareMonitoredData.Unit = pTargetDataMemorySpace.Unit;
                pNewHardwareMonitoredData.DetectionTime = DateTime.Now;
                pNewHardwareMonitoredData.DisplayItem = true;
            }
            catch
            {
                pNewHardwareMonitoredData = null;
            }
        }

        /// <summary>
        /// Reads the single VOUT_MODE byte at 0x04 for the first unit or 0x54 for the second. It
        /// gives 0 when the entry is missing or the read fails.
        /// </summary>
        protected void Retrieve4VoutModeCommand(int powerSupplyUnitIndex, out byte pCurrentValue)
        {
            int intOffset = 0;
            bool bAccess = false;
            byte bytValue = 0;
            ITEPMBusDataMemorySpace pTargetDataMemorySpace = null;

            pCurrentValue = Convert.ToByte(0);

            try
            {
                if (!RetrieveVariable4DataMemorySpace(powerSupplyUnitIndex,
                    PMBusCommandCodes.VOUT_MODE, ref pTargetDataMemorySpace)) return;
                if (pTargetDataMemorySpace == null) return;

                if (pTargetDataMemorySpace.Offsets.Count == 0) return;
                intOffset = pTargetDataMemorySpace.Offsets[0];
                bytValue = ReadByteEx(intOffset, out bAccess);
                if (!bAccess) return;

                pCurrentValue = bytValue;
            }
            catch
            {
                pCurrentValue = Convert.ToByte(0);
            }
        }

        /// <summary>
        /// Index 1 selects the second unit's slot and every other index the first. The write is
        /// skipped when the slot already holds the new page; for example, current 3 and new 3
        /// writes nothing.
        /// </summary>
        protected void SetIndex4PageCommand(int powerSupplyUnitIndex, byte newPageIndex)
        {
            byte bytCurrentPageIndex = 0;
            byte bytTargetSpaceOffset = 0;

            try
            {
                if (powerSupplyUnitIndex == 1)
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                }
                else
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_COMMAND_00H;
                }

                RetrieveValue(bytTargetSpaceOffset, out bytCurrentPageIndex);
                if (newPageIndex == bytCurrentPageIndex) return;

                WriteByteEx(bytTargetSpaceOffset, newPageIndex);
            }
            catch
            {
                throw;
            }
        }

        protected void RetrieveIndex4PageCommand(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            byte bytTargetSpaceOffset = 0;

            pCurrentPageIndex = 0;

            try
            {
                if (powerSupplyUnitIndex == 1)
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                }
                else
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_COMMAND_00H;
                }

                RetrieveValue(bytTargetSpaceOffset, out pCurrentPageIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a different value to the page slot, waits 10 ms, then writes the original back.
        /// Current 3 writes 4 and then 3. Current 0xFF writes 0 and then 0xFF.
        /// </summary>
        protected void Set4ClearFaultsCommand(int powerSupplyUnitIndex)
        {
            byte bytTargetSpaceOffset = 0;
            byte bytCurrentPageIndex = 0;
            byte newPageIndex = 0;

            try
            {
                if (powerSupplyUnitIndex == 1)
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_PSU2_COMMAND_00H;
                }
                else
                {
                    bytTargetSpaceOffset = EC_SPACE_OFFSET_COMMAND_00H;
                }

                RetrieveValue(bytTargetSpaceOffset, out bytCurrentPageIndex);
                // A byte can only reach 0xFF here. That branch keeps Convert.ToByte from getting
                // 256, which would throw OverflowException.
                if (bytCurrentPageIndex >= 0xFF)
                {
                    newPageIndex = 0x00;
                }
                else
                {
                    newPageIndex = Convert.ToByte(bytCurrentPageIndex + 1);
                }

                WriteByteEx(bytTargetSpaceOffset, newPageIndex);
                Thread.Sleep(10);

                WriteByteEx(bytTargetSpaceOffset, bytCurrentPageIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the first unit's table with the same commands and offsets that
        /// InitMemorySpaceOffset(0, ...) produces, written out entry by entry. An existing list is
        /// reused and cleared first.
        /// </summary>
        protected void InitMemorySpaceOffset4psu1()
        {
            int intIndex = 0;

            if (m_dataMemorySpaceTable4psu1 == null)
                m_dataMemorySpaceTable4psu1 = new List<ITEPMBusDataMemorySpace>();

            if (m_dataMemorySpaceTable4psu1.Count > 0) m_dataMemorySpaceTable4psu1.Clear();

            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "VOUT_MODE", Unit = string.Empty, CommandCode = PMBusCommandCodes.VOUT_MODE });
            // intIndex is bumped only on the last offset of an entry. This keeps each index matched
            // with the entry just added, and multi-byte entries add all their bytes before moving
            // on.
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(EC_SPACE_OFFSET_COMMAND_20H);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_VOUT", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_VOUT });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(5);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_IOUT", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_IOUT });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(6);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_INPUT", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_INPUT });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(7);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_TEMPERATURE", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_TEMPERATURE });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(8);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_FANS_1_2", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_FANS_1_2 });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(9);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "Revision", Unit = string.Empty, CommandCode = PMBusCommandCodes.PMBUS_REVISION });
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(10);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace() { Title = "STATUS_WORD", Unit = string.Empty, CommandCode = PMBusCommandCodes.STATUS_WORD });
            // STATUS_WORD spans bytes 16 and 17. Bytes 11 to 15 belong to no entry.
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(16);
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(17);
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VIN),
                CommandCode = PMBusCommandCodes.READ_VIN
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(18);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(19);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IIN),
                CommandCode = PMBusCommandCodes.READ_IIN
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(20);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(21);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VOUT),
                CommandCode = PMBusCommandCodes.READ_VOUT
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(22);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(23);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IOUT),
                CommandCode = PMBusCommandCodes.READ_IOUT
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(24);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(25);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_1),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_1
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(26);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(27);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_2),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_2
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(28);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(29);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_1),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_1
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(30);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(31);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_2),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_2
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(32);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(33);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_POUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_POUT),
                CommandCode = PMBusCommandCodes.READ_POUT
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(34);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(35);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_PIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_PIN),
                CommandCode = PMBusCommandCodes.READ_PIN
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(36);  // Low bytes
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(37);  // High bytes
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_ID),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_ID
            });
            // MFR_ID takes bytes 48 to 63 and MFR_MODEL takes bytes 64 to 79. RetrieveString stops
            // at the first zero byte among them.
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(48);  // 0
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(49);  // 1
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(50);  // 2
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(51);  // 3
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(52);  // 4
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(53);  // 5
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(54);  // 6
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(55);  // 7
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(56);  // 8
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(57);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(58);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(59);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(60);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(61);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(62);
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(63);  // 15
            m_dataMemorySpaceTable4psu1.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_MODEL),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_MODEL
            });
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(64);  // 0
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(65);  // 1
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(66);  // 2
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(67);  // 3
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(68);  // 4
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(69);  // 5
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(70);  // 6
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(71);  // 7
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(72);  // 8
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(73);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(74);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(75);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(76);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(77);
            m_dataMemorySpaceTable4psu1[intIndex].Offsets.Add(78);
            m_dataMemorySpaceTable4psu1[intIndex++].Offsets.Add(79);  // 15
        }
        /// <summary>
        /// Builds one unit's table of 20 entries: seven single-byte entries, eleven two-byte words
        /// and two 16-byte strings. Every offset is intBase plus a fixed layout, and intBase is
        /// 0x50 only for index 1. Lookups pass the command code to ITEPMBusFindData.IndexOf, so
        /// intIndex only has to point at the entry just added.
        /// </summary>
        protected void InitMemorySpaceOffset(int powerSupplyUnitIndex, ref List<ITEPMBusDataMemorySpace> pNewDataMemorySpaces)
        {
            int intIndex = 0;
            int intBase = 0;
            int intOffset = 0;

            // A non-null list is reused and cleared, so repeated calls do not duplicate entries. A
            // null reference gets a new list, which is why the parameter is passed by ref.
            if (pNewDataMemorySpaces == null)
                pNewDataMemorySpaces = new List<ITEPMBusDataMemorySpace>();

            if (pNewDataMemorySpaces.Count > 0) pNewDataMemorySpaces.Clear();

            if (powerSupplyUnitIndex == 1)               // Power Supply Unit#2
            {
                intBase = EC_SPACE_OFFSET_PSU2_RESERVED;
            }

            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "VOUT_MODE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.VOUT_MODE
            });
            // Each offset is narrowed with Convert.ToByte. The largest is 0x50 + 79 = 159, which
            // fits. A base that pushed any offset past 255 would throw OverflowException.
            intOffset = intBase + EC_SPACE_OFFSET_COMMAND_20H;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_VOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_VOUT
            });
            intOffset = intBase + 5;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_IOUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_IOUT
            });
            intOffset = intBase + 6;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_INPUT",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_INPUT
            });
            intOffset = intBase + 7;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_TEMPERATURE",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_TEMPERATURE
            });
            intOffset = intBase + 8;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_FANS_1_2",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_FANS_1_2
            });
            intOffset = intBase + 9;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "Revision",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.PMBUS_REVISION
            });
            intOffset = intBase + 10;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = "STATUS_WORD",
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.STATUS_WORD
            });
            intOffset = intBase + 16;
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 17;
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VIN),
                CommandCode = PMBusCommandCodes.READ_VIN
            });
            // For the second unit this is 0x50 + 18 = 98, with the high byte at 99.
            intOffset = intBase + 18;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 19;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IIN),
                CommandCode = PMBusCommandCodes.READ_IIN
            });
            intOffset = intBase + 20;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 21;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_VOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_VOUT),
                CommandCode = PMBusCommandCodes.READ_VOUT
            });
            intOffset = intBase + 22;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 23;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_IOUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_IOUT),
                CommandCode = PMBusCommandCodes.READ_IOUT
            });
            intOffset = intBase + 24;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 25;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_1),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_1
            });
            intOffset = intBase + 26;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 27;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_TEMPERATURE_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_TEMPERATURE_2),
                CommandCode = PMBusCommandCodes.READ_TEMPERATURE_2
            });
            intOffset = intBase + 28;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 29;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_1),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_1),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_1
            });
            intOffset = intBase + 30;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 31;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_FAN_SPEED_2),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_FAN_SPEED_2),
                CommandCode = PMBusCommandCodes.READ_FAN_SPEED_2
            });
            intOffset = intBase + 32;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 33;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_POUT),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_POUT),
                CommandCode = PMBusCommandCodes.READ_POUT
            });
            intOffset = intBase + 34;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 35;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.READ_PIN),
                Unit = PMBusText.ToUnit(PMBusCommandCodes.READ_PIN),
                CommandCode = PMBusCommandCodes.READ_PIN
            });
            intOffset = intBase + 36;  // Low bytes
            pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            intOffset = intBase + 37;  // High bytes
            pNewDataMemorySpaces[intIndex++].Offsets.Add(Convert.ToByte(intOffset));
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_ID),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_ID
            });
            // Sixteen consecutive bytes: 48 to 63 for the first unit and 128 to 143 for the
            // second. intIndex is bumped once after the loop, since all sixteen belong to one
            // entry.
            for (int i = 0; i < 16; i++)
            {
                intOffset = intBase + 48 + i;
                pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            }
            intIndex++;
            pNewDataMemorySpaces.Add(new ITEPMBusDataMemorySpace()
            {
                Title = PMBusText.ToTitle(PMBusCommandCodes.MFR_MODEL),
                Unit = string.Empty,
                CommandCode = PMBusCommandCodes.MFR_MODEL
            });
            for (int i = 0; i < 16; i++)
            {
                intOffset = intBase + 64 + i;
                pNewDataMemorySpaces[intIndex].Offsets.Add(Convert.ToByte(intOffset));
            }
            intIndex++;
        }

        /// <summary>
        /// Finds the command's entry in the unit's table. Index 1 uses the second table and any
        /// other allowed index the first. The final assignment recomputes the result from the
        /// reference, so it is true exactly when an entry was found. An exception in the lookup
        /// gives false.
        /// </summary>
        protected bool RetrieveVariable4DataMemorySpace(int powerSupplyUnitIndex,
            PMBusCommandCodes commandCode, ref ITEPMBusDataMemorySpace pTargetDataMemorySpace)
        {
            bool bRetVal = false;
            int intIndex = 0;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return bRetVal;

            try
            {
                pTargetDataMemorySpace = null;

                if (powerSupplyUnitIndex == 1)
                {
                    intIndex = ITEPMBusFindData.IndexOf(m_dataMemorySpaceTable4psu2, commandCode);
                    if (intIndex >= 0)
                    {
                        pTargetDataMemorySpace = m_dataMemorySpaceTable4psu2[intIndex];
                        bRetVal = true;
                    }
                }
                else
                {
                    intIndex = ITEPMBusFindData.IndexOf(m_dataMemorySpaceTable4psu1, commandCode);
                    if (intIndex >= 0)
                    {
                        pTargetDataMemorySpace = m_dataMemorySpaceTable4psu1[intIndex];
                        bRetVal = true;
                    }
                }

                bRetVal = (pTargetDataMemorySpace != null);
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Expects the block to be locked and mounted by the public caller. It rereads the status
        /// byte and returns null unless the requested unit's presence bit is set. It then fills
        /// Index, PlugIn, the ID and model strings and both revision parts, with missing parts
        /// shown as "-" rather than failing the record.
        /// </summary>
        protected void RetrieveManufacturerInformation(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            byte bytStatus = 0;
            bool bDisable;
            bool bExist4psu1 = false, bExist4psu2 = false;
            bool bExist = false;
            string strID = string.Empty, strModel = string.Empty, strRevision = string.Empty;
            string strRevisionPart1 = string.Empty, strRevisionPart2 = string.Empty;

            pManufacturerInformation = null;

            if (!IsSupported) return;

            if (powerSupplyUnitIndex > PowerSupplyUnitMaximumCount) return;

            RetrievePMBusStatus(out bytStatus, out bDisable, out bExist4psu1, out bExist4psu2);

            if (!bExist4psu1 && !bExist4psu2) return;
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

            if (!bExist) return;

            pManufacturerInformation = new ManufacturerInformation();
            // The nested objects are created only if ManufacturerInformation's constructor left
            // them null.
            if (pManufacturerInformation.Inventory == null) pManufacturerInformation.Inventory = new InventoryInformation();
            if (pManufacturerInformation.PMBus == null) pManufacturerInformation.PMBus = new PMBusRevision();

            pManufacturerInformation.Index = powerSupplyUnitIndex;
            pManufacturerInformation.PlugIn = bExist;

            RetrieveManufacture(powerSupplyUnitIndex,  out strID, out strModel, out strRevision);
            pManufacturerInformation.Inventory.ID = strID;
            pManufacturerInformation.Inventory.Model = strModel;

            RetrievePMBusRevision(powerSupplyUnitIndex, out strRevisionPart1, out strRevisionPart2);
            pManufacturerInformation.PMBus.Part1 = strRevisionPart1;
            pManufacturerInformation.PMBus.Part2 = strRevisionPart2;
        }

        /// <summary>
        /// Reads bytes in table order until a zero byte or a failed read. Slots never read stay
        /// zero, and TrimEnd removes them. 'A', 'B', 0 over 16 offsets gives "AB". A zero in the
        /// first slot gives an empty string, which RetrieveManufacture turns into "-". Text is
        /// decoded with Encoding.Default.
        /// </summary>
        private void RetrieveString(List<Byte> offsetTable, out string pNewText)
        {
            byte bytValue = 0;
            bool bRetVal = false;
            byte[] bytRawArray;
            string strValue1 = string.Empty;

            pNewText = string.Empty;

            if (offsetTable.Count == 0) return;

            try
            {
                bytRawArray = new byte[offsetTable.Count];

                for (int i = 0; i < offsetTable.Count; i++)
                {
                    bytValue = ReadByteEx(offsetTable[i], out bRetVal);
                    if ((!bRetVal) || (bytValue == 0x00)) break;

                    bytRawArray[i] = bytValue;
                }

                // Only a failed read discards the text. Stopping at a zero byte leaves bRetVal
                // true, so the bytes collected so far are kept.
                if (!bRetVal) return;

                strValue1 = Encoding.Default.GetString(bytRawArray);
                pNewText = strValue1.TrimEnd('\0');
            }
            catch
            {
                pNewText = string.Empty;
            }
        }

        /// <summary>
        /// Reads every offset into a buffer, then converts the first two bytes with BitConverter.
        /// Extra offsets are read but ignored. A table with one offset makes ToUInt16 throw, which
        /// is caught and gives 0. Any failed read also gives 0, which callers treat as no reading.
        /// </summary>
        private void RetrieveValue(List<Byte> offsetTable, out UInt16 pNewValue)
        {
            byte bytValue = 0;
            bool bRetVal = false;

            pNewValue = 0;

            if (offsetTable.Count == 0) return;

            try
            {
                byte[] bytRawArray = new byte[offsetTable.Count];

                for (int i = 0; i < offsetTable.Count; i++)
                {
                    bytValue = ReadByteEx(offsetTable[i], out bRetVal);
                    if (!bRetVal) break;

                    bytRawArray[i] = bytValue;
                }

                if (!bRetVal) return;

                pNewValue = BitConverter.ToUInt16(bytRawArray, 0);
            }
            catch
            {
                pNewValue = 0;
            }
        }

        /// <summary>
        /// Reads one byte at a raw offset in the block; the page slots use this. It gives 0 on
        /// failure, which looks the same as a real 0.
        /// </summary>
        private void RetrieveValue(int h2ramOffset, out Byte pNewValue)
        {
            byte bytValue = 0;
            bool bRetVal = false;

            pNewValue = 0;

            try
            {
                bytValue = ReadByteEx(h2ramOffset, out bRetVal);
                if (!bRetVal) return;

                pNewValue = bytValue;
            }
            catch
            {
                pNewValue = 0;
            }
        }
        #endregion
    }
}
