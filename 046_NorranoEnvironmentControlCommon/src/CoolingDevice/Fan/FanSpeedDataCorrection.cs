/*
 * Repairs a fan-speed curve held in a FanSpeedDataCollection, where each entry pairs a
 * PwmPercetage with a measured RPM, by editing the entries in place. Adjust and Rearrange share
 * the same front end. They first set negative or NaN RPM values to 0, then ask FanSpeedDataParser
 * whether the curve is in voltage mode and is controllable at threshold 0.1, and pass the curve to
 * a voltage or a PWM variant. A curve that is not controllable is left as it is and reported as a
 * success. The PWM variants copy a kept reading into gaps, while the voltage variants and
 * Adjust4PwmModeWithCalculation estimate a missing RPM by calling CalcSlope and then CalcFanSpeed
 * on the same index. Each correction loop walks the entries from first to last and rewrites them
 * as it goes, so later decisions can see values already changed earlier in the same pass.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.FlowIndicator;

using System;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// 風扇轉速資料修正工具
    /// </summary>
    public class FanSpeedDataCorrection
        {
            /// <summary>
            /// 嘗試修正DataCollection
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Adjust(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
            {
                // Returns false for a null or empty collection, when the negative-value pass
                // fails, or when any step throws. Otherwise it returns the result of the chosen
                // mode correction, or true when the curve is not controllable and only the
                // negative clean-up was done. pbDataChanged reports whether either pass wrote to
                // an entry.
                bool result = false;
                // TempResult01 receives the change flag of the mode correction and TempResult03
                // that of the negative clean-up; the finally block merges them.
                bool TempResult01 = false;
                bool TempResult03 = false;
                // The out parameter has to be assigned before the early returns below can leave
                // the method.
                pbDataChanged = false;

                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                try
                {
                    // Step 01: 修改FanSpeedDatas內的負值(改為0)
                    result = this.ModifyFanSpeedDatas4NegativeValue(ref pFanSpeedDatas, out TempResult03);
                    // Clearing negatives first means the mode corrections only meet a missing
                    // reading as exactly 0, which they test with RPM > 0 and RPM == 0.
                    if (result == false)
                    {
                        return result;
                    }

                    // Step 02: 檢查PWM/Voltage開關機內容是否正確
                    if (FanSpeedDataParser.IsVoltageMode(pFanSpeedDatas.ToList()))
                    {
                        // The same 0.1 threshold is used in both branches here and in Rearrange,
                        // so both entry points make the same controllable decision for the same
                        // data.
                        if (FanSpeedDataParser.IsControllable(pFanSpeedDatas, 0.1))
                        {
                            result = this.Adjust4VoltageMode(ref pFanSpeedDatas, out TempResult01);
                        }
                        else
                        {
                            // 不派遣adjust工作
                            result = true;
                        }
                    }
                    else
                    {
                        if (FanSpeedDataParser.IsControllable(pFanSpeedDatas, 0.1))
                        {
                            result = this.Adjust4PwmMode(ref pFanSpeedDatas, out TempResult01);
                        }
                        else
                        {
                            // 不派遣adjust工作.
                            result = true;
                        }
                    }
                }
                catch
                {
                    // Any exception from the parser or the corrections becomes false; entries
                    // rewritten before the throw keep their new values.
                    result = false;
                }
                finally 
                {
                    // The finally block also runs on the early return after a failed clean-up, so
                    // a change made by either pass is reported even when the result is false.
                    if ((TempResult03 == true) || (TempResult01 == true)) 
                    {
                        pbDataChanged = true;
                    }
                }

                return result;
            }

            /// <summary>
            /// 用PWM Mode作修正
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Adjust4PwmMode(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
            {
                // Fills gaps by carrying values forward. Each entry at 0 or below takes the last
                // positive RPM seen before it, or 0 if none has been seen yet. For example, RPM
                // 500, 0, 0, 800 becomes 500, 500, 500, 800. Null entries are skipped and do not
                // reset the carried value. Returns false only for an empty collection and true
                // after the pass.
                bool result = false;
                float storeFanSpeedValue = 0;
                int totalDataCount = 0;
                pbDataChanged = false;

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                totalDataCount = pFanSpeedDatas.Count;
                for (int pwmSpeedIterator = 0; pwmSpeedIterator < totalDataCount; pwmSpeedIterator++)
                {
                    FanSpeedData currentData = pFanSpeedDatas[pwmSpeedIterator];
                    if (currentData != null)
                    {
                        // A 100 % entry that reads 0 ends the pass, so that entry and every entry
                        // after it stay untouched.
                        if ((currentData.PwmPercetage == 100) && (currentData.RPM == 0))
                        {
                            // PWM 100時轉速為0，就不再往下修正.
                            break;
                        }

                        if (currentData.RPM > 0)
                        {
                            storeFanSpeedValue = currentData.RPM;
                            continue;
                        }
                        else
                        {
                            // The flag is raised on any write here, including when a leading zero
                            // is overwritten with the carried value 0.
                            currentData.RPM = storeFanSpeedValue;
                            if (pbDataChanged == false)
                            {
                                pbDataChanged = true;
                            }
                        }
                    }
                }

                result = true;
                return result;
            }

            /// <summary>
            /// 用PWM Mode作修正.(附帶slope計算)
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Adjust4PwmModeWithCalculation(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
            {
                // Unlike Adjust4PwmMode, each entry at 0 or below gets an estimate from the slope
                // of other entries instead of a copied value; positive entries are kept. Returns
                // false for a null or empty collection, otherwise true even if nothing was
                // written. Like the other passes, it stops at a 100 % entry that reads 0.
                bool result = false;
                float storeFanSpeedValue = 0;
                int totalDataCount = 0;

                int zeroValueDataIndexInArray = 0;
                float currentSlope = 0;
                pbDataChanged = false;

                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                result = true;
                totalDataCount = pFanSpeedDatas.Count;
                for (int pwmSpeedIterator = 0; pwmSpeedIterator < totalDataCount; pwmSpeedIterator++)
                {
                    FanSpeedData currentData = pFanSpeedDatas[pwmSpeedIterator];
                    if (currentData != null)
                    {
                        if ((currentData.PwmPercetage == 100) && (currentData.RPM == 0))
                        {
                            // PWM 100時轉速為0，就不再往下修正.
                            break;
                        }

                        if (currentData.RPM > 0)
                        {
                            continue;
                        }
                        else
                        {
                            // The position found here is the index that both CalcSlope and
                            // CalcFanSpeed work from.
                            zeroValueDataIndexInArray = pFanSpeedDatas.IndexOf(currentData);

                            // 1.計算slope
                            this.CalcSlope(zeroValueDataIndexInArray, pFanSpeedDatas, out currentSlope);

                            // 2.計算FanSpeed值
                            if (currentSlope != 0)
                            {
                                // A slope of 0 leaves the entry at 0 and the flag unchanged; this
                                // includes the case where CalcSlope has too few entries to work
                                // with. A negative slope still writes, and CalcFanSpeed then
                                // copies a neighbour's RPM.
                                this.CalcFanSpeed(zeroValueDataIndexInArray, pFanSpeedDatas, currentSlope, out storeFanSpeedValue);
                                currentData.RPM = storeFanSpeedValue;
                                if (pbDataChanged == false)
                                {
                                    pbDataChanged = true;
                                }
                            }
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// 用Voltage Mode作修正
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Adjust4VoltageMode(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
            {
                // Uses the RPM of the entry that FanSpeedDataParser reports for PwmPercetage 100
                // as a ceiling. In one forward pass it zeroes readings above that ceiling outside
                // the 60 to 100 checkpoints and re-estimates zero readings from nearby entries.
                // Returns false for a null or empty collection or when no 100 % entry is found,
                // otherwise true.
                bool result = false;

                int totalDataCount = 0;
                int zeroValueDataIndexInArray = -1;
                int _MAX_PWM_DATA_INDEX = -1; // PWM 為 100 所在的index位置

                float currentSlope = 0;
                float new_FanSpeedDataValue = 0;
                float currentFanSpeedMax = 0;

                pbDataChanged = false;

                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                // 取得PWM 100的index位置
                _MAX_PWM_DATA_INDEX = FanSpeedDataParser.IndexOfByPwmPercetage(pFanSpeedDatas.ToList(), 100);
                if (_MAX_PWM_DATA_INDEX == -1)
                {
                    return result;
                }

                // For example, if the 100 % entry reads 2000, an entry at 40 % reading 2100 is set
                // to 0, while an entry at 80 % reading 2100 is kept.
                currentFanSpeedMax = pFanSpeedDatas[_MAX_PWM_DATA_INDEX].RPM;

                totalDataCount = pFanSpeedDatas.Count;
                for (int voltageSpeedIterator = 0; voltageSpeedIterator < totalDataCount; voltageSpeedIterator++)
                {
                    FanSpeedData currentData = pFanSpeedDatas[voltageSpeedIterator];

                    if (currentData != null)
                    {
                        if ((currentData.PwmPercetage == 100) && (currentData.RPM == 0))
                        {
                            // 看到100 v時，多半後面的數據都是0了吧，這邊作輔助.
                            break;
                        }

                        if (currentData.RPM > 0)
                        {
                            // V出值大於PWM100且不在60~100的檢查點時，先填0暫時忽略之.
                            if (
                                (currentData.RPM > currentFanSpeedMax) &&
                                (currentData.PwmPercetage != 60) &&
                                (currentData.PwmPercetage != 70) &&
                                (currentData.PwmPercetage != 80) &&
                                (currentData.PwmPercetage != 90) &&
                                (currentData.PwmPercetage != 100))
                            {
                                currentData.RPM = 0;
                                if (pbDataChanged == false)
                                {
                                    pbDataChanged = true;
                                }
                            }
                        }
                        else
                        {
                            zeroValueDataIndexInArray = -1;
                            zeroValueDataIndexInArray = pFanSpeedDatas.IndexOf(currentData);

                            // When the neighbour test reports a zero neighbour, the entry stays at
                            // 0. For the first or a middle entry that means the next entry is 0;
                            // for the last entry it means the previous one is. Otherwise an entry
                            // above 0 % is estimated, and an entry at 0 % keeps its 0.
                            if (zeroValueDataIndexInArray >= 0)
                            {
                                // 1.計算slope
                                if (this.CheckZeroValue4NextAndPreviousValue(zeroValueDataIndexInArray, pFanSpeedDatas))
                                {
                                    // 週邊數值檢查為0時，就略過Slope計算.
                                    currentData.RPM = 0;
                                }
                                else
                                {
                                    // 只在PWM Percentage不為0時作Slope計算.
                                    if (currentData.PwmPercetage > 0)
                                    {
                                        // For example, at index 2 with PwmPercetage 20, and
                                        // entries 3 and 4 at 30 % / 600 and 40 % / 800, the slope
                                        // is (800 - 600) / (40 - 30) = 20 and the new RPM is 600 -
                                        // 20 * (30 - 20) = 400.
                                        currentSlope = 0;
                                        this.CalcSlope(zeroValueDataIndexInArray, pFanSpeedDatas, out currentSlope);

                                        // 2.計算FanSpeed值
                                        this.CalcFanSpeed(zeroValueDataIndexInArray, pFanSpeedDatas, currentSlope, out new_FanSpeedDataValue);
                                        currentData.RPM = new_FanSpeedDataValue;
                                    }
                                }

                                // The flag is raised for every zero entry that is reached,
                                // including entries that are left at 0.
                                if (pbDataChanged == false)
                                {
                                    pbDataChanged = true;
                                }
                            }
                        }
                    }
                }

                result = true;
                return result;
            }

            /// <summary>
            /// 做rearrange調整FanSpeedDatas的排列值
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Rearrange(ref FanSpeedDataCollection pFanSpeedDatas)
            {
                // Uses the same front end as Adjust, but without exception handling and without a
                // change flag. Negatives are cleared, then the voltage or PWM rearrange runs if
                // the curve is controllable. A curve that is not controllable returns true
                // unchanged. A false result from the chosen rearrange is passed straight back.
                bool result = false;
                bool TempResult03 = false;
                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                // Step 01: 清除負值
                result = this.ModifyFanSpeedDatas4NegativeValue(ref pFanSpeedDatas, out TempResult03);
                if (result == false)
                {
                    return result;
                }

                // Step 02: 再判斷Mode.
                if (FanSpeedDataParser.IsVoltageMode(pFanSpeedDatas.ToList()))
                {
                    if (FanSpeedDataParser.IsControllable(pFanSpeedDatas, 0.1))
                    {
                        result = this.Rearrange4VoltageMode(ref pFanSpeedDatas);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    if (FanSpeedDataParser.IsControllable(pFanSpeedDatas, 0.1))
                    {
                        result = this.Rearrange4PwmMode(ref pFanSpeedDatas);
                    }
                    else
                    {
                        result = true;
                    }
                }

                return result;
            }

            /// <summary>
            /// 進行Rearrange for PWM mode.
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Rearrange4PwmMode(ref FanSpeedDataCollection pFanSpeedDatas)
            {
                // Caps later readings using the first reading. fanSpeedMinValue is set once from
                // the first entry and never updated. Every later entry that is above it, or is 0
                // or below, is overwritten with the most recent kept value. For example, 1000,
                // 800, 1200, 0, 600 becomes 1000, 800, 800, 800, 600.
                bool result = false;
                float fanSpeedMinValue = 0;
                float fanSpeedCurrentValue = 0;
                bool bFindAndSaveMinValue = false;

                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                // check PWM
                if (pFanSpeedDatas[0].RPM == 0)
                {
                    // A first reading of 0 gives no reference value, so the collection is left
                    // unchanged and false is returned.
                    return result;
                }

                result = true;

                foreach (FanSpeedData currentData in pFanSpeedDatas)
                {
                    if (bFindAndSaveMinValue == false)
                    {
                        fanSpeedMinValue = currentData.RPM;
                        fanSpeedCurrentValue = currentData.RPM;
                        bFindAndSaveMinValue = true;
                    }
                    else
                    {
                        // 「<=」小於等於的判斷是解決當前和上一個值相同時，用上一個當前的值作改變。
                        if (
                            (currentData.RPM <= fanSpeedMinValue) && 
                            (currentData.RPM > 0)
                            )
                        {
                            // A kept reading becomes the replacement value for the rejected
                            // entries that follow it.
                            fanSpeedCurrentValue = currentData.RPM;
                        }
                        else
                        {
                            // Just after the first entry the replacement value is the first
                            // reading itself, because fanSpeedCurrentValue starts from it.
                            currentData.RPM = fanSpeedCurrentValue;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// 進行Rearrange for Voltage mode.
            /// </summary>
            /// <param name="pFanSpeedDatas"></param>
            /// <returns></returns>
            public bool Rearrange4VoltageMode(ref FanSpeedDataCollection pFanSpeedDatas)
            {
                // Also uses the first reading as a fixed reference, but re-estimates entries
                // instead of copying values. An entry is re-estimated with CalcSlope and
                // CalcFanSpeed when it is above the reference, or when it is 0 and the neighbour
                // test finds no zero neighbour. Because entries are rewritten during the pass,
                // estimates for the last two positions read earlier entries that may already have
                // changed.
                bool result = false;
                float fanSpeedMinValue = 0;
                bool bFindAndSaveMinValue = false;
                int zeroValueDataIndexInArray = -1;
                float currentSlope = 0;
                float new_FanSpeedDataValue = 0;

                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                // check PWM
                if (pFanSpeedDatas[0].RPM == 0)
                {
                    return result;
                }

                result = true;

                foreach (FanSpeedData currentData in pFanSpeedDatas)
                {
                    if (bFindAndSaveMinValue == false)
                    {
                        fanSpeedMinValue = currentData.RPM;
                        bFindAndSaveMinValue = true;
                    }
                    else
                    {
                        zeroValueDataIndexInArray = -1;
                        zeroValueDataIndexInArray = pFanSpeedDatas.IndexOf(currentData);

                        if (zeroValueDataIndexInArray >= 0)
                        {
                            // 「<=」小於等於的判斷是解決當前和上一個值相同時，用上一個當前的值作改變。
                            if (
                                (currentData.RPM <= fanSpeedMinValue) &&
                                (currentData.RPM > 0 || this.CheckZeroValue4NextAndPreviousValue(zeroValueDataIndexInArray, pFanSpeedDatas))
                            )
                            {
                                // 條件一: 當前值要小於等於之前的值
                                // 條件二: 有兩種情形，某一項成立時為條件二成立
                                // (1)當前值要大於0.
                                // (2)周邊數值檢查為0時為成立.

                                continue;
                            }
                            else
                            {
                                currentSlope = 0;
                                // For example, with reference 1000, an entry at 50 % reading 1200,
                                // followed by entries at 60 % / 900 and 70 % / 1000, gets slope 10
                                // and becomes 900 - 10 * (60 - 50) = 800.
                                this.CalcSlope(zeroValueDataIndexInArray, pFanSpeedDatas, out currentSlope);

                                // 2.計算FanSpeed值
                                new_FanSpeedDataValue = 0;
                                this.CalcFanSpeed(zeroValueDataIndexInArray, pFanSpeedDatas, currentSlope, out new_FanSpeedDataValue);
                                currentData.RPM = new_FanSpeedDataValue;
                            }
                        }
                    }
                }
                return result;
            }

            private void CalcSlope(int currentDataIndex, FanSpeedDataCollection fanSpeedDatas, out float pNewSlope)
            {
                // Computes RPM change per percent from two other entries. Normally these are the
                // two entries after the current index; when the second of those would be past the
                // end, it uses the two entries before the index. The slope is 0 for an empty
                // collection, an index past the end, or a position near the end with fewer than
                // two entries before it.
                int previousDataIndex = 0;
                int nextDataIndex = 2;
                pNewSlope = 0;

                if (fanSpeedDatas.Count == 0)
                {
                    return;
                }

                if (currentDataIndex >= fanSpeedDatas.Count)
                {
                    return;
                }

                previousDataIndex = currentDataIndex + 1;
                nextDataIndex = currentDataIndex + 2;

                // 如果next值超出範圍時，改從元素使用，往下算.
                if (nextDataIndex >= fanSpeedDatas.Count)
                {
                    // For example, in a five-entry list, index 3 uses indexes 1 and 2, and index 4
                    // uses indexes 2 and 3.
                    previousDataIndex = currentDataIndex - 2;
                    nextDataIndex = currentDataIndex - 1;

                    if (previousDataIndex < 0)
                    {
                        return;
                    }

                    pNewSlope = (fanSpeedDatas[nextDataIndex].RPM - fanSpeedDatas[previousDataIndex].RPM) / (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[previousDataIndex].PwmPercetage);
                }
                else
                {
                    pNewSlope = (fanSpeedDatas[nextDataIndex].RPM - fanSpeedDatas[previousDataIndex].RPM) / (fanSpeedDatas[nextDataIndex].PwmPercetage - fanSpeedDatas[previousDataIndex].PwmPercetage);
                }
            }

            private void CalcFanSpeed(int currentDataIndex, FanSpeedDataCollection fanSpeedDatas, Single slope, out float pNewFanSpeed)
            {
                // Projects an RPM for the current index along the slope from a neighbour. Normally
                // it works back from the next entry to the current percentage; for the last entry
                // it works forward from the previous entry. A slope of 0 or below skips the
                // projection and copies that neighbour's RPM. The result is 0 for an empty
                // collection or an index past the end.
                int currentPwmIndex = 0;
                int pairPwmIndex = 2;
                pNewFanSpeed = 0;

                if (fanSpeedDatas.Count == 0)
                {
                    return;
                }

                if (currentDataIndex >= fanSpeedDatas.Count)
                {
                    return;
                }

                currentPwmIndex = currentDataIndex;
                pairPwmIndex = currentDataIndex + 1;

                // 如果next值超出範圍時，改從元素使用，往下算.
                if (pairPwmIndex >= fanSpeedDatas.Count)
                {
                    // For example, with the previous entry at 80 % / 800, the last entry at 100 %
                    // and a slope of 10, the result is 800 + 10 * (100 - 80) = 1000.
                    currentPwmIndex = currentDataIndex - 1;
                    pairPwmIndex = currentDataIndex;

                    if (currentPwmIndex < 0)
                    {
                        return;
                    }

                    if (slope > 0)
                    {
                        pNewFanSpeed = fanSpeedDatas[currentPwmIndex].RPM + slope * (fanSpeedDatas[pairPwmIndex].PwmPercetage - fanSpeedDatas[currentPwmIndex].PwmPercetage);
                    }
                    else
                    {
                        pNewFanSpeed = fanSpeedDatas[currentPwmIndex].RPM;
                    }
                }
                else
                {
                    if (slope > 0)
                    {
                        pNewFanSpeed = fanSpeedDatas[pairPwmIndex].RPM - slope * (fanSpeedDatas[pairPwmIndex].PwmPercetage - fanSpeedDatas[currentPwmIndex].PwmPercetage);
                    }
                    else
                    {
                        pNewFanSpeed = fanSpeedDatas[pairPwmIndex].RPM;
                    }
                }
            }

            private bool CheckZeroValue4NextAndPreviousValue(int currentDataIndex, FanSpeedDataCollection fanSpeedDatas)
            {
                // Reports whether the neighbour on one side reads 0. For the first and middle
                // entries that neighbour is the next entry; for the last entry it is the previous
                // one. Returns false for collections with fewer than two entries or for an index
                // past the end.
                bool result = false;
                bool existZeroValue1 = false;
                bool existZeroValue2 = false;
                int maxIndexInArray;
                int previousIndexInArray = 0;
                int nextIndexInArray = 0;
                if (fanSpeedDatas.Count == 0) { return result; }
                if (fanSpeedDatas.Count == 1) { return result; }
                if (currentDataIndex >= fanSpeedDatas.Count) { return result; }

                maxIndexInArray = fanSpeedDatas.Count - 1;

                if (currentDataIndex == 0)
                {
                    nextIndexInArray = currentDataIndex + 1;
                    result = (fanSpeedDatas[nextIndexInArray].RPM == 0);
                }
                else if (currentDataIndex == maxIndexInArray)
                {
                    previousIndexInArray = currentDataIndex - 1;
                    result = (fanSpeedDatas[previousIndexInArray].RPM == 0);
                }
                else if (currentDataIndex > 0 && currentDataIndex < maxIndexInArray)
                {
                    previousIndexInArray = currentDataIndex - 1;
                    nextIndexInArray = currentDataIndex + 1;
                    existZeroValue1 = (fanSpeedDatas[previousIndexInArray].RPM == 0);
                    existZeroValue2 = (fanSpeedDatas[nextIndexInArray].RPM == 0);
                    // Both neighbours at zero, or only the next at zero, give true, while only the
                    // previous at zero gives false. So for a middle entry the result equals
                    // whether the next entry is 0.
                    if (existZeroValue1 && existZeroValue2 != false)
                    {
                        result = true;
                    }
                    else if (!existZeroValue1)
                    {
                        if (existZeroValue2)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }

            private bool ModifyFanSpeedDatas4NegativeValue(ref FanSpeedDataCollection pFanSpeedDatas, out bool pbDataChanged)
            {
                // Sets each negative RPM to 0 and reports through pbDataChanged whether anything
                // was written. Returns false only for a null or empty collection.
                bool result = false;
                pbDataChanged = false;
                if (pFanSpeedDatas == null)
                {
                    return result;
                }

                if (pFanSpeedDatas.Count == 0)
                {
                    return result;
                }

                result = true;
                for (int indexInArray = 0; indexInArray < pFanSpeedDatas.Count; indexInArray++)
                {
                    // The negated comparison also catches NaN, because NaN >= 0 is false, so NaN
                    // readings become 0 as well.
                    if (!(pFanSpeedDatas[indexInArray].RPM >= 0))
                    {
                        pFanSpeedDatas[indexInArray].RPM = 0;

                        if (pbDataChanged == false)
                        {
                            pbDataChanged = true;
                        }
                    }
                }

                return result;
            }
        }
}
