/*
 * Sets core frequency by sending commands to a mailbox, reached through the same PCI
 * configuration-space index/data register pair: each step writes a mailbox slot address to the
 * index register and a value to the data register. A request that differs from the default first
 * enables overclocking. The value then goes into the first argument slot and the all-core command
 * is issued. When the value equals the default, the per-core and disable commands follow. The
 * default is read from the current P-state MSR on first need and cached in DefaultRatio. The list
 * form of SetRatio applies entries only when every entry is a core-ratio type.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano.Win32;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM5 : AmdCpuRatioAM4
    {
        #region Constants and Local Variables

        #region Constants
        //https://github.com/torvalds/linux/blob/612122b60171c47ab69afc06504bd7883c8684c6/drivers/gpu/drm/amd/pm/inc/smu_v13_0_1_ppsmc.h

        //https://www.amd.com/system/files/TechDocs/56255_OSRR.pdf
        protected const UInt32 MP1_COMMAND_ADDRESS = 0x3B10530;
        protected const UInt32 MP1_RESPONSE_ADDRESS = 0x3B1057C;

        /// <summary>
        /// Slot addresses selected through the index register; only MP1_ARGUMENT0 is written,
        /// carrying the frequency value for the all-core command.
        /// </summary>
        protected const UInt32 MP1_ARGUMENT0 = 0x3B109C4;
        protected const UInt32 MP1_ARGUMENT1 = 0x3B109C8;
        protected const UInt32 MP1_ARGUMENT2 = 0x3B109CC;
        protected const UInt32 MP1_ARGUMENT3 = 0x3B109D0;
        protected const UInt32 MP1_ARGUMENT4 = 0x3B109D4;
        protected const UInt32 MP1_ARGUMENT5 = 0x3B109D8;

        /// <summary>
        /// Command codes written to the data register after selecting MP1_COMMAND_ADDRESS.
        /// </summary>
        protected const UInt32 ENABLEOVERCLOCKING = 0x24;
        protected const UInt32 DISABLEOVERCLOCKING = 0x25;
        protected const UInt32 SETOVERCLOCKALLCORE = 0x26;
        protected const UInt32 SETOVERCLOCKPERCORE = 0x27;

        private const UInt32 VAL_NB_SMN_CORE_PSTATE_ADDRESS = 0x5A820;
        #endregion // End of Constants

        #endregion // End of Constants and Local Variables

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AmdCpuRatioAM5()
            : this(null)
        {

        }
        public AmdCpuRatioAM5(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            #region Initialization
            // Setting the boost count to zero means boost ratios are not treated as present for
            // this processor.
            CorePerformanceBoostCount = 0;
            PciDeviceAddressParser deviceAddressParser = null;
            deviceAddressParser = new PciDeviceAddressParser();
            // These are the same index (0x60) and data (0x64) offsets as the PCIe variant, but
            // here each is mapped separately as four bytes.
            NB_SMNIndex0Address = deviceAddressParser.ToConfigAddressUInt64(0x0, 0x0, 0x0, 0x60);
            NB_SMNData0Address = deviceAddressParser.ToConfigAddressUInt64(0x0, 0x0, 0x0, 0x64);
            #endregion // End of Initialization

        }
        #endregion // End of Constructors

        #region Properties
        /// <summary>
        /// Zero means not yet read. If the MSR itself yields zero, it is read again on every
        /// update.
        /// </summary>
        private uint DefaultRatio { get; set; }
        #endregion
        #region Methods


        #region override Methods from AmdCpuRatio

        /// <summary>
        /// Exceptions are swallowed and bRebootSystem is reported false.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            #region Initialization
            bRebootSystem = false;
            #endregion // End of Initialization

            #region Tasks
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                bRebootSystem = false;
            }

            #endregion // End of Tasks
        }
        /// <summary>
        /// threadcount is ignored; the value goes straight to the mailbox sequence, and failures
        /// are swallowed.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            #region Initialization
            bRebootSystem = false;
            #endregion // End of Initialization

            #region Tasks

            try
            {
                UpdatePstateRatioLimit(ratioValue);
            }
            catch (Exception)
            {
                bRebootSystem = false;
            }
            #endregion // End of Tasks
        }
        /// <summary>
        /// Exceptions are swallowed, leaving the ref arguments as they were.
        /// </summary>
        public override void GetRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch (Exception)
            {
            }
        }

        #endregion // End of override Methods from AmdCpuRatio

        #region override Methods

        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            #region Tasks
            // An empty list leaves the flag false, so nothing is written. A single entry of any
            // other type also stops the whole list.
            bool isSortedByPst = false;
            foreach (var pSaveTunningConfigData in pSaveTunningConfigDatas)
            {
                if (pSaveTunningConfigData.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    isSortedByPst = false;
                    break;
                }
                isSortedByPst = true;
            }

            if (!isSortedByPst)
                return;

            // Each entry runs the full mailbox sequence in list order, so the last entry's value
            // is the one left in effect.
            foreach (var pSaveTunningConfigData in pSaveTunningConfigDatas)
            {
                UInt32 currentValue = pSaveTunningConfigData.CurrentValue;
                UpdatePstateRatioLimit(currentValue);
                }
            #endregion
        }

        protected override unsafe void UpdatePstateRatioLimit(UInt32 nFrequencyValue)
        {
            #region Initialization

            System.IntPtr pMemoryIndexVirtualAddress = System.IntPtr.Zero, pMemoryDataVirtualAddress = System.IntPtr.Zero;
            UInt32 uSize = 0;

            // Zero returns before any mapping, so no command is sent.
            if (nFrequencyValue == 0)
            {
                return;
            }

            #endregion // End of Initialization

            #region Tasks
            try
            {
                // The default is needed below to choose between the enable-then-set path and the
                // set-then-restore path.
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }
                uSize = 4;
                // Both mappings use size 4, so the single uSize in the finally block fits both
                // unmaps.
                pMemoryIndexVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)NB_SMNIndex0Address, uSize);
                if (pMemoryIndexVirtualAddress == System.IntPtr.Zero)
                {
                    return;
                }

                uSize = 4;
                pMemoryDataVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)NB_SMNData0Address, uSize);
                if (pMemoryDataVirtualAddress == System.IntPtr.Zero)
                {
                    return;
                }

                uint* pMemoryIndexAddress = (UInt32*)pMemoryIndexVirtualAddress.ToPointer();
                uint* pMemoryDataAddress = (UInt32*)pMemoryDataVirtualAddress.ToPointer();

                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;

                // Example: with a default of 3600, a request of 4500 sends the enable command,
                // argument 4500 and the all-core command. A request of 3600 skips enable and
                // finishes with per-core and disable.
                if (nFrequencyValue != DefaultRatio)
                {
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = ENABLEOVERCLOCKING;  // Enable OC
                }
                // 50 ms pauses separate the mailbox steps; the sequence issues no reads of the
                // response slot between them.
                System.Threading.Thread.Sleep(50);

                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;
                *pMemoryIndexAddress = MP1_ARGUMENT0;
                *pMemoryDataAddress = nFrequencyValue; // Argument
                System.Threading.Thread.Sleep(50);

                //OverclockAllCore
                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;
                *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                *pMemoryDataAddress = SETOVERCLOCKALLCORE;  // OverclockAllCore
                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;

                // Returning to the default value hands control back to per-core settings and then
                // turns overclocking off.
                if (nFrequencyValue == DefaultRatio)
                {
                    System.Threading.Thread.Sleep(50);
                    //OverclockPerCore
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = SETOVERCLOCKPERCORE;  // OverclockPerCore
                    System.Threading.Thread.Sleep(50);

                    *pMemoryIndexAddress = 0;
                    *pMemoryDataAddress = 0;
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = DISABLEOVERCLOCKING;  // Disable OC
                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Each mapping is released independently, so a failure on the second map still
                // unmaps the first.
                if (pMemoryIndexVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryIndexVirtualAddress, uSize);
                }
                if (pMemoryDataVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryDataVirtualAddress, uSize);
                }
            }
            #endregion // End of Tasks
        }
        protected override unsafe void UpdatePstateRatio(Int32 nRatioIndex, Single nRatioValue)
        {
            #region Initialization

            System.IntPtr pMemoryIndexVirtualAddress = System.IntPtr.Zero, pMemoryDataVirtualAddress = System.IntPtr.Zero;
            UInt32 uSize = 0;

            UInt32 pRatioValue = 0;

            // Values under 100 are taken as multipliers and scaled by 100, so 36 becomes 3600.
            // Values of 100 or more are passed through, so 3600 stays 3600. A negative value makes
            // Convert throw here, outside the try block.
            if (nRatioValue < 100f)
            {
                pRatioValue = Convert.ToUInt32(nRatioValue * 100);
            }
            else
            {
                pRatioValue = Convert.ToUInt32(nRatioValue);
            }

            // A zero result returns without mapping anything.
            if (pRatioValue == 0)
            {
                return;
            }
            #endregion // End of Initialization

            #region Tasks
            try
            {
                if (DefaultRatio == 0)
                {
                    DefaultRatio = RetrieveDefaultRatio();
                }
                uSize = 4;
                pMemoryIndexVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)NB_SMNIndex0Address, uSize);
                if (pMemoryIndexVirtualAddress == System.IntPtr.Zero)
                {
                    return;
                }

                uSize = 4;
                pMemoryDataVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)NB_SMNData0Address, uSize);
                if (pMemoryDataVirtualAddress == System.IntPtr.Zero)
                {
                    return;
                }

                uint* pMemoryIndexAddress = (UInt32*)pMemoryIndexVirtualAddress.ToPointer();
                uint* pMemoryDataAddress = (UInt32*)pMemoryDataVirtualAddress.ToPointer();

                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;
                // Unlike UpdatePstateRatioLimit, this sequence pauses only after the enable and
                // per-core commands.
                if (pRatioValue != DefaultRatio)
                {
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = ENABLEOVERCLOCKING;  // Enable OC
                }
                System.Threading.Thread.Sleep(50);
                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;
                *pMemoryIndexAddress = MP1_ARGUMENT0;
                *pMemoryDataAddress = pRatioValue; // Argument
                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;
                *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                *pMemoryDataAddress = SETOVERCLOCKALLCORE;  // OverclockAllCore
                *pMemoryIndexAddress = 0;
                *pMemoryDataAddress = 0;

                if (pRatioValue == DefaultRatio)
                {
                    //OverclockPerCore
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = SETOVERCLOCKPERCORE;  // OverclockPerCore
                    System.Threading.Thread.Sleep(50);
                    *pMemoryIndexAddress = 0;
                    *pMemoryDataAddress = 0;
                    *pMemoryIndexAddress = MP1_COMMAND_ADDRESS; // Command
                    *pMemoryDataAddress = DISABLEOVERCLOCKING;  // Disable OC

                }
              
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (pMemoryIndexVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryIndexVirtualAddress, uSize);
                }
                if (pMemoryDataVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryDataVirtualAddress, uSize);
                }
            }
            #endregion // End of Tasks
        }
        /// <summary>
        /// nRatioIndex is only range-checked; every valid index reads the same current P-state MSR.
        /// </summary>
        protected override void RetrievePstateRatio(Int32 nRatioIndex, out Single pRatioValue)
        {
            #region Initialization
            UInt32 msrAddress = 0;

            pRatioValue = 0f;
            if (PstateCount == 0)
            {
                return;
            }

            if (nRatioIndex >= PstateCount)
            {
                throw (new System.IndexOutOfRangeException());
            }

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS;
            #endregion // End of Initialization

            #region Tasks

            RetrieveRatio(msrAddress, out pRatioValue);

            #endregion // End of Tasks
        }

        protected UInt32 RetrieveDefaultRatio()
        {
            #region Initialization
            UInt64 ratioMsr = 0;

            UInt32 ratio = 0;
            #endregion // End of Initialization

            #region Tasks
            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out ratioMsr);
            // Same scaling as the ratio readers: a low byte of 0x90 gives 3600. This is the value
            // compared with requested frequencies.
            ratio = (UInt32)(ratioMsr & 0xFF) * 25;

            return ratio;
            #endregion // End of Tasks
        }
        #endregion // End of override Methods

        #endregion
    }
}
