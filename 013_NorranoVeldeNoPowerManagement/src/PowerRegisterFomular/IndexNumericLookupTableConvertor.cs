/*
 * Builds sorted tables that map raw register index values to the voltage each one selects, from a
 * PowerRegister's value range and lookup-table settings. GenerateTable checks the range, splits it
 * at the base value into an upper half (toward the maximum) and a lower half (toward the minimum),
 * has a public generator fill each half, then merges and sorts them. The generators differ in how
 * a step number becomes an index: the step itself, the step with bit 7 set, or its two's
 * complement in an 8- or 16-bit register, optionally scaled by a register stepping. Each generator
 * refuses a non-empty output list, so each half starts in a fresh list.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    public static class IndexNumericLookupTableConvertor
    {
        #region Methods

        /// <summary>
        ///      找出指定的 PowerRegister 指標的最小值到最大值中，所有可以使用的值，並產生對應的 Index-Voltage Value LookUp Table.
        ///      
        ///     指定的 PowerRegister 指標之 ValueRange 的最大值不可以是 0 。
        ///     指定的 PowerRegister 指標之 ValueRange 的最小值不可以等於 最大值。
        /// </summary>
        /// <param name="sourcePowerRegister">指定的 PowerRegister 指標。</param>
        /// <param name="pNewIndexNumericLookupItems">回傳產生的 Index-Voltage Value LookUp Table</param>
        public static bool GenerateTable(PowerRegister sourcePowerRegister, ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            bool _success = false;
            List<IndexNumericLookupItem> _upperTable = null;
            List<IndexNumericLookupItem> _lowerTable = null;

            // The caller owns the output list. A null list fails, and any old content is cleared
            // before the range checks, so a later failed check still leaves the list empty.
            if (pNewIndexNumericLookupItems == null)
                return _success;
            if (pNewIndexNumericLookupItems.Count > 0)
                pNewIndexNumericLookupItems.Clear();
            // A zero step would make the generators' step count infinite. The zero-maximum and
            // empty-range checks reject the register before any table is built.
            if (sourcePowerRegister.ValueRange.StepValue == 0)
                return _success;
            if (sourcePowerRegister.ValueRange.MaximumValue == 0)
                return _success;
            if (sourcePowerRegister.ValueRange.MinimumValue == sourcePowerRegister.ValueRange.MaximumValue)
                return _success;

            // Separate lists are needed because every generator returns false and adds nothing
            // when given a list that already has items.
            _upperTable =
                new List<IndexNumericLookupItem>();
            _lowerTable =
                new List<IndexNumericLookupItem>();

            switch (sourcePowerRegister.IndexNumericLookupTable.Type)
            {
                // The upper half uses plain step indexes from 0, so the base voltage maps to index
                // 0. The lower half starts at step 1 with bit 7 set. Example with base 1.0, max
                // 1.2, min 0.9 and step 0.1: the upper half gives 0→1.0, 1→1.1, 2→1.2, and the
                // lower half gives 0x81→0.9.
                case IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue:
                    GenerateRaiseBit7Table(sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                sourcePowerRegister.ValueRange.MaximumValue,
                                                    sourcePowerRegister.ValueRange.StepValue, false, ref  _upperTable);
                    GenerateRaiseBit7Table(sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                sourcePowerRegister.ValueRange.MinimumValue,
                                                    sourcePowerRegister.ValueRange.StepValue, true, ref  _lowerTable);
                    break;
                // Mirror of the case above: bit 7 marks the steps above the base, and the lower
                // half holds the plain indexes, including 0 for the base.
                case IndexNumericLookupTableTypes.RaiseBit7ForIncrementPowerValue:
                    GenerateRaiseBit7Table(sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                sourcePowerRegister.ValueRange.MaximumValue,
                                                    sourcePowerRegister.ValueRange.StepValue, true, ref  _upperTable);
                    GenerateRaiseBit7Table(sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                sourcePowerRegister.ValueRange.MinimumValue,
                                                    sourcePowerRegister.ValueRange.StepValue, false, ref  _lowerTable);
                    break;
                // Same split as the bit 7 types, with the encoded half written as a two's
                // complement. With the stepping-5 formula, each voltage step moves the register
                // value by 5 instead of 1.
                case IndexNumericLookupTableTypes.TwoComplementForDecrementPowerValue:
                    if (sourcePowerRegister.FormulaType == PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5)
                    {
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MaximumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, false, 5, ref  _upperTable);
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MinimumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, true, 5, ref  _lowerTable);
                    }
                    else
                    {
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MaximumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, false,  ref  _upperTable);
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MinimumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, true,  ref  _lowerTable);
                    }
                    break;
                // The halves swap roles compared with the decrement case: the steps above the base
                // are encoded and the steps below stay plain.
                case IndexNumericLookupTableTypes.TwoComplementForIncrementPowerValue:
                    if (sourcePowerRegister.FormulaType != PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5)
                    {
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MaximumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, true, ref  _upperTable);
                        GenerateTwoComplementTable(sourcePowerRegister.AccessMode, sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                                    sourcePowerRegister.ValueRange.MinimumValue,
                                                        sourcePowerRegister.ValueRange.StepValue, false, ref  _lowerTable);
                    }
                    break;
                // A Normal table covers only the base to the maximum. MinimumValue is not used and
                // the lower half stays empty.
                case IndexNumericLookupTableTypes.Normal:
                    GenerateNormalTable(sourcePowerRegister.IndexNumericLookupTable.BaseValue,
                                        sourcePowerRegister.ValueRange.MaximumValue,
                                            sourcePowerRegister.ValueRange.StepValue, ref  _upperTable);
                    break;
                // Any other type leaves both halves empty, and the call still reports success.
                default:
                    break;                
            }


            // Insertion order does not matter, because the final Sort reorders every entry by
            // IndexNumericLookupItem's default comparison.
            foreach (IndexNumericLookupItem _item in _upperTable)
            {
                pNewIndexNumericLookupItems.Add(_item);
            }
            foreach (IndexNumericLookupItem _item in _lowerTable)
            {
                pNewIndexNumericLookupItems.Add(_item);
            }
            if (pNewIndexNumericLookupItems.Count > 0)
                pNewIndexNumericLookupItems.Sort();

            // Success only means the range checks passed. A generator that rejected its inputs, or
            // a Block access mode, adds nothing without failing this call.
            _success = true;
            return _success;
        }

        /// <summary>
        /// Fills an empty list with one entry per step from the base toward the boundary, boundary
        /// step included. Each entry's index is its step number; when bUsingBit7 is set, step 0 is
        /// skipped and bit 7 (0x80) is set on every index. The direction comes from comparing base
        /// and boundary, so the same method builds either half.
        /// </summary>
        public static bool GenerateRaiseBit7Table(
            double sourceBaseValue , 
            double sourceBoundaryValue, 
            double sourceStepValue, 
            bool bUsingBit7, 
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            bool _success = false;
            double _voltageDiff = 0;
            int _tmpStepping = 0;
            int _boundaryStepping = 0;
            double _tmpVoltageValue = 0;            
            byte _newIndex = 0;

            // Rejects a null or already-filled list, a zero step, and a base equal to the
            // boundary. Each rejection returns false and adds nothing.
            if (pNewIndexNumericLookupItems == null)
                return _success;
            if (pNewIndexNumericLookupItems.Count > 0)
                return _success;
            if (sourceStepValue == 0)
                return _success;
            if (sourceBaseValue == sourceBoundaryValue)
                return _success;

            bool _increaseDirection = (sourceBaseValue < sourceBoundaryValue);
            if (sourceBaseValue < sourceBoundaryValue)
            {
                _voltageDiff = sourceBoundaryValue - sourceBaseValue;

                // Step 0 is the base voltage itself. The bit 7 half starts at step 1 so the base
                // appears only once in a merged table, supplied by the plain half.
                if (bUsingBit7)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }
            else
            {
                _voltageDiff = sourceBaseValue - sourceBoundaryValue;

                if (bUsingBit7)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }
            // Convert.ToInt32 rounds to the nearest integer instead of truncating, so a quotient a
            // hair below a whole number, as decimal voltages often give, still counts the last
            // step. A quotient of exactly 2.5 rounds half to even and becomes 2.
            _tmpStepping = Convert.ToInt32(_voltageDiff / sourceStepValue);
            if (_increaseDirection)
                for (int i = _boundaryStepping; i <= _tmpStepping; i++)
                {
                    // Each voltage is computed as base plus step times i, not as a running sum, so
                    // rounding error does not build up across steps.
                    if (i > 0)
                        _tmpVoltageValue = sourceBaseValue + (sourceStepValue * i);
                    else
                        _tmpVoltageValue = sourceBaseValue;
                    // Convert.ToByte throws OverflowException past step 255, so a half can hold at
                    // most steps 0 through 255.
                    _newIndex = Convert.ToByte(i);
                    // Example: step 3 in the bit 7 half becomes 0x83, which is 131.
                    if (bUsingBit7 && i != 0)
                        _newIndex |= 0x80;

                    // Voltages are stored rounded to three decimals. This is the value
                    // IndexNumericLookupItemFinder compares against exactly.
                    pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                    {
                        Index = _newIndex,
                        VoltageValue = Math.Round(_tmpVoltageValue, 3)
                    });
                }
            else
                for (int i = _boundaryStepping; i <= _tmpStepping; i++)
                {
                    // In the decreasing direction the indexing is the same, but the voltage moves
                    // down from the base by one step per index.
                    if (i > 0)
                        _tmpVoltageValue = sourceBaseValue - (sourceStepValue * i);
                    else
                        _tmpVoltageValue = sourceBaseValue;
                    _newIndex = Convert.ToByte(i);
                    if (bUsingBit7 && i != 0)
                        _newIndex |= 0x80;
                    pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                    {
                        Index = _newIndex,
                        VoltageValue = Math.Round(_tmpVoltageValue, 3)
                    });
                }

            _success = true;
            return _success;
        }        

        /// <summary>
        /// 依據 2's complement 產生 Index-Voltage Value Look Up Table.
        /// </summary>
        public static bool GenerateTwoComplementTable(
            PowerRegisterAccessModes sourceAccessMode,
            double sourceBaseValue,
            double sourceBoundaryValue,
            double sourceStepValue,
            bool bUsingTwoComplement4RegisterValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            bool _success = false;            
            double _voltageDiff = 0;
            int _boundaryStepping = 0;
            int _forLoopMax = 0;

            // Same input checks as the other generators. Each failure returns false and leaves the
            // list untouched.
            if (pNewIndexNumericLookupItems == null)
                return _success;
            if (pNewIndexNumericLookupItems.Count > 0)
                return _success;
            if (sourceStepValue == 0)
                return _success;
            if (sourceBaseValue == sourceBoundaryValue)
                return _success;

            bool _increaseDirection = (sourceBaseValue < sourceBoundaryValue);
            if (sourceBaseValue < sourceBoundaryValue)
            {
                _voltageDiff = sourceBoundaryValue - sourceBaseValue;

                // The two's complement of step 0 would be maxValue + 1 (256 or 65536), which is
                // not a register value. So the encoded half starts at step 1, and the plain half
                // supplies the base.
                if (bUsingTwoComplement4RegisterValue)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }
            else
            {
                _voltageDiff = sourceBaseValue - sourceBoundaryValue;

                if (bUsingTwoComplement4RegisterValue)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }

            // Counts voltage steps with the same rounding as the bit 7 generator.
            _forLoopMax = Convert.ToInt32(_voltageDiff / sourceStepValue);

            // The helper picks the voltage direction, and the register width comes from
            // sourceAccessMode. A Block mode makes the helper add nothing, yet this method still
            // returns true.
            if (_increaseDirection)
                GenerateTwoComplementTable4IncrementDirection
                    (_boundaryStepping,
                        _forLoopMax,
                        sourceAccessMode,
                        bUsingTwoComplement4RegisterValue,
                        sourceBaseValue,
                        sourceStepValue,
                        ref pNewIndexNumericLookupItems);
            else
                GenerateTwoComplementTable4DecrementDirection
                    (_boundaryStepping,
                        _forLoopMax,
                        sourceAccessMode,
                        bUsingTwoComplement4RegisterValue,
                        sourceBaseValue,
                        sourceStepValue,
                        ref pNewIndexNumericLookupItems);

            _success = true;
            return _success;
        }       

        /// <summary>
        /// Same as the overload above, except each voltage step moves the register value by
        /// sourceRegisterSteppingValue units. Indexes therefore come in multiples of it: for
        /// stepping 5 on a byte register, 0, 5, 10 and so on, or 251, 246 and so on when encoded.
        /// </summary>
        public static bool GenerateTwoComplementTable(
            PowerRegisterAccessModes sourceAccessMode,
            double sourceBaseValue,
            double sourceBoundaryValue,
            double sourceStepValue,
            bool bUsingTwoComplement4RegisterValue,
            int sourceRegisterSteppingValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            bool _success = false;
            double _voltageDiff = 0;
            int _boundaryStepping = 0;
            int _forLoopMax = 0;

            if (pNewIndexNumericLookupItems == null)
                return _success;
            if (pNewIndexNumericLookupItems.Count > 0)
                return _success;
            if (sourceStepValue == 0)
                return _success;
            if (sourceBaseValue == sourceBoundaryValue)
                return _success;

            bool _increaseDirection = (sourceBaseValue < sourceBoundaryValue);
            if (sourceBaseValue < sourceBoundaryValue)
            {
                _voltageDiff = sourceBoundaryValue - sourceBaseValue;

                if (bUsingTwoComplement4RegisterValue)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }
            else
            {
                _voltageDiff = sourceBaseValue - sourceBoundaryValue;

                if (bUsingTwoComplement4RegisterValue)
                    _boundaryStepping = 1;
                else
                    _boundaryStepping = 0;
            }

            // forLoopMax counts voltage steps, not register units. The helper turns step i into i
            // times the stepping.
            _forLoopMax = Convert.ToInt32(_voltageDiff / sourceStepValue);            

            if (_increaseDirection)
                GenerateTwoComplementTableByStepingX4IncrementDirection
                    (_boundaryStepping,
                        _forLoopMax,
                        sourceAccessMode,
                        bUsingTwoComplement4RegisterValue,
                        sourceRegisterSteppingValue,
                        sourceBaseValue,
                        sourceStepValue,
                        ref pNewIndexNumericLookupItems);
            else
                GenerateTwoComplementTableByStepingX4DecrementDirection
                    (_boundaryStepping,
                        _forLoopMax,
                        sourceAccessMode,
                        bUsingTwoComplement4RegisterValue,
                        sourceRegisterSteppingValue,
                        sourceBaseValue,
                        sourceStepValue,
                        ref pNewIndexNumericLookupItems);

            _success = true;
            return _success;   
        }

        /// <summary>
        /// Plain table: the index equals the step number, from 0 at the base to the rounded step
        /// count at the boundary, in whichever direction the boundary lies. Example: base 0.8,
        /// boundary 1.0 and step 0.1 give 0→0.8, 1→0.9, 2→1.0.
        /// </summary>
        public static bool GenerateNormalTable(
            double sourceBaseValue,
            double sourceBoundaryValue,
            double sourceStepValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            bool _success = false;
            double _voltageDiff = 0;
            int _tmpStepping = 0;
            // This stays 0, so step 0 (the base) is always included.
            int _boundaryStepping = 0;
            double _tmpVoltageValue = 0;
            byte _index = 0;

            if (pNewIndexNumericLookupItems == null)
                return _success;
            if (pNewIndexNumericLookupItems.Count > 0)
                return _success;
            if (sourceStepValue == 0)
                return _success;
            if (sourceBaseValue == sourceBoundaryValue)
                return _success;

            bool _increaseDirection = (sourceBaseValue < sourceBoundaryValue);
            if (sourceBaseValue < sourceBoundaryValue)
            {
                _voltageDiff = sourceBoundaryValue - sourceBaseValue;
            }
            else
            {
                _voltageDiff = sourceBaseValue - sourceBoundaryValue;
            }
            // Rounded to the nearest step count, as in the bit 7 generator.
            _tmpStepping = Convert.ToInt32(_voltageDiff / sourceStepValue);
            if (_increaseDirection)
                for (int i = _boundaryStepping; i <= _tmpStepping; i++)
                {
                    if (i > 0)
                        _tmpVoltageValue = sourceBaseValue + (sourceStepValue * i);
                    else
                        _tmpVoltageValue = sourceBaseValue;
                    // Convert.ToByte limits the table to steps 0 through 255. A larger step count
                    // throws OverflowException.
                    _index = Convert.ToByte(i);

                    pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                    {
                        Index = _index,
                        VoltageValue = Math.Round(_tmpVoltageValue, 3)
                    });
                }
            else
                for (int i = _boundaryStepping; i <= _tmpStepping; i++)
                {
                    if (i > 0)
                        _tmpVoltageValue = sourceBaseValue - (sourceStepValue * i);
                    else
                        _tmpVoltageValue = sourceBaseValue;
                    _index = Convert.ToByte(i);
                    pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                    {
                        Index = _index,
                        VoltageValue = Math.Round(_tmpVoltageValue, 3)
                    });
                }

            _success = true;
            return _success;
        }

        #region Private Methods

        /// <summary>
        /// Adds one entry per step i from forLoopStartIndex to forLoopMax inclusive. The voltage is
        /// base plus step times i. The index is either i itself or its two's complement in the
        /// register's width.
        /// </summary>
        private static void GenerateTwoComplementTable4IncrementDirection(
            int forLoopStartIndex,
            int forLoopMax,
            PowerRegisterAccessModes accessMode,
            bool bUsingTwoComplement,
            double sourceBaseValue,
            double sourceStepValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            double _tmpVoltageValue = 0;
            UInt32 _newIndex = 0;
            int _maxValue = 0;            


            // A Block access mode adds no entries, so that half of the table comes out empty with
            // no error reported.
            if (accessMode == PowerRegisterAccessModes.Block)
                return;

            // Word registers wrap at 16 bits. Every mode other than Block and Word is treated as 8
            // bits.
            if (accessMode == PowerRegisterAccessModes.Word)
                _maxValue = 65535;
            else
                _maxValue = 255;

            for (int i = forLoopStartIndex; i <= forLoopMax; i++)
            {
                if (i > 0)
                    _tmpVoltageValue = sourceBaseValue + (sourceStepValue * i);
                else
                    _tmpVoltageValue = sourceBaseValue;
                // maxValue − i + 1 equals −i in the register's width, so each step above the base
                // lowers the register value by one. On a byte register, step 1 gives 255 and step
                // 2 gives 254; on a word register, step 1 gives 65535.
                if (bUsingTwoComplement)
                    _newIndex = Convert.ToUInt32(_maxValue - i + 1);
                else
                    _newIndex = Convert.ToUInt32(i);

                pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                {
                    Index = _newIndex,
                    VoltageValue = Math.Round(_tmpVoltageValue, 3)
                });
            }

        }

        /// <summary>
        /// Counterpart of the increment helper: the voltage goes down from the base by one step per
        /// i. The index mapping is identical, so step 1 still encodes as 255 on a byte register.
        /// </summary>
        private static void GenerateTwoComplementTable4DecrementDirection(
            int forLoopStartIndex,
            int forLoopMax,
            PowerRegisterAccessModes accessMode,
            bool bUsingTwoComplement,            
            double sourceBaseValue,
            double sourceStepValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)

        {
            double _tmpVoltageValue = 0;
            UInt32 _newIndex = 0;
            int _maxValue = 0;

            // Same Block and width handling as the increment helper.
            if (accessMode == PowerRegisterAccessModes.Block)
                return;

            if (accessMode == PowerRegisterAccessModes.Word)
                _maxValue = 65535;
            else
                _maxValue = 255;

            // When bUsingTwoComplement is set, the caller passes a start of 1, so the out-of-range
            // value maxValue + 1 is never produced.
            for (int i = forLoopStartIndex; i <= forLoopMax; i++)
            {
                if (i > 0)
                    _tmpVoltageValue = sourceBaseValue - (sourceStepValue * i);
                else
                    _tmpVoltageValue = sourceBaseValue;
                if (bUsingTwoComplement)
                    _newIndex = Convert.ToUInt32(_maxValue - i + 1);
                else
                    _newIndex = Convert.ToUInt32(i);
                pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                {
                    Index = _newIndex,
                    VoltageValue = Math.Round(_tmpVoltageValue, 3)
                });
            }
        }

        /// <summary>
        /// Like the step-by-1 helper, but step i becomes i times sourceRegisterSteppingValue
        /// register units before encoding. Neighbouring entries are therefore that many register
        /// values apart.
        /// </summary>
        private static void GenerateTwoComplementTableByStepingX4IncrementDirection(
            int forLoopStartIndex,
            int forLoopMax,
            PowerRegisterAccessModes accessMode,
            bool bUsingTwoComplement,
            int sourceRegisterSteppingValue,
            double sourceBaseValue,
            double sourceStepValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)

        {
            double _tmpVoltageValue = 0;
            UInt32 _newIndex = 0;
            int _maxValue = 0;
            int _stepping = 0;            

            if (accessMode == PowerRegisterAccessModes.Block)
                return;
            // A zero stepping would give every step register value 0, or its complement, so the
            // helper adds nothing instead.
            if (sourceRegisterSteppingValue == 0)
                return;

            if (accessMode == PowerRegisterAccessModes.Word)
                _maxValue = 65535;
            else
                _maxValue = 255;                

            for (int i = forLoopStartIndex; i <= forLoopMax; i++)
            {
                if (i > 0)
                    _tmpVoltageValue = sourceBaseValue + (sourceStepValue * i);
                else
                    _tmpVoltageValue = sourceBaseValue;

                _stepping = 0;

                // Step 0 keeps register value 0. Only the plain half reaches it, because the
                // encoded half starts at step 1.
                if (i > 0 && sourceRegisterSteppingValue > 0)
                {
                    // In the encoded half on a byte register with stepping 5, step 52 would give
                    // 255 − 260 + 1, which is below zero, and Convert.ToUInt32 throws
                    // OverflowException. Such a half is limited to 51 steps.
                    _stepping = i * sourceRegisterSteppingValue;
                }

                // As in the step-by-1 variant, +1 completes the two's complement: with stepping 5
                // on a byte register, step 1 gives 255 - 5 + 1 = 251.
                if (bUsingTwoComplement)
                    _newIndex = Convert.ToUInt32(_maxValue - _stepping + 1);
                else
                    _newIndex = Convert.ToUInt32(_stepping);

                pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                {
                    Index = _newIndex,
                    VoltageValue = Math.Round(_tmpVoltageValue, 3)
                });
            }
        }

        /// <summary>
        /// Decrement counterpart of the helper above: voltages go down from the base, and the index
        /// mapping is unchanged.
        /// </summary>
        private static void GenerateTwoComplementTableByStepingX4DecrementDirection(
            int forLoopStartIndex,
            int forLoopMax,
            PowerRegisterAccessModes accessMode,
            bool bUsingTwoComplement,            
            int sourceRegisterSteppingValue,
            double sourceBaseValue,
            double sourceStepValue,
            ref List<IndexNumericLookupItem> pNewIndexNumericLookupItems)
        {
            double _tmpVoltageValue = 0;
            int _maxValue = 0;
            UInt32 _newIndex = 0;
            int _stepping = 0;            

            if (accessMode == PowerRegisterAccessModes.Block)
                return;
            // Same zero-stepping and Block guards as the increment direction. Either one leaves
            // the list unchanged.
            if (sourceRegisterSteppingValue == 0)
                return;

            if (accessMode == PowerRegisterAccessModes.Word)
                _maxValue = 65535;
            else
                _maxValue = 255;

            for (int i = forLoopStartIndex; i <= forLoopMax; i++)
            {
                if (i > 0)
                    _tmpVoltageValue = sourceBaseValue - (sourceStepValue * i);
                else
                    _tmpVoltageValue = sourceBaseValue;

                _stepping = 0;

                // In the plain half on the decreasing side, indexes run 0, stepping, 2 × stepping
                // and so on as the voltage falls.
                if (i > 0 && sourceRegisterSteppingValue > 0)
                {
                    _stepping = i * sourceRegisterSteppingValue;
                }

                // Same mapping as the increment direction. Example for a word register with
                // stepping 5: step 2 gives 65526.
                if (bUsingTwoComplement)
                    _newIndex = Convert.ToUInt32(_maxValue - _stepping + 1);
                else
                    _newIndex = Convert.ToUInt32(_stepping);                

                pNewIndexNumericLookupItems.Add(new IndexNumericLookupItem()
                {
                    Index = _newIndex,
                    VoltageValue = Math.Round(_tmpVoltageValue, 3)
                });
            }
        }

        #endregion

        #endregion
    }
}
