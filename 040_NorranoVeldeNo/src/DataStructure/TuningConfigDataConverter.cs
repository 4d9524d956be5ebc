/*
 * Converts tuning settings between three forms: raw settings (TuningConfigData, holding unsigned
 * raw values and value ranges), UI controls (ControlConfigData, holding display strings in
 * Parameters plus Current, Default and Active indexes into them), and flat records used for saving
 * and profiles. The ToControlConfigData path expands each value range into display strings, then
 * turns the raw current, default and active values into indexes by searching those strings.
 * ToSaveTunningConfigData goes the other way: it walks the same ranges to turn a selected index
 * back into a raw value. An index stays meaningful only while this reverse walk counts ranges and
 * steps in the same order as the expansion did. Profile and save converters copy fields across by
 * ApplicationId, and RenewControlConfigData reapplies saved values to settings and controls in
 * place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

namespace Norrano.VeldeNo.DataStructure
{
	/// <summary>
	/// Holds no state apart from two constants. The translation methods are protected virtual, so a
	/// subclass can replace how one kind of setting is expanded into display strings while keeping
	/// the dispatch and save logic.
	/// </summary>
	public class TuningConfigDataConverter
	{
		/// <summary>
		/// Display string that replaces a zero step in the stepped branches of the DVID and formula
		/// translations when the setting has IsAutoOption set.
		/// </summary>
		protected const string		STR_OPTION_AUTO					= "Auto";
		/// <summary>
		/// Not-found result compared with the FindData.IndexOf lookup by ApplicationId.
		/// </summary>
		private const int			VAL_DATANOTFOUND				= -1;

		/// <summary>
		/// Rebuilds pDestDatas from scratch. The destination is cleared first, so an empty source
		/// yields an empty collection rather than stale entries. Each source item yields exactly
		/// one control, in source order. The special-string path is used when SpecialString is
		/// non-empty, the numeric path otherwise.
		/// </summary>
		public void ToControlConfigData(ref List<TuningConfigData> pSrcDatas, ref ControlConfigDataCollection pDestDatas)
		{
			ControlConfigData destData;
			TuningConfigData sourceData;

			if (pDestDatas.Count > 0)
			{
				pDestDatas.Clear();
			}

			if (pSrcDatas.Count == 0)
			{
				return;
			}

			foreach (TuningConfigData item in pSrcDatas)
			{
				destData = new ControlConfigData();
				// Copied to a local because a foreach iteration variable cannot be passed by ref.
				sourceData = item;

				if (item.SpecialString != null && item.SpecialString.Length > 0)
				{
					this.TranslateSpecialString2ConfigData(ref sourceData, ref destData);
				}
				else
				{
					this.TranslateNumeric2ConfigData(ref sourceData, ref destData);
				}
				pDestDatas.Add(destData);
			}
		}

        /// <summary>
        /// Single-item form of the list overload. pDestData is not reset here, so the translation
        /// appends Parameters strings to whatever the caller's object already holds.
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
        /// Defaults bChangeActiveIndex to true, so a plain save also copies each matched control's
        /// CurrentIndex into its ActiveIndex.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas1, ref ControlConfigDataCollection pSrcDatas2, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.ToSaveTunningConfigData(ref pSrcDatas1, ref pSrcDatas2, ref pSaveTunningConfigDatas, true);
        }

        /// <summary>
        /// Turns each control's CurrentIndex back into a raw value: it finds the TuningConfigData
        /// with the same ApplicationId and walks that setting's ranges. Controls with no matching
        /// setting are skipped, so the output can be shorter than pSrcDatas2 and follows its order.
        /// If either input is empty, the method returns before the output is cleared, so the output
        /// keeps its old contents.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas1, ref ControlConfigDataCollection pSrcDatas2, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, bool bChangeActiveIndex)
        {
			int iIndex = 0;
			uint iCurrentValue = 0;
			TuningConfigData oTuningConfigData;
			SaveTunningConfigData oSaveTunningConfigData;

			if (pSrcDatas1.Count == 0)
			{
				return;
			}

			if (pSrcDatas2.Count == 0)
			{
				return;
			}

			if (pSaveTunningConfigDatas.Count > 0)
			{
				pSaveTunningConfigDatas.Clear();
			}

			try
			{
				foreach (ControlConfigData item in pSrcDatas2)
				{
					// The position returned is into pSrcDatas1, not into pSrcDatas2 being
					// enumerated.
					iIndex = FindData.IndexOf(item.ApplicationId, ref pSrcDatas1);

					if (iIndex != TuningConfigDataConverter.VAL_DATANOTFOUND)
					{
						oTuningConfigData = pSrcDatas1[iIndex];

                        // OC_Frequency settings resolve the index against a sorted, de-duplicated
                        // list of raw values, the ordering
                        // TranslateNumeric2ConfigData4SpecialIndex builds its strings in. Other
                        // types count through the ranges in their stored order.
                        if (oTuningConfigData.Type != TuningConfigDataType.OC_Frequency)
                        {
                            this.RetrieveCurrentValue(oTuningConfigData, item.CurrentIndex, ref iCurrentValue);
                        }
                        else
                        {
                            this.RetrieveCurrentValueBySorting(oTuningConfigData, item.CurrentIndex, oTuningConfigData.IsSpecialIndexBase33MHZ, ref iCurrentValue);
                        }
						oSaveTunningConfigData = new SaveTunningConfigData();
						oSaveTunningConfigData.ApplicationId	= item.ApplicationId;
                        oSaveTunningConfigData.Type             = item.Type;
						// iCurrentValue is reused across iterations. The two range-order walks
						// reset it to 0 before searching, so an index past their last value saves
						// 0.
						oSaveTunningConfigData.CurrentValue		= iCurrentValue;
						oSaveTunningConfigData.IsEditable		= item.IsEditable;

						pSaveTunningConfigDatas.Add(oSaveTunningConfigData);

                        // Pass false to save the current selections without touching ActiveIndex.
                        if (bChangeActiveIndex)
                        {
						    item.ActiveIndex = item.CurrentIndex;
                        }
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

        /// <summary>
        /// Flat copy of each setting's stored CurrentValue with no index lookup. The output is
        /// cleared even when the source is empty.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
			if (pDestDatas.Count > 0)
			{
				pDestDatas.Clear();
			}
			
			if (pSrcDatas.Count == 0)
			{
				return;
			}

			foreach (TuningConfigData item in pSrcDatas)
			{
				pDestDatas.Add(new SaveTunningConfigData()
				{
					ApplicationId	= item.ApplicationId,
					Type            = item.Type,
					CurrentValue	= item.CurrentValue,
					IsEditable      = item.IsEditable
				});
			}
        }

        /// <summary>
        /// Same four-field flat copy, taken from profile records instead of settings.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<SaveTunningConfigData> pDestDatas)
        {
			if (pDestDatas.Count > 0)
			{
				pDestDatas.Clear();
			}
			
			if (pSrcDatas.Count == 0)
			{
				return;
			}

			foreach (OverclockProfileData item in pSrcDatas)
			{
				pDestDatas.Add(new SaveTunningConfigData()
				{
					ApplicationId	= item.ApplicationId,
					Type            = item.Type,
					CurrentValue	= item.CurrentValue,
					IsEditable      = item.IsEditable
				});
			}
        }

		/// <summary>
		/// Records built from settings get ApplicationId, CurrentValue and Type only; IsEditable is
		/// not set here.
		/// </summary>
		public void ToProfileData(ref List<TuningConfigData> pSrcDatas, ref List<OverclockProfileData> pDestDatas)
		{
			if (pDestDatas.Count > 0)
			{
				pDestDatas.Clear();
			}
			
			if (pSrcDatas.Count == 0)
			{
				return;
			}

			foreach (TuningConfigData item in pSrcDatas)
			{
				pDestDatas.Add(new OverclockProfileData()
				{
					ApplicationId	= item.ApplicationId,
					CurrentValue	= item.CurrentValue,
					Type			= item.Type
				});
			}
		}

		/// <summary>
		/// Unlike the settings overload, this one also carries IsEditable across.
		/// </summary>
		public void ToProfileData(ref List<SaveTunningConfigData> pSrcDatas, ref List<OverclockProfileData> pDestDatas)
		{
			if (pDestDatas.Count > 0)
			{
				pDestDatas.Clear();
			}
			
			if (pSrcDatas.Count == 0)
			{
				return;
			}

			foreach (SaveTunningConfigData item in pSrcDatas)
			{
				pDestDatas.Add(new OverclockProfileData()
				{
					ApplicationId	= item.ApplicationId,
					CurrentValue	= item.CurrentValue,
					Type			= item.Type,
                    IsEditable      = item.IsEditable
				});
			}
		}

		/// <summary>
		/// Defaults bUpdateCurrentValue to false, so profile values land in ActiveValue and
		/// CurrentValue stays as it was.
		/// </summary>
		public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas)
		{
			this.ToConfigData(ref pSrcDatas, ref pDestDatas, false);
		}

		/// <summary>
		/// Updates matching settings in place rather than building a list. For each profile record,
		/// the first setting with the same ApplicationId receives the value; records with no match
		/// are ignored. An empty list on either side does nothing. Cost is the product of the two
		/// lengths: 40 records against 40 settings is up to 1,600 comparisons.
		/// </summary>
		public void ToConfigData(ref List<OverclockProfileData> pSrcDatas, ref List<TuningConfigData> pDestDatas, bool bUpdateCurrentValue)
		{
			if (pSrcDatas.Count == 0)
			{
				return;
			}

			if (pDestDatas.Count == 0)
			{
				return;
			}

			foreach (OverclockProfileData srcItem in pSrcDatas)
			{
				foreach (TuningConfigData destItem in pDestDatas)
				{
					if (srcItem.ApplicationId == destItem.ApplicationId)
					{
						if (bUpdateCurrentValue)
						{
							destItem.CurrentValue = srcItem.CurrentValue;
						}
						else
						{
							destItem.ActiveValue = srcItem.CurrentValue;
						}
						// Stops at the first match, so a duplicated ApplicationId in pDestDatas
						// only ever updates its first occurrence.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Produces a setting's display strings scaled by sourceMultiple, expanding ranges the same
		/// way the general translation does but computing no indexes. A null setting, empty ranges
		/// or a null collection return without clearing; otherwise pNewParameters is cleared and
		/// refilled.
		/// </summary>
		public void ToParameters(ref TuningConfigData sourceConfigData, float sourceMultiple, ref ParameterStringCollection pNewParameters)
		{
            float			multiple;
			string			valueString;
			float			precision;
			float			valueSingle			= 0.0f;
			float			currentSingle		= 0.0f;
			float			maxwtSingle			= 0.0f;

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
			// A zero multiple would turn every string into 0, so it is treated as 1, meaning no
			// scaling.
			if (multiple == 0.0f)
			{
				multiple = 1.0f;
			}

			//Enumerate Sources
			foreach (TuningValueRange item in sourceConfigData.ValueRanges)
			{
				// Skips only ranges whose base and maximum are both zero; every other range goes
				// on to the fixed or stepped expansion.
				if (item.BaseValue != item.MaximumValue || item.BaseValue != 0)
				{
					// Precision divides raw units into display units, with 0 read as 1. For
					// example, base 1200 with precision 100 and multiple 2 gives 24, followed by a
					// space and Unit when one is set.
					precision = (float)(item.Precision == 0 ? 1 : item.Precision);

					//Fixed
					if (item.Increment == 0.0f || item.BaseValue == item.MaximumValue)
					{
						valueSingle		= 0.0f;
						// A zero base is shown as 0 without conversion.
						if (item.BaseValue > 0)
						{
							currentSingle	= EasyUnsignedValueConvert.ToSingle(item.BaseValue);
							valueSingle		= (currentSingle / precision);
							valueSingle		*= multiple;
						}

						if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
						{
							valueString = string.Format("{0} {1}", valueSingle, sourceConfigData.Unit);
						}
						else
						{
							valueString = valueSingle.ToString();
						}

						pNewParameters.Add(valueString);
					}
					else	//Not-Fixed
					{
						// Stepped range: values run in float from base to maximum inclusive. Base
						// 800, maximum 1000 and increment 100 give 800, 900 and 1000 before
						// division.
						currentSingle	= EasyUnsignedValueConvert.ToSingle(item.BaseValue);
						maxwtSingle		= EasyUnsignedValueConvert.ToSingle(item.MaximumValue);

						for (float current = currentSingle; current <= maxwtSingle; current += item.Increment)
						{
							valueSingle		= 0.0f;
							if (current != 0.0f)
							{
								currentSingle	= current;
								valueSingle		= (currentSingle / precision);
								valueSingle		*= multiple;
							}

							if (sourceConfigData.Unit != null && sourceConfigData.Unit.Length > 0)
							{
								valueString = string.Format("{0} {1}", valueSingle, sourceConfigData.Unit);
							}
							else
							{
								valueString = valueSingle.ToString();
							}

							pNewParameters.Add(valueString);
						}
					}
				}
			}
		}

        /// <summary>
        /// Pushes saved values back into both settings and controls, in place. The three lists are
        /// matched by position, not by ApplicationId, so they need the same length and order. Only
        /// the first elements' Type is compared as a check; a length or type mismatch throws
        /// ArgumentException. An empty list anywhere returns with no change.
        /// </summary>
        public void RenewControlConfigData(ref List<SaveTunningConfigData> pSrcDatas, ref List<TuningConfigData> pTunningConfigDatas, ref ControlConfigDataCollection pControlConfigDatas)
        {
			if (pSrcDatas.Count == 0 || pTunningConfigDatas.Count == 0 || pControlConfigDatas.Count == 0)
			{
				return;
			}

			if (pSrcDatas.Count != pTunningConfigDatas.Count)
			{
				throw new ArgumentException();
			}

			if (pSrcDatas.Count != pControlConfigDatas.Count)
			{
				throw new ArgumentException();
			}

			if (pSrcDatas[0].Type != pTunningConfigDatas[0].Type)
			{
				throw new ArgumentException();
			}

			if (pSrcDatas[0].Type != pControlConfigDatas[0].Type)
			{
				throw new ArgumentException();
			}

			int iIndex;
			for (iIndex = 0; iIndex < pSrcDatas.Count; iIndex++)
			{
				// CurrentValue and ActiveValue both take the saved value, so after renewal the two
				// are equal.
				if (pSrcDatas[iIndex].CurrentValue != pTunningConfigDatas[iIndex].CurrentValue || pSrcDatas[iIndex].CurrentValue != pTunningConfigDatas[iIndex].ActiveValue)
				{
					pTunningConfigDatas[iIndex].CurrentValue = pSrcDatas[iIndex].CurrentValue;
					pTunningConfigDatas[iIndex].ActiveValue = pSrcDatas[iIndex].CurrentValue;
				}
			}

			int tmpIndex	= 0;
			// Rebuilds the controls in a scratch collection from the updated settings. Only
			// CurrentIndex and ActiveIndex are then copied into the caller's controls, matched by
			// ApplicationId, so Parameters, titles and other fields of the existing controls stay
			// as they are.
			ControlConfigDataCollection controlDatas = new ControlConfigDataCollection();
			this.ToControlConfigData(ref pTunningConfigDatas, ref controlDatas);

			foreach (ControlConfigData item in pControlConfigDatas)
			{
				tmpIndex = FindData.IndexOf(item.ApplicationId, ref controlDatas);
				if (tmpIndex != -1)
				{
					ControlConfigData oControlConfigData = controlDatas[tmpIndex];
					if ( item.CurrentIndex != oControlConfigData.CurrentIndex || item.ActiveIndex != oControlConfigData.ActiveIndex )
					{
						item.CurrentIndex = oControlConfigData.CurrentIndex;
						item.ActiveIndex = oControlConfigData.ActiveIndex;
					}
				}
			}
        }

        /// <summary>
        /// Builds choice strings from SpecialString, a comma-separated list of '='-separated
        /// entries, keeping each entry's second field. "a=Low,b=High" gives Low and High, and an
        /// entry without '=' adds nothing. The indexes come from looking up raw values in
        /// ValueRanges rather than in the strings, so entry order has to follow range order for an
        /// index to name the right string.
        /// </summary>
        protected virtual void TranslateSpecialString2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
			int iMeeting		= 0;
			int iDefault		= 0;

			string[]				specialStrings	= null;
			string[]				parameters		= null;

			// destData and pDestData refer to the same control object, so writes through either
			// name land in the caller's control.
			ControlConfigData destData = pDestData;
			destData.Title					= pSrcData.Title;
			destData.Hint					= pSrcData.Hint;
			destData.ApplicationId			= pSrcData.ApplicationId;
			destData.ApplicationId4Relative	= pSrcData.ApplicationId4Relative;
			destData.Type					= pSrcData.Type;
			destData.IsEditable				= pSrcData.IsEditable;

			specialStrings	= pSrcData.SpecialString.Split(',');
			foreach (string item in specialStrings)
			{
				parameters = item.Split('=');
				if (Enumerable.Count<string>(parameters) >= 2)
				{
					pDestData.Parameters.Add(parameters[1]);
				}
			}

			List<TuningValueRange> valueRangeList = pSrcData.ValueRanges;
			iMeeting = FindValueRange.IndexOf(pSrcData.CurrentValue, ref valueRangeList);
			iDefault = FindValueRange.IndexOf(pSrcData.DefaultValue, ref valueRangeList);
			
			// A default not found in the ranges falls back to index 0. A current value not found
			// falls back to the default index, and Active starts equal to Current.
			pDestData.DefaultIndex			= (iDefault >= 0) ? iDefault : 0;
			pDestData.CurrentIndex			= (iMeeting >= 0) ? iMeeting : pDestData.DefaultIndex;
			pDestData.ActiveIndex			= pDestData.CurrentIndex;
        }

        /// <summary>
        /// Chooses one of four expansions. The special-index path is taken for OC_Frequency with
        /// IsSpecialIndexBase33MHZ; otherwise the formula path when IsUsingFormula is set;
        /// otherwise the DVID path when IsDVIDBaseValueExists; otherwise the general path. The
        /// first check wins, so a special-index frequency never reaches the formula path.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            if (pSrcData.Type == TuningConfigDataType.OC_Frequency && pSrcData.IsSpecialIndexBase33MHZ)
            {
                this.TranslateNumeric2ConfigData4SpecialIndex(ref pSrcData, ref pDestData);
            }
            else if (!pSrcData.IsUsingFormula)
            {
                if (pSrcData.IsDVIDBaseValueExists)
                {
                    this.TranslateNumeric2ConfigData4DVIDBaseValue(ref pSrcData, ref pDestData);
                }
                else
                {
                    this.TranslateNumeric2ConfigData4General(ref pSrcData, ref pDestData);
                }
            }
            else
            {
                this.TranslateNumeric2ConfigData4Formula(ref pSrcData, ref pDestData);
            }
        }

        /// <summary>
        /// Expands each range into display strings in range order, then finds Current, Default and
        /// Active by matching converted values against those strings. The three targets are
        /// converted once, using the precision of the first range that is not all zero.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData4General(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string			valueString			= string.Empty;
			float			parameterValue		= 0f;
			float			converter			= 0f;
			float			current				= 0f;
			float			maxWtValue			= 0f;
			float			allValue			= 0f;
			float			value				= 0f;
			float			converterValue		= 0f;
			bool			autoOptionSearched	= false;
			bool			defaultValueSearched= false;
			bool			activeValueSearched	= false;

			ControlConfigData destData = pDestData;

			destData.Title					= pSrcData.Title;
			destData.Hint					= pSrcData.Hint;
			destData.ApplicationId			= pSrcData.ApplicationId;
			destData.ApplicationId4Relative	= pSrcData.ApplicationId4Relative;
			destData.Type					= pSrcData.Type;
			destData.IsEditable				= pSrcData.IsEditable;

			autoOptionSearched			= false;
			defaultValueSearched		= false;
			activeValueSearched			= false;

			foreach(TuningValueRange item in pSrcData.ValueRanges)
			{
				if(item.BaseValue!=item.MaximumValue || item.BaseValue!=0)
				{
					converter	= (float)(item.Precision == 0 ? 1 : item.Precision);
					if(autoOptionSearched == false)
					{
						allValue = 0f;
						// A raw value of 0 stays 0 without conversion, the same as the 0 strings
						// the loops emit for zero steps.
						if(pSrcData.CurrentValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
							allValue = current / converter;
						}

						autoOptionSearched = true;
					}
					if(activeValueSearched == false)
					{
						converterValue = 0f;
						if(pSrcData.ActiveValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
							converterValue = current / converter;
						}

						activeValueSearched = true;
					}
					if(defaultValueSearched == false)
					{
						value = 0f;
						if(pSrcData.DefaultValue > 0)
						{
							// A default below the first range's base is raised to that base. For
							// example, default 500 with base 800 and precision 100 searches for 8,
							// the first choice.
							if ( pSrcData.DefaultValue < item.BaseValue)
							{
								current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
							}
							else
							{
								current = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
							}
							value = current / converter;
						}

						defaultValueSearched = true;
					}
					//Fixed
					if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
					{
						// Fixed range, with no increment or with base equal to maximum,
						// contributes exactly one string.
						parameterValue = 0f;
						if (item.BaseValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
							parameterValue = current / converter;
						}

						if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
						{
							valueString = string.Format("{0} {1}", parameterValue, pSrcData.Unit);
						}
						else
						{
							valueString = parameterValue.ToString();
						}

						destData.Parameters.Add(valueString);
					}
					else
					{
						// Stepped range: one string per increment from base through maximum
						// inclusive.
						current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
						maxWtValue = EasyUnsignedValueConvert.ToSingle(item.MaximumValue);

						for (float i = current; i <= maxWtValue; i += item.Increment)
						{
							parameterValue = 0f;
							if (i != 0f)
							{
								current = i;
								parameterValue = current / converter;
							}

							if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
							{
								valueString = string.Format("{0} {1}", parameterValue, pSrcData.Unit);
							}
							else
							{
								valueString = parameterValue.ToString();
							}

							destData.Parameters.Add(valueString);
						}
					}
				}
			}

			int indexOfCurrent = 0;
			int indexOfDefault = 0;
			int indexOfActive = 0;

			ParameterStringCollection parameters = destData.Parameters;
			// Lookups run only after every range is expanded, because an index is a position in
			// the whole Parameters list across all ranges.
			indexOfCurrent		= FindData.IndexOf(allValue, ref parameters);
			indexOfDefault		= FindData.IndexOf(value, ref parameters);
			indexOfActive		= FindData.IndexOf(converterValue, ref parameters);

			//Adjust current parameter value
			if (indexOfCurrent == -1)
			{
				// A current value with no matching string takes the default index, which may
				// itself be -1 and is handled below.
				indexOfCurrent = indexOfDefault;
			}

			//Adjust active parameter value
			if (indexOfActive == -1)
			{
				indexOfActive = indexOfDefault;
			}
			
			//Error, no default value exist 
			if (indexOfCurrent < 0 && indexOfDefault < 0)
			{
				// Current already fell back to the default above, so this is reached only when the
				// default value matches no string.
				throw new IndexOutOfRangeException();
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfCurrent < 0)
			{
				indexOfCurrent = indexOfDefault >= 0 ? indexOfDefault : 0;
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfActive < 0)
			{
				indexOfActive = indexOfDefault >= 0 ? indexOfDefault : 0;
			}

			//Zero processing
			indexOfCurrent = indexOfCurrent < 0 ? 0 : indexOfCurrent;
			// A missing default is clamped to 0 here, so a found current with an unknown default
			// still yields usable indexes.
			indexOfDefault = indexOfDefault < 0 ? 0 : indexOfDefault;
			indexOfActive = indexOfActive < 0 ? 0 : indexOfActive;

			destData.CurrentIndex	= indexOfCurrent;
			destData.DefaultIndex	= indexOfDefault;
			destData.ActiveIndex	= indexOfActive;
        }

        /// <summary>
        /// Variant for settings whose raw values carry an offset, so signed numbers fit in a uint;
        /// the displayed value is (raw - offset) / precision. It proceeds only when DefaultValue
        /// equals the offset exactly, that is, a default of 0. Otherwise it returns and leaves the
        /// control untouched.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData4DVIDBaseValue(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
			string			valueString		= string.Empty;
            // Offset subtracted from every raw value. A raw value equal to it displays as 0; with
            // precision 1, offset+5 displays as 5 and offset-5 as -5.
            uint            dvidBaseValue4UInt = 0x7fffffff;

			uint			dynamicTempValue        = 0;
			uint			dynamicConvertValue     = 0;
			float			value			        = 0f;
			float			converter		        = 0f;
			float			singleValue             = 0f;
			float			valueConvert	        = 0f;
			float			valueDefConvert	        = 0f;
			float			valueActiveConvert      = 0f;
			bool			autoOptionSearched      = false;
			bool			defaultValueSearched    = false;
			bool			activeValueSearched	    = false;

			ControlConfigData destData = pDestData;

			if (pSrcData.DefaultValue != dvidBaseValue4UInt)
			{
				return;
			}

			destData.Title					= pSrcData.Title;
			destData.Hint					= pSrcData.Hint;
			destData.ApplicationId			= pSrcData.ApplicationId;
			destData.ApplicationId4Relative	= pSrcData.ApplicationId4Relative;
			destData.Type					= pSrcData.Type;
			destData.IsEditable				= pSrcData.IsEditable;

			autoOptionSearched			= false;
			defaultValueSearched		= false;
			activeValueSearched			= false;

			foreach(TuningValueRange item in pSrcData.ValueRanges)
			{
				if(item.BaseValue != item.MaximumValue || item.BaseValue != 0)
				{
					converter	= (float)(item.Precision == 0 ? 1 : item.Precision);

					if(autoOptionSearched == false)
					{
						dynamicConvertValue = pSrcData.CurrentValue;
						// The uint subtraction wraps when the raw value is below the base, so the
						// result is read back as int to keep the sign before the cast to float.
						// The stepped branch below uses long arithmetic for the same purpose.
						dynamicTempValue = dynamicConvertValue - dvidBaseValue4UInt;
						singleValue = (float)(int)dynamicTempValue;
						valueConvert = singleValue / converter;
						
						autoOptionSearched = true;
					}
					if(activeValueSearched == false)
					{
						dynamicConvertValue = pSrcData.ActiveValue;
						dynamicTempValue = dynamicConvertValue - dvidBaseValue4UInt;
						singleValue = (float)(int)dynamicTempValue;
						valueActiveConvert = singleValue / converter;
						
						activeValueSearched = true;
					}
					if(defaultValueSearched == false)
					{
						dynamicConvertValue = pSrcData.DefaultValue;
						dynamicTempValue = dynamicConvertValue - dvidBaseValue4UInt;
						// DefaultValue equals the offset here, as checked on entry, so this
						// difference is always 0 and valueDefConvert is 0.
						singleValue = (float)dynamicTempValue;
						valueDefConvert = singleValue / converter;
						
						defaultValueSearched = true;
					}

					//Fixed
					if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
					{
						// Fixed range: the same subtraction and signed reinterpretation as above,
						// without the zero and Auto handling the stepped branch applies.
						dynamicConvertValue = item.BaseValue;
						dynamicTempValue = dynamicConvertValue - dvidBaseValue4UInt;

						singleValue = (float)(int)dynamicTempValue;
						value = singleValue / converter;

						if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
						{
							valueString = string.Format("{0} {1}", value, pSrcData.Unit);
						}
						else
						{
							valueString = value.ToString();
						}

						destData.Parameters.Add(valueString);
					}
					else
					{
						//Convert to signed arithmetic in order to utilize negative value since we use signed for INT on ASM,
                        //but unsigned for UINT on C#
                        int current = (int)((long)item.BaseValue - dvidBaseValue4UInt);
                        int maxValue = (int)((long)item.MaximumValue - dvidBaseValue4UInt);

						// Steps run on the signed offsets. Raw values from offset-10 to offset+10
						// with increment 5 give -10, -5, 0, 5 and 10.
						for (int i = current; i <= maxValue; i += (int)item.Increment)
						{
							value = 0f;
							if (i != 0)
							{
								singleValue = i;
								value = singleValue / converter;
							}

							// CombineString puts '+' before positive values when IsSignSymbol is
							// set. With IsAutoOption set, the 0 entry is then replaced by Auto.
							CombineString(value, pSrcData.Unit, pSrcData.IsSignSymbol, ref valueString);
							if (pSrcData.IsAutoOption && value == 0f)
							{
								valueString = TuningConfigDataConverter.STR_OPTION_AUTO;
							}

							destData.Parameters.Add(valueString);
						}
					}
				}
			}

			int indexOfCurrent = 0;
			int indexOfDefault = 0;
			int indexOfActive = 0;

			ParameterStringCollection parameters = destData.Parameters;
			// The flags passed are the same ones used when the strings were built.
			indexOfCurrent		= FindData.IndexOf(valueConvert, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
			indexOfDefault		= FindData.IndexOf(valueDefConvert, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
			indexOfActive		= FindData.IndexOf(valueActiveConvert, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);

			//Error, no default value exist 
			if (indexOfCurrent < 0 && indexOfDefault < 0)
			{
				// This path does not first move current to default, so the check sees the raw
				// lookup results.
				throw new IndexOutOfRangeException();
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfCurrent < 0)
			{
				// Reached when the current value is missing but the default was found; current
				// then takes the default index.
				indexOfCurrent = indexOfDefault >= 0 ? indexOfDefault : 0;
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfActive < 0)
			{
				indexOfActive = indexOfDefault >= 0 ? indexOfDefault : 0;
			}

			//Zero processing
			indexOfCurrent = indexOfCurrent < 0 ? 0 : indexOfCurrent;
			indexOfDefault = indexOfDefault < 0 ? 0 : indexOfDefault;
			indexOfActive = indexOfActive < 0 ? 0 : indexOfActive;

			destData.CurrentIndex	= indexOfCurrent;
			destData.DefaultIndex	= indexOfDefault;
			destData.ActiveIndex	= indexOfActive;
        }

        /// <summary>
        /// Formula form of the general expansion. Conversion by precision is the same, but stepped
        /// ranges stop before the maximum and use CombineString with the sign and Auto options. The
        /// default is searched as 0 for some ApplicationIds.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData4Formula(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
            string			valueString			= string.Empty;
			float			parameterValue		= 0f;
			float			maxWtValue			= 0f;
			bool			autoOptionSearched	= false;
			bool			defaultValueSearched= false;
			bool			activeValueSearched	= false;
			float			converter			= 0f;
			float			allValue			= 0f;
			float			current				= 0f;
			float			value				= 0f;
			float			valueConvert		= 0f;

			ControlConfigData destData = pDestData;
			destData.Title					= pSrcData.Title;
			destData.Hint					= pSrcData.Hint;
			destData.ApplicationId			= pSrcData.ApplicationId;
			destData.ApplicationId4Relative	= pSrcData.ApplicationId4Relative;
			destData.Type					= pSrcData.Type;
			destData.IsEditable				= pSrcData.IsEditable;

			autoOptionSearched			= false;
			defaultValueSearched		= false;
			activeValueSearched			= false;

			foreach(TuningValueRange item in pSrcData.ValueRanges)
			{
				if(item.BaseValue!=item.MaximumValue || item.BaseValue!=0)
				{
					converter	= (float)(item.Precision == 0 ? 1 : item.Precision);
					if(autoOptionSearched == false)
					{
						allValue = 0f;
						if(pSrcData.CurrentValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(pSrcData.CurrentValue);
							allValue = current / converter;
						}

						autoOptionSearched = true;
					}
					if(activeValueSearched == false)
					{
						valueConvert = 0f;
						if(pSrcData.ActiveValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(pSrcData.ActiveValue);
							valueConvert = current / converter;
						}

						activeValueSearched = true;
					}
					if(defaultValueSearched == false)
					{
						value = 0f;
						//4451-Add some processing for VB6SP's self-formula
						if ((pSrcData.ApplicationId < 0x1100) || (pSrcData.ApplicationId & 0x1101) != 0x1101)
						{
							// Reached only when ApplicationId is below 0x1100 or lacks a bit of
							// 0x1101. For example, 0x1100 passes the test, while 0x1101 fails it
							// and leaves the default at 0.
							if(pSrcData.DefaultValue > 0)
							{
								if ( pSrcData.DefaultValue < item.BaseValue)
								{
									current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
								}
								else
								{
									current = EasyUnsignedValueConvert.ToSingle(pSrcData.DefaultValue);
								}
								value = current / converter;
							}
						}

						defaultValueSearched = true;
					}
					//Fixed
					if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
					{
						parameterValue = 0f;
						if (item.BaseValue > 0)
						{
							current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
							parameterValue = current / converter;
						}

						if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
						{
							valueString = string.Format("{0} {1}", parameterValue, pSrcData.Unit);
						}
						else
						{
							valueString = parameterValue.ToString();
						}

						destData.Parameters.Add(valueString);
					}
					else
					{
						//3956. In DJ BIOS, it is possible the current value(BaseValue) is higher than max value(MaximumValue) 
						current = EasyUnsignedValueConvert.ToSingle(item.BaseValue);
						// Steps stop strictly below the maximum: base 0, maximum 100 and increment
						// 25 give 0, 25, 50 and 75. A base above the maximum gives no strings.
						maxWtValue = EasyUnsignedValueConvert.ToSingle(item.MaximumValue);

						for (float i = current; i < maxWtValue; i += item.Increment)
						{
							parameterValue = 0f;
							if (i != 0f)
							{
								current = i;
								parameterValue = current / converter;
							}

							CombineString(parameterValue, pSrcData.Unit, pSrcData.IsSignSymbol, ref valueString);
							if (pSrcData.IsAutoOption && parameterValue == 0f)
							{
								valueString = TuningConfigDataConverter.STR_OPTION_AUTO;
							}

							destData.Parameters.Add(valueString);
						}
					}
				}
			}

			int indexOfCurrent = 0;
			int indexOfDefault = 0;
			int indexOfActive = 0;

			ParameterStringCollection parameters = destData.Parameters;
			indexOfCurrent		= FindData.IndexOf(allValue, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
			indexOfDefault		= FindData.IndexOf(value, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);
			indexOfActive		= FindData.IndexOf(valueConvert, ref parameters, pSrcData.IsAutoOption, pSrcData.IsSignSymbol);

			//Error, no default value exist 
			if (indexOfCurrent < 0 && indexOfDefault < 0)
			{
				throw new IndexOutOfRangeException();
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfCurrent < 0)
			{
				indexOfCurrent = indexOfDefault >= 0 ? indexOfDefault : 0;
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (indexOfActive < 0)
			{
				indexOfActive = indexOfDefault >= 0 ? indexOfDefault : 0;
			}
			
			//Zero processing
			indexOfCurrent = indexOfCurrent < 0 ? 0 : indexOfCurrent;
			indexOfDefault = indexOfDefault < 0 ? 0 : indexOfDefault;
			indexOfActive = indexOfActive < 0 ? 0 : indexOfActive;

			destData.CurrentIndex	= indexOfCurrent;
			destData.DefaultIndex	= indexOfDefault;
			destData.ActiveIndex	= indexOfActive;
        }

        /// <summary>
        /// Expansion for OC_Frequency settings flagged IsSpecialIndexBase33MHZ. Raw values are
        /// converted with plain float casts and collected from all ranges. Stepped values are kept
        /// once, and everything is sorted ascending before becoming strings, so indexes follow
        /// numeric order, not range order. RetrieveCurrentValueBySorting walks sorted raw values to
        /// map an index back.
        /// </summary>
        protected virtual void TranslateNumeric2ConfigData4SpecialIndex(ref TuningConfigData pSrcData, ref ControlConfigData pDestData)
        {
			string			valueString			= string.Empty;
			float			converter			= 0f;
			float			allValue			= 0f;
			float			current				= 0f;
			float			offset				= 0f;
			float			value				= 0f;
			float			converterValue		= 0f;
			bool			autoOptionSearched	= false;
			bool			defaultValueSearched= false;
			bool			activeValueSearched = false;

			ControlConfigData destData = pDestData;
			List<float> sortedItems = new List<float>();

			destData.Title					= pSrcData.Title;
			destData.Hint					= pSrcData.Hint;
			destData.ApplicationId			= pSrcData.ApplicationId;
			destData.ApplicationId4Relative	= pSrcData.ApplicationId4Relative;
			destData.Type					= pSrcData.Type;
			destData.IsEditable				= pSrcData.IsEditable;

			autoOptionSearched			= false;
			defaultValueSearched		= false;
			activeValueSearched			= false;

			foreach (TuningValueRange item in pSrcData.ValueRanges)
			{
				if (item.BaseValue != item.MaximumValue || item.BaseValue != 0)
				{
					converter	= (float)(item.Precision == 0 ? 1 : item.Precision);

					if (autoOptionSearched == false)
					{
						allValue = 0f;
						if(pSrcData.CurrentValue > 0)
						{
							current = (float)pSrcData.CurrentValue;
							allValue = current / converter;
						}

						autoOptionSearched = true;
					}

					if (activeValueSearched == false)
					{
						converterValue = 0f;
						if (pSrcData.ActiveValue > 0)
						{
							current = (float)pSrcData.ActiveValue;
							converterValue = current / converter;
						}

						activeValueSearched = true;
					}

					if (defaultValueSearched == false)
					{
						value = 0f;
						if (pSrcData.DefaultValue > 0)
						{
							if (pSrcData.DefaultValue < item.BaseValue)
							{
								current = (float)item.BaseValue;
							}
							else
							{
								current = (float)pSrcData.DefaultValue;
							}
							value = current / converter;
						}

						defaultValueSearched = true;
					}

					//Fixed
					if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
					{
						offset = 0f;
						if (item.BaseValue > 0)
						{
							current = (float)item.BaseValue;
							offset = current / converter;
						}

						// Fixed values are added even if already present; only stepped values are
						// de-duplicated.
						sortedItems.Add(offset);
					}
					else
					{
						// Stepped ranges with a zero maximum add nothing.
						if (item.MaximumValue != 0)
						{
							for (uint i = item.BaseValue; i <= item.MaximumValue; i += item.Increment)
							{
								// Raw values ending in 2, 6 or 9 are moved up by one before
								// conversion. For example, with increment 10, base 32 gives 33,
								// then 43, 53 and so on, because the loop variable itself changes.
								if (i % 10 == 2 || i % 10 == 6 || i % 10 == 9)
								{
									i++;
								}
                                                                
								current = (float)i;
								offset = current / converter;

								// Keeps each converted value once, so overlapping ranges do not
								// create duplicate choices.
								if (!sortedItems.Contains(offset))
								{
									sortedItems.Add(offset);
								}
							}
						}
					}
				}
			}

			// The query is deferred and is evaluated by whichever loop below runs.
			var sortedResult = from item in sortedItems
							   orderby item
							   select item;

			if (pSrcData.Unit != null && pSrcData.Unit.Length > 0)
			{
				foreach (var valueSingle in sortedResult)
				{
					valueString = string.Format("{0} {1}", valueSingle, pSrcData.Unit);
					destData.Parameters.Add(valueString);
				}
			}
			else
			{
				foreach(var strValueSingle in sortedResult)
				{
					valueString = string.Format("{0}", strValueSingle);
					destData.Parameters.Add(valueString);
				}
			}

			int iIndexOfCurrent =0;
			int iIndexOfDefault =0;			
			int iIndexOfActive = 0;

			ParameterStringCollection parameters = destData.Parameters;
			iIndexOfCurrent	= FindData.IndexOf(allValue, ref parameters);
			iIndexOfDefault = FindData.IndexOf(value, ref parameters);
			iIndexOfActive	= FindData.IndexOf(converterValue, ref parameters);
			
			//Error, no default value exist 
			if (iIndexOfCurrent < 0 && iIndexOfDefault < 0)
			{
				throw new IndexOutOfRangeException();
			}

			//Zero processing-Try to find default value index only when index value for current not in min value.
			if (iIndexOfCurrent < 0)
			{
				iIndexOfCurrent = iIndexOfDefault >= 0 ? iIndexOfDefault : 0;
			}

			//Zero processing-Try to find default value index only when index value for active not in min value.
			if (iIndexOfActive < 0)
			{
				iIndexOfActive = iIndexOfDefault >= 0 ? iIndexOfDefault : 0;
			}
			
			//Zero processing
			iIndexOfCurrent = iIndexOfCurrent < 0 ? 0 : iIndexOfCurrent;
			iIndexOfDefault = iIndexOfDefault < 0 ? 0 : iIndexOfDefault;
			iIndexOfActive = iIndexOfActive < 0 ? 0 : iIndexOfActive;

			destData.CurrentIndex			= iIndexOfCurrent;
			destData.DefaultIndex			= iIndexOfDefault;
			destData.ActiveIndex			= iIndexOfActive;
        }

		/// <summary>
		/// Maps an index back to a raw value for settings other than OC_Frequency, choosing on
		/// IsDVIDBaseValueExists like the forward translation.
		/// </summary>
		private void RetrieveCurrentValue(TuningConfigData dataSource, int currentValueIndex, ref uint pCurrentValue)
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
		/// <summary>
		/// Counts through the ranges in order: one position per fixed range and one per step of a
		/// stepped range, until the count reaches currentValueIndex. That position's raw value is
		/// the result. Ranges [fixed 0] and [100..300 by 100] with index 2 give 200. An index past
		/// the end leaves 0.
		/// </summary>
		private void RetrieveCurrentValue4Common(TuningConfigData dataSource, int currentValueIndex, ref uint pCurrentValue)
        {
            int				iIndex			= 0;
			bool			bFound			= false;
            int				iBase			= 0;
            int				iMaximum		= 0;
            int				iIncrement		= 0;

			// Reset first so a caller reusing the variable never sees an earlier result.
			pCurrentValue	= 0;
			foreach (TuningValueRange item in dataSource.ValueRanges)
			{
				if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
				{
					if (iIndex != currentValueIndex)
					{
						iIndex++;
						continue;
					}

					pCurrentValue = item.BaseValue;
					bFound = true;
				}
				else
				{
					iBase		= EasyUnsignedValueConvert.ToInt32(item.BaseValue);
					iMaximum	= EasyUnsignedValueConvert.ToInt32(item.MaximumValue);
					iIncrement	= EasyUnsignedValueConvert.ToInt32(item.Increment);

					for (int i = iBase; i <= iMaximum; i += iIncrement)
					{
						//Process current Index
						if (iIndex != currentValueIndex)
						{
							iIndex++;
							continue;
						}
						else
						{
							pCurrentValue = (uint)i;
							bFound = true;
							break;
						}
					}
				}

				// A fixed-range match also arrives here; the break ends the walk over ranges once
				// a value is found.
				if(bFound)
				{
					break;
				}
			}
        }
		/// <summary>
		/// Same counting walk as the common version, but stepped ranges are walked on signed
		/// offsets from dvidBaseValue. The chosen step is shifted back by adding the offset, so -5
		/// becomes raw dvidBaseValue - 5. Fixed ranges return BaseValue as stored.
		/// </summary>
		private void RetrieveCurrentValue4DVIDBaseValue(TuningConfigData dataSource, int currentValueIndex, ref uint pCurrentValue)
        {
            int				iIndex			= 0;
			bool			bFound			= false;
            uint			dvidBaseValue	= 0x7fffffff;
            int				iBase			= 0;
            int				iMaximum		= 0;

			pCurrentValue	= 0;
			if (dataSource.ValueRanges.Count == 0)
			{
				return;
			}

            foreach (TuningValueRange item in dataSource.ValueRanges)
			{
				if (item.Increment == 0 || item.BaseValue == item.MaximumValue)
				{
					if (iIndex != currentValueIndex)
					{
						iIndex++;
						continue;
					}

					pCurrentValue = item.BaseValue;
					bFound = true;
				}
				else
				{
                    iBase       = (int)((long)item.BaseValue - dvidBaseValue);
                    iMaximum    = (int)((long)item.MaximumValue - dvidBaseValue);

					for (int i = iBase; i <= iMaximum; i += (int)item.Increment)
					{
						//Process current Index
						if (iIndex != currentValueIndex)
						{
							iIndex++;
							continue;
						}
						else
						{
							pCurrentValue = (uint)(i + dvidBaseValue);
							bFound = true;
							break;
						}
					}
				}

				if(bFound)
				{
					break;
				}
			}
        }
        
        /// <summary>
        /// Collects stepped raw values from every range with a non-zero maximum, applying the 2/6/9
        /// bump when bSpecialIndexBase33MHZ is set. Each value is kept once, sorted ascending, and
        /// the value at currentValueIndex is returned. currentValueIndex must be below the number
        /// of distinct values, or the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            int iIndex = 0;
			pCurrentValue = 0;

			if (dataSource.ValueRanges.Count == 0)
			{
				return;
			}

			List<uint> listValues = new List<uint>();

            foreach (TuningValueRange item in dataSource.ValueRanges)
            {
                if (item.MaximumValue != 0)
                {
                    for (uint i = item.BaseValue; i <= item.MaximumValue; i += item.Increment)
                    {
                        //For some boards the frequency cannot end with a 2
                        //or 6 or 9, so we need to add one if this is the case.
						if (bSpecialIndexBase33MHZ)
						{
							if (i % 10 == 2 || i % 10 == 6 || i % 10 == 9)
							{
								i++;
							}
						}

						// Values repeated by overlapping ranges are skipped, so each raw value
						// occupies one index.
						if (listValues.Count > 0)
						{
							iIndex = listValues.IndexOf(i);
							if (iIndex != -1)
							{
								continue;
							}
						}
						listValues.Add(i);
                    }
                }
            }

			// Ascending order makes an index mean the n-th smallest distinct raw value.
			listValues.Sort();
			pCurrentValue = listValues[currentValueIndex];
		}

		/// <summary>
		/// Formats a number with an optional unit and an optional '+' before positive values; zero
		/// and negatives come out as float formatting gives them in the current culture. With unit
		/// V and the sign flag, 1.5 becomes "+1.5 V", -1.5 becomes "-1.5 V" and 0 becomes "0 V".
		/// </summary>
		private void CombineString(float pSrcData, string unitString, bool bSignSymbol, ref string pDestData)
		{
			if ( unitString != null && unitString.Length > 0)
			{
				if ( bSignSymbol)
				{
					//Combine including '+' symbol
					if ( pSrcData > 0f )
					{
						pDestData = string.Format("+{0} {1}",pSrcData, unitString);
					}
					else //Combine for 0 and negative value
					{
						pDestData = string.Format("{0} {1}",pSrcData, unitString);
					}
				}
				else
				{
					//Combine without 'sign symbol'
					pDestData = string.Format("{0} {1}",pSrcData, unitString);
				}
			}
			else
			{
				//No more concatenate other word if unit not exist
				if ( bSignSymbol)
				{
					if ( pSrcData > 0 )
					{
						pDestData = string.Format("+{0}",pSrcData);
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
