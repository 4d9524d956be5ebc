/*
 * Sets up PMBus power-supply access over the H2RAM shared window for the IT8795E chip only. The
 * constructor checks the chip and address bits, stores the window settings, and reads the firmware
 * version through ITH2RamBinFirmwareVersion87952. It then asks the base class for the PSU count
 * and sets up the per-PSU memory tables. The object ends up supported only when the firmware main
 * version is non-zero and the reported PSU count is positive. Share-memory enabling is a stub that
 * always succeeds.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus
{
    public class ITH2RamPMBus8795 : ITH2RamPMBus
    {
        /// <summary>
        /// Delegates to the full constructor with 0xF00 as the space base offset.
        /// </summary>
        public ITH2RamPMBus8795(ChipModels chip, uint h2ramAddressBits, byte version) :
            this(chip, h2ramAddressBits, version, 0xF00)
        {
        }

        /// <summary>
        /// Any other chip, or zero address bits, throws NotSupportedException. A zero space base
        /// offset instead returns before any state is set.
        /// </summary>
        public ITH2RamPMBus8795(ChipModels chip, uint h2ramAddressBits, byte version, int h2ramSpaceBaseOffset)
        {
            var bSupportedChipModel = false;
            var PSU_Count = 0;
            ITH2RamBinFirmwareVersionInfo buildNumber = null;

            // h2ramSpaceBaseOffset is only compared with zero here; the function offset below is
            // fixed at 0xF00 whatever value was passed.
            if (h2ramSpaceBaseOffset == 0)
            {
                return;
            }

            if (chip == ChipModels.IT8795E)
            {
                bSupportedChipModel = true;
            }
            else
            {
                bSupportedChipModel = false;
            }

            if (!bSupportedChipModel)
            {
                throw new NotSupportedException();
            }

            if (h2ramAddressBits == 0)
            {
                throw new NotSupportedException();
            }

            ECAddressMap.BaseAddress = 0x0000; // dummy for PMBus
            ChipModel = chip;
            Version = version;
            GpioAddress = 0x0000; // dummy for PMBus
            IsSupported = false;
            FirmwareVersion = new ITH2RamBinFirmwareVersionInfo();

            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            // The function offset locates the PMBus area inside the H2RAM window described by the
            // address bits.
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset =
                0xF00;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // A null buildNumber leaves the version fields unchanged and FirmwareVersion as a
            // blank instance.
            RetrieveFirmwareVersion(ChipModel, H2RAMBaseAddressSet.RegisterValue.Value, Version,
                out buildNumber);
            if (buildNumber != null)
            {
                FirmwareMainVersion = buildNumber.Main;
                FirmwareSubVersion = buildNumber.Sub;

                FirmwareVersion.Serial = buildNumber.Serial;
                FirmwareVersion.Motherboard = buildNumber.Motherboard;
                FirmwareVersion.Main = buildNumber.Main;
                FirmwareVersion.Sub = buildNumber.Sub;
            }

            // A main version of zero means no usable firmware, so IsSupported stays false.
            if (FirmwareMainVersion == 0)
            {
                return;
            }

            IsSupported = true;
            // At most two PSUs are handled, matching the two table setups at the end.
            PowerSupplyUnitMaximumCount = 2;

            GetAmount(out PSU_Count);
            // IsSupported is set to true before GetAmount runs, then replaced by whether the
            // reported count is positive.
            IsSupported = PSU_Count > 0;
            if (!IsSupported)
            {
                return;
            }

            PowerSupplyUnitCount = PSU_Count;

            // PSU index 0 uses table psu1 and index 1 uses psu2; both are set up even when the
            // count is 1.
            InitMemorySpaceOffset(0, ref m_dataMemorySpaceTable4psu1);
            InitMemorySpaceOffset(1, ref m_dataMemorySpaceTable4psu2);
        }

        public ITH2RamBinFirmwareVersionInfo FirmwareVersion { get; protected set; }

        /// <summary>
        /// Returns null when the reader reports no support; otherwise returns a clone of the
        /// reader's version, so later edits don't touch the reader's copy.
        /// </summary>
        protected virtual void RetrieveFirmwareVersion(ChipModels chiModel, uint h2ramAddressBits, byte chipVersion,
            out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            ITH2RamBinFirmwareVersion87952 firmwareVersionReader = null;

            pCurrentFirmwareVersion = null;
            firmwareVersionReader = new ITH2RamBinFirmwareVersion87952(chiModel, h2ramAddressBits, chipVersion);
            if (!firmwareVersionReader.IsSupported)
            {
                return;
            }

            pCurrentFirmwareVersion = (ITH2RamBinFirmwareVersionInfo)firmwareVersionReader.FirmwareVersion.Clone();
        }

        /// <summary>
        /// Makes no hardware access: it reports success with a previous status of false for either
        /// bEnable value.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            var bResult = true;

            pPreviousEnableStatus = false;

            // In legacy H2RAM, Address_DEC register is not implement. H2RAM are always avaliable.
            return bResult;
        }
    }
}
