/*
 * Holds one fan's curve settings: a title, a control mode, a temperature input index and the
 * active Mode. It also keeps a list of SmartFanDataPointSet objects that are looked up by their
 * Mode. Clone and Equals work on values: the copy clones each set, and equality compares the title
 * without regard to case and then the sets in order. The static converter relies on that equality
 * to locate a target config in a list and collect the other configs that share its temperature
 * input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
	public class SmartFanDataPointConfig : IEquatable<SmartFanDataPointConfig>
	{
		public SmartFanDataPointConfig()
		{
			this.Title = string.Empty;
			this.ControlMode = FanSpeedControlModes.Auto;
			this.TemperatureInputSelection = 0;
			// 自动模式
			this.Mode = FanConfigMode.SmartFanMode;
			this.ModeSettings = new List<SmartFanDataPointSet>();
		}

		public string Title { get; set; }

		public FanSpeedControlModes ControlMode { get; set; }

		public int TemperatureInputSelection { get; set; }

		public FanConfigMode Mode { get; set; }

		public List<SmartFanDataPointSet> ModeSettings { get; set; }

		/// <summary>
		/// Each set is cloned into a new ModeSettings list, so adding or removing sets on the copy
		/// leaves the original's list unchanged.
		/// </summary>
		public object Clone()
		{
			SmartFanDataPointConfig newResults = new SmartFanDataPointConfig();
			newResults.Title = this.Title;
			newResults.ControlMode = this.ControlMode;
			newResults.TemperatureInputSelection = this.TemperatureInputSelection;
			newResults.Mode = this.Mode;
			foreach (SmartFanDataPointSet Iterator in this.ModeSettings)
			{
				newResults.ModeSettings.Add((SmartFanDataPointSet)Iterator.Clone());
			}
			return newResults;
		}

		/// <summary>
		/// Returns the index of the first set whose Mode matches, or -1 when none does, so a later
		/// set with the same mode is never found.
		/// </summary>
		public int IndexOfModeSettings(FanConfigMode targetFanConfigMode)
		{
			int Index = -1;
			if (this.ModeSettings.Count == 0)
			{
				return Index;
			}
			for (int Iterator = 0; Iterator < this.ModeSettings.Count; Iterator++)
			{
				if (this.ModeSettings[Iterator].Mode == targetFanConfigMode)
				{
					Index = Iterator;
					break;
				}
			}
			return Index;
		}

		/// <summary>
		/// Titles compare case-insensitively under the invariant culture, so "CPU" equals "cpu".
		/// ModeSettings must match pairwise in the same order, so the same sets in a different
		/// order are unequal.
		/// </summary>
		public bool Equals(SmartFanDataPointConfig other)
		{
			bool bRet = false;
			if (string.Compare(this.Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
			{
				return bRet;
			}
			if (this.ControlMode != other.ControlMode)
			{
				return bRet;
			}
			if (this.TemperatureInputSelection != other.TemperatureInputSelection)
			{
				return bRet;
			}
			if (this.Mode != other.Mode)
			{
				return bRet;
			}
			if (this.ModeSettings.Count != other.ModeSettings.Count)
			{
				return bRet;
			}
			bRet = true;
			for (int Iterator = 0; Iterator < this.ModeSettings.Count; Iterator++)
			{
				if (!this.ModeSettings[Iterator].Equals(other.ModeSettings[Iterator]))
				{
					bRet = false;
					break;
				}
			}
			return bRet;
		}
	}

	public static class SmartFanDataPointConfigConverter
	{
		/// <summary>
		/// The object is changed in place, and a null target is ignored.
		/// </summary>
		public static void ChangeTemperatureInputSelectedIndex(int newTemperatureInputSelectedIndex, ref SmartFanDataPointConfig pTargetConfig)
		{
			if (pTargetConfig == null)
			{
				return;
			}
			pTargetConfig.TemperatureInputSelection = newTemperatureInputSelectedIndex;
		}

		/// <summary>
		/// Returns true only when the target is found in sourceConfigs. Past the null check,
		/// destinationConfigs is cleared first, so every false result leaves it empty. A negative
		/// input selection also returns false.
		/// </summary>
		public static bool GetSameTemperatureInputSelection(SmartFanDataPointConfig targetConfig,
			List<SmartFanDataPointConfig> sourceConfigs,
			ref List<SmartFanDataPointConfig> destinationConfigs)
		{
			bool bRet = false;
			int targetIndex = 0;
			if (destinationConfigs == null)
			{
				return bRet;
			}
			if (destinationConfigs.Count > 0)
			{
				destinationConfigs.Clear();
			}
			if (sourceConfigs.Count == 0)
			{
				return bRet;
			}
			if (targetConfig.TemperatureInputSelection < 0)
			{
				return bRet;
			}
			// List.IndexOf uses Equals, so this finds the first entry equal in value, not
			// necessarily the same object. Only that index is skipped, so any other equal entries
			// are added to the results.
			targetIndex = sourceConfigs.IndexOf(targetConfig);
			if (targetIndex == -1)
			{
				return bRet;
			}
			for (int Iterator = 0; Iterator < sourceConfigs.Count; Iterator++)
			{
				if (Iterator == targetIndex)
				{
					continue;
				}
				if (targetConfig.TemperatureInputSelection == sourceConfigs[Iterator].TemperatureInputSelection)
				{
					destinationConfigs.Add(sourceConfigs[Iterator]);
				}
			}
			bRet = true;
			return bRet;
		}
	}
}
