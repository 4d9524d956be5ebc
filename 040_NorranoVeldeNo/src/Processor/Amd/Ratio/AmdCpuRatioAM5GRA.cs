/*
 * Sets and reads the all-core core ratio by writing command sequences through a pair of
 * memory-mapped PCI configuration windows, and reads ratios from the current P-state MSR. The
 * constructor stores the two window addresses and fixes IsOcSupported from the processor
 * signature. Both SetRatio overloads end in UpdatePstateRatioLimit, which maps the windows, writes
 * the enable, argument and all-core commands, and unmaps the windows in finally; UpdatePstateRatio
 * sends the same sequence from a float value. DefaultRatio is read lazily from the MSR and decides
 * whether overclocking is enabled before the all-core command or disabled after it. When
 * IsOcSupported is false, GetRatio marks every returned list entry as not editable.
 */
using Norrano.Win32;
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Win32.YCC;
using Norrano.Processor;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    /// <summary>
    /// Every public method wraps its work in try/catch, so callers never see an exception; a failed
    /// read or write simply leaves values or hardware as they were.
    /// </summary>
    class AmdCpuRatioAM5GRA
        : AmdCpuRatioAM4
    {
        #region Constructors
        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5GRA()
            : this(null)
        {
        }


        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5GRA(EasySetupTableManagement oEasySetupTableManager)
            : this(oEasySetupTableManager, 0)
        {
        }


        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5GRA(EasySetupTableManagement oEasySetupTableManager, uint processorSignature)
            : base(oEasySetupTableManager)
        {
 
            PciDeviceAddressParser pciAddrParser = null;
            ProcessorVendors processorVendor = ProcessorVendors.AMD;
            uint processorSign = 0;

            processorSign = processorSignature;
            // The no-argument and one-argument constructors pass 0, so in that case the signature
            // is detected here and CheckOcSupported uses the detected value instead.
            if (processorSign == 0)
            {
                ProcessorInterpretor.GetManuature(out processorVendor, out processorSign);
            }


            CorePerformanceBoostCount = 0;
            // A DefaultRatio of 0 means the default has not been read yet; the update methods fill
            // it from the MSR on first use.
            DefaultRatio = 0;
            // Computed once here from the signature, then read by GetRatio(list) on every call.
            IsOcSupported = CheckOcSupported(processorSign);

            // Initialize some data.
            pciAddrParser = new PciDeviceAddressParser();
            // The two addresses are used as a pair: each update maps both as 4-byte windows, then
            // writes a register selector into the first and a value into the second.
            NB_SMNIndex0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xB8);
            NB_SMNData0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xBC);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Kept in the same units as the values passed to UpdatePstateRatioLimit so the two can be
        /// compared. It stays 0 until first read, and it is re-read on every update while the MSR
        /// keeps yielding 0.
        /// </summary>
        private uint DefaultRatio
        {
            get;
            set;
        }

        /// <summary>
        /// False when the signature is 0 or when its bits 4–7 hold 8 or more; see CheckOcSupported.
        /// </summary>
        private bool IsOcSupported
        {
            get;
            set;
        }


        /// <summary>
        /// Selector values written into the index window: MP1_ARGUMENT0 carries the ratio, and
        /// MP1_COMMAND_ADDRESS takes the command codes below.
        /// </summary>
        protected const uint MP1_COMMAND_ADDRESS = 61932848;
        protected const uint MP1_RESPONSE_ADDRESS = 61932924;
        protected const uint MP1_ARGUMENT0 = 61934020;
        protected const uint MP1_ARGUMENT1 = 61934024;
        protected const uint MP1_ARGUMENT2 = 61934028;
        protected const uint MP1_ARGUMENT3 = 61934032;
        protected const uint MP1_ARGUMENT4 = 61934036;
        protected const uint MP1_ARGUMENT5 = 61934040;

        /// <summary>
        /// Command codes written to the data window after MP1_COMMAND_ADDRESS has been selected.
        /// </summary>
        protected const uint ENABLEOVERCLOCKING = 0x24;
        protected const uint DISABLEOVERCLOCKING = 0x25;
        protected const uint SETOVERCLOCKALLCORE = 0x26;
        protected const uint SETOVERCLOCKPERCORE = 0x27;


        #endregion

        #region Methods
        //--------------------------------------------------------------------------------
        // SetRatio
        //
        //--------------------------------------------------------------------------------
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            // bRebootSystem ends false on every path, because UpdateTurboRatioLimit never sets it
            // true and the catch resets it.
            bRebootSystem = false;

            try
            {
                this.UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Sends ratioValue as one all-core setting through UpdatePstateRatioLimit. A value of 0
        /// changes nothing, and bRebootSystem is always false.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                this.UpdatePstateRatioLimit(ratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        //--------------------------------------------------------------------------------
        // GetRatio
        //
        //--------------------------------------------------------------------------------
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {

                // The base method fills the list first. If it throws, the list stays as far as the
                // base method got, and the editability step below is skipped.
                this.RetrieveTurboRatioLimit(ref pTunningConfigDatas);

                // Without overclocking support, every entry is still returned but cannot be
                // edited.
                if (!IsOcSupported)
                {
                    if (pTunningConfigDatas.Count > 0)
                    {
                        foreach (var item in pTunningConfigDatas)
                        {
                            item.IsEditable = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                // Reads through the inherited MSR path. On an exception, pRatioValue and
                // pRatioRange keep whatever they held at that point.
                this.RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }
        //--------------------------------------------------------------------------------
        // UpdateTurboRatioLimit
        //
        //--------------------------------------------------------------------------------
        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bSet = false;
            uint newValue = 0;

            bRebootSystem = false;

            // All-or-nothing check: the first entry of any other type sets bSet false and stops
            // the scan. An empty list never sets bSet, so in both cases nothing is written.
            foreach (SaveTunningConfigData temp in pSaveTunningConfigDatas)
            {
                if (temp.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    bSet = false;
                    break;
                }

                bSet = true;
            }

            if (!bSet)
            {
                return;
            }

            // Each entry sends the full command sequence in list order, so with several entries
            // the last entry's CurrentValue is the last all-core value written.
            foreach (SaveTunningConfigData temp in pSaveTunningConfigDatas)
            {
                newValue = temp.CurrentValue;

                UpdatePstateRatioLimit(newValue);
            }

        }

          //--------------------------------------------------------------------------------
        // UpdatePstateRatioLimit
        //
        //--------------------------------------------------------------------------------
        unsafe protected override void UpdatePstateRatioLimit(uint nFrequencyValue)
        {

            IntPtr NB_SMNIndex0Map = IntPtr.Zero;
            uint NB_SMNIndex0Size = 0;
            IntPtr NB_SMNData0Map = IntPtr.Zero;
            uint NB_SMNData0Size = 0;

            // A zero value is ignored before any window is mapped or the MSR is read.
            if (nFrequencyValue == 0)
            {
                return;
            }

            try
            {
                // The default must be known before the comparisons below, because they choose
                // between the enable path and the per-core/disable path.
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }

                NB_SMNIndex0Size = sizeof(uint);
                // Convert.ToUInt32 throws OverflowException if the address needs more than 32
                // bits. The catch then returns without writing anything.
                NB_SMNIndex0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNIndex0Address), NB_SMNIndex0Size);

                if (NB_SMNIndex0Map == IntPtr.Zero)
                {
                    return;
                }

                NB_SMNData0Size = sizeof(uint);
                NB_SMNData0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNData0Address), NB_SMNData0Size);

                // If only the index window was mapped, finally still unmaps it.
                if (NB_SMNData0Map == IntPtr.Zero)
                {
                    return;
                }

                // Both pointers are valid only until finally unmaps the windows. Every step below
                // writes the selector through idxSmn before the value through dataSmn, and zeroes
                // both between steps.
                uint* idxSmn = (uint*)NB_SMNIndex0Map.ToPointer();
               uint* dataSmn = (uint*)NB_SMNData0Map.ToPointer();

                *idxSmn = 0;
                *dataSmn = 0;

                // Example: with DefaultRatio 4500, a request of 4700 sends the enable command
                // first. A request of 4500 skips the enable and takes the per-core/disable path at
                // the end.
                if (nFrequencyValue != DefaultRatio)
                {
                    *idxSmn = MP1_COMMAND_ADDRESS ;
                    *dataSmn = ENABLEOVERCLOCKING;
                }

                // These 50 ms pauses separate the enable, argument and all-core steps. The
                // all-core command itself is cleared without a pause.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn =0;


                *idxSmn = MP1_ARGUMENT0;
                *dataSmn = nFrequencyValue;

                // The argument is loaded before the all-core command is issued.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn = 0;

                *idxSmn = MP1_COMMAND_ADDRESS;
                *dataSmn = SETOVERCLOCKALLCORE;

                *idxSmn = 0;
                *dataSmn = 0;

                // Returning to the default switches to per-core mode and then disables
                // overclocking, with a 50 ms pause before each of the two commands.
                if (nFrequencyValue == DefaultRatio)
                {
                    System.Threading.Thread.Sleep(50);
                    *idxSmn = MP1_COMMAND_ADDRESS;
                    *dataSmn = SETOVERCLOCKPERCORE;

                    System.Threading.Thread.Sleep(50);
                    *idxSmn = 0;
                    *dataSmn = 0;

                    *idxSmn = MP1_COMMAND_ADDRESS;
                    *dataSmn = DISABLEOVERCLOCKING;

                }

                return;
            }
            catch (Exception)
            {
                // Any exception, such as a failed address conversion or a fault raised by the
                // wrappers, ends the method silently, so callers cannot tell that a write failed.
                return;
            }
            finally
            {
                // Each mapping is released only if it was created, which covers early returns
                // between the two MapMem calls.
                if (NB_SMNIndex0Map != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(NB_SMNIndex0Map, NB_SMNIndex0Size);
                }

                if (NB_SMNData0Map != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(NB_SMNData0Map, NB_SMNData0Size);
                }

            }

        }

        //--------------------------------------------------------------------------------
        // UpdatePstateRatio
        //
        //--------------------------------------------------------------------------------
        unsafe protected override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {

            IntPtr NB_SMNIndex0Map = IntPtr.Zero;
            uint NB_SMNIndex0Size = 0;
            IntPtr NB_SMNData0Map = IntPtr.Zero;
            uint NB_SMNData0Size = 0;

            uint newValue = 0;


            // Values under 100 are scaled by 100; values of 100 or more are taken as they are. For
            // example, 45.5 becomes 4550 and 4600 stays 4600. Convert rounds to the nearest
            // integer, so 0.004 becomes 0 and is dropped below. A value under -0.5 makes Convert
            // throw OverflowException, which reaches the caller because it happens outside the
            // try.
            if (nRatioValue < 100.0f)
            {
                newValue = Convert.ToUInt32(nRatioValue * 100);
            }
            else
            {
                newValue = Convert.ToUInt32(nRatioValue);
            }

            if (newValue == 0)
            {
                return;
            }

            try
            {
                // Read lazily here as well, because the newValue comparisons below depend on it.
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }

                NB_SMNIndex0Size = sizeof(uint);
                NB_SMNIndex0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNIndex0Address), NB_SMNIndex0Size);
                if (NB_SMNIndex0Map == IntPtr.Zero)
                {
                    return;
                }

                NB_SMNData0Size = sizeof(uint);
                NB_SMNData0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNData0Address), NB_SMNData0Size);
                if (NB_SMNData0Map == IntPtr.Zero)
                {
                    return;
                }

                uint* idxSmn  = (uint*)NB_SMNIndex0Map.ToPointer();
                uint* dataSmn = (uint*)NB_SMNData0Map.ToPointer();

                *idxSmn = 0;
                *dataSmn = 0;

                // Same command sequence as UpdatePstateRatioLimit, written with the 50 ms
                // pauses only after the enable and per-core steps.
                if (newValue != DefaultRatio)
                {
                    *idxSmn = MP1_COMMAND_ADDRESS;
                    *dataSmn = ENABLEOVERCLOCKING;
                }

                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn = 0;

                *idxSmn = MP1_ARGUMENT0;
                *dataSmn = newValue;

                *idxSmn = 0;
                *dataSmn = 0;

                *idxSmn = MP1_COMMAND_ADDRESS;
                *dataSmn = SETOVERCLOCKALLCORE;

                *idxSmn = 0;
                *dataSmn = 0;

                if (newValue == DefaultRatio)
                {
                    *idxSmn = MP1_COMMAND_ADDRESS;
                    *dataSmn = SETOVERCLOCKPERCORE;

                    System.Threading.Thread.Sleep(50);
                    *idxSmn = 0;
                    *dataSmn = 0;

                    *idxSmn = MP1_COMMAND_ADDRESS;
                    *dataSmn = DISABLEOVERCLOCKING;

                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (NB_SMNIndex0Map  != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(NB_SMNIndex0Map, NB_SMNIndex0Size);
                }

                if (NB_SMNData0Map != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(NB_SMNData0Map, NB_SMNData0Size);
                }

            }

        }

        //--------------------------------------------------------------------------------
        // RetrievePstateRatio
        //
        //--------------------------------------------------------------------------------
        protected override void RetrievePstateRatio(int nRatioIndex, out float pRatioValue)
        {

            uint msrAddr = 0;

            pRatioValue = 0;

            // With no P-states, the result stays 0 and the MSR is not read.
            if (PstateCount == 0)
            {
                return;
            }

            // An index at or above PstateCount throws. For any accepted index, the same current
            // P-state register is read.
            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }

            msrAddr = MSR_PSTATE_CURRENT_BASE_ADDRESS;

            RetrieveRatio(msrAddr, out pRatioValue);
        }


        //--------------------------------------------------------------------------------
        // RetrieveRatio
        //
        //--------------------------------------------------------------------------------
        protected override void RetrieveRatio(uint msrAddress, out float pRatioValue)
        {

            ulong msrValue = 0;
            ulong tempVal = 0;

            pRatioValue = 0;

            // Addresses below the current P-state base are rejected with ArgumentException before
            // any MSR read.
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
            {
                throw new ArgumentException();
            }

            NativeYccMethodWrapper.ReadMSR(msrAddress, out msrValue);

            // Keeps the low 12 bits (0–4095) and multiplies by 5, so a field of 900 gives 4500.0,
            // within a range of 0 to 20475.
            tempVal = msrValue & 0xFFF;

            pRatioValue = (float)tempVal * 5;

        }

        //--------------------------------------------------------------------------------
        // RetrieveDefaultRatio
        //
        //--------------------------------------------------------------------------------
        protected uint RetrieveDefaultRatio()
        {

            ulong msrVal = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out msrVal);

            // Uses the same decoding as RetrieveRatio, but returns a uint: the low 12 bits of the
            // low 32 are multiplied by 5, so 900 gives 4500.
            return ((uint)msrVal & 0xFFF) * 5;

        }

        private bool CheckOcSupported(uint processorSignature)
        {
            bool result = false;

            // A zero signature counts as unsupported. The constructors pass 0 here only when
            // detection also returned 0.
            if (processorSignature == 0)
            {
                return result;
            }

            // Tests bits 4–7 of the signature: 0x70 there gives true, while 0x80 or 0xF0 gives
            // false.
            result = ((processorSignature & 0x00f0) < 0x80);

            return result;

        }
        ////////////////////////////////////////////////////////////////////////////////
        #endregion
    }
}
