/*
 * Reads and writes timing fields in the registers of four memory channels, reached by mapping PCI
 * Express configuration space as physical memory. The constructor builds one register address per
 * channel from the PCIe base address, then probes dimm_index values 0 to 7 through a register pair
 * on bus 0xFF device 0x13 and marks which channels answered. GetTimingTable maps the four
 * channels' register windows, decodes thirteen fields per channel into MemoryTimingConfigData
 * entries and appends them to the caller's list, using the presence flags to set IsEditable.
 * SetTimingTable walks such a list and sends each editable entry to WriteMRC. Both depend on the
 * constructor having found a base address, since a zero channel address makes them throw.
 */
using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Covers a four-channel layout whose channel registers sit on bus 0xFF, devices 0x14 and 0x15,
    /// functions 0 and 1. ChannelAddressA, ChannelAddressB, UpdateMRC and WriteMRC come from
    /// PhysicalMemorySandyBridge. This class adds the C and D addresses and one presence flag per
    /// channel, and overrides both timing-table methods.
    /// </summary>
    internal class PhysicalMemoryHaswellE : PhysicalMemorySandyBridge
    {
        #region Constant Variables
        
        /// <summary>
        /// Register offset 0x200 inside each channel's function. The word here holds TRCD, TCL,
        /// TWCL, TRAS and TRP. The channel addresses built in the constructor already include this
        /// offset, so code reaches this word at +0 from them.
        /// </summary>
        private const UInt32 TC_REG = 0x200;

        /// <summary>
        /// TRCD is bits 0-4. Every *_MASK in this region equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt;
        /// OFFSET, for example (1 &lt;&lt; 5) - 1 = 0x1F here, so offset, width and mask must be
        /// changed together.
        /// </summary>
        private const UInt32 TC_TRCD_OFFSET = 0;
        private const UInt32 TC_TRCD_WIDTH = 5;
        private const UInt32 TC_TRCD_MASK = 0x1F;
        private const UInt32 TC_TRCD_D4 = 6;
                
        /// <summary>
        /// TCL is bits 9-13, leaving bits 5-8 of this word outside every field defined here. A TCL
        /// of 15 shows up in the word as 15 &lt;&lt; 9 = 0x1E00.
        /// </summary>
        private const UInt32 TC_TCL_OFFSET = 9;
        private const UInt32 TC_TCL_WIDTH = 5;
        private const UInt32 TC_TCL_MASK = 0x3E00;
        private const UInt32 TC_TCL_D4 = 9;

        /// <summary>
        /// TWCL is bits 14-18, directly above TCL. RetrieveTimingTable reports it as
        /// MemoryTimingParameters.WR, and UpdateTimingTable writes WR entries here.
        /// </summary>
        private const UInt32 TC_TWCL_OFFSET = 14;
        private const UInt32 TC_TWCL_WIDTH = 5;
        private const UInt32 TC_TWCL_MASK = 0x7C000;
        private const UInt32 TC_TWCL_D4 = 6;

        /// <summary>
        /// TRAS is the only 6-bit field of this word, bits 19-24 (0x3F &lt;&lt; 19 = 0x1F80000), so
        /// it holds up to 63. Bits 25 and 26 belong to no field here.
        /// </summary>
        private const UInt32 TC_TRAS_OFFSET = 19;
        private const UInt32 TC_TRAS_WIDTH = 6;
        private const UInt32 TC_TRAS_MASK = 0x1F80000;
        /// <summary>
        /// Its value 20 is also added to a channel address in UpdateTimingTable to reach the
        /// TC_RFTP word. That matches 0x214 - 0x200 = 0x14 = 20, so changing this constant moves
        /// the RFC writes.
        /// </summary>
        private const UInt32 TC_TRAS_D4 = 20;
        
        /// <summary>
        /// TRP fills the top five bits, 27-31. Its mask 0xF8000000 is 0x1F &lt;&lt; 27.
        /// </summary>
        private const UInt32 TC_TRP_OFFSET = 27;
        private const UInt32 TC_TRP_WIDTH = 5;
        private const UInt32 TC_TRP_MASK = 0xF8000000;
        private const UInt32 TC_TRP_D4 = 6;

        /// <summary>
        /// The second word, 4 bytes past TC_REG. Reads reach it as the mapped pointer plus one
        /// UInt32, and writes reach it as channel address + 4.
        /// </summary>
        private const UInt32 TC_RANK_A = 0x0204;

        /// <summary>
        /// TRRD is bits 0-2, the narrowest timing field, so it holds at most 7. Bit 3 lies outside
        /// every field of this word.
        /// </summary>
        private const UInt32 RANK_A_TRRD_OFFSET = 0;
        private const UInt32 RANK_A_TRRD_WIDTH = 3;
        private const UInt32 RANK_A_TRRD_MASK = 0x7;
        private const UInt32 RANK_A_TRRD_D4 = 4;

        /// <summary>
        /// TRTP is bits 4-7 of the +4 word (0xF &lt;&lt; 4 = 0xF0).
        /// </summary>
        private const UInt32 RANK_A_TRTP_OFFSET = 4;
        private const UInt32 RANK_A_TRTP_WIDTH = 4;
        private const UInt32 RANK_A_TRTP_MASK = 0xF0;
        private const UInt32 RANK_A_TRTP_D4 = 4;

        /// <summary>
        /// TCKE is bits 8-11 of the +4 word (0xF &lt;&lt; 8 = 0xF00).
        /// </summary>
        private const UInt32 RANK_A_TCKE_OFFSET = 8;
        private const UInt32 RANK_A_TCKE_WIDTH = 4;
        private const UInt32 RANK_A_TCKE_MASK = 0xF00;
        private const UInt32 RANK_A_TCKE_D4 = 3;

        /// <summary>
        /// TWTR is bits 12-15. The offset value 12 is also compared as a plain number against the
        /// 4-bit status read in RetrieveDDR4_Exist and SMBus_RetrieveValues_X99, so editing it
        /// changes presence detection as well.
        /// </summary>
        private const UInt32 RANK_A_TWTR_OFFSET = 12;
        private const UInt32 RANK_A_TWTR_WIDTH = 4;
        private const UInt32 RANK_A_TWTR_MASK = 0xF000;
        private const UInt32 RANK_A_TWTR_D4 = 5;

        /// <summary>
        /// TFAW is 6 bits, 16-21 (0x3F &lt;&lt; 16 = 0x3F0000). Bits 22 and 23 fall outside every
        /// field.
        /// </summary>
        private const UInt32 RANK_A_TFAW_OFFSET = 16;
        private const UInt32 RANK_A_TFAW_WIDTH = 6;
        private const UInt32 RANK_A_TFAW_MASK = 0x3F0000;
        private const UInt32 RANK_A_TFAW_D4 = 16;

        /// <summary>
        /// TWR is bits 24-28 (0x1F &lt;&lt; 24). It is the field written for
        /// MemoryTimingParameters.WR_WR_Delay entries.
        /// </summary>
        private const UInt32 RANK_A_TWR_OFFSET = 24;
        private const UInt32 RANK_A_TWR_WIDTH = 5;
        private const UInt32 RANK_A_TWR_MASK = 0x1F000000;
        private const UInt32 RANK_A_TWR_D4 = 5;

        /// <summary>
        /// The top two bits, 30-31, hold the command-rate code. RetrieveTimingTable turns raw codes
        /// 0, 2 and 3 into 1, 2 and 3, and UpdateTimingTable never writes this field.
        /// </summary>
        private const UInt32 RANK_A_CMD_OFFSET = 30;
        private const UInt32 RANK_A_CMD_WIDTH = 2;
        private const UInt32 RANK_A_CMD_MASK = 0xC0000000;
        private const UInt32 RANK_A_CMD_D4 = 0;

        /// <summary>
        /// The third word used, 0x14 bytes past TC_REG. It is read as pointer + 5 UInt32s and
        /// written at channel address + TC_TRAS_D4.
        /// </summary>
        private const UInt32 TC_RFTP = 0x214;

        /// <summary>
        /// TRFC is the widest field, 10 bits at 15-24. The mask 0x1FF8000 is 0x3FF &lt;&lt; 15, so
        /// values up to 1023 fit.
        /// </summary>
        private const UInt32 TC_RFTP_TRFC_OFFSET = 15;
        private const UInt32 TC_RFTP_TRFC_WIDTH = 10;
        private const UInt32 TC_RFTP_TRFC_MASK = 0x1FF8000;
        private const UInt32 TC_RFTP_TRFC_D4 = 180;
        
        #endregion

        #region Construcor

        /// <summary>
        /// Starts every address at 0 and every presence flag at false, and fills them only when the
        /// parser reports a PCIe base address. Without one, the zero addresses make both timing
        /// methods throw InvalidOperationException. Each address is built with the
        /// configuration-space layout bus &lt;&lt; 20 | device &lt;&lt; 15 | function &lt;&lt; 12 |
        /// register, ORed onto the base.
        /// </summary>
        public PhysicalMemoryHaswellE()
        {
            UInt32 uAddress = 0;

            // strPartNumber and bChannel_MC receive the outputs of each probe in the loop below.
            String strPartNumber = String.Empty;
            Boolean bChannel_MC = false;

            PciDeviceAddressParser pParser= null;

            // Zero is the marker both timing methods test for a missing address, so these resets
            // are what make them fail cleanly when no base address is found.
            ChannelAddressA = 0;
            ChannelAddressB = 0;
            ChannelAddressC = 0;
            ChannelAddressD = 0;

            // Presence flags start false, so a channel is editable only if a probe for one of its
            // indices succeeds below.
            ChannelAddressAExist = false;
            ChannelAddressBExist = false;
            ChannelAddressCExist = false;
            ChannelAddressDExist = false;

            // Takes the parser's shared Instance. Its Status4BaseAddress4PciE flag gates every
            // address and probe below.
            pParser = PciDeviceAddressParser.Instance;
            if (pParser.Status4BaseAddress4PciE)
            {
                // Convert.ToUInt32 throws if the reported base cannot be turned into a 32-bit
                // unsigned number, which ends construction with that exception.
                UInt32 nBaseAddress4PciE = Convert.ToUInt32(pParser.BaseAddress4PciE);

                //HASWELL-E
                uAddress = nBaseAddress4PciE     |
                                (0xFF << 20) |      //BUS
                                (0x14 << 15) |      //Dev
                                (0x0 << 12) |       //function
                                TC_REG;             //RegisterAddress        
                // With base B, channel A is B | 0x0FF00000 | 0xA0000 | 0x000 | 0x200 = B |
                // 0x0FFA0200 (device 0x14, function 0).
                ChannelAddressA = uAddress;

                uAddress = nBaseAddress4PciE     |
                                (0xFF << 20) |      //BUS
                                (0x14 << 15) |      //Dev
                                (0x1 << 12) |       //function
                                TC_REG;             //RegisterAddress        
                // Same device as channel A. Function 1 adds 0x1000, giving B | 0x0FFA1200.
                ChannelAddressB = uAddress;

                uAddress = nBaseAddress4PciE     |
                                (0xFF << 20) |      //BUS
                                (0x15 << 15) |      //Dev
                                (0x0 << 12) |       //function
                                TC_REG;             //RegisterAddress        
                // Device 0x15 shifts to 0xA8000, giving B | 0x0FFA8200 for function 0.
                ChannelAddressC = uAddress;

                uAddress = nBaseAddress4PciE     |
                                (0xFF << 20) |      //BUS
                                (0x15 << 15) |      //Dev
                                (0x1 << 12) |       //function
                                TC_REG;             //RegisterAddress        
                // Device 0x15, function 1: B | 0x0FFA9200. The parts are combined with OR, so the
                // base needs zeros in bits 0-27 for these fields to come through unchanged.
                ChannelAddressD = uAddress;

                // Probes indices 0 through 7. Each pair of consecutive indices maps to one
                // channel, so one answering index is enough to flag its channel. A channel with no
                // answering index keeps its flag false, and its timing entries come back
                // read-only.
                for (UInt32 dimm_index = 0; dimm_index < 8; dimm_index++)
                {
                    // Reset per iteration so an earlier index's result cannot carry over if a
                    // later probe sets nothing.
                    strPartNumber = String.Empty;
                    // The probe below overwrites this through its out parameter; the reset keeps
                    // the loop's state explicit at the top of each pass.
                    bChannel_MC = false;

                    if (pParser.Status4BaseAddress4PciE)
                    {
                        // dimm_index is passed by ref, but the methods it reaches only read it, so
                        // the loop counter advances one step per pass.
                        RetrieveDDR_PartNumber(Convert.ToUInt32(pParser.BaseAddress4PciE), ref dimm_index, out bChannel_MC, out strPartNumber);
                        // bChannel_MC is true only when RetrieveDDR4_Exist saw status 12 for this
                        // index.
                        if (bChannel_MC)
                        {
                            // Worked example: an answer at index 5 sets ChannelAddressCExist, and
                            // an answer at index 3 sets ChannelAddressBExist. Several answers for
                            // one channel just set the same flag again.
                            switch (dimm_index)
                            {
                                case 0:
                                case 1:
                                    ChannelAddressAExist = true;
                                    break;
                                case 2:
                                case 3:
                                    ChannelAddressBExist = true;
                                    break;
                                case 4:
                                case 5:
                                    ChannelAddressCExist = true;
                                    break;
                                case 6:
                                case 7:
                                    ChannelAddressDExist = true;
                                    break;
                                // The loop keeps the index in 0-7, so this branch is not reached
                                // from here.
                                default:
                                    break;
                            }

                        }
                    }
                }
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Appends rather than replaces: entries already in the list stay, and the new ones follow
        /// them. Throws InvalidOperationException when a channel address is zero or a window cannot
        /// be mapped, and then nothing is appended.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            RetrieveTimingTable(ref pMemoryTimingConfigDatas);
        }

        /// <summary>
        /// Only entries with IsEditable reach WriteMRC. The entry's Channel decides whether one
        /// channel or all four receive the value.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UpdateTimingTable(ref pMemoryTimingConfigDatas);
        }

        #endregion

        #region Old Category Setting Method (X99)

        /// <summary>
        /// Maps one register window per channel, then builds thirteen entries per channel in the
        /// fixed order A, B, C, D, so a successful call appends 52 entries. All four addresses are
        /// checked and all four windows mapped before the first Add, so a failure appends nothing.
        /// Each entry's IsEditable comes from that channel's presence flag, except WTR and
        /// Command_Rate, which are always read-only here.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 uChannelAddressA = 0; 
            UInt32 uChannelAddressB = 0;
            UInt32 uChannelAddressC = 0;
            UInt32 uChannelAddressD = 0;

            // IntPtr.Zero marks a window that was never mapped. The finally block uses it to
            // release only windows that exist.
            IntPtr pSpdAddressA = IntPtr.Zero;
            IntPtr pSpdAddressB = IntPtr.Zero;
            IntPtr pSpdAddressC = IntPtr.Zero;
            IntPtr pSpdAddressD = IntPtr.Zero;

            // Operator precedence makes this 0xFF | (0x200 + 4) = 0xFF | 0x204 = 0x2FF bytes per
            // window. Every read below stays within the first 24 bytes, from the word at +0 to the
            // word at +20.
            UInt32 uMapSize = 0xFF | TC_REG + 4;
            
            try
            {
                // A zero address means the constructor found no PCIe base address. The method then
                // stops before mapping anything.
                uChannelAddressA = ChannelAddressA;
                if (uChannelAddressA == 0)
                    throw new InvalidOperationException();

                uChannelAddressB = ChannelAddressB;
                if (uChannelAddressB == 0)
                    throw new InvalidOperationException();

                uChannelAddressC = ChannelAddressC;
                if (uChannelAddressC == 0)
                    throw new InvalidOperationException();

                uChannelAddressD = ChannelAddressD;
                if (uChannelAddressD == 0)
                    throw new InvalidOperationException();


                //To get DDRInformation if spd address is true
                if (uChannelAddressA > 0)
                {
                    // MapMem returning IntPtr.Zero counts as failure. Windows mapped before it are
                    // released by the finally block.
                    pSpdAddressA = NativeYccMethodWrapper.MapMem(uChannelAddressA, uMapSize);
                    if (pSpdAddressA == IntPtr.Zero)
                        throw new InvalidOperationException();

                    pSpdAddressB = NativeYccMethodWrapper.MapMem(uChannelAddressB, uMapSize);
                    if (pSpdAddressB == IntPtr.Zero)
                        throw new InvalidOperationException();

                    pSpdAddressC = NativeYccMethodWrapper.MapMem(uChannelAddressC, uMapSize);
                    if (pSpdAddressC == IntPtr.Zero)
                        throw new InvalidOperationException();

                    // Mapping runs in the order A, B, C, D, so a failure at D still unmaps A, B
                    // and C on the way out.
                    pSpdAddressD = NativeYccMethodWrapper.MapMem(uChannelAddressD, uMapSize);
                    if (pSpdAddressD == IntPtr.Zero)
                        throw new InvalidOperationException();



                    //To retrieve the DDROneTimingInformation for each of DDR_SLOT in system motherboard.
                    UInt32* value0 = (UInt32*)pSpdAddressA.ToPointer();
                    // value0 to value3 point at the TC_REG word of channels A to D. Reads go
                    // straight through these pointers, so each CurrentValue reflects the register
                    // at the moment of the call.
                    UInt32* value1 = (UInt32*)pSpdAddressB.ToPointer();
                    UInt32* value2 = (UInt32*)pSpdAddressC.ToPointer();
                    UInt32* value3 = (UInt32*)pSpdAddressD.ToPointer();

                    //To load Memory Timing RC setting into List.
                    MemoryTimingConfigData RC = new MemoryTimingConfigData();
                    // Each channel block adds RC, RP, CL, WR, RAS, RRD, RTP, CKE, WTR, FAW, WRRD,
                    // CMD and RFC in that order, and the same order is repeated for B, C and D.
                    RC.Channel = MemoryChannel.ChannelA;
                    RC.Register = MemoryTimingParameters.RAS_CAS_Delay_Time;
                    // The hint is the Register value formatted into a fixed phrase, built the same
                    // way for all 52 entries.
                    RC.Hint = String.Format("{0} displayed for this element in the user interface", RC.Register);
                    // TRCD sits in bits 0-4 of the +0 word. The whole word goes to UpdateMRC with
                    // TRCD's offset and mask, and the result is cast to int.
                    RC.CurrentValue = (int)UpdateMRC((*value0), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    // Editable only when index 0 or 1 answered the probe in the constructor.
                    RC.IsEditable = ChannelAddressAExist;
                    // The range is metadata for the caller. Nothing in this class checks a value
                    // against it before writing.
                    RC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RC);

                    //To load Memory Timing RP setting into List.
                    MemoryTimingConfigData RP = new MemoryTimingConfigData();
                    RP.Channel = MemoryChannel.ChannelA;
                    RP.Register = MemoryTimingParameters.Row_Precharge_Time;
                    RP.Hint = String.Format("{0} displayed for this element in the user interface", RP.Register);
                    // TRP comes from the top bits 27-31 of the same +0 word.
                    RP.CurrentValue = (int)UpdateMRC((*value0), TC_TRP_OFFSET, TC_TRP_MASK);
                    RP.IsEditable = ChannelAddressAExist;
                    RP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RP);

                    //To load Memory Timing CL setting into List.
                    MemoryTimingConfigData CL = new MemoryTimingConfigData();
                    CL.Channel = MemoryChannel.ChannelA;
                    CL.Register = MemoryTimingParameters.CAS_Latency;
                    CL.Hint = String.Format("{0} displayed for this element in the user interface", CL.Register);
                    // TCL is bits 9-13. A word carrying 0x1E00 in those bits holds CL 15.
                    CL.CurrentValue = (int)UpdateMRC((*value0), TC_TCL_OFFSET, TC_TCL_MASK);
                    CL.IsEditable = ChannelAddressAExist;
                    // CL and WR use a base of 5, while RC and RP use 4.
                    CL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CL);

                    //To load Memory Timing WR setting into List.
                    MemoryTimingConfigData WR = new MemoryTimingConfigData();
                    WR.Channel = MemoryChannel.ChannelA;
                    WR.Register = MemoryTimingParameters.WR;
                    WR.Hint = String.Format("{0} displayed for this element in the user interface", WR.Register);
                    // Registered as WR but read from the TWCL field, bits 14-18. UpdateTimingTable
                    // writes WR entries to the same field, so read and write agree.
                    WR.CurrentValue = (int)UpdateMRC((*value0), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    WR.IsEditable = ChannelAddressAExist;
                    WR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WR);

                    //To load Memory Timing RAS setting into List.
                    MemoryTimingConfigData RAS = new MemoryTimingConfigData();
                    RAS.Channel = MemoryChannel.ChannelA;
                    RAS.Register = MemoryTimingParameters.RAS_Precharge_Time;
                    RAS.Hint = String.Format("{0} displayed for this element in the user interface", RAS.Register);
                    // Registered as RAS_Precharge_Time but taken from TRAS, bits 19-24. The range
                    // maximum 0x3F matches the 6-bit field.
                    RAS.CurrentValue = (int)UpdateMRC((*value0), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    RAS.IsEditable = ChannelAddressAExist;
                    RAS.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3F, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RAS);

                    MemoryTimingConfigData RRD = new MemoryTimingConfigData();
                    RRD.Channel = MemoryChannel.ChannelA;
                    RRD.Register = MemoryTimingParameters.RAS_RAS_Delay;
                    RRD.Hint = String.Format("{0} displayed for this element in the user interface", RRD.Register);
                    // From here on the fields come from the next word: value0 + 1 advances one
                    // UInt32, 4 bytes, to the TC_RANK_A register.
                    RRD.CurrentValue = (int)UpdateMRC(*(value0 + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    RRD.IsEditable = ChannelAddressAExist;
                    // Maximum 0x7 is the largest value the 3-bit TRRD field holds.
                    RRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RRD);

                    MemoryTimingConfigData RTP = new MemoryTimingConfigData();
                    RTP.Channel = MemoryChannel.ChannelA;
                    RTP.Register = MemoryTimingParameters.Read_to_Precharge;
                    RTP.Hint = String.Format("{0} displayed for this element in the user interface", RTP.Register);
                    // TRTP, bits 4-7 of the +4 word.
                    RTP.CurrentValue = (int)UpdateMRC((*(value0 + 1)), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    RTP.IsEditable = ChannelAddressAExist;
                    RTP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RTP);

                    MemoryTimingConfigData CKE = new MemoryTimingConfigData();
                    CKE.Channel = MemoryChannel.ChannelA;
                    CKE.Register = MemoryTimingParameters.tCKE;
                    CKE.Hint = String.Format("{0} displayed for this element in the user interface", CKE.Register);
                    // TCKE, bits 8-11 of the +4 word.
                    CKE.CurrentValue = (int)UpdateMRC((*(value0 + 1)), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    CKE.IsEditable = ChannelAddressAExist;
                    CKE.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CKE);

                    MemoryTimingConfigData WTR = new MemoryTimingConfigData();
                    WTR.Channel = MemoryChannel.ChannelA;
                    WTR.Register = MemoryTimingParameters.WTR;
                    WTR.Hint = String.Format("{0} displayed for this element in the user interface", WTR.Register);
                    WTR.CurrentValue = (int)UpdateMRC((*(value0 + 1)), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    // WTR is read but never marked editable, so UpdateTimingTable skips it unless
                    // a caller sets IsEditable itself.
                    WTR.IsEditable = false;
                    WTR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(WTR);

                    MemoryTimingConfigData FAW = new MemoryTimingConfigData();
                    FAW.Channel = MemoryChannel.ChannelA;
                    FAW.Register = MemoryTimingParameters.tFAW;
                    FAW.Hint = String.Format("{0} displayed for this element in the user interface", FAW.Register);
                    // TFAW, bits 16-21 of the +4 word.
                    FAW.CurrentValue = (int)UpdateMRC((*(value0 + 1)), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    FAW.IsEditable = ChannelAddressAExist;
                    FAW.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x80, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(FAW);

                    MemoryTimingConfigData WRRD = new MemoryTimingConfigData();
                    WRRD.Channel = MemoryChannel.ChannelA;
                    WRRD.Register = MemoryTimingParameters.WR_WR_Delay;
                    WRRD.Hint = String.Format("{0} displayed for this element in the user interface", WRRD.Register);
                    // The TWR field, bits 24-28 of the +4 word, which saving this entry writes.
                    WRRD.CurrentValue = (int)UpdateMRC((*(value0 + 1)), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    WRRD.IsEditable = ChannelAddressAExist;
                    // Base 6 up to 0x1F, the top of the 5-bit TWR field.
                    WRRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1F, BaseValue = 6, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WRRD);

                    //To load Memory Timing Command Rate setting into List.

                    MemoryTimingConfigData CMD = new MemoryTimingConfigData();
                    CMD.Channel = MemoryChannel.ChannelA;
                    CMD.Register = MemoryTimingParameters.Command_Rate;
                    CMD.Hint = String.Format("{0} displayed for this element in the user interface", CMD.Register);
                    // The command-rate code is bits 30-31 of the +4 word. val is reused by the
                    // later channel blocks.
                    UInt32 val = UpdateMRC((*(value0 + 1)), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    // Raw code 0 is reported as 1, 2 as 2 and 3 as 3. A raw 1, or any other
                    // result, matches no case, and CurrentValue is not assigned here.
                    switch (val)
                    {
                        case 0:
                            CMD.CurrentValue = 1;
                            break;
                        case 0x2:
                            CMD.CurrentValue = 2;
                            break;
                        case 0x3:
                            CMD.CurrentValue = 3;
                            break;
                    }
                    // Always read-only. UpdateTimingTable also does nothing for Command_Rate, so
                    // this field is never written.
                    CMD.IsEditable = false;
                    CMD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3, BaseValue = 1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(CMD);

                    //To load Memory Timing RFC setting into List.

                    MemoryTimingConfigData RFC = new MemoryTimingConfigData();
                    RFC.Channel = MemoryChannel.ChannelA;
                    RFC.Register = MemoryTimingParameters.RFC;
                    RFC.Hint = String.Format("{0} displayed for this element in the user interface", RFC.Register);
                    // value0 + 5 is 20 bytes on, the TC_RFTP word at 0x214. TRFC sits in its bits
                    // 15-24.
                    RFC.CurrentValue = (int)UpdateMRC((*(value0 + 5)), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    RFC.IsEditable = ChannelAddressAExist;
                    // 0x200 is 512, within the 1023 the 10-bit field can hold. Base 50 is the
                    // lowest value offered.
                    RFC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x200, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(RFC);

                    //To load Memory Timing RC setting into List.
                    RC = new MemoryTimingConfigData();
                    // Channel B repeats the channel A block against value1, the window at
                    // ChannelAddressB, with ChannelAddressBExist deciding editability.
                    RC.Channel = MemoryChannel.ChannelB;
                    RC.Register = MemoryTimingParameters.RAS_CAS_Delay_Time;
                    RC.Hint = String.Format("{0} displayed for this element in the user interface", RC.Register);
                    // Same TRCD bits 0-4, now from channel B's TC_REG word.
                    RC.CurrentValue = (int)UpdateMRC((*value1), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    RC.IsEditable = ChannelAddressBExist;
                    RC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RC);

                    //To load Memory Timing RP setting into List.
                    RP = new MemoryTimingConfigData();
                    RP.Channel = MemoryChannel.ChannelB;
                    RP.Register = MemoryTimingParameters.Row_Precharge_Time;
                    RP.Hint = String.Format("{0} displayed for this element in the user interface", RP.Register);
                    RP.CurrentValue = (int)UpdateMRC((*value1), TC_TRP_OFFSET, TC_TRP_MASK);
                    RP.IsEditable = ChannelAddressBExist;
                    RP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RP);

                    //To load Memory Timing CL setting into List.
                    CL = new MemoryTimingConfigData();
                    CL.Channel = MemoryChannel.ChannelB;
                    CL.Register = MemoryTimingParameters.CAS_Latency;
                    CL.Hint = String.Format("{0} displayed for this element in the user interface", CL.Register);
                    CL.CurrentValue = (int)UpdateMRC((*value1), TC_TCL_OFFSET, TC_TCL_MASK);
                    CL.IsEditable = ChannelAddressBExist;
                    CL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CL);

                    //To load Memory Timing WR setting into List.
                    WR = new MemoryTimingConfigData();
                    WR.Channel = MemoryChannel.ChannelB;
                    WR.Register = MemoryTimingParameters.WR;
                    WR.Hint = String.Format("{0} displayed for this element in the user interface", WR.Register);
                    WR.CurrentValue = (int)UpdateMRC((*value1), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    WR.IsEditable = ChannelAddressBExist;
                    WR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WR);

                    //To load Memory Timing RAS setting into List.
                    RAS = new MemoryTimingConfigData();
                    RAS.Channel = MemoryChannel.ChannelB;
                    RAS.Register = MemoryTimingParameters.RAS_Precharge_Time;
                    RAS.Hint = String.Format("{0} displayed for this element in the user interface", RAS.Register);
                    RAS.CurrentValue = (int)UpdateMRC((*value1), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    RAS.IsEditable = ChannelAddressBExist;
                    RAS.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3F, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RAS);

                    RRD = new MemoryTimingConfigData();
                    RRD.Channel = MemoryChannel.ChannelB;
                    RRD.Register = MemoryTimingParameters.RAS_RAS_Delay;
                    RRD.Hint = String.Format("{0} displayed for this element in the user interface", RRD.Register);
                    // value1 + 1 is channel B's TC_RANK_A word, 4 bytes past its TC_REG word.
                    RRD.CurrentValue = (int)UpdateMRC(*(value1 + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    RRD.IsEditable = ChannelAddressBExist;
                    RRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RRD);

                    RTP = new MemoryTimingConfigData();
                    RTP.Channel = MemoryChannel.ChannelB;
                    RTP.Register = MemoryTimingParameters.Read_to_Precharge;
                    RTP.Hint = String.Format("{0} displayed for this element in the user interface", RTP.Register);
                    RTP.CurrentValue = (int)UpdateMRC((*(value1 + 1)), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    RTP.IsEditable = ChannelAddressBExist;
                    RTP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RTP);

                    CKE = new MemoryTimingConfigData();
                    CKE.Channel = MemoryChannel.ChannelB;
                    CKE.Register = MemoryTimingParameters.tCKE;
                    CKE.Hint = String.Format("{0} displayed for this element in the user interface", CKE.Register);
                    CKE.CurrentValue = (int)UpdateMRC((*(value1 + 1)), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    CKE.IsEditable = ChannelAddressBExist;
                    CKE.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CKE);

                    WTR = new MemoryTimingConfigData();
                    WTR.Channel = MemoryChannel.ChannelB;
                    WTR.Register = MemoryTimingParameters.WTR;
                    WTR.Hint = String.Format("{0} displayed for this element in the user interface", WTR.Register);
                    WTR.CurrentValue = (int)UpdateMRC((*(value1 + 1)), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    // WTR is read-only on every channel, regardless of the presence flag.
                    WTR.IsEditable = false;
                    WTR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(WTR);

                    FAW = new MemoryTimingConfigData();
                    FAW.Channel = MemoryChannel.ChannelB;
                    FAW.Register = MemoryTimingParameters.tFAW;
                    FAW.Hint = String.Format("{0} displayed for this element in the user interface", FAW.Register);
                    FAW.CurrentValue = (int)UpdateMRC((*(value1 + 1)), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    FAW.IsEditable = ChannelAddressBExist;
                    FAW.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x80, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(FAW);

                    WRRD = new MemoryTimingConfigData();
                    WRRD.Channel = MemoryChannel.ChannelB;
                    WRRD.Register = MemoryTimingParameters.WR_WR_Delay;
                    WRRD.Hint = String.Format("{0} displayed for this element in the user interface", WRRD.Register);
                    WRRD.CurrentValue = (int)UpdateMRC((*(value1 + 1)), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    WRRD.IsEditable = ChannelAddressBExist;
                    WRRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1F, BaseValue = 6, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WRRD);

                    //To load Memory Timing Command Rate setting into List.

                    CMD = new MemoryTimingConfigData();
                    CMD.Channel = MemoryChannel.ChannelB;
                    CMD.Register = MemoryTimingParameters.Command_Rate;
                    CMD.Hint = String.Format("{0} displayed for this element in the user interface", CMD.Register);
                    // val still holds channel A's code and is overwritten here before the switch
                    // reads it.
                    val = UpdateMRC((*(value1 + 1)), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (val)
                    {
                        case 0:
                            CMD.CurrentValue = 1;
                            break;
                        case 0x2:
                            CMD.CurrentValue = 2;
                            break;
                        case 0x3:
                            CMD.CurrentValue = 3;
                            break;
                    }
                    CMD.IsEditable = false;
                    CMD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3, BaseValue = 1, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CMD);

                    //To load Memory Timing RFC setting into List.

                    RFC = new MemoryTimingConfigData();
                    RFC.Channel = MemoryChannel.ChannelB;
                    RFC.Register = MemoryTimingParameters.RFC;
                    RFC.Hint = String.Format("{0} displayed for this element in the user interface", RFC.Register);
                    // Channel B's TC_RFTP word, 20 bytes past its TC_REG word.
                    RFC.CurrentValue = (int)UpdateMRC((*(value1 + 5)), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    RFC.IsEditable = ChannelAddressBExist;
                    RFC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x200, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(RFC);


                    //To load Memory Timing RC setting into List.
                    RC = new MemoryTimingConfigData();
                    // Channel C block: the same thirteen entries read through value2, with
                    // ChannelAddressCExist deciding editability.
                    RC.Channel = MemoryChannel.ChannelC;
                    RC.Register = MemoryTimingParameters.RAS_CAS_Delay_Time;
                    RC.Hint = String.Format("{0} displayed for this element in the user interface", RC.Register);
                    RC.CurrentValue = (int)UpdateMRC((*value2), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    RC.IsEditable = ChannelAddressCExist;
                    RC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RC);

                    //To load Memory Timing RP setting into List.
                    RP = new MemoryTimingConfigData();
                    RP.Channel = MemoryChannel.ChannelC;
                    RP.Register = MemoryTimingParameters.Row_Precharge_Time;
                    RP.Hint = String.Format("{0} displayed for this element in the user interface", RP.Register);
                    RP.CurrentValue = (int)UpdateMRC((*value2), TC_TRP_OFFSET, TC_TRP_MASK);
                    RP.IsEditable = ChannelAddressCExist;
                    RP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RP);

                    //To load Memory Timing CL setting into List.
                    CL = new MemoryTimingConfigData();
                    CL.Channel = MemoryChannel.ChannelC;
                    CL.Register = MemoryTimingParameters.CAS_Latency;
                    CL.Hint = String.Format("{0} displayed for this element in the user interface", CL.Register);
                    CL.CurrentValue = (int)UpdateMRC((*value2), TC_TCL_OFFSET, TC_TCL_MASK);
                    CL.IsEditable = ChannelAddressCExist;
                    CL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CL);

                    //To load Memory Timing WR setting into List.
                    WR = new MemoryTimingConfigData();
                    WR.Channel = MemoryChannel.ChannelC;
                    WR.Register = MemoryTimingParameters.WR;
                    WR.Hint = String.Format("{0} displayed for this element in the user interface", WR.Register);
                    WR.CurrentValue = (int)UpdateMRC((*value2), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    WR.IsEditable = ChannelAddressCExist;
                    WR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WR);

                    //To load Memory Timing RAS setting into List.
                    RAS = new MemoryTimingConfigData();
                    RAS.Channel = MemoryChannel.ChannelC;
                    RAS.Register = MemoryTimingParameters.RAS_Precharge_Time;
                    RAS.Hint = String.Format("{0} displayed for this element in the user interface", RAS.Register);
                    RAS.CurrentValue = (int)UpdateMRC((*value2), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    RAS.IsEditable = ChannelAddressCExist;
                    RAS.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3F, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RAS);

                    RRD = new MemoryTimingConfigData();
                    RRD.Channel = MemoryChannel.ChannelC;
                    RRD.Register = MemoryTimingParameters.RAS_RAS_Delay;
                    RRD.Hint = String.Format("{0} displayed for this element in the user interface", RRD.Register);
                    // value2 + 1 is channel C's TC_RANK_A word.
                    RRD.CurrentValue = (int)UpdateMRC(*(value2 + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    RRD.IsEditable = ChannelAddressCExist;
                    RRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RRD);

                    RTP = new MemoryTimingConfigData();
                    RTP.Channel = MemoryChannel.ChannelC;
                    RTP.Register = MemoryTimingParameters.Read_to_Precharge;
                    RTP.Hint = String.Format("{0} displayed for this element in the user interface", RTP.Register);
                    RTP.CurrentValue = (int)UpdateMRC((*(value2 + 1)), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    RTP.IsEditable = ChannelAddressCExist;
                    RTP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RTP);

                    CKE = new MemoryTimingConfigData();
                    CKE.Channel = MemoryChannel.ChannelC;
                    CKE.Register = MemoryTimingParameters.tCKE;
                    CKE.Hint = String.Format("{0} displayed for this element in the user interface", CKE.Register);
                    CKE.CurrentValue = (int)UpdateMRC((*(value2 + 1)), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    CKE.IsEditable = ChannelAddressCExist;
                    CKE.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CKE);

                    WTR = new MemoryTimingConfigData();
                    WTR.Channel = MemoryChannel.ChannelC;
                    WTR.Register = MemoryTimingParameters.WTR;
                    WTR.Hint = String.Format("{0} displayed for this element in the user interface", WTR.Register);
                    WTR.CurrentValue = (int)UpdateMRC((*(value2 + 1)), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    // Read-only like WTR on the other channels.
                    WTR.IsEditable = false;
                    WTR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(WTR);

                    FAW = new MemoryTimingConfigData();
                    FAW.Channel = MemoryChannel.ChannelC;
                    FAW.Register = MemoryTimingParameters.tFAW;
                    FAW.Hint = String.Format("{0} displayed for this element in the user interface", FAW.Register);
                    FAW.CurrentValue = (int)UpdateMRC((*(value2 + 1)), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    FAW.IsEditable = ChannelAddressCExist;
                    FAW.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x80, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(FAW);

                    WRRD = new MemoryTimingConfigData();
                    WRRD.Channel = MemoryChannel.ChannelC;
                    WRRD.Register = MemoryTimingParameters.WR_WR_Delay;
                    WRRD.Hint = String.Format("{0} displayed for this element in the user interface", WRRD.Register);
                    WRRD.CurrentValue = (int)UpdateMRC((*(value2 + 1)), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    WRRD.IsEditable = ChannelAddressCExist;
                    WRRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1F, BaseValue = 6, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WRRD);

                    //To load Memory Timing Command Rate setting into List.

                    CMD = new MemoryTimingConfigData();
                    CMD.Channel = MemoryChannel.ChannelC;
                    CMD.Register = MemoryTimingParameters.Command_Rate;
                    CMD.Hint = String.Format("{0} displayed for this element in the user interface", CMD.Register);
                    // Channel C's command-rate code, mapped to 1, 2 or 3 by the same switch.
                    val = UpdateMRC((*(value2 + 1)), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (val)
                    {
                        case 0:
                            CMD.CurrentValue = 1;
                            break;
                        case 0x2:
                            CMD.CurrentValue = 2;
                            break;
                        case 0x3:
                            CMD.CurrentValue = 3;
                            break;
                    }
                    CMD.IsEditable = false;
                    CMD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3, BaseValue = 1, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CMD);

                    //To load Memory Timing RFC setting into List.

                    RFC = new MemoryTimingConfigData();
                    RFC.Channel = MemoryChannel.ChannelC;
                    RFC.Register = MemoryTimingParameters.RFC;
                    RFC.Hint = String.Format("{0} displayed for this element in the user interface", RFC.Register);
                    // Channel C's TC_RFTP word at value2 + 5.
                    RFC.CurrentValue = (int)UpdateMRC((*(value2 + 5)), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    RFC.IsEditable = ChannelAddressCExist;
                    RFC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x200, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(RFC);

                    //To load Memory Timing RC setting into List.
                    RC = new MemoryTimingConfigData();
                    // Channel D block, the last of the four: entries come from value3, with
                    // ChannelAddressDExist deciding editability.
                    RC.Channel = MemoryChannel.ChannelD;
                    RC.Register = MemoryTimingParameters.RAS_CAS_Delay_Time;
                    RC.Hint = String.Format("{0} displayed for this element in the user interface", RC.Register);
                    RC.CurrentValue = (int)UpdateMRC((*value3), TC_TRCD_OFFSET, TC_TRCD_MASK);
                    RC.IsEditable = ChannelAddressDExist;
                    RC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RC);

                    //To load Memory Timing RP setting into List.
                    RP = new MemoryTimingConfigData();
                    RP.Channel = MemoryChannel.ChannelD;
                    RP.Register = MemoryTimingParameters.Row_Precharge_Time;
                    RP.Hint = String.Format("{0} displayed for this element in the user interface", RP.Register);
                    RP.CurrentValue = (int)UpdateMRC((*value3), TC_TRP_OFFSET, TC_TRP_MASK);
                    RP.IsEditable = ChannelAddressDExist;
                    RP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RP);

                    //To load Memory Timing CL setting into List.
                    CL = new MemoryTimingConfigData();
                    CL.Channel = MemoryChannel.ChannelD;
                    CL.Register = MemoryTimingParameters.CAS_Latency;
                    CL.Hint = String.Format("{0} displayed for this element in the user interface", CL.Register);
                    CL.CurrentValue = (int)UpdateMRC((*value3), TC_TCL_OFFSET, TC_TCL_MASK);
                    CL.IsEditable = ChannelAddressDExist;
                    CL.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CL);

                    //To load Memory Timing WR setting into List.
                    WR = new MemoryTimingConfigData();
                    WR.Channel = MemoryChannel.ChannelD;
                    WR.Register = MemoryTimingParameters.WR;
                    WR.Hint = String.Format("{0} displayed for this element in the user interface", WR.Register);
                    WR.CurrentValue = (int)UpdateMRC((*value3), TC_TWCL_OFFSET, TC_TWCL_MASK);
                    WR.IsEditable = ChannelAddressDExist;
                    WR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WR);

                    //To load Memory Timing RAS setting into List.
                    RAS = new MemoryTimingConfigData();
                    RAS.Channel = MemoryChannel.ChannelD;
                    RAS.Register = MemoryTimingParameters.RAS_Precharge_Time;
                    RAS.Hint = String.Format("{0} displayed for this element in the user interface", RAS.Register);
                    RAS.CurrentValue = (int)UpdateMRC((*value3), TC_TRAS_OFFSET, TC_TRAS_MASK);
                    RAS.IsEditable = ChannelAddressDExist;
                    RAS.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3F, BaseValue = 5, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RAS);

                    RRD = new MemoryTimingConfigData();
                    RRD.Channel = MemoryChannel.ChannelD;
                    RRD.Register = MemoryTimingParameters.RAS_RAS_Delay;
                    RRD.Hint = String.Format("{0} displayed for this element in the user interface", RRD.Register);
                    // value3 + 1 is channel D's TC_RANK_A word.
                    RRD.CurrentValue = (int)UpdateMRC(*(value3 + 1), RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                    RRD.IsEditable = ChannelAddressDExist;
                    RRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RRD);

                    RTP = new MemoryTimingConfigData();
                    RTP.Channel = MemoryChannel.ChannelD;
                    RTP.Register = MemoryTimingParameters.Read_to_Precharge;
                    RTP.Hint = String.Format("{0} displayed for this element in the user interface", RTP.Register);
                    RTP.CurrentValue = (int)UpdateMRC((*(value3 + 1)), RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                    RTP.IsEditable = ChannelAddressDExist;
                    RTP.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(RTP);

                    CKE = new MemoryTimingConfigData();
                    CKE.Channel = MemoryChannel.ChannelD;
                    CKE.Register = MemoryTimingParameters.tCKE;
                    CKE.Hint = String.Format("{0} displayed for this element in the user interface", CKE.Register);
                    CKE.CurrentValue = (int)UpdateMRC((*(value3 + 1)), RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                    CKE.IsEditable = ChannelAddressDExist;
                    CKE.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 3, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CKE);

                    WTR = new MemoryTimingConfigData();
                    WTR.Channel = MemoryChannel.ChannelD;
                    WTR.Register = MemoryTimingParameters.WTR;
                    WTR.Hint = String.Format("{0} displayed for this element in the user interface", WTR.Register);
                    WTR.CurrentValue = (int)UpdateMRC((*(value3 + 1)), RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                    WTR.IsEditable = false;
                    WTR.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xF, BaseValue = 4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(WTR);

                    FAW = new MemoryTimingConfigData();
                    FAW.Channel = MemoryChannel.ChannelD;
                    FAW.Register = MemoryTimingParameters.tFAW;
                    FAW.Hint = String.Format("{0} displayed for this element in the user interface", FAW.Register);
                    FAW.CurrentValue = (int)UpdateMRC((*(value3 + 1)), RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                    FAW.IsEditable = ChannelAddressDExist;
                    FAW.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x80, BaseValue = 5, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(FAW);

                    WRRD = new MemoryTimingConfigData();
                    WRRD.Channel = MemoryChannel.ChannelD;
                    WRRD.Register = MemoryTimingParameters.WR_WR_Delay;
                    WRRD.Hint = String.Format("{0} displayed for this element in the user interface", WRRD.Register);
                    WRRD.CurrentValue = (int)UpdateMRC((*(value3 + 1)), RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                    WRRD.IsEditable = ChannelAddressDExist;
                    WRRD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1F, BaseValue = 6, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(WRRD);

                    //To load Memory Timing Command Rate setting into List.

                    CMD = new MemoryTimingConfigData();
                    CMD.Channel = MemoryChannel.ChannelD;
                    CMD.Register = MemoryTimingParameters.Command_Rate;
                    CMD.Hint = String.Format("{0} displayed for this element in the user interface", CMD.Register);
                    // Channel D's command-rate code, handled by the same mapping as the other
                    // channels.
                    val = UpdateMRC((*(value3 + 1)), RANK_A_CMD_OFFSET, RANK_A_CMD_MASK);
                    switch (val)
                    {
                        case 0:
                            CMD.CurrentValue = 1;
                            break;
                        case 0x2:
                            CMD.CurrentValue = 2;
                            break;
                        case 0x3:
                            CMD.CurrentValue = 3;
                            break;
                    }
                    CMD.IsEditable = false;
                    CMD.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3, BaseValue = 1, Precision = 1 });

                    pMemoryTimingConfigDatas.Add(CMD);

                    //To load Memory Timing RFC setting into List.

                    RFC = new MemoryTimingConfigData();
                    RFC.Channel = MemoryChannel.ChannelD;
                    RFC.Register = MemoryTimingParameters.RFC;
                    RFC.Hint = String.Format("{0} displayed for this element in the user interface", RFC.Register);
                    // Channel D's RFC is read from value3 + 5 and becomes the 52nd and last entry
                    // appended.
                    RFC.CurrentValue = (int)UpdateMRC((*(value3 + 5)), TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                    RFC.IsEditable = ChannelAddressDExist;
                    RFC.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x200, BaseValue = 50, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(RFC);
                }
            }
            catch
            {
                // Rethrows the original exception unchanged. The finally block runs as the
                // exception leaves.
                throw;
            }
            finally
            {
                // Each window is released only if it was mapped, with the same 0x2FF size used to
                // map it. This runs on success and on failure alike.
                if (pSpdAddressA != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pSpdAddressA, uMapSize);
                if (pSpdAddressB != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pSpdAddressB, uMapSize);
                if (pSpdAddressC != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pSpdAddressC, uMapSize);
                if (pSpdAddressD != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pSpdAddressD, uMapSize);
            }

        }

        /// <summary>
        /// Writes each editable entry to the same field on its own channel, or on all four channels
        /// for a mutual entry. Of two editable entries for the same timing and channel, the later
        /// one decides.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 uChannelAddressA = 0;
            UInt32 uChannelAddressB = 0;
            UInt32 uChannelAddressC = 0;
            UInt32 uChannelAddressD = 0;

            IntPtr pSpdAddressA = IntPtr.Zero;

            try
            {                
                // Same all-nonzero precondition as RetrieveTimingTable. A zero address throws
                // before any WriteMRC call.
                uChannelAddressA = ChannelAddressA;
                if (uChannelAddressA == 0)
                    throw new InvalidOperationException();

                uChannelAddressB = ChannelAddressB;
                if (uChannelAddressB == 0)
                    throw new InvalidOperationException();

                uChannelAddressC = ChannelAddressC;
                if (uChannelAddressC == 0)
                    throw new InvalidOperationException();

                uChannelAddressD = ChannelAddressD;
                if (uChannelAddressD == 0)
                    throw new InvalidOperationException();

                // Entries are handled in list order, and WriteMRC calls already made are not
                // undone here if a later one throws.
                foreach (MemoryTimingConfigData ltMemoryTimingConfigData in pMemoryTimingConfigDatas)
                {
                    // For one channel's entry all four addresses point at that channel, so the four
                    // writes below land on it alone.
                    MemoryChannel channel = ltMemoryTimingConfigData.Channel;
                    // ChannelA, ChannelMutual and any channel value other than B, C or D all
                    // resolve to ChannelAddressA here.
                    uChannelAddressA = (channel == MemoryChannel.ChannelB) ? ChannelAddressB : (channel == MemoryChannel.ChannelC) ? ChannelAddressC : (channel == MemoryChannel.ChannelD) ? ChannelAddressD : ChannelAddressA;
                    // Worked example: a Mutual CAS_Latency entry of 16 gives four writes of 16
                    // into the TCL field at ChannelAddressA, B, C and D. A ChannelC entry writes
                    // the same field of ChannelAddressC four times.
                    uChannelAddressB = (channel == MemoryChannel.ChannelMutual) ? ChannelAddressB : uChannelAddressA;
                    uChannelAddressC = (channel == MemoryChannel.ChannelMutual) ? ChannelAddressC : uChannelAddressA;
                    uChannelAddressD = (channel == MemoryChannel.ChannelMutual) ? ChannelAddressD : uChannelAddressA;
                    // Non-editable entries are skipped entirely. That covers WTR and Command_Rate
                    // as RetrieveTimingTable builds them, and every entry of a channel whose
                    // presence flag is false.
                    if (ltMemoryTimingConfigData.IsEditable)
                    {
                        // The cases group by register word: five fields at +0, six at +4 and RFC
                        // at +20.
                        switch (ltMemoryTimingConfigData.Register)
                        {
                            // Command_Rate is accepted but writes nothing, even for an editable
                            // entry.
                            case MemoryTimingParameters.Command_Rate:
                                break;

                            case MemoryTimingParameters.RAS_CAS_Delay_Time:
                                // The cast turns a negative CurrentValue into a large unsigned
                                // number before WriteMRC receives it. WriteMRC gets the address,
                                // the value, and TRCD's offset and mask for the +0 word.
                                WriteMRC(uChannelAddressA, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                                WriteMRC(uChannelAddressB, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                                WriteMRC(uChannelAddressC, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                                WriteMRC(uChannelAddressD, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRCD_OFFSET, TC_TRCD_MASK);
                                break;
                            // Row_Precharge_Time goes to TRP, bits 27-31 of the +0 word.
                            case MemoryTimingParameters.Row_Precharge_Time:
                                WriteMRC(uChannelAddressA, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                                WriteMRC(uChannelAddressB, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                                WriteMRC(uChannelAddressC, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                                WriteMRC(uChannelAddressD, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRP_OFFSET, TC_TRP_MASK);
                                break;
                            // CAS_Latency goes to TCL, bits 9-13.
                            case MemoryTimingParameters.CAS_Latency:
                                WriteMRC(uChannelAddressA, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                                WriteMRC(uChannelAddressB, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                                WriteMRC(uChannelAddressC, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                                WriteMRC(uChannelAddressD, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TCL_OFFSET, TC_TCL_MASK);
                                break;
                            // WR entries go to the TWCL field, bits 14-18, where
                            // RetrieveTimingTable read them.
                            case MemoryTimingParameters.WR:
                                WriteMRC(uChannelAddressA, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                                WriteMRC(uChannelAddressB, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                                WriteMRC(uChannelAddressC, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                                WriteMRC(uChannelAddressD, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TWCL_OFFSET, TC_TWCL_MASK);
                                break;
                            // RAS_Precharge_Time goes to TRAS, bits 19-24.
                            case MemoryTimingParameters.RAS_Precharge_Time:
                                WriteMRC(uChannelAddressA, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                                WriteMRC(uChannelAddressB, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                                WriteMRC(uChannelAddressC, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                                WriteMRC(uChannelAddressD, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_TRAS_OFFSET, TC_TRAS_MASK);
                                break;
                            // Rank fields add 4 to the address to reach the TC_RANK_A word, the
                            // byte form of the pointer + 1 used when reading.
                            case MemoryTimingParameters.RAS_RAS_Delay:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRRD_OFFSET, RANK_A_TRRD_MASK);
                                break;
                            // Read_to_Precharge goes to TRTP, bits 4-7 of the +4 word.
                            case MemoryTimingParameters.Read_to_Precharge:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TRTP_OFFSET, RANK_A_TRTP_MASK);
                                break;
                            // tCKE goes to bits 8-11 of the +4 word.
                            case MemoryTimingParameters.tCKE:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TCKE_OFFSET, RANK_A_TCKE_MASK);
                                break;
                            // Reached only if a caller marks a WTR entry editable, since
                            // RetrieveTimingTable never does.
                            case MemoryTimingParameters.WTR:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWTR_OFFSET, RANK_A_TWTR_MASK);
                                break;
                            // tFAW goes to bits 16-21 of the +4 word.
                            case MemoryTimingParameters.tFAW:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TFAW_OFFSET, RANK_A_TFAW_MASK);
                                break;
                            // WR_WR_Delay writes the TWR field, bits 24-28 of the +4 word.
                            case MemoryTimingParameters.WR_WR_Delay:
                                WriteMRC(uChannelAddressA + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                WriteMRC(uChannelAddressB + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                WriteMRC(uChannelAddressC + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                WriteMRC(uChannelAddressD + 4, (UInt32)ltMemoryTimingConfigData.CurrentValue, RANK_A_TWR_OFFSET, RANK_A_TWR_MASK);
                                break;
                            case MemoryTimingParameters.RFC:
                                // The +20 offset comes from TC_TRAS_D4, whose value equals the
                                // distance from TC_REG 0x200 to TC_RFTP 0x214.
                                WriteMRC(uChannelAddressA + TC_TRAS_D4, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                WriteMRC(uChannelAddressB + TC_TRAS_D4, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                WriteMRC(uChannelAddressC + TC_TRAS_D4, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                WriteMRC(uChannelAddressD + TC_TRAS_D4, (UInt32)ltMemoryTimingConfigData.CurrentValue, TC_RFTP_TRFC_OFFSET, TC_RFTP_TRFC_MASK);
                                break;
                            // Any other Register value is ignored without error.
                            default:
                                break;

                        }
                    }
                }
            }
            catch
            {
                // Rethrows unchanged. No window is mapped in this method, so the finally block has
                // nothing to release.
                throw;
            }
            finally
            {
            }

        }

        #endregion

        #region PartNumber

        /// <summary>
        /// Wraps RetrieveDDR4_Exist. bIsExist is its presence result, and strPartNumber is the
        /// literal "Exist" when present and empty otherwise; nothing here reads a part number from
        /// the device.
        /// </summary>
        private void RetrieveDDR_PartNumber(UInt32 baseAddress4PciE, ref UInt32 dimm_index, out Boolean bIsExist, out String strPartNumber)
        {
            bIsExist = false;
            strPartNumber = String.Empty;

            RetrieveDDR4_Exist(baseAddress4PciE, ref dimm_index, out bIsExist);
            if (bIsExist)
            {
                strPartNumber = "Exist";
            }
        }

        /// <summary>
        /// Decides presence for one dimm_index with a fixed sequence: select mode 1 bank 0, then
        /// mode 0 bank 0, then one read at base_offset 0. Presence means the read's 4-bit status
        /// equals 12, the numeric value of RANK_A_TWTR_OFFSET. A failed mapping leaves the status
        /// at 0, so the index is reported absent.
        /// </summary>
        private void RetrieveDDR4_Exist(UInt32 baseAddress4PciE, ref UInt32 dimm_index, out Boolean bIsExist)
        {
            UInt32 result = 0;
            UInt32 base_offset = 0;
            UInt32 mode = 0;
            UInt32 bank = 0;
            UInt32 state = 0;

            bIsExist = false;

            // Mode 1 runs first and also writes the bank-0 command word. Both calls rewrite the
            // top byte of the same control word, so swapping them changes the state left behind.
            mode = 1;
            bank = 0;
            SMBus_Select_Mode_X99(baseAddress4PciE, ref dimm_index, mode, bank);

            // Mode 0 then sets the top byte to 0xAC before the read.
            mode = 0;
            bank = 0;
            SMBus_Select_Mode_X99(baseAddress4PciE, ref dimm_index, mode, bank);

            // base_offset is 0 and result is not consulted; only state decides presence.
            SMBus_RetrieveValues_X99(baseAddress4PciE, ref dimm_index, ref base_offset, out result, out state);
            if (state == RANK_A_TWTR_OFFSET)
            {
                bIsExist = true;
            }
        }

        /// <summary>
        /// Maps the 8 bytes at bus 0xFF, device 0x13, function 0, register 0x184 (0x194 for
        /// dimm_index 4-7) and rewrites the top byte of the second word while keeping its low 24
        /// bits. Mode 0 sets that byte to 0xAC. Mode 1 sets 0x6C, then writes 0x86000000 for bank 0
        /// or 0x87000000 for bank 1 to the first word. Each hardware write is followed by a 10 ms
        /// sleep; other modes write nothing, and a failed mapping returns silently.
        /// </summary>
        private unsafe void SMBus_Select_Mode_X99(UInt32 baseAddress4PciE, ref UInt32 dimm_index, UInt32 iMode, UInt32 iBank)
        {
            UInt32 uBus = 0xFF;
            UInt32 uDevice = 0x13;
            UInt32 uFunction = 0;
            UInt32 uRegisterAddress = 0x184;
            UInt32 ulValue = 0;

            IntPtr pCfgMmio = IntPtr.Zero;
            UInt32 uMapSize = 8;

            UInt32* pPerformance_MMIO_Config_Attribute = null;
            UInt32* pPerformance_MMIO_Config_Command_Address = null;

            UInt32 uAddress = 0;

            try
            {
                // Indices 4-7 use a register 16 bytes higher. Worked example: index 5 gives 0x184
                // + 16 = 0x194.
                if(dimm_index >= 4)
                    uRegisterAddress += 16;

                // With base B and index 0, this is B | 0x0FF00000 | 0x98000 | 0x184 = B |
                // 0x0FF98184. Index 5 gives B | 0x0FF98194.
                uAddress = baseAddress4PciE |
                                (uBus << 20) |
                                (uDevice << 15) |
                                (uFunction << 12) |
                                uRegisterAddress;

                pCfgMmio = NativeYccMethodWrapper.MapMem(uAddress, uMapSize);
                // Returns with no write and no error, so the caller cannot tell this apart from
                // success.
                if (pCfgMmio == IntPtr.Zero)
                    return;

                // The first mapped word is register 0x184 (or 0x194), and the second is 4 bytes
                // later at 0x188 (or 0x198).
                pPerformance_MMIO_Config_Command_Address = (UInt32*)pCfgMmio.ToPointer();
                pPerformance_MMIO_Config_Attribute = (UInt32*)(pCfgMmio.ToInt64()+4);

                // Keeps bits 0-23 so only the top byte changes. Worked example: 0x12345678 becomes
                // 0x00345678 before the new top byte is ORed in.
                ulValue = *(pPerformance_MMIO_Config_Attribute) & 0xFFFFFF;

                if (iMode == 0)//Normal Mode
                {
                    // Continuing the example: 0x00345678 | 0xAC000000 = 0xAC345678 is written
                    // back.
                    ulValue |= 0xAC000000;
                    *(pPerformance_MMIO_Config_Attribute) = ulValue;
                    // Waits 10 ms after the write before returning.
                    System.Threading.Thread.Sleep(10);

                }
                else if (iMode == 1)
                {
                    // Mode 1 puts 0x6C in the top byte (giving 0x6C345678 in the same example) and
                    // pauses before the command write.
                    ulValue |= 0x6C000000;
                    *(pPerformance_MMIO_Config_Attribute) = ulValue;
                    System.Threading.Thread.Sleep(10);

                    // Banks other than 0 and 1 skip the command write but still sleep.
                    if (iBank == 0)
                    {
                        *(pPerformance_MMIO_Config_Command_Address) = 0x86000000;
                    }
                    else if (iBank == 1)
                    {
                        *(pPerformance_MMIO_Config_Command_Address) = 0x87000000;
                    }
                    // This second pause follows the command write.
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmaps with the same 8-byte size whether the body finished or threw.
                if (pCfgMmio != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pCfgMmio, uMapSize);
            }
        }

        /// <summary>
        /// Maps 8 bytes at register 0x180 (0x190 for dimm_index 4-7) on the same device, writes a
        /// command to the second word, sleeps 10 ms, then reads the first word. That second word is
        /// register 0x184, the same register SMBus_Select_Mode_X99 writes its bank command to.
        /// pState is the read's top 4 bits, and pValue its low byte, kept only when pState is 12.
        /// </summary>
        private unsafe void SMBus_RetrieveValues_X99(UInt32 baseAddress4PciE, ref UInt32 dimm_index, ref UInt32 base_offset, out UInt32 pValue, out UInt32 pState)
        {
            UInt32 uBus = 0xFF;
            UInt32 uDevice = 0x13;
            UInt32 uFunction = 0;
            UInt32 uRegisterAddress = 0x180;
            IntPtr pCfgMmio = IntPtr.Zero;
            UInt32 uMapSize = 8;

            UInt32* pPerformance_MMIO_Config_Attribute = null;
            UInt32* pPerformance_MMIO_Config_Command_Address = null;

            UInt32 uAddress = 0;

            // Outputs are set before anything else, so an early return or an index outside 0-7
            // leaves both at 0.
            pValue = 0;
            pState = 0;

            // Same 16-byte shift as in the mode selection, applied before the address is built.
            if (dimm_index >= 4)
                uRegisterAddress += 16;
            try
            {
                uAddress = baseAddress4PciE |
                                (uBus << 20) |
                                (uDevice << 15) |
                                (uFunction << 12) |
                                uRegisterAddress;

                pCfgMmio = NativeYccMethodWrapper.MapMem(uAddress, uMapSize);
                if (pCfgMmio == IntPtr.Zero)
                    return;

                // Only the +4 word's pointer is set here; the first word's pointer is set inside
                // the read switch.
                pPerformance_MMIO_Config_Attribute = (UInt32*)(pCfgMmio.ToInt64() + 4);


                // The command's top byte depends on dimm_index mod 4: 0x80, 0x81, 0x84 or 0x85.
                // base_offset lands in bits 16-23 while it fits in 8 bits. Worked example: index 6
                // with base_offset 0 writes 0x84000000.
                switch (dimm_index)
                {
                    case 0:
                    case 4:
                        *(pPerformance_MMIO_Config_Attribute) = 0x80000000 | (base_offset << 16);
                        break;
                    case 1:
                    case 5:
                        *(pPerformance_MMIO_Config_Attribute) = 0x81000000 | (base_offset << 16);
                        break;
                    case 2:
                    case 6:
                        *(pPerformance_MMIO_Config_Attribute) = 0x84000000 | (base_offset << 16);
                        break;
                    case 3:
                    case 7:
                        *(pPerformance_MMIO_Config_Attribute) = 0x85000000 | (base_offset << 16);
                        break;
                }
                // The read below happens only after this 10 ms pause following the command write.
                System.Threading.Thread.Sleep(10);

                // Every case reads the first word the same way; the grouping only restricts the
                // read to indices 0-7.
                switch (dimm_index)
                {
                    case 0:
                    case 4:
                        pPerformance_MMIO_Config_Command_Address = (UInt32*)pCfgMmio.ToPointer();
                        // Worked example: a read of 0xC00000A5 gives pState 0xC = 12 and pValue
                        // 0xA5. A read of 0x800000A5 gives pState 8 and pValue 0.
                        pState = (*(pPerformance_MMIO_Config_Command_Address) & 0xF0000000) >> 28;
                        if (pState == RANK_A_TWTR_OFFSET)
                        {
                            pValue = (*(pPerformance_MMIO_Config_Command_Address) & 0xFF);
                        }
                        else
                        {
                            pValue = 0;
                        }
                        break;
                    case 1:
                    case 5:
                        pPerformance_MMIO_Config_Command_Address = (UInt32*)pCfgMmio.ToPointer();
                        pState = (*(pPerformance_MMIO_Config_Command_Address) & 0xF0000000) >> 28; ;
                        if (pState == RANK_A_TWTR_OFFSET)
                        {
                            pValue = (*(pPerformance_MMIO_Config_Command_Address) & 0xFF);
                        }
                        else
                        {
                            pValue = 0;
                        }
                        break;
                    case 2:
                    case 6:
                        pPerformance_MMIO_Config_Command_Address = (UInt32*)pCfgMmio.ToPointer();
                        pState = (*(pPerformance_MMIO_Config_Command_Address) & 0xF0000000) >> 28;
                        if (pState == RANK_A_TWTR_OFFSET)
                        {
                            pValue = (*(pPerformance_MMIO_Config_Command_Address) & 0xFF);
                        }
                        else
                        {
                            pValue = 0;
                        }
                        break;
                    case 3:
                    case 7:
                        pPerformance_MMIO_Config_Command_Address = (UInt32*)pCfgMmio.ToPointer();
                        pState = (*(pPerformance_MMIO_Config_Command_Address) & 0xF0000000) >> 28;
                        if (pState == RANK_A_TWTR_OFFSET)
                        {
                            pValue = (*(pPerformance_MMIO_Config_Command_Address) & 0xFF);
                        }
                        else
                        {
                            pValue = 0;
                        }
                        break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Released in every outcome except a failed mapping, where there is nothing to
                // release.
                if (pCfgMmio != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pCfgMmio, uMapSize);
            }
        }

        #endregion 

        #region Parameters

        /// <summary>
        /// Physical address of channel C's TC_REG word, set once in the constructor. A value of 0
        /// means no PCIe base address was found, and both timing methods throw.
        /// </summary>
        public UInt32 ChannelAddressC { get; protected set; }
        /// <summary>
        /// Channel D's counterpart, built from device 0x15 function 1.
        /// </summary>
        public UInt32 ChannelAddressD { get; protected set; }

        /// <summary>
        /// True when dimm_index 0 or 1 answered the probe. It is copied into IsEditable for channel
        /// A's entries except WTR and Command_Rate.
        /// </summary>
        public Boolean ChannelAddressAExist { get; protected set; }
        /// <summary>
        /// True when dimm_index 2 or 3 answered; it governs channel B's editable entries.
        /// </summary>
        public Boolean ChannelAddressBExist { get; protected set; }
        /// <summary>
        /// True when dimm_index 4 or 5 answered; it governs channel C's editable entries.
        /// </summary>
        public Boolean ChannelAddressCExist { get; protected set; }
        /// <summary>
        /// True when dimm_index 6 or 7 answered; it governs channel D's editable entries.
        /// </summary>
        public Boolean ChannelAddressDExist { get; protected set; }
        #endregion
    }
}
