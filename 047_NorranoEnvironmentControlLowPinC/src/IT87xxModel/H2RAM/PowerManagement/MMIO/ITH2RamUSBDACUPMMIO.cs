/*
 * Makes the USB DAC level reader and writer use the ISA bridge's MMIO decoding for the second
 * Super I/O. It overrides only the shared-memory switch, so ITH2RamUSBDACUP's Read and Write turn
 * MMIO on before touching the window and return to Normal decoding afterward.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement.MMIO
{
    public class ITH2RamUSBDACUPMMIO : ITH2RamUSBDACUP
    {
        public ITH2RamUSBDACUPMMIO(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version) :
            base(chip, baseAddress, h2ramAddressBits, version)
        {
        }

        /// <summary>
        /// Returns false, with the previous status false, if the bridge switch is unsupported,
        /// which makes every Read and Write fail at the enable step.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            var result = false;
            var targetH2RamRegister = new IT879xH2RAMBaseAddressRegisterValue(H2RAMBaseAddressSet.RegisterValue.Value);
            var switchMgmt_H2RAM = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd,
                targetH2RamRegister.BaseAddress);
            var NewStates = DecodeAddressActionTypes.None;
            var formerStates = DecodeAddressActionTypes.None;

            pPreviousEnableStatus = false;

            if (!switchMgmt_H2RAM.IsSupported)
            {
                return result;
            }

            switchMgmt_H2RAM.GetCurrentState(out formerStates);
            // The previous status is true only when the bridge was already decoding as MMIO; the
            // requested state is MMIO for enable and Normal for disable.
            pPreviousEnableStatus = formerStates == DecodeAddressActionTypes.MMIO;

            NewStates = bEnable ? DecodeAddressActionTypes.MMIO : DecodeAddressActionTypes.Normal;
            result = switchMgmt_H2RAM.Activate(NewStates);

            return result;
        }
    }
}
