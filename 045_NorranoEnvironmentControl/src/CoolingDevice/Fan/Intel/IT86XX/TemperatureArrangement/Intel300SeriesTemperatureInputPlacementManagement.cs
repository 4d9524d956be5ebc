/*
 * Gives the IT8686E temperature input layout, as an ordered list of index, title and chip entries,
 * for a further set of mainboard group identifiers. The constructor records whether the identifier
 * is handled. For supported values, Get clears the caller's list and runs one of the IT8686E
 * builders, optionally followed by the IT8792 builder for indices 6 to 8. The IT8686E builders
 * reset the list and the IT8792 builder only appends, so that order is required.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    internal class Intel300SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        public Intel300SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // An unsupported identifier stops here, so only supported instances store GroupNumber
            // and HealthNumber.
            IsSupported = CheckSupport(healthNumber);

            if (!IsSupported)
            {
                return;
            }

            // Widening cast to the enum's numeric value. HealthNumber keeps the typed value that
            // Get switches on.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }

        /// <summary>
        /// A null list is ignored. Otherwise the list is emptied before the support check, so
        /// callers always see either a fresh layout or nothing. Each of the nine identifiers
        /// accepted by CheckSupport reaches exactly one case below.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!IsSupported)
                return;

            switch (this.HealthNumber)
            {
                // Full nine-entry layout: System 1, PCH, CPU, PCIEX16, VRM MOS and EC_TEMP1 on the
                // IT8686E at 0 to 5, then PCIEX8, EC_TEMP2 and System 2 on the IT8792 at 6 to 8.
                case MotherboardGroupIdentification.IT8686_B460_PCIEX16:
                case MotherboardGroupIdentification.IT8686_H470_PCIEX16:
                case MotherboardGroupIdentification.IT8686_B460_AORUS:
                case MotherboardGroupIdentification.IT8686_z490_AORUS:
                    {
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, false);
                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, false);
                        break;
                    }
                // Four IT8686E entries at indices 0, 1, 2 and 4, leaving gaps where 3 and 5 would
                // be.
                case MotherboardGroupIdentification.IT8686_SkyLake_PCIEX16:
                case MotherboardGroupIdentification.IT8686_Z177_PCIEX16:
                    {
                        Init4TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements);
                        break;
                    }
                // Six IT8686E entries and no IT8792 entries. The true flag titles index 5 System
                // 2, so System 2 appears at index 5 here but at index 8 in the nine-entry layout.
                case MotherboardGroupIdentification.IT8686_450_PCIEX16:
                case MotherboardGroupIdentification.IT8686_H410:
                case MotherboardGroupIdentification.IT8686_Z490_4_SATA_HEADER:
                    {
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, true, false);
                        break;
                    }
            }
        }

        #region [Method of sensor initialization]
        /// <summary>
        /// Clears the list and adds IT8686E inputs 0 to 5. The conditional expressions pick PCIEX16
        /// or PCIEX16_1 for index 3 and System 2 or EC_TEMP1 for index 5. For example, (true,
        /// false) gives PCIEX16 at 3 and System 2 at 5. There is no null check here; Get guards
        /// against null.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8686(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            Boolean bSystemTemperature2,
            Boolean bPCIEX16One)
        {
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8686E });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 3, Title = !bPCIEX16One ? "PCIEX16" : "PCIEX16_1", ChipModel = ChipModels.IT8686E });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 5, Title = bSystemTemperature2 ? "System 2" : "EC_TEMP1", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        /// Also clears first. Unlike the 200-series version, the first title here is System 1.
        /// Index 3 is skipped so VRM MOS stays at index 4.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8686E });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        /// Appends IT8792 inputs 6 to 8 without clearing, so it must follow an IT8686E builder.
        /// Setting bPCIEX16Two to true would title index 6 PCIEX16_2, but Get in this class always
        /// passes false.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            Boolean bPCIEX16Two)
        {
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 6, Title = "PCIEX8", ChipModel = ChipModels.IT8792 });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 6, Title = "PCIEX16_2", ChipModel = ChipModels.IT8792 });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 7, Title = "EC_TEMP2", ChipModel = ChipModels.IT8792 });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 8, Title = "System 2", ChipModel = ChipModels.IT8792 });
        }
        #endregion

        /// <summary>
        /// Accepts exactly the nine identifiers handled in Get. All other values report false, and
        /// the instance then produces only empty lists.
        /// </summary>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean _bSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.IT8686_B460_PCIEX16:
                case MotherboardGroupIdentification.IT8686_450_PCIEX16:
                case MotherboardGroupIdentification.IT8686_H470_PCIEX16:
                case MotherboardGroupIdentification.IT8686_SkyLake_PCIEX16:
                case MotherboardGroupIdentification.IT8686_Z177_PCIEX16:
                case MotherboardGroupIdentification.IT8686_B460_AORUS:
                case MotherboardGroupIdentification.IT8686_H410:
                case MotherboardGroupIdentification.IT8686_Z490_4_SATA_HEADER:
                case MotherboardGroupIdentification.IT8686_z490_AORUS:
                    {
                        _bSupported = true;
                        break;
                    }
                default:
                    {
                        _bSupported = false;
                        break;
                    }
            }

            return _bSupported;
        }
    }
}
