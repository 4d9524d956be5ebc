using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Preferences;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class FanSpeedDataParser
    {
        /// <summary>
        /// Fallback duty-cycle percentage used as the lower search bound whenever the curve gives
        /// no usable answer.
        /// </summary>
        private const int VAL_DUTYPOWER_DEFAULT_START2 = 30;
        /// <summary>
        /// Find the minimum duty cycle from curve_speed
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <param name="pMinimumDutyCycle">the pointer for the result of minimum duty cycle</param>
        public static void FindMinimumDutyCycle(
            FanSpeedDataCollection fanSpeedDatas,
            out int pMinimumDutyCycle)
        {
            // Same as the overload below with the 255 replacement turned off, so a curve whose
            // usable range starts at 100% yields 255 here.
            FindMinimumDutyCycle(
                fanSpeedDatas,
                false,
                out pMinimumDutyCycle);
        }
        /// <summary>
        /// Find the minimum duty cycle from curve_speed
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <param name="bDefaultValueIfMinimumDutyCycleIs255">If true and the result of the minimum duty cycle is 255, it will be replaced by the default value 70.</param>
        /// <param name="pMinimumDutyCycle">the pointer for the result of minimum duty cycle</param>
        public static void FindMinimumDutyCycle(
            FanSpeedDataCollection fanSpeedDatas,
            bool bDefaultValueIfMinimumDutyCycleIs255,
            out int pMinimumDutyCycle)
        {
            // Runs the percentage search, then scales it to the 0..255 PWM range. An empty
            // collection skips the search and gives 70.
            int lMinimumDutyCyclePercetage = 0;
            int lMinimumDutyCycle = 0;
            pMinimumDutyCycle = 0;
            if (fanSpeedDatas.Count > 0)
            {
                FindMinimumDutyCyclePercetage(
                    fanSpeedDatas,
                    out lMinimumDutyCyclePercetage);

                // The percentage is mapped onto a 255 full scale, so 100% becomes 255, the value
                // that the optional replacement below tests for.
                lMinimumDutyCycle = Convert.ToInt32(
                    SmartFanDutyCycleConverter.ToPwm(
                        255,
                        lMinimumDutyCyclePercetage));
                // A result of 255 means the lowest usable step was the 100% step. Callers that
                // cannot run the fan only at full duty ask for 70 instead.
                if (bDefaultValueIfMinimumDutyCycleIs255 &&
                    (lMinimumDutyCycle == 255))
                {
                    lMinimumDutyCycle = 70;
                }
            }
            else
            {
                // An empty curve gives the same 70 that replaces 255, so callers always get a
                // non-zero PWM value.
                lMinimumDutyCycle = 70; // Default pwm value
            }

            pMinimumDutyCycle = lMinimumDutyCycle;
        }
        /// <summary>
        /// Find the minimum duty cycle percetage from cruve_speed
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <param name="pMinimumDutyCyclePercetage">the pointer for the result of minimum duty cycle</param>
        public static void FindMinimumDutyCyclePercetage(
            FanSpeedDataCollection fanSpeedDatas,
            out int pMinimumDutyCyclePercetage)
        {
            // The result stays 40 when the curve is empty, lacks a single 100% entry, or the
            // search below fails.
            int lMaxSpeedIndex = 0;
            pMinimumDutyCyclePercetage = 40; // default value
            //find duty cycle in the index 0th
            if (fanSpeedDatas.Count == 0)
            {
                return;
            }
            // The speed at 100% duty decides which step threshold is used. Above 1000 RPM a jump
            // must exceed 100 RPM; at or below it, 30 RPM.
            lMaxSpeedIndex = IndexOfByPwmPercetage(
                fanSpeedDatas.ToList(),
                100);
            // A curve without exactly one 100% entry keeps the default of 40.
            if (lMaxSpeedIndex < 0) return;

            if (fanSpeedDatas[lMaxSpeedIndex].RPM > 1000)
            {
                FindMinimumDutyCyclePercetageBySpeedOver1000(
                    fanSpeedDatas,
                    out pMinimumDutyCyclePercetage);
            }
            else
            {
                FindMinimumDutyCyclePercetageBySpeedBelow1000(
                    fanSpeedDatas,
                    out pMinimumDutyCyclePercetage);
            }
        }

        /// <summary>
        /// Find the closest fan speed by the target fan speed, from high to low.
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data collection for searching</param>
        /// <param name="targetFanSpeed">The target fan speed value</param>
        /// <param name="pFanSpeedDataIndex">the pointer for the corresponding index of the FanSpeedDatas, the value is -1 if fail to find</param>
        public static void FindClosestFanSpeed(
            FanSpeedDataCollection sourceFanSpeedDatas,
            float targetFanSpeed,
            out int pFanSpeedDataIndex)
        {
            // Only the descending search is exposed. The list is expected to run from 100% at
            // index 0 down to 0%.
            FindClosestFanSpeedFromDecendant(
                sourceFanSpeedDatas,
                targetFanSpeed,
                out pFanSpeedDataIndex);
        }

        /// <summary>
        /// Search SpeedData by the pertecetage of the PWM(Pulse width modulation), 
        /// and return the index if found. The value -1 will be returned if this index is not found.
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data list for searching</param>
        /// <param name="targetPwmPercetage">the pertecetage of the PWM(Pulse width modulation)</param>
        /// <returns>the index if found, otherwise -1</returns>
        public static int IndexOfByPwmPercetage(
            List<FanSpeedData> sourceFanSpeedDatas,
            float targetPwmPercetage)
        {
            // The result is -1 for an empty list, for no match, and for more than one match.
            // Single() throws on zero or several hits, and the catch below turns that into -1.
            int pIndex = -1;
            FanSpeedData targetFanSpeedData = null;
            if (sourceFanSpeedDatas.Count == 0)
            {
                return pIndex;
            }
            // The percentage comparison is exact float equality, so 49.9 will not match a 50
            // entry.
            try
            {
                // a speed data must contain a PWM percetage.
                targetFanSpeedData = sourceFanSpeedDatas.Where(
                    f => f.PwmPercetage == targetPwmPercetage).Single();
                // Single() never returns null here; it either returns the match or throws.
                if (targetFanSpeedData == null)
                {
                    return pIndex;
                }
                // IndexOf finds the same reference that Single returned, so the index points at
                // that exact entry.
                pIndex = sourceFanSpeedDatas.IndexOf(targetFanSpeedData);
            }
            catch
            {
                pIndex = -1;
            }
            return pIndex;
        }

        /// <summary>
        /// Find the fan speed by this startpwm, and return RPM. The value 0 will be returned if this RPM is not found.
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data list</param>
        /// <param name="sourceStartPWM">The start PWM for searching</param>
        /// <param name="pTargetFanSpeed">the pointer for the target fan speed value, the value 0 if fail to found</param>
        public static void FindFanSpeed(
            List<FanSpeedData> sourceFanSpeedDatas,
            int sourceStartPWM,
            out float pTargetFanSpeedValue)
        {
            // Converts a 0..255 PWM value to a percentage rounded half up to the nearest ten and
            // returns that step's RPM. The result stays 0 when the step is missing.
            int lIndex = 0;
            int lDutyCyclePercetage;
            int lRemainder = 0;
            pTargetFanSpeedValue = 0;
            if (sourceFanSpeedDatas.Count == 0)
            {
                return;
            }

            // PWM 0 is looked up directly at the 0% step, without the conversion below.
            if (sourceStartPWM == 0)
            {
                lIndex = IndexOfByPwmPercetage(sourceFanSpeedDatas, 0);
                if (lIndex >= 0)
                {
                    pTargetFanSpeedValue = sourceFanSpeedDatas[lIndex].RPM;
                }
            }
            else
            {
                // Rounds half up to tens by hand. For example, 47 gives remainder 7, base 40 and
                // result 50; 44 gives remainder 4 and result 40; 45 gives 50.
                int val = Convert.ToInt32(SmartFanDutyCycleConverter.ToPercetage(255, sourceStartPWM));
                lRemainder = val % 10;
                lDutyCyclePercetage = (val / 10) * 10;
                if (lRemainder >= 5)
                {
                    lDutyCyclePercetage += 10;
                }

                // A result such as 100 from val 96 still needs a 100% entry; otherwise the speed
                // stays 0.
                lIndex = IndexOfByPwmPercetage(sourceFanSpeedDatas, lDutyCyclePercetage);
                if (lIndex >= 0)
                {
                    pTargetFanSpeedValue = sourceFanSpeedDatas[lIndex].RPM;
                }
            }
        }

        /// <summary>
        /// Returns the range of valid fan speed. Source reference is from SIV, data has been rounding half up.
        /// </summary>
        ///<param name="sourceFanSpeedDatas">The speed data collection. Cumstomized firmware need to input modified source by before calling this method.</param>
        ///<param name="pMinimunFanSpeed">The output as mimimun fan speed.</param>
        ///<param name="pMaximunFanSpeed">The output as maximun fan speed.</param>
        public static void GetRange(
            FanSpeedDataCollection sourceFanSpeedDatas,
            out int pMinimunFanSpeed,
            out int pMaximunFanSpeed)
        {
            // Starting from PWM 0, the current speed is the one at the 0% step; that output is
            // dropped here.
            int lCurrentFanSpeed = 0;
            GetRange(
                0,
                sourceFanSpeedDatas,
                out lCurrentFanSpeed,
                out pMinimunFanSpeed,
                out pMaximunFanSpeed);
        }

        /// <summary>
        /// Returns the range of valid fan speed. Source reference is from SIV, data has been rounding half up.
        /// </summary>
        ///<param name="startPWM">The start PWM for searching. Value is from 0 to 255.</param>
        ///<param name="sourceFanSpeedDatas">The speed data collection. Cumstomized firmware need to input modified source by before calling this method.</param>
        ///<param name="pCurrentFanSpeed">The output as current fan speed.</param>
        ///<param name="pMinimunFanSpeed">The output as mimimun fan speed.</param>
        ///<param name="pMaximunFanSpeed">The output as maximun fan speed.</param>
        public static void GetRange(
            int startPWM,
            FanSpeedDataCollection sourceFanSpeedDatas,
            out int pCurrentFanSpeed,
            out int pMinimunFanSpeed,
            out int pMaximunFanSpeed)
        {
            // Outputs stay 0 for an empty collection. The maximum comes from the entry at index 0,
            // so the collection must be ordered from high duty to low.
            double lPS1 = 0;
            double lPS2 = 0;
            double lDCs = 2.55;
            double lMS = 0;
            double lT = 0;

            pCurrentFanSpeed = 0;
            pMinimunFanSpeed = 0;
            pMaximunFanSpeed = 0;

            if (sourceFanSpeedDatas.Count == 0)
            {
                return;
            }

            #region [0]. Compute
            // 2.55 converts a 0..255 PWM value to a percentage, since 255 / 2.55 = 100.
            lDCs = 2.55;
            // The step is the floored percentage rounded to tens. Math.Round uses
            // round-half-to-even, so PWM 128 gives 50.19, then 50, then 5.0, then 50. PWM 115
            // gives 45.09, then 45, then 4.5, then 4, then 40. With startPWM 0 the step is 0%.
            if (startPWM > 0)
            {
                lPS2 = startPWM / lDCs;
                lPS1 = Math.Floor(lPS2);
                lPS1 /= 10;
                lPS1 = Math.Round(lPS1);
                lPS1 *= 10;
            }

            // Index 0 gives the top speed, and each later entry overwrites the bottom speed. The
            // first zero reading ends the scan and forces the bottom to 0.
            for (int i = 0; i < sourceFanSpeedDatas.Count; i++)
            {
                // The top speed is floored to hundreds, for example 1876 RPM becomes 1800.
                if (i == 0)
                {
                    lPS2 = Math.Floor((double)(sourceFanSpeedDatas[i].RPM / 100));
                    lPS2 *= 100;
                    lT = (int)lPS2;
                    lPS2 = 0;
                }
                else
                {
                    //fan is not plugged in
                    if(sourceFanSpeedDatas[i].RPM == 0)
                    {
                        // Any zero after index 0 makes the minimum 0, even if non-zero readings
                        // follow it. Steps after the break are also never checked for the current
                        // speed.
                        lMS = 0;
                        break;
                    }

                    lMS = sourceFanSpeedDatas[i].RPM;
                }

                // Exact match against the rounded step. The current speed is floored to hundreds
                // like the top speed, and stays 0 if the step is absent or lies after a zero
                // reading.
                if (sourceFanSpeedDatas[i].PwmPercetage == lPS1)
                {
                    lPS2 = Math.Floor((double)(sourceFanSpeedDatas[i].RPM / 100));
                    lPS2 *= 100;
                    pCurrentFanSpeed = (int)lPS2;
                    lPS2 = 0;
                }
            }

            // The bottom speed is rounded, not floored, to hundreds, with half-to-even: 838
            // becomes 800, 850 becomes 800, 860 becomes 900.
            if(lMS > 0)
            {
                lPS2 = lMS / 100;
                lPS2 = Math.Round(lPS2);
                // A bottom speed under 50 RPM rounds to 0 and is treated like a stopped fan.
                if(lPS2 > 0)
                {
                    lMS = lPS2 * 100;
                }
                else
                {
                    lMS = 0;
                }

                // Ordering is decided by value, not position, so an inverted curve still yields
                // min <= max.
                if (lT > lMS)
                {
                    pMaximunFanSpeed = (int)lT;
                    pMinimunFanSpeed = (int)lMS;
                }
                else
                {
                    pMaximunFanSpeed = (int)lMS;
                    pMinimunFanSpeed = (int)lT;
                }
            }
            else
            {
                // With no usable bottom speed, the range runs from 0 up to the floored top speed.
                pMaximunFanSpeed = (int)lT;
                pMinimunFanSpeed = 0;
            }
            #endregion
        }

        /// <summary>
        ///  Find the new lower limit fan speed from the speed curve.
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data list</param>
        /// <param name="pNewLowerLimitFanSpeed">The new low limit fan speed in curve fan speed</param>
        public static void GetLowerLimitFanSpeed(
            FanSpeedDataCollection sourceFanSpeedDatas,
            out int pNewLowerLimitFanSpeed)
        {
            // Returns 0 for an empty collection. Otherwise it returns the last entry's RPM, which
            // for a 100%-to-0% curve is the 0% step. Convert.ToInt32 rounds half to even, so 850.5
            // becomes 850.
            int lIndex = 0;
            pNewLowerLimitFanSpeed = 0;
            if (sourceFanSpeedDatas.Count == 0)
            {
                return;
            }
            lIndex = 0;

            // get last node firstly.
            lIndex = sourceFanSpeedDatas.Count;

            // Count - 1 is always valid here because the empty case has already returned.
            pNewLowerLimitFanSpeed = Convert.ToInt32(
                sourceFanSpeedDatas[lIndex - 1].RPM);
        }

        /// <summary>
        /// Checking fan is plugged in or unplugged
        /// </summary>
        /// <param name="fanSpeedDatas">indicated the collection of the speed data</param>
        /// <returns>The status of pluging, If it's true, fan has been pluged; If it's false, fan is free</returns>
        public static bool IsPlugIn(FanSpeedDataCollection fanSpeedDatas)
        {
            // Only the first 100% entry is checked. A curve with no 100% entry, or an empty one,
            // reports not plugged in.
            bool lIsPlugIn = false;
            if (fanSpeedDatas.Count == 0)
            {
                return lIsPlugIn;
            }

            foreach (FanSpeedData lOut in fanSpeedDatas)
            {
                if (lOut.PwmPercetage == 100)
                {
                    lIsPlugIn = (lOut.RPM > 0); // If it's true, it means this fan is pluged
                    break;
                }
            }
            return lIsPlugIn;
        }

        /// <summary>
        /// Checking the fan is controllable from speed data.
        /// </summary>
        /// <param name="source">The speed data to verify controllable</param>
        /// <param name="requirePercentageOfGrowthRate">Required the percentage of growth rate defined by project.</param>
        /// <returns>Indicate if it's controllable</returns>
        public static bool IsControllable(
            FanSpeedDataCollection fanSpeedDatas,
            double requirePercentageOfGrowthRate)
        {
            // Sorts by percentage, highest first, because the list overload takes index 0 as the
            // top speed.
            bool bRetVal = false;

            if (fanSpeedDatas.Count == 0)
            {
                return bRetVal;
            }
            bRetVal = IsControllable(
                        fanSpeedDatas
                        .OrderByDescending(o => o.PwmPercetage)
                        .ToList(),
                        requirePercentageOfGrowthRate);
            return bRetVal;
        }

        /// <summary>
        /// Checking the fan is controllable from speed data.
        /// </summary>
        /// <param name="source">The speed data to verify controllable</param>
        /// <param name="requirePercentageOfGrowthRate">Required the percentage of growth rate defined by project.</param>
        /// <returns>Indicate if it's controllable</returns>
        public static bool IsControllable(
            List<FanSpeedData> fanSpeedDatas,
            double requirePercentageOfGrowthRate)
        {
            // Empty or all-zero curves are never controllable.
            bool bRetVal = false;

            if (fanSpeedDatas.Count == 0)
            {
                return bRetVal;
            }
            // This also returns early when the 100% or 0% step is missing, because IsZeroSpeed
            // reports true in those cases.
            if (IsZeroSpeed(fanSpeedDatas))
            {
                return bRetVal;
            }

            //# Check Voltage Mode
            if (CheckVoltageMode(fanSpeedDatas) == false)
            {
                // In the other mode the growth-rate check alone decides.
                bRetVal = CheckQualify(fanSpeedDatas, requirePercentageOfGrowthRate);
            }
            else
            {
                // Voltage mode (running at 100% but stopped at 0%) also requires the full-duty
                // speed to exceed the stored minimum fan speed. Only then does the growth-rate
                // test run.
                var preferences = new Norrano.SIV.Profile.CoolingDevice.Fan.Preferences.FanSpeedCalibrationPreferences();
                int minFanSpeed;
                preferences.ReadMinFanSpeed(out minFanSpeed);

                var indexOfMax = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 100);
                if (indexOfMax >= 0)
                {
                    // Assignment inside the condition: a full-duty speed at or below the minimum
                    // leaves the result false without running the growth check.
                    if ((bRetVal = fanSpeedDatas[indexOfMax].RPM > minFanSpeed) == true)
                    {
                        bRetVal = CheckQualify(fanSpeedDatas, requirePercentageOfGrowthRate);
                    }
                }
            }

            return bRetVal;
        }
        /// <summary>
        /// Checking all fan speed is zero
        /// </summary>
        /// <param name="sourceFanSpeedDatas">indicated the collection of the speed data</param>
        /// <returns>The status of the zero speed, If it's true, fan speed are all zero; If it's false, fan speed has been setup</returns>
        public static bool IsZeroSpeed(List<FanSpeedData> fanSpeedDatas)
        {
            // Defaults to true, so an empty curve or one missing its 100% or 0% step counts as
            // zero speed.
            bool bRetVal = true;
            int maxSpeedIndex = 0;

            if (fanSpeedDatas.Count == 0)
            {
                return bRetVal;
            }

            maxSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 100);
            if (maxSpeedIndex == -1) return bRetVal;

            int minSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 0);
            if (minSpeedIndex == -1) return bRetVal;

            // A stopped fan at 100% counts as zero speed even if lower steps show readings.
            if (fanSpeedDatas[maxSpeedIndex].RPM == 0)
            {
                bRetVal = true;
                return bRetVal;
            }
            // Otherwise any single non-zero reading makes the curve non-zero.
            foreach (FanSpeedData lOut in fanSpeedDatas)
            {
                if (lOut.RPM != 0)
                {
                    bRetVal = false;
                    break;
                }
            }
            return bRetVal;
        }

        public static bool IsVoltageMode(List<FanSpeedData> fanSpeedDatas)
        {
            return CheckVoltageMode(fanSpeedDatas);
        }
      
        /// <summary>
        /// Copy entire properties from FanSpeedData 
        /// </summary>
        /// <param name="sourceData">The collection of the source data</param>
        /// <param name="destinationData>The collection of the destinated data</param>
        public static void ToObservableCollection(
            List<FanSpeedData> sourceData,
            ref FanSpeedDataCollection destinationData)
        {
            // If the collection data are empty, ignore this routine
            if (destinationData == null)
            {
                // A null destination is left null; nothing is created for the caller.
                return;
            }

            // If the collection data are not empty, clear previous data
            if (destinationData.Count > 0)
            {
                // The destination is cleared before the source is checked, so an empty source
                // leaves an empty destination.
                destinationData.Clear();
            }

            // Checking if the source has data
            if (sourceData.Count == 0)
            {
                return;
            }

            // Copying the data from source to destination
            foreach (FanSpeedData sours in sourceData)
            {
                // Each entry is cloned, so later edits to the destination do not reach the source
                // items.
                destinationData.Add((FanSpeedData)sours.Clone());
            }
        }

        /// <summary>
        /// Copy entire properties from FanSpeedData 
        /// </summary>
        /// <param name="sourceData">The collection of the source data</param>
        /// <param name="destinationData>The collection of the destinated data</param>
        public static void ToObservableCollection(
            List<FanSpeedData> sourceData,
            ref ObservableCollection<FanSpeedData> destinationData)
        {
            // If the collection data are empty, ignore this routine
            if (destinationData == null)
            {
                return;
            }

            // If the collection data are not empty, clear previous data
            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            // Checking if the source has data
            if (sourceData.Count == 0)
            {
                return;
            }

            // Copying the data from source to destination
            foreach (FanSpeedData sours in sourceData)
            {
                // Same cloning copy as the overload above, for a plain ObservableCollection.
                destinationData.Add((FanSpeedData)sours.Clone());
            }
        }

        /// <summary>
        /// Copy entire properties from FanSpeedData 
        /// </summary>
        /// <param name="pNewZeroFanSpeedDatas">The collection of the Zero-Speed data</param>
        public static void GenerateZero(ref List<FanSpeedData> pNewZeroFanSpeedDatas)
        {
            // A null list is left as is; callers must pass an existing list to receive the curve.
            if (pNewZeroFanSpeedDatas == null)
            {
                return;
            }
            if (pNewZeroFanSpeedDatas.Count > 0)
            {
                pNewZeroFanSpeedDatas.Clear();
            }

            FanSpeedData lNewFanSpeedData;
            // Generate DutyCycle $ RPM Speed data structure
            for (int i = 100; i >= 0; i -= 10)
            {
                lNewFanSpeedData = new FanSpeedData();
                {
                    lNewFanSpeedData.PwmPercetage = i;
                    lNewFanSpeedData.RPM = 0;
                }
                pNewZeroFanSpeedDatas.Add(lNewFanSpeedData);
            }
        }
        /// <summary>
        /// Same 11-step zero curve as the list overload, written into the caller's collection.
        /// </summary>
        public static void GenerateZero(ref FanSpeedDataCollection pNewZeroFanSpeedDatas)
        {
            if (pNewZeroFanSpeedDatas == null)
            {
                return;
            }
            if (pNewZeroFanSpeedDatas.Count > 0)
            {
                pNewZeroFanSpeedDatas.Clear();
            }

            FanSpeedData lNewFanSpeedData;
            // Generate DutyCycle $ RPM Speed data structure
            for (int i = 100; i >= 0; i -= 10)
            {
                lNewFanSpeedData = new FanSpeedData();
                {
                    lNewFanSpeedData.PwmPercetage = i;
                    lNewFanSpeedData.RPM = 0;
                }
                pNewZeroFanSpeedDatas.Add(lNewFanSpeedData);
            }
        }
        /// <summary>
        /// Voltage mode means the fan turns at 100% duty but reads exactly 0 RPM at 0% duty. A
        /// missing 100% or 0% step, or a stopped fan at 100%, gives false.
        /// </summary>
        private static bool CheckVoltageMode(List<FanSpeedData> fanSpeedDatas)
        {
            bool bRetVal = false;

            int lIndex = 0;
            int lMaxSpeedIndex = 0;
            int lMinSpeedIndex = 0;
            if (fanSpeedDatas.Count == 0)
            {
                return bRetVal;
            }

            //max speed
            lMaxSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 100);
            if (lMaxSpeedIndex == -1) return bRetVal;


            lMinSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 0);
            if (lMinSpeedIndex == -1) return bRetVal;


            lIndex = 0;
            lIndex = lMaxSpeedIndex;
            if (fanSpeedDatas[lIndex].RPM == 0)
            {
                return bRetVal;
            }
            // Min speed
            try
            {
                lIndex = lMinSpeedIndex;
                // Any reading at 0% means the fan keeps spinning without duty, which is not
                // voltage mode.
                if (fanSpeedDatas[lIndex].RPM > 0)
                {
                    return bRetVal;
                }
                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        private static bool CheckPwmMode(List<FanSpeedData> fanSpeedDatas)
        {
            bool bRetVal = false;

            int lIndex = 0;
            int lMaxSpeedIndex = 0;
            int lMinSpeedIndex = 0;
            if (fanSpeedDatas.Count == 0)
            {
                return bRetVal;
            }

            //max speed
            lMaxSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 100);
            if (lMaxSpeedIndex == -1) return bRetVal;


            lMinSpeedIndex = fanSpeedDatas.FindIndex(speedData => speedData.PwmPercetage == 0);
            if (lMinSpeedIndex == -1) return bRetVal;


            lIndex = 0;
            lIndex = lMaxSpeedIndex;
            if (fanSpeedDatas[lIndex].RPM == 0)
            {
                return bRetVal;
            }
            // Min speed
            try
            {
                lIndex = lMinSpeedIndex;
                if (fanSpeedDatas[lIndex].RPM > 0)
                {
                    return bRetVal;
                }
                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns the highest index whose RPM is non-zero and below the index-0 speed, or -1.
        /// Scanning from the end of a high-to-low curve finds the lowest running step.
        /// </summary>
        static int FindMinimumValueGreaterThanZero(List<FanSpeedData> fanSpeedDatas)
        {
            int pMinIndexGreaterZero = -1;
            float pMinimumValue = 0;
            if (FanSpeedDataParser.IsZeroSpeed(fanSpeedDatas))
            {
                return pMinIndexGreaterZero;
            }
            // Find Greater Than Zero
            // PWM [100] => [100, 90, 80, 70, 60, 50, 40, 30, 20, 10, 0];
            pMinimumValue = fanSpeedDatas[0].RPM; // Initialize for target 
            for (int k = fanSpeedDatas.Count - 1; k >= 0; k--)
            {
                if ((fanSpeedDatas[k].RPM != 0) &&
                    (fanSpeedDatas[k].RPM < pMinimumValue))
                {
                    pMinIndexGreaterZero = k;
                    break;
                }
            }

            return pMinIndexGreaterZero;
        }

        /// <summary>
        /// Growth rate is (top speed - lowest running speed) / lowest running speed, as a ratio.
        /// For 1800 and 838 it is 962 / 838, about 1.148, which passes a requirement of 0.5.
        /// </summary>
        private static bool CheckQualify(List<FanSpeedData> fanSpeedDatas, double requirePercentageOfGrowthRate)
        {
            bool bRetVal = false;
            int lIndex = 0;
            int lMinIndex = 0;

            double lDividend = 0f;
            double lDivisor = 0f;
            lMinIndex = FindMinimumValueGreaterThanZero(fanSpeedDatas);
            // No running step below the top speed means no growth, so the fan is not controllable.
            if (lMinIndex == -1)
            {
                return bRetVal;
            }
            // 0)0%:1176(=1800-838) <= 2500-850
            // 1)10%:838 ======================
            // 2)20%:870
            // 3)30%:900
            // 4)40%:932
            // 5)50%:960
            // 6)60%:990
            // 7)70%:1020
            // 8)80%:1052
            // 9)90%:1080
            // 10)100%:1800
            lIndex = 0;
            // The entry at index 0 is the top speed only when the list is sorted high to low, as
            // the collection overload does.
            lDividend = fanSpeedDatas[lIndex].RPM;
            lDivisor = fanSpeedDatas[lMinIndex].RPM;
            bRetVal = ((lDividend - lDivisor) / lDivisor) >= requirePercentageOfGrowthRate;
            return bRetVal;
        }
        /// <summary>
        /// Find the closest fan speed by the target fan speed
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data collection for searching</param>
        /// <param name="targetFanSpeed">The target fan speed value</param>
        /// <param name="pFanSpeedDataIndex">the pointer for the corresponding index of the FanSpeedDatas, the value is -1 if fail to find</param>
        public static void FindClosestFanSpeedFromDecendant(
            FanSpeedDataCollection sourceFanSpeedDatas,
            float targetFanSpeed,
            out int pFanSpeedDataIndex)
        {
            // The index stays -1 for an empty collection, a missing single 100% entry, or no
            // match.
            float pMediaSpeedVal = 0f;
            int lMaxSpeedIndex = 0;
            int lDataCount;
            int lIndex = 0;
            int lNextIndex = 0;
            int lEndMinPercetage = 0;
            bool bMatch = false;

            pFanSpeedDataIndex = -1;
            if (sourceFanSpeedDatas.Count == 0)
            {
                bMatch = false;
                return;
            }
            //(3)Find out the corresponding record
            lDataCount = sourceFanSpeedDatas.Count;        // It will be constant value 11. 
            #region [1] while - PWM Percetage should be over 30% at least
            // A positive target searches the curve; a zero or negative target looks for the stop
            // point instead.
            if (targetFanSpeed > 0)
            {
                lMaxSpeedIndex = IndexOfByPwmPercetage(
                                    sourceFanSpeedDatas.ToList(),
                                    100);
                if (lMaxSpeedIndex == -1)
                {
                    bMatch = false;
                    return;
                }
                // The 100% step matches only when the target equals its speed floored to hundreds.
                // For a reading of 1876, only 1800 selects it.
                RoundFloatMax4Hundreds(
                    sourceFanSpeedDatas[lMaxSpeedIndex].RPM,
                    out pMediaSpeedVal);
                // Lower bound of the usable duty range. Steps below it are not allowed to pull the
                // match further down.
                lEndMinPercetage = RetrieveMin4DutyPowerPercetage(sourceFanSpeedDatas);
                {
                    for (lIndex = 0; lIndex < lDataCount; lIndex++)
                    {
                        if (lIndex == lMaxSpeedIndex)
                        {
                            if (targetFanSpeed == pMediaSpeedVal)
                            {
                                pFanSpeedDataIndex = lIndex;
                                return;
                            }
                        }
                        else if (targetFanSpeed <= sourceFanSpeedDatas[lIndex].RPM)
                        {
                            lNextIndex = lIndex + 1;
                            if ((lNextIndex < lDataCount) &&
                                (targetFanSpeed < sourceFanSpeedDatas[lNextIndex].RPM) &&
                                (sourceFanSpeedDatas[lNextIndex].PwmPercetage >= lEndMinPercetage))
                            {
                                bMatch = false;
                            }
                            else
                            {
                                bMatch = true;
                            }

                            if (bMatch == true)
                            {
                                pFanSpeedDataIndex = lIndex;
                                break;
                            }
                        }
                    }
                    // No step satisfied the rule, so the result is -1 even if an earlier step
                    // partly matched.
                    if (bMatch == false)
                    {
                        pFanSpeedDataIndex = -1;
                    }
                }
            }
            #endregion
            else
            {
                // Walk down from 40% until a duty cycle without speed is found
                for (int lPercetage = 40; lPercetage >= 0; lPercetage -= 10)
                {
                    // The result is the highest step from 40% down whose speed is 0. If none is 0,
                    // it ends on the 0% step's index.
                    pFanSpeedDataIndex = IndexOfByPwmPercetage(
                                            sourceFanSpeedDatas.ToList(),
                                            lPercetage);
                    if ((pFanSpeedDataIndex >= 0) &&
                        (sourceFanSpeedDatas[pFanSpeedDataIndex].RPM == 0))
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Find the closest fan speed by the target fan speed
        /// </summary>
        /// <param name="sourceFanSpeedDatas">The speed data collection for searching</param>
        /// <param name="targetFanSpeed">The target fan speed value</param>
        /// <param name="pFanSpeedDataIndex">the pointer for the corresponding index of the FanSpeedDatas, the value is -1 if fail to find</param>
        static void FindClosestFanSpeedFromAcendant(
            FanSpeedDataCollection sourceFanSpeedDatas,
            float targetFanSpeed,
            out int pFanSpeedDataIndex)
        {
            // Returns the highest index, scanning from the end, whose speed is at least the target
            // and no more than the 100% speed, or -1.
            float pMediaSpeedVal = 0f;
            int lMaxSpeedIndex = 0;
            int lDataCount;

            pFanSpeedDataIndex = -1;
            if (sourceFanSpeedDatas.Count == 0)
            {
                return;
            }
            lDataCount = sourceFanSpeedDatas.Count;        // It will be constant value 11. 

            #region [1] Find PWM Percetage 100% first
            // The 100% speed caps the candidates, so readings above full duty are never chosen.
            lMaxSpeedIndex = IndexOfByPwmPercetage(sourceFanSpeedDatas.ToList(), 100);
            if (lMaxSpeedIndex == -1)
            {
                return;
            }
            pMediaSpeedVal = sourceFanSpeedDatas[lMaxSpeedIndex].RPM;
            // #2. Finding 
            for (int i = (lDataCount - 1); i >= 0; i-- )
            {
                if ((sourceFanSpeedDatas[i].RPM <= pMediaSpeedVal) &&
                    (targetFanSpeed <= sourceFanSpeedDatas[i].RPM))
                {
                    pFanSpeedDataIndex = i; // [2] [1,2,...,99,100]、target is 90, 
                    break;                  //   and sourceFanSpeedDatas.count = 11. 
                }                           //   final pFanSpeedDataIndex = [2]
            }
            #endregion
        }


        /// <summary>
        /// Finding offset of data count from high to low
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <returns>The offset of data count</returns>
        private static int RetrieveMin4DutyPowerPercetage(FanSpeedDataCollection fanSpeedDatas)
        {
            // Same threshold split as the minimum duty cycle search, but with 30 as the fallback
            // instead of 40.
            int pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;

            int lMaxSpeedIndex = 0;
            //find duty cycle in the index 0th
            if (fanSpeedDatas.Count == 0)
            {
                return pMinPercetage4DutyPowerVal;
            }
            lMaxSpeedIndex = IndexOfByPwmPercetage(
                fanSpeedDatas.ToList(),
                100);
            if (lMaxSpeedIndex < 0) return pMinPercetage4DutyPowerVal;

            if (fanSpeedDatas[lMaxSpeedIndex].RPM > 1000)
            {
                pMinPercetage4DutyPowerVal = RetrieveMin4DutyPowerPercetageBySpeedOver1000(fanSpeedDatas);
            }
            else
            {
                pMinPercetage4DutyPowerVal = RetrieveMin4DutyPowerPercetageBySpeedBelow1000(fanSpeedDatas);
            }
            return pMinPercetage4DutyPowerVal;
        }

        /// <summary>
        /// Finding offset of data count from high to low
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <returns>The offset of data count</returns>
        private static int RetrieveMin4DutyPowerPercetageBySpeedOver1000(FanSpeedDataCollection fanSpeedDatas)
        {
            // Walks from the lowest running speed toward index 0 and stops at the first step whose
            // upper neighbour is more than 100 RPM faster. That step's percentage is returned.
            int pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;

            FanSpeedData miniOfSpeedData = null;
            int pIndex = 0;
            if (fanSpeedDatas.Count == 0)
            {
                return pMinPercetage4DutyPowerVal;
            }
            try
            {
                // Min() on the entries relies on the entry type's own comparison. It gives null
                // when every speed is 0, and the catch covers a failure to compare.
                miniOfSpeedData = fanSpeedDatas.Where(f => f.RPM > 0).Min();
                if (miniOfSpeedData == null)
                {
                    return pMinPercetage4DutyPowerVal;
                }
                for (int i = fanSpeedDatas.IndexOf(miniOfSpeedData);
                         i > 0; i--)
                {
                    int lRpmIndex = 0;
                    lRpmIndex = i - 1;
                    if (i < 0) break;

                    if ((fanSpeedDatas[lRpmIndex].RPM - fanSpeedDatas[i].RPM) > 100)
                    {
                        pIndex = i;
                        break;
                    }
                }
                // If no jump is found, pIndex stays 0 and the percentage of the first entry is
                // returned.
                pMinPercetage4DutyPowerVal = Convert.ToInt32(fanSpeedDatas[pIndex].PwmPercetage);
            }
            catch
            {
                pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;
            }
            return pMinPercetage4DutyPowerVal;
        }

        /// <summary>
        /// Finding offset of data count from high to low
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <returns>The offset of data count</returns>
        private static int RetrieveMin4DutyPowerPercetageBySpeedBelow1000(FanSpeedDataCollection fanSpeedDatas)
        {
            // Same search as the over-1000 variant, but a jump only needs to exceed 30 RPM, to
            // suit slower fans.
            int pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;

            FanSpeedData miniOfSpeedData = null;
            int pIndex = 0;
            float lMaxV = 30f;
            if (fanSpeedDatas.Count == 0)
            {
                return pMinPercetage4DutyPowerVal;
            }
            try
            {
                miniOfSpeedData = fanSpeedDatas.Where(f => f.RPM > 0).Min();
                if (miniOfSpeedData == null)
                {
                    return pMinPercetage4DutyPowerVal;
                }
                for (int i = fanSpeedDatas.IndexOf(miniOfSpeedData);
                         i > 0; i--)
                {
                    int lRpmIndex = 0;
                    lRpmIndex = i - 1;
                    if (i < 0) break;

                    if ((fanSpeedDatas[lRpmIndex].RPM - fanSpeedDatas[i].RPM) > lMaxV)
                    {
                        pIndex = i;
                        break;
                    }
                }
                pMinPercetage4DutyPowerVal = Convert.ToInt32(fanSpeedDatas[pIndex].PwmPercetage);
            }
            catch
            {
                pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;
            }
            return pMinPercetage4DutyPowerVal;
        }

        /// <summary>
        /// Finding offset of data count from high to low
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <returns>The offset of data count</returns>
        private static int RetrieveMin4DutyPowerPercetageEx2(FanSpeedDataCollection fanSpeedDatas)
        {
            // Same 100 RPM jump search as the over-1000 variant, without the speed split.
            int pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;

            FanSpeedData miniOfSpeedData = null;
            int pIndex = 0;
            
            if (fanSpeedDatas.Count == 0)
            {
                return pMinPercetage4DutyPowerVal;
            }
            try
            {
                miniOfSpeedData = fanSpeedDatas.Where(f => f.RPM > 0).Min();
                if (miniOfSpeedData == null)
                {
                    return pMinPercetage4DutyPowerVal;
                }
                for (int i1 = fanSpeedDatas.IndexOf(miniOfSpeedData);
                         i1 > 0; i1--)
                {
                    int i2 = 0;
                    i2 = i1 - 1;
                    if (i1 < 0) break;

                    if ((fanSpeedDatas[i2].RPM - fanSpeedDatas[i1].RPM) > 100)
                    {
                        pIndex = i1;
                        break;
                    }
                }
                pMinPercetage4DutyPowerVal = Convert.ToInt32(fanSpeedDatas[pIndex].PwmPercetage);
            }
            catch
            {
                pMinPercetage4DutyPowerVal = VAL_DUTYPOWER_DEFAULT_START2;
            }
            return pMinPercetage4DutyPowerVal;
        }

        /// <summary>
        /// Find the minimum duty cycle percetage from cruve_speed
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <param name="pMinimumDutyCyclePercetage">the pointer for the result of minimum duty cycle</param>
        private static void FindMinimumDutyCyclePercetageBySpeedOver1000(
            FanSpeedDataCollection fanSpeedDatas,
            out int pMinimumDutyCyclePercetage)
        {
            // Walks from the lowest running speed toward index 0 and stops at the first step whose
            // upper neighbour is more than 100 RPM faster. For readings 1800, 1500, 1300, 1250,
            // 1200 at 100% down to 60%, it stops at 60% because 1250 - 1200 is only 50; it moves
            // past 70%, 80% and 90%, and stops where the gap above is at least 101.
            FanSpeedData miniOfSpeedData = null;
            int pIndex = 0;
            pMinimumDutyCyclePercetage = 40; // default value
            if (fanSpeedDatas.Count == 0)
            {
                return;
            }
            try
            {
                miniOfSpeedData = fanSpeedDatas.Where(f => f.RPM > 0).Min();
                if (miniOfSpeedData == null)
                {
                    return;
                }
                for (int i = fanSpeedDatas.IndexOf(miniOfSpeedData);
                         i > 0; i--)
                {
                    int lRpmIndex = 0;
                    lRpmIndex = i - 1;
                    if (i < 0) break;

                    if ((fanSpeedDatas[lRpmIndex].RPM - fanSpeedDatas[i].RPM) > 100)
                    {
                        pIndex = i;
                        break;
                    }
                }
                // A result on the 0% step moves one index back, to the neighbouring step, so the
                // minimum is never 0% duty.
                if (fanSpeedDatas[pIndex].PwmPercetage == 0)
                {
                    pIndex--;
                }
                pMinimumDutyCyclePercetage = Convert.ToInt32(fanSpeedDatas[pIndex].PwmPercetage);
            }
            catch
            {
                // Any failure in the search, including an index out of range, falls back to 40.
                pMinimumDutyCyclePercetage = 40; // default value
            }
        }

        /// <summary>
        /// Find the minimum duty cycle percetage from cruve_speed
        /// </summary>
        /// <param name="fanSpeedDatas">The speed data collection</param>
        /// <param name="pMinimumDutyCyclePercetage">the pointer for the result of minimum duty cycle</param>
        private static void FindMinimumDutyCyclePercetageBySpeedBelow1000(
            FanSpeedDataCollection fanSpeedDatas,
            out int pMinimumDutyCyclePercetage)
        {
            // Same walk as the over-1000 variant with a 30 RPM jump, and without the step back
            // from 0%.
            FanSpeedData miniOfSpeedData = null;
            int pIndex = 0;
            float lMaxV = 30f;
            pMinimumDutyCyclePercetage = 40; // default value
            if (fanSpeedDatas.Count == 0)
            {
                return;
            }
            try
            {
                miniOfSpeedData = fanSpeedDatas.Where(f => f.RPM > 0).Min();
                if (miniOfSpeedData == null)
                {
                    return;
                }
                for (int i1 = fanSpeedDatas.IndexOf(miniOfSpeedData);
                         i1 > 0; i1--)
                {
                    int i2 = 0;
                    i2 = i1 - 1;
                    if (i1 < 0) break;

                    if ((fanSpeedDatas[i2].RPM - fanSpeedDatas[i1].RPM) > lMaxV)
                    {
                        pIndex = i1;
                        break;
                    }
                }
                pMinimumDutyCyclePercetage = Convert.ToInt32(fanSpeedDatas[pIndex].PwmPercetage);
            }
            catch
            {
                pMinimumDutyCyclePercetage = 40; // default value
            }
        }

        /// <summary>
        /// Floors a speed to whole hundreds, so 1876 becomes 1800 and 99 becomes 0. A zero input
        /// stays 0.
        /// </summary>
        private static void RoundFloatMax4Hundreds(
            float sourceValue,
            out float destinationValue)
        {
            double pPivotValue = 0;

            destinationValue = 0f;

            if (sourceValue == 0)
            {
                return;
            }
            RoundFloatMax4Hundreds((double)sourceValue, out pPivotValue);
            destinationValue = (float)pPivotValue;
        }

        private static void RoundFloatMax4Hundreds(
            double sourceValue,
            out double destinationValue)
        {
            double pPivotValue = 0;

            destinationValue = 0;

            if (sourceValue == 0)
            {
                return;
            }
            // Flooring, not rounding, keeps the result at or below the measured speed.
            pPivotValue = Math.Floor(sourceValue / 100);
            pPivotValue *= 100;
            // The cast through int drops any fraction. Speeds beyond the int range are out of
            // scope.
            destinationValue = (int)pPivotValue;
        }
    }
}
