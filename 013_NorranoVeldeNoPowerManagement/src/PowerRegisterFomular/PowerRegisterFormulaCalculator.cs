using System;
using System.Collections.Generic;

using Norrano.Utilities;

namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    /// <summary>
    /// Converts between a register's fields and its displayed value by the register's formula.
    /// A field is the bits under a setting address's mask, counted from the mask's lowest set bit.
    /// LeftShift1bitFirstArrayAndAddTogether: two fields; count = (first &lt;&lt; 1) + second.
    /// MultiplyBySteping (5, 10): the fields form one number, first address most significant;
    /// count = number / 1 (5, 10).
    /// value = BaseValue + count * StepValue; writing takes count = value / StepValue (callers
    /// take BaseValue off first where a register has one).
    /// LookupTable: the field is the RegisterValue of one of the register's Lookupitems.
    /// </summary>
    public static class PowerRegisterFormulaCalculator
    {
        public static bool CalculateRegisterValue(PowerRegister sourcePowerRegister, double sourceValue, ref List<byte> pRegisterValues)
        {
            List<uint> values = new List<uint>();
            if (pRegisterValues == null) { return false; }
            pRegisterValues.Clear();
            if (!CalculateRegisterValue(sourcePowerRegister, sourceValue, 8, values)) { return false; }
            foreach (uint value in values) { pRegisterValues.Add(Convert.ToByte(value)); }
            return true;
        }

        public static bool CalculateRegisterValue(PowerRegister sourcePowerRegister, double sourceValue, ref List<ushort> pRegisterValues)
        {
            List<uint> values = new List<uint>();
            if (pRegisterValues == null) { return false; }
            pRegisterValues.Clear();
            if (!CalculateRegisterValue(sourcePowerRegister, sourceValue, 16, values)) { return false; }
            foreach (uint value in values) { pRegisterValues.Add(Convert.ToUInt16(value)); }
            return true;
        }

        /// <summary>
        /// The RegisterValue of the lookup item at sourceIndex.
        /// </summary>
        public static bool CalculateRegisterValue4LookupTable(PowerRegister sourcePowerRegister, int sourceIndex, out uint destinationRegisterValue)
        {
            destinationRegisterValue = 0;
            if (sourceIndex < 0 || sourceIndex >= sourcePowerRegister.Lookupitems.Count) { return false; }
            destinationRegisterValue = sourcePowerRegister.Lookupitems[sourceIndex].RegisterValue;
            return true;
        }

        /// <summary>
        /// Finds the lookup item marked IsDefault and the one whose RegisterValue the register
        /// holds now; -1 for either that is absent. False when the register has no lookup items.
        /// </summary>
        public static bool CalculateIndex4LookupTable(PowerRegister sourcePowerRegister, byte sourceRegisterValue, out int destinationDefaultIndex, out int destinationCurrentIndex)
        {
            return CalculateIndex4LookupTable(sourcePowerRegister, new List<uint>() { sourceRegisterValue }, 8, out destinationDefaultIndex, out destinationCurrentIndex);
        }

        public static bool CalculateIndex4LookupTable(PowerRegister sourcePowerRegister, ushort sourceRegisterValue, out int destinationDefaultIndex, out int destinationCurrentIndex)
        {
            return CalculateIndex4LookupTable(sourcePowerRegister, new List<uint>() { sourceRegisterValue }, 16, out destinationDefaultIndex, out destinationCurrentIndex);
        }

        public static bool CalculateIndex4LookupTable(PowerRegister sourcePowerRegister, List<byte> sourceRegisterValues, out int destinationDefaultIndex, out int destinationCurrentIndex)
        {
            return CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues.ConvertAll(v => (uint)v), 8, out destinationDefaultIndex, out destinationCurrentIndex);
        }

        public static bool CalculateIndex4LookupTable(PowerRegister sourcePowerRegister, List<ushort> sourceRegisterValues, out int destinationDefaultIndex, out int destinationCurrentIndex)
        {
            return CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues.ConvertAll(v => (uint)v), 16, out destinationDefaultIndex, out destinationCurrentIndex);
        }

        private static bool CalculateIndex4LookupTable(PowerRegister sourcePowerRegister, List<uint> sourceRegisterValues, int bitsPerRegister, out int destinationDefaultIndex, out int destinationCurrentIndex)
        {
            uint current = 0;
            destinationDefaultIndex = sourcePowerRegister.Lookupitems.FindIndex(item => item.IsDefault);
            destinationCurrentIndex = -1;

            if (sourcePowerRegister.Lookupitems.Count == 0) { return false; }
            if (!Combine(sourcePowerRegister, sourceRegisterValues, bitsPerRegister, out current)) { return false; }
            destinationCurrentIndex = sourcePowerRegister.Lookupitems.FindIndex(item => item.RegisterValue == current);
            return true;
        }

        /// <summary>
        /// The displayed value of a computed register from its raw register values.
        /// </summary>
        public static bool CalculateVoltage(PowerRegister sourcePowerRegister, List<uint> sourceRegisterValues, int bitsPerRegister, out double destinationValue)
        {
            uint count = 0;
            uint first = 0;
            uint second = 0;
            destinationValue = 0;

            if (sourceRegisterValues == null || sourceRegisterValues.Count == 0) { return false; }
            if (sourceRegisterValues.Count > sourcePowerRegister.SettingAddress.Count) { return false; }

            switch (sourcePowerRegister.FormulaType)
            {
                case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                    if (sourceRegisterValues.Count != 2) { return false; }
                    ToField(sourceRegisterValues[0], sourcePowerRegister.SettingAddress[0].ValueMask, out first);
                    ToField(sourceRegisterValues[1], sourcePowerRegister.SettingAddress[1].ValueMask, out second);
                    count = (first << 1) + second;
                    break;
                case PowerRegisterFormulaTypes.MultiplyBySteping:
                case PowerRegisterFormulaTypes.MultiplyBySteping5:
                case PowerRegisterFormulaTypes.MultiplyBySteping10:
                    if (!Combine(sourcePowerRegister, sourceRegisterValues, bitsPerRegister, out count)) { return false; }
                    count /= Multiplier(sourcePowerRegister.FormulaType);
                    break;
                default:
                    return false;
            }

            destinationValue = Math.Round(sourcePowerRegister.ValueRange.BaseValue + count * sourcePowerRegister.ValueRange.StepValue, 5);
            return true;
        }

        /// <summary>
        /// The field under a mask, counted from the mask's lowest set bit.
        /// </summary>
        public static void ToField(uint sourceRegisterValue, uint sourceMask, out uint destinationField)
        {
            int shift = BitWiseHelper.IndexOfBitSet(sourceMask);
            destinationField = shift < 0 ? 0 : (sourceRegisterValue & sourceMask) >> shift;
        }

        private static bool CalculateRegisterValue(PowerRegister sourcePowerRegister, double sourceValue, int bitsPerRegister, List<uint> destinationValues)
        {
            uint count = 0;
            int addresses = sourcePowerRegister.SettingAddress.Count;

            if (addresses == 0) { return false; }
            if (sourcePowerRegister.ValueRange.StepValue <= 0) { return false; }
            if (sourceValue < 0) { return false; }

            count = Convert.ToUInt32(Math.Round(sourceValue / sourcePowerRegister.ValueRange.StepValue));

            switch (sourcePowerRegister.FormulaType)
            {
                case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                    if (addresses != 2) { return false; }
                    destinationValues.Add(count >> 1);
                    destinationValues.Add(count & 0x1);
                    break;
                case PowerRegisterFormulaTypes.MultiplyBySteping:
                case PowerRegisterFormulaTypes.MultiplyBySteping5:
                case PowerRegisterFormulaTypes.MultiplyBySteping10:
                    count *= Multiplier(sourcePowerRegister.FormulaType);
                    for (int i = 0; i < addresses; i++)
                    {
                        int width = FieldWidth(sourcePowerRegister.SettingAddress[i].ValueMask, bitsPerRegister);
                        int below = 0;
                        for (int j = i + 1; j < addresses; j++)
                        {
                            below += FieldWidth(sourcePowerRegister.SettingAddress[j].ValueMask, bitsPerRegister);
                        }
                        destinationValues.Add((uint)((count >> below) & ((1UL << width) - 1)));
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        private static bool Combine(PowerRegister sourcePowerRegister, List<uint> sourceRegisterValues, int bitsPerRegister, out uint destinationValue)
        {
            uint field = 0;
            destinationValue = 0;
            if (sourceRegisterValues.Count == 0) { return false; }
            for (int i = 0; i < sourceRegisterValues.Count; i++)
            {
                uint mask = i < sourcePowerRegister.SettingAddress.Count ? sourcePowerRegister.SettingAddress[i].ValueMask : 0xFFFFFFFF;
                ToField(sourceRegisterValues[i], mask, out field);
                destinationValue = (destinationValue << FieldWidth(mask, bitsPerRegister)) | field;
            }
            return true;
        }

        private static int FieldWidth(uint mask, int bitsPerRegister)
        {
            int width = 0;
            for (int bit = 0; bit < bitsPerRegister; bit++)
            {
                if ((mask & (1u << bit)) != 0) { width++; }
            }
            return width;
        }

        private static uint Multiplier(PowerRegisterFormulaTypes formulaType)
        {
            switch (formulaType)
            {
                case PowerRegisterFormulaTypes.MultiplyBySteping5: return 5;
                case PowerRegisterFormulaTypes.MultiplyBySteping10: return 10;
                default: return 1;
            }
        }
    }
}
