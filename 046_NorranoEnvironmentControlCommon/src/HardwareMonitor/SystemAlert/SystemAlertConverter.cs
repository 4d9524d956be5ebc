/*
 * Converts system alert settings between the stored SystemAlertDataConfig form and two
 * control-side forms: a single-limit SystemAlertControlDataConfig and a two-ended
 * SystemAlertRangeSelectionControlDataConfig. ToControlDataConfig rebuilds the destination
 * collection from scratch. It sends each entry through a private Translate2ConfigData overload
 * that scales stored values down by their precision, then can convert temperatures from Celsius to
 * whole Fahrenheit degrees. ToDataConfig goes the other way and creates no entries: it finds the
 * stored entry with the same DeviceUUID, skips it if the sensor type differs, converts Fahrenheit
 * back to Celsius, scales up by the precision and writes the limits and display flags into the
 * existing object. Stored values are thus Celsius scaled by precision, while the control side
 * holds display values.
 */
using Norrano.Globalization.Temperature;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    public static class SystemAlertConverter
    {
        /// <summary>
        /// Convenience overload that keeps temperatures in Celsius by passing true for bToCelsius.
        /// </summary>
        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertControlDataConfigCollection destConfigs)
        {
            SystemAlertConverter.ToControlDataConfig(ref srcConfigs, ref destConfigs, true);
        }

        /// <summary>
        /// Convenience overload for the range-selection form that keeps temperatures in Celsius by
        /// passing true for bToCelsius.
        /// </summary>
        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertRangeSelectionControlDataConfigCollection destConfigs)
        {
            SystemAlertConverter.ToControlDataConfig(ref srcConfigs, ref destConfigs, true);
        }

        /// <summary>
        /// Clears destConfigs and refills it with one new entry per source, in source order, so an
        /// empty srcConfigs leaves destConfigs empty. When bToCelsius is false, temperature entries
        /// get the Fahrenheit unit, and their current value, limit and range bounds are converted
        /// and rounded to whole degrees; other sensor types are left as translated.
        /// </summary>
        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertControlDataConfigCollection destConfigs, bool bToCelsius)
        {
            var temp = 0.0f;
            if (destConfigs.Count > 0)
            {
                destConfigs.Clear();
            }
            if (srcConfigs.Count == 0)
            {
                return;
            }
            foreach (var config in srcConfigs)
            {
                var destConfig = new SystemAlertControlDataConfig();
                var srcConfig = config;
                SystemAlertConverter.Translate2ConfigData(ref srcConfig, ref destConfig);
                // The conversion runs after Translate2ConfigData, so it works on values already
                // scaled by precision. Example: a limit of 85 °C becomes 185 °F, and 36.6 °C gives
                // 97.88, which Math.Round turns into 98.
                if (srcConfig.Type == SensorTypes.Temperature && !bToCelsius)
                {
                    destConfig.Unit = TemperatureUnitConverter.FahrenheitUnit;
                    temp = destConfig.HardwareMonitorValue;
                    destConfig.HardwareMonitorValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(temp)));
                    temp = destConfig.LimitValue;
                    destConfig.LimitValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(temp)));
                    temp = destConfig.ValueRange.MinimumValue;
                    destConfig.ValueRange.MinimumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(temp)));
                    temp = destConfig.ValueRange.MaximumValue;
                    destConfig.ValueRange.MaximumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(temp)));
                }
                destConfigs.Add(destConfig);
            }
        }

        /// <summary>
        /// Same flow as the single-limit overload, but it converts both ends of SelectionRange in
        /// place of LimitValue.
        /// </summary>
        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertRangeSelectionControlDataConfigCollection destConfigs, bool bToCelsius)
        {
            if (destConfigs.Count > 0)
            {
                destConfigs.Clear();
            }
            if (srcConfigs.Count == 0)
            {
                return;
            }
            foreach (var config in srcConfigs)
            {
                var destConfig = new SystemAlertRangeSelectionControlDataConfig();
                var srcConfig = config;
                SystemAlertConverter.Translate2ConfigData(ref srcConfig, ref destConfig);
                if (srcConfig.Type == SensorTypes.Temperature && !bToCelsius)
                {
                    destConfig.Unit = TemperatureUnitConverter.FahrenheitUnit;
                    destConfig.HardwareMonitorValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.HardwareMonitorValue)));
                    destConfig.ValueRange.MinimumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.ValueRange.MinimumValue)));
                    destConfig.ValueRange.MaximumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.ValueRange.MaximumValue)));
                    destConfig.SelectionRange.MinimumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.SelectionRange.MinimumValue)));
                    destConfig.SelectionRange.MaximumValue = Convert.ToSingle(Math.Round(TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.SelectionRange.MaximumValue)));
                }
                destConfigs.Add(destConfig);
            }
        }

        /// <summary>
        /// Writes control-side edits back into the matching stored entries; it never adds or
        /// removes entries, and it returns early when either side is empty. The entries are
        /// reference objects, so changes made through destConfig land in the list itself.
        /// </summary>
        public static void ToDataConfig(ref SystemAlertControlDataConfigCollection srcConfigs, ref List<SystemAlertDataConfig> destConfigs)
        {
            var idx = 0;
            var value = 0.0f;
            if (srcConfigs.Count == 0)
            {
                return;
            }
            if (destConfigs.Count == 0)
            {
                return;
            }
            foreach (var config in srcConfigs)
            {
                idx = 0;
                value = 0.0f;
                // Entries are paired by DeviceUUID; a control entry with no stored match (index
                // -1) or with a different sensor type is ignored.
                idx = FindData.IndexOf(config.DeviceUUID, ref destConfigs);
                if (idx != -1)
                {
                    var destConfig = destConfigs[idx];
                    if (destConfig.Type != config.Type)
                    {
                        continue;
                    }
                    value = config.LimitValue;
                    // Only a temperature whose Unit string reads as Fahrenheit is converted back,
                    // so stored values stay in Celsius; an empty Unit leaves the value unchanged.
                    // Example: 185 °F becomes 85 °C.
                    if ((destConfig.Type == SensorTypes.Temperature) && (!String.IsNullOrEmpty(config.Unit)) && (TemperatureUnitConverter.GetTemperatureUnit(config.Unit) == TemperatureUnits.Fahrenheit))
                    {
                        value = Convert.ToSingle(TemperatureUnitConverter.FahrenheitToCelsius(value));
                    }
                    // The limit is scaled back up by the stored precision, reversing the scaling
                    // in Translate2ConfigData: 85 with precision 10 gives 850. Only the end named
                    // by SelectingRangeType is written; for Both or None, neither bound changes.
                    switch (destConfig.SelectingRangeType)
                    {
                        case TuningSelectingRangeTypes.LowerLimit:
                            destConfig.SelectionRange.LowerValue = Norrano.Maths.BasicMath.Multiplication(value, destConfig.SelectionRange.Precision);
                            break;
                        case TuningSelectingRangeTypes.UpperLimit:
                            destConfig.SelectionRange.UpperValue = Norrano.Maths.BasicMath.Multiplication(value, destConfig.SelectionRange.Precision);
                            break;
                    }
                    // Flags and order are copied for every matched entry, whatever its range type.
                    destConfig.EnableAudio = config.EnableAudio;
                    destConfig.DisplayItem = config.DisplayItem;
                    destConfig.ReadOnly = config.ReadOnly;
                    destConfig.SequenceNumber = config.SequenceNumber;
                }
            }
        }

        /// <summary>
        /// Reverse of the range-selection conversion: both ends of SelectionRange are converted to
        /// Celsius when needed, scaled by the precision and stored as LowerValue and UpperValue of
        /// the matched entry.
        /// </summary>
        public static void ToDataConfig(ref SystemAlertRangeSelectionControlDataConfigCollection srcConfigs, ref List<SystemAlertDataConfig> destConfigs)
        {
            var idx = 0;
            var minValue = 0.0d;
            var maxValue = 0.0d;
            if (srcConfigs.Count == 0)
            {
                return;
            }
            if (destConfigs.Count == 0)
            {
                return;
            }
            foreach (var config in srcConfigs)
            {
                idx = 0;
                minValue = 0.0d;
                maxValue = 0.0d;
                idx = FindData.IndexOf(config.DeviceUUID, ref destConfigs);
                if (idx != -1)
                {
                    var destConfig = destConfigs[idx];
                    if (destConfig.Type != config.Type)
                    {
                        continue;
                    }
                    minValue = config.SelectionRange.MinimumValue;
                    maxValue = config.SelectionRange.MaximumValue;
                    if ((destConfig.Type == SensorTypes.Temperature) && (!String.IsNullOrEmpty(config.Unit)) && (TemperatureUnitConverter.GetTemperatureUnit(config.Unit) == TemperatureUnits.Fahrenheit))
                    {
                        // The Celsius results are narrowed to float before being held in the
                        // double locals.
                        minValue = Convert.ToSingle(TemperatureUnitConverter.FahrenheitToCelsius(minValue));
                        maxValue = Convert.ToSingle(TemperatureUnitConverter.FahrenheitToCelsius(maxValue));
                    }
                    destConfig.SelectionRange.LowerValue = Norrano.Maths.BasicMath.Multiplication(minValue, destConfig.SelectionRange.Precision);
                    destConfig.SelectionRange.UpperValue = Norrano.Maths.BasicMath.Multiplication(maxValue, destConfig.SelectionRange.Precision);
                    destConfig.EnableAudio = config.EnableAudio;
                    destConfig.DisplayItem = config.DisplayItem;
                    destConfig.ReadOnly = config.ReadOnly;
                    destConfig.SequenceNumber = config.SequenceNumber;
                }
            }
        }

        /// <summary>
        /// Copies identity and display fields and turns the stored selection and value ranges into
        /// display values; nothing is written when either side is null. The limit comes from
        /// LowerValue for LowerLimit and from UpperValue for every other range type, including Both
        /// and None.
        /// </summary>
        static private void Translate2ConfigData(ref SystemAlertDataConfig srcConfig, ref SystemAlertControlDataConfig destConfig)
        {
            var precision = 0.0f;
            var value = 0.0f;
            if (srcConfig == null)
            {
                return;
            }
            if (destConfig == null)
            {
                return;
            }
            destConfig.Title = srcConfig.Title;
            destConfig.DeviceUUID = srcConfig.DeviceUUID;
            destConfig.Type = srcConfig.Type;
            destConfig.EnableAudio = srcConfig.EnableAudio;
            destConfig.ReadOnly = srcConfig.ReadOnly;
            destConfig.DisplayItem = srcConfig.DisplayItem;
            destConfig.SequenceNumber = srcConfig.SequenceNumber;
            destConfig.Unit = srcConfig.Unit;
            // A precision of 0 is read as 1 so the value passes through unscaled. For example,
            // UpperValue 850 gives 85 at precision 10 and stays 850 at precision 0.
            precision = (srcConfig.SelectionRange.Precision == 0) ? 1 : srcConfig.SelectionRange.Precision;
            switch (srcConfig.SelectingRangeType)
            {
                case TuningSelectingRangeTypes.LowerLimit:
                    value = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.LowerValue, precision);
                    break;
                case TuningSelectingRangeTypes.UpperLimit:
                default:
                    value = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.UpperValue, precision);
                    break;
            }
            destConfig.LimitValue = value;
            precision = (srcConfig.SelectionRange.Precision == 0) ? 1 : srcConfig.ValueRange.Precision;
            // The displayed lower bound is taken from BaseValue, while MaximumValue and Increment
            // are scaled the same way.
            destConfig.ValueRange.MaximumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, precision);
            destConfig.ValueRange.MinimumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, precision);
            destConfig.ValueRange.IncrementValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, precision);
        }

        /// <summary>
        /// Range-selection counterpart: both ends of SelectionRange become the selected minimum and
        /// maximum, and ValueRange gets its bounds, step and MinRange.
        /// </summary>
        static private void Translate2ConfigData(ref SystemAlertDataConfig srcConfig, ref SystemAlertRangeSelectionControlDataConfig destConfig)
        {
            var precision = 0.0f;
            var value = 0.0f;
            if (srcConfig == null)
            {
                return;
            }
            if (destConfig == null)
            {
                return;
            }
            // Entries that are not of the Both type leave here, so the caller adds them with the
            // values a new SystemAlertRangeSelectionControlDataConfig starts with.
            if (srcConfig.SelectingRangeType != TuningSelectingRangeTypes.Both)
            {
                return;
            }
            destConfig.Title = srcConfig.Title;
            destConfig.DeviceUUID = srcConfig.DeviceUUID;
            destConfig.Type = srcConfig.Type;
            destConfig.EnableAudio = srcConfig.EnableAudio;
            destConfig.ReadOnly = srcConfig.ReadOnly;
            destConfig.DisplayItem = srcConfig.DisplayItem;
            destConfig.SequenceNumber = srcConfig.SequenceNumber;
            destConfig.Unit = srcConfig.Unit;
            // Upper and lower values share one precision, with 0 read as 1. For example,
            // UpperValue 900 and LowerValue 300 at precision 10 give a selected range of 30 to 90.
            precision = (srcConfig.SelectionRange.Precision == 0) ? 1 : srcConfig.SelectionRange.Precision;
            value = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.UpperValue, precision);
            destConfig.SelectionRange.MaximumValue = value;
            value = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.LowerValue, precision);
            destConfig.SelectionRange.MinimumValue = value;
            precision = (srcConfig.SelectionRange.Precision == 0) ? 1 : srcConfig.ValueRange.Precision;
            switch (srcConfig.SelectingRangeType)
            {
                case TuningSelectingRangeTypes.LowerLimit:
                    destConfig.ValueRange.MaximumValue = 0.0f;
                    destConfig.ValueRange.MinimumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, precision);
                    destConfig.ValueRange.IncrementValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, precision);
                    destConfig.ValueRange.MinRange = 0.0f;
                    break;
                case TuningSelectingRangeTypes.UpperLimit:
                    destConfig.ValueRange.MaximumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, precision);
                    destConfig.ValueRange.MinimumValue = 0.0f;
                    destConfig.ValueRange.IncrementValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, precision);
                    destConfig.ValueRange.MinRange = 0.0f;
                    break;
                case TuningSelectingRangeTypes.Both:
                    destConfig.ValueRange.MaximumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, precision);
                    destConfig.ValueRange.MinimumValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, precision);
                    destConfig.ValueRange.IncrementValue = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, precision);
                    // MinRange is twice the step; for example, Increment 5 at precision 10 gives a
                    // step of 0.5 and a MinRange of 1.
                    destConfig.ValueRange.MinRange = destConfig.ValueRange.IncrementValue * 2;
                    break;
                case TuningSelectingRangeTypes.None:
                default:
                    destConfig.ValueRange.MaximumValue = 0.0f;
                    destConfig.ValueRange.MinimumValue = 0.0f;
                    destConfig.ValueRange.IncrementValue = 0.0f;
                    destConfig.ValueRange.MinRange = 0.0f;
                    break;
            }
        }
    }
}
