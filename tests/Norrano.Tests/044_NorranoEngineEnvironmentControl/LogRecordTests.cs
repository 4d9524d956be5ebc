using System;
using Norrano.Engine.EnvironmentControl.HardwareMonitor.Log;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Xunit;

namespace Norrano.Tests.Engine.EnvironmentControl
{
    public class LogRecordTests
    {
        [Fact]
        public void HistoryLog_WrittenRowsReadBackWithTheirHeaders()
        {
            HardwareMonitoredDataCollection monitored = new HardwareMonitoredDataCollection
            {
                new HardwareMonitoredData { Type = SensorTypes.Temperature, Unit = "C", DeviceUUID = 0x0301, Title = "CPU", Value = 45.5f },
                new HardwareMonitoredData { Type = SensorTypes.Fan, Unit = "RPM", DeviceUUID = 0x0401, Title = "CPU Fan", Value = 1234f },
            };
            LogRecord record = new LogRecord();
            record.DeleteFile(DateTime.Now);
            record.Log(ref monitored);
            monitored[0].Value = 46.25f;
            record.Log(ref monitored);

            HardwareMonitoredDataCollection read = new HardwareMonitoredDataCollection();
            new LogRecordDecoder().GetHardwareMonitorDatas(DateTime.Now, ref read);

            // Four header rows (type, unit, device UUID, title), then one row per call.
            Assert.Equal(4, read.Count);
            Assert.Equal(SensorTypes.Fan, read[1].Type);
            Assert.Equal("RPM", read[1].Unit);
            Assert.Equal(0x0401, read[1].DeviceUUID);
            Assert.Equal("CPU Fan", read[1].Title);
            Assert.Equal(45.5f, read[0].Value);
            Assert.Equal(46.25f, read[2].Value);
            Assert.Equal(1234f, read[3].Value);
        }

        [Fact]
        public void HistoryLog_ARowWithAnEmptyCellKeepsTheOtherValuesInTheirColumns()
        {
            HardwareMonitoredDataCollection titles = new HardwareMonitoredDataCollection
            {
                new HardwareMonitoredData { Type = SensorTypes.Temperature, Unit = "C", Title = "CPU" },
                new HardwareMonitoredData { Type = SensorTypes.Fan, Unit = "RPM", Title = "CPU Fan" },
            };
            HardwareMonitoredDataCollection read = new RowDecoder().Row("01/02/2024 13:05:07,,1234", titles);

            HardwareMonitoredData fan = Assert.Single(read);
            Assert.Equal("CPU Fan", fan.Title);
            Assert.Equal(1234f, fan.Value);
        }

        private class RowDecoder : LogRecordDecoder
        {
            public HardwareMonitoredDataCollection Row(string line, HardwareMonitoredDataCollection titles)
            {
                HardwareMonitoredDataCollection read = new HardwareMonitoredDataCollection();
                SplitString4Data(line, ref titles, ref read);
                return read;
            }
        }
    }
}
