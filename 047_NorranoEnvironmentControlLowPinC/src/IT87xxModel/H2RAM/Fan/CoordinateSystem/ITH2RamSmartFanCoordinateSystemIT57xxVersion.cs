/*
 * Sets up a smart fan coordinate system for one supported chip by storing the port base address,
 * chip and version, loading the H2RAM base address bits and function offset into the register
 * value, and reading the content version. Support is only flagged once every step has finished.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    public class ITH2RamSmartFanCoordinateSystemIT57xxVersion : ITH2RamSmartFanCoordinateSystemIT57xxBase
    {
        //
        // Methods.
        //

        public ITH2RamSmartFanCoordinateSystemIT57xxVersion() { } //Parameter-less constructor not specifically necessary.

        public ITH2RamSmartFanCoordinateSystemIT57xxVersion(ChipModels chip, ushort baseAddress, //Unlike the default constructor, this one does perform initialization instead.
                                                            uint h2ramAddressBits, byte version)
        {
            //Check chip family (assert).
            bool result = false;
            // Only IT8795E is accepted; any other chip returns early and leaves every property at
            // its default.
            switch (chip)
            {
                case ChipModels.IT8795E:
                    result = true;
                    break;
                default:
                    break;
            }

            if (!result)
            {
                return;
            }

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;
            // Cleared first, so an exception later in setup, such as from RetrieveVersion, leaves
            // the object marked unsupported.
            IsSupported = false;

            // The cast gives null for other register value types, which then skip the chip model
            // assignment.
            var value = H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if (value != null)
            {
                value.ChipModel = chip;
            }
            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_IT5701_OFFSET_BASE; //This is a ITE thing.
            // The memory map is reset only after the address bits and offset are in place.
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            int major, minor;
            RetrieveVersion(out major, out minor);
            ContentVersion = new System.Version(major, minor);

            IsSupported = true;
        }
    }
}
