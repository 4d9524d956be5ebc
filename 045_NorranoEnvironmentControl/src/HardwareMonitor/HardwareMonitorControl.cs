/*
 * Public front for hardware monitoring: Initialize chooses a concrete HardwareMonitor
 * implementation, and every other call is forwarded to it. The HwRegister source reads the
 * motherboard group number through the Intel or AMD health identifier, and the size of that number
 * decides between two register-based monitors. Every source type other than HwRegister uses the
 * SMI monitor. Until a monitor exists, the data calls leave the caller's collection untouched and
 * the temperature checks return false.
 */
using System;
using Norrano.Processor;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// 硬體監控的控制
    /// </summary>
    [Serializable]
    public class HardwareMonitorControl : IHardwareMonitorControl
    {
        #region Fields

        /// <summary>
        /// 硬體監控的實體物件
        /// </summary>
        private HardwareMonitor m_hardwareMonitorManager;

        #endregion

        #region Constructor

        /// <summary>
        /// 初始化HardwareMonitorControl類別的新執行個體
        /// </summary>
        public HardwareMonitorControl()
        {
            // SourceType starts at the enum default and keeps it until InitializeBySelection
            // creates a monitor.
            this.SourceType = default(HardwareMonitorSourceTypes);
        }

        #endregion

        #region Properties

        /// <summary>
        /// 取得目前使用資源類型的屬性值
        /// </summary>
        public HardwareMonitorSourceTypes SourceType { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sourceType">使用資源類型</param>
        public void Initialize(HardwareMonitorSourceTypes sourceType)
        {
            // Multi-language support is turned on when the caller does not choose.
            Initialize(sourceType, true);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sourceType">使用資源類型</param>
        /// <param name="bEnableMultiLanguage">是否開啟多國語系的布林值</param>
        public void Initialize(HardwareMonitorSourceTypes sourceType, bool bEnableMultiLanguage)
        {
            InitializeBySelection(sourceType, bEnableMultiLanguage);
        }

        /// <summary>
        /// 取得當前感側狀態
        /// </summary>
        /// <param name="sensorType">感側器類型</param>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        public void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // Without a monitor, for example before Initialize or after an HwRegister probe that
            // found no group number, the collection passed in is returned unchanged.
            if (this.m_hardwareMonitorManager == null)
            {
                return;
            }

            this.m_hardwareMonitorManager.GetCurrentMonitoredData(sensorType, ref pHwMonitoredDatas);
        }

        /// <summary>
        /// 獲取當前監控資料
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            // The shortest overload asks for both frequency and processor energy data.
            GetCurrentMonitoredData(ref pHwMonitoredDatas, true, true);
        }

        /// <summary>
        /// 獲取當前監控資料
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        /// <param name="bFrequencyDatas">頻率數值的布林值.同GetFrequencyDatas參數在True的時候結果相同</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            // Only the frequency choice is exposed here; processor energy data is always
            // requested.
            GetCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas, true);
            
        }

        /// <summary>
        /// 獲取當前監控資料
        /// </summary>
        /// <param name="pHwMonitoredDatas">硬體監控收集的傳址參數</param>
        /// <param name="bFrequencyDatas">頻率數值的布林值</param>
        /// <param name="bProcessorEnergyDatas">處理器輸出功耗數值的布林值</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas)
        {
            if (this.m_hardwareMonitorManager == null)
            {
                return;
            }

            this.m_hardwareMonitorManager.GetCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas, bProcessorEnergyDatas);
        }

        /// <summary>
        /// 檢查目標UUID是否為支援零度以下溫度裝置
        /// </summary>
        /// <param name="targetDeviceUUID">溫度裝置列舉UUID</param>
        /// <returns>布林值</returns>
        public bool IsSubzeroTemperatureDeviceUUID(ushort targetDeviceUUID)
        {
            if (this.m_hardwareMonitorManager == null)
            {
                // Reports false when no monitor exists, so callers cannot tell a missing monitor
                // from a device that has no subzero range.
                return false;
            }

            return this.m_hardwareMonitorManager.IsSubzeroTemperatureDeviceUUID(targetDeviceUUID);
        }

        /// <summary>
        /// 檢查目標值是否在溫度裝置列舉UUID的範圍內
        /// </summary>
        /// <param name="targetDeviceUUID">溫度裝置列舉UUID</param>
        /// <param name="targetValue">目標值</param>
        /// <returns>布林值</returns>
        public bool IsValueOutOfRange4Temperature(ushort targetDeviceUUID, float targetValue)
        {
            if (this.m_hardwareMonitorManager == null)
            {
                // Without a monitor, no value is reported as out of range.
                return false;
            }

            return this.m_hardwareMonitorManager.IsValueOutOfRange4Temperature(targetDeviceUUID, targetValue);
        }

        /// <summary>
        /// Builds the monitor for the requested source. SourceType is reset first and set again
        /// only when a monitor is created. With HwRegister and a group number of 0, no new monitor
        /// is made, and a monitor left by an earlier Initialize call stays in use.
        /// </summary>
        private void InitializeBySelection(HardwareMonitorSourceTypes sourceType, bool bEnableMultiLanguage)
        {
            ProcessorVendors eProcessorType = default(ProcessorVendors);
            UInt32 uiPreparation = 0;
            ulong uGroupNumber = 0;
            
            this.SourceType = default(HardwareMonitorSourceTypes);

            switch (sourceType)
            {
                case HardwareMonitorSourceTypes.HwRegister:
                    // The processor vendor decides which motherboard health identifier supplies
                    // the group number. For any other vendor, uGroupNumber stays 0 and no monitor
                    // is created.
                    ProcessorInterpretor.GetProcessorManufacturerByPreparation(out eProcessorType, out uiPreparation);
                    switch (eProcessorType)
                    {
                        case ProcessorVendors.Intel:
                            MotherboardHealthIdentifier.Instance.GetGroupNumber(true, out uGroupNumber);
                            break;
                        case ProcessorVendors.Amd:
                            Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentifier.Instance.GetGroupNumber(true, out uGroupNumber);
                            break;
                        default:
                            break;
                    }

                    // The group number range picks the monitor: for example, 0x00012345 is above
                    // 0xFFFF and gets HardwareMonitorHwRegister, 0x1234 gets
                    // HardwareMonitorHwRegisterGNXXXX, and 0 gets neither.
                    if (uGroupNumber > 0x0000FFFF)
                    {
                        this.m_hardwareMonitorManager = new HardwareMonitorHwRegister(bEnableMultiLanguage);
                        this.SourceType = sourceType;
                    }
                    else if (uGroupNumber > 0x00000000 && uGroupNumber <= 0x0000FFFF)
                    {
                        this.m_hardwareMonitorManager = new HardwareMonitorHwRegisterGNXXXX(bEnableMultiLanguage);
                        this.SourceType = sourceType;
                    }
                    break;
                default:
                    // Any source type other than HwRegister ends here, and SourceType is recorded
                    // as SMI whatever value was passed in.
                    this.m_hardwareMonitorManager = new HardwareMonitorSmi(bEnableMultiLanguage);
                    this.SourceType = HardwareMonitorSourceTypes.SMI;
                    break;
            }
        }

        #endregion
    }
}
