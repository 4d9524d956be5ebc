using System;
using System.Linq;
using Norrano.Utilities;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Variant for the IT8795E only. It mounts the H2RAM window directly, with no enable step and
    /// no bridge step.
    /// </summary>
    class ITH2RamBinFirmwareVersion87952 : ITH2RamBinFirmwareVersion
    {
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
        public ITH2RamBinFirmwareVersion87952(ChipModels chip, uint h2ramAddressBits, byte version)
            : base()
        {
            bool supported = false;

            ITH2RamBinFirmwareVersionInfo currentFirmwareVersion = null;

            IT879x2H2RAMBaseAddressRegisterValue it879xRegisterValue = null;

            if (chip == ChipModels.IT8795E)
                supported = true;

            // Any other chip throws before any state is set.
            if (supported == false)
                throw new NotSupportedException();

            /* H2RAMBaseAddressSet (STEP-1 on setting H2RAM Window enabling and base address)
             *   -> Update the h2ram address bit
             *   -> Clean all of the offset to zero */
            ECAddressMap.BaseAddress = 0;

            //Set the chip model
            ChipModel = chip;
            this.Version = version;

            GpioAddress = 0;
            IsSupported = false;

            FirmwareVersion = new ITH2RamBinFirmwareVersionInfo();

            //Test if this is a IT879xValue object
            it879xRegisterValue = H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (it879xRegisterValue != null)
            {
                //Set the chip model
                it879xRegisterValue.ChipModel = chip;
            }

            // The address, offset and map reset must be in place before RetrieveIT879xVersion runs
            // below.
            H2RAMBaseAddressSet.RegisterValue.Value =  h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            try
            {
                RetrieveIT879xVersion(out currentFirmwareVersion);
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


        #region Methods(1)

        /// <summary>
        ///     Retrieves the IT879x version contents from EC space.
        /// </summary>
        protected override void RetrieveIT879xVersion(out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            bool success = false;

            bool created = false;
            System.Threading.Mutex mtx = null;
            bool stainlessMutex = false;

            pCurrentFirmwareVersion = null;

            try
            {
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false) ||
                    (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    mtx = new System.Threading.Mutex(stainlessMutex, this.H2RAMBaseAddressSet.MutexName, out created);
                    if (stainlessMutex == false)
                    { mtx.WaitOne(); }
                }

                //Maps the memory address space that is used for sharing.
                success = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (success == false)
                    return;

                RetrieveIT879xVersionFromH2RAM(out pCurrentFirmwareVersion);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Only the mount and the mutex are undone here, since nothing else was changed.
                if (success == true)
                    UnmountShareMemory();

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
    }
}
