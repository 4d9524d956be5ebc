/*
 * Decides whether a flow indicator fault is reported from a list of fan speed samples taken during
 * a test. Both public IsExist overloads end in IsDeviceExist. The first reads the lower limit, the
 * upper limit and the required growth rate from FlowIndicatorPreferences; the second takes them as
 * arguments. IsDeviceExist sorts the samples by PWM percentage and returns false for empty,
 * zero-speed or already-fast input. Otherwise it passes the decision to
 * FanSpeedDataParser.IsControllable. A private helper checks that every sample's RPM lies between
 * the limits.
 */
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.FlowIndicator
{
    /// <summary>
    /// Flow Indicator 的具體判斷
    /// </summary>
    public class FlowIndicatorAnalysis
    {
        /// <summary>
        /// 當風扇轉速（RPM）百分比增長，但Flow指示孔中無流動時， 則表示 Flow 指示孔可能出現故障
        /// </summary>
        /// <param name="testFanSpeedDatas">測試過程檔數據清單</param>
        /// <returns></returns>
        public bool IsExist(List<FanSpeedData> testFanSpeedDatas)
        {
            bool modularIsExist = false;
            int fanSpeedLowerLimitValue = 0;
            int fanSpeedUpperLimitValue = 0;
            double requirePercentageOfGrowthRate = 0d;

            var preferences = new FlowIndicatorPreferences();
            // The preferences return integer limits, which widen to double when passed to
            // IsDeviceExist, so both overloads behave the same for whole-number limits.
            preferences.ReadFanSpeedLimitValue(out fanSpeedLowerLimitValue, out fanSpeedUpperLimitValue);
            preferences.ReadFanControlRequirePercentageOfGrowthRate(out requirePercentageOfGrowthRate);

            modularIsExist = IsDeviceExist(testFanSpeedDatas, fanSpeedLowerLimitValue, fanSpeedUpperLimitValue, requirePercentageOfGrowthRate);

            return modularIsExist;
        }

        /// <summary>
        /// 當風扇轉速（RPM）百分比增長，但Flow指示孔中無流動時， 則表示 Flow 指示孔可能出現故障
        /// </summary>
        /// <param name="testFanSpeedDatas">測試過程檔數據清單</param>
        /// <param name="requirePercentageOfGrowthRate">風扇轉速百分比增長</param>
        /// <returns></returns>
        public bool IsExist(List<FanSpeedData> testFanSpeedDatas, double fanSpeedLowerLimitValue, double fanSpeedUpperLimitValue, double requirePercentageOfGrowthRate)
        {
            bool modelIsExist = false;


            modelIsExist = IsDeviceExist(testFanSpeedDatas, fanSpeedLowerLimitValue, fanSpeedUpperLimitValue, requirePercentageOfGrowthRate);

            return modelIsExist;
        }


        #region Private Method

        /// <summary>
        /// 檢驗 Flow 指標孔是否存在
        /// </summary>
        /// <param name="testFanSpeedDatas"></param>
        /// <param name="requirePercentageOfGrowthRate"></param>
        /// <returns></returns>
        public static bool IsDeviceExist(List<FanSpeedData> testFanSpeedDatas, double fanSpeedLowerLimitValue, double fanSpeedUpperLimitValue, double requirePercentageOfGrowthRate)
        {
            bool exist = false;

            List<FanSpeedData> fanSpeedDatas = null;

            // Returning false for an empty list before sorting means the list always has a first
            // element when it is indexed below.
            if (testFanSpeedDatas.Count == 0)
            {
                return exist;
            }

            // ToList builds a new list, so the caller's order is not changed. After the descending
            // sort, index 0 holds the sample with the highest PWM percentage, and equal
            // percentages keep their input order because OrderByDescending is stable.
            fanSpeedDatas = testFanSpeedDatas.OrderByDescending(o => o.PwmPercetage).ToList();

            if (FanSpeedDataParser.IsZeroSpeed(fanSpeedDatas))// 找不到最大數據，則無法判斷 
            {
                return exist;
            }

            // If the fan already reaches the upper limit at its highest-PWM sample, no fault is
            // reported; the lower limit is not used in this path. Example: with an upper limit of
            // 2000, a top sample of 2100 RPM gives false, while 1900 RPM goes on to the
            // controllability test.
            if (fanSpeedDatas[0].RPM >= fanSpeedUpperLimitValue)
            {
                return exist;
            }

            // A fault is reported only when the parser finds that the sorted samples are not
            // controllable at the required growth rate.
            exist = !FanSpeedDataParser.IsControllable(fanSpeedDatas, requirePercentageOfGrowthRate);

            return exist;
        }


        /// <summary>
        /// 0-100% PWM 的風扇轉速小於或等於 FlowIndicatorCheck.ini 的 FanSpeedLimitValue 的 Upper
        /// </summary>
        /// <param name="testFanSpeedDatas"></param>
        /// <param name="fanSpeedLowerLimitValue"></param>
        /// <param name="fanSpeedUpperLimitValue"></param>
        /// <returns></returns>
        private static bool CheckValueLowerThanStandardValue(List<FanSpeedData> testFanSpeedDatas, double fanSpeedLowerLimitValue, double fanSpeedUpperLimitValue)
        {
            bool passed = false;

            if (testFanSpeedDatas.Count == 0)
            {
                return passed;
            }

            // Zero, equal or inverted limits all give false, so the loop below runs only on an
            // interval where lower is less than upper.
            if (fanSpeedLowerLimitValue == 0)
            {
                return passed;
            }

            if (fanSpeedUpperLimitValue == 0)
            {
                return passed;
            }

            if (fanSpeedLowerLimitValue == fanSpeedUpperLimitValue)
            {
                return passed;
            }

            if (fanSpeedLowerLimitValue > fanSpeedUpperLimitValue)
            {
                return passed;
            }

            // 0-100% PWM 的風扇轉速小於或等於 FlowIndicatorCheck.ini 的 FanSpeedLimitValue 的 Upper
            passed = true;

            foreach (var fs in testFanSpeedDatas)
            {
                // Each RPM must lie in the half-open interval (lower, upper]. With lower 300 and
                // upper 2000, 300 RPM fails and 2000 RPM passes, and the first sample that fails
                // ends the loop.
                if ((fs.RPM <= fanSpeedLowerLimitValue) || (fs.RPM > fanSpeedUpperLimitValue))
                {
                    passed = false;

                    break;
                }

            }

            return passed;
        }
        #endregion
    }


}
