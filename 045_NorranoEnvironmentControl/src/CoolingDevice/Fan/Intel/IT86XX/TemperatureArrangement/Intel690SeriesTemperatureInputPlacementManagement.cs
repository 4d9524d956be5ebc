/*
 * Produces the temperature input layout for IT8689E-based mainboard groups as an ordered list of
 * entries, each pairing an input index, a display title and the chip that reads it. The
 * constructor checks the identifier once. Get switches on it and calls a six-input or four-input
 * IT8689E builder, which resets the list. In eight cases it then calls the three-input builder for
 * indices 6 to 8, which only appends. The builders take TemperatureInputTypes values instead of
 * flags. Titles for the chosen inputs, and for the whole four-input and three-input layouts, come
 * from IntelTemperatureInNameGenerator.ToTitle.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    internal class Intel690SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        public Intel690SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // An unsupported identifier returns before GroupNumber and HealthNumber are assigned.
            IsSupported = CheckSupport(healthNumber);

            if (!IsSupported)
            {
                return;
            }

            // GroupNumber takes the identifier's numeric value as UInt64; the switch in Get uses
            // the typed HealthNumber.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }

        /// <summary>
        /// Ignores a null list and empties any other list, even when unsupported, then builds the
        /// layout for the stored identifier. Each of the twelve identifiers accepted by
        /// CheckSupport matches one case, so a supported instance yields four, six or nine entries.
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
                // Nine entries: IT8689E inputs 0 to 5 with PCIEX16 at 3 and EC_TEMP1 at 5, then
                // indices 6 to 8 titled from PCIEX8, EC_TEMP2 and System2.
                case MotherboardGroupIdentification.IT8689_PCIEX16:
                case MotherboardGroupIdentification.IT8692_AMD_PCIEX16:
                case MotherboardGroupIdentification.IT8689_B660:
                case MotherboardGroupIdentification.IT8689_z690:
                    {
                        Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                     TemperatureInputTypes.PCIEX16, 
                                                     TemperatureInputTypes.EC_TEMP1);

                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                     TemperatureInputTypes.PCIEX8,
                                                     TemperatureInputTypes.EC_TEMP2,
                                                     TemperatureInputTypes.System2);

                        break;
                    }
                // Same as the case above, except that index 6 is titled from PCIEX4.
                case MotherboardGroupIdentification.IT8689_H610:
                case MotherboardGroupIdentification.IT8689_Z690AORUS:
                    {
                        Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                     TemperatureInputTypes.PCIEX16, 
                                                     TemperatureInputTypes.EC_TEMP1);

                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                     TemperatureInputTypes.PCIEX4,
                                                     TemperatureInputTypes.EC_TEMP2,
                                                     TemperatureInputTypes.System2);
                        break;
                    }
                // Six entries only. Passing System2 for the sixth input titles index 5 from
                // System2 instead of EC_TEMP1.
                case MotherboardGroupIdentification.IT8689_Pcix16:
                case MotherboardGroupIdentification.IT8689_AMD:
                case MotherboardGroupIdentification.IT8689_AMD_Z690AORUS:
                case MotherboardGroupIdentification.IT8689_AMD_B650AORUS:
                    {
                        Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                     TemperatureInputTypes.PCIEX16,
                                                     TemperatureInputTypes.System2);

                        break;
                    }
                // Four entries at indices 0, 1, 2 and 4; indices 3 and 5 are left out.
                case MotherboardGroupIdentification.IT8689_Pcix16_Cpu_a:
                case MotherboardGroupIdentification.IT8689_Pcix16_Cpu_b:
                    {
                        Init4TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements);
                        break;
                    }
            }
        }

        #region [Method of sensor initialization]
        /// <summary>
        /// Clears the list, then adds IT8689E inputs 0 to 5 in order. Indices 3 and 5 are built as
        /// objects first so their titles can be chosen from the type arguments before they are
        /// added. The list must be non-null; Get checks this before calling.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement _temperatureInputPlacement4 = null;
            TemperatureInputPlacement _temperatureInputPlacement6 = null;
            ChipModels _chipModel = ChipModels.IT8689E;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System 1", ChipModel = _chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = _chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = _chipModel });

            _temperatureInputPlacement4 = new TemperatureInputPlacement
            {
                Index = 3,
                ChipModel = _chipModel,
            };

            // Index 3 takes the PCIEX16_1 title only when PCIEX16_1 is passed. Every other value,
            // including PCIEX16, yields the PCIEX16 title.
            if (temperatureIn4Type != TemperatureInputTypes.PCIEX16 &&
                temperatureIn4Type == TemperatureInputTypes.PCIEX16_1)
            {
                _temperatureInputPlacement4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
            }
            else
            {
                _temperatureInputPlacement4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
            }
            pTemperatureInputPlacements.Add(_temperatureInputPlacement4);

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = _chipModel });

            _temperatureInputPlacement6 = new TemperatureInputPlacement
            {
                Index = 5,
                ChipModel = _chipModel
            };
            // Only System2 is recognised here. Any other type, not just EC_TEMP1, falls to default
            // and gets the EC_TEMP1 title; for example, passing PCIEX4 would still title index 5
            // from EC_TEMP1.
            switch (temperatureIn6Type)
            {
                case TemperatureInputTypes.System2:
                    _temperatureInputPlacement6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;
                default://TemperatureInputTypes.EC_TEMP1
                    _temperatureInputPlacement6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(_temperatureInputPlacement6);
        }

        /// <summary>
        /// Clears the list and adds inputs 0, 1, 2 and 4 with titles from System1, PCH, CPU and
        /// VRMMOS. Index 3 is skipped so VRM MOS keeps the same index as in the six-input layout.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            ChipModels _chipModel = ChipModels.IT8689E;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1), ChipModel = _chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH), ChipModel = _chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU), ChipModel = _chipModel });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = _chipModel });
        }

        /// <summary>
        /// Appends three entries at indices 6, 7 and 8 without clearing, so it has to follow the
        /// six-input builder. Each type argument goes straight to ToTitle with no remapping, unlike
        /// indices 3 and 5 in the six-input builder. Every entry is stamped with ChipModels.IT8695.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement _temperatureInputPlacement7 = null;
            TemperatureInputPlacement _temperatureInputPlacement8 = null;
            TemperatureInputPlacement _temperatureInputPlacement9 = null;
            ChipModels _chipModel = ChipModels.IT8695;

            // Unlike the six-input builder, this one tolerates a null list by adding nothing.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            _temperatureInputPlacement7 = new TemperatureInputPlacement();
            _temperatureInputPlacement7.Index = 6;
            _temperatureInputPlacement7.ChipModel = _chipModel;
            _temperatureInputPlacement7.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn7Type);
            pTemperatureInputPlacements.Add(_temperatureInputPlacement7);

            _temperatureInputPlacement8 = new TemperatureInputPlacement();
            _temperatureInputPlacement8.Index = 7;
            _temperatureInputPlacement8.ChipModel = _chipModel;
            _temperatureInputPlacement8.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn8Type);
            pTemperatureInputPlacements.Add(_temperatureInputPlacement8);

            _temperatureInputPlacement9 = new TemperatureInputPlacement();
            _temperatureInputPlacement9.Index = 8;
            _temperatureInputPlacement9.ChipModel = _chipModel;
            _temperatureInputPlacement9.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn9Type);
            pTemperatureInputPlacements.Add(_temperatureInputPlacement9);
        }
        #endregion

        /// <summary>
        /// Accepts exactly the twelve identifiers that Get lays out, including the IT8692 one. All
        /// others report false, and Get then leaves the caller's list empty.
        /// </summary>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean _bSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.IT8689_PCIEX16:
                case MotherboardGroupIdentification.IT8689_Pcix16:
                case MotherboardGroupIdentification.IT8689_AMD:
                case MotherboardGroupIdentification.IT8689_Pcix16_Cpu_a:
                case MotherboardGroupIdentification.IT8689_Pcix16_Cpu_b:
                case MotherboardGroupIdentification.IT8689_B660:
                case MotherboardGroupIdentification.IT8689_z690:
                case MotherboardGroupIdentification.IT8689_H610:
                case MotherboardGroupIdentification.IT8689_AMD_Z690AORUS:
                case MotherboardGroupIdentification.IT8689_Z690AORUS:
                case MotherboardGroupIdentification.IT8689_AMD_B650AORUS:
                case MotherboardGroupIdentification.IT8692_AMD_PCIEX16:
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
