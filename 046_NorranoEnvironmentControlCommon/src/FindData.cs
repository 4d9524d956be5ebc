/*
 * Linear lookups that return the position of the first matching item, or -1 (VAL_DATANOTFOUND)
 * when the list is empty or nothing matches. Alert configs are matched by exact title or device
 * UUID, and monitored sensor data by sensor type plus either device UUID or case-insensitive
 * title. Display strings in a ParameterStringCollection are matched against a float value rendered
 * as text: IsContainUnitString chooses between comparing the text before the first space
 * (IsSameString) and a prefix match checked by IsWholeLeadingValue. One overload instead fills a
 * caller-supplied list with the indices of every config whose title begins with a keyword.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// 搜尋資料類別。
    /// </summary>
	public static class FindData
	{
        /// <summary>
        /// 常用字串。
        /// </summary>
		const string STR_OPTION_AUTO = "Auto";
	
        /// <summary>
        /// 找不到資料時的索引值。
        /// </summary>
		const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Titles are compared with !=, an ordinal case-sensitive match, and with duplicate titles
        /// the first one's index is returned.
        /// </summary>
        public static int IndexOf(string targetTitle, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
        {
            // retVal counts the items skipped so far, so at the break it equals the index of the
            // match.
            int retVal = 0;
            bool bFound = false;

            if (pSystemAlertDataConfigs.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (SystemAlertDataConfig dataItem in pSystemAlertDataConfigs)
            {
                if (dataItem.Title != targetTitle)
                {
                    retVal++;

                    continue;
                }

                bFound = true;

                break;
            }

            // Without a break retVal has reached Count, which is not a valid index, so it is
            // replaced by -1.
            if (false == bFound)
            {
                retVal = VAL_DATANOTFOUND;
            }

            return retVal;
        }

        /// <summary>
        /// Same scan as the title overload, keyed on DeviceUUID; the first item carrying that UUID
        /// wins.
        /// </summary>
        public static int IndexOf(ushort deviceUUID, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
        {
            int retVal = 0;
            bool bFound = false;

            if (pSystemAlertDataConfigs.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (SystemAlertDataConfig dataItem in pSystemAlertDataConfigs)
            {
                if (dataItem.DeviceUUID != deviceUUID)
                {
                    retVal++;

                    continue;
                }

                bFound = true;

                break;
            }

            if (false == bFound)
            {
                retVal = VAL_DATANOTFOUND;
            }

            return retVal;
        }
		
        /// <summary>
        /// 尋找指定配置字串集合內，與目標值相同的字串。
        /// </summary>
        /// <param name="targetValue">目標值，搜尋的目標條件。</param>
        /// <param name="pStringArray">搜尋該參數字串配置容器內，與 targetValue 相同的字串。</param>
        /// <returns>回傳 targetValue 值對應的索引值。索引值 -1 代表沒有找到與 targetValue 值對應的資料。</returns>
		public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray)
		{
			int indexCount = 0;
			
			bool isSuccess = false;
			
			if (pStringArray.Count == 0)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			// Only the first string decides the mode for the whole list: a space in it means every
			// entry is treated as value-plus-unit text such as "40 %".
			if (IsContainUnitString(pStringArray[0]) == true)
			{
				foreach (string textString in pStringArray)
				{
					// targetValue.ToString() uses the current culture, so with a comma decimal
					// separator 1.5 becomes "1,5" and only a string written that way matches.
					// Example: list {"30 %", "40 %"} and target 40 compares "30" and then "40"
					// against "40", and returns 1.
					if (IsSameString(textString, targetValue.ToString()) == false)
					{
						indexCount++;
					}
					else
					{
						isSuccess = true;
						
						break;
					}
				}
			}
			else
			{
				// A decimal target follows the same rule: target 1 against "1.5" is rejected
				// because what follows starts with the current decimal separator, while target 1.5
				// matches "1.5".
				foreach (string textString in pStringArray)
				{
					// This is a prefix match on the whole leading number: a target of 1 matches
					// "1%" but not "10".
					if (textString.IndexOf(targetValue.ToString(), StringComparison.InvariantCulture) != 0 || !IsWholeLeadingValue(textString, targetValue.ToString().Length))
					{
						indexCount++;
					}
					else
					{
						isSuccess = true;
						
						break;
					}
				}
			}

			if (isSuccess == false)
			{
				indexCount = VAL_DATANOTFOUND;
			}
			
			return indexCount;
		}
		
        /// <summary>
        /// 尋找指定配置字串集合內，與目標值相同的字串。
        /// </summary>
        /// <param name="targetValue">目標值</param>
        /// <param name="pStringArray">搜尋該參數字串配置容器內，與 targetValue 相同的字串。</param>
        /// <param name="bAutoOption">指定搜尋的目標值是否為 Auto。</param>
        /// <param name="bSignSymbol">指定是否需要輸出 Sign。</param>
        /// <returns>回傳 targetValue 值對應的索引值。索引值 -1 代表沒有找到與 targetValue 值對應的資料。</returns>
		public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray, bool bAutoOption, bool bSignSymbol)
		{
			int indexCount = 0;
			
			bool isSuccess = false;
			
			string targetString = string.Empty;
			
			if (pStringArray.Count == 0)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			// With bAutoOption a value of 0 is searched as the literal "Auto" instead of "0", so 0
			// can only match an Auto entry.
			if ((bAutoOption == true) && (targetValue == 0))
			{
				targetString = STR_OPTION_AUTO;
			}
			else
			{
				targetString = targetValue.ToString();
				
				// Only positive values gain a sign: 5 with bSignSymbol becomes "+5", while 0 stays
				// "0" and -3 keeps the "-" that ToString already gives.
				if ((bSignSymbol == true) && (targetValue > 0))
				{
					targetString = string.Format("+{0}", targetValue);
				}
			}

			// The mode is taken from the second string whenever there are two or more, so a first
			// entry without a space, such as "Auto", does not switch a list of "value unit"
			// entries into prefix matching.
			if (IsContainUnitString(pStringArray.Count > 1 ? pStringArray[1] : pStringArray[0]) == true)
			{
				foreach (string textString in pStringArray)
				{
					if (IsSameString(textString, targetString) == false)
					{
						indexCount++;
					}
					else
					{
						isSuccess = true;
						
						break;
					}
				}
			}
			else
			{
				foreach (string textString in pStringArray)
				{
					// Prefix rule as in the overload above, applied to the composed target: "+5"
					// matches "+5%" but not "+50".
					if (textString.IndexOf(targetString, StringComparison.InvariantCulture) != 0 || !IsWholeLeadingValue(textString, targetString.Length))
					{
						indexCount++;
					}
					else
					{
						isSuccess = true;
						
						break;
					}
				}
			}

			if (isSuccess == false)
			{
				indexCount = VAL_DATANOTFOUND;
			}

			return indexCount;
		}
		
        /// <summary>
        /// 依據傳入硬體監視型別與裝置識別碼搜尋該 HardwareMonitoredDataCollection 中對應的索引值。
        /// </summary>
        /// <param name="targetType">搜尋之迭代資料裝置。</param>
        /// <param name="targetDeviceUUID">搜尋之迭代資料裝置。 請參閱 GetDeviceUUIDByIndex(int, out int)。</param>
        /// <param name="pHardwareMonitoredDatas">依據傳入參數 targetType 搜尋和該裝置參數 targetDeviceUUID 匹配所對應的索引值。</param>
        /// <returns>回傳該 HardwareMonitoredDataCollection 中對應的索引值。索引值 -1 代表沒有找到索引值。</returns>
		public static int IndexOf(SensorTypes targetType, int targetDeviceUUID, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
		{
			int indexCount = 0;
			
			bool isSuccess = false;
			
			// SensorTypes.None is rejected before the scan, so items typed None can never be found
			// through this method.
			if (targetType == SensorTypes.None)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			if (pHardwareMonitoredDatas.Count == 0)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			foreach (HardwareMonitoredData HMDData in pHardwareMonitoredDatas)
			{
				// Both type and UUID must match, and items of other types still count toward the
				// returned index, which is therefore a position in the whole collection.
				if (HMDData.Type != targetType)
				{
					indexCount++;
					
					continue;
				}
				
				if (HMDData.DeviceUUID != targetDeviceUUID)
				{
					indexCount++;
					
					continue;
				}
				
				isSuccess = true;
				
				break;
			}
			
			if (isSuccess == false)
			{
				indexCount = VAL_DATANOTFOUND;
			}
			
			return indexCount;
		}
		
        /// <summary>
        /// 依據傳入硬體監視型別與裝置識別碼搜尋該 HardwareMonitoredDataCollection 中對應的索引值。
        /// </summary>
        /// <param name="targetType">搜尋之迭代資料裝置。</param>
        /// <param name="targetTitle">搜尋之迭代資料裝置標題。</param>
        /// <param name="pHardwareMonitoredDatas">依據傳入參數 targetType 搜尋和該裝置參數 targetTitle 匹配所對應的索引值。</param>
        /// <returns>回傳該 HardwareMonitoredDataCollection 中對應的索引值。索引值 -1 代表沒有找到索引值。</returns>
		public static int IndexOf(SensorTypes targetType, string targetTitle, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
		{
			int indexCount = 0;
			
			bool isSuccess = false;
			
			if (targetType == SensorTypes.None)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			if (pHardwareMonitoredDatas.Count == 0)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			foreach (HardwareMonitoredData HMDData in pHardwareMonitoredDatas)
			{
				if (HMDData.Type != targetType)
				{
					indexCount++;
					
					continue;
				}
				
				// Titles are compared case-insensitively with the invariant culture, so "cpu"
				// finds an item titled "CPU" of the requested type.
				if (string.Compare(HMDData.Title, targetTitle, true, CultureInfo.InvariantCulture) != 0)
				{
					indexCount++;
					
					continue;
				}
				
				isSuccess = true;
				
				break;
			}
			
			if (isSuccess == false)
			{
				indexCount = VAL_DATANOTFOUND;
			}
			
			return indexCount;
		}

        /// <summary>
        /// 依據傳入硬體監視型別與裝置識別碼搜尋該 HardwareMonitoredDataCollection 中對應的索引值。
        /// </summary>
        /// <param name="targetType">搜尋之迭代資料裝置。</param>
        /// <param name="targetDeviceUUID">搜尋之迭代資料裝置。 請參閱 GetDeviceUUIDByIndex(int, out int)。</param>
        /// <param name="sourceHardwareMonitoredDatas">依據傳入參數 targetType 搜尋和該裝置參數 targetDeviceUUID 匹配所對應的索引值。</param>
        /// <returns>回傳該 HardwareMonitoredDataCollection 中對應的索引值。索引值 -1 代表沒有找到索引值。</returns>
		public static int IndexOf(SensorTypes targetType, int targetDeviceUUID, List<HardwareMonitoredData> sourceHardwareMonitoredDatas)
		{
			// Same search as the ref overload, run over a plain List and returning a position in
			// that list.
			int indexCount = 0;
			
			bool isSuccess = false;
			
			if (targetType == SensorTypes.None)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			if (sourceHardwareMonitoredDatas.Count == 0)
			{
				indexCount = VAL_DATANOTFOUND;
				
				return indexCount;
			}
			
			foreach (HardwareMonitoredData HMDData in sourceHardwareMonitoredDatas)
			{
				if (HMDData.Type != targetType)
				{
					indexCount++;
					
					continue;
				}
				
				if (HMDData.DeviceUUID != targetDeviceUUID)
				{
					indexCount++;
					
					continue;
				}
				
				isSuccess = true;
				
				break;
			}
			
			if (isSuccess == false)
			{
				indexCount = VAL_DATANOTFOUND;
			}
			
			return indexCount;
		}
		
        /// <summary>
        /// 依據傳入硬體監視型別搜尋該 HardwareMonitoredDataCollection 中是否存在該列舉值。
        /// </summary>
        /// <param name="targetType">搜尋之迭代資料裝置。</param>
        /// <param name="sourceHardwareMonitoredDatas">依據傳入參數 targetType 搜尋該 HardwareMonitoredDataCollection 中是否存在該列舉值。</param>
        /// <returns>回傳 true 則是該存在列舉值。</returns>
		public static bool IsAnyExist(SensorTypes targetType, List<HardwareMonitoredData> sourceHardwareMonitoredDatas)
		{
			bool isExist = false;
		
			// An empty list or SensorTypes.None both give false; otherwise the scan stops at the
			// first item of the requested type.
			if (sourceHardwareMonitoredDatas.Count == 0)
			{
			    return isExist;
			}
			
			if (targetType == SensorTypes.None)
			{
			    return isExist;
			}
			
			foreach (HardwareMonitoredData HMDData in sourceHardwareMonitoredDatas)
			{
				if (HMDData.Type == targetType)
				{
					isExist = true;
					
					break;
				}			
			}
			
			return isExist;
		}
		
        /// <summary>
        /// 依據關鍵字搜尋智能控風索引。
        /// </summary>
        /// <param name="keyword">搜尋資料比對值。</param>
        /// <param name="pSmartFanConfigs">智能控風配置集合。</param>
        /// <param name="pDataLocations">輸出配置資料索引值。</param>
		public static void IndexOf(string keyword, ref List<SmartFanConfig> pSmartFanConfigs, ref List<int> pDataLocations)
		{
			// These early returns happen before pDataLocations is cleared, so an empty keyword or
			// an empty config list leaves whatever the caller already had in it.
			if (keyword.Length == 0) return;
			
			if (pSmartFanConfigs.Count == 0) return;

			// On every other path the output is cleared first, so it holds only this call's
			// matches, in ascending index order.
			if (pDataLocations.Count > 0) pDataLocations.Clear();

			for (int i = 0; i < pSmartFanConfigs.Count; i++)
			{
				SmartFanConfig current = pSmartFanConfigs[i];

				// Null entries are skipped but still occupy their positions, so the stored indices
				// stay valid for pSmartFanConfigs.
				if (current == null) continue;

				// A match means the title starts with the keyword, case-sensitively: keyword "CPU"
				// matches "CPU Fan" and "CPU" but not "cpu fan" or "SYS CPU".
				if (current.Title.IndexOf(keyword, StringComparison.InvariantCulture) == 0)
				{
					pDataLocations.Add(i);
				}
			}
		}
		
        /// <summary>
        /// 檢查字串是否存在單位。
        /// </summary>
        /// <param name="textString">指定的字串。</param>
        /// <returns>回傳指定的字樣是否包含單位</returns>
		static bool IsContainUnitString(string textString)
		{
			bool isContainUnit = false;
			
			if (textString.Length == 0) return isContainUnit;
			
			// Any space counts, including a trailing one: "30 " splits into two pieces and is
			// reported as containing a unit, while "30%" is not.
			isContainUnit = (textString.Split(new char[] { ' ' }).Count() > 1);

			return isContainUnit;
		}
	
        /// <summary>
        /// 檢查兩個字串是否相同。
        /// </summary>
        /// <param name="strA">指定的字串 A</param>
        /// <param name="strB">指定的字串 B</param>
        /// <returns>回傳兩個字串是否相同</returns>
		static bool IsSameString(string strA, string strB)
		{
			bool isSame = false;
			
			if (strA.Length == 0) return isSame;
			
			if (strB.Length == 0) return isSame;

			// Only the text before the first space of strA is compared, against the whole of strB:
			// "40 %" matches "40", but "40" does not match "40 %".
			string[] currentSplit = strA.Split(new char[] { ' ' });

			if (currentSplit.Count() == 0) return isSame;
			
			// The comparison is case-sensitive with the invariant culture, so "auto" and "Auto"
			// differ.
			isSame = (string.Compare(currentSplit[0], strB, false, CultureInfo.InvariantCulture) == 0);
			
			return isSame;
		}	

		/// <summary>
		/// True when the first nLength characters of text form a whole number, that is, the next
		/// character neither continues the digits nor starts a decimal part.
		/// </summary>
		static bool IsWholeLeadingValue(string text, int nLength)
		{
			// When text is no longer than the matched prefix, nothing follows it, so the prefix is
			// the whole value.
			if (text.Length <= nLength) return true;

			string rest = text.Substring(nLength);

			// The decimal separator comes from the current culture, the same one
			// targetValue.ToString() used to build the prefix, so "1.5" with a prefix length of 1
			// is rejected under a "." separator.
			return !char.IsDigit(rest[0]) && !rest.StartsWith(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		}
	}
}
