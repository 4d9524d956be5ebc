using System;
using System.Collections.Generic;
using System.Reflection;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor.Intel;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's voltage placement managers (internal, reached by reflection): the counts per chip add
    /// up to the list Get gives (GetDisplayName titles the readings by that list), and a second
    /// chip's six raw readings (047's IT8790 reads 0x20-0x25) convert to one value per second-chip
    /// placement, with success.
    /// </summary>
    public class VoltagePlacementTests
    {
        private static object Manager(string series, MotherboardGroupIdentification group)
        {
            Type type = typeof(HardwareMonitorControl).Assembly.GetType(
                "Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement." + series + "SeriesVoltageInputPlacementManagement", true);
            object[] args = series == "Intel200" ? new object[] { group } : new object[] { group, IntelCodeNames.CoffeeLake };
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        private static int Count(object manager, string property) => (int)manager.GetType().GetProperty(property).GetValue(manager);

        [Theory]
        [InlineData("Intel390", MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP, 10)]
        [InlineData("Intel790", MotherboardGroupIdentification.Z790_X2365_1868_1511, 6)]
        [InlineData("Intel990", MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2, 7)]
        [InlineData("IntelX299", MotherboardGroupIdentification.MGID_20090009_09, 9)]
        public void CountsPerChip_MatchTheListGetGives(string series, MotherboardGroupIdentification group, int inputs)
        {
            object manager = Manager(series, group);
            object[] args = { new List<VoltageInputPlacement>() };

            manager.GetType().GetMethod("Get").Invoke(manager, args);

            Assert.Equal(inputs, ((List<VoltageInputPlacement>)args[0]).Count);
            Assert.Equal(inputs, Count(manager, "FirstSuperIOVoltageInputCount") + Count(manager, "SecondSuperIOVoltageInputCount"));
        }

        [Theory]
        [InlineData("Intel390", MotherboardGroupIdentification.Z390_AORUS_MASTER_GROUP)]
        [InlineData("Intel490", MotherboardGroupIdentification.Z590_AORUS_MASTER)]
        [InlineData("Intel590", MotherboardGroupIdentification.Health1177_16)]
        [InlineData("Intel690", (MotherboardGroupIdentification)0x8008090A)]
        [InlineData("Intel790", MotherboardGroupIdentification.Z790_X1926_1863_1507)]
        [InlineData("Intel890", MotherboardGroupIdentification.MSI_Z87_DDR3_v0100)]
        [InlineData("Intel990", MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XA)]
        [InlineData("Intel200", MotherboardGroupIdentification._98C_8688_2)]
        [InlineData("Intel300", MotherboardGroupIdentification._302_8688_2)]
        public void SecondChipReadings_GiveOneValuePerPlacementAndSucceed(string series, MotherboardGroupIdentification group)
        {
            object manager = Manager(series, group);
            object[] args = { false, new List<float> { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1.0f }, new List<float>() };

            bool converted = (bool)manager.GetType().GetMethod("ToVoltageGain", new[] { typeof(bool), typeof(List<float>), typeof(List<float>).MakeByRefType() }).Invoke(manager, args);

            Assert.True(converted);
            Assert.Equal(Count(manager, "SecondSuperIOVoltageInputCount"), ((List<float>)args[2]).Count);
        }
    }
}
