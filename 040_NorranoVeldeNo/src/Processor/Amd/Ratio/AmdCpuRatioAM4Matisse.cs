/*
 * Sets the all-core clock by sending messages to the MP1 mailbox through the SMN index/data
 * registers rather than writing P-state registers. A value equal to the default read at
 * construction is sent with the all-core, per-core and disable messages. Any other value is sent
 * after the enable message, followed by the all-core message. Both SetRatio forms end in
 * UpdatePstateRatioLimit, which paces writes with 50 ms sleeps; UpdatePstateRatio sends the same
 * messages after scaling values below 100 by 100. Reads take the low byte of the base P-state MSR
 * times 25.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using FindData = Norrano.VeldeNo.Common.FindData;

using YccWrapper = Norrano.Win32.YCC.NativeYccMethodWrapper;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;



namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4Matisse : AmdCpuRatioAM4Raven
    {
        /// <summary>
        /// SMN addresses of the MP1 mailbox registers. Each one is selected by writing it to the
        /// index register before the matching data write.
        /// </summary>
        protected const uint MP1_COMMAND_ADDRESS = 0x3B10530;
        protected const uint MP1_RESPONSE_ADDRESS = 0x3B1057C;
        protected const uint MP1_ARGUMENT0 = 0x3B109C4;
        protected const uint MP1_ARGUMENT1 = 0x3B109C8;
        protected const uint MP1_ARGUMENT2 = 0x3B109CC;
        protected const uint MP1_ARGUMENT3 = 0x3B109D0;
        protected const uint MP1_ARGUMENT4 = 0x3B109D4;
        protected const uint MP1_ARGUMENT5 = 0x3B109D8;
        /// <summary>
        /// Message values written through the data register after the index register selects
        /// MP1_COMMAND_ADDRESS.
        /// </summary>
        protected const uint ENABLEOVERCLOCKING = 0x24;
        protected const uint DISABLEOVERCLOCKING = 0x25;
        protected const uint SETOVERCLOCKALLCORE = 0x26;
        protected const uint SETOVERCLOCKPERCORE = 0x27;

        public AmdCpuRatioAM4Matisse()
            : this(null) { }

        public AmdCpuRatioAM4Matisse(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            CorePerformanceBoostCount = 0; // Matisse has no CorePerformanceBoostCount
            // DefaultRatio is captured once, from the base P-state MSR when the object is built.
            // It is later compared with requested values to choose between the enable and disable
            // sequences.
            DefaultRatio = RetrieveDefaultRatio();
        }

        private uint DefaultRatio { get; set; }

        /// <summary>
        /// bRebootSystem is false on every path, including when UpdateTurboRatioLimit throws.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Sends the value straight to UpdatePstateRatioLimit; failures are swallowed and
        /// bRebootSystem stays false.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdatePstateRatioLimit(ratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Exceptions are swallowed, leaving pRatioValue and pRatioRange with whatever
        /// RetrieveTurboRatioLimitMsr had set.
        /// </summary>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }
        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool TResult = false;
            uint ratioValue = 0;

            bRebootSystem = false;
            // Nothing is sent unless the list is non-empty and every entry is a CpuCoreRatio.
            foreach (var item in pSaveTunningConfigDatas)
            {
                if (item.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    TResult = false;
                    break;
                }
                TResult = true;
            }
            if (!TResult)
            {
                return;
            }

            // Entries are not matched against current values: each one is sent in list order, and
            // every entry produces a full mailbox sequence.
            foreach (var item in pSaveTunningConfigDatas)
            {
                ratioValue = item.CurrentValue;
                UpdatePstateRatioLimit(ratioValue);
            }
        }
        /// <summary>
        /// Maps 4 bytes at each of the index and data register addresses; each step writes an SMN
        /// address to the index register and then a value to the data register. Zero returns
        /// without touching hardware, and no response is read back. With DefaultRatio 3600, a value
        /// of 4000 sends enable, argument 0 = 4000 and all-core. A value of 3600 skips enable and
        /// sends argument 0, all-core, per-core and disable.
        /// </summary>
        protected unsafe override void UpdatePstateRatioLimit(uint nFrequencyValue)
        {
            IntPtr SmbPtr = IntPtr.Zero;
            uint SmbPtrSize = 0;
            IntPtr SmbPtr1 = IntPtr.Zero;
            uint SmbPtr1Size = 0;

            if (nFrequencyValue == 0u)
            {
                return;
            }

            try
            {
                // current PState 
                SmbPtrSize = 0x4;
                SmbPtr = YccWrapper.MapMem((uint)this.NB_SMNIndex0Address, SmbPtrSize);
                if (SmbPtr == IntPtr.Zero)
                {
                    return;
                }
                SmbPtr1Size = 0x4;
                // If this mapping fails, the return still runs finally, which releases the index
                // mapping made above.
                SmbPtr1 = YccWrapper.MapMem((uint)this.NB_SMNData0Address, SmbPtr1Size);
                if (SmbPtr1 == IntPtr.Zero)
                {
                    return;
                }
                // 1. reset to 0
                {
                    uint* pSmb = (uint*)SmbPtr.ToPointer();
                    uint* pSmb1 = (uint*)SmbPtr1.ToPointer();

                    *pSmb = 0x0;
                    *pSmb1 = 0x0;


                    // step.2 - 1
                    if (nFrequencyValue != DefaultRatio)
                    {
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = ENABLEOVERCLOCKING;
                    }
                    // The 50 ms waits put time between mailbox writes; UpdatePstateRatio sends the
                    // same sequence, waiting only after the enable and per-core steps.
                    Thread.Sleep(50);
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    // step.2
                    *pSmb = MP1_ARGUMENT0;
                    *pSmb1 = nFrequencyValue;
                    Thread.Sleep(50);
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    *pSmb = MP1_COMMAND_ADDRESS;
                    *pSmb1 = SETOVERCLOCKALLCORE;
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    // step.3
                    if (nFrequencyValue == DefaultRatio)
                    {
                        Thread.Sleep(50);
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = SETOVERCLOCKPERCORE;
                        *pSmb = 0x0;
                        *pSmb1 = 0x0;

                        Thread.Sleep(50);
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = DISABLEOVERCLOCKING;
                    }

                }
            }
            catch (Exception)
            {
                // An exception ends the sequence wherever it stopped; nothing is rethrown and no
                // earlier write is undone.
                return;
            }
            finally
            {
                if (SmbPtr != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr, SmbPtrSize);
                }
                if (SmbPtr1 != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr1, SmbPtr1Size);
                }
            }
        }

        /// <summary>
        /// Accepts either a scaled value or a plain ratio: below 100 it is multiplied by 100, so 36
        /// becomes 3600, while 4000 is sent as is after rounding. The converted value, not
        /// nRatioValue, is compared with DefaultRatio, so 36 matches a default of 3600. A negative
        /// value makes Convert.ToUInt32 throw OverflowException before the try block, so that
        /// exception reaches the caller. A result of 0 returns with no writes.
        /// </summary>
        protected unsafe override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            IntPtr SmbPtr = IntPtr.Zero;
            uint SmbPtrSize = 0;
            IntPtr SmbPtr1 = IntPtr.Zero;
            uint SmbPtr1Size = 0;

            uint nsendvalue = 0;
            if (nRatioValue < 100)
            {
                nsendvalue = Convert.ToUInt32(nRatioValue * 100);
            }
            else
            {
                nsendvalue = Convert.ToUInt32(nRatioValue);
            }
            if (nsendvalue == 0u)
            {
                return;
            }

            try
            {
                // current PState 
                SmbPtrSize = 0x4;
                SmbPtr = YccWrapper.MapMem((uint)this.NB_SMNIndex0Address, SmbPtrSize);
                if (SmbPtr == IntPtr.Zero)
                {
                    return;
                }
                SmbPtr1Size = 0x4;
                SmbPtr1 = YccWrapper.MapMem((uint)this.NB_SMNData0Address, SmbPtr1Size);
                if (SmbPtr1 == IntPtr.Zero)
                {
                    return;
                }
                // 1. reset to 0
                {
                    uint* pSmb = (uint*)SmbPtr.ToPointer();
                    uint* pSmb1 = (uint*)SmbPtr1.ToPointer();

                    *pSmb = 0x0;
                    *pSmb1 = 0x0;


                    // step.2 - 1
                    if (nsendvalue != DefaultRatio)
                    {
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = ENABLEOVERCLOCKING;
                    }
                    Thread.Sleep(50);
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    // step.2
                    *pSmb = MP1_ARGUMENT0;
                    *pSmb1 = nsendvalue;
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    *pSmb = MP1_COMMAND_ADDRESS;
                    *pSmb1 = SETOVERCLOCKALLCORE;
                    *pSmb = 0x0;
                    *pSmb1 = 0x0;

                    // step.3
                    if (nsendvalue == DefaultRatio)
                    {
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = SETOVERCLOCKPERCORE;
                        *pSmb = 0x0;
                        *pSmb1 = 0x0;

                        Thread.Sleep(50);
                        *pSmb = MP1_COMMAND_ADDRESS;
                        *pSmb1 = DISABLEOVERCLOCKING;
                    }
                    
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (SmbPtr != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr, SmbPtrSize);
                }
                if (SmbPtr1 != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr1, SmbPtr1Size);
                }
            }
        }


        /// <summary>
        /// Every valid index reads the same base MSR, so the result is its current low byte times
        /// 25 whatever nRatioIndex is. With no P-states it returns 0 without reading.
        /// </summary>
        protected override void RetrievePstateRatio(int nRatioIndex, out float pRatioValue)
        {
            uint msrAddress = 0;

            pRatioValue = 0;
            if (PstateCount == 0)
            {
                return;
            }
            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS;
            RetrieveRatio(msrAddress, out pRatioValue);
        }

        /// <summary>
        /// Keeps only the low byte and scales it by 25; for example, 0x90 (144) gives 3600.
        /// </summary>
        protected uint RetrieveDefaultRatio()
        {
            ulong MsrValue = 0;

            YccWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out MsrValue);
            return (((uint)MsrValue & 255u) * 25u);
        }
    }
}
