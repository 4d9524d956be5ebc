/*
 * Builds control-side alert settings from stored SystemAlertDataConfig records, and writes edited
 * control settings back into those records. Each ToControlConfigData overload first empties the
 * destination collection. It then hands each source record to the Translate2ConfigData overload
 * chosen by the destination's element type. The plain form gets a list of display strings and a
 * selected index. The Ex form gets numeric limits divided by the range precision. The
 * ToSaveTunningConfigData methods go the other way: they match control entries to stored records
 * by Title or DeviceUUID and copy the edited values back, never adding or removing stored records.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.DataStructure
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of conversions; both
    /// Translate2ConfigData methods are virtual, so a subclass can change how a single record is
    /// mapped without touching the loops.
    /// </summary>
    public class SystemAlertDataConfigConverter
    {
        /// <summary>
        /// Translate to control used config format
        /// </summary>
        /// <param name="pSrcDatas">input source datas</param>
        /// <param name="pDestDatas">output config used datas</param>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas, ref ControlSystemAlertDataConfigCollection pDestDatas)
        {
            ControlSystemAlertDataConfig destData;
            SystemAlertDataConfig srcData;

            // The destination is emptied before the empty-source check, so an empty source list
            // leaves an empty collection rather than entries from an earlier call.
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }

            // Each record gets a fresh destination object, so Parameters starts empty. The record
            // is copied to srcData because a foreach variable is read-only and cannot be passed by
            // ref.
            foreach (SystemAlertDataConfig data in pSrcDatas)
            {
                destData = new ControlSystemAlertDataConfig();
                srcData = data;

                this.Translate2ConfigData(ref srcData, ref destData);
                pDestDatas.Add(destData);
            }
        }

        /// <summary>
        /// Translate to control used config format
        /// </summary>
        /// <param name="pSrcDatas">input source datas</param>
        /// <param name="pDestDatas">output config used datas</param>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas, ref ControlSystemAlertDataConfigCollectionEx pDestDatas)
        {
            ControlSystemAlertDataConfigEx destData;
            SystemAlertDataConfig srcData;

            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }

            // Same flow as the plain overload, but the Ex overload of Translate2ConfigData fills
            // numeric limit, minimum, maximum and increment fields instead of a string list.
            foreach (SystemAlertDataConfig data in pSrcDatas)
            {
                destData = new ControlSystemAlertDataConfigEx();
                srcData = data;

                this.Translate2ConfigData(ref srcData, ref destData);
                pDestDatas.Add(destData);
            }
        }

        /// <summary>
        /// Translate to control used config format
        /// </summary>
        /// <param name="pSrcDatas">input source datas</param>
        /// <param name="pDestDatas">output config used datas</param>
        public void ToControlConfigData(ref List<SystemAlertDataConfig> pSrcDatas, ref ControlSystemAlertDataConfigCollectionEx pDestDatas, bool bToCelsius)
        {
            ControlSystemAlertDataConfigEx destData;
            SystemAlertDataConfig srcData;

            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }

            foreach (SystemAlertDataConfig data in pSrcDatas)
            {
                destData = new ControlSystemAlertDataConfigEx();
                srcData = data;

                // Translate2ConfigData has already divided the values by the precision; only then
                // is the unit set and each value rounded to a whole degree.
                this.Translate2ConfigData(ref srcData, ref destData);
                // temperatrue convert
                if (bToCelsius == true)
                {
                    // The Celsius branch only rounds, so the translated values are taken as
                    // Celsius already; the other branch converts them with ToFahrenheit before
                    // rounding.
                    destData.Unit = TemperatureConvert.CelsiusUnit;
                    // Math.Round returns a double, hence the conversion back to float. Its default
                    // mode rounds halves to the even neighbour: 2.5 becomes 2 and 3.5 becomes 4.
                    destData.CurrentLimitValue = Convert.ToSingle(Math.Round(destData.CurrentLimitValue));
                    destData.MinimumValue = Convert.ToSingle(Math.Round(destData.MinimumValue));
                    destData.MaximumValue = Convert.ToSingle(Math.Round(destData.MaximumValue));
                }
                else
                {
                    destData.Unit = TemperatureConvert.FahrenheitUnit;
                    destData.CurrentLimitValue = Convert.ToSingle(Math.Round(TemperatureConvert.ToFahrenheit(destData.CurrentLimitValue)));
                    destData.MinimumValue = Convert.ToSingle(Math.Round(TemperatureConvert.ToFahrenheit(destData.MinimumValue)));
                    destData.MaximumValue = Convert.ToSingle(Math.Round(TemperatureConvert.ToFahrenheit(destData.MaximumValue)));
                }
                pDestDatas.Add(destData);
            }
        }

        /// <summary>
        /// Translate to save used config format
        /// </summary>
        /// <param name="pSrcDatas">input source data</param>
        /// <param name="pDestDatas">output config used data</param>
        public void ToSaveTunningConfigData(ref ControlSystemAlertDataConfigCollection pSrcDatas, ref List<SystemAlertDataConfig> pDestDatas)
        {
            Int32 nSrcDataIndex = 0;
            float curValue = 0f;
            SystemAlertDataConfig destData;

            // Nothing is cleared on this path: with either side empty the method returns without
            // change. Otherwise only stored records whose Title matches a control entry are
            // written.
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfig srcData in pSrcDatas)
            {
                // FindData.IndexOf gives -1 when no stored record has this Title; such control
                // entries are skipped.
                nSrcDataIndex = FindData.IndexOf(srcData.Title, ref pDestDatas);
                if (nSrcDataIndex != -1)
                {
                    destData = pDestDatas[nSrcDataIndex];

                    // The selected index is turned back into a raw range value rather than parsed
                    // from the display string, so the stored limit stays in the unscaled units of
                    // LimitValueRange. Example: base 0, increment 5 and CurrentIndex 10 give 50.
                    RetrieveCurrentValue(destData, srcData.CurrentIndex, ref curValue);
                    destData.CurrentLimitValue = curValue;

                    // ActiveIndex is set to CurrentIndex so the control entry now records the
                    // saved selection as its active one.
                    srcData.ActiveIndex = srcData.CurrentIndex;
                    destData.EnableAudio = srcData.EnableAudio;
                }
            }
        }

        /// <summary>
        /// Translate to save used config format
        /// </summary>
        /// <param name="pSrcDatas">input source data</param>
        /// <param name="pDestDatas">output config used data</param>
        public void ToSaveTunningConfigData(ref ControlSystemAlertDataConfigCollectionEx pSrcDatas, ref List<SystemAlertDataConfig> pDestDatas)
        {
            Int32 nSrcDataIndex = 0;
            SystemAlertDataConfig destData;

            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfigEx srcData in pSrcDatas)
            {
                // Ex entries are matched by DeviceUUID rather than Title; entries with no match
                // are skipped.
                nSrcDataIndex = FindData.IndexOf(srcData.DeviceUUID, ref pDestDatas);
                if (nSrcDataIndex != -1)
                {
                    destData = pDestDatas[nSrcDataIndex];

                    // update data
                    destData.CurrentLimitValue = srcData.CurrentLimitValue;
                    destData.EnableAudio = srcData.EnableAudio;

                    // DisplayItem, ReadOnly and SequenceNumber are copied in both directions, so
                    // changes made on the control side to visibility, read-only state or order are
                    // kept.
                    destData.DisplayItem = srcData.DisplayItem;
                    destData.ReadOnly = srcData.ReadOnly;
                    destData.SequenceNumber = srcData.SequenceNumber;
                }
            }
        }

        /// <summary>
        /// Temperature form of the Ex save. It copies the same flags but stores the limit in
        /// Celsius. A limit in any other unit goes through ToCelsius and is rounded, so a result of
        /// 49.6 is stored as 50. A Celsius limit is copied as it is, without rounding.
        /// </summary>
        public void ToSaveTunningConfigData4Temperature(ref ControlSystemAlertDataConfigCollectionEx pSrcDatas, ref List<SystemAlertDataConfig> pDestDatas)
        {
            Int32 nSrcDataIndex = 0;
            float limitValue = 0f;
            SystemAlertDataConfig destData;

            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (ControlSystemAlertDataConfigEx srcData in pSrcDatas)
            {
                nSrcDataIndex = FindData.IndexOf(srcData.DeviceUUID, ref pDestDatas);

                if (nSrcDataIndex != -1)
                {
                    destData = pDestDatas[nSrcDataIndex];

                    // update data
                    destData.EnableAudio = srcData.EnableAudio;

                    destData.DisplayItem = srcData.DisplayItem;
                    destData.ReadOnly = srcData.ReadOnly;
                    destData.SequenceNumber = srcData.SequenceNumber;

                    // unit is Celsius
                    // some VGA is fahreheit, already being converted value
                    limitValue = srcData.CurrentLimitValue;

                    if (TemperatureConvert.IsCelsiusUnit(srcData.Unit) == false)
                    {
                        limitValue = Convert.ToSingle(Math.Round(TemperatureConvert.ToCelsius(srcData.CurrentLimitValue)));
                    }

                    destData.CurrentLimitValue = limitValue;
                }
            }
        }

        /// <summary>
        /// Builds the selectable value list for one record. It walks LimitValueRange from BaseValue
        /// to MaximumValue in steps of Increment. Each raw step, divided by Precision (or by 1 when
        /// Precision is 0), becomes one display string, with the unit after a space when one is
        /// set. Example: base 0, maximum 100, increment 5 and precision 10 give 21 entries from 0
        /// to 10 in steps of 0.5. Entries are appended to Parameters, so the destination must be
        /// fresh, as ToControlConfigData provides.
        /// </summary>
        protected virtual void Translate2ConfigData(ref SystemAlertDataConfig pSrcData, ref ControlSystemAlertDataConfig pDestData)
        {
            String strData;
            float baseValue = 0f;
            float convertValue = 0f;
            float searchValue = 0f;
            bool bMatched = false;
            ControlSystemAlertDataConfig destData = pDestData;
            float iTempData = 0;
            float iBaseLoopData = 0;
            float iMaxLoopData = 0;

            destData.Title = pSrcData.Title;
            destData.Type = pSrcData.Type;
            destData.EnableAudio = pSrcData.EnableAudio;

            iBaseLoopData = Convert.ToSingle(pSrcData.LimitValueRange.BaseValue);
            iMaxLoopData = Convert.ToSingle(pSrcData.LimitValueRange.MaximumValue);

            baseValue = (float)(pSrcData.LimitValueRange.Precision == 0 ? 1 : pSrcData.LimitValueRange.Precision);
            // Increment must be non-zero for this loop to end. If BaseValue exceeds MaximumValue,
            // no entries are added and searchValue stays 0.
            for (float i = iBaseLoopData; i <= iMaxLoopData; i += pSrcData.LimitValueRange.Increment)
            {
                // only calc once
                if (bMatched == false)
                {
                    // searchValue is worked out on the first pass only. It is the stored limit
                    // scaled the same way as the entries; a limit of zero or below leaves it at 0.
                    searchValue = 0;
                    // exception data, Crucial CT4G3S1160M
                    if (pSrcData.CurrentLimitValue > 0)
                    {
                        iTempData = pSrcData.CurrentLimitValue;
                        searchValue = iTempData / baseValue;
                    }
                    bMatched = true;
                }

                convertValue = 0;
                if (i != 0)
                {
                    iTempData = i;
                    convertValue = iTempData / baseValue;
                }

                // add tail data
                if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                {
                    strData = string.Format("{0} {1}", convertValue, pSrcData.Unit);
                }
                else
                {
                    strData = convertValue.ToString();
                }
                destData.Parameters.Add(strData);
            }

            ParameterStringCollection temp = destData.Parameters;
            // Parameters is a property and cannot be passed by ref, so it is copied to a local
            // first. The scaled limit is looked up in the list just built, and the result seeds
            // both CurrentIndex and ActiveIndex.
            destData.CurrentIndex = FindData.IndexOf(searchValue, ref temp);
            destData.ActiveIndex = destData.CurrentIndex;

        }

        /// <summary>
        /// convert SystemAlertDataConfig to ControlSystemAlertDataConfigEx
        /// </summary>
        /// <param name="pSrcData"></param>
        /// <param name="pDestData"></param>
        protected virtual void Translate2ConfigData(ref SystemAlertDataConfig pSrcData, ref ControlSystemAlertDataConfigEx pDestData)
        {
            // The Ex form keeps numbers instead of strings. Limit, maximum, minimum and increment
            // are each divided by Precision through CalcQuotient, so maximum 1000 with precision
            // 10 becomes 100. CurrentValue starts at 0.
            float baseValue = 0f;
            ControlSystemAlertDataConfigEx destData = pDestData;

            destData.Title = pSrcData.Title;
            destData.DeviceUUID = pSrcData.DeviceUUID;
            destData.Type = pSrcData.Type;
            destData.EnableAudio = pSrcData.EnableAudio;
            destData.ReadOnly = pSrcData.ReadOnly;
            destData.DisplayItem = pSrcData.DisplayItem;
            destData.CurrentValue = 0.0f;
            destData.SequenceNumber = pSrcData.SequenceNumber;

            baseValue = (float)(pSrcData.LimitValueRange.Precision == 0 ? 1 : pSrcData.LimitValueRange.Precision);
            destData.CurrentLimitValue = CalcQuotient(pSrcData.CurrentLimitValue, baseValue);
            destData.Unit = pSrcData.Unit;
            destData.MaximumValue = CalcQuotient((float)pSrcData.LimitValueRange.MaximumValue, baseValue);
            destData.MinimumValue = CalcQuotient((float)pSrcData.LimitValueRange.BaseValue, baseValue);
            destData.IncrementValue = CalcQuotient((float)pSrcData.LimitValueRange.Increment, baseValue);
        }

        /// <summary>
        /// Returns 0 when the dividend or the divisor is zero, so a zero divisor yields 0 rather
        /// than the infinity or NaN of plain float division.
        /// </summary>
        protected float CalcQuotient(float dividend, float divisor)
        {
            float quotient = 0.0f;
            if (dividend == 0.0f || divisor == 0)
            {
                return quotient;
            }

            quotient = dividend / divisor;

            return quotient;
        }

        /// <summary>
        /// Maps a list index back to its raw range value by stepping from BaseValue by Increment
        /// and counting steps, the reverse of the list Translate2ConfigData builds. Example: base
        /// 20, increment 10 and index 3 pass 20, 30 and 40, then return 50. A negative index, or
        /// one past MaximumValue, ends the loop with no match and leaves the result at 0.
        /// </summary>
        private void RetrieveCurrentValue(SystemAlertDataConfig dataSource, Int32 currentValueIndex, ref float pCurrentValue)
        {
            int index = 0;
            float BaseValue = 0f;
            float MaximumValue = 0f;
            float IncrementValue = 0f;

            pCurrentValue = 0.0f;
            BaseValue = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.BaseValue);
            MaximumValue = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.MaximumValue);
            IncrementValue = EasyUnsignedValueConvert.ToSingle(dataSource.LimitValueRange.Increment);

            for (float loopValue = BaseValue; loopValue <= MaximumValue; loopValue += IncrementValue)
            {
                if (index != currentValueIndex)
                {
                    index++;
                    continue;
                }

                pCurrentValue = loopValue;

                break;
            }
        }
    }
}
