/*
 * Plain data objects hold one saved graphics-card profile: vendor and device identifiers, a list
 * of per-feature performance values and one fan setting. The profile stores pass a
 * GraphicsCardConfigData through ref parameters and convert it to XML and back through
 * XmlGenerater.
 */
using System.Collections.Generic;
using Norrano.Xml;

namespace Norrano.GraphicsCard
{
    public class PerformanceConfig
    {
        public int FeatureId { get; set; }
        public float CurrentValue { get; set; }
    }

    public class FanSpeedConfig
    {
        public TuningConfigDataFanCustomizedFlag CustomizedFlag { get; set; }

        public float CurrentValue { get; set; }
    }

    public class GraphicsCardConfigData
    {
        #region Constructor

        /// <summary>
        /// A new profile gets an Unknown vendor, zero identifiers, an empty performance list and a
        /// non-null fan setting, so callers can add entries or read FanConfig without null checks.
        /// </summary>
        public GraphicsCardConfigData()
        {
            this.Vendor = GraphicsHardwareVendor.Unknown;
            this.DeviceVendorId = 0;
            this.SubSystemId = 0;
            this.RevisionId = 0;
            this.ExtDeviceId = 0;

            this.PerformanceConfigs = new List<PerformanceConfig>();

            this.FanConfig = new FanSpeedConfig();
            this.FanConfig.CustomizedFlag = TuningConfigDataFanCustomizedFlag.None;
            this.FanConfig.CurrentValue = 0;
        }

        #endregion Constructor
        #region Properties

        public GraphicsHardwareVendor Vendor { get; set; }
        
        public uint DeviceVendorId { get; set; }
        public uint SubSystemId { get; set; }
        public uint RevisionId { get; set; }
        public uint ExtDeviceId { get; set; }

        public List<PerformanceConfig> PerformanceConfigs { get; set; }

        public FanSpeedConfig FanConfig { get; set; }

        #endregion Properties
    }
}
