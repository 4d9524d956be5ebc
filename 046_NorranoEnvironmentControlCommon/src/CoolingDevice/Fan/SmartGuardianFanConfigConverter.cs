/*
 * Converts fan control settings between two forms: a main record of off, start and full-speed
 * temperatures with a start PWM and slope plus a list of extra vector entries, and a sorted set of
 * temperature/PWM data points. ToSmartFanDataPointSet turns the record into three anchor points,
 * picks a mode with ToMode, appends one point per leading enabled extra entry and sorts the set.
 * The reverse To dispatches on the set's Mode to a ToPhysicalLayerFormat routine, which reads
 * indices 0, 1 and the last point back into the record and rebuilds slopes from neighbouring
 * points through SlopeConvertor. Other helpers split one record into staged copies, find the stage
 * for a temperature, detect repeated start temperatures, and pad or strip filler entries. Most
 * methods clear a caller-supplied destination before refilling it, so on an early return the
 * caller sees an empty list rather than old data.
 */
namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Norrano.Maths;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

    /// <summary>
    /// Has no fields; each method works only on its arguments and either returns a value or fills a
    /// destination passed in by the caller.
    /// </summary>
    public static class SmartGuardianFanConfigConverter
    {
        /// <summary>
        /// Splits one record into slopeCount stages: the first is a copy of the source, and the
        /// rest share its limits but start at temperatures stepped back from full speed. Example
        /// with start 40 and full 80: slopeCount 3 gives 13.33 degrees per stage, so the step is
        /// 10, midCount is 2 and the extra stages start at 60 and 70. slopeCount 5 gives 8 per
        /// stage, so the step is 4 and the extra stages start at 64, 68, 72 and 76. slopeCount 20
        /// gives 2 per stage, so only the first stage is produced.
        /// </summary>
        public static void To(SmartGuardianFanConfig sourceData, int slopeCount, ref SmartGuardianFanConfigCollection destinationData)
        {
            // A freshly constructed record serves as the "nothing configured" marker; a source
            // that Equals it produces no stages.
            SmartGuardianFanConfig defaultConfig = new SmartGuardianFanConfig();
            float fullSpeedSpanTemperature = 0.0f;
            float fullSpeedSpanTemperatureByStage = 0.0f;
            int kStepValue = 0;
            int midCount = 0;
            int baseTemperature = 0;

            // The destination is only filled in place and never replaced, so a null destination
            // cannot receive results and the method returns.
            if (destinationData == null)
            {
                return;
            }

            // Clearing happens before the validity checks, so every early return below leaves the
            // caller with an empty collection rather than stale stages.
            if (destinationData.Count>0)
            {
                destinationData.Clear();
            }

            // A negative count passes this check. The per-stage span at 66 is then negative, so
            // the step becomes 0 and only the first stage is kept.
            if (slopeCount == 0)
            {
                return;
            }

            if (defaultConfig.Equals(sourceData))
            {
                return;
            }

            // fullSpeedSpanTemperature: (Full Speed Temperature) - (Start Pwm Temperature) = 整個SpanTemperature
            fullSpeedSpanTemperature = sourceData.TemperatureLimitValueOfFanFullSpeed - sourceData.TemperatureLimitValueOfFanStart;
            // Full speed must lie strictly above the start temperature; an equal or reversed pair
            // yields no stages at all.
            if (fullSpeedSpanTemperature <= 0.0f)
            {
                return;
            }

            // The first stage keeps the source start temperature unchanged and resets FanSpeed to
            // 0.
            destinationData.Add(new SmartGuardianFanConfig()
            {
                TemperatureLimitValueOfFanOff = sourceData.TemperatureLimitValueOfFanOff,
                TemperatureLimitValueOfFanStart = sourceData.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFanFullSpeed = sourceData.TemperatureLimitValueOfFanFullSpeed,
                StartPWM = sourceData.StartPWM,
                Slope = sourceData.Slope,
                DeltaTemperature = sourceData.DeltaTemperature,
                TargetZoneBoundary = sourceData.TargetZoneBoundary,
                FanSpeed = 0,
            });

            if (slopeCount == 1)
            {
                return;
            }
            
            // midCount is the number of stages after the first one.
            midCount = (slopeCount - 1);
            fullSpeedSpanTemperatureByStage = fullSpeedSpanTemperature / slopeCount;
            // A span above 10 degrees per stage uses 10-degree steps, and a span from 4 up to 10
            // uses 4-degree steps. Anything under 4 adds no further stages. A span of exactly 10.0
            // falls into the 4-degree case.
            if ((fullSpeedSpanTemperatureByStage > 10.0f))
            {
                kStepValue = 10;
            }
            else if ((fullSpeedSpanTemperatureByStage >= 4.0f))
            {
                kStepValue = 4;
            }
            else
            {
                kStepValue = 0;
            }

            if (kStepValue == 0)
            {
                return;
            }

            // Stages are anchored to full speed, not to the source start, so the last extra stage
            // begins one step below full speed. The per-stage span is at least kStepValue, so base
            // always lands above the source start; for example 80 - 2*10 = 60 > 40.
            baseTemperature = sourceData.TemperatureLimitValueOfFanFullSpeed - (midCount * kStepValue);
            for (int step=0; step < midCount; step++)
            {
                int currentTemperature = 0;

                // Both branches compute base + step * kStepValue, since at step 0 that is just
                // base.
                if ((step > 0))
                {
                    currentTemperature = baseTemperature + (step * kStepValue);
                }
                else
                {
                    currentTemperature = baseTemperature;
                }

                // Because base lies above the source start and the last value is one step below
                // full speed, a non-negative source start keeps every value within byte range for
                // Convert.ToByte.
                destinationData.Add(new SmartGuardianFanConfig()
                {
                    TemperatureLimitValueOfFanOff = sourceData.TemperatureLimitValueOfFanOff,
                    TemperatureLimitValueOfFanStart = Convert.ToByte(currentTemperature),
                    TemperatureLimitValueOfFanFullSpeed = sourceData.TemperatureLimitValueOfFanFullSpeed,
                    StartPWM = sourceData.StartPWM,
                    Slope = sourceData.Slope,
                    DeltaTemperature = sourceData.DeltaTemperature,
                    TargetZoneBoundary = sourceData.TargetZoneBoundary,
                    FanSpeed = 0,
                });
            }
        }

        /// <summary>
        /// Finds the stage that applies to a temperature in stages ordered by ascending start
        /// temperature, as To produces them. It returns -1 for an empty list. It returns 0 for a
        /// single stage or a temperature at or below zero, and the last index when the temperature
        /// exceeds the last stage's full-speed limit. Otherwise it scans backwards for the highest
        /// stage whose start is at or below the temperature. Example with starts 40, 60 and 70 and
        /// full speed 80: 65 gives 1, 85 gives 2 and 30 gives -1.
        /// </summary>
        public static int IndexOf(int targetTemperature, SmartGuardianFanConfigCollection targetConfigs)
        {
            int endIndex = -1;
            int theOne = -1;

            if ((targetConfigs.Count == 0))
            {
                return theOne;
            }

            theOne = 0;
            if ((targetConfigs.Count == 1))
            {
                return theOne;
            }
            
            if ((targetTemperature <= 0))
            {
                return theOne;
            }

            endIndex = ((targetConfigs.Count - 1));
            if ((targetTemperature > targetConfigs[endIndex].TemperatureLimitValueOfFanFullSpeed))
            {
                theOne = endIndex;
                return theOne;
            }

            // Reset to -1 so a temperature below every stage start comes back as "not found"
            // instead of 0.
            theOne = -1;
            for (int x = ((targetConfigs.Count - 1)); (x >= 0); x = (x - 1))
            {
                if ((targetTemperature >= targetConfigs[x].TemperatureLimitValueOfFanStart))
                {
                    theOne = x;
                    break;
                }
            }

            return theOne;
        }

        /// <summary>
        /// Same conversion as ToSmartFanDataPointSet, except that repeated start temperatures among
        /// enabled extras are filtered out through SmartFanDataPointConverter.CopyDistinct. Unlike
        /// the other converters, it throws on a null destination.
        /// </summary>
        public static void ToSmartFanDataPointSetWithDistinct(SmartGuardianFanConfig sourceMainBodyConfig, List<FanExtraVectorConfigEx> sourceExtraVectorConfigs, ref SmartFanDataPointSet destinationConfig)
        {
            SmartFanDataPointSet tempConfig = null;

            if (destinationConfig == null)
            {
                throw new ArgumentNullException();
            }

            // The mode is set to Unknown before converting. ToSmartFanDataPointSet returns before
            // touching Mode when the record fails its checks, so a rejected record leaves Unknown
            // here.
            destinationConfig.Mode = FanConfigMode.Unknown;
            if (destinationConfig.DataPoints.Count > 0)
            {
                destinationConfig.DataPoints.Clear();
            }

            // 第一步 先做判別，如果沒有 Overlay 重複溫度則不做任何檢查，直接轉值
            if (!IsAnyOverlayTemperature(sourceExtraVectorConfigs))
            {
                ToSmartFanDataPointSet(sourceMainBodyConfig, sourceExtraVectorConfigs, ref destinationConfig);
                return;
            }

            // 第二步，針對有 Overlay 的情況，先搬到 tempConfig。
            tempConfig = new SmartFanDataPointSet();
            // A separate set receives the raw conversion so that the filtered copy can be written
            // into the caller's destination.
            ToSmartFanDataPointSet(sourceMainBodyConfig, sourceExtraVectorConfigs, ref tempConfig);

            // 第三步，做Distinct動作，可以過濾重複的起始溫度 SmartFanDataPoint.X 點。
            SmartFanDataPointConverter.CopyDistinct(new SmartFanDataPoint(Convert.ToDouble(sourceMainBodyConfig.TemperatureLimitValueOfFanFullSpeed), 255.0), tempConfig, ref destinationConfig);
        }

        /// <summary>
        /// Builds the point set from a record and its extras. Off, start and full-speed
        /// temperatures must all differ, and start and full speed must be non-zero. For example,
        /// off 30, start 40, full 80 and start PWM 60 with one enabled extra at 60/150 in
        /// SmartFanMode give points (30,60), (40,60), (80,255) and (60,150), which sorting then
        /// orders by the point type's own ordering. RpmFixedMode and Unknown get only the three
        /// anchor points.
        /// </summary>
        public static void ToSmartFanDataPointSet(SmartGuardianFanConfig sourceSmartGuardianFanConfig, List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            FanConfigMode fanMode = FanConfigMode.SmartFanMode;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if (destinationSmartFanDataPointSet.DataPoints.Count > 0)
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            // 溫度檢查定理
            // Temperature Validation Check
            // 如果沒有把 Fan Off/Fan Start/Fan Full Speed走在不同的Temperature上，那就結構完全不對稱，直接就不做任何轉換。
            if (sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanOff == sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanStart || sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanOff == sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed || sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanStart == sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
            {
                return;
            }

            if (sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanStart == 0 || sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed == 0)
            {
                return;
            }

            // DeltaTemperature is copied only after both checks pass, so a rejected record leaves
            // the destination's previous DeltaTemperature unchanged.
            destinationSmartFanDataPointSet.Mode = FanConfigMode.SmartFanMode;
            destinationSmartFanDataPointSet.DeltaTemperature = sourceSmartGuardianFanConfig.DeltaTemperature;
            fanMode = ToMode(sourceSmartGuardianFanConfig, sourceFanExtraVectorConfigs);
            destinationSmartFanDataPointSet.Mode = fanMode;
            // Passing true clears the list and then adds exactly three points, so DataPoints[1]
            // below is always the start point.
            SmartGuardianFanConfigToSmartFanDataPointSet(sourceSmartGuardianFanConfig, fanMode, true, ref destinationSmartFanDataPointSet);
            switch (fanMode)
            {
                case FanConfigMode.SmartFanMode:
                    ToSmartFanDataPointSet4SmartFanMode(destinationSmartFanDataPointSet.DataPoints[1], sourceSmartGuardianFanConfig.Slope, sourceFanExtraVectorConfigs, false, ref destinationSmartFanDataPointSet);
                    break;
                case FanConfigMode.StairStepMode:
                    ToSmartFanDataPointSet4StairStepMode(sourceFanExtraVectorConfigs, false, ref destinationSmartFanDataPointSet);
                    break;
            }

            // Sorting places extra points between the anchors when their temperatures fall there.
            // The reverse conversion depends on this order, because it reads off, start and full
            // speed from index 0, index 1 and the last index.
            if (destinationSmartFanDataPointSet.DataPoints.Count > 0)
            {
                destinationSmartFanDataPointSet.DataPoints.Sort();
            }
        }

        /// <summary>
        /// Computes a PWM for each extra entry by extending line segments, and only in
        /// SmartFanMode; any other mode returns after the optional clear. The first entry continues
        /// from the main start point with the main slope. Each later entry continues from the point
        /// added just before it, using the previous entry's slope. A previous slope of 0 repeats
        /// the previous PWM, so after (50,120) with slope 0 an entry at 60 gets (60,120). Disabled
        /// entries are not skipped here.
        /// </summary>
        public static void To(SmartFanDataPoint sourceMainFanStartDataPoint, float sourceMainFanSlope, List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, FanConfigMode sourceFanConfigMode, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            int sourceExtraCount = 0;
            float DX = 0.0f;
            float DY = 0.0f;
            float currentX = 0.0f;
            float currentY = 0.0f;
            int preIndex = 0;
            float preSlope = 0.0f;
            float preX = 0.0f;
            float preY = 0.0f;


            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            // With bClearDataPoints false, new points are appended after whatever the set already
            // holds.
            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            // 沒有Delta Zone的定義東西
            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            sourceExtraCount = sourceFanExtraVectorConfigs.Count;
            // DX and DY are read before the mode check, but they are used only in the loop, which
            // runs in SmartFanMode only.
            DX = ((float)(sourceMainFanStartDataPoint.X));
            DY = ((float)(sourceMainFanStartDataPoint.Y));
            if ((sourceFanConfigMode != FanConfigMode.SmartFanMode))
            {
                return;
            }

            for (int x = 0; (x < sourceExtraCount); x++)
            {
                currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                if ((x == 0))
                {
                    SlopeConvertor.ToPwm(sourceMainFanSlope, DX, DY, sourceFanExtraVectorConfigs[x].StartLimit, out currentY);
                }
                else
                {
                    preIndex = (x - 1);
                    preSlope = sourceFanExtraVectorConfigs[preIndex].Slope;
                    // Each iteration appends exactly one point, so from the second entry on the
                    // last point is always the one computed in the previous iteration.
                    preX = ((float)(destinationSmartFanDataPointSet.DataPoints[destinationSmartFanDataPointSet.DataPoints.Count - 1].X));
                    preY = ((float)(destinationSmartFanDataPointSet.DataPoints[destinationSmartFanDataPointSet.DataPoints.Count - 1].Y));
                    if ((preSlope == 0.0f))
                    {
                        currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                        currentY = preY;
                    }
                    else
                    {
                        currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                        SlopeConvertor.ToPwm(preSlope, preX, preY, sourceFanExtraVectorConfigs[x].StartLimit, out currentY);
                    }
                }

                // Only an upper cap of 255 is applied; a negative PWM from a falling slope is kept
                // as it is.
                if ((currentY > 255.0f))
                {
                    currentY = 255.0f;
                }

                SmartFanDataPoint NewConfig = new SmartFanDataPoint(currentX, currentY);
                destinationSmartFanDataPointSet.DataPoints.Add(NewConfig);
            }


            
        }

        /// <summary>
        /// Rebuilds the record and extras from a point set according to its Mode. An empty set, a
        /// null destination or an Unknown mode returns without changing either destination.
        /// </summary>
        public static void To(SmartFanDataPointSet sourceSmartFanDataPointSet, ref SmartGuardianFanConfig destinationSmartGuardianFanConfig, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs)
        {
            if ((sourceSmartFanDataPointSet.DataPoints.Count == 0))
            {
                return;
            }

            if ((destinationSmartGuardianFanConfig == null) || (destinationFanExtraVectorConfigs == null))
            {
                return;
            }

            switch (sourceSmartFanDataPointSet.Mode)
            {
                case FanConfigMode.SmartFanMode:
                case FanConfigMode.StairStepMode:
                    ToPhysicalLayerFormat(sourceSmartFanDataPointSet, ref destinationSmartGuardianFanConfig, ref destinationFanExtraVectorConfigs);
                    break;
                case FanConfigMode.RpmFixedMode:
                    ToPhysicalLayerFormat4RpmFixedMode(sourceSmartFanDataPointSet, ref destinationSmartGuardianFanConfig, ref destinationFanExtraVectorConfigs);
                    break;
            }
        }

        /// <summary>
        /// Decides the mode. With no enabled extras, it returns RpmFixedMode when the main slope is
        /// 0 and SmartFanMode otherwise. With enabled extras, a non-zero main slope gives
        /// SmartFanMode. A zero main slope with every extra PWM at 0 also gives SmartFanMode. A
        /// zero main slope with some non-zero PWM gives StairStepMode when every extra slope is 0,
        /// and Unknown otherwise.
        /// </summary>
        public static FanConfigMode ToMode(SmartGuardianFanConfig sourceSmartGuardianFanConfig, List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs)
        {
            FanConfigMode ModeResult = FanConfigMode.SmartFanMode;
            bool isAllExtraSlopeZeroed = true;
            bool isAllExtraStartPwmZeroed = true;

            if (!IsAnyEnable(sourceFanExtraVectorConfigs))
            {
                // Check Fan Rpm Fixed
                if (sourceSmartGuardianFanConfig.Slope == 0)
                {
                    ModeResult = FanConfigMode.RpmFixedMode;
                }
                return ModeResult;
            }

            // Check StairStep mode 
            // 先檢查所有的FanExtraVectorConfigEx都必須是 Slope == 0
            isAllExtraSlopeZeroed = true;
            // Both scans cover every entry, disabled ones included, even though enabled status
            // decided the branch above.
            foreach (FanExtraVectorConfigEx x in sourceFanExtraVectorConfigs)
            {
                if (x.Slope != 0)
                {
                    isAllExtraSlopeZeroed = false;
                    break;
                }
            }

            isAllExtraStartPwmZeroed = true;
            foreach (FanExtraVectorConfigEx x in sourceFanExtraVectorConfigs)
            {
                if (x.StartPWM != 0)
                {
                    isAllExtraStartPwmZeroed = false;
                    break;
                }
            }

            if (sourceSmartGuardianFanConfig.Slope == 0)
            {
                if (!isAllExtraStartPwmZeroed)
                {
                    if (isAllExtraSlopeZeroed)
                    {
                        ModeResult = FanConfigMode.StairStepMode;
                    }
                    else
                    {
                        ModeResult = FanConfigMode.Unknown;
                    }
                }
                else
                {
                    // BIOS AP pass Slope 0
                    ModeResult = FanConfigMode.SmartFanMode;
                }
            }
            else
            {
                ModeResult = FanConfigMode.SmartFanMode;
            }

            return ModeResult;
        }

        /// <summary>
        /// Looks only at the first entry, so a list whose first entry is disabled reports false
        /// even if later entries are enabled. An empty list also reports false.
        /// </summary>
        public static bool IsAnyEnable(List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs)
        {
            bool Result = false;

            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return Result;
            }

            // 因為使用排序機制，先檢示第一個機制
            Result = sourceFanExtraVectorConfigs[0].IsEnabled;
            return Result;
        }


        /// <summary>
        /// Reports whether two enabled extras share a start temperature. Enabled starts 50, 60 and
        /// 60 give three values and two distinct ones, so the result is true. Disabled entries are
        /// ignored, and lists with fewer than two entries return false without scanning.
        /// </summary>
        public static bool IsAnyOverlayTemperature(List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs)
        {
            bool Result = false;
            List<Double> fullList = null;

            if (sourceFanExtraVectorConfigs.Count == 0 || sourceFanExtraVectorConfigs.Count == 1)
            {
                return Result;
            }

            fullList = new List<Double>();
            foreach (var x in sourceFanExtraVectorConfigs)
            {
                if (x.IsEnabled)
                {
                    fullList.Add(Convert.ToDouble(x.StartLimit));
                }
            }

            List<Double> sanitizedList = fullList.Distinct().ToList();
            Result = (fullList.Count > sanitizedList.Count);

            return Result;
        }

        /// <summary>
        /// Copies the source entries as clones, then pads the list up to destinationConfigCount
        /// with filler entries. Fillers are enabled, have slope 0 and PWM 255, and start at
        /// destinationFullSpeedStartTemperature plus their offset. Six source entries with the
        /// defaults add fillers at 100, 101 and 102 and return 3. A count of 0, or a source longer
        /// than the count, keeps the copies and returns 0.
        /// </summary>
        public static int Refill4IteEC(List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs, int destinationConfigCount = 9, int destinationFullSpeedStartTemperature =100)
        {
            int Result = 0;
            int fillCount = 0;
            int fillStartTemperature = 0;

            if (destinationFanExtraVectorConfigs == null)
            {
                return Result;
            }

            // Clear
            if (destinationFanExtraVectorConfigs.Count > 0)
            {
                destinationFanExtraVectorConfigs.Clear();
            }


            // Data Copy
            foreach (var x in sourceFanExtraVectorConfigs)
            {
                // Clones keep later edits of the destination from changing the caller's source
                // entries.
                destinationFanExtraVectorConfigs.Add((FanExtraVectorConfigEx)x.Clone());
            }

            // fill Dummy
            if (destinationConfigCount == 0)
            {
                return Result;
            }

            fillCount = (destinationConfigCount - sourceFanExtraVectorConfigs.Count);
            if (fillCount < 0)
            {
                return Result;
            }

            for (int x = 0; x < fillCount; x++)
            {
                fillStartTemperature = destinationFullSpeedStartTemperature + x;
                FanExtraVectorConfigEx fillData = new FanExtraVectorConfigEx();
                fillData.IsEnabled = true;
                fillData.StartLimit = fillStartTemperature;
                fillData.Slope = 0.0f;
                fillData.StartPWM = 255;

                destinationFanExtraVectorConfigs.Add(fillData);
            }

            // Return Result
            Result = fillCount;

            return Result;
        }

        /// <summary>
        /// Undoes the padding of Refill4IteEC by cloning only entries that do not match the filler
        /// pattern. An entry is dropped when it starts at or above the threshold, has PWM 255 and
        /// has slope 0, so a real entry with those exact values is dropped too. The count of kept
        /// entries is returned, and an empty source leaves an empty destination and returns 0.
        /// </summary>
        public static int Copy4IteEC(List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs, int destinationFullSpeedStartTemperature = 100, bool destinationConfigWithoutDummy = true)
        {
            int Result = 0;

            if (destinationFanExtraVectorConfigs == null)
            {
                return Result;
            }

            if (destinationFanExtraVectorConfigs.Count > 0)
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return Result;
            }

            foreach (var x in sourceFanExtraVectorConfigs)
            {
                if ((x.StartLimit < destinationFullSpeedStartTemperature) || (x.StartPWM != 255) || (x.Slope != 0.0f))
                {
                    Result = (Result + 1);
                    destinationFanExtraVectorConfigs.Add((FanExtraVectorConfigEx)x.Clone());
                }
            }

            return Result;
        }
       
        /// <summary>
        /// Builds the three anchor points: off and start both at the start PWM, and full speed at
        /// 255. For example, off 30, start 40, full 80 and PWM 60 give (30,60), (40,60) and
        /// (80,255).
        /// </summary>
        private static void SmartGuardianFanConfigToSmartFanDataPointSet(SmartGuardianFanConfig sourceSmartGuardianFanConfig, FanConfigMode sourceFanConfigMode, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            SmartFanDataPoint dpStartDataOff = null;
            SmartFanDataPoint dpStartDataStart = null;
            SmartFanDataPoint dpStartDataFull = null;
            float correctedStartPwm = 0.0f;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            correctedStartPwm = sourceSmartGuardianFanConfig.StartPWM;

            dpStartDataOff = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanOff), Convert.ToDouble(correctedStartPwm));
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataOff);

            dpStartDataStart = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanStart), Convert.ToDouble(correctedStartPwm));
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataStart);

            dpStartDataFull = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed), 255.0);
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataFull);
        }

        /// <summary>
        /// Appends one point per entry using its stored StartLimit and StartPWM, and stops at the
        /// first disabled entry, so entries after it are ignored even if enabled. Entries at 60/150
        /// and 70/200 followed by a disabled one give (60,150) and (70,200).
        /// </summary>
        private static void ToSmartFanDataPointSet4SmartFanMode(SmartFanDataPoint sourceMainFanStartDataPoint, float sourceMainFanSlope, List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            int sourceExtraCount = 0;
            float currentX;
            float currentY = 0.0f;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            // 沒有Delta Zone的定義東西
            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            sourceExtraCount = sourceFanExtraVectorConfigs.Count;
            for (int x = 0; (x < sourceExtraCount); x++)
            {
                if ((sourceFanExtraVectorConfigs[x].IsEnabled == false))
                {
                    break;
                }

                currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                currentY = sourceFanExtraVectorConfigs[x].StartPWM;
                destinationSmartFanDataPointSet.DataPoints.Add(new SmartFanDataPoint(currentX, currentY));
            }
        }

        /// <summary>
        /// Like To with a start point and slope, it extends segments from the main start point and
        /// then from each previous point, and caps the PWM at 255. It also stops at the first
        /// disabled entry and produces points whatever the mode.
        /// </summary>
        private static void ToSmartFanDataPointSet4SmartFanModeOrg(SmartFanDataPoint sourceMainFanStartDataPoint, float sourceMainFanSlope, List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            int sourceExtraCount = 0;
            float DX = 0.0f;
            float DY = 0.0f;
            float currentX;
            float currentY = 0.0f;
            int preIndex = 0;
            float preSlope = 0.0f;
            float preX = 0.0f;
            float preY = 0.0f;
            int destinationLastIndex = 0;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            // 沒有Delta Zone的定義東西
            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            sourceExtraCount = sourceFanExtraVectorConfigs.Count;
            DX = ((float)(sourceMainFanStartDataPoint.X));
            DY = ((float)(sourceMainFanStartDataPoint.Y));
            for (int x = 0; (x < sourceExtraCount); x++)
            {
                if ((sourceFanExtraVectorConfigs[x].IsEnabled == false))
                {
                    break;
                }

                currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                if ((x == 0))
                {
                    SlopeConvertor.ToPwm(sourceMainFanSlope, DX, DY, sourceFanExtraVectorConfigs[x].StartLimit, out currentY);
                }
                else
                {
                    preIndex = (x - 1);
                    destinationLastIndex = destinationSmartFanDataPointSet.DataPoints.Count - 1;
                    preSlope = sourceFanExtraVectorConfigs[preIndex].Slope;
                    preX = ((float)(destinationSmartFanDataPointSet.DataPoints[destinationLastIndex].X));
                    preY = ((float)(destinationSmartFanDataPointSet.DataPoints[destinationLastIndex].Y));
                    // A flat previous segment carries its PWM forward unchanged to the next start
                    // temperature.
                    if ((preSlope == 0.0f))
                    {
                        currentY = preY;
                    }
                    else
                    {
                        SlopeConvertor.ToPwm(preSlope, preX, preY, sourceFanExtraVectorConfigs[x].StartLimit, out currentY);
                    }
                }

                if ((currentY > 255.0f))
                {
                    currentY = 255.0f;
                }

                destinationSmartFanDataPointSet.DataPoints.Add(new SmartFanDataPoint(currentX, currentY));
            }
        }

        /// <summary>
        /// A stair step holds each entry's own PWM from its start temperature, so no slope is
        /// involved. As with the other builders, the loop ends at the first disabled entry.
        /// </summary>
        private static void ToSmartFanDataPointSet4StairStepMode(List<FanExtraVectorConfigEx> sourceFanExtraVectorConfigs, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            int sourceExtraCount = 0;
            float currentX;
            float currentY = 0.0f;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            // 沒有Delta Zone的定義東西
            if (sourceFanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            sourceExtraCount = sourceFanExtraVectorConfigs.Count;
            for (int x = 0; (x < sourceExtraCount); x++)
            {
                if ((sourceFanExtraVectorConfigs[x].IsEnabled == false))
                {
                    break;
                }

                currentX = sourceFanExtraVectorConfigs[x].StartLimit;
                currentY = sourceFanExtraVectorConfigs[x].StartPWM;
                destinationSmartFanDataPointSet.DataPoints.Add(new SmartFanDataPoint(currentX, currentY));
            }
        }
        
        /// <summary>
        /// Builds the same three anchor points as SmartGuardianFanConfigToSmartFanDataPointSet, but
        /// only when the mode is RpmFixedMode; any other mode leaves the set cleared or unchanged,
        /// depending on bClearDataPoints.
        /// </summary>
        private static void ToSmartFanDataPointSet4RpmFixedMode(SmartGuardianFanConfig sourceSmartGuardianFanConfig, FanConfigMode sourceFanConfigMode, bool bClearDataPoints, ref SmartFanDataPointSet destinationSmartFanDataPointSet)
        {
            SmartFanDataPoint dpStartDataOff = null;
            SmartFanDataPoint dpStartDataStart = null;
            SmartFanDataPoint dpStartDataFull = null;
            float correctedStartPwm = 0.0f;

            if (destinationSmartFanDataPointSet == null)
            {
                return;
            }

            if ((bClearDataPoints && (destinationSmartFanDataPointSet.DataPoints.Count > 0)))
            {
                destinationSmartFanDataPointSet.DataPoints.Clear();
            }

            if (sourceFanConfigMode != FanConfigMode.RpmFixedMode)
            {
                return;
            }

            correctedStartPwm = sourceSmartGuardianFanConfig.StartPWM;

            dpStartDataOff = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanOff), Convert.ToDouble(correctedStartPwm));
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataOff);

            dpStartDataStart = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanStart), Convert.ToDouble(correctedStartPwm));
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataStart);

            dpStartDataFull = new SmartFanDataPoint(Convert.ToDouble(sourceSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed), 255.0);
            destinationSmartFanDataPointSet.DataPoints.Add(dpStartDataFull);
        }

        /// <summary>
        /// Reads a sorted point set back into a record and extras. At least three points are
        /// needed, and the last must have PWM 255. Index 0 supplies off, index 1 supplies start and
        /// start PWM, and the last point supplies full speed. Each point between index 2 and the
        /// one before last becomes an enabled extra, and in SmartFanMode its slope runs to the next
        /// point. Points (30,60), (40,60), (60,150) and (80,255) give off 30, start 40, PWM 60 and
        /// full 80, plus one extra at 60/150 sloping toward (80,255).
        /// </summary>
        private static void ToPhysicalLayerFormat(SmartFanDataPointSet sourceSmartFanDataPointSet, ref SmartGuardianFanConfig destinationSmartGuardianFanConfig, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs)
        {
            float songSlope = 0.0f;
            int structCount = 0;
            int newItemCount = 0;
            int endIndex = 0;
            int nextIndex = 0;

            if ((destinationSmartGuardianFanConfig == null) || (destinationFanExtraVectorConfigs == null))
            {
                return;
            }

            if ((destinationFanExtraVectorConfigs.Count > 0))
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            // The extras list is already cleared here, so a short or malformed set returns an
            // empty list while leaving the record's fields as they were.
            if ((sourceSmartFanDataPointSet.DataPoints.Count == 0) || (sourceSmartFanDataPointSet.DataPoints.Count < 3))
            {
                return;
            }

            structCount = sourceSmartFanDataPointSet.DataPoints.Count;
            endIndex = ((structCount - 1));
            if ((sourceSmartFanDataPointSet.DataPoints[endIndex].Y != 255.0f))
            {
                return;
            }

            newItemCount = ((structCount - 1));
            // The casts truncate fractional coordinates, so a point at 40.7 degrees is stored as
            // 40.
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)sourceSmartFanDataPointSet.DataPoints[endIndex].X;
            destinationSmartGuardianFanConfig.DeltaTemperature = (byte)sourceSmartFanDataPointSet.DeltaTemperature;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = (byte)sourceSmartFanDataPointSet.DataPoints[0].X;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)sourceSmartFanDataPointSet.DataPoints[1].X;
            destinationSmartGuardianFanConfig.StartPWM = (byte)sourceSmartFanDataPointSet.DataPoints[1].Y;

            // MainFan Start with a extra Slope logical.
            if ((sourceSmartFanDataPointSet.Mode == FanConfigMode.SmartFanMode))
            {
                // The main slope runs from the start point to the next point, which is the first
                // extra or, with only three points, the full-speed point.
                SmartFanDataPointToSlope(sourceSmartFanDataPointSet.DataPoints[1], sourceSmartFanDataPointSet.DataPoints[2], out songSlope);
                destinationSmartGuardianFanConfig.Slope = songSlope;
            }
            else
            {
                destinationSmartGuardianFanConfig.Slope = 0.0f;
            }

            for (int x = 2; (x < newItemCount); x++)
            {
                FanExtraVectorConfigEx extraConfg = new FanExtraVectorConfigEx();
                extraConfg.IsEnabled = true;
                extraConfg.StartLimit = (int)sourceSmartFanDataPointSet.DataPoints[x].X;
                nextIndex = (x + 1);
                // In StairStepMode the extra's Slope stays at whatever value a new
                // FanExtraVectorConfigEx has.
                if ((sourceSmartFanDataPointSet.Mode == FanConfigMode.SmartFanMode))
                {
                    SmartFanDataPointToSlope(sourceSmartFanDataPointSet.DataPoints[x], sourceSmartFanDataPointSet.DataPoints[nextIndex], out songSlope);
                    extraConfg.Slope = songSlope;
                }

                extraConfg.StartPWM = (int)sourceSmartFanDataPointSet.DataPoints[x].Y;
                destinationFanExtraVectorConfigs.Add(extraConfg);
            }

        }

        /// <summary>
        /// Uses the same header mapping as ToPhysicalLayerFormat, but gives each extra the slope of
        /// the segment ending at it instead of the one starting at it. With points (40,60),
        /// (60,150) and (80,255), the extra at 60 gets the slope from (40,60) to (60,150).
        /// </summary>
        private static void ToPhysicalLayerFormatPrev(SmartFanDataPointSet sourceSmartFanDataPointSet, ref SmartGuardianFanConfig destinationSmartGuardianFanConfig, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs)
        {
            float songSlope = 0.0f;
            int structCount = 0;
            int newItemCount = 0;
            int endIndex = 0;

            if ((destinationSmartGuardianFanConfig == null) || (destinationFanExtraVectorConfigs == null))
            {
                return;
            }

            if ((destinationFanExtraVectorConfigs.Count > 0))
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            if ((sourceSmartFanDataPointSet.DataPoints.Count == 0) || (sourceSmartFanDataPointSet.DataPoints.Count < 3))
            {
                return;
            }

            structCount = sourceSmartFanDataPointSet.DataPoints.Count;
            endIndex = ((structCount - 1));
            if ((sourceSmartFanDataPointSet.DataPoints[endIndex].Y != 255.0f))
            {
                return;
            }

            newItemCount = ((structCount - 1));
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)sourceSmartFanDataPointSet.DataPoints[endIndex].X;
            destinationSmartGuardianFanConfig.DeltaTemperature = (byte)sourceSmartFanDataPointSet.DeltaTemperature;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = (byte)sourceSmartFanDataPointSet.DataPoints[0].X;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)sourceSmartFanDataPointSet.DataPoints[1].X;
            destinationSmartGuardianFanConfig.StartPWM = (byte)sourceSmartFanDataPointSet.DataPoints[1].Y;
            if ((sourceSmartFanDataPointSet.Mode == FanConfigMode.SmartFanMode))
            {
                SmartFanDataPointToSlope(sourceSmartFanDataPointSet.DataPoints[1], sourceSmartFanDataPointSet.DataPoints[2], out songSlope);
                destinationSmartGuardianFanConfig.Slope = songSlope;
            }
            else
            {
                destinationSmartGuardianFanConfig.Slope = 0.0f;
            }

            for (int x = 2; (x < newItemCount); x = (x + 1))
            {
                int preIndex = (x - 1);
                FanExtraVectorConfigEx extraConfg = new FanExtraVectorConfigEx();
                extraConfg.IsEnabled = true;
                extraConfg.StartLimit = (int)sourceSmartFanDataPointSet.DataPoints[x].X;
                if ((sourceSmartFanDataPointSet.Mode == FanConfigMode.SmartFanMode))
                {
                    SmartFanDataPointToSlope(sourceSmartFanDataPointSet.DataPoints[preIndex], sourceSmartFanDataPointSet.DataPoints[x], out songSlope);
                    extraConfg.Slope = songSlope;
                }

                extraConfg.StartPWM = (int)sourceSmartFanDataPointSet.DataPoints[x].Y;
                destinationFanExtraVectorConfigs.Add(extraConfg);
            }

        }

        /// <summary>
        /// Restores only the header fields with slope 0 and leaves the extras list empty. It does
        /// this only when the set is in RpmFixedMode, has at least three points and ends at PWM
        /// 255.
        /// </summary>
        private static void ToPhysicalLayerFormat4RpmFixedMode(SmartFanDataPointSet sourceSmartFanDataPointSet, ref SmartGuardianFanConfig destinationSmartGuardianFanConfig, ref List<FanExtraVectorConfigEx> destinationFanExtraVectorConfigs)
        {
            int structCount = 0;
            int endIndex = 0;

            if ((destinationSmartGuardianFanConfig == null) || (destinationFanExtraVectorConfigs == null))
            {
                return;
            }

            if ((destinationFanExtraVectorConfigs.Count > 0))
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            if ((sourceSmartFanDataPointSet.Mode != FanConfigMode.RpmFixedMode))
            {
                return;
            }

            if ((sourceSmartFanDataPointSet.DataPoints.Count == 0) || (sourceSmartFanDataPointSet.DataPoints.Count < 3))
            {
                return;
            }

            structCount = sourceSmartFanDataPointSet.DataPoints.Count;
            endIndex = ((structCount - 1));
            if ((sourceSmartFanDataPointSet.DataPoints[endIndex].Y != 255.0f))
            {
                return;
            }

            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)sourceSmartFanDataPointSet.DataPoints[endIndex].X;
            destinationSmartGuardianFanConfig.DeltaTemperature = (byte)sourceSmartFanDataPointSet.DeltaTemperature;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = (byte)sourceSmartFanDataPointSet.DataPoints[0].X;
            destinationSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)sourceSmartFanDataPointSet.DataPoints[1].X;
            destinationSmartGuardianFanConfig.StartPWM = (byte)sourceSmartFanDataPointSet.DataPoints[1].Y;
            destinationSmartGuardianFanConfig.Slope = 0.0f;
        }

        /// <summary>
        /// Narrows both points to float pairs and lets SlopeConvertor.ToSlope compute the slope;
        /// the out value starts at 0 before that call.
        /// </summary>
        private static void SmartFanDataPointToSlope(SmartFanDataPoint sourceDataPoint1, SmartFanDataPoint sourceDataPoint2, out float destinationSlopeValue)
        {
            GenericDataPoint<float> SP1 = new GenericDataPoint<float>();
            GenericDataPoint<float> SP2 = new GenericDataPoint<float>();
            destinationSlopeValue = 0.0f;

            SP1.X = ((float)(sourceDataPoint1.X));
            SP1.Y = ((float)(sourceDataPoint1.Y));
            SP2.X = ((float)(sourceDataPoint2.X));
            SP2.Y = ((float)(sourceDataPoint2.Y));

            SlopeConvertor.ToSlope(SP1.X, SP1.Y, SP2.X, SP2.Y, out destinationSlopeValue);
        }
    }
}
