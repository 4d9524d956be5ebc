/*
 * Sets and reads the all-core core ratio by writing command sequences through an index/data pair
 * of mapped PCI configuration windows, and reads ratios from the current P-state MSR. The
 * constructor only stores the two window addresses; no processor signature is checked, so the base
 * GetRatio(list) is used unchanged. Both SetRatio overloads reach UpdatePstateRatioLimit, which
 * maps both 4-byte windows, loads the ratio argument, issues the all-core command and unmaps the
 * windows in finally; UpdatePstateRatio issues the same sequence from a float. DefaultRatio, read
 * lazily as the MSR's low byte times 25, decides whether overclocking is enabled first or the
 * per-core and disable commands follow.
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
    /// Public methods trap all exceptions, so a failed read or write leaves values or hardware
    /// unchanged and raises nothing.
    /// </summary>
    class AmdCpuRatioTRX50
        : AmdCpuRatioAM4
    {
        #region Constructors
        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioTRX50()
            : this(null)
        {
        }


        //--------------------------------------------------------------------------------
        // constructor
        //
        //--------------------------------------------------------------------------------
        public AmdCpuRatioTRX50(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            // Leaves DefaultRatio at its initial 0, so the first update reads it from the MSR.
            CorePerformanceBoostCount = 0;
            PciDeviceAddressParser pciAddrParser = null;
            // Initialize some data.
            pciAddrParser = new PciDeviceAddressParser();
            // Mapped later as a pair of 4-byte windows: a selector goes into the first, then a
            // value into the second.
            NB_SMNIndex0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xB8);
            NB_SMNData0Address = pciAddrParser.ToConfigAddressUInt64(0, 0, 0, 0xBC);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Same units as the values sent to UpdatePstateRatioLimit, so they can be compared; stays
        /// 0 until read and is re-read on each update while the MSR yields 0.
        /// </summary>
        private uint DefaultRatio
        {
            get;
            set;
        }

        /// <summary>
        /// Selectors written into the index window; MP1_ARGUMENT0 carries the ratio and
        /// MP1_COMMAND_ADDRESS the command codes that follow.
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
        /// Command codes, in decimal, written to the data window after MP1_COMMAND_ADDRESS is
        /// selected.
        /// </summary>
        protected const uint ENABLEOVERCLOCKING = 36;
        protected const uint DISABLEOVERCLOCKING = 37;
        protected const uint SETOVERCLOCKALLCORE = 38;
        protected const uint SETOVERCLOCKPERCORE = 39;
        private const uint VAL_NB_SMN_CORE_PSTATE_ADDRESS = 0x5A820;

        #endregion
        #region Methods
        //--------------------------------------------------------------------------------
        // SetRatio
        //
        //--------------------------------------------------------------------------------
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            // No shown path sets bRebootSystem true, so it is always false on return.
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
        /// ratioValue is sent as a single all-core value; 0 does nothing.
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
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                // Exceptions are swallowed, so the ref values stay as they were when the failure
                // occurred.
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

            // Any entry that is not a core ratio stops the scan with bSet false, and an empty list
            // never sets it, so mixed or empty input writes nothing.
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

            // Each entry runs the whole sequence in list order; the last entry's value is the last
            // one written.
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

            // Zero returns before any window mapping or MSR read.
            if (nFrequencyValue == 0)
            {
                return;
            }

            try
            {
                // Must be known before the branches below pick the enable path or the
                // per-core/disable path.
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }

                NB_SMNIndex0Size = sizeof(uint);
                // Convert.ToUInt32 throws for an address above 32 bits; the catch returns without
                // writing.
                NB_SMNIndex0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNIndex0Address), NB_SMNIndex0Size);

                if (NB_SMNIndex0Map == IntPtr.Zero)
                {
                    return;
                }

                NB_SMNData0Size = sizeof(uint);
                NB_SMNData0Map = NativeYccMethodWrapper.MapMem(Convert.ToUInt32(NB_SMNData0Address), NB_SMNData0Size);

                // finally still releases the index window if only this second mapping failed.
                if (NB_SMNData0Map == IntPtr.Zero)
                {
                    return;
                }

                // Writes below always set the selector through idxSmn before the value through
                // dataSmn, and zero both between steps.
                uint* idxSmn = (uint*)NB_SMNIndex0Map.ToPointer();
               uint* dataSmn = (uint*)NB_SMNData0Map.ToPointer();

                *idxSmn = 0;
                *dataSmn = 0;

                // Example: with DefaultRatio 4500, a request of 4700 enables overclocking first,
                // while exactly 4500 skips it and disables at the end.
                if (nFrequencyValue != DefaultRatio)
                {
                    *idxSmn = MP1_COMMAND_ADDRESS ;
                    *dataSmn = ENABLEOVERCLOCKING;
                }
                // The pauses follow the enable and argument steps; the all-core command is cleared
                // immediately.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn =0;


                *idxSmn = MP1_ARGUMENT0;
                *dataSmn = nFrequencyValue;

                // The argument is stored before the all-core command is written.
                System.Threading.Thread.Sleep(50);
                *idxSmn = 0;
                *dataSmn = 0;

                *idxSmn = MP1_COMMAND_ADDRESS;
                *dataSmn = SETOVERCLOCKALLCORE;

                *idxSmn = 0;
                *dataSmn = 0;

                // Back to the default: per-core mode, then disable, with a pause before the
                // disable command.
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
                // All failures return silently; the caller cannot tell whether any command reached
                // the hardware.
                return;
            }
            finally
            {
                // Each window is unmapped only if its mapping succeeded.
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


            // Inputs under 100 are scaled by 100 (46.5 becomes 4650); larger inputs are used as
            // given. Convert rounds to nearest, so 0.002 becomes 0 and is dropped. Inputs below
            // -0.5 throw OverflowException here, outside the try, so the exception reaches the
            // caller.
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
                // Loaded before the newValue comparisons that choose the enable or disable path.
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

                // Same sequence as UpdatePstateRatioLimit, pausing only after the enable and
                // per-core steps.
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

            // Zero P-states leaves the result at 0 with no read.
            if (PstateCount == 0)
            {
                return;
            }

            // Indexes at or above PstateCount throw; every accepted index reads the same current
            // P-state register through the base RetrieveRatio.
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

            // The low byte of this MSR supplies the default ratio.
            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out msrVal);

            // Low 8 bits (0–255) times 25: a field of 184 gives 4600, and the full range is 0 to
            // 6375.
            return ((uint)msrVal & 0xFF) * 25;

        }
        ////////////////////////////////////////////////////////////////////////////////
        #endregion
    }
}
