using System.Collections.Generic;
using System.Threading.Tasks;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage.Rules;
using Xunit;

namespace Norrano.Tests.VeldeNo.Common
{
    /// <summary>
    /// Saving a chosen frequency option back to its raw value, and the voltage rules over a list
    /// whose entries have no selection yet.
    /// </summary>
    public class TuningDataSaveTests
    {
        private static uint SaveOption(TuningConfigData setting, int chosenIndex)
        {
            var settings = new List<TuningConfigData> { setting };
            var controls = new ControlConfigDataCollection();
            var saved = new List<SaveTunningConfigData>();
            var converter = new TuningConfigDataConverter();

            converter.ToControlConfigData(ref settings, ref controls);
            controls[0].IsEditable = true;
            controls[0].ActiveIndex = -1;
            controls[0].CurrentIndex = chosenIndex;
            converter.ToSaveTunningConfigData(ref settings, ref controls, ref saved);
            Assert.Single(saved);
            return saved[0].CurrentValue;
        }

        // The options of a 33 MHz-step frequency read 1066 and 1100; choosing 1066 saves 1066.
        [Fact]
        public void ASpecialFrequencyOptionEndingInSixIsSavedAsShown()
        {
            var setting = new TuningConfigData { ApplicationId = 1, Type = TuningConfigDataType.OC_Frequency, IsSpecialIndexBase33MHZ = true, CurrentValue = 1100 };
            setting.ValueRanges.Add(new TuningValueRange { BaseValue = 1066, MaximumValue = 1100, Increment = 34, Precision = 1 });

            Assert.Equal(1066u, SaveOption(setting, 0));
        }

        // Two fixed-value ranges with the same value: saving returns instead of looping for ever.
        [Fact]
        public void TwoFixedRangesWithTheSameValueAreSaved()
        {
            var setting = new TuningConfigData { ApplicationId = 1, Type = TuningConfigDataType.OC_Frequency, CurrentValue = 1000 };
            setting.ValueRanges.Add(new TuningValueRange { BaseValue = 1000, MaximumValue = 1100, Increment = 0, Precision = 1 });
            setting.ValueRanges.Add(new TuningValueRange { BaseValue = 1000, MaximumValue = 1100, Increment = 0, Precision = 1 });

            Task<uint> save = Task.Run(() => SaveOption(setting, 0));

            Assert.True(save.Wait(10000));
            Assert.Equal(1000u, save.Result);
        }

        // A voltage mode entry that has no selection yet (index -1) is left alone.
        [Fact]
        public void AVoltageModeEntryWithNoSelectionIsSkipped()
        {
            var controls = new ControlConfigDataCollection
            {
                new ControlConfigData { ApplicationId = 0x8005, Type = TuningConfigDataType.OC_Voltage, Parameters = new ParameterStringCollection { "Auto", "Static" } },
            };

            Assert.True(VoltageEditableRule.Change(ref controls));
        }
    }
}
