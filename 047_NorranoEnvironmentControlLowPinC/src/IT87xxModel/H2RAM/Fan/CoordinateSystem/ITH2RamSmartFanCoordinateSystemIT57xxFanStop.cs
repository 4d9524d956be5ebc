/*
 * Reads and writes per-fan temperature limit flags, monitor enable bits, fan-stop temperature
 * parameters and a BIOS fan control mode table in a memory-mapped EC region reached through H2RAM,
 * for an IT8795E whose content version is 1.0. The constructor points the H2RAM mapping at a fixed
 * function offset, checks the content version and, only when it passes, sets two fans and builds
 * the offset tables that every later access depends on. Each public operation that touches memory
 * follows one order: take the named system mutex when a name is configured, mount the shared
 * memory, read or write at offsets looked up in those tables, then unmount and release the mutex
 * in a finally block. The list-based overloads convert between per-fan lists and raw masks or
 * words through converter classes and hand the locked memory work to the mask overloads or the
 * private helpers.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.BIOS;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    /// <summary>
    /// Fan-stop view of the H2RAM smart fan coordinate system; it is usable only when IsSupported
    /// is true, which the parameterised constructor sets after the chip and version checks.
    /// </summary>
    public class ITH2RamSmartFanCoordinateSystemIT57xxFanStop : ITH2RamSmartFanCoordinateSystemBase
    {
        /// <summary>
        /// Single shared instance handed out by CreateInstance; once set it is reused for every
        /// later call in the process.
        /// </summary>
        protected static ITH2RamSmartFanCoordinateSystemIT57xxFanStop m_instance = null;

        /// <summary>
        /// Per-fan byte offsets of the 16-bit fan-stop parameter words, filled by
        /// InitSymbolSpaceOffsets and read back by index in the private read and update helpers.
        /// </summary>
        protected ITEAutoFanStopSpaceOffset m_fanStopParameterOffsets = null;
        /// <summary>
        /// Maps each offset type to its byte offset in the mapped region; ToOffset returns -1 for
        /// any type missing here, and callers skip the access in that case.
        /// </summary>
        protected Dictionary<IT57xxEcSpaceOffsetTypes, int> m_parameterOffsets = null;

        // EC_SPACE_OFFSET [ address] READ WRITE. //
        protected const int EC_SPACE_OFFSET_BASE_5701 = 0x0C00;

        private const int EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT = 2;
        /// <summary>
        /// Byte offset of the 32-bit word that holds the BIOS fan control mode table; it is used
        /// directly and not looked up through m_parameterOffsets.
        /// </summary>
        private const int EC_SPACE_OFFSET_FAN_CONTROL_MODE = 0xF0;

        /// <summary>
        /// Builds an instance with no chip binding: unsupported, zero fans and no offset tables, so
        /// every public operation returns false.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemIT57xxFanStop()
        {
            this.IsSupported = false;
            this.FanCount = 0;

            this.m_fanStopParameterOffsets = null;
            this.m_parameterOffsets = null;
        }

        /// <summary>
        /// Binds the instance to a chip and H2RAM mapping; if the chip is not IT8795E or the
        /// content version is not 1.0, the instance stays unsupported and no offset tables are
        /// built.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemIT57xxFanStop(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            #region --- Parameter Assignment And Initiation Dynamiclly Load ---

            // Chip-specific view of the base address register value; the cast yields null when the
            // register value is of another type, and the chip assignment is then skipped.
            IT879x2H2RAMBaseAddressRegisterValue rv;

            this.m_fanStopParameterOffsets = null;
            this.m_parameterOffsets = null;

            #endregion


            #region --- Parameter Validation ---

            // If current super IO chip is not supported on auto fan control via H2RAM, return failed. // 
            bool isOK = false;
            // IT8795E is the only accepted chip model; every other value leaves isOK false and
            // ends construction early.
            switch (chip)
            {
                case ChipModels.IT8795E:
                    isOK = true;
                    break;
                default:
                    isOK = false;
                    break;
            }
            if (isOK == false)
            {
                // Returning here leaves ECAddressMap, ChipModel and Version untouched by this
                // constructor.
                return;
            }

            #endregion

            // Records chip, base address and version before any memory mapping so the later
            // version read runs against the requested hardware.
            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;

            // It means found H2RAM region address offset bits is not available in BIOS. //
            this.IsSupported = false;

            #region --- Memory Mapping IO ---

            // The chip model is set on the register value before the address bits are written so
            // the register can interpret those bits for the right chip.
            rv = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (rv != null)
            {
                rv.ChipModel = chip;
            }

            // Loads the caller's H2RAM address bits and the fixed function offset, then resets the
            // physical memory map so that the next mount maps the newly configured region.
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE_5701;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            #endregion

            // Reads the content version of the mapped region; it is stored in ContentVersion even
            // when it fails the check below, so callers can still see which version was found.
            int mVer, sVer;
            RetrieveVersion(out mVer, out sVer);
            this.ContentVersion = new Version(mVer, sVer);

            // A version other than 1.0 ends construction here and leaves IsSupported false.
            if (CheckSupport2FeatureVersion(mVer, sVer) == false)
            {
                return;
            }

            // It means found H2RAM region address offset bits is available in BIOS. //
            this.IsSupported = true;
            // - Fan Count. //
            this.FanCount = 2;

            // Init symbol space offsets. //
            InitSymbolSpaceOffsets();
        }

        /// <summary>
        /// Returns the shared instance, creating it on the first call; arguments passed on any
        /// later call are ignored, so the chip and mapping of the first call stay in effect.
        /// </summary>
        public static ITH2RamSmartFanCoordinateSystemIT57xxFanStop CreateInstance(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            // Create instance on demand. //
            if (m_instance == null)
            {
                m_instance = new ITH2RamSmartFanCoordinateSystemIT57xxFanStop(chip, baseAddress, h2ramAddressBits, version);
            }
            return m_instance;
        }

        /// <summary>
        /// Reads both limit masks and expands each into one bool per fan, using FanCount as the
        /// number of entries; returns false if the high-limit list is null or the locked read
        /// fails.
        /// </summary>
        public bool ReadLimitFlags(ref List<bool> pCurrentTemperatureLowLimitFlags, ref List<bool> pCurrentTemperatureHighLimitFlags)
        {
            bool isOK = false;
            uint pCurrentTemperatureLowLimitMask = 0, pCurrentTemperatureHighLimitMask = 0;
            // FanCount is captured before the read and used to size both expansions, which is 2
            // for a supported instance.
            int count = this.FanCount;

            // Parameter checking. //
            if (pCurrentTemperatureHighLimitFlags == null)
            {
                return isOK;
            }
            // The high-limit list is emptied before the read so that a failed read leaves it empty
            // instead of holding stale flags.
            if (pCurrentTemperatureHighLimitFlags.Count > 0)
            {
                pCurrentTemperatureHighLimitFlags.Clear();
            }

            // Read out. //
            isOK = ReadLimitFlags(out pCurrentTemperatureLowLimitMask, out pCurrentTemperatureHighLimitMask);
            if (isOK == false)
            {
                return isOK;
            }

            // Transform value. //
            FanStopValueConverter.ToTemperatureLimitFlags(pCurrentTemperatureLowLimitMask, count, ref pCurrentTemperatureLowLimitFlags);
            FanStopValueConverter.ToTemperatureLimitFlags(pCurrentTemperatureHighLimitMask, count, ref pCurrentTemperatureHighLimitFlags);

            isOK = true;
            return isOK;
        }

        /// <summary>
        /// Reads the raw low and high temperature limit flag bytes under the mutex and a mounted
        /// H2RAM region; both outputs are zero whenever it returns false.
        /// </summary>
        public bool ReadLimitFlags(out uint pCurrentTemperatureLowLimitMask, out uint pCurrentTemperatureHighLimitMask)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;

            // Output default value. //
            pCurrentTemperatureLowLimitMask = 0;
            pCurrentTemperatureHighLimitMask = 0;

            // An unsupported instance has no offset table, so it returns before taking the mutex
            // or mounting anything.
            if (this.IsSupported == false)
            {
                return isOK;
            }

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                // A mutex is created only when MutexName has at least one non-whitespace
                // character; with a null, empty or blank name the access runs without
                // cross-process locking.
                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    // initiallyOwned is always false here, so this condition is always true and
                    // WaitOne always blocks until the named mutex is acquired.
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion


                // The mount result is kept in h2ramStateOK so the finally block unmounts only a
                // region that was actually mounted.
                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // Reads the low flag byte from offset 14 and the high flag byte from offset 15 of
                // the mapped region.
                isOK = RetrieveTemperatureLimitMask(out pCurrentTemperatureLowLimitMask, out pCurrentTemperatureHighLimitMask);
            }
            catch
            {
                // Any exception during locking, mounting or reading is reported as a false result
                // instead of being thrown to the caller.
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                // Unmounting happens before the mutex is released, so another holder of the mutex
                // never sees this process still mapping the region.
                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    // ReleaseMutex runs only when a mutex was created, and WaitOne is always
                    // called right after creation, so the release is paired with an acquire by
                    // this thread.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Reads the monitor enable mask and expands it into per-fan flags using the IT5701 layout
        /// and FanCount; returns false if the list is null, the instance is unsupported or the read
        /// fails.
        /// </summary>
        public bool ReadEnableFlags(ref List<bool> pCurrentEnableFlags)
        {
            bool isOK = false;
            uint pCurrentEnableFlagsMask = 0;
            // The conversion below always uses the IT5701 enable-bit layout, independent of the
            // chip passed to the constructor.
            ChipModels chip = ChipModels.IT5701;

            if (pCurrentEnableFlags == null)
            {
                return isOK;
            }
            // The list is cleared before the support check, so even an unsupported instance
            // returns with an empty list.
            if (pCurrentEnableFlags.Count > 0)
            {
                pCurrentEnableFlags.Clear();
            }

            if (this.IsSupported == false)
            {
                return isOK;
            }

            try
            {
                // Takes the mutex and mounts memory inside the mask overload; the conversion below
                // runs after both have been released.
                isOK = ReadEnableFlags(out pCurrentEnableFlagsMask);
                if (isOK == false)
                {
                    return isOK;
                }

                // Mask to flag flap collections. //
                isOK = FanStopValueConverter.ToEnableFlags(chip, pCurrentEnableFlagsMask, this.FanCount, ref pCurrentEnableFlags);
            }
            catch
            {
                isOK = false;
            }
            return isOK;
        }

        /// <summary>
        /// Reads the TemperatureMonitorEnable byte at offset 16 and keeps only its two low bits as
        /// the enable mask, one bit per fan; the output is zero when the method returns false.
        /// </summary>
        public bool ReadEnableFlags(out uint pCurrentEnableFlagsMask)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            int offset = 0;
            ushort offsetValue = 0;
            bool operationOK = false;
            IT57xxEcSpaceOffsetTypes offsetType = IT57xxEcSpaceOffsetTypes.None;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;

            pCurrentEnableFlagsMask = 0;

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion


                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // Offset mapping. //
                offsetType = IT57xxEcSpaceOffsetTypes.TemperatureMonitorEnable;
                offset = ToOffset(offsetType);
                // A negative offset means the offset table has no entry for this type, and isOK
                // then stays false.
                if (offset >= 0)
                {
                    #region --- Read H2RAM Memory ---

                    // Read out the value of setting in H2RAM. //
                    offsetValue = this.ReadByteEx(offset, out operationOK);
                    if (operationOK == false)
                    {
                        return isOK;
                    }

                    // Transform result. //
                    if (offsetValue > 0)
                    {
                        // Masking with 0x03 keeps one bit per fan: a raw byte of 0x07 gives the
                        // mask 3, meaning both fans are enabled, and 0x02 gives 2, meaning only
                        // the second fan is enabled.
                        pCurrentEnableFlagsMask = (uint)(offsetValue & 0x03);
                    }

                    #endregion

                    // A zero byte is still a successful read; it yields a mask of 0 and a true
                    // result.
                    isOK = true;
                }
            }
            catch
            {
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Converts a per-fan list of enable flags into a mask with the IT5701 layout and writes
        /// it; an empty list or an unsupported instance returns false before any conversion.
        /// </summary>
        public bool WriteEnableFlags(List<bool> newEnableFlags)
        {
            bool isOK = false;
            uint newEnableFlagsMask = 0;
            ChipModels chip = ChipModels.IT5701;

            #region --- Condition Checking ---

            if (newEnableFlags.Count == 0)
            {
                return isOK;
            }

            if (this.IsSupported == false)
            {
                return isOK;
            }

            #endregion

            // Switch temperature control curve. //
            isOK = FanStopValueConverter.EnableFlagsToMask(chip, newEnableFlags, out newEnableFlagsMask);
            if (isOK == false)
            {
                return isOK;
            }

            isOK = WriteEnableFlags(newEnableFlagsMask);

            return isOK;
        }

        /// <summary>
        /// Writes the low byte of the given mask to the TemperatureMonitorEnable offset under the
        /// mutex and a mounted region; the result is whatever the byte write reports.
        /// </summary>
        public bool WriteEnableFlags(uint newEnableFlagsMask)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            int offset = 0;
            byte offsetValue = 0;
            IT57xxEcSpaceOffsetTypes offsetType = IT57xxEcSpaceOffsetTypes.None;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;

            #region --- Condition Checking ---

            // An unsupported instance returns before the mutex is created or the memory is
            // mounted.
            if (this.IsSupported == false)
            {
                return isOK;
            }

            #endregion

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion


                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // The cast keeps only the low eight bits, so 0x103 is written as 0x03; the bits
                // are not limited to the two per-fan bits here.
                offsetValue = (byte)newEnableFlagsMask;

                #region --- Write H2RAM Memory ---

                // Offset mapping. //
                offsetType = IT57xxEcSpaceOffsetTypes.TemperatureMonitorEnable;
                offset = ToOffset(offsetType);
                // If the offset lookup fails nothing is written and isOK stays false.
                if (offset >= 0)
                {
                    isOK = WriteByteEx(offset, offsetValue);
                }

                #endregion
            }
            catch
            {
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return isOK;
        }

        /// <summary>
        /// Reads the minimum value, debounce value and temperature input selection of each fan's
        /// fan-stop parameter word into three lists, filled in fan order; any null list or an
        /// unsupported instance returns false.
        /// </summary>
        public bool ReadTemperatureConfigs(ref List<int> pCurrentMinimumValues, ref List<int> pCurrentDebounceValues, ref List<int> pCurrentTemperatureInputSelection)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;


            #region --- Condition Checking ---

            // Parameters validation. //
            if (pCurrentMinimumValues == null)
            {
                return isOK;
            }
            // Each list is emptied before the next one is checked, so a null later list still
            // leaves the earlier lists cleared.
            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return isOK;
            }
            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return isOK;
            }
            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }

            if (this.IsSupported == false)
            {
                return isOK;
            }

            #endregion

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion


                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // The private helper clears the lists again and appends one entry per fan offset,
                // so each index refers to the same fan in all three lists.
                isOK = RetrieveTemperatureConfigs(ref pCurrentMinimumValues, ref pCurrentDebounceValues, ref pCurrentTemperatureInputSelection);
            }
            catch
            {
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Writes one fan-stop parameter word per fan from three parallel lists under the mutex and
        /// a mounted region; the lists must be non-empty and equally long, and the helper further
        /// requires one entry per fan.
        /// </summary>
        public bool WriteTemperatureConfigs(List<int> newMinimumValues, List<int> newDebounceValues, List<int> newTemperatureInputSelection)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;

            #region --- Condition Checking ---

            // Parameters validation. //
            if (newMinimumValues.Count == 0 || newDebounceValues.Count == 0 || newTemperatureInputSelection.Count == 0)
            {
                return isOK;
            }
            if (newMinimumValues.Count != newDebounceValues.Count || newMinimumValues.Count != newTemperatureInputSelection.Count)
            {
                return isOK;
            }

            #endregion

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion


                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // The count is also checked against the fan offset table inside the helper, after
                // the memory is mounted, so a length mismatch at that stage still goes through
                // unmount and mutex release.
                isOK = UpdateTemperatureConfigs(newMinimumValues, newDebounceValues, newTemperatureInputSelection);

            }
            catch
            {
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return isOK;
        }

        /// <summary>
        /// Returns the last two entries of the whole BIOS fan control mode table, last entry first:
        /// a table of [a, b, c] gives [c, b].
        /// </summary>
        public bool ReadBiosFanControlMode(ref List<int> pCurrentBiosFanControlModeList)
        {
            bool isOK = false;
            List<int> biosFanControlModes = null;
            int index = 0;

            #region --- Condition Checking ---

            // Parameters validation. //
            if (pCurrentBiosFanControlModeList == null)
            {
                return isOK;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (this.IsSupported == false)
            {
                return isOK;
            }

            #endregion

            // A separate list receives the whole table so the caller's list only ever holds the
            // two selected entries.
            biosFanControlModes = new List<int>();


            isOK = ReadBiosFanControlMode4WholeTable(ref biosFanControlModes);
            if (isOK == false)
            {
                return isOK;
            }

            // With fewer than two table entries nothing is added, and the method returns the true
            // result of the table read with the caller's list left empty.
            if (biosFanControlModes.Count < 2)
            {
                return isOK;
            }
            index = (biosFanControlModes.Count - 1);
            pCurrentBiosFanControlModeList.Add(biosFanControlModes[index]);

            // After the count check the index is at least 0, so the second entry is always added
            // when the table has two or more entries.
            index = (biosFanControlModes.Count - 2);
            if (index >= 0)
            {
                pCurrentBiosFanControlModeList.Add(biosFanControlModes[index]);
            }

            return isOK;
        }

        /// <summary>
        /// Reads the 32-bit word at the fan control mode offset and lets the converter expand it
        /// into the given list of mode values, under the mutex and a mounted region.
        /// </summary>
        public bool ReadBiosFanControlMode4WholeTable(ref List<int> pCurrentBiosFanControlModeList)
        {
            bool isOK = false;
            bool h2ramStateOK = false;
            int offset = 0;
            bool initiallyOwned = false, createdNew;
            Mutex mutex = null;

            #region --- Condition Checking ---

            // Parameters validation. //
            if (pCurrentBiosFanControlModeList == null)
            {
                return isOK;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (this.IsSupported == false)
            {
                return isOK;
            }

            #endregion

            try
            {
                #region --- Condition Checking ---

                #region *** Mutex Mark ***

                if (string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false || string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false)
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out createdNew);
                    if ((initiallyOwned && createdNew) == false)
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                #endregion



                h2ramStateOK = MountShareMemory(255);
                if (h2ramStateOK == false)
                {
                    return isOK;
                }

                // The fixed constant is used here instead of an offset-table lookup, so this read
                // does not depend on InitSymbolSpaceOffsets having run.
                offset = EC_SPACE_OFFSET_FAN_CONTROL_MODE;

                // Value transform. //
                FanControlBiosValueConverter.ToFanControlMode(ReadUInt32Ex(offset, out _), ref pCurrentBiosFanControlModeList);

                // Success here only means no exception was raised while reading and converting the
                // word.
                isOK = true;
            }
            catch
            {
                isOK = false;
            }
            finally
            {
                #region --- Unmount Memory ---

                if (h2ramStateOK)
                {
                    UnmountShareMemory();
                }

                #endregion

                // Release mutex. //
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Rebuilds both offset tables from scratch; it must run after FanCount is set, because the
        /// number of fan-stop offsets equals FanCount.
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets()
        {
            int offset = 0;
            int offsetBase = 0;

            #region --- System Area Parameter Initiation ---

            if (this.m_parameterOffsets == null)
            {
                this.m_parameterOffsets = new Dictionary<IT57xxEcSpaceOffsetTypes, int>();
            }
            // Clearing before adding keeps a repeated call from throwing on duplicate keys in
            // Dictionary.Add.
            if (this.m_parameterOffsets.Count > 0)
            {
                this.m_parameterOffsets.Clear();
            }

            // Offsets 14 to 16 are single bytes for the low limit flags, the high limit flags and
            // the monitor enable bits; 32 is where the per-fan parameter words start.
            this.m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureLowLimitFlag, 14);
            this.m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureHighLimitFlag, 15);
            this.m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureMonitorEnable, 16);
            this.m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.FanStopParameterBase, 32);

            #endregion

            #region --- Thermal Protection Parameters Initiation ---

            if (this.m_fanStopParameterOffsets == null)
            {
                this.m_fanStopParameterOffsets = new ITEAutoFanStopSpaceOffset();
            }
            // The fan offset table is cleared even when it was just created, so repeated calls
            // never keep offsets from a previous build.
            this.m_fanStopParameterOffsets.Clear();

            // Must match the FanStopParameterBase entry added above, since both describe where the
            // fan-stop parameter words start.
            offsetBase = 32;

            for (int i = 0; i < this.FanCount; i++)
            {
                // The first-fan branch gives the same result as the general formula, since 32 + 0
                // * 2 equals 32.
                if (i == 0)
                {
                    offset = offsetBase;
                }
                else
                {
                    // Each fan gets a 16-bit word, so offsets step by 2: with FanCount 2 the table
                    // becomes 32 and 34, matching the ReadUInt16Ex and WriteUInt16Ex calls that
                    // use them.
                    offset = (offsetBase + (i * 2));
                }

                this.m_fanStopParameterOffsets.Fan.Add(offset);
            }

            #endregion
        }

        /// <summary>
        /// Accepts only content version 1.0; for example 1.1 or 2.0 both return false, and the
        /// constructor then leaves the instance unsupported.
        /// </summary>
        protected virtual bool CheckSupport2FeatureVersion(int mainVersion, int subVersion)
        {
            bool isOK = false;

            // Check version. //
            #region --- Main Version ---

            if (mainVersion != 1)
            {
                return isOK;
            }


            #endregion

            #region --- Sub Version ---

            if (subVersion == 0)
            {
                isOK = true;
            }
            else
            {
                isOK = false;
            }

            #endregion

            return isOK;
        }

        /// <summary>
        /// Looks up the byte offset for an offset type, returning -1 when the table has not been
        /// built, is empty or has no entry for the type; callers treat any negative value as "skip
        /// this access".
        /// </summary>
        protected virtual int ToOffset(IT57xxEcSpaceOffsetTypes targetOffsetType)
        {
            int offset = -1;
            int outputOffset = 0;

            if (this.m_parameterOffsets == null || this.m_parameterOffsets.Count == 0)
            {
                return offset;
            }

            if (this.m_parameterOffsets.TryGetValue(targetOffsetType, out outputOffset) == true)
            {
                offset = outputOffset;
            }

            return offset;
        }

        #region --- Private ---

        /// <summary>
        /// Reads the low and high limit flag bytes from the mapped region and widens each to a
        /// mask; it expects the caller to have taken the mutex and mounted the memory already.
        /// </summary>
        private bool RetrieveTemperatureLimitMask(out uint pCurrentTemperatureLowLimitMask, out uint pCurrentTemperatureHighLimitMask)
        {
            bool isOK = false;
            int offset = 0;
            byte bitFlags = 0;
            bool operationOK = false;
            IT57xxEcSpaceOffsetTypes offsetType = IT57xxEcSpaceOffsetTypes.None;

            pCurrentTemperatureLowLimitMask = 0;
            pCurrentTemperatureHighLimitMask = 0;

            if (this.IsSupported == false)
            {
                return isOK;
            }

            try
            {
                #region --- Read H2RAM Memory ---

                #region --- Temperature Low Limit ---

                // The low limit is read first, so a failed low read returns before the high byte
                // is touched and leaves the high mask at zero.
                offsetType = IT57xxEcSpaceOffsetTypes.TemperatureLowLimitFlag;

                // Offset mapping. //
                offset = ToOffset(offsetType);
                if (offset >= 0)
                {
                    // Read out the value of limit flag in H2RAM. //
                    bitFlags = ReadByteEx(offset, out operationOK);
                    if (operationOK == false)
                    {
                        return isOK;
                    }

                    // Transform result. //
                    pCurrentTemperatureLowLimitMask = bitFlags;
                }


                #endregion

                #region --- Temperature High Limit ---

                // If the high limit type has no offset, the high mask stays zero and the method
                // still returns true.
                offsetType = IT57xxEcSpaceOffsetTypes.TemperatureHighLimitFlag;

                // Offset mapping. //
                offset = ToOffset(offsetType);
                if (offset >= 0)
                {
                    // Read out the value of limit flag in H2RAM. //
                    bitFlags = ReadByteEx(offset, out operationOK);
                    if (operationOK == false)
                    {
                        return isOK;
                    }

                    // Transform result. //
                    pCurrentTemperatureHighLimitMask = bitFlags;
                }

                #endregion

                #endregion

                isOK = true;
            }
            catch
            {
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Decodes each fan's 16-bit parameter word into a minimum value, a debounce value and a
        /// temperature input selection; it expects the caller to hold the mutex and have the memory
        /// mounted.
        /// </summary>
        private bool RetrieveTemperatureConfigs(ref List<int> pCurrentMinimumValues, ref List<int> pCurrentDebounceValues, ref List<int> pCurrentTemperatureInputSelection)
        {
            bool isOK = false;
            int offset = 0;
            bool operationOK = false;
            int fanStopParameterCount = 0;
            int minimumValue = 0;
            int debounceValue = 0;
            int temperatureInputSelection = 0;
            ushort h2ramValue = 0;

            #region --- Condition Checking ---

            // Parameters validation. //
            if (pCurrentMinimumValues == null)
            {
                return isOK;
            }
            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return isOK;
            }
            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return isOK;
            }
            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }


            // An empty fan offset table, as left by an unsupported setup, returns false after the
            // lists have already been cleared.
            fanStopParameterCount = this.m_fanStopParameterOffsets.Fan.Count;
            if (fanStopParameterCount == 0)
            {
                return isOK;
            }

            #endregion

            try
            {
                #region --- Read H2RAM Memory ---

                for (int i = 0; i < fanStopParameterCount; i++)
                {
                    // Offset mapping. //
                    offset = m_fanStopParameterOffsets.To(i);
                    // A fan whose offset cannot be resolved is skipped, so the lists can end up
                    // shorter than the fan count while all three stay the same length.
                    if (offset != (-1))
                    {
                        // Outputs are reset for each fan so that values from the previous fan are
                        // never carried over.
                        minimumValue = 0;
                        debounceValue = 0;
                        temperatureInputSelection = 0;

                        // Read out all of control curves in H2RAM. //
                        h2ramValue = ReadUInt16Ex(offset, out operationOK);

                        // Transform value. //
                        FanStopValueConverter.ToTemperatureParameter(h2ramValue, out minimumValue, out debounceValue, out temperatureInputSelection);
                        pCurrentMinimumValues.Add(minimumValue);
                        pCurrentDebounceValues.Add(debounceValue);
                        pCurrentTemperatureInputSelection.Add(temperatureInputSelection);
                    }
                }

                #endregion

                isOK = true;
            }
            catch
            {
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Packs each fan's three values into one 16-bit word and writes it at that fan's offset,
        /// in fan order; it expects the caller to hold the mutex and have the memory mounted.
        /// </summary>
        private bool UpdateTemperatureConfigs(List<int> newMinimumValues, List<int> newDebounceValues, List<int> newTemperatureInputSelection)
        {
            bool isOK = false;
            int offset = 0;
            int fanStopParameterCount = 0;
            ushort h2ramValue = 0;

            #region --- Condition Checking ---


            if (newMinimumValues.Count == 0 || newDebounceValues.Count == 0 || newTemperatureInputSelection.Count == 0)
            {
                return isOK;
            }
            if (newMinimumValues.Count != newDebounceValues.Count || newMinimumValues.Count != newTemperatureInputSelection.Count)
            {
                return isOK;
            }

            // Check dimension. //
            if (newMinimumValues.Count != this.m_fanStopParameterOffsets.Fan.Count)
            {
                return isOK;
            }

            fanStopParameterCount = this.m_fanStopParameterOffsets.Fan.Count;

            #endregion

            try
            {
                #region --- Write H2RAM Memory ---

                // Index i selects both the fan offset and the list entries, so list position i
                // always configures fan i.
                for (int i = 0; i < fanStopParameterCount; i++)
                {
                    // Offset mapping. //
                    offset = m_fanStopParameterOffsets.To(i);

                    if (offset != (-1))
                    {
                        // Value transform. //
                        FanStopValueConverter.TemperatureParameterToH2RAM(newMinimumValues[i], newDebounceValues[i], newTemperatureInputSelection[i], out h2ramValue);

                        // Write down to H2RAM. //
                        WriteUInt16Ex(offset, h2ramValue);
                    }
                }

                #endregion

                // The result becomes true once the loop finishes without an exception.
                isOK = true;
            }
            catch
            {
                isOK = false;
            }

            return isOK;
        }

        #endregion
    }
}
