using System;
using System.Collections.Generic;
using System.Globalization;

using Norrano.VeldeNo.Common;
using Norrano.WmiAcpi.PowerManagement;
using Norrano.WmiAcpi.PowerManagement.Data;

namespace Norrano.VeldeNo.PowerManagement.Data
{
    /// <summary>
    /// Turns the BIOS voltage configurations (055) into tuning items. A numerical configuration
    /// keeps its numbers (negative ones in two's complement, RestoreValue4NegativeRange takes them
    /// back) with one value range per segment; a text configuration becomes the index of its
    /// option, with the options in SpecialString ("0=Auto,1=...").
    /// </summary>
    public static class PowerDataConverter
    {
        public static bool ToTuningConfigData(VoltageConfiguration sourceConfiguration, out TuningConfigData destinationConfigData)
        {
            destinationConfigData = null;
            if (sourceConfiguration == null) { return false; }

            destinationConfigData = new TuningConfigData()
            {
                ApplicationId = Convert.ToInt32(sourceConfiguration.ApplicationID),
                ApplicationId4Relative = Convert.ToInt32(sourceConfiguration.ApplicationID4Relative),
                Title = sourceConfiguration.Name,
                Type = (TuningConfigDataType)(int)sourceConfiguration.ConfigurationType,
                IsEditable = !sourceConfiguration.IsReadOnly
            };

            switch (sourceConfiguration.ParameterType)
            {
                case VoltageParameterTypes.Numerical:
                    VoltageNumericalSegmentParameter numerical = sourceConfiguration.NumericalParameter;
                    destinationConfigData.Unit = numerical.Unit;
                    destinationConfigData.CurrentValue = unchecked((uint)numerical.Current);
                    destinationConfigData.ActiveValue = destinationConfigData.CurrentValue;
                    destinationConfigData.DefaultValue = unchecked((uint)numerical.Default);
                    destinationConfigData.IsSignSymbol = numerical.Range.Exists(segment => segment.Minimum < 0);
                    foreach (VoltageNumericalSegmentItem segment in numerical.Range)
                    {
                        destinationConfigData.ValueRanges.Add(new TuningValueRange()
                        {
                            BaseValue = unchecked((uint)segment.Minimum),
                            MaximumValue = unchecked((uint)segment.Maximum),
                            Increment = segment.Step,
                            Precision = segment.Precision
                        });
                    }
                    return true;
                case VoltageParameterTypes.String:
                    VoltageStringParameter text = sourceConfiguration.StringParameter;
                    List<string> items = new List<string>();
                    for (int i = 0; i < text.Options.Count; i++) { items.Add(string.Format("{0}={1}", i, text.Options[i])); }
                    destinationConfigData.CurrentValue = (uint)Math.Max(0, text.Options.IndexOf(text.Current));
                    destinationConfigData.ActiveValue = destinationConfigData.CurrentValue;
                    destinationConfigData.DefaultValue = (uint)Math.Max(0, text.Options.IndexOf(text.Default));
                    destinationConfigData.SpecialString = string.Join(",", items);
                    destinationConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = 0,
                        MaximumValue = (uint)Math.Max(0, text.Options.Count - 1),
                        Increment = 1,
                        Precision = 1
                    });
                    return true;
                default:
                    destinationConfigData = null;
                    return false;
            }
        }

        /// <summary>
        /// A USB port voltage given as texts ("Off", "5.0", "5.1", ...) as numbers in tuning units:
        /// the first range is the single "Off" value, one step below the lowest voltage; the second
        /// the voltages from the lowest to the highest option.
        /// </summary>
        public static bool UsbStringToNumerical(VoltageConfiguration sourceConfiguration, out TuningConfigData destinationConfigData)
        {
            List<double> voltages = new List<double>();
            double voltage = 0;
            double step = 0;
            double off = 0;
            uint value = 0;
            TuningValueRange range = null;

            destinationConfigData = null;
            if (sourceConfiguration == null || sourceConfiguration.StringParameter == null) { return false; }

            foreach (string option in sourceConfiguration.StringParameter.Options)
            {
                if (double.TryParse(option, NumberStyles.Float, CultureInfo.InvariantCulture, out voltage)) { voltages.Add(voltage); }
            }
            if (voltages.Count == 0) { return false; }
            voltages.Sort();
            step = voltages.Count > 1 ? Math.Round(voltages[1] - voltages[0], 3) : 0.1;
            off = Math.Round(voltages[0] - step, 3);

            destinationConfigData = new TuningConfigData()
            {
                ApplicationId = Convert.ToInt32(sourceConfiguration.ApplicationID),
                ApplicationId4Relative = Convert.ToInt32(sourceConfiguration.ApplicationID4Relative),
                Title = sourceConfiguration.Name,
                Type = TuningConfigDataType.USB_Voltage,
                IsEditable = !sourceConfiguration.IsReadOnly
            };
            destinationConfigData.CurrentValue = ToUsbValue(sourceConfiguration.StringParameter.Current, off);
            destinationConfigData.ActiveValue = destinationConfigData.CurrentValue;
            destinationConfigData.DefaultValue = ToUsbValue(sourceConfiguration.StringParameter.Default, off);

            TuningValueRangeConvertor.ToTuningValueRange(off, off, step, out range);
            destinationConfigData.ValueRanges.Add(range);
            TuningValueRangeConvertor.ToTuningValueRange(voltages[0], voltages[voltages.Count - 1], step, out range);
            destinationConfigData.ValueRanges.Add(range);
            return true;
        }

        /// <summary>
        /// A number read as two's complement: 0xFFFFFFFF gives -1.
        /// </summary>
        public static int RestoreValue4NegativeRange(uint sourceValue)
        {
            return unchecked((int)sourceValue);
        }

        private static uint ToUsbValue(string optionText, double offVoltage)
        {
            double voltage = offVoltage;
            uint value = 0;

            if (string.Compare(optionText, GAS1PowerConverter.OffText, true, CultureInfo.InvariantCulture) != 0)
            {
                double.TryParse(optionText, NumberStyles.Float, CultureInfo.InvariantCulture, out voltage);
            }
            TuningValueRangeConvertor.ToTuningValue(voltage, out value);
            return value;
        }
    }
}
