/*
 * Describes the voltage inputs of two X299 mainboard identifiers, X299_GAMING_5_VER_10 and
 * X299_GAMING_7_PRO_VER_10, across an IT8688E first controller and an IT8792 second controller,
 * with placements and titles that change when the processor code name is SkylakeX. The constructor
 * checks the board, resolves the code name once and stores it in ProcessorCodeName, which Get, the
 * placement builders and the gain conversions read afterwards. Get emits placements only for
 * SkylakeX or KabylakeX. ToVoltageGain sends raw readings either to a position-wise
 * first-controller scaling or to a second-controller filter whose kept positions and scaling
 * depend on the code name. Titles come from IntelVoltageInNameGenerator rather than literals.
 */
using System;
using System.Collections.Generic;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage;
using SMotherboardGroupParser = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupParser;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Every method other than the constructor reads state the constructor stored; when IsSupported
    /// is false they return before using it.
    /// </summary>
    internal class IntelX299GSeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Passes IntelCodeNames.Unknown so the processor is detected during construction.
        /// </summary>
        public IntelX299GSeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, IntelCodeNames.Unknown)
        {
        }

        /// <summary>
        /// The code name must be resolved before the placement counts, because both builders take
        /// bSkylakeX and the counts differ by processor.
        /// </summary>
        public IntelX299GSeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription tMotherboardDescription = null;
            List<VoltageInputPlacement> tVoltageInputPlacements = null;
            ProcessorVendors tProcessorVendor = ProcessorVendors.Unknown;
            UInt32 nFMS = 0;
            IntelCodeNames IntelCPU = IntelCodeNames.Unknown;
            IntelSocketTypes tSocketType = IntelSocketTypes.Unknown;
            bool bSkylakeX = false;

            // Unsupported identifiers stop construction here, leaving IsSupported false and the
            // other properties unassigned.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            //Get Processor Code Name
            //-----------------------
            if (processorCodeName == IntelCodeNames.Unknown)
            {
                // Unknown means no code name was supplied, so it is derived from the value
                // returned in nFMS; the vendor output is not used further.
                ProcessorInterpretor.GetManuature(out tProcessorVendor, out nFMS);
                IntelCPUParser.ToCodeName(nFMS, out IntelCPU, out tSocketType);
            }
            else
            {
                IntelCPU = processorCodeName;
                // With a caller-given code name only the socket type remains to be derived for
                // GetDescription.
                IntelCPUParser.ToSocketType(processorCodeName, out tSocketType);
            }
            ProcessorCodeName = IntelCPU;
            // Computed once so the counts below match what Get later builds. Any code name other
            // than SkylakeX, including Unknown, takes the non-SkylakeX layout in these builders.
            bSkylakeX = (IntelCPU == IntelCodeNames.SkylakeX);

            // tMotherboardDescription is dereferenced next without a null check, so GetDescription
            // must set it for these boards.
            SMotherboardGroupParser.GetDescription(GroupNumber, IntelCPU, tSocketType, out tMotherboardDescription);
            VoltageInputCount = tMotherboardDescription.VoltageInputCount;

            // True for both supported boards, so SecondSuperIOVoltageInputCount is set for every
            // supported instance.
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            tVoltageInputPlacements = new List<VoltageInputPlacement>();
            // The count comes out as 7 for SkylakeX and 6 otherwise, since IT8688E entry 6 exists
            // only for SkylakeX.
            InitVoltageInput4IT8688(ref tVoltageInputPlacements, bSkylakeX);
            FirstSuperIOVoltageInputCount = tVoltageInputPlacements.Count;

            if (IsSecondSuperIOExist)
            {
                // Needed because InitVoltageInput4IT879X appends without clearing; the count
                // becomes 3 for SkylakeX and 1 otherwise.
                tVoltageInputPlacements.Clear();
                InitVoltageInput4IT879X(ref tVoltageInputPlacements, bSkylakeX);
                SecondSuperIOVoltageInputCount = tVoltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Clears the caller's list, then fills it only when ProcessorCodeName is SkylakeX (7 + 3 =
        /// 10 entries) or KabylakeX (6 + 1 = 7 entries). Any other code name leaves the list empty
        /// even on a supported board.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            MotherboardGroupIdentification ntHealthNumber = HealthNumber;
            if (ntHealthNumber == MotherboardGroupIdentification.X299_GAMING_5_VER_10 ||
                ntHealthNumber == MotherboardGroupIdentification.X299_GAMING_7_PRO_VER_10)
            {
                switch (ProcessorCodeName)
                {
                    case IntelCodeNames.SkylakeX:
                        // IT8688 must come first because that builder clears the list; calling it
                        // second would discard the IT8792 entries.
                        InitVoltageInput4IT8688(ref pTargetTemperatureInputPlacements, true);
                        InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements, true);
                        break;

                    case IntelCodeNames.KabylakeX:
                        InitVoltageInput4IT8688(ref pTargetTemperatureInputPlacements, false);
                        InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements, false);
                        break;
                }
            }
        }
        /// <summary>
        /// A null destination, an empty source or an unsupported board gives false, and
        /// destinationValues is cleared before the last two checks. sourceValues must not be null
        /// because its Count is read directly.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;
            bool bSkylakeX = false;

            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            if (IsSupported == false)
            {
                return bReturn;
            }

            if (bFirstSuperIO == true)
            {
                bReturn = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // Only the second-controller path needs the flag, since it decides whether
                // positions 1 and 5 are scaled.
                bSkylakeX = ProcessorCodeName == IntelCodeNames.SkylakeX; ;
                bReturn = ToVoltageGain4SecondSuperIO(sourceValues, bSkylakeX, ref destinationValues);
            }

            return bReturn;
        }

        protected override bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            MotherboardGroupIdentification ntHealthNumber = HealthNumber;

            return ToVoltageGain4GenericFirstSuperIO(sourceValues, ref destinationValues);
        }


        /// <summary>
        /// Other identifiers return false with destinationValues left as is.
        /// </summary>
        protected bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, bool bSkylakeX, ref List<float> destinationValues)
        {
            bool bReturn = false;

            MotherboardGroupIdentification ntHealthNumber = HealthNumber;

            if (ntHealthNumber == MotherboardGroupIdentification.X299_GAMING_5_VER_10 ||
                ntHealthNumber == MotherboardGroupIdentification.X299_GAMING_7_PRO_VER_10)
            {
                bReturn = ToVoltageGain4GenericSecondSuperIO(sourceValues, bSkylakeX, ref destinationValues);
            }

            return bReturn;
        }

        /// <summary>
        /// Only the two X299 identifiers listed are accepted; every other value gives false.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bExist = false;
            if (healthNumber == MotherboardGroupIdentification.X299_GAMING_5_VER_10 ||
                healthNumber == MotherboardGroupIdentification.X299_GAMING_7_PRO_VER_10)
            {
                bExist = true;
            }
            else
            {
                bExist = false;
            }
            return bExist;
        }

        /// <summary>
        /// Invalid is rejected first; otherwise the result matches CheckSupport.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool bExist = false;
            if (healthid == MotherboardGroupIdentification.Invalid)
            {
                return bExist;
            }
            if (healthid == MotherboardGroupIdentification.X299_GAMING_5_VER_10 ||
                healthid == MotherboardGroupIdentification.X299_GAMING_7_PRO_VER_10)
            {
                bExist = true;
            }
            else
            {
                bExist = false;
            }
            return bExist;
        }

        /// <summary>
        /// Clears the list and rebuilds six or seven IT8688E placements, so it must be the first
        /// builder called on a shared list; a null list is ignored. With bSkylakeX true, Index 0 is
        /// CPU_VRIN, Index 4 is DRAM_Channel_CD and an extra Index 6 is DRAM_Channel_AB. Otherwise
        /// Index 0 is CPU_VCore and Index 4 is DRAM_Channel_AB.
        /// </summary>
        private void InitVoltageInput4IT8688(ref List<VoltageInputPlacement> pVoltageInputPlacements, bool bSkylakeX)
        {
            VoltageInputPlacement tVoltageInput00 = null;
            VoltageInputPlacement tVoltageInput01 = null;
            VoltageInputPlacement tVoltageInput02 = null;
            VoltageInputPlacement tVoltageInput03 = null;
            VoltageInputPlacement tVoltageInput04 = null;
            VoltageInputPlacement tVoltageInput05 = null;
            VoltageInputPlacement tVoltageInput06 = null;
            if (pVoltageInputPlacements == null)
            {
                return;
            }

            if (pVoltageInputPlacements.Count > 0)
            {
                pVoltageInputPlacements.Clear();
            }

            tVoltageInput00 = new VoltageInputPlacement();
            tVoltageInput00.Index = 0;
            tVoltageInput00.ChipModel = ChipModels.IT8688E;
            if (bSkylakeX)
            {
                tVoltageInput00.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VRIN);
            }
            else
            {
                tVoltageInput00.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            }
            pVoltageInputPlacements.Add(tVoltageInput00);

            tVoltageInput01 = new VoltageInputPlacement();
            tVoltageInput01.Index = 1;
            tVoltageInput01.ChipModel = ChipModels.IT8688E;
            tVoltageInput01.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(tVoltageInput01);

            tVoltageInput02 = new VoltageInputPlacement();
            tVoltageInput02.Index = 2;
            tVoltageInput02.ChipModel = ChipModels.IT8688E;
            tVoltageInput02.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(tVoltageInput02);

            tVoltageInput03 = new VoltageInputPlacement();
            tVoltageInput03.Index = 3;
            tVoltageInput03.ChipModel = ChipModels.IT8688E;
            tVoltageInput03.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(tVoltageInput03);


            tVoltageInput04 = new VoltageInputPlacement();
            tVoltageInput04.Index = 4;
            tVoltageInput04.ChipModel = ChipModels.IT8688E;
            if (bSkylakeX)
            {
                tVoltageInput04.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_CD);
            }
            else
            {
                tVoltageInput04.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            }
            pVoltageInputPlacements.Add(tVoltageInput04);


            tVoltageInput05 = new VoltageInputPlacement();
            tVoltageInput05.Index = 5;
            tVoltageInput05.ChipModel = ChipModels.IT8688E;
            tVoltageInput05.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCSA);;
            pVoltageInputPlacements.Add(tVoltageInput05);

            if (bSkylakeX)
            {
                tVoltageInput06 = new VoltageInputPlacement();
                tVoltageInput06.Index = 6;
                tVoltageInput06.ChipModel = ChipModels.IT8688E;
                tVoltageInput06.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
                pVoltageInputPlacements.Add(tVoltageInput06);
            }

        }

        /// <summary>
        /// Appends without clearing, in index order: Index 1 CPU_VCore (SkylakeX only), Index 4
        /// CPU_VCCIO (always) and Index 5 CPU_MESH (SkylakeX only). A null list is ignored.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements, bool bSkylakeX)
        {
            VoltageInputPlacement tVoltageInput01 = null;
            VoltageInputPlacement tVoltageInput04 = null;
            VoltageInputPlacement tVoltageInput05 = null;
            if (pVoltageInputPlacements == null)
            {
                return;
            }
            if (bSkylakeX)
            {
                tVoltageInput01 = new VoltageInputPlacement();
                tVoltageInput01.Index = 1;
                tVoltageInput01.ChipModel = ChipModels.IT8792;
                tVoltageInput01.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
                pVoltageInputPlacements.Add(tVoltageInput01);
            }

            tVoltageInput04 = new VoltageInputPlacement();
            tVoltageInput04.Index = 4;
            tVoltageInput04.ChipModel = ChipModels.IT8792;
            tVoltageInput04.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCIO);
            pVoltageInputPlacements.Add(tVoltageInput04);

            if (bSkylakeX)
            {
                tVoltageInput05 = new VoltageInputPlacement();
                tVoltageInput05.Index = 5;
                tVoltageInput05.ChipModel = ChipModels.IT8792;
                tVoltageInput05.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_MESH);
                pVoltageInputPlacements.Add(tVoltageInput05);
            }
        }

        /// <summary>
        /// Keeps one output per position. Non-positive readings become 0; position 1 scales by
        /// 1.649, position 2 by 6.0, position 3 by 2.5, and the others pass through. Results are
        /// rounded to five decimals with midpoints away from zero. Example: readings 1.0, 1.0, 2.0,
        /// 2.0 become 1, 1.649, 12, 5.
        /// </summary>
        private bool ToVoltageGain4GenericFirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;
            const float CONST_VCore = 1.649f;
            const float CONST_P12V = 6.0f;
            const float CONST_P5V = 2.5f;
            float fOrigin = 0.0f;
            float fConvert = 0.0f;
            float fResult = 0.0f;
            int nInputIndex = 0;
            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            nInputIndex = sourceValues.Count;
            try
            {
                for (int nIndex = 0; nIndex < nInputIndex; nIndex++)
                {
                    fResult = 0.0f;
                    fConvert = 0.0f;
                    fOrigin = sourceValues[nIndex];
                    // Keeping 0 for non-positive readings preserves position alignment with the
                    // placements.
                    if (fOrigin > 0.0f)
                    {
                        switch (nIndex)
                        {
                            case 1:
                                fConvert = fOrigin * CONST_VCore;
                                break;

                            case 2:
                                fConvert = fOrigin * CONST_P12V;
                                break;

                            case 3:
                                fConvert = fOrigin * CONST_P5V;
                                break;

                            default:
                                fConvert = fOrigin;
                                break;
                        }

                        if (fConvert > 0.0f)
                        {
                            fResult = Convert.ToSingle(Math.Round(fConvert, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    destinationValues.Add(fResult);
                }

                // For KabylakeX with exactly seven readings the seventh is removed, giving six
                // values to match the six IT8688E placements built when bSkylakeX is false.
                if (ProcessorCodeName == IntelCodeNames.KabylakeX && nInputIndex == 7)
                {
                    destinationValues.RemoveAt(6);
                }
                bReturn = true;
            }
            catch
            {
                // An exception returns false, and values already added remain in
                // destinationValues.
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Always drops positions 0, 2, 3 and 6, and also drops 1 and 5 when ProcessorCodeName is
        /// KabylakeX. Every other position is kept in source order, scaled where needed, zeroed if
        /// not positive and rounded to five decimals. Example with eight readings: SkylakeX keeps
        /// positions 1, 4, 5 and 7, while KabylakeX keeps 4 and 7.
        /// </summary>
        protected bool ToVoltageGain4GenericSecondSuperIO(List<float> sourceValues, bool bSkylakeX, ref List<float> destinationValues)
        {
            bool bReturn = false;
            int nInputIndex = 0;
            const float CONST_VCore = 1.649f;
            float fOrigin = 0.0f;
            float fConvert = 0.0f;
            float fResult = 0.0f;
            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            nInputIndex = sourceValues.Count;
            for (int nIndex = 0; nIndex < nInputIndex; nIndex++)
            {
                if (nIndex == 0 ||
                    nIndex == 2 ||
                    nIndex == 3 ||
                    nIndex == 6)
                {
                    continue;
                }

                // This check reads the stored code name, while the scaling below depends on the
                // bSkylakeX argument.
                if (ProcessorCodeName == IntelCodeNames.KabylakeX)
                {
                    if (nIndex == 1 ||
                        nIndex == 5)
                    {
                        continue;
                    }
                }

                fOrigin = 0.0f;
                fConvert = 0.0f;
                fResult = 0.0f;

                fOrigin = sourceValues[nIndex];
                // Positions 1 and 5 are multiplied by 1.649 only when bSkylakeX is false. Because
                // KabylakeX already skipped them, this applies to any other code name; for example
                // 0.8 becomes about 1.3192.
                if (nIndex == 1 ||
                    nIndex == 5)
                {
                    if (bSkylakeX == false)
                    {
                        fConvert = fOrigin * CONST_VCore;
                    }
                    else
                    {
                        fConvert = fOrigin;
                    }
                }
                else
                {
                    fConvert = fOrigin;
                }

                // Results at or below zero are reported as 0 rather than rounded.
                if (fConvert > 0.0f)
                {
                    fResult = Convert.ToSingle(Math.Round(fConvert, 5, MidpointRounding.AwayFromZero));
                }

                destinationValues.Add(fResult);
            }
            bReturn = true;

            return bReturn;
        }
    }
}
