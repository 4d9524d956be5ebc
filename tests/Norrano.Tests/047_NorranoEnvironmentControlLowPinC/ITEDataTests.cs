using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLowPinCount
{
    /// <summary>
    /// The ITE data holders and converters, on plain values (no chip).
    /// </summary>
    public class ITEDataTests
    {
        [Fact]
        public void ChipModelConverter_IT8688E_IsNamedIT8688E()
        {
            Assert.Equal("ITE IT8688E", ChipModelConverter.Get(ChipModels.IT8688E));
        }

        [Fact]
        public void FanControlPlacement_Equals_ComparesTheHeaderByValue()
        {
            Assert.True(new FanControlPlacement().Equals(new FanControlPlacement()));
        }

        [Fact]
        public void SmartGuardianFanConfigOffsetV0100_Clone_IsAV0100Copy()
        {
            var config = new ITH2RamSmartGuardianFanConfigOffsetV0100 { StartPWM = 0x12 };
            config.ExtraVectors.Add(new ITH2RamFanExtraVectorUnionOffset { StartPWM = 0x34 });

            var copy = (ITH2RamSmartGuardianFanConfigOffsetV0100)config.Clone();

            Assert.Equal(0x12, copy.StartPWM);
            Assert.Equal(0x34, copy.ExtraVectors[0].StartPWM);
        }

        [Fact]
        public void HardwareMonitorContainer_AssigningItsOwnList_KeepsTheValues()
        {
            var container = new ITEHardwareMonitorContainer
            {
                Fan = new List<int> { 1000, 625 },
                Temperature = new List<float> { 40f, 35f },
            };

            container.Fan = container.Fan;
            container.Temperature = container.Temperature;

            Assert.Equal(new[] { 1000, 625 }, container.Fan);
            Assert.Equal(new[] { 40f, 35f }, container.Temperature);
        }

        [Fact]
        public void PMBusDataMemorySpace_CloneAndEquals_UseTheOffsetBytes()
        {
            var entry = new ITEPMBusDataMemorySpace { Offsets = new List<byte> { 0x10, 0x11 } };
            var other = new ITEPMBusDataMemorySpace { Offsets = new List<byte> { 0x20, 0x21 } };

            var copy = (ITEPMBusDataMemorySpace)entry.Clone();
            copy.Offsets[0] = 0x30;

            Assert.Equal(new byte[] { 0x10, 0x11 }, entry.Offsets);
            Assert.False(entry.Equals(other));
        }

        [Fact]
        public void FanStopValueConverter_ToEnableFlags_ReadsIT5711AndIT8795E()
        {
            var flags = new List<bool>();

            Assert.True(FanStopValueConverter.ToEnableFlags(ChipModels.IT5711, 0x02, 4, ref flags));
            Assert.Equal(new[] { false, true, false, false }, flags);

            // IT8795E: the mask comes already un-swapped from the chip read (bit n = fan n, bit 8 = pump).
            Assert.True(FanStopValueConverter.ToEnableFlags(ChipModels.IT8795E, 0x103, 9, ref flags));
            Assert.Equal(new[] { true, true, false, false, false, false, false, false, true }, flags);
        }
    }
}
