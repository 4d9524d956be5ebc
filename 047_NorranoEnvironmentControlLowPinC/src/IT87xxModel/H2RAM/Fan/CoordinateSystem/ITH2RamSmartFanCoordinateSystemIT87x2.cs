/*
 * Reads and writes fan-stop settings that an embedded controller keeps in an H2RAM window. The
 * hardware-facing methods wait on the mutex named in H2RAMBaseAddressSet when one is set, mount
 * 0xFF bytes of shared memory, and read or write bytes and words at fixed indexes. They then
 * unmount and release in a finally block, so each call stands on its own, and the private Retrieve
 * and Update helpers depend on that session already being open. The constructors accept only the
 * IT8795E ID, set the H2RAM register value and function offset, reset the memory map and read a
 * two-byte content version. The fan-stop class enables itself only when
 * CheckSupport2FeatureVersion accepts that version.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    #region ITH2RamSmartFanCoordinateSystemIT57xxBase
    /// <summary>
    /// Holds the same version-read code as ITH2RamSmartFanCoordinateSystemBase, but its function
    /// offset constant is 0x0C00 instead of 0x0900.
    /// </summary>
    public class ITH2RamSmartFanCoordinateSystemIT57xxBase
        : ITH2RamBase
    {
        #region Constant Implementation
        /// <summary>
        /// Number of bytes mounted for each access; the two version bytes sit at indexes 0x00 and
        /// 0x01, well inside it.
        /// </summary>
        protected const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
        /// <summary>
        /// Function offset for this family, 0x0C00, against 0x0900 in
        /// ITH2RamSmartFanCoordinateSystemBase.
        /// </summary>
        protected const int EC_SPACE_OFFSET_BASE = 0x0C00;
        protected const int EC_SPACE_OFFSET_VER_MAIN = 0x00;
        protected const int EC_SPACE_OFFSET_VER_SUB = 0x01;
        #endregion

        #region Property Implementation
        public Version ContentVersion { get; protected set; }
        #endregion

        #region Override Implementation
        /// <summary>
        /// Does no hardware access: it always returns true and reports the previous enable state as
        /// false.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            pPreviousEnableStatus = false;

            return true;
        }
        #endregion

        #region Tools
        /// <summary>
        /// Reads the main and sub version bytes at index 0. Both outputs stay 0 when mounting
        /// fails, a read fails or anything throws, so a result of 0.0 can mean "could not read" as
        /// well as a real zero version.
        /// </summary>
        protected virtual void RetrieveVersion(out int pMainVersion, out int pSubVerxion)
        {
            bool isMountSuccess = false;
            bool bMutexCreate = false;
            Mutex hMutex = null;
            bool initialOwner = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            try
            {
                // A mutex is used only when a name is set; a null or empty name skips the mutex
                // and the access runs without it.
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    // initialOwner is always false here, so this test always holds and the thread
                    // always blocks in WaitOne until the named mutex is free, which serializes
                    // access with any other holder of the same name.
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                // On a failed mount the early return still runs the finally block, which releases
                // the mutex but skips UnmountShareMemory because isMountSuccess is false.
                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemIT57xxBase.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return;
                }

                // Passes 0 as the source offset, so the two bytes come from indexes 0x00 and 0x01.
                this.RetrieveVersion4SmartFan(0, out pMainVersion, out pSubVerxion);
            }
            catch (Exception)
            {
                // Any exception, including one from creating or waiting on the mutex, resets both
                // outputs to 0, and the finally block still cleans up.
                pMainVersion = 0;
                pSubVerxion = 0;
            }
            finally
            {
                // Unmounting comes before the mutex release, so the window is gone before another
                // waiter gets the mutex.
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                // The mutex is released and its handle closed on each exit, so the next call opens
                // it again by name.
                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }
        }

        /// <summary>
        /// Reads the bytes at sourceEcSpaceOffset (main) and sourceEcSpaceOffset + 1 (sub). The
        /// outputs are set only after both reads succeed, so a failure on the second byte leaves
        /// both at 0 rather than half a version. Example: bytes 0x01 and 0x00 give main 1, sub 0.
        /// </summary>
        protected void RetrieveVersion4SmartFan(int sourceEcSpaceOffset, out int pMainVersion, out int pSubVerxion)
        {
            int myTempECIndex = 0;
            byte myTempByteValue1 = 0;
            byte myTempByteValue2 = 0;
            bool bRead = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            myTempECIndex = sourceEcSpaceOffset + EC_SPACE_OFFSET_VER_MAIN;
            myTempByteValue1 = this.ReadByteEx(myTempECIndex, out bRead);
            if (!bRead)
            {
                return;
            }

            myTempECIndex = sourceEcSpaceOffset + EC_SPACE_OFFSET_VER_SUB;
            myTempByteValue2 = this.ReadByteEx(myTempECIndex, out bRead);
            if (!bRead)
            {
                return;
            }

            pMainVersion = myTempByteValue1;
            pSubVerxion = myTempByteValue2;
        }
        #endregion
    }
    #endregion

    #region ITH2RamSmartFanCoordinateSystemBase
    /// <summary>
    /// Base for the IT879x classes below: it supplies function offset 0x0900, the mutex-and-mount
    /// version read, and the ContentVersion property.
    /// </summary>
    public class ITH2RamSmartFanCoordinateSystemBase
        : ITH2RamBase
    {
        #region Constant Implementation
        /// <summary>
        /// Window size for each mount in this class and its two subclasses; the fan-stop fields end
        /// at 0xF8, inside it.
        /// </summary>
        protected const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
        /// <summary>
        /// Both constructors store this in RegisterValue.FunctionOffset before the memory map is
        /// reset; the indexes used later (0x00 to 0xF8) are small offsets used together with it.
        /// </summary>
        protected const int EC_SPACE_OFFSET_BASE = 0x0900;
        protected const int EC_SPACE_OFFSET_VER_MAIN = 0x00;
        protected const int EC_SPACE_OFFSET_VER_SUB = 0x01;
        #endregion

        #region Property Implementation
        public Version ContentVersion { get; protected set; }
        public int FanCount { get; protected set; }
        #endregion

        #region Override Implementation
        /// <summary>
        /// Same no-op as in the IT57xx base: returns true and reports a previous state of false.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            pPreviousEnableStatus = false;

            return true;
        }
        #endregion

        #region Tools
        /// <summary>
        /// Same sequence as the IT57xx copy: wait on the named mutex, mount 0xFF bytes, read the
        /// two version bytes at index 0, then unmount and release; any failure leaves 0.0. Being
        /// virtual, it can be replaced in a subclass.
        /// </summary>
        protected virtual void RetrieveVersion(out int pMainVersion, out int pSubVerxion)
        {
            bool isMountSuccess = false;
            bool bMutexCreate = false;
            Mutex hMutex = null;
            bool initialOwner = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemBase.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return;
                }

                RetrieveVersion4SmartFan(0, out pMainVersion, out pSubVerxion);
            }
            catch (Exception)
            {
                pMainVersion = 0;
                pSubVerxion = 0;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }
        }

        /// <summary>
        /// Same as the IT57xx copy: both bytes must read successfully before either output changes
        /// from 0.
        /// </summary>
        protected void RetrieveVersion4SmartFan(int sourceEcSpaceOffset, out int pMainVersion, out int pSubVerxion)
        {
            int myTempECIndex = 0;
            byte myTempByteValue1 = 0;
            byte myTempByteValue2 = 0;
            bool bRead = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            myTempECIndex = sourceEcSpaceOffset + EC_SPACE_OFFSET_VER_MAIN;
            myTempByteValue1 = this.ReadByteEx(myTempECIndex, out bRead);
            if (!bRead)
            {
                return;
            }

            myTempECIndex = sourceEcSpaceOffset + EC_SPACE_OFFSET_VER_SUB;
            myTempByteValue2 = this.ReadByteEx(myTempECIndex, out bRead);
            if (!bRead)
            {
                return;
            }

            pMainVersion = myTempByteValue1;
            pSubVerxion = myTempByteValue2;
        }
        #endregion
    }
    #endregion

    // For smart fan version check
    #region ITH2RamSmartFanCoordinateSystemVersion
    public class ITH2RamSmartFanCoordinateSystemVersion
        : ITH2RamSmartFanCoordinateSystemBase
    {
        #region Constructor Implementation
        /// <summary>
        /// Does no setup, so ContentVersion stays null and nothing is mapped.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemVersion()
        {
        }
        /// <summary>
        /// Configures the reader for one chip and reads the content version once. For any other
        /// chip the constructor returns early, which leaves ContentVersion null and IsSupported as
        /// it was. Unlike the fan-stop class, IsSupported becomes true whatever version comes back,
        /// even 0.0 after a failed read.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemVersion(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            bool bMapping = false;

            int mainVersion = 0;
            int subVersion = 0;

            IT879x2H2RAMBaseAddressRegisterValue myTemp2 = null;

            #region Check Chip Support
            // Only the value 0x8695 passes; aliases such as IT8695E and IT87952E share that value
            // in ChipModels, so they pass too.
            if (chip == ChipModels.IT8795E)
            {
                bMapping = true;
            }
            else
            {
                bMapping = false;
            }
            if (!bMapping)
            {
                return;
            }
            #endregion

            // Base address, chip and version are stored only after the chip passes the check.
            this.ECAddressMap.BaseAddress = baseAddress;

            this.ChipModel = chip;
            this.Version = version;

            this.IsSupported = false;

            // The chip model is copied to the register value only when it is the IT879x2 kind;
            // other register value types are left unchanged.
            myTemp2 = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (myTemp2 != null)
            {
                myTemp2.ChipModel = chip;
            }

            // Find and update H2RAM Base Address
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            // Value and FunctionOffset are set first, then the memory map is reset, and only then
            // does RetrieveVersion mount, so the mount follows the settings just written.
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // A failed read gives Version 0.0 here rather than an exception, because
            // RetrieveVersion catches and zeroes.
            RetrieveVersion(out mainVersion, out subVersion);
            this.ContentVersion = new System.Version(mainVersion, subVersion);

            this.IsSupported = true;
        }
        #endregion
    }
    #endregion

    // For fan stop main, value and mode IO
    #region ITH2RamSmartFanCoordinateSystemFanStop
    public class ITH2RamSmartFanCoordinateSystemFanStop
        : ITH2RamSmartFanCoordinateSystemBase
    {
        #region Constant Implementation
        /// <summary>
        /// Both counts are 9: nine temperature limit flags and nine fan slots, matching the nine
        /// parameter words built by InitSymbolSpaceOffsets.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT = 9;
        private const int EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT = 9;
        /// <summary>
        /// Each limit flag field is two bytes: the byte at the offset carries flag bit 8 in its bit
        /// 0, and the next byte carries bits 0-7 (see RetrieveTemperatureLimitMask).
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG = 0xE0;
        private const int EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG = 0xE2;
        /// <summary>
        /// Two-byte enable word at 0xE4-0xE5; ReadEnableFlags repacks its bits into a 9-bit mask.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE = 0xE4;
        /// <summary>
        /// One byte; WriteMonitorPollingTime keeps the value between 2 and 10.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME = 0xE6;
        /// <summary>
        /// Start of nine two-byte parameter words covering 0xE7 to 0xF8.
        /// </summary>
        private const int EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE = 0xE7;
        private const int EC_SPACE_OFFSET_FAN_CONTROL_MODE = 0xFA;
        #endregion

        #region Field Implementation
        /// <summary>
        /// Built only by InitSymbolSpaceOffsets, which the constructor calls after the version
        /// check passes. While it is null, the temperature config methods throw inside their try
        /// blocks and return false.
        /// </summary>
        private Norrano.EnvironmentControl.LowPinCount.ITE.Data.ITEAutoFanStopSpaceOffset m_fanStopParameterOffsets = null;
        #endregion

        #region Constructor Implementation
        /// <summary>
        /// In this form nothing is mapped and IsSupported is false, so each method that checks
        /// IsSupported returns false at once.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemFanStop()
        {
            this.IsSupported = false;
        }

        /// <summary>
        /// Same setup as the version class, then two more gates: CheckSupport2FeatureVersion must
        /// accept the content version before IsSupported turns true, and only then are the
        /// parameter offsets built. Another chip, or a rejected version, leaves
        /// m_fanStopParameterOffsets null.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemFanStop(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            bool bMapping = false;

            int mainVersion = 0;
            int subVersion = 0;

            IT879x2H2RAMBaseAddressRegisterValue myTemp2 = null;

            #region Check Chip Support
            // Same single-value chip gate as the version class.
            if (chip == ChipModels.IT8795E)
            {
                bMapping = true;
            }
            else
            {
                bMapping = false;
            }
            if (!bMapping)
            {
                return;
            }
            #endregion

            this.ECAddressMap.BaseAddress = baseAddress;

            this.ChipModel = chip;
            this.Version = version;

            this.IsSupported = false;

            myTemp2 = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (myTemp2 != null)
            {
                myTemp2.ChipModel = chip;
            }

            // Find and update H2RAM Base Address
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // ContentVersion is recorded even when the check below rejects the version.
            RetrieveVersion(out mainVersion, out subVersion);
            this.ContentVersion = new System.Version(mainVersion, subVersion);

            // Check Version Support
            if (!CheckSupport2FeatureVersion(mainVersion, subVersion))
            {
                return;
            }

            this.IsSupported = true;

            InitSymbolSpaceOffsets();
        }
        #endregion

        #region Tools
        /// <summary>
        /// List form: empties the high list, reads both masks through the mask overload (which
        /// takes the mutex), then has FanStopValueConverter fill each list from its mask with a
        /// width of 9 bits.
        /// </summary>
        public bool ReadLimitFlags(ref List<bool> pCurrentTemperatureLowLimitFlags, ref List<bool> pCurrentTemperatureHighLimitFlags)
        {
            bool bSuccess = false;

            uint temperatureLowLimitMask = 0;
            uint temperatureHighLimitMask = 0;

            if (pCurrentTemperatureHighLimitFlags == null)
            {
                return bSuccess;
            }
            if (pCurrentTemperatureHighLimitFlags.Count > 0)
            {
                pCurrentTemperatureHighLimitFlags.Clear();
            }

            // On failure no conversion happens, and the high list stays empty after the clear
            // above.
            bSuccess = ReadLimitFlags(out temperatureLowLimitMask, out temperatureHighLimitMask);
            if (!bSuccess)
            {
                return bSuccess;
            }

            FanStopValueConverter.ToTemperatureLimitFlags(temperatureLowLimitMask, EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT, ref pCurrentTemperatureLowLimitFlags);
            FanStopValueConverter.ToTemperatureLimitFlags(temperatureHighLimitMask, EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT, ref pCurrentTemperatureHighLimitFlags);

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// Returns false without touching hardware when unsupported. Otherwise it runs
        /// RetrieveTemperatureLimitMask under one mutex and mount, so both masks come from the same
        /// session.
        /// </summary>
        public bool ReadLimitFlags(out uint pCurrentTemperatureLowLimitMask, out uint pCurrentTemperatureHighLimitMask)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            bool bMutexCreate = false;
            Mutex hMutex = null;
            bool initialOwner = false;

            pCurrentTemperatureLowLimitMask = 0;
            pCurrentTemperatureHighLimitMask = 0;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            try
            {
                // Same mutex rule as RetrieveVersion: a name must be set, and the thread then
                // always waits.
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                bSuccess = RetrieveTemperatureLimitMask(out pCurrentTemperatureLowLimitMask, out pCurrentTemperatureHighLimitMask);
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Checks and clears the list before the support check, so an unsupported object returns
        /// false with an empty list. The 9-bit mask from the other overload goes to
        /// FanStopValueConverter with the chip model, and the converter's return value becomes the
        /// result.
        /// </summary>
        public bool ReadEnableFlags(ref List<bool> pCurrentEnableFlags)
        {
            bool bSuccess = false;
            uint currentEnableFlagsMask = 0;

            if (pCurrentEnableFlags == null)
            {
                return bSuccess;
            }
            if (pCurrentEnableFlags.Count > 0)
            {
                pCurrentEnableFlags.Clear();
            }

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            try
            {
                // This overload takes and releases the mutex itself, so the conversion below runs
                // without holding it.
                bSuccess = ReadEnableFlags(out currentEnableFlagsMask);
                if (!bSuccess)
                {
                    return bSuccess;
                }

                bSuccess = FanStopValueConverter.ToEnableFlags(this.ChipModel, currentEnableFlagsMask, EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT, ref pCurrentEnableFlags);
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Reads the 16-bit enable word at 0xE4 under the mutex and mount, and repacks it into a
        /// 9-bit mask; a failed read returns false with the mask at 0.
        /// </summary>
        public bool ReadEnableFlags(out uint pCurrentEnableFlagsMask)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            int myTempECIndex = 0;
            ushort enableFlagsTemp = 0;
            bool bMutexCreate = false;
            bool initialOwner = false;
            Mutex hMutex = null;
            bool bRead = false;

            pCurrentEnableFlagsMask = 0;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE;
                enableFlagsTemp = this.ReadUInt16Ex(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                // Bit 0 of the word becomes mask bit 8 and the high byte becomes mask bits 0-7;
                // bits 1-7 of the low byte are dropped. Example: word 0xA501 gives 0x100 | 0xA5 =
                // 0x1A5.
                pCurrentEnableFlagsMask = Convert.ToUInt16(((enableFlagsTemp & 0x01) << 8));
                pCurrentEnableFlagsMask |= Convert.ToUInt16((enableFlagsTemp & 0xFF00) >> 8);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Turns a flag list into a mask with FanStopValueConverter for this chip, then writes it
        /// through the uint overload. An empty list returns false with no write.
        /// </summary>
        public bool WriteEnableFlags(List<bool> newEnableFlags)
        {
            bool bSuccess = false;
            uint newEnableFlagsMask = 0;

            if (newEnableFlags.Count == 0)
            {
                return bSuccess;
            }

            // A false result from the converter stops here, before any hardware access.
            bSuccess = FanStopValueConverter.EnableFlagsToMask(this.ChipModel, newEnableFlags, out newEnableFlagsMask);
            if (!bSuccess)
            {
                return bSuccess;
            }

            bSuccess = WriteEnableFlags(newEnableFlagsMask);

            return bSuccess;
        }

        /// <summary>
        /// Writes the mask as the raw 16-bit word at 0xE4, without the bit repacking that
        /// ReadEnableFlags(out uint) applies when reading. A mask above 0xFFFF makes
        /// Convert.ToUInt16 throw, and the catch turns that into false.
        /// </summary>
        public bool WriteEnableFlags(uint newEnableFlagsMask)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            int myTempECIndex = 0;
            bool bMutexCreate = false;
            bool initialOwner = false;
            Mutex hMutex = null;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE;
                // The result is whatever WriteUInt16Ex reports, taken while the mutex is held and
                // memory is mounted.
                bSuccess = this.WriteUInt16Ex(myTempECIndex, Convert.ToUInt16(newEnableFlagsMask));
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Reads the single polling-time byte at 0xE6 as an int from 0 to 255; no range check is
        /// applied on read.
        /// </summary>
        public bool ReadMonitorPollingTime(out int pCurrentTemperatureMonitorPollingTime)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            int myTempECIndex = 0;
            byte myTempRetValue = 0;
            bool bMutexCreate = false;
            bool initialOwner = false;
            Mutex hMutex = null;
            bool bRead = false;

            pCurrentTemperatureMonitorPollingTime = 0;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME;
                // A failed read returns false with the output left at 0.
                myTempRetValue = this.ReadByteEx(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                pCurrentTemperatureMonitorPollingTime = Convert.ToInt32(myTempRetValue);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes the polling-time byte at 0xE6 under the mutex and mount, after clamping the
        /// input.
        /// </summary>
        public bool WriteMonitorPollingTime(int newTemperatureMonitorPollingTime)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            int myTempECIndex = 0;
            int myTempValue = 0;
            bool bMutexCreate = false;
            bool initialOwner = false;
            Mutex hMutex = null;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            // Clamps to 2..10 before writing: 0 becomes 2, 15 becomes 10, and 5 stays 5, so
            // Convert.ToByte below cannot overflow.
            if (newTemperatureMonitorPollingTime < 2)
            {
                myTempValue = 2;
            }
            else if (newTemperatureMonitorPollingTime > 10)
            {
                myTempValue = 10;
            }
            else
            {
                myTempValue = newTemperatureMonitorPollingTime;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME;
                bSuccess = this.WriteByteEx(myTempECIndex, Convert.ToByte(myTempValue));
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Clears the three output lists, then reads each parameter word through
        /// RetrieveTemperatureConfigs under the mutex and mount. There is no IsSupported check
        /// here; without built offsets the helper throws and the catch returns false.
        /// </summary>
        public bool ReadTemperatureConfigs(ref List<int> pCurrentMinimumValues, ref List<int> pCurrentDebounceValues, ref List<int> pCurrentTemperatureInputSelection)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            bool bMutexCreate = false;
            Mutex hMutex = null;
            bool initialOwner = false;

            if (pCurrentMinimumValues == null)
            {
                return bSuccess;
            }
            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return bSuccess;
            }
            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return bSuccess;
            }
            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                bSuccess = RetrieveTemperatureConfigs(ref pCurrentMinimumValues, ref pCurrentDebounceValues, ref pCurrentTemperatureInputSelection);
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Requires three non-empty lists of equal length. UpdateTemperatureConfigs also demands
        /// that length equal the nine offset slots, so shorter lists write nothing and return
        /// false.
        /// </summary>
        public bool WriteTemperatureConfigs(List<int> newMinimumValues, List<int> newDebounceValues, List<int> newTemperatureInputSelection)
        {
            bool bSuccess = false;
            bool isMountSuccess = false;
            bool bMutexCreate = false;
            Mutex hMutex = null;
            bool initialOwner = false;

            // Empty or unequal lists return false before the mutex is taken.
            if ((newMinimumValues.Count == 0) || (newDebounceValues.Count == 0) || (newTemperatureInputSelection.Count == 0))
            {
                return bSuccess;
            }
            if ((newMinimumValues.Count != newDebounceValues.Count) || (newMinimumValues.Count != newTemperatureInputSelection.Count))
            {
                return bSuccess;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    hMutex = new Mutex(initialOwner, this.H2RAMBaseAddressSet.MutexName, out bMutexCreate);
                    if (!(initialOwner && bMutexCreate))
                    {
                        hMutex.WaitOne();
                    }
                }

                isMountSuccess = this.MountShareMemory(ITH2RamSmartFanCoordinateSystemFanStop.MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMountSuccess)
                {
                    return bSuccess;
                }

                bSuccess = UpdateTemperatureConfigs(newMinimumValues, newDebounceValues, newTemperatureInputSelection);
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (isMountSuccess)
                {
                    this.UnmountShareMemory();
                }

                if (hMutex != null)
                {
                    hMutex.ReleaseMutex();
                    hMutex.Close();
                    hMutex = null;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Delegates to an IT57xx fan-stop object created for the same chip, base address, H2RAM
        /// bits and version, reads its whole table, and copies at most nine entries. Example: a
        /// table of 12 modes yields the first 9, and a table of 5 yields all 5.
        /// </summary>
        public bool ReadBiosFanControlMode(ref List<int> pCurrentBiosFanControlModeList)
        {
            bool bSuccess = false;
            ITH2RamSmartFanCoordinateSystemIT57xxFanStop myControl = null;
            List<int> currentBiosFanControlModeList = null;

            int myTempCounter = 0;

            if (pCurrentBiosFanControlModeList == null)
            {
                return bSuccess;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            // Passes this object's stored settings, so the delegate addresses the same controller;
            // if it is not supported, the result is false with an empty list.
            myControl = ITH2RamSmartFanCoordinateSystemIT57xxFanStop.CreateInstance(this.ChipModel, this.ECAddressMap.BaseAddress, this.H2RAMBaseAddressSet.RegisterValue.Value, this.Version);
            if (!myControl.IsSupported)
            {
                return bSuccess;
            }

            currentBiosFanControlModeList = new List<int>();

            bSuccess = myControl.ReadBiosFanControlMode4WholeTable(ref currentBiosFanControlModeList);
            if (!bSuccess)
            {
                return bSuccess;
            }

            myTempCounter = currentBiosFanControlModeList.Count;
            if (myTempCounter > EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT)
            {
                myTempCounter = EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT;
            }

            for (int myIndex = 0; myIndex < myTempCounter; myIndex++)
            {
                pCurrentBiosFanControlModeList.Add(currentBiosFanControlModeList[myIndex]);
            }

            return bSuccess;
        }
        #endregion

        #region Tools
        /// <summary>
        /// Fills the offset table with nine word addresses, 0xE7 + 2 × index: 0xE7, 0xE9, ... up to
        /// 0xF7, so the last word spans 0xF7-0xF8. An existing table is cleared first, so repeated
        /// calls do not stack entries.
        /// </summary>
        protected void InitSymbolSpaceOffsets()
        {
            int myTempECIndex = 0;

            if (this.m_fanStopParameterOffsets == null)
            {
                this.m_fanStopParameterOffsets = new ITE.Data.ITEAutoFanStopSpaceOffset();
            }
            this.m_fanStopParameterOffsets.Clear();

            for (int myIndex = 0; myIndex < EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT; myIndex++)
            {
                if (myIndex == 0)
                {
                    myTempECIndex = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE;
                }
                else
                {
                    myTempECIndex = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE + myIndex * 2;
                }

                this.m_fanStopParameterOffsets.Fan.Add(myTempECIndex);
            }
        }

        /// <summary>
        /// Accepts only main version 1 with sub version 0; 1.1, 2.0 and 0.0 (a failed read) all
        /// return false. Being virtual, it can be replaced in a subclass.
        /// </summary>
        protected virtual bool CheckSupport2FeatureVersion(int mainVersion, int subVersion)
        {
            bool isSupport = false;

            if (mainVersion == 1)
            {
                if (subVersion == 0)
                {
                    isSupport = true;
                }
                else
                {
                    isSupport = false;
                }
            }
            else
            {
                return isSupport;
            }

            return isSupport;
        }

        /// <summary>
        /// Assumes the caller holds the mutex and has mounted memory. Each flag field is read as
        /// two bytes and combined into a 9-bit mask.
        /// </summary>
        private bool RetrieveTemperatureLimitMask(out uint pCurrentTemperatureLowLimitMask, out uint pCurrentTemperatureHighLimitMask)
        {
            bool bSuccess = false;

            int myTempECIndex = 0;
            byte myTempDataLSB = 0;
            byte myTempDataMSB = 0;
            bool bRead = false;

            pCurrentTemperatureLowLimitMask = 0;
            pCurrentTemperatureHighLimitMask = 0;

            if (!this.IsSupported)
            {
                return bSuccess;
            }

            // Low
            try
            {
                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG;
                myTempDataMSB = this.ReadByteEx(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG + 0x01;
                myTempDataLSB = this.ReadByteEx(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                // Only bit 0 of the first byte counts, as bit 8. Bytes 0x01 and 0x05 give 0x105,
                // while bytes 0x02 and 0x05 give 0x05, since 0x02 & 0x01 is 0.
                pCurrentTemperatureLowLimitMask = myTempDataLSB;
                if (myTempDataMSB > 0)
                {
                    pCurrentTemperatureLowLimitMask += Convert.ToUInt32((myTempDataMSB & 0x01) << 8);
                }

                // High
                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG;
                // If a high-limit read fails, the method returns false, but the low mask already
                // assigned stays in its output.
                myTempDataMSB = this.ReadByteEx(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                myTempECIndex = EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG + 0x01;
                myTempDataLSB = this.ReadByteEx(myTempECIndex, out bRead);
                if (!bRead)
                {
                    return bSuccess;
                }

                pCurrentTemperatureHighLimitMask = myTempDataLSB;
                if (myTempDataMSB > 0)
                {
                    pCurrentTemperatureHighLimitMask += Convert.ToUInt32((myTempDataMSB & 0x01) << 8);
                }

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Assumes the window is mounted. Walks the offset table and splits each word into minimum,
        /// debounce and input selection with FanStopValueConverter. It appends to the three lists
        /// in step, so one index means the same slot in each.
        /// </summary>
        private bool RetrieveTemperatureConfigs(ref List<int> pCurrentMinimumValues, ref List<int> pCurrentDebounceValues, ref List<int> pCurrentTemperatureInputSelection)
        {
            bool bSuccess = false;
            int myTempECIndex = 0;
            bool bRead = false;

            ushort parameterTemp = 0;
            int parameterMinimumTemp = 0;
            int parameterDebounceTemp = 0;
            int parameterTemperatureInputSelectionTemp = 0;
            int parameterCountTemp = 0;

            if (pCurrentMinimumValues == null)
            {
                return bSuccess;
            }
            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return bSuccess;
            }
            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return bSuccess;
            }
            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }

            // An empty offset table returns false; after InitSymbolSpaceOffsets it holds nine
            // entries.
            parameterCountTemp = this.m_fanStopParameterOffsets.Fan.Count;
            if (parameterCountTemp == 0)
            {
                return bSuccess;
            }

            try
            {
                for (int myIndex = 0; myIndex < parameterCountTemp; myIndex++)
                {
                    // A slot for which To returns -1 is skipped in all three lists, so the lists
                    // can end up shorter than nine.
                    myTempECIndex = this.m_fanStopParameterOffsets.To(myIndex);
                    if (myTempECIndex == -1)
                    {
                        continue;
                    }
                    else
                    {
                        parameterMinimumTemp = 0;
                        parameterDebounceTemp = 0;
                        parameterTemperatureInputSelectionTemp = 0;

                        parameterTemp = this.ReadUInt16Ex(myTempECIndex, out bRead);
                        FanStopValueConverter.ToTemperatureParameter(parameterTemp, out parameterMinimumTemp, out parameterDebounceTemp, out parameterTemperatureInputSelectionTemp);

                        pCurrentMinimumValues.Add(parameterMinimumTemp);
                        pCurrentDebounceValues.Add(parameterDebounceTemp);
                        pCurrentTemperatureInputSelection.Add(parameterTemperatureInputSelectionTemp);
                    }
                }

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Assumes the window is mounted. Needs exactly one entry per offset slot; each triple is
        /// packed into a word and written at that slot's offset, and slots for which To returns -1
        /// are skipped.
        /// </summary>
        private bool UpdateTemperatureConfigs(List<int> newMinimumValues, List<int> newDebounceValues, List<int> newTemperatureInputSelection)
        {
            bool bSuccess = false;
            int myTempECIndex = 0;
            ushort myTempRetValue = 0;

            int parameterCountTemp = 0;

            if ((newMinimumValues.Count == 0) || (newDebounceValues.Count == 0) || (newTemperatureInputSelection.Count == 0))
            {
                return bSuccess;
            }
            if ((newMinimumValues.Count != newDebounceValues.Count) || (newMinimumValues.Count != newTemperatureInputSelection.Count))
            {
                return bSuccess;
            }

            // The count must match the table exactly: eight or ten entries return false with
            // nothing written.
            if (newMinimumValues.Count != this.m_fanStopParameterOffsets.Fan.Count)
            {
                return bSuccess;
            }

            parameterCountTemp = this.m_fanStopParameterOffsets.Fan.Count;

            try
            {
                for (int myIndex = 0; myIndex < parameterCountTemp; myIndex++)
                {
                    myTempECIndex = this.m_fanStopParameterOffsets.To(myIndex);
                    if (myTempECIndex == -1)
                    {
                        continue;
                    }
                    else
                    {
                        // Packs one slot's minimum, debounce and input selection into the 16-bit
                        // word written at that slot's offset.
                        FanStopValueConverter.TemperatureParameterToH2RAM(newMinimumValues[myIndex], newDebounceValues[myIndex], newTemperatureInputSelection[myIndex], out myTempRetValue);
                        this.WriteUInt16Ex(myTempECIndex, myTempRetValue);
                    }
                }

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }
        #endregion
    }
    #endregion
}
