using System.Collections.Generic;
using System.IO;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Xunit;

namespace Norrano.Tests.SIVProfile
{
    public class SystemAlertConfigStoreTests
    {
        private static List<SystemAlertDataConfig> New() { return new List<SystemAlertDataConfig>(); }

        // Create the default alerts for a fan and a temperature sensor, read them back, change the
        // temperature limit and read the change back, through the registry store and the file store
        // (SystemAlertConfig.xml).
        [Theory]
        [InlineData(ProfileSaveTypes.WindowsRegistry)]
        [InlineData(ProfileSaveTypes.File)]
        public void AlertConfigIsCreatedReadBackAndChanged(ProfileSaveTypes store)
        {
            string folder = Path.Combine(Path.GetTempPath(), "Norrano.Tests.SystemAlert");
            Directory.CreateDirectory(folder);
            using (var alerts = new SystemAlertDataConfigSimpleStream(store, folder))
            {
                try
                {
                    // As the alert manager does: the store is asked first, and created when absent.
                    Assert.False(alerts.IsExist());
                    var sensors = new HardwareMonitoredDataCollection
                    {
                        new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "CPU Fan", DeviceUUID = 0x0300, Unit = "RPM" },
                        new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "CPU", DeviceUUID = 0x0200, Unit = "C" },
                    };
                    int cycle = 3;
                    List<SystemAlertDataConfig> frequency = New(), voltage = New(), fan = New(), temperature = New(), power = New(), sound = New();
                    alerts.CreateNew(0, sensors, ref cycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);
                    Assert.True(alerts.IsExist());

                    int readCycle = 0;
                    frequency = New(); voltage = New(); fan = New(); temperature = New(); power = New(); sound = New();
                    alerts.Read(ref readCycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);
                    Assert.Equal(3, readCycle);
                    // Fans alarm below 1000 RPM on a 100..10000 scale in steps of 100; temperatures
                    // alarm above 80 on a 0..100 scale.
                    SystemAlertDataConfig fanAlert = Assert.Single(fan);
                    Assert.Equal((ushort)0x0300, fanAlert.DeviceUUID);
                    Assert.Equal(TuningSelectingRangeTypes.LowerLimit, fanAlert.SelectingRangeType);
                    Assert.Equal(1000u, fanAlert.SelectionRange.LowerValue);
                    Assert.Equal(new uint[] { 100, 10000, 100 }, new[] { fanAlert.ValueRange.BaseValue, fanAlert.ValueRange.MaximumValue, fanAlert.ValueRange.Increment });
                    SystemAlertDataConfig temperatureAlert = Assert.Single(temperature);
                    Assert.Equal(TuningSelectingRangeTypes.UpperLimit, temperatureAlert.SelectingRangeType);
                    Assert.Equal(80u, temperatureAlert.SelectionRange.UpperValue);

                    temperatureAlert.SelectionRange.UpperValue = 70;
                    alerts.Write(5, frequency, voltage, fan, temperature, power, sound);

                    frequency = New(); voltage = New(); fan = New(); temperature = New(); power = New(); sound = New();
                    alerts.Read(ref readCycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);
                    Assert.Equal(5, readCycle);
                    Assert.Equal(70u, Assert.Single(temperature).SelectionRange.UpperValue);
                    Assert.Single(fan);
                }
                finally
                {
                    alerts.Delete();
                }
                Assert.False(alerts.IsExist());
            }
        }

        // Without a temperature titled exactly "CPU", the ordinary titles start the numbering and the
        // "EC_TEMP" titles take the last numbers, so no two alerts share a place.
        [Fact]
        public void TemperatureAlertsWithoutACpuEntryGetDistinctSequenceNumbers()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Norrano.Tests.SystemAlertOrder");
            Directory.CreateDirectory(folder);
            using (var alerts = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.File, folder))
            {
                try
                {
                    var sensors = new HardwareMonitoredDataCollection
                    {
                        new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "EC_TEMP1", DeviceUUID = 0x0201, Unit = "C" },
                        new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "System", DeviceUUID = 0x0202, Unit = "C" },
                    };
                    int cycle = 3;
                    List<SystemAlertDataConfig> frequency = New(), voltage = New(), fan = New(), temperature = New(), power = New(), sound = New();
                    alerts.CreateNew(0, sensors, ref cycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);

                    Assert.Equal(new[] { "System", "EC_TEMP1" }, temperature.ConvertAll(t => t.Title).ToArray());
                    Assert.Equal(new[] { 0, 1 }, temperature.ConvertAll(t => (int)t.SequenceNumber).ToArray());
                }
                finally
                {
                    alerts.Delete();
                }
            }
        }
    }
}
