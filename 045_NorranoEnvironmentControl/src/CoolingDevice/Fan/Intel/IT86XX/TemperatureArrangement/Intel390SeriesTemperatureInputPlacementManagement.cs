using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    #region Class
    /// <summary>
    /// Maps each supported 390-series board to its temperature inputs; the board id alone decides
    /// how many inputs exist and which chip reads each one.
    /// </summary>
    internal class Intel390SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        #region Public Constructor
        public Intel390SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Unsupported boards keep GroupNumber and HealthNumber unset, and Get then always
            // returns an empty list.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            { return; }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
        }
        #endregion
        #region Public Method
        /// <summary>
        /// The list is always emptied first, so callers never see entries left from a previous
        /// call, even for an unsupported board.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            { return; }

            if (pTargetTemperatureInputPlacements.Count > 0)
            { pTargetTemperatureInputPlacements.Clear(); }

            // The clear runs before this check so an unsupported board yields an empty list rather
            // than stale contents.
            if (!IsSupported)
            { return; }

            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.BM21_393_0_7FEP:
                case MotherboardGroupIdentification.BM21_396_0_7CFD:
                    Init4TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements);
                    break;
                case MotherboardGroupIdentification.BM21_395_0_7CFD:
                    Init3TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements);
                    break;
                case MotherboardGroupIdentification.AM21_397_0_7Z1J:
                case MotherboardGroupIdentification.AM21_390_0_7DCD:
                    Init6TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements, true, false);
                    break;
                case MotherboardGroupIdentification.AM21_392_0_7DCD:
                case MotherboardGroupIdentification.AM21_393_0_7EBJ:
                case MotherboardGroupIdentification.AM21_393_0_7EBD:
                case MotherboardGroupIdentification.AM21_397_0_7DSF:
                case MotherboardGroupIdentification.AM21_397_0_7EBJ:
                case MotherboardGroupIdentification.AM21_39C_0_7GXD:
                    Init6TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements, false, false);
                    // Must run after the IT8688 call: that call clears the list, while this one
                    // only appends indexes 6 to 8 from the second chip, giving nine entries.
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, false);
                    break;
                // Ids that pass CheckSupport but are not listed here get an empty list, so both
                // switches must be kept in step.
                default:
                    { break; }
            }
        }
        #endregion
        #region Protected Method
        /// <summary>
        /// Fills indexes 0 to 5 on the IT8688E; the flags only change the titles of index 3 and
        /// index 5, never the count.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8688(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bSystemTemperature2, bool bPCIEX16One)
        {
            if (pTemperatureInputPlacements.Count > 0)
            { pTemperatureInputPlacements.Clear(); }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 3, Title = bPCIEX16One ? "PCIEX16_1" : "PCIEX16", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 5, Title = bSystemTemperature2 ? "System 2" : "EC_TEMP1", ChipModel = ChipModels.IT8688E });
        }

        /// <summary>
        /// Index 3 is skipped on purpose, so the list holds indexes 0, 1, 2 and 4; Index is the
        /// input number, not the list position.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8688(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0)
            { pTemperatureInputPlacements.Clear(); }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8688E });
        }

        protected virtual void Init3TemperatureInput4IT8688(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0)
            { pTemperatureInputPlacements.Clear(); }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8688E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8688E });
        }

        /// <summary>
        /// Appends without clearing, so it only makes sense after an IT8688 fill; indexes continue
        /// at 6 past the first chip's 0 to 5.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two)
        {
            if (pTemperatureInputPlacements == null)
            { return; }

            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 6, Title = "PCIEX8", ChipModel = ChipModels.IT8792E });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 6, Title = "PCIEX16_2", ChipModel = ChipModels.IT8792E });
            }
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 7, Title = "EC_TEMP2", ChipModel = ChipModels.IT8792E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 8, Title = "System 2", ChipModel = ChipModels.IT8792E });
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Keep this list in step with the cases in Get.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool result = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.AM21_390_0_7DCD:
                case MotherboardGroupIdentification.AM21_392_0_7DCD:
                case MotherboardGroupIdentification.AM21_393_0_7EBJ:
                case MotherboardGroupIdentification.AM21_393_0_7EBD:
                case MotherboardGroupIdentification.AM21_39C_0_7GXD:
                case MotherboardGroupIdentification.AM21_397_0_7DSF:
                case MotherboardGroupIdentification.AM21_397_0_7EBJ:
                case MotherboardGroupIdentification.AM21_397_0_7Z1J:
                case MotherboardGroupIdentification.BM21_393_0_7FEP:
                case MotherboardGroupIdentification.BM21_395_0_7CFD:
                case MotherboardGroupIdentification.BM21_396_0_7CFD:
                    { result = true; break; }
                default:
                    { result = false; break; }
            }

            return result;
        }
        #endregion
    }
    #endregion
}
