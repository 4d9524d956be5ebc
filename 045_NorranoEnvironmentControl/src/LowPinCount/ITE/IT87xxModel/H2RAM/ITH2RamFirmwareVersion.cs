/*
 * Reads a firmware main and sub version byte from an H2RAM window for the IT8790F or IT8791E. The
 * constructor rejects other chips and works out the window address. It serializes access through a
 * named mutex when a name is set, then enables and maps shared memory and reads the two bytes. It
 * sets Supported only when that read yields a nonzero pair. The finally block unmaps, disables and
 * releases whatever was acquired, and any exception leaves Supported false.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    class ITH2RamFirmwareVersion : ITH2RamBase
    {
        private const int MAX_EC_SPACE_BUFFER_SIZE              = 0xFF;

        // ITE 8791E Check Firmware Version
        private const int EC_SPACE_OFFSET_BASE                  = 0xA00;
        private const int EC_SPACE_OFFSET_EC1_VER_MAIN          = 0;
        private const int EC_SPACE_OFFSET_EC1_VER_SUB           = 1;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE0         = 2;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE1         = 3;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE2         = 4;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE3         = 5;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE4         = 6;

        public ITH2RamFirmwareVersion( ChipModels chip, ushort h2ramAddressBits, Byte version )
        {
            bool bResult = false;
            bool bSupportChip = false;
            int nMainVersion = 0;
            int nSubVerxion = 0;

            // Any other chip model throws before a single property is assigned.
            if ( chip == ChipModels.IT8790F ||
                 chip == ChipModels.IT8791E )
                bSupportChip = true;

            if ( !bSupportChip )
                throw new NotSupportedException(); // Not supported

            BaseAddress     = 0;
            ChipModel       = chip;
            Version         = version;
            AddressRegister = 0;
            DataRegister    = 0;
            GpioAddress     = 0;
            // Starts false and only becomes true as the last step of the try block, so every early
            // return reports an unsupported instance.
            Supported       = false;

            UInt32 wH2ramBaseAddress = h2ramAddressBits;
            // The address bits go into bits 16 and up under a fixed 0xFF top byte; for example
            // 0x12 gives 0xFF120000, and adding 0xA00 yields 0xFF120A00.
            UInt32 dwH2RamBaseAddress = 0xFF000000 | (wH2ramBaseAddress << 16);
                   dwH2RamBaseAddress += EC_SPACE_OFFSET_BASE;

            H2RamBaseAddress = dwH2RamBaseAddress;
            H2RamPhysicalAddress = 0x0;

            bool bResumeMapping = false;
            bool bUseShareMemory = false;
            bool bFirstAccessMemory = false;
            System.Threading.Mutex InstanceMutex = null;
            try
            {
                //
                // Make sure the system mutex is exist.
                //
                if ( !String.IsNullOrEmpty( MutexName ) || !String.IsNullOrWhiteSpace( MutexName ) )
                {
                    // If the mutex already existed, ownership is not granted here, so WaitOne
                    // blocks until the current holder releases it.
                    InstanceMutex = new System.Threading.Mutex( true, MutexName, out bFirstAccessMemory );
                    if ( !bFirstAccessMemory )
                    {
                        InstanceMutex.WaitOne();
                    }
                }

                // The flag returned here decides whether the finally block turns shared memory off
                // again.
                bResult = EnableShareMemory( true, out bUseShareMemory );
                if ( bResult == false )
                    return;

                // Maps a 0xFF-byte view; bResumeMapping also tells the finally block whether to
                // unmap.
                bResumeMapping = MountShareMemory( MAX_EC_SPACE_BUFFER_SIZE );
                if ( !bResumeMapping )
                    return ;

                // Get Main Version
                RetrieveIT8791Version( out nMainVersion, out nSubVerxion );
                // A zero pair means the read failed, since RetrieveIT8791Version leaves both
                // outputs zero on any failed byte read.
                if ( nMainVersion == 0 && nSubVerxion == 0 )
                    return;

                MainVersion = nMainVersion;
                SubVersion = nSubVerxion;

                Supported = true;
            }
            catch
            {
                Supported = false;
            }
            finally
            {
                // Unmap the view of share memory
                if ( bResumeMapping )
                    UnmountShareMemory();

                // Disable the share memory function
                if ( !bUseShareMemory )
                    EnableShareMemory( false );

                if ( InstanceMutex != null )
                    InstanceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// These stay 0 unless the constructor succeeds.
        /// </summary>
        public int   MainVersion{ get; protected set; }
        public int   SubVersion{ get; protected set; }

        /// <summary>
        /// Reads offsets 0 and 1 of the mapped window. It assigns the outputs only after both reads
        /// succeed, so a partial result is never returned.
        /// </summary>
        private void RetrieveIT8791Version( out int pMainVersion, out int pSubVerxion )
        {
            int nAddress = 0;
            Byte bMainVersion = 0;
            Byte bSubVersion = 0;
            bool bResult = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            // Get Main Version
            nAddress = EC_SPACE_OFFSET_EC1_VER_MAIN;
            bMainVersion = ReadByteEx( (UInt32)nAddress, out bResult );
            if ( !bResult )
                return;

            // Get Sub Version
            nAddress = EC_SPACE_OFFSET_EC1_VER_SUB;
            bSubVersion = ReadByteEx( (UInt32)nAddress, out bResult );
            if ( !bResult )
                return;

            pMainVersion = bMainVersion;
            pSubVerxion = bSubVersion;
        }

    }
}
