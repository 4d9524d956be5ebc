using System.Collections.Generic;
using Norrano.GraphicsCard.Common.Amd;

namespace Norrano.GraphicsCard.Common.Profiles
{
    /// <summary>
    /// One saved tuning value; FeatureId holds an AMD or NVIDIA feature enum as an int and is cast
    /// back by FindData.IndexOf.
    /// </summary>
    public class PerformanceConfig
    {
        // Description:
        //  The ID of the feature.
        public int FeatureId { get; set; }

        // Description:
        //  The the current value of the feature.
        public float CurrentValue { get; set; }
    }

    public class FanSpeedConfig
    {
        //Description:
        //  The fan speed customized flag
        public TuningConfigDataFanCustomizedFlag CustomizedFlag { get; set; }
        // Description:
        //  The currentvalue of the fan.
        public float CurrentValue { get; set; }
    }

    /// <summary>
    /// A saved tuning profile for one adapter, keyed by vendor and hardware ids.
    /// </summary>
    public class GraphicsCardConfigData
    {
        // Description:
        //  Graphics Hardware Vendor type of the display adapter.
        public GraphicsHardwareVendor Vendor { get; set; }
        // Description:
        //  The Device Vendor ID of the display adapter 
        public uint DeviceVendorId { get; set; }
        // Description:
        //  The Sub System ID of the display adapter 
        public uint SubSystemId { get; set; }
        // Description:
        //  The Revision ID of the display adapter
        public uint RevisionId { get; set; }
        // Description:
        //  The Extenal Device ID of the display adapter 
        public uint ExtDeviceId { get; set; }
        // Description:
        //  A Collection of the PerformanceConfig.
        public List<PerformanceConfig> PerformanceConfigs { get; set; }
        // Description:
        //  The FanSpeedConfig of the display adapter.
        public FanSpeedConfig FanConfig { get; set; }

        // Description:
        //  Initial the GraphicsCardConfigData with default values.
        public GraphicsCardConfigData()
        {
            // Unknown vendor and zero ids mark a profile not yet tied to an adapter.
            Vendor = GraphicsHardwareVendor.Unknown;
            DeviceVendorId = 0;
            SubSystemId = 0;
            RevisionId = 0;
            ExtDeviceId = 0;
            // The list and fan config start non-null and empty, so a new profile holds no feature
            // values and an uncustomized fan at 0.
            PerformanceConfigs = new List<PerformanceConfig>();
            FanConfig = new FanSpeedConfig();
            FanConfig.CustomizedFlag = TuningConfigDataFanCustomizedFlag.None;
            FanConfig.CurrentValue = 0;
        }
    }
}
