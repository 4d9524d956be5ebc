using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Gives the memory timing table for a controller whose registers sit in a memory-mapped
    /// window. Channel 0's registers start at ChannelAddress. Channel 1's registers sit at the same
    /// layout 0x400 bytes higher. Each timing is one bit field inside a 32-bit register, read or
    /// written through a temporary mapping of physical memory.
    /// </summary>
    class PhysicalMemorySandyBridge : PhysicalMemory
    {
        #region Private const members

        /// <summary>
        /// Register offsets are relative to the base read from configuration space. TC_RAP (0x4004)
        /// is TC_DBP + 4, which is why RAP fields are reached at ChannelAddress + 0x4. Every MASK
        /// equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET. For tRAS that is 0xFF &lt;&lt; 16 =
        /// 0xFF0000. The _D4 constants are not used by any method here.
        /// </summary>
        private const uint TC_DBP = 0x4000;
        private const uint DBP_TRCD_OFFSET = 0;
        private const uint DBP_TRCD_WIDTH = 4;
        private const uint DBP_TRCD_MASK = 0xF;
        private const uint DBP_TRCD_D4 = 0x6;
        private const uint DBP_TRP_OFFSET = 4;
        private const uint DBP_TRP_WIDTH = 4;
        private const uint DBP_TRP_MASK = 0xF0;
        private const uint DBP_TRP_D4 = 0x60;
        private const uint DBP_TCL_OFFSET = 8;
        private const uint DBP_TCL_WIDTH = 4;
        private const uint DBP_TCL_MASK = 0xF00;
        private const uint DBP_TCL_D4 = 0x600;
        private const uint DBP_TWCL_OFFSET = 12;
        private const uint DBP_TWCL_WIDTH = 4;
        private const uint DBP_TWCL_MASK = 0xF000;
        private const uint DBP_TWCL_D4 = 0x6000;
        private const uint DBP_TRAS_OFFSET = 16;
        private const uint DBP_TRAS_WIDTH = 8;
        private const uint DBP_TRAS_MASK = 0xFF0000;
        private const uint DBP_TRAS_D4 = 0x140000;
        private const uint TC_RAP = 0x4004;
        private const uint RAP_TRRD_OFFSET = 0;
        private const uint RAP_TRRD_WIDTH = 4;
        private const uint RAP_TRRD_MASK = 0xF;
        private const uint RAP_TRRD_D4 = 0x4;
        private const uint RAP_TRTP_OFFSET = 4;
        private const uint RAP_TRTP_WIDTH = 4;
        private const uint RAP_TRTP_MASK = 0xF0;
        private const uint RAP_TRTP_D4 = 0x40;
        private const uint RAP_TCKE_OFFSET = 8;
        private const uint RAP_TCKE_WIDTH = 4;
        private const uint RAP_TCKE_MASK = 0xF00;
        private const uint RAP_TCKE_D4 = 0x300;
        private const uint RAP_TWTR_OFFSET = 12;
        private const uint RAP_TWTR_WIDTH = 4;
        private const uint RAP_TWTR_MASK = 0xF000;
        private const uint RAP_TWTR_D4 = 0x4000;
        private const uint RAP_TFAW_OFFSET = 16;
        private const uint RAP_TFAW_WIDTH = 8;
        private const uint RAP_TFAW_MASK = 0xFF0000;
        private const uint RAP_TFAW_D4 = 0x100000;
        /// <summary>
        /// tWR is the only 5-bit field: 0x1F &lt;&lt; 24 = 0x1F000000.
        /// </summary>
        private const uint RAP_TWR_OFFSET = 24;
        private const uint RAP_TWR_WIDTH = 5;
        private const uint RAP_TWR_MASK = 0x1F000000;
        private const uint RAP_TWR_D4 = 0x6000000;
        /// <summary>
        /// The command field is 2 bits wide at the top of the register. This is why its editable
        /// range ends at 3.
        /// </summary>
        private const uint RAP_CMD_OFFSET = 30;
        private const uint RAP_CMD_WIDTH = 2;
        private const uint RAP_CMD_MASK = 0xC0000000;
        private const uint RAP_CMD_D4 = 0x80000000;
        /// <summary>
        /// tRFC is a 9-bit field at bits 16..24 of the register at dword 0xa6 (byte 0x298) past the
        /// channel base. 0x1FF &lt;&lt; 16 = 0x1FF0000.
        /// </summary>
        private const uint RFTP_TRFC_OFFSET = 16;
        private const uint RFTP_TRFC_WIDTH = 9;
        private const uint RFTP_TRFC_MASK = 0x1FF0000;
        private const uint RFTP_TRFC_D4 = 0xB40000;

        #endregion

        #region Constructor
        /// <summary>
        /// The constructor never throws. Any failure to find the base leaves ChannelAddress at 0.
        /// The read and write paths check for 0 and throw InvalidOperationException, so a zero
        /// address means the table is unavailable.
        /// </summary>
        public PhysicalMemorySandyBridge()
        {
            uint outValue = 0;

            // set defalue: 0
            this.ChannelAddress = 0;
            try
            {
                // retrieve channel address
                this.RetrieveChannelAddress(out outValue);

                // set value
                this.ChannelAddress = outValue;

            }
            catch
            {
                // Reset here as well because the out value may be unset when the call throws part
                // way.
                this.ChannelAddress = 0;
            }
        }
        #endregion

        #region Public property members

        public uint ChannelAddressA { get; protected set; }

        public uint ChannelAddressB { get; protected set; }

        #endregion

        #region Public method members

        /// <summary>
        /// Appends entries to the caller's list and does not clear it. Calling twice gives
        /// duplicate entries.
        /// </summary>
        public override void GetTimingTable(ref System.Collections.Generic.List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            this.RetrieveTimingTableEx(ref pMemoryTimingConfigDatas);

        }

        /// <summary>
        /// Writes every entry to its own channel, or to both for a mutual entry. See
        /// UpdateTimingTableEx for the order in which entries win.
        /// </summary>
        public override void SetTimingTable(ref System.Collections.Generic.List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            this.UpdateTimingTableEx(ref pMemoryTimingConfigDatas);
        }

        #endregion

        #region Protected method members

        /// <summary>
        /// Returns how many steps of 1 lie between minimumValue and currentValue. Example: min 4,
        /// max 15, current 11 gives 7. When currentValue is outside [minimumValue, maximumValue),
        /// the loop runs to the end and returns maximumValue - minimumValue. With min 4, max 15 and
        /// current 2, that is 11. When the bounds are equal, it returns 0 without looking at
        /// currentValue.
        /// </summary>
        protected int RetrieveIndexFromRange(uint currentValue, uint maximumValue, uint minimumValue)
        {
            int iIndex = 0;
            uint iMinimumValue = 0;

            // Needed because the loop would also return 0 here, but this keeps the intent explicit
            // for single-value ranges.
            if (maximumValue == minimumValue)
            {
                return iIndex;
            }

            iMinimumValue = minimumValue;
            iIndex = 0;
            while (iMinimumValue < maximumValue)
            {
                if (iMinimumValue == currentValue)
                {
                    break;
                }
                iMinimumValue++;
                iIndex++;
            }

            return iIndex;
        }

        /// <summary>
        /// Pulls one field out of a raw register value: mask first, then shift down. Example: reg
        /// 0x00000B00 with the tCL offset 8 and mask 0xF00 gives 0xB00 &gt;&gt; 8 = 11. Masking
        /// before shifting keeps neighbouring fields out of the result.
        /// </summary>
        protected uint UpdateMRC(uint reg, uint offset, uint mask)
        {
            int shiftCount = 0;
            uint p = reg & mask;
            shiftCount = (int)offset;
            return p >> shiftCount;
        }

        /// <summary>
        /// Read-modify-write of one field in the 32-bit register at the physical address
        /// channelAddress. Only bits inside mask are cleared. The shifted value is ORed in without
        /// being masked again, so the caller must keep reg within the field width. Example: tCL 11
        /// at offset 8 sets 0xB00. A value of 16 at offset 8 would reach bit 12, which is the tWCL
        /// field.
        /// </summary>
        protected unsafe void WriteMRC(uint channelAddress, uint reg, uint offset, uint mask)
        {

            uint* pBAddress = null;
            uint iData = 0;
            uint iTemp = 0;
            int shiftCount = 0;
            IntPtr iMapAddress = IntPtr.Zero;
            uint iDataLength = 0;

            try
            {
                // Only the first 4 bytes are touched. The mapping is 8 bytes long.
                iDataLength = 8;

                iMapAddress = NativeYccMethodWrapper.MapMem(channelAddress, iDataLength);

                // A zero handle means the mapping failed. Dereferencing it would fault, so fail
                // before any read or write.
                if (iMapAddress == IntPtr.Zero)
                {
                    throw new InvalidOperationException();
                }

                // Turn off these bits
                pBAddress = (uint*)iMapAddress.ToPointer();
                // The register is read fresh from hardware on each call. Two fields of the same
                // register written one after another therefore both survive.
                iData = (*pBAddress) & ~mask;
                // Form the new values to write into these bits.
                shiftCount = (int)offset;

                iTemp = reg << shiftCount;
                // Combined both parts and put it back.
                iData = iData | iTemp;
                *pBAddress = iData;
            }
            catch
            {
                throw;
            }
            finally
            {

                // Unmapping in finally releases the window even when the write path throws. A
                // failed mapping is never passed to UnMapMem.
                if (iMapAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(iMapAddress, iDataLength);
                }

            }

        }

        /// <summary>
        /// Maps both channel windows and appends 22 entries: 11 for the window at ChannelAddress,
        /// then 11 for the window at ChannelAddress + 0x400, in the same register order. The first
        /// window's entries are tagged ChannelA and the second's ChannelB. Callers that match entries
        /// by Register alone see each timing twice.
        /// </summary>
        private unsafe void RetrieveTimingTableEx(ref System.Collections.Generic.List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint a = 0;                        
            
            IntPtr pZeroMapAddress = IntPtr.Zero;
            IntPtr pOneMapAddress = IntPtr.Zero;
            // 0x2FF bytes cover the highest register read, dword 0xa6. That register sits at bytes
            // 0x298..0x29B, well inside the window.
            uint iDataLength = 0x2FF;

            a = this.ChannelAddress;
            // 0 is the constructor's marker for "base not found". Mapping physical address 0 is
            // never attempted.
            if (a == 0)
            {
                throw new InvalidOperationException();
            }
            try
            {

                // Always true once the zero check above has passed.
                if (a > 0)
                {
                    pZeroMapAddress = NativeYccMethodWrapper.MapMem(a, iDataLength);

                    if (pZeroMapAddress == IntPtr.Zero)
                    {
                        throw new InvalidOperationException();
                    }

                    // Channel 1 is the same register block 0x400 bytes above channel 0.
                    pOneMapAddress = NativeYccMethodWrapper.MapMem(a + 0x400, iDataLength);

                    // If this second mapping fails, finally still unmaps the first.
                    if (pOneMapAddress == IntPtr.Zero)
                    {
                        throw new InvalidOperationException();
                    }

                    // Pointer arithmetic below is in uint units. pZeroAddress + 0x1 is byte offset
                    // 4 (TC_RAP), and + 0xa6 is byte offset 0x298.
                    uint* pZeroAddress = (uint*)pZeroMapAddress.ToPointer();
                    uint* pOneAddress = (uint*)pOneMapAddress.ToPointer();

                    MemoryTimingConfigData currentData;

                    // statics: CASLatency [4..11]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.CASLatency;
                    // The hint only embeds the enum name of the register.
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pZeroAddress, DBP_TCL_OFFSET, DBP_TCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRCD [5..12]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.RASToCASDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pZeroAddress, DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRP [5..12]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.RowPrecharge;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pZeroAddress, DBP_TRP_OFFSET, DBP_TRP_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRAS [10..40]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.RowActiveDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pZeroAddress, DBP_TRAS_OFFSET, DBP_TRAS_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 63,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                     // statics: tWCL [5..12]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.WriteCASLatency;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pZeroAddress, DBP_TWCL_OFFSET, DBP_TWCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    //RAS-CAS Delay (tRCDRD) [8..15]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.tRCDRD;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0x1), DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 3,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: RefreshInterval [0..64]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.RefreshInterval;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = 10;
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    //RAS-CAS Delay (tRCDWR) [11..18]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.tRCDWR;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0x1), DBP_TWCL_OFFSET, DBP_TWCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tWTR [5..12]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.WriteToReadDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0x1), RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 3,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tFAW [23..96]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.FourActivateWindowDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0x1), RAP_TFAW_OFFSET, RAP_TFAW_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 63,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: CMDRate [4]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.CommandRate;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0x1), RAP_CMD_OFFSET, RAP_CMD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = 1,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRFC
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelA;
                    currentData.Register = MemoryTimingParameters.RowRefreshCycleTime;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pZeroAddress + 0xa6), RFTP_TRFC_OFFSET, RFTP_TRFC_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 511,
                        BaseValue = 50,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: CASLatency [4..11]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.CASLatency;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pOneAddress, DBP_TCL_OFFSET, DBP_TCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRCD [5..12]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.RASToCASDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pOneAddress, DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRP [5..12]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.RowPrecharge;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pOneAddress, DBP_TRP_OFFSET, DBP_TRP_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRAS [10..40]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.RowActiveDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pOneAddress, DBP_TRAS_OFFSET, DBP_TRAS_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 63,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);


                    // statics: tWCL [5..12]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.WriteCASLatency;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*pOneAddress, DBP_TWCL_OFFSET, DBP_TWCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    //RAS-CAS Delay (tRCDRD) [8..15]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.tRCDRD;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0x1), DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 3,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: RefreshInterval [0..64]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.RefreshInterval;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = 10;
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 5,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    //RAS-CAS Delay (tRCDWR) [11..18]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.tRCDWR;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0x1), DBP_TWCL_OFFSET, DBP_TWCL_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tWTR [5..12]     
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.WriteToReadDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0x1), RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = 3,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tFAW [23..96]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.FourActivateWindowDelay;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0x1), RAP_TFAW_OFFSET, RAP_TFAW_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 63,
                        BaseValue = 4,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: CMDRate [4]
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.CommandRate;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0x1), RAP_CMD_OFFSET, RAP_CMD_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = 1,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                    // statics: tRFC
                    currentData = new MemoryTimingConfigData();
                    currentData.Channel = MemoryChannel.ChannelB;
                    currentData.Register = MemoryTimingParameters.RowRefreshCycleTime;
                    currentData.Hint = string.Format("{0} displayed for this element in the user interface", currentData.Register);

                    // Populate the current value and map the index
                    currentData.CurrentValue = (int)UpdateMRC(*(pOneAddress + 0xa6), RFTP_TRFC_OFFSET, RFTP_TRFC_MASK);
                    // this element is editable [0|1]
                    currentData.IsEditable = true;
                    // available value ranges.
                    currentData.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 511,
                        BaseValue = 50,
                        Precision = 1
                    });

                    // append new data into the collection.
                    pMemoryTimingConfigDatas.Add(currentData);

                }

            }
            catch
            {
                throw;
            }
            finally
            {

                // Each window is released only if it was mapped. This makes the cleanup correct
                // after a failure at either mapping.
                if (pZeroMapAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pZeroMapAddress, iDataLength);
                }

                if (pOneMapAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pOneMapAddress, iDataLength);
                }

            }

        }

        /// <summary>
        /// Applies each entry to its channel: a ChannelA entry at a, a ChannelB entry at b = a +
        /// 0x400, and a mutual entry at both. Entries are processed in list order, so of two entries
        /// for the same Register and channel the later one decides. Writes are not batched. An
        /// exception part way through leaves the earlier fields already changed in hardware.
        /// </summary>
        protected void UpdateTimingTableEx(ref System.Collections.Generic.List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {

            uint a = 0;
            uint b = 0;

            a = this.ChannelAddress;
            // Same zero guard as the read path. Without it, writes would go to low physical
            // addresses.
            if (a == 0)
            {
                throw new InvalidOperationException();
            }
            // Channel 1 base, matching the + 0x400 mapping used when reading.
            b = a + 0x400;

            try
            {
                // Registers not listed in the switch are silently skipped.
                foreach (MemoryTimingConfigData item in pMemoryTimingConfigDatas)
                {
                    // For one channel's entry a and b both point at that channel, so the Channel 0
                    // and Channel 1 writes below land on it alone.
                    a = (item.Channel == MemoryChannel.ChannelB) ? this.ChannelAddress + 0x400 : this.ChannelAddress;
                    b = (item.Channel == MemoryChannel.ChannelA) ? this.ChannelAddress : this.ChannelAddress + 0x400;
                    switch (item.Register)
                    {
                        // CurrentValue is cast to uint without range checks. A negative value
                        // becomes a large uint and, once shifted, spills into neighbouring fields,
                        // because WriteMRC does not mask the shifted value.
                        case MemoryTimingParameters.CASLatency:
                            // write MRC timing settings : TC_DBP + 8, Channel 0
                            this.WriteMRC(a, (uint)item.CurrentValue, DBP_TCL_OFFSET, DBP_TCL_MASK);
                            // write MRC timing settings : TC_DBP + 8, Channel 1
                            this.WriteMRC(b, (uint)item.CurrentValue, DBP_TCL_OFFSET, DBP_TCL_MASK);
                            break;
                        case MemoryTimingParameters.RASToCASDelay:
                            // write MRC timing settings : TC_DBP + 0, Channel 0
                            this.WriteMRC(a, (uint)item.CurrentValue, DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                            // write MRC timing settings : TC_DBP + 0, Channel 1
                            this.WriteMRC(b, (uint)item.CurrentValue, DBP_TRCD_OFFSET, DBP_TRCD_MASK);
                            break;
                        case MemoryTimingParameters.RowPrecharge:
                            // write MRC timing settings : TC_DBP + 4, Channel 0
                            this.WriteMRC(a, (uint)item.CurrentValue, DBP_TRP_OFFSET, DBP_TRP_MASK);
                            // write MRC timing settings : TC_DBP + 4, Channel 1
                            this.WriteMRC(b, (uint)item.CurrentValue, DBP_TRP_OFFSET, DBP_TRP_MASK);
                            break;
                        case MemoryTimingParameters.RowActiveDelay:
                            // write MRC timing settings : TC_DBP + 16, Channel 0
                            this.WriteMRC(a, (uint)item.CurrentValue, DBP_TRAS_OFFSET, DBP_TRAS_MASK);
                            // write MRC timing settings : TC_DBP + 16, Channel 1
                            this.WriteMRC(b, (uint)item.CurrentValue, DBP_TRAS_OFFSET, DBP_TRAS_MASK);
                            break;
                        // The literal 12 equals DBP_TWCL_OFFSET.
                        case MemoryTimingParameters.WriteCASLatency:
                            // write MRC timing settings : TC_DBP + 12, Channel 0
                            this.WriteMRC(a, (uint)item.CurrentValue, 12, DBP_TWCL_MASK);
                            // write MRC timing settings : TC_DBP + 12, Channel 1
                            this.WriteMRC(b, (uint)item.CurrentValue, 12, DBP_TWCL_MASK);
                            break;
                        // a + 0x4 is TC_RAP. tFAW occupies bits 16..23 of it, the same field the
                        // read path uses.
                        case MemoryTimingParameters.FourActivateWindowDelay:
                            // write MRC timing settings : TC_RAP + 16, Channel 0
                            this.WriteMRC(a + 0x4, (uint)item.CurrentValue, RAP_TFAW_OFFSET, RAP_TFAW_MASK);
                            // write MRC timing settings : TC_RAP + 16, Channel 1
                            this.WriteMRC(b + 0x4, (uint)item.CurrentValue, RAP_TFAW_OFFSET, RAP_TFAW_MASK);
                            break;
                        // The refresh interval is displayed but never written, which matches its
                        // fixed read value.
                        case MemoryTimingParameters.RefreshInterval:
                            Console.WriteLine(MemoryTimingParameters.RefreshInterval.ToString() + " skip WriteMRC() function.");
                            break;
                        // Writes bits 0..3 of the RAP register. This is the field the read path
                        // reports for tRCDRD.
                        case MemoryTimingParameters.tRCDRD:
                            // write MRC timing settings : TC_RAP + 0, Channel 0
                            this.WriteMRC(a + 0x4, (uint)item.CurrentValue, RAP_TRRD_OFFSET, RAP_TRRD_MASK);
                            // write MRC timing settings : TC_RAP + 0, Channel 1
                            this.WriteMRC(b + 0x4, (uint)item.CurrentValue, RAP_TRRD_OFFSET, RAP_TRRD_MASK);
                            break;
                        // Writes bits 12..15 of the RAP register, the field the read path reports
                        // for tRCDWR.
                        case MemoryTimingParameters.tRCDWR:
                            // write MRC timing settings : TC_RAP + 12, Channel 0
                            this.WriteMRC(a + 0x4, (uint)item.CurrentValue, RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                            // write MRC timing settings : TC_RAP + 12, Channel 1
                            this.WriteMRC(b + 0x4, (uint)item.CurrentValue, RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                            break;
                        case MemoryTimingParameters.WriteToReadDelay:
                            // write MRC timing settings : TC_RAP + 4, Channel 0
                            this.WriteMRC(a + 0x4, (uint)item.CurrentValue, RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                            // write MRC timing settings : TC_RAP + 4, Channel 1
                            this.WriteMRC(b + 0x4, (uint)item.CurrentValue, RAP_TWTR_OFFSET, RAP_TWTR_MASK);
                            break;
                        // The value must stay within 0..3. Larger values would shift past bit 31
                        // and be lost or corrupt other bits.
                        case MemoryTimingParameters.CommandRate:
                            // write MRC timing settings : TC_RAP + 30, Channel 0
                            this.WriteMRC(a + 0x4, (uint)item.CurrentValue, RAP_CMD_OFFSET, RAP_CMD_MASK);
                            // write MRC timing settings : TC_RAP + 30, Channel 1
                            this.WriteMRC(b + 0x4, (uint)item.CurrentValue, RAP_CMD_OFFSET, RAP_CMD_MASK);
                            break;
                        // 0x298 = 0xa6 * 4, the byte form of the dword index used when reading.
                        // The 9-bit field means values above 511 overflow into bit 25.
                        case MemoryTimingParameters.RowRefreshCycleTime:
                            // write MRC timing settings : 0x298 = (0xa6)*4, Channel 0
                            this.WriteMRC(a + 0x298, (uint)item.CurrentValue, RFTP_TRFC_OFFSET, RFTP_TRFC_MASK);
                            // write MRC timing settings : 0x298 = (0xa6)*4, Channel 1
                            this.WriteMRC(b + 0x298, (uint)item.CurrentValue, RFTP_TRFC_OFFSET, RFTP_TRFC_MASK);
                            break;
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the base of the controller's register window through PCI configuration mechanism
        /// 1. It writes the config address to port 0xCF8 and reads the data at 0xCFC. 0x80000048
        /// sets the enable bit and selects bus 0, device 0, function 0, offset 0x48. On any
        /// failure, or when the register reads as zero, the result is 0.
        /// </summary>
        protected void RetrieveChannelAddress(out uint channelAddress)
        {
            uint outValue = 0;

            channelAddress = 0;

            try
            {

                // MCHBAR
                NativeYccMethodWrapper.gb_outpd(0xCF8, 0x80000048);
                // The low 16 bits are cleared because they are not part of the base address.
                // Example: a read of 0xFED10001 gives a base of 0xFED10000.
                outValue = NativeYccMethodWrapper.gb_inpd(0xCFC) & 0xFFFF0000;
                if (outValue == 0)
                {
                    // A zero base means the window is not enabled or not present. Returning 0 lets
                    // callers treat it as unavailable.
                    return;
                }

                // Adding TC_DBP (0x4000) makes the stored address point straight at channel 0's
                // first timing register. All other offsets in this class are relative to that.
                channelAddress = outValue + 0x4000;

            }
            catch
            {
                // A failure of the port I/O wrapper also ends with 0 rather than an exception,
                // matching the constructor's contract.
                channelAddress = 0;
            }
        }

        #endregion

    }
}
