namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    #region IHardwareMonitorControl Interface

    /// <summary>
    /// SensorTypes
    /// </summary>
    public enum SensorTypes
    {
        None = 0x00,
        Voltage = 0x01,
        Frequency = 0x02,
        Temperature = 0x03,
        Fan = 0x04,
        Control = 0x05,
        Power = 0x06,
        Current = 0x07,
        Flow = 0x08,
        Sound = 0x09,

        /// <summary>
        /// The Com reading 050's SystemInfoManagement asks for after the temperatures (kind named by
        /// that caller only).
        /// </summary>
        Com = 0x0A
    }

    /// <summary>
    /// Hardware monitor source types
    /// </summary>
    public enum HardwareMonitorSourceTypes
    {
        None = 0x00,

        HwRegister = 0x01,

        SMI = 0x02,

        /// <summary>
        /// The source the history recorder (044 HardwareMonitorRecorder) asks for; the monitor
        /// serves every source but HwRegister through SMI.
        /// </summary>
        Aida64 = 0x03,

        /// <summary>
        /// The shared-memory source 050's SystemInfoManagement asks for; like every source but
        /// HwRegister, the monitor serves it through SMI.
        /// </summary>
        ShareMemory = 0x04
    }

    /// <summary>
    /// Hardware monitor custom device UUID
    /// </summary>
    public enum HardwareMonitorCustomDeviceUUID
    {
        /// <summary>
        /// Custom device ids start at 0x100 and 0x500.
        /// </summary>
        CpuFrequecny = 0x100,
        CpuBclk = 0x101,
        CpuMultipilier = 0x102,
        MemFrequecny = 0x103,
        CpuEnergyPackage = 0x500,
        CpuEnergyDram = 0x501,
        CpuEnergyCores = 0x502,
        CpuEnergyGraphics = 0x503
    }

    /// <summary>
    /// Hardware monitor device uuid 4 begin definitions
    /// </summary>
    // v01.00.02
    public enum HardwareMonitorDeviceUuid4BeginDefinitions : ushort
    {
        /// <summary>
        /// Each value is the first device uuid in its block. Sub-blocks sit at 0x10 steps, such as
        /// temperature 0x0200 and subzero 0x0210.
        /// </summary>
        Voltage = 0x0000,
        Frequency = 0x0100,
        Temperature = 0x0200,
        SubzeroTemperature = 0x0210,
        GPU_Temperature = 0x0220,
        FanHub_Temperature = 0x0230,
        Fan = 0x0300,
        GPU_Fan = 0x0310,
        FanHub_Fan = 0x0320,
        Control = 0x0400,
        Power = 0x0500,
        Sound = 0x0600
    }

    /// <summary>
    /// IHardwareMonitorControl interface
    /// </summary>
    public interface IHardwareMonitorControl
    {
        /// <summary>
        /// The source chosen at Initialize.
        /// </summary>
        HardwareMonitorSourceTypes SourceType { get; }

        /// <summary>
        /// The second overload also turns on multi-language names.
        /// </summary>
        void Initialize(HardwareMonitorSourceTypes sourceType);

        void Initialize(HardwareMonitorSourceTypes sourceType, bool bEnableMultiLanguage);

        void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas);

        void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas);

        /// <summary>
        /// The extra flags add frequency data and processor energy data to the returned collection.
        /// </summary>
        void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas);

        void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas);

        /// <summary>
        /// // Check Target DeviceUUID if contains in the Subzero Temperature Series.    
        /// </summary>
        /// <param name="targetDeviceUUID"></param>
        /// <returns></returns>
        bool IsSubzeroTemperatureDeviceUUID(ushort targetDeviceUUID);

        /// <summary>
        /// A method that check if the
        ///              value of the target sensor/hw monitor device is out of
        ///              the range of predefined range. This method has intelligent.
        ///          if the target device is subzero, the range has tow parts,

        ///              it will check if it's out of range when the target range
        ///              is in +, and -.
        ///          if it's not subzero, it will check if out of range of 0 to 150
        /// </summary>
        /// <param name="targetDeviceUUID"></param>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        bool IsValueOutOfRange4Temperature(ushort targetDeviceUUID, float targetValue);

    }

    #endregion


}
