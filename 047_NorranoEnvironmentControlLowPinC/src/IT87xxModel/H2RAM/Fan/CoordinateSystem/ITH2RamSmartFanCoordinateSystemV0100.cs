/*
 * Drives the smart-fan feature of an IT8795E embedded controller through a mapped shared-memory
 * window. Only when the content version reads 1.0 does it mark itself supported and build its
 * offset tables. Public hardware calls share one sequence: wait on the named mutex, mount the
 * shared memory, read or write bytes at table offsets, then unmount, release the mutex and, for
 * most calls, switch the three PWM channels back to software operation. Update caches sensor
 * readings that GetHardwareMonitor later copies out. Each fan curve is a main set of limits plus
 * nine extra vectors.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    /// <summary>
    /// Version 1.0 layout of the smart-fan area. Only the constructor decides IsSupported. When it
    /// is false, every public method that touches hardware returns a default or false, except
    /// Update, which throws.
    /// </summary>
    public class ITH2RamSmartFanCoordinateSystemV0100 : ITH2RamSmartFanCoordinateSystemBase
    {
        #region const

        /// <summary>
        /// Feature control byte. Enable writes 0 or 1 here, and IsEnable treats only 1 as on.
        /// </summary>
        protected const int EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL = 0x47;

        /// <summary>
        /// Start offsets of the three per-fan control blocks, 0x30 bytes apart. Within a block, +0
        /// holds the temperature-input byte, +1 to +4 hold the off, start and full-speed limits and
        /// the start PWM, and the slope is read as a 16-bit value at +5. Nine four-byte extra
        /// vectors begin at +7.
        /// </summary>
        protected const int EC_SPACE_OFFSET_FAN1_CONTROL_BODY = 0x50;
        protected const int EC_SPACE_OFFSET_FAN2_CONTROL_BODY = 0x80;
        protected const int EC_SPACE_OFFSET_FAN3_CONTROL_BODY = 0xB0;

        /// <summary>
        /// GPU temperature slots. SetGPUTemperature writes list entries 0 and 1 here, so at most
        /// two GPU values are accepted.
        /// </summary>
        protected const int EC_SPACE_OFFSET_GPU_TEMPERATURE1 = 0x14;
        protected const int EC_SPACE_OFFSET_GPU_TEMPERATURE2 = 0x15;

        #endregion
        #region member

        /// <summary>
        /// Filled by Update through RefreshHardwareMonitor and read only by GetHardwareMonitor. It
        /// stays null until the first Update that mounts successfully, so earlier
        /// GetHardwareMonitor calls return an empty list.
        /// </summary>
        protected ITEHardwareMonitorContainer m_hardwareMonitorContainer = null;
        /// <summary>
        /// This and the following offset tables are built only by InitSymbolSpaceOffsets. The
        /// constructor calls it only after the version check passes, so on an unsupported instance
        /// these stay null.
        /// </summary>
        protected ITEHardwareMonitorSpaceOffset m_hardwareMonitorSpaceOffset = null;
        /// <summary>
        /// The FanPwm entries of this table are the slots SetCalibrationPwm writes its duty into,
        /// one per fan index.
        /// </summary>
        protected ITEEmulationSpaceOffset m_emulationSpaceOffset = null;
        /// <summary>
        /// One offset set per fan control block, indexed by fan control index 0 to 2;
        /// RetrieveFanConfigOffset and the nibble helpers look entries up here.
        /// </summary>
        protected List<ITH2RamSmartGuardianFanConfigOffsetV0100> m_fanControlSpaceOffsets = null;
        protected ITESensorExternalSpaceOffset m_gpuTemperatureSpaceOffsets = null;

        #endregion

        #region constructor

        /// <summary>
        /// An instance made this way reports unsupported and has no offset tables. Update throws on
        /// it, and the other hardware calls return defaults.
        /// </summary>
        public ITH2RamSmartFanCoordinateSystemV0100()
        {
            this.IsSupported = false;
        }
        public ITH2RamSmartFanCoordinateSystemV0100(ChipModels chip, UInt16 baseAddress, uint h2ramAddressBits, byte version)
        {
            // Reused: it first holds the chip check result and later the version check result.
            bool bChipModel = false;
            int mainVersion = 0;
            int subVersion = 0;
            IT879x2H2RAMBaseAddressRegisterValue registerValue = null;

            #region check chip models support
            bChipModel = false;

            // IT8795E is the only accepted chip. Any other chip returns below before the address
            // map, counts or offset tables are set by this constructor.
            if (ChipModels.IT8795E == chip)
            {
                bChipModel = true;
            }

            if (!bChipModel)
            {
                return;
            }
            #endregion

            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            this.IsSupported = false;

            // The register value receives the chip model only when it is the IT879x2 kind. It then
            // receives the raw address bits and the fan function offset. The physical memory map
            // is reset before anything is mounted.
            registerValue = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (registerValue != null)
            {
                registerValue.ChipModel = chip;
            }
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // Three fan control registers and three temperature inputs. These counts bound the
            // loops in Update, SetCalibrationPwm and ResetCalibrationPwm, so only the first three
            // entries of the nine-entry temperature table and the six-entry PWM table are ever
            // read.
            this.FanControlRegisterCount = 3;
            this.ActualFanControlRegisterCount = 3;
            this.FanTachometerInputCount = this.ActualFanControlRegisterCount;
            this.TemperatureInputCount = 3;
            this.VoltageInputCount = 0;
            // 0xFF is the full-scale PWM duty, one byte wide.
            this.MaxPwmValue = 0xFF;
            this.IsSupported = false;

            #region check content version
            // RetrieveVersion runs after the H2RAM window is configured above. Its result is kept
            // as ContentVersion even when the version is rejected next.
            this.RetrieveVersion(out mainVersion, out subVersion);
            this.ContentVersion = new System.Version(mainVersion, subVersion);

            // Only main version 1 with sub version 0 passes. For example, 1.1 or 2.0 leave
            // IsSupported false and the offset tables null.
            bChipModel = this.CheckSupport2FeatureVersion(mainVersion, subVersion);
            if (!bChipModel)
            {
                return;
            }
            #endregion


            this.IsSupported = true;

            // The offset tables are built only on this path, after IsSupported became true.
            this.InitSymbolSpaceOffsets();
        }
        #endregion

        #region properties
        /// <summary>
        /// MaxPwmValue, the input counts and FanControlRegisterCount are fixed by the constructor.
        /// FanControlRegisterCount is the upper bound the per-fan public methods check against.
        /// </summary>
        public int MaxPwmValue { get; protected set; }
        public int FanControlRegisterCount { get; protected set; }
        public int ActualFanControlRegisterCount { get; protected set; }
        public int FanTachometerInputCount { get; protected set; }
        public int VoltageInputCount { get; protected set; }
        public int TemperatureInputCount { get; protected set; }
        public int GpioCount { get; protected set; }
        public float VoltageGain { get; protected set; }
        public bool Has16bitFanCounter { get; protected set; }
        #endregion
        #region function
        /// <summary>
        /// Turns the smart-fan feature on or off by writing the feature control byte under the
        /// mutex. It returns silently when unsupported, when mounting fails or when the current
        /// value cannot be read. Exceptions are rethrown only after the finally block has
        /// unmounted, released the mutex and reset the PWM channels.
        /// </summary>
        public void Enable(bool bEnable)
        {
            bool bMountShareMemory = false;
            int offset = 0;
            byte value = 0;
            bool bReadWriteSuccess = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                #region mutex

                // A mutex is opened whenever the name is non-empty; the first test alone already
                // accepts any such name. Because false & createNew is always false, WaitOne runs
                // whether or not this call created the mutex.
                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                // Every call site passes 0xFF to MountShareMemory. If mounting fails, the method
                // returns, and the finally block skips the unmount because bMountShareMemory is
                // still false.
                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return;
                }

                offset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;
                // The current value is read before writing, so both branches can base their
                // decision on it.
                value = this.ReadByteEx(offset, out bReadWriteSuccess);

                if (!bReadWriteSuccess)
                {
                    return;
                }

                if (bEnable)
                {
                    #region enable

                    // When the feature is already on, 0 is written first and left for 10 ms.
                    // Enabling therefore always produces a 0-to-1 change rather than rewriting 1.
                    if (value == 1)
                    {
                        this.WriteByteEx(offset, 0);
                        Thread.Sleep(10);
                    }
                    this.WriteByteEx(offset, 1);
                    #endregion
                }
                else
                {
                    #region disable

                    // Already off, so nothing is written. The finally block still unmounts,
                    // releases the mutex and resets the PWM channels.
                    if (value == 0)
                    {
                        return;
                    }
                    this.WriteByteEx(offset, 0);
                    #endregion
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                #region mutex

                // Cleanup unmounts before the mutex is released. The next holder of the mutex
                // therefore never finds this call's mapping still mounted.
                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    // ReleaseMutex pairs with the WaitOne above. Close then disposes this handle,
                    // and the next call opens a new one.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                // Runs on every exit from the try block, including its early returns. It sets all
                // three fan PWM channels to software operation, and it does so after the mutex has
                // already been released.
                this.EnableSoftwareOpertation(true);
                #endregion
            }
        }
        /// <summary>
        /// Reports whether the feature control byte reads exactly 1. A mount failure, a read
        /// failure or any exception gives false, because this catch swallows errors instead of
        /// rethrowing them.
        /// </summary>
        public bool IsEnable()
        {
            bool bMountShareMemory = false;
            int offset = 0;
            byte value = 0;
            bool bReadWriteSuccess = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            bool bResult = false;

            if (!this.IsSupported)
            {
                return bResult;
            }

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                offset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;
                value = this.ReadByteEx(offset, out bReadWriteSuccess);

                if (!bReadWriteSuccess)
                {
                    return bResult;
                }

                // Only the value 1 counts as enabled; values such as 2 or 0xFF read as disabled.
                bResult = (value == 1) ? true : false;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }

            return bResult;
        }
        /// <summary>
        /// Fills the caller's config object and vector list with one fan's stored curve. If either
        /// argument is null, nothing changes. The list is cleared before any hardware access, so
        /// any early return leaves it empty. Exceptions are rethrown after cleanup.
        /// </summary>
        public void Get(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            bool bMountShareMemory = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion


            if (!this.IsSupported)
            {
                return;
            }

            // An index equal to FanControlRegisterCount (3) passes this check.
            // RetrieveFanConfigOffset then finds no entry, so nothing is read.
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
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return;
                }

                // All reads happen while the window is mounted, and the results are written into
                // the caller's objects in place.
                RetrieveSmartFanControlConfig(fanControlIndex, ref pFanConfig, ref pFanExtraVectorConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }
        }
        /// <summary>
        /// Writes one fan's curve: the main limits first, then the nine extra vectors. It returns
        /// true only when both stages succeed. Exceptions, such as Convert.ToByte on an
        /// extra-vector value above 255, are caught and become false, possibly after some bytes
        /// have already been written.
        /// </summary>
        public bool Set(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            bool bResult = false;
            
            bool bMountShareMemory = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion


            if (!this.IsSupported)
            {
                return bResult;
            }

            // An index of 3 passes here too and is then rejected by RetrieveFanConfigOffset, so
            // the method returns false.
            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return bResult;
            }


            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                bResult = this.UpdateSmartFanControlConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }

            return bResult;
        }
        /// <summary>
        /// Refreshes the cache with three temperature inputs and, for each of the three fans, its
        /// PWM duty and 16-bit counter value. Unlike the other public calls, it throws
        /// NotSupportedException when unsupported, and it does not reset the PWM channels. If
        /// mounting fails, the cache keeps its previous contents, because it is cleared only after
        /// a successful mount.
        /// </summary>
        public void Update()
        {
            bool bMountShareMemory = false;
            int temperatureInCount = 0;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            if (!this.IsSupported)
            {
                throw new NotSupportedException();
            }

            // Both counts are read before locking; they do not change after construction.
            temperatureInCount = this.TemperatureInputCount;

            int fanControlCount = FanControlRegisterCount;

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return;
                }

                this.RefreshHardwareMonitor(true, fanControlCount, temperatureInCount);
            }
            catch
            {
                throw;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion
            }
        }
        /// <summary>
        /// Copies cached values from the last Update into the caller's list as floats, without
        /// touching hardware or the mutex. Temperature returns the temperature readings, Fan
        /// returns the 16-bit counter values, and Control returns the PWM duties. Any other sensor
        /// type leaves the list cleared. A null cache leaves the list empty.
        /// </summary>
        public void GetHardwareMonitor(SensorTypes targetSensorType, ref List<float> pHardwareMonitorDatas)
        {
            if (pHardwareMonitorDatas == null)
            {
                return;
            }

            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }

            if (m_hardwareMonitorContainer == null)
            {
                return;
            }

            switch (targetSensorType)
            {
                case SensorTypes.Temperature:
                    #region temperature
                    foreach (float temperature in m_hardwareMonitorContainer.Temperature)
                    {
                        pHardwareMonitorDatas.Add(temperature);
                    }
                    #endregion
                    break;
                case SensorTypes.Fan:
                    #region fan

                    // result is declared in this section, but all switch sections share one scope,
                    // so the Control section below reuses it.
                    float result;
                    foreach(int fanDuty in m_hardwareMonitorContainer.Fan)
                    {
                        result = fanDuty;
                        pHardwareMonitorDatas.Add(result);
                    }
                    #endregion
                    break;
                case SensorTypes.Control:
                    #region fanPwm

                    foreach (int fanSpeed in m_hardwareMonitorContainer.FanPwm)
                    {
                       result = fanSpeed;
                        pHardwareMonitorDatas.Add(result);
                    }
                    #endregion
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reads the low nibble of one fan's temperature-input byte and discards the delta
        /// temperature read alongside it. The output starts as NotAssigned, and an exception
        /// restores NotAssigned. A successful mount with a zero byte or a bad index yields 0 from
        /// the helper instead. No PWM reset follows.
        /// </summary>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            bool bMountShareMemory = false;
            int pCurrentDeltaTemperature = 0;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion


            pCurrentTemperatureInputSelection = (int)SmartGuardianTemperatureSource.NotAssigned;

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return;
                }

                // For example, an input byte of 0x23 yields selection 3 here.
                RetrieveDeltaTemperatureAndTemperatureInputSelection(fanControlIndex, out pCurrentDeltaTemperature, out pCurrentTemperatureInputSelection);
            }
            catch
            {
                pCurrentTemperatureInputSelection = (int)SmartGuardianTemperatureSource.NotAssigned;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion
            }
        }
        /// <summary>
        /// Replaces the low nibble of a fan's temperature-input byte and keeps the delta
        /// temperature in the high nibble. There is no IsSupported test. On an unsupported instance
        /// the offset list is null, so the helper returns false. Exceptions become false, and no
        /// PWM reset follows.
        /// </summary>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bResult = false;

            bool bMountShareMemory = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                bResult = this.UpdateTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion
            }
            return bResult;
        }
        /// <summary>
        /// Writes a fixed duty into one fan's emulation PWM slot: 0x0E, 0x0F or 0x10 for fans 0 to
        /// 2. Convert.ToByte throws OverflowException for a duty below 0 or above 255. The catch
        /// turns that into false before any write, though the mutex and mount were already taken.
        /// </summary>
        public virtual bool SetCalibrationPwm(int fanControlIndex, int dutyCycleValue)
        {
            bool bResult = false;

            bool bMountShareMemory = false;
            int offset = 0;
            byte value = 0;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            if (!this.IsSupported)
            {
                return bResult;
            }

            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return bResult;
            }

            // The offset is looked up before locking. When To returns -1, the method returns false
            // without touching the mutex.
            offset = this.m_emulationSpaceOffset.To(SensorTypes.Control, fanControlIndex);

            if (offset == -1)
            {
                return bResult;
            }

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                value = Convert.ToByte(dutyCycleValue);
                if (value > 0xFF)
                {
                    value = 0xFF;
                }

                this.WriteByteEx(offset, value);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }

            return bResult;
        }
        /// <summary>
        /// Applies the same duty to fans 0 to 2. Each fan goes through its own locked call, with
        /// its own mount and PWM reset. Every fan is attempted even after one fails, and the result
        /// is true only when all three succeed.
        /// </summary>
        public virtual bool SetCalibrationPwm(int dutyCycleValue)
        {
            bool bResult = false;
            
            if (!this.IsSupported)
            {
                return bResult;
            }

            bResult = true;

            for (int fanIndex = 0; fanIndex < this.FanControlRegisterCount; fanIndex++)
            {
                if (!this.SetCalibrationPwm(fanIndex, dutyCycleValue))
                {
                    if (bResult)
                    {
                        bResult = false;
                    }
                }
            }

            return bResult;
        }
        /// <summary>
        /// Writing duty 0 into the calibration slot is what resets it.
        /// </summary>
        public virtual bool ResetCalibrationPwm(int fanControlIndex)
        {
            return this.SetCalibrationPwm(fanControlIndex, 0);
        }
        /// <summary>
        /// Resets fans 0 to 2 one by one. Every fan is attempted, and the result is true only when
        /// all three resets succeed.
        /// </summary>
        public virtual bool ResetCalibrationPwm()
        {
            bool bResult = false;
            
            if (!this.IsSupported)
            {
                return bResult;
            }

            bResult = true;

            for (int fanIndex = 0; fanIndex < this.FanControlRegisterCount; fanIndex++)
            {
                if (!this.ResetCalibrationPwm(fanIndex))
                {
                    if (bResult)
                    {
                        bResult = false;
                    }
                }
            }

            return bResult;
        }
        /// <summary>
        /// Writes up to two GPU temperatures under one lock, with entry i going to slot i. A list
        /// longer than two is rejected before locking, because only the last index is checked. The
        /// result is true when at least one write succeeds. For example, [-5, 50] rejects the first
        /// and writes 50, so it returns true. A null list throws when Count is read, before the
        /// try.
        /// </summary>
        public bool SetGPUTemperature(List<int> newGPUTemperatures)
        {
            bool bResult = false;

            bool bMountShareMemory = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion

            int maxGPUIndex = 0;

            if (!this.IsSupported)
            {
                return bResult;
            }

            if (newGPUTemperatures.Count == 0)
            {
                return bResult;
            }

            maxGPUIndex = (newGPUTemperatures.Count - 1);

            if (!this.CheckSupport4gpuTemperature(maxGPUIndex))
            {
                return bResult;
            }

            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                // Every entry is tried; a failure in one slot does not stop the others.
                for (int gpuIndex = 0; gpuIndex < newGPUTemperatures.Count; gpuIndex++)
                {
                    if (this.UpdateGPUTemperature(gpuIndex, newGPUTemperatures[gpuIndex]))
                    {
                        bResult = true;
                    }
                }

            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }

            return bResult;
        }
        /// <summary>
        /// Writes one GPU temperature to slot 0 or 1 under the lock and returns
        /// UpdateGPUTemperature's result.
        /// </summary>
        public bool SetGPUTemperature(int gpuIndex, int newGPUTemperature)
        {
            bool bResult = false;

            bool bMountShareMemory = false;

            #region mutex
            bool createNew = false;
            Mutex mutex = null;
            #endregion


            if (!this.IsSupported)
            {
                return bResult;
            }

            if (!this.CheckSupport4gpuTemperature(gpuIndex))
            {
                return bResult;
            }


            try
            {
                #region mutex

                if (!string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out createNew);
                    if (!(false & createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                #endregion

                bMountShareMemory = this.MountShareMemory(0xFF);
                if (!bMountShareMemory)
                {
                    return bResult;
                }

                bResult = this.UpdateGPUTemperature(gpuIndex, newGPUTemperature);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region mutex

                if (bMountShareMemory)
                {
                    this.UnmountShareMemory();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }

                #endregion

                #region recovery hardware

                this.EnableSoftwareOpertation(true);
                #endregion
            }

            return bResult;
        }
        #endregion

        #region virtual function

        /// <summary>
        /// Builds all four offset tables. The constructor calls this only after the version check
        /// passed. Because it is virtual, a derived class can replace the layout.
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets()
        {
            this.InitSymbolSpaceOffsets4HardwareMonitor();
            this.InitSymbolSpaceOffsets4EmulationTemperatureAndFanDebugDuty();
            this.InitSymbolSpaceOffsets4FanControlArea();
            this.InitSymbolSpaceOffsets4gpuTemperature();

        }

        /// <summary>
        /// Monitor offsets in shared memory: nine single-byte temperature inputs and six PWM duty
        /// bytes, each read by index. This method adds no Fan offsets, so RetrieveFanSpeed depends
        /// on whatever To returns for SensorTypes.Fan on this table.
        /// </summary>
        protected void InitSymbolSpaceOffsets4HardwareMonitor()
        {
            if (m_hardwareMonitorSpaceOffset == null)
            {
                m_hardwareMonitorSpaceOffset = new ITEHardwareMonitorSpaceOffset();
            }
            m_hardwareMonitorSpaceOffset.Clear();
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x02);     //TMPIN1
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x03);     //TMPIN2
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x04);     //TMPIN3
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x05);     //TMPIN4
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x06);     //TMPIN5
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x07);     //TMPIN6
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x08);     //Temperature_TMPIN7
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x09);     //Temperature_TMPIN9
            m_hardwareMonitorSpaceOffset.Temperature.Add(0x0A);     //Temperature_TMPIN10

            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x16);          //PWM1
            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x18);          //PWM2
            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x1A);          //PWM3
            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x21);          //PWM4
            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x22);          //PWM5
            m_hardwareMonitorSpaceOffset.FanPwm.Add(0x23);          //PWM6

        }

        /// <summary>
        /// Emulation slots: three temperatures and three fan duties, one byte each.
        /// SetCalibrationPwm uses the duty entries.
        /// </summary>
        private void InitSymbolSpaceOffsets4EmulationTemperatureAndFanDebugDuty()
        {
            if (m_emulationSpaceOffset == null)
            {
                m_emulationSpaceOffset = new ITEEmulationSpaceOffset();
            }
            m_emulationSpaceOffset.Clear();
            m_emulationSpaceOffset.Temperature.Add(0x0B);         //EDV_Temper1
            m_emulationSpaceOffset.Temperature.Add(0x0C);         //EDV_Temper2
            m_emulationSpaceOffset.Temperature.Add(0x0D);         //EDV_Temper3
            m_emulationSpaceOffset.FanPwm.Add(0x0E);              //EDV_FAN1Duty
            m_emulationSpaceOffset.FanPwm.Add(0x0F);              //EDV_FAN2Duty
            m_emulationSpaceOffset.FanPwm.Add(0x10);              //EDV_FAN3Duty
        }

        /// <summary>
        /// Builds one offset set per fan block. For fan 1 at 0x50, the fields land at 0x50 (input),
        /// 0x51 (off), 0x52 (start), 0x53 (full speed), 0x54 (start PWM) and 0x55 (slope). Extra
        /// vector 0 uses 0x57, 0x58 and 0x59, vector 1 uses 0x5B, 0x5C and 0x5D, and vector 8 puts
        /// its slope at 0x79.
        /// </summary>
        protected void InitSymbolSpaceOffsets4FanControlArea()
        {
            int offset = 0;
            int delta = 0;


            if (m_fanControlSpaceOffsets == null)
            {
                m_fanControlSpaceOffsets = new List<ITH2RamSmartGuardianFanConfigOffsetV0100>();
            }

            if (m_fanControlSpaceOffsets.Count > 0)
            {
                m_fanControlSpaceOffsets.Clear();
            }

            // fand only takes the values 0 to 2, so the default case is not reached. A zero offset
            // would stop the loop, and later code treats zero field offsets as an unbuilt set.
            for (int fand = 0; fand < 3; fand++)
            {
                switch (fand)
                {
                    case 0:
                        offset = EC_SPACE_OFFSET_FAN1_CONTROL_BODY;
                        break;
                    case 1:
                        offset = EC_SPACE_OFFSET_FAN2_CONTROL_BODY;
                        break;
                    case 2:
                        offset = EC_SPACE_OFFSET_FAN3_CONTROL_BODY;
                        break;
                    default:
                        offset = 0;
                        break;
                }

                if (offset == 0)
                {
                    break;
                }


                ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = new ITH2RamSmartGuardianFanConfigOffsetV0100();

                //registers

                fanConfigOffset.TemperatureInputSelection = offset + 0;
                fanConfigOffset.TemperatureLimitValueOfFanOff = offset + 1;

                fanConfigOffset.TemperatureLimitValueOfFanStart = offset + 2;
                fanConfigOffset.TemperatureLimitValueOfFanFullSpeed = offset + 3;

                fanConfigOffset.StartPWM = offset + 4;
                fanConfigOffset.Slope = offset + 5;

                //fan extra vector array
                delta = 7;

                // Each vector takes four bytes: start limit at delta, PWM at delta+1, and slope at
                // delta+2 (read as 16-bit), after which delta advances two more. Trace: delta 7
                // gives 7, 8 and 9 and leaves delta at 11, and the ninth vector gets 39, 40 and
                // 41.
                for (int extraVectorId = 0; extraVectorId < 9; extraVectorId++)
                {
                    ITH2RamFanExtraVectorUnionOffset extraVectorOffset = new ITH2RamFanExtraVectorUnionOffset();

                    extraVectorOffset.TemperatureLimitValueOfFanStart = offset + delta++;
                    extraVectorOffset.StartPWM = offset + delta++;
                    extraVectorOffset.Slop = offset + delta;
                    delta += 2;

                    fanConfigOffset.ExtraVectors.Add(extraVectorOffset);
                }

                m_fanControlSpaceOffsets.Add(fanConfigOffset);
            }

        }

        /// <summary>
        /// GPU slots 0x14 and 0x15. Their count of two is the bound CheckSupport4gpuTemperature
        /// compares against.
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets4gpuTemperature()
        {
            if (m_gpuTemperatureSpaceOffsets == null)
            {
                m_gpuTemperatureSpaceOffsets = new ITESensorExternalSpaceOffset();
            }

            m_gpuTemperatureSpaceOffsets.Clear();

            m_gpuTemperatureSpaceOffsets.Temperature.Add(EC_SPACE_OFFSET_GPU_TEMPERATURE1);
            m_gpuTemperatureSpaceOffsets.Temperature.Add(EC_SPACE_OFFSET_GPU_TEMPERATURE2);

        }

        /// <summary>
        /// True when the table exists, is non-empty and the index is below its count. With two
        /// slots, indexes 0 and 1 pass and 2 fails.
        /// </summary>
        protected bool CheckSupport4gpuTemperature(int gpuSendorIndex)
        {
            bool bResult = false;

            if (m_gpuTemperatureSpaceOffsets== null)
            {
                return bResult;
            }

            if (m_gpuTemperatureSpaceOffsets.Temperature.Count == 0)
            {
                return bResult;
            }

            bResult = (gpuSendorIndex < m_gpuTemperatureSpaceOffsets.Temperature.Count);

            return bResult;
        }

        #endregion
        #region private function

        /// <summary>
        /// Returns the offset set for an index, or null when the table is missing or the index is
        /// at or beyond its count (three).
        /// </summary>
        protected void RetrieveFanConfigOffset(int fanControlIndex, out ITH2RamSmartGuardianFanConfigOffsetV0100 destinationFanConfigOffset)
        {
            int fanCount = 0;

            destinationFanConfigOffset = null;

            if (m_fanControlSpaceOffsets == null)
            {
                return;
            }

            fanCount = m_fanControlSpaceOffsets.Count();
            if (fanControlIndex >= fanCount)
            {
                return;
            }

            destinationFanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
        }
        /// <summary>
        /// Creates an IT8790 object for the same chip, base address and version, then sets fan
        /// channels 0, 1 and 2 to software PWM operation. Callers run this in their finally blocks
        /// after releasing the mutex and unmounting.
        /// </summary>
        protected void EnableSoftwareOpertation(bool bEnable)
        {
            IT8790 it8790 = null;

            it8790 = new IT8790(this.ChipModel, this.ECAddressMap.BaseAddress, this.Version);

            if (it8790 == null)
            {
                return;
            }

            it8790.SetFanControlPWMModeOperationSelection(0, FanControlPWMModeOperationSelection.Software);
            it8790.SetFanControlPWMModeOperationSelection(1, FanControlPWMModeOperationSelection.Software);
            it8790.SetFanControlPWMModeOperationSelection(2, FanControlPWMModeOperationSelection.Software);
        }
        /// <summary>
        /// Clamps and writes one GPU temperature byte. Values above 100 become 100. Convert.ToByte
        /// throws for negative values or values above 255, and the catch returns false. For
        /// example, 150 is written as 100, while 300 and -5 write nothing.
        /// </summary>
        protected bool UpdateGPUTemperature(int gpuIndex, int newGPUTemperature)
        {
            bool bResult = false;

            int offset = 0;
            byte value = 0;

            if (!this.IsSupported)
            {
                return bResult;
            }

            if (!this.CheckSupport4gpuTemperature(gpuIndex))
            {
                return bResult;
            }

            try
            {
                value = Convert.ToByte(newGPUTemperature);
                if (value > 100)
                {
                    value = Convert.ToByte(100);
                }
                else if (value < 0)
                {
                    value = Convert.ToByte(0);
                }
                

                offset = m_gpuTemperatureSpaceOffsets.To(SensorExternalTypes.GPU, gpuIndex);

                // Only a positive offset from To is written; otherwise the result stays false.
                if (offset > 0)
                {
                    bResult = this.WriteByteEx(offset, value);
                }
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Accepts only content version 1.0; any other main or sub version returns false.
        /// </summary>
        protected virtual bool CheckSupport2FeatureVersion(int mainVersion, int subVersion)
        {
            bool bResult = false;

            if (mainVersion != 1)
            {
                return bResult;
            }


            if (subVersion == 0)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Clears the cache, then reads temperatures 0 to temperatureInCount-1 and, for each fan,
        /// its duty and counter value. A failed temperature read still adds 0, because
        /// RetrieveTemperature zeroes its output first. A failed duty or counter read adds nothing,
        /// so those lists can end up shorter than the fan count, with positions that no longer
        /// match fan indexes.
        /// </summary>
        private void RefreshHardwareMonitor(bool bRefreshTemperatureIn,int fanControlCount, int temperatureInCount)
        {
            float temperature = 0;
            int fanInER = 0;

            if (m_hardwareMonitorContainer == null)
            {
                m_hardwareMonitorContainer = new ITEHardwareMonitorContainer();
            }
            m_hardwareMonitorContainer.Clear();

            if (bRefreshTemperatureIn)
            {
                for (int temperatureIndex = 0; temperatureIndex < temperatureInCount; temperatureIndex++)
                {
                    this.RetrieveTemperature(temperatureIndex, out temperature);
                    m_hardwareMonitorContainer.Temperature.Add(temperature);
                }
            }
          
            for (int fanCounterIndex = 0; fanCounterIndex < fanControlCount; fanCounterIndex++)
            {
                if (this.RetrievePwmDuty(fanCounterIndex, out fanInER))
                {
                    // The FanPwm list receives the duty readings and the Fan list receives the
                    // 16-bit readings from RetrieveFanSpeed. GetHardwareMonitor hands them out
                    // as Control and Fan.
                    m_hardwareMonitorContainer.FanPwm.Add(fanInER);
                }


                if (this.RetrieveFanSpeed(fanCounterIndex, out fanInER))
                {
                    m_hardwareMonitorContainer.Fan.Add(fanInER);
                }

            }
           
           
        }
        /// <summary>
        /// Reads one temperature byte and returns it unchanged (0 to 255) as a float. When To gives
        /// -1 or the read fails, it returns false with 0.
        /// </summary>
        private bool RetrieveTemperature(int sensorlIndex, out float currentTemperature)
        {
            bool bResult = false;

            int offset = 0;
            byte value = 0;

            bool bReadWriteSuccess = false;

            currentTemperature = 0;

            offset = m_hardwareMonitorSpaceOffset.To(SensorTypes.Temperature, sensorlIndex);

            if (offset == -1)
            {
                return bResult;
            }

            value = this.ReadByteEx(offset, out bReadWriteSuccess);
            if (!bReadWriteSuccess)
            {
                return bResult;
            }

            currentTemperature = value;

            bResult = true;

            return bResult;
        }
        /// <summary>
        /// Reads one PWM duty byte (0 to 255) from the monitor FanPwm table; for example, index 0
        /// reads offset 0x16.
        /// </summary>
        private bool RetrievePwmDuty(int sensorlIndex, out int pCurrentFanPwmDuty)
        {
            bool bResult = false;

            int offset = 0;
            byte value = 0;

            bool bReadWriteSuccess = false;

            pCurrentFanPwmDuty = 0;

            offset = m_hardwareMonitorSpaceOffset.To(SensorTypes.Control, sensorlIndex);
            if (offset == -1)
            {
                return bResult;
            }


            value = this.ReadByteEx(offset, out bReadWriteSuccess);
            if (!bReadWriteSuccess)
            {
                return bResult;
            }

            pCurrentFanPwmDuty = value;

            bResult = true;

            return bResult;
        }
        /// <summary>
        /// Reads a 16-bit counter value through ReadUInt16Ex. When To gives -1 or the read fails,
        /// it returns false with 0.
        /// </summary>
        private bool RetrieveFanSpeed(int sensorlIndex, out int pCurrentFanSpeedy)
        {
            bool bResult = false;

            int offset = 0;
            ushort value = 0;

            bool bReadWriteSuccess = false;

            pCurrentFanSpeedy = 0;

            offset = m_hardwareMonitorSpaceOffset.To(SensorTypes.Fan, sensorlIndex);
            if (offset == -1)
            {
                return bResult;
            }


            value = this.ReadUInt16Ex(offset, out bReadWriteSuccess);
            if (!bReadWriteSuccess)
            {
                return bResult;
            }

            pCurrentFanSpeedy = value;

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Looks up the fan's offsets and reads the main config into a temporary. It then copies
        /// the limits, start PWM, slope, delta temperature and TargetZoneBoundary into the caller's
        /// object. Next it reads the extra vectors into a scratch list, which Copy4IteEC converts
        /// into the caller's list. If the main read fails, the caller's config is unchanged and the
        /// list stays cleared.
        /// </summary>
        private void RetrieveSmartFanControlConfig(int fanControlIndex,
            ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;

            SmartGuardianFanConfig fanMainConfigTemp = null;
            List<FanExtraVectorConfigEx> legacyPumpConfigs = null;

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

            this.RetrieveFanConfigOffset(fanControlIndex, out fanConfigOffset);

            if (fanConfigOffset == null)
            {
                return;
            }


            fanMainConfigTemp = new SmartGuardianFanConfig();

            this.RetrieveSmartFanMainConfig(fanConfigOffset, out fanMainConfigTemp);

            if (fanMainConfigTemp == null)
            {
                return;
            }

            pFanConfig.TemperatureLimitValueOfFanOff = fanMainConfigTemp.TemperatureLimitValueOfFanOff;
            pFanConfig.TemperatureLimitValueOfFanStart = fanMainConfigTemp.TemperatureLimitValueOfFanStart;
            pFanConfig.TemperatureLimitValueOfFanFullSpeed = fanMainConfigTemp.TemperatureLimitValueOfFanFullSpeed;

            pFanConfig.StartPWM = fanMainConfigTemp.StartPWM;
            pFanConfig.Slope = fanMainConfigTemp.Slope;

            pFanConfig.DeltaTemperature = fanMainConfigTemp.DeltaTemperature;
            pFanConfig.TargetZoneBoundary = fanMainConfigTemp.TargetZoneBoundary;


            //retrieve extra vector
            legacyPumpConfigs = new List<FanExtraVectorConfigEx>();
            this.RetrieveFanExtraVectorConfig(fanConfigOffset, ref legacyPumpConfigs);

            SmartGuardianFanConfigConverter.Copy4IteEC(legacyPumpConfigs, ref pFanExtraVectorConfigs, 100, true);

        }

        /// <summary>
        /// Reads one fan's main curve fields. Any failed read leaves pFanConfig null, so the caller
        /// copies nothing. On success, the result is a Clone() of the temporary object.
        /// </summary>
        private void RetrieveSmartFanMainConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset,  out SmartGuardianFanConfig pFanConfig)
        {
            int offset = 0;
            byte valueByte = 0;
            ushort valueUint16 = 0;

            bool bReadWriteSuccess = false;

            int deltaTemperature = 0;
            int temperatureInputSelection = 0;

            SmartGuardianFanConfig fanConfigTemp = null;

            pFanConfig = null;

            // Zero offsets mark a set that was never built, so nothing is read.
            if (fanConfigOffset.TemperatureInputSelection == 0 || fanConfigOffset.TemperatureLimitValueOfFanOff == 0)
            {
                return;
            }

            fanConfigTemp = new SmartGuardianFanConfig();

            #region deltaTemperature

            // The delta comes from the high nibble and is 0 to 15, so Convert.ToByte cannot
            // overflow. A failed read here gives delta 0 and does not stop the method.
            RetrieveDeltaTemperatureAndTemperatureInputSelection(fanConfigOffset, out deltaTemperature, out temperatureInputSelection);

            fanConfigTemp.DeltaTemperature = Convert.ToByte(deltaTemperature);

            #endregion

            #region Temperature Limit of Fan Off

            offset = fanConfigOffset.TemperatureLimitValueOfFanOff;
            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);

            if (!bReadWriteSuccess)
            {
                return;
            }

            fanConfigTemp.TemperatureLimitValueOfFanOff = valueByte;
            #endregion

            #region Temperature Limit Value of Fan Start

            offset = fanConfigOffset.TemperatureLimitValueOfFanStart;
            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);

            if (!bReadWriteSuccess)
            {
                return;
            }

            fanConfigTemp.TemperatureLimitValueOfFanStart = valueByte;
            #endregion

            #region Temperature Limit Value of Fan Full Speed

            offset = fanConfigOffset.TemperatureLimitValueOfFanFullSpeed;
            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);

            if (!bReadWriteSuccess)
            {
                return;
            }

            fanConfigTemp.TemperatureLimitValueOfFanFullSpeed = valueByte;
            #endregion

            #region Start PMW Duty

            offset = fanConfigOffset.StartPWM;
            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);

            if (!bReadWriteSuccess)
            {
                return;
            }

            fanConfigTemp.StartPWM = valueByte;
            #endregion

            #region Slope

            offset = fanConfigOffset.Slope;
            valueUint16 = this.ReadUInt16Ex(offset, out bReadWriteSuccess);

            if (!bReadWriteSuccess)
            {
                return;
            }

            // The slope is stored as 16 bits and converted by SlopePwm2Slope. Main slopes pass
            // false, and extra-vector slopes pass true.
            fanConfigTemp.Slope = ITEConverter.SlopePwm2Slope(valueUint16, false);
            #endregion

            pFanConfig = (SmartGuardianFanConfig)fanConfigTemp.Clone();

        }

        /// <summary>
        /// Reads the three fields of each extra vector into a new entry marked enabled. A null
        /// entry in the offset list stops the loop. With the table from
        /// InitSymbolSpaceOffsets4FanControlArea, each call adds nine entries.
        /// </summary>
        private void RetrieveFanExtraVectorConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            int offset = 0;
            byte valueByte = 0;
            ushort valueUint16 = 0;

            bool bReadWriteSuccess = false;

            if (fanConfigOffset.ExtraVectors.Count == 0)
            {
                return;
            }

            for (int i = 0; i < fanConfigOffset.ExtraVectors.Count; i++)
            {
                ITH2RamFanExtraVectorUnionOffset fanExtraVectorOffset = null;
                FanExtraVectorConfigEx fanExtraVectorConfig = null;

                fanExtraVectorOffset = fanConfigOffset.ExtraVectors[i];
                if (fanExtraVectorOffset == null)
                {
                    break;
                }


                fanExtraVectorConfig = new FanExtraVectorConfigEx();


                #region Temperature Limit of Fan Start

                offset = fanExtraVectorOffset.TemperatureLimitValueOfFanStart;
                valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);


                fanExtraVectorConfig.StartLimit = valueByte;
                #endregion

                #region Start PMW Duty

                offset = fanExtraVectorOffset.StartPWM;
                valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);

                fanExtraVectorConfig.StartPWM = valueByte;
                #endregion

                #region Slope

                offset = fanExtraVectorOffset.Slop;
                valueUint16 = this.ReadUInt16Ex(offset, out bReadWriteSuccess);

                fanExtraVectorConfig.Slope = ITEConverter.SlopePwm2Slope(valueUint16,true);
                #endregion

                fanExtraVectorConfig.IsEnabled = true;

                pFanExtraVectorConfigs.Add(fanExtraVectorConfig);



            }

        }


        /// <summary>
        /// Writes the main config, then passes the caller's vectors through Refill4IteEC with 9 and
        /// 100 into a new list and writes that list. The result is false when the offsets are
        /// missing, the main write is refused, or the vector write fails.
        /// </summary>
        private bool UpdateSmartFanControlConfig(int fanControlIndex,
           SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            bool bResult = false;

            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;

            List<FanExtraVectorConfigEx> legacyPumpConfigs = null;

            this.RetrieveFanConfigOffset(fanControlIndex, out fanConfigOffset);

            if (fanConfigOffset == null)
            {
                return bResult;
            }

            bResult = UpdateSmartFanMainConfig(fanConfigOffset, fanConfig);
            if (!bResult)
            {
                return bResult;
            }

            // A fresh list keeps the caller's vector list untouched; only the refilled copy is
            // written.
            legacyPumpConfigs = new List<FanExtraVectorConfigEx>();

            SmartGuardianFanConfigConverter.Refill4IteEC(fanExtraVectorConfigs, ref legacyPumpConfigs, 9, 100);

            bResult = UpdateFanExtraVectorConfig(fanConfigOffset,legacyPumpConfigs);


            return bResult;
        }

        /// <summary>
        /// Writes the delta nibble first, then the off, start and full-speed limits, the start PWM
        /// and the converted 16-bit slope. Once both guarded offsets are non-zero, it returns true
        /// after issuing these writes.
        /// </summary>
        private bool UpdateSmartFanMainConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, SmartGuardianFanConfig fanConfig)
        {
            bool bResult = false;

            int offset = 0;
            byte valueByte = 0;
            ushort valueUint16 = 0;

            if (fanConfigOffset.TemperatureInputSelection == 0 || fanConfigOffset.TemperatureLimitValueOfFanOff == 0)
            {
                return bResult;
            }

            // The delta goes into the high nibble of the input byte through a read-modify-write,
            // and a delta of 0 clears that nibble.
            this.UpdateDeltaTemperature(fanConfigOffset, fanConfig.DeltaTemperature);

            #region Temperature Limit of Fan Off

            offset = fanConfigOffset.TemperatureLimitValueOfFanOff;
            valueByte = fanConfig.TemperatureLimitValueOfFanOff;
            this.WriteByteEx(offset, valueByte);

            #endregion

            #region Temperature Limit Value of Fan Start

            offset = fanConfigOffset.TemperatureLimitValueOfFanStart;
            valueByte = fanConfig.TemperatureLimitValueOfFanStart;
            this.WriteByteEx(offset, valueByte);

            #endregion

            #region Temperature Limit Value of Fan Full Speed

            offset = fanConfigOffset.TemperatureLimitValueOfFanFullSpeed;
            valueByte = fanConfig.TemperatureLimitValueOfFanFullSpeed;
            this.WriteByteEx(offset, valueByte);

            #endregion

            #region Start PMW Duty

            offset = fanConfigOffset.StartPWM;
            valueByte = fanConfig.StartPWM;
            this.WriteByteEx(offset, valueByte);

            #endregion

            #region Slope

            offset = fanConfigOffset.Slope;
            ITEConverter.Slope2SlopePwm(fanConfig.Slope, out valueUint16);

            this.WriteUInt16Ex(offset, valueUint16);
            
            #endregion

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// The incoming list must have as many entries as there are offset slots (nine); an empty
        /// offset set counts as success. Fields that are zero or negative are written as 0. A
        /// positive start limit or PWM passes through Convert.ToByte, which throws above 255 and
        /// stops the loop partway. A zero slope is written as 0 without conversion.
        /// </summary>
        private bool UpdateFanExtraVectorConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            bool bResult = false;

            int offset = 0;
            byte valueByte = 0x00;
            ushort valueUint16 = 0x00;

            int count = 0;

            if (fanConfigOffset.ExtraVectors.Count == 0)
            {
                bResult = true;
                return bResult;
            }

            // By this point Set has already written the main config, so a count mismatch returns
            // false after a partial update.
            if (fanConfigOffset.ExtraVectors.Count != fanExtraVectorConfigs.Count)
            {
                return bResult;
            }

            count = fanExtraVectorConfigs.Count;
            for (int extraVectorIndex = 0; extraVectorIndex < count; extraVectorIndex++)
            {
                offset = fanConfigOffset.ExtraVectors[extraVectorIndex].TemperatureLimitValueOfFanStart;
                valueByte = 0x00;
                if (fanExtraVectorConfigs[extraVectorIndex].StartLimit > 0)
                {
                    valueByte = Convert.ToByte(fanExtraVectorConfigs[extraVectorIndex].StartLimit);
                }
                this.WriteByteEx(offset, valueByte);


                offset = fanConfigOffset.ExtraVectors[extraVectorIndex].StartPWM;
                valueByte = 0x00;
                if (fanExtraVectorConfigs[extraVectorIndex].StartPWM > 0)
                {
                    valueByte = Convert.ToByte(fanExtraVectorConfigs[extraVectorIndex].StartPWM);
                }
                this.WriteByteEx(offset, valueByte);


                valueUint16 = 0x00;
                if (fanExtraVectorConfigs[extraVectorIndex].Slope > 0)
                {
                    ITEConverter.Slope2SlopePwm(fanExtraVectorConfigs[extraVectorIndex].Slope, out valueUint16);
                }

                offset = fanConfigOffset.ExtraVectors[extraVectorIndex].Slop;
                this.WriteUInt16Ex(offset, valueUint16);



            }

            bResult = true;
            return bResult;
        }



        /// <summary>
        /// Splits the fan's input byte: the low nibble is the sensor selection and the high nibble
        /// the delta temperature. For example, 0x23 gives selection 3 and delta 2. A bad index,
        /// failed read or zero byte leaves both outputs at 0.
        /// </summary>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(int fanControlIndex, out int pCurrentDeltaTemperature, out int pCurrentTemperatureInputSelection)
        {
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;

            int offset = 0;
            byte valueByte = 0;

            bool bReadWriteSuccess = false;

            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;

            if (m_fanControlSpaceOffsets == null || m_fanControlSpaceOffsets.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return;
            }

            offset = fanConfigOffset.TemperatureInputSelection;

            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);
            if (!bReadWriteSuccess)
            {
                return;
            }

            if (valueByte == 0)
            {
                return;
            }

            pCurrentTemperatureInputSelection = (valueByte & 0x0F);
            pCurrentDeltaTemperature = (valueByte >> 4) & 0x0F;
        }

        /// <summary>
        /// Performs the same split as the index overload, starting from an offset set;
        /// RetrieveSmartFanMainConfig uses this one.
        /// </summary>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, out int pCurrentDeltaTemperature, out int pCurrentTemperatureInputSelection)
        {
            int offset = 0;
            byte valueByte = 0;

            bool bReadWriteSuccess = false;

            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;

            if (fanConfigOffset.TemperatureInputSelection == 0)
            {
                return;
            }

            offset = fanConfigOffset.TemperatureInputSelection;

            valueByte = this.ReadByteEx(offset, out bReadWriteSuccess);
            if (!bReadWriteSuccess)
            {
                return;
            }

            if (valueByte == 0)
            {
                return;
            }

            pCurrentTemperatureInputSelection = (valueByte & 0x0F);
            pCurrentDeltaTemperature = (valueByte >> 4) & 0x0F;
        }


        /// <summary>
        /// Read-modify-write of the high nibble. The low nibble is kept, and a positive delta is
        /// masked to four bits and shifted in. For example, byte 0x23 with delta 5 becomes 0x53,
        /// with delta 0 becomes 0x03, and delta 0x15 is masked to 5, giving 0x53.
        /// </summary>
        private bool UpdateDeltaTemperature(int fanControlIndex, int newDeltaTemperature)
        {
            bool bResult = false;

            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;

            int offset = 0;
            byte valueByte = 0;
            byte newValueByte = 0;

            bool bReadWriteSuccess = false;

            if (m_fanControlSpaceOffsets == null || m_fanControlSpaceOffsets.Count == 0)
            {
                return bResult;
            }

            if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return bResult;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return bResult;
            }

            offset = fanConfigOffset.TemperatureInputSelection;

            // Masking to 0x0F leaves at most 15, so this Convert.ToByte cannot overflow.
            newValueByte = Convert.ToByte((this.ReadByteEx(offset, out bReadWriteSuccess) & 0x0F));
            valueByte = newValueByte;

            if (newDeltaTemperature > 0)
            {
                valueByte = Convert.ToByte((((newDeltaTemperature & 0x0F) << 0x04) | newValueByte));
            }

            this.WriteByteEx(offset, valueByte);

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Offset-set overload of the same read-modify-write. It returns the WriteByteEx result,
        /// whereas the index overload returns true after writing.
        /// </summary>
        private bool UpdateDeltaTemperature(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, int newDeltaTemperature)
        {
            bool bResult = false;

            int offset = 0;
            byte valueByte = 0;
            byte newValueByte = 0;

            bool bReadWriteSuccess = false;

            if (fanConfigOffset.TemperatureInputSelection == 0)
            {
                return bResult;
            }

            offset = fanConfigOffset.TemperatureInputSelection;

            newValueByte = Convert.ToByte((this.ReadByteEx(offset, out bReadWriteSuccess) & 0x0F));
            valueByte = newValueByte;

            if (newDeltaTemperature > 0)
            {
                valueByte = Convert.ToByte((((newDeltaTemperature & 0x0F) << 0x04) | newValueByte));
            }

            bResult = this.WriteByteEx(offset, valueByte);

            return bResult;
        }

        /// <summary>
        /// Read-modify-write of the low nibble, keeping the delta in the high nibble. For example,
        /// 0x23 with selection 4 becomes 0x24, and selection 0 clears the low nibble to give 0x20.
        /// Only the low four bits of the new value are used, so 0x14 acts as 4.
        /// </summary>
        private bool UpdateTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bResult = false;

            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;

            int offset = 0;
            byte valueByte = 0;
            byte newValueByte = 0;

            bool bReadWriteSuccess = false;

            if (m_fanControlSpaceOffsets == null || m_fanControlSpaceOffsets.Count == 0)
            {
                return bResult;
            }

            if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return bResult;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return bResult;
            }

            offset = fanConfigOffset.TemperatureInputSelection;

            // Masking with 0xF0 keeps only the delta bits before the new selection is merged in.
            newValueByte = Convert.ToByte((this.ReadByteEx(offset, out bReadWriteSuccess) & 0xF0));
            valueByte = newValueByte;

            if (newTemperatureInputSelection > 0)
            {
                valueByte = Convert.ToByte((newValueByte | (newTemperatureInputSelection & 0x0F)));
            }

            this.WriteByteEx(offset, valueByte);

            bResult = true;

            return bResult;
        }

        #endregion
    }
}
