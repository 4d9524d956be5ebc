using System.Collections.Generic;
using MB.CPNT.EZTune.Overclock;
using MB.CPNT.EZTune.Overclock.Rules;
using Norrano.VeldeNo.Common;
using Xunit;

namespace Norrano.Tests.EZTune
{
    public class OverclockDataFilterTests
    {
        private static TuningConfigData Data(TuningConfigDataType type, int applicationId)
        {
            return new TuningConfigData { Type = type, ApplicationId = applicationId };
        }

        // Under Mono the processor vendor query (WMI) fails and ProcessorInterpretor reports Intel,
        // so the vendor branches run through the Intel filter.
        [Fact]
        public void ATuningListSetsTheTurboRuleAndTheFilterKeepsOnlyThePanelsItems()
        {
            var tuning = new List<TuningConfigData>
            {
                Data(TuningConfigDataType.OC_Cores, 0x0003),
                Data(TuningConfigDataType.OC_Cores, 0x0009),
                Data(TuningConfigDataType.OC_Cores, 0x001c),
                Data(TuningConfigDataType.OC_Uncore, 0x4000),
            };
            var filter = new OverclockDataFilter { Rules = OverclockDataFilter.ParseRule(tuning) };

            Assert.Equal(OverclockDataFilterRules.IntelTurboBoost2dot0, filter.Rules);
            Assert.False(filter.IsIgnoreFrequencyData(tuning[0]));
            Assert.True(filter.IsIgnoreFrequencyData(tuning[1]));
            Assert.False(filter.IsIgnoreFrequencyData(tuning[2]));
            Assert.True(filter.IsIgnoreFrequencyData(tuning[3]));
            Assert.False(filter.IsIgnoreFrequencyData(Data(TuningConfigDataType.OC_Frequency, 1), true));
            Assert.True(filter.IsIgnoreFrequencyData(Data(TuningConfigDataType.OC_Frequency, 9), true));

            Assert.True(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Memory, 0x00a0)));
            Assert.False(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Memory, 0x00a1)));
            Assert.False(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Frequency, 10)));
            Assert.True(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Frequency, 1)));
            Assert.False(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Voltage, 0x0010)));
            Assert.True(filter.IsIgnoreMemoryData(Data(TuningConfigDataType.OC_Voltage, 0x1100)));
            Assert.False(filter.IsIgnoreMemoryData4File(new OverclockProfileData { Type = TuningConfigDataType.OC_Frequency, ApplicationId = 10 }));   // a profile's DDR entries too
            Assert.True(filter.IsIgnoreMemoryData4File(new OverclockProfileData { Type = TuningConfigDataType.OC_Frequency, ApplicationId = 1 }));

            Assert.False(filter.IsIgnorePowerAndVoltageData(Data(TuningConfigDataType.OC_Voltage, 0x1100)));
            Assert.True(filter.IsIgnorePowerAndVoltageData(Data(TuningConfigDataType.OC_Voltage, 0x0010)));
        }

        [Fact]
        public void TurboBoost3OutranksTurbo2AndNoCoreEntriesLeaveNoRule()
        {
            var tuning = new List<TuningConfigData>
            {
                Data(TuningConfigDataType.OC_Cores, 0x0003),
                Data(TuningConfigDataType.OC_Cores, 0x0040),
            };
            var filter = new OverclockDataFilter { Rules = OverclockDataFilter.ParseRule(tuning) };

            Assert.True(filter.IsIgnoreFrequencyData(tuning[0]));
            Assert.False(filter.IsIgnoreFrequencyData(tuning[1]));
            Assert.Equal(OverclockDataFilterRules.None, OverclockDataFilter.ParseRule(new List<TuningConfigData> { Data(TuningConfigDataType.OC_Voltage, 0x1100) }));
            Assert.True(new OverclockDataFilter().IsIgnoreFrequencyData(tuning[1]));
        }
    }
}
