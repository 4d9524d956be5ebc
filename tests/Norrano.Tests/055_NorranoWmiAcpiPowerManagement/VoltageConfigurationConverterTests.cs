using System.Collections.Generic;
using Norrano.WmiAcpi.PowerManagement;
using Norrano.WmiAcpi.PowerManagement.Data;
using Xunit;

namespace Norrano.Tests.WmiAcpi.PowerManagement
{
    public class VoltageConfigurationConverterTests
    {
        // EZVGetUIInfo text of a numerical rail: name, hex capability, "i", hex default, then
        // groups of minimum, maximum, step and precision; a short trailing group is dropped.
        [Fact]
        public void To_DecodesNumericalUIText()
        {
            VoltageConfiguration configuration;

            VoltageConfigurationConverter.To("CPU Vcore:1:i:4B0:0x320:0x5DC:0x5:0x3:0x1", out configuration);

            Assert.Equal("CPU Vcore", configuration.Name);
            Assert.Equal(1, configuration.Capability);
            Assert.Equal(VoltageParameterTypes.Numerical, configuration.ParameterType);
            Assert.Equal(0x4B0, configuration.NumericalParameter.Default);
            VoltageNumericalSegmentItem range = Assert.Single(configuration.NumericalParameter.Range);
            Assert.Equal(0x320, range.Minimum);
            Assert.Equal(0x5DC, range.Maximum);
            Assert.Equal(5u, range.Step);
            Assert.Equal(3u, range.Precision);
        }

        // A string rail lists its options after the default; a text without a type is no rail.
        [Fact]
        public void To_DecodesStringUITextAndRejectsUntypedText()
        {
            VoltageConfiguration configuration;

            VoltageConfigurationConverter.To("Vcore Mode:1:s:Auto:Auto:Static:Dynamic Offset", out configuration);
            Assert.Equal(VoltageParameterTypes.String, configuration.ParameterType);
            Assert.Equal("Auto", configuration.StringParameter.Default);
            Assert.Equal(new[] { "Auto", "Static", "Dynamic Offset" }, configuration.StringParameter.Options);

            VoltageConfigurationConverter.To("Vcore:1", out configuration);
            Assert.Null(configuration);
        }

        // The mode switch of a rail with capability bit 0 is its id with bit 31 set.
        [Fact]
        public void SwitchSupportApplicationID_SetsBit31OnlyForSwitchableRails()
        {
            uint switchID;

            Assert.True(GAS1PowerConverter.GetSwitchSupportApplicationID(new VoltageDeviceDescription { ApplicationID = 5, Capability = 1 }, out switchID));
            Assert.Equal(0x80000005u, switchID);
            Assert.False(GAS1PowerConverter.GetSwitchSupportApplicationID(new VoltageDeviceDescription { ApplicationID = 9 }, out switchID));
            Assert.Equal(0u, switchID);
        }

        // Parsing a rail table lists each switchable rail's switch id and the rail itself.
        [Fact]
        public void Parse4SwitchSupportApplicationID_ListsSwitchableRailsWithTheirIDs()
        {
            var dependent = new List<VoltageDeviceDependentDescription> { new VoltageDeviceDependentDescription() };
            var switchable = new VoltageDeviceDescription { ApplicationID = 5, Capability = 1, DependentItems = dependent };
            var plain = new VoltageDeviceDescription { ApplicationID = 9, DependentItems = dependent };
            var ids = new List<uint>();
            var rails = new List<VoltageDeviceDescription>();

            GAS1PowerConverter.Parse4SwitchSupportApplicationID(new List<VoltageDeviceDescription> { switchable, plain }, ref ids, ref rails);

            Assert.Equal(new[] { 0x80000005u }, ids);
            Assert.Same(switchable, Assert.Single(rails));
        }

        // Two numerical rails that differ only in a range bound are not equal.
        [Fact]
        public void NumericalParameter_Equals_ComparesRangeItems()
        {
            var first = new VoltageNumericalSegmentParameter { Current = 0x4B0, Default = 0x4B0 };
            first.Range.Add(new VoltageNumericalSegmentItem { Minimum = 0x320, Maximum = 0x5DC, Step = 5 });
            var second = (VoltageNumericalSegmentParameter)first.Clone();
            Assert.True(first.Equals(second));

            second.Range[0].Maximum = 0x600;
            Assert.False(first.Equals(second));
        }
    }
}
