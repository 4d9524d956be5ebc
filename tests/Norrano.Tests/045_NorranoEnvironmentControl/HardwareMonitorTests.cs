using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's hardware monitor over the stand-in board: the firmware health source (SMI, [smi.99])
    /// with the processor's energy (MSR_PKG_ENERGY_STATUS), the XML buffer of readings read back,
    /// and the AMD voltage placement managers (internal, reached by reflection), whose counts per
    /// chip add up to the list Get gives.
    /// </summary>
    [Collection("Stand-in board")]
    public class HardwareMonitorTests
    {
        [Fact]
        public void Smi_EnergyWithoutFrequency_GivesTheProcessorEnergy()
        {
            HardwareMonitorControl monitor = new HardwareMonitorControl();
            HardwareMonitoredDataCollection data = new HardwareMonitoredDataCollection();

            monitor.Initialize(HardwareMonitorSourceTypes.SMI, false);
            monitor.GetCurrentMonitoredData(ref data, false, true);

            Assert.Contains(data.Cast<HardwareMonitoredData>(), d => d.Type == SensorTypes.Power);
            Assert.DoesNotContain(data.Cast<HardwareMonitoredData>(), d => d.Type == SensorTypes.Frequency);
        }

        [Fact]
        public void DataFile_XmlBufferOfReadings_ConvertsBackToTheReadings()
        {
            HardwareMonitoredDataCollection readings = new HardwareMonitoredDataCollection();
            readings.Add(new HardwareMonitoredData { Type = SensorTypes.Voltage, Title = "CPU Vcore", Value = 1.2f, Unit = "V", DeviceUUID = 0 });
            readings.Add(new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "CPU", Value = 1000f, Unit = "RPM", DeviceUUID = 0x300 });
            new HardwareMonitorFile().ConvertToXmlFormat(ref readings, out string buffer);
            Type file = typeof(HardwareMonitorFile).Assembly.GetType("Norrano.EnvironmentControl.HardwareMonitor.HardwareMonitoredDataFile", true);
            object[] args = { buffer, new HardwareMonitoredDataCollection() };

            file.GetMethod("ConvertXmlToCollection").Invoke(Activator.CreateInstance(file, true), args);

            List<HardwareMonitoredData> back = ((HardwareMonitoredDataCollection)args[1]).Cast<HardwareMonitoredData>().ToList();
            Assert.Equal(new[] { "Voltage CPU Vcore 1.2 V 0", "Fan CPU 1000 RPM 768" }, back.Select(d => $"{d.Type} {d.Title} {d.Value} {d.Unit} {d.DeviceUUID}"));
        }

        private static void AssertCountsPerChipMatchTheListGetGives(string series, AmdMotherboardGroupIdentification group)
        {
            Type type = typeof(HardwareMonitorControl).Assembly.GetType(
                "Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement." + series + "SeriesVoltageInputPlacementManagement", true);
            object manager = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { group }, null);
            object[] args = { new List<VoltageInputPlacement>() };

            type.GetMethod("Get").Invoke(manager, args);

            int first = (int)type.GetProperty("FirstSuperIOVoltageInputCount").GetValue(manager);
            int second = (int)type.GetProperty("SecondSuperIOVoltageInputCount").GetValue(manager);
            Assert.True(second > 0);
            Assert.Equal(((List<VoltageInputPlacement>)args[0]).Count, first + second);
        }

        // XEC0_BSD's second chip has no CPU_VDD18 input: three second-chip placements, not four.
        [Fact]
        public void AmdAm4Ax599_Xec0Bsd_CountsPerChipMatchTheListGetGives()
        {
            AssertCountsPerChipMatchTheListGetGives("AmdAm4Ax599", AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD);
        }

        // A ....0908 group places one second-chip input after the first chip's seven.
        [Fact]
        public void AmdAm5Ax870_SecondChipGroup_CountsPerChipMatchTheListGetGives()
        {
            AssertCountsPerChipMatchTheListGetGives("AmdAm5Ax870", AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00A0908);
        }

        // A second-chip board places two second-chip inputs after the first chip's six.
        [Fact]
        public void AmdAm5Ax670_SecondChipGroup_CountsPerChipMatchTheListGetGives()
        {
            AssertCountsPerChipMatchTheListGetGives("AmdAm5Ax670", AmdMotherboardGroupIdentification.AM5_AX670_AORUSMASTER_DDR4);
        }
    }
}
