/*
 * Adds memory-mapped decode switching to the V0004 multi-curve fan class, passing construction
 * straight to the base. Its EnableShareMemory override asks the ISA bridge manager for the H2RAM
 * base address to decode as MMIO or as normal. It reports whether MMIO was already active.
 */
using System;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.ISABridge;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    public class ITH2RamSmartFanMultiCurveMMIOV0004 : ITH2RamSmartFanMultiCurveV0004
    {
        public ITH2RamSmartFanMultiCurveMMIOV0004(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, byte version)
            : base(chip, baseAddress, h2ramAddressBits, version)
        {
        }

        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            bool retStatus = false;
            IT879xH2RAMBaseAddressRegisterValue h2ramBaseAddressValue;
            ISABridgeSwitchManagement mmioManRef = null;
            DecodeAddressActionTypes currentState = 0;
            DecodeAddressActionTypes newState = 0;

            //============== Local Precedure Body Start ==============

            pPreviousEnableStatus = false;
            // Rewraps the raw register value to get the BaseAddress the bridge manager is created
            // for.
            h2ramBaseAddressValue = new IT879xH2RAMBaseAddressRegisterValue(H2RAMBaseAddressSet.RegisterValue.Value);

            mmioManRef = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd, h2ramBaseAddressValue.BaseAddress);
            // With no manager on the platform, the call returns false and reports the previous
            // state as not enabled.
            if (!mmioManRef.IsSupported)
            {//Platform doesn't support such address manager, just return false directly.
                return retStatus;
            }

            mmioManRef.GetCurrentState(out currentState);
            // The previous state counts as enabled only when the current decode is MMIO.
            pPreviousEnableStatus = ((currentState == DecodeAddressActionTypes.MMIO) ? true : false);

            //Determind the HW action type.
            newState = bEnable ? DecodeAddressActionTypes.MMIO : DecodeAddressActionTypes.Normal;

            // The result is whatever the bridge's Activate reports.
            retStatus = mmioManRef.Activate(newState);

            return retStatus;
        }
    }
}
