/*
 * Sets and reads the all-core core ratio by writing commands through a pair of memory-mapped PCI
 * configuration windows whose addresses the constructor stores. Both SetRatio overloads reach
 * UpdatePstateRatioLimit, which maps the two 4-byte windows, sends enable, argument and all-core
 * commands, and unmaps the windows in finally; UpdatePstateRatio sends the same sequence from a
 * float. DefaultRatio is read lazily from the current P-state MSR as its low byte times 25, and it
 * decides whether overclocking is enabled first or switched back by per-core and disable commands.
 * IsOcSupported, fixed at construction from the processor signature, makes GetRatio lock every
 * list entry when false.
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
    /// Every public method catches its own exceptions, so failures show up only as unchanged values
    /// or unchanged hardware, never as thrown errors.
    /// </summary>
    class AmdCpuRatioAM5PHX
        : AmdCpuRatioAM4
    {
        #region Constructors
        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5PHX()
            : this(null)
        {
        }


        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5PHX(EasySetupTableManagement oEasySetupTableManager)
            : this(oEasySetupTableManager, 0)
        {
        }


        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioAM5PHX(EasySetupTableManagement oEasySetupTableManager, uint processorSignature)
            : base(oEasySetupTableManager)
        {
 
            PciDeviceAddressParser pciAddrParser = null;
            ProcessorVendors processorVendor = ProcessorVendors.AMD;
            uint processorSign = 0;


            // Zero, which the shorter constructors pass, triggers signature detection; otherwise
            // the given signature is used directly for the overclocking check.
            if (processorSignature == 0)
            {
                ProcessorInterpretor.GetManuature(out processorVendor, out processorSign);
            }
            else
            {
                processorSign = processorSignature;
            }


            CorePerformanceBoostCount = 0;
            // Zero marks the default as unread until an update method needs it.
            DefaultRatio = 0;
            // Evaluated once here, then consulted by GetRatio(list) on every call.
            IsOcSupported = CheckOcSupported(processorSign);

            // Initialize some data.
            pciAddrParser = new PciDeviceAddressParser();
            // These two addresses are mapped as an index/data pair by the update methods: a
            // selector goes into the first window, then a value into the second.
            NB_SMNIndex0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xB8);
            NB_SMNData0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xBC);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Compared directly with the requested value, so it must be in the same units; stays 0
        /// until first read and is re-read while the MSR gives 0.
        /// </summary>
        private uint DefaultRatio
        {
            get;
            set;
        }

        /// <summary>
        /// False for a zero signature or when bits 4–7 of the signature are 8 or higher.
        /// </summary>
        private bool IsOcSupported
        {
            get;
            set;
        }


        /// <summary>
        /// Selector values written into the index window; MP1_ARGUMENT0 takes the ratio and
        /// MP1_COMMAND_ADDRESS the command codes below.
        /// </summary>
        protected const uint MP1_COMMAND_ADDRESS = 61932840;
        protected const uint MP1_RESPONSE_ADDRESS = 61932920;
        protected const uint MP1_ARGUMENT0 = 61933976;
        protected const uint MP1_ARGUMENT1 = 61933980;
        protected const uint MP1_ARGUMENT2 = 61933984;
        protected const uint MP1_ARGUMENT3 = 61933988;
        protected const uint MP1_ARGUMENT4 = 61933992;
        protected const uint MP1_ARGUMENT5 = 61933996;

        /// <summary>
        /// Command codes written to the data window once MP1_COMMAND_ADDRESS is selected.
        /// </summary>
        protected const uint ENABLEOVERCLOCKING = 0x57;
        protected const uint DISABLEOVERCLOCKING = 0x58;
        protected const uint SETOVERCLOCKALLCORE = 0x59;
        protected const uint SETOVERCLOCKPERCORE = 0x5A;


        #endregion

        #region Methods
        //--------------------------------------------------------------------------------
        // SetRatio
        //
        //--------------------------------------------------------------------------------
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            // No shown path sets bRebootSystem true, and the catch forces it false again.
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
        /// Passes ratioValue to UpdatePstateRatioLimit as one all-core value; 0 leaves the hardware
        /// untouched.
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

                // If the base fill throws, the catch leaves the list partly filled and skips the
                // lock step.
                this.RetrieveTurboRatioLimit(ref pTunningConfigDatas);

                // Entries are still returned when overclocking is unsupported, but each one has
                // IsEditable cleared.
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
                // Exceptions are swallowed, so the ref values keep whatever they held when the
                // failure happened.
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

            // The scan stops at the first entry that is not a core ratio and clears bSet; an empty
            // list leaves bSet false; either way nothing is sent.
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

            // Every entry triggers a complete command sequence, in order, so the final entry's
            // value is the one written last.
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

            // Zero is rejected before any mapping or MSR access.
            if (nFrequencyValue == 0)
            {
                return;
            }

            try
            {
                // Needed before the enable and disable decisions below.
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }

                NB_SMNIndex0Size = sizeof(uint);
                // An address beyond 32 bits makes Convert.ToUInt32 throw; the catch returns and
                // finally unmaps nothing yet mapped.
                NB_SMNIndex0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNIndex0Address), NB_SMNIndex0Size);

                if (NB_SMNIndex0Map == IntPtr.Zero)
                {
                    return;
                }

                NB_SMNData0Size = sizeof(uint);
                NB_SMNData0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNData0Address), NB_SMNData0Size);

                // A failure here still lets finally release the index window mapped just above.
                if (NB_SMNData0Map == IntPtr.Zero)
                {
                    return;
                }

                // Valid only while mapped; each step writes the selector through idxSmn first,
                // then the value through dataSmn, and clears both afterward.
                uint* idxSmn = (uint*)NB_SMNIndex0Map.ToPointer();
               uint* dataSmn = (uint*)NB_SMNData0Map.ToPointer();

                *idxSmn = 0;
                *dataSmn = 0;

                // Example: DefaultRatio 4500 and request 4800 sends the enable command; a request
                // of exactly 4500 skips it and runs the per-core and disable commands at the end.
                if (nFrequencyValue != DefaultRatio)
                {
                    *idxSmn = MP1_COMMAND_ADDRESS ;
                    *dataSmn = ENABLEOVERCLOCKING;
                }

                // 50 ms pauses follow the enable step and the argument step; the all-core command
                // is cleared immediately.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn =0;


                *idxSmn = MP1_ARGUMENT0;
                *dataSmn = nFrequencyValue;

                // The argument is in place before the all-core command below is written.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn = 0;

                *idxSmn = MP1_COMMAND_ADDRESS;
                *dataSmn = SETOVERCLOCKALLCORE;

                *idxSmn = 0;
                *dataSmn = 0;

                // Only a request equal to the default sends per-core mode and then the disable
                // command, each after a 50 ms pause.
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
                // Every failure ends the method without signalling the caller.
                return;
            }
            finally
            {
                // Releases only the mappings that were actually created.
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


            // Below 100 the value is scaled by 100 (44.25 becomes 4425); from 100 up it is used
            // unchanged (4425 stays 4425). Convert rounds, so tiny inputs such as 0.003 become 0
            // and return early. Values under -0.5 make Convert throw before the try, so that
            // exception reaches the caller.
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
                // The comparisons with newValue below need the default, so it is loaded here on
                // first use.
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

                // Same sequence as UpdatePstateRatioLimit, with the 50 ms pauses only after the
                // enable and per-core steps.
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

            // No P-states: the result stays 0 and no read is made.
            if (PstateCount == 0)
            {
                return;
            }

            // An index at or above PstateCount throws; every accepted index reads the same current
            // P-state register.
            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }

            msrAddr = MSR_PSTATE_CURRENT_BASE_ADDRESS;

            RetrieveRatio(msrAddr, out pRatioValue);
        }


        //--------------------------------------------------------------------------------
        // RetrieveDefaultRatio
        //
        //--------------------------------------------------------------------------------
        protected uint RetrieveDefaultRatio()
        {

            ulong msrVal = 0;

            // Reads the current P-state MSR; the low byte supplies the default.
            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out msrVal);

            // Low 8 bits (0–255) times 25, so a field of 180 gives 4500; the range is 0 to 6375.
            return ((uint)msrVal & 0xFF) * 25;

        }

        private bool CheckOcSupported(uint processorSignature)
        {
            bool result = false;

            if (processorSignature == 0)
            {
                return result;
            }

            // Bits 4–7 below 8 mean supported: 0x50 there gives true, 0x90 gives false.
            result = ((processorSignature & 0x00f0) < 0x80);

            return result;

        }
        ////////////////////////////////////////////////////////////////////////////////
        #endregion
    }
}
