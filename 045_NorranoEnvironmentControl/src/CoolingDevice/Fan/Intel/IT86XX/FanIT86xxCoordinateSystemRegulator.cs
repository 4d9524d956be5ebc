/*
 * Provides reading and writing of fan curves, calibration PWM, temperature-source selection,
 * sensor titles and live temperature and fan readings. On the supported boards, the fan headers
 * are spread over a primary chip manager, a secondary IT879x-style manager and two kinds of H2RAM
 * managers. The constructor resolves a board group, and InitObjects builds the managers and then
 * fills the fan and temperature placement tables from a per-board arrangement object. Each public
 * override first checks IsSupported. Most then look up the placement for the requested index and
 * dispatch on its ChipModel to the manager that owns that header. The placement tables are the
 * shared state: successful temperature-source changes update the cached selection, and
 * construction reconciles that cache with what the hardware reports.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX
{
    using System;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl;
    using Norrano.EnvironmentControl.Common;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem;
    using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

    /// <summary>
    /// Encapsulate EC SmartFan<sup>TM</sup> operation from ITE specific chip.
    /// All control methods are as following coordinate systems of temperature-duty cycle.
    /// </summary>
    internal class FanIT86xxCoordinateSystemRegulator
                 : IT86xxCoordinateSystemFanCooler
    {
        ///------------------------------------------------------------------------------------------------
        ///- Fields
        ///------------------------------------------------------------------------------------------------
        #region Fields

        /// <summary>
        /// The iteracting with EC
        /// </summary>
        private ITH2RamSmartFanCoordinateSystemV0100 m_iteH2RamManager;

        /// <summary>
        /// The nested ite879xed manager.
        /// </summary>
        private IT8XXXBase m_ite879xManager;

        /// <summary>
        /// The nested ite57xxed H2RAM manager
        /// </summary>
        private ITH2RamSmartFanCoordinateSystemIT57xxV0100 m_ite57xxH2RamManager;

        /// <summary>
        /// The fan temperature input placement manager
        /// </summary>
        private FanIT86xxArrangement m_fanTemperatureInputPlacementManager;

        /// <summary>
        /// The fan control placements
        /// </summary>
        private List<FanControlPlacement> m_fanControlPlacements;

        /// <summary>
        /// The temperature input placements
        /// </summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements;

        /// <summary>
        /// The temperature input placements4 external
        /// </summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements4External;
        #endregion

        ///------------------------------------------------------------------------------------------------
        ///- Constructors
        ///------------------------------------------------------------------------------------------------
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FanIT86xxCoordinateSystemRegulator()
            : this(MotherboardGroupIdentification.Dummy)
        {
        }

        /// <summary>
        /// Constructor in detail
        /// </summary>
        ///
        /// <param name="healthid"> The health identifier</param>
        public FanIT86xxCoordinateSystemRegulator(MotherboardGroupIdentification healthid)
        {
            // The identifier instance and the group number are filled in inside the try below. The
            // default constructor passes Dummy, which asks for the group to be detected from the
            // board instead of given.
            MotherboardGroupIdentifier healthidentifier = null;
            ulong groupNumber = 0;

            // finalGroupID stays Dummy unless a supported group is resolved below. The finally
            // block tests it, so it must be declared outside the try.
            MotherboardGroupIdentification finalGroupID = MotherboardGroupIdentification.Dummy;

            try
            {
                // With no identifier instance the constructor returns here. The finally block
                // still runs, and IsSupported keeps whatever value it already had, because nothing
                // in this constructor has set it yet.
                healthidentifier = MotherboardGroupIdentifier.Instance;
                if (healthidentifier == null)
                {
                    return;
                }

                // Dummy means auto-detect: the board's group number is read and taken as
                // finalGroupID only if IsSupport accepts it. An explicit identifier is taken as it
                // is, and its numeric value becomes groupNumber.
                if (healthid == MotherboardGroupIdentification.Dummy)
                {
                    healthidentifier.GetGroupNumber(true, out groupNumber);

                    if (healthidentifier.IsSupport(groupNumber))
                    {
                        finalGroupID = (MotherboardGroupIdentification)groupNumber;
                    }
                }
                else
                {
                    finalGroupID = healthid;
                    groupNumber = (ulong)healthid;
                }

                // Both paths are checked again here. A detected number that was rejected
                // (finalGroupID still Dummy) or an unsupported explicit identifier stops
                // construction before any hardware object is created.
                if (!healthidentifier.IsSupport(groupNumber))
                {
                    return;
                }

                // HardwareInfo is built from the numeric group. Later methods read its
                // TemperatureInputCount and FanControlCount as upper bounds for selections and
                // loops.
                this.HardwareInfo = new EnvironmentControllerInfo(groupNumber);

                // InitObjects throws NotSupportedException when no primary manager is found or
                // when a placement table comes back empty. The catch turns any exception into
                // IsSupported = false, even if InitFanObjects had already set it to true.
                this.InitObjects(finalGroupID);
            }
            catch
            {
               // Every exception type lands here, so construction itself never throws to the
               // caller. The object is simply left unsupported, and every public override then
               // returns its default result.
               this.IsSupported = false;
            }
            finally
            {
                // This runs after every exit path above. A group that MotherboardGroupParser
                // classes as a system computer is never reported as supported, whatever
                // initialisation achieved.
                if (this.IsSupported && MotherboardGroupParser.IsSystemComputer(finalGroupID))
                {
                    this.IsSupported = false;
                }
            }
        }
        #endregion

        ///------------------------------------------------------------------------------------------------
        ///- <summary>  Query if 'currentGroupID' is group number supported. </summary>
        ///------------------------------------------------------------------------------------------------
        public static bool IsGroupNumberSupported(MotherboardGroupIdentification currentGroupID)
        {
            // The result stays false unless the parser recognises the number. In that case the
            // platform threshold below, or the single named exception, can turn it to true.
            bool isSupported = false;

            MotherboardGroupIdentificationBasicDescription description = null;
            ulong gN = 0;

            gN = (ulong)currentGroupID;
            if (!MotherboardGroupParser.IsSupported(gN))
            {
                return isSupported;
            }

            // ToDescription fills the description from the raw number. Only its PlatformNumber is
            // used here.
            MotherboardGroupBasicParser.ToDescription(gN, out description);

            // Groups whose description has PlatformNumber 7 or more are supported. For example, 8
            // passes here, while 6 falls through to the named exception check.
            isSupported = description.PlatformNumber >= 7;

            if (isSupported)
            {
                return isSupported;
            }

            // Coding for Symptom-Based exception definition
            if (currentGroupID == MotherboardGroupIdentification.X570AORUSMASTER)
            {
                // One specific group identifier below the platform threshold is accepted by name,
                // independently of its PlatformNumber.
                isSupported = true;
            }

            return isSupported;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>  Query if 'currentGroupID' is group number supported. </summary>
        ///------------------------------------------------------------------------------------------------
        public static bool IsGroupNumberSupported(MotherboardGroupIdentification currentGroupID, MotherboardGroupIdentification startingGroupID)
        {
            bool isSupported = false;
            // This overload compares raw enum numbers only. A current group whose numeric value is
            // at least that of startingGroupID is supported, and the parser and its descriptions
            // are not consulted.
            ulong sgN = (ulong)startingGroupID;

            isSupported = (ulong)currentGroupID >= sgN;

            if (isSupported)
            {
                return isSupported;
            }

            // Coding for Symptom-Based exception definition
            if (currentGroupID == MotherboardGroupIdentification.X570AORUSMASTER)
            {
                // The same single named identifier is accepted even when its number is below the
                // starting group's number.
                isSupported = true;
            }

            return isSupported;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve the specified coordinate system configuration. </summary>
        ///------------------------------------------------------------------------------------------------
        public override bool Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            // Returns false in these cases: the object is unsupported; the index has no placement;
            // the chip model has no branch; or the chip-specific reader throws. The readers throw
            // ArgumentNullException for a null config, InvalidOperationException when the needed
            // manager is missing, and NotSupportedException when an H2RAM manager reports itself
            // unsupported.
            bool onSting = false;
            FanControlPlacement info = null;

            if (!this.IsSupported)
            {
                return onSting;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out info);
            if (info == null)
            {
                return onSting;
            }

            try
            {
                // IT8689E, IT8792 and IT8793 headers are all read through the primary manager cast
                // to IT8689XXBase. IT8795E goes to the IT87xx H2RAM manager, and IT5701 goes to
                // the IT57xx H2RAM manager.
                switch (info.ChipModel)
                {
                    case ChipModels.IT8689E:
                    case ChipModels.IT8792:
                    case ChipModels.IT8793:
                        this.Get4It8689(info, ref pCurrentSmartFanControlConfig);
                        onSting = true;
                        break;
                    case ChipModels.IT8795E:
                        this.Get4It8795(info, ref pCurrentSmartFanControlConfig);
                        onSting = true;
                        break;
                    case ChipModels.IT5701:
                        this.Get4It5701(info, ref pCurrentSmartFanControlConfig);
                        onSting = true;
                        break;
                    default:
                        onSting = false;
                        break;
                }
            }
            catch (Exception)
            {
                onSting = false;
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Modify the specified coordinate system configuration.</summary>
        ///------------------------------------------------------------------------------------------------
        public override bool Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig)
        {
            // The dispatch matches Get, and each setter reports failure by returning false. Unlike
            // Get, there is no try here, so an exception from a manager or from the configuration
            // converter reaches the caller.
            bool acceptable = false;
            FanControlPlacement info = null;

            if (!this.IsSupported)
            {
                return acceptable;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out info);
            if (info == null)
            {
                return acceptable;
            }

            // Headers of any other chip model, including IT8686E and IT8611, cannot take a curve
            // through this method and yield false.
            switch (info.ChipModel)
            {
                case ChipModels.IT8689E:
                case ChipModels.IT8792:
                case ChipModels.IT8793:
                    acceptable = this.Set4IT8689(info, newSmartFanControlConfig);
                    break;
                case ChipModels.IT8795E:
                    acceptable = this.Set4IT8795(info, newSmartFanControlConfig);
                    break;
                case ChipModels.IT5701:
                    acceptable = this.Set4IT5701(info, newSmartFanControlConfig);
                    break;
                default:
                    acceptable = false;
                    break;
            }

            return acceptable;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Gets a temperature input selection. </summary>
        ///------------------------------------------------------------------------------------------------
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            FanControlPlacement targetFanControlPlacement = null;

            // Zero is returned when unsupported or when the index has no placement. A caller
            // cannot tell that case apart from a real selection of 0.
            pCurrentTemperatureInputSelection = 0;

            if (!this.IsSupported)
            {
                return;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out targetFanControlPlacement);
            if (targetFanControlPlacement == null)
            {
                return;
            }

            // This is the cached logical index from the placement table, not a fresh hardware
            // read. It reflects the last successful change, or the reconciliation done during
            // construction by RefreshFanMappingTable4TemperatureInputSelection.
            pCurrentTemperatureInputSelection = targetFanControlPlacement.TemperatureInputIndex;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Modify the reference temperature input index.</summary>
        ///------------------------------------------------------------------------------------------------
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool onSting = false;
            ProductDeviceTypes productDeviceType = ProductDeviceTypes.Motherboard;

            if (!this.IsSupported)
            {
                return onSting;
            }

            // The selection value carries its device type. The converter decides whether it
            // targets a board sensor or an external source, either graphics card or FMax_EC, and
            // that decides which change path runs.
            productDeviceType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(newTemperatureInputSelection);

            switch (productDeviceType)
            {
                case ProductDeviceTypes.Motherboard:
                    // Board selections must be below the hardware's TemperatureInputCount. For
                    // example, with 6 inputs, selections 0 to 5 go on, and 6 returns false without
                    // touching the hardware.
                    if (newTemperatureInputSelection < this.HardwareInfo.TemperatureInputCount)
                    {
                        onSting = this.ChangeTemperatureInputSelection4Motherboard(fanControlIndex, newTemperatureInputSelection);
                    }

                    break;
                case ProductDeviceTypes.GraphicsCards:
                case ProductDeviceTypes.FMax_EC:
                    // External sources are mapped to an EC-side index and looked up in the
                    // external sensor table instead of the board table.
                    onSting = this.ChangeTemperatureInputSelection4GraphicsCards(fanControlIndex, newTemperatureInputSelection);
                    break;
                default:
                    onSting = false;
                    break;
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Sets a calibration pwm. </summary>
        ///------------------------------------------------------------------------------------------------
        public override bool SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            bool on = false;

            FanControlPlacement info = null;
            float pwm = 0.0f;

            if (!this.IsSupported)
            {
                return on;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out info);
            if (info == null)
            {
                return on;
            }

            // The percentage is converted against 255 up front for the H2RAM branches. The
            // IT8689-family branch ignores this value, because it is passed the raw percentage and
            // converts it itself.
            pwm = SmartFanDutyCycleConverter.ToPwm(255.0f, pwmPercentage);

            switch (info.ChipModel)
            {
                // IT8686E headers are accepted here alongside the IT8689 family, although Get and
                // Set have no branch for that model.
                case ChipModels.IT8686E:
                case ChipModels.IT8689E:
                case ChipModels.IT8792:
                case ChipModels.IT8793:
                    on = this.SetCalibrationPwm4IT8689(info, pwmPercentage);
                    break;
                case ChipModels.IT8795E:
                    if (this.m_iteH2RamManager != null)
                    {
                        // On IT8795E headers flagged as high-amp, a request below the header's
                        // minimum duty cycle is raised to that minimum before conversion. For
                        // example, with a minimum of 30 and a request of 20, the PWM for 30 is
                        // written instead.
                        if (info.HighAmpFanHeaderInfo.Status)
                        {
                            if (pwmPercentage < info.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage)
                            {
                                pwm = SmartFanDutyCycleConverter.ToPwm(255.0f, info.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage);
                            }
                        }

                        // Convert.ToInt32 rounds the float to the nearest integer, with halves
                        // going to the even neighbour, so 127.5 becomes 128 and 126.5 becomes 126.
                        // If the H2RAM manager is missing, the method returns false.
                        on = this.m_iteH2RamManager.SetCalibrationPwm(info.Index, Convert.ToInt32(pwm));
                    }

                    break;
                case ChipModels.IT5701:
                    if (this.m_ite57xxH2RamManager != null)
                    {
                        // IT5701 headers get no high-amp minimum adjustment. The converted value
                        // is written as it is through the IT57xx H2RAM manager.
                        on = this.m_ite57xxH2RamManager.SetCalibrationPwm(info.Index, Convert.ToInt32(pwm));
                    }

                    break;

                // IT8611 headers and unknown models cannot be calibrated through this method and
                // return false.
                case ChipModels.IT8611:
                default:
                    on = false;
                    break;
            }

            return on;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Resets a calibration pwm. </summary>
        ///------------------------------------------------------------------------------------------------
        public override void ResetCalibrationPwm()
        {
            FanControlPlacement info = null;
            int fanHeaderCount = 0;

            // Nothing is reset when the object is unsupported, has no HardwareInfo, or reports no
            // fan controls.
            if (!this.IsSupported)
            {
                return;
            }

            if (this.HardwareInfo == null)
            {
                return;
            }

            if (this.HardwareInfo.FanControlCount <= 0)
            {
                return;
            }

            fanHeaderCount = this.HardwareInfo.FanControlCount;

            // Walks every fan control index below HardwareInfo.FanControlCount. An index with no
            // placement in the table is skipped instead of stopping the loop.
            for (int i = 0; i < fanHeaderCount; i++)
            {
                this.RetrieveFanMappingTable(i, out info);
                if (info == null)
                {
                    continue;
                }

                // Calibration is reset only on H2RAM-backed headers (IT5701 and IT8795E). Headers
                // driven by the primary manager keep whatever calibration profile
                // SetCalibrationPwm wrote for them.
                switch (info.ChipModel)
                {
                    case ChipModels.IT5701:
                        if (this.m_ite57xxH2RamManager != null)
                        {
                            this.m_ite57xxH2RamManager.ResetCalibrationPwm(info.Index);
                        }

                        break;

                    case ChipModels.IT8795E:
                        if (this.m_iteH2RamManager != null)
                        {
                            this.m_iteH2RamManager.ResetCalibrationPwm(info.Index);
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Gets a sensor title. </summary>
        ///------------------------------------------------------------------------------------------------
        public override void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            FanControlPlacement info = null;
            TemperatureInputPlacement info2 = null;

            // pTitle stays an empty string when the object is unsupported, the index has no
            // placement, or the sensor type is neither Fan nor Temperature.
            pTitle = string.Empty;
            if (!this.IsSupported)
            {
                return;
            }

            switch (sensorType)
            {
                case SensorTypes.Fan:
                    this.RetrieveFanMappingTable(sensorIndex, out info);
                    if (info != null)
                    {
                        pTitle = info.Title;
                    }

                    break;
                case SensorTypes.Temperature:
                    // Temperature titles come only from the board sensor table. Sensors in the
                    // external table are not reachable through this method.
                    this.RetrieveTemperatureMappingTable(sensorIndex, out info2);
                    if (info2 != null)
                    {
                        pTitle = info2.Title;
                    }

                    break;
                default:
                    break;
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Gets the hardware monitor datas. </summary>
        ///------------------------------------------------------------------------------------------------
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!this.IsSupported)
            {
                return;
            }

            // A null temperature list stops the method before anything is read.
            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            // A null fan list stops the method after the temperature list has already been
            // cleared, so the caller is then left with an empty temperature list.
            if (pFanSpeedDatas == null)
            {
                return;
            }

            // Both lists are cleared before reading, so callers get only this call's values and
            // never a mix with older ones.
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            try
            {
                // Any exception during the read is swallowed. The lists may then come back empty
                // or only partly filled, and the caller gets no error.
                this.RetrieveHardwareMonitorDatas4TemperatureAndFan(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
            catch (Exception)
            {
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialise the fan objects. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void InitFanObjects(MotherboardGroupIdentification healthNumber)
        {
            EnvironmentControlInitializeFlags flags;
            bool ite879xHasFound = false;
            int fanControl = 0;
            int temperatureInput = 0;
            IT879XSmbusNotification notifier = null;

            IT8XXXFinderEx2 iteFinderex = null;

            // This guards against re-initialisation. Once the primary manager exists, the method
            // does nothing and leaves all other managers, flags and IsSupported as they are.
            if (this.m_iteManager != null)
            {
                return;
            }

            // Only the V2 finder type is usable. A finder of another type gives null here, and
            // initialisation stops with IsSupported untouched.
            iteFinderex = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V2) as IT8XXXFinderEx2;
            if (iteFinderex == null)
            {
                return;
            }

            // Initialize FanIT86xxPlacementManagementObject.
            this.InitFanAndTemperatureInputPlacementManagementObject(healthNumber, out this.m_fanTemperatureInputPlacementManager);

            // No arrangement means the group is below the platform threshold or has no arrangement
            // of its own. Returning here leaves IsSupported untouched, and the mapping tables
            // built next stay empty.
            if (this.m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }

            // The arrangement's flags decide which chips are probed: SuperIOFirst for the primary,
            // H2RamIT87xx and SuperIOSecond for the secondary, and H2RamIT57xx for the IT57xx
            // manager.
            this.m_fanTemperatureInputPlacementManager.GetInitializeFlag(out flags);

            if (flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOFirst))
            {
                // Find and Get an instance
                iteFinderex.Find(true, out this.m_iteManager);
            }

            // A primary manager is mandatory. If SuperIOFirst is not set, or the finder finds
            // nothing, this throws and the constructor marks the object unsupported.
            if (this.m_iteManager == null)
            {
                throw new NotSupportedException();
            }

            // When the IT87xx H2RAM manager is found, the secondary manager is not probed. It is
            // built as an IT8790 from the H2RAM manager's chip model, EC base address and version.
            bool ite879xHwmMonitorFound = flags.HasFlag(EnvironmentControlInitializeFlags.H2RamIT87xx);
            if (ite879xHwmMonitorFound)
            {
                iteFinderex.Find(out this.m_iteH2RamManager, out fanControl, out temperatureInput);

                if (this.m_iteH2RamManager != null)
                {
                    this.m_ite879xManager = new IT8790(this.m_iteH2RamManager.ChipModel, this.m_iteH2RamManager.ECAddressMap.BaseAddress, this.m_iteH2RamManager.Version);
                }
            }

            ite879xHasFound = flags.HasFlag(EnvironmentControlInitializeFlags.SuperIOSecond);

            // The finder is asked for the secondary chip only if the H2RAM path did not already
            // create one and SuperIOSecond is set.
            if (this.m_ite879xManager == null)
            {
                if (ite879xHasFound)
                {
                    // Find and Get an instance
                    iteFinderex.Find(false, out this.m_ite879xManager);
                }
            }

            // The synchronisation manager is created once, from a notifier supplied by the finder,
            // whenever either secondary flag is set. This happens even if no secondary chip was
            // actually found.
            if (ite879xHwmMonitorFound || ite879xHasFound)
            {
                if (this.m_it879XSynchronizationManager == null)
                {
                    iteFinderex.Find(out notifier);
                    this.m_it879XSynchronizationManager = new IT879XSynchronizationManagement(notifier);
                }
            }

            // The IT57xx H2RAM manager is probed independently of the IT87xx paths. Whether it is
            // found or not does not affect IsSupported.
            if (flags.HasFlag(EnvironmentControlInitializeFlags.H2RamIT57xx))
            {
                iteFinderex.Find(out this.m_ite57xxH2RamManager, out fanControl, out temperatureInput);
            }

            // This is set before the mapping tables are built. If a later Init step throws, the
            // constructor's catch resets it to false.
            this.IsSupported = true;

            // H2RamFlag is assigned only when a secondary manager exists. It is then true exactly
            // when the IT87xx H2RAM manager was found; with no secondary manager, the flag keeps
            // its prior value.
            if (this.m_ite879xManager != null)
            {
                this.H2RamFlag = this.m_iteH2RamManager != null;
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialise the fan mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void InitFanMappingTable(MotherboardGroupIdentification healthid)
        {
            // The list is allocated once and cleared on later calls, so repeated initialisation
            // rebuilds it instead of appending duplicate placements.
            if (this.m_fanControlPlacements == null)
            {
                this.m_fanControlPlacements = new List<FanControlPlacement>();
            }

            if (this.m_fanControlPlacements.Count > 0)
            {
                this.m_fanControlPlacements.Clear();
            }

            if (this.m_fanTemperatureInputPlacementManager == null)
            {
                // Without an arrangement, the table stays empty and no exception is thrown. Every
                // lookup through RetrieveFanMappingTable then yields null.
                return;
            }

            // Each placement carries the owning ChipModel, the header's chip-side Index, a Title
            // and the cached TemperatureInputIndex that later calls read and update.
            this.m_fanTemperatureInputPlacementManager.Get(ref this.m_fanControlPlacements);

            // If m_fanControlPlacements is empty, this object doesn't support in this motherboard.
            if (this.m_fanControlPlacements.Count == 0)
            {
                // The throw reaches the constructor's catch, which marks the whole object
                // unsupported.
                throw new NotSupportedException();
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialise the fan and temperature input placement management object. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void InitFanAndTemperatureInputPlacementManagementObject(MotherboardGroupIdentification healthid, out FanIT86xxArrangement pIT8xxxArrangement)
        {
            // The out value is null unless the group passes the platform threshold and the
            // arrangement factory gives an instance whose HealthNumber is not Dummy.
            pIT8xxxArrangement = null;

            if (!IsGroupNumberSupported(healthid))
            {
                return;
            }

            // A Dummy HealthNumber from the factory means it has no arrangement for this group.
            // The factory is called again below to produce the instance that is returned.
            if (FanIT86xxArrangement.CreateInstance(healthid).HealthNumber == MotherboardGroupIdentification.Dummy)
            {
                return;
            }

            pIT8xxxArrangement = FanIT86xxArrangement.CreateInstance(healthid);
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve fan mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void RetrieveFanMappingTable(int fanControlIndex, out FanControlPlacement pFanControlPlacement)
        {
            // A null result means no placement. Callers must pass a non-negative index, because
            // only the upper bound is checked here before the list is indexed.
            pFanControlPlacement = null;

            if (this.m_fanControlPlacements == null || this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlPlacements.Count)
            {
                return;
            }

            pFanControlPlacement = this.m_fanControlPlacements[fanControlIndex];
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Updates the temperature selection in fan mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void UpdateTemperatureSelectionInFanMappingTable(int fanControlIndex, int newTemperatureInputIndex)
        {
            // An index outside the table leaves it unchanged without error.
            if (this.m_fanControlPlacements == null || this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlPlacements.Count)
            {
                return;
            }

            // This stores the logical selection the caller passed, not the hardware index.
            // GetTemperatureInputSelection therefore returns that value unchanged.
            this.m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputIndex;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Refresh fan mapping table for temperature input selection. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void RefreshFanMappingTable4TemperatureInputSelection()
        {
            int currTemperatureInputSelection = 0;
            int temperatureInputLogicalIndex = 0;

            // This reconciles each placement's cached TemperatureInputIndex with the source the
            // hardware currently uses. It returns early when the fan table is missing or empty.
            if (this.m_fanControlPlacements == null)
            {
                return;
            }

            if (this.m_fanControlPlacements.Count == 0)
            {
                return;
            }

            for (int i = 0; i < this.m_fanControlPlacements.Count; i++)
            {
                // A result of -1 means the selection could not be read, and that placement's cache
                // is left alone.
                this.RetrieveTemperatureInputSelection(i, out currTemperatureInputSelection);
                if (currTemperatureInputSelection != -1)
                {
                    // The hardware selection is looked up among board sensor placements to get its
                    // logical index. The index is -1 when no placement carries that hardware
                    // selection.
                    TemperatureInputPlacementFind.GetLogicalIndex(this.m_temperatureInputPlacements, currTemperatureInputSelection, out temperatureInputLogicalIndex);

                    // Unmatched selections of 9 or more are shifted to a range starting at 32. For
                    // example, selection 9 gives 32 and selection 12 gives 32 + 12 - 9 = 35.
                    // Unmatched selections below 9 leave the cached index unchanged.
                    if (temperatureInputLogicalIndex != -1 || currTemperatureInputSelection >= 9)
                    {
                        if (temperatureInputLogicalIndex == -1)
                        {
                            temperatureInputLogicalIndex = 32 + currTemperatureInputSelection - 9;
                        }

                        // The cached index is written only when it differs from what is already
                        // stored.
                        if (this.m_fanControlPlacements[i].TemperatureInputIndex != temperatureInputLogicalIndex)
                        {
                            this.m_fanControlPlacements[i].TemperatureInputIndex = temperatureInputLogicalIndex;
                        }
                    }
                }
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialise the temperature mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void InitTemperatureMappingTable(MotherboardGroupIdentification healthid)
        {
            // This is built the same way as the fan table: allocated once, cleared, then filled
            // from the arrangement.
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

            // If m_temperatureInputPlacements is empty, this object doesn't support in this motherboard.
            if (this.m_temperatureInputPlacements.Count == 0)
            {
                // As with the fan table, the throw ends construction, and the constructor's catch
                // marks the object unsupported.
                throw new NotSupportedException();
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialise the temperature mapping table for external temperature input. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput()
        {
            // The external sensor table is rebuilt empty on every call. It is filled only when the
            // IT87xx H2RAM path is active, and is otherwise left empty without error.
            if (this.m_temperatureInputPlacements4External == null)
            {
                this.m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
            }

            if (this.m_temperatureInputPlacements4External.Count > 0)
            {
                this.m_temperatureInputPlacements4External.Clear();
            }

            // H2RamFlag is set in InitFanObjects, so this method must run after it, as InitObjects
            // arranges.
            if (!this.H2RamFlag)
            {
                return;
            }

            if (this.m_iteH2RamManager == null)
            {
                return;
            }

            // The external entries and their titles come from TemperatureInNameGenerator, keyed by
            // the H2RAM manager's content version major and minor numbers.
            TemperatureInNameGenerator.ToTitle(this.m_iteH2RamManager.ContentVersion.Major, this.m_iteH2RamManager.ContentVersion.Minor, ref this.m_temperatureInputPlacements4External);
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve the temperature mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void RetrieveTemperatureMappingTable(int temperatureInputIndex, out TemperatureInputPlacement pTemperatureInputPlacement)
        {
            pTemperatureInputPlacement = null;

            // An empty or missing board sensor table yields null for every index. Callers must
            // pass a non-negative index, because only the upper bound is checked.
            if (this.m_temperatureInputPlacements == null || this.m_temperatureInputPlacements.Count == 0)
            {
                return;
            }

            if (temperatureInputIndex >= this.m_temperatureInputPlacements.Count)
            {
                return;
            }

            pTemperatureInputPlacement = this.m_temperatureInputPlacements[temperatureInputIndex];
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieves the external temperature mapping table. </summary>
        ///------------------------------------------------------------------------------------------------
        protected void RetrieveExternalTemperatureMappingTable(int temperatureInputLogicalIndex, out TemperatureInputPlacement pTemperatureInputPlacement)
        {
            pTemperatureInputPlacement = null;

            // The index here is the EC-side value produced by ToTemperatureInputSelection4EC, not
            // the caller's multi-curve selection. An empty external table yields null.
            if (this.m_temperatureInputPlacements4External == null || this.m_temperatureInputPlacements4External.Count == 0)
            {
                return;
            }

            if (temperatureInputLogicalIndex >= this.m_temperatureInputPlacements4External.Count)
            {
                return;
            }

            pTemperatureInputPlacement = this.m_temperatureInputPlacements4External[temperatureInputLogicalIndex];
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieves the hardware monitor datas 4 temperature and fan. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void RetrieveHardwareMonitorDatas4TemperatureAndFan(ref List<float> pTemperatureHardwareMonitorDatas, ref List<float> pFanHardwareMonitorDatas)
        {
            bool syncFlag = false;
            System.Threading.Mutex ptMutex = null;

            // Nothing is read when the object is unsupported.
            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                List<float> unknownHardwareMonitorDatas = new List<float>();

                // The mutex-guarded section is entered once around both reads, and only when a
                // primary manager exists.
                if (this.m_iteManager != null)
                {
                    this.SetupSmbusSlave0(false, true, ref ptMutex);
                    syncFlag = true;
                }

                // Each reader is passed false so that it does not enter the section a second time.
                this.RetrieveTemperatureHardwareMonitorDatas(false, ref pTemperatureHardwareMonitorDatas);
                this.RetrieveFanHardwareMonitorDatas(false, ref pFanHardwareMonitorDatas);
            }
            catch
            {
                // The exception is rethrown unchanged. The finally block still ends the section
                // first.
                throw;
            }
            finally
            {
                if (syncFlag)
                {
                    // SetupSmbusSlave0(true, ...) ends the section opened with false, and the
                    // mutex handle it returned through ptMutex is then closed.
                    this.SetupSmbusSlave0(true, true, ref ptMutex);
                    ptMutex?.Close();
                }
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieves the temperature hardware monitor datas. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
        {
            List<float> unknownHardwareMonitorDatas = null;

            bool syncFlag = false;
            System.Threading.Mutex ptMutex = null;
            int ioOffsetIndex = 0;

            if (!this.IsSupported)
            {
                return;
            }

            // The output list is cleared before reading. It stays empty when there are no board
            // sensor placements.
            if (pHardwareMonitorDatas == null)
            {
                return;
            }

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
                unknownHardwareMonitorDatas = new List<float>();

                if (this.m_iteManager != null)
                {
                    // The section is entered here only when the caller asks for it.
                    // RetrieveHardwareMonitorDatas4TemperatureAndFan asks for it once itself and
                    // passes false.
                    if (bSyncWithIT8792EC)
                    {
                        this.SetupSmbusSlave0(false, true, ref ptMutex);
                        syncFlag = true;
                    }

                    // The primary chip is refreshed before its raw temperature list is taken, so
                    // each reading reflects this call.
                    this.m_iteManager.Update(false, true, false, false);
                    this.m_iteManager.GetTemperatureHardwareMonitorDatas(ref unknownHardwareMonitorDatas);

                    if (unknownHardwareMonitorDatas.Count > 0)
                    {
                        // Each board sensor placement on one of the listed chip models takes the
                        // raw primary value at its Index. Placements are visited in table order,
                        // so the output follows that order for these models.
                        foreach (TemperatureInputPlacement item in this.m_temperatureInputPlacements)
                        {
                            switch (item.ChipModel)
                            {
                                case ChipModels.IT8718:
                                case ChipModels.IT8720:
                                case ChipModels.IT8688E:
                                case ChipModels.IT8686E:
                                case ChipModels.IT8689E:
                                case ChipModels.IT8792:
                                case ChipModels.IT8793:
                                    pHardwareMonitorDatas.Add(unknownHardwareMonitorDatas[item.Index]);
                                    break;
                            }
                        }
                    }

                    // The raw list is reused for the secondary read, so it is cleared in between.
                    unknownHardwareMonitorDatas.Clear();
                }

                if (this.m_ite879xManager != null)
                {
                    this.m_ite879xManager.Update(false, true, false, false);
                    this.m_ite879xManager.GetTemperatureHardwareMonitorDatas(ref unknownHardwareMonitorDatas);

                    if (unknownHardwareMonitorDatas.Count > 0)
                    {
                        foreach (TemperatureInputPlacement item in this.m_temperatureInputPlacements)
                        {
                            // Only placements whose chip model matches the secondary manager are
                            // taken from its raw list. Their values are appended after the primary
                            // values.
                            if (item.ChipModel == this.m_ite879xManager.ChipModel)
                            {
                                // Secondary placement indexes are 6 higher than positions in the
                                // secondary's raw list. For example, Index 8 reads raw element 2.
                                ioOffsetIndex = item.Index - 6;
                                pHardwareMonitorDatas.Add(unknownHardwareMonitorDatas[ioOffsetIndex]);
                            }
                        }
                    }

                    unknownHardwareMonitorDatas.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The section is ended only if this method entered it, so a caller-held section is
                // left untouched.
                if (syncFlag)
                {
                    this.SetupSmbusSlave0(true, true, ref ptMutex);
                    ptMutex?.Close();
                }
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieves the fan hardware monitor datas. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void RetrieveFanHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
        {
            List<float> unknownHardwareMonitorDatas = null;

            bool syncFlag = false;
            System.Threading.Mutex ptMutex = null;
            int ioOffsetIndex = 0;

            if (!this.IsSupported)
            {
                return;
            }

            // The output list is cleared, and it stays empty when there are no fan placements.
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
                unknownHardwareMonitorDatas = new List<float>();

                if (this.m_iteManager != null)
                {
                    // As with temperatures, the section is entered here only on request. The
                    // combined reader has already entered it and passes false.
                    if (bSyncWithIT8792EC)
                    {
                        this.SetupSmbusSlave0(false, true, ref ptMutex);
                        syncFlag = true;
                    }

                    // The primary chip is refreshed before its raw fan list is taken.
                    this.m_iteManager.Update(false, false, true, false);
                    this.m_iteManager.GetFanHardwareMonitorDatas(ref unknownHardwareMonitorDatas);

                    // Primary fan placements are matched by the primary manager's own chip model
                    // and read at their Index directly, with no offset.
                    foreach (FanControlPlacement item in this.m_fanControlPlacements)
                    {
                        if (item.ChipModel == this.m_iteManager.ChipModel)
                        {
                            pHardwareMonitorDatas.Add(unknownHardwareMonitorDatas[item.Index]);
                        }
                    }

                    unknownHardwareMonitorDatas.Clear();
                }

                // Secondary and IT57xx fans are read only when H2RamFlag is set. Without it, their
                // headers produce no reading even if the managers exist.
                if (this.H2RamFlag)
                {
                    if (this.m_ite879xManager != null)
                    {
                        this.m_ite879xManager.Update(false, false, true, false);
                        this.m_ite879xManager.GetFanHardwareMonitorDatas(ref unknownHardwareMonitorDatas);

                        foreach (FanControlPlacement item in this.m_fanControlPlacements)
                        {
                            if (item.ChipModel == this.m_ite879xManager.ChipModel)
                            {
                                // Unlike secondary temperatures, secondary fan indexes are used
                                // directly, with no offset of 6.
                                ioOffsetIndex = item.Index;
                                pHardwareMonitorDatas.Add(unknownHardwareMonitorDatas[ioOffsetIndex]);
                            }
                        }
                    }

                    unknownHardwareMonitorDatas.Clear();

                    // The IT57xx manager is refreshed and its fan readings fetched through
                    // GetHardwareMonitor. The list holds primary fans first, then secondary fans,
                    // then IT57xx fans, each group in table order.
                    if (this.m_ite57xxH2RamManager != null)
                    {
                        this.m_ite57xxH2RamManager.Update();

                        this.m_ite57xxH2RamManager.GetHardwareMonitor(SensorTypes.Fan, ref unknownHardwareMonitorDatas);

                        foreach (FanControlPlacement item in this.m_fanControlPlacements)
                        {
                            if (this.m_ite57xxH2RamManager.ChipModel == ChipModels.IT8795E && item.ChipModel == ChipModels.IT5701)
                            {
                                ioOffsetIndex = item.Index;
                                pHardwareMonitorDatas.Add(unknownHardwareMonitorDatas[ioOffsetIndex]);
                            }
                        }
                    }

                    unknownHardwareMonitorDatas.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (syncFlag)
                {
                    this.SetupSmbusSlave0(true, true, ref ptMutex);
                    ptMutex?.Close();
                }
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Gets a temperature input selection. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            FanControlPlacement targetFanControlPlacement = null;
            int temperatureInputSelection = 0;

            // This reads the live selection from the hardware. The result is -1 for an index with
            // no placement, IT8611 headers, missing managers, negative hardware results, or any
            // exception.
            pTemperatureInputSelection = -1;

            this.RetrieveFanMappingTable(fanControlIndex, out targetFanControlPlacement);
            if (targetFanControlPlacement == null)
            {
                return;
            }

            try
            {
                switch (targetFanControlPlacement.ChipModel)
                {
                    case ChipModels.IT8795E:
                        if (this.m_iteH2RamManager == null)
                        {
                            break;
                        }

                        this.m_iteH2RamManager.GetTemperatureInputSelection(targetFanControlPlacement.Index, out temperatureInputSelection);
                        // A negative value from the H2RAM manager is treated as unreadable, and
                        // the out value stays -1.
                        if (temperatureInputSelection < 0)
                        {
                            break;
                        }

                        pTemperatureInputSelection = temperatureInputSelection;

                        break;

                    case ChipModels.IT5701:
                        if (this.m_ite57xxH2RamManager == null)
                        {
                            break;
                        }

                        this.m_ite57xxH2RamManager.GetTemperatureInputSelection(targetFanControlPlacement.Index, out temperatureInputSelection);

                        if (temperatureInputSelection < 0)
                        {
                            break;
                        }

                        pTemperatureInputSelection = temperatureInputSelection;

                        break;

                    // IT8611 headers have no readable selection here, so their cached index is
                    // never reconciled at construction.
                    case ChipModels.IT8611:
                        break;

                    default:
                        if (this.m_iteManager == null)
                        {
                            break;
                        }

                        // Other chip models go to the primary manager. It writes the out value
                        // directly, so its result is passed through unfiltered.
                        this.m_iteManager.GetTemperatureInputSelection(targetFanControlPlacement.Index, false, out pTemperatureInputSelection);
                        break;
                }
            }
            catch
            {
                pTemperatureInputSelection = -1;
            }
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Change temperature input selection for Motherboard EC. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual bool ChangeTemperatureInputSelection4Motherboard(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool onSting = false;
            FanControlPlacement targetFanControlPlacement = null;
            TemperatureInputPlacement newThermalSensingElementInfo = null;

            int temperatureInputIndex = 0;

            System.Threading.Mutex ptMutex = null;
            bool syncFlag = false;

            // CheckAccept4ChangeTemperatureInputSelection validates support, the range, both
            // placements and chip compatibility. The lookups below repeat two of those checks to
            // obtain the placements themselves.
            if (!this.CheckAccept4ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection))
            {
                return onSting;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out targetFanControlPlacement);
            if (targetFanControlPlacement == null)
            {
                return onSting;
            }

            this.RetrieveTemperatureMappingTable(newTemperatureInputSelection, out newThermalSensingElementInfo);

            if (newThermalSensingElementInfo == null)
            {
                return onSting;
            }

            try
            {
                switch (targetFanControlPlacement.ChipModel)
                {
                    case ChipModels.IT8795E:
                        if (this.m_iteH2RamManager == null)
                        {
                            break;
                        }

                        // The H2RAM managers are given the sensor placement's Index, the
                        // hardware-side index, while the cache is later updated with the logical
                        // selection.
                        temperatureInputIndex = newThermalSensingElementInfo.Index;
                        onSting = this.m_iteH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index, temperatureInputIndex);

                        break;

                    case ChipModels.IT5701:
                        if (this.m_ite57xxH2RamManager == null)
                        {
                            break;
                        }

                        temperatureInputIndex = newThermalSensingElementInfo.Index;
                        onSting = this.m_ite57xxH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index, temperatureInputIndex);

                        break;
                    // IT8611 headers cannot follow a board sensor through this path. The method
                    // returns false for them, although CheckAccept lets them through.
                    case ChipModels.IT8611:
                        break;
                    default:
                        if (this.m_iteManager == null)
                        {
                            break;
                        }

                        // Only the primary-manager write runs inside the mutex-guarded section.
                        // syncFlag records that the section was entered, so finally ends it only
                        // in that case.
                        this.SetupSmbusSlave0(false, true, ref ptMutex);
                        syncFlag = true;

                        temperatureInputIndex = newThermalSensingElementInfo.Index;

                        onSting = this.m_iteManager.SetTemperatureInputSelection(targetFanControlPlacement.Index, false, temperatureInputIndex);
                        break;
                }

                // The cache is updated only after the hardware write succeeded, which keeps it
                // matching the hardware.
                if (onSting)
                {
                    this.UpdateTemperatureSelectionInFanMappingTable(fanControlIndex, newTemperatureInputSelection);
                }
            }
            catch
            {
                // Any exception, including one from entering the section, yields false. The cache
                // is not updated in that case.
                onSting = false;
            }
            finally
            {
                if (syncFlag)
                {
                    this.SetupSmbusSlave0(true, true, ref ptMutex);
                    ptMutex?.Close();
                }
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Change temperature input selection for Extension Card. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual bool ChangeTemperatureInputSelection4GraphicsCards(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool onSting = false;
            FanControlPlacement targetFanControlPlacement = null;
            TemperatureInputPlacement newThermalSensingElementInfo = null;

            int temperatureInputIndex = 0;

            // Unlike the board path, this method does not call the acceptance check or test
            // IsSupported itself. It relies on SetTemperatureInputSelection having done so.
            RetrieveFanMappingTable(fanControlIndex, out targetFanControlPlacement);

            if (targetFanControlPlacement == null)
            {
                return onSting;
            }

            // Only H2RAM-backed header models (IT5701, IT8795E and IT8611) can follow an external
            // source. Others return false before any conversion.
            switch (targetFanControlPlacement.ChipModel)
            {
                case ChipModels.IT5701:
                case ChipModels.IT8795E:
                case ChipModels.IT8611:
                    onSting = true;
                    break;
                default: onSting = false;
                    break;
            }

            if (!onSting)
            {
                return onSting;
            }

            // The variable served as the gate above, so it is reset to false before it holds the
            // write result.
            onSting = false;

            // Convert multi-curve configuration to temperature input selection
            temperatureInputIndex = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection4EC(newTemperatureInputSelection);
            // The converter gives -1 for selections it cannot map to an EC-side index, and those
            // are refused without touching the hardware.
            if (temperatureInputIndex == -1)
            {
                return onSting;
            }

            // Gets new temperature input info (Aim)
            this.RetrieveExternalTemperatureMappingTable(temperatureInputIndex, out newThermalSensingElementInfo);

            // A mapped index beyond the external table, or an empty table when the H2RAM path is
            // inactive, refuses the change.
            if (newThermalSensingElementInfo == null)
            {
                return onSting;
            }

            try
            {
                switch (targetFanControlPlacement.ChipModel)
                {
                    case ChipModels.IT8795E:
                        onSting = this.ChangeTemperatureInputSelection4GraphicsCardsIT879xH2Ram(targetFanControlPlacement, newThermalSensingElementInfo);
                        break;

                    case ChipModels.IT5701:
                        onSting = this.ChangeTemperatureInputSelection4GraphicsCardsIT57xxH2Ram(targetFanControlPlacement, newThermalSensingElementInfo);
                        break;
                    // IT8611 headers are written through the IT87xx H2RAM manager, the same path
                    // used for IT8795E.
                    case ChipModels.IT8611:
                        onSting = this.ChangeTemperatureInputSelection4GraphicsCardsIT879xH2Ram(targetFanControlPlacement, newThermalSensingElementInfo);
                        break;

                    default:
                        onSting = false;
                        break;
                }

                if (onSting)
                {
                    // The cache keeps the caller's multi-curve selection value, not the converted
                    // EC index.
                    this.UpdateTemperatureSelectionInFanMappingTable(fanControlIndex, newTemperatureInputSelection);
                }
            }
            catch (Exception)
            {
                onSting = false;
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Check accept for change temperature input selection. </summary>
        ///------------------------------------------------------------------------------------------------
        protected virtual bool CheckAccept4ChangeTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool onSting = false;
            FanControlPlacement targetFanControlPlacement = null;
            TemperatureInputPlacement newThermalSensingElementInfo = null;

            if (!this.IsSupported)
            {
                return onSting;
            }

            if (this.m_temperatureInputPlacements == null)
            {
                return onSting;
            }

            // Selections at or beyond the board sensor table's count are refused. This counts
            // placements, which differs from the TemperatureInputCount check in
            // SetTemperatureInputSelection.
            if (newTemperatureInputSelection >= this.m_temperatureInputPlacements.Count)
            {
                return onSting;
            }

            this.RetrieveFanMappingTable(fanControlIndex, out targetFanControlPlacement);

            if (targetFanControlPlacement == null)
            {
                return onSting;
            }

            this.RetrieveTemperatureMappingTable(newTemperatureInputSelection, out newThermalSensingElementInfo);

            if (newThermalSensingElementInfo == null)
            {
                return onSting;
            }

            // H2RAM-backed header models may follow any board sensor. Other headers may follow
            // only a sensor on the same chip model; for example, an IT8689E fan header with an
            // IT8792 sensor is refused.
            switch (targetFanControlPlacement.ChipModel)
            {
                case ChipModels.IT5701:
                case ChipModels.IT8795E:
                case ChipModels.IT8611:
                    onSting = true;
                    break;

                default:
                    onSting = targetFanControlPlacement.ChipModel == newThermalSensingElementInfo.ChipModel;

                    break;
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Initialises the objects. </summary>
        ///------------------------------------------------------------------------------------------------
        private void InitObjects(MotherboardGroupIdentification healthNumber)
        {
            // The order matters. Managers and the arrangement come first, then the fan and sensor
            // tables read from the arrangement, then the external table, which needs H2RamFlag.
            // The reconciliation comes last because it needs both tables and the live managers,
            // and any throw aborts the remaining steps.
            this.InitFanObjects(healthNumber);
            this.InitFanMappingTable(healthNumber);

            this.InitTemperatureMappingTable(healthNumber);
            this.InitTemperatureMappingTable4ExternalTemperatureInput();

            this.RefreshFanMappingTable4TemperatureInputSelection();
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Sets a 4 it8689. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool Set4IT8689(FanControlPlacement targetFanControlPlacement, SmartFanDataPointSet newSmartFanControlConfig)
        {
            bool success = false;
            IT8689XXBase manager = null;

            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            // The primary manager must be an IT8689XXBase. Otherwise false is returned before any
            // conversion.
            manager = this.m_iteManager as IT8689XXBase;

            if (manager == null)
            {
                return success;
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            // Translate the configuration to specific configuration for SMI.
            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig, ref drivingConfig, ref extraConfig);

            // The curve is written as a driving config plus a list of extra vector points, both
            // built from the caller's data point set.
            success = manager.SetFanSmartGuardianConfig(targetFanControlPlacement.Index, drivingConfig, extraConfig);
            return success;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve the specified coordinate system configuration of IT8689. 4 it8689. </summary>
        ///------------------------------------------------------------------------------------------------
        private void Get4It8689(FanControlPlacement targetFanControlPlacement, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            // A null set throws, and Get turns the exception into false.
            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            // The caller's set is switched to AutomaticFanControlA and emptied before the manager
            // is checked. A failure after this point therefore leaves the set cleared instead of
            // unchanged.
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.AutomaticFanControlA;

            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            IT8689XXBase manager = this.m_iteManager as IT8689XXBase;

            if (manager == null)
            {
                throw new InvalidOperationException();
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            // The manager fills both the driving config and the extra vector list for the header's
            // chip-side Index.
            manager.GetFanSmartGuardianConfig(targetFanControlPlacement.Index, ref drivingConfig, ref extraConfig);

            // The converter turns the two parts back into data points on the caller's own set.
            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(drivingConfig, extraConfig, ref pCurrentSmartFanControlConfig);
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Sets a calibration pwm 4 it8689. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool SetCalibrationPwm4IT8689(FanControlPlacement targetFanControlPlacement, int pwmPercentage)
        {
            bool onSting = false;
            FanControlPlacement info = null;
            IT8689XXBase manager = null;

            SmartGuardianFanConfig config = null;

            float pwm = 0.0f;

            System.Threading.Mutex ptMutex = null;

            info = targetFanControlPlacement;

            // This repeats the caller's chip-model gate, so the method refuses other models even
            // when called directly.
            switch (info.ChipModel)
            {
                case ChipModels.IT8686E:
                case ChipModels.IT8689E:
                case ChipModels.IT8792:
                case ChipModels.IT8793:
                    onSting = true;
                    break;

                default: onSting = false;
                    break;
            }

            if (!onSting)
            {
                return onSting;
            }

            onSting = false;

            // Calibration is written through the primary manager. If it is not an IT8689XXBase,
            // the method returns false before entering the guarded section.
            manager = this.m_iteManager as IT8689XXBase;

            if (manager == null)
            {
                return onSting;
            }

            try
            {
                // The percentage becomes a PWM value against 255. RetrieveRPMFixedModeProfile
                // turns that value into a complete fan config, written through the single-config
                // overload inside the guarded section.
                pwm = SmartFanDutyCycleConverter.ToPwm(255.0f, pwmPercentage);
                this.SetupSmbusSlave0(false, true, ref ptMutex);

                this.RetrieveRPMFixedModeProfile(Convert.ToInt32(pwm), out config);

                onSting = manager.SetFanSmartGuardianConfig(info.Index, config);
            }
            catch
            {
                onSting = false;
            }
            finally
            {
                // This runs on every path once the try is entered, including when the write or the
                // profile lookup throws.
                this.SetupSmbusSlave0(true, true, ref ptMutex);
                ptMutex?.Close();
            }

            return onSting;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Sets a 4 it8795. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool Set4IT8795(FanControlPlacement targetFanControlPlacement, SmartFanDataPointSet newSmartFanControlConfig)
        {
            bool success = false;
            ITH2RamSmartFanCoordinateSystemV0100 manager = null;

            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            // A missing IT87xx H2RAM manager gives false before any conversion.
            manager = this.m_iteH2RamManager;

            if (manager == null)
            {
                return success;
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            // Translate the configuration to specific configuration for SMI.
            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig, ref drivingConfig, ref extraConfig);

            // The same conversion as the IT8689 path is used, but the write goes through the H2RAM
            // manager's Set.
            success = manager.Set(targetFanControlPlacement.Index, drivingConfig, extraConfig);
            return success;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve the specified coordinate system configuration of IT8795. 4 it8795. </summary>
        ///------------------------------------------------------------------------------------------------
        private void Get4It8795(FanControlPlacement targetFanControlPlacement, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            // As in the other readers, the caller's set is reset and emptied before the manager is
            // checked.
            pCurrentSmartFanControlConfig.Mode = FanConfigMode.AutomaticFanControlA;

            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            ITH2RamSmartFanCoordinateSystemV0100 manager = this.m_iteH2RamManager;

            if (manager == null)
            {
                throw new InvalidOperationException();
            }

            // Besides being present, the H2RAM manager must report IsSupported. Otherwise
            // NotSupportedException is thrown, and Get turns it into false.
            if (!manager.IsSupported)
            {
                throw new NotSupportedException();
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            manager.Get(targetFanControlPlacement.Index, ref drivingConfig, ref extraConfig);

            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(drivingConfig, extraConfig, ref pCurrentSmartFanControlConfig);
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Sets a 4 it5701. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool Set4IT5701(FanControlPlacement targetFanControlPlacement, SmartFanDataPointSet newSmartFanControlConfig)
        {
            bool success = false;
            ITH2RamSmartFanCoordinateSystemIT57xxV0100 manager = null;

            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            // A missing IT57xx H2RAM manager gives false, matching the IT8795E setter.
            manager = this.m_ite57xxH2RamManager;

            if (manager == null)
            {
                return success;
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            // Translate the configuration to specific configuration for SMI.
            SmartGuardianFanConfigConverter.To(newSmartFanControlConfig, ref drivingConfig, ref extraConfig);

            success = manager.Set(targetFanControlPlacement.Index, drivingConfig, extraConfig);
            return success;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Retrieve coordinate system configuration of IT5701. 4 it5701. </summary>
        ///------------------------------------------------------------------------------------------------
        private void Get4It5701(FanControlPlacement targetFanControlPlacement, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartGuardianFanConfig drivingConfig = null;
            List<FanExtraVectorConfigEx> extraConfig = null;

            if (pCurrentSmartFanControlConfig == null)
            {
                throw new ArgumentNullException();
            }

            pCurrentSmartFanControlConfig.Mode = FanConfigMode.AutomaticFanControlA;

            if (pCurrentSmartFanControlConfig.DataPoints.Count > 0)
            {
                pCurrentSmartFanControlConfig.DataPoints.Clear();
            }

            ITH2RamSmartFanCoordinateSystemIT57xxV0100 manager = this.m_ite57xxH2RamManager;

            if (manager == null)
            {
                throw new InvalidOperationException();
            }

            // The IT57xx manager must likewise report IsSupported. Otherwise NotSupportedException
            // is thrown and Get returns false.
            if (!manager.IsSupported)
            {
                throw new NotSupportedException();
            }

            drivingConfig = new SmartGuardianFanConfig();
            extraConfig = new List<FanExtraVectorConfigEx>();

            manager.Get(targetFanControlPlacement.Index, ref drivingConfig, ref extraConfig);

            SmartGuardianFanConfigConverter.ToSmartFanDataPointSetWithDistinct(drivingConfig, extraConfig, ref pCurrentSmartFanControlConfig);
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Change temperature input selection 4 graphics cards it879x h2 ram. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool ChangeTemperatureInputSelection4GraphicsCardsIT879xH2Ram(FanControlPlacement targetFanControlPlacement, TemperatureInputPlacement newTemperatureInputPlacement)
        {
            bool on = false;
            int targetTemperatureInputIndex = 0;
            // This path is used for both IT8795E and IT8611 headers. The IT87xx H2RAM manager must
            // exist and report IsSupported, or the change is refused.
            if (m_iteH2RamManager == null || !this.m_iteH2RamManager.IsSupported)
            {
                return on;
            }

            try
            {
                targetTemperatureInputIndex = newTemperatureInputPlacement.Index;
                // The external placement's Index, the EC-side sensor index, is written. The caller
                // then caches the multi-curve selection value.
                on = this.m_iteH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index, targetTemperatureInputIndex);
            }
            catch
            {
                on = false;
            }

            return on;
        }

        ///------------------------------------------------------------------------------------------------
        ///- <summary>   Change temperature input selection 4 graphics cards it57 xx h2 ram. </summary>
        ///------------------------------------------------------------------------------------------------
        private bool ChangeTemperatureInputSelection4GraphicsCardsIT57xxH2Ram(FanControlPlacement targetFanControlPlacement, TemperatureInputPlacement newTemperatureInputPlacement)
        {
            bool on = false;
            int targetTemperatureInputIndex = 0;
            // The IT57xx manager must exist and report IsSupported. An exception during the write
            // becomes false.
            if (m_ite57xxH2RamManager == null || !this.m_ite57xxH2RamManager.IsSupported)
            {
                return on;
            }

            try
            {
                targetTemperatureInputIndex = newTemperatureInputPlacement.Index;
                // As on the IT87xx path, the external placement's Index is passed as the sensor
                // selection for the header's chip-side Index.
                on = this.m_ite57xxH2RamManager.SetTemperatureInputSelection(targetFanControlPlacement.Index, targetTemperatureInputIndex);
            }
            catch
            {
                on = false;
            }

            return on;
        }
    }
}
