using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.DataStructure
{
    /// <summary>
    /// Index lookups over the data lists. Every overload returns -1 for an empty list or no match.
    /// When ids or registers repeat, the first match wins.
    /// </summary>
    public static class FindData
    {
        private const string STR_OPTION_AUTO = "Auto";
        private const int VAL_DATANOTFOUND = -1;


        /// <summary>
        /// Find data, via ApplicationId, return index of DataStructure.
        /// </summary>
        /// <param name="applicationId">Application Id, get from hardware driver or Data structure.</param>
        /// <param name="pTuningConfigDatas">The reference of data structure, "TuningConfigData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified Application Id.</returns>
        public static int IndexOf(int applicationId, ref List<TuningConfigData> pTuningConfigDatas)
        {
            int result = 0;
            bool bFind = false;

            // Only Count 0 is handled here. A null list throws NullReferenceException on Count.
            if (pTuningConfigDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            // result counts the entries skipped, so at the break it equals the position of the
            // match.
            foreach (TuningConfigData cd in pTuningConfigDatas)
            {
                if (cd.ApplicationId != applicationId)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Find data, via ApplicationId, return index of DataStructure.
        /// </summary>
        /// <param name="applicationId">Application Id, get from hardware driver or Data structure.</param>
        /// <param name="pSaveTunningConfigDatas">The reference of data structure, "SaveTunningConfigData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified Application Id.</returns>
        public static int IndexOf(int applicationId, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            int result = 0;
            bool bFind = false;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (SaveTunningConfigData cd in pSaveTunningConfigDatas)
            {
                if (cd.ApplicationId != applicationId)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Find data, via ApplicationId, return index of DataStructure.
        /// </summary>
        /// <param name="applicationId">Application Id, get from hardware driver or Data structure.</param>
        /// <param name="pOverclockProfileDatas">The reference of data structure, "OverclockProfileData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified Application Id.</returns>
        public static int IndexOf(int applicationId, ref List<OverclockProfileData> pOverclockProfileDatas)
        {
            int result = 0;
            bool bFind = false;

            if (pOverclockProfileDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (OverclockProfileData cd in pOverclockProfileDatas)
            {
                if (cd.ApplicationId != applicationId)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Find data, via memory register, return index of DataStructure.
        /// </summary>
        /// <param name="targetRegister">The memory register you want to find.</param>
        /// <param name="pMemoryTimingConfigDatas">The reference of data structure, "MemoryTimingConfigData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified register.</returns>
        public static int IndexOf(MemoryRegister targetRegister, ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            int result = 0;
            bool bFind = false;

            if (pMemoryTimingConfigDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (MemoryTimingConfigData cd in pMemoryTimingConfigDatas)
            {
                if (cd.Register != targetRegister)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Find data, via targetValue, return index.
        /// </summary>
        /// <param name="targetValue">The value you want to find.</param>
        /// <param name="pStringArray">The value reference of srings.</param>
        /// <returns>The index of value. -1 if can't find the targetValue.</returns>
        public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray)
        {
            int iRangeCount = 0;
            int iRangeResult = 0;
            bool bFind = false;
            float fTargetValue = 0.0f;
            float fTempValue = 0.0f;

            // Returning here keeps the empty collection from reaching pStringArray[0] below.
            if (pStringArray.Count == 0)
            {
                iRangeResult = VAL_DATANOTFOUND;
                return iRangeResult;
            }

            // Only the first entry decides the format. If it holds a space ("800 MHz"), entries
            // are compared by the text before their first space; otherwise by prefix.
            if (IsContainUnitString(pStringArray[0]))
            {

                foreach (string s in pStringArray)
                {
                    if (!IsSameString(s, targetValue.ToString()))
                    {
                        iRangeResult++;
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
                foreach (string s in pStringArray)
                {
                    // An entry matches when it starts with the target as a whole number ("6%" for
                    // 6, not "60"), so the earliest such entry is returned.
                    iRangeCount = s.IndexOf(targetValue.ToString());
                    if (iRangeCount != 0 || !IsWholeLeadingValue(s, targetValue.ToString().Length))
                    {
                        iRangeResult++;
                    }
                    else
                    {
                        bFind = true;
                        break;
                    }
                }
            }



            if (bFind)
            {
                return iRangeResult;
            }
            else
            {
                // No text match: retry numerically. Convert.ToSingle(string) uses the current
                // culture, and any entry that does not parse, such as one with a unit, ends the
                // search with -1.
                try
                {
                    fTargetValue = 0f;
                    fTempValue = 0f;
                    // Reset because the text pass left the counter at the list count.
                    iRangeResult = 0;
                    fTargetValue = Convert.ToSingle(targetValue);

                    foreach (string s in pStringArray)
                    {
                        fTempValue = Convert.ToSingle(s);
                        // Both sides are rounded with Math.Round, which rounds halves to even: 7.6
                        // matches "8", and 2.5 matches "2" but not "3".
                        if (Math.Round(fTargetValue) != Math.Round(fTempValue))
                        {
                            iRangeResult++;
                        }
                        else
                        {
                            bFind = true;
                            break;
                        }
                    }

                    if (!bFind)
                    {
                        iRangeResult = VAL_DATANOTFOUND;
                    }
                }
                catch
                {
                    iRangeResult = VAL_DATANOTFOUND;
                }


                return iRangeResult;
            }
        }

        /// <summary>
        /// Find data, via targetValue, return index.
        /// </summary>
        /// <param name="targetValue">The value you want to find.</param>
        /// <param name="pStringArray">The value reference of srings.</param>
        /// <param name="bAutoOption">Should the first element is a option "Auto".</param>
        /// <param name="bSignSymbol">Should the first element of srings add sign symbol.</param>
        /// <returns>The index of value. -1 if can't find the targetValue.</returns>
        public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray, bool bAutoOption, bool bSignSymbol)
        {
            int iRangeCount = 0;
            int iRangeResult = 0;
            bool bFind = false;
            string strTempString = string.Empty;
            string strTargetString = string.Empty;

            if (pStringArray.Count == 0)
            {
                iRangeResult = VAL_DATANOTFOUND;
                return iRangeResult;
            }

            // With bAutoOption, 0 is searched as the "Auto" entry rather than as a number.
            if (bAutoOption && targetValue == 0)
            {
                strTargetString = STR_OPTION_AUTO;
            }
            else
            {
                strTargetString = targetValue.ToString();
                // With bSignSymbol, positive values are searched with a leading '+', e.g. 5 as
                // "+5". 0 and negatives keep their plain text.
                if (bSignSymbol && targetValue > 0)
                {
                    strTargetString = string.Format("+{0}", targetValue);
                }
            }

            // The format is read from the second entry when there is one, because the first may be
            // the "Auto" option, which has no unit.
            strTempString = (pStringArray.Count > 1 ) ? pStringArray[1] : pStringArray[0];

            if (IsContainUnitString(strTempString))
            {

                foreach (string s in pStringArray)
                {
                    if (!IsSameString(s, strTargetString))
                    {
                        iRangeResult++;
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
                foreach (string s in pStringArray)
                {
                    iRangeCount = s.IndexOf(strTargetString);
                    if (iRangeCount != 0 || !IsWholeLeadingValue(s, strTargetString.Length))
                    {
                        iRangeResult++;
                    }
                    else
                    {
                        bFind = true;
                        break;
                    }
                }
            }
            // This overload has no numeric fallback, so no text match gives -1.
            if (!bFind)
            {
                iRangeResult = VAL_DATANOTFOUND;
            }

            return iRangeResult;
        }

        /// <summary>
        /// Find data, via ApplicationId, return index of DataStructure.
        /// </summary>
        /// <param name="applicationId">Application Id, get from hardware driver or Data structure.</param>
        /// <param name="pControlConfigDatas">The reference of data structure, "ControlConfigData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified Application Id.</returns>
        public static int IndexOf(int applicationId, ref ControlConfigDataCollection pControlConfigDatas)
        {
            int result = 0;
            bool bFind = false;

            if (pControlConfigDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (ControlConfigData cd in pControlConfigDatas)
            {
                if (cd.ApplicationId != applicationId)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Find data, via memory register, return index of DataStructure.
        /// </summary>
        /// <param name="targetRegister">The memory register you want to find.</param>
        /// <param name="pControlConfigDatas">The reference of data structure, "ControlMemoryTimingConfigData".</param>
        /// <returns>Index of data strucuture array. -1 if can't find the specified register.</returns>
        public static int IndexOf(MemoryRegister targetRegister, ref ControlMemoryTimingConfigDataCollection pControlConfigDatas)
        {
            int result = 0;
            bool bFind = false;

            if (pControlConfigDatas.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (ControlMemoryTimingConfigData cd in pControlConfigDatas)
            {
                if (cd.Register != targetRegister)
                {
                    result++;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;

        }

        /// <summary>
        /// Check whether the string added with unit text.
        /// </summary>
        /// <param name="textString">The value you want to check.</param>
        /// <returns>Contain unit text, return true; else, return false;</returns>
        private static bool IsContainUnitString(string textString)
        {
            // True when the text holds a space anywhere: "800 MHz" counts, and so does "800 " with
            // only a trailing space.
            if (textString.Length == 0)
            {
                return false;
            }

            string[] split = textString.Split(' ');
            if (split.Count() > 1)
                return true;

            return false;
        }

        /// <summary>
        /// Compares only the text before the first space of strA with strB, culture-sensitive and
        /// case-sensitive: "800 MHz" matches "800" but not "800.0". An empty string on either side
        /// never matches.
        /// </summary>
        private static bool IsSameString(string strA, string strB)
        {
            if (strA.Length == 0)
            {
                return false;
            }

            if (strB.Length == 0)
            {
                return false;
            }

            string[] strTemp = strA.Split(' ');
            if (strTemp.Count() == 0)
            {
                return false;
            }

            if (string.Compare(strTemp[0], strB) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// True when the first nLength characters of s form a whole number, that is, the next
        /// character neither continues the digits nor starts a decimal part.
        /// </summary>
        private static bool IsWholeLeadingValue(string s, int nLength)
        {
            if (s.Length <= nLength)
                return true;

            string strRest = s.Substring(nLength);

            return !char.IsDigit(strRest[0]) && !strRest.StartsWith(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        }

    }
}
