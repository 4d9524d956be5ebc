/*
 * Reads and writes DDR timing fields of four memory channels through memory-mapped PCI
 * configuration space. The constructor first finds the configuration base by locating the root
 * pointer in low memory and following the root table to its MCFG table. It then derives one
 * register window per channel from that base and probes eight DIMM slots through configuration
 * registers, using the SMBus helpers, to flag which channels are populated. GetTimingTable decodes
 * thirteen fields per channel into MemoryTimingConfigData entries, editable only on populated
 * channels, and SetTimingTable writes editable entries back through WriteMRC. baseAddr and the
 * channel flags are written only during construction.
 */
using Norrano.ComputerSystemHardware.PCI;
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.ComputerSystemHardware.BusProtocol;
using Norrano.NativeFunctions;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.Overclock.Memory
{
    // Haswell-E OverClocking Memory Control
    internal class PhysicalMemoryHaswellE : PhysicalMemory
    {
        // MMIO Definitions
        const string STR_RSD_SIGNATURE = "RSD";
        /// <summary>
        /// Matched against the first four bytes of each table that the root table lists; the
        /// matching table supplies the configuration base kept in baseAddr.
        /// </summary>
        const string STR_MCFG_SIGNATURE = "MCFG";
        /// <summary>
        /// Number of bytes Search_RSD_BaseAddress gathers at a candidate position before comparing
        /// them with STR_RSD_SIGNATURE, so a match needs exactly those three characters.
        /// </summary>
        const int MAX_LEN_RSD_SIGNATURE = 3;

        // Haswell-E / Channel Timing Control

        // Mutual Channel Timing 0
        const UInt32 TC_REG			= (512);		// TC Base

        // RCD-RP-CL-RAS-WL-RC
        const UInt32 TC_TRCD_OFFSET     = (0);
        /// <summary>
        /// Each field has an OFFSET (lowest bit), a WIDTH (bit count) and a MASK already shifted
        /// into place, so MASK equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET; for tRCD that is
        /// 0x1F &lt;&lt; 0 = 0x1F, bits 0 to 4 of the word at TC_REG.
        /// </summary>
        const UInt32 TC_TRCD_WIDTH      = (5);
        /// <summary>
        /// The 5-bit width makes 31 the largest storable value, which is the MaximumValue the read
        /// path gives this field in its ValueRanges entry.
        /// </summary>
        const UInt32 TC_TRCD_MASK       = (0x1F);
        const UInt32 TC_TRCD_D4         = (6);
        /// <summary>
        /// tCL sits in bits 9 to 13: 0x1F &lt;&lt; 9 = 0x3E00. Bits 5 to 8 of the word belong to
        /// none of the fields declared here.
        /// </summary>
        const UInt32 TC_TCL_OFFSET      = (9);
        const UInt32 TC_TCL_WIDTH       = (5);
        /// <summary>
        /// Worked example: for a mutual word 0x7922DE0F, 0x7922DE0F &amp; 0x3E00 = 0x1E00, and
        /// 0x1E00 &gt;&gt; 9 = 15.
        /// </summary>
        const UInt32 TC_TCL_MASK        = (0x00003E00);
        const UInt32 TC_TCL_D4          = (9);
        /// <summary>
        /// Write latency occupies bits 14 to 18 (0x1F &lt;&lt; 14 = 0x7C000); the read path reports
        /// it but never marks it editable, and the write path has no case for it.
        /// </summary>
        const UInt32 TC_TWCL_OFFSET     = (14);
        const UInt32 TC_TWCL_WIDTH      = (5);
        const UInt32 TC_TWCL_MASK       = (0x0007C000);
        const UInt32 TC_TWCL_D4         = (6);
        /// <summary>
        /// tRAS is the only 6-bit field of this word, bits 19 to 24 (0x3F &lt;&lt; 19 =
        /// 0x01F80000), which is why its range reaches 63 instead of 31.
        /// </summary>
        const UInt32 TC_TRAS_OFFSET     = (19);
        const UInt32 TC_TRAS_WIDTH      = (6);
        const UInt32 TC_TRAS_MASK       = (0x01F80000);
        const UInt32 TC_TRAS_D4         = (20);
        /// <summary>
        /// tRP takes the top five bits, 27 to 31 (0x1F &lt;&lt; 27 = 0xF8000000); bits 25 and 26
        /// are covered by no field declared here.
        /// </summary>
        const UInt32 TC_TRP_OFFSET      = (27);
        const UInt32 TC_TRP_WIDTH       = (5);
        const UInt32 TC_TRP_MASK        = (0xF8000000);
        const UInt32 TC_TRP_D4          = (6);

        // Rank A Timing Settings 0
        const UInt32 TC_RANK_A = (0x204);

        /// <summary>
        /// Fields of the second dword of each channel window, at TC_RANK_A = 0x204, four bytes past
        /// TC_REG; the read path reaches it as pointer index 1 and the write path as address + 4.
        /// tRRD is the low three bits, mask 0x7, so its maximum is 7.
        /// </summary>
        const UInt32 RANK_A_TRRD_OFFSET = (0);
        const UInt32 RANK_A_TRRD_WIDTH = (3);
        const UInt32 RANK_A_TRRD_MASK = (0x7);
        const UInt32 RANK_A_TRRD_D4 = (4);
        /// <summary>
        /// tRTP lies in bits 4 to 7 (0xF &lt;&lt; 4 = 0xF0); for a sample rank word 0x901A4686 the
        /// field holds 0x80 &gt;&gt; 4 = 8.
        /// </summary>
        const UInt32 RANK_A_TRTP_OFFSET = (4);
        const UInt32 RANK_A_TRTP_WIDTH = (4);
        const UInt32 RANK_A_TRTP_MASK = (0xF0);
        const UInt32 RANK_A_TRTP_D4 = (4);
        /// <summary>
        /// tCKE lies in bits 8 to 11 (0xF &lt;&lt; 8 = 0xF00); in 0x901A4686 the field is 0x600
        /// &gt;&gt; 8 = 6.
        /// </summary>
        const UInt32 RANK_A_TCKE_OFFSET = (8);
        const UInt32 RANK_A_TCKE_WIDTH = (4);
        const UInt32 RANK_A_TCKE_MASK = (0xF00);
        const UInt32 RANK_A_TCKE_D4 = (3);
        /// <summary>
        /// tWTR lies in bits 12 to 15 (0xF &lt;&lt; 12 = 0xF000). The value 12 of this offset is
        /// also the status code that the SMBus probe compares against.
        /// </summary>
        const UInt32 RANK_A_TWTR_OFFSET = (12);
        const UInt32 RANK_A_TWTR_WIDTH = (4);
        const UInt32 RANK_A_TWTR_MASK = (0x0000F000);
        const UInt32 RANK_A_TWTR_D4 = (5);
        /// <summary>
        /// tFAW is 6 bits wide, bits 16 to 21 (0x3F &lt;&lt; 16 = 0x3F0000), so its range reaches
        /// 63; in 0x901A4686 the field is 0x1A0000 &gt;&gt; 16 = 26.
        /// </summary>
        const UInt32 RANK_A_TFAW_OFFSET = (16);
        const UInt32 RANK_A_TFAW_WIDTH = (6);
        const UInt32 RANK_A_TFAW_MASK = (0x003F0000);
        const UInt32 RANK_A_TFAW_D4 = (16);
        /// <summary>
        /// tWR lies in bits 24 to 28 (0x1F &lt;&lt; 24 = 0x1F000000); bits 22 and 23, between tFAW
        /// and tWR, belong to no field here.
        /// </summary>
        const UInt32 RANK_A_TWR_OFFSET = (24);
        const UInt32 RANK_A_TWR_WIDTH = (5);
        const UInt32 RANK_A_TWR_MASK = (0x1F000000);
        const UInt32 RANK_A_TWR_D4 = (5);
        /// <summary>
        /// The command field is the top two bits (0x3 &lt;&lt; 30 = 0xC0000000); the read path
        /// shows its raw codes 0, 2 and 3 as 1, 2 and 3, and no write case exists for it.
        /// </summary>
        const UInt32 RANK_A_CMD_OFFSET = (30);
        const UInt32 RANK_A_CMD_WIDTH = (2);
        const UInt32 RANK_A_CMD_MASK = (0xC0000000);
        const UInt32 RANK_A_CMD_D4 = (0);

        /// <summary>
        /// Register holding tRFC, 0x214 - 0x200 = 0x14 bytes past TC_REG, so it is dword index 5 of
        /// the mapped window and address + 0x14 on the write path.
        /// </summary>
        const UInt32 TC_RFTP = (0x214);

        // Rank A Timing Settings 1
        const UInt32 TC_RFTP_TRFC_OFFSET = (15);
        /// <summary>
        /// tRFC spans ten bits, 15 to 24 (0x3FF &lt;&lt; 15 = 0x01FF8000), so its range runs up to
        /// 1023; a value of 350 sits in the word as 350 &lt;&lt; 15 = 0xAF0000.
        /// </summary>
        const UInt32 TC_RFTP_TRFC_WIDTH = (10);
        const UInt32 TC_RFTP_TRFC_MASK = (0x01FF8000);
        const UInt32 TC_RFTP_TRFC_D4 = (180);

        /// <summary>
        /// Configuration-space base set by Search_PCI_BaseAddress; it starts as 0x80000000 and is
        /// replaced only when an MCFG table is found, keeping only the top four bits.
        /// </summary>
        UInt32 baseAddr;
        /// <summary>
        /// Channel presence flags, raised in the constructor when either of a channel's two DIMM
        /// slots answers the probe; they decide IsEditable for every timing entry of that channel
        /// except write latency and command.
        /// </summary>
        bool bCHA_Exist;
        bool bCHB_Exist;
        bool bCHC_Exist;
        bool bCHD_Exist;

        /// <summary>
        /// Resolves baseAddr first, because all four channel addresses are built from it, then
        /// probes DIMM slots 0 to 7 and raises the flag of the owning channel. An exception from
        /// the probe is rethrown unchanged, while exceptions inside the base-address search are
        /// absorbed there and leave the default base.
        /// </summary>
        public PhysicalMemoryHaswellE()
        {
            try
            {
                // Must run before the address lines below; if no MCFG table is found, baseAddr
                // stays 0x80000000.
                this.Search_PCI_BaseAddress();

                // Regular Haswell-E OOB, Based on 2011-3
                this.m_mutualChannelA_Address = baseAddr | 0x0FF00000 | 0xA0000 | TC_REG;
                // Adding 0x1000 selects function 1 of the same device: 0x8FFA1200 with the default
                // base.
                this.m_mutualChannelB_Address = baseAddr | 0x0FF00000 | 0xA0000 | 0x1000 | TC_REG;
                // 0xA8000 is device 21, function 0: 0x8FFA8200 with the default base.
                this.m_mutualChannelC_Address = baseAddr | 0x0FF00000 | 0xA8000 | TC_REG;
                // Device 21, function 1: 0x8FFA9200 with the default base. OR gives the same
                // result as addition here because the base keeps only its top four bits and the
                // other terms occupy separate bits.
                this.m_mutualChannelD_Address = baseAddr | 0x0FF00000 | 0xA8000 | 0x1000 | TC_REG;

                // The part-number string is filled by RetrieveDDR_PartNumber, but only bExist
                // decides anything in this loop.
                string strPartNumber = string.Empty;
                bool bExist = false;
                // Eight slots, two per channel; the same index also selects the SMBus helpers'
                // register block and command code.
                for (uint dimm_index = 0; dimm_index < 0x08; dimm_index++)
                {
                    strPartNumber = string.Empty;
                    bExist = false;
                    // Both outputs are reset before each call so a slot never inherits the
                    // previous slot's result; the shown callees read dimm_index but never change
                    // it despite the ref.
                    RetrieveDDR_PartNumber(ref dimm_index, out bExist, out strPartNumber);

                    if (bExist == true)
                    {
                        // Slots pair up by index: 0 and 1 to channel A, 2 and 3 to B, 4 and 5 to
                        // C, 6 and 7 to D. Flags are only ever set to true, so one answering slot
                        // is enough to mark its channel.
                        switch (dimm_index)
                        {
                            case 0:
                            case 1:
                                {
                                    this.bCHA_Exist = true;
                                }
                                break;
                            case 2:
                            case 3:
                                {
                                    this.bCHB_Exist = true;
                                }
                                break;
                            case 4:
                            case 5:
                                {
                                    this.bCHC_Exist = true;
                                }
                                break;

                            case 6:
                            case 7:
                                {
                                    this.bCHD_Exist = true;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so construction fails as a whole.
                throw;
            }
        }

        /// <summary>
        /// Appends the current timings of all four channels to the caller's list; the list is not
        /// cleared first, so calling twice on one list yields every entry twice.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes back the editable entries of the list; IsEditable and Register, as set by
        /// GetTimingTable, decide which fields are touched.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Builds thirteen entries per channel in the fixed order RCD, RP, CL, WL, RAS, RRD, RTP,
        /// CKE, WTR, FAW, WR, CMD, RFC, for channels A to D, 52 in all. Each value comes from
        /// UpdateMRC applied to one of three dwords in the channel's mapped window, and the
        /// mappings are released in finally even when a step throws.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 chA_Mutual_BaseAddress = 0;
            UInt32 chB_Mutual_BaseAddress = 0;
            UInt32 chC_Mutual_BaseAddress = 0;
            UInt32 chD_Mutual_BaseAddress = 0;

            UInt64 chAVirtualAddr = 0;
            UInt64 chBVirtualAddr = 0;
            UInt64 chCVirtualAddr = 0;
            UInt64 chDVirtualAddr = 0;

            try
            {
                // All four channel addresses must be non-zero; the first zero aborts with
                // InvalidOperationException before anything is mapped, so finally has nothing to
                // release.
                chA_Mutual_BaseAddress = ChannelA_Address;
                if (chA_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chB_Mutual_BaseAddress = ChannelB_Address;
                if (chB_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chC_Mutual_BaseAddress = ChannelC_Address;
                if (chC_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chD_Mutual_BaseAddress = ChannelD_Address;
                if (chD_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                // Always true once the checks above have passed, since a zero address has already
                // thrown.
                if (chA_Mutual_BaseAddress > 0)
                {
                    // Each window is 0x2FF bytes from the channel base at register 0x200, enough
                    // to cover the three dwords read below at 0x200, 0x204 and 0x214.
                    chAVirtualAddr = NativeYccMethods.MapMemEx(chA_Mutual_BaseAddress, 0x2FF);
                    chBVirtualAddr = NativeYccMethods.MapMemEx(chB_Mutual_BaseAddress, 0x2FF);
                    chCVirtualAddr = NativeYccMethods.MapMemEx(chC_Mutual_BaseAddress, 0x2FF);
                    chDVirtualAddr = NativeYccMethods.MapMemEx(chD_Mutual_BaseAddress, 0x2FF);

                    // Viewed as UInt32 so pointer index n reads register 0x200 + 4n: index 0 is
                    // TC_REG, 1 is TC_RANK_A, 5 is TC_RFTP.
                    UInt32* pTC_REG_A = (UInt32*)chAVirtualAddr;
                    UInt32* pTC_REG_B = (UInt32*)chBVirtualAddr;
                    UInt32* pTC_REG_C = (UInt32*)chCVirtualAddr;
                    UInt32* pTC_REG_D = (UInt32*)chDVirtualAddr;

                    // One variable, but a fresh object is assigned before each entry, so entries
                    // already added are never altered by later ones.
                    MemoryTimingConfigData tmpMemoryTimingConfigData;

                    //-[Reg RCD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    // Channel and Register together identify the entry; UpdateTimingTable
                    // dispatches on Register alone, whose enum name already carries the channel
                    // suffix.
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRCD_A;
                    // The hint text embeds the register's enum name through string.Format.
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // UpdateMRC receives the whole mutual word with tRCD offset 0 and mask 0x1F;
                    // in the sample word 0x7922DE0F those bits hold 15.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    // Editable only when slot 0 or 1 answered the presence probe; otherwise
                    // UpdateTimingTable skips this entry.
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 4 to 31 in steps of 1; 31 is the largest value the 5-bit field can
                    // hold.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });

                    // Appended after anything the caller's list already holds.
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RP]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRP_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tRP comes from the top five bits of the same mutual word; in 0x7922DE0F,
                    // masking with 0xF8000000 leaves 0x78000000, which is 15 after the 27-bit
                    // shift.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A), TC_TRP_OFFSET, TC_TRP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Same 4 to 31 range as tRCD, matching its 5-bit width.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CL]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tCL_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tCL is read from bits 9 to 13 of the same mutual word.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A), TC_TCL_OFFSET, TC_TCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range starts at 5 rather than 4; otherwise identical to tRCD and tRP.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WCL]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWL_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Write latency is decoded from bits 14 to 18; in 0x7922DE0F the field is
                    // 0x2C000 >> 14 = 11.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    // Read-only on every channel regardless of the presence flag, and
                    // UpdateTimingTable has no tWL case, so this field is displayed but never
                    // written.
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RAS]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRAS_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tRAS comes from bits 19 to 24; 0x7922DE0F & 0x01F80000 = 0x01200000, which
                    // is 36 after a 19-bit shift.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 5 to 63, the full reach of the 6-bit field.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RRD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRRD_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // pTC_REG_A + 1 moves one UInt32, four bytes, to the rank word at 0x204; the
                    // write path reaches the same register as address + 4.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 3 to 7, matching the 3-bit field; in the sample rank word 0x901A4686
                    // the field holds 6.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RTP]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRTP_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tRTP from bits 4 to 7 of the rank word.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 3 to 15, the limit of a 4-bit field.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CKE]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CKE_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // CKE from bits 8 to 11 of the rank word, with the same 3 to 15 range as tRTP.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WTR]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWTR_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tWTR from bits 12 to 15 of the rank word; in 0x901A4686 the field is 0x4000
                    // >> 12 = 4.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 4 to 15 for the 4-bit field.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg FAW]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tFAW_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tFAW from bits 16 to 21, the only 6-bit field of the rank word, hence the 63
                    // maximum.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WR]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWR_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // tWR from bits 24 to 28; in 0x901A4686 the field is 0x10000000 >> 24 = 16.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + 1), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 6 to 31 for the 5-bit field.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CMD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CMD_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Raw two-bit command code from bits 30 and 31 of the rank word; in 0x901A4686
                    // it is 0x80000000 >> 30 = 2.
                    UInt32 UCmdVal = UpdateMRC(*(pTC_REG_A + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    // Raw 0 is shown as 1, while 2 and 3 keep their value. Raw 1 matches no case,
                    // so CurrentValue keeps whatever a new MemoryTimingConfigData starts with.
                    switch (UCmdVal)
                    {
                        case 0:
                            tmpMemoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 2:
                            tmpMemoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 3:
                            tmpMemoryTimingConfigData.CurrentValue = 3;
                            break;
                    }

                    // Read-only on every channel, and the write path has no CMD case, so the range
                    // 1 to 3 only describes the displayed value.
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg TRFC]-------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();

                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRFC_A;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // (TC_RFTP - TC_REG) / 4 = 0x14 / 4 = 5, so this reads the dword at 0x214; the
                    // write path adds the undivided 0x14 to the channel address instead.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_A + (TC_RFTP - TC_REG) / 4), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHA_Exist;
                    // Range 50 to 1023 matches the 10-bit field; a raw word 0x00AF0000 carries 350
                    // in it.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 1023, BaseValue = 50, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //---------------------------------------------------------------------------
                    //-[Reg RCD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    // Channel B repeats the thirteen fields through pTC_REG_B, the window at
                    // function 1 of the same device as channel A.
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRCD_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Same mutual-word field as channel A's tRCD, read from channel B's own
                    // register 0x200.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    // Follows slots 2 and 3 through bCHB_Exist.
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RP]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    // The _B suffix routes this entry to chB_Mutual_BaseAddress in
                    // UpdateTimingTable.
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRP_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B tRP, from bits 27 to 31 of pTC_REG_B[0].
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B), TC_TRP_OFFSET, TC_TRP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    // Ranges are the same on every channel; only addresses and flags differ.
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CL]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tCL_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B tCL, editable only with bCHB_Exist set.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B), TC_TCL_OFFSET, TC_TCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WCL]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWL_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    // Fixed read-only as on every channel.
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RAS]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRAS_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B tRAS, still from the first dword of its window.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RRD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRRD_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B's rank-word fields start here, from pTC_REG_B + 1, which is
                    // address + 4 in UpdateTimingTable's tRRD_B case.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RTP]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRTP_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B tRTP from bits 4 to 7 of its rank word.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CKE]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CKE_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WTR]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWTR_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg FAW]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tFAW_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel B tFAW, bits 16 to 21 of pTC_REG_B[1].
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WR]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWR_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + 1), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CMD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CMD_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // UCmdVal is reused from channel A but overwritten here before the switch, so
                    // channel A's code never reaches channel B's entry.
                    UCmdVal = UpdateMRC(*(pTC_REG_B + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (UCmdVal)
                    {
                        case 0:
                            tmpMemoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 2:
                            tmpMemoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 3:
                            tmpMemoryTimingConfigData.CurrentValue = 3;
                            break;
                    }

                    // Read-only again; UpdateTimingTable has no CMD case, so a caller setting
                    // IsEditable here would still change nothing.
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg TRFC]-------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRFC_B;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Dword index 5 of channel B's window, register 0x214.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_B + (TC_RFTP - TC_REG) / 4), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHB_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 1023, BaseValue = 50, Precision = 1 });
                    // Entry 26 when the list started empty: channel B closes with tRFC.
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //---------------------------------------------------------------------------
                    //-[Reg RCD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    // Channel C reads through pTC_REG_C, device 21 function 0, and its editability
                    // follows slots 4 and 5.
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRCD_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // With the default base this dword is register 0x200 at physical 0x8FFA8200.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RP]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRP_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C), TC_TRP_OFFSET, TC_TRP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CL]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tCL_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C), TC_TCL_OFFSET, TC_TCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WCL]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWL_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RAS]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRAS_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RRD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRRD_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel C rank word, register 0x204 of device 21 function 0.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RTP]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRTP_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CKE]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CKE_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WTR]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWTR_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg FAW]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tFAW_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WR]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWR_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + 1), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CMD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CMD_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel C command code, decoded by the same three-case switch.
                    UCmdVal = UpdateMRC(*(pTC_REG_C + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (UCmdVal)
                    {
                        case 0:
                            tmpMemoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 2:
                            tmpMemoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 3:
                            tmpMemoryTimingConfigData.CurrentValue = 3;
                            break;
                    }

                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg TRFC]-------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelC;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRFC_C;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel C tRFC at register 0x214, pointer index 5.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_C + (TC_RFTP - TC_REG) / 4), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHC_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 1023, BaseValue = 50, Precision = 1 });
                    // Entry 39 when the list started empty.
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //---------------------------------------------------------------------------
                    //-[Reg RCD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    // Channel D reads through pTC_REG_D, device 21 function 1, and its editability
                    // follows slots 6 and 7.
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRCD_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // With the default base this is physical 0x8FFA9200.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RP]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRP_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D), TC_TRP_OFFSET, TC_TRP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CL]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tCL_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D), TC_TCL_OFFSET, TC_TCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WCL]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWL_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RAS]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRAS_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RRD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRRD_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel D rank word, pointer index 1.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 7, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg RTP]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRTP_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CKE]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CKE_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 3, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WTR]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWTR_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg FAW]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tFAW_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg WR]---------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tWR_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + 1), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue = 6, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg CMD]--------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.CMD_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    UCmdVal = UpdateMRC(*(pTC_REG_D + 1), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (UCmdVal)
                    {
                        case 0:
                            tmpMemoryTimingConfigData.CurrentValue = 1;
                            break;
                        case 2:
                            tmpMemoryTimingConfigData.CurrentValue = 2;
                            break;
                        case 3:
                            tmpMemoryTimingConfigData.CurrentValue = 3;
                            break;
                    }

                    tmpMemoryTimingConfigData.IsEditable = false;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //-[Reg TRFC]-------------------------------------------------------------------------
                    tmpMemoryTimingConfigData = new MemoryTimingConfigData();
                    tmpMemoryTimingConfigData.Channel = MemoryChannel.ChannelD;
                    tmpMemoryTimingConfigData.Register = MemoryRegister.tRFC_D;
                    tmpMemoryTimingConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tmpMemoryTimingConfigData.Register);
                    // Channel D tRFC from pointer index 5 of its window.
                    tmpMemoryTimingConfigData.CurrentValue = (int)UpdateMRC(*(pTC_REG_D + (TC_RFTP - TC_REG) / 4), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    tmpMemoryTimingConfigData.IsEditable = this.bCHD_Exist;
                    tmpMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 1023, BaseValue = 50, Precision = 1 });
                    // Last of the 52 entries; finally then releases all four windows.
                    pMemoryTimingConfigDatas.Add(tmpMemoryTimingConfigData);

                    //---------------------------------------------------------------------------
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs after a full read and after any exception; each window is released only if
                // it was mapped, so an abort from the zero-address checks releases nothing.
                if (chAVirtualAddr > 0)
                {
                    NativeYccMethods.UnMapMemEx(chAVirtualAddr);
                }

                if (chBVirtualAddr > 0)
                {
                    NativeYccMethods.UnMapMemEx(chBVirtualAddr);
                }

                if (chCVirtualAddr > 0)
                {
                    NativeYccMethods.UnMapMemEx(chCVirtualAddr);
                }

                if (chDVirtualAddr > 0)
                {
                    NativeYccMethods.UnMapMemEx(chDVirtualAddr);
                }

            }
        }

        /// <summary>
        /// Dispatches every editable entry by Register to WriteMRC with the channel address plus
        /// the register's byte offset (0, 4 or 0x14) and the field's offset and mask. Nothing is
        /// mapped here; WriteMRC receives the channel address itself. CurrentValue is cast to
        /// UInt32 with no range check in this method; the ValueRanges built on read are not
        /// consulted.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 chA_Mutual_BaseAddress = 0;
            UInt32 chB_Mutual_BaseAddress = 0;
            UInt32 chC_Mutual_BaseAddress = 0;
            UInt32 chD_Mutual_BaseAddress = 0;

            try
            {
                // Same all-or-nothing address check as the read path; one zero address aborts
                // before any register is written.
                chA_Mutual_BaseAddress = ChannelA_Address;
                if (chA_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chB_Mutual_BaseAddress = ChannelB_Address;
                if (chB_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chC_Mutual_BaseAddress = ChannelC_Address;
                if (chC_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                chD_Mutual_BaseAddress = ChannelD_Address;
                if (chD_Mutual_BaseAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                // Entries are handled in list order, so a list holding the same register twice
                // writes it twice, the later value last. Entries that are not editable are skipped
                // entirely.
                foreach (MemoryTimingConfigData memoryTimingConfigData in pMemoryTimingConfigDatas)
                {
                    if (memoryTimingConfigData.IsEditable)
                    {

                        // Any register without a case, such as the tWL and CMD entries of every
                        // channel, falls through and is ignored.
                        switch (memoryTimingConfigData.Register)
                        {
                            case MemoryRegister.tRCD_A:
                                {
                                    // Mutual-word fields go to the channel address itself,
                                    // register 0x200.
                                    WriteMRC(chA_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRCD_OFFSET, TC_TRCD_MASK);
                                }
                                break;
                            case MemoryRegister.tRP_A:
                                {
                                    // tRP shares register 0x200 with tRCD; each WriteMRC call
                                    // names only its own field's offset and mask.
                                    WriteMRC(chA_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRP_OFFSET, TC_TRP_MASK);
                                }
                                break;
                            case MemoryRegister.tCL_A:
                                {
                                    // tCL to bits 9 to 13 of the same register.
                                    WriteMRC(chA_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TCL_OFFSET, TC_TCL_MASK);
                                }
                                break;
                            case MemoryRegister.tRAS_A:
                                {
                                    // tRAS, six bits starting at bit 19.
                                    WriteMRC(chA_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRAS_OFFSET, TC_TRAS_MASK);
                                }
                                break;
                            case MemoryRegister.tRRD_A:
                                {
                                    // Rank-word fields use address + 4, register 0x204, matching
                                    // the read path's pointer index 1.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                }
                                break;
                            case MemoryRegister.tRTP_A:
                                {
                                    // tRTP to bits 4 to 7 of 0x204.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                }
                                break;
                            case MemoryRegister.CKE_A:
                                {
                                    // CKE to bits 8 to 11 of 0x204.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                }
                                break;
                            case MemoryRegister.tWTR_A:
                                {
                                    // tWTR to bits 12 to 15 of 0x204.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                }
                                break;
                            case MemoryRegister.tFAW_A:
                                {
                                    // tFAW to bits 16 to 21 of 0x204.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                }
                                break;
                            case MemoryRegister.tWR_A:
                                {
                                    // tWR to bits 24 to 28 of 0x204.
                                    WriteMRC(chA_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                }
                                break;
                            case MemoryRegister.tRFC_A:
                                {
                                    // tRFC uses address + (0x214 - 0x200) = address + 0x14; with
                                    // the default base that is 0x8FFA0214.
                                    WriteMRC(chA_Mutual_BaseAddress + (TC_RFTP - TC_REG),
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                }
                                break;
                            case MemoryRegister.tRCD_B:
                                {
                                    // Channel B cases mirror channel A using function 1's address;
                                    // with the default base tRCD_B goes to 0x8FFA1200.
                                    WriteMRC(chB_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRCD_OFFSET, TC_TRCD_MASK);
                                }
                                break;
                            case MemoryRegister.tRP_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRP_OFFSET, TC_TRP_MASK);
                                }
                                break;
                            case MemoryRegister.tCL_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TCL_OFFSET, TC_TCL_MASK);
                                }
                                break;
                            case MemoryRegister.tRAS_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRAS_OFFSET, TC_TRAS_MASK);
                                }
                                break;
                            case MemoryRegister.tRRD_B:
                                {
                                    // Channel B rank word, 0x8FFA1204 with the default base.
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                }
                                break;
                            case MemoryRegister.tRTP_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                }
                                break;
                            case MemoryRegister.CKE_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                }
                                break;
                            case MemoryRegister.tWTR_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                }
                                break;
                            case MemoryRegister.tFAW_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                }
                                break;
                            case MemoryRegister.tWR_B:
                                {
                                    WriteMRC(chB_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                }
                                break;
                            case MemoryRegister.tRFC_B:
                                {
                                    // Channel B tRFC, 0x8FFA1214 with the default base.
                                    WriteMRC(chB_Mutual_BaseAddress + (TC_RFTP - TC_REG),
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                }
                                break;
                            case MemoryRegister.tRCD_C:
                                {
                                    // Channel C uses device 21 function 0, 0x8FFA8200 with the
                                    // default base.
                                    WriteMRC(chC_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRCD_OFFSET, TC_TRCD_MASK);
                                }
                                break;
                            case MemoryRegister.tRP_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRP_OFFSET, TC_TRP_MASK);
                                }
                                break;
                            case MemoryRegister.tCL_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TCL_OFFSET, TC_TCL_MASK);
                                }
                                break;
                            case MemoryRegister.tRAS_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRAS_OFFSET, TC_TRAS_MASK);
                                }
                                break;
                            case MemoryRegister.tRRD_C:
                                {
                                    // Channel C rank word, 0x8FFA8204 with the default base.
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                }
                                break;
                            case MemoryRegister.tRTP_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                }
                                break;
                            case MemoryRegister.CKE_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                }
                                break;
                            case MemoryRegister.tWTR_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                }
                                break;
                            case MemoryRegister.tFAW_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                }
                                break;
                            case MemoryRegister.tWR_C:
                                {
                                    WriteMRC(chC_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                }
                                break;
                            case MemoryRegister.tRFC_C:
                                {
                                    // Channel C tRFC, 0x8FFA8214 with the default base.
                                    WriteMRC(chC_Mutual_BaseAddress + (TC_RFTP - TC_REG),
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                }
                                break;
                            case MemoryRegister.tRCD_D:
                                {
                                    // Channel D uses device 21 function 1, 0x8FFA9200 with the
                                    // default base.
                                    WriteMRC(chD_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRCD_OFFSET, TC_TRCD_MASK);
                                }
                                break;
                            case MemoryRegister.tRP_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRP_OFFSET, TC_TRP_MASK);
                                }
                                break;
                            case MemoryRegister.tCL_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TCL_OFFSET, TC_TCL_MASK);
                                }
                                break;
                            case MemoryRegister.tRAS_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_TRAS_OFFSET, TC_TRAS_MASK);
                                }
                                break;
                            case MemoryRegister.tRRD_D:
                                {
                                    // Channel D rank word, 0x8FFA9204 with the default base.
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                }
                                break;
                            case MemoryRegister.tRTP_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                }
                                break;
                            case MemoryRegister.CKE_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                }
                                break;
                            case MemoryRegister.tWTR_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                }
                                break;
                            case MemoryRegister.tFAW_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                }
                                break;
                            case MemoryRegister.tWR_D:
                                {
                                    WriteMRC(chD_Mutual_BaseAddress + 4,
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                }
                                break;
                            case MemoryRegister.tRFC_D:
                                {
                                    // Channel D tRFC, 0x8FFA9214 with the default base.
                                    WriteMRC(chD_Mutual_BaseAddress + (TC_RFTP - TC_REG),
                                             (UInt32)memoryTimingConfigData.CurrentValue,
                                             TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrown; writes already made for earlier entries stay in place, since nothing
                // here rolls them back.
                throw;
            }
        }

        /// <summary>
        /// The part number is the literal "Exist" when the slot answers and empty otherwise;
        /// presence comes entirely from RetrieveDDR4_Exist.
        /// </summary>
        void RetrieveDDR_PartNumber(ref UInt32 dimm_index, out bool bIsExist, out string strPartNumber)
        {
            // Outputs are assigned first, as C# requires of out parameters on every path.
            bIsExist = false;
            strPartNumber = string.Empty;
            RetrieveDDR4_Exist(ref dimm_index, out bIsExist);
            if (bIsExist)
            {
                strPartNumber = "Exist";
            }
        }

        /// <summary>
        /// Probes one DIMM slot in three ordered steps: two mode selections on the slot's register
        /// block, then a read whose status nibble must equal 12, the value of RANK_A_TWTR_OFFSET,
        /// for the slot to count as present. If a mapping fails the helpers return early, pState
        /// stays 0 and the slot is reported absent.
        /// </summary>
        void RetrieveDDR4_Exist(ref UInt32 dimm_index, out bool bIsExist)
        {
            UInt32 pValue = 0;
            UInt32 iType = 0;
            UInt32 iMode = 0;
            // base_offset stays 0 and is passed by ref to the reader, which shifts it into bits 16
            // and up of the command word, so the request carries offset 0.
            UInt32 base_offset = 0;
            UInt32 pState = 0;

            bIsExist = false;

            // Set SMBUS Mode
            iType = 0x1;
            // Argument order matters: iType goes into the helper's iMode parameter and iMode into
            // iBank, so this first call takes the iMode 1 path with iBank 0, writing 0x6C into the
            // top byte of one register and 0x86000000 into the other.
            iMode = 0x0;
            SMBus_Select_Mode_X99(ref dimm_index, iType, iMode);

            //Set SMBUS Type
            iType = 0x0;
            // The second call takes the iMode 0 path, which only replaces the top byte with 0xAC;
            // iBank is not consulted there.
            iMode = 0x0;
            SMBus_Select_Mode_X99(ref dimm_index, iType, iMode);

            // Retrieve Values
            SMBus_RetrieveValues_X99(ref dimm_index, ref base_offset, out pValue, out pState);

            // Exist Check
            if (pState == RANK_A_TWTR_OFFSET)
            {
                // Set only on the exact status value; pValue plays no part in presence.
                bIsExist = true;
            }
        }

        /// <summary>
        /// Maps eight bytes of configuration space at bus 0xFF, device 0x13, function 0, register
        /// 0x184 (0x194 for slots 4 to 7) and rewrites them according to iMode. The first dword is
        /// pMemPCIE and the second, at +4, is pMemPCI. Each write is followed by a 10 ms pause, and
        /// an iMode other than 0 or 1 only reads the register before unmapping.
        /// </summary>
        void SMBus_Select_Mode_X99(ref UInt32 dimm_index, UInt32 iMode, UInt32 iBank)
        {
            UInt32 iPCIDevice = 0xFF;
            UInt32 iPCIFunction = 0x13;
            UInt32 iPCIType = 0x00;
            // 0x08 + 380 = 388 = 0x184, so the mapped dwords are registers 0x184 and 0x188; the
            // first of them is the same register the reader writes its command into.
            UInt32 iPCICommand = 0x08 + 380;
            UInt32 Data32mPCIE = 0x00;
            UInt64 MCFGmmVAddr = 0x00;
            unsafe
            {
                UInt32* pMemPCI = (UInt32*)0;
                UInt32* pMemPCIE = (UInt32*)0;

                // Slots 4 to 7 use a register block 16 bytes higher, 0x194 and 0x198.
                if (dimm_index >= 4)
                {
                    iPCICommand += 16;
                }

                PciDeviceAddressParser MCFGParser = new PciDeviceAddressParser();

                // Same bus/device/function/register layout as the channel addresses: 0xFF << 20,
                // 0x13 << 15 and 0x184 ORed onto the base from PciDeviceAddressParser.
                UInt32 Information4MCFG = MCFGParser.BaseAddress4PciE | iPCIDevice << 20 | iPCIFunction << 15 | iPCIType << 12 | iPCICommand;
                // A zero return is treated as a failed mapping, and the method then returns
                // without writing.
                MCFGmmVAddr = NativeYccMethods.MapMemEx(Information4MCFG, 8);

                if (MCFGmmVAddr == 0)
                {
                    return;
                }

                // pMemPCIE addresses register 0x184 (or 0x194) and pMemPCI the dword after it.
                pMemPCIE = (UInt32*)MCFGmmVAddr;
                pMemPCI = (UInt32*)(MCFGmmVAddr + 4);

                // Keeps the low 24 bits of the second dword so only its top byte is replaced by
                // the mode code.
                Data32mPCIE = (*pMemPCI) & 0x00ffffff;

                // iMode picks what is written; iBank matters only in mode 1.
                if (iMode == 0)
                {
                    // Mode 0: top byte 0xAC, written back to the second dword, then a pause.
                    Data32mPCIE |= 0xAC000000;
                    *pMemPCI = Data32mPCIE;
                    // Pause before returning, since the caller issues its next step right away.
                    Thread.Sleep(10);
                }
                else if (iMode == 1)
                {
                    // Mode 1: top byte 0x6C first, a pause, then the first dword gets 0x86000000
                    // for bank 0 or 0x87000000 for bank 1; any other bank writes nothing to it.
                    Data32mPCIE |= 0x6C000000;
                    *pMemPCI = Data32mPCIE;
                    Thread.Sleep(10);

                    if (iBank == 0)
                    {
                        *pMemPCIE = 0x86000000;
                    }
                    else if (iBank == 1)
                    {
                        *pMemPCIE = 0x87000000;
                    }
                    // This pause runs even when no bank value was written.
                    Thread.Sleep(10);
                }
                // Released on every path that mapped successfully; the early return above had
                // nothing to release.
                NativeYccMethods.UnMapMemEx(MCFGmmVAddr);
                MCFGmmVAddr = 0;
            }
        }

        /// <summary>
        /// Sends a read request for one slot and decodes the reply. It maps bus 0xFF, device 0x13,
        /// function 0, register 0x180 (0x190 for slots 4 to 7), writes a command into the dword at
        /// +4, waits 10 ms, then reads the dword at +0: its top nibble is the status and, when that
        /// equals 12, the low byte is the value. On a failed mapping both outputs stay 0.
        /// </summary>
        void SMBus_RetrieveValues_X99(ref UInt32 dimm_index, ref UInt32 base_offset, out UInt32 pValue, out UInt32 pState)
        {
            UInt32 iPCIDevice = 0xFF;
            UInt32 iPCIFunction = 0x13;
            UInt32 iPCIType = 0x00;
            // 256 + 128 = 384 = 0x180.
            UInt32 iPCICommand = 256 + 128;
            UInt64 MCFGmmVAddr = 0x00;
            unsafe
            {
                UInt32* pMemPCI = (UInt32*)0;
                UInt32* pMemPCIE = (UInt32*)0;

                pValue = 0;
                pState = 0;

                // Same 16-byte shift as in SMBus_Select_Mode_X99, so slots 4 to 7 reach registers
                // 0x190 and 0x194.
                if (dimm_index >= 4)
                {
                    iPCICommand += 16;
                }

                PciDeviceAddressParser MCFGParser = new PciDeviceAddressParser();

                UInt32 Information4MCFG = MCFGParser.BaseAddress4PciE | iPCIDevice << 20 | iPCIFunction << 15 | iPCIType << 12 | iPCICommand;
                MCFGmmVAddr = NativeYccMethods.MapMemEx(Information4MCFG, 8);

                if (MCFGmmVAddr == 0)
                {
                    return;
                }

                // Only the command dword is addressed now; the reply dword is read after the
                // pause.
                pMemPCI = (UInt32*)(MCFGmmVAddr + 4);

                // Within each block the slot picks the command's top byte: 0x80 for slots 0 and 4,
                // 0x81 for 1 and 5, 0x84 for 2 and 6, 0x85 for 3 and 7. base_offset is ORed in at
                // bit 16; with the caller's 0 the command is just the top byte. An index outside 0
                // to 7 writes no command.
                switch (dimm_index)
                {
                    case 0:
                    case 4:
                        {
                            *pMemPCI = (0x80000000) | (base_offset << 16); //0x80000000, 0x0000 	
                        }
                        break;
                    case 1:
                    case 5:
                        {
                            *pMemPCI = (0x81000000) | (base_offset << 16); //0x81000000, 0x0000 	
                        }
                        break;
                    case 2:
                    case 6:
                        {
                            *pMemPCI = (0x84000000) | (base_offset << 16); //0x84000000, 0x0000 	
                        }
                        break;
                    case 3:
                    case 7:
                        {
                            *pMemPCI = (0x85000000) | (base_offset << 16); //0x85000000, 0x0000 	
                        }
                        break;
                }

                // Gives the request time to complete before the reply register is read.
                Thread.Sleep(10);
                // The reply is the dword at offset 0 of the mapping, register 0x180 or 0x190.
                pMemPCIE = (UInt32*)(MCFGmmVAddr);

                if (MCFGmmVAddr == 0)
                {
                    return;
                }

                // All four branches decode the reply the same way; an index outside 0 to 7 leaves
                // both outputs at 0.
                switch (dimm_index)
                {
                    case 0:
                    case 4:
                        {
                            // Example: a reply 0xC00000AB gives status 0xC0000000 >> 28 = 12 and
                            // value 0xAB; a reply 0x000000AB gives status 0 and value 0.
                            pState = (*pMemPCIE & 0xF0000000) >> 28;

                            // 12 here is the value of RANK_A_TWTR_OFFSET, the same code
                            // RetrieveDDR4_Exist checks.
                            if (pState == RANK_A_TWTR_OFFSET)
                            {
                                // Only the low byte of the reply is kept.
                                pValue = *pMemPCIE & 0xFF;
                            }
                            else
                            {
                                pValue = 0;
                            }
                        }
                        break;
                    case 1:
                    case 5:
                        {
                            pState = (*pMemPCIE & 0xF0000000) >> 28;

                            if (pState == RANK_A_TWTR_OFFSET)
                            {
                                pValue = *pMemPCIE & 0xFF;
                            }
                            else
                            {
                                pValue = 0;
                            }
                        }
                        break;
                    case 2:
                    case 6:
                        {
                            pState = (*pMemPCIE & 0xF0000000) >> 28;
                            if (pState == RANK_A_TWTR_OFFSET)
                            {
                                pValue = *pMemPCIE & 0xFF;
                            }
                            else
                            {
                                pValue = 0;
                            }
                        }
                        break;
                    case 3:
                    case 7:
                        {
                            pState = (*pMemPCIE & 0xF0000000) >> 28;
                            if (pState == RANK_A_TWTR_OFFSET)
                            {
                                pValue = *pMemPCIE & 0xFF;
                            }
                            else
                            {
                                pValue = 0;
                            }
                        }
                        break;
                }
                // Unmapped after decoding, so the reply is read while the mapping still exists.
                NativeYccMethods.UnMapMemEx(MCFGmmVAddr);
            }
        }

        /// <summary>
        /// Sets baseAddr from the MCFG table: it maps the root table named by the pointer that
        /// Search_RSD_BaseAddress finds and walks that table's 32-bit entries. For each entry whose
        /// table starts with "MCFG" it takes the dword 44 bytes into that table and keeps its top
        /// four bits. baseAddr keeps 0x80000000 if the pointer is not found or a mapping fails, and
        /// the catch absorbs every exception.
        /// </summary>
        private unsafe void Search_PCI_BaseAddress()
        {
            ulong pMemRSDVAddr = 0;
            string strSignature = String.Empty;
            string strRSDSignature = String.Empty;
            byte* pTEMP = null;
            byte* pSimulate = null;
            byte* pMemRSDHeader = null;

            Int64 RSDAddress = 0;
            Int64 RSDTableAddress = 0;
            ulong pMemRSDTableVAddr = 0;
            bool bFind = false;

            // Default base, kept if any later step fails or finds nothing.
            baseAddr = 0x80000000;
            try
            {
                // A failed search returns false and 0, which skips the whole walk.
                Search_RSD_BaseAddress(out bFind, out RSDAddress);

                if (bFind == true)
                {
                    // Maps 512 bytes of the root table; with at most 54 entries, computed below,
                    // the last entry ends at byte 252, inside the mapping.
                    pMemRSDVAddr = NativeYccMethods.MapMemEx(RSDAddress, 512);

                    // A failed mapping returns with the default base; finally has nothing mapped
                    // to release yet.
                    if (pMemRSDVAddr == 0)
                    {
                        return;
                    }

                    pSimulate = (byte*)pMemRSDVAddr;

                    int nLen = 0;

                    pTEMP = pSimulate;
                    // Skips the 4-byte signature to the length field.
                    pTEMP = pTEMP + 4;
                    // Takes the single byte at offset 4 of the table header as its length.
                    nLen = *pTEMP;
                    // The header is 36 bytes and each entry 4, so a length of 68 gives (68 - 36) /
                    // 4 = 8 entries; one byte allows at most (255 - 36) / 4 = 54, and a length
                    // below 36 gives no iterations.
                    nLen = (nLen - 36) / 4;
                    // Leaves the pointer at offset 32 (4 + 28); the loop adds 4 before each read,
                    // so the first entry is read at offset 36, right after the header.
                    pTEMP = pTEMP + 28;

                    for (int i = 0; i < nLen; i++)
                    {
                        strSignature = String.Empty;
                        strRSDSignature = STR_MCFG_SIGNATURE;

                        // Advances to the next 4-byte entry.
                        pTEMP = pTEMP + 4;
                        // Each entry is a 32-bit physical address of another table.
                        RSDTableAddress = *(UInt32*)(pTEMP);

                        // Maps 512 bytes of the listed table so its signature and base field can
                        // be read.
                        pMemRSDTableVAddr = NativeYccMethods.MapMemEx(RSDTableAddress, 512);
                        pMemRSDHeader = (byte*)pMemRSDTableVAddr;

                        // Collects exactly four bytes, each converted to a char, which leaves
                        // pMemRSDHeader at offset 4 of the table.
                        for (int j = 0; j < 0x4; j++)
                        {
                            strSignature += Convert.ToChar((*pMemRSDHeader));
                            pMemRSDHeader++;
                        }

                        // CompareTo returns 0 when the four characters equal "MCFG"; any other
                        // table is passed over.
                        if (Convert.ToString(strRSDSignature).CompareTo(strSignature) == 0)
                        {
                            // Offset 4 + 40 = 44 in the table; the dword there becomes the base.
                            pMemRSDHeader = pMemRSDHeader + 40;
                            baseAddr = *(UInt32*)pMemRSDHeader;
                            // Only the top four bits are kept: 0xE0000000 stays 0xE0000000, and
                            // 0xE8000000 would also give 0xE0000000. Each matching entry
                            // overwrites baseAddr, so the last match in the root table wins.
                            baseAddr = baseAddr & 0xF0000000;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even after an exception; each address is unmapped only when a mapping was
                // made.
                if (pMemRSDVAddr != 0)
                {
                    NativeYccMethods.UnMapMemEx(pMemRSDVAddr);
                }

                if (pMemRSDTableVAddr != 0)
                {
                    NativeYccMethods.UnMapMemEx(pMemRSDTableVAddr);
                }
            }
        }

        /// <summary>
        /// Scans 0xFFFF bytes mapped from physical 0xF0000, one byte at a time, for the characters
        /// "RSD"; on the first match it returns the dword 16 bytes past the start of the match as
        /// RSDAddr, with bFound true. If the mapping fails or nothing matches, bFound stays false
        /// and RSDAddr 0; exceptions are absorbed.
        /// </summary>
        private unsafe void Search_RSD_BaseAddress(out bool bFound, out long RSDAddr)
        {
            ulong BIOSmmAddr = 0;

            int maxSize = 0;
            string strRSDSignature = String.Empty;
            string strSignature = String.Empty;

            byte* RSDAddrPTR = null;
            byte* BIOSmmVAddr = null;
            UInt32* Value = null;

            bFound = false;
            RSDAddr = 0;
            try
            {
                BIOSmmAddr = NativeYccMethods.MapMemEx(0x000F0000, 0xFFFF);

                // A zero mapping leaves bFound false and RSDAddr 0.
                if (BIOSmmAddr == 0)
                {
                    return;
                }

                BIOSmmVAddr = (byte*)BIOSmmAddr;
                // Bounds the scan to the mapped length.
                maxSize = 0xFFFF;
                strRSDSignature = STR_RSD_SIGNATURE;

                // Every byte offset is a candidate, not just aligned ones, and the first match
                // ends the scan.
                for (int iIndex = 0; iIndex < maxSize; iIndex++)
                {
                    RSDAddrPTR = BIOSmmVAddr;
                    RSDAddrPTR += iIndex;

                    strSignature = String.Empty;

                    // 0x52 is 'R', the first character of STR_RSD_SIGNATURE; other bytes are
                    // skipped without building a string.
                    if (*RSDAddrPTR == 0x52)
                    {
                        // Reads three characters starting at the 'R', advancing RSDAddrPTR past
                        // them.
                        for (int iC = 0; iC < MAX_LEN_RSD_SIGNATURE; iC++)
                        {
                            strSignature += (Convert.ToChar((*RSDAddrPTR)));
                            RSDAddrPTR += 1;
                        }

                        if (Convert.ToString(strRSDSignature).CompareTo(strSignature) == 0)
                        {
                            // The pointer is already 3 bytes past the match, so adding 13 lands 16
                            // bytes past it, where the 32-bit table address is read.
                            RSDAddrPTR = RSDAddrPTR + 13;
                            Value = (UInt32*)RSDAddrPTR;
                            bFound = true;

                            if (bFound == false)
                            {
                                break;
                            }

                            // The 32-bit value is widened to long, and the scan stops at this
                            // first match.
                            RSDAddr = *Value;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Unmapped in finally so the window is released whether the scan matched, ran out,
                // or threw.
                if (BIOSmmAddr != 0)
                {
                    NativeYccMethods.UnMapMemEx(BIOSmmAddr);
                }
            }
        }
    }
}
