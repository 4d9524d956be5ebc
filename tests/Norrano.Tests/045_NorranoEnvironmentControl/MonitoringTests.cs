using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.HardwareMonitor;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's monitoring jobs over the stand-in board: the register hardware monitor (ITE inputs,
    /// MSR 0x198 ratio 45 at 100 MHz), the CPU clock 056 shows (the overclocking mailbox,
    /// [ocmailbox]) and auto fan stop, which on this board's group goes to the firmware's WMI methods.
    /// </summary>
    [Collection("Stand-in board")]
    public class MonitoringTests
    {
        [Fact]
        public void HardwareMonitor_HwRegister_GivesFansTemperaturesAndTheProcessorFrequency()
        {
            HardwareMonitorControl monitor = new HardwareMonitorControl();
            HardwareMonitoredDataCollection data = new HardwareMonitoredDataCollection();

            monitor.Initialize(HardwareMonitorSourceTypes.HwRegister, false);
            monitor.GetCurrentMonitoredData(ref data, true, false);
            List<string> readings = data.Cast<HardwareMonitoredData>().Select(d => $"{d.DeviceUUID:X} {d.Title} {d.Value}").ToList();

            Assert.Equal(HardwareMonitorSourceTypes.HwRegister, monitor.SourceType);
            Assert.Contains("300 CPU 1000", readings);
            Assert.Contains("301 System 1 625", readings);
            Assert.Contains("200 System 1 40", readings);
            Assert.Contains("204 VRM MOS 30", readings);
            Assert.Contains("100 CPU 4500", readings);       // ratio 45 x 100 MHz
            Assert.Contains("101 BCLK 100", readings);
        }

        [Fact]
        public void ProcessorHardwareMonitor_ReadClock_GivesTheMailboxBaseClockAndThePStateRatio()
        {
            ProcessorHardwareMonitor.Instance.ReadClock(out float baseClock, out uint ratio);

            Assert.Equal(100000f, baseClock);     // kHz, as the OLED display takes it
            Assert.Equal(45u, ratio);
        }

        // The board's group is one the firmware's GAS1 methods serve; without WMI (Mono) they are
        // unsupported, so the feature is too and every call fails with its defaults.
        [Fact]
        public void AutoFanStop_OnAWmiBoardWithoutWmi_IsUnsupported()
        {
            AutoFanStopManagement management = new AutoFanStopManagement();
            List<AutoFanStopConfig> configs = new List<AutoFanStopConfig> { new AutoFanStopConfig() };

            Assert.False(management.IsSupported);
            Assert.False(management.Read(ref configs));
            Assert.Empty(configs);
            Assert.False(management.Write(new List<AutoFanStopConfig>()));
            Assert.False(management.ReadPollingTime(out int polling));
            Assert.Equal(2, polling);
        }
    }
}
