using System;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    /// <summary>
    /// An interface of handling H2RAM SmartFan High Current version by MMIO accessing.
    /// </summary>
    public class ITH2RamHighAmperageFanHeaderMMIO : ITH2RamHighAmperageFanHeader
    {
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.
        /// <![CDATA[H2RAM.Fan.MultiCurves.H2Ram.MMIO.ITH2RamHighAmperageFanHeaderMMIO]]> class.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamHighAmperageFanHeaderMMIO(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version) : base(chip, baseAddress, h2ramAddressBits, version)
        {
        }

        /// <summary>
        /// This enables or disables shared memory by switching address decoding on the bridge,
        /// using the base address taken from the stored H2RAM bits.
        /// </summary>
        protected override Boolean EnableShareMemory(Boolean bEnable, out Boolean pPreviousEnableStatus)
        {
            Boolean bIsSuccess = false;
            IT879xH2RAMBaseAddressRegisterValue h2ramBaseAddressRegisterValue;
            ISABridgeSwitchManagement h2ramMMIOManagement;
            DecodeAddressActionTypes decodeAddressAction = default(DecodeAddressActionTypes);
            DecodeAddressActionTypes curState = default(DecodeAddressActionTypes);
            //---------------------------
            pPreviousEnableStatus = false;
            //---------------------------
            h2ramBaseAddressRegisterValue = new IT879xH2RAMBaseAddressRegisterValue(this.H2RAMBaseAddressSet.RegisterValue.Value);
            //---------------------------
            h2ramMMIOManagement = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd, h2ramBaseAddressRegisterValue.BaseAddress);
            if (!h2ramMMIOManagement.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            h2ramMMIOManagement.GetCurrentState(out curState);
            // The previous state is recorded before it is changed, so the caller learns whether
            // decoding was already active.
            pPreviousEnableStatus = (curState == DecodeAddressActionTypes.MMIO);
            //---------------------------
            if (bEnable)
            {
                decodeAddressAction = DecodeAddressActionTypes.MMIO;
            }
            else
            {
                decodeAddressAction = DecodeAddressActionTypes.Normal;
            }
            //---------------------------
            bIsSuccess = h2ramMMIOManagement.Activate(decodeAddressAction);
            return bIsSuccess;
        }
    }
}
