/*
 * Finds where an item sits in the alert, control, option-string, sensor-reading and fan-config
 * collections by scanning them in order. Every overload that returns a position gives the
 * zero-based index of the first match, or -1 when the collection is empty or nothing matches. The
 * option-string overloads compare how a number appears as text. A list whose entries hold a space
 * is read as "value unit" and the value text must match exactly; any other list is matched by
 * leading number through IsWholeLeadingValue. The fan-config overload is different: it collects
 * every prefix match into a caller-supplied list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.HardwareMonitor.SystemAlert;
using Norrano.EnvironmentControl.LowPinCount;

namespace Norrano.EnvironmentControl.DataStructure
{
    public static class FindData
    {
        /// <summary>
        /// Text the auto-aware option search looks up in place of "0" when the auto option is on
        /// and the target is zero.
        /// </summary>
        const string STR_OPTION_AUTO = "Auto";

        /// <summary>
        /// Result for no match or an empty collection in every overload that returns a position;
        /// callers test for -1 directly.
        /// </summary>
        const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Title search over the stored alert configs using the string != operator, so case
        /// matters. The converter uses it to pair control entries with stored configs by title.
        /// </summary>
        public static int IndexOf(string targetTitle, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
        {
            int retVal = 0;
            bool bFound = false;

            if (pSystemAlertDataConfigs.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            // retVal counts each item skipped before the match, so on break it equals the match's
            // zero-based index; the other scans count the same way.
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

            // After a full pass without a match retVal equals Count, so it has to be replaced by
            // the not-found value.
            if (false == bFound)
            {
                retVal = VAL_DATANOTFOUND;
            }

            return retVal;
        }

        /// <summary>
        /// Same scan keyed on DeviceUUID; if ids repeat, the first config with that id wins.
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
        /// Same DeviceUUID scan over the Ex control collection.
        /// </summary>
        public static int IndexOf(ushort deviceUUID, ref ControlSystemAlertDataConfigCollectionEx pControlSystemAlertDataConfigs)
        {
            int retVal = 0;
            bool bFound = false;

            if (pControlSystemAlertDataConfigs.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (ControlSystemAlertDataConfigEx dataItem in pControlSystemAlertDataConfigs)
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
        /// Title scan over the Ex control collection, case-sensitive like the stored-config title
        /// search.
        /// </summary>
        public static int IndexOf(string deviceTitle, ref ControlSystemAlertDataConfigCollectionEx pControlSystemAlertDataConfigs)
        {
            int retVal = 0;
            bool bFound = false;

            if (pControlSystemAlertDataConfigs.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (ControlSystemAlertDataConfigEx dataItem in pControlSystemAlertDataConfigs)
            {
                if (dataItem.Title != deviceTitle)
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
        /// Finds the option string that shows targetValue as produced by float.ToString in the
        /// current culture. Only the first entry decides the mode: if it contains a space, every
        /// entry is read as "value unit"; otherwise entries are matched by leading number.
        /// </summary>
        public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray)
        {
            int nLoc = 0;
            int retVal = 0;
            bool bFound = false;
            
            if (pStringArray.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            // With units only the text before the first space is compared, so "2 V" matches a
            // target of 2 but "2.0 V" does not.
            if (true == IsContainUnitString(pStringArray[0]))
            {
                foreach (string item in pStringArray)
                {
                    if  (false == IsSameString(item, targetValue.ToString()))
                    {
                        retVal++;

                        continue;
                    }

                    bFound = true;

                    break;
                }
            }
            else
            {
                foreach (string item in pStringArray)
                {
                    // Without units this is a prefix test on the whole leading number, so a target
                    // of 6 matches "6%" but not "60". The first such entry wins, so entry order matters.
                    nLoc = item.IndexOf(targetValue.ToString());

                    if ((0 != nLoc) || (false == IsWholeLeadingValue(item, targetValue.ToString().Length)))
                    {
                        retVal++;

                        continue;
                    }

                    bFound = true;

                    break;
                }
            }

            if (false == bFound)
            {
                retVal = VAL_DATANOTFOUND;
            }

            return retVal;
        }

        /// <summary>
        /// Variant for option lists that can carry an "Auto" entry or signed values. With
        /// bAutoOption a target of 0 is looked up as "Auto", and with bSignSymbol a positive target
        /// such as 3 is looked up as "+3"; negative values keep their plain text.
        /// </summary>
        public static int IndexOf(float targetValue, ref ParameterStringCollection pStringArray,
            bool bAutoOption, bool bSignSymbol)
        {
            int nLoc = 0;
            int retVal = 0;
            bool bFound = false;
            string strTemp = string.Empty;
            string strTargetValue = string.Empty;

            if (pStringArray.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            if ((true == bAutoOption) && (0 == targetValue))
            {
                strTargetValue = STR_OPTION_AUTO;
            }
            else
            {
                strTargetValue = targetValue.ToString();

                if ((true == bSignSymbol) && (0 < targetValue))
                {
                    strTargetValue = string.Format("+{0}", targetValue);
                }
            }

            // The unit check reads the second entry when there are two or more, so a unitless
            // first entry such as "Auto" does not push the whole list into leading-number
            // matching.
            strTemp = (1 < pStringArray.Count) ? pStringArray[1] : pStringArray[0];

            if (true == IsContainUnitString(strTemp))
            {
                foreach (string item in pStringArray)
                {
                    if (false == IsSameString(item, strTargetValue))
                    {
                        retVal++;

                        continue;
                    }

                    bFound = true;

                    break;
                }
            }
            else
            {
                foreach (string item in pStringArray)
                {
                    // Example: "Auto" looked up in "Auto", "+1", "+2" is found at 0, and because
                    // nothing follows it IsWholeLeadingValue returns true.
                    nLoc = item.IndexOf(strTargetValue);

                    if ((0 != nLoc) || (false == IsWholeLeadingValue(item, strTargetValue.Length)))
                    {
                        retVal++;

                        continue;
                    }

                    bFound = true;

                    break;
                }
            }

            if (false == bFound)
            {
                retVal = VAL_DATANOTFOUND;
            }

            return retVal;
        }

        /// <summary>
        /// Title scan over the basic control collection. Unlike the stored-config search,
        /// string.Compare with ignoreCase true makes "CPU" and "cpu" equal.
        /// </summary>
        public static int IndexOf(string targetTitle, ref ControlSystemAlertDataConfigCollection pControlConfigDatas)
        {
            int retVal = 0;
            bool bFound = false;

            if (pControlConfigDatas.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (ControlSystemAlertDataConfig dataItem in pControlConfigDatas)
            {
                if (0 != string.Compare(dataItem.Title, targetTitle, true))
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
        /// Finds a monitored reading whose sensor type and device id both match. SensorTypes.None
        /// is rejected up front, so it never matches any entry.
        /// </summary>
        public static int IndexOf(SensorTypes targetType, int targetDeviceUUID,
            ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            int retVal = 0;
            bool bFound = false;

            if (SensorTypes.None == targetType)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            if (pHardwareMonitoredDatas.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (HardwareMonitoredData dataItem in pHardwareMonitoredDatas)
            {
                if (dataItem.Type != targetType)
                {
                    retVal++;

                    continue;
                }

                if (dataItem.DeviceUUID != targetDeviceUUID)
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
        /// Sensor type plus case-insensitive title lookup over the monitored readings, with the
        /// same early exits for None and for an empty collection.
        /// </summary>
        public static int IndexOf(SensorTypes targetType, string targetTitle,
            ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            int retVal = 0;
            bool bFound = false;

            if (SensorTypes.None == targetType)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            if (pHardwareMonitoredDatas.Count == 0)
            {
                retVal = VAL_DATANOTFOUND;

                return retVal;
            }

            foreach (HardwareMonitoredData dataItem in pHardwareMonitoredDatas)
            {
                if (dataItem.Type != targetType)
                {
                    retVal++;

                    continue;
                }

                if (0 != string.Compare(dataItem.Title, targetTitle, true))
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
        /// Fills pDataLocations, in list order, with the index of every fan config whose Title
        /// starts with keyword. An empty keyword or an empty config list returns at once without
        /// clearing pDataLocations, so its earlier contents stay.
        /// </summary>
        public static void IndexOf(string keyword,
            ref List<SmartFanConfig> pSmartFanConfigs, ref List<int> pDataLocations)
        {
            if (keyword.Length == 0)
            {
                return;
            }

            if (pSmartFanConfigs.Count == 0)
            {
                return;
            }

            if (pDataLocations.Count > 0)
            {
                pDataLocations.Clear();
            }

            for (int iLocation = 0; iLocation < pSmartFanConfigs.Count; iLocation++)
            {
                SmartFanConfig dataItem = pSmartFanConfigs[iLocation];

                // Null slots are skipped but still use up an index, so the reported positions stay
                // valid for pSmartFanConfigs.
                if (dataItem == null)
                {
                    continue;
                }

                if (0 != dataItem.Title.IndexOf(keyword))
                {
                    continue;
                }

                pDataLocations.Add(iLocation);
            }

            return;
        }

        /// <summary>
        /// True when the text contains at least one space, because Split(' ') then yields two or
        /// more pieces: "5 V" is true, while "5" and "" are false.
        /// </summary>
        static bool IsContainUnitString(string textString)
        {
            bool bRetVal = false;
            string[] strArray = null;

            if (textString.Length == 0)
            {
                return bRetVal;
            }

            strArray = textString.Split(' ');

            bRetVal = (1 < strArray.Count()) ? true : false;

            return bRetVal;
        }

        /// <summary>
        /// Compares only the part of strA before its first space with strB, using string.Compare's
        /// culture-sensitive, case-sensitive rules, so "12 %" equals "12". An empty string on
        /// either side gives false.
        /// </summary>
        static bool IsSameString(string strA, string strB)
        {
            bool bRetVal = false;
            string[] strArray = null;

            if (strA.Length == 0)
            {
                return bRetVal;
            }

            if (strB.Length == 0)
            {
                return bRetVal;
            }

            strArray = strA.Split(' ');

            if (strArray.Count() == 0)
            {
                return bRetVal;
            }

            bRetVal = (0 == string.Compare(strArray[0], strB)) ? true : false;

            return bRetVal;
        }

        /// <summary>
        /// True when the first nLength characters of item form a whole number, that is, the next
        /// character neither continues the digits nor starts a decimal part.
        /// </summary>
        static bool IsWholeLeadingValue(string item, int nLength)
        {
            // An item no longer than the prefix has nothing after it that could extend the number,
            // so "6" counts as whole for a target of 6.
            if (item.Length <= nLength)
            {
                return true;
            }

            // Example with a "." separator: for target 1, "1.5" fails because the rest ".5" starts
            // with the separator, while "1%" and "1 x" pass.
            string strRest = item.Substring(nLength);

            return (false == char.IsDigit(strRest[0]))
                && (false == strRest.StartsWith(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
        }
    }
}
