using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// Fan control placements of the AM4 X570 boards: the groups AmdFanIT86xxArrangement and
    /// AmdFanIT86xxRegulator send here (0x40030407, 0x40050607, 0x4008090A/B, 0x4108090B, 0x4208090B,
    /// 0x4308090B). The headers are laid out with the X470 table's builders, by the fan count the group
    /// number carries: the IT8688 (as the X570 temperature table places it) holds the first headers, and
    /// an eight-fan group puts its last three on the IT8792, as the X470 eight-fan groups do.
    /// </summary>
    internal class AmdAm4Ax570SeriesFanControlPlacementManagement : AmdAm4Ax470SeriesFanControlPlacementManagement
    {
        public AmdAm4Ax570SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
            : base(healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription description = null;

            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out description);
            FanControlCount = description.FanControlCount;
            FanTachometerInputCount = description.FanControlCount;
            TemperatureInputCount = description.TemperatureInputCount;
        }

        /// <summary>
        /// The first Super I/O always; the data buffer too when the IT8792 holds headers.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = IsSupported;
            pbInitH2RamFlag = IsSupported && (FanControlCount > 5);
            pbInitSecondSuperIOFlag = false;
        }

        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            switch (FanControlCount)
            {
                case 2:
                    Init2FanControl4IT86xx(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                    break;
                case 3:
                    Init3FanControl4IT86xx(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                    break;
                case 4:
                    Init4FanControl4IT86xx(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                    break;
                case 5:
                    Init5FanControl4IT86xx(ChipModels.IT8688E, ref pTargetFanControlPlacements, false, FanHeaderFunctionTypes.FAN_HEADER_FUNCTION_TYPE_SYSTEM);
                    break;
                default:
                    // Eight headers: five on the IT8688, the last three on the IT8792.
                    Init5FanControl4IT86xx(ChipModels.IT8688E, ref pTargetFanControlPlacements, true, FanHeaderFunctionTypes.FAN_HEADER_FUNCTION_TYPE_SYSTEM);
                    Init3FanControl4IT879x(ChipModels.IT8792, ref pTargetFanControlPlacements);
                    break;
            }
        }

        private static bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            switch ((ulong)healthNumber)
            {
                case 0x40030407:
                case 0x40050607:
                case 0x4008090A:
                case 0x4008090B:
                case 0x4108090B:
                case 0x4208090B:
                case 0x4308090B:
                    return true;
                default:
                    return false;
            }
        }
    }
}
