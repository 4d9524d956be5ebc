/*
 * Reads and writes the fan-stop settings of an IT8791E embedded controller through its H2RAM
 * shared memory: the low and high temperature-limit flags, the temperature-monitor enable mask,
 * the monitor polling time, nine per-slot temperature parameters and the BIOS fan control mode.
 * The constructor accepts the chip only when its firmware reports main version 0 with sub version
 * 3 or 4. Only then does it set IsSupported and build the parameter offset list. Each public
 * accessor either repeats the base class mutex, enable, mount, access, unmount, disable and
 * release sequence, or delegates to an overload that does. The private Retrieve and Update helpers
 * assume memory is already mounted, and FanStopValueConverter translates between raw words and
 * lists.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.BIOS;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    public class ITH2RamSmartFanMultiCurveFanStop : ITH2RamSmartFanMultiCurveBase
    {
        /// <summary>
        /// Both flag fields are 9 bits wide, one bit per fan-stop parameter slot; the limit count
        /// also sets how many slot offsets InitSymbolSpaceOffsets builds.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT = 9;
        private const int EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT = 9;

        /// <summary>
        /// Each limit field takes two bytes: the low-limit flags use 224 and 225, the high-limit
        /// flags 226 and 227.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG            = 0xE0;                                                         /* 224 */
        private const int EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG           = EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG + 2;               /* 226 */

        /// <summary>
        /// Two-byte enable word at 228 and 229, followed by the one-byte polling time at 230.
        /// </summary>
        private const int EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE            = EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG + 2;              /* 228 */

        private const int EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME      = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE + 2;               /* 230 */

        /// <summary>
        /// Nine two-byte parameter slots start here and cover bytes 231 through 248.
        /// </summary>
        private const int EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE               = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME + 1;         /* 231 */

        /// <summary>
        /// 231 + 18 + 1 = 250, one byte past the end of the parameter slots; the UInt16 read here
        /// uses bytes 250 and 251, still inside the 255-byte window.
        /// </summary>
        private const int EC_SPACE_OFFSET_FAN_CONTROL_MODE                      = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE + (9 * 2) + 1;        /* 250 */

        /// <summary>
        /// Holds the nine slot offsets 231, 233, ..., 247. It is created only at the end of a
        /// successful constructor, so the temperature config methods test it in place of
        /// IsSupported.
        /// </summary>
        private List<Int32> m_fanStopParameterOffsets;

        /// <summary>
        /// Construction probes the hardware: RetrieveVersion takes the mutex and mounts shared
        /// memory before the instance is usable.
        /// </summary>
        public ITH2RamSmartFanMultiCurveFanStop(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
        {
            bool isSupportedChipModelList = false;

            Int32 mainVersion = 0;
            Int32 subVersion = 0;

            #region Check ChipModel
            // Any chip other than IT8791E leaves the constructor before a single field is set.
            if (chip == ChipModels.IT8791E)
            {
                isSupportedChipModelList = true;
            }
            else
            {
                isSupportedChipModelList = false;
            }

            if (isSupportedChipModelList == false)
            {
                return;
            }
            #endregion

            this.ECAddressMap.BaseAddress = baseAddress;

            this.ChipModel = chip;
            this.Version = version;

            // Cleared before probing, so every later early return leaves the instance unsupported.
            this.IsSupported = false;

            #region Default H2RAM Base Address  {<- H2RAMBaseAddressSignature}
            // The H2RAM address must be in place before RetrieveVersion, which mounts memory
            // through H2RAMBaseAddressSet.
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            #endregion

            this.RetrieveVersion(out mainVersion, out subVersion);

            // A failed version read reports 0 and 0, which passes this check but is then rejected
            // by the sub version switch below.
            if (mainVersion != 0)
            {
                return;
            }

            #region Check Supported FW List
            // Only firmware 0.3 and 0.4 are accepted; the chip flag variable is reused to hold the
            // result of this check.
            switch (subVersion)
            {
                case 0x03:
                case 0x04:
                    isSupportedChipModelList = true;
                    break;
                default:
                    isSupportedChipModelList = false;
                    break;
            }

            if (isSupportedChipModelList == false)
            {
                return;
            }
            #endregion

            this.MainVersion = mainVersion;
            this.SubVersion = subVersion;

            this.IsSupported = true;

            // Called last, so the offset list exists only for firmware that passed every check.
            this.InitSymbolSpaceOffsets();
        }

        /// <summary>
        /// Delegates the locked read to the mask overload, then expands each 9-bit mask into a list
        /// of nine booleans through FanStopValueConverter.
        /// </summary>
        public bool ReadLimitFlags(ref List<bool> pCurrentTemperatureLowLimitFlags, ref List<bool> pCurrentTemperatureHighLimitFlags)
        {
            bool isSuccess = false;

            UInt32 currentTemperatureLowLimitMask = 0x000;
            UInt32 currentTemperatureHighLimitMask = 0x000;

            if (pCurrentTemperatureHighLimitFlags == null)
            {
                return isSuccess;
            }

            // Emptied up front so that no stale entries remain when a later step returns false.
            if (pCurrentTemperatureHighLimitFlags.Count > 0)
            {
                pCurrentTemperatureHighLimitFlags.Clear();
            }

            // The mask overload does the IsSupported check and the locking, so this overload does
            // neither itself.
            isSuccess = this.ReadLimitFlags(out currentTemperatureLowLimitMask, out currentTemperatureHighLimitMask);

            if (isSuccess == false)
            {
                return isSuccess;
            }

            FanStopValueConverter.ToTemperatureLimitFlags(currentTemperatureLowLimitMask, EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT, ref pCurrentTemperatureLowLimitFlags);
            FanStopValueConverter.ToTemperatureLimitFlags(currentTemperatureHighLimitMask, EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT, ref pCurrentTemperatureHighLimitFlags);

            isSuccess = true;

            return isSuccess;
        }

        /// <summary>
        /// Takes the lock, mounts memory and returns both 9-bit masks from
        /// RetrieveTemperatureLimitMask. Both stay 0 when the chip is unsupported or any step
        /// fails.
        /// </summary>
        public bool ReadLimitFlags(out UInt32 pCurrentTemperatureLowLimitMask, out UInt32 pCurrentTemperatureHighLimitMask)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            pCurrentTemperatureLowLimitMask = 0x000;
            pCurrentTemperatureHighLimitMask = 0x000;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                // Shared memory must be enabled before it can be mounted; the finally block undoes
                // both steps in reverse order.
                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }


                // The result of the helper becomes the method's result, so a failed byte read
                // inside it reports false here.
                isSuccess = this.RetrieveTemperatureLimitMask(out pCurrentTemperatureLowLimitMask, out pCurrentTemperatureHighLimitMask);

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// The list is cleared before the support check, so callers see an empty list whenever
        /// false is returned early.
        /// </summary>
        public bool ReadEnableFlags(ref List<bool> pCurrentEnableFlags)
        {
            bool isSuccess = false;

            UInt32 currentEnableFlagsMask = 0x00;

            if (pCurrentEnableFlags == null)
            {
                return isSuccess;
            }

            if (pCurrentEnableFlags.Count > 0)
            {
                pCurrentEnableFlags.Clear();
            }

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            try
            {
                // All locking happens inside the mask overload; this method only converts the mask
                // it returns.
                isSuccess = this.ReadEnableFlags(out currentEnableFlagsMask);
                if (isSuccess == false)
                {
                    return isSuccess;
                }

                // The converter's return value is the final result, so a mask it cannot convert
                // reports false even though the hardware read succeeded.
                isSuccess = FanStopValueConverter.ToEnableFlags(this.ChipModel, currentEnableFlagsMask, EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT, ref pCurrentEnableFlags);
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Reads the enable word at 228 under the lock and rearranges it into a 9-bit mask; the
        /// mask stays 0 on any failure.
        /// </summary>
        public bool ReadEnableFlags(out UInt32 pCurrentEnableFlagsMask)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Int32 index = 0;

            UInt16 ec_uint16 = 0x00;

            bool isReadSuccess = false;

            pCurrentEnableFlagsMask = 0x00;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                index = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE;
                ec_uint16 = this.ReadUInt16Ex(index, out isReadSuccess);
                // A failed read returns false through the finally block, so memory is still
                // unmounted and the mutex released.
                if (isReadSuccess == false) { return isSuccess; }

                // Builds the 9-bit mask: bit 0 of the word becomes bit 8 and the word's high byte
                // becomes bits 0 to 7. For example, a word of 0xA501 gives 0x100 | 0xA5 = 0x1A5.
                pCurrentEnableFlagsMask = Convert.ToUInt16((ec_uint16 & 0x0001) << 8);
                pCurrentEnableFlagsMask = pCurrentEnableFlagsMask | Convert.ToUInt16((ec_uint16 & 0xFF00) >> 8);

                isSuccess = true;

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// Converts the flag list to a mask with FanStopValueConverter, then writes it through the
        /// mask overload; an empty list is refused before any conversion.
        /// </summary>
        public bool WriteEnableFlags(List<bool> newEnableFlags)
        {
            bool isSuccess = false;

            UInt32 newEnableFlagsMask = 0x00;

            if (newEnableFlags.Count == 0)
            {
                return isSuccess;
            }

            // The chip model goes to the converter together with the flags; if the conversion
            // fails, nothing is written.
            isSuccess = FanStopValueConverter.EnableFlagsToMask(this.ChipModel, newEnableFlags, out newEnableFlagsMask);

            if (isSuccess == false)
            {
                return isSuccess;
            }

            isSuccess = this.WriteEnableFlags(newEnableFlagsMask);

            return isSuccess;
        }

        /// <summary>
        /// Writes the given mask unchanged to the two-byte enable word at 228, under the same lock,
        /// enable and mount sequence as the readers.
        /// </summary>
        public bool WriteEnableFlags(UInt32 newEnableFlagsMask)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Int32 index = 0;

            Mutex mutex = null;
            bool isOwn = false;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                index = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE;
                // Convert.ToUInt16 throws OverflowException for a mask above 0xFFFF, and the catch
                // turns that into false.
                isSuccess = this.WriteUInt16Ex(index, Convert.ToUInt16(newEnableFlagsMask));

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// Reads the single polling-time byte at 230 and widens it to an Int32 in the range 0 to
        /// 255; the result stays 0 on failure.
        /// </summary>
        public bool ReadMonitorPollingTime(out Int32 pCurrentTemperatureMonitorPollingTime)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Int32 index = 0;
            Byte ec_uint8 = 0x00;

            bool isReadSuccess = false;

            pCurrentTemperatureMonitorPollingTime = 0;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                index = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME;
                ec_uint8 = this.ReadByteEx(index, out isReadSuccess);
                if (isReadSuccess == false) { return isSuccess; }

                pCurrentTemperatureMonitorPollingTime = Convert.ToInt32(ec_uint8);

                isSuccess = true;

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        public bool WriteMonitorPollingTime(Int32 newTemperatureMonitorPollingTime)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Int32 index = 0;
            Int32 checkedValue = 0;

            Mutex mutex = null;
            bool isOwn = false;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            // Clamps the value to 2..10 before taking the lock: 0 becomes 2, 15 becomes 10 and 7
            // stays 7, so Convert.ToByte below cannot overflow.
            if (newTemperatureMonitorPollingTime < 2)
            {
                checkedValue = 0x02;
            }
            else if (newTemperatureMonitorPollingTime > 0x0a)
            {
                checkedValue = 0x0a;
            }
            else
            {
                checkedValue = Convert.ToInt32(newTemperatureMonitorPollingTime);
            }

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                index = EC_SPACE_OFFSET_TEMPERATURE_MONITOR_POLLING_TIME;
                // Writes one byte at 230, so the neighbouring enable word and parameter slots are
                // not touched.
                isSuccess = this.WriteByteEx(index, Convert.ToByte(checkedValue));

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// All three lists are cleared before the offset check and then filled with one entry per
        /// slot, so index i of each list refers to parameter slot i.
        /// </summary>
        public bool ReadTemperatureConfigs(ref List<Int32> pCurrentMinimumValues, ref List<Int32> pCurrentDebounceValues, ref List<Int32> pCurrentTemperatureInputSelection)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            if (pCurrentMinimumValues == null)
            {
                return isSuccess;
            }

            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return isSuccess;
            }

            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return isSuccess;
            }

            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }

            // The offset list exists only for supported firmware, so this check takes the place of
            // the IsSupported check used elsewhere.
            if (this.m_fanStopParameterOffsets == null || this.m_fanStopParameterOffsets.Count == 0)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }


                // Memory is mounted at this point, which RetrieveTemperatureConfigs requires; it
                // clears the lists again before filling them.
                isSuccess = this.RetrieveTemperatureConfigs(ref pCurrentMinimumValues, ref pCurrentDebounceValues, ref pCurrentTemperatureInputSelection);
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// Writes all nine parameter slots in one locked pass. Each list entry i is packed with the
        /// entries at the same index in the other two lists.
        /// </summary>
        public bool WriteTemperatureConfigs(List<Int32> newMinimumValues, List<Int32> newDebounceValues, List<Int32> newTemperatureInputSelection)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            // An empty list in any of the three is refused before the mutex is taken.
            if (newMinimumValues.Count == 0 || newDebounceValues.Count == 0 || newTemperatureInputSelection.Count == 0)
            {
                return isSuccess;
            }

            // The three lists must be the same length, so each slot gets a full minimum, debounce
            // and input-selection triple.
            if (newMinimumValues.Count != newDebounceValues.Count || newMinimumValues.Count != newTemperatureInputSelection.Count)
            {
                return isSuccess;
            }

            if (this.m_fanStopParameterOffsets == null || this.m_fanStopParameterOffsets.Count == 0)
            {
                return isSuccess;
            }

            // The count must match the number of slots, which is nine, so a partial update is
            // refused and no slot is written.
            if (newMinimumValues.Count != this.m_fanStopParameterOffsets.Count)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                // UpdateTemperatureConfigs repeats these count checks before it writes anything.
                isSuccess = this.UpdateTemperatureConfigs(newMinimumValues, newDebounceValues, newTemperatureInputSelection);
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }

        /// <summary>
        /// Reads the UInt16 at 250 under the lock and lets FanControlBiosValueConverter fill the
        /// cleared list with the decoded modes.
        /// </summary>
        public bool ReadBiosFanControlMode(ref List<Int32> pCurrentBiosFanControlModeList)
        {
            bool isSuccess = false;

            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Int32 index = 0;

            if (pCurrentBiosFanControlModeList == null)
            {
                return isSuccess;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            Mutex mutex = null;
            bool isOwn = false;

            try
            {
                #region Mutex Start
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return isSuccess;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return isSuccess;
                }

                bool temp = false;

                index = EC_SPACE_OFFSET_FAN_CONTROL_MODE;
                // The converter writes straight into the caller's list, which was emptied above.
                FanControlBiosValueConverter.ToFanControlMode(this.ReadUInt16Ex(index, out temp), ref pCurrentBiosFanControlModeList);

                isSuccess = true;

            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }

            return isSuccess;
        }
        /// <summary>
        /// Builds the nine slot offsets two bytes apart, starting at 231: 231, 233, ..., 247. The
        /// first iteration's branch gives the same value as the general formula, base + 0 * 2.
        /// </summary>
        private void InitSymbolSpaceOffsets()
        {
            Int32 checkedOffset = 0;

            if (this.m_fanStopParameterOffsets == null)
            {
                this.m_fanStopParameterOffsets = new List<int>();
            }

            // Clearing first keeps the list at exactly nine entries even if this method runs
            // again.
            if (this.m_fanStopParameterOffsets.Count > 0)
            {
                this.m_fanStopParameterOffsets.Clear();
            }

            for (int forLoop = 0; forLoop < EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT; forLoop++)
            {
                if (forLoop == 0)
                {
                    checkedOffset = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE;
                }
                else
                {
                    checkedOffset = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE + (forLoop * 2);
                }

                this.m_fanStopParameterOffsets.Add(checkedOffset);
            }
        }

        /// <summary>
        /// Assumes memory is mounted. Each limit field is read as two bytes: the first supplies bit
        /// 8 and the second supplies bits 0 to 7.
        /// </summary>
        private bool RetrieveTemperatureLimitMask(out UInt32 pCurrentTemperatureLowLimitMask, out UInt32 pCurrentTemperatureHighLimitMask)
        {
            bool isSuccess = false;

            Int32 index = 0;

            Byte ec_uint8_temperatureLimitFlagsMSB = 0x00;
            Byte ec_uint8_temperatureLimitFlagsLSB = 0x00;

            bool isReadSuccess = false;

            pCurrentTemperatureLowLimitMask = 0x000;
            pCurrentTemperatureHighLimitMask = 0x000;

            if (this.IsSupported == false)
            {
                return isSuccess;
            }

            try
            {
                // Both bytes must read successfully before either mask is set; a failure returns
                // false with the masks still 0.
                index = EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG;
                ec_uint8_temperatureLimitFlagsMSB = this.ReadByteEx(index, out isReadSuccess);
                if (isReadSuccess == false) { return isSuccess; }

                index = EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG + 1;
                ec_uint8_temperatureLimitFlagsLSB = this.ReadByteEx(index, out isReadSuccess);
                if (isReadSuccess == false) { return isSuccess; }

                pCurrentTemperatureLowLimitMask = Convert.ToUInt32(ec_uint8_temperatureLimitFlagsLSB);

                // Only bit 0 of the first byte is used, so the mask is at most 0x1FF. For example,
                // bytes 0x03 and 0x4C give 0x4C + 0x100 = 0x14C, while a first byte of 0x02 adds
                // nothing.
                if (ec_uint8_temperatureLimitFlagsMSB > 0)
                {
                    pCurrentTemperatureLowLimitMask += Convert.ToUInt32((ec_uint8_temperatureLimitFlagsMSB & 0x01) << 0x08);
                }

                // The high-limit field is decoded the same way from bytes 226 and 227.
                index = EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG;
                ec_uint8_temperatureLimitFlagsMSB = this.ReadByteEx(index, out isReadSuccess);
                if (isReadSuccess == false) { return isSuccess; }

                index = EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG + 1;
                ec_uint8_temperatureLimitFlagsLSB = this.ReadByteEx(index, out isReadSuccess);
                if (isReadSuccess == false) { return isSuccess; }

                pCurrentTemperatureHighLimitMask = Convert.ToUInt32(ec_uint8_temperatureLimitFlagsLSB);

                if (ec_uint8_temperatureLimitFlagsMSB > 0)
                {
                    pCurrentTemperatureHighLimitMask += Convert.ToUInt32((ec_uint8_temperatureLimitFlagsMSB & 0x01) << 0x08);
                }

                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Assumes memory is mounted. Reads each slot's word in offset order and splits it into
        /// minimum, debounce and input-selection values with FanStopValueConverter.
        /// </summary>
        private bool RetrieveTemperatureConfigs(ref List<Int32> pCurrentMinimumValues, ref List<Int32> pCurrentDebounceValues, ref List<Int32> pCurrentTemperatureInputSelection)
        {
            bool isSuccess = false;
            Int32 index = 0;

            UInt16 tempratureParameter = 0x0000;

            Int32 currentMinimumValue = 0;
            Int32 currentDebounceValue = 0;
            Int32 currentTemperatureInputSelection = 0;

            Int32 indexCount = 0;

            bool isReadSuccess = false;

            if (pCurrentMinimumValues == null)
            {
                return isSuccess;
            }

            if (pCurrentMinimumValues.Count > 0)
            {
                pCurrentMinimumValues.Clear();
            }

            if (pCurrentDebounceValues == null)
            {
                return isSuccess;
            }

            if (pCurrentDebounceValues.Count > 0)
            {
                pCurrentDebounceValues.Clear();
            }

            if (pCurrentTemperatureInputSelection == null)
            {
                return isSuccess;
            }

            if (pCurrentTemperatureInputSelection.Count > 0)
            {
                pCurrentTemperatureInputSelection.Clear();
            }

            if (this.m_fanStopParameterOffsets == null || this.m_fanStopParameterOffsets.Count == 0)
            {
                return isSuccess;
            }

            try
            {
                // Walks the slots in list order, 231 up to 247, which fixes the order of the
                // entries appended below.
                indexCount = this.m_fanStopParameterOffsets.Count;
                for (int forLoop = 0; forLoop < indexCount; forLoop++)
                {
                    index = this.m_fanStopParameterOffsets[forLoop];
                    tempratureParameter = this.ReadUInt16Ex(index, out isReadSuccess);

                    currentMinimumValue = 0;
                    currentDebounceValue = 0;
                    currentTemperatureInputSelection = 0;

                    // One 16-bit word holds all three values of a slot; the converter unpacks it.
                    FanStopValueConverter.ToTemperatureParameter(tempratureParameter, out currentMinimumValue, out currentDebounceValue, out currentTemperatureInputSelection);

                    pCurrentMinimumValues.Add(currentMinimumValue);
                    pCurrentDebounceValues.Add(currentDebounceValue);
                    pCurrentTemperatureInputSelection.Add(currentTemperatureInputSelection);
                }

                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Repeats the caller's count checks so the loop cannot index past the end of any list. It
        /// then packs each triple into one word and writes it to the matching slot, in slot order.
        /// </summary>
        private bool UpdateTemperatureConfigs(List<Int32> newMinimumValues, List<Int32> newDebounceValues, List<Int32> newTemperatureInputSelection)
        {
            bool isSuccess = false;
            Int32 index = 0;

            UInt16 tempratureParameter = 0x0000;

            Int32 indexCount = 0;

            if (newMinimumValues.Count == 0 || newDebounceValues.Count == 0 || newTemperatureInputSelection.Count == 0)
            {
                return isSuccess;
            }

            if (newMinimumValues.Count != newDebounceValues.Count || newMinimumValues.Count != newTemperatureInputSelection.Count)
            {
                return isSuccess;
            }

            if (this.m_fanStopParameterOffsets == null || this.m_fanStopParameterOffsets.Count == 0)
            {
                return isSuccess;
            }

            if (newMinimumValues.Count != this.m_fanStopParameterOffsets.Count)
            {
                return isSuccess;
            }

            try
            {
                indexCount = this.m_fanStopParameterOffsets.Count;
                for (int forLoop = 0; forLoop < indexCount; forLoop++)
                {
                    index = this.m_fanStopParameterOffsets[forLoop];

                    // Packs entry i of the three lists into the word for slot i, the reverse of
                    // ToTemperatureParameter in the reader.
                    FanStopValueConverter.TemperatureParameterToH2RAM(newMinimumValues[forLoop], newDebounceValues[forLoop], newTemperatureInputSelection[forLoop], out tempratureParameter);

                    this.WriteUInt16Ex(index, tempratureParameter);
                }

                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }
    }
}
