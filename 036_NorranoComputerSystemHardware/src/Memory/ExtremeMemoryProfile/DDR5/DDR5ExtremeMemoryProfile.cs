/*
 * Reads which XMP profiles the first populated DDR5 DIMM advertises by paging through its SPD over
 * SMBus. The constructor resolves the SMBus base address, asking the platform when 0 is passed,
 * and leaves the command manager null when that fails, so every later call returns early with None
 * or false. GetSupportStatus takes the bus mutex, finds the first present socket through the base
 * class's CheckExistEx, saves that DIMM's current page, collects profile flags with
 * RetrieveProfileSelection and then writes the saved page back. Page switches go through
 * SelectMode, whose write method depends on the write-protection state that
 * CheckWriteProtectionEnable probes once and caches in RegisterParameter.
 */
namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR5
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Instrumentation;
    using System.Threading;
    using Norrano;
    using Norrano.ComputerSystemHardware.Memory.SerialPresenceDetect.DDR5;
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
    using Norrano.Processor;
    using Norrano.Win32.YCC;

    public class DDR5ExtremeMemoryProfile : ExtremeMemoryProfileBase
    {
        /// <summary>
        /// Filled lazily by Instance with an object built by the default constructor.
        /// </summary>
        private static DDR5ExtremeMemoryProfile m_instance;

        public DDR5ExtremeMemoryProfile() : this(0) {}

        public DDR5ExtremeMemoryProfile(uint targetSMBusBaseAddress) 
        {
            uint uiSMBusAddress = 0;

            DIMMSocketCount = 4;
            MemoryType = MemoryDeviceTypes.DDR5;

            // Created before the SMBus lookup, so it exists even when the constructor returns
            // early; CheckWriteProtectionEnable uses it as its cache.
            RegisterParameter = new MemoryRegisterConfig();

            if (targetSMBusBaseAddress == 0)
            {
                // get bus address of smbus from YCC library, if it is 0, is mean it is not supported in current platform
                // we can not read and write memory register information from smbus
                if (false == Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress.Instance.Read(true, out uiSMBusAddress))
                    return;
            }
            else
                uiSMBusAddress = targetSMBusBaseAddress;

            m_smbusCommandManager = new SMBusCommand(uiSMBusAddress);
            m_smbusCommandManager.CheckFlags.IsCreateMutex = false;

            MutexName = m_smbusCommandManager.MutexName;
        }

        public static DDR5ExtremeMemoryProfile Instance
        {
            get { return m_instance ?? (m_instance = new DDR5ExtremeMemoryProfile()); }
        }

        /// <summary>
        /// Holds the cached write-protection result; assigning a new object resets the cache, and
        /// null makes every check probe the hardware again.
        /// </summary>
        public MemoryRegisterConfig RegisterParameter
        {
            get;
            set;
        }

        /// <summary>
        /// The return value of CheckExistEx is ignored; only the table's entries matter. After the
        /// profile scan, the page read by RetrievePageLocation (or 0 if that read failed) is
        /// written back with SelectMode. Exceptions are swallowed, and finally always publishes the
        /// result to ProfileSelection and releases a taken mutex.
        /// </summary>
        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            int iCount = 0;
            List<bool> dimmSocketExistTable = null;
            uint dimmIndex = 9;
            uint currentBankLocation = 0;
            Mutex pBusMutex = null;

            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            if (null == m_smbusCommandManager)
                return;

            try
            {
                // wait until open memory address space with read command is completed.
                // bios access memory address space with read/write method will block settings of smbus access mode
                if (false == WaitBusMutex(out pBusMutex))
                    return;

                dimmSocketExistTable = new List<bool>();
                CheckExistEx(ref dimmSocketExistTable);
                iCount = dimmSocketExistTable.Count;
                for (int i = 0; i < iCount; i++)
                {
                    if (dimmSocketExistTable[i])
                    {
                        dimmIndex = (uint) i;
                        RetrievePageLocation(dimmIndex, out currentBankLocation);
                        RetrieveProfileSelection(dimmIndex, out pCurrentExtremeMemoryProfileOption);
                        SelectMode(dimmIndex, currentBankLocation);
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally 
            {
                ProfileSelection = pCurrentExtremeMemoryProfileOption;

                if (null !=pBusMutex)
                {
                    pBusMutex.ReleaseMutex();
                    pBusMutex.Close();
                    pBusMutex = null;
                }
            }
        }
        
        [Obsolete("use CheckExistEx function")]
        private bool CheckExist(ref List<bool> pdimmSocketExistTable)
        {
            bool bResult = false;
            uint currentDimmSocketCount = 0;

            // A DIMMSocketCount of 0 falls back to 4 sockets.
            currentDimmSocketCount = DIMMSocketCount > 0 ? DIMMSocketCount : 4;

            bResult = CheckExist(currentDimmSocketCount, ref pdimmSocketExistTable);

            return bResult;
        }

        /// <summary>
        /// Clears the table first and appends exactly one entry per socket, keeping index i aligned
        /// with socket i; a null table or zero sockets return false.
        /// </summary>
        [Obsolete("use CheckExistEx function")]
        private bool CheckExist(uint dimmSocketCount, ref List<bool> pdimmSocketExistTable)
        {
            bool bResult = false;
            bool bExist = false;

            if (null == pdimmSocketExistTable)
                return bResult;
            if (pdimmSocketExistTable.Count > 0)
                pdimmSocketExistTable.Clear();
            if (0 == dimmSocketCount)
                return bResult;

            try
            {
                for (uint index = 0; index < dimmSocketCount; index++)
                {
                    bExist = CheckDdrPlugInDimmSocket(index);
                    pdimmSocketExistTable.Add(bExist);
                }
                bResult = 0 < pdimmSocketExistTable.Count;
            }
            catch 
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// SPD byte 0 on the current page decides: a failed read, 0 or 255 count as empty.
        /// </summary>
        [Obsolete("use CheckExistEx function")]
        private bool CheckDdrPlugInDimmSocket(uint dimmSocketIndex)
        {
            bool bResult = false;
            uint byteIndex = 0;
            byte currentValue = 0;

            try
            {
                byteIndex = 0;
                bResult = false;
                if (false == RetrieveValue(dimmSocketIndex, byteIndex, out currentValue))
                    bResult = false;
                else
                    bResult = (255 != currentValue) && (0 != currentValue);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes the page number to register 11 of the DIMM's SPD device, as a process-call word
        /// when write protection is reported and as a plain byte otherwise, then reads register 11
        /// back. A matching read-back returns true, and the first write's outcome is not used. On a
        /// mismatch the page is written once more, as a word when the read-back value is nonzero
        /// with bit 3 set (for example 0x08 when page 2 was asked for). That write's outcome is
        /// returned without another read-back, and a failed read-back returns false.
        /// </summary>
        private bool SelectMode(uint dimmIndex, uint bankIndex)
        {
            bool bResult = false;
            uint slaveAddress = 0;
            byte pageLocateOffset = 0;
            ushort writePageLocate = 0;
            uint pageLocateByteNumber = 11;
            byte actualPageLocate = 0;
            bool bWriteProtection = false;

            if (null == m_smbusCommandManager)
                return bResult;

            MemoryDeviceConverter.GetSlaveAddress(dimmIndex, out slaveAddress);
            pageLocateOffset = (byte) bankIndex;
            writePageLocate = (ushort)bankIndex;
            bWriteProtection = this.CheckWriteProtectionEnable();
            // write page location
            if (bWriteProtection)
                bResult = m_smbusCommandManager.WriteWord_ProcessCall(slaveAddress, pageLocateByteNumber, writePageLocate);
            else
                bResult = m_smbusCommandManager.WriteByte(slaveAddress, pageLocateByteNumber, pageLocateOffset);

            // query page location
            bResult = m_smbusCommandManager.ReadByte(slaveAddress, pageLocateByteNumber, out actualPageLocate);
            if (false == bResult)
                return bResult;
            if (bankIndex == actualPageLocate)
            {   // bank index currently matched
                bResult = true;
                return bResult;
            }
            else
            {   // bank index currently unmatched, reset bank index
                if (bWriteProtection)
                    bResult = m_smbusCommandManager.WriteWord_ProcessCall(slaveAddress, pageLocateByteNumber, writePageLocate);
                else if (0 != actualPageLocate &&
                    (0x08 == (actualPageLocate & 0x08)))
                    bResult = m_smbusCommandManager.WriteWord(slaveAddress, pageLocateByteNumber, writePageLocate);
                else
                    bResult = m_smbusCommandManager.WriteByte(slaveAddress, pageLocateByteNumber, pageLocateOffset);
            }

            return bResult;
        }

        /// <summary>
        /// Reads one byte at baseOffset within whichever page is currently selected; the device
        /// address comes from MemoryDeviceConverter.GetSlaveAddress.
        /// </summary>
        private bool RetrieveValue(uint dimmIndex, uint baseOffset, out byte pCurrentValue)
        {
            bool bResult = false;
            uint slaveAddress = 0;

            pCurrentValue = 0;;

            if (null == m_smbusCommandManager)
                return bResult;

            MemoryDeviceConverter.GetSlaveAddress(dimmIndex, out slaveAddress);
            bResult = m_smbusCommandManager.ReadByte(slaveAddress, baseOffset,out pCurrentValue);

            return bResult;
        }

        /// <summary>
        /// Selects the page holding absolute byte 640 (0x280), which DDR5BankOffset splits into
        /// Bank and Offset, and requires 0x0C there and 0x4A in the next byte. The selected page is
        /// handed back so the caller can skip reselecting it. Read failures are not checked on
        /// their own; the value comparison decides.
        /// </summary>
        private bool CheckHeaderCorrect(uint dimmIndex, out uint pCurrentBankLocation)
        {
            bool bResult = false;
            uint offset = 0;
            byte currentValue = 0;
            DDR5BankOffset pBankOffset = null;

            pCurrentBankLocation = 0;

            if (null == m_smbusCommandManager)
                return bResult;

            try
            {
                pBankOffset = new DDR5BankOffset(0x280); // byte 640

                if (false == SelectMode(dimmIndex, pBankOffset.Bank))
                    return bResult;

                pCurrentBankLocation = pBankOffset.Bank;
                offset = pBankOffset.Offset;
                RetrieveValue(dimmIndex, offset, out currentValue);
                if (0x0C != currentValue)
                    return bResult;

                ++offset;
                RetrieveValue(dimmIndex, offset, out currentValue);
                if (0x4A != currentValue)
                    return bResult;

                bResult = true;
            }
            catch (Exception ex)
            {
                bResult = false;
            }

            return bResult;
        }

        // byte 643, byte 694, byte 896 and byte 960
        private bool RetrieveProfileSelection(uint dimmIndex, out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            // A missing header returns true with None, so success does not mean any profile was
            // found. Byte 643, when nonzero, is decoded by XMPOrganiztion into the base flags, and
            // nonzero bytes 694, 896 and 960 add XMP3, XMP4 and XMP5. Byte 694 is read without
            // reselecting, as is 960 after 896's page select, so each must share a page with the
            // byte read before it. A failed read returns false but keeps the flags gathered so
            // far. The page is left changed, and GetSupportStatus restores it.
            bool bResult = false;
            uint offset = 0;
            byte currentValue = 0;
            DDR5BankOffset pBankOffset = null;
            uint byteNumber = 0;
            XMPOrganiztion pXMPOrg = null;
            uint headerCurrentBankLocation = 0;

            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            if (null == m_smbusCommandManager)
                return bResult;

            if (false == CheckHeaderCorrect(dimmIndex, out headerCurrentBankLocation))
            { // correct header not found, non-op but directly return true
                bResult = true;
                return bResult;
            }

            try
            {

                bResult = true;
                byteNumber = 0x283;// byte 643
                pBankOffset = new DDR5BankOffset(byteNumber);
                // The page is switched only when byte 643 lies on a different page from the header
                // just checked.
                if (pBankOffset.Bank != headerCurrentBankLocation)
                {
                    bResult = SelectMode(dimmIndex, pBankOffset.Bank);
                    if (false == bResult)
                        return bResult;
                }

                offset = pBankOffset.Offset;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;

                if (currentValue > 0)
                {
                    pXMPOrg = new XMPOrganiztion(currentValue);
                    pCurrentExtremeMemoryProfileOption = pXMPOrg.Flags;
                }

                // XMP3
                byteNumber = 0x2B6;// 694
                pBankOffset.ByteNumber = byteNumber;
                offset = pBankOffset.Offset;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (currentValue > 0)
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP3;
                
                // XMP4
                byteNumber = 0x380;// 896
                pBankOffset.ByteNumber = byteNumber;
                bResult = SelectMode(dimmIndex, pBankOffset.Bank);
                if (false == bResult)
                    return bResult;
                offset = pBankOffset.Offset;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (currentValue > 0)
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP4;


                // XMP5
                byteNumber = 0x3C0;// 960
                pBankOffset.ByteNumber = byteNumber;
                offset = pBankOffset.Offset;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (currentValue > 0)
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP5;
            }
            catch (Exception ex)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Probes once per RegisterParameter: HasChecked is set before the probe, so later calls
        /// return the cached IsWriteProtection even if this probe threw. On Intel processors the
        /// address written to port 0xCF8 is 0x80000000 | (0x1F &lt;&lt; 11) | (0x04 &lt;&lt; 8) |
        /// 0x40 = 0x8000FC40. In the standard CF8 layout that selects bus 0, device 0x1F, function
        /// 4, register 0x40. Bit 4 of the dword read from 0xCFC reports write protection, and other
        /// vendors report false.
        /// </summary>
        private bool CheckWriteProtectionEnable()
        {
            bool bResult = false;
            UInt32 GetWpChipAddr = 0;
            UInt32 Bus = 0x1F;         // 11111B
            UInt32 Device = 0x04;      // 00100B
            UInt32 Funtion = 0x0000;   // 000B
            UInt32 Offset = 0x40;
            UInt32 GetWpVlaue = 0x00;
            UInt32 SmbLo = 0x80000000; //Offset 0x00
            ProcessorVendors pProcessorVendor = ProcessorVendors.Intel;
            uint pFamilyCode = 0;

            if (null != RegisterParameter)
            {
                if (RegisterParameter.HasChecked)
                {
                    bResult = RegisterParameter.IsWriteProtection;
                    return bResult;
                }

                RegisterParameter.HasChecked = true;
            }

            try
            {
                ProcessorInterpretor.GetManuature(out pProcessorVendor, out pFamilyCode);
                if (ProcessorVendors.Intel == pProcessorVendor)
                {
                    GetWpChipAddr = SmbLo;

                    GetWpChipAddr |= (Funtion << 16) | (Bus << 11) | (Device << 8) | Offset;

                    NativeYccMethodWrapper.gb_outpd(0xCF8, GetWpChipAddr);

                    GetWpVlaue = NativeYccMethodWrapper.gb_inpd(0xCFC);

                    bResult = (0x10 == (GetWpVlaue & 0x10));
                }
                else
                    bResult = false;

                if (null != RegisterParameter)
                {
                    RegisterParameter.IsWriteProtection = bResult;
                }
            }
            catch (Exception ex)
            {

            }

            return bResult;
        }
        
        /// <summary>
        /// Reads register 11, the same register SelectMode writes the page number to, so the value
        /// is the DIMM's current page; a failed read reports page 0.
        /// </summary>
        private bool RetrievePageLocation(uint dimmIndex, out uint pCurrentBankLocation)
        {
            uint pageOffset = 11;
            byte currentPageLocation = 0;

            pCurrentBankLocation = 0;
            bool bResult = RetrieveValue(dimmIndex, pageOffset, out currentPageLocation);
            if (bResult)
            {
                pCurrentBankLocation = currentPageLocation;
            }

            return bResult;
        }
    }
}
