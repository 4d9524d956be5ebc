/*
 * Reads and writes fan-control data for the IT8795E through an H2RAM shared-memory window, and
 * accepts only firmware content version 1.0. The constructor points the window at the fan function
 * area and reads the content version. Only when that version is accepted does it build three
 * offset tables: hardware-monitor bytes, emulation bytes and one smart-fan body per controller.
 * Each public read or write follows the same sequence: take the named mutex if one is configured,
 * mount the shared memory, read or write bytes at offsets from those tables, unmount, then release
 * the mutex. Update fills a cached container that GetHardwareMonitor copies out later, so Update
 * must run first.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM.Register;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    /// <summary>
    /// Serves two fan controllers, each with one tachometer, plus two temperature inputs.
    /// IsSupported becomes true only at the end of the parameterized constructor, after the chip
    /// and version checks pass.
    /// </summary>
    public class ITH2RamSmartFanCoordinateSystemIT57xxV0100 : ITH2RamSmartFanCoordinateSystemIT57xxBase
    {
        #region const and enum
        /// <summary>
        /// H2RAM Body Offset of Guardian Temperature Settings of Fan1
        /// </summary>
        protected const Int32 EC_SPACE_OFFSET_FAN1_CONTROL_BODY = 0x30;

        /// <summary>
        /// H2RAM Body Offset of Guardian Temperature Settings of Fan2
        /// </summary>
        protected const Int32 EC_SPACE_OFFSET_FAN2_CONTROL_BODY = 0x60;
        #endregion

        #region members
        /// <summary>
        /// 系統硬體監控裝置 的容器
        /// </summary>
        protected ITEHardwareMonitorContainer m_hardwareMonitorContainer = null;

        /// <summary>
        /// H2RAM Body Offset of Hardware Monitor Space
        /// </summary>
        protected ITEHardwareMonitorSpaceOffset m_hardwareMonitorSpaceOffset = null;

        /// <summary>
        /// H2RAM Body Offset of Emulation Space
        /// </summary>
        protected ITEEmulationSpaceOffset m_emulationSpaceOffset = null;

        /// <summary>
        /// H2RAM Body Offset of Guardian Temperature Settings of Fan1~Fan2
        /// </summary>
        protected List<ITH2RamSmartGuardianFanConfigOffsetV0100> m_fanControlSpaceOffsets = null;
        #endregion

        #region public method
        /// <summary>
        /// 初使化類別的新執行個體
        /// </summary>
        /// <remarks>
        /// 建構完後可透過 IsSupported 屬性來 得知目前的H/W 是否支援
        /// </remarks>
        public ITH2RamSmartFanCoordinateSystemIT57xxV0100()
            : base()
        {
            // No chip, address or offset tables are set up here. Most operations stop at the
            // IsSupported check. SetTemperatureInputSelection has no such check and returns false
            // because the fan-control offset table is never built.
            IsSupported = false;
        }

        /// <summary>
        /// 初使化類別的新執行個體
        /// </summary>
        /// <param name="chip">Super IO 晶片型號</param>
        /// <param name="baseAddress">Super IO Base Address</param>
        /// <param name="h2ramAddressBits">EC共享記憶體位移向量</param>
        /// <param name="version">IDVendor and IDProduct return value of Driver</param>
        /// <remarks>
        /// 建構完後可透過 IsSupported 屬性來 得知目前的H/W 是否支援
        /// </remarks>
        public ITH2RamSmartFanCoordinateSystemIT57xxV0100(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
            : base()
        {
            bool isChipSupport = false;
            int mainVersion = 0;
            int subVersion = 0;

            // IT8795E is the only model accepted; any other model returns before the address, chip
            // model, version or counts are assigned.
            if (chip == ChipModels.IT8795E)
            {
                isChipSupport = true;
            }
            if (isChipSupport == false)
            {
                return;
            }

            // Base address, chip model and raw version are stored because EnableSoftwareOpertation
            // builds its IT8790 helper from exactly these three values.
            ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            IsSupported = false;

            // The as-cast yields null when the register value is another type, and then the chip
            // model is simply not forwarded to it.
            var h2RAMBaseAddressRegisterValue = H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (h2RAMBaseAddressRegisterValue != null)
            {
                h2RAMBaseAddressRegisterValue.ChipModel = chip;
            }
            // The window gets the caller's address bits and the fan function offset, then the
            // physical memory map is reset; all of this is done before RetrieveVersion is called.
            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_IT5701_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // These counts bound the loops elsewhere: FanControlRegisterCount drives Update and
            // the all-controller calibration loops, and TemperatureInputCount drives the
            // temperature loop in RefreshHardwareMonitor.
            FanControlRegisterCount = 2; // 2組風扇控制器 (FAN1~FAN2)
            ActualFanControlRegisterCount = 2; // 2隻實體風扇 (FAN1 IN/OUT~FAN2 IN/OUT)

            // 每組風扇控制器 對應 1只 風扇轉速表針讀值
            FanTachometerInputCount = this.ActualFanControlRegisterCount;

            TemperatureInputCount = 2;// 2 個温度偵測器
            VoltageInputCount = 0; // 0 個電壓偵測器
            // Only reported to callers; SetCalibrationPwm clamps against
            // PhysicalMemoryMapWriter.MAX_BYTE_VALUE directly.
            MaxPwmValue = PhysicalMemoryMapWriter.MAX_BYTE_VALUE;// PWM有效值域 = 0 ~ 255
            IsSupported = false;

            // ContentVersion is recorded even when the version is then rejected, so callers can
            // see which version left IsSupported false.
            RetrieveVersion(out mainVersion, out subVersion);
            ContentVersion = new Version(mainVersion, subVersion);
            // Passes only for 1.0 (main 0x01, sub 0). For example, 1.1 or 2.0 returns here with
            // IsSupported false and no offset tables built.
            if (CheckSupport2FeatureVersion(mainVersion, subVersion) == false)
            {
                return;
            }

            // The offset tables exist only on this path. Every method guarded by IsSupported
            // relies on that to use m_emulationSpaceOffset, m_hardwareMonitorSpaceOffset and
            // m_fanControlSpaceOffsets without null checks.
            IsSupported = true;
            InitSymbolSpaceOffsets();
        }
        #endregion

        #region properties
        /// <summary>
        /// 目前使用的PWM是幾Bits 且最大值為多少
        /// </summary>
        public Int32 MaxPwmValue { get; protected set; }

        /// <summary>
        /// 風扇控制相關的暫存器數量
        /// </summary>
        public Int32 FanControlRegisterCount { get; protected set; }

        /// <summary>
        /// 目前板子實體風扇組數
        /// </summary>
        public Int32 ActualFanControlRegisterCount { get; protected set; }

        /// <summary>
        /// 風扇轉數讀取
        /// </summary>
        public Int32 FanTachometerInputCount { get; protected set; }

        /// <summary>
        /// 取得有幾個電壓偵測器
        /// </summary>
        public Int32 VoltageInputCount { get; protected set; }

        /// <summary>
        /// 取得有幾個溫度偵測器
        /// </summary>
        public Int32 TemperatureInputCount { get; protected set; }

        /// <summary>
        /// 目前使用的GPIO數量
        /// </summary>
        public Int32 GpioCount { get; protected set; }

        /// <summary>
        /// 取得電壓讀取會使用到的GAIN
        /// </summary>
        public float VoltageGain { get; protected set; }

        /// <summary>
        /// 是否使用 16 位元的風扇轉速計數器
        /// </summary>
        public Boolean Has16bitFanCounter { get; protected set; }
        #endregion

        #region methods implementing ISmartFanCoordinateSystem
        /// <summary>
        /// 取得 指定 風扇控制器的 智慧型溫控風扇設定值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="pFanConfig">所取得到的 智慧型溫控風扇設定值</param>
        /// <param name="pFanExtraVectorConfigs">所取得到的 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        public void Get(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            // Locals for the lock-mount-read-unmount sequence; mutex stays null when no mutex name
            // is configured.
            bool isMountSharedMemory = false;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            if (IsSupported == false)
            {
                return;
            }
            // An index equal to the count (2) passes this test. RetrieveFanConfigOffset rejects it
            // later because only two bodies exist, and pFanConfig is then left untouched.
            if (fanControlIndex > FanControlRegisterCount)
            {
                return;
            }
            // Both containers must come from the caller: the config fields are copied into the
            // given object, and the vector list is filled from it.
            if (pFanConfig == null)
            {
                return;
            }
            if (pFanExtraVectorConfigs == null)
            {
                return;
            }
            // Clearing before any hardware access means the vector list is empty, not stale,
            // whenever a later step stops early.
            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            try
            {
                // Taken together, the two tests accept any non-null, non-empty name,
                // whitespace-only names included.
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    // The mutex is opened without initial ownership because isGetMutex is false.
                    // The condition below is therefore always true, and WaitOne always blocks
                    // until no other holder of the same name owns it.
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                // A failed mount returns at once, but the finally block still runs, so
                // EnableSoftwareOpertation is called even when nothing was read.
                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    return;
                }

                // Results land in the caller's objects only; nothing is cached for
                // GetHardwareMonitor.
                RetrieveSmartFanControlConfig(fanControlIndex, ref pFanConfig, ref pFanExtraVectorConfigs);
            }
            catch
            {
                // Exceptions reach the caller after cleanup, whereas Set turns them into false.
                throw;
            }
            finally
            {
                // Unmounting happens before the mutex is released, so the shared memory is mapped
                // only while the lock is held.
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                // Runs on every exit path, early returns and exceptions included, setting PWM mode
                // selection of controllers 0, 1 and 2 to Software.
                EnableSoftwareOpertation(true);
            }
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 智慧型溫控風扇設定值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="fanConfig">所設定的 智慧型溫控風扇設定值</param>
        /// <param name="fanExtraVectorConfigs">所設定的 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        /// <returns>True for success.</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫
        /// </remarks>
        public bool Set(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            // Unlike Get, no null checks on the inputs here. A null fanConfig fails as an
            // exception inside the try when its DeltaTemperature is read, and becomes false.
            bool result = false;
            bool isMountSharedMemory = false;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            if (IsSupported == false)
            {
                return result;
            }
            // Same bound as Get: index 2 gets past this check and fails later in
            // UpdateSmartFanControlConfig when no third body is found.
            if (fanControlIndex > FanControlRegisterCount)
            {
                return result;
            }

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                // Mounting follows the lock, so two callers sharing the mutex name never have the
                // window mounted for writing at the same time.
                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    return result;
                }

                // True only when both the main curve and the extra vectors were written; a false
                // from the main part skips the vectors entirely.
                result = UpdateSmartFanControlConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
            }
            catch
            {
                // Any exception becomes false, including OverflowException from Convert.ToByte on
                // an out-of-range setting. Bytes already written before the failure stay written.
                result = false;
            }
            finally
            {
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                // As in Get, the controllers are switched to software PWM mode after every
                // attempt, successful or not.
                EnableSoftwareOpertation(true);
            }
            return result;
        }

        /// <summary>
        /// 進行硬體狀態更新, 更新的資訊針對每個虛擬位址索引
        /// 可經由 GetHardwareMonitor 取得
        /// </summary>
        /// <remarks>
        /// 影響效能的關鍵在於 啟動/結束 共享記憶體的時間最耗效能；因此, 只啟動一次 共享記憶體 好了
        /// </remarks>
        /// <exception cref="NotSupportedException">系統所使用的晶片型號無法支援</exception>
        public void Update()
        {
            // Reads every temperature, PWM duty and fan speed in one mount, rather than one mount
            // per value.
            bool isMountSharedMemory = false;
            int temperatureInCount = 0;
            int fanControlCount = 0;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            // Unlike the other entry points, this one throws instead of returning quietly when the
            // chip or version was rejected.
            if (IsSupported == false)
            {
                throw (new NotSupportedException());
            }

            temperatureInCount = TemperatureInputCount;
            fanControlCount = FanControlRegisterCount;
            try
            {
                // Same mutex rule as Get: any non-empty name is locked, and WaitOne always runs.
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    // On a failed mount RefreshHardwareMonitor is skipped, so the cache keeps
                    // whatever the previous Update stored.
                    return;
                }

                // Temperatures, fan speeds and PWM duties are all refreshed here.
                RefreshHardwareMonitor(true, fanControlCount, temperatureInCount);
            }
            catch
            {
                // Exceptions propagate after unmount and release. Because RefreshHardwareMonitor
                // clears the cache first, a throw mid-refresh leaves it partly filled.
                throw;
            }
            finally
            {
                // Update only reads, so unlike Get and Set it does not call
                // EnableSoftwareOpertation afterwards.
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// 取得硬體監控溫度、風扇控制器 讀值
        /// </summary>
        /// <param name="targetSensorType">目前想要讀取的硬體監控數值類型</param>
        /// <param name="pHardwareMonitorDatas">回傳的硬體監控數值容器</param>
        public void GetHardwareMonitor(SensorTypes targetSensorType, ref List<float> pHardwareMonitorDatas)
        {
            // Reads no hardware: it copies the values cached by the last Update, so the result is
            // empty until Update has run once.
            if (pHardwareMonitorDatas == null)
            {
                return;
            }
            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }
            // An instance never refreshed returns the cleared, empty list here.
            if (m_hardwareMonitorContainer == null)
            {
                return;
            }
            // Any sensor type other than the three below leaves the list empty, matching
            // VoltageInputCount being 0.
            switch (targetSensorType)
            {
                case SensorTypes.Temperature:
                    //--------Temperature-begin
                    {
                        // Temperatures are already floats and keep their cache order, sensor 0
                        // first.
                        foreach (var temperature in m_hardwareMonitorContainer.Temperature)
                        {
                            pHardwareMonitorDatas.Add(temperature);
                        }
                        break;
                    }
                //--------Temperature-end

                case SensorTypes.Fan:
                    //--------Fan-begin
                    {
                        // Fan speeds are cached as ints and widened to float. List positions
                        // follow the order the refresh added them, so a failed read moves later
                        // entries forward.
                        foreach (var fanSpeed in m_hardwareMonitorContainer.Fan)
                        {
                            float convertedValue = fanSpeed;
                            pHardwareMonitorDatas.Add(convertedValue);
                        }
                        break;
                    }
                //--------Fan-end

                case SensorTypes.Control:
                    //--------FanPwm-begin
                    {
                        // Same int-to-float copy for PWM duties, each a raw byte from 0 to 255.
                        foreach (var fanPwmDuty in m_hardwareMonitorContainer.FanPwm)
                        {
                            float convertedValue = fanPwmDuty;
                            pHardwareMonitorDatas.Add(convertedValue);
                        }
                        break;
                    }
                    //--------FanPwm-end
            }
        }
        #endregion

        #region methods without implementing ISmartFanCoordinateSystem
        /// <summary>
        /// 取得目前該風扇控制器的溫度偵測器來源選擇設定值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從0開始</param>
        /// <param name="pCurrentTemperatureInputSelection">目前該風扇控制器的溫度偵測器來源選擇設定值</param>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            bool isMountSharedMemory = false;
            int currentDelatTemperature = 0;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            // 8 is the fallback when the chip is unsupported, mounting fails or an exception
            // occurs. A completed read instead reports the low nibble of the body's first byte, or
            // 0 when that byte is 0 or the index has no body.
            pCurrentTemperatureInputSelection = 8;
            if (IsSupported == false)
            {
                return;
            }

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                // No index check precedes the mount; an out-of-range index is handled inside the
                // retrieve call, which reports 0.
                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    return;
                }

                // The delta temperature is read in the same byte but discarded here. For example,
                // a raw 0x23 reports selection 3.
                RetrieveDeltaTemperatureAndTemperatureInputSelection(fanControlIndex, out currentDelatTemperature, out pCurrentTemperatureInputSelection);
            }
            catch
            {
                // Exceptions are swallowed and mapped to the fallback 8. No
                // EnableSoftwareOpertation call follows this read.
                pCurrentTemperatureInputSelection = 8;
            }
            finally
            {
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 (偵測溫度的)感溫器輸入通道
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="newTemperatureInputSelection">感溫器輸入通道Index(0 - 5)</param>
        /// <returns>True for success</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫。
        /// </remarks>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            // No IsSupported or index pre-check. On an unsupported instance the offset table is
            // null and UpdateTemperatureInputSelection returns false; an index past the last body
            // is rejected the same way.
            bool result = false;
            bool isMountSharedMemory = false;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                // The mount happens even when the index will be rejected; the finally block still
                // unmounts.
                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    return result;
                }

                // Only the low nibble of the body's first byte changes; the delta temperature in
                // the high nibble is kept.
                result = UpdateTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                // An exception, such as a bad offset in the physical memory layer, becomes false,
                // and the mutex is still released in finally.
                result = false;
            }
            finally
            {
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return result;
        }

        #region Cross/Extreme series motherboards
        /// <summary>
        /// 修改指定風扇控制器輸出的PWM百分比值 <para></para>
        /// 模擬指定風扇控制器(連接目標風扇)的觸媒電壓所需的PWM百分比值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從0開始</param>
        /// <param name="dutyCycleValue">欲輸出的PWM百分比值範圍從0~255</param>
        /// <returns>True for success</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫。
        /// </remarks>
        public virtual bool SetCalibrationPwm(int fanControlIndex, int dutyCycleValue)
        {
            bool result = false;
            bool isMountSharedMemory = false;
            int physicalLow8EcIndex = 0;
            byte pwmDuty = 0x00;
            bool isGetMutex = false;
            Mutex mutex = null;
            bool mutexWasCreated = false;

            if (IsSupported == false)
            {
                return result;
            }
            if (fanControlIndex > FanControlRegisterCount)
            {
                return result;
            }

            // The target byte comes from the emulation-space table, not from the hardware-monitor
            // table that Update reads. The code treats -1 as no entry for this index.
            physicalLow8EcIndex = m_emulationSpaceOffset.To(SensorTypes.Control, fanControlIndex);

            // Checked before locking, so a bad index never takes the mutex or mounts memory.
            if (physicalLow8EcIndex == -1)
            {
                return result;
            }

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isGetMutex, H2RAMBaseAddressSet.MutexName, out mutexWasCreated);
                    if (!(isGetMutex && mutexWasCreated))
                    {
                        mutex.WaitOne();
                    }
                }

                isMountSharedMemory = MountShareMemory(PhysicalMemoryMapWriter.MAX_BYTE_VALUE);
                if (!isMountSharedMemory)
                {
                    return result;
                }

                // Convert.ToByte throws OverflowException for values below 0 or above 255; the
                // catch turns that into false and the finally still unmounts. Example: 128 is
                // written as 0x80, while 300 fails before any write.
                pwmDuty = Convert.ToByte(dutyCycleValue);
                if (pwmDuty > PhysicalMemoryMapWriter.MAX_BYTE_VALUE)
                {
                    pwmDuty = PhysicalMemoryMapWriter.MAX_BYTE_VALUE;
                }
                // result becomes true once WriteByteEx returns without throwing.
                WriteByteEx(physicalLow8EcIndex, pwmDuty);
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMountSharedMemory == true)
                {
                    UnmountShareMemory();
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                // As in Get and Set, controllers are set to software PWM mode on every exit path,
                // failures included.
                EnableSoftwareOpertation(true);
            }

            return result;
        }

        /// <summary>
        /// 修改所有風扇控制器輸出的PWM百分比值 <para></para>
        /// 模擬所有風扇控制器(連接目標風扇)的觸媒電壓所需的PWM百分比值
        /// </summary>
        /// <param name="dutyCycleValue">欲輸出的PWM百分比值範圍從0~255</param>
        /// <returns>True for success</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫。
        /// </remarks>
        public virtual bool SetCalibrationPwm(int dutyCycleValue)
        {
            // Applies one duty to every controller by calling the single-controller overload,
            // which does its own lock and mount each time.
            bool result = false;

            if (IsSupported == false)
            {
                return result;
            }

            result = true;
            // The loop keeps going after a failure, so false can mean some controllers were
            // changed and others were not.
            for (int fanControlIndex = 0; fanControlIndex < FanControlRegisterCount; fanControlIndex++)
            {
                if (SetCalibrationPwm(fanControlIndex, dutyCycleValue) == false)
                {
                    if (result == true)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 恢復(由模擬狀態)統合模式下正常運作的PWM百分比值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從0開始</param>
        /// <returns>True for success</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫。
        /// </remarks>
        public virtual bool ResetCalibrationPwm(int fanControlIndex)
        {
            // Reset is the same emulation write with a duty of 0, so it has the same checks and
            // failure modes.
            return SetCalibrationPwm(fanControlIndex, 0);
        }

        /// <summary>
        /// 恢復(由模擬狀態)統合模式下正常運作的PWM百分比值
        /// </summary>
        /// <returns>True for success</returns>
        /// <remarks>
        /// 當回傳 False 表示 設定此次指令失敗，請不要使用這個驅動程式所提供的共享記憶體空間繼續讀寫。
        /// </remarks>
        public virtual bool ResetCalibrationPwm()
        {
            bool result = false;

            if (IsSupported == false)
            {
                return result;
            }

            result = true;
            // Same aggregate rule as the all-controller SetCalibrationPwm: every controller is
            // tried, and the result is false if any failed.
            for (int fanControlIndex = 0; fanControlIndex < FanControlRegisterCount; fanControlIndex++)
            {
                if (ResetCalibrationPwm(fanControlIndex) == false)
                {
                    if (result == true)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
        #endregion
        #endregion

        #region protected method
        /// <summary>
        /// 初始化共享記憶體豐體空間的索引值
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets()
        {
            // The three builders only fill lists with fixed offsets and read no shared memory; the
            // tables are rebuilt in place on each call.
            InitSymbolSpaceOffsets4HardwareMonitor();
            InitSymbolSpaceOffsets4EmulationTemperatureAndFanDebugDuty();
            InitSymbolSpaceOffsets4FanControlArea();
        }

        /// <summary>
        /// 初始化共享記憶體豐體空間的索引值<para></para>
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets4HardwareMonitor()
        {
            // The instance is reused and cleared, so a second call rebuilds the same lists instead
            // of appending duplicates.
            if (m_hardwareMonitorSpaceOffset == null)
            {
                m_hardwareMonitorSpaceOffset = new ITEHardwareMonitorSpaceOffset();
            }
            m_hardwareMonitorSpaceOffset.Clear();

            //--------Temperature-begin
            {
                // List position is the sensor index: temperature 0 comes from offset 0x02 and
                // temperature 1 from 0x03, one byte each.
                m_hardwareMonitorSpaceOffset.Temperature.Add(0x02);
                m_hardwareMonitorSpaceOffset.Temperature.Add(0x03);
            }
            //--------Temperature-end

            //--------FanPWM-begin
            {
                // PWM duty bytes for controllers 0 and 1, looked up by RetrievePwmDuty with
                // SensorTypes.Control.
                m_hardwareMonitorSpaceOffset.FanPwm.Add(0x08);
                m_hardwareMonitorSpaceOffset.FanPwm.Add(0x09);
            }
            //--------FanPWM-end

            //--------Fan-begin
            {
                // Fan speeds are read as 16-bit values from 0x0a and 0x0c, two offsets apart.
                m_hardwareMonitorSpaceOffset.Fan.Add(0x0a);
                m_hardwareMonitorSpaceOffset.Fan.Add(0x0c);
            }
            //--------Fan-end
        }

        /// <summary>
        /// 初始化共享記憶體豐體空間的索引值, 主要與 EC 模擬狀態有關；包含 模擬PWM, 模擬溫度 等
        /// </summary>
        /// <remarks>
        /// 1. EC模擬溫度：模擬指定温度偵測器(連接目標溫度感測器)的觸媒數據所需的溫度值。<para></para>
        ///    2. EC模擬轉速：模擬風扇控制器(連接目標風扇)的觸媒轉速所需的PWM百分比值。
        ///    </remarks>
        protected virtual void InitSymbolSpaceOffsets4EmulationTemperatureAndFanDebugDuty()
        {

            // Reused and cleared like the hardware-monitor table, so repeated initialisation does
            // not grow it.
            if (m_emulationSpaceOffset == null)
            {
                m_emulationSpaceOffset = new ITEEmulationSpaceOffset();
            }
            m_emulationSpaceOffset.Clear();
            //--------Temperature-begin
            {
                // Emulation temperature entries for sensors 0 and 1, directly before the emulation
                // PWM bytes.
                m_emulationSpaceOffset.Temperature.Add(0x04);
                m_emulationSpaceOffset.Temperature.Add(0x05);
            }
            //--------Temperature-end

            //--------FanPWM(Only emulation)-begin
            {
                // PWM entries that SetCalibrationPwm resolves with SensorTypes.Control, for
                // controllers 0 and 1.
                m_emulationSpaceOffset.FanPwm.Add(0x06);
                m_emulationSpaceOffset.FanPwm.Add(0x07);
            }
            //--------FanPWM(Only emulation)-end
        }

        /// <summary>
        /// 初始化共享記憶體豐體空間的索引值, 主要與 PWM Controller 暫存器 有關
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets4FanControlArea()
        {
            // Each block gets its offsets by adding fixed distances to its body constant.
            int ecIndex = 0;
            int offsetInBody = 0;

            if (m_fanControlSpaceOffsets == null)
            {
                m_fanControlSpaceOffsets = new List<ITH2RamSmartGuardianFanConfigOffsetV0100>();
            }
            if (m_fanControlSpaceOffsets.Count > 0)
            {
                m_fanControlSpaceOffsets.Clear();
            }

            // The default case sets ecIndex to 0, which ends the loop on the third pass, so
            // exactly two bodies are built.
            for (int selectBlock = 0; selectBlock < 3; selectBlock++)
            {
                switch (selectBlock)
                {
                    case 0:
                        ecIndex = EC_SPACE_OFFSET_FAN1_CONTROL_BODY;
                        break;

                    case 1:
                        ecIndex = EC_SPACE_OFFSET_FAN2_CONTROL_BODY;
                        break;

                    default:
                        ecIndex = 0;
                        break;
                }
                if (ecIndex == 0)
                {
                    break;
                }

                ITH2RamSmartGuardianFanConfigOffsetV0100 newConfig = new ITH2RamSmartGuardianFanConfigOffsetV0100();
                // Main curve offsets, shown for FAN1: selection 0x30, fan off 0x31, fan start
                // 0x32, full speed 0x33, start PWM 0x34, slope 0x35.
                newConfig.TemperatureInputSelection = ecIndex;
                newConfig.TemperatureLimitValueOfFanOff = ecIndex + 1;
                newConfig.TemperatureLimitValueOfFanStart = ecIndex + 2;
                newConfig.TemperatureLimitValueOfFanFullSpeed = ecIndex + 3;
                newConfig.StartPWM = ecIndex + 4;
                newConfig.Slope = ecIndex + 5;

                offsetInBody = 7; // 由於 Index 6 是 保留欄位, 因此要 skip 掉
                // 緊接著的 有 9 組備用設定值,用vector來解釋每個設定值的結構 公式吻合 匯流排偏移值 = EC身體索引 + 設定值個數 * EC身體索引數量 = x
                for (int anaylyEcIndex = 0; anaylyEcIndex < 9; anaylyEcIndex++)
                {
                    // Offsets advance 7, 8, 9 and then jump to 11. Vector i therefore uses
                    // body+7+4i for start limit, body+8+4i for start PWM and body+9+4i for slope.
                    // For FAN1, vector 0 is 0x37/0x38/0x39 and vector 8 is 0x57/0x58/0x59.
                    ITH2RamFanExtraVectorUnionOffset newVector = new ITH2RamFanExtraVectorUnionOffset();
                    newVector.TemperatureLimitValueOfFanStart = ecIndex + (offsetInBody++);
                    newVector.StartPWM = ecIndex + (offsetInBody++);
                    newVector.Slop = ecIndex + offsetInBody;
                    offsetInBody += 2; // 由於 index+2 是保留欄位, 因此要 skip 掉 

                    newConfig.ExtraVectors.Add(newVector);
                }

                // Bodies are added in block order, so the list index equals the fan-control index
                // used by every lookup.
                m_fanControlSpaceOffsets.Add(newConfig);
            }
        }

        /// <summary>
        /// 取得指定風扇控制器所有配置值的EC索引
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="destinationFanConfigOffset">ECSpace上階段的FanConfig配置</param>
        protected void RetrieveFanConfigOffset(int fanControlIndex, out ITH2RamSmartGuardianFanConfigOffsetV0100 destinationFanConfigOffset)
        {
            int fanControlCollectionCount = 0;

            // The out value is null for a missing table or an index at or past the count (index 2
            // and above with two bodies); both callers treat null as nothing to do.
            destinationFanConfigOffset = null;
            if (m_fanControlSpaceOffsets == null)
            {
                return;
            }

            fanControlCollectionCount = m_fanControlSpaceOffsets.Count();
            if (fanControlIndex >= fanControlCollectionCount)
            {
                return;
            }

            destinationFanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
        }

        /// <summary>
        /// 將風扇控制器的 PWM 模式切換為軟體操作
        /// </summary>
        protected void EnableSoftwareOpertation(bool bEnable)
        {
            IT8790 chip = null;

            // A new IT8790 helper is built on each call from the chip model, base address and
            // version stored by the constructor.
            chip = new IT8790(this.ChipModel, ECAddressMap.BaseAddress, Version);
            if (chip == null)
            {
                return;
            }

            // Controllers 0, 1 and 2 are each set to Software mode selection, in that order.
            chip.SetFanControlPWMModeOperationSelection(0, Data.Fan.FanControlPWMModeOperationSelection.Software);
            chip.SetFanControlPWMModeOperationSelection(1, Data.Fan.FanControlPWMModeOperationSelection.Software);
            chip.SetFanControlPWMModeOperationSelection(2, Data.Fan.FanControlPWMModeOperationSelection.Software);
        }

        /// <summary>
        /// 檢查指定的主/次版號是否支援
        /// </summary>
        /// <param name="mainVersion">從EC取得的主版號</param>
        /// <param name="subVersion">從EC取得的次版號</param>
        /// <returns>True for supported version</returns>
        protected virtual bool CheckSupport2FeatureVersion(int mainVersion, int subVersion)
        {
            bool result = false;

            // Any main version other than 1 fails immediately.
            if (mainVersion != 0x01)
            {
                return result;
            }

            // Within main version 1, only sub-version 0 is accepted, so 1.0 is the only accepted
            // pair.
            switch (subVersion)
            {
                case 0: // 最初版本
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }
            return result;
        }
        #endregion

        #region private method
        #region Hardware Monitor
        /// <summary>
        /// 處理 取得系統 硬體資訊的容器
        /// </summary>
        /// <param name="bRefreshTemperatureIn">true for that needs to refresh</param>
        /// <param name="fanControlCount">最大風扇控制器數量, 從 0 開始算</param>
        /// <param name="temperatureInCount">最大溫度偵測器數量, 從 0 開始算</param>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private void RefreshHardwareMonitor(bool bRefreshTemperatureIn, int fanControlCount, int temperatureInCount)
        {
            float currentTemperature = 0.0f;
            int currentFanSpeed = 0;

            // Created lazily on the first refresh; GetHardwareMonitor returns nothing until this
            // happens.
            if (m_hardwareMonitorContainer == null)
            {
                m_hardwareMonitorContainer = new ITEHardwareMonitorContainer();
            }
            // Cleared on every refresh, so the cache never mixes values from two Update calls.
            m_hardwareMonitorContainer.Clear();

            if (bRefreshTemperatureIn)
            {
                // Each temperature slot is added, including the 0.0 returned by a failed read. A
                // completed loop therefore holds one entry per temperature input.
                for (int sensorIndex = 0; sensorIndex < temperatureInCount; sensorIndex++)
                {
                    RetrieveTemperature(sensorIndex, out currentTemperature);
                    m_hardwareMonitorContainer.Temperature.Add(currentTemperature);
                }
            }

            for (int sensorIndex = 0; sensorIndex < fanControlCount; sensorIndex++)
            {
                // currentFanSpeed holds the PWM duty first and is then overwritten by the speed
                // read.
                if (RetrievePwmDuty(sensorIndex, out currentFanSpeed) == true)
                {
                    m_hardwareMonitorContainer.FanPwm.Add(currentFanSpeed);
                }
                // PWM and speed entries are added only on a successful read. These lists can be
                // shorter than the controller count, and after a failure their positions no longer
                // match controller indices.
                if (RetrieveFanSpeed(sensorIndex, out currentFanSpeed) == true)
                {
                    m_hardwareMonitorContainer.Fan.Add(currentFanSpeed);
                }
            }
        }

        /// <summary>
        /// 從位移取得指定的溫度
        /// </summary>
        /// <param name="sensorlIndex">The sensor l offset.</param>
        /// <param name="currentTemperature">The p current temperature.</param>
        private bool RetrieveTemperature(int sensorlIndex, out float currentTemperature)
        {
            bool result = false;
            int ecIndex = 0;
            byte rawValue = 0;
            bool isReadSuccessed = false;


            currentTemperature = 0.0f;

            // -1 from To means no offset for this index; with two entries, index 2 and above
            // return false.
            ecIndex = m_hardwareMonitorSpaceOffset.To(SensorTypes.Temperature, sensorlIndex);
            if (ecIndex == -1)
            {
                return result;
            }

            // A read failure returns false with currentTemperature already set to 0.0.
            rawValue = ReadByteEx(ecIndex, out isReadSuccessed);
            if (!isReadSuccessed)
            {
                return result;
            }

            // The raw byte is used as the temperature with no scaling or sign handling: 0x2D
            // becomes 45.0 and 0xFF becomes 255.0.
            currentTemperature = rawValue;
            result = true;
            return result;
        }

        /// <summary>
        /// 從位移取得指定的風扇Pwm
        /// </summary>
        /// <param name="sensorlIndex">The sensorl id.</param>
        /// <param name="pCurrentFanPwmDuty">The p current fan Pwm duty.</param>
        private bool RetrievePwmDuty(int sensorlIndex, out int pCurrentFanPwmDuty)
        {
            bool result = false;
            int ecIndex = 0;
            byte rawValue = 0;
            bool isReadSuccessed = false;


            pCurrentFanPwmDuty = 0;

            // Uses the hardware-monitor PWM offsets, not the emulation bytes that
            // SetCalibrationPwm writes.
            ecIndex = m_hardwareMonitorSpaceOffset.To(SensorTypes.Control, sensorlIndex);
            if (ecIndex == -1)
            {
                return result;
            }

            rawValue = ReadByteEx(ecIndex, out isReadSuccessed);
            if (!isReadSuccessed)
            {
                return result;
            }

            // Duty is the raw byte, 0 to 255, the same range as MaxPwmValue.
            pCurrentFanPwmDuty = rawValue;
            result = true;
            return result;
        }

        /// <summary>
        /// 從位移取得指定的風扇轉速
        /// </summary>
        /// <param name="sensorlIndex">The sensorl id.</param>
        /// <param name="pCurrentFanSpeedy">The p current fan speed.</param>
        private bool RetrieveFanSpeed(int sensorlIndex, out int pCurrentFanSpeedy)
        {
            bool result = false;
            int ecIndex = 0;
            UInt16 rawValue = 0;
            bool isReadSuccessed = false;


            pCurrentFanSpeedy = 0;

            // Fan index maps to the 16-bit speed offsets, 0x0a for controller 0 and 0x0c for
            // controller 1.
            ecIndex = m_hardwareMonitorSpaceOffset.To(SensorTypes.Fan, sensorlIndex);
            if (ecIndex == -1)
            {
                return result;
            }

            rawValue = ReadUInt16Ex(ecIndex, out isReadSuccessed);
            if (!isReadSuccessed)
            {
                return result;
            }

            // The raw 16-bit count is passed on unchanged, up to 65535.
            pCurrentFanSpeedy = rawValue;
            result = true;
            return result;
        }
        #endregion

        #region Smart Fan Controlling
        /// <summary>
        /// 取得 指定 風扇控制器的 智慧型溫控風扇設定值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="pFanConfig">所取得到的 智慧型溫控風扇設定值</param>
        /// <param name="pFanExtraVectorConfigs">所取得到的 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        private void RetrieveSmartFanControlConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            ITH2RamSmartGuardianFanConfigOffsetV0100 specifiedConfigBody = null;
            SmartGuardianFanConfig tempFanConfig = null;
            List<FanExtraVectorConfigEx> tempFanExtraVectorConfigs = null;

            // Null containers leave everything untouched.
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

            // An index without a body returns here with the vector list cleared and pFanConfig
            // unchanged.
            RetrieveFanConfigOffset(fanControlIndex, out specifiedConfigBody);
            if (specifiedConfigBody == null)
            {
                return;
            }

            // This instance is replaced by the out parameter, which is null when the body's
            // offsets are zero or any main read fails. In that case nothing is copied and the
            // vectors are not read.
            tempFanConfig = new SmartGuardianFanConfig();
            RetrieveSmartFanMainConfig(specifiedConfigBody, out tempFanConfig);
            if (tempFanConfig == null)
            {
                return;
            }
            // Fields are copied into the caller's object one by one. TargetZoneBoundary is never
            // set by RetrieveSmartFanMainConfig, so it carries the default of the config created
            // there.
            pFanConfig.TemperatureLimitValueOfFanOff = tempFanConfig.TemperatureLimitValueOfFanOff;
            pFanConfig.TemperatureLimitValueOfFanStart = tempFanConfig.TemperatureLimitValueOfFanStart;
            pFanConfig.TemperatureLimitValueOfFanFullSpeed = tempFanConfig.TemperatureLimitValueOfFanFullSpeed;
            pFanConfig.StartPWM = tempFanConfig.StartPWM;
            pFanConfig.Slope = tempFanConfig.Slope;
            pFanConfig.DeltaTemperature = tempFanConfig.DeltaTemperature;
            pFanConfig.TargetZoneBoundary = tempFanConfig.TargetZoneBoundary;

            // Raw vectors are collected into a separate list first.
            tempFanExtraVectorConfigs = new List<FanExtraVectorConfigEx>();
            RetrieveFanExtraVectorConfig(specifiedConfigBody, ref tempFanExtraVectorConfigs);
            // SmartGuardianFanConfigConverter.Copy4IteEC then produces the entries the caller
            // receives from those raw vectors.
            SmartGuardianFanConfigConverter.Copy4IteEC(tempFanExtraVectorConfigs, ref pFanExtraVectorConfigs, 100, true);
        }

        /// <summary>
        /// 取得 指定 風扇控制器的 智慧型溫控風扇設定值 中的主要設定
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="pFanConfig">所取得到的 風扇控制器指定索引 智慧型溫控風扇設定值</param>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private void RetrieveSmartFanMainConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, out SmartGuardianFanConfig pFanConfig)
        {
            int physicalLow8EcIndex = 0;
            byte rawValue = 0;
            UInt16 slopeValue = 0;
            bool isReadSuccessed = false;
            int deltaTemperature = 0;
            int temperatureInputSelection = 0;
            SmartGuardianFanConfig destinationFanConfig = null;


            pFanConfig = null;

            // Zero offsets mean the body was never laid out; the out value stays null.
            if ((fanConfigOffset.TemperatureInputSelection == 0)
                || (fanConfigOffset.TemperatureLimitValueOfFanOff == 0))
            {
                return;
            }

            destinationFanConfig = new SmartGuardianFanConfig();
            // Delta comes from the high nibble of the selection byte (0 to 15), so Convert.ToByte
            // cannot overflow. The selection nibble is read as well but not stored in the config.
            RetrieveDeltaTemperatureAndTemperatureInputSelection(fanConfigOffset, out deltaTemperature, out temperatureInputSelection);
            destinationFanConfig.DeltaTemperature = Convert.ToByte(deltaTemperature);


            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanOff;
            // Each read below returns on failure, leaving pFanConfig null even when earlier fields
            // were filled, so the caller gets all fields or none.
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed) { return; }
            destinationFanConfig.TemperatureLimitValueOfFanOff = rawValue;

            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanStart;
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed) { return; }
            destinationFanConfig.TemperatureLimitValueOfFanStart = rawValue;

            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanFullSpeed;
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed) { return; }
            destinationFanConfig.TemperatureLimitValueOfFanFullSpeed = rawValue;

            physicalLow8EcIndex = fanConfigOffset.StartPWM;
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed) { return; }
            destinationFanConfig.StartPWM = rawValue;

            physicalLow8EcIndex = fanConfigOffset.Slope;
            // The main slope is read as 16 bits and converted with SlopePwm2Slope using false;
            // extra-vector slopes use true.
            slopeValue = ReadUInt16Ex(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed) { return; }
            destinationFanConfig.Slope = ITEConverter.SlopePwm2Slope(slopeValue, false);

            // A clone is handed out, so the caller never shares this local instance.
            pFanConfig = (SmartGuardianFanConfig)destinationFanConfig.Clone();
        }

        /// <summary>
        /// 取得 指定 風扇控制器的 智慧型溫控風扇設定值 中 VectorEx 陣列
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="pFanExtraVectorConfigs">所取得到的 智慧型溫控風扇指定索引 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private void RetrieveFanExtraVectorConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            int physicalLow8EcIndex = 0;
            byte rawValue = 0;
            UInt16 slopeValue = 0;
            bool isReadSuccessed = false;

            // A body with no vector offsets yields an empty list.
            if (fanConfigOffset.ExtraVectors.Count == 0)
            {
                return;
            }
            for (int controlIndex = 0; controlIndex < fanConfigOffset.ExtraVectors.Count; controlIndex++)
            {
                ITH2RamFanExtraVectorUnionOffset vectorOffset = null;
                FanExtraVectorConfigEx destinationFanExtraConfig = null;
                vectorOffset = fanConfigOffset.ExtraVectors[controlIndex];
                // A null entry ends the scan; entries added before it are kept.
                if (vectorOffset == null)
                {
                    break;
                }

                destinationFanExtraConfig = new FanExtraVectorConfigEx();

                // Start limit and start PWM are raw bytes; the slope is read as 16 bits and
                // converted with SlopePwm2Slope using true.
                physicalLow8EcIndex = vectorOffset.TemperatureLimitValueOfFanStart;
                rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
                destinationFanExtraConfig.StartLimit = rawValue;

                physicalLow8EcIndex = vectorOffset.StartPWM;
                rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
                destinationFanExtraConfig.StartPWM = rawValue;

                physicalLow8EcIndex = vectorOffset.Slop;
                slopeValue = ReadUInt16Ex(physicalLow8EcIndex, out isReadSuccessed);
                destinationFanExtraConfig.Slope = ITEConverter.SlopePwm2Slope(slopeValue, true);

                // Every entry is marked enabled, giving nine entries per controller for the bodies
                // built here.
                destinationFanExtraConfig.IsEnabled = true;

                pFanExtraVectorConfigs.Add(destinationFanExtraConfig);
            }
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 智慧型溫控風扇設定值
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="fanConfig">所設定的 智慧型溫控風扇設定值</param>
        /// <param name="fanExtraVectorConfigs">所設定的 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        /// <returns>True for success.</returns>
        private bool UpdateSmartFanControlConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;
            List<FanExtraVectorConfigEx> refilledFanExtraVectors = null;


            // A missing body returns false before anything is written.
            RetrieveFanConfigOffset(fanControlIndex, out fanConfigOffset);
            if (fanConfigOffset == null)
            {
                return result;
            }

            // The main curve is written first. If it reports false because of zero offsets, the
            // vectors are left as they were.
            result = UpdateSmartFanMainConfig(fanConfigOffset, fanConfig);
            if (result == false)
            {
                return result;
            }

            refilledFanExtraVectors = new List<FanExtraVectorConfigEx>();
            // Refill4IteEC is given 9, the number of vector offsets per body, and fills
            // refilledFanExtraVectors from the caller's vectors.
            SmartGuardianFanConfigConverter.Refill4IteEC(
                fanExtraVectorConfigs,
                ref refilledFanExtraVectors,
                9,
                100);
            // UpdateFanExtraVectorConfig returns false unless the refilled list has exactly as
            // many entries as there are vector offsets.
            result = UpdateFanExtraVectorConfig(fanConfigOffset, refilledFanExtraVectors);
            return result;
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 智慧型溫控風扇設定值 中的主要設定
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="fanConfig">所設定的 風扇控制器指定索引 智慧型溫控風扇設定值</param>
        /// <returns>True for success.</returns>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private bool UpdateSmartFanMainConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, SmartGuardianFanConfig fanConfig)
        {
            bool result = false;
            int physicalLow8EcIndex = 0;
            byte rawValue = 0;

            // Same zero-offset guard as the read path; returns false without writing anything.
            if ((fanConfigOffset.TemperatureInputSelection == 0)
                || (fanConfigOffset.TemperatureLimitValueOfFanOff == 0))
            {
                return result;
            }

            // Delta temperature is merged into the selection byte first, keeping the sensor
            // selection nibble.
            UpdateDeltaTemperature(fanConfigOffset, fanConfig.DeltaTemperature);
            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanOff;
            // Convert.ToByte throws OverflowException for settings outside 0 to 255, for example a
            // limit of 300. Bytes written earlier in this method remain written, and Set reports
            // false.
            rawValue = Convert.ToByte(fanConfig.TemperatureLimitValueOfFanOff);
            WriteByteEx(physicalLow8EcIndex, rawValue);

            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanStart;
            rawValue = Convert.ToByte(fanConfig.TemperatureLimitValueOfFanStart);
            WriteByteEx(physicalLow8EcIndex, rawValue);

            physicalLow8EcIndex = fanConfigOffset.TemperatureLimitValueOfFanFullSpeed;
            rawValue = Convert.ToByte(fanConfig.TemperatureLimitValueOfFanFullSpeed);
            WriteByteEx(physicalLow8EcIndex, rawValue);

            physicalLow8EcIndex = fanConfigOffset.StartPWM;
            rawValue = Convert.ToByte(fanConfig.StartPWM);
            WriteByteEx(physicalLow8EcIndex, rawValue);

            physicalLow8EcIndex = fanConfigOffset.Slope;
            // The main slope is converted by Slope2SlopePwm with false and written as a single
            // byte.
            rawValue = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
            WriteByteEx(physicalLow8EcIndex, rawValue);

            // Reaching here means every write returned without throwing.
            result = true;
            return result;
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 智慧型溫控風扇設定值 中 VectorEx 陣列
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="fanExtraVectorConfigs">所設定的 智慧型溫控風扇指定索引 智慧型溫控風扇設定值 內的 VectorEx 陣列</param>
        /// <returns>True for success.</returns>
        private bool UpdateFanExtraVectorConfig(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            bool result = false;
            int physicalLow8EcIndex = 0;
            byte configRawValueLow8 = 0;
            UInt16 slopeValue = 0;
            int vectorCount = 0;

            // A body with no vector offsets counts as success, with nothing written.
            if (fanConfigOffset.ExtraVectors.Count == 0)
            {
                result = true;
                return result;
            }

            // Length must match exactly (nine for the bodies built here), otherwise nothing is
            // written and false is returned.
            if (fanConfigOffset.ExtraVectors.Count != fanExtraVectorConfigs.Count)
            {
                return result;
            }

            vectorCount = fanExtraVectorConfigs.Count;
            for (int controlIndex = 0; controlIndex < vectorCount; controlIndex++)
            {
                physicalLow8EcIndex = fanConfigOffset.ExtraVectors[controlIndex].TemperatureLimitValueOfFanStart;
                // Zero or negative settings are written as 0; positive ones go through
                // Convert.ToByte, which throws above 255. Example: StartLimit 55 writes 0x37,
                // while StartLimit -5 writes 0x00.
                configRawValueLow8 = 0;
                if (fanExtraVectorConfigs[controlIndex].StartLimit > 0)
                {
                    configRawValueLow8 = Convert.ToByte(fanExtraVectorConfigs[controlIndex].StartLimit);
                }
                WriteByteEx(physicalLow8EcIndex, configRawValueLow8);

                physicalLow8EcIndex = fanConfigOffset.ExtraVectors[controlIndex].StartPWM;
                configRawValueLow8 = 0;
                if (fanExtraVectorConfigs[controlIndex].StartPWM > 0)
                {
                    configRawValueLow8 = Convert.ToByte(fanExtraVectorConfigs[controlIndex].StartPWM);
                }
                WriteByteEx(physicalLow8EcIndex, configRawValueLow8);

                // The slope goes through the out overload of Slope2SlopePwm to a 16-bit value and
                // is written with WriteUInt16Ex. A slope of 0 or less writes 0.
                slopeValue = 0;
                if (fanExtraVectorConfigs[controlIndex].Slope > 0)
                {
                    ITEConverter.Slope2SlopePwm(fanExtraVectorConfigs[controlIndex].Slope, out slopeValue);
                }
                physicalLow8EcIndex = fanConfigOffset.ExtraVectors[controlIndex].Slop;
                WriteUInt16Ex(physicalLow8EcIndex, slopeValue);
            }
            result = true;
            return result;
        }
        #endregion

        #region DeltaTemperature
        /// <summary>
        /// 取得 指定 風扇控制器的 讀取溫度差異值, 讀取溫度差異值位於 高4位元 表示为 0 - 15(F) 内
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="pCurrentDeltaTemperature">所取得到的 目前的讀取溫度差異值</param>
        /// <param name="pCurrentTemperatureInputSelection">目前該風扇控制器的溫度偵測器來源選擇設定值</param>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(int fanControlIndex, out int pCurrentDeltaTemperature, out int pCurrentTemperatureInputSelection)
        {
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;
            int physicalLow8EcIndex = 0;
            byte rawValue = 0;
            bool isReadSuccessed = false;


            // Both outputs start at 0. They stay 0 for a missing or empty table, an index past the
            // last body, a failed read, or a raw byte of 0.
            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;
            if (m_fanControlSpaceOffsets == null)
            {
                return;
            }
            else if (m_fanControlSpaceOffsets.Count == 0)
            {
                return;
            }
            else if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return;
            }

            physicalLow8EcIndex = fanConfigOffset.TemperatureInputSelection;
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed)
            {
                return;
            }

            if (rawValue == 0)
            {
                return;
            }
            // Low nibble is the sensor selection and high nibble the delta: raw 0x23 gives
            // selection 3 and delta 2, and raw 0xF5 gives selection 5 and delta 15.
            pCurrentTemperatureInputSelection = rawValue & 0xf;
            pCurrentDeltaTemperature = (rawValue >> 4) & 0xf;
        }

        /// <summary>
        /// 取得該 指定 風扇控制器的 讀取溫度差異值 及 溫度偵測器來源選擇設定值
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="pCurrentDeltaTemperature">所取得到的 目前的讀取溫度差異值</param>
        /// <param name="pCurrentTemperatureInputSelection">目前該風扇控制器的溫度偵測器來源選擇設定值</param>
        private void RetrieveDeltaTemperatureAndTemperatureInputSelection(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, out int pCurrentDeltaTemperature, out int pCurrentTemperatureInputSelection)
        {
            int physicalLow8EcIndex = 0;
            byte rawValue = 0;
            bool isReadSuccessed = false;


            pCurrentDeltaTemperature = 0;
            pCurrentTemperatureInputSelection = 0;

            // Same decoding as the index overload, starting from a body the caller already
            // resolved; a zero selection offset stands for a body that was never built.
            if (fanConfigOffset.TemperatureInputSelection == 0)
            {
                return;
            }

            physicalLow8EcIndex = fanConfigOffset.TemperatureInputSelection;
            rawValue = ReadByteEx(physicalLow8EcIndex, out isReadSuccessed);
            if (!isReadSuccessed)
            {
                return;
            }

            // A raw byte of 0 reports selection 0 and delta 0, which the masks below would also
            // produce.
            if (rawValue == 0)
            {
                return;
            }
            pCurrentTemperatureInputSelection = rawValue & 0xf;
            pCurrentDeltaTemperature = (rawValue >> 4) & 0xf;
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 讀取溫度差異值, 讀取溫度差異值位於 高4位元 表示为 0 - 15 内
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="newDeltaTemperature">所設定的 讀取溫度差異值</param>
        /// <returns>True for success.</returns>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private bool UpdateDeltaTemperature(int fanControlIndex, int newDeltaTemperature)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;
            int physicalLow8EcIndex = 0;
            byte configRawValueLow8 = 0;
            byte oldConfigRawValueLow8 = 0;
            bool isReadSuccessed = false;


            // A null, empty or too-short table returns false before any read.
            if (m_fanControlSpaceOffsets == null)
            {
                return result;
            }
            else if (m_fanControlSpaceOffsets.Count == 0)
            {
                return result;
            }
            else if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return result;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return result;
            }

            physicalLow8EcIndex = fanConfigOffset.TemperatureInputSelection;
            // The current byte is reduced to its low nibble so only the selection survives, then a
            // positive delta is masked to 4 bits and shifted in. Example: stored 0x53 with delta 2
            // gives 0x23, delta 18 masks to 2 and gives the same, and delta 0 or below writes
            // 0x03, clearing the old delta.
            oldConfigRawValueLow8 = Convert.ToByte(ReadByteEx(physicalLow8EcIndex, out isReadSuccessed) & 0x0f);
            configRawValueLow8 = oldConfigRawValueLow8;
            if (newDeltaTemperature > 0)
            {
                configRawValueLow8 = Convert.ToByte(((newDeltaTemperature & 0x0f) << 4) | oldConfigRawValueLow8);
            }
            WriteByteEx(physicalLow8EcIndex, configRawValueLow8);

            result = true;
            return result;
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 讀取溫度差異值, 讀取溫度差異值位於 高4位元 表示为 0 - 15 内
        /// </summary>
        /// <param name="fanConfigOffset">風扇控制器組態索引</param>
        /// <param name="newDeltaTemperature">所設定的 讀取溫度差異值</param>
        /// <returns>True for success.</returns>
        private bool UpdateDeltaTemperature(ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset, int newDeltaTemperature)
        {
            bool result = false;
            int physicalLow8EcIndex = 0;
            byte configRawValueLow8 = 0;
            byte oldConfigRawValueLow8 = 0;
            bool isReadSuccessed = false;


            if (fanConfigOffset.TemperatureInputSelection == 0)
            {
                return result;
            }

            physicalLow8EcIndex = fanConfigOffset.TemperatureInputSelection;
            // Same merge rule as the index overload: stored 0x53 with delta 4 becomes 0x43.
            oldConfigRawValueLow8 = Convert.ToByte(ReadByteEx(physicalLow8EcIndex, out isReadSuccessed) & 0x0f);
            configRawValueLow8 = oldConfigRawValueLow8;
            if (newDeltaTemperature > 0)
            {
                configRawValueLow8 = Convert.ToByte(((newDeltaTemperature & 0x0f) << 4) | oldConfigRawValueLow8);
            }
            // Here the result of WriteByteEx is what the method returns.
            result = WriteByteEx(physicalLow8EcIndex, configRawValueLow8);
            return result;
        }

        /// <summary>
        /// 設定 指定 風扇控制器的 (偵測溫度的)感溫器輸入通道, 感溫器輸入通道位於 低4位元
        /// </summary>
        /// <param name="fanControlIndex">風扇控制器索引值.從 0 開始</param>
        /// <param name="newTemperatureInputSelection">感溫器輸入通道Index(0 - 5)</param>
        /// <returns>True for success</returns>
        /// <exception cref="PhysicalMemoryArgumentException">指定位移值不合法</exception>
        private bool UpdateTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool result = false;
            ITH2RamSmartGuardianFanConfigOffsetV0100 fanConfigOffset = null;
            int physicalLow8EcIndex = 0;
            byte configRawValueLow8 = 0;
            byte oldConfigRawValueLow8 = 0;
            bool isReadSuccessed = false;


            // Returns false before any read when the table is null, as on an instance whose chip
            // or version was not accepted, or when it is empty or too short.
            if (m_fanControlSpaceOffsets == null)
            {
                return result;
            }
            else if (m_fanControlSpaceOffsets.Count == 0)
            {
                return result;
            }
            else if (fanControlIndex >= m_fanControlSpaceOffsets.Count)
            {
                return result;
            }

            fanConfigOffset = m_fanControlSpaceOffsets[fanControlIndex];
            if (fanConfigOffset == null)
            {
                return result;
            }

            physicalLow8EcIndex = fanConfigOffset.TemperatureInputSelection;
            // The high nibble (delta) is kept and the low nibble replaced. Stored 0x23 with
            // selection 5 becomes 0x25; selection 17 masks to 1, giving 0x21; selection 0 or below
            // writes 0x20.
            oldConfigRawValueLow8 = Convert.ToByte(ReadByteEx(physicalLow8EcIndex, out isReadSuccessed) & 0xf0);
            configRawValueLow8 = oldConfigRawValueLow8;
            if (newTemperatureInputSelection > 0)
            {
                configRawValueLow8 = Convert.ToByte(oldConfigRawValueLow8 | ((newTemperatureInputSelection & 0x0f)));
            }
            // One byte write carries both nibbles, so the delta set by UpdateDeltaTemperature
            // stays as it was.
            WriteByteEx(physicalLow8EcIndex, configRawValueLow8);

            result = true;
            return result;
        }
        #endregion
        #endregion
    }
}
