/*
 * Changes the all-core frequency by posting commands to a mailbox through the SMN index and data
 * registers inherited from the base class. Each step puts an SMN address into the index register
 * and a value into the data register, and both are zeroed between steps. For a value other than
 * DefaultRatio, the enable command is sent first. The value then goes to argument 0, and the
 * all-core command applies it. A value equal to DefaultRatio instead ends with the per-core
 * command and then the disable command. DefaultRatio is set only in the constructor, so it stays
 * fixed for the object's lifetime.
 */
using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using YCCW = Norrano.Win32.YCC.NativeYccMethodWrapper;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    class AmdCpuRatioAM4Renoir : AmdCpuRatioAM4Matisse
    {
        #region Constant

        /// <summary>
        /// SMN addresses written into the index register to select the mailbox command slot and its
        /// argument slots.
        /// </summary>
        protected const UInt32 MP1_COMMAND_ADDRESS_RENO = 0x03B10528;
        protected const UInt32 MP1_ARGUMENT0_RENO = 0x03B10998;
        protected const UInt32 MP1_ARGUMENT1_RENO = 0x03B1099C;
        protected const UInt32 MP1_ARGUMENT2_RENO = 0x03B109A0;
        protected const UInt32 MP1_ARGUMENT3_RENO = 0x03B109A4;
        protected const UInt32 MP1_ARGUMENT4_RENO = 0x03B109A8;

        /// <summary>
        /// Command codes written through the data register once the command slot is selected.
        /// </summary>
        protected const UInt32 ENABLEOVERCLOCKING_RENO = 0x2f;
        protected const UInt32 DISABLEOVERCLOCKING_RENO = 0x30;
        protected const UInt32 SETOVERCLOCKALLCORE_RENO = 0x31;
        protected const UInt32 SETOVERCLOCKPERCORE_RENO = 0x32;
        #endregion

        #region Constructor 

        public AmdCpuRatioAM4Renoir() : this(null)
        {

        }

        public AmdCpuRatioAM4Renoir(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            CorePerformanceBoostCount = 0;
            // Read once here; every later set compares against this value to decide whether to
            // enable or disable overclocking.
            DefaultRatio = RetrieveDefaultRatio();
        }
        #endregion

        #region Member's Variable

        private UInt32 DefaultRatio { get; set; }
        #endregion 

        #region Inherited Method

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


        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem )
        {
            bRebootSystem = false;
            try
            {
                // ratioValue is passed unscaled, unlike in UpdatePstateRatio, which multiplies
                // values under 100.
                UpdatePstateRatioLimit(ratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        public override void GetRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                // Exceptions are swallowed, so the caller cannot tell a failed read from a
                // successful one.
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// A value of zero is ignored. If either register fails to map, or any exception occurs,
        /// the method returns silently after unmapping whatever was mapped.
        /// </summary>
        protected override void UpdatePstateRatioLimit(UInt32 nFrequencyValue)
        {
            #region Member's Method Variables

            IntPtr vaddr1 = IntPtr.Zero;
            UInt32 size1 = sizeof(UInt32);

            IntPtr vaddr2 = IntPtr.Zero;
            UInt32 size2 = sizeof(UInt32);
            #endregion

            if (nFrequencyValue == 0)
            {
                return;
            }

            try
            {
                size1 = sizeof(UInt32);
                vaddr1 = YCCW.MapMem((UInt32)NB_SMNIndex0Address, size1);
                if (vaddr1 == IntPtr.Zero)
                {
                    return;
                }

                size2 = sizeof(UInt32);
                vaddr2 = YCCW.MapMem((UInt32)NB_SMNData0Address, size2);
                if (vaddr2 == IntPtr.Zero)
                {
                    return;
                }

                unsafe
                {
                    UInt32* ptr1;
                    UInt32* ptr2;

                    ptr1 = (UInt32*)vaddr1.ToPointer();
                    ptr2 = (UInt32*)vaddr2.ToPointer();

                    *ptr1 = 0;
                    *ptr2 = 0;

                    // Overclock mode is enabled only when moving away from the default. For the
                    // default value this step is skipped, but the 50 ms pause after it still runs.
                    if (nFrequencyValue != DefaultRatio)
                    {
                        //Enable Overclock Mode
                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = ENABLEOVERCLOCKING_RENO;
                    }
                    System.Threading.Thread.Sleep(50);

                    *ptr1 = 0;
                    *ptr2 = 0;

                    //Set for all core
                    *ptr1 = MP1_ARGUMENT0_RENO;
                    *ptr2 = nFrequencyValue;

                    //Set Changes
                    System.Threading.Thread.Sleep(50);

                    *ptr1 = 0;
                    *ptr2 = 0;

                    *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                    *ptr2 = SETOVERCLOCKALLCORE_RENO;

                    *ptr1 = 0;
                    *ptr2 = 0;

                    //Back to default reset overclocking mode
                    if (nFrequencyValue == DefaultRatio)
                    {
                        // Returning to the default sends the per-core command and then the disable
                        // command, each after a 50 ms pause. Both follow the all-core write that
                        // has already gone out.
                        System.Threading.Thread.Sleep(50);

                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = SETOVERCLOCKPERCORE_RENO;

                        *ptr1 = 0;
                        *ptr2 = 0;

                        System.Threading.Thread.Sleep(50);

                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = DISABLEOVERCLOCKING_RENO;
                    }
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                //Unmap Memory stage3
                if (vaddr1 != IntPtr.Zero)
                {
                    // Each mapping is released separately, so a failure to map the data register
                    // still frees the index mapping.
                    YCCW.UnMapMem(vaddr1, size1);
                }
                if (vaddr2 != IntPtr.Zero)
                {
                    YCCW.UnMapMem(vaddr2, size2);
                }
            }
        }
        /// <summary>
        /// The same mailbox sequence, pausing only after the enable and per-core steps. Values under
        /// 100 are treated as GHz and multiplied by 100, so 3.7 becomes 370. Larger values are sent
        /// unchanged.
        /// </summary>
        protected override void UpdatePstateRatio(int nRatioIndex, Single nRatioValue)
        {

            #region Member's Method Variables

            IntPtr vaddr1 = IntPtr.Zero;
            UInt32 size1 = sizeof(UInt32);

            IntPtr vaddr2 = IntPtr.Zero;
            UInt32 size2 = sizeof(UInt32);
            #endregion

            UInt32 nLimitRatio = 0;
            // This conversion runs before the try block, so a negative input makes
            // Convert.ToUInt32 throw OverflowException to the caller. A tiny input such as 0.004
            // becomes 0.4, rounds to 0 and returns without writing.
            if (nRatioValue < 100)
            {
                nLimitRatio = Convert.ToUInt32(nRatioValue * 100);
            }
            else
            {
                nLimitRatio = Convert.ToUInt32(nRatioValue);
            }

            if (nLimitRatio == 0)
            {
                return;
            }

            try
            {
                size1 = sizeof(UInt32);
                vaddr1 = YCCW.MapMem((UInt32)NB_SMNIndex0Address, size1);
                if (vaddr1 == IntPtr.Zero)
                {
                    return;
                }

                size2 = sizeof(UInt32);
                vaddr2 = YCCW.MapMem((UInt32)NB_SMNData0Address, size2);
                if (vaddr2 == IntPtr.Zero)
                {
                    return;
                }

                unsafe
                {
                    UInt32* ptr1;
                    UInt32* ptr2;

                    ptr1 = (UInt32*)vaddr1.ToPointer();
                    ptr2 = (UInt32*)vaddr2.ToPointer();

                    *ptr1 = 0;
                    *ptr2 = 0;

                    // The comparison uses the scaled value, so an input of 4.2 counts as the
                    // default only when DefaultRatio is 420.
                    if (nLimitRatio != DefaultRatio)
                    {
                        //Enable Overclock Mode
                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = ENABLEOVERCLOCKING_RENO;
                    }

                    System.Threading.Thread.Sleep(50);

                    *ptr1 = 0;
                    *ptr2 = 0;

                    //Set for Core All
                    *ptr1 = MP1_ARGUMENT0_RENO;
                    *ptr2 = nLimitRatio;

                    *ptr1 = 0;
                    *ptr2 = 0;

                    //Set Changes
                    *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                    *ptr2 = SETOVERCLOCKALLCORE_RENO;

                    *ptr1 = 0;
                    *ptr2 = 0;

                    //back to default reset overclocking mode
                    if (nLimitRatio == DefaultRatio)
                    {
                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = SETOVERCLOCKPERCORE_RENO;

                        *ptr1 = 0;
                        *ptr2 = 0;

                        System.Threading.Thread.Sleep(50);

                        *ptr1 = MP1_COMMAND_ADDRESS_RENO;
                        *ptr2 = DISABLEOVERCLOCKING_RENO;
                    }
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                //Unmap Memory stage3
                if (vaddr1 != IntPtr.Zero)
                {
                    YCCW.UnMapMem(vaddr1, size1);
                }
                if (vaddr2 != IntPtr.Zero)
                {
                    YCCW.UnMapMem(vaddr2, size2);
                }
            }
        }
        #endregion
    }
}
