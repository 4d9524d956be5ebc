using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    /// <summary>
    /// A internal class of interface of handling H2RAM SmartFan Multiple Curve for first built version.
    /// </summary>
    class ITH2RamSmartFanMultiCurveVersion : ITH2RamSmartFanMultiCurveBase
    {
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.ITH2RamSmartFanMultiCurveVersion class.
        /// </summary>
        public ITH2RamSmartFanMultiCurveVersion()
        {
        }
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.ITH2RamSmartFanMultiCurveVersion class with H2RAM
        /// physical memory address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveVersion(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
        {
            // This constructor only probes the firmware version; it sets up no zone counts and no
            // offset tables.
            Boolean bChipIsSupported = false;
            Int32 mainVer = 0;
            Int32 subVer = 0;

            switch (chip)
            {
                case ChipModels.IT8791E:
                    bChipIsSupported = true;
                    break;
                default:
                    bChipIsSupported = false;
                    break;
            }

            // For a chip other than IT8791E, construction ends with no address or version data
            // stored.
            if (!bChipIsSupported)
            {
                return;
            }
            //---------------------------
            // Init the global variables.
            //---------------------------
            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            this.IsSupported = false;
            //---------------------------
            // Init H2RAM address bits
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            //---------------------------
            // To fill Base Address
            // D3h(45)  IT879X Share Memory Space Base Address Hi
            // D4h(46)  IT879X Share Memory Space Base Address Mid  
            // Bit[23:16]-> *D4h(46) IT879X Share memory Base Address bit[31:24]
            // Bit[15:8] -> *D3h(45) IT879X Share memory Base Address bit[23:16]:
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            //---------------------------
            // Reset the last used memory map.
            //---------------------------
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            //---------------------------
            // Check Firmware version
            //---------------------------
            this.RetrieveVersion(out mainVer, out subVer);
            this.MainVersion = mainVer;
            this.SubVersion = subVer;
            // Support is set true once the version read returns, whatever version it reports, even
            // 0.0 when the read failed; callers should check MainVersion and SubVersion.
            this.IsSupported = true;

            return;
        }
    }
}
