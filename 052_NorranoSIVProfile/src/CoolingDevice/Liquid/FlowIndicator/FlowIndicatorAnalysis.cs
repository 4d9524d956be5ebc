/*
 * Decides whether a liquid-cooling flow indicator is present from a list of fan speed samples
 * taken at different PWM percentages. The parameterless IsExist loads the limits and growth rate
 * through FlowIndicatorPreferences from the registry, while the other overload takes them
 * directly, and both end in the static IsDeviceExist. A device is reported only when the samples
 * are not all at zero speed, the highest-PWM sample stays below the upper limit, and
 * FanSpeedDataParser judges the samples not controllable.
 */
using System.Linq;

namespace Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator
{
    public class FlowIndicatorAnalysis
    {
        /// <summary>
        /// If the preferences subkey is missing, both limits come back as 0; with an upper limit of
        /// 0, any sample reading 0 RPM or more fails the upper-limit check, so the result is false.
        /// </summary>
        public bool IsExist(System.Collections.Generic.List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData> testFanSpeedDatas)
        {
            bool isExist = false;

            int fanSpeedLowerLimitValue = 0;
            int fanSpeedUpperLimitValue = 0;
            double requirePercentageOfGrowthRate = 0.2;
            
            Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences.FlowIndicatorPreferences flowIndicatorPreferences = new Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences.FlowIndicatorPreferences();

            flowIndicatorPreferences.ReadFanSpeedLimitValue(out fanSpeedLowerLimitValue, out fanSpeedUpperLimitValue);
            flowIndicatorPreferences.ReadFanControlRequirePercentageOfGrowthRate(out requirePercentageOfGrowthRate);

            isExist = IsDeviceExist(testFanSpeedDatas,
                fanSpeedLowerLimitValue, 
                fanSpeedUpperLimitValue,
                requirePercentageOfGrowthRate);

            return isExist;
        }

        public bool IsExist(System.Collections.Generic.List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData> testFanSpeedDatas,
            double fanSpeedLowerLimitValue,
            double fanSpeedUpperLimitValue,
            double requirePercentageOfGrowthRate)
        {
            bool isExist = false;

            isExist = IsDeviceExist(testFanSpeedDatas,
                fanSpeedLowerLimitValue,
                fanSpeedUpperLimitValue,
                requirePercentageOfGrowthRate);

            return isExist;
        }

        /// <summary>
        /// The list must not be null, since Count is read without a check. Example with upper limit
        /// 400: if the highest-PWM sample reads 300 RPM and the parser finds the speeds not
        /// controllable at the given growth rate, the result is true, while a reading of 450
        /// returns false at once.
        /// </summary>
        public static bool IsDeviceExist(System.Collections.Generic.List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData> testFanSpeedDatas,
            double fanSpeedLowerLimitValue, 
            double fanSpeedUpperLimitValue,
            double requirePercentageOfGrowthRate)
        {
            bool isExist = false;

            System.Collections.Generic.List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData> sortTestFanSpeedDatas = null;

            if (testFanSpeedDatas.Count == 0)
            {
                return isExist;
            }

            // Sorting by PWM descending puts the highest-PWM sample first for the upper-limit
            // check; samples with equal PWM keep their input order.
            sortTestFanSpeedDatas = testFanSpeedDatas.OrderByDescending(o => o.PwmPercetage).ToList();

            if (Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedDataParser.IsZeroSpeed(sortTestFanSpeedDatas))
            {
                 return isExist;
            }

            if (sortTestFanSpeedDatas[0].RPM >= fanSpeedUpperLimitValue)
            {
                return isExist;
            }

            isExist = !Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedDataParser.IsControllable(sortTestFanSpeedDatas, requirePercentageOfGrowthRate);

            return isExist;
        }

        /// <summary>
        /// Returns true only when every sample's RPM lies above the lower limit and at or below the
        /// upper one; an empty list, a zero limit, or equal or inverted limits return false.
        /// Example with 100 and 400: RPMs 150 and 400 pass, while 100 or 401 makes it false.
        /// </summary>
        private static bool CheckValueLowerThanStandardValue(System.Collections.Generic.List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData> testFanSpeedDatas,
            double fanSpeedLowerLimitValue, 
            double fanSpeedUpperLimitValue)
        {
            bool isExist = false;

            if (testFanSpeedDatas.Count == 0)
            {
                return isExist;
            }

            if (fanSpeedLowerLimitValue == 0)
            {
                return isExist;
            }

            if (fanSpeedUpperLimitValue == 0)
            {
                return isExist;
            }

            if (fanSpeedLowerLimitValue == fanSpeedUpperLimitValue)
            {
                return isExist;
            }

            if(fanSpeedLowerLimitValue > fanSpeedUpperLimitValue)
            {
                return isExist;
            }

            isExist = true;
            foreach (Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedData item in testFanSpeedDatas)
            {
                if(!(item.RPM > fanSpeedLowerLimitValue) || !(item.RPM <= fanSpeedUpperLimitValue))
                {
                    isExist = false;
                    break;
                }
            }

            return isExist;
        }
    }
}
