/*
 * Builds the list of fan control placements (control index, tachometer input, title, chip, mode,
 * temperature source) for a fixed set of AMD motherboard group identifiers. It also reports which
 * Super I/O and H2RAM controllers those boards need initialized. The constructor checks the
 * identifier against the supported set and, when it matches, reads the fan and temperature counts
 * from the group's basic description; an unsupported identifier leaves IsSupported false and the
 * other properties unset. Get picks a per-board combination of builders: the IT8689E builder runs
 * first because it clears the list, and the IT8695 and IT5701 builders then append their headers
 * to it. Every placement's mode is replaced by the value RetrieveBiosFanControlConfigs returns,
 * which reads through a lazily filled cache of BIOS settings indexed by physical fan index.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// Supported boards are exactly the five identifiers accepted by CheckSupport, and Get and
    /// RetrieveInitializeFlag switch on the same five values, so adding a board means adding a case
    /// in all three switches.
    /// </summary>
    internal class AmdAm4Ax570SeriesRefreshFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Cache of raw BIOS fan control mode values, indexed by physical fan control index and
        /// converted with FanControlModeConvertor on read. It is created on the first lookup and
        /// shared by every placement this instance builds.
        /// </summary>
        private List<int> m_biosFanControlModeList;
        /// <summary>
        /// Per-physical-index stop-enable flags, cached alongside the mode list; a lookup whose
        /// index is past the end of this list leaves the stop flag false.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;

        /// <summary>
        /// Delegates to the identifier constructor with the type's default value, which goes
        /// through the same CheckSupport test as any other identifier.
        /// </summary>
        public AmdAm4Ax570SeriesRefreshFanControlPlacementManagement()
            : this(default(AmdMotherboardGroupIdentification))
        {
        }
        public AmdAm4Ax570SeriesRefreshFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription groupBasicDesc = null;

            // An unsupported identifier returns here, so GroupNumber, HealthNumber and the counts
            // keep their defaults; Get and the boolean GetInitializeFlag overload test IsSupported
            // before relying on them.
            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            // The description is parsed from the numeric group value assigned just above, so
            // GroupNumber must be set before this call.
            EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(GroupNumber, out groupBasicDesc);

            FanControlCount = groupBasicDesc.FanControlCount;
            FanTachometerInputCount = groupBasicDesc.FanControlCount;
            TemperatureInputCount = groupBasicDesc.TemperatureInputCount;
        }

        /// <summary>
        /// Reports all three flags as false for an unsupported board. Otherwise it copies the first
        /// three flags from RetrieveInitializeFlag and drops the IT57xx H2RAM flag, which this
        /// overload has no output for.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            bool bInitH2RamIT57xxFlag = false;

            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (IsSupported == false)
            {
                return;
            }

            RetrieveInitializeFlag(out pbInitFirstSuperIOFlag, out pbInitH2RamFlag, out pbInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag);
        }

        /// <summary>
        /// Unlike the boolean overload, this one does not test IsSupported, so an unsupported
        /// identifier reaches RetrieveInitializeFlag's default case and yields SuperIOFirst.
        /// Example: identifier 2148141322 sets the first Super I/O, IT87xx H2RAM and IT57xx H2RAM
        /// flags, giving SuperIOFirst | H2RamIT87xx | H2RamIT57xx.
        /// </summary>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            bool bInit1stSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInit2ndSuperIOFlag = false;
            bool bInitH2RamIT57xxFlag = false;

            pInitializeFlags = EnvironmentControlInitializeFlags.None;
            RetrieveInitializeFlag(out bInit1stSuperIOFlag, out bInitH2RamFlag, out bInit2ndSuperIOFlag, out bInitH2RamIT57xxFlag);

            if (bInit1stSuperIOFlag == true)
            {
                // Plain assignment is enough here because pInitializeFlags still holds None at
                // this point; every later flag is OR-ed onto it.
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }
            if (bInitH2RamFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }
            if (bInit2ndSuperIOFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }
            if (bInitH2RamIT57xxFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
        }

        /// <summary>
        /// The caller's list is cleared before the support check, so an unsupported board returns
        /// an empty list rather than stale entries; a null list is simply ignored.
        /// </summary>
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

            if (IsSupported == false)
            {
                return;
            }

            // Each case builds the full header set for one board. Resulting counts: 2147681287
            // gives 3 entries and 2147878407 gives 6. Both 2148010250 and 2164787466 give 8, five
            // on the IT8689E plus three on the IT8695. 2148141322 gives 10, adding two more on the
            // IT5701.
            switch (((ulong)HealthNumber))
            {
                case 2147681287:
                    {

                        // With only PWM3 enabled beyond the two fixed headers, the list holds CPU,
                        // System 1 and System 2.
                        Init3FanControl4IT8689(ref pTargetFanControlPlacements);
                        return;

                    }
                case 2147878407:
                    {

                        // PWM4 is passed SysFan, so its title is System 3 rather than a pump
                        // title; PWM6 gets the System 4 Pump title through PumpModeAutoSwitch.
                        Init6FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.CpuFan, FanHeaderFunctionTypes.PumpModeAutoSwitch);
                        return;

                    }
                case 2148010250:
                    {

                        // The IT8689E call must come first. It clears the list, and the IT8695
                        // builder returns without adding anything when the list is empty.
                        Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.CpuFan);
                        // PumpModeAutoSwitch is not PumpLeft, so both IT8695 pump headers keep
                        // their non-A titles. SysFan on PWM3 keeps the System 4 title with the TS0
                        // temperature input.
                        Init3FanControl4IT8795(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.SysFan);
                        return;

                    }
                case 2148141322:
                    {

                        Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.CpuFan);
                        Init3FanControl4IT8795(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.SysFan);
                        // Passing false keeps the eight entries already built; passing true would
                        // clear them before the two IT5701 headers are added.
                        Init2FanControl4IT5701(ref pTargetFanControlPlacements, false, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.SysFan);
                        return;

                    }
                case 2164787466:
                    {

                        Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.SysFan, FanHeaderFunctionTypes.CpuFan);
                        Init3FanControl4IT8795(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.PumpModeAutoSwitch, FanHeaderFunctionTypes.SysFan);
                        return;

                    }
                // No supported instance reaches this arm, because CheckSupport accepts the same
                // values as the cases above; the list is left empty.
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Forces PWM6 to NA, so only the first five headers are added.
        /// </summary>
        protected void Init5FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType)
        {
            Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, FanHeaderFunctionTypes.NA);
        }
        /// <summary>
        /// Enables PWM3 and PWM4 as system fans, giving four entries: CPU and System 1 through
        /// System 3.
        /// </summary>
        protected void Init4FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.SysFan;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.SysFan;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NA;

            Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);

        }
        /// <summary>
        /// Adds CPU, System 1 and System 2.
        /// </summary>
        protected void Init3FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.SysFan;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NA;

            Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);

        }
        /// <summary>
        /// Only the two fixed headers, CPU and System 1, are added.
        /// </summary>
        protected void Init2FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NA;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NA;

            Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);

        }
        /// <summary>
        /// PWM1 and PWM2 are always added, and PWM3 to PWM6 are each added only when their function
        /// type is not NA, so the list ends with 2 to 6 entries in PWM order. The list is cleared
        /// first, which is why this builder has to run before the IT8695 and IT5701 builders.
        /// </summary>
        protected void Init6FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            // These locals are reused as the out targets of every RetrieveBiosFanControlConfigs
            // call below.
            FanSpeedControlModes mode = FanSpeedControlModes.SmartFanMode;
            bool bStopEnable = false;

            FanControlPlacement pwm1FanControlPlacement = null;
            FanControlPlacement pwm2FanControlPlacement = null;
            FanControlPlacement pwm3FanControlPlacement = null;
            FanControlPlacement pwm4FanControlPlacement = null;
            FanControlPlacement pwm5FanControlPlacement = null;
            FanControlPlacement pwm6FanControlPlacement = null;

            ChipModels chipModel = ChipModels.IT8689E;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The initializer's FixedSpeedMode is not kept. Mode is overwritten below with the
            // lookup result, which is SmartFanMode whenever the lookup fails.
            pwm1FanControlPlacement = new FanControlPlacement
            {
                Index = (int)FanControlIndex.Fan1ControlIndex,
                FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan1InputIndex,
                Title = "CPU",
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.FixedSpeedMode,
                TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
            };
            // Index is the logical control index here; RetrieveBiosFanControlConfigs maps it to a
            // physical index for the chip before reading the cache.
            RetrieveBiosFanControlConfigs(pwm1FanControlPlacement.ChipModel, pwm1FanControlPlacement.Index, out mode, out bStopEnable);
            pwm1FanControlPlacement.Mode = mode;
            // Entries are appended in PWM order, and callers see them in that order.
            pFanControlPlacements.Add(pwm1FanControlPlacement);

            pwm2FanControlPlacement = new FanControlPlacement
            {
                Index = (int)FanControlIndex.Fan2ControlIndex,
                FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan2InputIndex,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System1),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.SmartFanMode,
                TemperatureInputIndex = (int)TemperatureInputIndex.SystemTemperatureIndex,
            };
            RetrieveBiosFanControlConfigs(pwm2FanControlPlacement.ChipModel, pwm2FanControlPlacement.Index, out mode, out bStopEnable);
            pwm2FanControlPlacement.Mode = mode;
            pFanControlPlacements.Add(pwm2FanControlPlacement);

            if (pwm3FunctionType != FanHeaderFunctionTypes.NA)
            {
                pwm3FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan3ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan3InputIndex,
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.SystemTemperatureIndex,
                };

                // PWM3's title is System 2 for any non-NA type; the type only decides whether the
                // header is added at all.
                pwm3FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);

                RetrieveBiosFanControlConfigs(pwm3FanControlPlacement.ChipModel, pwm3FanControlPlacement.Index, out mode, out bStopEnable);
                pwm3FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm3FanControlPlacement);
            }
            if (pwm4FunctionType != FanHeaderFunctionTypes.NA)
            {
                // The title in this initializer is always replaced by one of the branches below.
                pwm4FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan4ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan4InputIndex,
                    Title = "System 3 Pump",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.SystemTemperatureIndex,
                };
                // Only PumpModeAutoSwitch gives the pump title. SysFan, CpuFan and every other
                // non-NA type give System 3.
                if (pwm4FunctionType == FanHeaderFunctionTypes.PumpModeAutoSwitch)
                {
                    pwm4FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3Pump);
                }
                else
                {
                    pwm4FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                }
                RetrieveBiosFanControlConfigs(pwm4FanControlPlacement.ChipModel, pwm4FanControlPlacement.Index, out mode, out bStopEnable);
                pwm4FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm4FanControlPlacement);
            }
            if (pwm5FunctionType != FanHeaderFunctionTypes.NA)
            {
                pwm5FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan5ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan5InputIndex,
                    Title = "CPU OPT",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
                };

                // The default arm shares the CpuFan title, so any type other than SysFan,
                // including PumpModeAutoSwitch, is labelled CPU OPT. PWM5 reads the PECI
                // temperature input whichever title it gets.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.SysFan:
                        pwm5FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                    case FanHeaderFunctionTypes.CpuFan:
                    default:
                        pwm5FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }

                RetrieveBiosFanControlConfigs(pwm5FanControlPlacement.ChipModel, pwm5FanControlPlacement.Index, out mode, out bStopEnable);
                pwm5FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm5FanControlPlacement);
            }
            if (pwm6FunctionType != FanHeaderFunctionTypes.NA)
            {
                pwm6FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan6ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan6InputIndex,
                    Title = "System 4",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
                };
                // Only PumpModeAutoSwitch gives System 4 Pump; other non-NA types give System 4,
                // the same title PWM5 gets for SysFan.
                if (pwm6FunctionType == FanHeaderFunctionTypes.PumpModeAutoSwitch)
                {
                    pwm6FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4Pump);
                }
                else
                {
                    pwm6FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                }

                RetrieveBiosFanControlConfigs(pwm6FanControlPlacement.ChipModel, pwm6FanControlPlacement.Index, out mode, out bStopEnable);
                pwm6FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm6FanControlPlacement);

            }
        }

        /// <summary>
        /// Appends three IT8695 headers that reuse the Fan1 to Fan3 control indexes, so only their
        /// ChipModel tells them apart from IT8689E entries with the same Index. Unlike the IT8689E
        /// builder, it never clears the list, and it adds nothing to a null or empty list.
        /// </summary>
        protected void Init3FanControl4IT8795(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType)
        {
            FanControlPlacement pwm1FanControlPlacement = null;
            FanControlPlacement pwm2FanControlPlacement = null;
            FanControlPlacement pwm3FanControlPlacement = null;

            FanSpeedControlModes mode = FanSpeedControlModes.SmartFanMode;
            bool bStopEnable = false;
            ChipModels chipModel = ChipModels.IT8695;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            pwm1FanControlPlacement = new FanControlPlacement
            {
                Index = (int)FanControlIndex.Fan1ControlIndex,
                FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan1InputIndex,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.SmartFanMode,
                TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
            };
            // Only PumpLeft switches to the A-suffixed title; every other type keeps System 5
            // Pump.
            if (pwm1FunctionType == FanHeaderFunctionTypes.PumpLeft)
            {
                pwm1FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5PumpA);
            }

            RetrieveBiosFanControlConfigs(pwm1FanControlPlacement.ChipModel, pwm1FanControlPlacement.Index, out mode, out bStopEnable);
            pwm1FanControlPlacement.Mode = mode;
            pFanControlPlacements.Add(pwm1FanControlPlacement);

            pwm2FanControlPlacement = new FanControlPlacement
            {
                Index = (int)FanControlIndex.Fan2ControlIndex,
                FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan2InputIndex,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.SmartFanMode,
                TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
            };
            // The same PumpLeft rule applies to the second header, which otherwise keeps System 6
            // Pump.
            if (pwm2FunctionType == FanHeaderFunctionTypes.PumpLeft)
            {
                pwm2FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6PumpA);
            }
            RetrieveBiosFanControlConfigs(pwm2FanControlPlacement.ChipModel, pwm2FanControlPlacement.Index, out mode, out bStopEnable);
            pwm2FanControlPlacement.Mode = mode;
            pFanControlPlacements.Add(pwm2FanControlPlacement);

            pwm3FanControlPlacement = new FanControlPlacement
            {
                Index = (int)FanControlIndex.Fan3ControlIndex,
                FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan3InputIndex,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.SmartFanMode,
                TemperatureInputIndex = (int)TemperatureInputIndex.OnBoardTS0TemperatureIndex,
            };
            // MosFan changes both the title and the temperature input, from TS0 to TS1; other
            // types keep System 4 on TS0.
            if (pwm3FunctionType == FanHeaderFunctionTypes.MosFan)
            {
                pwm3FanControlPlacement.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pwm3FanControlPlacement.TemperatureInputIndex = (int)TemperatureInputIndex.OnBoardTS1TemperatureIndex;
            }

            RetrieveBiosFanControlConfigs(pwm3FanControlPlacement.ChipModel, pwm3FanControlPlacement.Index, out mode, out bStopEnable);
            pwm3FanControlPlacement.Mode = mode;
            pFanControlPlacements.Add(pwm3FanControlPlacement);

        }

        /// <summary>
        /// Adds up to two IT5701 headers on the Fan1 and Fan2 control indexes. Each is skipped when
        /// its type is NA, and any other type gives the same title. With bClearOutputList false,
        /// the entries are appended after those already in the list.
        /// </summary>
        protected void Init2FanControl4IT5701(ref List<FanControlPlacement> pFanControlPlacements, Boolean bClearOutputList, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType)
        {
            FanControlPlacement pwm3FanControlPlacement = null;
            FanControlPlacement pwm4FanControlPlacement = null;

            FanSpeedControlModes mode = FanSpeedControlModes.SmartFanMode;
            bool bStopEnable = false;
            ChipModels chipModel = ChipModels.IT5701;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (bClearOutputList == true)
            {
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            if (pwm1FunctionType != FanHeaderFunctionTypes.NA)
            {
                pwm3FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan1ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan1InputIndex,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
                };

                RetrieveBiosFanControlConfigs(pwm3FanControlPlacement.ChipModel, pwm3FanControlPlacement.Index, out mode, out bStopEnable);
                pwm3FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm3FanControlPlacement);

            }
            if (pwm2FunctionType != FanHeaderFunctionTypes.NA)
            {
                pwm4FanControlPlacement = new FanControlPlacement
                {
                    Index = (int)FanControlIndex.Fan2ControlIndex,
                    FanTachometerInputIndex = (int)FanTachometerInputIndex.Fan2InputIndex,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.SmartFanMode,
                    TemperatureInputIndex = (int)TemperatureInputIndex.PECIAgentTemperatureIndex,
                };

                RetrieveBiosFanControlConfigs(pwm4FanControlPlacement.ChipModel, pwm4FanControlPlacement.Index, out mode, out bStopEnable);
                pwm4FanControlPlacement.Mode = mode;
                pFanControlPlacements.Add(pwm4FanControlPlacement);
            }
        }

        /// <summary>
        /// All outputs start false, and each case then sets all four explicitly. The first Super
        /// I/O flag is true for every identifier, including unknown ones through the default arm.
        /// IT87xx H2RAM is set for the three boards whose Get case also calls the IT8695 builder,
        /// and the IT57xx flag only for 2148141322, the one board that also uses the IT5701
        /// builder.
        /// </summary>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;

            switch (((ulong)HealthNumber))
            {
                case 2147681287:
                    {

                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = false;
                        return;

                    }
                case 2147878407:
                    {

                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = false;
                        return;

                    }
                case 2148010250:
                    {

                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = false;
                        return;

                    }
                case 2148141322:
                    {

                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = true;
                        return;

                    }
                case 2164787466:
                    {

                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = false;
                        return;

                    }
                default:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = false;
                        return;
                    }
            }
        }

        /// <summary>
        /// Returns true only for the same five identifiers handled by Get and
        /// RetrieveInitializeFlag; any other value returns false.
        /// </summary>
        private Boolean CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            Boolean bRetVal = false;

            switch (((ulong)healthNumber))
            {
                case 2147681287:
                    {
                        bRetVal = true;
                        break;
                    }
                case 2147878407:
                    {
                        bRetVal = true;
                        break;
                    }
                case 2148010250:
                    {
                        bRetVal = true;
                        break;
                    }
                case 2148141322:
                    {
                        bRetVal = true;
                        break;
                    }
                case 2164787466:
                    {
                        bRetVal = true;
                        break;
                    }
                default:
                    {
                        bRetVal = false;
                        break;
                    }
            }

            return bRetVal;
        }

        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            Boolean bRetVal = false;

            return bRetVal;
        }

        /// <summary>
        /// retrieve fan control mode and stopEnable
        /// </summary>
        /// <param name="targetChipModel"></param>
        /// <param name="targetFanControlIndex">start from 0</param>
        /// <param name="pCurrentMode"></param>
        /// <param name="pCurrentStopEnable"></param>

        private Boolean RetrieveBiosFanControlConfigs(ChipModels targetChipModel, Int32 targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out Boolean pCurrentStopEnable)
        {
            // The outputs get SmartFanMode and stop-disabled before any early return, so a caller
            // that copies pCurrentMode unconditionally gets SmartFanMode whenever the lookup
            // fails.
            Boolean bRetVal = false;
            Int32 iOutputFanControlIndex = 0;
            pCurrentMode = FanSpeedControlModes.SmartFanMode;
            pCurrentStopEnable = false;

            // The lookup goes on only when this call returns true; a false result is passed
            // straight back with the default outputs.
            bRetVal = InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (bRetVal == false)
            {
                return bRetVal;
            }
            //HW setting.
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<Int32>();
            }
            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<Boolean>();

            }
            if (m_biosFanControlModeList.Count == 0)
            {
                // The cache is filled only while the mode list is empty, so after one successful
                // fill every later header reuses it without reading the BIOS settings again.
                RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList);
            }

            // Both lists must be non-empty after the fill attempt; otherwise the defaults set
            // above stand and false is returned.
            if (m_biosFanControlModeList.Count == 0)
            {
                return bRetVal;
            }
            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bRetVal;
            }

            // Converts this chip's logical control index into the position used in the BIOS lists.
            // A result of -1 is treated as having no position and ends the lookup with the
            // defaults.
            iOutputFanControlIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (iOutputFanControlIndex == -1)
            {
                return bRetVal;
            }

            // Each list is bounds-checked on its own, so when the stop list is shorter than the
            // mode list the mode is still read and the stop flag stays false. Example: physical
            // index 4 with a 5-item mode list and a 3-item stop list yields the converted mode and
            // false.
            if (iOutputFanControlIndex < m_biosFanControlModeList.Count)
            {
                pCurrentMode = EnvironmentControl.Common.CoolingDevice.Fan.BIOS.FanControlModeConvertor.To(m_biosFanControlModeList[iOutputFanControlIndex]);
            }
            if (iOutputFanControlIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[iOutputFanControlIndex];
            }

            // True is returned once a physical index is found, even when neither list was long
            // enough to read from.
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// Fills both lists by ref. The caller above checks both counts afterwards rather than
        /// relying on this return value.
        /// </summary>
        private Boolean RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            Boolean bRetVal = false;

            return bRetVal;
        }
    }
}
