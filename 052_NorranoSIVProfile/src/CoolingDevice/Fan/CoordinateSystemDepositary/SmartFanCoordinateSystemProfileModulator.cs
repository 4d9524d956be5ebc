/*
 * Builds fan curves as SmartFanDataPointSet objects, each a list of temperature and duty points,
 * for a chosen SmartFanLevels value. The public GetProfile overloads first settle on one minimum
 * duty: they measure it with FanSpeedDataParser and may raise it to a default. The int overload
 * then fetches a fixed temperature table and a per-level slope. With these it either pins every
 * point at 255 or walks the table, deriving each duty with SlopeConvertor.ToPwm. YAxisPositionType
 * chooses both the table and how many trailing points are forced to 255. The fixed-RPM and
 * stair-step variants build on or relabel these results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.Maths;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
	/// <summary>
	/// The only state is the two properties, so setting YAxisPositionType between calls changes the
	/// table and the curve shape of every later GetProfile call.
	/// </summary>
	public class SmartFanCoordinateSystemProfileModulator
	{
		public SmartFanCoordinateSystemProfileModulator()
		{
			this.MaximumSlope = 6;
			// By default the last two table temperatures are set to 255, so curves end in a flat
			// full-duty segment unless a caller picks the other type.
			this.YAxisPositionType = TemperatureYAxisPositionTypes.FullSpeedInTheLast2TemperaturePosition;
		}

		public int MaximumSlope { get; protected set; }

		public TemperatureYAxisPositionTypes YAxisPositionType { get; set; }

		/// <summary>
		/// Passes an empty FanSpeedDataCollection, so the minimum duty is whatever
		/// FanSpeedDataParser.FindMinimumDutyCycle reports when there is no data.
		/// </summary>
		public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			bool bRet = false;
			FanSpeedDataCollection fanSpeedDataCollection = null;
			fanSpeedDataCollection = new FanSpeedDataCollection();
			bRet = this.GetProfile(fanLevel, bProcessor, fanSpeedDataCollection, out pNewSmartFanControlConfig);
			return bRet;
		}

		/// <summary>
		/// Takes the larger of the measured minimum and defaultMinimumDutyCycle, and a negative
		/// default means the measured value is used as is. Example: measured 40 with default 60
		/// gives 60, measured 80 with default 60 gives 80, and measured 40 with default -1 gives
		/// 40.
		/// </summary>
		public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, int defaultMinimumDutyCycle, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			bool bRet = false;
			int minimumDutyCycle = 0;
			int targetMinimumDutyCycle = 0;
			pNewSmartFanControlConfig = null;
			FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out minimumDutyCycle);
			if (defaultMinimumDutyCycle >= 0)
			{
				if (minimumDutyCycle >= defaultMinimumDutyCycle)
				{
					targetMinimumDutyCycle = minimumDutyCycle;
				}
				else
				{
					targetMinimumDutyCycle = defaultMinimumDutyCycle;
				}
			}
			else
			{
				targetMinimumDutyCycle = minimumDutyCycle;
			}
			bRet = this.GetProfile(fanLevel, bProcessor, targetMinimumDutyCycle, out pNewSmartFanControlConfig);

			return bRet;
		}

		public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			bool bRet = false;
			int minimumDutyCycle = 0;
			pNewSmartFanControlConfig = null;
			FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out minimumDutyCycle);
			bRet = this.GetProfile(fanLevel, bProcessor, minimumDutyCycle, out pNewSmartFanControlConfig);

			return bRet;
		}

		/// <summary>
		/// Returns false when the temperature table is empty or curve building throws, and the out
		/// value may then be null. The slope is looked up before the switch, but only the
		/// non-Extreme branch uses it.
		/// </summary>
		public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, int targetMinimumDutyCycle, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			bool bRet = false;
			float curveSlope = 0.0f;
			List<float> temperatureTable = null;
			pNewSmartFanControlConfig = null;
			temperatureTable = new List<float>();
			this.RetrieveTemperatureTable(this.YAxisPositionType, bProcessor, ref temperatureTable);
			if (temperatureTable.Count == 0)
			{
				return bRet;
			}
			this.RetrieveSlope(fanLevel, out curveSlope);
			try
			{
				// Extreme ignores both the minimum duty and the slope and sets every table
				// temperature to 255.
				switch (fanLevel)
				{
				case SmartFanLevels.Extreme:
					this.RetrieveProfile4ExtremeMode(temperatureTable, out pNewSmartFanControlConfig);
					break;
				case SmartFanLevels.Standard:
				case SmartFanLevels.Performance:
				case SmartFanLevels.Silent:
				default:
				{
					const int ResetValue = 255;
					int targetValue = targetMinimumDutyCycle;
					// Clamps the target into 0..255 before the threshold test below, so -5 becomes
					// 0 and 300 becomes 255.
					if (targetMinimumDutyCycle < 0)
					{
						targetValue = 0;
					}
					if (targetMinimumDutyCycle > ResetValue)
					{
						targetValue = ResetValue;
					}
					// Any target of 200 or more gets the flat Extreme curve instead of a sloped
					// one. For example, 300 clamps to 255 and takes this path, while 199 still
					// gets a sloped curve.
					if (targetValue >= 200f)
					{
						this.RetrieveProfile4ExtremeMode(temperatureTable, out pNewSmartFanControlConfig);
					}
					else
					{
						this.RetrieveProfile(this.YAxisPositionType, temperatureTable, targetValue, curveSlope, out pNewSmartFanControlConfig);
					}
					break;
				}
				}
				bRet = true;
			}
			catch (Exception)
			{
				// An exception from curve building becomes a false result instead of propagating
				// to the caller.
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Works like the overload below, but with an empty speed-data collection.
		/// </summary>
		public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			FanSpeedDataCollection fanSpeedDataCollection = null;
			fanSpeedDataCollection = new FanSpeedDataCollection();
			return this.GetVrmMosProfile(fanLevel, bProcessor, fanSpeedDataCollection, out pNewSmartFanControlConfig);
		}

		/// <summary>
		/// Returns true whatever the inner GetProfile reports, so callers must test the out value
		/// for null. Extreme goes through the empty-data GetProfile, while the other levels take
		/// their minimum duty from the supplied speed data.
		/// </summary>
		public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			pNewSmartFanControlConfig = null;
			switch (fanLevel)
			{
			case SmartFanLevels.Extreme:
				this.GetProfile(fanLevel, bProcessor, out pNewSmartFanControlConfig);
				break;
			case SmartFanLevels.Standard:
			case SmartFanLevels.Performance:
			case SmartFanLevels.Silent:
			default:
			{
				if (fanSpeedDatas.Count > 0)
				{
					FanSpeedDataParser.IsVoltageMode(fanSpeedDatas.ToList<FanSpeedData>());
				}
				this.GetProfile(fanLevel, bProcessor, fanSpeedDatas, out pNewSmartFanControlConfig);
				break;
			}
			}
			return true;
		}

		/// <summary>
		/// Uses duty 70 with a full-speed temperature of 70.
		/// </summary>
		public void GetRPMFixedModeProfile(out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			this.GetRPMFixedModeProfile(70, 70, out pNewSmartFanControlConfig);
		}

		/// <summary>
		/// Produces three points in TachometerClosedLoopMode: the clamped duty at 0 and at 20, then
		/// 255 at fullSpeedTemperature. For example, a duty of 300 becomes 255 and a duty of -1
		/// becomes 0.
		/// </summary>
		public void GetRPMFixedModeProfile(int newDutyCycle, int fullSpeedTemperature, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			int targetDutyCycle = 0;
			pNewSmartFanControlConfig = null;
			targetDutyCycle = newDutyCycle;
			const int ResetValue = 255;
			if (newDutyCycle < 0)
			{
				targetDutyCycle = 0;
			}
			if (newDutyCycle > ResetValue)
			{
				targetDutyCycle = ResetValue;
			}
			pNewSmartFanControlConfig = new SmartFanDataPointSet();
			pNewSmartFanControlConfig.Mode = FanConfigMode.TachometerClosedLoopMode;
			pNewSmartFanControlConfig.DeltaTemperature = 1;
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, targetDutyCycle));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(20, targetDutyCycle));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(fullSpeedTemperature, ResetValue));
		}

		/// <summary>
		/// Builds the Standard, non-processor curve from no speed data and relabels only its Mode,
		/// so the points stay those of the sloped curve. The null check covers a GetProfile call
		/// that produced no set.
		/// </summary>
		public void GetStairStepModeProfile(out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			pNewSmartFanControlConfig = null;
			this.GetProfile(SmartFanLevels.Standard, false, out pNewSmartFanControlConfig);
			if (pNewSmartFanControlConfig == null)
			{
				return;
			}
			if (pNewSmartFanControlConfig.Mode != FanConfigMode.StairStepMode)
			{
				pNewSmartFanControlConfig.Mode = FanConfigMode.StairStepMode;
			}
		}

		/// <summary>
		/// Works on a Clone of the source, so the caller's set keeps its own Mode and only the copy
		/// is relabelled.
		/// </summary>
		public void GetStairStepModeProfile(SmartFanDataPointSet sourceSmartFanDataPointSet, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			pNewSmartFanControlConfig = null;
			pNewSmartFanControlConfig = (SmartFanDataPointSet)sourceSmartFanDataPointSet.Clone();
			if (pNewSmartFanControlConfig == null)
			{
				return;
			}
			if (pNewSmartFanControlConfig.Mode != FanConfigMode.StairStepMode)
			{
				pNewSmartFanControlConfig.Mode = FanConfigMode.StairStepMode;
			}
		}

		/// <summary>
		/// Dispatches on the same position type that chose the temperature table, and any value
		/// other than FullSpeedInTheLastTemperaturePosition uses the two-point ending.
		/// </summary>
		private void RetrieveProfile(TemperatureYAxisPositionTypes targetTemperatureYAxisPositionType, List<float> temperatureTable, int minimumDutyCycle, float curveSlope, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			switch (targetTemperatureYAxisPositionType)
			{
			case TemperatureYAxisPositionTypes.FullSpeedInTheLastTemperaturePosition:
				this.RetrieveProfile(temperatureTable, minimumDutyCycle, curveSlope, out pNewSmartFanControlConfig);
				break;
			case TemperatureYAxisPositionTypes.FullSpeedInTheLast2TemperaturePosition:
			default:
				this.RetrieveProfile4FullSpeedInTheLast2TemperaturePosition(temperatureTable, minimumDutyCycle, curveSlope, out pNewSmartFanControlConfig);
				break;
			}
		}

		/// <summary>
		/// Needs at least three temperatures and leaves the out value null otherwise. The first two
		/// temperatures get the clamped minimum, and each middle temperature gets a duty derived
		/// from the previous point and capped at 255. Only the last temperature is forced to 255.
		/// With the table 0,20,30,40,50,56,60,70, the loop covers 30 through 60 and the point at 70
		/// is set to 255.
		/// </summary>
		private void RetrieveProfile(List<float> temperatureTable, int minimumDutyCycle, float curveSlope, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			int targetDutyCycle = 0;
			float previousTemperature = 0;
			float previousDutyCycle = 0;
			float currentTemperature = 0;
			float currentDutyCycle = 0;
			int NewSize = 0;
			pNewSmartFanControlConfig = null;
			if (temperatureTable.Count < 3)
			{
				return;
			}
			targetDutyCycle = minimumDutyCycle;
			const int ResetValue = 255;
			if (minimumDutyCycle < 0)
			{
				targetDutyCycle = 0;
			}
			if (minimumDutyCycle > ResetValue)
			{
				targetDutyCycle = ResetValue;
			}
			pNewSmartFanControlConfig = new SmartFanDataPointSet();
			pNewSmartFanControlConfig.Mode = FanConfigMode.SmartFanMode;
			pNewSmartFanControlConfig.DeltaTemperature = 1;
			pNewSmartFanControlConfig.FanSpeed = 0;
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[0], targetDutyCycle));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[1], targetDutyCycle));
			// NewSize is the index of the last temperature, and the loop stops before it so that
			// this point can be forced to 255.
			NewSize = temperatureTable.Count - 1;
			previousTemperature = temperatureTable[1];
			previousDutyCycle = targetDutyCycle;
			for (int Index = 2; Index < NewSize; Index++)
			{
				currentTemperature = temperatureTable[Index];
				// Each duty is derived from the previously stored, already capped duty, so once a
				// point reaches 255 every later step starts from 255.
				SlopeConvertor.ToPwm(curveSlope, previousTemperature, previousDutyCycle, currentTemperature, out currentDutyCycle);
				if (currentDutyCycle > ResetValue)
				{
					currentDutyCycle = ResetValue;
				}
				pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)currentTemperature, (double)currentDutyCycle));
				previousTemperature = currentTemperature;
				previousDutyCycle = currentDutyCycle;
			}
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[NewSize], ResetValue));
		}

		/// <summary>
		/// Works like the single-ending builder, except that the last two temperatures are both set
		/// to 255. With eight temperatures, NewSize is 6 and the loop covers indices 2 to 5 (30,
		/// 40, 50, 56). Indices 6 and 7 (60 or 65, then 70) get 255, giving eight points in all.
		/// </summary>
		private void RetrieveProfile4FullSpeedInTheLast2TemperaturePosition(List<float> temperatureTable, int minimumDutyCycle, float curveSlope, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			int targetDutyCycle = 0;
			float previousTemperature = 0;
			float previousDutyCycle = 0;
			float currentTemperature = 0;
			float currentDutyCycle = 0;
			int NewSize = 0;
			pNewSmartFanControlConfig = null;
			if (temperatureTable.Count < 3)
			{
				return;
			}
			targetDutyCycle = minimumDutyCycle;
			const int ResetValue = 255;
			if (minimumDutyCycle < 0)
			{
				targetDutyCycle = 0;
			}
			if (minimumDutyCycle > ResetValue)
			{
				targetDutyCycle = ResetValue;
			}
			pNewSmartFanControlConfig = new SmartFanDataPointSet();
			pNewSmartFanControlConfig.Mode = FanConfigMode.SmartFanMode;
			pNewSmartFanControlConfig.DeltaTemperature = 1;
			pNewSmartFanControlConfig.FanSpeed = 0;
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[0], targetDutyCycle));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[1], targetDutyCycle));
			// With exactly three temperatures NewSize is 1 and the loop does not run. Temperature
			// index 1 then gets a second point at 255 after its minimum-duty point, e.g. 0,20,30
			// yields (0,min), (20,min), (20,255), (30,255).
			NewSize = temperatureTable.Count - 2;
			previousTemperature = temperatureTable[1];
			previousDutyCycle = targetDutyCycle;
			for (int Index = 2; Index < NewSize; Index++)
			{
				currentTemperature = temperatureTable[Index];
				SlopeConvertor.ToPwm(curveSlope, previousTemperature, previousDutyCycle, currentTemperature, out currentDutyCycle);
				if (currentDutyCycle > ResetValue)
				{
					currentDutyCycle = ResetValue;
				}
				pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)currentTemperature, (double)currentDutyCycle));
				previousTemperature = currentTemperature;
				previousDutyCycle = currentDutyCycle;
			}
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[NewSize], ResetValue));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[NewSize + 1], ResetValue));
		}

		/// <summary>
		/// Gives every table temperature the duty 255, one point per entry, and an empty table
		/// leaves the out value null. Unlike the sloped builders, it does not set FanSpeed.
		/// </summary>
		private void RetrieveProfile4ExtremeMode(List<float> temperatureTable, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			const int ResetValue = 255;
			float targetDutyCycle = ResetValue;
			int count = 0;
			pNewSmartFanControlConfig = null;
			if (temperatureTable.Count == 0)
			{
				return;
			}
			pNewSmartFanControlConfig = new SmartFanDataPointSet();
			pNewSmartFanControlConfig.Mode = FanConfigMode.SmartFanMode;
			pNewSmartFanControlConfig.DeltaTemperature = 1;
			count = temperatureTable.Count;
			for (int Index = 0; Index < count; Index++)
			{
				pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint((double)temperatureTable[Index], (double)targetDutyCycle));
			}
		}

		/// <summary>
		/// Builds eight identical points, each with temperature 0 and duty 0.
		/// </summary>
		private void RetrieveProfile4ExtremeModeZero(bool bProcessor, out SmartFanDataPointSet pNewSmartFanControlConfig)
		{
			const float newSlope = 0;
			pNewSmartFanControlConfig = new SmartFanDataPointSet();
			pNewSmartFanControlConfig.Mode = FanConfigMode.SmartFanMode;
			pNewSmartFanControlConfig.DeltaTemperature = 1;
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
			pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(0, (double)newSlope));
		}

		/// <summary>
		/// Maps the level to a slope: Silent 1, Standard 2, Performance 3, Extreme 0, and any other
		/// value 2.
		/// </summary>
		private void RetrieveSlope(SmartFanLevels fanLevel, out float pNewSlope)
		{
			switch (fanLevel)
			{
			case SmartFanLevels.Performance:
				pNewSlope = 3;
				break;
			case SmartFanLevels.Silent:
				pNewSlope = 1;
				break;
			case SmartFanLevels.Standard:
				pNewSlope = 2;
				break;
			case SmartFanLevels.Extreme:
				pNewSlope = 0;
				break;
			default:
				pNewSlope = 2;
				break;
			}
		}

		/// <summary>
		/// Clears and refills the caller's list, and both position types yield eight temperatures.
		/// The two-point type uses 65 instead of 60 when bProcessor is set, while the single-point
		/// type ignores bProcessor.
		/// </summary>
		private void RetrieveTemperatureTable(TemperatureYAxisPositionTypes targetTemperatureYAxisPositionType, bool bProcessor, ref List<float> pTemperatureTable)
		{
			if (pTemperatureTable == null)
			{
				return;
			}
			if (pTemperatureTable.Count > 0)
			{
				pTemperatureTable.Clear();
			}
			switch (targetTemperatureYAxisPositionType)
			{
			case TemperatureYAxisPositionTypes.FullSpeedInTheLastTemperaturePosition:
				pTemperatureTable.Add(0);
				pTemperatureTable.Add(20);
				pTemperatureTable.Add(30);
				pTemperatureTable.Add(40);
				pTemperatureTable.Add(50);
				pTemperatureTable.Add(56);
				pTemperatureTable.Add(60);
				pTemperatureTable.Add(70);
				break;
			case TemperatureYAxisPositionTypes.FullSpeedInTheLast2TemperaturePosition:
			default:
				pTemperatureTable.Add(0);
				pTemperatureTable.Add(20);
				pTemperatureTable.Add(30);
				pTemperatureTable.Add(40);
				pTemperatureTable.Add(50);
				pTemperatureTable.Add(56);
				if (bProcessor)
				{
					pTemperatureTable.Add(65);
				}
				else
				{
					pTemperatureTable.Add(60);
				}
				pTemperatureTable.Add(70);
				break;
			}
		}
	}
}
