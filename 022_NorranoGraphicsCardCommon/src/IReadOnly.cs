namespace Norrano.GraphicsCard.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes graphics hardware vendor.
    /// </summary>
    public enum GraphicsHardwareVendor : uint
    {
        /// <summary>
        /// The unknown vendor
        /// </summary>
        Unknown = 0x0000,

        /// <summary>
        /// NVIDIA
        /// </summary>
        NVIDIA = 0x10DE,

        /// <summary>
        /// AMD
        /// </summary>
        ATI = 0x1002
    }

    /// <summary>
    /// Entry point for enumerating adapters of both vendors. Each GetObjects overload fills the
    /// caller's list for one vendor.
    /// </summary>
    public interface IGraphicsCardControl
    {
        /// <summary>
        /// Determines whether API function has been supported.
        /// </summary>
        Boolean Supported { get; }
        
        /// <summary>
        /// Count of AMD adapters. NvidiaGpuCount below gives the NVIDIA count.
        /// </summary>
        int AmdGpuCount { get; }

        int NvidiaGpuCount { get; }

        /// <summary>
        /// The list is passed by ref, so an implementation may replace it as well as fill it.
        /// </summary>
        void GetObjects(ref List<Nvidia.INvidiaGeForceGraphicsWrapper> pNvidiaGeForceGraphicsWrappers);
        void GetObjects(ref List<Amd.IAmdRadeonGraphicsWrapper> pAmdRadeonGraphicsWrappers);
        /// <summary>
        /// The vendor argument selects which driver's version is returned.
        /// </summary>
        void GetDriverVersion(GraphicsHardwareVendor vendor, out string pDriverVersion);
            
    }


    /// <summary>
    /// Read-only adapter description shared by both vendors. The tuning methods are on the vendor
    /// interfaces.
    /// </summary>
    public interface IGraphicsHardware
    {
        /// <summary>
        /// Gets the Hardware Vendor
        /// </summary>
        GraphicsHardwareVendor Vendor { get; }

        /// <summary>
        /// Gets the hardware product name.
        /// </summary>
        String ProductName { get; }

        /// <summary>
        /// Gets the Paltform Adapter index.
        /// </summary>
        int AdapterIndex { get; }

        /// <summary>
        /// Gets the GPU bus number.
        /// </summary>
        int BusNumber { get; }

        /// <summary>
        /// Gets the GPU device number.
        /// </summary>
        int DeviceNumber { get; }

        /// <summary>
        /// Gets the GPU function number.
        /// </summary>
        int FunctionNumber { get; }

        /// <summary>
        /// Determines whether API function has been supported.
        /// </summary>
        Boolean Supported { get; }

        /// <summary>
        /// Gets the device vendor ID.
        /// </summary>
        UInt32 DeviceVendorId { get; }

        /// <summary>
        /// Gets the Sub-System ID.
        /// </summary>
        UInt32 SubSystemId { get; }

        /// <summary>
        /// Gets the Revision ID.
        /// </summary>
        UInt32 RevisionId { get; }

        /// <summary>
        /// Gets the Extension device ID.
        /// </summary>
        UInt32 ExtDeviceId { get; }

        /// <summary>
        /// Gets the GPU clock increment (precision).
        /// </summary>
        float FrequencyPrecision { get; }

        /// <summary>
        /// Gets the voltage step (precision).
        /// </summary>
        float VoltagePrecision { get; }

        /// <summary>
        /// Gets the graphics display device name.
        /// </summary>
        String DisplayName { get; }

        /// <summary>
        /// Gets the display type.
        /// </summary>
        int DisplayType { get; }
        int DisplayOutputType { get; }
        int DisplayConnector { get; }

        /// <summary>
        /// Determines whether object is in disposed state.
        /// </summary>
        Boolean IsDisposed { get; }

        /// <summary>
        /// Fills a structure that the caller supplies by ref.
        /// </summary>
        void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo);
    }

    #region GraphicsHardware
    /// <summary>
    /// Unknown is 0, so an uninitialized value reads as Unknown.
    /// </summary>
    public enum DisplayOutputType : int
    {
        /// <summary>
        /// The unknown display output type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The composite display output type.
        /// </summary>
        Composite = 1,

        /// <summary>
        /// The s video display output type.
        /// </summary>
        SVideo = 2,

        /// <summary>
        /// The analog display output type.
        /// </summary>
        Analog = 3,

        /// <summary>
        /// The digital display output type.
        /// </summary>
        Digital = 4,
    }

    /// <summary>
    /// Describes Connector Type.
    /// </summary>
    public enum DisplayConnectorType : int
    {
        /// <summary>
        /// The unknown connector type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// he VGA connector type.
        /// </summary>
        VGA = 1,

        /// <summary>
        /// he DVI-D connector type.
        /// </summary>
        DVI_D = 2,

        /// <summary>
        /// The DVI-I connector type.
        /// </summary>
        DVI_I = 3,

        /// <summary>
        /// The ATI CV Dongle (NonI2C NTSC) connector type.
        /// </summary>
        ATICVDONGLE_NTS = 4,

        /// <summary>
        /// The ATI CV Dongle (NonI2C JPN) connector type.
        /// </summary>
        ATICVDONGLE_JPN = 5,

        /// <summary>
        /// The ATI CV Dongle (NonI2C JPN) connector type.
        /// </summary>
        ATICVDONGLE_NONI2C_JPN = 6,

        /// <summary>
        /// The ATI CV Dongle (NonI2C NTSC) connector type.
        /// </summary>
        ATICVDONGLE_NONI2C_NTSC = 7,

        /// <summary>
        /// The PROPRIETARY connector type.
        /// </summary>
        PROPRIETARY = 8,

        /// <summary>
        /// The HDMI Type A connector type.
        /// </summary>
        HDMI_TYPE_A = 10,

        /// <summary>
        /// The HDMI Type B connector type.
        /// </summary>
        HDMI_TYPE_B = 11,

        /// <summary>
        /// The SVIDEO connector type.
        /// </summary>
        SVIDEO = 12,

        /// <summary>
        /// The composite connector type.
        /// </summary>
        Composite = 13,

        /// <summary>
        /// The RCA 3COMPONENT connector type.
        /// </summary>
        RCA_3COMPONENT = 14,

        /// <summary>
        /// The Display Port connector type
        /// </summary>
        DisplayPort = 15,

        /// <summary>
        /// The embedded Display Port connector type
        /// </summary>
        EDP = 16,

        /// <summary>
        /// The Wireless Display connector type
        /// </summary>
        WirelessDisplay = 17,
    }

    /// <summary>
    /// Describes Display Type.
    /// </summary>
    public enum DisplayType : int
    {
        /// <summary>
        /// The monitor display type.
        /// </summary>
        Monitor = 0,

        /// <summary>
        /// The television display type.
        /// </summary>
        Television = 1,

        /// <summary>
        /// The LCD flat panel display type.
        /// </summary>
        LcdPanel = 2,

        /// <summary>
        /// The digital flat panel display type
        /// </summary>
        DigitalFlatPanel = 3,

        /// <summary>
        /// The component video display type.
        /// </summary>
        ComponentVideo = 4,

        /// <summary>
        /// The projector display type.
        /// </summary>
        Projector = 5
    }

    /// <summary>
    /// Specifies the type of measurement for fan speed.
    /// </summary>
    public enum FanSpeedType
    {
        /// <summary>
        /// Percent of maximum speed.
        /// </summary>
        Percent = 0,

        /// <summary>
        /// The speed is expressed in revolutions-per-minute
        /// </summary>
        RPM = 1,

        /// <summary>
        /// User Define(Auto Only)
        /// </summary>
        UserDefined = 2
    }

    #endregion

    /// <summary>
    /// Tags what a tuning value measures, and each member's doc gives its unit. A Frequency value
    /// of 7500 means 7500 × 100 kHz, which is 750 MHz.
    /// </summary>
    public enum TuningConfigDataType : int
    {
        /// <summary>
        /// Undefined tuning config data type.
        /// </summary>
        None = 0,

        /// <summary>
        /// The clock frequency in 100 Kilo-hertz.
        /// </summary>
        Frequency = 1,

        /// <summary>
        /// The voltage control, in millivolts.
        /// </summary>
        Voltage = 2,

        /// <summary>
        /// The fan speed control.
        /// </summary>
        Fan = 3,

        /// <summary>
        /// The temperature control, in degrees Celsius.
        /// </summary>
        Temperature = 4,
    }

    /// <summary>
    /// UserDefined is 3 here but 2 in FanSpeedType, so values of the two enums cannot be cast into
    /// each other.
    /// </summary>
    public enum TuningConfigDataFanCustomizedFlag : int
    {
        None = 0,
        Automatic = 1,
        Manual = 2,
        UserDefined = 3
    }
}
