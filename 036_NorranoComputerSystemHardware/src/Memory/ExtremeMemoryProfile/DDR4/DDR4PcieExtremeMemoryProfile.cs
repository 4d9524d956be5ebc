/*
 * Reports XMP support on DDR4 DIMMs by driving a controller through registers in the PCI
 * configuration space of one device, by default bus 0xFF, device 0x13, function 0, which is mapped
 * into memory for each access. SelectMode writes a mode pattern into the dword at 0x188 and a page
 * command into 0x184, each 0x10 higher for DIMMs 4 to 7. RetrieveValue writes its read command
 * into that same 0x184 dword and reads the reply dword at 0x180. GetSupportStatus holds the shared
 * bus mutex, uses the base class's CheckExistEx to find the first populated socket and lets
 * CheckSupportStatus4XMP read that DIMM's header and flag byte.
 */
namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
    using Norrano.Win32;
    using Norrano.Win32.YCC;

    public class DDR4PcieExtremeMemoryProfile : ExtremeMemoryProfileBase
    {
        /// <summary>
        /// Builds the configuration address passed to MapMem; SelectMode and RetrieveValue recreate
        /// it if it is null.
        /// </summary>
        private PciDeviceAddressParser m_pciDeviceAddressParser;

        /// <summary>
        /// Defaults to bus 0xFF, device 0x13, function 0.
        /// </summary>
        public DDR4PcieExtremeMemoryProfile()
            : this(0xFF, 0x13, 0)
        {
        }

        /// <summary>
        /// IsSupported becomes true only when a class code can be read at the given address; the
        /// value of that code is not checked. Bus, device and function are stored first, so they
        /// are set even when the device is absent.
        /// </summary>
        public DDR4PcieExtremeMemoryProfile(uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint classCode = 0;

            DIMMSocketCount = 8;
            MemoryType = MemoryDeviceTypes.DDR4;
            IsSupported = false;
            BusNumber = busNumber;
            DeviceNumber = deviceNumber;
            FunctionNumber = functionNumber;
            MutexName = SMBusCommand.GlobalMutexName;

            if (false == PciFindClassCodeRegister.GetClassCode(busNumber, deviceNumber,
                                                               functionNumber, out classCode))
                return;

            m_pciDeviceAddressParser = new PciDeviceAddressParser();
            IsSupported = true;
        }

        /// <summary>
        /// Gates GetSupportStatus, CheckExist and SelectMode; RetrieveValue does not check it.
        /// </summary>
        public bool IsSupported { get; protected set; }

        public uint BusNumber { get; protected set; }

        public uint DeviceNumber { get; protected set; }

        public uint FunctionNumber { get; protected set; }

        /// <summary>
        /// Uses the same flag logic as the SMBus DDR4 class, but XMP1 and XMP2 come from bits 0 and
        /// 1 of the flag byte that CheckSupportStatus4XMP reads for the first populated socket. An
        /// exception or an early return leaves None, and finally always copies the result into
        /// ProfileSelection and releases the mutex if it was taken.
        /// </summary>
        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            int iCount = 0;
            List<bool> dimmExistTable = null;
            string fileDetail = string.Empty;
            bool bExist = false;
            bool bSupportXMP1 = false;
            bool bSupportXMP2 = false;
            Mutex pBusMutex = null;

            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            if (false == IsSupported)
                return;

            try
            {
                // wait until open memory address space with read command is completed.
                // bios access memory address space with read/write method will block settings of smbus access mode
                if (false == WaitBusMutex(out pBusMutex))
                    return;

                dimmExistTable = new List<bool>();
                bExist = CheckExistEx(ref dimmExistTable);
                
                iCount = dimmExistTable.Count;
                if (false == bExist || 0 == dimmExistTable.Count)
                    return;

                // Only the lowest-numbered populated socket is probed; the loop breaks after one
                // DIMM.
                for (int i = 0; i < iCount; i++)
                {
                    if (dimmExistTable[i])
                    {
                        CheckSupportStatus4XMP(Convert.ToUInt32(i), out bSupportXMP1, out bSupportXMP2);
                        break;
                    }
                }

                if (false == (bSupportXMP1 || bSupportXMP2))
                    return;

                if (bSupportXMP1)
                    pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.XMP1;
                if (bSupportXMP2)
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP2;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                ProfileSelection = pCurrentExtremeMemoryProfileOption;

                if (null != pBusMutex)
                {
                    pBusMutex.ReleaseMutex();
                    pBusMutex.Close();
                    pBusMutex = null;
                }
            }
        }

        /// <summary>
        /// For each socket, selects mode 1 page 0 and then mode 0, reads offset 0, and counts the
        /// socket as populated when the status nibble is 0xC, whatever the byte value. A failed
        /// select or read adds false for that socket and moves on, so the table keeps one entry per
        /// socket in order.
        /// </summary>
        [Obsolete("use CheckExistEx(List<bool>) function")]
        private bool CheckExist(uint dimmSocketCount, ref List<bool> pdimmSocketExistTable)
        {
            bool bResult = false;
            bool bExist = false;
            uint configBlockIndex = 0;
            uint pageIndex = 0;
            uint offset = 0;
            uint value = 0;
            uint state = 0;

            if (null == pdimmSocketExistTable)
                return bResult;
            if (0 < pdimmSocketExistTable.Count)
                pdimmSocketExistTable.Clear();
            if (0 == dimmSocketCount)
                return bResult;

            if (false == IsSupported)
                return bResult;

            try
            {
                offset = 0;
                for (uint i = 0; i < dimmSocketCount; i++)
                {
                    bExist = false;

                    configBlockIndex = 1;
                    pageIndex = 0;
                    bResult = SelectMode(i, configBlockIndex, pageIndex);
                    if (false == bResult)
                    {
                        pdimmSocketExistTable.Add(bExist);
                        continue;
                    }

                    configBlockIndex = 0;
                    pageIndex = 0;
                    bResult = SelectMode(i, configBlockIndex, pageIndex);
                    if (false == bResult)
                    {
                        pdimmSocketExistTable.Add(bExist);
                        continue;
                    }

                    bResult = RetrieveValue(i, offset, out value, out state);
                    if (false == bResult)
                        bExist = false;
                    else
                        bExist = 0xC == state;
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
        /// Mode 0 ORs 0xACE00000 into the dword at 0x188 and ignores iBank. Mode 1 ORs 0x6C200000
        /// into it and then writes 0x863F0000 for bank 0 or 0x873F0000 for bank 1 into the dword at
        /// 0x184. Each write is followed by a 10 ms sleep before the next access. Modes or banks
        /// above 1 return false without touching hardware.
        /// </summary>
        private unsafe bool SelectMode(uint dimmIndex, uint iMode, uint iBank)
        {
            bool Return = false;
            uint iBus = this.BusNumber;
            uint iDevice = this.DeviceNumber;
            uint iFunc = this.FunctionNumber;

            uint i2CAddr = 0x184;
            uint gdata = 0;
            uint sdata = 0;

            uint iLength = 8;

            IntPtr ptr = IntPtr.Zero;
            uint* gaddr_p;
            uint* saddr_p;


            Return = false;
            if (iMode > 1||iMode<0)
                return Return;

            if(iBank>1||iBank<0)
                return Return;



            if (false == IsSupported)
                return Return;

            try
            {
                if (null == m_pciDeviceAddressParser)
                    m_pciDeviceAddressParser = new PciDeviceAddressParser();

                if (dimmIndex >= 4)
                    i2CAddr = i2CAddr + 0x10;

                ptr = NativeYccMethodWrapper.MapMem(m_pciDeviceAddressParser.ToConfigAddressUInt32(iBus, iDevice, iFunc, i2CAddr), iLength);
                if (ptr == IntPtr.Zero)
                    return Return;
                // The 8-byte mapping starting at 0x184 covers two dwords: saddr_p is the one at
                // 0x184 and gaddr_p the one at 0x188.
                saddr_p = (uint*)ptr.ToPointer();
                gaddr_p = (uint*)(ptr.ToInt64() + 4);
                // Only the low 21 bits of the current value are kept; the mode pattern supplies
                // bits 21 and up, so one mode's bits don't stay set under the other.
                gdata = (*gaddr_p) & 0x1FFFFF;

                if (iMode == 0)
                {
                    sdata = gdata | 0xACE00000;
                    *gaddr_p = sdata;
                    System.Threading.Thread.Sleep(10);
                        
                }
                else if (iMode == 1)
                {
                    sdata = gdata | 0x6C200000;
                    *gaddr_p = sdata;
                        
                    System.Threading.Thread.Sleep(10);

                    if (iBank == 0)
                        *saddr_p = 0x863F0000;
                    else if (iBank == 1)
                        *saddr_p = 0x873F0000;

                    System.Threading.Thread.Sleep(10);

                }
                Return = true;
            }
            catch
            {
                Return = false;
            }
            finally
            {
                // Once MapMem has succeeded, the mapping is released on every path, including
                // exceptions.
                if (ptr != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(ptr, iLength);

            }
            return Return;
        }

        /// <summary>
        /// Maps 8 bytes from 0x180 (0x190 for DIMMs 4 to 7), writes the read command into the dword
        /// at +4, sleeps 10 ms and reads the dword at +0. The command is a per-DIMM base with the
        /// offset shifted into bits 16 and up: DIMM 5 at offset 0x81 gives 0x81000000 | (0x81
        /// &lt;&lt; 16) = 0x81810000, written at 0x194. The status is the reply's top nibble and
        /// the value its low byte, and the value is reported only when the status is 0xC, otherwise
        /// 0. A dimmIndex above 7 writes nothing, leaves value and state at 0 and still returns
        /// true.
        /// </summary>
        private unsafe bool RetrieveValue(uint dimmIndex, uint baseOffset, out uint pValue, out uint pState)
        {
            bool bResult = false;
            uint iBus = this.BusNumber;
            uint iDevice = this.DeviceNumber;
            uint iFunc = this.FunctionNumber;
            uint i2Caddr = 0x180;
            uint iLength = 8;
            IntPtr ptr = IntPtr.Zero;
            uint* saddr_p;
            uint* gaddr_p;


            pValue = 0;
            pState = 0;
            try
            {
                if (null == m_pciDeviceAddressParser)
                    m_pciDeviceAddressParser = new PciDeviceAddressParser();

                if (dimmIndex >= 4)
                    i2Caddr = i2Caddr + 0x10;
                ptr = NativeYccMethodWrapper.MapMem(m_pciDeviceAddressParser.ToConfigAddressUInt32(iBus, iDevice, iFunc, i2Caddr), iLength);
                if (ptr == IntPtr.Zero)
                    return bResult;

                saddr_p = (uint*)(ptr.ToInt64() + 4);
                // DIMMs n and n+4 share a command base because they sit in different register
                // blocks: 0/4 use 0x80, 1/5 use 0x81, 2/6 use 0x84 and 3/7 use 0x85.
                switch (dimmIndex)
                {
                    case 0:
                    case 4:
                        if (baseOffset > 0)
                            *saddr_p = 0x80000000 | (baseOffset<<16);
                        else
                            *saddr_p = 0x80000000;
                        break;
                    case 1:
                    case 5:
                        if (baseOffset > 0)
                            *saddr_p = 0x81000000 | (baseOffset << 16);
                        else
                            *saddr_p = 0x81000000;
                        break;
                    case 2:
                    case 6:
                        if (baseOffset > 0)
                            *saddr_p = 0x84000000 | (baseOffset << 16);
                        else
                            *saddr_p = 0x84000000;
                        break;
                    case 3:
                    case 7:
                        if (baseOffset > 0)
                            *saddr_p = 0x85000000 | (baseOffset << 16);
                        else
                            *saddr_p = 0x85000000;
                        break;
                }

                System.Threading.Thread.Sleep(10);

                gaddr_p = (uint*)ptr.ToPointer();

                // All four cases decode the reply the same way; only the earlier command write
                // depends on the DIMM.
                switch (dimmIndex)
                {
                    case 0:
                    case 4:
                        pState = (*gaddr_p & 0xF0000000) >> 28;
                        if (pState == 0xC)
                            pValue = *gaddr_p & 0xFF;
                        else
                            pValue = 0;
                        break;
                    case 1:
                    case 5:
                        pState = (*gaddr_p & 0xF0000000) >> 28;
                        if (pState == 0xC)
                            pValue = *gaddr_p & 0xFF;
                        else
                            pValue = 0;
                        break;
                    case 2:
                    case 6:
                        pState = (*gaddr_p & 0xF0000000) >> 28;
                        if (pState == 0xC)
                            pValue = *gaddr_p & 0xFF;
                        else
                            pValue = 0;
                        break;
                    case 3:
                    case 7:
                        pState = (*gaddr_p & 0xF0000000) >> 28;
                        if (pState == 0xC)
                            pValue = *gaddr_p & 0xFF;
                        else
                            pValue = 0;
                        break;
                }



                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(ptr, iLength);
            }
            return bResult;

        }

        /// <summary>
        /// Selects page 1 (mode 1 bank 1, then mode 0) and requires offset 0x80 to read 0x0C and
        /// 0x81 to read 0x4A, each with status 0xC. Offset 0x82 holds the flags: bit 0 sets XMP1
        /// and bit 1 sets XMP2, so a value of 0x03 gives both. Returns true only when at least one
        /// flag is set, and finally selects mode 1 page 0 again on every path.
        /// </summary>
        private bool CheckSupportStatus4XMP(uint dimmIndex, out bool bSupportXMP1, out bool bSupportXMP2)
        {
            bool bResult = false;
            uint configOffSet = 0x80;
            uint configBlockIndex = 0;
            uint configpageIndex = 0;
            uint value = 0;
            uint state = 0;

            bSupportXMP1 = false;
            bSupportXMP2 = false;

            try
            {
                configOffSet = 0x80;

                configBlockIndex = 1;
                configpageIndex = 1;
                SelectMode(dimmIndex, configBlockIndex, configpageIndex);// Select AO mode and page 1
                configBlockIndex = 0;
                configpageIndex = 1;
                SelectMode(dimmIndex, configBlockIndex, configpageIndex);// Select AO mode and page 1

                bResult = RetrieveValue(dimmIndex, configOffSet, out value, out state);
                if (false == bResult)
                    return bResult;
                // A byte is rejected when either the value or the status is wrong.
                if (0xC != value || 0xC != state)
                    return bResult;

                configOffSet = configOffSet + 1;
                bResult = RetrieveValue(dimmIndex, configOffSet, out value, out state);
                if (false == bResult)
                    return bResult;
                if (0x4a != value || 0xC != state)
                    return bResult;

                configOffSet = configOffSet + 1;
                bResult = RetrieveValue(dimmIndex, configOffSet, out value, out state);
                if (true == bResult && 0xC == state)
                {
                    if ((value & 0x01) == 0x01)
                        bSupportXMP1 = true;
                    if ((value & 0x02) == 0x02)
                        bSupportXMP2 = true;
                }

                bResult = (bSupportXMP1) ? true : bSupportXMP2;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                SelectMode(dimmIndex, 1, 0);
            }

            return bResult;
        }
    }
}
