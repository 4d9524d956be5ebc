/*
 * Reads and writes a fixed set of DRAM timing fields for one memory layout and tags every entry as
 * the mutual channel. The constructor stores a physical base address in the inherited
 * m_mutualChannelAddress field. Both paths get their address from the inherited ChannelAddress and
 * stop with InvalidOperationException when it is zero. GetTimingTable maps 0x2FF bytes at that
 * address and reads five 32-bit registers as dwords at indexes 0, 1, 2, 3 and 11. It passes each
 * field to UpdateMRC and appends one MemoryTimingConfigData per timing. SetTimingTable walks the
 * caller's list and, for each handled Register, calls WriteMRC with that register's address and
 * the field's offset and mask.
 */
using System;
using System.Collections.Generic;
using Ges=Norrano.VeldeNo.Overclock.Global;
using Norrano.VeldeNo.DataStructure;

// NativeFunctions
using Norrano.NativeFunctions;



namespace Norrano.VeldeNo.Overclock.Memory
{     
    /// <summary>
    /// Both methods below address every register relative to TC_REG, so only the differences
    /// between the *_REG constants affect which dword is read or written.
    /// </summary>
    class PhysicalMemoryAmdFM2Plus: PhysicalMemory 
    {        
        #region Constant Defination

        /// <summary>
        /// The channel address corresponds to TC_REG itself. Every other register is reached as
        /// channelAddress + (REG - TC_REG); for TC3_REG that is 0x2C bytes, which is dword index
        /// 11.
        /// </summary>
        private const uint TC_REG = 0x200;                        

        
        /// <summary>
        /// Each field is described by OFFSET (lowest bit), WIDTH (bit count) and MASK. For every
        /// field read or written below, MASK equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET, so
        /// for tCL it is 0x1F &lt;&lt; 0 = 0x1F.
        /// </summary>
        private const uint TC_TCL_OFFSET = 0;         
        private const uint TC_TCL_WIDTH = 5;        
        private const uint TC_TCL_MASK = 0x1F;           
        private const uint TC_TCL_D4 = 9;


        /// <summary>
        /// tRCD is five bits at offset 8, giving a mask of 0x1F00. With these four masks, a TC_REG
        /// value of 0x100A0B07 holds tCL 7, tRCD 11, tRP 10 and tRAS 16 once each field is masked
        /// and shifted down.
        /// </summary>
        private const uint TC_TRCD_OFFSET = 8; 
        private const uint TC_TRCD_WIDTH = 5;                
        private const uint TC_TRCD_MASK = 0x1F00;  
        private const uint TC_TRCD_D4 = 6;


        private const uint TC_TRP_OFFSET = 16;
        private const uint TC_TRP_WIDTH = 5;
        private const uint TC_TRP_MASK = 0x1F0000;   
        private const uint TC_TRP_D4 = 6;


        private const uint TC_TRAS_OFFSET = 24; 
        private const uint TC_TRAS_WIDTH = 5;
        private const uint TC_TRAS_MASK = 0x1F000000; 
        private const uint TC_TRAS_D4 = 20;



        /// <summary>
        /// TC1_REG lies 4 bytes after TC_REG, so RetrieveTimingTable reads it as pChannel[1] and
        /// UpdateTimingTable writes it at channelAddress + 4.
        /// </summary>
        private const uint TC1_REG = 0x204;

        private const uint TC1_TRC_OFFSET = 0;        
        private const uint TC1_TRC_WIDTH = 6;        
        private const uint TC1_TRC_MASK = 0x3F;
        private const uint TC1_TRC_D4 = 41;


        private const uint TC1_TRRD_OFFSET = 8;   
        private const uint TC1_TRRD_WIDTH = 4;     
        private const uint TC1_TRRD_MASK = 0xF00;   
        private const uint TC1_TRRD_D4 = 6;


        private const uint TC1_TFAW_OFFSET = 16;    
        private const uint TC1_TFAW_WIDTH = 6;                
        private const uint TC1_TFAW_MASK = 0x3F0000;  
        private const uint TC1_TFAW_D4 = 30;


        private const uint TC1_TRTP_OFFSET = 24;   
        private const uint TC1_TRTP_WIDTH = 4;       
        private const uint TC1_TRTP_MASK = 0xF000000; 
        private const uint TC1_TRTP_D4 = 6;


        
        /// <summary>
        /// Of the tRFC field groups, only TRFC1 (bits 8..10, mask 0x700) is read and written below.
        /// Its register is dword index 2 of the mapped view.
        /// </summary>
        private const uint RFC_REG = 0x208;

        private const uint RFC_TRFC0_OFFSET = 0;            
        private const uint RFC_TRFC0_WIDTH = 3;
        private const uint RFC_TRFC0_MASK = 0x7;  
        private const uint RFC_TRFC0_D4 = 3;

        private const uint RFC_TRFC1_OFFSET = 8;            
        private const uint RFC_TRFC1_WIDTH = 3;     
        private const uint RFC_TRFC1_MASK = 0x700;  
        private const uint RFC_TRFC1_D4 = 3; 

        private const uint RFC_TRFC2_OFFSET = 12;           
        private const uint RFC_TRFC2_WIDTH = 3;     
        private const uint RFC_TRFC2_MASK = 0x70000;   
        private const uint RFC_TRFC2_D4 = 3;

        private const uint RFC_TRFC3_OFFSET = 24;           
        private const uint RFC_TRFC3_WIDTH = 3;     
        private const uint RFC_TRFC3_MASK = 0x7000000;  
        private const uint RFC_TRFC3_D4 = 3; 



        /// <summary>
        /// TC2_REG is 0xC bytes past TC_REG, so it is read as dword index 3.
        /// </summary>
        private const uint TC2_REG = 0x20C;

        private const uint TC2_TWL_OFFSET = 0;       
        private const uint TC2_TWL_WIDTH = 5;       
        private const uint TC2_TWL_MASK = 0x1F;     
        private const uint TC2_TWL_D4 = 3;

        private const uint TC2_TWTR_OFFSET = 8;       
        private const uint TC2_TWTR_WIDTH = 4;       
        private const uint TC2_TWTR_MASK = 0xF00;     
        private const uint TC2_TWTR_D4 = 5;


        /// <summary>
        /// TC3_REG is the farthest register read, at 0x2C bytes (index 11). The 0x02FF-byte mapping
        /// in RetrieveTimingTable covers it through byte 0x2F.
        /// </summary>
        private const uint TC3_REG = 0x22C;
        private const uint TC3_TWR_OFFSET = 0;       
        private const uint TC3_TWR_WIDTH = 5;       
        private const uint TC3_TWR_MASK = 0x1F;     
        private const uint TC3_TWR_D4 = 8;
        #endregion

        
        /// <summary>
        /// Only sets the inherited base address; no register is read or written until
        /// GetTimingTable or SetTimingTable is called.
        /// </summary>
        public PhysicalMemoryAmdFM2Plus()
        {
            this.m_mutualChannelAddress = 0xE00C2200;
        }

        /// <summary>
        /// Appends the current timings to the caller's list without clearing it first, so calling
        /// twice on the same list yields each timing twice. Any exception from mapping or reading
        /// is rethrown with its original stack trace.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                this.RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }



        } // GetTimingTable()

        /// <summary>
        /// Writes every list entry whose Register has a case in UpdateTimingTable; exceptions
        /// propagate unchanged.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                this.UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }



        } // SetTimingTable()


        #region Private Method


        /// <summary>
        /// No Return Value
        /// Retrieve Memory Timing Settings From System
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">MemoryTimingConfigData List</param>
        private void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {

            uint channelAddress = 0;
            // Map the channel address
            ulong ptrChannel = 0;

            try
            {
                // Read once into a local so the zero check and the mapping use the same address.
                channelAddress = ChannelAddress;
                if (channelAddress == 0)
                {
                    // With a zero address nothing is mapped or read, and the caller's list is left
                    // unchanged.
                    throw new InvalidOperationException();
                }

                

                // Check the channel address
                if (channelAddress > 0)
                {
                     // Map the channel address
                    ptrChannel = NativeYccMethods.MapMemEx((long)channelAddress, 0x02FF);
                    
                    // Check the buffer
                    if (ptrChannel == 0)
                    {
                        // A zero pointer is treated as a failed mapping. The finally block then
                        // skips unmapping, because ptrChannel is still 0.
                        throw new InvalidOperationException();
                    }

                    // Transfer unsigned int
                    unsafe
                    {
                        // The view is read as 32-bit registers: index k is the dword at byte 4k
                        // past the channel address, which matches register constant TC_REG + 4k.
                        // For example, index 3 is TC2_REG at 0x20C.
                        uint* pChannel = (uint*)ptrChannel;

                        #region TC_REG
                        // Every entry below follows the same steps: mutual channel, a Hint built
                        // from the Register name, editable, one value range, and a CurrentValue
                        // that is UpdateMRC's result for the raw dword with the field's offset and
                        // mask.
                        MemoryTimingConfigData pMemoryTimingConfigData_TC_TCL = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC_TCL.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC_TCL.Register = MemoryRegister.tCL_A;
                        pMemoryTimingConfigData_TC_TCL.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC_TCL.Register);
                        // tCL comes from TC_REG: UpdateMRC receives the whole dword, offset 0 and
                        // mask 0x1F.
                        pMemoryTimingConfigData_TC_TCL.CurrentValue = (int)UpdateMRC(pChannel[0], TC_TCL_OFFSET, TC_TCL_MASK);
                        pMemoryTimingConfigData_TC_TCL.IsEditable = true;
                        // The range has base 5, maximum 14 and step 1. UpdateTimingTable does not
                        // compare CurrentValue against these numbers before writing.
                        pMemoryTimingConfigData_TC_TCL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 14, BaseValue = 5, Precision = 1 });
                        // Entries are appended in register order starting with tCL, for eleven
                        // entries per successful call.
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC_TCL);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC_TRCD = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC_TRCD.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC_TRCD.Register = MemoryRegister.tRCD_A;
                        pMemoryTimingConfigData_TC_TRCD.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC_TRCD.Register);
                        pMemoryTimingConfigData_TC_TRCD.CurrentValue = (int)UpdateMRC(pChannel[0], TC_TRCD_OFFSET, TC_TRCD_MASK);
                        pMemoryTimingConfigData_TC_TRCD.IsEditable = true;
                        pMemoryTimingConfigData_TC_TRCD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 19, BaseValue = 2, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC_TRCD);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC_TRP = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC_TRP.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC_TRP.Register = MemoryRegister.tRP_A;
                        pMemoryTimingConfigData_TC_TRP.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC_TRP.Register);
                        pMemoryTimingConfigData_TC_TRP.CurrentValue = (int)UpdateMRC(pChannel[0], TC_TRP_OFFSET, TC_TRP_MASK);
                        pMemoryTimingConfigData_TC_TRP.IsEditable = true;
                        pMemoryTimingConfigData_TC_TRP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 19, BaseValue = 5, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC_TRP);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC_TRAS = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC_TRAS.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC_TRAS.Register = MemoryRegister.tRAS_A;
                        pMemoryTimingConfigData_TC_TRAS.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC_TRAS.Register);
                        pMemoryTimingConfigData_TC_TRAS.CurrentValue = (int)UpdateMRC(pChannel[0], TC_TRAS_OFFSET, TC_TRAS_MASK);
                        pMemoryTimingConfigData_TC_TRAS.IsEditable = true;
                        pMemoryTimingConfigData_TC_TRAS.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 40, BaseValue = 8, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC_TRAS);
                        #endregion TC_REG

                        #region TC1_REG
                        // All three TC1_REG timings come from the same dword pChannel[1], each
                        // extracted with its own offset and mask.
                        MemoryTimingConfigData pMemoryTimingConfigData_TC1_tRRD = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC1_tRRD.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC1_tRRD.Register = MemoryRegister.tRRD_A;
                        pMemoryTimingConfigData_TC1_tRRD.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC1_tRRD.Register);
                        pMemoryTimingConfigData_TC1_tRRD.CurrentValue = (int)UpdateMRC(pChannel[1], TC1_TRRD_OFFSET, TC1_TRRD_MASK);
                        pMemoryTimingConfigData_TC1_tRRD.IsEditable = true;
                        pMemoryTimingConfigData_TC1_tRRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 9, BaseValue = 1, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC1_tRRD);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC1_tFAW = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC1_tFAW.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC1_tFAW.Register = MemoryRegister.tFAW_A;
                        pMemoryTimingConfigData_TC1_tFAW.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC1_tFAW.Register);
                        // tFAW occupies bits 16..21 of TC1_REG (mask 0x3F0000).
                        pMemoryTimingConfigData_TC1_tFAW.CurrentValue = (int)UpdateMRC(pChannel[1], TC1_TFAW_OFFSET, TC1_TFAW_MASK);
                        pMemoryTimingConfigData_TC1_tFAW.IsEditable = true;
                        pMemoryTimingConfigData_TC1_tFAW.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 42, BaseValue = 6, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC1_tFAW);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC1_tRTP = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC1_tRTP.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC1_tRTP.Register = MemoryRegister.tRTP_A;
                        pMemoryTimingConfigData_TC1_tRTP.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC1_tRTP.Register);
                        // tRTP occupies bits 24..27 of the same register (mask 0xF000000).
                        pMemoryTimingConfigData_TC1_tRTP.CurrentValue = (int)UpdateMRC(pChannel[1], TC1_TRTP_OFFSET, TC1_TRTP_MASK);
                        pMemoryTimingConfigData_TC1_tRTP.IsEditable = true;
                        pMemoryTimingConfigData_TC1_tRTP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 10, BaseValue = 4, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC1_tRTP);
                        #endregion TC1_REG

                        #region RFC_REG
                        MemoryTimingConfigData pMemoryTimingConfigData_RFC_tRFC = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_RFC_tRFC.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_RFC_tRFC.Register = MemoryRegister.tRFC_A;
                        pMemoryTimingConfigData_RFC_tRFC.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_RFC_tRFC.Register);
                        // tRFC is read from the TRFC1 field (bits 8..10 of RFC_REG), the same
                        // field UpdateTimingTable writes back to.
                        pMemoryTimingConfigData_RFC_tRFC.CurrentValue = (int)UpdateMRC(pChannel[2], RFC_TRFC1_OFFSET, RFC_TRFC1_MASK);
                        pMemoryTimingConfigData_RFC_tRFC.IsEditable = true;
                        pMemoryTimingConfigData_RFC_tRFC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 5, BaseValue = 1, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_RFC_tRFC);
                        #endregion RFC_REG

                        #region TC2_REG
                        MemoryTimingConfigData pMemoryTimingConfigData_TC2_tWL = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC2_tWL.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC2_tWL.Register = MemoryRegister.tWL_A;
                        pMemoryTimingConfigData_TC2_tWL.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC2_tWL.Register);
                        // tWL and tWTR share TC2_REG at index 3: tWL in bits 0..4 and tWTR in bits
                        // 8..11.
                        pMemoryTimingConfigData_TC2_tWL.CurrentValue = (int)UpdateMRC(pChannel[3], TC2_TWL_OFFSET, TC2_TWL_MASK);
                        pMemoryTimingConfigData_TC2_tWL.IsEditable = true;
                        pMemoryTimingConfigData_TC2_tWL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 10, BaseValue = 5, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC2_tWL);

                        MemoryTimingConfigData pMemoryTimingConfigData_TC2_tWTR = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC2_tWTR.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC2_tWTR.Register = MemoryRegister.tWTR_A;
                        pMemoryTimingConfigData_TC2_tWTR.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC2_tWTR.Register);
                        pMemoryTimingConfigData_TC2_tWTR.CurrentValue = (int)UpdateMRC(pChannel[3], TC2_TWTR_OFFSET, TC2_TWTR_MASK);
                        pMemoryTimingConfigData_TC2_tWTR.IsEditable = true;
                        pMemoryTimingConfigData_TC2_tWTR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 9, BaseValue = 4, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC2_tWTR);
                        #endregion TC2_REG

                        #region TC3_REG
                        MemoryTimingConfigData pMemoryTimingConfigData_TC3_tWR = new MemoryTimingConfigData();
                        pMemoryTimingConfigData_TC3_tWR.Channel = MemoryChannel.ChannelMutual;
                        pMemoryTimingConfigData_TC3_tWR.Register = MemoryRegister.tWR_A;
                        pMemoryTimingConfigData_TC3_tWR.Hint = string.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData_TC3_tWR.Register);
                        // Index 11 skips the dwords between TC2_REG and TC3_REG, since (0x22C -
                        // 0x200) / 4 = 11.
                        pMemoryTimingConfigData_TC3_tWR.CurrentValue = (int)UpdateMRC(pChannel[11], TC3_TWR_OFFSET, TC3_TWR_MASK);
                        pMemoryTimingConfigData_TC3_tWR.IsEditable = true;
                        pMemoryTimingConfigData_TC3_tWR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 16, BaseValue = 5, Precision = 1 });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData_TC3_tWR);
                        #endregion TC3_REG
                        
                    }

                } // if (channelAddress > 0)
            }
            catch (Exception)
            {
                // The exception passes on unchanged, and the finally block still releases the
                // mapping during unwinding.
                throw;
            }
            finally
            {                
                // Unmap the channel address
                if (ptrChannel > 0)
                {
                    // Runs after success and after any exception that follows a nonzero mapping,
                    // so the mapped view is released before the method returns or throws.
                    NativeYccMethods.UnMapMemEx(ptrChannel);
                }
            }

        }// RetrieveTimingTable()


        /// <summary>
        /// Unlike RetrieveTimingTable, this maps nothing itself. For each list entry it makes one
        /// WriteMRC call, passing the target register's physical address, the entry's value and the
        /// field's offset and mask.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {

            uint channelAddress = 0;

            try
            {              
                // Same zero check as on the read path; with a zero address nothing is written.
                channelAddress = ChannelAddress;
                if (channelAddress == 0)
                {
                    throw new InvalidOperationException();
                }

                // Entries are written in list order. Two entries for fields of the same register
                // cause two separate WriteMRC calls on that address. The entry's Channel is
                // ignored, and only Register selects the target.
                foreach (MemoryTimingConfigData pMemoryTimingConfigData in pMemoryTimingConfigDatas)
                {

                    // A Register with no case here is skipped without a write; tWTP_A has an
                    // explicit empty case and is also skipped.
                    switch (pMemoryTimingConfigData.Register)
                    {
                        // TC_REG fields are written at channelAddress itself, which matches
                        // pChannel[0] on the read path.
                        case MemoryRegister.tCL_A: WriteMRC(channelAddress, (uint)pMemoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK); break;
                        case MemoryRegister.tRCD_A: WriteMRC(channelAddress, (uint)pMemoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK); break;
                        case MemoryRegister.tRP_A: WriteMRC(channelAddress, (uint)pMemoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK); break;
                        case MemoryRegister.tRAS_A: WriteMRC(channelAddress, (uint)pMemoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK); break;
                        // The address is channelAddress + 0x204 - 0x200, which is 4 bytes on. For
                        // a base of 0xE00C2200 this gives 0xE00C2204.
                        case MemoryRegister.tRRD_A: WriteMRC(channelAddress + TC1_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC1_TRRD_OFFSET, TC1_TRRD_MASK); break;
                        case MemoryRegister.tFAW_A: WriteMRC(channelAddress + TC1_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC1_TFAW_OFFSET, TC1_TFAW_MASK); break;
                        case MemoryRegister.tRTP_A: WriteMRC(channelAddress + TC1_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC1_TRTP_OFFSET, TC1_TRTP_MASK); break;
                        // Writes to the TRFC1 field of RFC_REG at channelAddress + 8, matching the
                        // read from pChannel[2].
                        case MemoryRegister.tRFC_A: WriteMRC(channelAddress + RFC_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, RFC_TRFC1_OFFSET, RFC_TRFC1_MASK); break;
                        case MemoryRegister.tWL_A: WriteMRC(channelAddress + TC2_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC2_TWL_OFFSET, TC2_TWL_MASK); break;
                        case MemoryRegister.tWTR_A: WriteMRC(channelAddress + TC2_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC2_TWTR_OFFSET, TC2_TWTR_MASK); break;
                        // tWR goes to channelAddress + 0x2C, the register read as pChannel[11].
                        case MemoryRegister.tWR_A: WriteMRC(channelAddress + TC3_REG - TC_REG, (uint)pMemoryTimingConfigData.CurrentValue, TC3_TWR_OFFSET, TC3_TWR_MASK); break;
                        case MemoryRegister.tWTP_A: break;
                    }
 

                }



            }
            catch (Exception)
            {
                throw;
            }
            
        }// UpdateTimingTable()

        #endregion Private Method


    } // class PhysicalMemoryAmdFM2Plus
} // namespace Norrano.VeldeNo.Overclock.Memory
