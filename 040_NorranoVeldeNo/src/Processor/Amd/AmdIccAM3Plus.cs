/*
 * Handles only the external SMBus clock generator. When base-class detection reports the internal
 * one, GetBaseClock returns 0 and SetBaseClock does nothing. Reads and writes use registers 0x8C
 * and 0x94 and the word at 0x90/0x91 of SMBus device 0xD2, encoding the clock as an M and N pair.
 * The easy-setup table is never used, so no reboot is requested. The write turns on bit 7 of 0x8C,
 * and the read needs that bit set to compute a value instead of returning the fixed 200.
 */
using System;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.VeldeNo.Processor.Amd
{
    class AmdIccAM3Plus : AmdIcc
    {
        protected uint[] RS4770_DIV = { 2, 3, 5, 9, 4, 6, 10, 18 };
        
        public AmdIccAM3Plus()
            : this(null)
        {

        }

        /// <summary>
        /// The implicit base() call reaches the parameterless AmdIcc constructor, so detection runs
        /// before this body.
        /// </summary>
        public AmdIccAM3Plus(EasySetupTable oEasySetupTableManager)
        {
        }

        #region Override Methods

        public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            uint uiBaseClock = 0;

            pClockValue = 0.0f;

            pClockRange = new IccBaseClockRanges();
            pClockRange.FrequencyDefault = 0.0f;
            pClockRange.FrequencyMax = 0.0f;
            pClockRange.FrequencyMin = 0.0f;
            pClockRange.Precision = 2;
            pClockRange.StepSize = 0.0f;

            if (InernalClockGen)
            {
                return;
            }
            try
            {
                RetrieveBaseClock4ExternalClockGen(out uiBaseClock);
                pClockValue = uiBaseClock;
            }
            catch
            {
                throw;
            }
        }

        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (InernalClockGen)
            {
                return;
            }

            try
            {
                //Update Clock Generator
                UpdateBaseClock4ExternalClockGen(System.Convert.ToUInt32(clockValue));

            }
            catch
            {
                // Failures are passed on, and bRebootSystem stays false because this path
                // never needs a reboot.
                bRebootSystem = false;
                throw;
            }
        }

        public override bool IsCauseSystemInstability(float clockValue)
        {
            return false;
        }

        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            return false;
        }

        #endregion

        #region Implementation Methods

        /// <summary>
        /// When bit 7 of 0x8C is clear, the value is the fixed 200. Otherwise N is the low six bits
        /// of register 0x90 and M is bits 15:5 of the word. The result is M * 5000000 / (N *
        /// 100000) / divisor, which is M * 50 / N / divisor, truncated. For example, word 0x3219
        /// with divisor 4 gives N = 25, M = 400 and a result of 200. An N of 0 makes the division
        /// throw, and the exception propagates.
        /// </summary>
        protected override void RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
        {
            byte bySmbAddr;
            byte byValue;
            byte byHigherValue;
            byte byLowerValue;
            Int32 iWordValue;
            UInt32 byNDiv;
            UInt16 byMValue;
            UInt32 uiValue;
            bool bSpreadSpectrum = false;
            SMBusCommand oSMBusMgr = new SMBusCommand(SMBusIoPort);

            pBclkFrequency = 0;
            try
            {


                oSMBusMgr.ReadByte(0xD2, 0x8C, out byValue); //11010010b
                if ((byValue & 0x80) == 0x80)
                {
                    bSpreadSpectrum = true;
                }

                if (bSpreadSpectrum == false)
                {
                    uiValue = 200;
                }
                else
                {
                    oSMBusMgr.ReadByte(0xD2, 0x94, out byValue); //10010100b
                    byValue &= 0x3F; //REF_FB_MASK
                    // Uses the base divisor table, indexed here by register 0x94 instead of 0x99.
                    bySmbAddr = System.Convert.ToByte(RS4850_DIV[byValue]);

                    oSMBusMgr.ReadByte(0xD2, 0x90, out byHigherValue);
                    oSMBusMgr.ReadByte(0xD2, 0x91, out byLowerValue);

                    // Register 0x90 holds the low byte and 0x91 the high byte, matching the write,
                    // which sends the low byte to 0x90.
                    iWordValue = byLowerValue << 8 | byHigherValue;

                    uiValue = System.Convert.ToUInt32(iWordValue);
                    byNDiv = System.Convert.ToByte(byHigherValue & 0x3F);
                    byNDiv = byNDiv * 100000;
                    byMValue = System.Convert.ToUInt16((iWordValue >> 5) & 0x7FF);
                    // The UInt64 cast keeps M * 5000000 from overflowing 32 bits, since an 11-bit
                    // M reaches about 10^10.
                    uiValue = System.Convert.ToUInt32((UInt64)byMValue * 5000000 / byNDiv / bySmbAddr);
                }

                //Update Base Clock
                pBclkFrequency = uiValue;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// With N fixed at 50, M = value * divisor * 50 * 100000 / 5000000 = value * divisor. For
        /// example, 200 with divisor 4 gives M = 800 and the word (800 &lt;&lt; 5) | 50 = 25650,
        /// written at 0x90.
        /// </summary>
        protected override void UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
        {
            byte bySmbAddr;
            byte byValue;
            UInt16 byMValue;
            Byte byNDiv;
            UInt16 uiValue;
            SMBusCommand oSMBusMgr = new SMBusCommand(SMBusIoPort);

            // Bit 7 is set first so that the read path computes from M and N instead of returning
            // 200.
            oSMBusMgr.ReadByte(0xD2, 0x8C, out byValue); //11010010b
            byValue |= 0x80;
            oSMBusMgr.WriteByte(0xD2, 0x8C, byValue);

            oSMBusMgr.ReadByte(0xD2, 0x94, out byValue); //10010100b
            byValue &= 0x3F; //REF_FB_MASK
            bySmbAddr = System.Convert.ToByte(RS4850_DIV[byValue]);

            byNDiv = 50; //100MHz / 2MHz
            byMValue = (UInt16)((UInt64)nBclkFrequency * bySmbAddr * byNDiv * 100000 / 5000000);

            uiValue = System.Convert.ToUInt16(byMValue << 5 | byNDiv);

            oSMBusMgr.WriteWord(0xD2, 0x90, uiValue);
        }

        #endregion
    }
}
