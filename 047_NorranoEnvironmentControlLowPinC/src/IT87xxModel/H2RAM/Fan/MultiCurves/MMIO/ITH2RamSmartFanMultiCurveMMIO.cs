using System;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    /// <summary>
    /// An interface of handling H2RAM SmartFan Multiple Curve by MMIO accessing.
    /// </summary>
    public class ITH2RamSmartFanMultiCurveMMIO : ITH2RamSmartFanMultiCurve
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ITH2RamSmartFanMultiCurveMMIO"/> class.
        /// </summary>
        public ITH2RamSmartFanMultiCurveMMIO()
        {
            // Without chip or address data, this instance stays unsupported, so every accessor
            // refuses to touch the hardware.
            this.IsSupported = false;
        }
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.MMIO.ITH2RamSmartFanMultiCurveMMIO class with H2RAM physical memory
        /// address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveMMIO(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version) : base(chip, baseAddress, h2ramAddressBits, version)
        {
        }

        /// <summary>
        /// MMIO form of share memory enabling; the decode window is derived from the H2RAM address
        /// bits stored by the base constructor.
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
            // Nothing is switched when the bridge does not support this device type, and false is
            // returned.
            if (!h2ramMMIOManagement.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            h2ramMMIOManagement.GetCurrentState(out curState);
            // The state is captured before the change so the caller can see what it was.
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
