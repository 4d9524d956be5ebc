/*
 * Moves alert settings between stored SystemAlertDataConfig lists and the two control collections.
 * Going to the controls, it rebuilds the destination from scratch: it divides scaled bounds by
 * Precision and, when Celsius is not requested, converts temperatures to whole Fahrenheit. Going
 * back, it does not build anything. It finds each existing stored entry by DeviceUUID, checks the
 * Type, converts Fahrenheit back to Celsius, multiplies by the entry's Precision and copies the
 * flag fields. Stored entries with no matching control are left unchanged.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.Generic;

	public static class SystemAlertConverter
	{
		/// <summary>
		/// Shorthand that keeps temperatures in Celsius.
		/// </summary>
		public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertControlDataConfigCollection destConfigs)
		{
			SystemAlertConverter.ToControlDataConfig(ref srcConfigs, ref destConfigs, true);
			return;
		}
		/// <summary>
		/// Shorthand for the range-selection collection that keeps temperatures in Celsius.
		/// </summary>
		public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertRangeSelectionControlDataConfigCollection destConfigs)
		{
			SystemAlertConverter.ToControlDataConfig(ref srcConfigs, ref destConfigs, true);
			return;
		}
		/// <summary>
		/// Builds one new control config per source entry, in source order. Temperatures stay
		/// Celsius unless bToCelsius is false.
		/// </summary>
		public static void ToControlDataConfig(ref List<SystemAlertDataConfig> srcConfigs, ref SystemAlertControlDataConfigCollection destConfigs, bool bToCelsius)
		{
			float fTemp = 0f;
			// The destination is cleared first, even when the source turns out to be empty. An
			// empty source therefore leaves an empty collection.
			if (destConfigs.Count > 0)
			{
				destConfigs.Clear();
			}
			if (srcConfigs.Count == 0)
			{
				return;
			}

			foreach (SystemAlertDataConfig srcConfig in srcConfigs)
			{
				SystemAlertControlDataConfig destConfig = new SystemAlertControlDataConfig();
				SystemAlertDataConfig packetConfig = srcConfig;
				SystemAlertConverter.Translate2ConfigData(ref packetConfig, ref destConfig);
				// Only temperature entries are converted. The Unit is switched to Fahrenheit so
				// the reverse conversion in ToDataConfig can recognise them.
				if ((packetConfig.Type == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature) && (bToCelsius == false))
				{
					destConfig.Unit                      = Globalization.Temperature.TemperatureUnitConverter.FahrenheitUnit;
					fTemp                                = destConfig.HardwareMonitorValue;
					// Math.Round with no mode rounds halves to even, so every converted reading,
					// limit and range bound becomes a whole Fahrenheit number. IncrementValue is
					// left in Celsius steps.
					destConfig.HardwareMonitorValue      = Convert.ToSingle( Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(fTemp)));
					fTemp                                = destConfig.LimitValue;
					destConfig.LimitValue                = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(fTemp)));
					fTemp                                = destConfig.ValueRange.MinimumValue;
					destConfig.ValueRange.MinimumValue   = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(fTemp)));
					fTemp                                = destConfig.ValueRange.MaximumValue;
					destConfig.ValueRange.MaximumValue   = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(fTemp)));
				}
                destConfigs.Add(destConfig);
			}
			return;
		}
		/// <summary>
		/// Range-selection counterpart. It also converts SelectionRange's two bounds, which hold
		/// the chosen lower and upper limit.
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

			foreach (SystemAlertDataConfig srcConfig in srcConfigs)
			{
				SystemAlertRangeSelectionControlDataConfig destConfig = new SystemAlertRangeSelectionControlDataConfig();
				SystemAlertDataConfig packetConfig                    = srcConfig;
				// Translate2ConfigData fills nothing for sources whose range type is not Both.
				// Those entries are still added, with constructor defaults and without their
				// DeviceUUID.
				SystemAlertConverter.Translate2ConfigData(ref packetConfig, ref destConfig);
				if ((packetConfig.Type == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature) && (bToCelsius == false))
				{
					destConfig.Unit                      = Globalization.Temperature.TemperatureUnitConverter.FahrenheitUnit;
					destConfig.HardwareMonitorValue      = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.HardwareMonitorValue)));
					destConfig.ValueRange.MinimumValue   = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.ValueRange.MinimumValue)));
					destConfig.ValueRange.MaximumValue   = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.ValueRange.MaximumValue)));
					destConfig.SelectionRange.MinimumValue = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.SelectionRange.MinimumValue)));
					destConfig.SelectionRange.MaximumValue = Convert.ToSingle(Math.Round(Globalization.Temperature.TemperatureUnitConverter.CelsiusToFahrenheit(destConfig.SelectionRange.MaximumValue)));
				}
                destConfigs.Add(destConfig);
			}
			return;
		}
		/// <summary>
		/// Writes control edits back into existing stored entries. It never adds or removes
		/// entries, and Title, Unit and the value range are not written back.
		/// </summary>
		public static void ToDataConfig(ref SystemAlertControlDataConfigCollection srcConfigs, ref List<SystemAlertDataConfig> destConfigs)
		{
			int        nIndex = 0;
			float      fTemp = 0f;
			SystemAlertDataConfig destConfig;

			if (srcConfigs.Count == 0)
			{
				return;
			}
			// With an empty destination there is nothing to update, so the method returns without
			// doing anything.
			if (destConfigs.Count == 0)
			{
				return;
			}

			foreach (SystemAlertControlDataConfig srcConfig in srcConfigs)
			{
				nIndex = 0;
				fTemp  = 0f;
				// The stored entry is found by DeviceUUID. If several stored entries share a UUID,
				// only the first is updated.
				nIndex = SystemAlertDataConfig.IndexOf(srcConfig.DeviceUUID, ref destConfigs);
				if (nIndex != -1)
				{
					destConfig = destConfigs[nIndex];
					if (destConfig.Type == srcConfig.Type)
					{
						fTemp = srcConfig.LimitValue;
						// The control's Unit decides the reverse conversion. A limit shown as 100
						// °F is turned back to Celsius before scaling, so it carries no integer
						// rounding here.
						if (
							(destConfig.Type == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature)
							&& (string.IsNullOrEmpty(srcConfig.Unit) == false)
							&& (Norrano.Globalization.Temperature.TemperatureUnitConverter.GetTemperatureUnit(srcConfig.Unit) == Norrano.Globalization.Temperature.TemperatureUnits.FahrenheitUnit))
						{
							fTemp = Convert.ToSingle(Norrano.Globalization.Temperature.TemperatureUnitConverter.FahrenheitToCelsius(fTemp));
						}
						// The limit is scaled by the stored Precision as it stands. A zero
						// Precision is not replaced by 1 here, unlike in Translate2ConfigData.
						// Both and None entries receive no bound.
						switch (destConfig.SelectingRangeType)
						{
							case TuningSelectingRangeTypes.LowerLimit:
								destConfig.SelectionRange.LowerValue = Norrano.Maths.BasicMath.Multiplication(fTemp, destConfig.SelectionRange.Precision);
								break;
							case TuningSelectingRangeTypes.UpperLimit:
								destConfig.SelectionRange.UpperValue = Norrano.Maths.BasicMath.Multiplication(fTemp, destConfig.SelectionRange.Precision);
								break;
							default:
								break;
						}
						// These flag fields are copied even when no bound was written.
						destConfig.EnableAudio       = srcConfig.EnableAudio;
						destConfig.DisplayItem       = srcConfig.DisplayItem;
						destConfig.ReadOnly          = srcConfig.ReadOnly;
						destConfig.SequenceNumber    = srcConfig.SequenceNumber;
					}
				}
			}
			return ;
		}
		/// <summary>
		/// Range-selection write-back. Both scaled bounds are written whatever the stored
		/// SelectingRangeType is.
		/// </summary>
		public static void ToDataConfig(ref SystemAlertRangeSelectionControlDataConfigCollection srcConfigs, ref List<SystemAlertDataConfig> destConfigs)
		{
			int nIndex = 0;
			double fMin = 0d;
			double fMax = 0d;
			SystemAlertDataConfig destConfig;
			if (srcConfigs.Count == 0)
			{
				return;
			}
			if (destConfigs.Count == 0)
			{
				return;
			}
			foreach (SystemAlertRangeSelectionControlDataConfig srcConfig in srcConfigs)
			{
				nIndex = 0;
				fMin = 0d;
				fMax = 0d;
				nIndex = SystemAlertDataConfig.IndexOf(srcConfig.DeviceUUID, ref destConfigs);
				if (nIndex != -1)
				{
					destConfig = destConfigs[nIndex];
					if (destConfig.Type == srcConfig.Type)
					{
						fMin = srcConfig.SelectionRange.MinimumValue;
						fMax = srcConfig.SelectionRange.MaximumValue;
						// The Fahrenheit test uses the control's Unit, so entries converted on the
						// way in are converted back here.
						if (
							(destConfig.Type == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature)
							&& (string.IsNullOrEmpty(srcConfig.Unit) == false)
							&& (Norrano.Globalization.Temperature.TemperatureUnitConverter.GetTemperatureUnit(srcConfig.Unit) == Norrano.Globalization.Temperature.TemperatureUnits.FahrenheitUnit))
						{
							fMin = Convert.ToSingle(Norrano.Globalization.Temperature.TemperatureUnitConverter.FahrenheitToCelsius(fMin));
							fMax = Convert.ToSingle(Norrano.Globalization.Temperature.TemperatureUnitConverter.FahrenheitToCelsius(fMax));
						}
						// Each bound is scaled by the stored Precision, with no substitution for
						// zero.
						destConfig.SelectionRange.LowerValue    = Norrano.Maths.BasicMath.Multiplication(fMin, destConfig.SelectionRange.Precision);
						destConfig.SelectionRange.UpperValue    = Norrano.Maths.BasicMath.Multiplication(fMax, destConfig.SelectionRange.Precision);
						destConfig.EnableAudio = srcConfig.EnableAudio;
						destConfig.DisplayItem = srcConfig.DisplayItem;
						destConfig.ReadOnly = srcConfig.ReadOnly;
						destConfig.SequenceNumber = srcConfig.SequenceNumber;
					}
				}
			}
			return;
		}
		/// <summary>
		/// Fills an existing control config from one stored entry. It returns silently if either
		/// side is null, and it writes into the ValueRange object the control already holds.
		/// </summary>
		private static void Translate2ConfigData(ref SystemAlertDataConfig srcConfig, ref SystemAlertControlDataConfig destConfig)
		{
			float fPrecision = 0f;
			float fTemp = 0f;
			if (srcConfig == null)
			{
				return;
			}
			if (destConfig == null)
			{
				return;
			}
			SystemAlertControlDataConfig pPacketConfig = destConfig;
			pPacketConfig.Title                        = srcConfig.Title;
			pPacketConfig.DeviceUUID                   = srcConfig.DeviceUUID;
			pPacketConfig.Type                         = srcConfig.Type;
			pPacketConfig.EnableAudio                  = srcConfig.EnableAudio;
			pPacketConfig.ReadOnly                     = srcConfig.ReadOnly;
			pPacketConfig.DisplayItem                  = srcConfig.DisplayItem;
			pPacketConfig.SequenceNumber               = srcConfig.SequenceNumber;
			pPacketConfig.Unit                         = srcConfig.Unit;

			// A stored Precision of 0 is treated as 1, so the raw bound passes through undivided
			// instead of being divided by zero.
			fPrecision = (srcConfig.SelectionRange.Precision == 0) ? (1) : (srcConfig.SelectionRange.Precision);
			// The LowerLimit type takes the lower bound. UpperLimit, Both, None and any other
			// value take the upper bound, so a two-bound config shows only its upper limit here.
			switch (srcConfig.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.LowerLimit:
					fTemp = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.LowerValue, fPrecision);
					break;
				case TuningSelectingRangeTypes.UpperLimit:
				default:
					fTemp = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.UpperValue, fPrecision);
					break;
			}
			pPacketConfig.LimitValue = fTemp;

			// The value range has its own Precision, with the same zero-to-one substitution. Its
			// BaseValue becomes the control's MinimumValue.
			fPrecision                    = (srcConfig.ValueRange.Precision == 0) ? (1) : (srcConfig.ValueRange.Precision);

			pPacketConfig.ValueRange.MaximumValue    = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, fPrecision);
			pPacketConfig.ValueRange.MinimumValue    = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, fPrecision);
			pPacketConfig.ValueRange.IncrementValue  = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, fPrecision);

			return;
		}
		/// <summary>
		/// Fills a range-selection control from one stored entry. It does nothing unless the
		/// entry's range type is Both, so only the Both branch of the switch below can run.
		/// </summary>
		private static void Translate2ConfigData(ref SystemAlertDataConfig srcConfig, ref SystemAlertRangeSelectionControlDataConfig destConfig)
		{
			float fPrecision = 0f;
			float fTemp = 0f;
			if (srcConfig == null)
			{
				return;
			}
			if (destConfig == null)
			{
				return;
			}
			// Returning here leaves the control at its defaults, including Title and DeviceUUID.
			if (srcConfig.SelectingRangeType != TuningSelectingRangeTypes.Both)
			{
				return;
			}
			SystemAlertRangeSelectionControlDataConfig pPacketConfig = destConfig;
			pPacketConfig.Title                  = srcConfig.Title;
			pPacketConfig.DeviceUUID             = srcConfig.DeviceUUID;
			pPacketConfig.Type                   = srcConfig.Type;
			pPacketConfig.EnableAudio            = srcConfig.EnableAudio;
			pPacketConfig.ReadOnly               = srcConfig.ReadOnly;
			pPacketConfig.DisplayItem            = srcConfig.DisplayItem;
			pPacketConfig.SequenceNumber         = srcConfig.SequenceNumber;
			pPacketConfig.Unit                   = srcConfig.Unit;

			fPrecision                               = (srcConfig.SelectionRange.Precision == 0) ? (1) : (srcConfig.SelectionRange.Precision);
			fTemp                                    = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.UpperValue, fPrecision);
			pPacketConfig.SelectionRange.MaximumValue = fTemp;

			fTemp                                    = Norrano.Maths.BasicMath.Division(srcConfig.SelectionRange.LowerValue, fPrecision);
			pPacketConfig.SelectionRange.MinimumValue = fTemp;

			fPrecision = (srcConfig.ValueRange.Precision == 0) ? (1) : (srcConfig.ValueRange.Precision);
			switch (srcConfig.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.LowerLimit:
					pPacketConfig.ValueRange.MaximumValue           = 0f;
					pPacketConfig.ValueRange.MinimumValue           = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, fPrecision);
					pPacketConfig.ValueRange.IncrementValue         = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, fPrecision);
					pPacketConfig.ValueRange.MinRange               = 0f;
					break;
				case TuningSelectingRangeTypes.UpperLimit:
					pPacketConfig.ValueRange.MaximumValue           = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, fPrecision);
					pPacketConfig.ValueRange.MinimumValue           = 0f;
					pPacketConfig.ValueRange.IncrementValue         = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, fPrecision);
					pPacketConfig.ValueRange.MinRange               = 0f;
					break;
				case TuningSelectingRangeTypes.Both:
					pPacketConfig.ValueRange.MaximumValue           = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.MaximumValue, fPrecision);
					pPacketConfig.ValueRange.MinimumValue           = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.BaseValue, fPrecision);
					pPacketConfig.ValueRange.IncrementValue         = Norrano.Maths.BasicMath.Division(srcConfig.ValueRange.Increment, fPrecision);
					// MinRange is two increments. For example, an IncrementValue of 5 after
					// scaling gives a MinRange of 10.
					pPacketConfig.ValueRange.MinRange               = pPacketConfig.ValueRange.IncrementValue * 2;
					break;
				case TuningSelectingRangeTypes.None:
				default:
					pPacketConfig.ValueRange.MaximumValue = 0f;
					pPacketConfig.ValueRange.MinimumValue = 0f;
					pPacketConfig.ValueRange.IncrementValue = 0f;
					pPacketConfig.ValueRange.MinRange = 0f;
					break;
			}
		}

	}
}
