/*
 * Describes the fan-control headers for two Intel X299 board groups, G50 and G51, and fills in
 * each header's current mode from the BIOS fan settings. The constructor accepts only those two
 * groups and, when it does, copies the header and sensor counts from the parsed group description.
 * Get rebuilds the caller's list with five IT8688E entries followed by three IT8792 entries. Each
 * entry's mode comes from RetrieveBiosFanControlConfigs. That method finds the H2RAM smart-fan
 * object once, reads the BIOS mode and stop-enable lists once, and keeps all of them in the
 * instance fields for later calls.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    internal class IntelX299GSeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        public IntelX299GSeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // When the group is rejected, only IsSupported is set, and the counts and group fields
            // keep their defaults. The other methods check IsSupported before using HealthNumber.
            if (CheckSupport(healthNumber) == false)
            {
                IsSupported = false;
            }
            else
            {
                MotherboardGroupIdentificationBasicDescription tempDescription;
                IsSupported = true;
                GroupNumber = (ulong)healthNumber;
                HealthNumber = healthNumber;
                // The parsed description supplies the counts below, so GroupNumber must be
                // assigned before this call.
                MotherboardGroupBasicParser.ToDescription(GroupNumber, out tempDescription);
                FanControlCount = tempDescription.FanControlCount;
                FanTachometerInputCount = tempDescription.FanControlCount;
                TemperatureInputCount = tempDescription.TemperatureInputCount;
            }
        }

        /// <summary>
        /// Reports which hardware paths must be initialized for this board: the first Super I/O
        /// chip, the H2RAM interface, and a second Super I/O chip.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // All three flags start false, so an unsupported board asks for nothing to be
            // initialized.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (IsSupported == false) { return; }

            switch (HealthNumber)
            {
                // G50 and G51 need H2RAM because the BIOS fan settings read in
                // RetrieveBiosFanControlConfigs come through the H2RAM smart-fan object.
                case MotherboardGroupIdentification.IntelX299G50:
                case MotherboardGroupIdentification.IntelX299G51:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        break;
                    }

                default:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                        break;
                    }
            }//switch (HealthNumber)
        }

        /// <summary>
        /// Replaces the list contents with this board's header layout. A null list is left
        /// untouched, and an unsupported board ends with an empty list.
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

            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.IntelX299G50:
                case MotherboardGroupIdentification.IntelX299G51:
                    {
                        // Order matters here. Init5FanControl4IT8688 clears the list before adding
                        // its five entries, and Init3FanControl4IT8792 returns without adding
                        // anything when the list is empty. Swapping these calls would lose the
                        // IT8792 entries. The result is eight entries: IT8688E indexes 0 to 4,
                        // then IT8792 indexes 0 to 2.
                        Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan);
                        Init3FanControl4IT8792(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }//switch (HealthNumber)
        }

        /// <summary>
        /// Clears the list and adds five IT8688E headers at control and tachometer indexes 0
        /// through 4. The newSystemFan2FunctionType argument only changes the title and temperature
        /// source of the header at index 2.
        /// </summary>
        protected void Init5FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan2FunctionType)
        {
            FanSpeedControlModes tempMode = FanSpeedControlModes.ManualControl;
            bool tempStopEnable = false;
            FanControlPlacement tempFanSetting_CPU = null;
            FanControlPlacement tempFanSetting_System1 = null;
            FanControlPlacement tempFanSetting_System2 = null;
            FanControlPlacement tempFanSetting_System3 = null;
            FanControlPlacement tempFanSetting_CPUOPT = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The FullSpeed set here does not survive. The next line overwrites Mode with whatever
            // the BIOS lookup returns, and that is ManualControl whenever the lookup fails.
            tempFanSetting_CPU = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 2,
            };
            // The first call of this method on an instance triggers the H2RAM lookup and the BIOS
            // reads. Later calls reuse the cached lists.
            RetrieveBiosFanControlConfigs(tempFanSetting_CPU.ChipModel, tempFanSetting_CPU.Index, out tempMode, out tempStopEnable);
            tempFanSetting_CPU.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_CPU);

            tempFanSetting_System1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 0,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System1.ChipModel, tempFanSetting_System1.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System1.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System1);

            tempFanSetting_System2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 0,
            };
            // With VRM, the title becomes "System 2/VRM" and the header follows temperature input
            // 4. For SystemFan or any other value, it stays "System 2" on input 0.
            if (newSystemFan2FunctionType == FanHeaderFunctionTypes.SystemFan)
            {
                tempFanSetting_System2.Title = "System 2";
            }
            else if (newSystemFan2FunctionType == FanHeaderFunctionTypes.VRM)
            {
                tempFanSetting_System2.Title = "System 2/VRM";
                tempFanSetting_System2.TemperatureInputIndex = 4;
            }
            else
            {
                tempFanSetting_System2.Title = "System 2";
            }
            RetrieveBiosFanControlConfigs(tempFanSetting_System2.ChipModel, tempFanSetting_System2.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System2.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System2);

            tempFanSetting_System3 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 0,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System3.ChipModel, tempFanSetting_System3.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System3.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System3);

            // CPU OPT uses temperature input 2, the same as the CPU header, while headers 1 to 3
            // default to input 0.
            tempFanSetting_CPUOPT = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 2,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_CPUOPT.ChipModel, tempFanSetting_CPUOPT.Index, out tempMode, out tempStopEnable);
            tempFanSetting_CPUOPT.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_CPUOPT);
        }

        /// <summary>
        /// Four-header variant for the IT8688E that Get does not call. It leaves out control index
        /// 3, so the entries are indexes 0, 1, 2 and 4. It also assigns System 2 to temperature
        /// input 5 rather than 0.
        /// </summary>
        protected void Init4FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanSpeedControlModes tempMode = FanSpeedControlModes.ManualControl;
            bool tempStopEnable = false;
            FanControlPlacement tempFanSetting_CPU = null;
            FanControlPlacement tempFanSetting_System1 = null;
            FanControlPlacement tempFanSetting_System2 = null;
            FanControlPlacement tempFanSetting_CPUOPT = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            tempFanSetting_CPU = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 2,
            };
            // As in the five-header variant, the BIOS lookup replaces the FullSpeed initial mode,
            // and a failed lookup replaces it with ManualControl.
            RetrieveBiosFanControlConfigs(tempFanSetting_CPU.ChipModel, tempFanSetting_CPU.Index, out tempMode, out tempStopEnable);
            tempFanSetting_CPU.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_CPU);

            tempFanSetting_System1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 0,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System1.ChipModel, tempFanSetting_System1.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System1.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System1);

            tempFanSetting_System2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 5,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System2.ChipModel, tempFanSetting_System2.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System2.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System2);

            tempFanSetting_CPUOPT = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 2,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_CPUOPT.ChipModel, tempFanSetting_CPUOPT.Index, out tempMode, out tempStopEnable);
            tempFanSetting_CPUOPT.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_CPUOPT);
        }

        /// <summary>
        /// Appends three IT8792 headers at indexes 0 to 2 after the entries already in the list.
        /// Unlike the IT8688E methods, it does not clear the list. It adds nothing to an empty
        /// list, so it must follow a call that has already filled the list.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newFunctionType4FanControl1)
        {
            FanControlPlacement tempFanSetting_System6Pump = null;
            FanControlPlacement tempFanSetting_System5Pump = null;
            FanControlPlacement tempFanSetting_System4Pump = null;
            FanSpeedControlModes tempMode = FanSpeedControlModes.ManualControl;
            bool tempStopEnable = false;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // The IT8792 indexes restart at 0. ChipModel is what tells these entries apart from
            // the IT8688E headers with the same indexes, including during the BIOS physical-index
            // lookup.
            tempFanSetting_System6Pump = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "System 6 Pump",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 2,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System6Pump.ChipModel, tempFanSetting_System6Pump.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System6Pump.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System6Pump);

            tempFanSetting_System5Pump = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 5 Pump",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 2,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System5Pump.ChipModel, tempFanSetting_System5Pump.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System5Pump.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System5Pump);

            // The third IT8792 header is titled "System 4" and follows temperature input 8, while
            // the two pump headers follow input 2.
            tempFanSetting_System4Pump = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 4",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualControl,
                TemperatureInputIndex = 8,
            };
            RetrieveBiosFanControlConfigs(tempFanSetting_System4Pump.ChipModel, tempFanSetting_System4Pump.Index, out tempMode, out tempStopEnable);
            tempFanSetting_System4Pump.Mode = tempMode;
            pFanControlPlacements.Add(tempFanSetting_System4Pump);
        }

        #region private data member for reading Bios Fan Control Configs.
        /// <summary>
        /// Created on first use and kept for the life of the instance.
        /// </summary>
        private IT8XXXFinder m_superioFinder = null;
        /// <summary>
        /// Source of the BIOS fan settings. A null value means the lookup has not succeeded yet, so
        /// the next RetrieveBiosFanControlConfigs call tries again.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager = null;
        /// <summary>
        /// Raw BIOS mode values, indexed by physical control index. An empty list means the values
        /// have not been read or the last read failed.
        /// </summary>
        private List<int> m_biosFanControlModeList = null;
        /// <summary>
        /// BIOS stop-enable flags, indexed by physical control index like the mode list.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList = null;
        #endregion

        #region private method
        /// <summary>
        /// Returns true once a lookup has run without throwing. If Find completes but leaves the
        /// object null, this still returns true, and the next call repeats the lookup. The list
        /// overload of RetrieveBiosFanControlConfigs then stops at its null check.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool bResult;
            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                bResult = true;
                return bResult;
            }
            if (m_superioFinder == null)
            {
                // The Version2 finder is created only once and is reused if a later lookup has to
                // run again.
                m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Version2);
            }
            try
            {
                m_superioFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Looks up the BIOS mode and stop-enable flag for one logical header. On any failure, the
        /// outputs stay at ManualControl and false. Callers assign the mode regardless of the
        /// return value.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex,
            out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bResult = false;
            int iPhysicalIndex = 0;
            pCurrentMode = FanSpeedControlModes.ManualControl;
            pCurrentStopEnable = false;
            // After this point bResult is true. The early returns below, for empty lists or an
            // unmapped index, therefore report true while the outputs keep their defaults.
            bResult = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (bResult == false)
            {
                return bResult;
            }
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            }
            // The BIOS is read only while the mode list is empty, so one successful read serves
            // every header of the instance.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    // Only the mode list is cleared on failure. Its emptiness is what makes the
                    // next call read again, even if the stop-enable list was partly filled.
                    m_biosFanControlModeList.Clear();
                }
            }

            if (m_biosFanControlModeList.Count == 0)
            {
                return bResult;
            }

            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bResult;
            }

            // Converts the logical header index for the chip into the position used by the BIOS
            // lists. The result -1 means there is no mapping for that chip and index.
            iPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);

            if (iPhysicalIndex == -1)
            {
                return bResult;
            }

            // Each list is bounds-checked on its own, so a mode can be found even when the
            // stop-enable list is shorter. An index past both lists still returns true with the
            // defaults.
            if (iPhysicalIndex < m_biosFanControlModeList.Count)
            {
                // The raw BIOS integer is turned into a FanSpeedControlModes value by
                // FanControlModeConvertor.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[iPhysicalIndex]);
            }

            if (iPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[iPhysicalIndex];
            }

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Fills both lists from the H2RAM smart-fan object, clearing them first. It stops at the
        /// first failure, so after a failed flag read the mode list can be filled while the method
        /// returns false.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bResult = false;
            if (pCurrentBiosFanControlModeList == null)
            {
                return bResult;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return bResult;
            }
            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            // A null or unsupported smart-fan object leaves both lists empty, and the method
            // returns false.
            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return bResult;
            }

            if (m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported == false)
            {
                return bResult;
            }

            // The modes are read first. If this read fails, the enable flags are not requested and
            // the flag list stays empty.
            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);

            if (bResult == false)
            {
                return bResult;
            }

            // The method's result is the result of this read, since the mode read has already
            // succeeded.
            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return bResult;
        }
        #endregion //private method

        #region Check Supported.
        /// <summary>
        /// Accepts only the IntelX299G50 and IntelX299G51 groups. The constructor uses the result
        /// to set IsSupported, and Get and GetInitializeFlag build a configuration only for these
        /// two values.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            if (healthNumber == MotherboardGroupIdentification.IntelX299G50
                || healthNumber == MotherboardGroupIdentification.IntelX299G51)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion
    }
}
