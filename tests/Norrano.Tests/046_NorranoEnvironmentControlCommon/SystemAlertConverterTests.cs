using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert;
using Xunit;

namespace Norrano.Tests.EnvironmentControlCommon
{
    public class SystemAlertConverterTests
    {
        // A two-ended temperature alert of 20..80 °C shown in Fahrenheit reads 68..176 °F.
        [Fact]
        public void RangeSelectionTemperatureIsShownInFahrenheit()
        {
            var stored = new SystemAlertDataConfig { Title = "CPU", DeviceUUID = 0x0200, Type = SensorTypes.Temperature, SelectingRangeType = TuningSelectingRangeTypes.Both };
            stored.SelectionRange.Precision = 1;
            stored.SelectionRange.LowerValue = 20;
            stored.SelectionRange.UpperValue = 80;
            var storedConfigs = new List<SystemAlertDataConfig> { stored };
            var shown = new SystemAlertRangeSelectionControlDataConfigCollection();

            SystemAlertConverter.ToControlDataConfig(ref storedConfigs, ref shown, false);

            Assert.Equal(68.0f, shown[0].SelectionRange.MinimumValue);
            Assert.Equal(176.0f, shown[0].SelectionRange.MaximumValue);
        }
    }
}
