using System;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    /// <summary>
    /// A versioin V0002 of interface of handling H2RAM SmartFan Multiple Curve for MMIO accessing.
    /// </summary>
    public class ITH2RamSmartFanMultiCurveMMIOV0002 : ITH2RamSmartFanMultiCurveV0002
    {
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.MMIO.ITH2RamSmartFanMultiCurveMMIOV0002 class with H2RAM physical memory
        /// address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveMMIOV0002(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version) : base(chip, baseAddress, h2ramAddressBits, version)
        {
        }
        /// <summary>
        /// Same MMIO decode switch as the other classes; the base V0002 setters call it with true
        /// before mounting and with false in their finally blocks.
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
            // If the bridge is unsupported, the setters return false before mounting anything.
            if (!h2ramMMIOManagement.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            h2ramMMIOManagement.GetCurrentState(out curState);
            // The state is read before it is changed.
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
