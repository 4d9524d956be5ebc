/*
 * Turns a temperature into a fan PWM value for a SmartFanMultiCurveConfig. It also maps
 * temperature input indexes between a combined numbering, split into bands per device type, and
 * local numbers within each band. ToPwm picks the smart or fixed curve by Mode and hands it to
 * TranslatePwm. TranslatePwm uses SmartFanControlConfigConverter.IndexOf to find the segment and
 * GetStartPWMs to find where that segment's line starts, then calls SlopeConvertor.ToPwm. The
 * other public methods spread a new input index over a config's segments, find configs that share
 * an input, and convert between device types, band indexes and local numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.Maths;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class SmartFanMultiCurveConfigConverter
    {
        #region 物件變數宣告區
        /// <summary>
        /// These are the band starts in the combined input numbering: motherboard inputs are 0–31,
        /// graphics card inputs start at 32, and fan hub inputs are 64–95. The value 96 marks the
        /// end of the fan hub band.
        /// </summary>
        private const int VAL_START_INDEX_MOTHERBOARD = 0;
        private const int VAL_START_INDEX_GRAPHICS_CARD = 32;
        private const int VAL_START_INDEX_LED_FAN_BOX = 64;
        private const int VAL_START_INDEX_OTHER_DEVICE = 96;
        #endregion

        #region 公開方法宣告
        public static float ToPwm(float temperature,
                                    SmartFanMultiCurveConfig fanControlConfig)
        {
            float targetPWM = 0.0f;
            // Any mode other than SmartFanMode or RpmFixedMode yields 0.
            switch (fanControlConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    var smartFanMode = fanControlConfig.SmartModeConfig;
                    targetPWM = TranslatePwm(temperature, smartFanMode);
                    break;
                case FanConfigMode.RpmFixedMode:
                    var fixedFanMode = fanControlConfig.FixedModeConfig;
                    targetPWM = TranslatePwm(temperature, fixedFanMode);
                    break;
                default:
                    targetPWM = 0.0f;
                    break;
            }

            return targetPWM;
        }

        /// <summary>
        /// Sets the new index on the config itself and on every extra segment of both the smart and
        /// the fixed curves, keeping them in step. A null config is ignored.
        /// </summary>
        public static void ChangeTemperatureInputSelectedIndex(int newTemperatureInputSelectedIndex,
                                                               ref SmartFanMultiCurveConfig pTargetConfig)
        {
            List<FanExtraVectorConfig> pconfig = null;
            List<FanExtraVectorConfig> pDestination = null;

            if (pTargetConfig == null) { return; }

            pTargetConfig.TemperatureInputSelection = newTemperatureInputSelectedIndex;

            pconfig = pTargetConfig.SmartModeConfig.ExtraVectorConfigs;
            ChangeTemperatureInputSelectedIndex4ExtraVectorConfigs(newTemperatureInputSelectedIndex,
                                                           ref pconfig);

            pDestination = pTargetConfig.FixedModeConfig.ExtraVectorConfigs;
            ChangeTemperatureInputSelectedIndex4ExtraVectorConfigs(newTemperatureInputSelectedIndex,
                                                           ref pDestination);
        }

        /// <summary>
        /// Fills destinationConfigs with every other entry of sourceConfigs whose
        /// TemperatureInputSelection matches the target's. The target is located with List.IndexOf,
        /// which uses the IEquatable Equals, so the excluded entry is the first one equal in value
        /// (title compared ignoring case), not necessarily the same instance. Returns true even
        /// when no match is found. Returns false with an emptied list when the source is empty, the
        /// target's selection is negative, or no equal entry exists.
        /// </summary>
        public static bool GetSameTemperatureInputSelection(SmartFanMultiCurveConfig targetConfig,
                                                              List<SmartFanMultiCurveConfig> sourceConfigs,
                                                              ref List<SmartFanMultiCurveConfig> destinationConfigs)
        {
            bool bRet = false;
            int targetIndex = 0;

            #region 參數檢查
            if (destinationConfigs == null) { return bRet; }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs.Count == 0) { return bRet; }
            if (targetConfig.TemperatureInputSelection < 0) { return bRet; }

            targetIndex = sourceConfigs.IndexOf(targetConfig);
            if (targetIndex == -1) { return bRet; }
            #endregion

            for (int i = 0; i < sourceConfigs.Count; i++)
            {
                if ((i != targetIndex) &&
                    (targetConfig.TemperatureInputSelection == sourceConfigs[i].TemperatureInputSelection))
                {
                    destinationConfigs.Add(sourceConfigs[i]);
                }
            }

            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Maps a device type and a local input number to the combined numbering, or to −1 when the
        /// result is out of band or the type is None. Only an upper bound is checked. Motherboard
        /// passes 0–31 through unchanged. Graphics card and memory allow no local number above 0,
        /// so 0 gives 32 and 33. Fan hub adds 64 and must stay below 96, so local 5 gives 69.
        /// </summary>
        public static int ToTemperatureInputSelection(ProductDeviceTypes targetProductDeviceType, int targetTemperatureInputIndex)
        {
            int selectIndex = -1;

            switch (targetProductDeviceType)
            {
                case ProductDeviceTypes.Motherboard:
                    selectIndex = VAL_START_INDEX_MOTHERBOARD + targetTemperatureInputIndex;
                    if (selectIndex >= VAL_START_INDEX_GRAPHICS_CARD)
                    {
                        selectIndex = -1;
                    }
                    break;
                case ProductDeviceTypes.GraphicsCards:
                    int iStartIndex4GraphicsCards;
                    int iTemperatureInputIndex = 0;
                    iStartIndex4GraphicsCards = VAL_START_INDEX_GRAPHICS_CARD;
                    iTemperatureInputIndex = VAL_START_INDEX_GRAPHICS_CARD;
                    selectIndex = iStartIndex4GraphicsCards + targetTemperatureInputIndex;
                    if (selectIndex > iTemperatureInputIndex)
                    {
                        selectIndex = -1;
                    }
                    break;
                case ProductDeviceTypes.Memory:
                    int iStartIndex4Memory;
                    int iTemperatureInputIndex2 = 0;
                    iStartIndex4Memory = 33;
                    iTemperatureInputIndex2 = 33;
                    selectIndex = iStartIndex4Memory + targetTemperatureInputIndex;
                    if (selectIndex > iTemperatureInputIndex2)
                    {
                        selectIndex = -1;
                    }
                    break;
                case ProductDeviceTypes.FanHub:
                    selectIndex = VAL_START_INDEX_LED_FAN_BOX + targetTemperatureInputIndex;
                    if (selectIndex >= VAL_START_INDEX_OTHER_DEVICE)
                    {
                        selectIndex = -1;
                    }
                    break;
                case ProductDeviceTypes.None:
                default:
                    break;
            }

            return selectIndex;
        }

        /// <summary>
        /// Inverse band lookup: 0–31 is motherboard, 32 graphics card, 33 memory and 64–95 fan hub.
        /// Values 34–63, negatives, and 96 or more give None.
        /// </summary>
        public static ProductDeviceTypes ToProductDeviceType(int targetTemperatureInputIndex)
        {
            ProductDeviceTypes type = ProductDeviceTypes.None;
            int iTemperatureInputIndex = 0;
            int iStartIndex = VAL_START_INDEX_GRAPHICS_CARD;
            int iMemIndex = 33;

            if (targetTemperatureInputIndex >= VAL_START_INDEX_MOTHERBOARD &&
                targetTemperatureInputIndex < VAL_START_INDEX_GRAPHICS_CARD)
            {
                type = ProductDeviceTypes.Motherboard;
            }
            else if (targetTemperatureInputIndex >= iStartIndex &&
                targetTemperatureInputIndex <= iMemIndex)
            {
                iTemperatureInputIndex = 33;
                if (targetTemperatureInputIndex == iTemperatureInputIndex)
                {
                    type = ProductDeviceTypes.Memory;
                }
                else
                {
                    type = ProductDeviceTypes.GraphicsCards;
                }
            }
            else if (targetTemperatureInputIndex >= VAL_START_INDEX_LED_FAN_BOX &&
                targetTemperatureInputIndex < VAL_START_INDEX_OTHER_DEVICE)
            {
                type = ProductDeviceTypes.FanHub;
            }

            return type;
        }

        #region 子類別中FanTemperatureInputSelection属性一致
        /// <summary>
        /// Turns a combined index into the local number within its band by subtracting the band
        /// start. Here 32–63 all count as the graphics card band, so 33 gives 1 and 70 gives 6;
        /// anything outside 0–95 gives −1.
        /// </summary>
        public static int ToTemperatureInputSelection4EC(int targetTemperatureInputIndex)
        {
            int planIndex = -1;

            if (targetTemperatureInputIndex >= VAL_START_INDEX_MOTHERBOARD &&
                targetTemperatureInputIndex < VAL_START_INDEX_GRAPHICS_CARD)
            {
                planIndex = targetTemperatureInputIndex;
            }
            else if (targetTemperatureInputIndex >= VAL_START_INDEX_GRAPHICS_CARD &&
                targetTemperatureInputIndex < VAL_START_INDEX_LED_FAN_BOX)
            {
                planIndex = targetTemperatureInputIndex - VAL_START_INDEX_GRAPHICS_CARD;
            }
            else if (targetTemperatureInputIndex >= VAL_START_INDEX_LED_FAN_BOX &&
                targetTemperatureInputIndex < VAL_START_INDEX_OTHER_DEVICE)
            {
                planIndex = targetTemperatureInputIndex - VAL_START_INDEX_LED_FAN_BOX;
            }

            return planIndex;
        }

        /// <summary>
        /// Maps a local number back to a combined index: 0–8 pass through, 9 and 10 become 32 and
        /// 33, and every other value, negatives included, is returned unchanged.
        /// </summary>
        public static int TemperatureInputSelection4ECToUI(int targetTemperatureInputIndex4EC)
        {
            int orignalIndex = -1;

            if (targetTemperatureInputIndex4EC >= 0 && targetTemperatureInputIndex4EC < 9)
            {
                orignalIndex = targetTemperatureInputIndex4EC;
            }
            else if (targetTemperatureInputIndex4EC == 9 || targetTemperatureInputIndex4EC == 10)
            {
                orignalIndex = VAL_START_INDEX_GRAPHICS_CARD + (targetTemperatureInputIndex4EC - 9);
            }
            else
            {
                orignalIndex = targetTemperatureInputIndex4EC;
            }

            return orignalIndex;
        }
        #endregion
        #endregion

        #region 物件私用方法宣告
        /// <summary>
        /// Finds the segment using the temperature rounded to int. When IndexOf gives 0 or there
        /// are no segments, the PWM is computed on the base curve. Otherwise it is computed on
        /// segment index − 1, starting from the PWM that GetStartPWMs found for its StartLimit. A
        /// −1 from IndexOf, a map with fewer than two entries or a missing key gives 0. Any
        /// exception also gives 0, and the finally block caps the result at 255. Example: with
        /// segments at 68, 72 and 76, 73.6 rounds to 74, IndexOf gives 2, and the 72 segment's line
        /// is used.
        /// </summary>
        private static float TranslatePwm(float temperature,
                                            SmartFanControlConfig targetConfig)
        {
            float rePWM = 0.0f;
            int minLimit = 0;
            Dictionary<int, int> startPWMs = new Dictionary<int, int>();
            int iCurrentIndex = 0;
            float currentPWM = 0.0f;

            try
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour, so 40.5 is treated as 40 when the curve is chosen. The unrounded
                // temperature is still used to compute the PWM.
                minLimit = SmartFanControlConfigConverter.IndexOf(Convert.ToInt32(temperature), targetConfig);

                if (minLimit < 0) { return rePWM; }

                // Calcul the No. 1 curve PWM
                if ((minLimit == 0) ||
                     (targetConfig.ExtraVectorConfigs.Count == 0))
                {
                    SlopeConvertor.ToPwm((float)targetConfig.FanConfig.Slope,
                                            targetConfig.FanConfig.TemperatureLimitValueOfFanStart,
                                            targetConfig.FanConfig.StartPWM,
                                            temperature,
                                            out rePWM);

                    return Math.Min(rePWM, 255.0f);
                }

                // Calcul the extra vector curve PWM
                iCurrentIndex = minLimit - 1;
                if (iCurrentIndex >= targetConfig.ExtraVectorConfigs.Count) { return rePWM; }

                SmartFanControlConfigConverter.GetStartPWMs(targetConfig, ref startPWMs);
                if (startPWMs.Count == 0) { return rePWM; }
                if (startPWMs.Count == 1) { return rePWM; }

                if (!startPWMs.ContainsKey(targetConfig.ExtraVectorConfigs[iCurrentIndex].StartLimit))
                {
                    return rePWM;
                }

                currentPWM = startPWMs[targetConfig.ExtraVectorConfigs[iCurrentIndex].StartLimit];

                #region calcul
                // 目前PWM值(已換算過的PWM值)(第一條曲線則使用起始PWM，第二條以上則使用算出之PWM)
                // 目前溫度值(第一條曲線則使用起始溫度，第二條以上則使用前一條曲線的End溫度即此條曲線的start溫度)
                // Slope(對下一條Slope)
                SlopeConvertor.ToPwm(targetConfig.ExtraVectorConfigs[iCurrentIndex].Slope,
                                        targetConfig.ExtraVectorConfigs[iCurrentIndex].StartLimit,
                                        currentPWM,
                                        temperature,
                                        out rePWM);
                #endregion
            }
            catch
            {
                rePWM = 0.0f;
            }
            finally
            {
                if (rePWM > 255.0f)
                {
                    rePWM = 255.0f;
                }
            }

            return rePWM;
        }

        /// <summary>
        /// Sets the same input index on each segment in the list; a null list is ignored.
        /// </summary>
        private static void ChangeTemperatureInputSelectedIndex4ExtraVectorConfigs(int newTemperatureInputSelectedIndex,
                                                                                   ref List<FanExtraVectorConfig> pTargetFanExtraVectorConfig)
        {
            if (pTargetFanExtraVectorConfig == null) { return; }

            for (int i = 0; i < pTargetFanExtraVectorConfig.Count; i++)
            {
                pTargetFanExtraVectorConfig[i].TemperatureInputSelection = newTemperatureInputSelectedIndex;
            }
        }
        #endregion

    }
}
