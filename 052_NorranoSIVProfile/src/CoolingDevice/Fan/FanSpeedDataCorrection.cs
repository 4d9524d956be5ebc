/*
 * Repairs a fan-speed table, an ordered list of PWM percentage and RPM pairs, in place. Adjust and
 * Rearrange are the entry points. Each first clamps negative RPMs to zero, asks FanSpeedDataParser
 * whether the table is in voltage mode and controllable, and then dispatches to a PWM-mode or
 * voltage-mode routine. The PWM routines carry a known RPM forward over bad entries. The voltage
 * routines rebuild bad entries by straight-line interpolation, using CalcSlope and then
 * CalcFanSpeed on neighbouring points. Every routine edits the FanSpeedData objects that the
 * collection holds and reports success as a bool rather than by throwing.
 */
using System;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    public class FanSpeedDataCorrection
    {
        /// <summary>
        /// Returns false for a null or empty table or when an exception is thrown, and true
        /// otherwise, including for uncontrollable tables that are left untouched. pbDataChanged is
        /// set in the finally block, so it still reports the clamping of negative values even if a
        /// later step throws.
        /// </summary>
        public bool Adjust(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
        {
            bool bSuccess = false;

            bool bAdjustSuccess = false;

            bool bRequestOutputBase = false;

            pbDataChanged = false;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            try
            {
                bSuccess = ModifyFanSpeedDatas4NegativeValue(
                    ref pFanSpeedDatas,
                    out bRequestOutputBase);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                // 0.1 is the threshold passed to IsControllable. If the table is not controllable,
                // it is left as the clamp step left it.
                if (FanSpeedDataParser.IsVoltageMode(pFanSpeedDatas.ToList()))
                {
                    if (FanSpeedDataParser.IsControllable(
                        pFanSpeedDatas,
                        0.1))
                    {
                        bSuccess = Adjust4VoltageMode(
                            ref pFanSpeedDatas,
                            out bAdjustSuccess);
                    }                        
                    else
                    {
                        bSuccess = true;
                    }
                }
                else
                {
                    if (FanSpeedDataParser.IsControllable(
                        pFanSpeedDatas,
                        0.1))
                    {
                        bSuccess = Adjust4PwmMode(
                            ref pFanSpeedDatas,
                            out bAdjustSuccess);
                    }
                    else
                    {
                        bSuccess = true;
                    }
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                if (bRequestOutputBase || bAdjustSuccess)
                {
                    pbDataChanged = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Expects a non-null table, because only Adjust's checks guard it. Entries are walked in
        /// order, and any entry whose RPM is zero or less takes the most recent positive RPM seen
        /// before it. For example, RPMs 1200, 0, 900 become 1200, 1200, 900. Leading zeros stay
        /// zero, because the carried value starts at 0.
        /// </summary>
        public bool Adjust4PwmMode(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
        {
            bool bSuccess = false;
            float fLowestRPM = 0;
            int fanSpeedDataCount = 0;

            pbDataChanged = false;

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            fanSpeedDataCount = pFanSpeedDatas.Count;

            for (int i = 0; i < fanSpeedDataCount; i++)
            {
                FanSpeedData fanSpeedData = pFanSpeedDatas[i];

                if (fanSpeedData == null)
                {
                    continue;
                }

                // An entry at 100% PWM with 0 RPM ends the walk, so the entries after it are left
                // as they are.
                if (fanSpeedData.PwmPercetage == 100f && fanSpeedData.RPM == 0f)
                {
                    break;
                }

                if (fanSpeedData.RPM > 0f)
                {
                    fLowestRPM = fanSpeedData.RPM;
                }
                else
                {
                    //PWM mode
                    fanSpeedData.RPM = fLowestRPM;

                    if (!pbDataChanged)
                    {
                        pbDataChanged = true;
                    }
                }
            }

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// Refills only the non-positive entries, using the same interpolation as the voltage
        /// routines. An entry is skipped when the neighbouring points give a slope of exactly zero,
        /// for example when a point lies too close to the start to find two neighbours.
        /// </summary>
        public bool Adjust4PwmModeWithCalculation(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
        {
            bool bSuccess = false;
            float newFanSpeed = 0;
            int fanSpeedDataCount = 0;
            int currentDataIndex = 0;
            float slope = 0;

            pbDataChanged = false;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = true;

            fanSpeedDataCount = pFanSpeedDatas.Count;

            for (int i = 0; i < fanSpeedDataCount; i++)
            {
                FanSpeedData fanSpeedData = pFanSpeedDatas[i];

                if (fanSpeedData == null)
                {
                    continue;
                }

                if (fanSpeedData.PwmPercetage == 100f && fanSpeedData.RPM == 0f)
                {
                    break;
                }

                if (fanSpeedData.RPM > 0f)
                {
                    continue;
                }

                currentDataIndex = pFanSpeedDatas.IndexOf(fanSpeedData);

                CalcSlope(currentDataIndex, pFanSpeedDatas, out slope);

                if (slope == 0f)
                {
                    continue;
                }

                CalcFanSpeed(currentDataIndex, pFanSpeedDatas, slope, out newFanSpeed);

                fanSpeedData.RPM = newFanSpeed;

                if (!pbDataChanged)
                {
                    pbDataChanged = true;
                }                
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns false when no entry sits at 100% PWM, because the RPM at that point is the
        /// ceiling used below. Positive RPMs above that ceiling are zeroed unless they sit at 60,
        /// 70, 80, 90 or 100% PWM. Each non-positive entry is either forced to 0, when
        /// CheckZeroValue4NextAndPreviousValue sees a zero neighbour, or interpolated from its
        /// neighbours when its PWM is above 0%.
        /// </summary>
        public bool Adjust4VoltageMode(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
        {
            bool bSuccess = false;
            int fanSpeedDataCount = 0;
            int currentDataIndex = -1;
            int hundredPwmPercetageIndex = -1;
            float slope = 0;
            float newFanSpeed = 0;
            float hundredPwmRPM = 0;

            pbDataChanged = false;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            hundredPwmPercetageIndex = FanSpeedDataParser.IndexOfByPwmPercetage(pFanSpeedDatas.ToList(), 100f);

            if (hundredPwmPercetageIndex == -1)
            {
                return bSuccess;
            }

            hundredPwmRPM = pFanSpeedDatas[hundredPwmPercetageIndex].RPM;

            fanSpeedDataCount = pFanSpeedDatas.Count;

            for (int i = 0; i < fanSpeedDataCount; i++)
            {
                FanSpeedData fanSpeedData = pFanSpeedDatas[i];

                if (fanSpeedData == null)
                {
                    continue;
                }

                // This stop test comes before the ceiling test, so a 100% entry with 0 RPM halts
                // the walk instead of being compared.
                if (fanSpeedData.PwmPercetage == 100f && fanSpeedData.RPM == 0f)
                {
                    break;
                }

                if (fanSpeedData.RPM > 0f)
                {
                    if (fanSpeedData.RPM > hundredPwmRPM && 
                        fanSpeedData.PwmPercetage != 60f &&
                        fanSpeedData.PwmPercetage != 70f &&
                        fanSpeedData.PwmPercetage != 80f &&
                        fanSpeedData.PwmPercetage != 90f &&
                        fanSpeedData.PwmPercetage != 100f)
                    {
                        fanSpeedData.RPM = 0f;

                        if (!pbDataChanged)
                        {
                            pbDataChanged = true;
                        }
                    }

                    continue;
                }

                currentDataIndex = -1;

                currentDataIndex = pFanSpeedDatas.IndexOf(fanSpeedData);

                if (currentDataIndex < 0)
                {
                    continue;
                }

                // For an interior entry this checks only the following entry, so a zero that is
                // followed by another zero stays zero instead of being interpolated.
                if (CheckZeroValue4NextAndPreviousValue(currentDataIndex, pFanSpeedDatas))
                {
                    fanSpeedData.RPM = 0f;
                }
                else if (fanSpeedData.PwmPercetage > 0f)
                {
                    slope = 0;

                    CalcSlope(currentDataIndex, pFanSpeedDatas, out slope);

                    CalcFanSpeed(currentDataIndex, pFanSpeedDatas, slope, out newFanSpeed);

                    fanSpeedData.RPM = newFanSpeed;
                }

                // This is reached for every non-positive entry, so the flag is set even when the
                // entry is only rewritten as 0.
                if (!pbDataChanged)
                {
                    pbDataChanged = true;
                }
            }

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// In Rearrange, as in Adjust, voltage-mode tables go to Rearrange4VoltageMode and others to
        /// Rearrange4PwmMode; uncontrollable tables are left as they are and still count as success.
        /// </summary>
        public bool Rearrange(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            bool bSuccess = false;

            bool bRequestOutputBase = false;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = ModifyFanSpeedDatas4NegativeValue(
                ref pFanSpeedDatas,
                out bRequestOutputBase);

            if (!bSuccess)
            {
                return bSuccess;
            }

            if (FanSpeedDataParser.IsVoltageMode(pFanSpeedDatas.ToList()))
            {
                if (FanSpeedDataParser.IsControllable(
                pFanSpeedDatas,
                0.1))
                {
                    bSuccess = Rearrange4VoltageMode(ref pFanSpeedDatas);
                }
                else
                {
                    bSuccess = true;
                }
            }
            else
            {
                if (FanSpeedDataParser.IsControllable(
                pFanSpeedDatas,
                0.1))
                {
                    bSuccess = Rearrange4PwmMode(ref pFanSpeedDatas);
                }
                else
                {
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns false, touching nothing, when the first entry's RPM is 0. Otherwise the first
        /// RPM is the fixed reference. Each later RPM that is positive and not above that reference
        /// becomes the new floor, and any other value is replaced by the floor. For example, 1000,
        /// 1200, 800, 0, 900 becomes 1000, 1000, 800, 800, 900.
        /// </summary>
        public bool Rearrange4PwmMode(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            bool bSuccess = false;
            float tempRPM = 0;
            float fLowestRPM = 0;
            bool bFirstDataChecked = false;

            if(pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            //Don't touch fan PWM data if #2801 is value "0"
            if (pFanSpeedDatas[0].RPM == 0) 
            {
                return bSuccess;
            }

            bSuccess = true;

            foreach (FanSpeedData fanSpeedData in pFanSpeedDatas)
            {
                //Check the 1st data
                if (!bFirstDataChecked)
                {
                    // tempRPM keeps the first entry's RPM for the whole loop; it is not updated as
                    // lower speeds are found.
                    tempRPM = fanSpeedData.RPM;
                    fLowestRPM = fanSpeedData.RPM;
                    bFirstDataChecked = true;
                    continue;
                }

                if (fanSpeedData.RPM <= tempRPM && fanSpeedData.RPM > 0f)
                {
                    //Need to record the lowest speed
                    fLowestRPM = fanSpeedData.RPM;
                }
                else
                {
                    //Overwrite it to lowest fan speed
                    //Also used for the PWM>0% & RPM==0 condition
                    fanSpeedData.RPM = fLowestRPM;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Like Rearrange4PwmMode, this leaves the table alone and returns false when the first RPM
        /// is 0. A later entry is rebuilt by interpolation when its RPM is above the first entry's
        /// RPM. It is also rebuilt when its RPM is zero or less and the entry after it is non-zero.
        /// </summary>
        public bool Rearrange4VoltageMode(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            bool bSuccess = false;
            float tempSpeed = 0;
            bool bFirstDataChecked = false;
            int currentDataIndex = -1;
            float newFanSpeed = 0;
            float slope = 0;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            //Don't touch fan PWM data if #2801 is value "0"
            if (pFanSpeedDatas[0].RPM == 0f)
            {
                return bSuccess;
            }

            bSuccess = true;

            foreach (FanSpeedData fanSpeedData in pFanSpeedDatas)
            {
                if (!bFirstDataChecked)
                {
                    tempSpeed = fanSpeedData.RPM;
                    bFirstDataChecked = true;
                    continue;
                }

                currentDataIndex = -1;

                currentDataIndex = pFanSpeedDatas.IndexOf(fanSpeedData);

                if (currentDataIndex < 0)
                {
                    continue;
                }

                // A non-positive entry whose following neighbour is also zero keeps its value, so
                // runs of zeros are preserved.
                if (fanSpeedData.RPM > tempSpeed ||
                    (fanSpeedData.RPM <= 0f &&
                        !CheckZeroValue4NextAndPreviousValue(currentDataIndex, pFanSpeedDatas)))
                {
                    slope = 0;

                    CalcSlope(currentDataIndex, pFanSpeedDatas, out slope);

                    CalcFanSpeed(currentDataIndex, pFanSpeedDatas, slope, out newFanSpeed);

                    fanSpeedData.RPM = newFanSpeed;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Takes the slope in RPM per PWM percent from the two entries after the current one, or
        /// from the two before it when fewer than two follow. The slope is left at 0 when neither
        /// pair exists. For example, with entries at index 4 (50%, 1000) and index 5 (60%, 1200),
        /// index 3 gets (1200 - 1000) / (60 - 50) = 20.
        /// </summary>
        private void CalcSlope(int currentDataIndex, FanSpeedDataCollection fanSpeedDatas, out float pNewSlope)
        {
            int prevDataIndex = 0;
            int nextDataIndex = 0; // next of next

            pNewSlope = 0;

            if (fanSpeedDatas.Count == 0)
            {
                return;
            }

            if (currentDataIndex >= fanSpeedDatas.Count)
            {
                return;
            }

            prevDataIndex = currentDataIndex + 1;

            nextDataIndex = currentDataIndex + 2;

            // Near the end of the table the pair shifts to index-2 and index-1. This needs at
            // least two entries before the current one.
            if (nextDataIndex >= fanSpeedDatas.Count)
            {
                //Touch a bottom bound

                prevDataIndex = currentDataIndex - 2;

                nextDataIndex = currentDataIndex - 1;

                if (prevDataIndex < 0)
                {
                    return;
                }

                pNewSlope = (float)(fanSpeedDatas[nextDataIndex].RPM - fanSpeedDatas[prevDataIndex].RPM) /
                    (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[prevDataIndex].PwmPercetage);

                return;
            }

            pNewSlope = (float)(fanSpeedDatas[nextDataIndex].RPM - fanSpeedDatas[prevDataIndex].RPM) /
                (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[prevDataIndex].PwmPercetage);
        }

        /// <summary>
        /// Extrapolates the current entry's RPM from one neighbour using the slope from CalcSlope.
        /// A slope of zero or less copies that neighbour's RPM unchanged.
        /// </summary>
        private void CalcFanSpeed(int currentDataIndex, FanSpeedDataCollection fanSpeedDatas, float slope, out float pNewFanSpeed)
        {
            int prevDataIndex = 0;
            int nextDataIndex = 0;

            pNewFanSpeed = 0;

            if (fanSpeedDatas.Count == 0)
            {
                return;
            }

            if (currentDataIndex >= fanSpeedDatas.Count)
            {
                return;
            }

            // Normally works back from the next entry. Continuing the CalcSlope example, index 3
            // at 40% gets 1000 - 20 × (50 - 40) = 800.
            prevDataIndex = currentDataIndex;

            nextDataIndex = currentDataIndex + 1;

            if (nextDataIndex >= fanSpeedDatas.Count)
            {
                //Touch a bottom bound

                prevDataIndex = currentDataIndex - 1;

                nextDataIndex = currentDataIndex;

                if (prevDataIndex < 0)
                {
                    return;
                }

                // At the last entry it works forward from the previous one. For example, a
                // previous entry at 90% and 1800 RPM with slope 20 gives 1800 + 20 × (100 - 90) =
                // 2000 for 100%.
                if (slope > 0f)
                {
                    pNewFanSpeed = fanSpeedDatas[prevDataIndex].RPM +
                        (slope * (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[prevDataIndex].PwmPercetage));
                }
                else
                {
                    pNewFanSpeed = fanSpeedDatas[prevDataIndex].RPM;
                }

                return;
            }

            if (slope > 0f)
            {
                pNewFanSpeed = fanSpeedDatas[nextDataIndex].RPM -
                    (slope * (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[prevDataIndex].PwmPercetage));
            }
            else
            {
                pNewFanSpeed = fanSpeedDatas[nextDataIndex].RPM;
            }
        }

        /// <summary>
        /// Returns false for tables with fewer than two entries or an index out of range. The first
        /// entry checks its next neighbour, and the last entry checks its previous neighbour.
        /// </summary>
        private bool CheckZeroValue4NextAndPreviousValue(
            int currentDataIndex,
            FanSpeedDataCollection fanSpeedDatas)
        {
            bool bSuccess = false;

            bool bPreviousValueCheckResult = false;

            bool bNextValueCheckResult = false;

            int maximumDataIndex = 0;

            int previousDataIndex = 0;
            
            int nextDataIndex = 0;

            if (fanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }
            else if (fanSpeedDatas.Count == 1)
            {
                return bSuccess;
            }

            if (currentDataIndex >= fanSpeedDatas.Count)
            {
                return bSuccess;
            }

            maximumDataIndex = fanSpeedDatas.Count - 1;

            if (currentDataIndex == 0)
            {
                nextDataIndex = currentDataIndex + 1;

                bSuccess = (fanSpeedDatas[nextDataIndex].RPM == 0);
            }
            else if (currentDataIndex == maximumDataIndex)
            {
                previousDataIndex = currentDataIndex - 1;

                bSuccess = (fanSpeedDatas[previousDataIndex].RPM == 0);
            }
            else if (currentDataIndex > 0 && currentDataIndex < maximumDataIndex)
            {
                previousDataIndex = currentDataIndex - 1;

                nextDataIndex = currentDataIndex + 1;

                bPreviousValueCheckResult = (fanSpeedDatas[previousDataIndex].RPM == 0);

                bNextValueCheckResult = (fanSpeedDatas[nextDataIndex].RPM == 0);

                // Working through the branches, an interior result is true exactly when the next
                // entry's RPM is 0; the previous entry does not change the outcome.
                if (bPreviousValueCheckResult && bNextValueCheckResult == true)
                {
                    bSuccess = true;
                }
                else
                {
                    if (!bPreviousValueCheckResult)
                    {
                        if (bNextValueCheckResult)
                        {
                            bSuccess = true;
                        }
                    }
                }

            }

            return bSuccess;
        }

        /// <summary>
        /// Assumes every entry is non-null and reports through pbDataChanged whether any RPM was
        /// reset.
        /// </summary>
        private bool ModifyFanSpeedDatas4NegativeValue(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
        {
            bool bSuccess = false;

            pbDataChanged = false;

            if (pFanSpeedDatas == null)
            {
                return bSuccess;
            }

            if (pFanSpeedDatas.Count == 0)
            {
                return bSuccess;
            }

            for (int i = 0; i < pFanSpeedDatas.Count; i++)
            {
                // Written as !(RPM >= 0) so that a NaN RPM, for which every comparison is false,
                // is also reset to 0 along with negative values.
                if (!(pFanSpeedDatas[i].RPM >= 0))
                {
                    pFanSpeedDatas[i].RPM = 0;

                    if (!pbDataChanged)
                    {
                        pbDataChanged = true;
                    }
                }
            }
            
            bSuccess = true;

            return bSuccess;
        }
    }
}
