/*
 * Builds the fan-control placement list for five X299 boards that pair an IT8686E with an IT8792E.
 * Get chooses builders by board identifier, first filling IT8686E headers and then appending
 * IT8792E headers. Most headers take their control mode from BIOS settings read through an H2RAM
 * multi-curve fan-stop manager; the HPWR Pump header takes its mode from an H2RAM high-amperage
 * manager. Both managers are found through one lazily created Super I/O finder and cached in
 * fields. The BIOS mode and stop-enable lists are read once and reused for later headers.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    using System.Collections.Generic;

    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

    using MotherboardGroupIdentification = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification;

    /// <summary>
    /// •Master board, using IT8792+IT8686 architecture
    /// </summary>
    internal class IntelX299SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Created on first use by whichever manager lookup runs first, then shared, so both H2RAM
        /// managers come from the same finder instance.
        /// </summary>
        private IT8XXXFinder m_superioFinder;

        /// <summary>
        /// Cached after the first lookup. A non-null value lets RetrieveHighAmpFanHeaderInfo skip
        /// the lookup and treat the header as present.
        /// </summary>
        private ITH2RamHighAmperageFanHeader m_highAmpFanHeaderManager;
        /// <summary>
        /// Source of the BIOS fan control modes and stop-enable flags. Once non-null it is reused
        /// and no further lookup happens.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager;

        // retrieved from bios
        private List<int> m_biosFanControlModeList;
        // retrieved from bios
        private List<bool> m_biosFanControlStopEnableList;

        /// <summary>
        /// Unsupported identifiers return right after IsSupported is set, leaving GroupNumber,
        /// HealthNumber and the counts unset. For this reason Get and GetInitializeFlag both check
        /// IsSupported first.
        /// </summary>
        public IntelX299SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription pDescription = null;

            this.IsSupported = this.CheckSupport(healthNumber);

            if (!this.IsSupported)
            {
                return;
            }

            this.GroupNumber = (ulong)healthNumber;
            this.HealthNumber = healthNumber;

            // The counts come from the parsed group description, not from the placement lists that
            // Get builds.
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(
                this.GroupNumber,
                out pDescription);
            this.FanControlCount = pDescription.FanControlCount;
            this.FanTachometerInputCount = pDescription.FanControlCount;
            this.TemperatureInputCount = pDescription.TemperatureInputCount;
        }

        /// <summary>
        /// All outputs are reset to false first, so an unsupported board requests no initialization
        /// at all.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (!this.IsSupported)
            {
                return;
            }

            // Each of the five boards CheckSupport accepts is listed here and asks for the first
            // Super I/O plus H2RAM access; none asks for the second Super I/O. The default branch
            // requests only the first Super I/O.
            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.X299_Gaming_G1_Rev_1x:
                case MotherboardGroupIdentification.X299_AORUS_Gaming_3PRO_Rev_1x:
                case MotherboardGroupIdentification.X299_Gaming_G1_WIFI_Rev_10:
                case MotherboardGroupIdentification.X299_AORUS_Master_Rev_11:
                case MotherboardGroupIdentification.X299_AORUS_Xtreme_Rev_12:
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
        /// Fills the caller's list in place. A null list is ignored, an existing list is emptied
        /// first, and an unsupported board leaves it empty.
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

            if (!this.IsSupported)
            {
                return;
            }

            // In every case the IT8686E call must come before the IT8792E call. The IT8686E
            // builders clear the list, and the IT8792E builders return without adding anything
            // when the list is empty.
            switch (this.HealthNumber)
            {
                // Four IT8686E headers plus the single HPWR Pump header on the IT8792E give five
                // entries. The IT8792E entry also uses Index 0, so ChipModel and Index together
                // identify a header.
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.X299_Gaming_G1_Rev_1x:
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.X299_AORUS_Gaming_3PRO_Rev_1x:
                    this.Init4FanControl4IT8686(ref pTargetFanControlPlacements);
                    this.Init1FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;
                // Five IT8686E headers plus three IT8792E headers give eight entries. SYS_FAN
                // makes the first IT8792E header the HPWR Pump.
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.X299_Gaming_G1_WIFI_Rev_10:
                    this.Init5FanControl4IT8686(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_FAN);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.SYS_FAN);
                    break;
                // VRM_FAN titles the third IT8686E header System 2/VRM and points it at
                // temperature input 4. CPU_FAN makes the first IT8792E header System 6 Pump, with
                // its mode taken from the BIOS.
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.X299_AORUS_Master_Rev_11:
                    this.Init5FanControl4IT8686(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.VRM_FAN);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_FAN);
                    break;
                // Same eight headers as the Master board, except that System 2 keeps temperature
                // input 0.
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.X299_AORUS_Xtreme_Rev_12:
                    this.Init5FanControl4IT8686(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_FAN);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_FAN);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the list contents with IT8686E headers at indexes 0 to 4. Each Mode initializer
        /// is overwritten by the BIOS lookup, which yields PWM when nothing can be read, so the
        /// Voltage given for CPU never reaches the caller. The stop-enable flag read alongside is
        /// not stored on the placement.
        /// </summary>
        protected void Init5FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes newSystemFan2FunctionType)
        {
            Common.CoolingDevice.Fan.FanSpeedControlModes currentBiosMode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
            bool currentBiosStopEnable = false;
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanControlPlacement fanControlPlacement4 = null;
            FanControlPlacement fanControlPlacement5 = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.Voltage,
                TemperatureInputIndex = 2
            };
            // Index is the logical index on the chip; RetrieveBiosFanControlConfigs maps it to a
            // position in the BIOS lists before reading the mode.
            this.RetrieveBiosFanControlConfigs(fanControlPlacement.ChipModel, fanControlPlacement.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 0
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement2.ChipModel, fanControlPlacement2.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement2.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            fanControlPlacement3 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 0
            };
            // Only VRM_FAN changes this header, giving it the combined title and temperature input
            // 4 instead of 0. Any other value, such as CPU_FAN, keeps System 2.
            if (Common.CoolingDevice.Fan.FanHeaderFunctionTypes.VRM_FAN == newSystemFan2FunctionType)
            {
                fanControlPlacement3.Title = "System 2/VRM";
                fanControlPlacement3.TemperatureInputIndex = 4;
            }
            else
            {
                fanControlPlacement3.Title = "System 2";
                fanControlPlacement3.TemperatureInputIndex = 0;
            }
            this.RetrieveBiosFanControlConfigs(fanControlPlacement3.ChipModel, fanControlPlacement3.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement3.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement3);

            fanControlPlacement4 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 0
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement4.ChipModel, fanControlPlacement4.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement4.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement4);

            // CPU OPT keeps Index 4 here and in Init4FanControl4IT8686, where index 3 is skipped,
            // so an entry's Index need not match its position in the list.
            fanControlPlacement5 = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement5.ChipModel, fanControlPlacement5.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement5.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement5);
        }

        /// <summary>
        /// Four-header variant used for the Gaming G1 and Gaming 3PRO boards. It matches
        /// Init5FanControl4IT8686 except that index 3 (System 3) is not added and System 2 reads
        /// temperature input 5.
        /// </summary>
        protected void Init4FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements)
        {
            Common.CoolingDevice.Fan.FanSpeedControlModes currentBiosMode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
            bool currentBiosStopEnable = false;
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanControlPlacement fanControlPlacement5 = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.Voltage,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement.ChipModel, fanControlPlacement.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 0
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement2.ChipModel, fanControlPlacement2.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement2.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            fanControlPlacement3 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 5
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement3.ChipModel, fanControlPlacement3.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement3.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement3);

            fanControlPlacement5 = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8686E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement5.ChipModel, fanControlPlacement5.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement5.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement5);
        }

        /// <summary>
        /// Appends three IT8792E headers at indexes 0 to 2 to a list that must already hold the
        /// IT8686E headers. Unlike the IT8686E builders, it never clears the list.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, Common.CoolingDevice.Fan.FanHeaderFunctionTypes newFunctionType4FanControl1)
        {
            Common.CoolingDevice.Fan.FanSpeedControlModes currentBiosMode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
            bool currentBiosStopEnable = false;
            FanControlPlacement fanControlPlacement = null;
            HighAmpFanHeader currentHighAmpFanHeaderInfo = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // SYS_FAN turns index 0 into the HPWR Pump, whose mode comes from the high-amperage
            // header state. Any other value makes it System 6 Pump, with its mode read from the
            // BIOS like the other headers.
            if (newFunctionType4FanControl1 == Common.CoolingDevice.Fan.FanHeaderFunctionTypes.SYS_FAN)
            {
                fanControlPlacement = new FanControlPlacement();
                currentHighAmpFanHeaderInfo = new HighAmpFanHeader();

                bool bResult = this.RetrieveHighAmpFanHeaderInfo(ref currentHighAmpFanHeaderInfo);

                fanControlPlacement.Index = 0;
                fanControlPlacement.FanTachometerInputIndex = 0;
                fanControlPlacement.Title = "HPWR Pump";
                fanControlPlacement.ChipModel = ChipModels.IT8792E;
                // An enabled high-amperage header means PWM with a 60 percent minimum duty cycle;
                // a disabled one means Voltage with 0.
                fanControlPlacement.Mode = currentHighAmpFanHeaderInfo.Status ? Common.CoolingDevice.Fan.FanSpeedControlModes.PWM : Common.CoolingDevice.Fan.FanSpeedControlModes.Voltage;
                fanControlPlacement.TemperatureInputIndex = 2;
                fanControlPlacement.HighAmpFanHeaderInfo.Status = currentHighAmpFanHeaderInfo.Status;
                fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = currentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage;
                // When the state cannot be read, the header falls back to PWM, enabled, 60
                // percent. This overrides the Voltage and 0 that the reset values of the failed
                // lookup produced above.
                if (false == bResult)
                {
                    fanControlPlacement.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
                    fanControlPlacement.HighAmpFanHeaderInfo.Status = true;
                    fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
                }
            }
            else
            {
                fanControlPlacement = new FanControlPlacement()
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = "System 6 Pump",
                    ChipModel = ChipModels.IT8792E,
                    Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };
                this.RetrieveBiosFanControlConfigs(fanControlPlacement.ChipModel, fanControlPlacement.Index, out currentBiosMode, out currentBiosStopEnable);
                fanControlPlacement.Mode = currentBiosMode;
            }
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 5 Pump",
                ChipModel = ChipModels.IT8792E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement2.ChipModel, fanControlPlacement2.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement2.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            // System 4 is the only IT8792E header that watches temperature input 8; both pumps use
            // input 2.
            fanControlPlacement3 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 4",
                ChipModel = ChipModels.IT8792E,
                Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM,
                TemperatureInputIndex = 8
            };
            this.RetrieveBiosFanControlConfigs(fanControlPlacement3.ChipModel, fanControlPlacement3.Index, out currentBiosMode, out currentBiosStopEnable);
            fanControlPlacement3.Mode = currentBiosMode;
            pFanControlPlacements.Add(fanControlPlacement3);
        }

        /// <summary>
        /// Appends only the HPWR Pump header at IT8792E index 0, following the same enabled,
        /// disabled and failed rules as the SYS_FAN branch of Init3FanControl4IT8792. It also adds
        /// nothing to an empty list.
        /// </summary>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement fanControlPlacement = null;
            HighAmpFanHeader currentHighAmpFanHeaderInfo = null;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            fanControlPlacement = new FanControlPlacement();
            currentHighAmpFanHeaderInfo = new HighAmpFanHeader();

            bool bResult = this.RetrieveHighAmpFanHeaderInfo(ref currentHighAmpFanHeaderInfo);

            fanControlPlacement.Index = 0;
            fanControlPlacement.FanTachometerInputIndex = 0;
            fanControlPlacement.Title = "HPWR Pump";
            fanControlPlacement.ChipModel = ChipModels.IT8792E;
            fanControlPlacement.Mode = currentHighAmpFanHeaderInfo.Status ? Common.CoolingDevice.Fan.FanSpeedControlModes.PWM : Common.CoolingDevice.Fan.FanSpeedControlModes.Voltage;
            fanControlPlacement.TemperatureInputIndex = 2;
            fanControlPlacement.HighAmpFanHeaderInfo.Status = currentHighAmpFanHeaderInfo.Status;
            fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = currentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage;
            // Example: if the finder throws, Status stays false and the percentage stays 0. This
            // branch then ends with PWM, Status true and 60 percent.
            if (false == bResult)
            {
                fanControlPlacement.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
                fanControlPlacement.HighAmpFanHeaderInfo.Status = true;
                fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
            }

            pFanControlPlacements.Add(fanControlPlacement);
        }

        /// <summary>
        /// Returns true at once when the multi-curve manager is already cached. Otherwise it
        /// creates the shared finder if needed and asks it for the manager. True here means only
        /// that the lookup completed without an exception; the later read still checks the field
        /// for null and IsSupported.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool bResult = false;

            if (null != this.m_smartFanMultiCurveLowTemperatureTriggerManager)
            {
                bResult = true;

                return bResult;
            }

            if (null == this.m_superioFinder)
            {
                this.m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.SuperIO_KBL_S_Generation);
            }

            try
            {
                this.m_superioFinder.Find(out this.m_smartFanMultiCurveLowTemperatureTriggerManager);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Gives the BIOS mode and stop-enable flag for one header, defaulting to PWM and false.
        /// Callers in this class ignore the return value and use only the out values, so any early
        /// return leaves those defaults. Example: IT8686E index 2 maps to a physical index p, and
        /// the mode is converted from entry p of the mode list only when p is in range.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out Common.CoolingDevice.Fan.FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bResult = false;
            int physicalIndex = 0;

            pCurrentMode = Common.CoolingDevice.Fan.FanSpeedControlModes.PWM;
            pCurrentStopEnable = false;

            // A failed manager lookup returns before the cached lists are even created.
            bResult = this.InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();

            if (false == bResult)
            {
                return bResult;
            }

            if (null == this.m_biosFanControlModeList)
            {
                this.m_biosFanControlModeList = new List<int>();
            }

            if (null == this.m_biosFanControlStopEnableList)
            {
                this.m_biosFanControlStopEnableList = new List<bool>();
            }

            // The lists are filled on the first call and reused by later headers. After a failed
            // read the mode list is cleared, so the next call reads both lists again.
            if (this.m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref this.m_biosFanControlModeList, ref this.m_biosFanControlStopEnableList))
                {
                    this.m_biosFanControlModeList.Clear();
                }
            }

            if (this.m_biosFanControlModeList.Count == 0)
            {
                return bResult;
            }

            // A mode list without stop-enable flags also leaves both outputs at their defaults,
            // because this returns before any index is mapped.
            if (this.m_biosFanControlStopEnableList.Count == 0)
            {
                return bResult;
            }

            // -1 means the chip and index have no position in the BIOS lists.
            physicalIndex = LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.FanStopValueConverter.GetFanControlPhysicalIndex(
                                targetChipModel,
                                targetFanControlIndex);

            if (-1 == physicalIndex)
            {
                return bResult;
            }

            // Each list is range-checked on its own, so a short stop-enable list can still yield a
            // mode.
            if (physicalIndex < this.m_biosFanControlModeList.Count)
            {
                pCurrentMode = Common.CoolingDevice.Fan.BIOS.FanControlModeConvertor.To(this.m_biosFanControlModeList[physicalIndex]);
            }

            if (physicalIndex < this.m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = this.m_biosFanControlStopEnableList[physicalIndex];
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// A null list returns false; otherwise both lists are emptied and then filled from the
        /// multi-curve manager, modes first and flags second. A null or unsupported manager, or a
        /// failed mode read, returns false with the lists empty. A failed flag read returns false
        /// after the mode list was filled, which is why the caller clears it.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bResult = false;

            if (null == pCurrentBiosFanControlModeList)
            {
                return bResult;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (null == pCurrentBiosFanControlStopEnableList)
            {
                return bResult;
            }

            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            if (null == this.m_smartFanMultiCurveLowTemperatureTriggerManager)
            {
                return bResult;
            }

            if (false == this.m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported)
            {
                return bResult;
            }

            bResult = this.m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);

            if (false == bResult)
            {
                return bResult;
            }

            bResult = this.m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return bResult;
        }

        /// <summary>
        /// The same five identifiers appear in GetInitializeFlag and Get. A board added here also
        /// needs cases there, or Get returns an empty list for it.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.X299_Gaming_G1_Rev_1x:
                case MotherboardGroupIdentification.X299_AORUS_Gaming_3PRO_Rev_1x:
                case MotherboardGroupIdentification.X299_Gaming_G1_WIFI_Rev_10:
                case MotherboardGroupIdentification.X299_AORUS_Master_Rev_11:
                case MotherboardGroupIdentification.X299_AORUS_Xtreme_Rev_12:
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Reads whether the high-amperage header is enabled. A true return means the state was
        /// read, not that the header is enabled.
        /// </summary>
        private bool RetrieveHighAmpFanHeaderInfo(ref HighAmpFanHeader pCurrentHighAmpFanHeaderInfo)
        {
            bool bResult = false;
            bool bExistHighAmpFanHeader = false;

            // Reset before anything else, so a false return leaves disabled and 0 percent.
            pCurrentHighAmpFanHeaderInfo.Status = false;
            pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;

            try
            {
                // The finder's answer decides whether the header exists only on the first lookup;
                // after that, the cached manager counts as present.
                if (null == this.m_highAmpFanHeaderManager)
                {
                    if (null == this.m_superioFinder)
                    {
                        this.m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.SuperIO_KBL_S_Generation);
                    }

                    bExistHighAmpFanHeader = this.m_superioFinder.Find(out this.m_highAmpFanHeaderManager);
                }
                else
                {
                    bExistHighAmpFanHeader = true;
                }

                if (false == bExistHighAmpFanHeader)
                {
                    return bResult;
                }

                // The 60 percent minimum for an enabled header is a fixed value in this code, not
                // a value read from the manager.
                if (true == this.m_highAmpFanHeaderManager.IsEnable())
                {
                    pCurrentHighAmpFanHeaderInfo.Status = true;
                    pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
                }
                else
                {
                    pCurrentHighAmpFanHeaderInfo.Status = false;
                    pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;
                }

                bResult = true;
            }
            catch
            {
                // Any exception from the finder or the manager is reported as false, with the
                // reset values left in place.
                bResult = false;
            }

            return bResult;
        }
    }
}
