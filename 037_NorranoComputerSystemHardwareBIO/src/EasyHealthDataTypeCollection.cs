/*
 * Plain classes carry per-device data between the feature interfaces and their callers: a
 * description per device kind with its attribute flags, value ranges for settable devices, and an
 * index/value pair for batch writes. Each description's constructor creates its Attribute object
 * and, for setup and voltage, an empty ValueRanges list. A freshly built description therefore
 * never holds null in those properties, while its string properties start as null.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Pairs a device index with a value; a list of these feeds the batch SetCurrentValue overloads
    /// of IEasySetup and IEasyVoltage.
    /// </summary>
    public class EasyCurrentValue
    {
        public UInt64 DeviceIndex { get; set; }
        public UInt64 CurrentValue { get; set; }
    }

    /// <summary>
    /// Describes one stepped range by base value, increment, maximum and precision, all unsigned
    /// 64-bit; nothing here checks that BaseValue does not exceed MaximumValue.
    /// </summary>
    public class EasyValueRange
    {
        public UInt64 Precision { get; set; }
        public UInt64 BaseValue { get; set; }
        public UInt64 Increment { get; set; }
        public UInt64 MaximumValue { get; set; }
    }

    public class EasyHealthDeviceAttribute
    {
        public Byte ApplicationId { get; set; }
        public Byte Classification { get; set; }
    }

    public class EasyHealthDeviceDescription
    {
        public EasyHealthDeviceDescription()
        {
            // Created here so callers can set Attribute fields without a null check; the setter
            // still allows replacing it with null.
            this.Attribute = new EasyHealthDeviceAttribute();
        }

        public UInt64 DeviceName { get; set; }
        public UInt16 DeviceUUID { get; set; }
        public Boolean bHardwareMonitor { get; set; }
        public EasyHealthDeviceAttribute Attribute { get; set; }
        public UInt64 AttributeValue { get; set; }
        public UInt64 Resolution { get; set; }
        public UInt64 DefaultValue { get; set; }
        public UInt64 CurrentValue { get; set; }
        public UInt64 ThresholdWarningValue { get; set; }
        public UInt64 ThresholdCriticalValue { get; set; }
    }

    public class EasySetupDeviceAttribute
    {
        /// <summary>
        /// FindBiosData.IndexOf compares this Byte with an Int32 argument, so only ids 0 through
        /// 255 can ever match.
        /// </summary>
        public Byte cApplicationId           { get; set; } 
        public Byte cClassification          { get; set; }
        
        public Boolean bModified            { get; set; }
        public Boolean bUnitStringAttached  { get; set; }
        public Boolean bSpecialStringAttached { get; set; }
        public Boolean bAutoOption          { get; set; }
        public Boolean bSpecialIndexBase33MHZ { get; set; }
        public Boolean bIndexBaseValue      { get; set; }
        public Boolean bNormalOptionExistence { get; set; }
        public Boolean bExternalReferenceBit { get; set; }
    }

    public class EasySetupDeviceDescription
    {
        public EasySetupDeviceDescription()
        {
            this.Attribute = new EasySetupDeviceAttribute();
            // Starts empty rather than null, so callers can add ranges or enumerate without
            // checking.
            this.ValueRanges = new System.Collections.Generic.List<EasyValueRange>();
        }

        public UInt64 StringTokenId { get; set; }
        public EasySetupDeviceAttribute Attribute { get; set; }
        public System.Collections.Generic.List<EasyValueRange> ValueRanges { get; set; }
        public UInt64 AttributeValue { get; set; }
        public UInt64 DefaultValue    { get; set; }
        public UInt64 CurrentValue    { get; set; }
        public UInt64 DeviceSettingCount { get; set; }
        /// <summary>
        /// SpecialString and UnitString are not initialized and stay null until set.
        /// </summary>
        public String SpecialString { get; set; }
        public String UnitString  { get; set; }
    }

    public class EasyVoltageDeviceAttribute
    {
        public Byte ApplicationId { get; set; }
        public Byte Classification { get; set; }
        public Boolean bShowOnly { get; set; }
        public Boolean bByPassSupport { get; set; }
        public Boolean bByPassState { get; set; }
        public Byte NumberofI2CDevice { get; set; }
        public Boolean bDVIDBaseValueExists { get; set; }
        public Boolean bOptionStringAttached { get; set; }
        public Boolean bModified { get; set; }
        public Boolean bUnitStringAttached { get; set; }
    }

    /// <summary>
    /// Same layout as EasySetupDeviceDescription, but it uses the voltage attribute type, which
    /// adds by-pass, I2C device count and show-only flags.
    /// </summary>
    public class EasyVoltageDeviceDescription
    {
        public EasyVoltageDeviceDescription()
        {
            this.Attribute = new EasyVoltageDeviceAttribute();
            this.ValueRanges = new System.Collections.Generic.List<EasyValueRange>();
        }

        public UInt64 StringTokenId { get; set; }
        public EasyVoltageDeviceAttribute Attribute { get; set; }
        public System.Collections.Generic.List<EasyValueRange> ValueRanges { get; set; }
        public UInt64 AttributeValue { get; set; }
        public UInt64 DefaultValue { get; set; }
        public UInt64 CurrentValue { get; set; }
        public UInt64 DeviceSettingCount { get; set; }
        public String SpecialString { get; set; }
        public String UnitString { get; set; }
    }
}
