/*
 * Reads and sets the base clock on AMD platforms whose chipset is identified by a PCI config-space
 * ID, using one of two paths chosen once at construction. InitObjects runs RetrieveClockMode,
 * which checks that ID and then a bit in the memory-mapped clock-generator registers. The result
 * fixes InernalClockGen and SMBusIoPort, and every later call branches on them. The internal path
 * maps physical memory near AMD_CLKGEN_BASE_ADDRESS and converts between clock values and packed
 * register codes through AMD_HUDSON_INTERNAL_TABLE. The external path talks to SMBus device 0xD2
 * and scales by RS4850_DIV, and values the chosen path does not take go to the easy-setup table,
 * which needs a reboot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor;
using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.VeldeNo.Processor.Amd
{
    class AmdIcc : IccBase
    {
        /// <summary>
        /// Divisors indexed by the low three bits of SMBus register 0x99, so all eight entries are
        /// reachable. They convert between the register word and the clock value in both
        /// directions.
        /// </summary>
        protected uint[] RS4850_DIV = { 4, 5, 6, 9, 8, 10, 12, 18 };

        protected const uint AMD_CLKGEN_BASE_ADDRESS = 4275572224; // 0xFED80E00
        protected const uint AMD_SMBUS_IOPORT = 2816; //0xB00

        /// <summary>
        /// Holds clock values that the generator path does not take. It stays null until a manager
        /// is passed in or UpdateBaseClockInEasySetupTable creates one.
        /// </summary>
        protected EasySetupTable m_easySetupMgr;

        /// <summary>
        /// Entry i holds the packed code for clock value 100 + i, so the 51 entries cover 100 to
        /// 150. Bits 7:0 of a code go to register bits 12:5 and bits 11:8 to register bits 19:16.
        /// Some codes repeat, such as 0x41A at entries 5 and 6, so a read-back takes the first
        /// match and gives the lower value.
        /// </summary>
        protected uint[] AMD_HUDSON_INTERNAL_TABLE = 
        {   //Base = 100
            0x018, 0x519, 0x419, 0x219,
            0x019, 0x41A, 0x41A, 0x21A,
            0x01A, 0x01A, 0x41B, 0x31B, 0x01B, 0x01B, 0x51C, 0x31C, 0x11C,
            0x01C, 0x51D, 0x31D, 0x11D,
            0x01D, 0x51E, 0x41E, 0x21E,
            0x01E, 0x51F, 0x51F, 0x21F,
            0x01F, 0x520, 0x520, 0x220,
            0x020, 0x521, 0x521, 0x321, 0x121, 0x021, 0x522, 0x222, 0x122, 0x022, 0x523, 0x423, 0x223,
            0x023, 0x524, 0x324, 0x124, 0x024
        };

        /// <summary>
        /// Detects the clock mode without an easy-setup table; one is created when first needed.
        /// </summary>
        public AmdIcc()
            : this(null)
        {
            
        }

        public AmdIcc(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }

        #region Properties

        /// <summary>
        /// Set once from detection. True selects the memory-mapped path and false the SMBus path.
        /// </summary>
        public bool InernalClockGen { get; protected set; }

        /// <summary>
        /// Holds 0xB00 when an external generator was detected and 0 otherwise. The SMBusCommand
        /// objects in both classes are built on this port.
        /// </summary>
        public uint SMBusIoPort { get; protected set; }

        #endregion

        #region Override Methods

        /// <summary>
        /// The range fields are left at zero with precision 2, so callers get only the current
        /// value. Errors from the external SMBus read propagate, while the internal path reports 0
        /// instead of throwing.
        /// </summary>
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

            try
            {
                if (InernalClockGen)
                {
                    RetrieveBaseClock4InternalClockGen(out uiBaseClock);
                }
                else
                {
                    RetrieveBaseClock4ExternalClockGen(out uiBaseClock);
                }

                pClockValue = uiBaseClock;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only the easy-setup route sets bRebootSystem to true; the direct hardware writes leave
        /// it false.
        /// </summary>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // With the internal generator, values below 135 are written to hardware and values
                // of 135 or more go to the easy-setup table. With the external generator the split
                // is reversed: 135 or more goes over SMBus and lower values go to the table.
                if (InernalClockGen)
                {
                    //Update Clock Generator
                    if (clockValue < 135)
                    {
                        // Convert.ToUInt32 on a float rounds to the nearest integer, with ties to
                        // even, so 120.6 becomes 121.
                        UpdateBaseClock4InternalClockGen(System.Convert.ToUInt32(clockValue));
                    }
                    else
                    {
                        UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    }
                }
                else
                {
                    //Update Clock Generator
                    if (clockValue >= 135)
                    {
                        UpdateBaseClock4ExternalClockGen(System.Convert.ToUInt32(clockValue));
                    }
                    else
                    {
                        UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    }
                }
            }
            catch
            {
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
        /// Both outputs stay false and 0 when the ID does not match or the mapping fails, which
        /// makes InitObjects report no support. On a match, bit 4 of the byte at
        /// AMD_CLKGEN_BASE_ADDRESS + 128 picks the generator. When set, the internal generator is
        /// used with port 0; when clear, the external one is used on SMBus port 0xB00.
        /// </summary>
        protected unsafe void RetrieveClockMode(out bool pbInternalClockGen, out uint pSMBusIoPort)
        {
            uint uiDwordValue = 0;
            long lMemAddress = 0;
            ulong uiMemAddress = 0;
            Byte* pVirtualByteAddress = null;

            pbInternalClockGen = false;
            pSMBusIoPort = 0;
            try
            {
                // Offset 0 of PCI config space is the vendor/device ID dword, and only two values
                // are accepted here.
                RetrievePciDword(0, 20, 3, 0, ref uiDwordValue);
                if (uiDwordValue != 0x780E1022 && uiDwordValue != 0x439D1002)
                {
                    return;
                }

                lMemAddress = AMD_CLKGEN_BASE_ADDRESS + 128;
                uiMemAddress = NativeYccMethods.MapMemEx(lMemAddress, 256);
                if (uiMemAddress == 0)
                {
                    return;
                }
                pVirtualByteAddress = (Byte*)uiMemAddress;
                if ((*pVirtualByteAddress & (1 << 4)) == (1 << 4))
                {
                    pbInternalClockGen = true;
                    pSMBusIoPort = 0;
                }
                else
                {
                    pbInternalClockGen = false;
                    pSMBusIoPort = AMD_SMBUS_IOPORT;
                }

                //Free Mem
                NativeYccMethods.UnMapMemEx(uiMemAddress);
                uiMemAddress = 0;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses PCI configuration mechanism 1. An address with enable bit 31 set is written to port
        /// 0xCF8, and the dword is then read from port 0xCFC.
        /// </summary>
        protected void RetrievePciDword(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, ref uint pDwordValue)
        {
            uint kSetConfigSpace = 0x80000000;
            uint uiValue = 0;

            pDwordValue = 0;

            uiValue = kSetConfigSpace;

            // Bus goes into bits 23:16, device into 15:11 and function into 10:8, and the offset
            // is OR'ed in unmasked. For example, bus 0, device 20, function 3, offset 0 gives
            // 0x80000000 | 0xA000 | 0x300 = 0x8000A300.
            uiValue |= (busIndex << 16) | (deviceIndex << 11) | (functionIndex << 8) | offset;

            NativeYccMethods.gb_outpd(0x0CF8, uiValue);

            pDwordValue = NativeYccMethods.gb_inpd(0x0CFC);
        }

        /// <summary>
        /// Turns the current register code back into a clock value by searching
        /// AMD_HUDSON_INTERNAL_TABLE. Any failure, including a failed mapping or a code that is not
        /// in the table, yields 0 rather than an exception.
        /// </summary>
        protected unsafe void RetrieveBaseClock4InternalClockGen(out uint pBclkFrequency)
        {
            long lMemAddress = 0;
            ulong uiMemAddress = 0;
            uint* pVirtualDwordAddress = null;
            uint uiTemp = 0;
            uint uiConfigurationValue = 0;
            
            pBclkFrequency = 0;
            try
            {
                lMemAddress = AMD_CLKGEN_BASE_ADDRESS + 24;
                uiMemAddress = NativeYccMethods.MapMemEx(lMemAddress, 256);
                if (uiMemAddress == 0)
                {
                    return;
                }
                pVirtualDwordAddress = (UInt32*)uiMemAddress;
                //Bit 19:16  ->  11:8
                //Bit 12:5   ->  7:0
                uiConfigurationValue = (*pVirtualDwordAddress >> 5) & 0xFF;
                uiConfigurationValue |= ((*pVirtualDwordAddress) & 0xF0000) >> 8;
                    
                //Free Mem
                NativeYccMethods.UnMapMemEx(uiMemAddress);
                uiMemAddress = 0;

                // Linear search in which the first match at index i gives 100 + i. For example,
                // code 0x11D sits at index 20 and gives 120.
                for (UInt32 i = 0; i < AMD_HUDSON_INTERNAL_TABLE.Count(); i++)
                {
                    if (AMD_HUDSON_INTERNAL_TABLE[i] == uiConfigurationValue)
                    {
                        uiTemp = 100 + i;
                        break;
                    }
                }
                // uiTemp is 0 only when nothing matched, because any match gives at least 100.
                if (uiTemp == 0)
                {
                    return;
                }
                pBclkFrequency = uiTemp;
            }
            catch
            {
                pBclkFrequency = 0;
            }
        }

        /// <summary>
        /// Reads the divider index from register 0x99 and a 16-bit word from 0x98 (high byte) and
        /// 0x97 (low byte). It returns word * 10 / divisor, truncated. For example, index 0 selects
        /// divisor 4, and a word of 40 gives 400 / 4 = 100.
        /// </summary>
        protected virtual void RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
        {
            byte bySmbAddr;
            byte byValue;
            byte byHigherValue;
            byte byLowerValue;
            Int32 iWordValue;
            UInt32 uiValue;
            SMBusCommand oSMBusMgr = new SMBusCommand(SMBusIoPort);

            pBclkFrequency = 0;
            try
            {

                oSMBusMgr.ReadByte(0xD2, 0x99, out byValue); //11010010b
                byValue &= 0x7;
                bySmbAddr = System.Convert.ToByte(RS4850_DIV[byValue]);

                oSMBusMgr.ReadByte(0xD2, 0x98, out byHigherValue);
                oSMBusMgr.ReadByte(0xD2, 0x97, out byLowerValue);


                iWordValue = byHigherValue << 8 | byLowerValue;

                uiValue = System.Convert.ToUInt32(iWordValue);
                uiValue *= 10;
                uiValue /= bySmbAddr;

                //Update Base Clock
                pBclkFrequency = uiValue;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets bit 0 of the dword at base + 8 and bit 4 of the dword at base + 0x40, then stores
        /// the table code in the dword at base + 24. Each step maps its own window. If a mapping
        /// fails the method returns silently, and bits from earlier steps may already be set.
        /// </summary>
        protected unsafe void UpdateBaseClock4InternalClockGen(uint nBclkFrequency)
        {
            long lMemAddress;
            ulong uiMemAddress;
            uint* pVirtualDwordAddress;
            uint uiValue;
            uint uiTemp;
            uint idx;

            // Zero is rejected with ArgumentException. Other values are clamped: anything above
            // 150 uses entry 50 and anything below 100 uses entry 0.
            if (0 == nBclkFrequency)
            {
                throw new ArgumentException();
            }
            
            try
            {
                if (nBclkFrequency > 150)
                {
                    idx = 50;
                }
                else if (nBclkFrequency < 100)
                {
                    idx = 0;
                }
                else
                {
                    idx = nBclkFrequency - 100;
                }
                if (idx >= AMD_HUDSON_INTERNAL_TABLE.Count())
                {
                    throw new IndexOutOfRangeException();
                }

                //Update Configuration Value in BIOS MailBox
                lMemAddress = AMD_CLKGEN_BASE_ADDRESS + 8;
                uiMemAddress = NativeYccMethods.MapMemEx(lMemAddress, 256);
                if (uiMemAddress == 0)
                {
                    return ;
                }
                pVirtualDwordAddress = (UInt32*)uiMemAddress;
                //Bit 0 ->  1
                *pVirtualDwordAddress |= (0x00000001);
                //Free Mem
                NativeYccMethods.UnMapMemEx(uiMemAddress);
                uiMemAddress = 0;

                lMemAddress = AMD_CLKGEN_BASE_ADDRESS + 0x40;
                uiMemAddress = NativeYccMethods.MapMemEx(lMemAddress, 256);
                if (uiMemAddress == 0)
                {
                    return ;
                }
                pVirtualDwordAddress = (UInt32*)uiMemAddress;
                //Bit 4 -> 1
                *pVirtualDwordAddress |= (0x00000010);
                //Free Mem
                NativeYccMethods.UnMapMemEx(uiMemAddress);
                uiMemAddress = 0;

                lMemAddress = AMD_CLKGEN_BASE_ADDRESS + 24;
                uiMemAddress = NativeYccMethods.MapMemEx(lMemAddress, 256);
                if (uiMemAddress == 0)
                {
                    return ;
                }
                pVirtualDwordAddress = (UInt32*)uiMemAddress;

                uiTemp = (AMD_HUDSON_INTERNAL_TABLE[idx]);
                // The mask 0xFFF0E01F clears bits 19:16 and 12:5 and keeps the others. For
                // example, 120 gives index 20 and code 0x11D. Then 0x1D << 5 fills bits 12:5, and
                // 0x100 << 8 = 0x10000 puts 1 into bits 19:16.
                uiValue = (*pVirtualDwordAddress) & 0xFFF0E01F;
                uiValue |= (uiTemp & 0xFF) << 5;
                uiValue |= (uiTemp & 0xF00) << 8;

                *pVirtualDwordAddress = uiValue;

                //Free Mem
                NativeYccMethods.UnMapMemEx(uiMemAddress);
                uiMemAddress = 0;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Inverse of the read: word = value * divisor / 10, truncated, written as one word
        /// starting at register 0x97. For example, 100 with divisor 4 gives 40.
        /// </summary>
        protected virtual void UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
        {
            byte bySmbAddr;
            byte byValue;
            UInt16 uiValue;
            SMBusCommand oSMBusMgr = new SMBusCommand(SMBusIoPort);

            oSMBusMgr.ReadByte(0xD2, 0x99, out byValue); //11010010b
            byValue &= 0x7; //REF_FB_MASK
            bySmbAddr = System.Convert.ToByte(RS4850_DIV[byValue]);

            // Convert.ToUInt16 throws OverflowException if the quotient exceeds 65535.
            uiValue = System.Convert.ToUInt16(nBclkFrequency * bySmbAddr / 10);

            oSMBusMgr.WriteWord(0xD2, 0x97, uiValue);
        }

        /// <summary>
        /// Stores the value in hundredths as the new BCLK entry, so 133.5 becomes 13350. It copies
        /// ApplicationId, IsEditable and Type from the entry that GetBaseClock returns.
        /// </summary>
        protected void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            TuningConfigData veldeNoConfig = null;
            List<SaveTunningConfigData> listChange = new List<SaveTunningConfigData>();
            uint uiClockValue = 0;

            // Creates the table here when none was supplied at construction.
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupTable();
            }

            try
            {
                bRebootSystem = false;

                m_easySetupMgr.GetBaseClock(out veldeNoConfig);

                uiClockValue = System.Convert.ToUInt32(clockValue*100);

                SaveTunningConfigData updateData = new SaveTunningConfigData();
                updateData.ApplicationId = veldeNoConfig.ApplicationId;
                updateData.CurrentValue = uiClockValue;
                updateData.IsEditable = veldeNoConfig.IsEditable;
                updateData.Type = veldeNoConfig.Type;
                listChange.Add(updateData);

                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref listChange);

                // Reached only after SetData returns without throwing.
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            bool bInternalClockGen = false;
            uint uiSMBusIoPort = 0;

            try
            {
                // A null manager leaves m_easySetupMgr as it was, and exceptions from detection
                // propagate out of the constructor.
                if(oEasySetupTableManager!=null)
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }
                RetrieveClockMode(out bInternalClockGen, out uiSMBusIoPort);

                InernalClockGen = bInternalClockGen;
                SMBusIoPort = uiSMBusIoPort;
                
                // Support is reported only when detection found an internal generator or an SMBus
                // port for the external one; the class always reports one clock.
                Support = bInternalClockGen || uiSMBusIoPort != 0;
                IsClockDisabled = false;
                ClockCount = 1;
            }
            catch
            {
                throw;
            }
            return;
        }

        #endregion
    }
}
