/*
 * Reads and writes a fan-control table that an embedded controller exposes through a host-mapped
 * memory window, and only for the IT8791E chip. The constructor builds the window address from the
 * H2RAM address bits and reads the version bytes at offsets 0 and 1. Only when they hold 0.1 does
 * it mark the object Supported and build the offset tables that the other methods index by sensor
 * or fan. Each public operation takes the named mutex when one is set, reserves and maps 255 bytes
 * of shared memory, does byte reads or writes through private helpers, and undoes all of this in
 * finally. Update fills the cached temperature and PWM lists that the two
 * Get...HardwareMonitorDatas methods copy out, and Get and Set translate between a fan's curve
 * block and SmartGuardianFanConfig plus FanExtraVectorConfig objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.NativeFunctions;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Supported gates most members: it turns true only after the chip and version checks pass, and
    /// the offset lists exist only on that path.
    /// </summary>
    internal class ITH2RamSmartFanMultiCurve : ITH2RamBase
    {
        private const Byte MAX_VOLTAGE_INPUTS = 9;
        private const Byte MAX_TEMPERATURE_INPUTS = 3;
        private const Byte MAX_FAN_TACHOMETER_INPUTS = 3;
        private const Byte MAX_FAN_CONTROL_REGISTER = 3;
        private const Int32 MAX_PWM_VALUE = 255;
        /// <summary>
        /// Length passed to MountShareMemory; every offset this class reads or writes lies inside
        /// these 255 bytes, the highest being 0x7B, the last extra-vector slope of the third fan
        /// block.
        /// </summary>
        private const Int32 MAX_EC_SPACE_BUFFER_SIZE = 255;

        /// <summary>
        /// Added to the address built from the H2RAM address bits to form H2RamBaseAddress; 2304 is
        /// 0x900.
        /// </summary>
        private const Int32 EC_SPACE_OFFSET_BASE = 2304;

        /// <summary>
        /// Version bytes read by RetrieveVersion4SmartFan; the constructor accepts only main 0 with
        /// sub 1.
        /// </summary>
        private const Int32 EC_SPACE_OFFSET_VER_MAIN = 0x0000;
        private const Int32 EC_SPACE_OFFSET_VER_SUB = 0x0001;
        /// <summary>
        /// Written only by UpdateFanCalibrationPwm: SetCalibrationPwm stores 1..255 here and
        /// ResetCalibrationPwm stores 0.
        /// </summary>
        private const Int32 EC_SPACE_OFFSET_DEBUG_DUTY = 0x0020;
        // SmartGuardian
        //      Bit[0]: 0 - Disable Smart Guardian Fan Control(optional, default is  0)
        //              1 - Enable Smart Guardian Fan Control (optional, default is  0)
        private const Int32 EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL = 0x0047;
        /// <summary>
        /// Anchors of the three per-fan curve blocks, 16 bytes apart; InitSymbolSpaceOffsets uses
        /// anchor +0x00..+0x0B, so fan 1 covers 0x50..0x5B, fan 2 0x60..0x6B and fan 3 0x70..0x7B.
        /// </summary>
        private const Int32 EC_SPACE_OFFSET_FAN1_CONTROL_BODY = 0x0050;
        private const Int32 EC_SPACE_OFFSET_FAN2_CONTROL_BODY = 0x0060;
        private const Int32 EC_SPACE_OFFSET_FAN3_CONTROL_BODY = 0x0070;

        /// <summary>
        /// Caches rebuilt by Update in channel order: TemperatureInputCount temperatures and
        /// FanControlRegisterCount PWM duties. The Get...HardwareMonitorDatas methods read only
        /// these lists.
        /// </summary>
        protected List<float> m_temperatures;
        protected List<int> m_pwmDutyValues;
        /// <summary>
        /// Byte offsets built by InitSymbolSpaceOffsets; the list index is the sensor or fan index
        /// passed to the Retrieve helpers, which return 0 for an index at or past the end of the
        /// list.
        /// </summary>
        protected List<int> m_temperatureSpaceOffsets;
        protected List<int> m_emulationTemperatureSpaceOffsets;
        protected List<int> m_pwmDutySpaceOffsets;
        /// <summary>
        /// One entry per fan control, index 0..2, holding the offsets of that fan's selection byte,
        /// limits, start PWM, slope and three extra-vector pairs.
        /// </summary>
        protected List<ITH2RamSmartGuardianFanConfigOffset> m_fanControlSpaceOffsets;


        /// <summary>
        /// The version argument is stored and later passed to the IT8790 object in
        /// EnableSoftwareOpertation; the table version is read from hardware separately.
        /// </summary>
        public ITH2RamSmartFanMultiCurve(ChipModels chip, UInt16 baseAddress, UInt16 h2ramAddressBits, Byte version)
        {
            Boolean isChipMatch = false;
            UInt32 address1 = 0;
            UInt32 address2 = 0;
            Int32 mVersion = 0;
            Int32 sVersion = 0;

            // Only IT8791E passes. Any other chip returns before any property is set, so Supported
            // keeps its default false and the offset lists stay null.
            switch (chip)
            {
                case ChipModels.IT8791E:
                    isChipMatch = true;
                    break;
                default:
                    isChipMatch = false;
                    break;
            }

            // Check CPU support or not
            if (isChipMatch == false)
            {
                return;
            }

            this.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            // The address and data registers sit at base+5 and base+6, so a base of 0x290 gives
            // 0x295 and 0x296; they are stored for use outside this class.
            this.AddressRegister = (UInt16)(baseAddress + 5);
            this.DataRegister = (UInt16)(baseAddress + 6);

            this.Supported = false;
            this.H2RamAddressBits = h2ramAddressBits;

            address1 = (UInt32)(h2ramAddressBits);
            // The address bits move to bit 16 and up under a fixed 0xFF top byte, then the table
            // offset is added. Bits 0x12 give 0xFF000000 | 0x00120000 = 0xFF120000, plus 0x900 =
            // 0xFF120900. Bits wider than 8 overlap the 0xFF byte, and the OR keeps both.
            address2 = (UInt32)0xFF000000 | (address1 << 16);
            address2 += (UInt32)EC_SPACE_OFFSET_BASE;
            this.H2RamBaseAddress = address2;
            this.H2RamPhysicalAddress = (UInt64)0x00;

            // Three fan controls, three temperature inputs and no voltage inputs are reported, and
            // the tachometer count follows the control count.
            this.FanControlRegisterCount = (Int32)MAX_FAN_CONTROL_REGISTER;
            this.ActualFanControlRegisterCount = (Int32)MAX_FAN_CONTROL_REGISTER;
            this.FanTachometerInputCount = this.ActualFanControlRegisterCount;
            this.TemperatureInputCount = MAX_TEMPERATURE_INPUTS;
            this.VoltageInputCount = 0;

            this.MaxPwmValue = MAX_PWM_VALUE;

            this.Supported = false;

            // RetrieveVersion maps the window itself, so the addresses above must be set first. A
            // failed setup, a failed read or an exception leaves both values 0, which the
            // sub-version check below rejects.
            this.RetrieveVersion(out mVersion, out sVersion);
            if (mVersion != 0) return;
            if (sVersion != 1) return;

            this.MainVersion = mVersion;
            this.SubVersion = sVersion;

            // Only a 0.1 table reaches this line. The offset lists are created only here; without
            // them the private helpers find null lists and return their defaults.
            this.Supported = true;

            this.InitSymbolSpaceOffsets();
        }

        /// <summary>
        /// MainVersion and SubVersion stay 0 unless the version check succeeds.
        /// </summary>
        public Int32 MainVersion { get; protected set; }
        public Int32 SubVersion { get; protected set; }
        public Int32 MaxPwmValue { get; protected set; }
        public Int32 FanControlRegisterCount { get; protected set; }
        public Int32 ActualFanControlRegisterCount { get; protected set; }
        public Int32 FanTachometerInputCount { get; protected set; }
        public Int32 VoltageInputCount { get; protected set; }
        public Int32 TemperatureInputCount { get; protected set; }
        public Int32 GpioCount { get; protected set; }
        public Single VoltageGain { get; protected set; }
        public Boolean Has16bitFanCounter { get; protected set; }

        /***************/
        /*  Functions  */
        /***************/

        public void Enable(Boolean bEnable)
        {
            // Writes the feature-control byte at 0x47 as a whole byte, 0x01 to enable or 0x00 to
            // disable. The method returns quietly when unsupported, when sharing or mapping fails,
            // or when the byte can't be read, and exceptions are rethrown after cleanup.
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Int32 memoryOffset = 0;
            Byte setValue = 0;
            Boolean isOperationSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    // With initiallyOwned set, the Mutex constructor grants ownership only when it
                    // creates the named mutex, which the out flag reports as true. When the mutex
                    // already exists, WaitOne blocks until this thread gets it, so either path
                    // owns it before ReleaseMutex in finally.
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                // The out flag from EnableShareMemory, not the return value, is what the finally
                // block tests when it decides whether to switch the reservation off.
                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                // Every byte access below happens between this mapping and the unmount in finally,
                // so an early return still unmaps.
                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                memoryOffset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;
                setValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
                if (!isOperationSuccess)
                {
                    return;
                }

                // Enabling from 0x01 writes 0x00, waits 10 ms, then writes 0x01, so every enable
                // call drives the byte through a 0-to-1 change. From any other value it writes
                // 0x01 directly.
                if (bEnable) // Enable Smartguardian
                {
                    if (setValue == 0x01)   // Toggle the controll bit
                    {
                        this.WriteByteEx(memoryOffset, 0x00);
                        Thread.Sleep(10);
                    }

                    this.WriteByteEx(memoryOffset, 0x01);
                }
                else // Disable Smartguardian
                {
                    // The byte is already 0, so nothing is written; the finally block still runs
                    // cleanup and the PWM mode switch.
                    if (setValue == 0x00)
                    {
                        return;
                    }

                    this.WriteByteEx(memoryOffset, 0x00);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns above, in
                // this order: release the share, unmap, release the mutex.
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }

                // Each call that got past the Supported check ends by switching fan control
                // channels 0, 1 and 2 to software PWM mode. This happens even when the feature
                // byte was not changed.
                this.EnableSoftwareOpertation(true);
            }
        }

        /// <summary>
        /// Returns true only when the feature byte reads exactly 0x01. Any other value, an
        /// unsupported chip, a failed setup or read, or an exception gives false.
        /// </summary>
        public Boolean IsEnable()
        {
            Boolean isEnable = false;
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Int32 memoryOffset = 0;
            Byte setValue = 0;
            Boolean isOperationSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return isEnable;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return isEnable;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return isEnable;
                }

                memoryOffset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;
                setValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
                if (!isOperationSuccess)
                {
                    return isEnable;
                }

                if (setValue == 0x01)
                {
                    isEnable = true;
                }
                else
                {
                    isEnable = false;
                }
            }
            catch
            {
                // Unlike Enable, exceptions are swallowed here and turned into false; finally
                // still releases the share, the mapping and the mutex.
                isEnable = false;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }

                // Reading the state also switches the three channels to software PWM mode, as
                // Enable does.
                this.EnableSoftwareOpertation(true);
            }

            return isEnable;
        }

        /// <summary>
        /// Fills pFanConfig and the extra-vector list for one fan. Once the null checks pass, the
        /// list is cleared first, so an early exit leaves an empty list and a config with only the
        /// fields read before the failure.
        /// </summary>
        public void Get(Int32 fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return;
            }

            // An index of 3, equal to FanControlRegisterCount, passes this check and is then
            // rejected against the offset list count, giving empty results. A negative index
            // reaches the list indexer, whose ArgumentOutOfRangeException is rethrown.
            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return;
            }

            if (pFanConfig == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                // The helper repeats the null and clear steps because it only needs the window to
                // be mapped, not these public checks.
                this.RetrieveSmartFanControlConfig(fanControlIndex, ref pFanConfig, ref pFanExtraVectorConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }

                this.EnableSoftwareOpertation(true);
            }
        }

        /// <summary>
        /// Writes one fan's curve and extra vectors and returns UpdateSmartFanControlConfig's
        /// result. It returns false when unsupported, when the index is above 3, or when the window
        /// can't be set up, and exceptions from the writes are rethrown after cleanup.
        /// </summary>
        public Boolean Set(Int32 fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            Boolean isModifySuccess = false;
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return isModifySuccess;
            }

            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return isModifySuccess;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return isModifySuccess;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return isModifySuccess;
                }

                isModifySuccess = this.UpdateSmartFanControlConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }

                this.EnableSoftwareOpertation(true);
            }

            return isModifySuccess;
        }

        /// <summary>
        /// Writes a fixed duty to the debug-duty byte at 0x20. Unlike Enable, Get and Set, it does
        /// not switch PWM mode afterwards.
        /// </summary>
        public void SetCalibrationPwm(Int32 dutyCycleValue)
        {
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Int32 tempValue = 0;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                tempValue = dutyCycleValue;
                // A request of 0 is raised to 1, so only ResetCalibrationPwm writes 0 to this
                // byte. Values below 0 or above 255 make Convert.ToByte in UpdateFanCalibrationPwm
                // throw OverflowException, which is rethrown.
                if (tempValue == 0)
                {
                    tempValue = 1;
                }

                this.UpdateFanCalibrationPwm(tempValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }
        }

        public void ResetCalibrationPwm()
        {
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            if (!this.Supported)
            {
                return;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                // Writes 0 to the debug-duty byte, a value SetCalibrationPwm never produces.
                this.UpdateFanCalibrationPwm(0);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Refreshes the temperature and PWM caches. Unlike the other public methods, it throws
        /// NotSupportedException on an unsupported chip instead of returning.
        /// </summary>
        public void Update()
        {
            if (!this.Supported)
            {
                throw new NotSupportedException();
            }

            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Single tempature = 0;
            Int32 pwmDuty = 0;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                // When sharing or mapping fails, the method returns before the caches are touched,
                // so they keep the previous pass.
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                // Temperature
                if (this.m_temperatures == null)
                {
                    this.m_temperatures = new List<Single>();
                }

                // The caches are cleared and refilled, not merged, so each holds only the latest
                // pass; a channel whose read fails adds 0.
                if (this.m_temperatures.Count > 0)
                {
                    this.m_temperatures.Clear();
                }

                // TemperatureInputCount is 3, so only offsets 0x02..0x04 of the nine-entry list
                // are read.
                for (Int32 temperatureChannelIndex = 0; temperatureChannelIndex < this.TemperatureInputCount; temperatureChannelIndex++)
                {
                    this.RetrieveTemperature(temperatureChannelIndex, out tempature);
                    this.m_temperatures.Add(tempature);
                }

                if (this.m_pwmDutyValues == null)
                {
                    this.m_pwmDutyValues = new List<Int32>();
                }

                if (this.m_pwmDutyValues.Count > 0)
                {
                    this.m_pwmDutyValues.Clear();
                }

                // Reads the three raw PWM duty bytes at 0x21..0x23, each in 0..255.
                for (Int32 fanControlIndex = 0; fanControlIndex < this.FanControlRegisterCount; fanControlIndex++)
                {
                    this.RetrievePwmDuty(fanControlIndex, out pwmDuty);
                    this.m_pwmDutyValues.Add(pwmDuty);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Copies the cached temperatures into the caller's list, replacing its contents, and reads
        /// no hardware, so Update must run first. With a null cache, an empty cache or a null list,
        /// the caller's list is left as it was.
        /// </summary>
        public void GetTemperatureHardwareMonitorDatas(ref List<Single> pHardwareMonitorDatas)
        {
            Single dataValue = 0;

            if (this.m_temperatures == null)
            {
                return;
            }

            if ((pHardwareMonitorDatas != null) && (this.m_temperatures.Count > 0))
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                foreach (Single temperature in this.m_temperatures)
                {
                    dataValue = (Single)temperature;
                    pHardwareMonitorDatas.Add(dataValue);
                }
            }
        }

        /// <summary>
        /// Copies the cached PWM duties as Single, so a duty of 128 becomes 128.0, replacing the
        /// caller's list. An empty cache or a null list leaves the caller's list unchanged.
        /// </summary>
        public void GetPwmDutyHardwareMonitorDatas(ref List<Single> pHardwareMonitorDatas)
        {
            Single dataValue = 0;

            if (this.m_temperatures == null)
            {
                return;
            }

            if ((pHardwareMonitorDatas != null) && (this.m_pwmDutyValues.Count > 0))
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                foreach (Int32 pwmDuty in this.m_pwmDutyValues)
                {
                    dataValue = (Single)pwmDuty;
                    pHardwareMonitorDatas.Add(dataValue);
                }
            }
        }

        public void GetTemperatureInputSelection(Int32 fanControlIndex, out Int32 pCurrentTemperatureInputSelection)
        {
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Int32 currentDeltaTemperature = 0;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            // 0x08 is returned when unsupported, when sharing or mapping fails, or on an
            // exception. After a successful setup the helper returns 0 when the selection byte is
            // 0 or unreadable, otherwise its low nibble, so 0x31 gives 1.
            pCurrentTemperatureInputSelection = 0x08;
            if (!this.Supported)
            {
                return;
            }

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                this.RetrieveDeltaTemperatureAndTemperatureInputSelection(fanControlIndex,
                                                                          out currentDeltaTemperature,
                                                                          out pCurrentTemperatureInputSelection);
            }
            catch
            {
                pCurrentTemperatureInputSelection = 0x08;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Replaces the low nibble of one fan's selection byte and turns exceptions into false.
        /// There is no Supported check here; when the offset lists were never built,
        /// UpdateTemperatureInputSelection returns false.
        /// </summary>
        public Boolean SetTemperatureInputSelection(Int32 fanControlIndex, Int32 newTemperatureInputSelection)
        {
            Boolean isUpdate = false;
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return isUpdate;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return isUpdate;
                }

                isUpdate = this.UpdateTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                isUpdate = false;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }

            return isUpdate;
        }

        /*****************/
        /*  Sub-routine  */
        /*****************/
        protected void InitSymbolSpaceOffsets()
        {
            // Rebuilds every offset list from scratch and empties the caches; the constructor
            // calls it once, after the version check.
            Int32 fanAnchorOffset = 0;

            this.m_temperatures = new List<Single>();
            this.m_pwmDutyValues = new List<Int32>();

            this.m_temperatureSpaceOffsets = new List<Int32>();
            // Nine temperature bytes at 0x02..0x0A; Update reads only the first
            // TemperatureInputCount entries.
            this.m_temperatureSpaceOffsets.Add((Int32)0x002);
            this.m_temperatureSpaceOffsets.Add((Int32)0x003);
            this.m_temperatureSpaceOffsets.Add((Int32)0x004);
            this.m_temperatureSpaceOffsets.Add((Int32)0x005);
            this.m_temperatureSpaceOffsets.Add((Int32)0x006);
            this.m_temperatureSpaceOffsets.Add((Int32)0x007);
            this.m_temperatureSpaceOffsets.Add((Int32)0x008);
            this.m_temperatureSpaceOffsets.Add((Int32)0x009);
            this.m_temperatureSpaceOffsets.Add((Int32)0x00A);

            // A second group of three byte offsets, 0x0B..0x0D, directly after the temperature
            // bytes.
            this.m_emulationTemperatureSpaceOffsets = new List<Int32>();
            this.m_emulationTemperatureSpaceOffsets.Add((Int32)0x00B);
            this.m_emulationTemperatureSpaceOffsets.Add((Int32)0x00C);
            this.m_emulationTemperatureSpaceOffsets.Add((Int32)0x00D);

            this.m_pwmDutySpaceOffsets = new List<Int32>();
            // PWM duty bytes for fan controls 0, 1 and 2, read by RetrievePwmDuty.
            this.m_pwmDutySpaceOffsets.Add((Int32)0x021);
            this.m_pwmDutySpaceOffsets.Add((Int32)0x022);
            this.m_pwmDutySpaceOffsets.Add((Int32)0x023);

            this.m_fanControlSpaceOffsets = new List<ITH2RamSmartGuardianFanConfigOffset>();
            // Each block is laid out as follows: +0 selection byte (low nibble input selection,
            // high nibble delta temperature), +1 off limit, +2 start limit, +3 full-speed limit,
            // +4 start PWM and +5 slope. Three extra vectors follow as start-limit and slope pairs
            // at +6/+7, +8/+9 and +0A/+0B. For fan index 1 the slope byte is 0x65 and the last
            // vector slope is 0x6B.
            for (Int32 controlRegIndex = 0; controlRegIndex < (Int32)MAX_FAN_CONTROL_REGISTER; controlRegIndex++)
            {
                switch (controlRegIndex)
                {
                    case 0:
                        fanAnchorOffset = EC_SPACE_OFFSET_FAN1_CONTROL_BODY;
                        break;
                    case 1:
                        fanAnchorOffset = EC_SPACE_OFFSET_FAN2_CONTROL_BODY;
                        break;
                    case 2:
                        fanAnchorOffset = EC_SPACE_OFFSET_FAN3_CONTROL_BODY;
                        break;
                    default:
                        fanAnchorOffset = 0x00;
                        break;
                }

                if (fanAnchorOffset == 0x00)
                {
                    return;
                }

                ITH2RamSmartGuardianFanConfigOffset configOffset1 = new ITH2RamSmartGuardianFanConfigOffset();
                configOffset1.TemperatureInputSelection = fanAnchorOffset + 0x00;
                configOffset1.TemperatureLimitValueOfFanOff = fanAnchorOffset + 0x01;
                configOffset1.TemperatureLimitValueOfFanStart = fanAnchorOffset + 0x02;
                configOffset1.TemperatureLimitValueOfFanFullSpeed = fanAnchorOffset + 0x03;
                configOffset1.StartPWM = fanAnchorOffset + 0x04;
                configOffset1.Slope = fanAnchorOffset + 0x05;

                // Index i of ExtraVectors pairs with index i of the FanExtraVectorConfig list in
                // Get and Set, and Get sums vector slopes in this order.
                configOffset1.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset
                    {
                        TemperatureLimitValueOfFanStart = fanAnchorOffset + 0x06,
                        Slop = fanAnchorOffset + 0x07,
                    }
                    );

                configOffset1.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset
                    {
                        TemperatureLimitValueOfFanStart = fanAnchorOffset + 0x08,
                        Slop = fanAnchorOffset + 0x09,
                    }
                    );

                configOffset1.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset
                    {
                        TemperatureLimitValueOfFanStart = fanAnchorOffset + 0x0A,
                        Slop = fanAnchorOffset + 0x0B,
                    }
                    );

                this.m_fanControlSpaceOffsets.Add(configOffset1);
            }
        }
        /// <summary>
        /// Builds a new IT8790 with this chip model, base address and version, and sets fan control
        /// channels 0, 1 and 2 to software PWM mode through it.
        /// </summary>
        protected void EnableSoftwareOpertation(Boolean bEnable)
        {
            IT8790 controllerObj = null;

            controllerObj = new IT8790(this.ChipModel, this.BaseAddress, this.Version);
            if (controllerObj == null)
            {
                return;
            }

            controllerObj.SetFanControlPWMModeOperationSelection(0, FanControlPWMModeOperationSelection.Software);
            controllerObj.SetFanControlPWMModeOperationSelection(1, FanControlPWMModeOperationSelection.Software);
            controllerObj.SetFanControlPWMModeOperationSelection(2, FanControlPWMModeOperationSelection.Software);
        }

        /// <summary>
        /// The version read needs the window mapped, so this method does its own mutex, share and
        /// map setup and cleanup. Any failure or exception leaves both outputs 0, and unlike the
        /// public methods it does not touch PWM mode.
        /// </summary>
        private void RetrieveVersion(out Int32 pMainVersion, out Int32 pSubVerxion)
        {
            Boolean isMapped = false;
            Boolean isReserveSuccess = false;
            Boolean isShareSuccess = false;
            Boolean isNotNew = false;
            Mutex mutexObj = null;

            pMainVersion = 0;
            pSubVerxion = 0;

            try
            {
                // Process in the mutual exclusive area
                if (!(String.IsNullOrEmpty(this.MutexName) && String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(true, this.MutexName, out isNotNew);
                    if (!isNotNew)
                    {
                        mutexObj.WaitOne();
                    }
                }

                isReserveSuccess = this.EnableShareMemory(true, out isShareSuccess);
                if (!isReserveSuccess)
                {
                    return;
                }

                isMapped = this.MountShareMemory((UInt32)MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMapped)
                {
                    return;
                }

                this.RetrieveVersion4SmartFan(out pMainVersion, out pSubVerxion);
            }
            catch
            {
                pMainVersion = 0;
                pSubVerxion = 0;
            }
            finally
            {
                if (!isShareSuccess)
                {
                    this.EnableShareMemory(false);
                }

                if (isMapped)
                {
                    this.UnmountShareMemory();
                }

                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the main byte, then the sub byte. If either read fails, both outputs stay 0, even
        /// when the main byte was read.
        /// </summary>
        private void RetrieveVersion4SmartFan(out Int32 pMainVersion, out Int32 pSubVerxion)
        {
            Int32 memoryOffset = 0;
            Byte mainVersion = 0;
            Byte subVerxion = 0;
            Boolean isOperationSuccess = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            memoryOffset = EC_SPACE_OFFSET_VER_MAIN;
            mainVersion = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            memoryOffset = EC_SPACE_OFFSET_VER_SUB;
            subVerxion = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            pMainVersion = (Int32)mainVersion;
            pSubVerxion = (Int32)subVerxion;
        }

        /// <summary>
        /// Returns the raw byte as a Single with no scaling, so 45 becomes 45.0. A null list, an
        /// index past the list or a failed read gives 0.
        /// </summary>
        private void RetrieveTemperature(Int32 sensorlIndex, out Single currentTemperature)
        {
            Int32 memoryOffset = 0;
            Byte temperature = 0;
            Boolean isOperationSuccess = false;

            currentTemperature = 0;

            if (this.m_temperatureSpaceOffsets == null)
            {
                return;
            }

            if (sensorlIndex >= this.m_temperatureSpaceOffsets.Count)
            {
                return;
            }

            memoryOffset = this.m_temperatureSpaceOffsets[sensorlIndex];
            temperature = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            currentTemperature = (Single)temperature;
        }

        /// <summary>
        /// Returns the raw duty byte, 0..255. A null list, an index past the list or a failed read
        /// gives 0.
        /// </summary>
        private void RetrievePwmDuty(Int32 fanControllIndex, out Int32 pCurrentpwmDuty)
        {
            Int32 memoryOffset = 0;
            Byte pwmDuty = 0;
            Boolean isOperationSuccess = false;

            pCurrentpwmDuty = 0;

            if (this.m_pwmDutySpaceOffsets == null)
            {
                return;
            }

            if (fanControllIndex >= this.m_pwmDutySpaceOffsets.Count)
            {
                return;
            }

            memoryOffset = this.m_pwmDutySpaceOffsets[fanControllIndex];
            pwmDuty = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            pCurrentpwmDuty = (Int32)pwmDuty;
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException outside 0..255, so when it returns, the byte
        /// written equals dutyCycleValue.
        /// </summary>
        private void UpdateFanCalibrationPwm(Int32 dutyCycleValue)
        {
            Int32 memoryOffset = 0;
            Byte newValue = 255;

            newValue = Convert.ToByte(dutyCycleValue);
            if (newValue > MAX_PWM_VALUE)
            {
                newValue = MAX_PWM_VALUE;
            }

            memoryOffset = EC_SPACE_OFFSET_DEBUG_DUTY;
            this.WriteByteEx(memoryOffset, newValue);
        }

        /// <summary>
        /// Reads one fan block into pFanConfig, then builds one FanExtraVectorConfig per extra
        /// vector. Each vector's slope is the cumulative sum of the main slope and the preceding
        /// vector offsets, converted back to a physical slope.
        /// </summary>
        private void RetrieveSmartFanControlConfig(Int32 fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffsetObj = null;
            Int32 memoryOffset = 0;
            Byte regValue = 0;
            Boolean isOperationSuccess = false;

            Int32 regSlope = 0;
            Int32 currentDeltaTemperature = 0;
            Int32 currentTemperatureInputSelection = 0;
            List<Int32> extraVectorSlopes = null;

            if (pFanConfig == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            if ((this.m_fanControlSpaceOffsets == null) || (this.m_fanControlSpaceOffsets.Count == 0))
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return;
            }

            fanControlSpaceOffsetObj = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (fanControlSpaceOffsetObj == null)
            {
                return;
            }

            // Get current DeltaT and Temperature input
            this.RetrieveDeltaTemperatureAndTemperatureInputSelection(fanControlIndex,
                                                                      out currentDeltaTemperature,
                                                                      out currentTemperatureInputSelection);
            // DeltaTemperature comes from the high nibble of the selection byte and is read before
            // the limits; a zero or unreadable byte gives 0.
            pFanConfig.DeltaTemperature = Convert.ToByte(currentDeltaTemperature);

            // Get TemperatureLimitValueOfFanOff
            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanOff;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }
            // The limits and start PWM are copied as raw bytes. A failed read stops here, leaving
            // the later fields unchanged and the list empty.
            pFanConfig.TemperatureLimitValueOfFanOff = regValue;

            // Get TemperatureLimitValueOfFanStart
            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanStart;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }
            pFanConfig.TemperatureLimitValueOfFanStart = regValue;

            // Get TemperatureLimitValueOfFanFullSpeed
            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanFullSpeed;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }
            pFanConfig.TemperatureLimitValueOfFanFullSpeed = regValue;

            // Get StartPWM
            memoryOffset = fanControlSpaceOffsetObj.StartPWM;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }
            pFanConfig.StartPWM = regValue;

            // Get slope
            memoryOffset = fanControlSpaceOffsetObj.Slope;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            // The main slope byte is converted twice: to a physical slope for the config, and to a
            // register-scale integer that is the base of the vector sums below.
            pFanConfig.Slope = ITEConverter.SlopePwm2Slope(regValue);
            regSlope = ITEConverter.ToSlopeRegisterValue(regValue);

            /////////////////
            // Extra Vector
            /////////////////
            if (fanControlSpaceOffsetObj.ExtraVectors.Count == 0)
            {
                return;
            }

            // The first pass collects the raw slope byte of every vector so that the second pass
            // can sum earlier vectors. Read success is not checked in either pass.
            extraVectorSlopes = new List<Int32>();
            for (Int32 extraRegIndex = 0; extraRegIndex < fanControlSpaceOffsetObj.ExtraVectors.Count; extraRegIndex++)
            {
                ITH2RamFanExtraVectorOffset extraVectorOffsetObj = null;

                extraVectorOffsetObj = fanControlSpaceOffsetObj.ExtraVectors[extraRegIndex];
                if (extraVectorOffsetObj != null)
                {
                    memoryOffset = extraVectorOffsetObj.Slop;
                    regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
                    extraVectorSlopes.Add((Int32)regValue);
                }
            }
            if (extraVectorSlopes.Count == 0)
            {
                return;
            }
            // Both guards end without vectors, leaving the list empty while the main config stays
            // filled.
            if (extraVectorSlopes.Count != fanControlSpaceOffsetObj.ExtraVectors.Count)
            {
                return;
            }

            for (Int32 extraRegIndex = 0; extraRegIndex < fanControlSpaceOffsetObj.ExtraVectors.Count; extraRegIndex++)
            {
                ITH2RamFanExtraVectorOffset extraVectorOffsetObj = null;
                FanExtraVectorConfig extraVectorConfigObj = new FanExtraVectorConfig();

                extraVectorOffsetObj = fanControlSpaceOffsetObj.ExtraVectors[extraRegIndex];
                if (extraVectorOffsetObj == null)
                {
                    return;
                }

                // Get TemperatureLimitValueOfFanStart
                memoryOffset = extraVectorOffsetObj.TemperatureLimitValueOfFanStart;
                regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
                extraVectorConfigObj.StartLimit = (Int32)regValue;

                // Get slope
                memoryOffset = extraVectorOffsetObj.Slop;
                regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
                extraVectorConfigObj.Slope = (Single)regValue;
                // Slope is reset to 0.0f, so a vector keeps slope 0 unless the running sum below
                // is positive.
                extraVectorConfigObj.Slope = 0.0f;

                // Convert to Physical Speed/Tempaerlue 
                // That is required for Get function
                Int32 calculatSlope = 0;
                // Vector i gets the main register slope plus the converted offsets of vectors 0..i
                // whose byte is nonzero, so each vector builds on the ones before it. With base 20
                // and offsets 5, none and -3, the sums are 25, 25 and 22.
                if (extraRegIndex == 0)
                {
                    if (extraVectorSlopes[extraRegIndex] != 0)
                    {
                        calculatSlope = regSlope + SlopeRegisterConverter.ToSlope4ExtraVector(Convert.ToByte(extraVectorSlopes[extraRegIndex]));
                    }
                    else
                    {
                        calculatSlope = regSlope;
                    }
                }
                else
                {
                    calculatSlope = regSlope;
                    for (Int32 regIndex = 0; regIndex <= extraRegIndex; regIndex++)
                    {
                        if (extraVectorSlopes[regIndex] != 0)
                        {
                            calculatSlope += SlopeRegisterConverter.ToSlope4ExtraVector(Convert.ToByte(extraVectorSlopes[regIndex]));
                        }
                    }
                }

                // Sums above 127 are capped at 127 before conversion, which also keeps
                // Convert.ToByte in range. A sum of 0 or less leaves Slope at 0.
                if (calculatSlope > 0)
                {
                    if (calculatSlope > 127)
                    {
                        calculatSlope = 127;
                    }
                    extraVectorConfigObj.Slope = ITEConverter.SlopePwm2Slope(Convert.ToByte(calculatSlope));
                }
                // StartLimit stays the raw byte, and vectors are appended in block order.
                pFanExtraVectorConfigs.Add(extraVectorConfigObj);
            }
        }

        /// <summary>
        /// Writes the main curve first, then the extra vectors. Returns true only when all vectors
        /// are written or the caller passed none, and a false result can still follow writes
        /// already made.
        /// </summary>
        private Boolean UpdateSmartFanControlConfig(Int32 fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            Boolean isFinished = false;
            ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffsetObj = null;
            Int32 memoryOffset = 0;
            Byte regValue = 0;

            Int32 extraVectorCount = 0;
            Boolean newFanSign = true;
            Int32 newFanSlope = 0;
            Int32 absValue = 0;
            Int32 regSlope = 0;
            List<Int32> slopRegisters = null;

            if ((this.m_fanControlSpaceOffsets == null) || (this.m_fanControlSpaceOffsets.Count == 0))
            {
                return isFinished;
            }

            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return isFinished;
            }

            fanControlSpaceOffsetObj = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (fanControlSpaceOffsetObj == null)
            {
                return isFinished;
            }

            // The delta temperature goes into the high nibble of the selection byte, keeping the
            // input selection, and its result is not checked.
            this.UpdateDeltaTemperature(fanControlIndex, fanConfig.DeltaTemperature);

            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanOff;
            regValue = fanConfig.TemperatureLimitValueOfFanOff;
            this.WriteByteEx(memoryOffset, regValue);

            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanStart;
            regValue = fanConfig.TemperatureLimitValueOfFanStart;
            this.WriteByteEx(memoryOffset, regValue);

            memoryOffset = fanControlSpaceOffsetObj.TemperatureLimitValueOfFanFullSpeed;
            regValue = fanConfig.TemperatureLimitValueOfFanFullSpeed;
            this.WriteByteEx(memoryOffset, regValue);

            memoryOffset = fanControlSpaceOffsetObj.StartPWM;
            regValue = fanConfig.StartPWM;
            this.WriteByteEx(memoryOffset, regValue);

            memoryOffset = fanControlSpaceOffsetObj.Slope;
            // The physical slope is converted back to a register byte with the same converter that
            // Get reverses with SlopePwm2Slope.
            regValue = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
            this.WriteByteEx(memoryOffset, regValue);

            /////////////////
            // Extra Vector
            /////////////////
            if (fanControlSpaceOffsetObj.ExtraVectors.Count == 0)
            {
                return isFinished;
            }

            // An empty vector list counts as success with only the main curve written. A vector
            // count other than three returns false after the main curve has already been written.
            if (fanExtraVectorConfigs.Count == 0)
            {
                isFinished = true;
                return isFinished;
            }

            if (fanControlSpaceOffsetObj.ExtraVectors.Count != fanExtraVectorConfigs.Count)
            {
                return isFinished;
            }

            extraVectorCount = fanExtraVectorConfigs.Count;

            // The same main slope register value is recomputed and given to
            // SlopeRegisterConverter.To, which fills slopRegisters with one signed value per
            // vector. An empty result returns false with no vector bytes written.
            regSlope = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
            slopRegisters = new List<int>();
            SlopeRegisterConverter.To(regSlope, fanExtraVectorConfigs, ref slopRegisters);
            if (slopRegisters.Count == 0)
            {
                return isFinished;
            }

            for (Int32 regIndex = 0; regIndex < extraVectorCount; regIndex++)
            {
                memoryOffset = fanControlSpaceOffsetObj.ExtraVectors[regIndex].TemperatureLimitValueOfFanStart;
                // StartLimit must fit in a byte; otherwise Convert.ToByte throws OverflowException
                // after any earlier vectors have been written.
                regValue = Convert.ToByte(fanExtraVectorConfigs[regIndex].StartLimit);
                this.WriteByteEx(memoryOffset, regValue);

                newFanSlope = slopRegisters[regIndex];
                // Each signed value is split into sign and magnitude for
                // ToRegisterValue4ExtraVector: -4 gives sign false and 4, and 0 gives sign true
                // and 0.
                if (newFanSlope < 0)
                {
                    newFanSign = false;
                    absValue = newFanSlope * -1;
                }
                else if (newFanSlope > 0)
                {
                    newFanSign = true;
                    absValue = newFanSlope;
                }
                else
                {
                    newFanSign = true;
                    absValue = 0;
                }

                regValue = SlopeRegisterConverter.ToRegisterValue4ExtraVector(newFanSign, absValue);

                memoryOffset = fanControlSpaceOffsetObj.ExtraVectors[regIndex].Slop;
                this.WriteByteEx(memoryOffset, regValue);
            }

            isFinished = true;
            return isFinished;
        }

        /// <summary>
        /// Splits the selection byte into its two nibbles, so 0x31 gives selection 1 and delta 3. A
        /// zero or unreadable byte, a bad index or missing lists leave both outputs 0.
        /// </summary>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(Int32 fanControlIndex, out Int32 pCurrentDeltaTemperature, out Int32 pCurrentTemperatureInputSelection)
        {
            ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffsetObj = null;
            Int32 memoryOffset = 0;
            Byte regValue = 0;
            Boolean isOperationSuccess = false;

            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;

            if ((this.m_fanControlSpaceOffsets == null) || (this.m_fanControlSpaceOffsets.Count == 0))
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return;
            }

            fanControlSpaceOffsetObj = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (fanControlSpaceOffsetObj == null)
            {
                return;
            }

            // Get current DeltaT and Temperature input
            memoryOffset = fanControlSpaceOffsetObj.TemperatureInputSelection;
            regValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            if (!isOperationSuccess)
            {
                return;
            }

            if (regValue == 0x00)
            {
                return;
            }

            pCurrentTemperatureInputSelection = regValue & 0x0F;
            pCurrentDeltaTemperature = (regValue >> 4) & 0x0F;
        }

        /// <summary>
        /// Keeps the low nibble and replaces the high one: 0x32 with delta 5 becomes 0x52, while a
        /// delta of 0 or less writes 0x02 and clears the old delta. Only the low four bits are
        /// used, so 18 is written as 2. Read success is not checked, and the method returns true
        /// once the write is issued.
        /// </summary>
        private Boolean UpdateDeltaTemperature(Int32 fanControlIndex, Int32 newDeltaTemperature)
        {
            Boolean isFinished = false;
            ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffsetObj = null;
            Int32 memoryOffset = 0;
            Byte regValue = 0;
            Byte orignalValue = 0;
            Byte tempValue = 0;
            Boolean isOperationSuccess = false;

            if ((this.m_fanControlSpaceOffsets == null) || (this.m_fanControlSpaceOffsets.Count == 0))
            {
                return isFinished;
            }

            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return isFinished;
            }

            fanControlSpaceOffsetObj = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (fanControlSpaceOffsetObj == null)
            {
                return isFinished;
            }

            memoryOffset = fanControlSpaceOffsetObj.TemperatureInputSelection;
            tempValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            tempValue = Convert.ToByte(tempValue & 0x0F);

            orignalValue = tempValue;
            if (newDeltaTemperature > 0)
            {
                orignalValue = Convert.ToByte(((newDeltaTemperature & 0x0F) << 4) | tempValue);
            }

            this.WriteByteEx(memoryOffset, orignalValue);

            isFinished = true;
            return isFinished;
        }

        /// <summary>
        /// Keeps the high nibble and replaces the low one: 0x32 with selection 1 becomes 0x31,
        /// while a selection of 0 or less writes 0x30. Only the low four bits are used, so 0x12 is
        /// written as 2. Read success is not checked, and the method returns true once the write is
        /// issued.
        /// </summary>
        private Boolean UpdateTemperatureInputSelection(Int32 fanControlIndex, Int32 newTemperatureInputSelection)
        {
            Boolean isFinished = false;
            ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffsetObj = null;
            Int32 memoryOffset = 0;
            Byte regValue = 0;
            Byte orignalValue = 0;
            Byte tempValue = 0;
            Boolean isOperationSuccess = false;

            if ((this.m_fanControlSpaceOffsets == null) || (this.m_fanControlSpaceOffsets.Count == 0))
            {
                return isFinished;
            }

            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return isFinished;
            }

            fanControlSpaceOffsetObj = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (fanControlSpaceOffsetObj == null)
            {
                return isFinished;
            }

            memoryOffset = fanControlSpaceOffsetObj.TemperatureInputSelection;
            tempValue = this.ReadByteEx(memoryOffset, out isOperationSuccess);
            tempValue = Convert.ToByte(tempValue & 0xF0);

            orignalValue = tempValue;
            if (newTemperatureInputSelection > 0)
            {
                orignalValue = Convert.ToByte(tempValue | (newTemperatureInputSelection & 0x0F));
            }

            this.WriteByteEx(memoryOffset, orignalValue);

            isFinished = true;
            return isFinished;
        }
    }
}
