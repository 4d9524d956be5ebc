/*
 * Reads and changes three smart-fan curves on an IT8791E embedded controller through a
 * shared-memory window, and reads its temperatures and PWM duties. Each public method that touches
 * hardware follows one bracket: take the named system mutex if a name is set, enable and mount
 * shared memory, read or write single bytes at fixed offsets, then unmount, disable and release in
 * a finally block. The constructor checks the chip model and the firmware version. Only when both
 * pass does it build the offset tables that every private helper indexes by fan or sensor. Update
 * fills cached temperature and PWM lists, which the two Get...HardwareMonitorDatas methods copy
 * out later without any hardware access, so Update must run first. Enable, IsEnable, Get and Set
 * also switch all three fan PWM outputs to software operation on a separate IT8790 device object.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    /// <summary>
    /// Maps each fan curve to a fixed byte block in controller memory. Get and Set translate
    /// between those bytes and SmartGuardianFanConfig plus its extra vectors. Slope values pass
    /// through ITEConverter and SlopeRegisterConverter in both directions.
    /// </summary>
    public class ITH2RamSmartFanMultiCurve : ITH2RamSmartFanMultiCurveBase
    {
        /// <summary>
        /// Feature flag byte. Enable writes 0 or 1 here, and IsEnable reports true only when it
        /// reads exactly 1.
        /// </summary>
        protected const int EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL = 0x47;
        /// <summary>
        /// The three fan control blocks start 0x10 apart. InitSymbolSpaceOffsets lays out twelve
        /// bytes from each base, so fan 1 spans 0x50 to 0x5B.
        /// </summary>
        protected const int EC_SPACE_OFFSET_FAN1_CONTROL_BODY = 0x50;
        protected const int EC_SPACE_OFFSET_FAN2_CONTROL_BODY = 0x60;
        protected const int EC_SPACE_OFFSET_FAN3_CONTROL_BODY = 0x70;
        /// <summary>
        /// Temperatures cached by Update, one per temperature input in input order.
        /// GetTemperatureHardwareMonitorDatas reads them without going to hardware.
        /// </summary>
        protected List<float> m_temperatures;
        /// <summary>
        /// PWM duties cached by Update, one per fan control register, read back by
        /// GetPwmDutyHardwareMonitorDatas.
        /// </summary>
        protected List<int> m_pwmDutyValues;
        /// <summary>
        /// Byte offsets of the temperature readings, indexed by sensor number. RetrieveTemperature
        /// returns 0 for an index past the end.
        /// </summary>
        protected List<int> m_temperatureSpaceOffsets;
        protected List<int> m_emulationTemperatureSpaceOffsets;
        /// <summary>
        /// Byte offsets of the current PWM duty, indexed by fan control number.
        /// </summary>
        protected List<int> m_pwmDutySpaceOffsets;
        /// <summary>
        /// One offset set per fan control block, built in index order so that element i belongs to
        /// fan control i.
        /// </summary>
        protected List<ITH2RamSmartGuardianFanConfigOffset> m_fanControlSpaceOffsets;
        /// <summary>
        /// One byte shared by all fans. SetCalibrationPwm writes a value of at least 1 here, and
        /// ResetCalibrationPwm writes 0.
        /// </summary>
        private const int EC_SPACE_OFFSET_DEBUG_DUTY = 0x20;

        /// <summary>
        /// Leaves IsSupported false and builds no offset tables. Every public hardware method
        /// returns early, except Update, which throws NotSupportedException.
        /// </summary>
        public ITH2RamSmartFanMultiCurve()
            : base()
        {
            this.IsSupported = false;
        }

        /// <summary>
        /// Support is decided in two gates, chip model first and then firmware version. Any failed
        /// gate returns before InitSymbolSpaceOffsets, so the offset lists stay null and the
        /// instance reports itself unsupported.
        /// </summary>
        public ITH2RamSmartFanMultiCurve(
            ChipModels chip, 
            UInt16 baseAddress, 
            UInt32 h2ramAddressBits, 
            Byte version)
        {
            bool isSupported8791e = false;
            int mainVersion = 0;
            int subVersion = 0;
            // Only IT8791E passes. Any other chip returns here before the address, model or counts
            // are stored.
            if (chip == ChipModels.IT8791E)
            {
                isSupported8791e = true;
            }
            else
            {
                isSupported8791e = false;
            }
            if (!isSupported8791e)
            {
                return;
            }
             // Address, model, version and shared-memory base settings are stored before
             // RetrieveVersion runs below.
             this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            this.IsSupported = false;
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            // Three fan controls, three tachometer inputs matching them, three temperature inputs
            // and no voltage inputs. Update uses these counts for its loop bounds.
            this.FanControlRegisterCount = 3;
            this.ActualFanControlRegisterCount = 3;
            this.FanTachometerInputCount = this.ActualFanControlRegisterCount;
            this.TemperatureInputCount = 3;
            this.VoltageInputCount = 0;
            // 0xFF is the largest value that fits the single-byte PWM registers written in this
            // class.
            this.MaxPwmValue = 0xff;
            this.IsSupported = false;
            // MainVersion and SubVersion are recorded even when the check below rejects them. Only
            // firmware 0.1 enables support: for example, 0.2 or 1.1 leaves IsSupported false.
            this.RetrieveVersion(out mainVersion, out subVersion);
            this.MainVersion = mainVersion;
            this.SubVersion = subVersion;
            if (mainVersion != 0)
            {
                return;
            }
            if (subVersion != 1)
            {
                return;
            }
            this.IsSupported = true;
            // Runs only after IsSupported is true, so any instance whose IsSupported is true has
            // its offset tables built.
            this.InitSymbolSpaceOffsets();
        }

        /// <summary>
        /// Set to 0xFF by the supported-chip constructor.
        /// </summary>
        public int MaxPwmValue
        {
            get;
            protected set;
        }
        public int FanControlRegisterCount
        {
            get;
            protected set;
        }
        public int ActualFanControlRegisterCount
        {
            get;
            protected set;
        }
        public int FanTachometerInputCount
        {
            get;
            protected set;
        }
        public int VoltageInputCount
        {
            get;
            protected set;
        }
        public int TemperatureInputCount
        {
            get;
            protected set;
        }
        /// <summary>
        /// GpioCount, VoltageGain and Has16bitFanCounter are not assigned by this class's
        /// constructors. They keep 0, 0.0 or false unless a subclass sets them through the
        /// protected setters.
        /// </summary>
        public int GpioCount
        {
            get;
            protected set;
        }

        public float VoltageGain
        {
            get;
            protected set;
        }
        public bool Has16bitFanCounter
        {
            get;
            protected set;
        }

        /// <summary>
        /// With bEnable true the flag byte at 0x47 ends at 1, and with bEnable false it ends at 0.
        /// Failures to lock, enable, mount or read end the call silently with no exception.
        /// Exceptions from the body are rethrown after the finally block has cleaned up.
        /// </summary>
        public void Enable(bool bEnable)
        {
            bool isMounted = false;
            bool isEnabled = false;
            int sharememoryOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return;
            }
            try
            {
                // A mutex is used only when a name is configured. A null or empty name skips
                // cross-process locking entirely.
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    // initiallyOwned is false, so the constructor never grants ownership and
                    // WaitOne always runs. It blocks with no timeout until any other holder of the
                    // same name releases the mutex.
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                // Shared memory must be enabled and then mounted before any ReadByteEx or
                // WriteByteEx. The finally block undoes both in reverse order.
                if(!this.EnableShareMemory(true, out isEnabled))
                {
                    return;
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return;
                }
                sharememoryOffset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;

                // The current flag decides the write sequence below. If the read fails, nothing is
                // written.
                readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
                if (!rdSuccess)
                {
                    return;
                }
                if (bEnable)
                {
                    // When the flag is already 1, it is first set to 0 for 10 ms and then set back
                    // to 1. An enable request therefore always produces a 0-to-1 change of the
                    // byte, not a repeated write of 1.
                    if (readValue == 1)
                    {
                        this.WriteByteEx(sharememoryOffset, 0);
                        Thread.Sleep(10);
                    }
                   this.WriteByteEx(sharememoryOffset, 1);
                }
                else
                {
                    // Disabling an already disabled flag writes nothing.
                    if(readValue == 0)
                    {
                        return;
                    }
                    this.WriteByteEx(sharememoryOffset, 0);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Cleanup order: unmount if mounted, always disable shared memory (even when
                // enabling it failed), release and close the mutex, then switch the fans to
                // software PWM mode. That last step runs after the mutex is released and also on
                // every early return inside the try.
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                this.EnableSoftwareOpertation(true);
            }
        }
        /// <summary>
        /// Returns true only when the flag byte at 0x47 reads exactly 1. Any other value, a failed
        /// read, a failed mount or an exception gives false. Like Enable, it leaves all three fans
        /// in software PWM mode afterwards.
        /// </summary>
        public bool IsEnable()
        {
            bool isMounted = false;
            bool isEnabled = false;
            int sharememoryOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            bool result = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return (result);
            }
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName)
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return (result);
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return (result);
                }
                sharememoryOffset = EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL;

                readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
                if (!rdSuccess)
                {
                    return (result);
                }
                // A value of 2 or 0xFF also reports false, because only 1 counts as enabled.
                result = readValue == 1? true : false;

            }
            catch
            {
                // Exceptions are swallowed here, unlike Enable and Get, so callers cannot tell a
                // fault from a disabled flag.
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                this.EnableSoftwareOpertation(true);
            }
            return(result);
        }

        /// <summary>
        /// Fills pFanConfig and replaces the contents of pFanExtraVectorConfigs with the curve of
        /// one fan control. It returns without change when unsupported or when either argument is
        /// null. The lookup against the three built offset blocks happens inside
        /// RetrieveSmartFanControlConfig.
        /// </summary>
        public void Get(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            bool isMounted = false;
            bool isEnabled = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;
            if (!this.IsSupported)
            {
                return;
            }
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
            // The caller's list is emptied before locking. If shared memory cannot be mounted, the
            // caller still gets an empty list and an unchanged pFanConfig.
            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName)
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return;
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return;
                }

                // Runs while the mutex is held and memory is mounted. A read failure part-way
                // leaves pFanConfig with only the fields read so far.
                this.RetrieveSmartFanControlConfig(fanControlIndex, ref pFanConfig, ref pFanExtraVectorConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                this.EnableSoftwareOpertation(true);
            }
        }
        /// <summary>
        /// Writes one fan curve and reports success. false comes from an unsupported instance, a
        /// failed enable or mount, a rejected index or vector count, or any exception. Writes made
        /// before a failure stay in place.
        /// </summary>
        public bool Set(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            bool result = false;
            bool isMounted = false;
            bool isEnabled = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;
            if (!this.IsSupported)
            {
                return (result);
            }
            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return (result);
            }
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName)
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }

                // result first carries the enable outcome, so a failed enable returns false
                // directly.
                result = this.EnableShareMemory(true, out isEnabled);
                if (!result)
                {
                    return (result);
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return false;
                }
                // Returns the helper's verdict. That helper can return false after it has already
                // written the base curve bytes.
                result = this.UpdateSmartFanControlConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);

            }
            catch
            {
                // Exceptions, such as a Convert.ToByte overflow inside the helper, become false
                // rather than propagating.
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                this.EnableSoftwareOpertation(true);
            }
            return (result);
        }
        /// <summary>
        /// fanControlIndex is not passed on. Every fan shares the single byte at 0x20, so a call
        /// for any index writes the same location.
        /// </summary>
        public virtual bool SetCalibrationPwm(int fanControlIndex, int dutyCycleValue)
        {
            return this.SetCalibrationPwm(dutyCycleValue);
        }

        /// <summary>
        /// Writes a calibration duty to the shared byte at 0x20 under the same lock-and-mount
        /// bracket. Unlike Enable or Set, it does not switch fans to software PWM mode afterwards.
        /// </summary>
        public virtual bool SetCalibrationPwm(int dutyCycleValue)
        {
            bool result = false;
            bool isMounted = false;
            bool isEnabled = false;
            int value = 0;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return (result);
            }
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                result = this.EnableShareMemory(true, out isEnabled);
                if (!result)
                {
                    return (result);
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return false;
                }
                value = dutyCycleValue;
                // 0 is the value ResetCalibrationPwm writes, so a requested duty of 0 is raised to
                // 1. A set call therefore never produces the reset value: 0 becomes 1, while 1 and
                // 200 pass through unchanged.
                if (value == 0)
                {
                    value = 1;
                }
                // Values outside 0..255, such as 300 or -1, make Convert.ToByte throw
                // OverflowException. The catch below turns that into false after nothing has been
                // written.
                this.UpdateFanCalibrationPwm(value);
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return (result);
        }
        public virtual bool ResetCalibrationPwm(int fanControlIndex)
        {
            return ResetCalibrationPwm();
        }
        /// <summary>
        /// Writes 0 to the shared byte at 0x20. SetCalibrationPwm never writes this value.
        /// </summary>
        public virtual bool ResetCalibrationPwm()
        {
            bool result = false;
            bool isMounted = false;
            bool isEnabled = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return (result);
            }
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                result = this.EnableShareMemory(true, out isEnabled);
                if (!result)
                {
                    return (result);
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return false;
                }
                this.UpdateFanCalibrationPwm(0);
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return (result);
        }
        /// <summary>
        /// Unlike the other public methods, an unsupported instance throws here instead of
        /// returning quietly. Exceptions inside the bracket propagate after cleanup. The
        /// software-mode switch is not performed.
        /// </summary>
        public void Update()
        {
            if (!this.IsSupported)
            {
                throw new NotSupportedException();
            }
            bool isMounted = false;
            bool isEnabled = false;
            float temperature = 0;
            int pwmDuty = 0;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return;
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return;
                }

                // Both caches are rebuilt from scratch on each call, so after a successful Update
                // they hold exactly TemperatureInputCount and FanControlRegisterCount entries. If
                // mounting fails, the previous contents are kept.
                if (this.m_temperatures == null)
                {
                    this.m_temperatures = new List<float>();
                }
                if (this.m_temperatures.Count > 0)
                {
                    this.m_temperatures.Clear();
                }
                // With TemperatureInputCount of 3, only the first three temperature offsets (0x02,
                // 0x03, 0x04) are read. An entry is 0 when its read fails.
                for (int index = 0; index < this.TemperatureInputCount; index++)
                {
                    this.RetrieveTemperature(index, out temperature);
                    this.m_temperatures.Add(temperature);
                }

                if (this.m_pwmDutyValues == null)
                {
                    this.m_pwmDutyValues = new List<int>();
                }
                if (this.m_pwmDutyValues.Count > 0)
                {
                    this.m_pwmDutyValues.Clear();
                }
                // Reads offsets 0x21, 0x22 and 0x23 for fans 1 to 3. A failed read stores 0 for
                // that fan.
                for (int index = 0; index < this.FanControlRegisterCount; index++)
                {
                    this.RetrievePwmDuty(index, out pwmDuty);
                    this.m_pwmDutyValues.Add(pwmDuty);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }
        /// <summary>
        /// Copies the temperatures cached by the last Update into the caller's list without
        /// touching hardware. If the caller list is null or the cache is empty, the caller's list
        /// is left as it was rather than cleared.
        /// </summary>
        public void GetTemperatureHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            if (this.m_temperatures == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && this.m_temperatures.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                foreach (float item in this.m_temperatures)
                {
                    pHardwareMonitorDatas.Add(item);
                }
            }
            return;
        }
        /// <summary>
        /// Copies the cached PWM duties into the caller's list as floats, so a duty byte of 128
        /// becomes 128.0. A null caller list or an empty cache leaves the caller's list unchanged.
        /// </summary>
        public void GetPwmDutyHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            if (this.m_temperatures == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && this.m_pwmDutyValues.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                foreach (int item in this.m_pwmDutyValues)
                {
                    float axisItem = item;
                    pHardwareMonitorDatas.Add(axisItem);
                }
            }
            return;
        }

        /// <summary>
        /// Returns the temperature-input nibble of one fan's selection byte. The output is 8 when
        /// unsupported or on an exception. It is 0 when the byte reads as 0, when the read fails,
        /// or when the index is past the offset blocks.
        /// </summary>
        public void GetTemperatureInputSelection(
            int fanControlIndex,
             out int pCurrentTemperatureInputSelection)
        {
            bool isMounted = false;
            bool isEnabled = false;
            int pCurrentDeltaTemperature = 0;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            // Assigned first so the out parameter is set on every path, including the early return
            // for an unsupported instance.
            pCurrentTemperatureInputSelection = 8;
            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }
                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return;
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return;
                }

                // The delta-temperature nibble is also read here but discarded. Only the low
                // nibble reaches the caller.
                this.RetrieveDeltaTemperatureAndTemperatureInputSelection(fanControlIndex, out pCurrentDeltaTemperature, out pCurrentTemperatureInputSelection);
                return;
            }
            catch
            {
                pCurrentTemperatureInputSelection = 8;
                return;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }
        /// <summary>
        /// Replaces only the low nibble of one fan's selection byte and reports success. There is
        /// no IsSupported check of its own. Without built offset blocks the helper returns false.
        /// </summary>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool result = false;
            bool isMounted = false;
            bool isEnabled = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) 
                    || !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(initiallyOwned, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    if (!(initiallyOwned && isCreatedNewMutex))
                    {
                        mutex.WaitOne();
                    }
                }

                result = this.EnableShareMemory(true, out isEnabled);
                if (!result)
                {
                    return (result);
                }
                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return false;
                }
                // A selection of 0 or below clears the low nibble instead of writing a new value.
                // See UpdateTemperatureInputSelection.
                result = this.UpdateTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);

            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }
                this.EnableShareMemory(false);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return (result);
        }

        /// <summary>
        /// Builds every offset table the private helpers rely on, and empties the two value caches.
        /// The constructor calls it only after the chip and version checks pass.
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets()
        {
            int baseOffset = 0;
            if (this.m_temperatures == null)
            {
                this.m_temperatures = new List<float>();
            }
            if (this.m_temperatures.Count > 0)
            {
                this.m_temperatures.Clear();
            }
            if (this.m_pwmDutyValues == null)
            {
                this.m_pwmDutyValues = new List<int>();
            }
            if (this.m_pwmDutyValues.Count > 0)
            {
                this.m_pwmDutyValues.Clear();
            }

            // Nine temperature byte offsets, 0x02 through 0x0A, indexed 0 to 8. Update reads only
            // as many as TemperatureInputCount.
            this.m_temperatureSpaceOffsets = new List<int>();
            this.m_temperatureSpaceOffsets.Add(0x02);  //0
            this.m_temperatureSpaceOffsets.Add(0x03);  //1
            this.m_temperatureSpaceOffsets.Add(0x04);  //2
            this.m_temperatureSpaceOffsets.Add(0x05);  //3
            this.m_temperatureSpaceOffsets.Add(0x06);  //4
            this.m_temperatureSpaceOffsets.Add(0x07);  //5
            this.m_temperatureSpaceOffsets.Add(0x08);  //6
            this.m_temperatureSpaceOffsets.Add(0x09);  //7
            this.m_temperatureSpaceOffsets.Add(0x0A);  //8
            // Three further temperature offsets, 0x0B through 0x0D, kept in their own list.
            this.m_emulationTemperatureSpaceOffsets = new List<int>();
            this.m_emulationTemperatureSpaceOffsets.Add(0x0B);  //0
            this.m_emulationTemperatureSpaceOffsets.Add(0x0C);  //1
            this.m_emulationTemperatureSpaceOffsets.Add(0x0D);  //2

            if (this.m_pwmDutySpaceOffsets == null)
            {
                this.m_pwmDutySpaceOffsets = new List<int>();
            }
            if (this.m_pwmDutySpaceOffsets.Count > 0)
            {
                this.m_pwmDutySpaceOffsets.Clear();
            }
            // 0x11 + 0x10 gives 0x21, so fans 1 to 3 read their duty from 0x21, 0x22 and 0x23.
            this.m_pwmDutySpaceOffsets.Add(0x11 + 0x10); //FAN1
            this.m_pwmDutySpaceOffsets.Add(0x12 + 0x10); //FAN2
            this.m_pwmDutySpaceOffsets.Add(0x13 + 0x10); //FAN3
            
            this.m_fanControlSpaceOffsets = new List<ITH2RamSmartGuardianFanConfigOffset>();
            // The loop covers exactly the three fan blocks at 0x50, 0x60 and 0x70, so the list
            // always ends with three entries.
            for (int fanControlIndex = 0; fanControlIndex < 3; fanControlIndex++)
            {
                switch (fanControlIndex)
                {
                    case 0:
                        baseOffset = EC_SPACE_OFFSET_FAN1_CONTROL_BODY;
                        break;
                    case 1:
                        baseOffset = EC_SPACE_OFFSET_FAN2_CONTROL_BODY;
                        break;
                    case 2:
                        baseOffset = EC_SPACE_OFFSET_FAN3_CONTROL_BODY;
                        break;
                    default:
                        baseOffset = 0;
                        break;
                }
                if(baseOffset==0)
                {
                    break;
                }
                ITH2RamSmartGuardianFanConfigOffset fanControlSpaceOffset = new ITH2RamSmartGuardianFanConfigOffset();
                // Block layout: +0 is the selection byte (low nibble temperature input, high
                // nibble delta temperature), +1 the fan-off limit, +2 the start limit, +3 the
                // full-speed limit, +4 the start PWM, +5 the slope. For fan 2 these are 0x60 to
                // 0x65.
                fanControlSpaceOffset.TemperatureInputSelection = baseOffset + 0x00;
                fanControlSpaceOffset.TemperatureLimitValueOfFanOff = baseOffset + 0x01;
                fanControlSpaceOffset.TemperatureLimitValueOfFanStart = baseOffset + 0x02;
                fanControlSpaceOffset.TemperatureLimitValueOfFanFullSpeed = baseOffset + 0x03;
                fanControlSpaceOffset.StartPWM = baseOffset + 0x04;
                fanControlSpaceOffset.Slope = baseOffset + 0x05;

                // Three extra curve vectors follow as start-limit and slope pairs at +6/+7, +8/+9
                // and +0x0A/+0x0B. Fan 3's last pair is therefore 0x7A and 0x7B.
                fanControlSpaceOffset.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset 
                    {
                        TemperatureLimitValueOfFanStart = baseOffset + 0x06,
                        Slop = baseOffset + 0x07
                    });
                fanControlSpaceOffset.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset
                    {
                        TemperatureLimitValueOfFanStart = baseOffset + 0x08,
                        Slop = baseOffset + 0x09
                    });
                fanControlSpaceOffset.ExtraVectors.Add(
                    new ITH2RamFanExtraVectorOffset
                    {
                        TemperatureLimitValueOfFanStart = baseOffset + 0x0A,
                        Slop = baseOffset + 0x0B
                    });
                this.m_fanControlSpaceOffsets.Add(fanControlSpaceOffset);

            }
        }
        /// <summary>
        /// Creates a new IT8790 from the stored chip model, base address and version. It sets the
        /// PWM mode operation selection of fan controls 0, 1 and 2 to Software. Every call applies
        /// Software to all three.
        /// </summary>
        protected void EnableSoftwareOpertation(bool bEnable)
        {
            IT8790 pIX87Device = null;

            pIX87Device = new IT8790(this.ChipModel, this.ECAddressMap.BaseAddress, this.Version);
            if (pIX87Device == null)
            {
                return;
            }
            pIX87Device.SetFanControlPWMModeOperationSelection(0, FanControlPWMModeOperationSelection.Software);
            pIX87Device.SetFanControlPWMModeOperationSelection(1, FanControlPWMModeOperationSelection.Software);
            pIX87Device.SetFanControlPWMModeOperationSelection(2, FanControlPWMModeOperationSelection.Software);
            
        }

        

        /// <summary>
        /// Reads one temperature byte by sensor index and returns it as a float. The result is 0
        /// when the table is missing or empty, the index is too large, or the read fails.
        /// </summary>
        private void RetrieveTemperature(int sensorlIndex, out float currentTemperature)
        {
            int temperatureOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            currentTemperature = 0;
            if (this.m_temperatureSpaceOffsets == null)
            {
                return;
            }
            if (this.m_temperatureSpaceOffsets.Count == 0)
            {
                return;
            }
            if (sensorlIndex >= this.m_temperatureSpaceOffsets.Count)
            {
                return;
            }
            temperatureOffset = this.m_temperatureSpaceOffsets[sensorlIndex];
            readValue = this.ReadByteEx(temperatureOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            // The raw byte is used as the temperature with no conversion, so 0x2D becomes 45.0.
            currentTemperature = readValue;
        }
        /// <summary>
        /// Reads one fan's PWM duty byte. It reports 0 for a missing or empty table, an index at or
        /// past the table size, or a failed read.
        /// </summary>
        private void RetrievePwmDuty(int fanControllIndex, out int pCurrentpwmDuty)
        {
            int pwmDutyOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            pCurrentpwmDuty = 0;
            if (this.m_pwmDutySpaceOffsets == null)
            {
                return;
            }
            if (this.m_pwmDutySpaceOffsets.Count == 0)
            {
                return ;
            }
            if (fanControllIndex >= this.m_pwmDutySpaceOffsets.Count)
            {
                return;
            }
            pwmDutyOffset = this.m_pwmDutySpaceOffsets[fanControllIndex];
            readValue = this.ReadByteEx(pwmDutyOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            pCurrentpwmDuty = readValue;
        }
        /// <summary>
        /// Writes the calibration duty byte at 0x20. The caller must already hold the mount.
        /// Convert.ToByte throws for inputs outside 0..255.
        /// </summary>
        private void UpdateFanCalibrationPwm(int dutyCycleValue)
        {
            int sharememoryOffset = 0;
            Byte writtenValue = 0;

            writtenValue = Convert.ToByte(dutyCycleValue);
            if (writtenValue > 0xFF)
            {
                writtenValue = 0xFF;
            }
            sharememoryOffset = EC_SPACE_OFFSET_DEBUG_DUTY;
            this.WriteByteEx(sharememoryOffset, writtenValue);
        }
        /// <summary>
        /// Reads one fan block into pFanConfig and then rebuilds the extra vectors. Each
        /// extra-vector slope is the running sum of the base slope register value and every
        /// non-zero extra slope up to that vector. Any failed base read returns at once, leaving
        /// later fields unread and the vector list empty.
        /// </summary>
        private void RetrieveSmartFanControlConfig(
            int fanControlIndex,
            ref SmartGuardianFanConfig pFanConfig,
            ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            ITH2RamSmartGuardianFanConfigOffset spaceOffset = null;
            int sharememoryOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            int pCurrentDeltaTemperature = 0;
            int pCurrentTemperatureInputSelection = 0;
            int slopeRegisterValue4normalVector = 0;
            List<int> slopeRegisterValue4extraVectors = null;
            int slopeRange = 0;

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
            if (this.m_fanControlSpaceOffsets == null
                || this.m_fanControlSpaceOffsets.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return;
            }

            spaceOffset = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (spaceOffset == null)
            {
                return;
            }

            // Delta temperature comes from the high nibble of the selection byte. A selection byte
            // of 0x35 gives a delta of 3.
            this.RetrieveDeltaTemperatureAndTemperatureInputSelection(
                fanControlIndex,
                out pCurrentDeltaTemperature,
                out pCurrentTemperatureInputSelection);
            pFanConfig.DeltaTemperature = Convert.ToByte(pCurrentDeltaTemperature);

            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanOff;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            pFanConfig.TemperatureLimitValueOfFanOff = readValue;

            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanStart;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            pFanConfig.TemperatureLimitValueOfFanStart = readValue;
            
            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanFullSpeed;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            pFanConfig.TemperatureLimitValueOfFanFullSpeed = readValue;

            sharememoryOffset = spaceOffset.StartPWM;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            pFanConfig.StartPWM = readValue;

            sharememoryOffset = spaceOffset.Slope;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            // The raw slope byte is stored twice: converted to a slope for the caller, and
            // converted to a register value that seeds the running sum below.
            pFanConfig.Slope = ITEConverter.SlopePwm2Slope(readValue);
            slopeRegisterValue4normalVector = ITEConverter.ToSlopeRegisterValue(readValue);

            if (spaceOffset.ExtraVectors.Count == 0)
            {
                return;
            }
            // First pass collects every extra vector's raw slope byte, so the running sum can look
            // back at earlier vectors.
            slopeRegisterValue4extraVectors = new List<int>();
            for (int index = 0; index < spaceOffset.ExtraVectors.Count; index++)
            {
                ITH2RamFanExtraVectorOffset extraVector = null;

                extraVector = spaceOffset.ExtraVectors[index];
                if (extraVector != null)
                {
                    sharememoryOffset = extraVector.Slop;
                    readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
                    slopeRegisterValue4extraVectors.Add(readValue);
                }
            }
            if (slopeRegisterValue4extraVectors.Count == 0)
            {
                return;
            }
            // If any vector entry was null, the collected count falls short and no extra vectors
            // are returned.
            if (slopeRegisterValue4extraVectors.Count != spaceOffset.ExtraVectors.Count)
            {
                return;
            }
            // Second pass builds one FanExtraVectorConfig per vector, in block order, from its
            // start-limit byte and accumulated slope.
            for (int index = 0; index < spaceOffset.ExtraVectors.Count; index++)
            {
                ITH2RamFanExtraVectorOffset extraVector = null;
                FanExtraVectorConfig fanExtraVectorConfig = new FanExtraVectorConfig();

                extraVector = spaceOffset.ExtraVectors[index];
                if (extraVector == null)
                {
                    break;
                }

                sharememoryOffset = extraVector.TemperatureLimitValueOfFanStart;
                readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
                fanExtraVectorConfig.StartLimit = readValue;

                sharememoryOffset = extraVector.Slop;
                readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
                fanExtraVectorConfig.Slope = readValue;

                // Slope stays 0 unless the accumulated range below is positive.
                fanExtraVectorConfig.Slope = 0;
                // For vector i the range is the base register value plus ToSlope4ExtraVector of
                // each non-zero raw byte from vector 0 through i. For example, a base of 10 with
                // converted extras of 4, a raw 0 (skipped) and 6 gives 14, 14 and 20.
                if (index == 0)
                {
                    if (slopeRegisterValue4extraVectors[index] != 0)
                    {
                        slopeRange = slopeRegisterValue4normalVector +
                            SlopeRegisterConverter.ToSlope4ExtraVector(Convert.ToByte(slopeRegisterValue4extraVectors[index]));
                    }
                    else
                    {
                        slopeRange = slopeRegisterValue4normalVector;
                    }
                }
                else
                {
                    slopeRange = slopeRegisterValue4normalVector;
                    for (int slopeIndex = 0; slopeIndex <= index; slopeIndex++)
                    {
                        if (slopeRegisterValue4extraVectors[slopeIndex] != 0)
                        {
                            slopeRange = slopeRange +
                                SlopeRegisterConverter.ToSlope4ExtraVector(
                                    Convert.ToByte(slopeRegisterValue4extraVectors[slopeIndex]));
                        }
                    }
                 }
                // The range is clamped to 127 before conversion, so a base of 120 plus an extra of
                // 10 is converted as 127 rather than 130.
                if (slopeRange > 0)
                {
                    if (slopeRange > 127)
                    {
                        slopeRange = 127;
                    }
                    fanExtraVectorConfig.Slope = ITEConverter.SlopePwm2Slope(Convert.ToByte(slopeRange));
                }
                pFanExtraVectorConfigs.Add(fanExtraVectorConfig);
            }
            return;

        }
        /// <summary>
        /// Writes one fan curve while memory is mounted. Order: delta temperature, the three
        /// limits, start PWM and slope, then each extra vector's start limit and slope byte. Every
        /// later return, true or false, comes after the base fields are already written.
        /// </summary>
        private bool UpdateSmartFanControlConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffset spaceOffset = null;
            int sharememoryOffset = 0;
            Byte writtenValue = 0;
            int xIndex = 0;
            bool forwardDirection = true;
            int fanExtraVectorConfigCount = 0;
            int slopeRegisterValue = 0;
            int slopeRange = 0;
            List<int> slopeRegisterValues = null;

            if (this.m_fanControlSpaceOffsets == null 
                || this.m_fanControlSpaceOffsets.Count == 0)
            {
                return (result);
            }
            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return (result);
            }
            spaceOffset = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (spaceOffset == null)
            {
                return (result);
            }

            // Goes through a read-modify-write of the selection byte, so the temperature-input
            // nibble is kept.
            this.UpdateDeltaTemperature(fanControlIndex, fanConfig.DeltaTemperature);

            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanOff;
            writtenValue = fanConfig.TemperatureLimitValueOfFanOff;
            this.WriteByteEx(sharememoryOffset, writtenValue);

            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanStart;
            writtenValue = fanConfig.TemperatureLimitValueOfFanStart;
            this.WriteByteEx(sharememoryOffset, writtenValue);

            sharememoryOffset = spaceOffset.TemperatureLimitValueOfFanFullSpeed;
            writtenValue = fanConfig.TemperatureLimitValueOfFanFullSpeed;
            this.WriteByteEx(sharememoryOffset, writtenValue);

            sharememoryOffset = spaceOffset.StartPWM;
            writtenValue = fanConfig.StartPWM;
            this.WriteByteEx(sharememoryOffset, writtenValue);

            // The slope is converted with Slope2SlopePwm before writing. The same conversion is
            // repeated below to seed the extra-vector calculation.
            sharememoryOffset = spaceOffset.Slope;
            writtenValue = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
            this.WriteByteEx(sharememoryOffset, writtenValue);

            // Every block built here has three extra vectors. An empty caller list ends
            // successfully with the extra-vector bytes left untouched.
            if (spaceOffset.ExtraVectors.Count == 0)
            {
                return (result);
            }
            if (fanExtraVectorConfigs.Count == 0)
            {
                result = true;
                return (result);
            }

            // The caller must supply exactly three extra vectors. Otherwise this returns false
            // with only the base curve changed.
            if (spaceOffset.ExtraVectors.Count != fanExtraVectorConfigs.Count)
            {
                return (result);
            }
            fanExtraVectorConfigCount = fanExtraVectorConfigs.Count;
            Byte normalSlopeRegisterValue = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
            slopeRegisterValues = new List<int>();
            // SlopeRegisterConverter.To turns the base slope byte and the requested vectors into
            // one signed register difference per vector. An empty result returns false after the
            // base curve is written.
            SlopeRegisterConverter.To(normalSlopeRegisterValue, fanExtraVectorConfigs, ref slopeRegisterValues);
            if(slopeRegisterValues.Count == 0)
            {
                return (result);
            }
            for (xIndex = 0; xIndex < fanExtraVectorConfigCount; xIndex++)
            {
                sharememoryOffset = spaceOffset.ExtraVectors[xIndex].TemperatureLimitValueOfFanStart;
                // StartLimit outside 0..255 makes Convert.ToByte throw. Set catches this, leaving
                // earlier vectors already written.
                writtenValue = Convert.ToByte(fanExtraVectorConfigs[xIndex].StartLimit);
                this.WriteByteEx(sharememoryOffset, writtenValue);

                slopeRegisterValue = slopeRegisterValues[xIndex];
                // A negative difference is written as a reversed direction with its magnitude; a
                // zero difference is written as a forward direction with a range of zero.
                if (slopeRegisterValue < 0)
                {
                    forwardDirection = false;
                    slopeRange = slopeRegisterValue * (-1);
                }
                else
                {
                    forwardDirection = true;
                    slopeRange = slopeRegisterValue;
                }

                // Direction and magnitude are encoded into one byte and written to the vector's
                // slope offset. A difference of -5 is passed as (false, 5).
                writtenValue = SlopeRegisterConverter.ToRegisterValue4ExtraVector(forwardDirection, slopeRange);
                sharememoryOffset = spaceOffset.ExtraVectors[xIndex].Slop;
                this.WriteByteEx(sharememoryOffset, writtenValue);
            }
            result = true;
            return (result);
        }
        /// <summary>
        /// Splits one fan's selection byte into its two nibbles. Both outputs stay 0 when the index
        /// is past the offset blocks, the read fails, or the byte is 0.
        /// </summary>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(
             int fanControlIndex,
             out int pCurrentDeltaTemperature,
             out int pCurrentTemperatureInputSelection)
        {
            ITH2RamSmartGuardianFanConfigOffset spaceOffset = null;
            int sharememoryOffset = 0;
            Byte readValue = 0;
            bool rdSuccess = false;
            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;

            if (this.m_fanControlSpaceOffsets == null
                || this.m_fanControlSpaceOffsets.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return;
            }
            spaceOffset = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (spaceOffset == null)
            {
                return;
            }

            sharememoryOffset = spaceOffset.TemperatureInputSelection;
            readValue = this.ReadByteEx(sharememoryOffset, out rdSuccess);
            if (!rdSuccess)
            {
                return;
            }
            if (readValue == 0)
            {
                return;
            }
            // Low nibble is the temperature input and high nibble is the delta. 0x35 yields input
            // 5 and delta 3.
            pCurrentTemperatureInputSelection = readValue & 0x0F;
            pCurrentDeltaTemperature = (readValue >> 4) & 0x0F;
            return;

        }
        /// <summary>
        /// Replaces the high nibble of the selection byte and keeps the low nibble read from
        /// memory. It returns true whenever the offset block exists.
        /// </summary>
        private  bool UpdateDeltaTemperature(int fanControlIndex, int newDeltaTemperature)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffset spaceOffset = null;
            int memoryOffset = 0;
            Byte writtenValue = 0;
            Byte currentOtherValue = 0;
            bool rdSuccess = false;

            if (this.m_fanControlSpaceOffsets == null
                || this.m_fanControlSpaceOffsets.Count == 0)
            {
                return (result);
            }
            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return (result);
            }
            spaceOffset = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (spaceOffset == null)
            {
                return (result);
            }

            memoryOffset = spaceOffset.TemperatureInputSelection;
            currentOtherValue = Convert.ToByte(this.ReadByteEx(memoryOffset, out rdSuccess) & 0x0F);
            writtenValue = currentOtherValue;
            // A positive delta is masked to four bits and shifted up. With a current byte of 0x35,
            // a delta of 7 writes 0x75 and a delta of 18 writes 0x25. A delta of 0 or below writes
            // 0x05, clearing the high nibble.
            if (newDeltaTemperature > 0)
            {
                writtenValue = Convert.ToByte(((newDeltaTemperature & 0x0F) << 4) | currentOtherValue);
            }
            this.WriteByteEx(memoryOffset, writtenValue);
            result = true;
            return (result);
        }
        /// <summary>
        /// Replaces the low nibble of the selection byte and keeps the high nibble read from
        /// memory. With a current byte of 0x35, selection 2 writes 0x32, and selection 0 or below
        /// writes 0x30. Selections above 15 are masked, so 18 is written as 2.
        /// </summary>
        private bool UpdateTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffset spaceOffset = null;
            int memoryOffset = 0;
            Byte writtenValue = 0;
            Byte currentOtherValue = 0;
            bool rdSuccess = false;

            if (this.m_fanControlSpaceOffsets == null
                || this.m_fanControlSpaceOffsets.Count == 0)
            {
                return (result);
            }
            if (fanControlIndex >= this.m_fanControlSpaceOffsets.Count)
            {
                return (result);
            }
            spaceOffset = this.m_fanControlSpaceOffsets[fanControlIndex];
            if (spaceOffset == null)
            {
                return (result);
            }

            memoryOffset = spaceOffset.TemperatureInputSelection;
            currentOtherValue = Convert.ToByte(this.ReadByteEx(memoryOffset, out rdSuccess) & 0xF0);
            writtenValue = currentOtherValue;
            if (newTemperatureInputSelection > 0)
            {
                writtenValue = Convert.ToByte(currentOtherValue | (newTemperatureInputSelection & 0x0F));
            }
            this.WriteByteEx(memoryOffset, writtenValue);
            result = true;
            return (result);
        }
    }
}
