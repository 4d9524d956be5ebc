/*
 * Converts tuning settings between four shapes: raw TuningConfigData entries with value ranges,
 * ControlConfigData entries holding option strings plus current, active and default positions in
 * them, SaveTunningConfigData entries holding one raw value, and OverclockProfileData entries.
 * Going forward, the translators turn each entry's value ranges (or its SpecialString) into option
 * text and locate the current, active and default values among those options. Going back,
 * ConvertToSaveTunningConfigData and the RetrieveCurrentValue helpers walk the same ranges to turn
 * a chosen position into a raw value, so option building and retrieval must enumerate values in
 * matching order. Most list conversions clear their output first and return quietly on null or
 * empty input. Several methods also write into the caller's objects, such as rounded source
 * values, copied indices or re-enabled IsEditable flags.
 */
using Norrano.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// Holds only constants and no instance fields. The protected virtual translators let a derived
    /// class change how one TuningConfigData becomes a ControlConfigData, while the public list
    /// methods keep dispatching through them.
    /// </summary>
    public class TuningConfigDataConverter
    {
        /// <summary>
        /// Replaces an option whose computed value is exactly 0 when the source has IsAutoOption
        /// set. Only the offset builder and the formula builder apply it, and both also pass
        /// IsAutoOption to FindData.IndexOf.
        /// </summary>
        protected const string STR_OPTION_AUTO = "Auto";

        /// <summary>
        /// FindData.IndexOf and FindValueRange.IndexOf results are compared against this value to
        /// mean no match; the translators also treat any negative index as missing.
        /// </summary>
        private const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Rebuilds pDestDatas from scratch. The collection is cleared before the source is
        /// checked, so a null or empty source leaves it empty rather than holding the old contents.
        /// A null destination makes the call do nothing.
        /// </summary>
        public void ToControlConfigData(ref List<TuningConfigData> pSrcDatas, ref ControlConfigDataCollection pDestDatas)
        {
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (TuningConfigData srcData in pSrcDatas)
            {
                // A foreach variable cannot be passed by ref, so it is copied into a local first.
                // TuningConfigData is a reference type, so the translators still see the caller's
                // object and may change it, for example through the rounding for ApplicationId 1
                // in the general numeric builder.
                ControlConfigData controlConfigData = new ControlConfigData();
                TuningConfigData tuningConfigData = srcData;
                // A non-empty SpecialString, including one made only of whitespace, makes its
                // comma-separated text the option labels; otherwise the labels are computed from
                // ValueRanges.
                if (srcData.SpecialString != null && srcData.SpecialString.Length > 0)
                {
                    this.TranslateSpecialString2ConfigData(ref tuningConfigData, ref controlConfigData);
                }
                else
                {
                    this.TranslateNumeric2ConfigData(ref tuningConfigData, ref controlConfigData);
                }
                pDestDatas.Add(controlConfigData);
            }
        }
        /// <summary>
        /// Works like the list overload but keeps only entries whose ApplicationId is at least
        /// targetApplicationId, so an entry equal to the target is included. Skipped entries leave
        /// no placeholder, so positions in pDestDatas no longer line up with pSrcDatas.
        /// </summary>
        public void ToControlConfigDataWhereApplicationIdGreatThan(ref List<TuningConfigData> pSrcDatas, ref ControlConfigDataCollection pDestDatas, int targetApplicationId)
        {
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (TuningConfigData srcData in pSrcDatas)
            {
                if (srcData.ApplicationId >= targetApplicationId)
                {
                    ControlConfigData controlConfigData = new ControlConfigData();
                    TuningConfigData tuningConfigData = srcData;
                    if (srcData.SpecialString != null && srcData.SpecialString.Length > 0)
                    {
                        this.TranslateSpecialString2ConfigData(ref tuningConfigData, ref controlConfigData);
                    }
                    else
                    {
                        this.TranslateNumeric2ConfigData(ref tuningConfigData, ref controlConfigData);
                    }
                    pDestDatas.Add(controlConfigData);
                }
            }
        }
        /// <summary>
        /// Single-entry form with no null checks. The translators append to pDestData.Parameters
        /// without clearing it, so a reused ControlConfigData would collect its options twice.
        /// </summary>
        public void ToControlConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            if (pSrcData.SpecialString != null && pSrcData.SpecialString.Length > 0)
            {
                this.TranslateSpecialString2ConfigData(ref pSrcData, ref pDestData);
            }
            else
            {
                this.TranslateNumeric2ConfigData(ref pSrcData, ref pDestData);
            }
        }
        /// <summary>
        /// Default save path: it honours IsEditable, skips entries whose index did not change, and
        /// after saving sets each saved control's ActiveIndex to its CurrentIndex.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas1, ref ControlConfigDataCollection pSrcDatas2, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas1, ref pSrcDatas2, false, false, ref pSaveTunningConfigDatas, true);
        }

        /// <summary>
        /// Set the OC profile data config
        /// </summary>
        /// <param name="sourceDatas1">
        /// OC configuration data; 
        /// Include settings all of identifier's value 
        /// and the value of upper and lower limit, decimal place, incremental step
        /// </param>
        /// <param name="sourceDatas2">
        /// OC configuration data;
        /// Include settings all of identifier's value
        /// </param>
        /// <param name="bIgnoreIsEditable">Ignore the identifier.IsEditable</param>
        /// <param name="pSaveTunningConfigDatas">OC profile data</param>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> sourceDatas1, ref ControlConfigDataCollection sourceDatas2, Boolean bIgnoreIsEditable, Boolean bIgnoreCompareActiveAndCurrentIndex, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, Boolean bChangeActiveIndex)
        {
            // These guards run before pSaveTunningConfigDatas is cleared. Unlike the other
            // overloads, a null or empty source therefore leaves the previous output in place.
            if (sourceDatas1 == null || sourceDatas1.Count == 0)
            {
                return;
            }
            if (sourceDatas2 == null || sourceDatas2.Count == 0)
            {
                return;
            }
            if (pSaveTunningConfigDatas == null)
            {
                return;
            }
            if (pSaveTunningConfigDatas.Count > 0)
            {
                pSaveTunningConfigDatas.Clear();
            }
            try
            {
                // ConvertToSaveTunningConfigData repeats these guards and rethrows any failure,
                // such as a position past the end of the sorted frequency list. The catch below
                // turns that failure into an empty result instead of a partial one.
                this.ConvertToSaveTunningConfigData(ref sourceDatas1, ref sourceDatas2, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex, ref pSaveTunningConfigDatas, bChangeActiveIndex);
            }
            catch (Exception)
            {
                // Control entries handled before the failure keep any IsEditable and ActiveIndex
                // changes already made to them; only the output list is emptied.
                if (pSaveTunningConfigDatas.Count > 0)
                {
                    pSaveTunningConfigDatas.Clear();
                }
            }
        }
        /// <summary>
        /// Saves straight from the TuningConfigData values, with both the IsEditable filter and the
        /// unchanged-value filter active.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas, ref pDestDatas, false, false);
        }

        /// <summary>
        /// Copies raw values into pDestDatas and skips any entry that fails an enabled filter. The
        /// output is cleared before the source is checked. The filters run in this order:
        /// editability, then unchanged value, then range bounds. The range check is always applied.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas, Boolean bIgnoreIsEditable, Boolean bIgnoreCompareActiveAndCurrentIndex)
        {
            int valueIndex = 0;
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (TuningConfigData srcData in pSrcDatas)
            {
                if (!bIgnoreIsEditable)
                {
                    if (!srcData.IsEditable)
                    {
                        continue;
                    }
                }
                if (!bIgnoreCompareActiveAndCurrentIndex)
                {
                    // An entry whose ActiveValue equals its CurrentValue is dropped unless its
                    // Type is OC_Cores or OC_Voltage; those two types are saved even when
                    // unchanged.
                    if (srcData.Type != TuningConfigDataType.OC_Cores && srcData.Type != TuningConfigDataType.OC_Voltage
                        && srcData.ActiveValue == srcData.CurrentValue)
                    {
                        continue;
                    }
                }
                // 如果 CurrentValue 或 ActiveValue < 第一項物件的 BaseValue、
                // 或是
                // CurrentValue 或 ActiveValue > 最後一項物件的 MaximumValue 就把資料給剔除。
                if (srcData.ValueRanges.Count > 0)
                {
                    // Only the outer bounds are tested, meaning the first range's BaseValue and
                    // the last range's MaximumValue. With ranges 100 to 200 and 300 to 400, a
                    // CurrentValue of 250 is kept, while 50 or 450 is dropped. An entry with no
                    // ranges skips this test.
                    valueIndex = srcData.ValueRanges.Count - 1;
                    if (srcData.CurrentValue < srcData.ValueRanges[0].BaseValue || srcData.CurrentValue > srcData.ValueRanges[valueIndex].MaximumValue
                        || srcData.ActiveValue < srcData.ValueRanges[0].BaseValue || srcData.ActiveValue > srcData.ValueRanges[valueIndex].MaximumValue)
                    {
                        continue;
                    }
                }
                // Only ApplicationId, Type, CurrentValue and IsEditable are carried over;
                // ActiveValue is not copied into the saved entry.
                pDestDatas.Add(new SaveTunningConfigData
                {
                    ApplicationId = srcData.ApplicationId,
                    Type = srcData.Type,
                    CurrentValue = srcData.CurrentValue,
                    IsEditable = srcData.IsEditable
                });
            }
        }
        /// <summary>
        /// By default, profile entries that are not editable are skipped.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas, ref pDestDatas, false);
        }
        /// <summary>
        /// Unlike the TuningConfigData overload, this one does no unchanged-value or range
        /// filtering. An entry is kept when it is editable or when bIgnoreIsEditable is set.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas, bool bIgnoreIsEditable)
        {
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (OverclockProfileData srcData in pSrcDatas)
            {
                if (bIgnoreIsEditable || srcData.IsEditable)
                {
                    pDestDatas.Add(new SaveTunningConfigData
                    {
                        ApplicationId = srcData.ApplicationId,
                        Type = srcData.Type,
                        CurrentValue = srcData.CurrentValue,
                        IsEditable = srcData.IsEditable
                    });
                }
            }
        }
        /// <summary>
        /// Copies ApplicationId, CurrentValue and Type into new profile entries. IsEditable is not
        /// copied, so it keeps whatever a new OverclockProfileData starts with.
        /// </summary>
        public void ToProfileData(ref List<TuningConfigData> pSrcDatas, ref List<OverclockProfileData> pDestDatas)
        {
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (TuningConfigData srcData in pSrcDatas)
            {
                pDestDatas.Add(new OverclockProfileData
                {
                    ApplicationId = srcData.ApplicationId,
                    CurrentValue = srcData.CurrentValue,
                    Type = srcData.Type
                });
            }
        }
        /// <summary>
        /// Same mapping from saved entries, but IsEditable is copied as well, so a round trip
        /// through the profile-based save overload keeps each entry's editability.
        /// </summary>
        public void ToProfileData(ref List<SaveTunningConfigData> pSrcDatas, ref List<OverclockProfileData> pDestDatas)
        {
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            foreach (SaveTunningConfigData srcData in pSrcDatas)
            {
                pDestDatas.Add(new OverclockProfileData
                {
                    ApplicationId = srcData.ApplicationId,
                    CurrentValue = srcData.CurrentValue,
                    Type = srcData.Type,
                    IsEditable = srcData.IsEditable
                });
            }
        }
        /// <summary>
        /// The default merge writes the profile value into ActiveValue and leaves CurrentValue as
        /// it is.
        /// </summary>
        public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas)
        {
            this.ToConfigData(ref pSrcDatas, ref pDestDatas, false);
        }
        /// <summary>
        /// Merges profile values into existing config entries matched by ApplicationId. pDestDatas
        /// is never cleared or extended. Each profile entry updates only the first config entry
        /// with the same id, and profile entries with no match are ignored. The nested search costs
        /// one comparison per pair of source and destination entries.
        /// </summary>
        public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas, bool bUpdateCurrentValue)
        {
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }
            foreach (OverclockProfileData srcData in pSrcDatas)
            {
                foreach (TuningConfigData configData in pDestDatas)
                {
                    if (srcData.ApplicationId == configData.ApplicationId)
                    {
                        // bUpdateCurrentValue picks the target field: true overwrites
                        // CurrentValue, false overwrites ActiveValue, and the other field is left
                        // alone.
                        if (bUpdateCurrentValue)
                        {
                            configData.CurrentValue = srcData.CurrentValue;
                        }
                        else
                        {
                            configData.ActiveValue = srcData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same merge as the overload above; when bUpdateIsEditable is set, the matched entry also
        /// takes the profile's IsEditable.
        /// </summary>
        public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas, bool bUpdateCurrentValue, bool bUpdateIsEditable)
        {
            if (pSrcDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas == null)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }
            foreach (OverclockProfileData srcData in pSrcDatas)
            {
                foreach (TuningConfigData configData in pDestDatas)
                {
                    if (srcData.ApplicationId == configData.ApplicationId)
                    {
                        if (bUpdateCurrentValue)
                        {
                            configData.CurrentValue = srcData.CurrentValue;
                        }
                        else
                        {
                            configData.ActiveValue = srcData.CurrentValue;
                        }
                        if (!bUpdateIsEditable)
                        {
                            break;
                        }
                        configData.IsEditable = srcData.IsEditable;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Produces the option strings for one TuningConfigData, with every value scaled by
        /// sourceMultiple, in the range order the general builder uses but without its default
        /// handling or index lookup. pNewParameters is cleared only once the source has ranges and
        /// the target is not null, so the early returns leave its old contents.
        /// </summary>
        public void ToParameters(ref TuningConfigData sourceConfigData, float sourceMultiple, ref ParameterStringCollection pNewParameters)
        {
            float multiple = 0f;
            string parameterText = string.Empty;
            float optionValue = 0f;
            float precision = 0f;
            float maximumValue = 0f;
            if (sourceConfigData == null)
            {
                return;
            }
            if (sourceConfigData.ValueRanges.Count == 0)
            {
                return;
            }
            if (pNewParameters == null)
            {
                return;
            }
            if (pNewParameters.Count > 0)
            {
                pNewParameters.Clear();
            }
            multiple = sourceMultiple;
            // A multiple of 0 is treated as 1 so the options do not all collapse to zero; a
            // negative multiple is used as given.
            if (multiple == 0f)
            {
                multiple = 1f;
            }
            foreach (TuningValueRange valueRange in sourceConfigData.ValueRanges)
            {
                // This condition is false only when BaseValue and MaximumValue are both 0, so an
                // all-zero range adds no option. A range whose two bounds are equal but nonzero
                // still adds one option.
                if (valueRange.BaseValue != valueRange.MaximumValue || valueRange.BaseValue != 0u)
                {
                    // Precision is used as a divisor, and 0 is replaced by 1 so there is never a
                    // division by zero.
                    precision = (valueRange.Precision == 0u) ? 1u : valueRange.Precision;
                    // A zero Increment or equal bounds turns the range into one option at
                    // BaseValue. For example, BaseValue 150, Precision 100 and multiple 2 give 3.
                    if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                    {
                        optionValue = 0f;
                        if (valueRange.BaseValue > 0u)
                        {
                            optionValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue) / precision;
                            optionValue *= multiple;
                        }
                        if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
                        {
                            parameterText = string.Format("{0} {1}", optionValue, sourceConfigData.Unit);
                        }
                        else
                        {
                            parameterText = optionValue.ToString();
                        }
                        pNewParameters.Add(parameterText);
                    }
                    else
                    {
                        float baseValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                        maximumValue = EasyUnsignedValueConvert.ToSingle(valueRange.MaximumValue);
                        // Steps from BaseValue up to and including MaximumValue. For example,
                        // BaseValue 100, MaximumValue 300, Increment 100, Precision 100, multiple
                        // 1 and Unit V give "1 V", "2 V" and "3 V".
                        for (float rawValue = baseValue; rawValue <= maximumValue; rawValue += valueRange.Increment)
                        {
                            optionValue = 0f;
                            if (rawValue != 0f)
                            {
                                optionValue = rawValue / precision;
                                optionValue *= multiple;
                            }
                            if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
                            {
                                parameterText = string.Format("{0} {1}", optionValue, sourceConfigData.Unit);
                            }
                            else
                            {
                                parameterText = optionValue.ToString();
                            }
                            pNewParameters.Add(parameterText);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies saved values back to both the raw list and the displayed list. Each saved entry
        /// sets CurrentValue and ActiveValue on the tuning entry with the same ApplicationId. The
        /// tuning list is then translated afresh, and only CurrentIndex and ActiveIndex move into
        /// the existing control entries.
        /// </summary>
        public void RenewControlConfigData(ref List<SaveTunningConfigData> pSrcDatas, ref List<TuningConfigData> pTunningConfigDatas, ref ControlConfigDataCollection pControlConfigDatas)
        {
            int tuningIndex = 0;
            int controlIndex = 0;
            if (pSrcDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pControlConfigDatas == null)
            {
                return;
            }
            if (pSrcDatas.Count == 0 || pTunningConfigDatas.Count == 0 || pControlConfigDatas.Count == 0)
            {
                return;
            }
            // Only the first element of each list is compared here; a Type mismatch throws
            // ArgumentException. Later elements are matched by ApplicationId alone.
            if (pSrcDatas[0].Type != pTunningConfigDatas[0].Type)
            {
                throw new ArgumentException();
            }
            if (pSrcDatas[0].Type != pControlConfigDatas[0].Type)
            {
                throw new ArgumentException();
            }
            tuningIndex = 0;
            for (int i = 0; i < pSrcDatas.Count; i++)
            {
                tuningIndex = FindData.IndexOf(pSrcDatas[i].ApplicationId, ref pTunningConfigDatas);
                // Saved entries with no tuning entry of the same ApplicationId are ignored. A
                // matched entry is overwritten whenever either its current or its active value
                // differs from the saved CurrentValue.
                if (tuningIndex != VAL_DATANOTFOUND && (pSrcDatas[i].CurrentValue != pTunningConfigDatas[tuningIndex].CurrentValue || pSrcDatas[i].CurrentValue != pTunningConfigDatas[tuningIndex].ActiveValue))
                {
                    pTunningConfigDatas[tuningIndex].CurrentValue = pSrcDatas[i].CurrentValue;
                    pTunningConfigDatas[tuningIndex].ActiveValue = pSrcDatas[i].CurrentValue;
                }
            }
            controlIndex = 0;
            // Translating into a separate collection leaves the caller's control objects in place,
            // so their Parameters, titles and IsEditable stay as they were. Only the two indices
            // are copied across.
            ControlConfigDataCollection controlConfigDataCollection = new ControlConfigDataCollection();
            // This runs the same translators as ToControlConfigData, so a value that matches no
            // option falls back to the default index here too. The translation can also change the
            // tuning entries, such as the rounding for ApplicationId 1.
            this.ToControlConfigData(ref pTunningConfigDatas, ref controlConfigDataCollection);
            foreach (ControlConfigData controlData in pControlConfigDatas)
            {
                controlIndex = FindData.IndexOf(controlData.ApplicationId, ref controlConfigDataCollection);
                if (controlIndex != VAL_DATANOTFOUND)
                {
                    ControlConfigData controlConfigData = controlConfigDataCollection[controlIndex];
                    if (controlData.CurrentIndex != controlConfigData.CurrentIndex || controlData.ActiveIndex != controlConfigData.ActiveIndex)
                    {
                        controlData.CurrentIndex = controlConfigData.CurrentIndex;
                        controlData.ActiveIndex = controlConfigData.ActiveIndex;
                    }
                }
            }
        }
        /// <summary>
        /// Copies indices from each pSrcDatas entry to the first pDestDatas entry with the same
        /// ApplicationId. With bSwapIndex the two indices are exchanged: a source with CurrentIndex
        /// 3 and ActiveIndex 1 gives a destination with CurrentIndex 1 and ActiveIndex 3. Neither
        /// collection is null-checked, and unmatched entries are left alone.
        /// </summary>
        public void SwapIndex4ControlConfigData(ref ControlConfigDataCollection pSrcDatas, ref ControlConfigDataCollection pDestDatas, bool bSwapIndex)
        {
            foreach (ControlConfigData srcData in pSrcDatas)
            {
                foreach (ControlConfigData destData in pDestDatas)
                {
                    if (destData.ApplicationId == srcData.ApplicationId)
                    {
                        destData.CurrentIndex = (bSwapIndex ? srcData.ActiveIndex : srcData.CurrentIndex);
                        destData.ActiveIndex = (bSwapIndex ? srcData.CurrentIndex : srcData.ActiveIndex);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Moves each entry's CurrentIndex back to its DefaultIndex and leaves ActiveIndex
        /// untouched. A later save therefore treats an entry as changed wherever its active index
        /// differs from the default.
        /// </summary>
        public void ToDefaultIndex(ref ControlConfigDataCollection pControlConfigDatas)
        {
            foreach (ControlConfigData controlData in pControlConfigDatas)
            {
                if (controlData.CurrentIndex != controlData.DefaultIndex)
                {
                    controlData.CurrentIndex = controlData.DefaultIndex;
                }
            }
        }
        /// <summary>
        /// Copies each listed field onto an existing destination object. Text fields are copied
        /// only when the source holds non-whitespace text, so a blank source Title, Hint, Unit or
        /// SpecialString leaves the destination's value in place. A null destination makes the call
        /// do nothing.
        /// </summary>
        public void Copy(TuningConfigData sourceData, ref TuningConfigData destinationData)
        {
            if (destinationData == null)
            {
                return;
            }
            destinationData.ApplicationId = sourceData.ApplicationId;
            destinationData.Type = sourceData.Type;
            destinationData.CurrentValue = sourceData.CurrentValue;
            destinationData.DefaultValue = sourceData.DefaultValue;
            destinationData.ActiveValue = sourceData.ActiveValue;
            destinationData.IsEditable = sourceData.IsEditable;
            destinationData.IsUsingFormula = sourceData.IsUsingFormula;
            destinationData.IsSpecialIndexBase33MHZ = sourceData.IsSpecialIndexBase33MHZ;
            destinationData.IsDVIDBaseValueExists = sourceData.IsDVIDBaseValueExists;
            destinationData.IsAutoOption = sourceData.IsAutoOption;
            destinationData.IsSignSymbol = sourceData.IsSignSymbol;
            if (!string.IsNullOrEmpty(sourceData.Title) && !string.IsNullOrWhiteSpace(sourceData.Title))
            {
                destinationData.Title = sourceData.Title;
            }
            if (!string.IsNullOrEmpty(sourceData.Hint) && !string.IsNullOrWhiteSpace(sourceData.Hint))
            {
                destinationData.Hint = sourceData.Hint;
            }
            if (!string.IsNullOrEmpty(sourceData.Unit) && !string.IsNullOrWhiteSpace(sourceData.Unit))
            {
                destinationData.Unit = sourceData.Unit;
            }
            if (!string.IsNullOrEmpty(sourceData.SpecialString) && !string.IsNullOrWhiteSpace(sourceData.SpecialString))
            {
                destinationData.SpecialString = sourceData.SpecialString;
            }
            // ValueRanges is refilled with new TuningValueRange objects, so later changes to the
            // source's ranges do not reach the destination. The destination's list object itself
            // is kept and only emptied.
            destinationData.ValueRanges.Clear();
            foreach (TuningValueRange valueRange in sourceData.ValueRanges)
            {
                TuningValueRange item = new TuningValueRange
                {
                    BaseValue = valueRange.BaseValue,
                    Increment = valueRange.Increment,
                    MaximumValue = valueRange.MaximumValue,
                    Precision = valueRange.Precision
                };
                destinationData.ValueRanges.Add(item);
            }
        }
        /// <summary>
        /// Builds the options from SpecialString instead of from numbers. The string is split on
        /// commas and each piece on '=', and the text after the first '=' becomes an option, so
        /// "0=Off,1=On" gives Off and On. A piece without '=' adds nothing. When a piece has
        /// several '=', only the text between the first and second one is used.
        /// </summary>
        protected virtual void TranslateSpecialString2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            int currentIndex = 0;
            int defaultIndex = 0;
            int activeIndex = 0;
            List<TuningValueRange> valueRanges = null;
            ControlConfigData controlConfigData = null;
            controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            string[] optionEntries = pSrcData.SpecialString.Split(new char[]
			{
				','
			});
            for (int i = 0; i < optionEntries.Length; i++)
            {
                string optionEntry = optionEntries[i];
                string[] nameAndText = optionEntry.Split(new char[]
				{
					'='
				});
                if (nameAndText.Count<string>() >= 2)
                {
                    pDestData.Parameters.Add(nameAndText[1]);
                }
            }
            // The indices are positions in ValueRanges, not in the option text, so the n-th range
            // stands for the n-th option. The two line up only when both lists have the same order
            // and length.
            valueRanges = pSrcData.ValueRanges;
            currentIndex = FindValueRange.IndexOf(pSrcData.CurrentValue, ref valueRanges);
            defaultIndex = FindValueRange.IndexOf(pSrcData.DefaultValue, ref valueRanges);
            activeIndex = FindValueRange.IndexOf(pSrcData.ActiveValue, ref valueRanges);
            // Throwing inside the try only jumps into the fallback block. There, a missing current
            // or active index takes the default index, a missing default becomes 0, and the
            // control is made read-only.
            try
            {
                if (currentIndex == VAL_DATANOTFOUND)
                {
                    throw new IndexOutOfRangeException();
                }
                if (defaultIndex == VAL_DATANOTFOUND)
                {
                    throw new IndexOutOfRangeException();
                }
                if (activeIndex == VAL_DATANOTFOUND)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (currentIndex < 0)
                {
                    currentIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (activeIndex < 0)
                {
                    activeIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (defaultIndex < 0)
                {
                    defaultIndex = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            // A final clamp so that no negative index reaches the control, even when the catch
            // block was not entered.
            pDestData.DefaultIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
            pDestData.CurrentIndex = ((currentIndex >= 0) ? currentIndex : pDestData.DefaultIndex);
            pDestData.ActiveIndex = ((activeIndex >= 0) ? activeIndex : pDestData.DefaultIndex);
        }
        protected virtual void TranslateNumeric2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            // Picks one of four numeric builders. OC_Frequency with IsSpecialIndexBase33MHZ is
            // checked first, then IsUsingFormula. IsDVIDBaseValueExists chooses the offset builder
            // over the general one only when no formula is used.
            if (pSrcData.Type == TuningConfigDataType.OC_Frequency && pSrcData.IsSpecialIndexBase33MHZ)
            {
                this.TranslateNumeric2ConfigData4SpecialIndex(ref pSrcData, ref pDestData);
                return;
            }
            if (!pSrcData.IsUsingFormula)
            {
                if (pSrcData.IsDVIDBaseValueExists)
                {
                    this.TranslateNumeric2ConfigData4DVIDBaseValue(ref pSrcData, ref pDestData);
                    return;
                }
                this.TranslateNumeric2ConfigData4General(ref pSrcData, ref pDestData);
                return;
            }
            this.TranslateNumeric2ConfigData4Formula(ref pSrcData, ref pDestData);
        }
        /// <summary>
        /// Builds one option per value across all ranges and places the current, active and default
        /// values among them. All three values are divided by the precision of the first range that
        /// is not all zero, even when later ranges use a different precision.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData4General(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            float maximumValue = 0f;
            float optionValue = 0f;
            float precision = 0f;
            float rawValue = 0f;
            float currentValue = 0f;
            float defaultValue = 0f;
            float activeValue = 0f;
            bool isCurrentValueConverted = false;
            bool isDefaultValueConverted = false;
            bool isActiveValueConverted = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            isCurrentValueConverted = false;
            isDefaultValueConverted = false;
            isActiveValueConverted = false;
            // For ApplicationId 1 with a first-range Increment above 1, the three values are
            // rounded down to a multiple of that increment by integer division; for example,
            // Increment 25 turns 110 into 100. This writes back into the caller's
            // TuningConfigData.
            if (pSrcData.ApplicationId == 1 && pSrcData.ValueRanges.Count > 0 && pSrcData.ValueRanges[0].Increment > 1u)
            {
                pSrcData.CurrentValue = pSrcData.CurrentValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
                pSrcData.ActiveValue = pSrcData.ActiveValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
                pSrcData.DefaultValue = pSrcData.DefaultValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
            }
            foreach (TuningValueRange valueRange in pSrcData.ValueRanges)
            {
                if (valueRange.BaseValue != valueRange.MaximumValue || valueRange.BaseValue != 0u)
                {
                    precision = (valueRange.Precision == 0u) ? 1u : valueRange.Precision;
                    if (!isCurrentValueConverted)
                    {
                        currentValue = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
                            currentValue = rawValue / precision;
                        }
                        isCurrentValueConverted = true;
                    }
                    if (!isActiveValueConverted)
                    {
                        activeValue = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
                            activeValue = rawValue / precision;
                        }
                        isActiveValueConverted = true;
                    }
                    if (!isDefaultValueConverted)
                    {
                        defaultValue = 0f;
                        if (pSrcData.DefaultValue > 0u)
                        {
                            // A default below the current range's BaseValue is raised to it, so
                            // DefaultValue 50 with BaseValue 100 and Precision 10 gives 10. A
                            // DefaultValue of 0 stays 0, and current and active values are not
                            // raised this way.
                            if (pSrcData.DefaultValue < valueRange.BaseValue)
                            {
                                rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                            }
                            else
                            {
                                rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
                            }
                            defaultValue = rawValue / precision;
                        }
                        isDefaultValueConverted = true;
                    }
                    if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                    {
                        optionValue = 0f;
                        if (valueRange.BaseValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                            optionValue = rawValue / precision;
                        }
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            pNewParameterElement = string.Format("{0} {1}", optionValue, pSrcData.Unit);
                        }
                        else
                        {
                            pNewParameterElement = optionValue.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else
                    {
                        rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                        maximumValue = EasyUnsignedValueConvert.ToSingle(valueRange.MaximumValue);
                        // Steps through the range inclusively with a float counter, adding the
                        // unsigned Increment each time. The options are formatted with the current
                        // culture, so the decimal separator in the text follows the system
                        // settings.
                        for (float stepValue = rawValue; stepValue <= maximumValue; stepValue += valueRange.Increment)
                        {
                            optionValue = 0f;
                            if (stepValue != 0f)
                            {
                                rawValue = stepValue;
                                optionValue = rawValue / precision;
                            }
                            if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                            {
                                pNewParameterElement = string.Format("{0} {1}", optionValue, pSrcData.Unit);
                            }
                            else
                            {
                                pNewParameterElement = optionValue.ToString();
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int currentIndex = 0;
            int defaultIndex = 0;
            int activeIndex = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            // FindData.IndexOf is given the divided float values rather than the raw ones, so a
            // match depends on the option text produced above.
            currentIndex = FindData.IndexOf(currentValue, ref parameters);
            defaultIndex = FindData.IndexOf(defaultValue, ref parameters);
            activeIndex = FindData.IndexOf(activeValue, ref parameters);
            // A value with no matching option sends control to the catch block. There, current and
            // active fall back to the default index, or to 0 if the default was not found either.
            try
            {
                if (currentIndex < 0 && defaultIndex < 0 && activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (defaultIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (currentIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (currentIndex < 0)
                {
                    currentIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (activeIndex < 0)
                {
                    activeIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (defaultIndex < 0)
                {
                    defaultIndex = 0;
                }
                // Unlike the other builders, this one keeps ApplicationId 5 and 10 editable after
                // a failed lookup; any other id becomes read-only.
                if (controlConfigData.IsEditable
                    && (controlConfigData.ApplicationId != 5 && controlConfigData.ApplicationId != 10))
                {
                    controlConfigData.IsEditable = false;
                }
            }
            currentIndex = ((currentIndex < 0) ? 0 : currentIndex);
            defaultIndex = ((defaultIndex < 0) ? 0 : defaultIndex);
            activeIndex = ((activeIndex < 0) ? 0 : activeIndex);
            controlConfigData.CurrentIndex = currentIndex;
            controlConfigData.DefaultIndex = defaultIndex;
            controlConfigData.ActiveIndex = activeIndex;
        }
        /// <summary>
        /// Translate value by IsDVIDBaseValueExists.
        /// </summary>
        /// <param name="pSrcData">
        /// The source data
        /// </param>
        /// <param name="pDestData">
        /// The destination data
        /// </param>
        protected virtual void TranslateNumeric2ConfigData4DVIDBaseValue(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            // int.MaxValue marks that no base is set. It is replaced by DefaultValue unless
            // DefaultValue is itself int.MaxValue. Either way, DefaultValue minus the base is 0,
            // so defaultValue below always comes out as 0 and the default is looked up as 0.
            uint baseValue = 2147483647u;
            uint offset = 0u;
            float optionValue = 0f;
            float precision = 0f;
            float defaultValue = 0f;
            float currentValue = 0f;
            float activeValue = 0f;
            bool isCurrentValueConverted = false;
            bool isDefaultValueConverted = false;
            bool isActiveValueConverted = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            if (pSrcData.DefaultValue != baseValue)
            {
                baseValue = pSrcData.DefaultValue;
            }
            controlConfigData.IsEditable = pSrcData.IsEditable;
            isCurrentValueConverted = false;
            isDefaultValueConverted = false;
            isActiveValueConverted = false;
            foreach (TuningValueRange valueRange in pSrcData.ValueRanges)
            {
                if (valueRange.BaseValue != valueRange.MaximumValue || valueRange.BaseValue != 0u)
                {
                    precision = (valueRange.Precision == 0u) ? 1u : valueRange.Precision;
                    if (!isCurrentValueConverted)
                    {
                        // The offsets use unsigned subtraction, so a value below the base wraps to
                        // 2^31 or more, and casting that to int recovers the negative difference.
                        // For example, base 1000 and CurrentValue 990 give 4294967286, which as an
                        // int is -10; divided by Precision 1 that is -10.
                        offset = pSrcData.CurrentValue - baseValue;

                        if (offset >= 2147483648u)
                        {
                            currentValue = (int)offset / precision;
                        }
                        else
                        {
                            currentValue = offset / precision;
                        }
                        isCurrentValueConverted = true;
                    }
                    if (!isActiveValueConverted)
                    {
                        offset = pSrcData.ActiveValue - baseValue;
                        if (offset >= 2147483648u)
                        {
                            activeValue = (int)offset / precision;
                        }
                        else
                        {
                            activeValue = offset / precision;
                        }
                        isActiveValueConverted = true;
                    }
                    if (!isDefaultValueConverted)
                    {
                        offset = pSrcData.DefaultValue - baseValue;
                        defaultValue = offset / precision;
                        isDefaultValueConverted = true;
                    }
                    // When Unit is non-empty, a single-value range is labelled with the literal
                    // unit "V" whatever Unit contains.
                    if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                    {
                        offset = valueRange.BaseValue - baseValue;
                        optionValue = offset / precision;
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            this.CombineString(optionValue, "V", pSrcData.IsSignSymbol, ref pNewParameterElement);
                        }
                        else
                        {
                            pNewParameterElement = optionValue.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else if (baseValue != 2147483647u)
                    {
                        uint baseOffset = valueRange.BaseValue - baseValue;
                        int maximumOffset = (int)(valueRange.MaximumValue - baseValue);
                        // Walks signed int offsets from BaseValue minus base up to MaximumValue
                        // minus base. For example, base 1000, range 950 to 1050, Increment 25,
                        // Precision 100 and IsSignSymbol give -0.5 V, -0.25 V, 0 V, +0.25 V and
                        // +0.5 V. With IsAutoOption set, 0 V becomes Auto.
                        for (int i = (int)baseOffset; i <= maximumOffset; i += (int)valueRange.Increment)
                        {
                            optionValue = 0f;
                            if (i != 0)
                            {
                                optionValue = i / precision;
                            }
                            this.CombineString(optionValue, "V", pSrcData.IsSignSymbol, ref pNewParameterElement);
                            if (pSrcData.IsAutoOption && optionValue == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                    else
                    {
                        uint baseOffset = valueRange.BaseValue - baseValue;
                        int maximumOffset = (int)(valueRange.MaximumValue - baseValue);
                        for (int i = (int)baseOffset; i <= maximumOffset; i += (int)valueRange.Increment)
                        {
                            optionValue = 0f;
                            if (i != 0)
                            {
                                optionValue = i / precision;
                            }
                            this.CombineString(optionValue, pSrcData.Unit, pSrcData.IsSignSymbol, ref pNewParameterElement);
                            if (pSrcData.IsAutoOption && optionValue == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int currentIndex = 0;
            int defaultIndex = 0;
            int activeIndex = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            // This FindData.IndexOf overload also receives IsAutoOption and IsSignSymbol, the same
            // flags that shaped the option text.
            currentIndex = FindData.IndexOf(currentValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            defaultIndex = FindData.IndexOf(defaultValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            activeIndex = FindData.IndexOf(activeValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            try
            {
                if (currentIndex < 0 && defaultIndex < 0 && activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (defaultIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (currentIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (currentIndex < 0)
                {
                    currentIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (activeIndex < 0)
                {
                    activeIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (defaultIndex < 0)
                {
                    defaultIndex = 0;
                }
                // Here any missing index makes the control read-only, with no exception for
                // particular ids.
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            currentIndex = ((currentIndex < 0) ? 0 : currentIndex);
            defaultIndex = ((defaultIndex < 0) ? 0 : defaultIndex);
            activeIndex = ((activeIndex < 0) ? 0 : activeIndex);
            controlConfigData.CurrentIndex = currentIndex;
            controlConfigData.DefaultIndex = defaultIndex;
            controlConfigData.ActiveIndex = activeIndex;
        }
        /// <summary>
        /// Translate value by IsUsingFormula.
        /// </summary>
        /// <param name="pSrcData">
        /// The source data
        /// </param>
        /// <param name="pDestData">
        /// The destination data
        /// </param>
        protected virtual void TranslateNumeric2ConfigData4Formula(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            float optionValue = 0f;
            float precision = 0f;
            float defaultValue = 0f;
            float rawValue = 0f;
            float maximumValue = 0f;
            float currentValue = 0f;
            float activeValue = 0f;
            bool isCurrentValueConverted = false;
            bool isDefaultValueConverted = false;
            bool isActiveValueConverted = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            isCurrentValueConverted = false;
            isDefaultValueConverted = false;
            isActiveValueConverted = false;
            // Differs from the general builder in three places: there is no rounding for
            // ApplicationId 1, the default is ignored for some ids, and stepped options go through
            // CombineString and the Auto label.
            foreach (TuningValueRange valueRange in pSrcData.ValueRanges)
            {
                if (valueRange.BaseValue != valueRange.MaximumValue || valueRange.BaseValue != 0u)
                {
                    precision = (valueRange.Precision == 0u) ? 1u : valueRange.Precision;
                    if (!isCurrentValueConverted)
                    {
                        currentValue = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
                            currentValue = rawValue / precision;
                        }
                        isCurrentValueConverted = true;
                    }
                    if (!isActiveValueConverted)
                    {
                        activeValue = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
                            activeValue = rawValue / precision;
                        }
                        isActiveValueConverted = true;
                    }
                    if (!isDefaultValueConverted)
                    {
                        defaultValue = 0f;
                        // The default is converted only when ApplicationId is below 4352 or lacks
                        // at least one of the bits in 4353. Otherwise defaultValue stays 0 and the
                        // default is looked up as 0.
                        if (pSrcData.ApplicationId < 4352 || (pSrcData.ApplicationId & 4353u) != 4353u)
                        {
                            if (pSrcData.DefaultValue > 0u)
                            {
                                if (pSrcData.DefaultValue < valueRange.BaseValue)
                                {
                                    rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                                }
                                else
                                {
                                    rawValue = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
                                }
                                defaultValue = rawValue / precision;
                            }
                        }
                        isDefaultValueConverted = true;
                    }
                    if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                    {
                        optionValue = 0f;
                        if (valueRange.BaseValue > 0u)
                        {
                            rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                            optionValue = rawValue / precision;
                        }
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            pNewParameterElement = string.Format("{0} {1}", optionValue, pSrcData.Unit);
                        }
                        else
                        {
                            pNewParameterElement = optionValue.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else
                    {
                        rawValue = EasyUnsignedValueConvert.ToSingle(valueRange.BaseValue);
                        maximumValue = EasyUnsignedValueConvert.ToSingle(valueRange.MaximumValue);
                        // The upper bound is exclusive: BaseValue 0, MaximumValue 10 and Increment
                        // 5 give 0 and 5, not 10. A step value of 0 becomes Auto when IsAutoOption
                        // is set.
                        for (float stepValue = rawValue; stepValue < maximumValue; stepValue += valueRange.Increment)
                        {
                            optionValue = 0f;
                            if (stepValue != 0f)
                            {
                                rawValue = stepValue;
                                optionValue = rawValue / precision;
                            }
                            this.CombineString(optionValue, pSrcData.Unit, pSrcData.IsSignSymbol, ref pNewParameterElement);
                            if (pSrcData.IsAutoOption && optionValue == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int currentIndex = 0;
            int defaultIndex = 0;
            int activeIndex = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            // As in the offset builder, this lookup passes IsAutoOption and IsSignSymbol along
            // with the value.
            currentIndex = FindData.IndexOf(currentValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            defaultIndex = FindData.IndexOf(defaultValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            activeIndex = FindData.IndexOf(activeValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            try
            {
                if (currentIndex < 0 && defaultIndex < 0 && activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (defaultIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (currentIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (currentIndex < 0)
                {
                    currentIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (activeIndex < 0)
                {
                    activeIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (defaultIndex < 0)
                {
                    defaultIndex = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            currentIndex = ((currentIndex < 0) ? 0 : currentIndex);
            defaultIndex = ((defaultIndex < 0) ? 0 : defaultIndex);
            activeIndex = ((activeIndex < 0) ? 0 : activeIndex);
            controlConfigData.CurrentIndex = currentIndex;
            controlConfigData.DefaultIndex = defaultIndex;
            controlConfigData.ActiveIndex = activeIndex;
        }
        protected virtual void TranslateNumeric2ConfigData4SpecialIndex(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            float optionValue = 0f;
            float precision = 0f;
            float rawValue = 0f;
            float currentValue = 0f;
            float defaultValue = 0f;
            float activeValue = 0f;
            bool isCurrentValueConverted = false;
            bool isDefaultValueConverted = false;
            bool isActiveValueConverted = false;
            ControlConfigData controlConfigData = pDestData;
            // Option values are collected as floats, then sorted ascending before any text is
            // made, so the option order is numeric rather than range order.
            List<float> optionValues = new List<float>();
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            isCurrentValueConverted = false;
            isDefaultValueConverted = false;
            isActiveValueConverted = false;
            foreach (TuningValueRange valueRange in pSrcData.ValueRanges)
            {
                if (valueRange.BaseValue != valueRange.MaximumValue || valueRange.BaseValue != 0u)
                {
                    precision = (valueRange.Precision == 0u) ? 1u : valueRange.Precision;
                    if (!isCurrentValueConverted)
                    {
                        currentValue = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            rawValue = pSrcData.CurrentValue;
                            currentValue = rawValue / precision;
                        }
                        isCurrentValueConverted = true;
                    }
                    if (!isActiveValueConverted)
                    {
                        activeValue = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            rawValue = pSrcData.ActiveValue;
                            activeValue = rawValue / precision;
                        }
                        isActiveValueConverted = true;
                    }
                    if (!isDefaultValueConverted)
                    {
                        defaultValue = 0f;
                        if (pSrcData.DefaultValue > 0u)
                        {
                            if (pSrcData.DefaultValue < valueRange.BaseValue)
                            {
                                rawValue = valueRange.BaseValue;
                            }
                            else
                            {
                                rawValue = pSrcData.DefaultValue;
                            }
                            defaultValue = rawValue / precision;
                        }
                        isDefaultValueConverted = true;
                    }
                    if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                    {
                        optionValue = 0f;
                        if (valueRange.BaseValue > 0u)
                        {
                            rawValue = valueRange.BaseValue;
                            optionValue = rawValue / precision;
                        }
                        // Single-value ranges are added even when the same value is already
                        // listed; only stepped values are de-duplicated.
                        optionValues.Add(optionValue);
                    }
                    else if (valueRange.MaximumValue != 0u)
                    {
                        for (uint stepValue = valueRange.BaseValue; stepValue <= valueRange.MaximumValue; stepValue += valueRange.Increment)
                        {
                            // A step ending in 2 or 9 is raised by one, and the loop continues
                            // from the raised value. BaseValue 100, MaximumValue 110, Increment 1
                            // lists 100, 101, 103 to 108, and 110. A raise can also land one past
                            // MaximumValue: with MaximumValue 109, the step 109 becomes 110.
                            if (stepValue % 10u == 2u || stepValue % 10u == 9u)
                            {
                                stepValue += 1u;
                            }
                            rawValue = stepValue;
                            optionValue = rawValue / precision;
                            if (!optionValues.Contains(optionValue))
                            {
                                optionValues.Add(optionValue);
                            }
                        }
                    }
                }
            }
            // RetrieveCurrentValueBySorting sorts its raw values ascending in the same way, which
            // is how a saved position maps back to a frequency value.
            IOrderedEnumerable<float> sortedOptionValues = from item in optionValues
                                                          orderby item
                                                          select item;
            // Without a Unit the bare number is used. The '+' sign and the Auto label of the other
            // builders are not applied here.
            if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
            {
                foreach (float sortedValue in sortedOptionValues)
                {
                    pNewParameterElement = string.Format("{0} {1}", sortedValue, pSrcData.Unit);
                    controlConfigData.Parameters.Add(pNewParameterElement);
                }
            }
            else
            {
                foreach (float sortedValue in sortedOptionValues)
                {
                    controlConfigData.Parameters.Add(sortedValue.ToString());
                }
            }
            int currentIndex = 0;
            int defaultIndex = 0;
            int activeIndex = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            // The lookups use the divided values, so CurrentValue 3330 with Precision 10 is
            // matched against the option for 333.
            currentIndex = FindData.IndexOf(currentValue, ref parameters);
            defaultIndex = FindData.IndexOf(defaultValue, ref parameters);
            activeIndex = FindData.IndexOf(activeValue, ref parameters);
            try
            {
                if (currentIndex < 0 && defaultIndex < 0 && activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (defaultIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (currentIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (activeIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (currentIndex < 0)
                {
                    currentIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (activeIndex < 0)
                {
                    activeIndex = ((defaultIndex >= 0) ? defaultIndex : 0);
                }
                if (defaultIndex < 0)
                {
                    defaultIndex = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            currentIndex = ((currentIndex < 0) ? 0 : currentIndex);
            defaultIndex = ((defaultIndex < 0) ? 0 : defaultIndex);
            activeIndex = ((activeIndex < 0) ? 0 : activeIndex);
            controlConfigData.CurrentIndex = currentIndex;
            controlConfigData.DefaultIndex = defaultIndex;
            controlConfigData.ActiveIndex = activeIndex;
        }
        /// <summary>
        /// Turns each control entry's CurrentIndex back into a raw value. Entries are visited in
        /// control order and matched to source entries by ApplicationId; a control with no source
        /// entry is skipped. With bChangeActiveIndex, each saved control's ActiveIndex is set to
        /// its CurrentIndex, so a second call treats it as unchanged.
        /// </summary>
        private void ConvertToSaveTunningConfigData(ref List<TuningConfigData> sourceDatas1, ref ControlConfigDataCollection sourceDatas2, Boolean bIgnoreIsEditable, Boolean bIgnoreCompareActiveAndCurrentIndex, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, Boolean bChangeActiveIndex)
        {
            int valueIndex = 0;
            uint currentValue = 0u;

            if (sourceDatas1 == null || sourceDatas1.Count == 0)
            {
                return;
            }

            if (sourceDatas2 == null || sourceDatas2.Count == 0)
            {
                return;
            }

            if (pSaveTunningConfigDatas == null)
            {
                return;
            }

            if (pSaveTunningConfigDatas.Count > 0)
            {
                pSaveTunningConfigDatas.Clear();
            }
            try
            {
                foreach (ControlConfigData controlConfigData in sourceDatas2)
                {
                    valueIndex = FindData.IndexOf(controlConfigData.ApplicationId, ref sourceDatas1);
                    if (valueIndex != VAL_DATANOTFOUND)
                    {
                        if (!bIgnoreIsEditable)
                        {
                            // 如果 ActiveIndex 與 CurrentIndex 不同的話，因為表示有異動的話，需要再把 IsEditable 重新給回 true。
                            if (controlConfigData.ActiveIndex != controlConfigData.CurrentIndex)
                            {
                                controlConfigData.IsEditable = true;
                            }

                            // This writes IsEditable onto the caller's control entry, so a control
                            // made read-only by a failed lookup becomes editable again once its
                            // index changes. The saved entry then carries true.
                            if (!controlConfigData.IsEditable)
                            {
                                continue;
                            }
                        }

                        if (!bIgnoreCompareActiveAndCurrentIndex)
                        {
                            // An unchanged control is skipped unless its Type is OC_Cores or its
                            // ApplicationId4Relative is nonzero. The test compares indices, not
                            // raw values, and OC_Voltage gets no exemption here, unlike in the
                            // TuningConfigData overload.
                            if (controlConfigData.Type != TuningConfigDataType.OC_Cores && controlConfigData.ApplicationId4Relative == 0
                                && controlConfigData.ActiveIndex == controlConfigData.CurrentIndex)
                            {
                                continue;
                            }
                        }
                        TuningConfigData targetSourceData1 = sourceDatas1[valueIndex];
                        // OC_Frequency always uses the sorted lookup, even when
                        // IsSpecialIndexBase33MHZ is false; other types walk the ranges in order.
                        // Each helper first resets currentValue to 0, so a value left over from
                        // the previous control never carries into this one.
                        if (targetSourceData1.Type != TuningConfigDataType.OC_Frequency)
                        {
                            this.RetrieveCurrentValue(targetSourceData1, controlConfigData.CurrentIndex, ref currentValue);
                        }
                        else
                        {
                            this.RetrieveCurrentValueBySorting(targetSourceData1, controlConfigData.CurrentIndex, targetSourceData1.IsSpecialIndexBase33MHZ, ref currentValue);
                        }
                        SaveTunningConfigData saveTunningConfigData = new SaveTunningConfigData();
                        saveTunningConfigData.ApplicationId = controlConfigData.ApplicationId;
                        saveTunningConfigData.Type = controlConfigData.Type;
                        saveTunningConfigData.CurrentValue = currentValue;
                        saveTunningConfigData.IsEditable = controlConfigData.IsEditable;

                        pSaveTunningConfigDatas.Add(saveTunningConfigData);
                        if (bChangeActiveIndex)
                        {
                            controlConfigData.ActiveIndex = controlConfigData.CurrentIndex;
                        }
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the public overload catches the exception and empties the
                // output.
                throw;
            }
        }

        private void RetrieveCurrentValue(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            // Chooses offset-based or plain walking by IsDVIDBaseValueExists alone, even when
            // IsUsingFormula is set.
            if (dataSource.IsDVIDBaseValueExists)
            {
                this.RetrieveCurrentValue4DVIDBaseValue(dataSource, currentValueIndex, ref pCurrentValue);
            }
            else
            {
                this.RetrieveCurrentValue4Common(dataSource, currentValueIndex, ref pCurrentValue);
            }
        }

        /// <summary>
        /// Walks the ranges in order, counting one position per option, and returns the raw,
        /// undivided value at currentValueIndex. For example, one range from 100 to 300 with
        /// Increment 50 and index 2 counts 100, 150, 200 and returns 200. An index past the last
        /// option leaves 0.
        /// </summary>
        private void RetrieveCurrentValue4Common(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            int position = 0;
            bool isFound = false;
            int maximumValue = 0;
            int baseValue = 0;
            UInt32 rawBaseValue = 0;
            pCurrentValue = 0u;
            foreach (TuningValueRange valueRange in dataSource.ValueRanges)
            {
                // A single-value range occupies exactly one position, which holds its BaseValue.
                if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                {
                    if (position != currentValueIndex)
                    {
                        position++;
                    }
                    else
                    {
                        pCurrentValue = valueRange.BaseValue;
                        isFound = true;
                    }
                }
                else
                {
                    rawBaseValue = valueRange.BaseValue;
                    // The walk uses int arithmetic, converted through EasyUnsignedValueConvert,
                    // and includes MaximumValue.
                    baseValue = EasyUnsignedValueConvert.ToInt32(rawBaseValue);
                    maximumValue = EasyUnsignedValueConvert.ToInt32(valueRange.MaximumValue);
                    int increment = EasyUnsignedValueConvert.ToInt32(valueRange.Increment);
                    for (int value = baseValue; value <= maximumValue; value += increment)
                    {
                        if (position != currentValueIndex)
                        {
                            position++;
                        }
                        else
                        {
                            pCurrentValue = (UInt32)value;
                            isFound = true;
                            break;
                        }
                    }
                }
                if (isFound)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Counts positions the way the offset builder does, but always offsets from int.MaxValue
        /// instead of DefaultValue. Adding the same constant back cancels it, so the result is the
        /// raw step value: a range from 950 to 1050 with Increment 25 and index 2 returns 1000.
        /// Empty ranges or an index past the end give 0.
        /// </summary>
        private void RetrieveCurrentValue4DVIDBaseValue(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            int position = 0;
            bool isFound = false;
            UInt32 baseValue = 2147483647u;
            int maximumOffset = 0;
            pCurrentValue = 0u;
            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }
            foreach (TuningValueRange valueRange in dataSource.ValueRanges)
            {
                if (valueRange.Increment == 0u || valueRange.BaseValue == valueRange.MaximumValue)
                {
                    if (position != currentValueIndex)
                    {
                        position++;
                    }
                    else
                    {
                        pCurrentValue = valueRange.BaseValue;
                        isFound = true;
                    }
                }
                else
                {
                    UInt32 baseOffset = valueRange.BaseValue - baseValue;
                    maximumOffset = (int)(valueRange.MaximumValue - baseValue);
                    for (int i = (int)baseOffset; i <= maximumOffset; i += (int)valueRange.Increment)
                    {
                        if (position != currentValueIndex)
                        {
                            position++;
                        }
                        else
                        {
                            pCurrentValue = (UInt32)i + baseValue;
                            isFound = true;
                            break;
                        }
                    }
                }
                if (isFound)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the raw values from every range with a nonzero MaximumValue, drops duplicates,
        /// sorts them ascending and returns the one at currentValueIndex. This matches the sorted
        /// option list built by TranslateNumeric2ConfigData4SpecialIndex.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, Int32 currentValueIndex, Boolean bSpecialIndexBase33MHZ, ref UInt32 pCurrentValue)
        {
            pCurrentValue = 0u;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            List<UInt32> values = new List<UInt32>();

            foreach (TuningValueRange valueRange in dataSource.ValueRanges)
            {
                if (valueRange.MaximumValue != 0u)
                {
                    // A range with an increment of zero repeats the same value forever; the break
                    // below stops it after the first pass.
                    for (UInt32 i = valueRange.BaseValue; i <= valueRange.MaximumValue; i = i + valueRange.Increment)
                    {
                        if (bSpecialIndexBase33MHZ)
                        {
                            // Values ending in 2 or 9 are bumped by one before being listed, so
                            // for example 332 becomes 333; this must match the option list built
                            // by TranslateNumeric2ConfigData4SpecialIndex or the saved value will
                            // differ from the one shown.
                            if (i % 10 == 2 || i % 10 == 9)
                            {
                                i = i + 1;
                            }
                        }

                        // values.IndexOf is a linear scan, so de-duplication cost grows with the
                        // square of the number of values; the Count test skips the scan only for
                        // the first value.
                        if (values.Count <= 0 || values.IndexOf(i) == -1)
                        {
                            values.Add(i);
                        }

                        // A zero-increment range gives a single value, whether or not it was
                        // already listed.
                        if (valueRange.Increment == 0)
                        {
                            break;
                        }
                    }
                }
            }

            if (values.Count > 0)
            {
                values.Sort();
            }

            // An empty list or an index outside it makes the List indexer throw
            // ArgumentOutOfRangeException. That exception reaches the public save overload, which
            // leaves its output empty.
            pCurrentValue = values[currentValueIndex];
        }

        /// <summary>
        /// Formats a number, followed by the unit after a space when one is given, and adds '+'
        /// only for values above zero when bSignSymbol is set. So 0.25 with "V" gives "+0.25 V",
        /// while 0 and -0.25 give "0 V" and "-0.25 V". A null or empty unit yields the bare number,
        /// such as "+1.5".
        /// </summary>
        private void CombineString(float pSrcData, string unitString, Boolean bSignSymbol, ref string pDestData)
        {
            if (unitString != null && unitString.Length > 0)
            {
                if (bSignSymbol)
                {
                    if (pSrcData > 0)
                    {
                        pDestData = string.Format("+{0} {1}", pSrcData, unitString);
                    }
                    else
                    {
                        pDestData = string.Format("{0} {1}", pSrcData, unitString);
                    }
                }
                else
                {
                    pDestData = string.Format("{0} {1}", pSrcData, unitString);
                }
            }
            else
            {
                if (bSignSymbol)
                {
                    if (pSrcData > 0)
                    {
                        pDestData = string.Format("+{0}", pSrcData);
                    }
                    else
                    {
                        pDestData = pSrcData.ToString();
                    }
                }
                else
                {
                    pDestData = pSrcData.ToString();
                }
            }
        }
    }
}
