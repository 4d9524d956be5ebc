/*
 * Reads register 0x2C, the Extended 2 multi-function pin selection register of the IT879x, through
 * the register/value port pair given to the constructor (0x4E/0x4F by default) and decodes two of
 * its bits. ReadExtended2MultiFunctionPinSelection holds the named mutex, enters configuration
 * mode when TestCode asks for it and undoes both in finally. IsVinXFunctionSelection compares the
 * decoded VIN3 source with the value the caller wants.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber
{
    using System;
    using System.Threading;

    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

    public class IT879xGlobalConfigurationRegister : GlobalConfigurationRegister
    {
        protected const byte IT87_EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER = 0x2C;

        public IT879xGlobalConfigurationRegister()
            : this(ChipModels.Unknown, 0x4E, 0x4F)
        {

        }

        public IT879xGlobalConfigurationRegister(
            ChipModels newChipModel, int newRegisterPort, int newValuePort)
            : base(newChipModel, newRegisterPort, newValuePort)
        { }

        /// <summary>
        /// Returns false when the read fails, even when the wanted value is InternalVoltageDivider,
        /// the default the out value holds on failure.
        /// </summary>
        public bool IsVinXFunctionSelection(VinXFunctionTypes targetFunctionSelection)
        {
            bool ret = false;

            bool currentFSPIEnable = false;
            VinXFunctionTypes currentVin3FunctionSelection = VinXFunctionTypes.InternalVoltageDivider;

            if (!this.ReadExtended2MultiFunctionPinSelection(out currentFSPIEnable, out currentVin3FunctionSelection))
            {
                return ret;
            }

            ret = (targetFunctionSelection == currentVin3FunctionSelection);

            return ret;
        }

        public bool ReadExtended2MultiFunctionPinSelection(
            out bool pbCurrentFSPIEnable,
            out VinXFunctionTypes pCurrentVin3FunctionSelection)
        {
            bool ret = false;

            ushort targetRegisterPort = 0;
            ushort targetValuePort = 0;
            byte tmpValue = 0;

            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;
            bool mbpnpModeMutexOwned = false;

            pbCurrentFSPIEnable = false;
            pCurrentVin3FunctionSelection = VinXFunctionTypes.InternalVoltageDivider;

            try
            {
                // Convert.ToUInt16 throws OverflowException for a port outside 0 to 65535, and the
                // catch turns that into false.
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mbpnpModeMutex = new Mutex(mbpnpEntry, MutexName4MBPnPMode, out mbpnpModeMutexCreatedNew);
                // mbpnpEntry stays false, so ownership is tracked in its own flag. The flag
                // becomes true only after a successful or abandoned wait, and only then does
                // finally call ReleaseMutex.
                mbpnpModeMutexOwned = mbpnpEntry & mbpnpModeMutexCreatedNew;
                if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                {
                    try { mbpnpModeMutexOwned = mbpnpModeMutex.WaitOne(MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpModeMutexOwned = true; }
                    if (!mbpnpModeMutexOwned)
                    {
                        return ret;
                    }
                }

                //IT87Enter(registerPort) if necessary
                if (this.TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    this.IT87Enter(targetRegisterPort);
                    ite87Enter = true;
                }

                // The register is read with no Select before it.
                tmpValue = this.ReadByte(targetRegisterPort, targetValuePort, IT87_EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER);

                // Bit 3 gives the FSPI flag and bit 0 the VIN3 source. Example: 0x09 yields FSPI
                // true with ExternalVoltageSensor, and 0x08 yields FSPI true with
                // InternalVoltageDivider.
                pbCurrentFSPIEnable = (((tmpValue >> 3) & 0x01) == 0x01) ? true : false;
                pCurrentVin3FunctionSelection = (((tmpValue) & 0x01) == 0x01) ? VinXFunctionTypes.ExternalVoltageSensor : VinXFunctionTypes.InternalVoltageDivider;

                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (ite87Enter)
                {
                    this.IT87Exit(targetRegisterPort, targetValuePort);
                    ite87Enter = false;
                }
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpModeMutexOwned)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }
            }

            return ret;
        }
    }
}
