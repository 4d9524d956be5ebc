using System;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    /// <summary>
    /// An interface of handling H2RAM SmartFan Multiple Curve for special design powered by Fan-Stop model for MMIO accessing.
    /// </summary>
    public class ITH2RamSmartFanMultiCurveMMIOFanStop : ITH2RamSmartFanMultiCurveFanStop
    {
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.IT8783Model.
        /// MultiCurves.H2Ram.MMIO.ITH2RamSmartFanMultiCurveMMIOFanStop class with H2RAM physical memory
        /// address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveMMIOFanStop(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits,
            Byte version)
            : base(chip, baseAddress, h2ramAddressBits, version)
        {
        }

        /// <summary>
        /// Enables or disables the MMIO decode window for fan-stop shared memory, rebuilding the
        /// bridge handle from the stored address bits on every call.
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
            // On an unsupported bridge this returns false and changes nothing, which makes the
            // caller skip mounting.
            if (!h2ramMMIOManagement.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            h2ramMMIOManagement.GetCurrentState(out curState);
            // The state is read before switching it, so the prior decode state is reported
            // whatever action follows.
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
