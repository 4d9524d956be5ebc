using System.Collections.Generic;
using System.Linq;
using Norrano.HardwareMonitor;
using Norrano.HardwareMonitor.Hardware;
using Norrano.HardwareMonitor.Hardware.GraphicsCard;
using Norrano.HardwareMonitor.Hardware.Mainboard;
using Norrano.HardwareMonitor.Hardware.Memory;
using Norrano.HardwareMonitor.Hardware.Processor;
using Xunit;
using HardwareMonitoredData = Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredData;
using MonitoredSensorTypes = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;

namespace Norrano.Tests.HardwareMonitorHardware
{
    /// <summary>
    /// 049 over the stand-in board (stubs/board.ini): the ITE environment controller's inputs
    /// (temperatures 40 35 0x80 45 30 0x80, tachs 1000/625 RPM, the rest stopped), the Intel
    /// package thermal MSRs (TjMax 100, 55 below it), the cards of [gpu.0]/[gpu.1], DDR4 modules.
    /// </summary>
    [Collection("Stand-in board")]
    public class HardwareMonitorHardwareTests
    {
        [Fact]
        public void Motherboard_Read_TakesCpuTemperatureFromTheThirdInputAndFanFromTheFirstTach()
        {
            List<SensorData> sensors = new List<SensorData>();

            new MotherboardHardwareMonitor().Read(ref sensors);

            // Six inputs: the third (0x2B, 0x80 = no sensor, read as 127) is the CPU's, not the first (40).
            Assert.Equal(new[] { "Temperature CPU 127 ℃", "Fan CPU 1000 RPM" },
                sensors.Select(s => $"{s.Type} {s.Title} {s.Value} {s.Unit}"));
        }

        [Fact]
        public void Motherboard_ReadFanSelection_CpuSameGivesCpuAndCpuOptTachs_CpuGivesNone()
        {
            MotherboardHardwareMonitor monitor = new MotherboardHardwareMonitor();
            List<SensorData> sensors = new List<SensorData>();

            monitor.Read(FanSensorTypes.CPUSame, ref sensors);
            Assert.Equal(new[] { "CPU 1000", "CPUOPT 0" }, sensors.Select(s => $"{s.Title} {s.Value}"));

            monitor.Read(FanSensorTypes.CPU, ref sensors);
            Assert.Empty(sensors);
        }

        [Fact]
        public void IntelPackageTemperature_IsTjMaxLessThePackageReading()
        {
            IntelCPUHardwareMonitor.GetPackageTemperature(out float temperature);

            Assert.Equal(45f, temperature);      // MSR 0x1A2 TjMax 100, MSR 0x1B1 55 below
        }

        [Fact]
        public void GraphicsCardThermistor_Read_ListsNvidiaThenAmdCardTemperatures()
        {
            List<TemperatureSensorData> temperatures = new List<TemperatureSensorData>();

            using (GraphicsCardThermistorMonitor monitor = new GraphicsCardThermistorMonitor())
            {
                monitor.Read(ref temperatures);
            }

            Assert.Equal(new[] { "NVIDIA GeForce RTX 3070 55", "Radeon RX 580 Series 52" },
                temperatures.Select(t => $"{t.Title} {t.Value}"));
        }

        [Fact]
        public void MemoryThermistor_OnDdr4Modules_DoesNotStartAndReadsNothing()
        {
            // The DIMM temperature comes from a DDR5 SPD hub; the board's slots hold DDR4 EEPROMs.
            MemoryThermistorMonitor monitor = new MemoryThermistorMonitor();
            List<TemperatureSensorData> temperatures = new List<TemperatureSensorData> { new TemperatureSensorData() };

            Assert.False(monitor.Start());
            monitor.Read(ref temperatures);

            Assert.Empty(temperatures);
            Assert.False(monitor.IsRunning());
        }

        [Fact]
        public void RegMotherboard_WritesAndReadsFlagsAndMonitoredTemperatures()
        {
            RegMotherboardManagement registry = new RegMotherboardManagement("sensord049Test");
            List<HardwareMonitoredData> stored = new List<HardwareMonitoredData>();

            Assert.True(registry.WriteUseFlag(HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile));
            registry.ReadUseFlag(out HardwareMonitorUseFlags useFlag);
            Assert.Equal(HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile, useFlag);
            Assert.True(registry.WriteUseFlag(HardwareMonitorUseFlags.None));
            registry.ReadUseFlag(out useFlag);
            Assert.Equal(HardwareMonitorUseFlags.None, useFlag);

            Assert.True(registry.WriteExist(true));
            Assert.True(registry.IsExist());
            Assert.True(registry.WriteExist(false));
            Assert.False(registry.IsExist());

            Assert.True(registry.Write(new List<TemperatureSensorData> { new TemperatureSensorData { Title = "DDR", Value = 41 } }));
            Assert.True(registry.Read(ref stored));
            HardwareMonitoredData data = Assert.Single(stored);
            Assert.Equal("DDR 41 ℃", $"{data.Title} {data.Value} {data.Unit}");
            Assert.Equal(MonitoredSensorTypes.Temperature, data.Type);
            Assert.Equal(0x220, data.DeviceUUID);    // the GPU_Temperature block, index 0
        }

        [Fact]
        public void UseFlagRule_EachSideClaimsAndReleasesOnlyItsOwnFlag()
        {
            HardwareMonitorUseFlagRule.ToByUserInterface(HardwareMonitorUseFlags.SmartFanUserInterface, HardwareMonitorUseFlags.SmartFanProfile, out HardwareMonitorUseFlags flag);
            Assert.Equal(HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile, flag);
            HardwareMonitorUseFlagRule.ToByUserInterface(HardwareMonitorUseFlags.None, HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile, out flag);
            Assert.Equal(HardwareMonitorUseFlags.SmartFanProfile, flag);

            HardwareMonitorUseFlagRule.ToByBackgroundThread(HardwareMonitorUseFlags.SmartFanProfile, HardwareMonitorUseFlags.SmartFanUserInterface, out flag);
            Assert.Equal(HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile, flag);
            HardwareMonitorUseFlagRule.ToByBackgroundThread(HardwareMonitorUseFlags.None, HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile, out flag);
            Assert.Equal(HardwareMonitorUseFlags.SmartFanUserInterface, flag);
        }
    }
}
