/*
 * Converts between the list-of-curves format (SmartGuardianFanConfig and its collection) and
 * SmartFanControlConfig, which keeps one base curve in FanConfig plus a list of extra segments in
 * ExtraVectorConfigs. It also answers which segment a temperature falls in. The three To overloads
 * translate in either direction, either splitting a single curve into three extra segments or
 * chaining PWM values from segment to segment. GetStartPWMs walks the segments in order, carrying
 * the previous segment's start temperature and PWM forward to find where each segment starts.
 * SmartFanMultiCurveConfigConverter.TranslatePwm relies on it together with IndexOf. Copy updates
 * an existing config in place, while CopyEx rebuilds the segment list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.Maths;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class SmartFanControlConfigConverter
    {
        #region for backward compatibility

        /// <summary>
        /// Entry 0 becomes the base curve, and each later entry becomes one extra segment that
        /// takes only its start temperature and slope. Every segment's RangeSelection comes from
        /// entry 0's DeltaTemperature. An empty source or a null destination returns with the
        /// destination unchanged; otherwise any existing segments are dropped first.
        /// </summary>
        public static void To(SmartGuardianFanConfigCollection sourceData,
                                 ref SmartFanControlConfig destinationData)
        {
            if (sourceData.Count == 0) { return; }
            if (destinationData == null) { return; }

            if (destinationData.ExtraVectorConfigs.Count > 0)
            {
                destinationData.ExtraVectorConfigs.Clear();
            }

            // 第一條曲線 : 轉換固定曲線資訊                
            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData[0].TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData[0].TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData[0].TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData[0].StartPWM;
            destinationData.FanConfig.Slope = sourceData[0].Slope;
            destinationData.FanConfig.DeltaTemperature = sourceData[0].DeltaTemperature;
            destinationData.FanConfig.TargetZoneBoundary = sourceData[0].TargetZoneBoundary;
            destinationData.FanConfig.FanSpeed = sourceData[0].FanSpeed;

            // A single entry yields a base curve with no extra segments.
            if (sourceData.Count == 1) { return; }

            // 第2條曲線之後 : 轉換額外區間曲線資訊
            for (int i = 1; i < sourceData.Count; i++)
            {
                byte targetFullLimit = 0;
                // Only the entry at index 3 gets FullLimit 100. With four entries the last segment
                // is the one marked for full speed; with five or more, the segments after index 3
                // get 0 again.
                if (i == 3)
                {
                    targetFullLimit = 100;
                }

                destinationData.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                {
                    StartLimit = sourceData[i].TemperatureLimitValueOfFanStart,
                    Slope = sourceData[i].Slope,
                    TemperatureInputSelection = 0,
                    RangeSelection = sourceData[0].DeltaTemperature,
                    FullLimit = targetFullLimit
                });
            }
        }

        /// <summary>
        /// Splits one curve into the base curve plus three evenly stepped extra segments that end
        /// below the full-speed temperature, each reusing the source slope and DeltaTemperature.
        /// Example: start 30 and full speed 80 give a range of 50, an interval of 12.5, a step of
        /// 10 and segment starts of 50, 60 and 70. Start 40 and full 80 give an interval of 10, a
        /// step of 4 and starts of 68, 72 and 76.
        /// </summary>
        public static void To(SmartGuardianFanConfig sourceData,
                                 ref SmartFanControlConfig destinationData)
        {
            #region 宣告
            SmartGuardianFanConfig defaultValue = new SmartGuardianFanConfig();
            float tempRange = 0.0f, extraInterval = 0.0f;
            int extraNum = 0, compatibleExtraNum = 3, startPoint = 0;
            #endregion

            #region 參數檢查
            // A source equal to a freshly built instance (all zero, with FanSpeed not compared) is
            // treated as no curve, so the destination is left untouched.
            if (defaultValue.Equals(sourceData)) { return; }
            if (destinationData == null) { return; }
            #endregion
            
            // 重置FanExtraVectorConfigs
            if (destinationData.ExtraVectorConfigs.Count > 0)
            {
                destinationData.ExtraVectorConfigs.Clear();
            }

            // The byte subtraction is done in int, so a full-speed limit at or below the start
            // limit gives a range of zero or less. In that case the segments have already been
            // cleared, but FanConfig is not written.
            tempRange = sourceData.TemperatureLimitValueOfFanFullSpeed - sourceData.TemperatureLimitValueOfFanStart;
            if (tempRange <= 0) { return; } 

            #region 轉換固定曲線資訊
            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData.TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData.TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData.StartPWM;
            destinationData.FanConfig.Slope = sourceData.Slope;
            destinationData.FanConfig.DeltaTemperature = sourceData.DeltaTemperature;
            destinationData.FanConfig.TargetZoneBoundary = sourceData.TargetZoneBoundary;
            // FanSpeed is reset to 0 rather than copied from the source.
            destinationData.FanConfig.FanSpeed = 0; 
            #endregion

            extraNum = compatibleExtraNum;
            // The interval only picks the step size below. Above 10 gives a step of 10, and 4
            // through 10 gives 4. Under 4 means a range under 16; then no segments are made,
            // although the base curve has already been written.
            extraInterval = tempRange / (extraNum + 1);

            int divide = 0;
            if (extraInterval > 10) { divide = 10; }
            else if (extraInterval >= 4) { divide = 4; }
            else { divide = 0; }

            if (divide == 0) { return; }

            // The step never exceeds the interval, so startPoint = full − 3 × step is at least
            // full − ¾ × range and stays above the start limit. The byte conversion below
            // therefore never sees a negative value.
            startPoint = sourceData.TemperatureLimitValueOfFanFullSpeed - (extraNum * divide);

            for (int i = 0; i < extraNum; i++)
            {
                int currentStartPoint = 0;
                if (i > 0)
                {
                    // Segment i starts i steps after startPoint; the branch for i == 0 gives the
                    // same value as this formula.
                    currentStartPoint = startPoint + (i * divide);
                }
                else
                {
                    currentStartPoint = startPoint;
                }

                byte targetFullLimit = 0;
                // The last extra segment reaches full speed.
                if (i == extraNum - 1)
                {
                    targetFullLimit = 100;
                }

                #region 轉換額外區間曲線資訊
                destinationData.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                {
                    StartLimit = System.Convert.ToByte(currentStartPoint),
                    Slope = sourceData.Slope,
                    TemperatureInputSelection = 0,
                    RangeSelection = sourceData.DeltaTemperature,
                    FullLimit = targetFullLimit
                });
                #endregion
            }
        }

        /// <summary>
        /// Rebuilds the list form: the base curve first, then one entry per extra segment. Each
        /// extra entry has full speed fixed at 100 and copies the off limit, DeltaTemperature and
        /// zone boundary from the base curve. Entries are appended, so destinationData must not be
        /// null. The previous-segment lookup below assumes the list was empty on entry.
        /// </summary>
        public static void To(SmartFanControlConfig sourceData,
                                 ref SmartGuardianFanConfigCollection destinationData)
        {
            int prevNo = 0;
            float targetFanPWM = 0.0f;
            byte currentFanPWM = 0;

            #region 載入第一條固定曲線資訊(第一條曲線)

            destinationData.Add(new SmartGuardianFanConfig()
            {
                TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff,
                TemperatureLimitValueOfFanStart = sourceData.FanConfig.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFanFullSpeed = sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed,
                StartPWM = sourceData.FanConfig.StartPWM,
                Slope = sourceData.FanConfig.Slope,
                DeltaTemperature = sourceData.FanConfig.DeltaTemperature,
                TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary,
                FanSpeed = 0
            });

            #endregion

            #region 載入其他額外區間的曲線資訊
            for (int i = 0; i < sourceData.ExtraVectorConfigs.Count; i++)
            {
                SmartGuardianFanConfig prevConfig = null;

                var newConfig = new SmartGuardianFanConfig();
                newConfig.TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff;
                newConfig.TemperatureLimitValueOfFanStart = System.Convert.ToByte(sourceData.ExtraVectorConfigs[i].StartLimit);
                newConfig.TemperatureLimitValueOfFanFullSpeed = 100;
                newConfig.Slope = sourceData.ExtraVectorConfigs[i].Slope;
                newConfig.DeltaTemperature = sourceData.FanConfig.DeltaTemperature;
                newConfig.TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary;

                #region 轉換起始點PWM                
                currentFanPWM = 0;

                // The first segment's start PWM is the base curve's line extended to the segment's
                // start temperature through SlopeConvertor.ToPwm.
                if (i == 0)
                {
                    // 之後的曲線起始點 = 第一條曲線算出來的PWM值
                    SlopeConvertor.ToPwm(sourceData.FanConfig.Slope,
                                               sourceData.FanConfig.TemperatureLimitValueOfFanStart,
                                               sourceData.FanConfig.StartPWM,
                                               newConfig.TemperatureLimitValueOfFanStart,
                                               out targetFanPWM);
                }
                else
                {
                    // 之後的曲線起始點 = 前一條後面延伸算出來PWM值
                    prevNo = i;
                    // With a list that was empty on entry, index i holds the entry added for
                    // segment i − 1, because index 0 is the base curve. Each start PWM therefore
                    // continues the previous segment's line from that segment's own start
                    // temperature and start PWM.
                    if (prevNo < destinationData.Count)
                    {
                        prevConfig = destinationData[prevNo];

                        if (prevConfig != null)
                        {
                            SlopeConvertor.ToPwm(prevConfig.Slope,
                                                prevConfig.TemperatureLimitValueOfFanStart,
                                                prevConfig.StartPWM,
                                                newConfig.TemperatureLimitValueOfFanStart,
                                                out targetFanPWM);
                        }
                    }
                }

                // A result at or below zero stores 0, and a result above 255 is capped, so the
                // byte conversion cannot overflow. Convert.ToByte rounds to the nearest integer.
                if (targetFanPWM > 0.0f)
                {
                    if (targetFanPWM > 255.0f)
                    {
                        targetFanPWM = 255.0f;
                    }

                    currentFanPWM = System.Convert.ToByte(targetFanPWM);
                }

                newConfig.StartPWM = currentFanPWM;
                #endregion

                destinationData.Add(newConfig);
            }
            #endregion
        }
        #endregion

        #region new config
        /// <summary>
        /// Fills a map from each curve's start temperature to its start PWM. The base curve
        /// contributes its own values; each segment's PWM comes from extending the previous line to
        /// the segment's StartLimit. The dictionary must not already hold the base start
        /// temperature, because Add throws on a repeated key. Example: base start 40 and segments
        /// at 68 and 72 give keys 40, 68 and 72. The value for 72 is computed from the 68 segment's
        /// slope, its start temperature 68 and its start PWM.
        /// </summary>
        public static void GetStartPWMs(SmartFanControlConfig targetConfig,
                                          ref Dictionary<int, int> pCurrentStartPWMs)
        {
            int prevNo = 0;
            float targetFanPWM = 0.0f;
            int currentFanPWM = 0;
            int iTempLimitY = 0;
            int iPWM = 0;
            int iOld;

            pCurrentStartPWMs.Add(targetConfig.FanConfig.TemperatureLimitValueOfFanStart,
                                  targetConfig.FanConfig.StartPWM);

            if (targetConfig.ExtraVectorConfigs.Count == 0) { return; }

            for (int i = 0; i < targetConfig.ExtraVectorConfigs.Count; i++)
            {
                currentFanPWM = 0;

                if (i == 0)
                {
                    // 之後的曲線起始點 = 第一條曲線算出來的PWM值
                    SlopeConvertor.ToPwm(targetConfig.FanConfig.Slope,
                                               targetConfig.FanConfig.TemperatureLimitValueOfFanStart,
                                               targetConfig.FanConfig.StartPWM,
                                               System.Convert.ToByte(targetConfig.ExtraVectorConfigs[i].StartLimit),
                                               out targetFanPWM);
                    // The value is capped at 255 before it is carried forward as iPWM, so later
                    // segments chain from the capped value.
                    if (targetFanPWM > 255.0f)
                    {
                        targetFanPWM = 255.0f;
                    }

                    iTempLimitY = System.Convert.ToByte(targetConfig.ExtraVectorConfigs[i].StartLimit);
                    iPWM = Convert.ToInt32(targetFanPWM);
                }
                else
                {
                    // 之後的曲線起始點 = 前一條後面延伸算出來PWM值
                    prevNo = i - 1;
                    // prevNo is i − 1 and always inside the list. iTempLimitY and iPWM still hold
                    // the previous segment's start temperature and PWM, which is what the chaining
                    // needs.
                    if (prevNo < targetConfig.ExtraVectorConfigs.Count)
                    {
                        var prevConfig = targetConfig.ExtraVectorConfigs[prevNo];

                        if (prevConfig != null)
                        {
                            SlopeConvertor.ToPwm(prevConfig.Slope,
                                          iTempLimitY,
                                          iPWM,
                                          targetConfig.ExtraVectorConfigs[i].StartLimit,
                                          out targetFanPWM);

                            if (targetFanPWM > 255.0f)
                            {
                                targetFanPWM = 255.0f;
                            }
                        }

                        iTempLimitY = System.Convert.ToByte(targetConfig.ExtraVectorConfigs[i].StartLimit);
                        // A negative result is carried forward as it is, while the value stored
                        // below for this segment becomes 0.
                        iPWM = Convert.ToInt32(targetFanPWM);
                    }
                }

                if (targetFanPWM > 0.0f)
                {
                    currentFanPWM = System.Convert.ToInt32(targetFanPWM); ;
                }

                // A segment whose StartLimit repeats an earlier key, the base start temperature
                // included, empties the whole map. TranslatePwm treats an empty map as giving 0.
                if (pCurrentStartPWMs.TryGetValue(targetConfig.ExtraVectorConfigs[i].StartLimit, out iOld))
                {
                    // key值重複，返回
                    pCurrentStartPWMs.Clear();
                    return;
                }

                pCurrentStartPWMs.Add(targetConfig.ExtraVectorConfigs[i].StartLimit,
                                       currentFanPWM);
            }
        }

        /// <summary>
        /// Overwrites an existing config in place: the closed-loop flag, the base curve fields
        /// including FanSpeed and, index by index, each segment's start, slope, range and full
        /// limit. destinationData must already hold at least as many segments as the source, or the
        /// List indexer throws ArgumentOutOfRangeException. Surplus destination segments are left
        /// as they were.
        /// </summary>
        public static void Copy(SmartFanControlConfig sourceData,
                                  int temperatureInputSelection,
                                  ref SmartFanControlConfig destinationData)
        {
            destinationData.TachometerClosedLoopMode = sourceData.TachometerClosedLoopMode;

            #region 轉換固定曲線資訊
            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData.FanConfig.TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData.FanConfig.StartPWM;
            destinationData.FanConfig.Slope = sourceData.FanConfig.Slope;
            destinationData.FanConfig.DeltaTemperature = sourceData.FanConfig.DeltaTemperature;
            destinationData.FanConfig.TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary;
            destinationData.FanConfig.FanSpeed = sourceData.FanConfig.FanSpeed;
            #endregion

            #region 轉換額外區間曲線資訊
            for (int i = 0; i < sourceData.ExtraVectorConfigs.Count; i++)
            {
                destinationData.ExtraVectorConfigs[i].StartLimit = sourceData.ExtraVectorConfigs[i].StartLimit;
                destinationData.ExtraVectorConfigs[i].Slope = sourceData.ExtraVectorConfigs[i].Slope;                
                destinationData.ExtraVectorConfigs[i].RangeSelection = sourceData.ExtraVectorConfigs[i].RangeSelection;
                
                // TemperatureInputSelection : 保持原始設定值不變
                destinationData.ExtraVectorConfigs[i].FullLimit = sourceData.ExtraVectorConfigs[i].FullLimit;
            }
            #endregion
        }

        /// <summary>
        /// Unlike Copy, replaces the destination's segments with new objects, so no segment
        /// instance is shared with the source. It also stamps temperatureInputSelection on every
        /// segment and resets FanSpeed to 0.
        /// </summary>
        public static void CopyEx(SmartFanControlConfig sourceData,
                                    int temperatureInputSelection,
                                    ref SmartFanControlConfig destinationData)
        {
            // 重置FanExtraVectorConfigs
            if (destinationData.ExtraVectorConfigs.Count > 0)
            {
                destinationData.ExtraVectorConfigs.Clear();
            }

            destinationData.TachometerClosedLoopMode = sourceData.TachometerClosedLoopMode;

            #region 載入固定曲線資訊
            destinationData.FanConfig.TemperatureLimitValueOfFanOff = sourceData.FanConfig.TemperatureLimitValueOfFanOff;
            destinationData.FanConfig.TemperatureLimitValueOfFanStart = sourceData.FanConfig.TemperatureLimitValueOfFanStart;
            destinationData.FanConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FanConfig.StartPWM = sourceData.FanConfig.StartPWM;
            destinationData.FanConfig.Slope = sourceData.FanConfig.Slope;
            destinationData.FanConfig.DeltaTemperature = sourceData.FanConfig.DeltaTemperature;
            destinationData.FanConfig.TargetZoneBoundary = sourceData.FanConfig.TargetZoneBoundary;
            destinationData.FanConfig.FanSpeed = 0;
            #endregion

            #region 載入額外區間曲線資訊
            for (int i = 0; i < sourceData.ExtraVectorConfigs.Count; i++)
            {
                destinationData.ExtraVectorConfigs.Add(new FanExtraVectorConfig()
                {
                    StartLimit = sourceData.ExtraVectorConfigs[i].StartLimit,
                    Slope = sourceData.ExtraVectorConfigs[i].Slope,
                    TemperatureInputSelection = temperatureInputSelection,
                    RangeSelection = sourceData.ExtraVectorConfigs[i].RangeSelection,
                    FullLimit = sourceData.ExtraVectorConfigs[i].FullLimit
                });
            }
            #endregion
        }

        /// <summary>
        /// Returns 0 when the temperature is not positive, is not above the base start limit, or
        /// there are no segments. Otherwise it returns the 1-based number of the last segment whose
        /// StartLimit the temperature reaches, searching from the end. Example: start 40 and
        /// segments at 68, 72 and 76 give 3 for 80 and 1 for 70. They give −1 for 50, since 50 is
        /// above the base start but below every segment.
        /// </summary>
        public static int IndexOf(int targetTemperature,
                                    SmartFanControlConfig sourceData)            
        {
            int index = 0;

            if (targetTemperature <= 0) { return index; }

            // 不超過TemperatureLimitValueOfFanStart
            if (targetTemperature <= sourceData.FanConfig.TemperatureLimitValueOfFanStart)
            {
                return index;
            }

            // 沒有設定額外區間曲線
            if (sourceData.ExtraVectorConfigs.Count == 0)
            {
                return index;
            }

            index = -1;
            for (int i = sourceData.ExtraVectorConfigs.Count - 1; i >= 0; i--)
            {
                if (targetTemperature >= sourceData.ExtraVectorConfigs[i].StartLimit)
                {
                    index = i + 1;
                    break;
                }
            }

            return index;
        }
        
        /// <summary>
        /// Runs the same search as the int overload, with two differences. It also returns 0 at or
        /// below the off limit, or when the base curve's off, start, full-speed, PWM and slope
        /// values are all zero. It returns 0 instead of −1 when no segment has started, so 50 in
        /// the example above gives 0.
        /// </summary>
        public static int IndexOf(float targetTemperature,
                                   SmartFanControlConfig sourceData)
        {
            int index = 0;
            float iStartLimit = 0;
            bool bIndex = true; //如果轉向功能漏判斷溫度條件的時候，index回傳0取消風扇，所以多了 null 判斷  

            // 沒有Running中的曲線
            if (targetTemperature <= sourceData.FanConfig.TemperatureLimitValueOfFanOff)
            {
                return index;
            }

            // 不超過TemperatureLimitValueOfFanStart
            if (targetTemperature <= sourceData.FanConfig.TemperatureLimitValueOfFanStart) 
            {
                return index;
            }

            // 沒有曲線
            if (sourceData.FanConfig.TemperatureLimitValueOfFanOff == 0 &&
                sourceData.FanConfig.TemperatureLimitValueOfFanStart == 0 && 
                sourceData.FanConfig.TemperatureLimitValueOfFanFullSpeed == 0 &&
                sourceData.FanConfig.StartPWM == 0 &&
                sourceData.FanConfig.Slope == 0.0f)
            {
                return index;
            }

            // 沒有設定額外區間曲線
            if (sourceData.ExtraVectorConfigs.Count == 0)
            {
                return index;
            }
            bIndex = false;
            index = -1;
            for (int i = sourceData.ExtraVectorConfigs.Count - 1; i >= 0; i--)
            {
                iStartLimit = Convert.ToSingle(sourceData.ExtraVectorConfigs[i].StartLimit);
                if (targetTemperature >= iStartLimit)
                {
                    index = i + 1;
                    bIndex = true;
                    break;
                }
            }

            if (bIndex)              
            {
                return index;
            }

            index = 0;
            return index;
        }

        #endregion

    }
}
