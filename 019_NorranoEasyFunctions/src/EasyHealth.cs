/*
 * Holds the device records that the easy health, first-generation easy setup and second-generation
 * easy voltage interfaces fill in and return. Each description pairs an attribute object of flags
 * with raw numeric values. The setup and voltage descriptions also carry a list of value ranges
 * plus optional unit and special strings. Constructors create the attribute and range list up
 * front, so a fresh description never has them null; the string properties start null. No type
 * here validates or links its fields; keeping them consistent is up to the code that fills them.
 */
using System;
using System.Collections.Generic;
using Norrano.EasyFunctions.XML;

namespace Norrano.EasyFunctions
{
    #region data structure for easy health
    /// <summary>
    /// 2nd generation: easy health
    /// device attribute
    /// </summary>
    public class EasyHealthDeviceAttribute
    {
        public byte ApplicationId { get; set; }

        public byte Classification { get; set; }
    }

    /// <summary>
    /// 2nd generation: easy health
    /// device description
    /// </summary>
    public class EasyHealthDeviceDescription
    {
        #region constructor
        /// <summary>
        /// Creating the attribute here lets callers set Attribute.ApplicationId right away without
        /// a null check.
        /// </summary>
        public EasyHealthDeviceDescription()
        {
            Attribute = new EasyHealthDeviceAttribute();
        }
        #endregion

        #region property
        /// <summary>
        /// 設備名稱的字串資源識別碼
        /// </summary>
        public ulong DeviceName { get; set; }

        /// <summary>
        /// Device UUID
        /// </summary>
        public ushort DeviceUUID { get; set; }

        /// <summary>
        /// Y: 支援「硬體監控」功能。
        /// </summary>
        public bool bHardwareMonitor { get; set; }

        /// <summary>
        /// Settable, so assigning null undoes the guarantee the constructor gives.
        /// </summary>
        public EasyHealthDeviceAttribute Attribute { get; set; }

        /// <summary>
        /// 設備屬性內容
        /// </summary>
        public ulong AttributeValue { get; set; }

        /// <summary>
        /// 解析度
        /// </summary>
        public ulong Resolution { get; set; }

        /// <summary>
        /// 預設數值
        /// </summary>
        public ulong DefaultValue { get; set; }

        /// <summary>
        /// 目前數值
        /// </summary>
        public ulong CurrentValue { get; set; }

        /// <summary>
        /// 警告數值
        /// </summary>
        public ulong ThresholdWarningValue { get; set; }

        /// <summary>
        /// 異常數值
        /// </summary>
        public ulong ThresholdCriticalValue { get; set; }
        #endregion
    }
    #endregion

    #region data structure for VeldeNo 5
    /// <summary>
    /// 1st generation: easy setup
    /// device attribute
    /// </summary>
    public class EasySetupDeviceAttribute
    {
        #region property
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
        #endregion
    }

    /// <summary>
    /// 1st generation: easy setup
    /// device description
    /// </summary>
    public class EasySetupDeviceDescription
    {
        #region constructor
        /// <summary>
        /// ValueRanges starts empty rather than null, so callers can Add to it at once; an empty
        /// list means no ranges were stored.
        /// </summary>
        public EasySetupDeviceDescription()
        {
            Attribute = new EasySetupDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }
        #endregion

        #region property
        /// <summary>
        /// IEasySetup.GetTitle takes a ushort token, so passing this ulong there needs an explicit
        /// narrowing cast.
        /// </summary>
        public ulong StringTokenId { get; set; }

        public EasySetupDeviceAttribute Attribute { get; set; }

        public List<EasyValueRange> ValueRanges { get; set; }

        /// <summary>
        /// Plain auto-property; nothing keeps it in step with the Attribute object above.
        /// </summary>
        public ulong AttributeValue { get; set; }

        public ulong DefaultValue { get; set; }

        public ulong CurrentValue { get; set; }

        /// <summary>
        /// Separate from ValueRanges.Count; nothing here ties the two together.
        /// </summary>
        public ulong DeviceSettingCount { get; set; }

        /// <summary>
        /// Null until set; the bSpecialStringAttached and bUnitStringAttached flags are not checked
        /// against these strings.
        /// </summary>
        public string SpecialString { get; set; }

        public string UnitString { get; set; }
        #endregion
    }
    #endregion

    #region data structure for easy voltage

    /// <summary>
    /// 2nd generation: easy voltage
    /// device attribute
    /// </summary>
    public class EasyVoltageDeviceAttribute
    {
        #region property
        public byte ApplicationId { get; set; }

        public byte Classification { get; set; }

        public bool bShowOnly { get; set; }

        public bool bByPassSupport { get; set; }

        public bool bByPassState { get; set; }

        /// <summary>
        /// A byte, so at most 255 devices can be recorded.
        /// </summary>
        public byte NumberofI2CDevice { get; set; }

        public bool bDVIDBaseValueExists { get; set; }

        public bool bOptionStringAttached { get; set; }

        public bool bModified { get; set; }

        public bool bUnitStringAttached { get; set; }
        #endregion
    }

    /// <summary>
    /// 2nd generation: easy voltage
    /// device description
    /// </summary>
    public class EasyVoltageDeviceDescription
    {
        #region constructor

        /// <summary>
        /// Same setup as the setup description: an attribute object and an empty range list, with
        /// the strings left null.
        /// </summary>
        public EasyVoltageDeviceDescription()
        {
            Attribute = new EasyVoltageDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }
        #endregion

        #region property

        /// <summary>
        /// IEasyVoltage.GetTitle takes a ulong token, so this value passes to it unchanged.
        /// </summary>
        public ulong StringTokenId { get; set; }

        public EasyVoltageDeviceAttribute Attribute { get; set; }

        public List<EasyValueRange> ValueRanges { get; set; }

        public ulong AttributeValue { get; set; }

        public ulong DefaultValue { get; set; }

        public ulong CurrentValue { get; set; }

        public ulong DeviceSettingCount { get; set; }

        public string SpecialString { get; set; }

        public string UnitString { get; set; }
        #endregion
    }

    #endregion
}
