/*
 * Reports which XMP profiles the first populated DDR4 DIMM advertises, reading its SPD bytes
 * directly over SMBus. The constructor resolves the SMBus base address, asking the platform when 0
 * is passed, and builds the SMBusCommand that all reads go through. If that lookup fails, the
 * manager stays null and every method returns early with None or false. GetSupportStatus takes the
 * shared bus mutex, builds a presence table through the base class's CheckExistEx, probes the
 * first present socket with CheckSupportStatus4XMP and stores the outcome in ProfileSelection.
 * Reads in the profile area need page 1 selected with SelectMode first, and page 0 is selected
 * again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Norrano;
using Norrano.Win32.YCC;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4
{

    public class DDR4ExtremeMemoryProfile : ExtremeMemoryProfileBase
    {
        /// <summary>
        /// Filled lazily by Instance with an object built by the default constructor, so the
        /// singleton always uses the platform-reported SMBus address.
        /// </summary>
        private  static DDR4ExtremeMemoryProfile m_instance;


        public DDR4ExtremeMemoryProfile() : this(0) { }

        /// <summary>
        /// A nonzero targetSMBusBaseAddress is used as is and skips the platform query; with 0, the
        /// query result decides whether this object can do anything at all.
        /// </summary>
        public DDR4ExtremeMemoryProfile(uint targetSMBusBaseAddress)
        {
            uint uiSMBusAddress = 0;

            // Four sockets are assumed on this path; DIMM index i maps to SMBus address 160 + 2*i
            // in RetrieveValue.
            DIMMSocketCount = 4;
            MemoryType = MemoryDeviceTypes.DDR4;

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
            // The command manager is told not to create its own mutex, and its mutex name is
            // copied into MutexName for the base class to lock on.
            m_smbusCommandManager.CheckFlags.IsCreateMutex = false;

            MutexName = m_smbusCommandManager.MutexName;
        }

        public static DDR4ExtremeMemoryProfile Instance
        {
            get { return m_instance ?? (m_instance = new DDR4ExtremeMemoryProfile()); }
        }


        /// <summary>
        /// The result is a flag set: XMP1 when the header at 0x80/0x81 in page 1 matches and byte
        /// 0x8C is neither 0 nor 0xFF, and XMP2 likewise for byte 0xBB. Early returns inside try
        /// and swallowed exceptions still pass through finally, so ProfileSelection always ends up
        /// equal to the returned value and a taken mutex is released.
        /// </summary>
        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            bool bSupportXMP1 = false;
            bool bSupportXMP2 = false;
            int iCount = 0;
            List<bool> dimmExistTable = null;
            bool bExist = false;
            uint dimmIndex = 0;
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

                dimmExistTable = new List<bool>();
                // CheckExistEx fills one entry per socket; a false return or an empty table means
                // no DIMM was identified and the result stays None.
                bExist = CheckExistEx(ref dimmExistTable);

                iCount = dimmExistTable.Count;
                if (false == bExist || 0 == dimmExistTable.Count)
                    return;
                
                // Only the first populated socket is probed; the loop breaks after it, so the
                // result reflects the DIMM in the lowest-numbered socket.
                for (int i = 0; i < iCount; i++)
                {
                    if (true == dimmExistTable[i])
                    {
                        dimmIndex = Convert.ToUInt32(i);
                        CheckSupportStatus4XMP(dimmIndex, out bSupportXMP1, out bSupportXMP2);
                        break;
                    }
                }

                if (false == (bSupportXMP1 || bSupportXMP2))
                    return;

                // Assigning XMP1 first and then OR-ing XMP2 gives XMP1, XMP2 or XMP1|XMP2; a DIMM
                // with only byte 0xBB set yields None | XMP2 = XMP2.
                if (bSupportXMP1)
                    pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.XMP1;
                if (bSupportXMP2)
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP2;
            }
            catch (Exception ex)
            { }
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
        /// Treats a socket as populated when SPD byte 0 on page 0 reads anything but 255; a failed
        /// read or an exception counts as empty.
        /// </summary>
        [Obsolete("use CheckExistEx(List<bool>) function")]
        private bool CheckExist(uint dimmIndex)
        {
            bool bResult = false;
            uint configBlockIndex = 0;
            uint offset = 0;
            byte currentValue = 0;

            try
            {
                configBlockIndex = 0;
                if (false == SelectMode(configBlockIndex))
                    return bResult;

                offset = 0;
                if (false == RetrieveValue(dimmIndex, offset, out currentValue))
                    return bResult;

                if (255 != currentValue)
                    bResult = true;
            }
            catch { bResult = false; }

            return bResult;
        }

        /// <summary>
        /// Clears the table and appends exactly one entry per socket, even when a read fails, so
        /// index i in the table always matches socket i. Unlike the single-socket overload, a
        /// byte-0 value of 0 also counts as empty. Returns false on a null table, zero sockets or a
        /// failed page select.
        /// </summary>
        [Obsolete("use CheckExistEx(List<bool>) function")]
        private bool CheckExist(uint dimmSocketCount, ref List<bool> pdimmSocketExistTable)
        {
            bool bResult = false;
            bool bExist = false;
            uint configBlockIndex = 0;
            uint offset = 0;
            byte currentValue = 0;

            if (null == pdimmSocketExistTable)
                return bResult;
            if (0 < pdimmSocketExistTable.Count)
                pdimmSocketExistTable.Clear();
            if (0 == dimmSocketCount)
                return bResult;

            try
            {
                configBlockIndex = 0;
                bResult = SelectMode(configBlockIndex);
                if (false == bResult)
                    return bResult;

                offset = 0;
                for (uint i = 0; i < dimmSocketCount; i++)
                {
                    bResult = RetrieveValue(i, offset, out currentValue);
                    if (false == bResult)
                        bExist = false;
                    else
                        bExist = (255 != currentValue) && (0 != currentValue);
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
        /// Page 0 is selected by a write to address 0x6C and any other bankIndex by a write to
        /// 0x6E, with zero bytes written. The write's outcome is not passed on: the method returns
        /// true whenever the command manager exists.
        /// </summary>
        private bool SelectMode(uint bankIndex)
        {
            bool bResult = false;
            byte controlAddress = 0;

            if (null == m_smbusCommandManager)
                return bResult;

            if (0 == bankIndex)
                controlAddress = 0x6C; // 0x6C, 0x6E
            else
                controlAddress = 0x6E; // 0x6C, 0x6E

            bResult = m_smbusCommandManager.WriteByte(controlAddress, 0x00, 0x00);
            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Reads one byte at baseOffset within the currently selected page. The device address is
        /// 160 plus twice the DIMM index, so DIMM 3 gives 160 + 6 = 166, and index 0 gives 160
        /// either way.
        /// </summary>
        private bool RetrieveValue(uint dimmIndex, uint baseOffset, out byte pCurrentValue)
        {
            bool bResult = false;
            uint slaveAddress = 0;

            pCurrentValue = 0;;

            if (null == m_smbusCommandManager)
                return bResult;

            if (0 < dimmIndex)
                slaveAddress = 160 + Convert.ToUInt32(dimmIndex) * 2;
            else
                slaveAddress = 160;
            bResult = m_smbusCommandManager.ReadByte(slaveAddress, baseOffset,out pCurrentValue);

            return bResult;
        }


        /// <summary>
        /// Checks a single profile. None, or XMP1 and XMP2 together, return false with bSupport
        /// false. A header mismatch at 0x80/0x81 returns true with bSupport false, so true only
        /// means the probe ran and bSupport carries the answer. Page 0 is selected again in
        /// finally.
        /// </summary>
        [Obsolete("use CheckSupportStatus4XMP(uint, bool, bool) function")]
        private bool CheckSupportStatus4XMP(uint dimmIndex, ExtremeMemoryProfileOptions extremeMemoryProfileOption, out bool bSupport)
        {
            bool bResult = false;
            uint configBlockIndex = 0;
            uint offset = 0;
            byte currentValue = 0;

            bSupport = false;

            if (null == m_smbusCommandManager)
                return bResult;

            if (ExtremeMemoryProfileOptions.None == extremeMemoryProfileOption)
                return bResult;
            if (extremeMemoryProfileOption.HasFlag(ExtremeMemoryProfileOptions.XMP1) &&
                extremeMemoryProfileOption.HasFlag(ExtremeMemoryProfileOptions.XMP2))
            { // not hendled
                bResult = false;
                return bResult;
            }

            try
            {
                configBlockIndex = 1;
                bResult = SelectMode(configBlockIndex);
                if (false == bResult)
                    return bResult;

                offset = 0x80;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (0x0C != currentValue)
                {
                    bResult = true;
                    return bResult;
                }

                offset = 0x81;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (0x4A != currentValue)
                {
                    bResult = true;
                    return bResult;
                }

                switch(extremeMemoryProfileOption)
                {
                    case ExtremeMemoryProfileOptions.XMP1:
                        offset = 0x8C;
                        break;
                    case ExtremeMemoryProfileOptions.XMP2:
                        offset = 0xBB;
                        break;
                }

                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                bSupport = (0 != currentValue) && (0xFF != currentValue);
                bResult = true;
            }
            catch (Exception ex)
            {
                bSupport = false;
            }
            finally
            {
                configBlockIndex = 0;
                SelectMode(configBlockIndex);
            }            

            return bResult;
        }

        /// <summary>
        /// Selects page 1, reads the header there and requires 0x0C at 0x80 and 0x4A at 0x81; a
        /// mismatch returns true with both flags false. Each enable byte counts when it is neither
        /// 0 nor 0xFF, and a failed read of one leaves only that flag false. Page 0 is selected
        /// again in finally on every path, including the early returns.
        /// </summary>
        private bool CheckSupportStatus4XMP(uint dimmIndex, out bool bSupportXMP1, out bool bSupportXMP2)
        {
            bool bResult = false;
            uint configBlockIndex = 0;
            uint offset = 0;
            byte currentValue = 0;

            bSupportXMP1 = false;
            bSupportXMP2 = false;

            if (null == m_smbusCommandManager)
                return bResult;

            try
            {
                configBlockIndex = 1;
                bResult = SelectMode(configBlockIndex);
                if (false == bResult)
                    return bResult;

                offset = 0x80;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (0x0C != currentValue)
                {
                    bResult = true;
                    return bResult;
                }

                offset = 0x81;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (false == bResult)
                    return bResult;
                if (0x4A != currentValue)
                {
                    bResult = true;
                    return bResult;
                }

                offset = 0x8C;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (true == bResult)
                    bSupportXMP1 = (0 != currentValue) && (0xFF != currentValue);

                offset = 0xBB;
                bResult = RetrieveValue(dimmIndex, offset, out currentValue);
                if (true == bResult)
                    bSupportXMP2 = (0 != currentValue) && (0xFF != currentValue);

                bResult = true;
            }
            catch
            {
                bSupportXMP1 = false;
                bSupportXMP2 = false;
                bResult = false;
            }
            finally
            {
                configBlockIndex = 0;
                SelectMode(configBlockIndex);
            }

            return bResult;
        }
    }
}
