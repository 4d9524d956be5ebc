/*
 * Settings of one fan control: speed control mode, temperature input, fan mode, one fixed-mode
 * slope config and a list of smart-mode ones, stored as XML by SmartFanConfigFile.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount
{
    public class SmartFanConfig
    {
        public String Title { get; set; }

        public FanSpeedControlModes ControlMode { get; set; }

        public FanTemperatureInput TemperatureInput { get; set; }

        public FanConfigMode Mode { get; set; }

        // SW Hardware Monitor enable / disable
        public bool SwHardwareMonitor { get; set; }

        public SmartGuardianFanConfig FixedModeConfig { get; set; }

        public SmartGuardianFanConfigCollection SmartModeConfig { get; set; }
    }
}
