using System;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Older layout in which EC1 main and sub sit at offsets 0x00 and 0x01. The whole read runs
    /// inside the constructor.
    /// </summary>
    class ITH2RamFirmwareVersion : ITH2RamBase
    {
        #region Constants(7)

        private const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
        private const int EC_SPACE_OFFSET_BASE = 0x0A00;
        private const int EC_SPACE_OFFSET_EC1_VER_MAIN = 0x00; //EC1 version number
        private const int EC_SPACE_OFFSET_EC1_VER_SUB = 0x01;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE0 = 0x02;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE1 = 0x03;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE2 = 0x04;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE3 = 0x05;
        private const int EC_SPACE_OFFSET_EC2_VER_BYTE4 = 0x06;

        #endregion


        #region .Ctors(1)

        /// <summary>
        ///     Instance a ITH2RamFirmwareVersion object and set up the base address of H2RAM to access.
        /// </summary>
        /// <param name="h2ramAddressBits">
        ///     Set the bits14-5 that is assigned to the <see cref="ITH2RamBase.H2RAMBaseAddressSet" /> property for
        ///     specifying the base address of H2RAM to access.
        ///     <para />
        ///     Notice: It should be a value beyond X800h (i.e. Bit15~Bit14:10b) and 64-bytes alignment (i.e. Bit13~Bit6:don’t
        ///     care).
        /// </param>
        public ITH2RamFirmwareVersion(ChipModels chip, UInt32 h2ramAddressBits, byte version)
            : base()
        {
            bool supported = false;

            supported = false;
            if ((chip == ChipModels.IT8790F) ||
                (chip == ChipModels.IT8791E))
                supported = true;

            if (supported == false)
                throw new NotSupportedException();

            /* H2RAMBaseAddressSet (STEP-1 on setting H2RAM Window enabling and base address)
             *   -> Update the h2ram address bit
             *   -> Clean all of the offset to zero */
            ECAddressMap.BaseAddress = 0;

            //Set the chip model
            this.ChipModel = chip;
            this.Version = version;

            this.GpioAddress = 0;
            this.IsSupported = false;

            this.H2RAMBaseAddressSet.RegisterValue.Value =  h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            bool success = false ;
            bool needEnableShareMemory = false;

            bool created = false;
            System.Threading.Mutex mtx = null;
            bool stainlessMutex = false;
            try
            {
                if((string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)||
                   (string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName) == false))
                {
                    mtx = new System.Threading.Mutex(stainlessMutex, H2RAMBaseAddressSet.MutexName, out created);
                    if (stainlessMutex == false)
                    { mtx.WaitOne(); }
                }

                //Enables the h2ram memory map for accessing.
                if (this.EnableShareMemory(true, out needEnableShareMemory) == false)
                    return;

                //Maps the memory address space that is used for sharing.
                success = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (success == false)
                    return;

                int mainVersion = 0;
                int subVersion = 0;
                this.RetrieveIT8791Version(out mainVersion, out subVersion);
                // If both bytes are zero, the firmware counts as absent and IsSupported stays
                // false.
                if((mainVersion==0) && (subVersion == 0))
                    return;
                    
                this.MainVersion = mainVersion;
                this.SubVersion = subVersion;
                
                this.IsSupported = true;
                return;
            }
            catch
            {
                // Any exception leaves IsSupported false instead of propagating to the caller.
                this.IsSupported = false;
                return;
            }
            finally
            {
                if (success == true)
                { this.UnmountShareMemory(); }
                // Disable runs only when this call enabled the window (it was not enabled
                // before), in the same order as the enable-based retrieval in
                // ITH2RamBinFirmwareVersion.
                if (needEnableShareMemory == false)
                { this.EnableShareMemory(false); }

                /* Return mutex */
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }
        }

        #endregion


        #region Properties(2)

        public Int32 MainVersion { get; protected set; }
        public Int32 SubVersion { get; protected set; }

        #endregion


        /* Methods */

        #region Methods(2)

        private void RetrieveIT8791Version(out int pMainVersion, out int pSubVerxion)
        {
            int offset = 0;
            byte ec1_main = 0;
            byte ec1_sub = 0;

            bool success = false;

            pMainVersion =  0;
            pSubVerxion = 0;

            //EC1 (main)
            offset = EC_SPACE_OFFSET_EC1_VER_MAIN;
            ec1_main = this.ReadByteEx(offset, out success);
            if (success == false)
                return;

            //EC1 (sub)
            offset = EC_SPACE_OFFSET_EC1_VER_SUB;
            ec1_sub = ReadByteEx(offset, out success);
            if (success == false)
                return;

            pMainVersion = ec1_main;
            pSubVerxion = ec1_sub;

            return;
        }

        #endregion
    }
}
