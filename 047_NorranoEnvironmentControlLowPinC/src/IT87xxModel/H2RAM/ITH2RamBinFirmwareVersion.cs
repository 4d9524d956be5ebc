using System;
using Norrano.Utilities;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Reads the four version bytes for EC1 from shared host RAM (H2RAM), starting at EC space
    /// offset 0x0A00. Only the IT8790F and IT8791E are accepted by this constructor.
    /// </summary>
    class ITH2RamBinFirmwareVersion : ITH2RamBase
    {
        #region Constants(8)

        protected const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
        protected const int EC_SPACE_OFFSET_BASE = 0x0A00;
        protected const int EC_SPACE_OFFSET_EC1_VER_SERIAL = 0x00;
        protected const int EC_SPACE_OFFSET_EC1_VER_MB = 0x01;
        protected const int EC_SPACE_OFFSET_EC1_VER_MAIN = 0x02;
        private const int EC_SPACE_OFFSET_EC1_VER_SUB = 0x03;
        private const int EC_SPACE_OFFSET_EC2_VER_SERIAL = 0x04;
        private const int EC_SPACE_OFFSET_EC2_VER_MB = 0x05;
        private const int EC_SPACE_OFFSET_EC2_VER_MAIN = 0x06;
        private const int EC_SPACE_OFFSET_EC2_VER_SUB = 0x07;

        #endregion


        #region .Ctors(2)

        /// <summary>
        ///     Instance a ITH2RamFirmwareVersion object.
        /// </summary>
        public ITH2RamBinFirmwareVersion()
            : base()
        {
        }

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
        public ITH2RamBinFirmwareVersion(ChipModels chip, ushort h2ramAddressBits, byte version)
            : base()
        {
            bool supported = false;

            ITH2RamBinFirmwareVersionInfo currentFirmwareVersion = null;

            if ((chip == ChipModels.IT8790F) ||
                (chip == ChipModels.IT8791E))
                supported = true;

            // Any other chip model throws NotSupportedException before any hardware is touched.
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

            // FirmwareVersion always starts as all zeros. It stays that way when the read fails or
            // returns a zero serial.
            this.FirmwareVersion = new ITH2RamBinFirmwareVersionInfo();

            this.H2RAMBaseAddressSet.RegisterValue.Value =  h2ramAddressBits;
            // This offset, combined with the window address bits, places offsets 0x00 to 0x07 of
            // the version block in the mapped window.
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            try
            {
                // Exceptions from the retrieval are swallowed. The object is then left with
                // IsSupported false and a zeroed FirmwareVersion.
                this.RetrieveIT879xVersion(out currentFirmwareVersion);
                // A serial byte of 0 is treated as "no firmware present", even when all four reads
                // succeeded.
                if (currentFirmwareVersion != null &&
                    currentFirmwareVersion.Serial > 0)
                {
                    FirmwareVersion.Serial = currentFirmwareVersion.Serial;
                    FirmwareVersion.Motherboard = currentFirmwareVersion.Motherboard;
                    FirmwareVersion.Main = currentFirmwareVersion.Main;
                    FirmwareVersion.Sub = currentFirmwareVersion.Sub;

                    this.IsSupported = true;
                }
            }
            catch (Exception)
            { }
            return;
        }

        #endregion


        #region Properties(1)

        public ITH2RamBinFirmwareVersionInfo FirmwareVersion { get; protected set; }

        #endregion

        #region Methods(4)

        //Protected Methods

        protected virtual void RetrieveIT879xVersion(out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            bool success = false;

            bool needEnableShareMemory = false;

            bool created = false;
            System.Threading.Mutex mtx = null;
            bool stainlessMutex = false;

            pCurrentFirmwareVersion = null;

            try
            {
                // The mutex is taken only when a name is configured. The second test adds nothing,
                // because a non-empty name already passes the first test. Without a name, access
                // is not serialized between processes.
                if((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)||
                   (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    mtx = new System.Threading.Mutex(stainlessMutex, this.H2RAMBaseAddressSet.MutexName, out created);
                    if (stainlessMutex == false)
                    { mtx.WaitOne(); }
                }

                //Enables the h2ram memory map for accessing.
                if (EnableShareMemory(true, out needEnableShareMemory) == false)
                    return;

                //Maps the memory address space that is used for sharing.
                success = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (success == false)
                    return;

                this.RetrieveIT879xVersionFromH2RAM(out pCurrentFirmwareVersion);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmount runs only after a successful mount. The window is disabled only
                // when it was not enabled before this call.
                if (success == true)
                    UnmountShareMemory();

                if (needEnableShareMemory == false)
                    EnableShareMemory(false);

                /* Return mutex */
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }
        }

        /// <summary>
        /// Reads serial, motherboard, main and sub in that order and stops at the first failed
        /// read. If any read fails, the out value stays null rather than being partially filled.
        /// </summary>
        protected void RetrieveIT879xVersionFromH2RAM(out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            int offset = 0;
            byte ec1_ver_serial = 0;
            byte ec1_ver_MB = 0;
            byte ec1_ver_main = 0;
            byte ec1_ver_sub = 0;

            bool success = false;

            pCurrentFirmwareVersion = null;

            //EC1 (Serial)
            offset = EC_SPACE_OFFSET_EC1_VER_SERIAL;
            ec1_ver_serial = ReadByteEx(offset, out success);
            if (success == false)
                return;

            //EC1 (MB)
            offset = EC_SPACE_OFFSET_EC1_VER_MB;
            ec1_ver_MB = this.ReadByteEx(offset, out success);
            if (success == false)
                return;

            //EC1 (main)
            offset = EC_SPACE_OFFSET_EC1_VER_MAIN;
            ec1_ver_main = this.ReadByteEx(offset, out success);
            if (success == false)
                return;

            //EC1 (sub)
            offset = EC_SPACE_OFFSET_EC1_VER_SUB;
            ec1_ver_sub = this.ReadByteEx(offset, out success);
            if (success == false)
                return;

            pCurrentFirmwareVersion = new ITH2RamBinFirmwareVersionInfo()
            {
                Serial = ec1_ver_serial,
                Motherboard = ec1_ver_MB,
                Main = ec1_ver_main,
                Sub = ec1_ver_sub,
            };

            return;
        }

        #endregion
    }
}
