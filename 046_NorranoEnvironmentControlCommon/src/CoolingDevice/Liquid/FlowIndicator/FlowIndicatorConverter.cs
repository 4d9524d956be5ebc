/*
 * Converts between a measured speed reading and liquid flow with one linear factor. Litres per
 * minute equal speed times FlowFactor, and gallons per minute add a fixed litre-to-gallon factor.
 * The factor is read from FlowIndicatorPreferences when the object is built and can be replaced
 * later through the property. A zero input or a factor of 0 or below gives 0 from every
 * conversion.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences;

using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.FlowIndicator
{
    /// <summary>
    /// Flow indicator用的轉速與水量單位轉換器
    /// </summary>
    public class FlowIndicatorConverter
        {
            /// <summary>
            /// The two constants are not exact inverses: 0.264 * 3.7854 ≈ 0.99935. A speed
            /// converted to GPM and back therefore comes out about 0.065 % lower.
            /// </summary>
            private const double VAL_1_LPM_TO_GPM_CONVERSION_BASE = 0.264;
            private const double VAL_1_GPM_TO_LPM_CONVERSION_BASE = 3.7854;

            public FlowIndicatorConverter()
            {
                double tempFactorValue = 0;
                // The 0.0118 set here is replaced by whatever ReadFlowFactor puts in its out
                // argument, so the preference read decides the starting factor.
                this.FlowFactor = 0.0118;
                FlowIndicatorPreferences flowIndicatorPreferences = new FlowIndicatorPreferences();
                flowIndicatorPreferences.ReadFlowFactor(out tempFactorValue);
                this.FlowFactor = tempFactorValue;
            }

            /// <summary>
            /// 流量換算參數
            /// </summary>
            public double FlowFactor { get; set; }

            /// <summary>
            /// 換算成LPM值
            /// </summary>
            /// <param name="targetFanSpeed"></param>
            /// <returns></returns>
            public double RPMToLPM(Double targetFanSpeed)
            {
                double result = 0;
                if (targetFanSpeed == 0)
                {
                    return result;
                }

                if (this.FlowFactor <= 0)
                {
                    return result;
                }

                // For example, 1000 RPM with a factor of 0.0118 gives 11.8 LPM.
                result = targetFanSpeed * this.FlowFactor;
                return result;
            }

            /// <summary>
            /// 換算成GPM
            /// </summary>
            /// <param name="targetFanSpeed"></param>
            /// <returns></returns>
            public double RPMToGPM(Double targetFanSpeed)
            {
                double result = 0;
                double resultBase01 = 0;
                result = this.RPMToLPM(targetFanSpeed);
                // Only a positive LPM is converted, so a negative speed gives 0 GPM rather than a
                // negative value.
                if (result > 0)
                {
                    resultBase01 = result * FlowIndicatorConverter.VAL_1_LPM_TO_GPM_CONVERSION_BASE;
                }

                return resultBase01;
            }

            /// <summary>
            /// 換算成RPM值
            /// </summary>
            /// <param name="targetLiterPerMinute"></param>
            /// <returns></returns>
            public double LPMToRPM(Double targetLiterPerMinute)
            {
                double result = 0;

                if (targetLiterPerMinute == 0)
                {
                    return result;
                }

                if (this.FlowFactor <= 0)
                {
                    return result;
                }

                // For example, 11.8 LPM divided by 0.0118 gives 1000 RPM.
                result = targetLiterPerMinute / this.FlowFactor;
                return result;
            }

            /// <summary>
            /// 換算成RPM值
            /// </summary>
            /// <param name="targetGallonPerMinute"></param>
            /// <returns></returns>
            public double GPMToRPM(Double targetGallonPerMinute)
            {
                double result = 0;
                double lpmBase01 = 0;

                if (targetGallonPerMinute == 0)
                {
                    return result;
                }

                if (this.FlowFactor <= 0)
                {
                    return result;
                }

                // For example, 1 GPM becomes 3.7854 LPM, and 3.7854 / 0.0118 gives about 320.8
                // RPM.
                lpmBase01 = targetGallonPerMinute * FlowIndicatorConverter.VAL_1_GPM_TO_LPM_CONVERSION_BASE;
                result = this.LPMToRPM(lpmBase01);

                return result;
            }
        }
}
