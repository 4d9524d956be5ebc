/*
 * Reads and sets the base clock through one of two paths, chosen once at construction. A PCI
 * identity check and a bit in a mapped register decide which path applies. An internal clock
 * generator is programmed through mapped registers using a 51-entry value table, and an external
 * one over SMBus at port 0x0B00. Values outside each path's direct range are stored in the
 * easy-setup table instead, and the caller is told a reboot is needed. When neither path is
 * detected, Support stays false.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.NativeAPI;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.BusProtocol;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.CPU
{
    class AmdIcc : IccBase
    {
        protected const UInt32 AMD_CLKGEN_BASE_ADDRESS = 0xFED80E00;
        /// <summary>
        /// SMBus I/O port used when the clock generator is external.
        /// </summary>
        protected const UInt32 AMD_SMBUS_IOPORT = 0x0b00;

        /// <summary>
        /// May stay null after construction; UpdateBaseClockInEasySetupTable creates a table on
        /// first use.
        /// </summary>
        protected EasySetupTable m_easySetupMgr;

        //Bclk Frequency = 100+Index
        protected UInt32[] RS4850_DIV = { 4, 5, 6, 9, 8, 10, 12, 18 };
        /// <summary>
        /// Position i holds the register value for clock 100 + i, so the 51 entries cover 100 to
        /// 150; reads search the table and writes index into it. When a value appears more than
        /// once, the read search returns the lowest clock.
        /// </summary>
        protected UInt32[] AMD_HUDSON_INTERNAL_TABLE = { 24, 0x519, 0x419, 0x219, 25, 0x41a, 0x41a,  
                                                              0x21a, 26, 26, 0x41b, 0x31b, 27, 27, 
                                                              0x51c, 0x31c, 284, 28, 0x51d, 0x31d,  
                                                              285, 29, 0x51e, 0x41e, 0x21e, 30,  
                                                              0x51f, 0x51f, 0x21f, 31, 0x520, 0x520,  
                                                              0x220, 32, 0x521, 0x521, 0x321, 289,  
                                                              33, 0x522, 0x222, 290, 34, 0x523, 
                                                              0x423, 0x223, 35, 0x524, 0x324, 
                                                              292, 36};

        #region -Constructor-
        public AmdIcc()
        {
            InitObjects(null);
        }

        public AmdIcc(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }
        #endregion

        #region -Properties-
        /// <summary>
        /// True when the clock generator is internal, in which case SMBusIoPort is 0.
        /// </summary>
        public Boolean InernalClockGen { get; protected set; }
        public UInt32 SMBusIoPort { get; protected set; }
        #endregion

        #region -Public Methods-
        /// <summary>
        /// Returns the whole-number clock from the detected path. The range always comes back
        /// zeroed except Precision 2, and a failed internal read yields 0.
        /// </summary>
        public override void GetCurrentBaseClock(out Single pClockValue, out IXTELIO_ICC_BASE_CLOCK_RANGES pClockRange)
        {
            UInt32 bclkFrequency = 0;

            pClockValue = 0;
            pClockRange.FrequencyDefault = 0;
            pClockRange.FrequencyMax = 0;
            pClockRange.FrequencyMin = 0;
            pClockRange.Precision = 2;
            pClockRange.StepSize = 0;

            try
            {
                String strMsg;
                if (InernalClockGen)
                {
                    RetrieveBaseClock4InternalClockGen(out bclkFrequency);
                    strMsg = "Internal BCLK = " + Convert.ToString(bclkFrequency);
                }
                else
                {
                    RetrieveBaseClock4ExternalClockGen(out bclkFrequency);
                    strMsg = "External BCLK = " + Convert.ToString(bclkFrequency);
                }

                System.Diagnostics.Debug.WriteLine(strMsg);

                pClockValue = bclkFrequency;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Internal generators take values below 135 directly and external ones take 135 and above;
        /// every other value is saved to the easy-setup table with bRebootSystem set true. Example:
        /// internal at 120 writes the register now, while internal at 140 stores 14000 and asks for
        /// a reboot.
        /// </summary>
        public override void SetCurrentBaseClock(Single clockValue, out Boolean bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                if (InernalClockGen)
                {
                    if (clockValue < 135.0)
                    {
                        // Convert.ToUInt32 rounds the clock, e.g. 120.6 becomes 121.
                        UpdateBaseClock4InternalClockGen(Convert.ToUInt32(clockValue));
                    }
                    else
                    {
                        UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    }
                }
                else
                {
                    if (clockValue >= 135.0)
                    {
                        UpdateBaseClock4ExternalClockGen(Convert.ToUInt32(clockValue));
                    }
                    else
                    {
                        UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false for any value.
        /// </summary>
        public override Boolean IsCauseSystemInstability(Single clockValue)
        {
            return false;
        }

        /// <summary>
        /// Returns false for any value.
        /// </summary>
        public override Boolean IsRequireIncreaseDdrVoltage(Single clockValue)
        {
            return false;
        }

        #endregion

        #region -Protected Methods-

        /// <summary>
        /// Compares the PCI dword at bus 0, device 20, function 3, offset 0 against one expected
        /// value; on any other value, or a failed mapping, the outputs stay false and 0. Otherwise
        /// bit 4 of the first mapped byte chooses internal when set, or external over SMBus when
        /// clear.
        /// </summary>
        protected unsafe void RetrieveClockMode(out Boolean pbInternalClockGen, out UInt32 pSMBusIoPort)
        {
            UInt32 dwordVal = 0;

            Int64 cfg_bdf4_dw0 = 0;
            UInt64 iVirtualAddr = 0;

            byte* byteVal = null;

            pbInternalClockGen = false;
            pSMBusIoPort = 0;

            try
            {
                RetrievePciDword(0, 20, 3, 0, ref dwordVal);

                if (dwordVal != 0x780e1022)
                    return;

                cfg_bdf4_dw0 = 0xFED80E80;
                iVirtualAddr = NativeYccMethods.MapMemEx(cfg_bdf4_dw0, 0x100);
                if (iVirtualAddr == 0)
                    return;

                byteVal = (byte*)iVirtualAddr;
                if (((*byteVal) & 0x10) == 0x10)
                {
                    pbInternalClockGen = true;
                    pSMBusIoPort = 0;
                }
                else
                {
                    pbInternalClockGen = false;
                    pSMBusIoPort = AMD_SMBUS_IOPORT;
                }

                NativeYccMethods.UnMapMemEx(iVirtualAddr);
                iVirtualAddr = 0;
            }
            catch (Exception) { throw; }
        }

        #region -PCI Access-
        /// <summary>
        /// Uses the PCI configuration mechanism of writing an address to port 0xCF8 and reading the
        /// data from 0xCFC, with bit 31 enabling the access. Example: bus 0, device 20, function 3,
        /// offset 0 gives 0x80000000 | 0xA000 | 0x300 = 0x8000A300.
        /// </summary>
        protected void RetrievePciDword(UInt32 busIndex, UInt32 deviceIndex, UInt32 functionIndex, UInt32 offset, ref UInt32 pDwordValue)
        {
            UInt32 pciMask = 0x80000000;
            UInt32 configAddress = 0;
            pDwordValue = 0;

            configAddress = pciMask;
            configAddress |= ((busIndex << 16) | (deviceIndex << 11) | (functionIndex << 8) | offset);

            NativeYccMethods.gb_outpd(0xcf8, configAddress);
            pDwordValue = NativeYccMethods.gb_inpd(0xcfc);
        }

        /// <summary>
        /// Rebuilds the table value from two register fields and turns its first matching position
        /// i into clock 100 + i. No match returns 0, and any exception is swallowed with the output
        /// still 0.
        /// </summary>
        protected unsafe void RetrieveBaseClock4InternalClockGen(out UInt32 pBclkFrequency)
        {
            Int64 reg_bdf4_dw4 = 0;
            UInt64 iVirtualAddr = 0;

            UInt32* dwordVal = null;
            UInt32 dacValue = 0;
            UInt32 index = 0;

            pBclkFrequency = 0;

            try
            {
                reg_bdf4_dw4 = 0xFED80E18;
                iVirtualAddr = NativeYccMethods.MapMemEx(reg_bdf4_dw4, 0x100);
                if (iVirtualAddr == 0)
                {
                    return;
                }
                dwordVal = (UInt32*)iVirtualAddr;
                // Bits 5..12 give the low eight bits and bits 16..19 the next four. Example:
                // register 0x00050320 gives 0x19 | 0x500 = 0x519, which is found at position 1, so
                // the clock is 101.
                dacValue = (((*dwordVal) >> 5) & 0xff);
                dacValue |= ((*dwordVal) & 0x000F0000) >> 8;
                NativeYccMethods.UnMapMemEx(iVirtualAddr);
                iVirtualAddr = 0;

                for (UInt32 i = 0; i < AMD_HUDSON_INTERNAL_TABLE.Count<UInt32>(); i++)
                {
                    if (AMD_HUDSON_INTERNAL_TABLE[i] == dacValue)
                    {
                        index = 100 + i;
                        break;
                    }
                }

                if (index == 0)
                {
                    return;
                }

                pBclkFrequency = index;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads a divider selector from register 0x99 of device 0xD2 and a 16-bit count from 0x98
        /// (high byte) and 0x97 (low byte), then computes count * 10 / divider with integer
        /// division. Example: selector 4 picks divider 8, and a count of 80 gives 800 / 8 = 100.
        /// </summary>
        protected void RetrieveBaseClock4ExternalClockGen(out UInt32 pBclkFrequency)
        {
            byte di = 0;
            byte BclkIndex = 0;
            byte highValue = 0;
            byte lowValue = 0;
            int bclk = 0;
            UInt32 curBclk = 0;

            SMBusCommand SMBusObj = new SMBusCommand(SMBusIoPort);

            pBclkFrequency = 0;

            try
            {
                SMBusObj.ReadByte(0xD2, 0x99, out BclkIndex);
                // Keeping only three bits makes the index always fall inside the eight-entry
                // divider table.
                BclkIndex &= 0x07;
                di = Convert.ToByte(RS4850_DIV[BclkIndex]);

                SMBusObj.ReadByte(0xD2, 0x98, out highValue);

                SMBusObj.ReadByte(0xD2, 0x97, out lowValue);
                bclk = (highValue << 8) + lowValue;

                curBclk = Convert.ToUInt32(bclk);
                curBclk *= 10;
                curBclk /= di;

                pBclkFrequency = curBclk;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Clamps the clock to 100..150, sets bit 0 of the dword at 0xFED80E08 and bit 4 of the
        /// dword at 0xFED80E40, and finally writes the table value into the clock register fields.
        /// A zero clock throws ArgumentException; a failed mapping returns quietly and keeps any
        /// bit already set.
        /// </summary>
        protected unsafe void UpdateBaseClock4InternalClockGen(UInt32 nBclkFrequency)
        {
            Int64 reg_bdf4_dw4 = 0;
            UInt64 iVirtualAddr = 0;

            UInt32* dwordVal = null;

            UInt32 dacValue = 0;
            UInt32 oldDwordVal = 0;
            UInt32 newDwordVal = 0;
            UInt32 index = 0;

            if (nBclkFrequency == 0)
                throw new ArgumentException();

            try
            {
                // Example: 180 is clamped to index 50 (clock 150), 90 to index 0 (clock 100), and
                // 125 maps to index 25.
                if (nBclkFrequency > 150)
                {
                    index = 50;
                }
                else if (nBclkFrequency < 100)
                {
                    index = 0;
                }
                else
                {
                    index = nBclkFrequency - 100;
                }

                if (index >= AMD_HUDSON_INTERNAL_TABLE.Count())
                {
                    throw new IndexOutOfRangeException();
                }


                reg_bdf4_dw4 = 0xFED80E08;
                iVirtualAddr = NativeYccMethods.MapMemEx(reg_bdf4_dw4, 0x100);
                if (iVirtualAddr == 0)
                {
                    return;
                }
                dwordVal = (UInt32*)iVirtualAddr;
                *dwordVal = *(dwordVal) | 0x1;
                NativeYccMethods.UnMapMemEx(iVirtualAddr);
                iVirtualAddr = 0;

                reg_bdf4_dw4 = 0xFED80E40; 
                iVirtualAddr = NativeYccMethods.MapMemEx(reg_bdf4_dw4, 0x100);
                if (iVirtualAddr == 0)
                {
                    return;
                }
                dwordVal = (UInt32*)iVirtualAddr;
                *dwordVal = *(dwordVal) | 0x10;
                NativeYccMethods.UnMapMemEx(iVirtualAddr);
                iVirtualAddr = 0;

                reg_bdf4_dw4 = 0xFED80E18;
                iVirtualAddr = NativeYccMethods.MapMemEx(reg_bdf4_dw4, 0x100);
                if (iVirtualAddr == 0)
                {
                    return;
                }
                dwordVal = (UInt32*)iVirtualAddr;

                dacValue = AMD_HUDSON_INTERNAL_TABLE[index];

                // The mask clears bits 5..12 and 16..19 and keeps all others. Example: 101 gives
                // value 0x519, so (0x19 << 5) | (0x500 << 8) = 0x00050320 is merged in, the
                // inverse of the read.
                oldDwordVal = (*dwordVal) & 0xFFF0E01F;
                newDwordVal = (dacValue & 0xff) << 5;
                newDwordVal |= (dacValue & 0x00000F00) << 8;

                oldDwordVal = oldDwordVal | newDwordVal;
                *dwordVal = oldDwordVal;
                NativeYccMethods.UnMapMemEx(iVirtualAddr);
                iVirtualAddr = 0;
            }
            catch (Exception) 
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the current divider and writes clock * divider / 10 as one word at command 0x97;
        /// e.g. divider 8 and clock 150 give 120. Convert.ToUInt16 throws OverflowException above
        /// 65535, and nothing here catches it.
        /// </summary>
        protected void UpdateBaseClock4ExternalClockGen(UInt32 nBclkFrequency)
        {
            byte di = 0;
            byte BclkIndex = 0;
            UInt16 bclk = 0;

            SMBusCommand SMBusObj = new SMBusCommand(SMBusIoPort);

            SMBusObj.ReadByte(0xD2, 0x99, out BclkIndex);
            BclkIndex &= 0x07;
            di = Convert.ToByte(RS4850_DIV[BclkIndex]);

            bclk = Convert.ToUInt16((nBclkFrequency * di) / 10);
            SMBusObj.WriteWord(0xD2, 0x97, bclk);
        }

        /// <summary>
        /// Stores clock * 100 as the BCLK easy-setup item, e.g. 140.5 becomes 14050, copying the
        /// id, type and editability from the table's base-clock item. bRebootSystem turns true only
        /// after SetData returns.
        /// </summary>
        protected void UpdateBaseClockInEasySetupTable(Single clockValue, out Boolean bRebootSystem)
        {
            TuningConfigData bclkItem = null;
            List<SaveTunningConfigData> saveItems = new List<SaveTunningConfigData>();
            UInt32 itemValue = 0;

            if (m_easySetupMgr == null)
                m_easySetupMgr = new EasySetupTable();

            try
            {
                bRebootSystem = false;

                m_easySetupMgr.GetBaseClock(out bclkItem);

                itemValue = Convert.ToUInt32(clockValue * 100);

                SaveTunningConfigData bclkSaveItem = new SaveTunningConfigData();
                bclkSaveItem.ApplicationId = bclkItem.ApplicationId;
                bclkSaveItem.CurrentValue = itemValue;
                bclkSaveItem.IsEditable = bclkItem.IsEditable;
                bclkSaveItem.Type = bclkItem.Type;

                saveItems.Add(bclkSaveItem);
                m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref saveItems);

                bRebootSystem = true;
            }
            catch (Exception) { throw; }
        }

        #endregion
        /// <summary>
        /// Keeps a passed-in table only; with none, the field stays null until needed. Detection
        /// runs once here, so the chosen path stays fixed for the object's life.
        /// </summary>
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            Boolean isInternalClockGen = false;
            UInt32 smbusIoPort = 0;

            try
            {
                if (oEasySetupTableManager != null)
                    m_easySetupMgr = oEasySetupTableManager;

                RetrieveClockMode(out isInternalClockGen, out smbusIoPort);

                InernalClockGen = isInternalClockGen;
                SMBusIoPort = smbusIoPort;

                // Support is set only when a known controller was found.
                Support = isInternalClockGen || (smbusIoPort != 0);
                IsClockDisabled = false;
                // One clock is reported whether or not detection succeeded.
                ClockCount = 1;
            }
            catch (Exception) { throw; }
        }

        #endregion
    }
}
