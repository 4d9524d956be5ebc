/*
 * Plain data classes that describe devices with settable values. The health, setup and voltage
 * descriptions each carry an attribute object, and the setup and voltage ones also hold a list of
 * value ranges. Each description constructor creates its attribute object, and its list where it
 * has one. A new instance therefore never has those members null until they are reassigned.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// Pairs a device index with its current value.
    /// </summary>
    public class EasyCurrentValue
    {
        public ulong DeviceIndex { get; set; }
        public ulong CurrentValue { get; set; }
    }
    /// <summary>
    /// One range entry of a setup or voltage description, held as four unsigned fields. Nothing
    /// here checks how the fields relate to each other.
    /// </summary>
    public class EasyValueRange
    {
        public ulong Precision { get; set; }
        public ulong BaseValue { get; set; }
        public ulong Increment { get; set; }
        public ulong MaximumValue { get; set; }
    }

    public class EasyHealthDeviceAttribute
    {
        public byte ApplicationId { get; set; }
        public byte Classification { get; set; }
    }

    /// <summary>
    /// The constructor creates only Attribute, because this class has no range list. Its threshold
    /// fields are plain values with no check against CurrentValue.
    /// </summary>
    public class EasyHealthDeviceDescription
    {
        public EasyHealthDeviceDescription() { Attribute = new EasyHealthDeviceAttribute(); }
        public ulong DeviceName { get; set; }
        public ushort DeviceUUID { get; set; }
        public bool bHardwareMonitor { get; set; }
        public EasyHealthDeviceAttribute Attribute { get; set; }
        public ulong AttributeValue { get; set; }
        public ulong Resolution { get; set; }
        public ulong DefaultValue { get; set; }
        public ulong CurrentValue { get; set; }
        public ulong ThresholdWarningValue { get; set; }
        public ulong ThresholdCriticalValue { get; set; }
    }

    public class EasySetupDeviceAttribute
    {
        public byte cApplicationId { get; set; }
        public byte cClassification { get; set; }
        public bool bModified { get; set; }
        public bool bUnitStringAttached { get; set; }
        public bool bSpecialStringAttached { get; set; }
        public bool bAutoOption { get; set; }
        public bool bSpecialIndexBase33MHZ { get; set; }
        public bool bIndexBaseValue { get; set; }
        public bool bNormalOptionExistence { get; set; }
        public bool bExternalReferenceBit { get; set; }
    }
   
    /// <summary>
    /// Has the same members as EasyVoltageDeviceDescription except for the attribute type, so a
    /// change to one shape may need a matching change in the other.
    /// </summary>
    public class EasySetupDeviceDescription
    {
        public EasySetupDeviceDescription()
        {
            Attribute = new EasySetupDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }

        public ulong StringTokenId { get; set; }
        public EasySetupDeviceAttribute Attribute { get; set; }
        public List<EasyValueRange> ValueRanges { get; set; }
        public ulong AttributeValue { get; set; }
        public ulong DefaultValue { get; set; }
        public ulong CurrentValue { get; set; }
        public ulong DeviceSettingCount { get; set; } 
        public string SpecialString { get; set; }
        public string UnitString { get; set; }
    }

    /// <summary>
    /// Flag and count fields only. Nothing in this class sets them beyond their default false and
    /// zero.
    /// </summary>
    public class EasyVoltageDeviceAttribute
    {
        public byte ApplicationId { get; set; }
        public byte Classification { get; set; }
        public bool bShowOnly { get; set; }
        public bool bByPassSupport { get; set; }
        public bool bByPassState { get; set; }
        public byte NumberofI2CDevice { get; set; }
        public bool bDVIDBaseValueExists { get; set; }
        public bool bOptionStringAttached { get; set; }
        public bool bModified { get; set; }
        public bool bUnitStringAttached { get; set; }
    }

    public class EasyVoltageDeviceDescription
    {
        public EasyVoltageDeviceDescription()
        {
            Attribute = new EasyVoltageDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }

        public ulong StringTokenId { get; set; }
        public EasyVoltageDeviceAttribute Attribute { get; set; }
        public List<EasyValueRange> ValueRanges { get; set; }
        public ulong AttributeValue { get; set; }
        public ulong DefaultValue { get; set; }
        public ulong CurrentValue { get; set; }
        public ulong DeviceSettingCount { get; set; }
        public string SpecialString { get; set; }
        public string UnitString { get; set; }
    }

} //namespace.
