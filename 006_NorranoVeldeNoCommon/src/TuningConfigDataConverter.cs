using Norrano.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// Turns tuning settings between raw hardware values, on-screen option lists with current,
    /// default and active positions, and saved profile entries.
    /// </summary>
    public class TuningConfigDataConverter
    {
        protected const string STR_OPTION_AUTO = "Auto";

        private const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Rebuilds the destination list: it is cleared first, so a null or empty source leaves it
        /// empty.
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
            foreach (TuningConfigData current in pSrcDatas)
            {
                ControlConfigData controlConfigData = new ControlConfigData();
                TuningConfigData tuningConfigData = current;
                // Settings with a special string take their options from that string; all others
                // are built from their numeric ranges.
                if (current.SpecialString != null && current.SpecialString.Length > 0)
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
        /// Same as ToControlConfigData, but only settings whose ID is at or above
        /// targetApplicationId are kept.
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
            foreach (TuningConfigData current in pSrcDatas)
            {
                // The compare includes the target ID itself, even though the name says greater
                // than.
                if (current.ApplicationId >= targetApplicationId)
                {
                    ControlConfigData controlConfigData = new ControlConfigData();
                    TuningConfigData tuningConfigData = current;
                    if (current.SpecialString != null && current.SpecialString.Length > 0)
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
                this.ConvertToSaveTunningConfigData(ref sourceDatas1, ref sourceDatas2, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex, ref pSaveTunningConfigDatas, bChangeActiveIndex);
            }
            catch (Exception)
            {
                if (pSaveTunningConfigDatas.Count > 0)
                {
                    pSaveTunningConfigDatas.Clear();
                }
            }
        }
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas, ref pDestDatas, false, false);
        }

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
            foreach (TuningConfigData current in pSrcDatas)
            {
                if (!bIgnoreIsEditable)
                {
                    if (!current.IsEditable)
                    {
                        continue;
                    }
                }
                if (!bIgnoreCompareActiveAndCurrentIndex)
                {
                    // Core and voltage settings are saved even when unchanged; all others only
                    // when the active value differs from the current one.
                    if (current.Type != TuningConfigDataType.OC_Cores && current.Type != TuningConfigDataType.OC_Voltage
                        && current.ActiveValue == current.CurrentValue)
                    {
                        continue;
                    }
                }
                // 如果 CurrentValue 或 ActiveValue < 第一項物件的 BaseValue、
                // 或是
                // CurrentValue 或 ActiveValue > 最後一項物件的 MaximumValue 就把資料給剔除。
                if (current.ValueRanges.Count > 0)
                {
                    valueIndex = current.ValueRanges.Count - 1;
                    if (current.CurrentValue < current.ValueRanges[0].BaseValue || current.CurrentValue > current.ValueRanges[valueIndex].MaximumValue
                        || current.ActiveValue < current.ValueRanges[0].BaseValue || current.ActiveValue > current.ValueRanges[valueIndex].MaximumValue)
                    {
                        continue;
                    }
                }
                pDestDatas.Add(new SaveTunningConfigData
                {
                    ApplicationId = current.ApplicationId,
                    Type = current.Type,
                    CurrentValue = current.CurrentValue,
                    IsEditable = current.IsEditable
                });
            }
        }
        public void ToSaveTunningConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas, ref pDestDatas, false);
        }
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
            foreach (OverclockProfileData current in pSrcDatas)
            {
                // When bIgnoreIsEditable is set, read-only entries are also saved.
                if (bIgnoreIsEditable || current.IsEditable)
                {
                    pDestDatas.Add(new SaveTunningConfigData
                    {
                        ApplicationId = current.ApplicationId,
                        Type = current.Type,
                        CurrentValue = current.CurrentValue,
                        IsEditable = current.IsEditable
                    });
                }
            }
        }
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
            foreach (TuningConfigData current in pSrcDatas)
            {
                pDestDatas.Add(new OverclockProfileData
                {
                    ApplicationId = current.ApplicationId,
                    CurrentValue = current.CurrentValue,
                    Type = current.Type
                });
            }
        }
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
            foreach (SaveTunningConfigData current in pSrcDatas)
            {
                pDestDatas.Add(new OverclockProfileData
                {
                    ApplicationId = current.ApplicationId,
                    CurrentValue = current.CurrentValue,
                    Type = current.Type,
                    IsEditable = current.IsEditable
                });
            }
        }
        public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas)
        {
            this.ToConfigData(ref pSrcDatas, ref pDestDatas, false);
        }
        /// <summary>
        /// Matches profile entries to settings by ID; when bUpdateCurrentValue is false the profile
        /// value goes to the active value instead, and only the first match is updated.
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
            foreach (OverclockProfileData current in pSrcDatas)
            {
                foreach (TuningConfigData current2 in pDestDatas)
                {
                    if (current.ApplicationId == current2.ApplicationId)
                    {
                        if (bUpdateCurrentValue)
                        {
                            current2.CurrentValue = current.CurrentValue;
                        }
                        else
                        {
                            current2.ActiveValue = current.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same as the three-argument overload, but can also copy the editable flag across.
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
            foreach (OverclockProfileData current in pSrcDatas)
            {
                foreach (TuningConfigData current2 in pDestDatas)
                {
                    if (current.ApplicationId == current2.ApplicationId)
                    {
                        if (bUpdateCurrentValue)
                        {
                            current2.CurrentValue = current.CurrentValue;
                        }
                        else
                        {
                            current2.ActiveValue = current.CurrentValue;
                        }
                        if (!bUpdateIsEditable)
                        {
                            break;
                        }
                        current2.IsEditable = current.IsEditable;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Builds option text for one setting with every value scaled by sourceMultiple; a multiple
        /// of zero is treated as 1.
        /// </summary>
        public void ToParameters(ref TuningConfigData sourceConfigData, float sourceMultiple, ref ParameterStringCollection pNewParameters)
        {
            float num = 0f;
            string text = string.Empty;
            float single = 0f;
            float single2 = 0f;
            float single3 = 0f;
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
            num = sourceMultiple;
            if (num == 0f)
            {
                num = 1f;
            }
            foreach (TuningValueRange current in sourceConfigData.ValueRanges)
            {
                if (current.BaseValue != current.MaximumValue || current.BaseValue != 0u)
                {
                    single2 = (float)((current.Precision == 0u) ? 1u : current.Precision);
                    if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                    {
                        single = 0f;
                        if (current.BaseValue > 0u)
                        {
                            single = EasyUnsignedValueConvert.ToSingle(current.BaseValue) / single2;
                            single *= num;
                        }
                        if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
                        {
                            text = string.Format("{0} {1}", single, sourceConfigData.Unit);
                        }
                        else
                        {
                            text = single.ToString();
                        }
                        pNewParameters.Add(text);
                    }
                    else
                    {
                        float num2 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                        single3 = EasyUnsignedValueConvert.ToSingle(current.MaximumValue);
                        for (float num3 = num2; num3 <= single3; num3 += current.Increment)
                        {
                            single = 0f;
                            if (num3 != 0f)
                            {
                                single = num3 / single2;
                                single *= num;
                            }
                            if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
                            {
                                text = string.Format("{0} {1}", single, sourceConfigData.Unit);
                            }
                            else
                            {
                                text = single.ToString();
                            }
                            pNewParameters.Add(text);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes saved values back into the settings, then rebuilds their on-screen positions so
        /// the displayed lists follow the new values.
        /// </summary>
        public void RenewControlConfigData(ref List<SaveTunningConfigData> pSrcDatas, ref List<TuningConfigData> pTunningConfigDatas, ref ControlConfigDataCollection pControlConfigDatas)
        {
            int num = 0;
            int num2 = 0;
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
            // Only the first entries are compared, so all three lists are expected to hold the
            // same type of setting.
            if (pSrcDatas[0].Type != pTunningConfigDatas[0].Type)
            {
                throw new ArgumentException();
            }
            if (pSrcDatas[0].Type != pControlConfigDatas[0].Type)
            {
                throw new ArgumentException();
            }
            num = 0;
            for (int i = 0; i < pSrcDatas.Count; i++)
            {
                num = FindData.IndexOf(pSrcDatas[i].ApplicationId, ref pTunningConfigDatas);
                // Both current and active are set to the saved value, so the setting then reads as
                // unchanged.
                if (num != -1 && (pSrcDatas[i].CurrentValue != pTunningConfigDatas[num].CurrentValue || pSrcDatas[i].CurrentValue != pTunningConfigDatas[num].ActiveValue))
                {
                    pTunningConfigDatas[num].CurrentValue = pSrcDatas[i].CurrentValue;
                    pTunningConfigDatas[num].ActiveValue = pSrcDatas[i].CurrentValue;
                }
            }
            num2 = 0;
            ControlConfigDataCollection controlConfigDataCollection = new ControlConfigDataCollection();
            // The options are rebuilt from scratch, and only their positions are copied onto the
            // on-screen entries; their option lists are left as they were.
            this.ToControlConfigData(ref pTunningConfigDatas, ref controlConfigDataCollection);
            foreach (ControlConfigData current in pControlConfigDatas)
            {
                num2 = FindData.IndexOf(current.ApplicationId, ref controlConfigDataCollection);
                if (num2 != -1)
                {
                    ControlConfigData controlConfigData = controlConfigDataCollection[num2];
                    if (current.CurrentIndex != controlConfigData.CurrentIndex || current.ActiveIndex != controlConfigData.ActiveIndex)
                    {
                        current.CurrentIndex = controlConfigData.CurrentIndex;
                        current.ActiveIndex = controlConfigData.ActiveIndex;
                    }
                }
            }
        }
        /// <summary>
        /// When bSwapIndex is set the current and active positions are swapped as they are copied;
        /// otherwise they are copied straight across.
        /// </summary>
        public void SwapIndex4ControlConfigData(ref ControlConfigDataCollection pSrcDatas, ref ControlConfigDataCollection pDestDatas, bool bSwapIndex)
        {
            foreach (ControlConfigData current in pSrcDatas)
            {
                foreach (ControlConfigData current2 in pDestDatas)
                {
                    if (current2.ApplicationId == current.ApplicationId)
                    {
                        current2.CurrentIndex = (bSwapIndex ? current.ActiveIndex : current.CurrentIndex);
                        // Reads from the source entry, so the swap still works after the
                        // destination's current position was set on the line above.
                        current2.ActiveIndex = (bSwapIndex ? current.CurrentIndex : current.ActiveIndex);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Puts every setting back on its default position; active positions are left alone.
        /// </summary>
        public void ToDefaultIndex(ref ControlConfigDataCollection pControlConfigDatas)
        {
            foreach (ControlConfigData current in pControlConfigDatas)
            {
                if (current.CurrentIndex != current.DefaultIndex)
                {
                    current.CurrentIndex = current.DefaultIndex;
                }
            }
        }
        /// <summary>
        /// Copies one setting's fields; text fields that are blank in the source keep the
        /// destination's old text.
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
            // Ranges are copied as new objects, so later changes to one setting's ranges do not
            // touch the other.
            destinationData.ValueRanges.Clear();
            foreach (TuningValueRange current in sourceData.ValueRanges)
            {
                TuningValueRange item = new TuningValueRange
                {
                    BaseValue = current.BaseValue,
                    Increment = current.Increment,
                    MaximumValue = current.MaximumValue,
                    Precision = current.Precision
                };
                destinationData.ValueRanges.Add(item);
            }
        }
        /// <summary>
        /// Options come from a comma list of name=value pairs; the text after the first equals sign
        /// is shown, and entries without one are skipped.
        /// </summary>
        protected virtual void TranslateSpecialString2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            List<TuningValueRange> valueRanges = null;
            ControlConfigData controlConfigData = null;
            controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            string[] array = pSrcData.SpecialString.Split(new char[]
			{
				','
			});
            string[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                string text = array2[i];
                string[] array3 = text.Split(new char[]
				{
					'='
				});
                if (array3.Count<string>() >= 2)
                {
                    pDestData.Parameters.Add(array3[1]);
                }
            }
            valueRanges = pSrcData.ValueRanges;
            // Positions are found by matching the raw value against the ranges, not against the
            // option text.
            num = FindValueRange.IndexOf(pSrcData.CurrentValue, ref valueRanges);
            num2 = FindValueRange.IndexOf(pSrcData.DefaultValue, ref valueRanges);
            num3 = FindValueRange.IndexOf(pSrcData.ActiveValue, ref valueRanges);
            try
            {
                if (num == -1)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num2 == -1)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num3 == -1)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (num < 0)
                {
                    num = ((num2 >= 0) ? num2 : 0);
                }
                if (num3 < 0)
                {
                    num3 = ((num2 >= 0) ? num2 : 0);
                }
                if (num2 < 0)
                {
                    num2 = 0;
                }
                // A value that is not among the options makes the setting read-only.
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            pDestData.DefaultIndex = ((num2 >= 0) ? num2 : 0);
            pDestData.CurrentIndex = ((num >= 0) ? num : pDestData.DefaultIndex);
            pDestData.ActiveIndex = ((num3 >= 0) ? num3 : pDestData.DefaultIndex);
        }
        /// <summary>
        /// Picks how options are built: the special 33 MHz frequency list first, then the formula
        /// path, then the DVID base or general path.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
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
        protected virtual void TranslateNumeric2ConfigData4General(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            float single = 0f;
            float single2 = 0f;
            float num = 0f;
            float single3 = 0f;
            float single4 = 0f;
            float single5 = 0f;
            float single6 = 0f;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            flag = false;
            flag2 = false;
            flag3 = false;
            // Only for setting 1 with a step above 1, the values are rounded down to a multiple of
            // the step, so 1234 with step 100 becomes 1200; this writes back into the source data,
            // so the caller's object changes too.
            if (pSrcData.ApplicationId == 1 && pSrcData.ValueRanges.Count > 0 && pSrcData.ValueRanges[0].Increment > 1u)
            {
                pSrcData.CurrentValue = pSrcData.CurrentValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
                pSrcData.ActiveValue = pSrcData.ActiveValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
                pSrcData.DefaultValue = pSrcData.DefaultValue / pSrcData.ValueRanges[0].Increment * pSrcData.ValueRanges[0].Increment;
            }
            foreach (TuningValueRange current in pSrcData.ValueRanges)
            {
                // A range with both base and maximum equal to zero is skipped and adds no options.
                if (current.BaseValue != current.MaximumValue || current.BaseValue != 0u)
                {
                    // A precision of zero is treated as 1 to avoid dividing by zero; a precision
                    // of 10 turns a raw 1234 into 123.4.
                    num = (float)((current.Precision == 0u) ? 1u : current.Precision);
                    // The flags make current, active and default convert only once, using the
                    // precision of the first range that is not skipped.
                    if (!flag)
                    {
                        single4 = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
                            single4 = single3 / num;
                        }
                        flag = true;
                    }
                    if (!flag3)
                    {
                        single6 = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
                            single6 = single3 / num;
                        }
                        flag3 = true;
                    }
                    if (!flag2)
                    {
                        single5 = 0f;
                        if (pSrcData.DefaultValue > 0u)
                        {
                            // A default below the range base is clamped up to the base, so the
                            // default always points at an existing option.
                            if (pSrcData.DefaultValue < current.BaseValue)
                            {
                                single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                            }
                            else
                            {
                                single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
                            }
                            single5 = single3 / num;
                        }
                        flag2 = true;
                    }
                    // A range with no step, or a single value, adds exactly one option.
                    if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                    {
                        single2 = 0f;
                        if (current.BaseValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                            single2 = single3 / num;
                        }
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            pNewParameterElement = string.Format("{0} {1}", single2, pSrcData.Unit);
                        }
                        else
                        {
                            pNewParameterElement = single2.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else
                    {
                        single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                        single = EasyUnsignedValueConvert.ToSingle(current.MaximumValue);
                        // Float steps can lose precision on large values, so the last option may
                        // be missed or produced with rounding.
                        for (float num2 = single3; num2 <= single; num2 += current.Increment)
                        {
                            single2 = 0f;
                            if (num2 != 0f)
                            {
                                single3 = num2;
                                single2 = single3 / num;
                            }
                            if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                            {
                                pNewParameterElement = string.Format("{0} {1}", single2, pSrcData.Unit);
                            }
                            else
                            {
                                pNewParameterElement = single2.ToString();
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            // Indexes are found by matching the converted number against the option text, so the
            // text format here must match what FindData.IndexOf expects.
            num3 = FindData.IndexOf(single4, ref parameters);
            num4 = FindData.IndexOf(single5, ref parameters);
            num5 = FindData.IndexOf(single6, ref parameters);
            // Any value with no matching option is sent to the fallback below, rather than a
            // normal branch.
            try
            {
                if (num3 < 0 && num4 < 0 && num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num4 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num3 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                // A missing current or active index falls back to the default index, or to 0 when
                // that is missing too.
                if (num3 < 0)
                {
                    num3 = ((num4 >= 0) ? num4 : 0);
                }
                if (num5 < 0)
                {
                    num5 = ((num4 >= 0) ? num4 : 0);
                }
                if (num4 < 0)
                {
                    num4 = 0;
                }
                // Settings 5 and 10 stay editable even when one of their values is missing from
                // the options; all others become read-only.
                if (controlConfigData.IsEditable
                    && (controlConfigData.ApplicationId != 5 && controlConfigData.ApplicationId != 10))
                {
                    controlConfigData.IsEditable = false;
                }
            }
            // After the fallback no index is negative, so the on-screen list never gets -1.
            num3 = ((num3 < 0) ? 0 : num3);
            num4 = ((num4 < 0) ? 0 : num4);
            num5 = ((num5 < 0) ? 0 : num5);
            controlConfigData.CurrentIndex = num3;
            controlConfigData.DefaultIndex = num4;
            controlConfigData.ActiveIndex = num5;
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
            uint baseValue = 2147483647u;
            uint num = 0u;
            float num2 = 0f;
            float single = 0f;
            float num3 = 0f;
            float num4 = 0f;
            float num5 = 0f;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            // The base becomes the default value, so every option is shown as an offset from the
            // default; only a default of exactly 2147483647 keeps that value as the base.
            if (pSrcData.DefaultValue != baseValue)
            {
                baseValue = pSrcData.DefaultValue;
            }
            controlConfigData.IsEditable = pSrcData.IsEditable;
            flag = false;
            flag2 = false;
            flag3 = false;
            foreach (TuningValueRange current in pSrcData.ValueRanges)
            {
                if (current.BaseValue != current.MaximumValue || current.BaseValue != 0u)
                {
                    single = (float)((current.Precision == 0u) ? 1u : current.Precision);
                    if (!flag)
                    {
                        // The subtraction is unsigned, so a value below the base wraps to a large
                        // number; values at or above 2^31 are read as signed to give the negative
                        // offset, for example 95 minus 100 gives -5.
                        num = pSrcData.CurrentValue - baseValue;

                        if (num >= 2147483648u)
                        {
                            num4 = (int)num / single;
                        }
                        else
                        {
                            num4 = num / single;
                        }
                        flag = true;
                    }
                    if (!flag3)
                    {
                        // Same signed reading as the current value, so an active value below the
                        // base gives a negative offset.
                        num = pSrcData.ActiveValue - baseValue;
                        if (num >= 2147483648u)
                        {
                            num5 = (int)num / single;
                        }
                        else
                        {
                            num5 = num / single;
                        }
                        flag3 = true;
                    }
                    if (!flag2)
                    {
                        // Unlike current and active, this offset is not read as signed, but when
                        // DefaultValue is not 2147483647 it is itself the base, so the offset is
                        // zero.
                        num = pSrcData.DefaultValue - baseValue;
                        num3 = num / single;
                        flag2 = true;
                    }
                    if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                    {
                        num = current.BaseValue - baseValue;
                        num2 = num / single;
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            this.CombineString(num2, "V", pSrcData.IsSignSymbol, ref pNewParameterElement);
                        }
                        else
                        {
                            pNewParameterElement = num2.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else if (baseValue != 2147483647u)
                    {
                        uint num6 = current.BaseValue - baseValue;
                        // Offsets are cast to int so that a range starting below the base counts
                        // up from a negative number, for example from -50 to +50.
                        int num7 = (int)(current.MaximumValue - baseValue);
                        for (int i = (int)num6; i <= num7; i += (int)current.Increment)
                        {
                            num2 = 0f;
                            if (i != 0)
                            {
                                num2 = i / single;
                            }
                            this.CombineString(num2, "V", pSrcData.IsSignSymbol, ref pNewParameterElement);
                            // A zero offset is shown as the Auto option when the setting allows
                            // it; the lookups below pass IsAutoOption so that an offset of zero
                            // still finds this entry.
                            if (pSrcData.IsAutoOption && num2 == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                    else
                    {
                        uint num6 = current.BaseValue - baseValue;
                        int num7 = (int)(current.MaximumValue - baseValue);
                        for (int i = (int)num6; i <= num7; i += (int)current.Increment)
                        {
                            num2 = 0f;
                            if (i != 0)
                            {
                                num2 = i / single;
                            }
                            this.CombineString(num2, pSrcData.Unit, pSrcData.IsSignSymbol, ref pNewParameterElement);
                            if (pSrcData.IsAutoOption && num2 == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int num8 = 0;
            int num9 = 0;
            int num10 = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            num8 = FindData.IndexOf(num4, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            num9 = FindData.IndexOf(num3, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            num10 = FindData.IndexOf(num5, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            try
            {
                if (num8 < 0 && num9 < 0 && num10 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num9 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num8 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num10 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (num8 < 0)
                {
                    num8 = ((num9 >= 0) ? num9 : 0);
                }
                if (num10 < 0)
                {
                    num10 = ((num9 >= 0) ? num9 : 0);
                }
                if (num9 < 0)
                {
                    num9 = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            num8 = ((num8 < 0) ? 0 : num8);
            num9 = ((num9 < 0) ? 0 : num9);
            num10 = ((num10 < 0) ? 0 : num10);
            controlConfigData.CurrentIndex = num8;
            controlConfigData.DefaultIndex = num9;
            controlConfigData.ActiveIndex = num10;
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
            float single = 0f;
            float single2 = 0f;
            float num = 0f;
            float single3 = 0f;
            float single4 = 0f;
            float single5 = 0f;
            float single6 = 0f;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            ControlConfigData controlConfigData = pDestData;
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            flag = false;
            flag2 = false;
            flag3 = false;
            foreach (TuningValueRange current in pSrcData.ValueRanges)
            {
                if (current.BaseValue != current.MaximumValue || current.BaseValue != 0u)
                {
                    single2 = (float)((current.Precision == 0u) ? 1u : current.Precision);
                    if (!flag)
                    {
                        single5 = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
                            single5 = single3 / single2;
                        }
                        flag = true;
                    }
                    if (!flag3)
                    {
                        single6 = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
                            single6 = single3 / single2;
                        }
                        flag3 = true;
                    }
                    if (!flag2)
                    {
                        num = 0f;
                        // For settings whose ID is at least 4352 and has every bit of 4353 set,
                        // the default is left at zero and is not read from the source.
                        if (pSrcData.ApplicationId < 4352 || (pSrcData.ApplicationId & 4353u) != 4353u)
                        {
                            if (pSrcData.DefaultValue > 0u)
                            {
                                if (pSrcData.DefaultValue < current.BaseValue)
                                {
                                    single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                                }
                                else
                                {
                                    single3 = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
                                }
                                num = single3 / single2;
                            }
                        }
                        flag2 = true;
                    }
                    if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                    {
                        single = 0f;
                        if (current.BaseValue > 0u)
                        {
                            single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                            single = single3 / single2;
                        }
                        if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
                        {
                            pNewParameterElement = string.Format("{0} {1}", single, pSrcData.Unit);
                        }
                        else
                        {
                            pNewParameterElement = single.ToString();
                        }
                        controlConfigData.Parameters.Add(pNewParameterElement);
                    }
                    else
                    {
                        single3 = EasyUnsignedValueConvert.ToSingle(current.BaseValue);
                        single4 = EasyUnsignedValueConvert.ToSingle(current.MaximumValue);
                        // Unlike the general case this uses less-than, so the maximum itself is
                        // never listed as an option.
                        for (float num2 = single3; num2 < single4; num2 += current.Increment)
                        {
                            single = 0f;
                            if (num2 != 0f)
                            {
                                single3 = num2;
                                single = single3 / single2;
                            }
                            // A plus sign is added to positive values when IsSignSymbol is set,
                            // and zero becomes Auto when IsAutoOption is set.
                            this.CombineString(single, pSrcData.Unit, pSrcData.IsSignSymbol, ref pNewParameterElement);
                            if (pSrcData.IsAutoOption && single == 0f)
                            {
                                pNewParameterElement = STR_OPTION_AUTO;
                            }
                            controlConfigData.Parameters.Add(pNewParameterElement);
                        }
                    }
                }
            }
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            num3 = FindData.IndexOf(single5, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            num4 = FindData.IndexOf(num, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            num5 = FindData.IndexOf(single6, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
            try
            {
                if (num3 < 0 && num4 < 0 && num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num4 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num3 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                // When a value is not among the options, the setting becomes read-only and its
                // current and active positions fall back to the default.
                if (num3 < 0)
                {
                    num3 = ((num4 >= 0) ? num4 : 0);
                }
                if (num5 < 0)
                {
                    num5 = ((num4 >= 0) ? num4 : 0);
                }
                if (num4 < 0)
                {
                    num4 = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            num3 = ((num3 < 0) ? 0 : num3);
            num4 = ((num4 < 0) ? 0 : num4);
            num5 = ((num5 < 0) ? 0 : num5);
            controlConfigData.CurrentIndex = num3;
            controlConfigData.DefaultIndex = num4;
            controlConfigData.ActiveIndex = num5;
        }
        protected virtual void TranslateNumeric2ConfigData4SpecialIndex(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string pNewParameterElement = string.Empty;
            float single = 0f;
            float single2 = 0f;
            float single3 = 0f;
            float num = 0f;
            float single4 = 0f;
            float single5 = 0f;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            ControlConfigData controlConfigData = pDestData;
            List<float> list = new List<float>();
            controlConfigData.Title = pSrcData.Title;
            controlConfigData.Hint = pSrcData.Hint;
            controlConfigData.ApplicationId = pSrcData.ApplicationId;
            controlConfigData.ApplicationId4Relative = pSrcData.ApplicationId4Relative;
            controlConfigData.Type = pSrcData.Type;
            controlConfigData.IsEditable = pSrcData.IsEditable;
            flag = false;
            flag2 = false;
            flag3 = false;
            foreach (TuningValueRange current in pSrcData.ValueRanges)
            {
                if (current.BaseValue != current.MaximumValue || current.BaseValue != 0u)
                {
                    single2 = (float)((current.Precision == 0u) ? 1u : current.Precision);
                    if (!flag)
                    {
                        num = 0f;
                        if (pSrcData.CurrentValue > 0u)
                        {
                            // Here the raw value is converted directly rather than through
                            // EasyUnsignedValueConvert.
                            single3 = pSrcData.CurrentValue;
                            num = single3 / single2;
                        }
                        flag = true;
                    }
                    if (!flag3)
                    {
                        single5 = 0f;
                        if (pSrcData.ActiveValue > 0u)
                        {
                            single3 = pSrcData.ActiveValue;
                            single5 = single3 / single2;
                        }
                        flag3 = true;
                    }
                    if (!flag2)
                    {
                        single4 = 0f;
                        if (pSrcData.DefaultValue > 0u)
                        {
                            if (pSrcData.DefaultValue < current.BaseValue)
                            {
                                single3 = current.BaseValue;
                            }
                            else
                            {
                                single3 = pSrcData.DefaultValue;
                            }
                            single4 = single3 / single2;
                        }
                        flag2 = true;
                    }
                    if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                    {
                        single = 0f;
                        if (current.BaseValue > 0u)
                        {
                            single3 = current.BaseValue;
                            single = single3 / single2;
                        }
                        list.Add(single);
                    }
                    else if (current.MaximumValue != 0u)
                    {
                        // The loop variable is unsigned; if MaximumValue plus Increment wraps past
                        // uint.MaxValue the loop never ends.
                        for (uint num2 = current.BaseValue; num2 <= current.MaximumValue; num2 += current.Increment)
                        {
                            // Values ending in 2 or 9 are moved up by one, so 32 becomes 33 and 39
                            // becomes 40; the Contains check below drops the duplicates this
                            // creates, which keeps the list free of repeats before it is sorted.
                            if (num2 % 10u == 2u || num2 % 10u == 9u)
                            {
                                num2 += 1u;
                            }
                            single3 = num2;
                            single = single3 / single2;
                            if (!list.Contains(single))
                            {
                                list.Add(single);
                            }
                        }
                    }
                }
            }
            // The option list is sorted ascending, so positions match the sorted list that
            // RetrieveCurrentValueBySorting rebuilds when saving.
            IOrderedEnumerable<float> orderedEnumerable = from item in list
                                                          orderby item
                                                          select item;
            if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
            {
                foreach (float current2 in orderedEnumerable)
                {
                    pNewParameterElement = string.Format("{0} {1}", current2, pSrcData.Unit);
                    controlConfigData.Parameters.Add(pNewParameterElement);
                }
            }
            else
            {
                foreach (float current2 in orderedEnumerable)
                {
                    controlConfigData.Parameters.Add(current2.ToString());
                }
            }
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            ParameterStringCollection parameters = controlConfigData.Parameters;
            num3 = FindData.IndexOf(num, ref parameters);
            num4 = FindData.IndexOf(single4, ref parameters);
            num5 = FindData.IndexOf(single5, ref parameters);
            try
            {
                if (num3 < 0 && num4 < 0 && num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num4 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num3 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (num5 < 0)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                if (num3 < 0)
                {
                    num3 = ((num4 >= 0) ? num4 : 0);
                }
                if (num5 < 0)
                {
                    num5 = ((num4 >= 0) ? num4 : 0);
                }
                if (num4 < 0)
                {
                    num4 = 0;
                }
                if (controlConfigData.IsEditable)
                {
                    controlConfigData.IsEditable = false;
                }
            }
            num3 = ((num3 < 0) ? 0 : num3);
            num4 = ((num4 < 0) ? 0 : num4);
            num5 = ((num5 < 0) ? 0 : num5);
            controlConfigData.CurrentIndex = num3;
            controlConfigData.DefaultIndex = num4;
            controlConfigData.ActiveIndex = num5;
        }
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
                    if (valueIndex != -1)
                    {
                        if (!bIgnoreIsEditable)
                        {
                            // 如果 ActiveIndex 與 CurrentIndex 不同的話，因為表示有異動的話，需要再把 IsEditable 重新給回 true, DVTuner#177。
                            if (controlConfigData.ActiveIndex != controlConfigData.CurrentIndex)
                            {
                                controlConfigData.IsEditable = true;
                            }

                            if (!controlConfigData.IsEditable)
                            {
                                continue;
                            }
                        }

                        if (!bIgnoreCompareActiveAndCurrentIndex)
                        {
                            // Core count settings and settings linked to another one are saved
                            // even when unchanged; all others are skipped when the position did
                            // not move.
                            if (controlConfigData.Type != TuningConfigDataType.OC_Cores && controlConfigData.ApplicationId4Relative == 0
                                && controlConfigData.ActiveIndex == controlConfigData.CurrentIndex)
                            {
                                continue;
                            }
                        }
                        TuningConfigData targetSourceData1 = sourceDatas1[valueIndex];
                        // Frequency settings take the value from a sorted list, because their
                        // options were built that way.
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
                        // After saving, the active position is moved to the current one so the
                        // next compare sees no change.
                        if (bChangeActiveIndex)
                        {
                            controlConfigData.ActiveIndex = controlConfigData.CurrentIndex;
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveCurrentValue(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            if (dataSource.IsDVIDBaseValueExists)
            {
                this.RetrieveCurrentValue4DVIDBaseValue(dataSource, currentValueIndex, ref pCurrentValue);
            }
            else
            {
                this.RetrieveCurrentValue4Common(dataSource, currentValueIndex, ref pCurrentValue);
            }
        }

        private void RetrieveCurrentValue4Common(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            int num = 0;
            bool flag = false;
            int num2 = 0;
            int num3 = 0;
            UInt32 singleValue1 = 0;
            pCurrentValue = 0u;
            // Walks the options in the same order they were built, counting positions until the
            // chosen index is reached.
            foreach (TuningValueRange current in dataSource.ValueRanges)
            {
                // A single-value range counts as one position, as it did when the options were
                // built.
                if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                {
                    // When no position matches the value stays 0.
                    if (num != currentValueIndex)
                    {
                        num++;
                    }
                    else
                    {
                        pCurrentValue = current.BaseValue;
                        flag = true;
                    }
                }
                else
                {
                    singleValue1 = current.BaseValue;
                    num3 = EasyUnsignedValueConvert.ToInt32(singleValue1);
                    num2 = EasyUnsignedValueConvert.ToInt32(current.MaximumValue);
                    int num5 = EasyUnsignedValueConvert.ToInt32(current.Increment);
                    // Matches the base-to-maximum loop used to build the options, so position N
                    // gives the same raw value.
                    for (int num4 = num3; num4 <= num2; num4 += num5)
                    {
                        if (num != currentValueIndex)
                        {
                            num++;
                        }
                        else
                        {
                            pCurrentValue = (UInt32)num4;
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag)
                {
                    break;
                }
            }
        }
        private void RetrieveCurrentValue4DVIDBaseValue(TuningConfigData dataSource, Int32 currentValueIndex, ref UInt32 pCurrentValue)
        {
            int num = 0;
            bool flag = false;
            UInt32 baseValue = 2147483647u;
            int num2 = 0;
            pCurrentValue = 0u;
            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }
            foreach (TuningValueRange current in dataSource.ValueRanges)
            {
                if (current.Increment == 0u || current.BaseValue == current.MaximumValue)
                {
                    if (num != currentValueIndex)
                    {
                        num++;
                    }
                    else
                    {
                        pCurrentValue = current.BaseValue;
                        flag = true;
                    }
                }
                else
                {
                    // Here the base stays 2147483647, so each stored value is rebuilt as its
                    // offset plus that constant; this is a different base from the default value
                    // used when the options were built.
                    UInt32 num3 = current.BaseValue - baseValue;
                    num2 = (int)(current.MaximumValue - baseValue);
                    for (int i = (int)num3; i <= num2; i += (int)current.Increment)
                    {
                        if (num != currentValueIndex)
                        {
                            num++;
                        }
                        else
                        {
                            // Adding the base back undoes the subtraction above, so the saved
                            // value is in raw hardware units again.
                            pCurrentValue = (UInt32)i + baseValue;
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag)
                {
                    break;
                }
            }
        }

        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, Int32 currentValueIndex, Boolean bSpecialIndexBase33MHZ, ref UInt32 pCurrentValue)
        {
            pCurrentValue = 0u;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            List<UInt32> valus = new List<UInt32>();

            foreach (TuningValueRange current in dataSource.ValueRanges)
            {
                if (current.MaximumValue != 0u)
                {
                    // A range with an increment of zero repeats the same value forever; the break
                    // below stops it after the first pass.
                    for (UInt32 i = current.BaseValue; i <= current.MaximumValue; i = i + current.Increment)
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

                        if (valus.Count <= 0 || valus.IndexOf(i) == -1)
                        {
                            valus.Add(i);
                        }

                        // A zero-increment range gives a single value, whether or not it was
                        // already listed.
                        if (current.Increment == 0)
                        {
                            break;
                        }
                    }
                }
            }

            if (valus.Count > 0)
            {
                // Options are shown in ascending order, so the index chosen on screen is taken
                // from the sorted list rather than the order of the ranges.
                valus.Sort();
            }

            // The index must be within the built list; an empty list or an index past its end
            // throws ArgumentOutOfRangeException, which the public ToSaveTunningConfigData catches
            // and turns into an empty result.
            pCurrentValue = valus[currentValueIndex];
        }

        /// <summary>
        /// Makes the option text: adds a plus sign to positive values when bSignSymbol is set, and
        /// adds the unit after a space when one is given.
        /// </summary>
        private void CombineString(float pSrcData, string unitString, Boolean bSignSymbol, ref string pDestData)
        {
            // Zero and negative values get no plus sign; negatives already show their minus sign.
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
