using System;
using System.Linq;
using Norrano.Utilities;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Variant for targets that reach H2RAM by opening an ISA bridge decode range, rather than by
    /// the enable step used in the base class. The window address is a 32-bit value.
    /// </summary>
    class ITH2RamBinFirmwareVersionMMIO : ITH2RamBinFirmwareVersion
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
        public ITH2RamBinFirmwareVersionMMIO(ChipModels chip, UInt32 h2ramAddressBits, byte version)
            : base()
        {
            bool supported = false;

            ITH2RamBinFirmwareVersionInfo currentFirmwareVersion = null;

            IT879x2H2RAMBaseAddressRegisterValue it879xRegisterValue = null;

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

            this.FirmwareVersion = new ITH2RamBinFirmwareVersionInfo();

            //Test if this is a IT879xValue object
            it879xRegisterValue = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (it879xRegisterValue != null)
            {
                //Set the chip model
                it879xRegisterValue.ChipModel = chip;
            }

            // Order matters: the chip model is set first, then the address, offset and map reset,
            // so that RetrieveIT879xVersion sees the final window.
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            try
            {
                this.RetrieveIT879xVersion(out currentFirmwareVersion);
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

        /// <summary>
        ///     Retrieves the IT879x version contents from EC space.
        /// </summary>
        protected override void RetrieveIT879xVersion(out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            bool success = false;

            ISABridgeSwitchManagement decodeAddress = null;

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

                // The bridge range is derived from the base address that this register-value type
                // computes from the raw bits.
                IT879xH2RAMBaseAddressRegisterValue it879xRegisterValue = new IT879xH2RAMBaseAddressRegisterValue(this.H2RAMBaseAddressSet.RegisterValue.Value);

                //Initialize the DecodeAddress object to control the hardware state
                decodeAddress = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd, it879xRegisterValue.BaseAddress);
                // When the bridge is unsupported or cannot be opened, no mount is tried and the
                // out value stays null.
                if (decodeAddress.IsSupported == false)
                    return;

                //Open the necessary bridge address for the communication between the CPU and EC space.
                if (decodeAddress.Activate(DecodeAddressActionTypes.MMIO) == false)
                    return;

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
                // The bridge switch is always set back to Default0 once it has been created, even
                // if activating it failed. The mutex is released last.
                if (success == true)
                    UnmountShareMemory();

                //Back to default setting of ISA bridge switch
                if (decodeAddress != null)
                    decodeAddress.Activate(DecodeAddressActionTypes.Normal);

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
