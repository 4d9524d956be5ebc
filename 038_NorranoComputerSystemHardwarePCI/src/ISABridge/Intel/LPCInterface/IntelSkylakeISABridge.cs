/*
 * Adds a switch for a shared-memory decode to the Intel bridge, driven by a window address looked
 * up once in the constructor. EnableShareMemory reads the current decode and range values and uses
 * CheckEnableShareMemory to decide whether sharing is already on. If a change is needed, it writes
 * the new pair first to a 512-byte memory window at HiddenConfigurationBaseAddress and then to the
 * bridge registers, pausing Timeout after each write. The window address comes from the value at
 * offset 0x10 of bus 0, device 31, function 1. When none is found it stays 0, and
 * EnableShareMemory then returns false without touching hardware.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    using System;
    using System.Management;
    using System.Threading;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters;
    using Norrano.Win32.YCC.IO;
    using Norrano.Utilities;

    public class IntelSkylakeISABridge : IntelISABridge
    {
        public IntelSkylakeISABridge()
        {
            // Initialize
            uint hwmBA = 0;

            // There is no fallback here: a failed lookup leaves HiddenConfigurationBaseAddress at
            // 0.
            this.RetrieveConfigurationBaseAddress( out hwmBA );
            this.HiddenConfigurationBaseAddress = hwmBA;
        }

        /// <summary>
        /// Member is to save HWMonitor Device Configuration Base Address.
        /// </summary>
        public uint HiddenConfigurationBaseAddress
        {
            get;
            set;
        }

        // By SIO
        public override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            // Initialize
            bool IsEnable = false;
            uint currentBiosDecodeEnable;
            uint currentLpcMemoryRange;
            uint nextBiosDecodeEnable;
            uint nextLpcMemoryRange;
            bool isReverseBit;
            bool mutexIsNew = false;
            bool initiallyOwned = false;
            Mutex mutex = null;

            pPreviousEnableStatus = false;

            // Return if not detect Share Memory BA
            if( this.HiddenConfigurationBaseAddress == 0 ) {
                return IsEnable;
            }

            try
            {
                // get semaphone
                mutex = new Mutex(initiallyOwned, MutexName, out mutexIsNew);
                // initiallyOwned is false, so this always waits on the named mutex before any
                // register is read.
                if( !(initiallyOwned && mutexIsNew) ) {
                    mutex.WaitOne();
                }

                // isReverseBit is the opposite of the requested state. It is passed with the
                // current values to CheckEnableShareMemory, whose result becomes
                // pPreviousEnableStatus.
                isReverseBit = ( bEnable == true ) ? (false) : (true);

                this.RetrieveRegisterValue4ShareMemory(out currentBiosDecodeEnable, out currentLpcMemoryRange);
                pPreviousEnableStatus = this.CheckEnableShareMemory(currentBiosDecodeEnable, currentLpcMemoryRange, isReverseBit);
                // Already in the requested state, so the method returns true without writing. The
                // finally block still releases the mutex.
                if(bEnable == pPreviousEnableStatus) {
                    IsEnable = true;
                    return IsEnable;
                }

                // Write Share Memory
                if( bEnable )
                {
                    // Enabling applies ZeroBit to bit 0 of the decode value and BitSet to bit 0 of
                    // the range; disabling applies them the other way round.
                    nextBiosDecodeEnable = BitWiseHelper.ZeroBit(currentBiosDecodeEnable, 0);
                    nextLpcMemoryRange   = BitWiseHelper.BitSet(currentLpcMemoryRange, 0);
                }
                else
                {
                    nextBiosDecodeEnable = Convert.ToUInt32(BitWiseHelper.BitSet(currentBiosDecodeEnable, 0));
                    nextLpcMemoryRange   = Convert.ToUInt32(BitWiseHelper.ZeroBit(currentLpcMemoryRange, 0));
                }

                // Update Hidden Register
                this.UpdateHiddenRegisterValue4ShareMemory(nextBiosDecodeEnable, nextLpcMemoryRange);
                // The window is written before the bridge registers. An error inside the window
                // write is printed and not passed on, so the register update below still runs.
                Thread.Sleep( this.Timeout );

                // Update Register
                this.UpdateRegisterValue4ShareMemory(nextBiosDecodeEnable, nextLpcMemoryRange);
                Thread.Sleep( this.Timeout );

                IsEnable = true;
            }
            catch
            {
                // Any failure, including one from the register update, gives false.
                // pPreviousEnableStatus keeps whatever was read before the failure.
                IsEnable = false;
            }
            finally
            {
                // release semaphone
                if(mutex != null) {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
                }
            }

            return IsEnable;
        }

        /// <summary>
        /// Maps 512 bytes of bus 0, device 31, function 1, sets 0xE1 to 0x10 if it holds anything
        /// else, and reads the value at 0x10. It rejects 0 and 0xFFFFFFFF, then keeps the top byte
        /// and adds 0xEF2700, so 0xFD000004 gives 0xFDEF2700. 0xE1 is put back in finally, and any
        /// caught exception yields 0.
        /// </summary>
        protected void RetrieveConfigurationBaseAddress(out uint pConfigurationBaseAddress)
        {
            uint configAddress = 0;
            uint busNumber = 0;
            uint deviceNumber = 31;
            uint functionNumber = 1;
            uint registerOffset = 0;
            bool bResetIndexPort = false;
            uint updBase = 0;
            uint hwmBase = 0;
            bool bReset80 = false;
            byte formerIndexPortValue = 0xFF;
            UnsafeMemoryStream configurationSpaceMemoryAccess = null;

            pConfigurationBaseAddress = 0;

            try
            {
                PciDeviceAddressParser pciAddressParser = new PciDeviceAddressParser();
                configurationSpaceMemoryAccess = new UnsafeMemoryStream();

                // Mount config space
                registerOffset = 0;
                configAddress = pciAddressParser.ToConfigAddressUInt32(
                    busNumber, deviceNumber, functionNumber, registerOffset
                );
                if( configAddress == 0 ) {
                    return;
                }
                configurationSpaceMemoryAccess.MountMemory(
                    configAddress, 512UL
                );

                // Retrieve Reset 80h Port value
                registerOffset = 0xE1;
                formerIndexPortValue = configurationSpaceMemoryAccess.ReadByte(registerOffset, out bReset80);
                // When 0xE1 already holds 0x10, nothing is written here and finally leaves it
                // alone.
                if( formerIndexPortValue != 0x10 ) {
                    bResetIndexPort = true;
                    // Change to Enable 80h index port
                    registerOffset = 0xE1;
                    configurationSpaceMemoryAccess.WriteByte( registerOffset,
                                                              0x10);
                    Thread.Sleep( Timeout );
                }

                // Retrieve UPD BA value
                registerOffset = 0x10;
                updBase = configurationSpaceMemoryAccess.ReadUInt32(registerOffset, out bReset80);
                if( (updBase == 0) || (updBase == 0xFFFFFFFF)) {
                    return;
                }

                // Translate UPD to HWM BAse Address
                hwmBase = (updBase & 0xFF000000);
                hwmBase += 0xEF2700;

                // Return HWM Base Address
                pConfigurationBaseAddress = hwmBase;
            }
            catch
            {
                pConfigurationBaseAddress = 0;
            }
            finally
            {
                // Runs on the early returns too, so a changed 0xE1 is always written back to the
                // byte read before.
                if( bResetIndexPort == true) {
                    // Restore to Disable I/Pxxx index port
                    registerOffset = 0xE1;
                    configurationSpaceMemoryAccess.WriteByte( registerOffset,
                                                              formerIndexPortValue );
                    Thread.Sleep( Timeout );
                }

                // Unmount config space
                configurationSpaceMemoryAccess?.UnmountMemory();
            }

        }
        /// <summary>
        /// Writes the range to window offset 0x40 and the decode value to 0x44 inside a 512-byte
        /// mapping. It is skipped when the base is 0 or the mapping fails. Errors go to the console
        /// and are not passed on, so EnableShareMemory cannot see them.
        /// </summary>
        protected void UpdateHiddenRegisterValue4ShareMemory(uint lpcBiosDecodeEnable, uint lpcMemoryRange)
        {
            // Initialize
            uint hwmBaseAddress = 0;
            uint registerOffset = 0;
            UnsafeMemoryStream magicHWInfoBoardRegisterAccess = null;

            // Return if not detect Share Memory BA
            if( this.HiddenConfigurationBaseAddress == 0 ) {
                return;
            }

            magicHWInfoBoardRegisterAccess = new UnsafeMemoryStream();
            try
            {
                // Mount MagicHWInfoBoard register
                hwmBaseAddress = this.HiddenConfigurationBaseAddress;
                registerOffset = 512;

                if ( magicHWInfoBoardRegisterAccess.MountMemory(hwmBaseAddress, registerOffset) == false ) {
                    return;
                }

                // Write 2E-2F/4E-4F decode
                registerOffset = 0x40;
                magicHWInfoBoardRegisterAccess.WriteUInt32(registerOffset, lpcMemoryRange);

                registerOffset = 0x44;
                magicHWInfoBoardRegisterAccess.WriteUInt32(registerOffset, lpcBiosDecodeEnable);
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                // Unmount MagicHWInfoBoard register
                magicHWInfoBoardRegisterAccess?.UnmountMemory();
            }
        }
    }
}
