/*
 * Detects which XMP profiles a DDR3 module advertises by reading its SPD bytes over SMBus. The
 * constructor uses the caller's bus base address, or looks one up when 0 is passed, and builds the
 * SMBus command object. If the lookup fails, that object stays null and every query returns early.
 * GetSupportStatus holds the named bus mutex while it lists the occupied sockets, picks the first
 * socket whose part number reads fully, and checks that module's XMP signature and profile bytes.
 * It stores the result in ProfileSelection, which the base class's cached lookup reads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR3
{
    public class DDR3ExtremeMemoryProfile : ExtremeMemoryProfileBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="DDR3ExtremeMemoryProfile"/> class.
        /// </summary>
        /// <remarks>This means that using SMBus IO port address.</remarks>
        public DDR3ExtremeMemoryProfile()
            : this(0)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="DDR3ExtremeMemoryProfile"/> class.
        /// </summary>
        /// <param name="targetSMBusBaseAddress">SMBus IO port address.</param>
        public DDR3ExtremeMemoryProfile(uint targetSMBusBaseAddress)
        {
            uint busAddress = 0;

            // These overwrite the base constructor's DDR4 default before any early return, so they
            // hold even when no bus address is found.
            this.DIMMSocketCount = 4;
            this.MemoryType = MemoryDeviceTypes.DDR3;

            if (targetSMBusBaseAddress == 0)
            {
                // If the lookup fails, the constructor stops here and m_smbusCommandManager stays
                // null, so every later query exits at its null check.
                if (!SMBusBaseAddress.Instance.Read(true, out busAddress))
                {
                    return;
                }
            }
            else
            {
                busAddress = targetSMBusBaseAddress;
            }

            this.m_smbusCommandManager = new SMBusCommand(busAddress);
            // Mutex creation is turned off on the command object and its mutex name is copied, so
            // WaitBusMutex in GetSupportStatus waits on the same named mutex as the command
            // object.
            this.m_smbusCommandManager.CheckFlags.IsCreateMutex = false;
            this.MutexName = this.m_smbusCommandManager.MutexName;
        }

        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            string targetPartNumber = null;
            bool bXMP1_Support = false;
            bool bXMP2_Support = false;
            int memoryCount = 0;
            List<bool> dimmSocketExistTable = null;
            uint activeDIMMIndex = 0;
            bool bExistModele = false;
            Mutex ownMutex = null;

            // None is the answer on every path inside try that finds no XMP. The null check below
            // returns before the try, so in that case ProfileSelection keeps its earlier value.
            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            if (this.m_smbusCommandManager == null)
            {
                return;
            }

            try
            {
                // The base overload waits with a timeout of -1. If the wait fails, the finally
                // block still stores None.
                if (!this.WaitBusMutex(out ownMutex))
                {
                    return;
                }

                dimmSocketExistTable = new List<bool>();
                bool bResult = this.CheckExistEx(ref dimmSocketExistTable);
                memoryCount = dimmSocketExistTable.Count;

                if (!bResult || dimmSocketExistTable.Count == 0)
                {
                    return;
                }

                // Only the first occupied socket with a fully readable part number is examined.
                // For example, with sockets [false, true, true] and a good part number on socket
                // 1, socket 2 is never read. If no socket qualifies, both flags stay false and the
                // result is None.
                for (int currentBufferIndex = 0; currentBufferIndex < memoryCount; currentBufferIndex++)
                {
                    if (dimmSocketExistTable[currentBufferIndex])
                    {
                        activeDIMMIndex = (uint)currentBufferIndex;

                        this.RetrievePartNumber(activeDIMMIndex, out bExistModele, out targetPartNumber);
                        if (bExistModele)
                        {
                            this.CheckSupportStatus4XMP(activeDIMMIndex, out bXMP1_Support, out bXMP2_Support);
                            break;
                        }
                    }
                }

                if (!bXMP1_Support && !bXMP2_Support)
                {
                    return;
                }

                // The XMP2 branch ORs onto the value set here, so a module with both flags gives
                // XMP1 combined with XMP2, and a module with only XMP2 gives None combined with
                // XMP2.
                if (bXMP1_Support)
                {
                    pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.XMP1;
                }

                if (bXMP2_Support)
                {
                    pCurrentExtremeMemoryProfileOption |= ExtremeMemoryProfileOptions.XMP2;
                }

                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block runs on every path inside try, including the early returns and
                // a swallowed exception, so ProfileSelection matches the value handed back.
                this.ProfileSelection = pCurrentExtremeMemoryProfileOption;

                // The mutex is released and closed only when the wait actually produced one.
                if (ownMutex != null)
                {
                    ownMutex.ReleaseMutex();
                    ownMutex.Close();
                    ownMutex = null;
                }
            }
        }

        /// <summary>
        /// Retrieves the part number.
        /// </summary>
        /// <param name="dimmIdx">The dimm index.</param>
        /// <param name="bIsExist">if set to <c>true</c> model number has found.</param>
        /// <param name="pTargetPartNumber">The p target part number.</param>
        private void RetrievePartNumber(uint dimmIdx, out bool bIsExist, out string pTargetPartNumber)
        {
            uint bufferAddress = 0;
            uint cmdAddress = 0;
            byte rawData = 0;

            bIsExist = false;
            pTargetPartNumber = string.Empty;

            if (this.m_smbusCommandManager == null)
            {
                return;
            }
            //DIMMs are located in the range 0x50 to 0x57 (including up to 8 SDP devices).
            if (dimmIdx > 0)
            {
                // Each socket's device sits two steps apart in 8-bit address form: socket 0 maps
                // to 0xA0 and socket 3 to 0xA6, which are the 7-bit addresses 0x50 and 0x53
                // shifted left by one.
                bufferAddress = 0xA0 + (dimmIdx * 0x02);
            }
            else
            {
                bufferAddress = 0xA0;
            }

            bIsExist = false;

            // Reads 18 bytes from registers 0x80 to 0x91, turning each byte into one character by
            // its code point. A failed read, or any byte equal to 0x00 or 0xFF, ends the loop with
            // bIsExist false, so all 18 bytes must be present.
            for (uint idx = 0x80; idx < (0x80 + 0x12); idx++)
            {
                if (!this.m_smbusCommandManager.ReadByte(bufferAddress, idx, out rawData))
                {
                    bIsExist = false;
                    return;
                }

                if (rawData == 0xFF || rawData == 0x00)
                {
                    bIsExist = false;
                    return;
                }

                pTargetPartNumber += char.ConvertFromUtf32(rawData);
            }

            bIsExist = true;
        }

        /// <summary>
        /// Returns true whenever the reads needed to decide succeed, even if both flags end up
        /// false. GetSupportStatus looks only at the flags.
        /// </summary>
        private bool CheckSupportStatus4XMP(uint dimmIndex, out bool bSupportXMP1, out bool bSupportXMP2)
        {
            bool bReadback = false;
            uint bufferAddress = 0;
            uint activeRegister = 0;
            byte activeByte = 0;
            byte activeByte1 = 0;
            byte activeByte2 = 0;

            bSupportXMP1 = false;
            bSupportXMP2 = false;

            if (this.m_smbusCommandManager == null)
            {
                return bReadback;
            }

            try
            {
                //DIMMs are located in the range 0x50 to 0x57 (including up to 8 SDP devices).
                if (dimmIndex > 0)
                {
                    bufferAddress = 0xA0 + (dimmIndex * 0x02);
                }
                else
                {
                    bufferAddress = 0xA0;
                }

                // Registers 0xB0 and 0xB1 are read first because the profile bytes are consulted
                // only when these two match the expected pair.
                activeRegister = 0xB0;
                bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte);
                if (!bReadback)
                {
                    return bReadback;
                }

                activeRegister = 0xB1;
                bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte1);
                if (!bReadback)
                {
                    return bReadback;
                }

                // Without this signature pair the method returns success with both flags still
                // false, so such a module reports no XMP.
                if (activeByte != 0x0C || activeByte1 != 0x4A)
                {
                    bReadback = true;
                    return bReadback;
                }

                // A nonzero byte at 0xBA sets XMP1 and a nonzero byte at 0xDD sets XMP2. A failed
                // read here only leaves that one flag false, and the method still returns true.
                activeRegister = 0xBA;
                bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte2);
                if (bReadback)
                {
                    bSupportXMP1 = activeByte2 != 0;
                }

                activeRegister = 0xDD;
                bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte2);
                if (bReadback)
                {
                    bSupportXMP2 = activeByte2 != 0;
                }

                bReadback = true;
            }
            catch
            {
                // An exception returns false and keeps any flag that was already set.
                bReadback = false;
            }

            return bReadback;
        }

        /// <summary>
        /// Checks the memory supporty XMP1 or not.
        /// </summary>
        /// <param name="dimmIndex">Index of the dimm.</param>
        /// <param name="bSupport">if set to <c>true</c> support XMP.</param>
        /// <returns></returns>
        [Obsolete("use CheckSupportStatus4XMP function")]
        private bool CheckSupportStatus4XMP1(uint dimmIndex, out bool bSupport)
        {
            bool bReadback = false;
            uint bufferAddress = 0;
            uint activeRegister = 0;
            byte activeByte = 0;
            byte activeByte1 = 0;

            bSupport = false;

            if (this.m_smbusCommandManager == null)
            {
                return bReadback;
            }

            //DIMMs are located in the range 0x50 to 0x57 (including up to 8 SDP devices).
            if (dimmIndex > 0)
            {
                bufferAddress = 0xA0 + (dimmIndex * 0x02);
            }
            else
            {
                bufferAddress = 0xA0;
            }

            activeRegister = 0xB0;
            bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte);
            if (!bReadback)
            {
                return bReadback;
            }

            activeRegister = 0xBA;
            bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte1);
            if (!bReadback)
            {
                return bReadback;
            }

            if (activeByte == 0x0C && activeByte1 != 0x00)
            {
                bSupport = true;
            }

            return bReadback;
        }

        [Obsolete("use CheckSupportStatus4XMP function")]
        private bool CheckSupportStatus4XMP2(uint dimmIndex, out bool bSupport)
        {
            bool bReadback = false;
            uint bufferAddress = 0;
            uint activeRegister = 0;
            byte activeByte = 0;
            byte activeByte1 = 0;

            bSupport = false;

            if (this.m_smbusCommandManager == null)
            {
                return bReadback;
            }

            //DIMMs are located in the range 0x50 to 0x57 (including up to 8 SDP devices).
            if (dimmIndex > 0)
            {
                bufferAddress = 0xA0 + (dimmIndex * 0x02);
            }
            else
            {
                bufferAddress = 0xA0;
            }

            activeRegister = 0xB0;
            bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte);
            if (!bReadback)
            {
                return bReadback;
            }

            activeRegister = 0xDD;
            bReadback = this.m_smbusCommandManager.ReadByte(bufferAddress, activeRegister, out activeByte1);
            if (!bReadback)
            {
                return bReadback;
            }

            if (activeByte == 0x0C && activeByte1 != 0x00)
            {
                bSupport = true;
            }

            return bReadback;
        }
    }
}
