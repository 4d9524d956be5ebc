/*
 * Packs and unpacks fan slope register bytes. The low seven bits hold a slope magnitude, and bit 7
 * holds either an extra-vector enable flag (main slope register) or a sign (extra-vector slope
 * registers). ToSlope, IsEnableExtraVector and ToSlope4ExtraVector decode a byte, while
 * ToRegisterValue and ToRegisterValue4ExtraVector encode one. To turns a list of extra-vector
 * slopes into successive increments over a main slope value.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters {
    internal static class SlopeRegisterConverter {
        public static bool IsEnableExtraVector(byte sourceValue) {
            bool bEnable = false;

            // Bit 7 set means enabled, so 0x85 gives true and 0x05 gives false.
            bEnable = ((sourceValue & 0x80) == 0x80);

            return bEnable;
        }

        public static int ToSlope(byte sourceValue) {
            int value = 0;

            if (sourceValue == 0) {
                return value;
            }

            // Bit 7 is dropped, so 0x85 and 0x05 both give 5.
            value = sourceValue & 0x7F;

            return value;
        }
        /// <summary>
        /// Convert to Slope values to for writing to EC
        /// </summary>
        public static void To(int mainValue4SlopeRegister, List<FanExtraVectorConfig> sourceExtraVectorConfig, ref List<int> pNewSlopeRegisterValues) {
            int temp = 0;
            int value = 0;

            if (pNewSlopeRegisterValues == null) {
                return;
            }

            // The list is cleared before the empty-config check, so an empty config leaves it
            // empty rather than holding stale values.
            if (pNewSlopeRegisterValues.Count > 0) {
                pNewSlopeRegisterValues.Clear();
            }

            if (sourceExtraVectorConfig.Count == 0) {
                return;
            }

            // Each output is the step still needed after the main value and all earlier outputs:
            // value[n] = Slope2SlopePwm(slope[n]) - main - value[0] - ... - value[n-1]. With main
            // 10 and converted slopes 25 and 40, the outputs are 15 and 15.
            for (int nIndex = 0; nIndex < sourceExtraVectorConfig.Count; nIndex++) {
                temp = ITEConverter.Slope2SlopePwm(sourceExtraVectorConfig[nIndex].Slope, false);

                if (nIndex == 0) {
                    value = temp - mainValue4SlopeRegister;
                    pNewSlopeRegisterValues.Add(value);
                }
                else {
                    // The first pass starts from the converted slope, and later passes subtract
                    // each earlier output.
                    for (int index = 0; index < nIndex; index++) {
                        if (index == 0) {
                            value = temp - pNewSlopeRegisterValues[index];
                        }
                        else {
                            value -= pNewSlopeRegisterValues[index];
                        }
                    }

                    value -= mainValue4SlopeRegister;
                    pNewSlopeRegisterValues.Add(value);
                }
            }

        }
        /// <summary>
        /// 轉換為暫存器格式
        /// </summary>
        public static byte ToRegisterValue(bool bEnableExtraVector, int sourceSlopeValue) {
            int value = 0;
            byte rValue = 0;

            // A disabled flag with zero slope encodes as 0.
            if (!bEnableExtraVector && sourceSlopeValue == 0) {
                return rValue;
            }

            // Only the low seven bits are kept, so slopes above 127 wrap; slope 5 with the flag
            // set gives 0x85, and without it gives 0x05.
            value = sourceSlopeValue & 0x7F;

            if (bEnableExtraVector) {
                rValue = Convert.ToByte(value | 0x80);
            }
            else {
                rValue = Convert.ToByte(value);
            }

            return rValue;
        }

        public static byte ToRegisterValue4ExtraVector(bool bPositiveSlope, int sourceSlopeValue) {
            int value = 0;
            byte rValue = 0;

            if (sourceSlopeValue == 0) {
                return rValue;
            }

            value = sourceSlopeValue & 0x7F;

            // Here bit 7 marks a negative slope, so magnitude 5 going negative gives 0x85.
            if (!bPositiveSlope) {
                rValue = Convert.ToByte(value | 0x80);
            }
            else {
                rValue = Convert.ToByte(value);
            }

            return rValue;
        }

        public static int ToSlope4ExtraVector(byte sourceValue) {
            int value = 0;

            if (sourceValue == 0) {
                return value;
            }

            // The sign bit is turned back into a sign, so 0x85 gives -5 and 0x05 gives 5.
            if ((sourceValue & 0x80) == 0x80) {
                value = sourceValue & 0x7F;
                value *= -1;
            }
            else {
                value = sourceValue & 0x7F;
            }

            return value;
        }
    }
}
