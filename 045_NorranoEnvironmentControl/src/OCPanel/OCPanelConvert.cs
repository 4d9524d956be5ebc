/*
 * Splits OCPanel attribute words into their fields and builds them back, and scales raw current
 * values. The layout is bit 0 read-only, bits 1 to 3 control type, bit 4 active, and bits 30 and
 * 31 refresh. The full ToType and ToAttribute handle this layout, and the shorter overloads only
 * forward to them. ToCurrentValue uses just CurrentValue and ValueRange.Precision.
 */
using System;
using System.Linq;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.OCPanel
{
    public static class OCPanelConvert
    {
        /// <summary>
        /// Returns only the control type; the other four decoded flags are read into locals and
        /// discarded.
        /// </summary>
        public static void ToType(UInt32 sourceAttribute,
                                  out OCPanelControlType pControlType)
        {
            // Always False no active , no Resfresh
            bool pbReadOnly = false;
            bool pbActiveBit4 = false;
            bool pbRefreshBit30 = false;
            bool pbRefreshBit31 = false;

            ToType(sourceAttribute, out pbReadOnly, out pControlType, out pbActiveBit4, out pbRefreshBit30, out pbRefreshBit31);
        }

        /// <summary>
        /// Returns read-only and the bit 31 refresh flag as pbRefreshBit; bits 4 and 30 are decoded
        /// but dropped.
        /// </summary>
        public static void ToType(UInt32 sourceAttribute, 
                                  out bool pbReadOnly,
                                  out OCPanelControlType pControlType,
                                  out bool pbRefreshBit)
        {
            bool pbActiveBit4 = false;
            bool pbRefreshBit30 = false;

            ToType(sourceAttribute, out pbReadOnly, out pControlType, out pbActiveBit4, out pbRefreshBit30, out pbRefreshBit);
        }


        public static void ToType(UInt32 sourceAttribute,
                                  out bool pbReadOnly,
                                  out OCPanelControlType pControlType,
                                  out bool pbActiveBit4,
                                  out bool pbRefreshBit30,
                                  out bool pbRefreshBit31)
        {
            UInt32 tempResult = 0;
            UInt32 controlTypeBits = 0;

            pbReadOnly = false;
            pControlType = OCPanelControlType.Frequency;
            pbActiveBit4 = false;
            pbRefreshBit30 = false;
            pbRefreshBit31 = false;

            // A zero attribute yields read-only false, Frequency and all flags false, the same as
            // a nonzero word whose bits 0 to 4, 30 and 31 are all clear.
            if (sourceAttribute == 0)
            {
                return;
            }

            
            // bit-0
            pbReadOnly = BitWiseHelper.IsBitSet(sourceAttribute, 0);

            // bit-1 ~ 3
            tempResult = sourceAttribute >> 1;
            // Masking with 0x07 keeps only the three type bits. Values 0 to 2 map directly onto
            // the enum, and 3 to 7 have no member and fold into Others. Example: 0x0D is binary
            // 1101, so read-only is true, (0x0D >> 1) & 7 = 6 gives Others, and bit 4 is clear.
            controlTypeBits = tempResult & 0x07;
            if (controlTypeBits < 3)
            {
                pControlType = (OCPanelControlType)controlTypeBits;
            }
            else
            {
                pControlType = OCPanelControlType.Others;
            }
            
            // bit-4
            pbActiveBit4 = BitWiseHelper.IsBitSet(sourceAttribute, 4);

            // bit-30
            pbRefreshBit30 = BitWiseHelper.IsBitSet(sourceAttribute, 30);

            // bit-31
            pbRefreshBit31 = BitWiseHelper.IsBitSet(sourceAttribute, 31);

        }

        /// <summary>
        /// Builds a fresh attribute with the active bit forced on and bit 30 forced off; no source
        /// bits are kept.
        /// </summary>
        public static void ToAttribute(bool bReadOnly,
                                       OCPanelControlType controlType,
                                       bool bRefreshBit31,
                                       out UInt32 pNewAttribute)
        {                  
            ToAttribute(bReadOnly, controlType, true, false, bRefreshBit31, out pNewAttribute);
        }

        public static void ToAttribute(bool bReadOnly,
                                       OCPanelControlType controlType,
                                       bool bActiveBit4,
                                       bool bRefreshBit30,
                                       bool bRefreshBit31,
                                       out UInt32 pNewAttribute)
        {
            // Passing 0 as the source means only the given type and flags end up set in the
            // result.
            ToAttribute(0, bReadOnly, controlType, bActiveBit4, bRefreshBit30, bRefreshBit31, out pNewAttribute);
        }

        public static void ToAttribute(UInt32 sourceAttribute,
                                       bool bReadOnly,
                                       OCPanelControlType controlType,
                                       bool bActiveBit4,
                                       bool bRefreshBit30,
                                       bool bRefreshBit31,
                                       out UInt32 pNewAttribute)
        {
            UInt32 tempResult = 0;
            int moveBits = 0;
            // The control type is written as a 3-bit number in bits 1 to 3, as ToType reads it.
            pNewAttribute = 0;

            // bit-1 ~ 3
            moveBits = 1;
            // Only the low three bits of the enum value are kept, so the shift cannot spill past
            // bit 3.
            tempResult = ((UInt32)controlType & 0x07) << moveBits;

            pNewAttribute = tempResult;

            // Append other bits flag
            pNewAttribute = pNewAttribute | (sourceAttribute & ~((UInt32)0x07 << 1));

            // bit-0
            if (bReadOnly)
            {
                // Flags are applied after the source bits are merged, so they overwrite whatever
                // the source had in bits 0, 4, 30 and 31. Example: source 0x0E, Voltage, read-only
                // and bit 31 only: 1 << 1 = 2, the source without bits 1 to 3 adds 0, bit 0 makes
                // 3 and bit 31 makes 0x80000003.
                tempResult = BitWiseHelper.BitSet(pNewAttribute, 0);
            }
            else
            {
                tempResult = BitWiseHelper.ZeroBit(pNewAttribute, 0);
            }
            pNewAttribute = tempResult;
            
            // bit-4
            if (bActiveBit4)
            {
                tempResult = BitWiseHelper.BitSet(pNewAttribute, 4);
            }
            else
            {
                tempResult = BitWiseHelper.ZeroBit(pNewAttribute, 4);
            }
            pNewAttribute = tempResult;

            // bit-30
            if (bRefreshBit30)
            {
                tempResult = BitWiseHelper.BitSet(pNewAttribute, 30);
            }
            else
            {
                tempResult = BitWiseHelper.ZeroBit(pNewAttribute, 30);
            }
            pNewAttribute = tempResult;

            // bit-31
            if (bRefreshBit31)
            {
                tempResult = BitWiseHelper.BitSet(pNewAttribute, 31);
            }
            else
            {
                tempResult = BitWiseHelper.ZeroBit(pNewAttribute, 31);
            }
            pNewAttribute = tempResult;
            
        }

        /// <summary>
        /// Convert current vlue to float.
        /// </summary>
        /// <param name="sourceConfig">OCPanelConfigData. Config data writting from OCPanel.</param>
        /// <param name="pNewValue">pointer to new Value.</param>
        /// <remarks>
        /// Checking sourceConfig.ValueRange.Precision value
        /// if sourceConfig.ValueRange.Precision is 0
        ///    pNewValue = sourceConfig.CurrentValue
        /// if sourceConfig.ValueRange.Precision is not 0
        ///    pNewValue = sourceConfig.CurrentValue / sourceConfig.ValueRange.Precision
        /// </remarks>
        public static void ToCurrentValue(OCPanelConfigData sourceConfig, out float pNewValue)
        {
            float convertPrecision = 0;
            float currentValue = 0;

            pNewValue = 0;

            // Zero is treated as no valid reading and returns 0 without looking at the precision.
            if (sourceConfig.CurrentValue == 0)
            {
                // Not a valid value.
                return;
            }

            pNewValue = Convert.ToSingle(sourceConfig.CurrentValue);
            // Precision 0 would divide by zero, so the raw value is returned as is.
            if (sourceConfig.ValueRange.Precision == 0)
            {
                return;
            }

            // Precision 1 would leave the value unchanged, so the division is skipped.
            if (sourceConfig.ValueRange.Precision == 1)
            {
                return;
            }

            convertPrecision = Convert.ToSingle(sourceConfig.ValueRange.Precision);
            currentValue = Convert.ToSingle(sourceConfig.CurrentValue);

            // Example: CurrentValue 1250 with Precision 1000 gives 1.25.
            pNewValue = currentValue / convertPrecision;
        }
    }
}
