/*
 * Reads and writes DRAM timing fields held in a block of 32-bit registers that starts at the
 * physical address ChannelAddress. GetTimingTable maps that block and pulls eleven bit fields out
 * of five words. It appends one MemoryTimingConfigData per timing, each with a current value and
 * an editable range. SetTimingTable walks a list of such entries and hands each value, with its
 * word address, bit offset and mask, to WriteMRC. Field extraction (UpdateMRC) and writing
 * (WriteMRC) come from the PhysicalMemorySandyBridge base, so this class supplies only the
 * register layout, the ranges and the base address.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory.Intel;

namespace Norrano.VeldeNo.Overclock.Memory.Amd
{
    /// <summary>
    /// Derives from the Intel SandyBridge memory class so it can call its UpdateMRC and WriteMRC
    /// helpers. It overrides both table methods and sets its own ChannelAddress.
    /// </summary>
    internal class PhysicalMemoryAmdFM2 : PhysicalMemorySandyBridge
    {
        /// <summary>
        /// Register numbers are byte offsets, and subtracting TC_REG gives the distance from
        /// ChannelAddress that both methods use. TC1_REG 0x204 is byte 4 (word ptr + 1), RFC_REG
        /// 0x208 is byte 8 (ptr + 2), TC2_REG 0x20C is byte 12 (ptr + 3) and TC3_REG 0x22C is byte
        /// 0x2C (ptr + 0xB).
        /// </summary>
        private const  uint TC_REG         = 0x200;
        private const  uint TC_TCL_OFFSET  = 0x00;
        private const  uint TC_TCL_WIDTH   = 0x05;
        /// <summary>
        /// A field at bit offset 0 uses an unshifted mask. The other masks below are already
        /// shifted to their field's position, so each OFFSET/MASK pair passed on describes one bit
        /// range in place within its word.
        /// </summary>
        private const  uint TC_TCL_MASK    = 0x1F;
        private const  uint TC_TCL_D4      = 0x09;
        private const  uint TC_TRCD_OFFSET = 0x08;
        private const  uint TC_TRCD_WIDTH  = 0x05;
        /// <summary>
        /// 0x1F &lt;&lt; 8 evaluates to 0x1F00, a 5-bit field in bits 8 to 12 of the TC word. tRP
        /// below uses bits 16 to 20 (0x1F0000) and tRAS uses bits 24 to 28 (0x1F000000).
        /// </summary>
        private const  uint TC_TRCD_MASK   = 0x1F << (int)TC_TRCD_OFFSET;
        private const  uint TC_TRCD_D4     = 0x06;
        private const  uint TC_TRP_OFFSET  = 0x10;
        private const  uint TC_TRP_WIDTH   = 0x05;
        private const  uint TC_TRP_MASK    = 0x1F << (int)TC_TRP_OFFSET;
        private const  uint TC_TRP_D4      = 0x06;
        private const  uint TC_TRAS_OFFSET = 0x18;
        private const  uint TC_TRAS_WIDTH  = 0x05;
        private const  uint TC_TRAS_MASK   = 0x1F << (int)TC_TRAS_OFFSET;
        private const  uint TC_TRAS_D4     = 0x14;

        private const  uint TC1_REG        = 0x204;
        private const  uint TC1_TRC_OFFSET = 0x00;
        private const  uint TC1_TRC_WIDTH  = 0x06;
        private const  uint TC1_TRC_MASK   = 0x3F;
        private const  uint TC1_TRC_D4     = 0x29;
        private const  uint TC1_TRRD_OFFSET =0x08;
        private const  uint TC1_TRRD_WIDTH = 0x04;
        /// <summary>
        /// 0x0F &lt;&lt; 8 is 0xF00, so tRRD sits in bits 8 to 11 of the TC1 word. tFAW uses bits
        /// 16 to 21 (0x3F0000) and tRTP uses bits 24 to 27 (0xF000000).
        /// </summary>
        private const  uint TC1_TRRD_MASK  = 0x0F << (int)TC1_TRRD_OFFSET;
        private const  uint TC1_TRRD_D4    = 0x06;
        private const  uint TC1_TFAW_OFFSET= 0x10;
        private const  uint TC1_TFAW_WIDTH = 0x06;
        private const  uint TC1_TFAW_MASK  = 0x3F << (int)TC1_TFAW_OFFSET;
        private const  uint TC1_TFAW_D4    = 0x1E;
        private const  uint TC1_TRTP_OFFSET= 0x18;
        private const  uint TC1_TRTP_WIDTH = 0x04;
        private const  uint TC1_TRTP_MASK  = 0x0F << (int)TC1_TRTP_OFFSET;
        private const  uint TC1_TRTP_D4    = 0x06;

        private const  uint RFC_REG        = 0x208;

        /// <summary>
        /// The RFC word has four 3-bit field definitions. tRFC is read and written through the
        /// TRFC1 pair: offset 8 with mask 7 &lt;&lt; 8 = 0x700, which is bits 8 to 10.
        /// </summary>
        private const  uint RFC_TRFC0_OFFSET = 0;
        private const  uint RFC_TRFC0_WIDTH  = 3;
        private const  uint RFC_TRFC0_MASK   = 7;
        private const  uint RFC_TRFC0_D4     = 3;
        private const  uint RFC_TRFC1_OFFSET = 8;
        private const  uint RFC_TRFC1_WIDTH  = 3;
        private const  uint RFC_TRFC1_MASK   = 7 << 8;
        private const  uint RFC_TRFC1_D4     = 3;
        private const  uint RFC_TRFC2_OFFSET = 12;
        private const  uint RFC_TRFC2_WIDTH  = 3;
        private const  uint RFC_TRFC2_MASK   = 7 << 16;
        private const  uint RFC_TRFC2_D4     = 3;
        private const  uint RFC_TRFC3_OFFSET = 24;
        private const  uint RFC_TRFC3_WIDTH  = 3;
        private const  uint RFC_TRFC3_MASK   = 7 << 24;
        private const  uint RFC_TRFC3_D4     = 3;

        private const  uint TC2_REG        = 0x20C;
        /// <summary>
        /// TC2 carries tWL in bits 0 to 4 (mask 0x1F) and tWTR in bits 8 to 11 (mask 0xF00).
        /// </summary>
        private const  uint TC2_TWL_OFFSET = 0x00;
        private const  uint TC2_TWL_WIDTH  = 0x05;
        private const  uint TC2_TWL_MASK   = 0x1F;
        private const  uint TC2_TWL_D4     = 0x03;
        private const  uint TC2_TWTR_OFFSET= 0x08;
        private const  uint TC2_TWTR_WIDTH = 0x04;
        private const  uint TC2_TWTR_MASK  = 0x0F << (int)TC2_TWTR_OFFSET;
        private const  uint TC2_TWTR_D4    = 0x05;

        private const  uint TC3_REG        = 0x22c;
        /// <summary>
        /// TC3 carries tWR in its low five bits, mask 0x1F.
        /// </summary>
        private const  uint TC3_TWR_OFFSET = 0x00;
        private const  uint TC3_TWR_WIDTH  = 0x05;
        private const  uint TC3_TWR_MASK   = 0x1F;
        private const  uint TC3_TWR_D4     = 0x08;

        public PhysicalMemoryAmdFM2()
        {
            // Both table methods throw InvalidOperationException while ChannelAddress is zero, so
            // this assignment must happen before either is called. Retrieval maps the block from
            // here, while writes add register byte offsets to it.
            this.ChannelAddress = 0xE00C2200;
        }

        /// <summary>
        /// Appends entries to the caller's list without clearing it first. The catch only rethrows,
        /// so mapping or read failures reach the caller with their original exception.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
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
        /// Writes each entry's CurrentValue to the registers in list order. Exceptions propagate
        /// unchanged, and MemoryTimingControl.SetConfig passes them on to its own caller as well.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps 0x2FF bytes at ChannelAddress, which covers the TC3 word at byte 0x2C, and appends
        /// one ChannelMutual entry per timing. The finally block always unmaps the region once it has
        /// been mapped, whether the read succeeded or not.
        /// </summary>
        private void RetrieveTimingTable(ref List<MemoryTimingConfigData>
             pMemoryTimingConfigDatas)
        {
            uint    baseAddr = 0;
            // ptrAddr starts as IntPtr.Zero and is declared outside the try. The finally block can
            // then tell whether MapMem returned a region that must be released.
            IntPtr ptrAddr   = IntPtr.Zero;
            // The same size is handed to UnMapMem in finally, so mapping and unmapping cover the
            // same length.
            uint    size     = 0x2FF;

            try
            {
                baseAddr = ChannelAddress;

                if (baseAddr == 0)
                {
                    // A zero address is rejected before any mapping. Nothing is appended to the
                    // list in that case, and the finally block has nothing to unmap.
                    throw new InvalidOperationException();
                }

                // Always true once the zero check above has passed, since baseAddr is unsigned.
                if (baseAddr > 0)
                {
                    ptrAddr = Norrano.Win32.YCC.NativeYccMethodWrapper.MapMem(
                        baseAddr, size);

                    // A failed map leaves ptrAddr at zero. The throw therefore skips all reads,
                    // and finally skips the unmap.
                    if (ptrAddr == IntPtr.Zero)
                    {
                        throw new InvalidOperationException();
                    }

                    unsafe
                    {
                        // ptr is a uint pointer, so ptr + n addresses byte 4 * n. For example, ptr
                        // + 1 is byte 4, ptr + 3 is byte 12 and ptr + 0xb is byte 44 (0x2C). Each
                        // dereference reads the mapped word again, so fields taken from the same
                        // word come from separate reads.
                        uint* ptr = (uint*)ptrAddr.ToPointer();

                        #region tCL

                        MemoryTimingConfigData memoryTimingConfigData_0 =
                            new MemoryTimingConfigData();

                        // Every entry built here is tagged ChannelMutual, so the list gets one
                        // value per timing rather than one per channel.
                        memoryTimingConfigData_0.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_0.Register =
                            MemoryTimingParameters.tCL;
                        // Formatting the enum inserts its name, so this entry's hint begins with
                        // "tCL".
                        memoryTimingConfigData_0.Hint = string.Format(
                            "{0} displayed for this element in the user interface",
                            memoryTimingConfigData_0.Register);

                        // UpdateMRC receives the whole TC word with tCL's bit offset 0 and mask
                        // 0x1F. Its result, cast to int, becomes the value the caller sees and may
                        // later pass back to UpdateTimingTable.
                        memoryTimingConfigData_0.CurrentValue =
                           (int)UpdateMRC(*(ptr), TC_TCL_OFFSET, TC_TCL_MASK);

                        memoryTimingConfigData_0.IsEditable = true;

                        // tCL range: BaseValue 5 up to MaximumValue 0x0E (14), in steps of 1.
                        // These ranges are only metadata for the caller; UpdateTimingTable does
                        // not check against them.
                        memoryTimingConfigData_0.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x0E,
                               BaseValue = 0x5,
                               Precision = 1
                           }
                        );

                        // The entry is appended, not inserted. Calling GetTimingTable twice with
                        // the same list therefore leaves each timing in it twice.
                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_0);

                        #endregion

                        #region tRCD

                        MemoryTimingConfigData memoryTimingConfigData_1 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_1.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_1.Register =
                            MemoryTimingParameters.tRCD;
                        memoryTimingConfigData_1.Hint = string.Format(
                            "{0} displayed for this element in the user interface",
                            memoryTimingConfigData_1.Register);

                        // Reads the same TC word as tCL, but selects bits 8 to 12 through offset 8
                        // and mask 0x1F00.
                        memoryTimingConfigData_1.CurrentValue =
                            (int)UpdateMRC(
                                *(ptr), TC_TRCD_OFFSET, TC_TRCD_MASK);
                        memoryTimingConfigData_1.IsEditable = true;

                        // tRCD range runs from 2 to 0x13 (19).
                        memoryTimingConfigData_1.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x13,
                               BaseValue = 0x2,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_1);

                        #endregion

                        #region tRP

                        MemoryTimingConfigData memoryTimingConfigData_2 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_2.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_2.Register =
                            MemoryTimingParameters.tRP;
                        memoryTimingConfigData_2.Hint = string.Format(
                            "{0} displayed for this element in the user interface",
                            memoryTimingConfigData_2.Register);

                        // Reads the TC word once more, this time bits 16 to 20 (mask 0x1F0000).
                        memoryTimingConfigData_2.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr), TC_TRP_OFFSET, TC_TRP_MASK);
                        memoryTimingConfigData_2.IsEditable = true;

                        // tRP range runs from 5 to 0x13 (19).
                        memoryTimingConfigData_2.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x13,
                               BaseValue = 0x5,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_2);

                        #endregion

                        #region tRAS

                        MemoryTimingConfigData memoryTimingConfigData_3 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_3.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_3.Register =
                            MemoryTimingParameters.tRAS;
                        memoryTimingConfigData_3.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_3.Register);

                        // Reads the top TC field, bits 24 to 28 (mask 0x1F000000).
                        memoryTimingConfigData_3.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr), TC_TRAS_OFFSET, TC_TRAS_MASK);
                        memoryTimingConfigData_3.IsEditable = true;

                        // tRAS range runs from 8 to 0x28 (40).
                        memoryTimingConfigData_3.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x28,
                               BaseValue = 0x8,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_3);

                        #endregion

                        #region tRRD

                        MemoryTimingConfigData memoryTimingConfigData_4 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_4.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_4.Register =
                            MemoryTimingParameters.tRRD;
                        memoryTimingConfigData_4.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_4.Register);

                        // The pointer now moves to the TC1 word at ptr + 1, byte 4 of the mapping.
                        // tRRD is taken from bits 8 to 11 there.
                        memoryTimingConfigData_4.CurrentValue =
                           (int)UpdateMRC(
                              *(ptr + 0x1), TC1_TRRD_OFFSET, TC1_TRRD_MASK);
                        memoryTimingConfigData_4.IsEditable = true;

                        // tRRD range runs from 1 to 9.
                        memoryTimingConfigData_4.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x09,
                               BaseValue = 0x1,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_4);

                        #endregion

                        #region tFAW

                        MemoryTimingConfigData memoryTimingConfigData_5 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_5.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_5.Register =
                            MemoryTimingParameters.tFAW;
                        memoryTimingConfigData_5.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_5.Register);

                        // Takes bits 16 to 21 of TC1 with the 6-bit mask 0x3F0000.
                        memoryTimingConfigData_5.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0x1), TC1_TFAW_OFFSET, TC1_TFAW_MASK);
                        memoryTimingConfigData_5.IsEditable = true;

                        // tFAW range runs from 6 to 0x2A (42).
                        memoryTimingConfigData_5.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x2A,
                               BaseValue = 0x6,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_5);

                        #endregion

                        #region tRTP

                        MemoryTimingConfigData memoryTimingConfigData_6 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_6.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_6.Register =
                            MemoryTimingParameters.tRTP;
                        memoryTimingConfigData_6.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_6.Register);

                        // Takes bits 24 to 27 of TC1 (mask 0xF000000).
                        memoryTimingConfigData_6.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0x1), TC1_TRTP_OFFSET, TC1_TRTP_MASK);
                        memoryTimingConfigData_6.IsEditable = true;

                        // tRTP range runs from 4 to 0x0A (10).
                        memoryTimingConfigData_6.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x0A,
                               BaseValue = 0x4,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_6);

                        #endregion

                        #region tRFC

                        MemoryTimingConfigData memoryTimingConfigData_7 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_7.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_7.Register =
                            MemoryTimingParameters.tRFC;
                        memoryTimingConfigData_7.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_7.Register);

                        // Reads the RFC word at ptr + 2 (byte 8) and its 3-bit TRFC1 field at bits
                        // 8 to 10. The field can hold 0 to 7, and the offered range of 1 to 5 lies
                        // inside that.
                        memoryTimingConfigData_7.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0x2), RFC_TRFC1_OFFSET, RFC_TRFC1_MASK);
                        memoryTimingConfigData_7.IsEditable = true;

                        memoryTimingConfigData_7.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x5,
                               BaseValue = 0x1,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_7);

                        #endregion

                        #region tWL

                        MemoryTimingConfigData memoryTimingConfigData_8 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_8.Channel = MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_8.Register = MemoryTimingParameters.tWL;
                        memoryTimingConfigData_8.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_8.Register);

                        // tWL and tWTR both come from the TC2 word at ptr + 3, byte 12 of the
                        // mapping. tWL uses bits 0 to 4.
                        memoryTimingConfigData_8.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0x3), TC2_TWL_OFFSET, TC2_TWL_MASK);
                        memoryTimingConfigData_8.IsEditable = true;

                        // tWL range runs from 5 to 0x0A (10).
                        memoryTimingConfigData_8.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x0A,
                               BaseValue = 0x5,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_8);

                        #endregion

                        #region tWTR

                        MemoryTimingConfigData memoryTimingConfigData_9 =
                           new MemoryTimingConfigData();

                        memoryTimingConfigData_9.Channel = MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_9.Register =
                            MemoryTimingParameters.tWTR;
                        memoryTimingConfigData_9.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_9.Register);

                        // Takes bits 8 to 11 of TC2 with mask 0xF00.
                        memoryTimingConfigData_9.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0x3), TC2_TWTR_OFFSET, TC2_TWTR_MASK);
                        memoryTimingConfigData_9.IsEditable = true;

                        // tWTR range runs from 4 to 9.
                        memoryTimingConfigData_9.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x09,
                               BaseValue = 0x4,
                               Precision = 1
                           }
                        );

                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_9);

                        #endregion

                        #region tWR

                        MemoryTimingConfigData memoryTimingConfigData_10 =
                            new MemoryTimingConfigData();

                        memoryTimingConfigData_10.Channel =
                            MemoryChannel.ChannelMutual;

                        memoryTimingConfigData_10.Register =
                            MemoryTimingParameters.tWR;
                        memoryTimingConfigData_10.Hint = string.Format(
                           "{0} displayed for this element in the user interface",
                           memoryTimingConfigData_10.Register);

                        // ptr + 0xb is byte 0x2C, the TC3 word, which is the farthest word read
                        // from the mapping.
                        memoryTimingConfigData_10.CurrentValue =
                            (int)UpdateMRC(
                               *(ptr + 0xb), TC3_TWR_OFFSET, TC3_TWR_MASK);
                        memoryTimingConfigData_10.IsEditable = true;

                        // tWR range runs from 5 to 0x10 (16).
                        memoryTimingConfigData_10.ValueRanges.Add(
                           new MemoryTimingValueRange
                           {
                               Increment = 1,
                               MaximumValue = 0x10,
                               BaseValue = 0x5,
                               Precision = 1
                           }
                        );

                        // tWR is the eleventh and last entry. The order from tCL to tWR is fixed
                        // by the sequence of regions above.
                        pMemoryTimingConfigDatas.Add(memoryTimingConfigData_10);

                        #endregion
                    }
                }
                // Returning from inside the try still runs the finally block, so the region is
                // unmapped on success too.
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmaps only when MapMem returned a non-zero pointer, passing the same size that
                // was mapped.
                if (ptrAddr != IntPtr.Zero)
                {
                    Norrano.Win32.YCC.NativeYccMethodWrapper.UnMapMem(ptrAddr, size);
                }
            }
        }

        /// <summary>
        /// No region is mapped here. WriteMRC receives the same kind of address that MapMem takes
        /// (ChannelAddress plus the register's byte offset), together with the value, bit offset
        /// and mask. Entries are handled one at a time in list order. A word holding several
        /// fields, such as TC with tCL, tRCD, tRP and tRAS, is therefore passed to WriteMRC once
        /// per field.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData>
             pMemoryTimingConfigDatas)
        {
            uint baseAddr = 0;

            try
            {
                baseAddr = ChannelAddress;

                // Checked before the loop, so a zero address leads to no writes at all.
                if (baseAddr == 0)
                {
                    throw new InvalidOperationException();
                }

                // An exception from WriteMRC stops the loop. Entries already written stay written,
                // and later entries are not attempted.
                foreach (MemoryTimingConfigData timingConfigData
                    in pMemoryTimingConfigDatas)
                {
                   switch (timingConfigData.Register)
                    {
                        case MemoryTimingParameters.tCL:
                            // CurrentValue is cast to uint, unchecked by default, so a negative
                            // int reaches WriteMRC as a large value; for example, -1 becomes
                            // 0xFFFFFFFF. No range check happens in this method.
                            WriteMRC(baseAddr, (uint)timingConfigData.CurrentValue,
                                TC_TCL_OFFSET, TC_TCL_MASK);
                            break;
                        case MemoryTimingParameters.tRCD:
                            WriteMRC(baseAddr, (uint)timingConfigData.CurrentValue,
                                TC_TRCD_OFFSET, TC_TRCD_MASK);
                            break;
                        case MemoryTimingParameters.tRP:
                            WriteMRC(baseAddr, (uint)timingConfigData.CurrentValue,
                                TC_TRP_OFFSET, TC_TRP_MASK);
                            break;
                        case MemoryTimingParameters.tRAS:
                            WriteMRC(baseAddr, (uint)timingConfigData.CurrentValue,
                                TC_TRAS_OFFSET, TC_TRAS_MASK);
                            break;
                        case MemoryTimingParameters.tRRD:
                            // baseAddr + 0x4 is the TC1 word, the same one retrieval reads at ptr
                            // + 1.
                            WriteMRC(baseAddr + 0x4, (uint)timingConfigData.CurrentValue,
                               TC1_TRRD_OFFSET, TC1_TRRD_MASK);
                            break;
                        case MemoryTimingParameters.tFAW:
                            WriteMRC(baseAddr + 0x4, (uint)timingConfigData.CurrentValue,
                             TC1_TFAW_OFFSET, TC1_TFAW_MASK);
                            break;
                        case MemoryTimingParameters.tRTP:
                            WriteMRC(baseAddr + 0x4, (uint)timingConfigData.CurrentValue,
                            TC1_TRTP_OFFSET, TC1_TRTP_MASK);
                            break;
                        case MemoryTimingParameters.tRFC:
                            // baseAddr + 0x8 is the RFC word (ptr + 2), written through the same
                            // TRFC1 field that retrieval reads.
                            WriteMRC(baseAddr + 0x8, (uint)timingConfigData.CurrentValue,
                               RFC_TRFC1_OFFSET, RFC_TRFC1_MASK);
                            break;
                        case MemoryTimingParameters.tWL:
                             // RFC_TRFC2_OFFSET is 12 (0xC), so this addresses the TC2 word at ptr
                             // + 3, where tWL is read. The TC2 offset and mask then select bits 0
                             // to 4.
                             WriteMRC(baseAddr + RFC_TRFC2_OFFSET, (uint)timingConfigData.CurrentValue,
                                            TC2_TWL_OFFSET, TC2_TWL_MASK);
                            break;
                        case MemoryTimingParameters.tWTR:
                            // This uses the same +12 TC2 word as tWL, with bits 8 to 11 selected
                            // for tWTR.
                            WriteMRC(baseAddr + RFC_TRFC2_OFFSET, (uint)timingConfigData.CurrentValue,
                                                        TC2_TWTR_OFFSET, TC2_TWTR_MASK);
                            break;
                        case MemoryTimingParameters.tWR:
                            // 0x2C is the TC3 word, matching ptr + 0xb in retrieval.
                            WriteMRC(baseAddr + 0x2C, (uint)timingConfigData.CurrentValue,
                                        TC3_TWR_OFFSET, TC3_TWR_MASK);
                            break;
                        // CommandRate, GearDownMode and any other parameter are accepted but cause
                        // no write. Retrieval never adds entries for them on this platform.
                        case MemoryTimingParameters.CommandRate:
                            break;
                        case MemoryTimingParameters.GearDownMode:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
