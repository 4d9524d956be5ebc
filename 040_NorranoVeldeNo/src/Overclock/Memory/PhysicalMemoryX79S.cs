/*
 * Reads and writes DRAM timing fields for two memory channels, whose register blocks sit at the
 * address from ChannelAddress and 0x400 above it. GetTimingTable maps both blocks with
 * NativeYccMethods.MapMemEx and passes 32-bit words at offsets 0x0, 0x4 and 0x14 to UpdateMRC with
 * a field's offset and mask. It appends one MemoryTimingConfigData per field, with an allowed
 * range, then unmaps both blocks. SetTimingTable walks such a list and calls WriteMRC for each
 * recognised register with its word address, offset and mask. Reads and writes must keep using the
 * same offset and mask constants so both touch the same bits.
 */
#region

using System;
using System.Collections.Generic;
using Norrano.VeldeNo.DataStructure;
using Norrano.NativeFunctions;

#endregion

namespace Norrano.VeldeNo.Overclock.Memory
{
    /// <summary>
    /// Specialisation of PhysicalMemory whose two public overrides each delegate to one private
    /// method. Every register location is expressed relative to ChannelAddress from the base class,
    /// with channel B always at +0x400. Any new field needs matching changes in both
    /// RetrieveTimingTable and UpdateTimingTable.
    /// </summary>
    class PhysicalMemoryX79S : PhysicalMemory
    {
        #region Defines

        /// <summary>
        /// Memory Channel Address Offset to TC Registers
        /// </summary>
        private const UInt32 TC_REG = 0x200;

        /// <summary>
        /// tRCD occupies bits 0 to 4 of the first word of a channel block (mask 0x1F). It is read
        /// through pointer word 0 and written at the channel address plus 0.
        /// </summary>
        private const UInt32 TC_TRCD_OFFSET = 0;
        /// <summary>
        /// Each WIDTH equals the number of set bits in its MASK, and MASK equals ((1 &lt;&lt;
        /// WIDTH) - 1) &lt;&lt; OFFSET. For tRCD that is ((1 &lt;&lt; 5) - 1) &lt;&lt; 0 = 0x1F.
        /// Changing one of the three values means changing the others to match.
        /// </summary>
        private const UInt32 TC_TRCD_WIDTH = 5;
        private const UInt32 TC_TRCD_MASK = 0x1F;
        private const UInt32 TC_TRCD_D4 = 0x6;

        /// <summary>
        /// tRP sits directly above tRCD in the same word: 0x1E0 is 0xF shifted left by 5, so bits 5
        /// to 8.
        /// </summary>
        private const UInt32 TC_TRP_OFFSET = 5;
        private const UInt32 TC_TRP_WIDTH = 4;
        private const UInt32 TC_TRP_MASK = 0x1E0;
        private const UInt32 TC_TRP_D4 = 0x6;

        /// <summary>
        /// tCL covers bits 9 to 13 (0x3E00 = 0x1F &lt;&lt; 9). For example, a CAS latency of 11
        /// appears in the word as 11 &lt;&lt; 9 = 0x1600, which lies wholly inside the mask.
        /// </summary>
        private const UInt32 TC_TCL_OFFSET = 9;
        private const UInt32 TC_TCL_WIDTH = 5;
        private const UInt32 TC_TCL_MASK = 0x3E00;
        private const UInt32 TC_TCL_D4 = 0x9;

        /// <summary>
        /// The write latency (reported and written as tWL) covers bits 14 to 18: 0x7C000 is 0x1F
        /// &lt;&lt; 14.
        /// </summary>
        private const UInt32 TC_TWCL_OFFSET = 14;
        private const UInt32 TC_TWCL_WIDTH = 5;
        private const UInt32 TC_TWCL_MASK = 0x7C000;
        private const UInt32 TC_TWCL_D4 = 0x6;

        /// <summary>
        /// tRAS takes the six bits 19 to 24 (0x3F &lt;&lt; 19 = 0x1F80000). Six bits hold at most
        /// 63, which is the MaximumValue given to the tRAS entries.
        /// </summary>
        private const UInt32 TC_TRAS_OFFSET = 19;
        private const UInt32 TC_TRAS_WIDTH = 6;
        private const UInt32 TC_TRAS_MASK = 0x1F80000;
        private const UInt32 TC_TRAS_D4 = 0x14;

        /// <summary>
        /// Memory Channel Address Offset to RankA TC Registers
        /// </summary>
        private const UInt32 TC_RANK_A = 0x204;

        /// <summary>
        /// The fields from here through CMD live in the second word of the block, at byte offset
        /// 0x4. The read path reaches it as pointer + 1; the write path uses the channel address +
        /// 0x4. tRRD uses bits 0 to 2, and its three-bit maximum of 7 is also the range offered to
        /// the user.
        /// </summary>
        private const UInt32 RANK_A_TRRD_OFFSET = 0;
        private const UInt32 RANK_A_TRRD_WIDTH = 3;
        private const UInt32 RANK_A_TRRD_MASK = 0x07;
        private const UInt32 RANK_A_TRRD_D4 = 0x4;

        /// <summary>
        /// tRTP is bits 4 to 7 (0xF0). No mask here covers bit 3, nor bits 22, 23 or 29, so those
        /// bits of the second word belong to no field defined in this class.
        /// </summary>
        private const UInt32 RANK_A_TRTP_OFFSET = 4;
        private const UInt32 RANK_A_TRTP_WIDTH = 4;
        private const UInt32 RANK_A_TRTP_MASK = 0xF0;
        private const UInt32 RANK_A_TRTP_D4 = 0x4;

        /// <summary>
        /// CKE is bits 8 to 11 (0xF &lt;&lt; 8 = 0xF00). Its four bits give the maximum of 15 used
        /// for the CKE entries.
        /// </summary>
        private const UInt32 RANK_A_TCKE_OFFSET = 8;
        private const UInt32 RANK_A_TCKE_WIDTH = 4;
        private const UInt32 RANK_A_TCKE_MASK = 0xF00;
        private const UInt32 RANK_A_TCKE_D4 = 0x3;

        /// <summary>
        /// tWTR is bits 12 to 15 (0xF &lt;&lt; 12 = 0xF000). The maximum of 15 again equals the
        /// largest four-bit value.
        /// </summary>
        private const UInt32 RANK_A_TWTR_OFFSET = 12;
        private const UInt32 RANK_A_TWTR_WIDTH = 4;
        private const UInt32 RANK_A_TWTR_MASK = 0xF000;
        private const UInt32 RANK_A_TWTR_D4 = 0x5;

        /// <summary>
        /// tFAW is bits 16 to 21: 0x3F &lt;&lt; 16 = 0x3F0000.
        /// </summary>
        private const UInt32 RANK_A_TFAW_OFFSET = 16;
        private const UInt32 RANK_A_TFAW_WIDTH = 6;
        private const UInt32 RANK_A_TFAW_MASK = 0x3F0000;
        private const UInt32 RANK_A_TFAW_D4 = 0x10;

        /// <summary>
        /// tWR is bits 24 to 28 (0x1F &lt;&lt; 24 = 0x1F000000). Five bits give the maximum of 31
        /// offered for tWR.
        /// </summary>
        private const UInt32 RANK_A_TWR_OFFSET = 24;
        private const UInt32 RANK_A_TWR_WIDTH = 5;
        private const UInt32 RANK_A_TWR_MASK = 0x1F000000;
        private const UInt32 RANK_A_TWR_D4 = 0x5;

        /// <summary>
        /// The command field is the top two bits, 30 and 31 (0x3 &lt;&lt; 30 = 0xC0000000). It is
        /// the only field here that is read but never written, because UpdateTimingTable has no
        /// case for CMD_A or CMD_B.
        /// </summary>
        private const UInt32 RANK_A_CMD_OFFSET = 30;
        private const UInt32 RANK_A_CMD_WIDTH = 2;
        private const UInt32 RANK_A_CMD_MASK = 0xC0000000;
        private const UInt32 RANK_A_CMD_D4 = 0x0;

        /// <summary>
        /// tRFC lives in the sixth word of the block, byte offset 0x14, reached as pointer + 5 when
        /// reading. It spans bits 15 to 24: 0x1FF8000 &gt;&gt; 15 = 0x3FF, a ten-bit field.
        /// </summary>
        private const UInt32 TC_RFTP_TRFC_OFFSET = 15;
        private const UInt32 TC_RFTP_TRFC_WIDTH = 10;
        private const UInt32 TC_RFTP_TRFC_MASK = 0x1FF8000;
        private const UInt32 TC_RFTP_TRFC_D4 = 0xB4;

        #endregion

        /// <summary>
        /// Constructor with field initializers
        /// </summary>
        public PhysicalMemoryX79S()
        {
            // SKU offset
            m_mutualChannelAddress = 0xE0000000;
        }

        /// <summary>
        /// Retrieve raw timing configuration table
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Input MemoryConfigData pointer</param>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // The try/catch adds no handling. Any exception from RetrieveTimingTable, such as the
            // InvalidOperationException for a zero or unmappable address, reaches the caller.
            try
            {
                // Get timing values
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception object and keeps its original stack
                // trace.
                throw;
            }
        }

        /// <summary>
        /// Set timing configuration table
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Input MemoryConfigData pointer</param>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // As with GetTimingTable, failures inside UpdateTimingTable pass straight through to
            // the caller.
            try
            {
                // Update timing values
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so the caller can see which write step failed from the
                // original stack trace.
                throw;
            }
        }

        #region Private Method

        /// <summary>
        /// Retrieve memory primary timing parameters
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Input MemoryConfigData pointer</param>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Get current memory address
            var channelAddress = 0x0U;

            // Channel A timing registers
            var channelAMappedAddress = 0x0UL;

            // Channel B timing registers
            var channelBMappedAddress = 0x0UL;

            // Switch PCI device memory to driver memory
            try
            {
                // Get memory address
                channelAddress = ChannelAddress;
                // A zero channel address stops the method before anything is mapped. The finally
                // block then finds both mapped addresses still 0 and unmaps nothing.
                if (channelAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                // Read values from registers
                // Avoid exception
                if (channelAddress > 0)
                {
                    // Maps 0x2FF bytes starting at the channel A block. That span comfortably
                    // covers the three words read below, which end at byte 0x17.
                    channelAMappedAddress = NativeYccMethods.MapMemEx(channelAddress, 0x2FF);
                    // If mapping fails for channel A, the method throws before channel B is
                    // mapped. The finally block then sees both mapped addresses as 0 and skips
                    // both unmaps.
                    if (channelAMappedAddress == 0)
                    {
                        throw new InvalidOperationException();
                    }

                    // Channel B's block is mapped at the same length 0x400 bytes above channel A.
                    // It is read with exactly the same word offsets and masks as channel A.
                    channelBMappedAddress = NativeYccMethods.MapMemEx(channelAddress + 0x400, 0x2FF);
                    // Treating the mapped regions as uint arrays makes each + 1 step advance 4
                    // bytes. So + 1 is byte 0x4 and + 5 is byte 0x14, matching the + 0x4 and +
                    // 0x14 address offsets used by UpdateTimingTable.
                    var channelARegister = (uint*)channelAMappedAddress;
                    var channelBRegister = (uint*)channelBMappedAddress;

                    // Every entry follows the same pattern: a fresh MemoryTimingConfigData with
                    // the register identity, a display hint, the current value, editability and
                    // one value range, then Add to the caller's list. The list is appended to, not
                    // cleared, so anything already in it stays in front of these entries.
                    var memoryTimingConfigTrcd = new MemoryTimingConfigData();
                    // All entries, including channel B's, get ChannelMutual as their Channel.
                    // Which channel an entry belongs to is carried only by its _A or _B register
                    // value, which is what UpdateTimingTable switches on.
                    memoryTimingConfigTrcd.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrcd.Register = MemoryRegister.tRCD_A;
                    // The hint text is built from the register enum's name, so renaming an enum
                    // member changes the text shown for it.
                    memoryTimingConfigTrcd.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTrcd.Register);
                    // The raw first word and the tRCD offset and mask go to UpdateMRC, and the
                    // result is cast to Int32 to fit CurrentValue.
                    memoryTimingConfigTrcd.CurrentValue = (Int32)UpdateMRC(*channelARegister, TC_TRCD_OFFSET, TC_TRCD_MASK);
                    memoryTimingConfigTrcd.IsEditable = true;
                    // The range sets what the user may choose for tRCD: steps of 1, with 4 as
                    // BaseValue and 15 as MaximumValue.
                    memoryTimingConfigTrcd.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrcd);

                    var memoryTimingConfigTrp = new MemoryTimingConfigData();
                    memoryTimingConfigTrp.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrp.Register = MemoryRegister.tRP_A;
                    memoryTimingConfigTrp.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                memoryTimingConfigTrp.Register);
                    // Same first word as tRCD, but with the tRP offset 5 and mask 0x1E0, so a
                    // different slice of the same read is used.
                    memoryTimingConfigTrp.CurrentValue = (Int32)UpdateMRC(*channelARegister, TC_TRP_OFFSET, TC_TRP_MASK);
                    memoryTimingConfigTrp.IsEditable = true;
                    memoryTimingConfigTrp.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrp);

                    var memoryTimingConfigCl = new MemoryTimingConfigData();
                    memoryTimingConfigCl.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigCl.Register = MemoryRegister.tCL_A;
                    memoryTimingConfigCl.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               memoryTimingConfigCl.Register);
                    // The tCL value comes from bits 9 to 13 of the first word via the tCL offset
                    // and mask.
                    memoryTimingConfigCl.CurrentValue = (Int32)UpdateMRC(*channelARegister, TC_TCL_OFFSET, TC_TCL_MASK);
                    memoryTimingConfigCl.IsEditable = true;
                    memoryTimingConfigCl.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigCl);

                    var memoryTimingConfigTwcl = new MemoryTimingConfigData();
                    memoryTimingConfigTwcl.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwcl.Register = MemoryRegister.tWL_A;
                    memoryTimingConfigTwcl.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTwcl.Register);
                    // The tWL entry uses the TC_TWCL constants, the same pair that
                    // UpdateTimingTable writes back for tWL_A.
                    memoryTimingConfigTwcl.CurrentValue = (Int32)UpdateMRC(*channelARegister, TC_TWCL_OFFSET, TC_TWCL_MASK);
                    memoryTimingConfigTwcl.IsEditable = true;
                    memoryTimingConfigTwcl.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwcl);

                    var memoryTimingConfigTras = new MemoryTimingConfigData();
                    memoryTimingConfigTras.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTras.Register = MemoryRegister.tRAS_A;
                    memoryTimingConfigTras.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTras.Register);
                    // tRAS is the last field taken from the first word.
                    memoryTimingConfigTras.CurrentValue = (Int32)UpdateMRC(*channelARegister, TC_TRAS_OFFSET, TC_TRAS_MASK);
                    memoryTimingConfigTras.IsEditable = true;
                    // MaximumValue 63 matches the six-bit width of the tRAS field.
                    memoryTimingConfigTras.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTras);

                    var memoryTimingConfigTrrd = new MemoryTimingConfigData();
                    memoryTimingConfigTrrd.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrrd.Register = MemoryRegister.tRRD_A;
                    memoryTimingConfigTrrd.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTrrd.Register);
                    // From here on, reads dereference channelARegister + 1, the word at byte 0x4,
                    // together with the RANK_A constants.
                    memoryTimingConfigTrrd.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    memoryTimingConfigTrrd.IsEditable = true;
                    // MaximumValue 7 is the largest value the three-bit tRRD field holds.
                    memoryTimingConfigTrrd.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrrd);

                    var memoryTimingConfigTrtp = new MemoryTimingConfigData();
                    memoryTimingConfigTrtp.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrtp.Register = MemoryRegister.tRTP_A;
                    memoryTimingConfigTrtp.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTrtp.Register);
                    // tRTP is read from bits 4 to 7 of the second word.
                    memoryTimingConfigTrtp.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    memoryTimingConfigTrtp.IsEditable = true;
                    memoryTimingConfigTrtp.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrtp);

                    var memoryTimingConfigTcke = new MemoryTimingConfigData();
                    memoryTimingConfigTcke.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTcke.Register = MemoryRegister.CKE_A;
                    memoryTimingConfigTcke.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTcke.Register);
                    // The CKE entry reads bits 8 to 11 of the second word.
                    memoryTimingConfigTcke.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    memoryTimingConfigTcke.IsEditable = true;
                    memoryTimingConfigTcke.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTcke);

                    var memoryTimingConfigTwtr = new MemoryTimingConfigData();
                    memoryTimingConfigTwtr.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwtr.Register = MemoryRegister.tWTR_A;
                    memoryTimingConfigTwtr.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTwtr.Register);
                    // tWTR is read from bits 12 to 15 of the second word.
                    memoryTimingConfigTwtr.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    memoryTimingConfigTwtr.IsEditable = true;
                    memoryTimingConfigTwtr.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwtr);

                    var memoryTimingConfigTfaw = new MemoryTimingConfigData();
                    memoryTimingConfigTfaw.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTfaw.Register = MemoryRegister.tFAW_A;
                    memoryTimingConfigTfaw.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTfaw.Register);
                    // tFAW comes from bits 16 to 21 of the second word.
                    memoryTimingConfigTfaw.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    memoryTimingConfigTfaw.IsEditable = true;
                    // The maximum of 63 is the largest value the 6-bit tFAW field can hold.
                    memoryTimingConfigTfaw.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTfaw);

                    var memoryTimingConfigTwr = new MemoryTimingConfigData();
                    memoryTimingConfigTwr.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwr.Register = MemoryRegister.tWR_A;
                    memoryTimingConfigTwr.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                memoryTimingConfigTwr.Register);
                    memoryTimingConfigTwr.CurrentValue = 0x0A;
                    memoryTimingConfigTwr.IsEditable = true;
                    // The tWR range of 6 to 31 fits the five-bit field (mask 0x1F000000) that
                    // UpdateTimingTable writes for tWR_A.
                    memoryTimingConfigTwr.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwr);

                    var memoryTimingConfigCmd = new MemoryTimingConfigData();
                    memoryTimingConfigCmd.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigCmd.Register = MemoryRegister.CMD_A;
                    memoryTimingConfigCmd.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                memoryTimingConfigCmd.Register);
                    // registerValue is reused later for channel B's command field, so its type is
                    // fixed by this first assignment.
                    var registerValue = UpdateMRC(*(channelARegister + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    // The two command bits are translated into a displayed value. Raw 0 becomes 1,
                    // raw 2 stays 2 and raw 3 stays 3. A raw 1 matches no case, so CurrentValue is
                    // not assigned here.
                    switch (registerValue)
                    {
                        case 0:
                            memoryTimingConfigCmd.CurrentValue = 1;
                            break;
                        case 2:
                            memoryTimingConfigCmd.CurrentValue = 2;
                            break;
                        case 3:
                            memoryTimingConfigCmd.CurrentValue = 3;
                            break;
                    }
                    // The command entry is marked read-only. This matches UpdateTimingTable, which
                    // ignores CMD registers even if their value is changed.
                    memoryTimingConfigCmd.IsEditable = false;
                    // The range 1 to 3 matches the three values the switch above can assign.
                    memoryTimingConfigCmd.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigCmd);

                    var memoryTimingConfigTrfc = new MemoryTimingConfigData();
                    memoryTimingConfigTrfc.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrfc.Register = MemoryRegister.tRFC_A;
                    memoryTimingConfigTrfc.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 memoryTimingConfigTrfc.Register);
                    // tRFC is read from channelARegister + 5, byte 0x14, the same word that
                    // UpdateTimingTable addresses as channelAddress + 0x14.
                    memoryTimingConfigTrfc.CurrentValue = (Int32)UpdateMRC(*(channelARegister + 5), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    memoryTimingConfigTrfc.IsEditable = true;
                    // The tRFC range runs from 50 to 512 in steps of 1.
                    memoryTimingConfigTrfc.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 512, BaseValue = 50, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrfc);

                    // Channel B
                    var memoryTimingConfigTrcdSecondary = new MemoryTimingConfigData();
                    // Channel B repeats the channel A sequence field for field. It uses
                    // channelBRegister and the _B register values, so the list ends with channel
                    // B's 13 entries after channel A's 13.
                    memoryTimingConfigTrcdSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrcdSecondary.Register = MemoryRegister.tRCD_B;
                    memoryTimingConfigTrcdSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTrcdSecondary.Register);
                    // Word 0 of channel B, read with the same TC offset and mask as channel A's
                    // tRCD.
                    memoryTimingConfigTrcdSecondary.CurrentValue = (Int32)UpdateMRC(*channelBRegister, TC_TRCD_OFFSET, TC_TRCD_MASK);
                    memoryTimingConfigTrcdSecondary.IsEditable = true;
                    memoryTimingConfigTrcdSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrcdSecondary);

                    var memoryTimingConfigTrpSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTrpSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrpSecondary.Register = MemoryRegister.tRP_B;
                    memoryTimingConfigTrpSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                         memoryTimingConfigTrpSecondary.Register);
                    // tRP for channel B, taken from the same word and bits 5 to 8 as for channel
                    // A.
                    memoryTimingConfigTrpSecondary.CurrentValue = (Int32)UpdateMRC(*channelBRegister, TC_TRP_OFFSET, TC_TRP_MASK);
                    memoryTimingConfigTrpSecondary.IsEditable = true;
                    memoryTimingConfigTrpSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrpSecondary);

                    var memoryTimingConfigClSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigClSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigClSecondary.Register = MemoryRegister.tCL_B;
                    memoryTimingConfigClSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                        memoryTimingConfigClSecondary.Register);
                    // Channel B's tCL uses bits 9 to 13 of its first word.
                    memoryTimingConfigClSecondary.CurrentValue = (Int32)UpdateMRC(*channelBRegister, TC_TCL_OFFSET, TC_TCL_MASK);
                    memoryTimingConfigClSecondary.IsEditable = true;
                    memoryTimingConfigClSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigClSecondary);

                    var memoryTimingConfigTwclSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTwclSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwclSecondary.Register = MemoryRegister.tWL_B;
                    memoryTimingConfigTwclSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTwclSecondary.Register);
                    // Channel B's write latency is read with the TC_TWCL constants, the same pair
                    // used when writing tWL_B.
                    memoryTimingConfigTwclSecondary.CurrentValue = (Int32)UpdateMRC(*channelBRegister, TC_TWCL_OFFSET, TC_TWCL_MASK);
                    memoryTimingConfigTwclSecondary.IsEditable = true;
                    memoryTimingConfigTwclSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwclSecondary);

                    var memoryTimingConfigTrasSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTrasSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrasSecondary.Register = MemoryRegister.tRAS_B;
                    memoryTimingConfigTrasSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTrasSecondary.Register);
                    // Channel B's tRAS comes from bits 19 to 24 of its first word.
                    memoryTimingConfigTrasSecondary.CurrentValue = (Int32)UpdateMRC(*channelBRegister, TC_TRAS_OFFSET, TC_TRAS_MASK);
                    memoryTimingConfigTrasSecondary.IsEditable = true;
                    memoryTimingConfigTrasSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrasSecondary);

                    var memoryTimingConfigTrrdSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTrrdSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrrdSecondary.Register = MemoryRegister.tRRD_B;
                    memoryTimingConfigTrrdSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                           memoryTimingConfigTrrdSecondary.Register);
                    // The second word of channel B, byte 0x4 of its block, is reached as
                    // channelBRegister + 1.
                    memoryTimingConfigTrrdSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    memoryTimingConfigTrrdSecondary.IsEditable = true;
                    memoryTimingConfigTrrdSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrrdSecondary);

                    var memoryTimingConfigTrtpSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTrtpSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrtpSecondary.Register = MemoryRegister.tRTP_B;
                    memoryTimingConfigTrtpSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTrtpSecondary.Register);
                    // tRTP for channel B, bits 4 to 7 of its second word.
                    memoryTimingConfigTrtpSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    memoryTimingConfigTrtpSecondary.IsEditable = true;
                    memoryTimingConfigTrtpSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrtpSecondary);

                    var memoryTimingConfigTckeSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTckeSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTckeSecondary.Register = MemoryRegister.CKE_B;
                    memoryTimingConfigTckeSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTckeSecondary.Register);
                    // CKE for channel B uses bits 8 to 11 of its second word.
                    memoryTimingConfigTckeSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    memoryTimingConfigTckeSecondary.IsEditable = true;
                    memoryTimingConfigTckeSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTckeSecondary);

                    var memoryTimingConfigTwtrSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTwtrSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwtrSecondary.Register = MemoryRegister.tWTR_B;
                    memoryTimingConfigTwtrSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTwtrSecondary.Register);
                    // tWTR for channel B uses bits 12 to 15 of its second word.
                    memoryTimingConfigTwtrSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    memoryTimingConfigTwtrSecondary.IsEditable = true;
                    memoryTimingConfigTwtrSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwtrSecondary);

                    var memoryTimingConfigTfawSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTfawSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTfawSecondary.Register = MemoryRegister.tFAW_B;
                    memoryTimingConfigTfawSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTfawSecondary.Register);
                    // tFAW for channel B comes from bits 16 to 21 of its second word.
                    memoryTimingConfigTfawSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    memoryTimingConfigTfawSecondary.IsEditable = true;
                    memoryTimingConfigTfawSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTfawSecondary);

                    var memoryTimingConfigTwrSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTwrSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTwrSecondary.Register = MemoryRegister.tWR_B;
                    memoryTimingConfigTwrSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                         memoryTimingConfigTwrSecondary.Register);
                    memoryTimingConfigTwrSecondary.CurrentValue = 0x0A;
                    memoryTimingConfigTwrSecondary.IsEditable = true;
                    // Channel B's tWR range matches channel A's, 6 to 31, the span of the five-bit
                    // field.
                    memoryTimingConfigTwrSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTwrSecondary);

                    var memoryTimingConfigCmdSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigCmdSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigCmdSecondary.Register = MemoryRegister.CMD_B;
                    memoryTimingConfigCmdSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                         memoryTimingConfigCmdSecondary.Register);
                    // The command bits of channel B go through the same translation as channel
                    // A's. A raw 1 again leaves CurrentValue unassigned.
                    registerValue = UpdateMRC(*(channelBRegister + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (registerValue)
                    {
                        case 0:
                            memoryTimingConfigCmdSecondary.CurrentValue = 1;
                            break;
                        case 2:
                            memoryTimingConfigCmdSecondary.CurrentValue = 2;
                            break;
                        case 3:
                            memoryTimingConfigCmdSecondary.CurrentValue = 3;
                            break;
                    }
                    // As for channel A, the command entry is read-only and has no write case.
                    memoryTimingConfigCmdSecondary.IsEditable = false;
                    memoryTimingConfigCmdSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1,});
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigCmdSecondary);

                    var memoryTimingConfigTrfcSecondary = new MemoryTimingConfigData();
                    memoryTimingConfigTrfcSecondary.Channel = MemoryChannel.ChannelMutual;
                    memoryTimingConfigTrfcSecondary.Register = MemoryRegister.tRFC_B;
                    memoryTimingConfigTrfcSecondary.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                          memoryTimingConfigTrfcSecondary.Register);
                    // Channel B's tRFC comes from byte 0x14 of its block, pointer + 5.
                    memoryTimingConfigTrfcSecondary.CurrentValue = (Int32)UpdateMRC(*(channelBRegister + 5), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    memoryTimingConfigTrfcSecondary.IsEditable = true;
                    memoryTimingConfigTrfcSecondary.ValueRanges.Add(new MemoryTimingValueRange{Increment = 1, MaximumValue = 512, BaseValue = 50, Precision = 1,});
                    // If any step above throws, the entries already added stay in the caller's
                    // list, because nothing removes them when unwinding.
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigTrfcSecondary);
                }
            }
            catch (Exception)
            {
                // The rethrow happens only after the finally block below has released both
                // mappings.
                throw;
            }
            finally
            {
                // Unmap
                if (channelAMappedAddress > 0)
                {
                    // The finally block runs on success and on failure, releasing each mapping
                    // that was actually created. A zero address means that block was never mapped
                    // and is skipped.
                    NativeYccMethods.UnMapMemEx(channelAMappedAddress);
                }
                if (channelBMappedAddress > 0)
                {
                    // Channel B is unmapped separately, so a failure that left only channel A
                    // mapped still releases channel A.
                    NativeYccMethods.UnMapMemEx(channelBMappedAddress);
                }
            }
        }

        /// <summary>
        /// Update memory primary timing parameters
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Input MemoryConfigData pointer</param>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Get current memory address
            var channelAddress = 0x00U;
            // Holds the channel B block address, always ChannelAddress + 0x400, matching the read
            // path.
            var channelSecondAddress = 0x00U;

            // Switch PCI device memory to driver memory
            try
            {
                // Get memory address
                channelAddress = ChannelAddress;
                // A zero address throws before any write, so a partial table is never written to
                // address 0.
                if (channelAddress == 0)
                {
                    throw new InvalidOperationException();
                }
                // The same 0x400 spacing used in RetrieveTimingTable when mapping channel B keeps
                // reads and writes on the same block.
                channelSecondAddress = channelAddress + 0x400;

                // Write values to registers
                foreach (var entry in pMemoryTimingConfigDatas)
                {
                    // Entries are written one at a time in list order, each with its own WriteMRC
                    // call. A register listed twice is written twice, and registers without a
                    // case, including CMD_A and CMD_B, are skipped. A null list throws
                    // NullReferenceException when the foreach starts.
                    switch (entry.Register)
                    {
                        case MemoryRegister.tRCD_A:
                            // WriteMRC receives the unmapped address that the read path passes to
                            // MapMemEx, plus the field offset and mask. The (uint) cast runs
                            // unchecked by default, so a negative CurrentValue becomes a large
                            // unsigned value, for example -1 becomes 0xFFFFFFFF.
                            WriteMRC(channelAddress, (uint)entry.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                            break;
                        case MemoryRegister.tRP_A:
                            // tRP goes to the same word as tRCD, through its own offset and mask.
                            WriteMRC(channelAddress, (uint)entry.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                            break;
                        case MemoryRegister.tCL_A:
                            WriteMRC(channelAddress, (uint)entry.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                            break;
                        case MemoryRegister.tWL_A:
                            WriteMRC(channelAddress, (uint)entry.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                            break;
                        case MemoryRegister.tRAS_A:
                            WriteMRC(channelAddress, (uint)entry.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                            break;
                        case MemoryRegister.tRRD_A:
                            // Second-word fields use channelAddress + 0x4, the same word the read
                            // path reaches as pointer + 1.
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                            break;
                        case MemoryRegister.tRTP_A:
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                            break;
                        case MemoryRegister.CKE_A:
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                            break;
                        case MemoryRegister.tWTR_A:
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                            break;
                        case MemoryRegister.tFAW_A:
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                            break;
                        case MemoryRegister.tWR_A:
                            // tWR is written into bits 24 to 28 of the second word through the
                            // RANK_A_TWR constants.
                            WriteMRC((channelAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                            break;
                        case MemoryRegister.tRFC_A:
                            // tRFC is written at + 0x14, the word read as pointer + 5.
                            WriteMRC((channelAddress + 0x14), (uint)entry.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                            break;
                        case MemoryRegister.tRCD_B:
                            // The channel B cases repeat channel A's offsets and masks, with
                            // channelSecondAddress as the base.
                            WriteMRC(channelSecondAddress, (uint)entry.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                            break;
                        case MemoryRegister.tRP_B:
                            WriteMRC(channelSecondAddress, (uint)entry.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                            break;
                        case MemoryRegister.tCL_B:
                            WriteMRC(channelSecondAddress, (uint)entry.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                            break;
                        case MemoryRegister.tWL_B:
                            WriteMRC(channelSecondAddress, (uint)entry.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                            break;
                        case MemoryRegister.tRAS_B:
                            WriteMRC(channelSecondAddress, (uint)entry.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                            break;
                        case MemoryRegister.tRRD_B:
                            // Channel B's second word is at channelSecondAddress + 0x4, that is
                            // channelAddress + 0x404.
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                            break;
                        case MemoryRegister.tRTP_B:
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                            break;
                        case MemoryRegister.CKE_B:
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                            break;
                        case MemoryRegister.tWTR_B:
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                            break;
                        case MemoryRegister.tFAW_B:
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                            break;
                        case MemoryRegister.tWR_B:
                            WriteMRC((channelSecondAddress + 0x4), (uint)entry.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                            break;
                        case MemoryRegister.tRFC_B:
                            // Channel B's tRFC word is at channelAddress + 0x414.
                            WriteMRC((channelSecondAddress + 0x14), (uint)entry.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from a WriteMRC call ends the loop. Writes already made for
                // earlier entries are not undone.
                throw;
            }
        }

        #endregion
    }
}
