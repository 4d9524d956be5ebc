/*
 * Reads and writes smart-fan curves, calibration duty cycles, temperature-source selections and
 * sensor readings for fan headers spread over four controller objects: a first super I/O chip, an
 * IT87xx H2RAM manager, a second-chip object and an IT57xx H2RAM manager. The constructor resolves
 * the board group number. InitObjects then builds the chip objects, the fan and temperature
 * placement lists and the external-input list, and finally syncs each fan's cached temperature
 * selection with what the hardware reports. The public fan and sensor operations each check
 * IsSupported, map the caller's logical index to a placement, and dispatch on that placement's
 * ChipModel to the matching manager using the placement's chip-side Index. Several first-chip
 * accesses are bracketed by SetupSmbusSlave0 with false before the access and with true in a
 * finally block, and the mutex it returns is then closed.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Common;
    using Common.CoolingDevice.Fan;
    using Common.CoolingDevice.Fan.CoordinateSystem;

    using Common.HardwareMonitor;

    using Common.Mainboard.GroupNumber;
    using Common.Mainboard.GroupNumber.Amd;

    using LowPinCount.ITE;
    using LowPinCount.ITE.IT86xxModel;
    using LowPinCount.ITE.IT87xxModel;
    using LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem;
    using LowPinCount.ITE.Data.Fan;
    using LowPinCount.ITE.Data.TemperatureInputs;

    using Mainboard.GroupNumber.Amd;

    /// <summary>This type super IT87 type flat rate coordinate system fan controller.</summary>
    internal class AmdFanIT86xxCoordinateSystemRegulator : IT86xxCoordinateSystemFanCooler
    {
        /// <summary>H2Ram IT87xx coordinate system processing object.</summary>
        private ITH2RamSmartFanCoordinateSystemV0100 m_iteH2RamManager;

        /// <summary> The second super IO IT879X process control object .</summary>
        private IT8XXXBase m_ite879xManager;

        /// <summary> VGA IT57XX H2RAM manager .</summary>
        private ITH2RamSmartFanCoordinateSystemIT57xxV0100 m_ite57xxH2RamManager;

        /// <summary>List of fan mappings.</summary>
        private AmdFanIT86xxArrangement m_fanTemperatureInputPlacementManager;

        /// <summary>
        /// Fan controls in logical order, as returned by the placement manager. The list position
        /// is the logical fan index that every public method takes. Each entry's Index is the
        /// chip-side channel, ChipModel picks the manager, and TemperatureInputIndex caches the
        /// logical temperature selection that GetTemperatureInputSelection returns without touching
        /// hardware.
        /// </summary>
        private List<FanControlPlacement> m_fanControlPlacements;

        /// <summary>List of temperature inputs.</summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements;

        /// <summary>for locate the temperature input for EC.</summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements4External;

        // ------<Constructor, Deconstructor, Initial& Finalize function or extension functions>------

        /// <summary> Base initialize. </summary>
        public AmdFanIT86xxCoordinateSystemRegulator()
            : this(AmdMotherboardGroupIdentification.Unsupport)
        {
            // Chains to the detecting constructor with Unsupport, which makes it read the group
            // number from the board instead of using a caller value.
            return;
        }

        /// <summary> Base initialize. </summary>
        public AmdFanIT86xxCoordinateSystemRegulator(AmdMotherboardGroupIdentification healthid)
        {
            AmdMotherboardGroupIdentifier groupIdentify = null;
            ulong mbIdData = 0;
            AmdMotherboardGroupIdentification id = AmdMotherboardGroupIdentification.Unsupport;
            // Any exception from detection or InitObjects is caught below and leaves the regulator
            // unsupported. This includes the NotSupportedException raised when a chip or a
            // placement list is missing.
            try
            {
                groupIdentify = AmdMotherboardGroupIdentifier.Instance;
                if (groupIdentify == null)
                {
                    // Without an identifier instance nothing is initialized; the finally block
                    // still runs, but it can only clear IsSupported, never set it.
                    return;
                }

                // Unsupport means detect: the group number is read from hardware and only becomes
                // id when IsSupport accepts it. An unrecognised board therefore keeps id as
                // Unsupport while mbIdData holds the raw value.
                if (healthid == AmdMotherboardGroupIdentification.Unsupport)
                {
                    groupIdentify.GetGroupNumber(true, out mbIdData);
                    if (groupIdentify.IsSupport(mbIdData))
                    {
                        id = (AmdMotherboardGroupIdentification)mbIdData;
                    }
                }
                else
                {
                    // A caller-supplied id is used as is and also converted to the numeric form
                    // that IsSupport and EnvironmentControllerInfo take.
                    id = healthid;
                    mbIdData = (UInt64)healthid;
                }

                // Checked again so a caller-supplied id gets the same validation as a detected
                // one; on failure the constructor ends with no HardwareInfo and no chip objects.
                if (!groupIdentify.IsSupport(mbIdData))
                {
                    return;
                }

                // HardwareInfo is set before InitObjects; its FanControlCount and
                // TemperatureInputCount are read later by ResetCalibrationPwm and
                // SetTemperatureInputSelection.
                this.HardwareInfo = new EnvironmentControllerInfo(mbIdData);
                // IsSupported becomes true only inside InitFanObjects4H2Ram or
                // InitFanObjects4EcIoPort. A later NotSupportedException from an empty placement
                // list lands in the catch and turns it off again.
                this.InitObjects(id);
            }
            catch (Exception)
            {
                this.IsSupported = false;
            }
            finally
            {
                // Runs on every exit path, including the early returns. Boards that
                // AmdMotherboardGroupParser classes as system computers are turned off here even
                // after a successful InitObjects. When id stayed Unsupport, the check is made with
                // that value.
                if (this.IsSupported && AmdMotherboardGroupParser.IsSystemComputer(id))
                {
                    this.IsSupported = false;
                }
            }

            return;
        }

        /// <summary> To check the health id is supported or not. </summary>
        /// <param name="currentGroupID"> The health id of motherboard.</param>
        public static Boolean IsGroupNumberSupported(AmdMotherboardGroupIdentification currentGroupID)
        {
            // Two gates decide the result. The parser must accept the value first. Then any group
            // whose decoded PlatformNumber is 8 or higher passes, and below 8 only the fourteen
            // group numbers listed in the switch pass.
            Boolean returnData = false;

            MotherboardGroupIdentificationBasicDescription description = null;
            UInt64 mbIdData = 0;

            mbIdData = (UInt64)currentGroupID;
            if (!AmdMotherboardGroupParser.IsSupported(mbIdData))
            {
                return returnData;
            }

            // ToDescription splits the numeric group into fields, and only PlatformNumber is used
            // here. For example, a description with PlatformNumber 9 returns true without reaching
            // the switch, while one with 7 goes on to the allow list.
            MotherboardGroupBasicParser.ToDescription(mbIdData, out description);
            returnData = (description.PlatformNumber >= 8);

            if (returnData)
            {
                return returnData;
            }

            // Explicit allow list for platforms below 8; any value not listed falls to default and
            // the method returns false.
            switch (mbIdData)
            {
                default:
                    break;

                case 0x31030507UL:
                case 0x32020507UL:
                case 0x32030507UL:
                case 0x32040607UL:
                case 0x32050607UL:
                case 0x60060507UL:
                case 0x60060607UL:
                case 0x61020507UL:
                case 0x61030507UL:
                case 0x61040507UL:
                case 0x61050607UL:
                case 0x71020507UL:
                case 0x71030507UL:
                case 0x71050607UL:
                    returnData = true;
                    break;
            }

            return returnData;
        }

        /// <summary> Get the current data point settings. </summary>
        /// <param name="fanControlIndex"> Index. </param>
        /// <param name="pCurrentSmartFanControlConfig"> [out] The p current smart fan control configuration. </param>
        /// <returns> True if it succeeds, false if it fails. </returns>
        public override Boolean Get(Int32 fanControlIndex,
                                    ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            Boolean returnData = false;

            FanControlPlacement indexedFanMapping = null;

            // The fan and sensor operations start with this check, so an unsupported instance
            // never touches chip objects.
            if (!this.IsSupported)
            {
                return returnData;
            }

            // An index at or above the placement count yields a null placement and a false result
            // rather than an exception. Only the upper bound is tested, so callers must pass a
            // non-negative index.
            this.RetrieveFanMappingTable(fanControlIndex, out indexedFanMapping);
            if (indexedFanMapping == null)
            {
                return returnData;
            }

            try
            {
                // The three helpers throw on a null config, a missing manager or an unsupported
                // H2RAM manager, and the catch below turns all of these into false. returnData is
                // set true only after the helper returned.
                switch (indexedFanMapping.ChipModel)
                {
                    default:
                        returnData = false;
                        break;

                    // Only these first-chip models are read here; a placement with any other
                    // first-chip model, IT8686E included, falls to default and returns false.
                    case ChipModels.It8686D:
                    case ChipModels.IT8689E:
                    case ChipModels.It8689FN:
                        this.Get4It8689(indexedFanMapping, ref pCurrentSmartFanControlConfig);
                        returnData = true;
                        break;

                    // IT879x placements are read through the IT87xx H2RAM manager, not through
                    // m_ite879xManager.
                    case ChipModels.It8793E:
                    case ChipModels.It879KE:
                        this.Get4It8795(indexedFanMapping, ref pCurrentSmartFanControlConfig);
                        returnData = true;
                        break;

                    case ChipModels.It5702E:
                        this.Get4It5701(indexedFanMapping, ref pCurrentSmartFanControlConfig);
                        returnData = true;
                        break;
                }
            }
            catch (Exception)
            {
                returnData = false;
            }

            return returnData;
        }

        /// <summary> Update the specific index settings. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newSmartFanControlConfig"> The new smart fan control configuration. </param>
        /// <returns> True if it succeeds, false if it fails. </returns>
        public override Boolean Set(Int32 fanControlIndex,
                                    SmartFanDataPointSet newSmartFanControlConfig)
        {
            Boolean returnData = false;

            FanControlPlacement mappingIndexed = null;

            if (!this.IsSupported)
            {
                return returnData;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out mappingIndexed);
            if (mappingIndexed == null)
            {
                return returnData;
            }

            // Unlike Get, this method has no exception handler, so a throw from the converter or a
            // chip manager reaches the caller. Each helper returns false when its manager is
            // absent.
            switch (mappingIndexed.ChipModel)
            {
                default:
                    returnData = false;
                    break;

                case ChipModels.It8686D:
                case ChipModels.IT8689E:
                case ChipModels.It8689FN:
                    returnData = this.Set4IT8689(mappingIndexed, newSmartFanControlConfig);
                    break;

                case ChipModels.It8793E:
                case ChipModels.It879KE:
                    returnData = this.Set4IT8795(mappingIndexed, newSmartFanControlConfig);
                    break;

                case ChipModels.It5702E:
                    returnData = this.Set4IT5701(mappingIndexed, newSmartFanControlConfig);
                    break;
            }

            return returnData;
        }

        /// <summary> Get the current temperature input selection. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="pCurrentTemperatureInputSelection"> [out] The p current temperature input selection. </param>
        public override void GetTemperatureInputSelection(Int32 fanControlIndex,
                                                          [Out] out Int32 pCurrentTemperatureInputSelection)
        {
            FanControlPlacement indexedFanMapping = null;

            // Zero is returned when unsupported or when the index is out of range, and that cannot
            // be told apart from a real selection of logical input 0.
            pCurrentTemperatureInputSelection = 0;

            if (!this.IsSupported)
            {
                return;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out indexedFanMapping);
            if (indexedFanMapping == null)
            {
                return;
            }

            // Returns the cached logical selection without reading hardware.
            // RefreshFanMappingTable4TemperatureInputSelection sets it at startup, and
            // UpdateTemperatureSelectionInFanMappingTable updates it after each successful change.
            pCurrentTemperatureInputSelection = indexedFanMapping.TemperatureInputIndex;
        }

        /// <summary> Changes the temperature input selection. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newTemperatureInputSelection"> The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        public override Boolean SetTemperatureInputSelection(Int32 fanControlIndex,
                                                             Int32 newTemperatureInputSelection)
        {
            Boolean returnData = false;

            ProductDeviceTypes converted = ProductDeviceTypes.None;

            if (!this.IsSupported)
            {
                return returnData;
            }

            // The converter classifies the selection value into a device type; a value that maps
            // to no handled type falls to default and fails.
            converted = SmartFanMultiCurveConfigConverter.ToProductDeviceType(newTemperatureInputSelection);
            switch (converted)
            {
                default:
                    returnData = false;
                    break;

                case ProductDeviceTypes.HardwareMonitorDevice:
                    // A motherboard sensor must lie below the controller's TemperatureInputCount;
                    // a value at or above it leaves returnData false without calling the chip.
                    if (newTemperatureInputSelection < this.HardwareInfo.TemperatureInputCount)
                    {
                        returnData = this.ChangeTemperatureInputSelection4Motherboard(fanControlIndex,
                                                                                      newTemperatureInputSelection);
                    }

                    break;

                // Both graphics-card device types share one path; the selection is turned into its
                // EC form later, inside that path, to index the external table.
                case ProductDeviceTypes.VideoOutputControlDevicePrimary:
                case ProductDeviceTypes.VideoOutputControlDeviceSecondary:
                    returnData = this.ChangeTemperatureInputSelection4GraphicsCards(fanControlIndex,
                                                                                     newTemperatureInputSelection);
                    break;
            }

            return returnData;
        }

        /// <summary> Changes the calibration pwm. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="pwmPercentage"> The PWM percentage. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        public override Boolean SetCalibrationPwm(Int32 fanControlIndex,
                                                  Int32 pwmPercentage)
        {
            Boolean returnData = false;

            FanControlPlacement indexedFanMapping = null;
            Single pwmValue = 0.0f;

            if (!this.IsSupported)
            {
                return returnData;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out indexedFanMapping);
            if (indexedFanMapping == null)
            {
                return returnData;
            }

            // Computed once with 255 as the full-scale argument and used by the IT879x and IT57xx
            // branches. The first-chip branch passes the raw percentage and converts it itself.
            pwmValue = SmartFanDutyCycleConverter.ToPwm(255f,
                                                        pwmPercentage);

            switch (indexedFanMapping.ChipModel)
            {
                default:
                    returnData = false;
                    break;

                // This branch also takes IT8686E, which Get and Set send to their default branch.
                case ChipModels.IT8686E:
                case ChipModels.It8686D:
                case ChipModels.IT8689E:
                case ChipModels.It8689FN:
                    returnData = this.SetCalibrationPwm4IT8689(indexedFanMapping, pwmPercentage);
                    break;

                case ChipModels.It8793E:
                case ChipModels.It879KE:
                    // Without an IT87xx H2RAM manager, the IT879x branch returns false.
                    if (this.m_iteH2RamManager != null)
                    {
                        // High-amp headers get a floor: when Status is set and the request is
                        // below MinimumDutyCyclePercentage, the minimum is used instead. For a
                        // minimum of 30, a request of 20 produces the PWM for 30, while a request
                        // of 40 is kept.
                        if (indexedFanMapping.HighAmpFanHeaderInfo.Status &&
                            pwmPercentage < indexedFanMapping.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage)
                        {
                            pwmValue = SmartFanDutyCycleConverter.ToPwm(
                                    255f,
                                    indexedFanMapping.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage);
                        }
                        // Convert.ToInt32 rounds the single to the nearest integer, with ties
                        // going to the even value, so the chip receives a whole PWM step.
                        returnData = this.m_iteH2RamManager.SetCalibrationPwm(indexedFanMapping.Index,
                                                                              Convert.ToInt32(pwmValue));
                    }

                    break;

                case ChipModels.It5702E:
                    // The IT57xx branch applies no high-amp floor and writes the value computed
                    // above.
                    if (this.m_ite57xxH2RamManager != null)
                    {
                        returnData =
                            this.m_ite57xxH2RamManager.SetCalibrationPwm(indexedFanMapping.Index,
                                                                         Convert.ToInt32(pwmValue));
                    }

                    break;
            }

            return returnData;
        }

        /// <summary> Reset the calibration pwm. </summary>
        public override void ResetCalibrationPwm()
        {
            FanControlPlacement indexedFanMapping = null;

            Int32 controlCount = 0;

            if (!this.IsSupported)
            {
                return;
            }

            if (this.HardwareInfo == null)
            {
                return;
            }

            // The loop runs over HardwareInfo.FanControlCount rather than the placement list;
            // indices past the end of the list yield null placements and are skipped.
            if (this.HardwareInfo.FanControlCount <= 0)
            {
                return;
            }

            controlCount = this.HardwareInfo.FanControlCount;
            for (Int32 i = 0; i < controlCount; i++)
            {
                this.RetrieveFanMappingTable(i,
                                             out indexedFanMapping);
                if (indexedFanMapping == null)
                {
                    continue;
                }

                // Only H2RAM-managed fans get a reset call. First-chip placements fall to default
                // and nothing is done for them here.
                switch (indexedFanMapping.ChipModel)
                {
                    default:
                        break;

                    case ChipModels.It5702E:
                        if (this.m_ite57xxH2RamManager != null)
                        {
                            this.m_ite57xxH2RamManager.ResetCalibrationPwm(indexedFanMapping.Index);
                        }

                        break;

                    case ChipModels.It8793E:
                    case ChipModels.It879KE:
                        if (this.m_iteH2RamManager != null)
                        {
                            this.m_iteH2RamManager.ResetCalibrationPwm(indexedFanMapping.Index);
                        }

                        break;
                }
            }

            return;
        }

        /// <summary> Gets the sensor title. </summary>
        /// <param name="sensorType"> Type of the sensor. </param>
        /// <param name="sensorIndex"> Zero-based index of the sensor. </param>
        /// <param name="pTitle"> [out] The title. </param>
        public override void GetSensorTitle(SensorTypes sensorType,
                                            Int32 sensorIndex,
                                            [Out] out String pTitle)
        {
            FanControlPlacement indexedFanMapping = null;

            TemperatureInputPlacement temperatureInputMapping = null;

            pTitle = String.Empty;

            if (!this.IsSupported)
            {
                return;
            }

            // Temperature indices go through the temperature placement list and fan indices
            // through the fan list. Any other sensor type, or an index past the end of the list,
            // leaves the empty title.
            switch (sensorType)
            {
                default:
                    break;

                case SensorTypes.Temperature:
                    this.RetrieveTemperatureMappingTable(sensorIndex,
                                                         out temperatureInputMapping);
                    if (temperatureInputMapping != null)
                    {
                        pTitle = temperatureInputMapping.Title;
                    }

                    break;

                case SensorTypes.Fan:
                    this.RetrieveFanMappingTable(sensorIndex,
                                                 out indexedFanMapping);
                    if (indexedFanMapping != null)
                    {
                        pTitle = indexedFanMapping.Title;
                    }

                    break;
            }

            return;
        }

        /// <summary> Gets the temperature and fan speed hardware monitor datas. </summary>
        /// <param name="pTemperatureDatas"> [in,out] Hardware monitor datas. </param>
        /// <param name="pFanSpeedDatas"> [in,out] The fan speed datas. </param>
        public override void GetHardwareMonitorDatas(ref List<Single> pTemperatureDatas,
                                                     ref List<Single> pFanSpeedDatas)
        {
            if (!this.IsSupported)
            {
                return;
            }

            // A null temperature list ends the call before the fan list is touched. A null fan
            // list ends it after the temperature list has already been cleared.
            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            if (pFanSpeedDatas == null)
            {
                return;
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            // Exceptions are swallowed, so after a hardware failure the caller gets whatever was
            // appended before the throw, possibly nothing.
            try
            {
                this.RetrieveHardwareMonitorDatas4TemperatureAndFan(ref pTemperatureDatas,
                                                                    ref pFanSpeedDatas);
            }
            catch (Exception)
            {
            }

            return;
        }

        // ------<Protected functions>------

        /// <summary> Initialize the IT8XXX and fan control information. </summary>
        /// <param name="healthNumber"> Motherboard health bitfield. </param>
        protected void InitFanObjects(AmdMotherboardGroupIdentification healthNumber)
        {
            EnvironmentControlInitializeFlags targetInitializeFlag = EnvironmentControlInitializeFlags.None;

            IT8XXXFinderEx2 targetFinder = null;

            // Initialization happens once: if a first chip is already present, the chip objects
            // are not re-created.
            if (this.m_iteManager != null)
            {
                return;
            }

            // Only a V2 finder that is also an IT8XXXFinderEx2 can be used; otherwise no chip
            // objects are built and IsSupported is not set here.
            targetFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V2) as IT8XXXFinderEx2;
            if (targetFinder == null)
            {
                return;
            }

            // The placement manager is needed before any chip search, because its initialize flag
            // decides which chips and access paths are searched.
            this.InitFanAndTemperatureInputPlacementManagementObject(healthNumber,
                                                                     out this.m_fanTemperatureInputPlacementManager);
            if (this.m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }

            this.m_fanTemperatureInputPlacementManager.GetInitializeFlag(out targetInitializeFlag);
            // EcIoPortIT87xx selects the EC I/O port path; every other flag combination goes to
            // the H2RAM path.
            if (targetInitializeFlag.HasFlag(EnvironmentControlInitializeFlags.EcIoPortIT87xx))
            {
                this.InitFanObjects4EcIoPort(targetFinder,
                                             targetInitializeFlag);
            }
            else
            {
                this.InitFanObjects4H2Ram(targetFinder,
                                          targetInitializeFlag);
            }

            return;
        }

        /// <summary> Initializes the fan mapping table. </summary>
        /// <param name="healthid"> The healthid. </param>
        protected virtual void InitFanMappingTable(AmdMotherboardGroupIdentification healthid)
        {
            // The list is reused rather than replaced, and it is cleared so that a repeated call
            // does not append duplicates.
            if (this.m_fanControlPlacements == null)
            {
                this.m_fanControlPlacements =
                    new List<FanControlPlacement>();
            }

            if (this.m_fanControlPlacements.Count > 0)
            {
                this.m_fanControlPlacements.Clear();
            }

            // Without a placement manager the table stays empty and no exception is raised; later
            // lookups simply return null.
            if (this.m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }

            this.m_fanTemperatureInputPlacementManager.Get(ref this.m_fanControlPlacements);
            // An empty fan list throws so that the constructor's catch marks the regulator
            // unsupported.
            if (this.m_fanControlPlacements.Count == 0)
            {
                throw new NotSupportedException();
            }
            return;
        }

        /// <summary> Initializes the fan and temperature input placement management object. </summary>
        /// <param name="healthid">              The healthid. </param>
        /// <param name="pIT8xxxArrangement"> [out] The p IT 8XXX arrangement. </param>
        protected void InitFanAndTemperatureInputPlacementManagementObject(AmdMotherboardGroupIdentification healthid,
                                                                           out AmdFanIT86xxArrangement pIT8xxxArrangement)
        {
            pIT8xxxArrangement = null;
            // The group is filtered with IsGroupNumberSupported first, and then the arrangement
            // factory is asked. An arrangement whose HealthNumber comes back as Unsupport counts
            // as no arrangement, and the out value stays null.
            if (!IsGroupNumberSupported(healthid))
            {
                return;
            }

            if (AmdFanIT86xxArrangement.CreateInstance(healthid).HealthNumber ==
                AmdMotherboardGroupIdentification.Unsupport)
            {
                return;
            }

            pIT8xxxArrangement = AmdFanIT86xxArrangement.CreateInstance(healthid);
        }

        /// <summary> Retrieve fan & temperature mapping. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="pFanControlPlacement"> [out] The p fan control mapping. </param>
        protected void RetrieveFanMappingTable(Int32 fanControlIndex,
                                               [Out] out FanControlPlacement pFanControlPlacement)
        {
            pFanControlPlacement = null;
            // Returns null for a missing or empty list and for any index at or above Count, and
            // callers test for that null. A negative index is not tested and goes straight to the
            // List indexer, which throws ArgumentOutOfRangeException.
            if (this.m_fanControlPlacements == null ||
                this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlPlacements.Count)
            {
                return;
            }

            pFanControlPlacement = this.m_fanControlPlacements[fanControlIndex];
        }

        /// <summary> Updates the temperature selection in fan mapping table. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newTemperatureInputIndex"> Zero-based index of the new temperature input. </param>
        protected void UpdateTemperatureSelectionInFanMappingTable(Int32 fanControlIndex,
                                                                   Int32 newTemperatureInputIndex)
        {
            // Stores the logical selection, not the chip-side index, so
            // GetTemperatureInputSelection later returns what the caller passed. Out-of-range fan
            // indices are ignored without an error.
            if (this.m_fanControlPlacements == null ||
                this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlPlacements.Count)
            {
                return;
            }

            this.m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputIndex;
        }

        /// <summary> Refresh fan mapping table. This function is Update the temperature selection. </summary>
        protected virtual void RefreshFanMappingTable4TemperatureInputSelection()
        {
            Int32 currentTemperatureInputIndex = 0;

            Int32 newTemperatureInputIndex = 0;

            if (this.m_fanControlPlacements == null)
            {
                return;
            }

            if (this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            // For each fan, the chip's current raw selection is read and translated back into the
            // logical numbering that the cache uses.
            for (Int32 i = 0; i < this.m_fanControlPlacements.Count; i++)
            {
                this.RetrieveTemperatureInputSelection(i,
                                                       out currentTemperatureInputIndex);
                // -1 means the selection could not be read (no placement, no manager, or an
                // exception), so the cached value from the placement list is kept.
                if (currentTemperatureInputIndex == -1)
                {
                    continue;
                }

                // First looks for the raw value among the motherboard temperature placements; a
                // match gives its logical position.
                TemperatureInputPlacementFind.GetLogicalIndex(this.m_temperatureInputPlacements,
                                                              currentTemperatureInputIndex,
                                                              out newTemperatureInputIndex);
                // A match replaces the cached index only when it differs.
                if (newTemperatureInputIndex != -1)
                {
                    if (newTemperatureInputIndex != this.m_fanControlPlacements[i].TemperatureInputIndex)
                    {
                        this.m_fanControlPlacements[i].TemperatureInputIndex = newTemperatureInputIndex;
                    }
                    continue;
                }

                // Unmatched raw values below 9 are left alone; from 9 upward they are shifted into
                // a range that starts at 32.
                if (currentTemperatureInputIndex < 9)
                {
                    continue;
                }

                // For example, a raw selection of 9 becomes 32, and a raw selection of 11 becomes
                // 32 + 11 - 9 = 34.
                newTemperatureInputIndex = 32 + currentTemperatureInputIndex - 9;
                if (this.m_fanControlPlacements[i].TemperatureInputIndex == newTemperatureInputIndex)
                {
                    continue;
                }
                this.m_fanControlPlacements[i].TemperatureInputIndex = newTemperatureInputIndex;
            }
        }

        /// <summary> Retrieve temperature mapping. </summary>
        /// <param name="healthid"> The healthid. </param>
        protected virtual void InitTemperatureMappingTable(AmdMotherboardGroupIdentification healthid)
        {
            // Uses the same reuse-and-clear pattern as the fan table; an empty result throws so
            // that the constructor reports the board as unsupported.
            if (this.m_temperatureInputPlacements == null)
            {
                this.m_temperatureInputPlacements = new List<TemperatureInputPlacement>();
            }

            if (this.m_temperatureInputPlacements.Count > 0)
            {
                this.m_temperatureInputPlacements.Clear();
            }

            if (this.m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }

            this.m_fanTemperatureInputPlacementManager.Get(ref this.m_temperatureInputPlacements);
            if (this.m_temperatureInputPlacements.Count == 0)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary> Initializes the temperature mapping table for external temperature input. </summary>
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput()
        {
            if (this.m_temperatureInputPlacements4External == null)
            {
                this.m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
            }

            if (this.m_temperatureInputPlacements4External.Count > 0)
            {
                this.m_temperatureInputPlacements4External.Clear();
            }

            // The external list stays empty unless chip initialization set the H2RAM flag and an
            // IT87xx H2RAM manager exists. While it is empty, every graphics-card selection change
            // fails at lookup.
            if (!this.H2RamFlag)
            {
                return;
            }

            if (this.m_iteH2RamManager == null)
            {
                return;
            }

            // Entries and titles are generated from the H2RAM content version's major and minor
            // numbers, so the external inputs that are available depend on that version.
            TemperatureInNameGenerator.ToTitle(this.m_iteH2RamManager.ContentVersion.Major,
                                               this.m_iteH2RamManager.ContentVersion.Minor,
                                               ref this.m_temperatureInputPlacements4External);
        }

        /// <summary> Retrieve temperature mapping. </summary>
        /// <param name="temperatureInputIndex"> Zero-based index of the temperature input. </param>
        /// <param name="pTemperatureInputPlacement"> [out] The p temperature input mapping. </param>
        protected void RetrieveTemperatureMappingTable(Int32 temperatureInputIndex,
                                                       out TemperatureInputPlacement pTemperatureInputPlacement)
        {
            pTemperatureInputPlacement = null;
            // Follows the same bounds rules as RetrieveFanMappingTable: null for an empty list or
            // an index at or above Count.
            if (this.m_temperatureInputPlacements == null ||
                this.m_temperatureInputPlacements.Count == 0)
            {
                return;
            }

            if (temperatureInputIndex >= this.m_temperatureInputPlacements.Count)
            {
                return;
            }

            pTemperatureInputPlacement = this.m_temperatureInputPlacements[temperatureInputIndex];
        }

        /// <summary> Retrieve temperature mapping (4 external temperature input). </summary>
        /// <param name="temperatureInputLogicalIndex">  Zero-based index of the temperature input. </param>
        /// <param name="pTemperatureInputPlacement"> [out] The p temperature input mapping 4 external. </param>
        protected void RetrieveExternalTemperatureMappingTable(Int32 temperatureInputLogicalIndex,
                                                               out TemperatureInputPlacement pTemperatureInputPlacement)
        {
            pTemperatureInputPlacement = null;
            // This table is indexed by the EC form of a selection produced by
            // ToTemperatureInputSelection4EC, not by the caller's raw selection.
            if (this.m_temperatureInputPlacements4External == null ||
                this.m_temperatureInputPlacements4External.Count == 0)
            {
                return;
            }

            if (temperatureInputLogicalIndex >= this.m_temperatureInputPlacements4External.Count)
            {
                return;
            }

            pTemperatureInputPlacement = this.m_temperatureInputPlacements4External[temperatureInputLogicalIndex];
        }

        /// <summary> Retrieve hardware monitor data4 temperature and fan. </summary>
        /// <param name="pTemperatureHardwareMonitorDatas"> [in,out] The p temperature hardware monitor data. </param>
        /// <param name="pFanHardwareMonitorDatas"> [in,out] The p fan hardware monitor data. </param>
        protected virtual void RetrieveHardwareMonitorDatas4TemperatureAndFan(ref List<Single> pTemperatureHardwareMonitorDatas,
                                                                              ref List<Single> pFanHardwareMonitorDatas)
        {
            Boolean itemReleased = false;

            System.Threading.Mutex mutex = null;

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                List<Single> datas = new List<Single>();
                // The synchronization is taken once here, and both readers are called with false
                // so that they do not take it again inside this bracket.
                if (this.m_iteManager != null)
                {
                    this.SetupSmbusSlave0(false,
                                          true,
                                          ref mutex);
                    // Set only after the acquire call returned, so the finally block releases only
                    // what was actually taken.
                    itemReleased = true;
                }

                this.RetrieveTemperatureHardwareMonitorDatas(false,
                                                             ref pTemperatureHardwareMonitorDatas);
                this.RetrieveFanHardwareMonitorDatas(false,
                                                     ref pFanHardwareMonitorDatas);
            }
            catch
            {
                // Rethrown unchanged. The finally block still releases the synchronization, and
                // GetHardwareMonitorDatas swallows the exception.
                throw;
            }
            finally
            {
                if (itemReleased)
                {
                    this.SetupSmbusSlave0(true,
                                          true,
                                          ref mutex);
                    if (mutex != null)
                    {
                        mutex.Close();
                    }
                }
            }

            return;
        }

        /// <summary> Retrieve hardware monitor temperature datas. </summary>
        /// <param name="bSyncWithIT8792EC"> True if the locked value with IT8792EC. </param>
        /// <param name="pHardwareMonitorDatas"> [in,out] Hardware monitor datas. </param>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(Boolean bSyncWithIT8792EC,
                                                                       ref List<Single> pHardwareMonitorDatas)
        {
            List<Single> datas = null;

            Boolean itemReleased = false;

            System.Threading.Mutex mutex = null;
            Int32 logicalIndex = 0;
            if (!this.IsSupported)
            {
                return;
            }


            if (pHardwareMonitorDatas == null)
            {
                return;
            }

            // The output list is cleared before reading, so repeated calls do not accumulate
            // values. A null list or an empty placement list ends the call with no hardware
            // access.
            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }

            if (this.m_temperatureInputPlacements == null)
            {
                return;
            }

            if (this.m_temperatureInputPlacements.Count == 0)
            {
                return;
            }

            try
            {
                datas = new List<Single>();
                if (this.m_iteManager != null)
                {
                    // Taken only when requested; the combined reader passes false because it
                    // already holds it.
                    if (bSyncWithIT8792EC)
                    {
                        this.SetupSmbusSlave0(false,
                                              true,
                                              ref mutex);
                        itemReleased = true;
                    }

                    // The Boolean pattern passed to Update differs between the two readers: the
                    // temperature reader sets the second argument, and the fan reader sets the
                    // third.
                    this.m_iteManager.Update(false,
                                             true,
                                             false,
                                             false);
                    this.m_iteManager.GetTemperatureHardwareMonitorDatas(ref datas);
                    if (datas.Count > 0)
                    {
                        // Output follows placement-list order, with first-chip values first. Each
                        // selected placement's Index is the position in the first chip's reading
                        // list.
                        foreach (TemperatureInputPlacement mapping in this.m_temperatureInputPlacements)
                        {
                            // Only placements of these first-chip models take a value from the
                            // first chip. Placements for other chips are skipped here, and those
                            // matching the second chip's model are filled below.
                            switch (mapping.ChipModel)
                            {
                                default:
                                    continue;

                                case ChipModels.It8665E:
                                case ChipModels.It8671E:
                                case ChipModels.IT8688E:
                                case ChipModels.IT8686E:
                                case ChipModels.It8686D:
                                case ChipModels.IT8689E:
                                case ChipModels.It8689FN:
                                    break;
                            }

                            pHardwareMonitorDatas.Add(datas[mapping.Index]);
                        }
                    }
                    // The scratch list is cleared so that the second chip's readings start at
                    // position zero.
                    datas.Clear();
                }
                if (this.m_ite879xManager != null)
                {
                    this.m_ite879xManager.Update(false,
                                                 true,
                                                 false,
                                                 false);
                    this.m_ite879xManager.GetTemperatureHardwareMonitorDatas(ref datas);
                    if (datas.Count > 0)
                    {
                        foreach (TemperatureInputPlacement mapping in this.m_temperatureInputPlacements)
                        {
                            // Placements are matched by exact ChipModel against the second chip's
                            // model.
                            if (mapping.ChipModel != this.m_ite879xManager.ChipModel)
                            {
                                continue;
                            }

                            // Second-chip placement indices are offset by 6, so Index 6 reads
                            // position 0 and Index 8 reads position 2.
                            logicalIndex = mapping.Index - 6;
                            pHardwareMonitorDatas.Add(datas[logicalIndex]);
                        }
                    }
                    datas.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Releases only when this method took the synchronization itself.
                if (itemReleased)
                {
                    this.SetupSmbusSlave0(true,
                                          true,
                                          ref mutex);
                    if (mutex != null)
                    {
                        mutex.Close();
                    }
                }
            }

            return;
        }

        /// <summary> Retrieve hardware monitor data. </summary>
        /// <param name="bSyncWithIT8792EC"> True if the locked value with IT8792EC. </param>
        /// <param name="pHardwareMonitorDatas"> [in,out] Hardware monitor datas. </param>
        protected virtual void RetrieveFanHardwareMonitorDatas(Boolean bSyncWithIT8792EC,
                                                               ref List<Single> pHardwareMonitorDatas)
        {
            List<Single> datas = null;

            Boolean itemReleased = false;

            System.Threading.Mutex mutex = null;
            Int32 logicalIndex = 0;
            if (!this.IsSupported)
            {
                return;
            }


            if (pHardwareMonitorDatas == null)
            {
                return;
            }

            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }

            if (this.m_fanControlPlacements == null)
            {
                return;
            }

            if (this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            try
            {
                datas = new List<Single>();
                if (this.m_iteManager != null)
                {
                    if (bSyncWithIT8792EC)
                    {
                        this.SetupSmbusSlave0(false,
                                              true,
                                              ref mutex);
                        itemReleased = true;
                    }

                    // Only fan readings are refreshed here (third argument true), and this runs
                    // whenever a first chip exists, whatever H2RamFlag says.
                    this.m_iteManager.Update(false,
                                             false,
                                             true,
                                             false);
                    this.m_iteManager.GetFanHardwareMonitorDatas(ref datas);
                    // Placements are matched by the first chip's exact model, and their Index is
                    // the position in its reading list, with no offset.
                    foreach (FanControlPlacement mapping in this.m_fanControlPlacements)
                    {
                        if (mapping.ChipModel != this.m_iteManager.ChipModel)
                        {
                            continue;
                        }
                        pHardwareMonitorDatas.Add(datas[mapping.Index]);
                    }
                    datas.Clear();
                }
                // Second-chip and IT57xx fan readings are collected only when H2RamFlag is set.
                // The EC path always sets it, while the H2RAM path sets it true only when an
                // IT87xx H2RAM manager was found.
                if (this.H2RamFlag)
                {
                    if (this.m_ite879xManager != null)
                    {
                        this.m_ite879xManager.Update(false,
                                                     false,
                                                     true,
                                                     false);
                        this.m_ite879xManager.GetFanHardwareMonitorDatas(ref datas);
                        foreach (FanControlPlacement mapping in this.m_fanControlPlacements)
                        {
                            if (mapping.ChipModel != this.m_ite879xManager.ChipModel)
                            {
                                continue;
                            }

                            // Unlike the temperature reader, second-chip fan positions are not
                            // offset: Index 2 reads position 2.
                            logicalIndex = mapping.Index;
                            pHardwareMonitorDatas.Add(datas[logicalIndex]);
                        }
                    }
                    datas.Clear();

                    // The IT57xx manager has its own Update call and is queried by sensor type.
                    if (this.m_ite57xxH2RamManager != null)
                    {
                        this.m_ite57xxH2RamManager.Update();
                        this.m_ite57xxH2RamManager.GetHardwareMonitor(SensorTypes.Fan,
                                                                      ref datas);
                        foreach (FanControlPlacement mapping in this.m_fanControlPlacements)
                        {
                            // Values are appended only while the IT57xx manager reports model
                            // It8793E or It879KE, and then only for placements whose model is
                            // It5702E.
                            switch (this.m_ite57xxH2RamManager.ChipModel)
                            {
                                default:
                                    continue;

                                case ChipModels.It8793E:
                                case ChipModels.It879KE:
                                    break;
                            }

                            if (mapping.ChipModel != ChipModels.It5702E)
                            {
                                continue;
                            }

                            logicalIndex = mapping.Index;
                            pHardwareMonitorDatas.Add(datas[logicalIndex]);
                        }
                    }
                    datas.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (itemReleased)
                {
                    this.SetupSmbusSlave0(true,
                                          true,
                                          ref mutex);
                    if (mutex != null)
                    {
                        mutex.Close();
                    }
                }
            }

            return;
        }

        /// <summary> Reads temperature input selection. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="pTemperatureInputSelection"> [out] The p temperature input selection. </param>
        protected virtual void RetrieveTemperatureInputSelection(Int32 fanControlIndex,
                                                                 out Int32 pTemperatureInputSelection)
        {
            FanControlPlacement fanMapping = null;

            Int32 currentTemperatureInputSelection = 0;

            // -1 means unknown. It stays when the placement is missing, the manager is absent, an
            // H2RAM manager reports a negative value, or a read throws.
            pTemperatureInputSelection = -1;

            this.RetrieveFanMappingTable(fanControlIndex,
                                         out fanMapping);
            if (fanMapping == null)
            {
                return;
            }

            try
            {
                // The default branch covers every model not listed below and reads from
                // m_iteManager with the placement's Index; the listed branches read through the
                // H2RAM managers.
                switch (fanMapping.ChipModel)
                {
                    default:
                        if (this.m_iteManager != null)
                        {
                            this.m_iteManager.GetTemperatureInputSelection(fanMapping.Index,
                                                                           false,
                                                                           out pTemperatureInputSelection);
                        }

                        break;

                    case ChipModels.It8793E:
                    case ChipModels.It879KE:
                        if (this.m_iteH2RamManager != null)
                        {
                            this.m_iteH2RamManager.GetTemperatureInputSelection(fanMapping.Index,
                                                                                out currentTemperatureInputSelection);
                            // Negative values from an H2RAM manager are not copied, which keeps
                            // the result at -1.
                            if (currentTemperatureInputSelection >= 0)
                            {
                                pTemperatureInputSelection =
                                    currentTemperatureInputSelection;
                            }
                        }

                        break;

                    case ChipModels.It5702E:
                        if (this.m_ite57xxH2RamManager != null)
                        {
                            this.m_ite57xxH2RamManager.GetTemperatureInputSelection(fanMapping.Index,
                                                                                    out currentTemperatureInputSelection);
                            if (currentTemperatureInputSelection >= 0)
                            {
                                pTemperatureInputSelection =
                                    currentTemperatureInputSelection;
                            }
                        }

                        break;
                }
            }
            catch
            {
                pTemperatureInputSelection = -1;
            }

            return;
        }

        /// <summary> Changes the temperature input selection 4 motherboard. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newTemperatureInputSelection"> The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        protected virtual Boolean ChangeTemperatureInputSelection4Motherboard(Int32 fanControlIndex,
                                                                              Int32 newTemperatureInputSelection)
        {
            Boolean returnData = false;

            FanControlPlacement fanMapping = null;

            TemperatureInputPlacement currentNewTemperatureInputMapping = null;

            Int32 mappingIndex = 0;

            System.Threading.Mutex mutex = null;
            Boolean itemReleased = false;

            // The acceptance check tests support, range and chip pairing before any hardware is
            // touched.
            if (!this.CheckAccept4ChangeTemperatureInputSelection(fanControlIndex,
                                                                  newTemperatureInputSelection))
            {
                return returnData;
            }

            this.RetrieveFanMappingTable(fanControlIndex,
                                         out fanMapping);
            if (fanMapping == null)
            {
                return returnData;
            }

            this.RetrieveTemperatureMappingTable(newTemperatureInputSelection,
                                                 out currentNewTemperatureInputMapping);
            if (currentNewTemperatureInputMapping == null)
            {
                return returnData;
            }

            try
            {
                switch (fanMapping.ChipModel)
                {
                    // First-chip fans are written under the synchronization bracket; the H2RAM
                    // branches below write without it.
                    default:
                        if (this.m_iteManager != null)
                        {
                            this.SetupSmbusSlave0(false,
                                                  true,
                                                  ref mutex);
                            itemReleased = true;
                            // The chip receives the sensor placement's chip-side Index. For
                            // example, a logical selection of 3 whose placement has Index 5 writes
                            // 5 to the chip, while the cache update below stores 3.
                            mappingIndex = currentNewTemperatureInputMapping.Index;
                            returnData = this.m_iteManager.SetTemperatureInputSelection(fanMapping.Index,
                                                                                        false,
                                                                                        mappingIndex);
                        }

                        break;

                    case ChipModels.It8793E:
                    case ChipModels.It879KE:
                        if (this.m_iteH2RamManager != null)
                        {
                            mappingIndex = currentNewTemperatureInputMapping.Index;
                            returnData = this.m_iteH2RamManager.SetTemperatureInputSelection(fanMapping.Index,
                                                                                             mappingIndex);
                        }

                        break;

                    case ChipModels.It5702E:
                        if (this.m_ite57xxH2RamManager != null)
                        {
                            mappingIndex = currentNewTemperatureInputMapping.Index;
                            returnData = this.m_ite57xxH2RamManager.SetTemperatureInputSelection(fanMapping.Index,
                                                                                                 mappingIndex);
                        }

                        break;
                }
                // The cache is updated only after the chip reports success, so after a failed
                // write GetTemperatureInputSelection still returns the old value.
                if (returnData)
                {
                    this.UpdateTemperatureSelectionInFanMappingTable(fanControlIndex,
                                                                     newTemperatureInputSelection);
                }
            }
            catch
            {
                // Exceptions become false, and the finally block still undoes the bracket if it
                // was taken.
                returnData = false;
            }
            finally
            {
                if (itemReleased)
                {
                    this.SetupSmbusSlave0(true,
                                          true,
                                          ref mutex);
                    if (mutex != null)
                    {
                        mutex.Close();
                    }
                }
            }

            return returnData;
        }

        /// <summary> Changes the temperature input selection 4 graphics cards. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newTemperatureInputSelection"> The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        protected virtual Boolean ChangeTemperatureInputSelection4GraphicsCards(Int32 fanControlIndex,
                                                                                Int32 newTemperatureInputSelection)
        {
            Boolean returnData = false;

            FanControlPlacement fanMapping = null;

            TemperatureInputPlacement currentExternalTemperatureInputMapping = null;

            Int32 converted = 0;

            this.RetrieveFanMappingTable(fanControlIndex, out fanMapping);
            if (fanMapping == null)
            {
                return returnData;
            }

            // Graphics-card sources can only be routed through the H2RAM-managed chips, so
            // first-chip fans are rejected before any conversion.
            switch (fanMapping.ChipModel)
            {
                default:
                    returnData = false;
                    break;

                case ChipModels.It8793E:
                case ChipModels.It879KE:
                case ChipModels.It5702E:
                    returnData = true;
                    break;
            }

            if (!returnData)
            {
                return returnData;
            }

            // Reset so that the steps below start from failure; the switch above served only as a
            // filter.
            returnData = false;
            // The external table is indexed by the EC form of the selection. When the selection
            // has no EC form, or no external mapping exists, the method returns false without
            // writing anything and without updating the cache.
            converted = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection4EC(newTemperatureInputSelection);
            if (converted == -1)
            {
                return returnData;
            }

            this.RetrieveExternalTemperatureMappingTable(converted,
                                                         out currentExternalTemperatureInputMapping);
            if (currentExternalTemperatureInputMapping == null)
            {
                return returnData;
            }

            try
            {
                // Each helper writes the external placement's Index through its own H2RAM manager
                // and returns false when that manager is absent or unsupported.
                switch (fanMapping.ChipModel)
                {
                    default:
                        returnData = false;
                        break;

                    case ChipModels.It8793E:
                    case ChipModels.It879KE:
                        returnData =
                            this.ChangeTemperatureInputSelection4GraphicsCardsIT879xH2Ram(fanMapping,
                                                                                          currentExternalTemperatureInputMapping);
                        break;

                    case ChipModels.It5702E:
                        returnData =
                            this.ChangeTemperatureInputSelection4GraphicsCardsIT57xxH2Ram(fanMapping,
                                                                                          currentExternalTemperatureInputMapping);
                        break;
                }

                // The cache stores the caller's selection value, not its EC form or the external
                // Index.
                if (returnData)
                {
                    this.UpdateTemperatureSelectionInFanMappingTable(fanControlIndex,
                                                                     newTemperatureInputSelection);
                }
            }
            catch (Exception)
            {
                returnData = false;
            }

            return returnData;
        }

        /// <summary> Query if 'fanControlIndex' changed temperature selection accept. </summary>
        /// <param name="fanControlIndex"> Index of the fan control. </param>
        /// <param name="newTemperatureInputSelection"> The new temperature input selection. </param>
        /// <returns>
        /// True if changed temperature input selection accept, false if not.
        /// </returns>
        protected virtual Boolean CheckAccept4ChangeTemperatureInputSelection(Int32 fanControlIndex,
                                                                              Int32 newTemperatureInputSelection)
        {
            Boolean returnData = false;

            FanControlPlacement fanMapping = null;

            TemperatureInputPlacement currentNewTemperatureInputMapping = null;

            if (!this.IsSupported)
            {
                return returnData;
            }

            if (this.m_temperatureInputPlacements == null)
            {
                return returnData;
            }

            // Selections at or above the motherboard placement count are refused before any
            // lookup.
            if (newTemperatureInputSelection >= this.m_temperatureInputPlacements.Count)
            {
                return returnData;
            }

            this.RetrieveFanMappingTable(fanControlIndex,
                                         out fanMapping);
            if (fanMapping == null)
            {
                return returnData;
            }

            this.RetrieveTemperatureMappingTable(newTemperatureInputSelection,
                                                 out currentNewTemperatureInputMapping);
            if (currentNewTemperatureInputMapping == null)
            {
                return returnData;
            }

            // A first-chip fan may only take a sensor of the same chip model, while H2RAM-managed
            // fans accept any motherboard sensor in range.
            switch (fanMapping.ChipModel)
            {
                default:
                    returnData = fanMapping.ChipModel == currentNewTemperatureInputMapping.ChipModel;
                    break;

                case ChipModels.It8793E:
                case ChipModels.It879KE:
                case ChipModels.It5702E:
                    returnData = true;
                    break;
            }
            return returnData;
        }

        // ------<private functions>------

        /// <summary> Initialize fan parameter. </summary>
        /// <param name="healthNumber">      Motherboard health number. </param>
        private void InitObjects(AmdMotherboardGroupIdentification healthNumber)
        {
            // The order matters. The chip objects and placement manager come first, because both
            // tables read from that manager. The external table needs the H2RAM flag and manager,
            // and the refresh needs both tables and the chip objects.
            this.InitFanObjects(healthNumber);
            this.InitFanMappingTable(healthNumber);
            this.InitTemperatureMappingTable(healthNumber);
            this.InitTemperatureMappingTable4ExternalTemperatureInput();
            this.RefreshFanMappingTable4TemperatureInputSelection();
        }

        /// <summary> Initialize fan parameters 4 H2 RAM. </summary>
        /// <param name="targetFinder">          Manager for target finder. </param>
        /// <param name="targetInitializeFlag">  The target initialize flag. </param>
        private void InitFanObjects4H2Ram(IT8XXXFinderEx2 targetFinder,
                                          EnvironmentControlInitializeFlags targetInitializeFlag)
        {
            Boolean secondSuperIO = false;

            Int32 baseAddrss = 0;
            Int32 databaseAddress = 0;

            IT879XSmbusNotification other = null;

            IT8XXXFinderEx2 targetFinderInternal = null;

            // A null finder raises ArgumentNullException and a None flag set raises
            // ArgumentException; the constructor's catch turns either into an unsupported
            // regulator.
            if (targetFinder == null)
            {
                throw new ArgumentNullException();
            }

            if (targetInitializeFlag == EnvironmentControlInitializeFlags.None)
            {
                throw new ArgumentException();
            }

            if (this.m_iteManager != null)
            {
                return;
            }

            EnvironmentControlInitializeFlags flags = targetInitializeFlag;
            targetFinderInternal = targetFinder;

            // The first chip is searched only when SuperIOFirst is set; if the flag is missing or
            // the search finds nothing, NotSupportedException ends initialization.
            if (flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOFirst))
            {
                targetFinderInternal.Find(true,
                                          out this.m_iteManager);
            }
            if (this.m_iteManager == null)
            {
                throw new NotSupportedException();
            }

            Boolean itFeatured = flags.HasFlag(EnvironmentControlInitializeFlags.H2RamIT87xx);

            // With H2RamIT87xx, the H2RAM manager is located and a second-chip object is built
            // from its chip model, EC base address and version.
            if (itFeatured)
            {
                targetFinderInternal.Find(out this.m_iteH2RamManager,
                                          out baseAddrss,
                                          out databaseAddress);
                if (this.m_iteH2RamManager != null)
                {
                    this.m_ite879xManager =
                        new IT8790(this.m_iteH2RamManager.ChipModel,
                                   this.m_iteH2RamManager.ECAddressMap.BaseAddress,
                                   this.m_iteH2RamManager.Version);
                }
            }

            secondSuperIO = flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOSecond);
            // The direct second-chip search is a fallback, used only when no second-chip object
            // was built from the H2RAM manager.
            if (this.m_ite879xManager == null)
            {
                if (secondSuperIO)
                {
                    targetFinderInternal.Find(false,
                                              out this.m_ite879xManager);
                }
            }

            // The synchronization object is created once, whenever either route to a second chip
            // was requested, even if that route found nothing.
            if (itFeatured || secondSuperIO)
            {
                if (this.m_it879XSynchronizationManager == null)
                {
                    targetFinderInternal.Find(out other);
                    this.m_it879XSynchronizationManager =
                        new IT879XSynchronizationManagement(other);
                }
            }

            if (flags.HasFlag(EnvironmentControlInitializeFlags.H2RamIT57xx))
            {
                targetFinderInternal.Find(out this.m_ite57xxH2RamManager,
                                          out baseAddrss,
                                          out databaseAddress);
            }
            // Support is declared once the first chip exists. The IT87xx, second-chip and IT57xx
            // objects may still be null, and each use of them checks for that.
            this.IsSupported = true;

            // H2RamFlag is assigned only when a second-chip object exists, and it is true only if
            // that object came with an H2RAM manager. A second chip found by the fallback search
            // alone gives false, which turns off second-chip and IT57xx fan readings.
            if (this.m_ite879xManager != null)
            {
                this.H2RamFlag = this.m_iteH2RamManager != null;
            }
        }

        /// <summary> Initialize fan parameters 4 EC IO port. </summary>
        /// <param name="targetFinder">          Manager for target finder. </param>
        /// <param name="targetInitializeFlag">  The target initialize flag. </param>
        private void InitFanObjects4EcIoPort(IT8XXXFinderEx2 targetFinder,
                                             EnvironmentControlInitializeFlags targetInitializeFlag)
        {
            Boolean secondSuperIO = false;

            Int32 baseAddrss = 0;
            Int32 databaseAddress = 0;

            IT879XSmbusNotification other = null;

            IT8XXXFinderEx2 targetFinderInternal = null;

            if (targetFinder == null)
            {
                throw new ArgumentNullException();
            }

            if (targetInitializeFlag == EnvironmentControlInitializeFlags.None)
            {
                throw new ArgumentException();
            }

            if (this.m_iteManager != null)
            {
                return;
            }

            EnvironmentControlInitializeFlags flags = targetInitializeFlag;
            targetFinderInternal = targetFinder;

            if (flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOFirst))
            {
                targetFinderInternal.Find(true,
                                          out this.m_iteManager);
            }
            if (this.m_iteManager == null)
            {
                throw new NotSupportedException();
            }

            // Follows the same sequence as the H2RAM path with the same finder calls, but it is
            // keyed on EcIoPortIT87xx and EcIoPortIT57xx.
            Boolean itFeatured = flags.HasFlag(EnvironmentControlInitializeFlags.EcIoPortIT87xx);
            if (itFeatured)
            {
                targetFinderInternal.Find(out this.m_iteH2RamManager,
                                          out baseAddrss,
                                          out databaseAddress);
                if (this.m_iteH2RamManager != null)
                {
                    this.m_ite879xManager = new IT8790(this.m_iteH2RamManager.ChipModel,
                                                       this.m_iteH2RamManager.ECAddressMap.BaseAddress,
                                                       this.m_iteH2RamManager.Version);
                }
            }

            secondSuperIO = flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOSecond);
            if (this.m_ite879xManager == null)
            {
                if (secondSuperIO)
                {
                    targetFinderInternal.Find(false,
                                              out this.m_ite879xManager);
                }
            }

            if (itFeatured || secondSuperIO)
            {
                if (this.m_it879XSynchronizationManager == null)
                {
                    targetFinderInternal.Find(out other);
                    this.m_it879XSynchronizationManager =
                        new IT879XSynchronizationManagement(other);
                }
            }

            if (flags.HasFlag(EnvironmentControlInitializeFlags.EcIoPortIT57xx))
            {
                targetFinderInternal.Find(out this.m_ite57xxH2RamManager,
                                          out baseAddrss,
                                          out databaseAddress);
            }
            this.IsSupported = true;

            // Here H2RamFlag is set without condition, so second-chip and IT57xx fan readings and
            // the external input table are attempted whenever their managers exist.
            this.H2RamFlag = true;
        }

        /// <summary> Sets a coordinate system configuration for setting IT8689. </summary>
        /// <param name="targetFanControlPlacement"> The target fan control mapping. </param>
        /// <param name="newSmartFanControlConfig">  The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean Set4IT8689(FanControlPlacement targetFanControlPlacement,
                                   SmartFanDataPointSet newSmartFanControlConfig)
        {
            Boolean returnData = false;

            IT8689XXBase targetIT86xxBase = null;

            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            // Only a first chip of type IT8689XXBase can take a curve; any other type returns
            // false without converting.
            targetIT86xxBase = this.m_iteManager as IT8689XXBase;
            if (targetIT86xxBase == null)
            {
                return returnData;
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();

            // The data-point set is split into a base SmartGuardian config and a list of extra
            // vector entries, and both are written for the placement's Index.
            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig,
                                               ref fanSpeedConfig,
                                               ref fanSpeedExtraConfig);

            returnData = targetIT86xxBase.SetFanSmartGuardianConfig(targetFanControlPlacement.Index,
                                                                    fanSpeedConfig,
                                                                    fanSpeedExtraConfig);
            return returnData;
        }

        /// <summary> Gets a coordinate system configuration for setting IT8689. </summary>
        /// <param name="targetFanControlPlacement">         The target fan control mapping. </param>
        /// <param name="pCurrentSmartFanControlConfig"> [in,out] The current temperature input selection. </param>
        private void Get4It8689(FanControlPlacement targetFanControlPlacement,
                                ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            // The caller's object is reused: its mode is forced to SpeedDifferentialDualSection
            // and its old data points are dropped before the chip's values are converted back into
            // it.
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.SpeedDifferentialDualSection;
            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            IT8689XXBase targetIT86xxBase = this.m_iteManager as IT8689XXBase;
            if (targetIT86xxBase == null)
            {
                // Throws instead of returning false; Get catches the exception and reports false.
                throw new InvalidOperationException();
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();
            targetIT86xxBase.GetFanSmartGuardianConfig(targetFanControlPlacement.Index,
                                                       ref fanSpeedConfig,
                                                       ref fanSpeedExtraConfig);
            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(fanSpeedConfig,
                                                                               fanSpeedExtraConfig,
                                                                               ref pCurrentSmartFanControlConfig);
        }

        /// <summary> Sets a cooling rpm up datapoint set based on the given NorranoTargetFanControlMapping and
        /// 																	  pwm percetage. </summary>
        /// <param name="targetFanControlPlacement"> The target fan control mapping. </param>
        /// <param name="pwmPercentage">             The pulse-width modulation percentage. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean SetCalibrationPwm4IT8689(FanControlPlacement targetFanControlPlacement,
                                                 Int32 pwmPercentage)
        {
            Boolean returnData = false;

            FanControlPlacement control = null;

            IT8689XXBase targetIT86xxBase = null;

            SmartGuardianFanConfig controlData = null;

            Single pwm = 0.0f;

            System.Threading.Mutex mutex = null;

            control = targetFanControlPlacement;
            // Repeats the chip filter, so the helper refuses placements of other models even when
            // called directly.
            if (control.ChipModel == ChipModels.IT8686E ||
                control.ChipModel == ChipModels.It8686D ||
                control.ChipModel == ChipModels.IT8689E ||
                control.ChipModel == ChipModels.It8689FN)
            {
                returnData = true;
            }
            else
            {
                returnData = false;
            }

            if (!returnData)
            {
                return returnData;
            }

            returnData = false;
            targetIT86xxBase = this.m_iteManager as IT8689XXBase;
            if (targetIT86xxBase == null)
            {
                return returnData;
            }

            try
            {
                // Converted inside the try, so a conversion failure is reported as false.
                pwm = SmartFanDutyCycleConverter.ToPwm(255f,
                                                       pwmPercentage);

                // The fixed profile is built and written inside the synchronization bracket, and
                // the release in finally runs even when the acquire or the write threw.
                this.SetupSmbusSlave0(false,
                                      true,
                                      ref mutex);
                // RetrieveRPMFixedModeProfile builds a config from the rounded PWM value. It is
                // written with the two-argument SetFanSmartGuardianConfig overload, with no extra
                // vector list.
                this.RetrieveRPMFixedModeProfile(Convert.ToInt32(pwm),
                                                 out controlData);
                returnData = targetIT86xxBase.SetFanSmartGuardianConfig(control.Index,
                                                                        controlData);
            }
            catch
            {
                returnData = false;
            }
            finally
            {
                this.SetupSmbusSlave0(true,
                                      true,
                                      ref mutex);
                if (mutex != null)
                {
                    mutex.Close();
                }
            }

            return returnData;
        }

        /// <summary> Sets a coordinate system configuration for setting IT8795. </summary>
        /// <param name="targetFanControlPlacement"> The target fan control mapping. </param>
        /// <param name="newSmartFanControlConfig">  The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean Set4IT8795(FanControlPlacement targetFanControlPlacement,
                                   SmartFanDataPointSet newSmartFanControlConfig)
        {
            Boolean returnData = false;

            ITH2RamSmartFanCoordinateSystemV0100 targetIT8793E = null;

            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            // Uses the IT87xx H2RAM manager, not m_ite879xManager; without it the call returns
            // false.
            targetIT8793E = this.m_iteH2RamManager;
            if (targetIT8793E == null)
            {
                return returnData;
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();

            // Uses the same conversion as the first-chip path; only the writer differs.
            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig,
                                               ref fanSpeedConfig,
                                               ref fanSpeedExtraConfig);

            returnData = targetIT8793E.Set(targetFanControlPlacement.Index,
                                           fanSpeedConfig,
                                           fanSpeedExtraConfig);
            return returnData;
        }

        /// <summary>
        /// Gets a coordinate system configuration for setting IT87xx.
        /// </summary>
        /// <param name="targetFanControlPlacement">         The target fan control mapping. </param>
        /// <param name="pCurrentSmartFanControlConfig"> [in,out] The current temperature input selection. </param>
        private void Get4It8795(FanControlPlacement targetFanControlPlacement,
                                ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            // Resets the caller's object the same way Get4It8689 does, before the H2RAM read.
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.SpeedDifferentialDualSection;
            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            ITH2RamSmartFanCoordinateSystemV0100 targetIT8793E = this.m_iteH2RamManager;
            if (targetIT8793E == null)
            {
                throw new InvalidOperationException();
            }

            // An H2RAM manager that reports itself unsupported throws here, and Get turns that
            // into false.
            if (!targetIT8793E.IsSupported)
            {
                throw new NotSupportedException();
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();
            targetIT8793E.Get(targetFanControlPlacement.Index,
                              ref fanSpeedConfig,
                              ref fanSpeedExtraConfig);
            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(fanSpeedConfig,
                                                                               fanSpeedExtraConfig,
                                                                               ref pCurrentSmartFanControlConfig);
        }

        /// <summary> Sets a coordinate system configuration for setting IT57xx. </summary>
        /// <param name="targetFanControlPlacement"> The target fan control mapping. </param>
        /// <param name="newSmartFanControlConfig">  The new temperature input selection. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean Set4IT5701(FanControlPlacement targetFanControlPlacement,
                                   SmartFanDataPointSet newSmartFanControlConfig)
        {
            Boolean returnData = false;

            ITH2RamSmartFanCoordinateSystemIT57xxV0100 targetIT8793E = null;

            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            // Writes through the IT57xx H2RAM manager and returns false when it is absent.
            targetIT8793E = this.m_ite57xxH2RamManager;
            if (targetIT8793E == null)
            {
                return returnData;
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();

            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig,
                                               ref fanSpeedConfig,
                                               ref fanSpeedExtraConfig);

            returnData = targetIT8793E.Set(targetFanControlPlacement.Index,
                                           fanSpeedConfig,
                                           fanSpeedExtraConfig);
            return returnData;
        }

        /// <summary>
        /// Gets a coordinate system configuration for setting IT57xx.
        /// </summary>
        /// <param name="targetFanControlPlacement">         The target fan control mapping. </param>
        /// <param name="pCurrentSmartFanControlConfig"> [in,out] The current temperature input selection. </param>
        private void Get4It5701(FanControlPlacement targetFanControlPlacement,
                                ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig fanSpeedConfig = null;

            List<FanExtraVectorConfigEx> fanSpeedExtraConfig = null;

            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            // Follows the same order as Get4It8795: reset the caller's object, check the manager
            // and its support, read, then convert.
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.SpeedDifferentialDualSection;
            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            ITH2RamSmartFanCoordinateSystemIT57xxV0100 targetIT8793E = this.m_ite57xxH2RamManager;
            if (targetIT8793E == null)
            {
                throw new InvalidOperationException();
            }

            if (!targetIT8793E.IsSupported)
            {
                throw new NotSupportedException();
            }

            fanSpeedConfig = new SmartGuardianFanConfig();
            fanSpeedExtraConfig = new List<FanExtraVectorConfigEx>();
            targetIT8793E.Get(targetFanControlPlacement.Index,
                              ref fanSpeedConfig,
                              ref fanSpeedExtraConfig);
            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(fanSpeedConfig,
                                                                               fanSpeedExtraConfig,
                                                                               ref pCurrentSmartFanControlConfig);
        }

        /// <summary> Changes the temperature input selection 4 graphics cards IT879x H2Ram. </summary>
        /// <param name="targetFanControlPlacement">             The target fan control mapping. </param>
        /// <param name="newTemperatureInputPlacement"> The target placement of new temperature input. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean ChangeTemperatureInputSelection4GraphicsCardsIT879xH2Ram(FanControlPlacement targetFanControlPlacement,
                                                                                 TemperatureInputPlacement newTemperatureInputPlacement)
        {
            Boolean returnData = false;

            Int32 mappingIndex = 0;

            // An absent manager and an unsupported one both give false without a write.
            if (this.m_iteH2RamManager == null || !this.m_iteH2RamManager.IsSupported)
            {
                return returnData;
            }

            try
            {
                // The chip receives the external placement's Index for the fan's chip-side Index;
                // any exception is turned into false.
                mappingIndex = newTemperatureInputPlacement.Index;
                returnData = this.m_iteH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index,
                                                                                 mappingIndex);
                return returnData;
            }
            catch
            {
                returnData = false;
            }
            return returnData;
        }

        /// <summary> Changes the temperature input selection 4 graphics cards IT57xx H2Ram. </summary>
        /// <param name="targetFanControlPlacement">             The target fan control mapping. </param>
        /// <param name="newTemperatureInputPlacement"> The target placement of new temperature input. </param>
        /// <returns>
        /// True if it succeeds, false if it fails.
        /// </returns>
        private Boolean ChangeTemperatureInputSelection4GraphicsCardsIT57xxH2Ram(FanControlPlacement targetFanControlPlacement,
                                                                                 TemperatureInputPlacement newTemperatureInputPlacement)
        {
            Boolean returnData = false;

            Int32 mappingIndex = 0;

            // Mirrors the IT879x helper but writes through the IT57xx manager, with the same
            // absent and unsupported checks.
            if (this.m_ite57xxH2RamManager == null || !this.m_ite57xxH2RamManager.IsSupported)
            {
                return returnData;
            }

            try
            {
                mappingIndex = newTemperatureInputPlacement.Index;
                returnData = this.m_ite57xxH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index,
                                                                                     mappingIndex);
                return returnData;
            }
            catch
            {
                returnData = false;
            }
            return returnData;
        }
    }
}
