/*
 * Holds one alert setting in the form a control shows it: a single limit value, the latest
 * hardware monitor reading and a float value range, on top of the fields shared through
 * SystemAlertDataConfigBase. Static helpers match it against the stored SystemAlertDataConfig
 * form, whose bounds are scaled integers tied to a Precision. Matching requires the same Type,
 * DeviceUUID, DisplayItem and EnableAudio. It then picks the bound the range type selects, divides
 * it by Precision, turns any Fahrenheit value into whole Celsius and compares the results exactly.
 * Refresh copies settings between two stored configs, IndexOf finds list entries by title or
 * device UUID, and each property setter raises a change notification only when the value really
 * changes.
 */
using Norrano.EnvironmentControl.Common;
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Norrano.Globalization.Temperature;
    using Norrano.Maths;
    using HardwareMonitor = Norrano.EnvironmentControl.Common.HardwareMonitor;

    [Serializable()]
    public class SystemAlertControlDataConfig : SystemAlertDataConfigBase, IEquatable<SystemAlertControlDataConfig>
	{
		#region _Private_ Member Variables
		/// <summary>
		/// Sentinel that both IndexOf overloads return when the list is empty or holds no matching
		/// entry.
		/// </summary>
		private const int VAL_DATANOTFOUND = -1;
		private float m_hardwareMonitorValue;
		private float m_hardwareMonitorLimitValue;
		/// <summary>
		/// The constructor creates this range, so a default-built object is never left with a null
		/// range. Clone and Equals dereference it without checking.
		/// </summary>
		private ControlValueRange<float> m_valueRange;
        #endregion _Private_ Member Variables

        #region Constructors
		public SystemAlertControlDataConfig()
		{
			HardwareMonitorValue = 0;
			LimitValue           = 0;
			ValueRange = new ControlValueRange<float>();
		}
        #endregion Constructors

        #region Public properties
		public float HardwareMonitorValue
		{
			get
			{
				return m_hardwareMonitorValue;
			}
			set
			{
				// Exact float equality decides whether to notify. Writing NaN over NaN still
				// notifies, because NaN never equals itself.
				if (m_hardwareMonitorValue == value)
				{
					return;
				}
				m_hardwareMonitorValue = value;
				onPropertyChanged(this, "HardwareMonitorValue");
			}
		}
		public float LimitValue
		{
			get
			{
				return m_hardwareMonitorLimitValue;
			}
			set
			{
				if (m_hardwareMonitorLimitValue == value)
				{
					return;
				}
				m_hardwareMonitorLimitValue = value;
				onPropertyChanged(this, "LimitValue");
			}
		}
		public ControlValueRange<float> ValueRange
		{
			get
			{
				return m_valueRange;
			}
			set
			{
				// The setter raises a notification only when == reports a difference. A null
				// assignment is stored as is and makes Clone and Equals throw later.
				if (m_valueRange == value)
				{
					return;
				}
				m_valueRange = value;
				onPropertyChanged(this, "ValueRange");
			}
		}
        #endregion Public properties

        #region Public methods
        public object Clone()
		{
			// The base fields are copied as values. ValueRange is copied through its own Clone, so
			// the new object does not hold this instance's range.
			SystemAlertControlDataConfig clone = new SystemAlertControlDataConfig() {
				Title                 = this.Title,
				DeviceUUID            = this.DeviceUUID,
				Type                  = this.Type,
				EnableAudio           = this.EnableAudio,
				ReadOnly              = this.ReadOnly,
				DisplayItem           = this.DisplayItem,
				SequenceNumber        = this.SequenceNumber,
				Unit                  = this.Unit,
				HardwareMonitorValue  = this.HardwareMonitorValue,
				LimitValue            = this.LimitValue,
				ValueRange            = (ControlValueRange<float>)this.ValueRange.Clone(),
			};

			return clone;
		}

		/// <summary>
		/// Dispatches on sensor type. A Type mismatch returns false, and so does a Type of None,
		/// even when both sides match in every field. Temperature goes to the temperature comparer
		/// and every other type goes to the general one.
		/// </summary>
		public static bool CompareDataConfig(SystemAlertDataConfig dataConfigA, SystemAlertControlDataConfig dataConfigB)
		{
			bool bResult = false;

			if (dataConfigA.Type != dataConfigB.Type)
			{
				return bResult;
			}

			if (dataConfigA.Type == HardwareMonitor.SensorTypes.None)
			{
				return bResult;
			}

			if (dataConfigA.Type == HardwareMonitor.SensorTypes.Temperature)
			{
				// For temperature, we need to do extra steps to check "Fahrenheit" or "Celsius" issue
				bResult = CompareDataConfig4Temperature(dataConfigA, dataConfigB);
				
			}
			else
			{
				bResult = CompareDataConfig4General(dataConfigA, dataConfigB);
			}

			return bResult;
		}

		/// <summary>
		/// Matches a stored config against a two-bound range-selection control. Only a stored
		/// config whose range type is Both can match. Its lower and upper bounds, each divided by
		/// its Precision, must equal the control's MinimumValue and MaximumValue after Fahrenheit
		/// normalisation.
		/// </summary>
		public static bool CompareDataConfig(SystemAlertDataConfig dataConfigA, SystemAlertRangeSelectionControlDataConfig dataConfigB)
		{
			bool bResult             = false;
			bool bNotMatch           = false;
			float fLowerLimitValueA  = 0f;
			float fUpperLimitValueA  = 0f;
			float fLowerLimitValueB  = 0f;
			float fUpperLimitValueB  = 0f;

			if (dataConfigA.Type != dataConfigB.Type)
			{
				return bResult;
			}

			// PWM Cable Index
			if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
			{
				return bResult;
			}

			// Item index on UI (SystemAlarmControlContent)
			if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
			{
				return bResult;
			}

			// TrueFalse : Switch
			if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
			{
				return bResult;
			}

			// LowerLimit, UpperLimit and any other value set bNotMatch, so the method returns
			// false before any value is converted.
			switch (dataConfigA.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.Both:
					fLowerLimitValueA = BasicMath.Division(dataConfigA.SelectionRange.LowerValue, dataConfigA.SelectionRange.Precision);
					fUpperLimitValueA = BasicMath.Division(dataConfigA.SelectionRange.UpperValue, dataConfigA.SelectionRange.Precision);
					fLowerLimitValueB = dataConfigB.SelectionRange.MinimumValue;
					fUpperLimitValueB = dataConfigB.SelectionRange.MaximumValue;
					break;

				case TuningSelectingRangeTypes.LowerLimit:
				case TuningSelectingRangeTypes.UpperLimit:
				default:
					bNotMatch = true;
					break;
			}
			if (bNotMatch)
			{
				return bResult;
			}

			// Each side is normalised with its own Unit. A Fahrenheit control and a Celsius stored
			// config can therefore still match once both are expressed as whole Celsius.
			fLowerLimitValueA = ConvertValue(dataConfigA.Type, fLowerLimitValueA, dataConfigA.Unit);
			fUpperLimitValueA = ConvertValue(dataConfigA.Type, fUpperLimitValueA, dataConfigA.Unit);
			fLowerLimitValueB = ConvertValue(dataConfigB.Type, fLowerLimitValueB, dataConfigB.Unit);
			fUpperLimitValueB = ConvertValue(dataConfigB.Type, fUpperLimitValueB, dataConfigB.Unit);
			if (fLowerLimitValueA != fLowerLimitValueB)
			{
				return bResult;
			}
			if (fUpperLimitValueA != fUpperLimitValueB)
			{
				return bResult;
			}

			bResult = true;
			return bResult;
		}

		/// <summary>
		/// Copies editable settings from sourceData onto destinationData by mutating the range
		/// objects destinationData already holds. The ref parameters are never reassigned.
		/// </summary>
		public static void Refresh(ref SystemAlertDataConfig destinationData, ref SystemAlertDataConfig sourceData)
		{
			// Nothing is copied unless both objects exist and agree on Type, DeviceUUID and
			// SelectingRangeType. A mismatch leaves the destination untouched.
			if (destinationData == null || sourceData == null)
			{
				return;
			}
			if (destinationData.Type != sourceData.Type)
			{
				return;
			}
			if (destinationData.DeviceUUID != sourceData.DeviceUUID)
			{
				return;
			}
			if (destinationData.SelectingRangeType != sourceData.SelectingRangeType)
			{
				return;
			}

			destinationData.EnableAudio = sourceData.EnableAudio;

			// Precision is copied before the scaled bounds, so each copied bound stays paired with
			// the scale it was stored under.
			destinationData.SelectionRange.Precision = sourceData.SelectionRange.Precision;
			// Only the bounds selected by the range type are copied. Any other range type copies
			// no bound, though the Precision above has already been overwritten.
			switch (destinationData.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.Both:
					destinationData.SelectionRange.UpperValue = sourceData.SelectionRange.UpperValue;
					destinationData.SelectionRange.LowerValue = sourceData.SelectionRange.LowerValue;
					break;

				case TuningSelectingRangeTypes.LowerLimit:
					destinationData.SelectionRange.LowerValue = sourceData.SelectionRange.LowerValue;
					break;

				case TuningSelectingRangeTypes.UpperLimit:
					destinationData.SelectionRange.UpperValue = sourceData.SelectionRange.UpperValue;
					break;
			}

			// These four value-range fields are copied unconditionally once the guards pass.
			destinationData.ValueRange.Precision    = sourceData.ValueRange.Precision;
			destinationData.ValueRange.BaseValue    = sourceData.ValueRange.BaseValue;
			destinationData.ValueRange.Increment    = sourceData.ValueRange.Increment;
			destinationData.ValueRange.MaximumValue = sourceData.ValueRange.MaximumValue;

			return;
		}

		/// <summary>
		/// Returns the index of the first entry whose Title equals targetTitle under a
		/// case-insensitive, invariant-culture comparison. For example, "cpu" matches "CPU". An
		/// empty list or no match returns -1, and a null list throws on Count.
		/// </summary>
		public static int IndexOf(string targetTitle, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
		{
			int nReturn          = 0;
			bool boolIndexFound = false;

			if (pSystemAlertDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach(SystemAlertDataConfig dataConfig in pSystemAlertDataConfigs)
			{
				if(String.Compare(targetTitle, dataConfig.Title, true, CultureInfo.InvariantCulture) != 0)
				{
					nReturn++;
					continue;
				}
				else
				{
					boolIndexFound = true;
					break;
				}
			}

			if(boolIndexFound == false)
			{
				nReturn = VAL_DATANOTFOUND;
			}

			return nReturn;
		}
		/// <summary>
		/// Returns the first index whose DeviceUUID equals deviceUUID, or -1 for an empty list or
		/// no match. If several entries share a UUID, the later ones are never found.
		/// </summary>
		public static int IndexOf(UInt16 deviceUUID, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
		{
			int nReturn          = 0;
			bool boolIndexFound = false;

			if (pSystemAlertDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach (SystemAlertDataConfig dataConfig in pSystemAlertDataConfigs)
			{
				if (dataConfig.DeviceUUID != deviceUUID)
				{
					nReturn++;
					continue;
				}
				else
				{
					boolIndexFound = true;
					break;
				}
			}

			if (boolIndexFound == false)
			{
				nReturn = VAL_DATANOTFOUND;
			}

			return nReturn;
		}

		// The following methods are compare all members
		public bool Equals(SystemAlertControlDataConfig other)
        {
            // Compares every base field, then HardwareMonitorValue, LimitValue and ValueRange.
            // Title and Unit compare case-insensitively with the invariant culture and the floats
            // compare exactly. A null other throws at the first access.
            bool bReturn = false;

            if (String.Compare(this.Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
            {
                return bReturn; 
            }
            if (this.DeviceUUID != other.DeviceUUID)
            {
                return bReturn;
            }
            if (this.Type != other.Type)
            {
                return bReturn;
            }
            if (this.EnableAudio != other.EnableAudio)
            {
                return bReturn;
            }
            if (this.ReadOnly != other.ReadOnly)
            {
                return bReturn;
            }
            if (this.DisplayItem != other.DisplayItem)
            {
                return bReturn;
            }
            if (this.SequenceNumber != other.SequenceNumber)
            {
                return bReturn;
            }
            if (String.Compare(this.Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0)
            {
                return bReturn;
            }
            // For addtional data 
            if (this.HardwareMonitorValue != other.HardwareMonitorValue)
            {
                return bReturn;
            }
            if (this.LimitValue != other.LimitValue)
            {
                return bReturn;
            }
            // Delegates to the range type's own Equals, so what counts as an equal range is
            // decided there.
            if (this.ValueRange.Equals(other.ValueRange) == false)
            {
                return bReturn;
            }
            bReturn = true;

            return bReturn;
            
        }
		#endregion Public methods
		#region _Private_ Methods
		/// <summary>
		/// Checks a stored single-bound config against this control's LimitValue. LimitValue is
		/// read before the guards, but only the guards decide an early false.
		/// </summary>
		private static bool CompareDataConfig4General(SystemAlertDataConfig dataConfigA, SystemAlertControlDataConfig dataConfigB)
		{
			bool bResult      = false;
			bool bConvertable = false;
			float fValueA = 0f;
			float fValueB = 0f;
			float fValueA1 = 0f;
			fValueB = dataConfigB.LimitValue;

			#region Pre-check

			if (dataConfigA.Type != dataConfigB.Type)
			{
				return bResult;
			}

			// PWM Cable Index
			if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
			{
				return bResult;
			}

			// Item index on UI (SystemAlarmControlContent)
			if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
			{
				return bResult;
			}

			// TrueFalse : Switch
			if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
			{
				return bResult;
			}

			#endregion

			#region Get value
			// A LowerLimit config supplies its scaled LowerValue and an UpperLimit config its
			// UpperValue. Both, None and any other value return false, because one LimitValue
			// cannot represent two bounds.
			switch (dataConfigA.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.LowerLimit:
					fValueA = BasicMath.Division(dataConfigA.SelectionRange.LowerValue, dataConfigA.SelectionRange.Precision);
					break;

				case TuningSelectingRangeTypes.UpperLimit:
					fValueA = BasicMath.Division(dataConfigA.SelectionRange.UpperValue, dataConfigA.SelectionRange.Precision);
					break;

				case TuningSelectingRangeTypes.Both:
				default:
					bConvertable = true;
					break;
			}
			if (bConvertable)
			{
				return bResult;
			}
			
			// Both values go through the float ConvertValue, so a Fahrenheit side becomes an
			// unsigned whole number before the exact comparison.
			fValueA1 = ConvertValue(dataConfigA.Type, fValueA, dataConfigA.Unit);
			fValueB = ConvertValue(dataConfigB.Type, fValueB, dataConfigB.Unit);
			#endregion

			#region Compare
			if (fValueA1 != fValueB)
			{
				return bResult;
			}
			#endregion

			bResult = true;
			return bResult;
		}
		/// <summary>
		/// Same steps as the general comparer, with an extra guard that rejects any non-temperature
		/// Type. Calling it directly with another sensor type therefore returns false.
		/// </summary>
		private static bool CompareDataConfig4Temperature(SystemAlertDataConfig dataConfigA, SystemAlertControlDataConfig dataConfigB)
		{
			bool bResult      = false;
			bool bConvertable = false;
			float fValueA = 0f;
			float fValueB = 0f;
			float fValueA1 = 0f;
			fValueB = dataConfigB.LimitValue;

			#region Pre-check

			if (dataConfigA.Type != dataConfigB.Type)
			{
				return bResult;
			}
			if (dataConfigA.Type != HardwareMonitor.SensorTypes.Temperature)
			{
				return bResult;
			}

			// PWM Cable Index
			if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
			{
				return bResult;
			}

			// Item index on UI (SystemAlarmControlContent)
			if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
			{
				return bResult;
			}

			// TrueFalse : Switch
			if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
			{
				return bResult;
			}
			#endregion

			#region Get value
			switch (dataConfigA.SelectingRangeType)
			{
				case TuningSelectingRangeTypes.LowerLimit:
					fValueA = BasicMath.Division(dataConfigA.SelectionRange.LowerValue, dataConfigA.SelectionRange.Precision);
					break;

				case TuningSelectingRangeTypes.UpperLimit:
					fValueA = BasicMath.Division(dataConfigA.SelectionRange.UpperValue, dataConfigA.SelectionRange.Precision);
					break;

				case TuningSelectingRangeTypes.Both:
				default:
					bConvertable = true;
					break;
			}
			if (bConvertable)
			{
				return bResult;
			}

			fValueA1    = ConvertValue(dataConfigA.Type, fValueA, dataConfigA.Unit);
			fValueB = ConvertValue(dataConfigB.Type, fValueB, dataConfigB.Unit);
			#endregion

			#region Compare
			if (fValueA1 != fValueB)
			{
				return bResult;
			}
			#endregion
			
			bResult = true;
			return bResult;
		}
		/// <summary>
		/// Returns targetValue unchanged unless the sensor is a temperature and
		/// TemperatureUnitConverter reports a non-empty Fahrenheit unit. In that case the value is
		/// converted to Celsius and rounded to an unsigned whole number.
		/// </summary>
		private static float ConvertValue(HardwareMonitor.SensorTypes sensorType, float targetValue, string targetUnit)
		{
			float fResult = 0f;
			uint uValue   = 0;
			fResult       = targetValue;
			if (
				(sensorType == HardwareMonitor.SensorTypes.Temperature)
				&& (String.IsNullOrEmpty(targetUnit) == false)
				&& (TemperatureUnitConverter.IsTemperatureUnit(targetUnit))
				&& (TemperatureUnitConverter.IsFahrenheitUnit(targetUnit))
				)
			{
				fResult = Convert.ToSingle(TemperatureUnitConverter.FahrenheitToCelsius(targetValue));
				// Results at or below zero keep uValue at 0, so a converted -10 becomes 0.
				// Positive results round to the nearest integer with ties to even: 37.78 becomes
				// 38 and 36.5 becomes 36.
				if (fResult > 0)
				{
					uValue = Convert.ToUInt32(fResult);
				}
				fResult = uValue;
			}
			return fResult;
		}
		
		/// <summary>
		/// Double overload with the same unit test. It converts Fahrenheit to Celsius without
		/// integer rounding, but passes the result through Convert.ToSingle, so it carries only
		/// float precision.
		/// </summary>
		private static double ConvertValue(HardwareMonitor.SensorTypes sensorType, double targetValue, string targetUnit)
		{
			double dResult = 0d;
			dResult        = targetValue;
			if (
				(sensorType == HardwareMonitor.SensorTypes.Temperature)
				&& (String.IsNullOrEmpty(targetUnit) == false)
				&& (TemperatureUnitConverter.IsTemperatureUnit(targetUnit))
				&& (TemperatureUnitConverter.IsFahrenheitUnit(targetUnit))
				)
			{
				dResult = Convert.ToSingle(TemperatureUnitConverter.FahrenheitToCelsius(targetValue));
			}
			return dResult;
		}


        #endregion _Private_ Methods
    }
}
