/*
 * Moves sensor alert settings between six per-type lists and one combined list. CopyTo runs each
 * list through SystemAlertSorter.Rearrange, handing each call the index where the previous call
 * ended. It then joins the lists into a new list in that same order: frequency, temperature,
 * power, voltage, fan, sound. CopyToiIdividual goes the other way. It empties the destination
 * lists and puts a clone of each combined entry into the list that matches its Type.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
	using System;
	using System.Collections.Generic;

    internal static class SystemAlertDataConfigConverter
    {
		public static void CopyTo(List<SystemAlertDataConfig> sourceFrequencyAlertConfigs, List<SystemAlertDataConfig> sourceVoltageAlertConfigs, List<SystemAlertDataConfig> sourceFanAlertConfigs, List<SystemAlertDataConfig> sourceTemperatureAlertConfigs, List<SystemAlertDataConfig> sourcePowerAlertConfigs, List<SystemAlertDataConfig> sourceSoundAlertConfigs, out List<SystemAlertDataConfig> destinationAllDatas)
		{
			// indx_Start and indx_Last carry a running position from one Rearrange call to the
			// next. The order of the blocks below, not the parameter order, decides which list
			// starts at 0.
			int indx_Start = 0;
			int indx_Last = 0;
			int total_count = 0;

			destinationAllDatas = null;

			indx_Start = 0;
			indx_Last = 0;
			// Rearrange gets the parameter by ref, so a list it substitutes is the one
			// concatenated below, while the caller's own variables stay unchanged. Frequency
			// starts at 0, its end index becomes temperature's start, and so on down the chain.
			SystemAlertSorter.Rearrange(ref sourceFrequencyAlertConfigs, indx_Start, out indx_Last);

			indx_Start = indx_Last;
			indx_Last = 0;
			SystemAlertSorter.Rearrange(ref sourceTemperatureAlertConfigs, indx_Start, out indx_Last);

			indx_Start = indx_Last;
			indx_Last = 0;
			SystemAlertSorter.Rearrange(ref sourcePowerAlertConfigs, indx_Start, out indx_Last);

			indx_Start = indx_Last;
			indx_Last = 0;
			SystemAlertSorter.Rearrange(ref sourceVoltageAlertConfigs, indx_Start, out indx_Last);

			indx_Start = indx_Last;
			indx_Last = 0;
			SystemAlertSorter.Rearrange(ref sourceFanAlertConfigs, indx_Start, out indx_Last);

			indx_Start = indx_Last;
			indx_Last = 0;
			SystemAlertSorter.Rearrange(ref sourceSoundAlertConfigs, indx_Start, out indx_Last);

			// The capacity is the sum of all six counts, so the AddRange calls never need to grow
			// the list; counts of 2, 3, 1, 4, 2 and 0 give a capacity of 12.
			total_count = sourceFrequencyAlertConfigs.Count + sourceTemperatureAlertConfigs.Count + sourcePowerAlertConfigs.Count + sourceVoltageAlertConfigs.Count + sourceFanAlertConfigs.Count + sourceSoundAlertConfigs.Count;
			destinationAllDatas = new List<SystemAlertDataConfig>(total_count);
			// The append order must match the Rearrange order above so the running index lines up
			// with list position. AddRange adds the same object references as the sources hold,
			// unlike CopyToiIdividual, which clones.
			destinationAllDatas.AddRange(sourceFrequencyAlertConfigs);
			destinationAllDatas.AddRange(sourceTemperatureAlertConfigs);
			destinationAllDatas.AddRange(sourcePowerAlertConfigs);
			destinationAllDatas.AddRange(sourceVoltageAlertConfigs);
			destinationAllDatas.AddRange(sourceFanAlertConfigs);
			destinationAllDatas.AddRange(sourceSoundAlertConfigs);
		}

		/// <summary>
		/// A null destination stays null, and entries of its type are dropped. Non-null
		/// destinations are cleared first, so afterwards they hold only what sourceAllDatas
		/// contains.
		/// </summary>
		public static void CopyToiIdividual(List<SystemAlertDataConfig> sourceAllDatas, ref List<SystemAlertDataConfig> destinationFrequencyAlertConfigs, ref List<SystemAlertDataConfig> destinationVoltageAlertConfigs, ref List<SystemAlertDataConfig> destinationFanAlertConfigs, ref List<SystemAlertDataConfig> destinationTemperatureAlertConfigs, ref List<SystemAlertDataConfig> destinationPowerAlertConfigs, ref List<SystemAlertDataConfig> destinationSoundAlertConfigs)
		{
			if (destinationFrequencyAlertConfigs != null && destinationFrequencyAlertConfigs.Count > 0)
			{
				destinationFrequencyAlertConfigs.Clear();
			}

			if (destinationVoltageAlertConfigs != null && destinationVoltageAlertConfigs.Count > 0)
			{
				destinationVoltageAlertConfigs.Clear();
			}

			if (destinationFanAlertConfigs != null && destinationFanAlertConfigs.Count > 0)
			{
				destinationFanAlertConfigs.Clear();
			}

			if (destinationTemperatureAlertConfigs != null && destinationTemperatureAlertConfigs.Count > 0)
			{
				destinationTemperatureAlertConfigs.Clear();
			}

			if (destinationPowerAlertConfigs != null && destinationPowerAlertConfigs.Count > 0)
			{
				destinationPowerAlertConfigs.Clear();
			}

			if (destinationSoundAlertConfigs != null && destinationSoundAlertConfigs.Count > 0)
			{
				destinationSoundAlertConfigs.Clear();
			}

			// An empty source returns after the clearing, leaving every non-null destination
			// empty.
			if (sourceAllDatas.Count == 0)
			{
				return;
			}

			// Entries are added as Clone results rather than the source objects. A Type outside
			// the six cases reaches default and is skipped.
			foreach (SystemAlertDataConfig sysAlertCfg in sourceAllDatas)
			{
				switch (sysAlertCfg.Type)
				{
					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Frequency:
						if (destinationFrequencyAlertConfigs != null)
						{
							destinationFrequencyAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Voltage:
						if (destinationVoltageAlertConfigs != null)
						{
							destinationVoltageAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan:
						if (destinationFanAlertConfigs != null)
						{
							destinationFanAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature:
						if (destinationTemperatureAlertConfigs != null)
						{
							destinationTemperatureAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Power:
						if (destinationPowerAlertConfigs != null)
						{
							destinationPowerAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					case EnvironmentControl.Common.HardwareMonitor.SensorTypes.Sound:
						if (destinationSoundAlertConfigs != null)
						{
							destinationSoundAlertConfigs.Add((SystemAlertDataConfig)sysAlertCfg.Clone());
						}
						break;

					default:
						break;
				}
			}
		}
	}
}
