/*
 * Linear lookups that return the zero-based position of the first matching item in a list, or -1
 * when nothing matches. Most overloads match one key field such as ApplicationId or Register. The
 * float overloads match a number against option strings by its text form, and one of them falls
 * back to a rounded numeric match. The relative pair works together: IndexOf4RelativeByPrimaryKey
 * gathers the positions of items whose ApplicationId4Relative equals an id, and
 * GetApplicationId4RelativeByPrimaryKey turns those positions into ApplicationIds. Lists passed by
 * ref are never reassigned; output lists are cleared and filled.
 */
namespace Norrano.VeldeNo.Common
{
	using System.Collections.Generic;
	using System;
	using System.Linq;

	using Norrano.VeldeNo.Common.Overclock.Memory;

	public static class FindData
	{
		/// <summary>
		/// Option text searched for when auto is allowed and the target is 0.
		/// </summary>
		const string STR_OPTION_AUTO = "Auto";

		/// <summary>
		/// Returned for an empty list or no match.
		/// </summary>
		const int VAL_DATANOTFOUND = -1;

		/// <summary>
		/// The counter grows once per skipped item, so at the break it equals the match's position.
		/// For example, ids 5, 7, 9 searched for 9 give 2.
		/// </summary>
		public static int IndexOf(int applicationId, ref List<TuningConfigData> pTuningConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			if (pTuningConfigDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pTuningConfigDatas)
				{
					if (itemData.ApplicationId != applicationId)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				// After a full scan the counter equals Count and is not a valid position, so it is
				// replaced with -1.
				if ( !bFind )
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		public static int IndexOf(int applicationId, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			if (pSaveTunningConfigDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pSaveTunningConfigDatas)
				{
					if (itemData.ApplicationId != applicationId)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if ( !bFind )
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		public static int IndexOf(int applicationId, ref System.Collections.Generic.List<OverclockProfileData> pOverclockProfileDatas)
		{
			int nResult = 0;

			if (pOverclockProfileDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				bool bFind = false;
				foreach (OverclockProfileData itemData in pOverclockProfileDatas)
				{
					if (itemData.ApplicationId != applicationId)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if (!bFind)
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		/// <summary>
		/// Matches Register only, so the first item with that register wins whatever its Channel.
		/// </summary>
		public static int IndexOf(Overclock.Memory.MemoryTimingParameters targetRegister, ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			if (pMemoryTimingConfigDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pMemoryTimingConfigDatas)
				{
					if (itemData.Register != targetRegister)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if (!bFind)
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		/// <summary>
		/// Both Channel and Register must match. Each mismatch branch counts the item once, so the
		/// position stays exact.
		/// </summary>
		public static int IndexOf(Overclock.Memory.MemoryChannel targetChannel, Overclock.Memory.MemoryTimingParameters targetRegister, ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			if (pMemoryTimingConfigDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pMemoryTimingConfigDatas)
				{
					if (targetChannel != itemData.Channel)
					{
						nResult++;
					}
					else if (itemData.Register != targetRegister)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if (!bFind)
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray)
		{
			var nResult = 0;
			var bFind = false;

			if ( pStringArray.Count == 0 )
			{
				nResult = VAL_DATANOTFOUND;

				return nResult;
			}

			// The format is decided by the first string alone. If it holds a space, every string
			// is treated as a value followed by a unit, and its first word must equal
			// targetValue.ToString() exactly; for example, "1.2 V" matches 1.2.
			if ( IsContainUnitString(pStringArray[0]))
			{
				foreach (var strValue in pStringArray)
				{
					if (!IsSameString(strValue, targetValue.ToString()))
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}
			}
			else
			{
				// Otherwise a string must start with the target text and the number must end
				// there; for example, target 12 matches "12" but not "120" or "12.5".
				foreach (var strValue in pStringArray)
				{
					if ( strValue.IndexOf(targetValue.ToString(), System.StringComparison.InvariantCultureIgnoreCase) != 0 || !IsWholeLeadingValue(strValue, targetValue.ToString().Length) )
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}
			}
			
			// find first
			if (bFind)
			{
				return nResult;
			}

			// find second
			try
			{
				float fltValue = 0.0f;
				float fltCurValue = 0.0f;

				// The first pass left the counter at Count, so it restarts for the second pass.
				nResult = 0;
				// Second pass: each string is parsed as a float in the current culture and
				// compared after rounding. Target 1.6 against "1.2", "2.1" rounds to 2 against 1
				// and 2, giving 1. A string that fails to parse before a match is found makes the
				// whole result -1 through the catch.
				fltValue = System.Convert.ToSingle(targetValue);

				foreach (var strValue in pStringArray)
				{
					fltCurValue = System.Convert.ToSingle(strValue);

					if (System.Math.Round(fltValue) != System.Math.Round(fltCurValue))
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if (!bFind)
				{
					nResult = VAL_DATANOTFOUND;
				}
			}
			catch
			{
				nResult = VAL_DATANOTFOUND;
			}

			return nResult;
		}

		public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray, bool bAutoOption, bool bSignSymbol)
		{
			var nResult = 0;
			var bFind = false;
			var strCompareValue = string.Empty;
			var strTargetValue = string.Empty;

			//////////////////////////////////////////////////////////////////////////	
			//	<<< Voltage >>>
			//	Auto
			//	+0.001 (PH 400)
			//	-0.001 (PH 400)
			//	NOTE:
			//	1. Value need be with signy symbol
			//////////////////////////////////////////////////////////////////////////

			if ( pStringArray.Count == 0 )
			{
				nResult = VAL_DATANOTFOUND;

				return nResult;
			}
			
			// Target text is "Auto" for 0 when bAutoOption is set. Otherwise bSignSymbol prefixes
			// positive values with "+", so 0.005 becomes "+0.005"; negatives keep their own "-"
			// and a plain 0 stays "0".
			if (bAutoOption && (targetValue == 0 ) )
			{
			  strTargetValue = STR_OPTION_AUTO;		  
			}
			else
			{
				strTargetValue = targetValue.ToString();

				if (bSignSymbol)
				{
					if (targetValue > 0  )
					{
						strTargetValue = string.Format("+{0}", targetValue);
					}
				}
			}
			
			// The second string decides the format when there is one, so a leading one-word entry
			// such as Auto does not set it. Unlike the overload above, there is no numeric
			// fallback.
			if (IsContainUnitString(pStringArray.Count > 1 ? pStringArray[1] : pStringArray[0]))
			{
				foreach (var strValue in pStringArray)
				{					
					if (!IsSameString(strValue, strTargetValue))
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}
			}
			else
			{

				foreach (var strValue in pStringArray)
				{					
					if ( strValue.IndexOf(strTargetValue, System.StringComparison.InvariantCultureIgnoreCase) != 0 || !IsWholeLeadingValue(strValue, strTargetValue.Length) )
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}
			}

			if (!bFind)
			{
				nResult = VAL_DATANOTFOUND;
			}

			return nResult;
		}

		/// <summary>
		/// True when splitting on a single space gives more than one piece: "1.2 V" gives 2 pieces,
		/// while "Auto" gives 1. An empty string gives false; null throws.
		/// </summary>
		private static bool IsContainUnitString(string textString)
		{
			var bResult = false;

			if (textString.Length == 0)
				return bResult;
			
			var nCountA = textString.Split(' ').Count();
			
			bResult = (nCountA > 1 ) ? true : false;

			return bResult;
		}

		/// <summary>
		/// Compares only the first space-separated word of strA, case-sensitively, with all of
		/// strB, so "1.2 V" and "1.2" are the same.
		/// </summary>
		private static bool IsSameString(string strA, string strB)
		{
			var bResult = false;

			if (strA.Length == 0)
				return bResult;
			
			if (strB.Length == 0)
				return bResult;
			
			var arrStrings = strA.Split(' ');

			if (arrStrings.Count() == 0)
				return bResult;
            
			bResult = (string.Compare(arrStrings[0], strB) == 0 ) ? true : false;

			return bResult;
		}

		/// <summary>
		/// True when the first nLength characters of strValue form a whole number, that is, the
		/// next character neither continues the digits nor starts a decimal part.
		/// </summary>
		private static bool IsWholeLeadingValue(string strValue, int nLength)
		{
			// Nothing follows the prefix, so it is a whole value.
			if (strValue.Length <= nLength)
				return true;

			var strRest = strValue.Substring(nLength);

			// With "." as the separator, "1.2" checked at length 1 leaves ".2" and gives false.
			// Using the current culture keeps this in step with float.ToString.
			return !char.IsDigit(strRest[0]) && !strRest.StartsWith(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		}

		/// <summary>
		/// Ids of zero or below return -1 at once, so the ControlConfigData default of -1 never
		/// matches an item.
		/// </summary>
		public static int IndexOf(int applicationId, ref ControlConfigDataCollection pControlConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			nResult = VAL_DATANOTFOUND;
			bFind = false;

			if (applicationId <= 0)
			{
				return nResult;
			}

			if (pControlConfigDatas.Count == 0)
			{
				return nResult;
			}

			nResult = 0;
			foreach (var itemData in pControlConfigDatas)
			{
				if (itemData.ApplicationId != applicationId)
				{
					nResult++;
				}
				else
				{
					bFind = true;
					break;
				}
			}

			if (!bFind)
			{
				nResult = VAL_DATANOTFOUND;
			}

			return nResult;
		}

		/// <summary>
		/// Same register-only match, over the control collection of memory timings.
		/// </summary>
		public static int IndexOf(Overclock.Memory.MemoryTimingParameters targetRegister, ref Overclock.Memory.ControlMemoryTimingConfigDataCollection pControlConfigDatas)
		{
			var nResult = 0;
			var bFind = false;

			if (pControlConfigDatas.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pControlConfigDatas)
				{
					if (itemData.Register != targetRegister)
					{
						nResult++;
					}
					else
					{
						bFind = true;
						break;
					}
				}

				if (!bFind)
				{
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}

		/// <summary>
		/// Collects every matching position, not just the first. The output is cleared before the
		/// early returns, so no stale entries remain. For example, relative ids 3, 0, 3 searched
		/// for 3 give positions 0 and 2 and return true.
		/// </summary>
		public static bool IndexOf4RelativeByPrimaryKey(int sourceApplicationId, ControlConfigDataCollection sourceControlConfigDatas, ref List<int> destinationApplicationIdIndexTable)
		{
			var nResult = VAL_DATANOTFOUND;
			var bResult = false;

			// A null output list returns false and nothing is touched.
			if (destinationApplicationIdIndexTable == null)
			{
				return bResult;
			}

			if (destinationApplicationIdIndexTable.Count > 0)
			{
				destinationApplicationIdIndexTable.Clear();
			}
			
			// Only 0 is rejected here; negative ids are still searched.
			if (sourceApplicationId == 0)
			{
				return bResult;
			}

			if (sourceControlConfigDatas.Count == 0)
			{
				return bResult;
			}
			
			nResult = 0;
			foreach (var itemData in sourceControlConfigDatas)
			{

				if (itemData.ApplicationId4Relative != sourceApplicationId)
				{
					nResult++;
				}
				else
				{
					destinationApplicationIdIndexTable.Add(nResult);

					// The counter also advances on a match, so later positions stay correct.
					nResult++;
				}
			}

			bResult = (destinationApplicationIdIndexTable.Count > 0) ? true : false;

			return bResult;
		}

		/// <summary>
		/// Clears the output, gets positions from IndexOf4RelativeByPrimaryKey, then reads
		/// ApplicationId at each position. For example, items (10, rel 3), (11, rel 0) and (12, rel
		/// 3) with source 3 yield 10 and 12.
		/// </summary>
		public static bool GetApplicationId4RelativeByPrimaryKey(int sourceApplicationId, ControlConfigDataCollection sourceControlConfigDatas, ref List<int> destinationApplicationIDs)
		{
			var bResult = false;
			var destinationApplicationIdIndexTable = new List<int>();
			var nIndex = 0;
			
			if (destinationApplicationIDs == null)
			{
				return bResult;
			}

			if (destinationApplicationIDs.Count > 0)
			{
				destinationApplicationIDs.Clear();
			}

			if (sourceApplicationId == 0)
			{
				return bResult;
			}

			if (sourceControlConfigDatas.Count == 0)
			{
				return bResult;
			}

			// find relative app id table
			destinationApplicationIdIndexTable = new List<int>();
			bResult = FindData.IndexOf4RelativeByPrimaryKey(sourceApplicationId, sourceControlConfigDatas, ref destinationApplicationIdIndexTable);

			if ( !bResult)
			{
				return bResult;
			}

			if ( destinationApplicationIdIndexTable.Count == 0)
			{
				return bResult;
			}
			
			// use the index table to get the real application ids
			for ( var i = 0; i < destinationApplicationIdIndexTable.Count; i++ )
			{
				// get list index
				nIndex = destinationApplicationIdIndexTable[i];
				
				// check same application id
				if (sourceControlConfigDatas[nIndex] != null )
				{
					if ( (sourceControlConfigDatas[nIndex].ApplicationId4Relative != 0 )
						 && (sourceControlConfigDatas[nIndex].ApplicationId4Relative == sourceApplicationId) )
					{
						destinationApplicationIDs.Add(sourceControlConfigDatas[nIndex].ApplicationId);
					}
				}
			}
			
			bResult = (destinationApplicationIDs.Count > 0) ? true : false;

			return bResult;
		}
		
	}
}
