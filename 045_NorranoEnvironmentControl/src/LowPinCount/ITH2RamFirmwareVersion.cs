/*
 * Reads a two-byte firmware version from an embedded controller's shared memory window and records
 * whether detection succeeded. The constructor rejects unsupported chip models and computes the
 * window address. Then, under an optional named mutex, it enables and mounts shared memory and
 * reads the version bytes through RetrieveIT8791Version. Only a nonzero version sets MainVersion,
 * SubVersion and Supported, and the finally block undoes the mount, the enabling and the mutex.
 */
namespace Norrano.EnvironmentControl.LowPinCount{
    using System;
    using System.Threading;
    /// <summary>
    /// IT8791[EC1, EC2] ram firmware version.
    /// </summary>
    internal class ITH2RamFirmwareVersion : ITH2RamBase{
        /// <summary>
        /// Max. ec space buffer size.
        /// </summary>
        private const int MAX_EC_SPACE_BUFFER_SIZE = 0xff;
        /// <summary>
        /// offset base.
        /// </summary>
        private const int EC_SPACE_OFFSET_BASE = 0xa00;
        private const int EC_SPACE_OFFSET_EC1_VER_MAIN = 0x0;
        private const int EC_SPACE_OFFSET_EC1_VER_SUB = 0x1;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE0 = 0x2;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE1 = 0x3;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE2 = 0x4;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE3 = 0x5;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE4 = 0x6;

        /// <summary>
        /// initializes a new instance of IT8791 class object.
        /// </summary>
        public ITH2RamFirmwareVersion(ChipModels chip, ushort h2ramAddressBits, byte version){
            //Check if support.
            bool isSupported = false;
            // Any model other than these two throws before any property is set.
            if (chip == ChipModels.IT8790F || chip == ChipModels.IT8791E){
                isSupported = true;
            }
            if (!isSupported){
                throw new NotSupportedException();
            }
            //initialize properties
            this.BaseAddress = 0;
            this.ChipModel = chip;
            this.Version = version;
            this.AddressRegister = 0;
            this.DataRegister = 0;

            this.GpioAddress = 0;

            // Supported stays false on every early return and exception, and only a nonzero
            // version read turns it true.
            this.Supported = false;

            UInt16 h2ramAddress = h2ramAddressBits;
            // The high byte is forced to 0xFF and the given bits fill bits 16 and up; for example,
            // 0x00A0 gives 0xFFA00000, and the offset below makes it 0xFFA00A00.
            UInt32 addr = 0xFF000000u | (((UInt32)h2ramAddress) << 16);
            addr += EC_SPACE_OFFSET_BASE; //Explicit offset
            this.H2RamBaseAddress = addr;
            this.H2RamPhysicalAddress = 0;

            var shareMemoryLocked = false;
            var shareMemoryEnabled = false;
            var gotFirstOwnership = false;

            Mutex mutex = null;
            try{
                if (!string.IsNullOrEmpty(MutexName)
                    || !string.IsNullOrWhiteSpace(MutexName)){
                    // If another holder already owns the named mutex, WaitOne blocks until it is
                    // released, so concurrent users never touch shared memory at once.
                    mutex = new Mutex(true, MutexName, out gotFirstOwnership);
                    if (!gotFirstOwnership){
                        mutex.WaitOne();
                    }
                }
                EnableShareMemory(true, out shareMemoryEnabled);
                // If mounting fails, the constructor returns with Supported false and the finally
                // block still runs its cleanup.
                shareMemoryLocked = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!shareMemoryLocked){
                    return;
                }
                int mainVersion;
                int subVersion;
                this.RetrieveIT8791Version(out mainVersion, out subVersion);
                // A 0/0 result covers both failed reads and a blank version, and both count as not
                // detected.
                if (mainVersion == 0 && subVersion == 0){
                    return;
                }
                //Got it...
                this.MainVersion = mainVersion;
                this.SubVersion = subVersion;
                this.Supported = true;
            } catch{
                this.Supported = false;
            } finally{
                // Cleanup runs in reverse order of setup: unmount, then turn shared memory off
                // only when the out flag from enabling came back false, then release the mutex.
                if (shareMemoryLocked){
                    this.UnmountShareMemory();
                }
                if (!shareMemoryEnabled){
                    this.EnableShareMemory(false);
                }
                if (mutex != null){
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// These stay 0 unless detection succeeded.
        /// </summary>
        public int MainVersion { get; protected set; }
        public int SubVersion{ get; protected set; }
        /// <summary>
        /// Read the main and sub version bytes.
        /// </summary>
        /// <param name="pMainVersion"></param>
        /// <param name="pSubVerxion"></param>
        private void RetrieveIT8791Version(out int pMainVersion, out int pSubVerxion){
            var address = 0;
            var mainVersion = (byte)0x00;
            var subVersion = (byte)0x00;
            var suc = false;


            // Zeroing the outputs first means any failed read reports 0/0 to the caller.
            pMainVersion = 0;
            pSubVerxion = 0;

            //Get main version
            address = EC_SPACE_OFFSET_EC1_VER_MAIN;
            // Each read stops at the first failure, so a main byte is never reported without its
            // sub byte.
            mainVersion = this.ReadByteEx(address, out suc);
            if (!suc){
                return;
            }
            //Get sub version
            address = EC_SPACE_OFFSET_EC1_VER_SUB;
            subVersion = this.ReadByteEx(address, out  suc);
            if (!suc){
                return;
            }
            pMainVersion = mainVersion;
            pSubVerxion = subVersion;
        }
    }
}
