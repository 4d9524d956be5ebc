using System;
using System.Globalization;
using System.IO;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using VeldeNoHw = global::Norrano.VeldeNo.HwMonitor;
using VeldeNoLog = global::Norrano.VeldeNo.HwMonitor.Log;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The overclock back-end's monitor log (Log\siv-yyyy-MM-dd.csv beside the program): rows written
    /// by LogRecord come back through LogRecordDecoder labelled by the three header rows.
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class MonitorLogTests
    {
        [Fact]
        public void LoggedRowsAreReadBackWithTypeUnitAndTitle()
        {
            VeldeNoHw.HardwareMonitoredDataCollection monitored = new VeldeNoHw.HardwareMonitoredDataCollection
            {
                new VeldeNoHw.HardwareMonitoredData { Type = SensorTypes.Temperature, Unit = "C", Title = "CPU", Value = 45.5f },
                new VeldeNoHw.HardwareMonitoredData { Type = SensorTypes.Fan, Unit = "RPM", Title = "CPU Fan", Value = 1234f },
            };
            VeldeNoLog.LogRecord record = new VeldeNoLog.LogRecord { LoggingInterval = TimeSpan.FromMilliseconds(500) };  // the 0.5 s slack: every call logs
            record.DeleteFile(DateTime.Now);
            try
            {
                record.Log(ref monitored);
                monitored[0].Value = 46.25f;
                record.Log(ref monitored);

                VeldeNoHw.HardwareMonitoredDataCollection read = new VeldeNoHw.HardwareMonitoredDataCollection();
                new VeldeNoLog.LogRecordDecoder().GetHardwareMonitorDatas(DateTime.Now, ref read);

                Assert.Equal(4, read.Count);                       // two values in each of two rows
                Assert.Equal(SensorTypes.Fan, read[1].Type);
                Assert.Equal("RPM", read[1].Unit);
                Assert.Equal("CPU Fan", read[1].Title);
                Assert.Equal(45.5f, read[0].Value);
                Assert.Equal(46.25f, read[2].Value);
                Assert.Equal(1234f, read[3].Value);
            }
            finally
            {
                record.DeleteFile(DateTime.Now);
            }
        }

        [Fact]
        public void ARowWithAnEmptyCellKeepsTheOtherValuesInTheirColumns()
        {
            VeldeNoHw.HardwareMonitoredDataCollection monitored = new VeldeNoHw.HardwareMonitoredDataCollection
            {
                new VeldeNoHw.HardwareMonitoredData { Type = SensorTypes.Temperature, Unit = "C", Title = "CPU", Value = 45.5f },
                new VeldeNoHw.HardwareMonitoredData { Type = SensorTypes.Fan, Unit = "RPM", Title = "CPU Fan", Value = 1234f },
            };
            VeldeNoLog.LogRecord record = new VeldeNoLog.LogRecord();
            record.DeleteFile(DateTime.Now);
            try
            {
                record.Log(ref monitored);   // the three header rows and one full row
                File.AppendAllText(record.FileName, DateTime.Now.ToString("G", CultureInfo.InvariantCulture) + ",,1250" + Environment.NewLine);

                VeldeNoHw.HardwareMonitoredDataCollection read = new VeldeNoHw.HardwareMonitoredDataCollection();
                new VeldeNoLog.LogRecordDecoder().GetHardwareMonitorDatas(DateTime.Now, ref read);

                Assert.Equal(3, read.Count);                       // the blank CPU cell adds no reading
                Assert.Equal("CPU Fan", read[2].Title);
                Assert.Equal("RPM", read[2].Unit);
                Assert.Equal(1250f, read[2].Value);
            }
            finally
            {
                record.DeleteFile(DateTime.Now);
            }
        }
    }
}
