/*
 * Sets up PMBus power-supply access over the H2RAM shared window for the IT8791E and IT8790F. The
 * window is reached through memory-mapped I/O decoding on the ISA bridge. The constructor checks
 * the chip and address bits, reads the firmware version through ITH2RamBinFirmwareVersionMMIO,
 * queries the PSU count, and sets up the per-PSU tables. EnableShareMemory switches the bridge
 * decode for the second Super I/O between MMIO and normal. The base class uses that switch around
 * shared-memory access.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus
{
    public class ITH2RamPMBusMMIO : ITH2RamPMBus
    {
        /// <summary>
        /// Delegates to the full constructor with 0xF00 as the space base offset.
        /// </summary>
        public ITH2RamPMBusMMIO(ChipModels chip, uint h2ramAddressBits, byte version) :
            this(chip, h2ramAddressBits, version, 0xF00)
        {
        }

        public ITH2RamPMBusMMIO(ChipModels chip, uint h2ramAddressBits, byte version, int h2ramSpaceBaseOffset)
        {
            var bSupportedChipModel = false;
            var PSU_Count = 0;
            ITH2RamBinFirmwareVersionInfo buildNumber = null;

            // A zero offset returns at once, before chip checks or any field is set; the value is
            // otherwise unused because FunctionOffset is fixed below.
            if (h2ramSpaceBaseOffset == 0)
            {
                return;
            }

            // Any chip other than these two throws NotSupportedException, and so do zero address
            // bits.
            if (chip == ChipModels.IT8791E || chip == ChipModels.IT8790F)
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
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset =
                0xF00;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // Fills buildNumber only if the MMIO version reader is supported; otherwise the
            // version fields keep their current values.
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

            // A zero main version leaves IsSupported false and skips the PSU setup.
            if (FirmwareMainVersion == 0)
            {
                return;
            }

            IsSupported = true;
            PowerSupplyUnitMaximumCount = 2;

            // IsSupported is set to true first, then overwritten by whether the PSU count is
            // greater than zero.
            GetAmount(out PSU_Count);
            IsSupported = PSU_Count > 0;
            if (!IsSupported)
            {
                return;
            }

            PowerSupplyUnitCount = PSU_Count;

            // Both PSU tables are set up whenever at least one PSU is reported, with index 0 for
            // psu1 and index 1 for psu2.
            InitMemorySpaceOffset(0, ref m_dataMemorySpaceTable4psu1);
            InitMemorySpaceOffset(1, ref m_dataMemorySpaceTable4psu2);
        }

        public ITH2RamBinFirmwareVersionInfo FirmwareVersion { get; protected set; }

        /// <summary>
        /// Returns a clone of the reader's firmware version, or null when the reader is not
        /// supported.
        /// </summary>
        protected virtual void RetrieveFirmwareVersion(ChipModels chiModel, uint h2ramAddressBits, byte chipVersion,
            out ITH2RamBinFirmwareVersionInfo pCurrentFirmwareVersion)
        {
            ITH2RamBinFirmwareVersionMMIO firmwareVersionReader = null;
            
            pCurrentFirmwareVersion = null;
            firmwareVersionReader = new ITH2RamBinFirmwareVersionMMIO(chiModel, h2ramAddressBits, chipVersion);
            if (!firmwareVersionReader.IsSupported)
            {
                return;
            }

            pCurrentFirmwareVersion = (ITH2RamBinFirmwareVersionInfo)firmwareVersionReader.FirmwareVersion.Clone();
        }

        /// <summary>
        /// Returns false, with the previous status false, when the bridge switch is unsupported;
        /// otherwise it returns the result of Activate.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            var bResult = false;
            // The stored address bits are read as an IT879x base address register to get the
            // address the bridge must decode.
            var targetH2RamRegister = new IT879xH2RAMBaseAddressRegisterValue(H2RAMBaseAddressSet.RegisterValue.Value);
            var switchMgmt_H2RAM = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd,
                targetH2RamRegister.BaseAddress);
            var NewStates = DecodeAddressActionTypes.None;
            var formerStates = DecodeAddressActionTypes.None;

            pPreviousEnableStatus = false;

            if (!switchMgmt_H2RAM.IsSupported)
            {
                return bResult;
            }

            switchMgmt_H2RAM.GetCurrentState(out formerStates);
            // The previous status is true only when the bridge was already in MMIO decoding.
            pPreviousEnableStatus = formerStates == DecodeAddressActionTypes.MMIO;

            // true selects MMIO decoding and false returns the bridge to Normal.
            NewStates = bEnable ? DecodeAddressActionTypes.MMIO : DecodeAddressActionTypes.Normal;
            bResult = switchMgmt_H2RAM.Activate(NewStates);

            return bResult;
        }
    }
}
