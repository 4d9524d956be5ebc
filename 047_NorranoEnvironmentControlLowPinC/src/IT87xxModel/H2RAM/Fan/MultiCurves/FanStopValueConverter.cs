/*
 * Converts between packed H2RAM words and the separate fan-stop and fan-enable fields that callers
 * use, and maps logical fan-control indexes to physical slots per chip model. A fan-stop word
 * keeps a minimum value in its high byte and two 4-bit fields in its low byte:
 * ToTemperatureParameter unpacks it and TemperatureParameterToH2RAM packs it back. Flag lists and
 * bit masks match by position, so bit n of a mask is element n of a list. ToMask builds that mask,
 * EnableFlagsToMask rearranges it per chip, and ToEnableFlags expands a mask back into flags. The
 * class holds no state, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    public static class FanStopValueConverter
    {
        /// <summary>
        /// FanStop H2RAM值到字段的转化
        /// </summary>
        public static void ToTemperatureParameter(ushort souceValue, out int destinationMinimumValue, out int destinationDebounceValue, out int destinationTemperatureInputSelection)
        {
            // All three outputs are zeroed first, so the early return for a zero word still leaves
            // every out value defined.
            destinationMinimumValue = 0;
            destinationDebounceValue = 0;
            destinationTemperatureInputSelection = 0;
            
            // A word of 0 gives the same result as the masking below would; the check only skips
            // that work.
            if (souceValue == 0)
                return;

            // Bits 15-8 hold the minimum, bits 7-4 the debounce and bits 3-0 the input selection.
            // For example, 0x3A52 yields minimum 0x3A (58), debounce 5 and input selection 2.
            destinationMinimumValue = (souceValue & 0xff00) >> 8;
            destinationDebounceValue = (souceValue & 0xf0) >> 4;
            destinationTemperatureInputSelection = (souceValue & 0x0f);
        }

        public static void TemperatureParameterToH2RAM(int sourceMinimumValue, int sourceDebounceValue, int sourceTemperatureInputSelection, out ushort destinationValue)
        {
            // Packing mirrors ToTemperatureParameter: (58, 5, 2) gives 0x3A00 | 0x50 | 0x2 =
            // 0x3A52. Each field is masked to its width, so an oversized value loses its upper
            // bits instead of spilling into a neighbouring field.
            int mixData = 0;
            destinationValue = 0;

            if(sourceMinimumValue == 0 && sourceDebounceValue == 0 && sourceTemperatureInputSelection == 0)
                return;

            // Zero and negative inputs are skipped, so a negative field contributes nothing
            // instead of setting every bit of its slot.
            if (sourceMinimumValue > 0)
            {
                System.Diagnostics.Debug.WriteLine("sourceMinimumValue: 0x{0:X2}", sourceMinimumValue);
                mixData = (sourceMinimumValue & 0xff) << 8;
                System.Diagnostics.Debug.WriteLine("mixData: 0x{0:X2}", mixData);
            }

            if (sourceDebounceValue > 0)
            {
                System.Diagnostics.Debug.WriteLine("sourceDebounceValue: 0x{0:X2}", sourceDebounceValue);
                mixData = mixData | ((sourceDebounceValue & 0x0f) << 4);
                System.Diagnostics.Debug.WriteLine("mixData: 0x{0:X2}", mixData);
            }

            if (sourceTemperatureInputSelection > 0)
            {
                mixData = mixData | (sourceTemperatureInputSelection & 0x0f);
                System.Diagnostics.Debug.WriteLine("sourceTemperatureInputSelection: 0x{0:X2}", sourceTemperatureInputSelection);
                System.Diagnostics.Debug.WriteLine("mixData: 0x{0:X2}", mixData);
            }

            // After masking, mixData is at most 0xFF00 | 0xF0 | 0x0F = 0xFFFF, so the conversion
            // to ushort cannot overflow.
            destinationValue = Convert.ToUInt16(mixData);
        }

        /// <summary>
        /// Expands the low sourceFanControlCount bits of sourceMask into one bool per fan control,
        /// with element n taking bit n. The caller's list is cleared and refilled in place. A null
        /// list or a count of 0 returns false, and in the count case the list is left empty.
        /// Example: mask 0x5 with count 4 gives [true, false, true, false].
        /// </summary>
        public static bool ToTemperatureLimitFlags(UInt32 sourceMask, int sourceFanControlCount, ref List<bool> destinationFlags) 
        {
            bool bResult = false;
            bool bFlag = false;

            if (destinationFlags == null)
                return bResult;

            if (destinationFlags.Count > 0)
                destinationFlags.Clear();

            if(sourceFanControlCount == 0)
                return bResult;

            // A zero mask still fills the list with false entries, so its length always equals the
            // fan-control count.
            if (sourceMask == 0)
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    destinationFlags.Add(false);
                }
            }
            else
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    if (nIndex == 0)
                        bFlag = ((sourceMask & 0x1) != 0);
                    else
                        bFlag = (((sourceMask) & (1 << nIndex)) > 0);

                    destinationFlags.Add(bFlag);
                }
            }
               
            bResult = true;

            return bResult;
        }
        
        /// <summary>
        /// Builds the bit mask from the flags with ToMask, then reorders it into the layout the
        /// chip model expects. The result comes only from ToMask, so models missing from the switch
        /// leave destinationMask at 0 yet still return true.
        /// </summary>
        public static bool EnableFlagsToMask(ChipModels sourceChipModel, List<bool> sourceFlags, out UInt32 destinationMask)
        {
            bool bResult = false;
            UInt32 mixData = 0;
            destinationMask = 0;

            bResult = ToMask(sourceFlags, out mixData);
            if (!bResult)
                return bResult;

            switch(sourceChipModel)
            {
                case ChipModels.IT8795E:
                case ChipModels.IT8791E:
                    EnableFlagsToMaskIT87952(mixData, out destinationMask);
                    break;

                case ChipModels.IT5701:
                case ChipModels.IT5711:
                    EnableFlagsToMaskIT5701(mixData, sourceFlags.Count, out destinationMask);
                    break;
            }

            return bResult;
           
        }

        /// <summary>
        /// A null list returns false at once. A count of 0 returns false with the list emptied.
        /// Chip models missing from the switch also return false with an empty list.
        /// </summary>
        public static bool ToEnableFlags(ChipModels sourceChipModel, UInt32 sourceMask, int sourceFanControlCount, ref List<bool> destinationFlags) 
        {
            bool bResult = false;

            if (destinationFlags == null)
                return bResult;

            if (destinationFlags.Count > 0)
                destinationFlags.Clear();

            if(sourceFanControlCount == 0)
                return bResult;

            switch(sourceChipModel)
            {
                case ChipModels.IT8795E:
                case ChipModels.IT8791E:
                    bResult = ToEnableFlagsIT87952(sourceMask, sourceFanControlCount, ref destinationFlags);
                    break;

                case ChipModels.IT5701:
                case ChipModels.IT5711:
                    bResult = ToEnableFlagsIT5701(sourceMask, sourceFanControlCount, ref destinationFlags);
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// 风扇物理位置索引
        /// </summary>
        public static int GetFanControlPhysicalIndex(ChipModels targetChipModel, int targetFanControlIndex)
        {
            // Every listed model forwards to the (int, ChipModels) overload, which holds the
            // actual mapping. The argument order is what selects that overload instead of this
            // one. Models outside these groups keep the initial -1.
            int nPhysicalIndex = -1;

            if (targetFanControlIndex < 0)
                return nPhysicalIndex;

            

            switch (targetChipModel)
            {
                case ChipModels.IT8696E:
                case ChipModels.IT8698E:
                case ChipModels.IT8686E:
                case ChipModels.IT8688E:
                case ChipModels.IT8689E:
                    nPhysicalIndex = GetFanControlPhysicalIndex(targetFanControlIndex, targetChipModel);
                    break;

                case ChipModels.IT8795E:
                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    nPhysicalIndex = GetFanControlPhysicalIndex(targetFanControlIndex, targetChipModel);
                    break;

                case ChipModels.IT5701:
                case ChipModels.IT5711:
                    nPhysicalIndex = GetFanControlPhysicalIndex(targetFanControlIndex, targetChipModel);
                    break;
            }
            return nPhysicalIndex;
        }


        /// <summary>
        /// 获取FanControl物理索引
        /// </summary>
        public static int GetFanControlPhysicalIndex(int targetFanControlIndex, bool bIT879xExist)
        {
            // Maps an index without a chip model. When bIT879xExist is false, indexes 0-4 map to
            // themselves. When it is true, indexes 0-2 map to physical 6-8, so index 1 becomes 7.
            // Any other index, including a negative one, gives -1.
            int nPhysicalIndex = -1;

            if (targetFanControlIndex < 0)
                return nPhysicalIndex;

            if (bIT879xExist == false)
            {
                if (targetFanControlIndex <= 4)
                {
                    nPhysicalIndex = targetFanControlIndex;
                }
                else
                {
                    nPhysicalIndex = -1;
                }
            }
            else
            {
                if (targetFanControlIndex <= 2)
                {
                    nPhysicalIndex = targetFanControlIndex + 6;
                }
                else
                {
                    nPhysicalIndex = -1;
                }
            }
            return nPhysicalIndex;
        }

        /// <summary>
        /// Maps a logical fan-control index to its physical slot per model. The IT868x/IT869x group
        /// maps 0-5 unchanged, the IT879x group maps 0-2 to 6-8, and the IT5701/IT5711 group maps
        /// 0-3 to 9-12, so index 2 becomes 11. Out-of-range indexes and unknown models return -1,
        /// which callers must check before using the result.
        /// </summary>
        public static int GetFanControlPhysicalIndex(int targetFanControlIndex, ChipModels targetChipModel)
        {
            int nPhysicalIndex = -1;
            if (targetFanControlIndex < 0)
                return nPhysicalIndex;

            switch (targetChipModel)
            {
                case ChipModels.IT8696E:
                case ChipModels.IT8698E:
                case ChipModels.IT8686E:
                case ChipModels.IT8688E:
                case ChipModels.IT8689E:
                    if (targetFanControlIndex <= 5)
                        nPhysicalIndex = targetFanControlIndex;
                    else
                        nPhysicalIndex = -1;
                    break;

                case ChipModels.IT8795E:
                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    if (targetFanControlIndex <= 2)
                        nPhysicalIndex = (targetFanControlIndex + 6);
                    else
                        nPhysicalIndex = -1;
                    break;

                case ChipModels.IT5701:
                case ChipModels.IT5711:
                    if (targetFanControlIndex <= 3)
                        nPhysicalIndex = (targetFanControlIndex + 9);
                    else
                        nPhysicalIndex = -1;
                    break;

                default:
                    nPhysicalIndex = -1;
                    break;
            }
            return nPhysicalIndex;
        }

        /// <summary>
        /// Flags 转化到Mask
        /// </summary>
        public static bool ToMask(List<bool> sourceFlags, out UInt32 destinationMask)
        {
            // An empty list returns false with the mask at 0. Otherwise bit n is set for each true
            // element n, so [true, false, true] gives 0x5. The first element assigns instead of
            // adding, which gives the same value because the mask is still 0 at that point.
            bool bResult = false;
            destinationMask = 0;

            if (sourceFlags.Count == 0)
                return bResult;

            for (int nIndex = 0; nIndex < sourceFlags.Count; nIndex++)
            {
                if (sourceFlags[nIndex])
                {
                    if (nIndex == 0)
                        destinationMask = 0x1;
                    else
                        destinationMask = destinationMask + Convert.ToUInt32(1 << nIndex);                    
                }
            }
            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Rearranges a flag-order mask into the IT8795E/IT8791E layout: flag 8 moves to bit 0 and
        /// flags 0-7 move up to bits 8-15. Example: flags 1 and 8 set give 0x102, which becomes 0x1
        /// | 0x200 = 0x201. Input bits above bit 8 are dropped.
        /// </summary>
        private static void EnableFlagsToMaskIT87952(UInt32 sourceMask, out UInt32 destinationMask)
        {
            UInt32 mixData = 0;
            destinationMask = 0;

            if (sourceMask == 0)
                return;

            //特殊判断
            mixData = sourceMask;

            //检查是否包含PUMP1的值,然后拿掉
            if ((mixData & 0x100) == 0x100)
                destinationMask = 0x1;

            if ((mixData & 0xff) > 0)
                destinationMask = destinationMask | ((mixData & 0xff) << 8);
        }

        /// <summary>
        /// Keeps only flags 0-3 as bits 0-3 for the IT5701/IT5711 layout; higher flags are dropped,
        /// so 0x1F becomes 0xF.
        /// </summary>
        private static void EnableFlagsToMaskIT5701(uint sourceMask, int sourceFanCount, out uint destinationMask)
        {
            UInt32 mixData = 0;
            UInt32 halfBits = 0x0f;
            destinationMask = 0;

            if (sourceMask == 0)
                return;

            //特殊判断
            mixData = sourceMask;

            destinationMask = mixData & halfBits;
        }

        /// <summary>
        /// Uses the same bit-n-to-element-n expansion as ToTemperatureLimitFlags, except that
        /// success means the list ended up non-empty. The null and count checks repeat those
        /// already made in ToEnableFlags.
        /// </summary>
        private static bool ToEnableFlagsIT87952(uint sourceMask, int sourceFanControlCount, ref List<bool> destinationFlags)
        {
            bool bResult = false;
            bool bFlag = false;

            if (destinationFlags == null)
                return bResult;

            if (destinationFlags.Count > 0)
                destinationFlags.Clear();

            if (sourceFanControlCount == 0)
                return bResult;

            if (sourceMask == 0)
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    destinationFlags.Add(false);
                }
            }
            else
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    if (nIndex == 0)
                        bFlag = ((sourceMask & 0x1) != 0);
                    else
                        bFlag = (((sourceMask) & (1 << nIndex)) > 0);

                    destinationFlags.Add(bFlag);
                }
            }

            bResult = destinationFlags.Count > 0;

            return bResult;
        }

        /// <summary>
        /// Expands the mask bit by bit, in the same way as the IT8795E path. The 4-bit layout
        /// written by EnableFlagsToMaskIT5701 already puts flags 0-3 in bits 0-3, so no reordering
        /// is needed here.
        /// </summary>
        private static bool ToEnableFlagsIT5701(uint sourceMask, int sourceFanControlCount, ref List<bool> destinationFlags)
        {
            bool bResult = false;
            bool bFlag = false;

            if (destinationFlags == null)
                return bResult;

            if (destinationFlags.Count > 0)
                destinationFlags.Clear();

            if (sourceFanControlCount == 0)
                return bResult;

            if (sourceMask == 0)
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    destinationFlags.Add(false);
                }
            }
            else
            {
                for (int nIndex = 0; nIndex < sourceFanControlCount; nIndex++)
                {
                    if (nIndex == 0)
                        bFlag = ((sourceMask & 0x1) != 0);
                    else
                        bFlag = (((sourceMask) & (1 << nIndex)) > 0);

                    destinationFlags.Add(bFlag);
                }
            }

            bResult = destinationFlags.Count > 0;

            return bResult;
        }
    }
}
