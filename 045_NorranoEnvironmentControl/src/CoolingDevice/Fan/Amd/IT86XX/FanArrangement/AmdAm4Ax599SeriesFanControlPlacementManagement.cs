/*
 * Builds the fan-control placement list for four AM4 board variants that each carry two ITE chips:
 * an IT8688 with five controls and an IT8792 with three. The constructor decides support and
 * copies counts from the parsed group description. Get then fills the caller's list by calling
 * Init5FanControl4IT8688 first and Init3FanControl4IT8792 second, passing per-variant header
 * function types that pick titles and temperature inputs. Only the IT8792 entries take their mode
 * from the BIOS, read through an H2RAM multi-curve object that is found lazily; its mode and
 * stop-enable lists are cached in fields after the first successful read. GetInitializeFlag tells
 * the caller which chip interfaces to bring up.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
#pragma warning disable IDE1006
    /// <summary>
    /// Every public member checks IsSupported first, so an instance built for any other group
    /// reports nothing and leaves its counts at their defaults.
    /// </summary>
    internal class AmdAm4Ax599SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
#pragma warning restore IDE1006
    {
        #region Class members, variables

        /// <summary>
        /// Created on the first BIOS lookup and kept for later ones; it is used only to locate the
        /// H2RAM object below.
        /// </summary>
        private IT8XXXFinder m_superioFinder;

        /// <summary>
        /// Null until a Find call sets it; once set, later init calls return true without searching
        /// again.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager;

        /// <summary>
        /// Raw BIOS mode values indexed by physical fan-control index. They are filled once and
        /// reused by every later lookup, including those from later Get calls, unless a read fails
        /// and leaves the list empty.
        /// </summary>
        private List<int> m_biosFanControlModeList;

        /// <summary>
        /// BIOS stop-enable flags, indexed the same way as the mode list and filled by the same
        /// refill.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Only a supported group fills GroupNumber, HealthNumber and the counts; for any other
        /// group the constructor stops after storing IsSupported.
        /// </summary>
        public AmdAm4Ax599SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription pRetrievedHealthDescription = null;

            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (ulong) healthNumber;
            HealthNumber = healthNumber;
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out pRetrievedHealthDescription);
            FanControlCount = pRetrievedHealthDescription.FanControlCount;
            FanTachometerInputCount = pRetrievedHealthDescription.FanControlCount;
            TemperatureInputCount = pRetrievedHealthDescription.TemperatureInputCount;
        }

        #endregion

        #region Class methods, functions

        /// <summary>
        /// All outputs start false, so an unsupported instance asks for no initialization. Every
        /// supported variant asks for the first Super I/O chip and H2RAM, and none asks for the
        /// second Super I/O chip.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (!IsSupported)
            {
                return;
            }

            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset1st:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset2nd:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset3rd:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset4th:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;

                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// A non-null caller list is always emptied first, so an unsupported instance returns an
        /// empty list rather than stale entries. For a supported variant the result has eight
        /// entries: five IT8688 placements indexed 0 to 4, followed by three IT8792 placements
        /// indexed 0 to 2.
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

            if (!IsSupported)
            {
                return;
            }

            // Call order matters. Init5FanControl4IT8688 clears the list before adding, and
            // Init3FanControl4IT8792 adds nothing to an empty list, so swapping the calls would
            // leave only the five IT8688 entries.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset1st:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset2nd:
                    // Variants 1st and 2nd: E2 keeps system fan 1 as System1 on temperature input
                    // 0, and E5 turns system fan 3 into PCH on input 1. On the IT8792, E5 turns
                    // System4 into MOS on input 4, and the two E4 values give the pumps the
                    // System6PumpA and System5PumpA titles.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, true, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E5);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.E5, FanHeaderFunctionTypes.E4, FanHeaderFunctionTypes.E4);
                    break;

                case AmdMotherboardGroupIdentification.Am4Ax599Chipset3rd:
                    // Variant 3rd: both IT8688 headers switch, to MOS on input 4 and PCH on input
                    // 1. On the IT8792, System4 keeps input 8, and only pump A takes the
                    // System5PumpA title from the trailing E4.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, true, FanHeaderFunctionTypes.E5, FanHeaderFunctionTypes.E5);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E4);
                    break;

                case AmdMotherboardGroupIdentification.Am4Ax599Chipset4th:
                    // Variant 4th: every header keeps its default title, so the list holds
                    // System1, System3, System4, System5Pump and System6Pump.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, true, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E2);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E2, FanHeaderFunctionTypes.E2);
                    break;

                default:
                    break;
            }

            return;
        }

        /// <summary>
        /// Each entry uses the same number for Index and FanTachometerInputIndex, and none consults
        /// the BIOS. The CPU fan is the only entry set to ManualDutyCycle; the rest start Off. Only
        /// E5 changes a header; any other function type keeps the plain system title with
        /// temperature input 0.
        /// </summary>
        protected void Init5FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, bool bIT8792Exist, FanHeaderFunctionTypes newSystemFan1FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType)
        {
            FanControlPlacement pFanControl = null;
            FanControlPlacement pSystemFan = null;
            FanControlPlacement pSystemFan2 = null;
            FanControlPlacement pSystemFan3 = null;
            FanControlPlacement pCpuOptFan = null;
            ChipModels targetChipModel = ChipModels.IT8688E_AXS_128;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // Clearing here makes this the call that starts a fresh list, which is why it must run
            // before the IT8792 entries are appended.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            pFanControl = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.ManualDutyCycle,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(pFanControl);

            pSystemFan = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 0
            };
            if (
                newSystemFan1FunctionType == FanHeaderFunctionTypes.E5 /* MOS */
                )
            {
                pSystemFan.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pSystemFan.TemperatureInputIndex = 4;
            }
            else
            {
                pSystemFan.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
            }
            pFanControlPlacements.Add(pSystemFan);

            pSystemFan2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System2),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 0
            };
            pFanControlPlacements.Add(pSystemFan2);

            pSystemFan3 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 0
            };
            if (
                newSystemFan3FunctionType == FanHeaderFunctionTypes.E5 /* PCH */
                )
            {
                pSystemFan3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                pSystemFan3.TemperatureInputIndex = 1;
            }
            else
            {
                pSystemFan3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
            }
            pFanControlPlacements.Add(pSystemFan3);

            // The CPU OPT header shares temperature input 2 with the CPU fan.
            pCpuOptFan = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(pCpuOptFan);
        }

        /// <summary>
        /// Appends to a list that already holds the IT8688 entries. Indices restart at 0 because
        /// they count controls within the IT8792 chip. Each entry's mode comes from the BIOS lookup
        /// and stays Off when that lookup finds nothing; the stop-enable output lands in a local
        /// and is not stored on the placement.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan4FunctionType, FanHeaderFunctionTypes newSystemFan5FunctionType, FanHeaderFunctionTypes newSystemFan6FunctionType)
        {
            FanControlPlacement pSystemPumpAFan = null;
            FanControlPlacement pSystemPumpBFan = null;
            FanControlPlacement pSystemFan4 = null;
            FanSpeedControlModes currentFanMode = FanSpeedControlModes.Off;
            bool currentStopEnableFlag = false;
            ChipModels targetChipModel = ChipModels.IT8792E_S_128;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // An empty list means the IT8688 entries were not built first, so nothing is appended.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            pSystemPumpAFan = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 2
            };
            // Pump A's title follows the sixth function-type argument, and pump B's below follows
            // the fifth; E4 is the only value that changes either.
            if (newSystemFan6FunctionType ==
                FanHeaderFunctionTypes.E4
            )
            {
                pSystemPumpAFan.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5PumpA);
            }
            // ChipModel and Index are set before this call because the lookup maps that pair to a
            // physical BIOS index.
            RetrieveBiosFanControlConfigs(pSystemPumpAFan.ChipModel, pSystemPumpAFan.Index, out currentFanMode, out currentStopEnableFlag);
            pSystemPumpAFan.Mode = currentFanMode;
            pFanControlPlacements.Add(pSystemPumpAFan);

            pSystemPumpBFan = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 2
            };
            if (newSystemFan5FunctionType ==
                FanHeaderFunctionTypes.E4
            )
            {
                pSystemPumpBFan.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6PumpA);
            }

            RetrieveBiosFanControlConfigs(pSystemPumpBFan.ChipModel, pSystemPumpBFan.Index, out currentFanMode, out currentStopEnableFlag);
            pSystemPumpBFan.Mode = currentFanMode;
            pFanControlPlacements.Add(pSystemPumpBFan);

            // System4 defaults to temperature input 8, the only IT8792 entry not on input 2; E5
            // moves it to MOS on input 4.
            pSystemFan4 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Off,
                TemperatureInputIndex = 8
            };
            if (newSystemFan4FunctionType ==
                FanHeaderFunctionTypes.E5
            )
            {
                pSystemFan4.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pSystemFan4.TemperatureInputIndex = 4;
            }
            RetrieveBiosFanControlConfigs(pSystemFan4.ChipModel, pSystemFan4.Index, out currentFanMode, out currentStopEnableFlag);
            pSystemFan4.Mode = currentFanMode;
            pFanControlPlacements.Add(pSystemFan4);
        }

        /// <summary>
        /// Returns true at once when the object is already cached. Otherwise it creates the
        /// Version1 finder if needed and asks it to find the object. An exception from Find yields
        /// false, and later calls try again while the field is still null. If Find returns without
        /// setting the object, this still yields true, and the list overload below then rejects the
        /// null object.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool bRetVal = false;

            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                bRetVal = true;
                return bRetVal;
            }

            if (m_superioFinder == null)
            {
                m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Version1);
            }

            try
            {
                m_superioFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Resolves one control's BIOS mode and stop flag. The outputs default to Off and false and
        /// keep those values on every early return. The first call fills the cached lists. A failed
        /// read clears the mode list, so its emptiness triggers a retry on the next call.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bRetVal = false;
            int phyIndex = 0;

            pCurrentMode = FanSpeedControlModes.Off;
            pCurrentStopEnable = false;

            bRetVal = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (!bRetVal)
            {
                return bRetVal;
            }

            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            }

            // Only the mode list's count triggers a refill, so the stop list may still hold a
            // partial read while the mode list is empty; the refill clears both lists before
            // reading.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    m_biosFanControlModeList.Clear();
                }
            }

            // Both lists must hold data; if either is empty, the outputs keep their defaults.
            if (m_biosFanControlModeList.Count == 0)
            {
                return bRetVal;
            }

            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bRetVal;
            }

            // Maps the per-chip control index to a position in the BIOS lists; -1 means the
            // converter has no mapping for this chip and index.
            phyIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (phyIndex == -1)
            {
                return bRetVal;
            }

            // Each list is bounds-checked on its own, so a shorter stop list still lets the mode
            // through.
            if (phyIndex < m_biosFanControlModeList.Count)
            {
                // The raw BIOS integer is converted to a FanSpeedControlModes value.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[phyIndex]);
            }

            if (phyIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[phyIndex];
            }

            bRetVal = true;
            return bRetVal;
        }

        /// <summary>
        /// Refills both lists from the H2RAM object, clearing each one first. A null mode list
        /// returns before the stop list is touched. Stop flags are read only after the modes
        /// succeed, and the method returns that second read's result, so a false return can leave
        /// the mode list filled; the caller clears it in that case.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bRetVal = false;

            if (pCurrentBiosFanControlModeList == null)
            {
                return bRetVal;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return bRetVal;
            }

            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            // Both the cached object and its IsSupported flag must hold; otherwise the cleared
            // lists come back empty with false.
            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return bRetVal;
            }

            if (!m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported)
            {
                return bRetVal;
            }

            // A failed mode read returns straight away, so the stop-enable list stays empty.
            bRetVal = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (!bRetVal)
            {
                return bRetVal;
            }

            bRetVal = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return bRetVal;
        }

        /// <summary>
        /// A group is supported only when it is one of the four Am4Ax599 chipset variants, the same
        /// set that GetInitializeFlag and Get match.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bRetVal = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset1st:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset2nd:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset3rd:
                case AmdMotherboardGroupIdentification.Am4Ax599Chipset4th:
                    bRetVal = true;
                    break;

                default:
                    bRetVal = false;
                    break;
            }

            return bRetVal;
        } /* End Function */

        #endregion
    }
}
