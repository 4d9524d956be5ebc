/*
 * Moves system alert limits in both directions between the stored SystemAlertDataConfig list and
 * the objects an editing control binds to. ToControlConfigData rebuilds a destination collection
 * from the stored list through the virtual Translate2ConfigData overloads. The basic form becomes
 * a list of option strings with a selected index, while the Ex form becomes numeric limit,
 * minimum, maximum and increment divided by precision. The ToSaveTunningConfigData methods go the
 * other way: each finds its stored config with FindData.IndexOf by title or DeviceUUID and copies
 * the edited values in, so stored entries that no control entry matches keep their values.
 */
using System;
using System.Collections.Generic;

using Norrano.Utilities;

using Norrano.EnvironmentControl.DataStructure;

namespace Norrano.EnvironmentControl.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Holds no state; each call works only on the collections passed to it.
    /// </summary>
    public class SystemAlertDataConfigConverter
    {
        #region " To control configuration object... "

        /// <summary>
        /// Rebuilds pDestDatas from scratch. It is cleared before the empty-source check, so an
        /// empty source leaves it empty rather than unchanged.
        /// </summary>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas,
            ref ControlSystemAlertDataConfigCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            foreach (SystemAlertDataConfig dataItem in pSrcDatas)
            {
                // Output follows source order, so entry i of pDestDatas comes from entry i of
                // pSrcDatas.
                ControlSystemAlertDataConfig controlOne = new ControlSystemAlertDataConfig();

                SystemAlertDataConfig srcData = dataItem as SystemAlertDataConfig;

                this.Translate2ConfigData(ref srcData, ref controlOne);

                pDestDatas.Add(controlOne);
            }
        }

        /// <summary>
        /// Same rebuild into the Ex collection, keeping each stored unit and the precision-scaled
        /// values as translated.
        /// </summary>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas,
            ref ControlSystemAlertDataConfigCollectionEx pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            foreach (SystemAlertDataConfig dataItem in pSrcDatas)
            {
                ControlSystemAlertDataConfigEx controlOne = new ControlSystemAlertDataConfigEx();

                SystemAlertDataConfig srcData = dataItem as SystemAlertDataConfig;

                this.Translate2ConfigData(ref srcData, ref controlOne);

                pDestDatas.Add(controlOne);
            }
        }

        /// <summary>
        /// Like the previous overload, then sets the temperature unit. Values are taken as Celsius
        /// after translation: in Celsius mode limit, minimum and maximum are only rounded to whole
        /// degrees (42.3 becomes 42), while in Fahrenheit mode each is passed through ToFahrenheit
        /// before rounding. IncrementValue keeps its translated value in both modes.
        /// </summary>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas,
            ref ControlSystemAlertDataConfigCollectionEx pDestDatas, bool bToCelsius)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            foreach (SystemAlertDataConfig dataItem in pSrcDatas)
            {
                ControlSystemAlertDataConfigEx controlOne = new ControlSystemAlertDataConfigEx();

                SystemAlertDataConfig srcData = dataItem as SystemAlertDataConfig;

                this.Translate2ConfigData(ref srcData, ref controlOne);

                if (true == bToCelsius)
                {
                    controlOne.Unit = TemperatureConvert.CelsiusUnit;

                    controlOne.CurrentLimitValue =
                        Convert.ToSingle(System.Math.Round(
                        controlOne.CurrentLimitValue));

                    controlOne.MinimumValue =
                        Convert.ToSingle(System.Math.Round(
                        controlOne.MinimumValue));

                    controlOne.MaximumValue =
                        Convert.ToSingle(System.Math.Round(
                        controlOne.MaximumValue));
                }
                else
                {
                    controlOne.Unit = TemperatureConvert.FahrenheitUnit;

                    controlOne.CurrentLimitValue =
                        Convert.ToSingle(System.Math.Round(TemperatureConvert.
                        ToFahrenheit(controlOne.CurrentLimitValue)));

                    controlOne.MinimumValue =
                        Convert.ToSingle(System.Math.Round(TemperatureConvert.
                        ToFahrenheit(controlOne.MinimumValue)));

                    controlOne.MaximumValue =
                        Convert.ToSingle(System.Math.Round(TemperatureConvert.
                        ToFahrenheit(controlOne.MaximumValue)));
                }

                pDestDatas.Add(controlOne);
            }
        }

        /// <summary>
        /// Writes option-list edits back, matched by title. If either list is empty the method
        /// returns at once, and control entries with no stored match are skipped.
        /// RetrieveCurrentValue turns the chosen CurrentIndex back into a raw limit, and
        /// ActiveIndex is set to CurrentIndex so the control entry records the saved choice.
        /// </summary>
        public void ToSaveTunningConfigData(ref ControlSystemAlertDataConfigCollection pSrcDatas,
            ref List<SystemAlertDataConfig> pDestDatas)
        {
            int iLocation = 0;
            float fCurrentValue = 0.0f;

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfig dataItem in pSrcDatas)
            {
                // This lookup compares titles case-sensitively, and the first stored entry with
                // that title receives the values.
                iLocation = DataStructure.FindData.IndexOf(dataItem.Title, ref pDestDatas);

                if (iLocation == -1)
                {
                    continue;
                }

                SystemAlertDataConfig saveOne = pDestDatas[iLocation] as SystemAlertDataConfig;

                // An index outside the range, including the -1 left by a failed lookup during
                // translation, yields 0, and 0 is then saved as the limit.
                this.RetrieveCurrentValue(saveOne, dataItem.CurrentIndex, ref fCurrentValue);

                saveOne.CurrentLimitValue = fCurrentValue;

                dataItem.ActiveIndex = dataItem.CurrentIndex;

                saveOne.EnableAudio = dataItem.EnableAudio;
            }
        }

        /// <summary>
        /// Writes Ex edits back, matched by DeviceUUID, copying the limit, audio, display,
        /// read-only and sequence fields as they stand; stored entries with no matching id are left
        /// alone.
        /// </summary>
        public void ToSaveTunningConfigData(ref ControlSystemAlertDataConfigCollectionEx pSrcDatas,
            ref List<SystemAlertDataConfig> pDestDatas)
        {
            int iLocation = 0;

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfigEx dataItem in pSrcDatas)
            {
                iLocation = DataStructure.FindData.IndexOf(dataItem.DeviceUUID, ref pDestDatas);

                if (iLocation == -1)
                {
                    continue;
                }

                SystemAlertDataConfig saveOne = pDestDatas[iLocation] as SystemAlertDataConfig;

                saveOne.CurrentLimitValue = dataItem.CurrentLimitValue;
                saveOne.EnableAudio = dataItem.EnableAudio;
                saveOne.DisplayItem = dataItem.DisplayItem;
                saveOne.ReadOnly = dataItem.ReadOnly;
                saveOne.SequenceNumber = dataItem.SequenceNumber;
            }
        }

        /// <summary>
        /// Temperature form of the previous method. The same fields are copied, but a limit shown
        /// in a non-Celsius unit goes through ToCelsius and is rounded to a whole number, so the
        /// stored list stays in the Celsius scale that the bToCelsius overload of
        /// ToControlConfigData reads. Celsius limits are stored unrounded.
        /// </summary>
        public void ToSaveTunningConfigData4Temperature(ref ControlSystemAlertDataConfigCollectionEx pSrcDatas,
            ref List<SystemAlertDataConfig> pDestDatas)
        {
            int iLocation = 0;
            float fCurrentValue = 0.0f;

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfigEx dataItem in pSrcDatas)
            {
                iLocation = DataStructure.FindData.IndexOf(dataItem.DeviceUUID, ref pDestDatas);

                if (iLocation == -1)
                {
                    continue;
                }

                SystemAlertDataConfig saveOne = pDestDatas[iLocation] as SystemAlertDataConfig;

                saveOne.EnableAudio = dataItem.EnableAudio;
                saveOne.DisplayItem = dataItem.DisplayItem;
                saveOne.ReadOnly = dataItem.ReadOnly;
                saveOne.SequenceNumber = dataItem.SequenceNumber;

                fCurrentValue = dataItem.CurrentLimitValue;

                if (false == TemperatureConvert.IsCelsiusUnit(dataItem.Unit))
                {
                    fCurrentValue = Convert.ToSingle(System.Math.Round(TemperatureConvert.ToCelsius(dataItem.CurrentLimitValue)));
                }

                saveOne.CurrentLimitValue = fCurrentValue;
            }
        }

        #endregion

        #region " Private operations... "

        /// <summary>
        /// Builds the option list for one alert. Every step from BaseValue up to and including
        /// MaximumValue, by Increment, becomes the text of step divided by precision, followed by a
        /// space and Unit when Unit is non-empty; a Precision of 0 is read as 1. The stored
        /// CurrentLimitValue is scaled the same way and looked up with FindData.IndexOf to set
        /// CurrentIndex and ActiveIndex, which are -1 when no option shows it.
        /// </summary>
        protected virtual void Translate2ConfigData(ref SystemAlertDataConfig pSrcData,
            ref ControlSystemAlertDataConfig pDestData)
        {
            string strTarget = string.Empty;
            float fValue = 0.0f;
            float fQuot = 0.0f;
            float fDividend = 0.0f;
            bool bFirstTime = false;
            ControlSystemAlertDataConfig destData = pDestData as ControlSystemAlertDataConfig;

            float fIncrement = 0.0f;
            float fMaximum = 0.0f;

            destData.Title = pSrcData.Title;
            destData.Type = pSrcData.Type;
            destData.EnableAudio = pSrcData.EnableAudio;

            fIncrement = Convert.ToSingle(pSrcData.LimitValueRange.BaseValue);
            fMaximum = Convert.ToSingle(pSrcData.LimitValueRange.MaximumValue);

            fValue = (0 == pSrcData.LimitValueRange.Precision) ? 1.0f : pSrcData.LimitValueRange.Precision;

            // Example: BaseValue 10, MaximumValue 30, Increment 10, Precision 10, Unit "V" and
            // CurrentLimitValue 20 give "1 V", "2 V", "3 V" and a lookup value of 2, so
            // CurrentIndex is 1.
            for (float fTarget = fIncrement;
                fTarget <= fMaximum;
                fTarget += pSrcData.LimitValueRange.Increment)
            {
                // The limit is scaled once, on the first pass. fIncrement is only scratch space
                // here, since the loop advances fTarget by the range's Increment. If BaseValue
                // exceeds MaximumValue the loop never runs, Parameters stays empty and the lookup
                // returns -1.
                if (false == bFirstTime)
                {
                    fDividend = 0.0f;

                    if (0 < pSrcData.CurrentLimitValue)
                    {
                        fIncrement = pSrcData.CurrentLimitValue;

                        fDividend = fIncrement / fValue;
                    }

                    bFirstTime = true;
                }

                fQuot = 0.0f;

                // A zero step shows as 0, and a limit of 0 or less is looked up as 0, so such a
                // limit selects the zero option when the list has one.
                if (0 != fTarget)
                {
                    fIncrement = fTarget;

                    fQuot = fIncrement / fValue;
                }

                if ((null != pSrcData.Unit) && (pSrcData.Unit.Length > 0))
                {
                    strTarget = string.Format("{0} {1}", fQuot, pSrcData.Unit);
                }
                else
                {
                    strTarget = fQuot.ToString();
                }

                destData.Parameters.Add(strTarget);
            }

            ParameterStringCollection parameters = destData.Parameters;

            destData.CurrentIndex =
                DataStructure.FindData.IndexOf(fDividend, ref parameters);

            destData.ActiveIndex = destData.CurrentIndex;
        }

        /// <summary>
        /// Ex translation: copies identity and display fields, clears CurrentValue, and divides the
        /// limit, maximum, base and increment by precision (0 read as 1) through CalcQuotient. For
        /// example, a range of 100 to 500 step 50 with Precision 10 becomes 10 to 50 step 5.
        /// Overload resolution picks the float or uint CalcQuotient by each field's type.
        /// </summary>
        protected virtual void Translate2ConfigData(ref SystemAlertDataConfig pSrcData,
            ref ControlSystemAlertDataConfigEx pDestData)
        {
            float fPrecision = 0.0f;
            ControlSystemAlertDataConfigEx destData = pDestData as ControlSystemAlertDataConfigEx;

            destData.Title = pSrcData.Title;
            destData.DeviceUUID = pSrcData.DeviceUUID;
            destData.Type = pSrcData.Type;
            destData.EnableAudio = pSrcData.EnableAudio;
            destData.ReadOnly = pSrcData.ReadOnly;
            destData.DisplayItem = pSrcData.DisplayItem;
            destData.CurrentValue = 0.0f;
            destData.SequenceNumber = pSrcData.SequenceNumber;

            fPrecision = (0 == pSrcData.LimitValueRange.Precision) ?
                1.0f : pSrcData.LimitValueRange.Precision;

            destData.CurrentLimitValue =
                this.CalcQuotient(pSrcData.CurrentLimitValue, fPrecision);

            destData.Unit = pSrcData.Unit;

            destData.MaximumValue =
                this.CalcQuotient(pSrcData.LimitValueRange.MaximumValue, fPrecision);

            destData.MinimumValue =
                this.CalcQuotient(pSrcData.LimitValueRange.BaseValue, fPrecision);

            destData.IncrementValue =
                this.CalcQuotient(pSrcData.LimitValueRange.Increment, fPrecision);
        }

        /// <summary>
        /// Returns dividend divided by divisor, or 0 when either is 0, so a zero precision never
        /// reaches the division.
        /// </summary>
        protected float CalcQuotient(float dividend, float divisor)
        {
            float fRetVal = 0.0f;

            if (0 == dividend || 0 == divisor)
            {
                return fRetVal;
            }

            fRetVal = dividend / divisor;

            return fRetVal;
        }

        /// <summary>
        /// Unsigned form: the raw value goes through TwoComplement.ToInt32 into a signed int before
        /// dividing. A zero input, a zero divisor or a zero converted value gives 0.
        /// </summary>
        protected float CalcQuotient(uint dividend, float divisor)
        {
            float fRetVal = 0.0f;
            int nTemp = 0;
            float fValue = 0.0f;

            if (0 == dividend || 0 == divisor)
            {
                return fRetVal;
            }

            TwoComplement.ToInt32(dividend, out nTemp);

            fValue = Convert.ToSingle(nTemp);

            if (0 == fValue)
            {
                return fRetVal;
            }

            fRetVal = fValue / divisor;

            return fRetVal;
        }

        /// <summary>
        /// Reverses the option list built by Translate2ConfigData. It walks the raw range from
        /// BaseValue by Increment and returns the value at step currentValueIndex, not divided by
        /// precision, so it matches the scale of the stored limit. Example: a range of 10 to 30
        /// step 10 with index 2 gives 30. A negative index, or one past the last step, leaves the
        /// result at 0.
        /// </summary>
        private void RetrieveCurrentValue(SystemAlertDataConfig dataSource, int currentValueIndex,
            ref float pCurrentValue)
        {
            int iLoc = 0;
            float fMin = 0.0f;
            float fMax = 0.0f;
            float fInc = 0.0f;

            pCurrentValue = 0.0f;

            fMin = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.BaseValue);

            fMax = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.MaximumValue);

            fInc = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.Increment);

            for (float fTar = fMin; fTar <= fMax; fTar += fInc)
            {
                if (iLoc != currentValueIndex)
                {
                    iLoc++;
                }
                else
                {
                    pCurrentValue = fTar;
                    return;
                }
            }
        }

        #endregion
    }
}
