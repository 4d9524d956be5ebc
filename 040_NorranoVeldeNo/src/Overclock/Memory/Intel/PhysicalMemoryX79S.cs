/*
 * Reads and writes memory timing fields for two memory controllers whose register blocks start at
 * ChannelAddress and 0x400 above it. RetrieveTimingTable maps both blocks, takes each timing out
 * of 32-bit words 0, 1 and 5 using an offset and mask pair, and appends 13 entries per controller
 * to the caller's list: ChannelA first, then ChannelB. UpdateTimingTable takes such a list back
 * and sends each value through WriteMRC to the same words, routed by the entry's Channel. The only
 * state the two paths share is ChannelAddress, which the constructor sets; both throw
 * InvalidOperationException if it is zero. GetTimingTable and SetTimingTable are the public entry
 * points and pass any exception on unchanged.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Overrides both timing-table methods of PhysicalMemorySandyBridge and relies on its
    /// ChannelAddress, UpdateMRC and WriteMRC. The constants below describe one register block, and
    /// both controllers use the same layout.
    /// </summary>
    class PhysicalMemoryX79S : PhysicalMemorySandyBridge
    {
        /// <summary>
        /// Every field group below follows one rule: OFFSET is the lowest bit, WIDTH is the bit
        /// count, and MASK equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET. For tRCD that is (1
        /// &lt;&lt; 5) - 1 = 31, shifted by 0, which gives 0x1F. The TC_ fields live in word 0 of a
        /// block, which the reader gets with *tc_reg and the writer addresses at the block base.
        /// </summary>
        private const uint TC_REG = 0x200; //512
        private const uint TC_TRCD_OFFSET = 0;
        private const uint TC_TRCD_WIDTH = 5;
        private const uint TC_TRCD_MASK = 0x1F; //31
        private const uint TC_TRCD_D4 = 6;

        /// <summary>
        /// tRP takes bits 5 to 8: (1 &lt;&lt; 4) - 1 = 15, and 15 &lt;&lt; 5 = 480 = 0x1E0. It sits
        /// right after tRCD's bits 0 to 4, so the two masks don't overlap.
        /// </summary>
        private const uint TC_TRP_OFFSET = 5;
        private const uint TC_TRP_WIDTH = 4;
        private const uint TC_TRP_MASK = 0x1E0; //480
        private const uint TC_TRP_D4 = 6;

        /// <summary>
        /// tCL takes bits 9 to 13: 31 &lt;&lt; 9 = 15872 = 0x3E00. A 5-bit field can hold up to 31,
        /// but the range offered for it stops at 15.
        /// </summary>
        private const uint TC_TCL_OFFSET = 9;
        private const uint TC_TCL_WIDTH = 5;
        private const uint TC_TCL_MASK = 0x3E00; //15872
        private const uint TC_TCL_D4 = 9;

        /// <summary>
        /// tWCL takes bits 14 to 18: 31 &lt;&lt; 14 = 507904.
        /// </summary>
        private const uint TC_TWCL_OFFSET = 14;
        private const uint TC_TWCL_WIDTH = 5;        
        private const uint TC_TWCL_MASK = 0x7C000; //507904
        private const uint TC_TWCL_D4 = 6;

        /// <summary>
        /// tRAS takes the 6 bits 19 to 24: 63 &lt;&lt; 19 = 33030144. Its range maximum of 63
        /// matches the field width.
        /// </summary>
        private const uint TC_TRAS_OFFSET = 19;
        private const uint TC_TRAS_WIDTH = 6;
        private const uint TC_TRAS_MASK = 0x1F80000; //33030144
        /// <summary>
        /// Besides naming tRAS, the value 20 serves as the byte offset that UpdateTimingTable adds
        /// when it writes tRFC. 20 bytes is word 5 (5 × 4), the word RetrieveTimingTable reads tRFC
        /// from, so changing this constant moves the tRFC writes.
        /// </summary>
        private const uint TC_TRAS_D4 = 20;

        /// <summary>
        /// 0x204 is 4 bytes above TC_REG. That is the distance of word 1, which the RANK_A_ fields
        /// below are read from (tc_reg[1]) and written to (block base + 4).
        /// </summary>
        private const uint TC_RANK_A = 0x204; //516

        /// <summary>
        /// tRRD takes bits 0 to 2 of word 1 (mask 7). Its range maximum of 7 is the largest value 3
        /// bits can hold.
        /// </summary>
        private const uint RANK_A_TRRD_OFFSET = 0;
        private const uint RANK_A_TRRD_WIDTH = 3;
        private const uint RANK_A_TRRD_MASK = 0x7;
        private const uint RANK_A_TRRD_D4 = 4;

        /// <summary>
        /// tRTP takes bits 4 to 7: 15 &lt;&lt; 4 = 240. Bit 3, between tRRD and tRTP, is in none of
        /// the masks here.
        /// </summary>
        private const uint RANK_A_TRTP_OFFSET = 4;
        private const uint RANK_A_TRTP_WIDTH = 4;
        private const uint RANK_A_TRTP_MASK = 0xF0;  //240
        private const uint RANK_A_TRTP_D4 = 4;

        /// <summary>
        /// tCKE takes bits 8 to 11: 15 &lt;&lt; 8 = 3840.
        /// </summary>
        private const uint RANK_A_TCKE_OFFSET = 8;
        private const uint RANK_A_TCKE_WIDTH = 4;
        private const uint RANK_A_TCKE_MASK = 0xF00;  //3840
        private const uint RANK_A_TCKE_D4 = 3;

        /// <summary>
        /// tWTR takes bits 12 to 15: 15 &lt;&lt; 12 = 61440.
        /// </summary>
        private const uint RANK_A_TWTR_OFFSET = 12;
        private const uint RANK_A_TWTR_WIDTH = 4;
        private const uint RANK_A_TWTR_MASK = 0xF000;  //61440
        private const uint RANK_A_TWTR_D4 = 5;

        /// <summary>
        /// tFAW takes bits 16 to 21: 63 &lt;&lt; 16 = 4128768. Bits 22 and 23 of word 1 are in no
        /// mask here.
        /// </summary>
        private const uint RANK_A_TFAW_OFFSET = 16;
        private const uint RANK_A_TFAW_WIDTH = 6;
        private const uint RANK_A_TFAW_MASK = 0x3F0000;  //4128768
        private const uint RANK_A_TFAW_D4 = 16;

        /// <summary>
        /// tWR takes bits 24 to 28: 31 &lt;&lt; 24 = 520093696. Bit 29 lies between tWR and the
        /// command field and is in no mask.
        /// </summary>
        private const uint RANK_A_TWR_OFFSET = 24;
        private const uint RANK_A_TWR_WIDTH = 5;
        private const uint RANK_A_TWR_MASK = 0x1F000000;  //520093696
        private const uint RANK_A_TWR_D4 = 5;

        /// <summary>
        /// The top two bits, 30 and 31 (3 &lt;&lt; 30 = 0xC0000000), hold a code that
        /// RetrieveTimingTable turns into the tCR value. UpdateTimingTable never writes this field.
        /// </summary>
        private const uint RANK_A_CMD_OFFSET = 30;
        private const uint RANK_A_CMD_WIDTH = 2;
        private const uint RANK_A_CMD_MASK = 0xC0000000;  //3221225472
        private const uint RANK_A_CMD_D4 = 0;

        /// <summary>
        /// tRFC takes the 10 bits 15 to 24 of word 5: 1023 &lt;&lt; 15 = 33521664. The field can
        /// hold up to 1023, while the range offered for it stops at 512.
        /// </summary>
        private const uint TC_RFTP_TRFC_OFFSET = 15;
        private const uint TC_RFTP_TRFC_WIDTH = 10;
        private const uint TC_RFTP_TRFC_MASK = 0x1FF8000;  //33521664
        private const uint TC_RFTP_TRFC_D4 = 180;

        /// <summary>
        /// Sets the base address that both RetrieveTimingTable and UpdateTimingTable start from.
        /// The second controller's block is always taken as this value plus 0x400.
        /// </summary>
        public PhysicalMemoryX79S()
        {
            ChannelAddress = 0xDFF81200;
        }

        /// <summary>
        /// Appends the current timings to the list the caller passes in; entries already in the
        /// list are kept. The reference is never replaced, so the list must already exist: a null
        /// list fails at the first Add.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // The bare rethrow keeps the original exception and stack. Unmapping is done by the
            // finally block inside RetrieveTimingTable, not here.
            try
            {
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes each entry to its controller, or to both for a mutual one. Exceptions reach the
        /// caller unchanged.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                // Nothing is undone if an exception stops the loop partway through. Entries before
                // the failing one have already been written.
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps the two register blocks, reads every timing field of both controllers into new
        /// MemoryTimingConfigData entries, and always unmaps whatever it mapped before returning or
        /// throwing.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint channelAddress = 0;
            IntPtr p_A = IntPtr.Zero;
            IntPtr p_B = IntPtr.Zero;
            // 0x2FF is 767 bytes per block, enough for the words at byte offsets 0, 4 and 20 that
            // are read. The same length must be passed to UnMapMem in the finally block.
            uint length = 0x2ff;

            channelAddress = ChannelAddress;
            // This check runs before the try block, so when it throws nothing has been mapped and
            // there is nothing to release.
            if (channelAddress == 0)
            {
                throw new InvalidOperationException();
            }

            try
            {
                if (channelAddress > 0)
                {
                    // Maps the first controller's block, which supplies the ChannelA entries.
                    p_A = NativeYccMethodWrapper.MapMem(channelAddress, length);
                    if (p_A == IntPtr.Zero)
                    {
                        // A zero pointer counts as a mapping failure. The finally block skips zero
                        // pointers, so nothing is unmapped for this one.
                        throw new InvalidOperationException();
                    }

                    // Maps the second controller's block, 0x400 above the first. If this mapping
                    // fails, p_A is already set, and the finally block still releases it.
                    p_B = NativeYccMethodWrapper.MapMem(channelAddress + 0x400, length);
                    if (p_B == IntPtr.Zero)
                    {
                        throw new InvalidOperationException();
                    }

                    // Both blocks are read as arrays of UInt32: index 0 holds the TC_ fields,
                    // index 1 (byte 4) the RANK_A_ fields, and index 5 (byte 20) tRFC. These
                    // indices must match the byte offsets UpdateTimingTable writes to.
                    UInt32* tc_reg = (UInt32*)p_A.ToPointer();
                    UInt32* rank_reg = (UInt32*)p_B.ToPointer();

                    MemoryTimingConfigData memoryTimingConfigData = new MemoryTimingConfigData();

                    //tRCD
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    // Tagged ChannelA, this entry goes back only to the first block when it is
                    // written.
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRCD;
                    // The hint is built from the enum name of the register, so each timing's hint
                    // names that timing.
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // UpdateMRC gets the whole word 0 together with this field's offset and mask,
                    // and the result is cast to int. The 5-bit field can carry up to 31, while the
                    // range added below offers 4 to 15 in steps of 1.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*tc_reg, TC_TRCD_OFFSET, TC_TRCD_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRP
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRP;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Same word 0 as tRCD, selected through tRP's bits 5 to 8, which can hold at
                    // most 15, the same as the range maximum.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*tc_reg, TC_TRP_OFFSET, TC_TRP_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCL
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCL;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Same word 0, with tCL's offset 9 and mask 0x3E00.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*tc_reg, TC_TCL_OFFSET, TC_TCL_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWCL
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWCL;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Same word 0, with tWCL's offset 14 and mask 0x7C000.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*tc_reg, TC_TWCL_OFFSET, TC_TWCL_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRAS
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRAS;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // tRAS is the only word-0 field that is 6 bits wide, which is why its range
                    // reaches 63 where the others stop at 15.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*tc_reg, TC_TRAS_OFFSET, TC_TRAS_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRRD
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRRD;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // tc_reg[1] is the word at byte 4 of the first block, the same word
                    // UpdateTimingTable writes at the block base + 4.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRTP
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRTP;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Word 1 again, with tRTP's offset 4 and mask 0xF0.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCKE
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCKE;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Word 1, with tCKE's offset 8 and mask 0xF00.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWTR
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWTR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Word 1, with tWTR's offset 12 and mask 0xF000.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tFAW
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tFAW;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // tFAW is 6 bits at offset 16, so the register and the range offered hold at
                    // most 63.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWR
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Word 1, with tWR's offset 24 and mask 0x1F000000. The range maximum of 31 is
                    // the largest value 5 bits can hold.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[1], RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCR
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // The 2-bit code maps as 0 → 1, 2 → 2 and 3 → 3. Code 1 falls to the default
                    // branch, so this code sets no CurrentValue for it, and the entry keeps
                    // whatever a new MemoryTimingConfigData holds.
                    UInt32 tCR = UpdateMRC(tc_reg[1], RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (tCR)
                    {
                        case 0x0:
                            memoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 0x2:
                            memoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 0x3:
                            memoryTimingConfigData.CurrentValue = 3;
                            break;
                        default:
                            break;
                    }
                    // tCR is offered read-only, and UpdateTimingTable has no write for tCR, so a
                    // changed value would not reach the register.
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRFC
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRFC;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // tRFC comes from word 5, byte 20, the same offset UpdateTimingTable adds
                    // through TC_TRAS_D4.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(tc_reg[5], TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 512, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRCD - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    // The ChannelB entries repeat the ChannelA sequence, with the same offsets,
                    // masks and ranges, but read from the second block. The list therefore gains
                    // 26 entries, ChannelA first.
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRCD;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // rank_reg points at the second block, so *rank_reg is that block's word 0,
                    // holding the same TC_ fields as *tc_reg.
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*rank_reg, TC_TRCD_OFFSET, TC_TRCD_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRP - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRP;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*rank_reg, TC_TRP_OFFSET, TC_TRP_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCL - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCL;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*rank_reg, TC_TCL_OFFSET, TC_TCL_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWCL - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWCL;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*rank_reg, TC_TWCL_OFFSET, TC_TWCL_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRAS - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRAS;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(*rank_reg, TC_TRAS_OFFSET, TC_TRAS_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRRD - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRRD;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // rank_reg[1] is word 1 of the second block, the counterpart of tc_reg[1].
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRTP - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRTP;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCKE - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCKE;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWTR - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWTR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tFAW - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tFAW;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tWR - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tWR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[1], RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tCR - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tCR;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // The local tCR from the ChannelA entry is reused and overwritten here with
                    // the second block's command code, which is decoded the same way.
                    tCR = UpdateMRC(rank_reg[1], RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (tCR)
                    {
                        case 0x0:
                            memoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 0x2:
                            memoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 0x3:
                            memoryTimingConfigData.CurrentValue = 3;
                            break;
                        default:
                            break;
                    }
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    //tRFC - MC1
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.MemoryTimingParameters_tRFC;
                    memoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", memoryTimingConfigData.Register);
                    // Word 5 of the second block, the counterpart of tc_reg[5].
                    memoryTimingConfigData.CurrentValue = (int)UpdateMRC(rank_reg[5], TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    memoryTimingConfigData.IsEditable = true;
                    memoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange { Increment = 1, MaximumValue = 512, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);
                }
            }
            catch
            {
                // The rethrow sends the same exception to the caller after the finally block has
                // unmapped both blocks.
                throw;
            }
            finally
            {
                // Runs on success and on failure. Only pointers that were mapped are released,
                // each with the same length it was mapped with.
                if (IntPtr.Zero != p_A)
                {
                    NativeYccMethodWrapper.UnMapMem(p_A, length);
                }
                if (IntPtr.Zero != p_B)
                {
                    NativeYccMethodWrapper.UnMapMem(p_B, length);
                }
            }
        }

        /// <summary>
        /// A ChannelA entry is written to the first controller, a ChannelB entry to the second and a
        /// mutual entry to both. Of two entries for the same timing and controller, the one that
        /// comes later in the list decides.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint MC0_Ch0 = 0;
            uint MC1_Ch0 = 0;

            MC0_Ch0 = ChannelAddress;
            // This check comes before the loop, so a zero ChannelAddress throws even for an empty
            // list, and no write happens before it.
            if (MC0_Ch0 == 0)
            {
                throw new InvalidOperationException();
            }

            MC1_Ch0 = MC0_Ch0 + 0x400;

            foreach (MemoryTimingConfigData memoryTimingConfigData in pMemoryTimingConfigDatas)
            {
                // For one controller's entry MC0_Ch0 and MC1_Ch0 both point at that controller, so
                // each pair of writes below lands on it alone.
                MC0_Ch0 = (memoryTimingConfigData.Channel == MemoryChannel.ChannelB) ? ChannelAddress + 0x400 : ChannelAddress;
                // With the constructor's base 0xDFF81200, a ChannelA entry gives 0xDFF81200 twice,
                // and a ChannelB entry gives 0xDFF81600 twice. An entry whose Channel is neither
                // value gives 0xDFF81200 and 0xDFF81600, one write per block.
                MC1_Ch0 = (memoryTimingConfigData.Channel == MemoryChannel.ChannelA) ? ChannelAddress : ChannelAddress + 0x400;
                switch (memoryTimingConfigData.Register)
                {
                    case MemoryTimingParameters.MemoryTimingParameters_tRCD:
                        // The TC_ fields are written at the block base, which is word 0, the word
                        // read through *tc_reg and *rank_reg. WriteMRC gets the address,
                        // CurrentValue cast to uint, and the field's offset and mask.
                        WriteMRC(MC0_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                        WriteMRC(MC1_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tRP:
                        WriteMRC(MC0_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                        WriteMRC(MC1_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tCL:
                        WriteMRC(MC0_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                        WriteMRC(MC1_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tWCL:
                        WriteMRC(MC0_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                        WriteMRC(MC1_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tRAS:
                        WriteMRC(MC0_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                        WriteMRC(MC1_Ch0, (uint)memoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tRRD:
                        // The RANK_A_ fields are written 4 bytes above the base, word 1, matching
                        // tc_reg[1] and rank_reg[1] on the read side.
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tRTP:
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tCKE:
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tWTR:
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tFAW:
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tWR:
                        WriteMRC(MC0_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                        WriteMRC(MC1_Ch0 + 4, (uint)memoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tRFC:
                        // TC_TRAS_D4 is 20 here, so tRFC goes to word 5, matching tc_reg[5] and
                        // rank_reg[5] on the read side.
                        WriteMRC(MC0_Ch0 + TC_TRAS_D4, (uint)memoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                        WriteMRC(MC1_Ch0 + TC_TRAS_D4, (uint)memoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                        break;
                    // tCR, tREFI, MaxParam and any other register are passed over without a write
                    // and without an error.
                    case MemoryTimingParameters.MemoryTimingParameters_tCR:
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_tREFI:
                        break;
                    case MemoryTimingParameters.MemoryTimingParameters_MaxParam:
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
