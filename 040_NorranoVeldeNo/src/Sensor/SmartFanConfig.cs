/*
 * Holds one fan setup in settable properties, pairing a single fixed-mode SmartGuardian config
 * with a collection for smart mode; the parameterless constructor lets it be built property by
 * property.
 */
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Sensor
{
    public class SmartFanConfig
    {
        public string Title { set; get; }
        public FanTemperatureInput TemperatureInput { set; get; }
        public FanConfigMode Mode { set; get; }
        public bool SwHardwareMonitor { set; get; }
        public SmartGuardianFanConfig FixedModeConfig { set; get; }
        public SmartGuardianFanConfigCollection SmartModeConfig { set; get; }

        public SmartFanConfig()
        {

        }
    }
}
