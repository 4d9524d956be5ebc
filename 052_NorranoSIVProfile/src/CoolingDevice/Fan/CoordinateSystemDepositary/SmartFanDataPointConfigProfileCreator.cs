/*
 * Keeps each fan's stored smart-fan configuration in step with the fan hardware and with preset
 * fan levels. The constructor reads the fan count from the hardware interface and creates three
 * helpers: a curve builder, a per-fan configuration store and a calibration data store. With a
 * null interface none of them is created, and the public methods return early or report false or
 * Unknow. Write builds a level curve for each non-GPU fan from its calibration speeds and stores
 * it, first seeding the store from the hardware curves if the store is empty. Read goes the other
 * way: it rebuilds each preset curve and compares it with what is stored to name the current
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;


namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    /// <summary>
    /// Fan indexes run from 0 to FanControlCount - 1 and address the hardware fans, the stored
    /// configurations and the calibration data alike.
    /// </summary>
    public class SmartFanDataPointConfigProfileCreator : SmartFanConfigProfileCreatorBase
    {
        // Private variable Object
        ISmartGuardianFanControlCoordinateSystem m_fanControlManager = null;
        /// <summary>
        /// Builds the preset, stair-step and fixed-RPM curves. InitObjects creates it once and
        /// never replaces it.
        /// </summary>
        SmartFanCoordinateSystemProfileModulator m_smartFanProfileCreator = null;
        /// <summary>
        /// Reads and writes the persisted per-fan configurations by fan index. It stays null when
        /// the constructor gets no hardware interface, which makes Write, IsExist and FindFanLevel
        /// return at once.
        /// </summary>
        SmartFanDataPointConfigProfileManagement m_fanConfigProfileManager = null;


        // Public function
        public SmartFanDataPointConfigProfileCreator(ISmartGuardianFanControlCoordinateSystem fanControlInterface)
            : base()
        {
            // Init data member

            this.FanControlCount = 0;


            // STEP 1: Check fan control interface is available or not.
            if (fanControlInterface == null)
            { 
                // With no hardware interface the fan count stays 0 and no helper is created, so
                // later calls find null members and return early.
                return;
            }
            m_fanControlManager = fanControlInterface;


            // The count comes from the hardware, so every per-fan loop below and the sizes of both
            // stores follow the installed fan controls.
            this.FanControlCount = m_fanControlManager.HardwareInfo.FanControlCount;


            // The helpers are built only after the count is known, because the configuration and
            // calibration stores are sized by it.
            this.InitObjects(this.FanControlCount);
        }
        /// <summary>
        /// Stores the curve for newFanLevel as both the smart-fan entry and the custom entry of
        /// each non-GPU fan, unless that fan is in fixed-RPM mode. sourceAllCoolingDeviceTypes is
        /// matched to fans by index, and a fan past the end of that list counts as non-GPU. A fan
        /// whose curve builder returns null keeps its stored entry.
        /// </summary>
        public override void Write(SmartFanLevels newFanLevel, List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes)
        {


            // One collection is reused for all fans. RetrieveFanSpeedListFromDepositary clears it
            // before each read, so one fan's calibration speeds never carry over to the next fan.
            FanSpeedDataCollection pFanSpeedDatas = null;
            int index = 0;
            int indexSilent = 0;

            
            int valueFanControlCount = 0;
            
            #region PRE-CHECK : Check pre-requestment of the program execution is ready or not.

            if (this.m_fanConfigProfileManager == null)
            { 
                return;
            }

            // A zero count would make the loop do nothing, so the method returns without touching
            // the store.
            if (this.FanControlCount == 0)
            { 
                return ;
            }
            valueFanControlCount = this.FanControlCount;
            #endregion

            #region STEP 1 : Allocate fan speed list.

            pFanSpeedDatas = new FanSpeedDataCollection();
            #endregion

            for (int i = 0; i < valueFanControlCount; i++)
            { 
                #region STEP 2 : Alter fan speed list via fan config mode then set to fanControlManager by parameter index with write.

                SmartFanDataPointConfig targetFanDataPointConfig = null;
                SmartFanDataPointSet newSmartFanDataPointSet = null;
                SmartFanDataPointSet newSmartFanDataPointSet_Silent = null;

                // GPU fans are skipped entirely, so their stored configuration is never changed
                // here. Example: with types [a non-GPU type, GPU_FAN] and two fans, only fan 0 is
                // written.
                if ((sourceAllCoolingDeviceTypes.Count > 0)
                    && (i < sourceAllCoolingDeviceTypes.Count)
                    && (sourceAllCoolingDeviceTypes[i] == CoolingDeviceTypes.GPU_FAN))
                { 
                }
                else
                {
                    this.RetrieveFanSpeedListFromDepositary(i, ref pFanSpeedDatas);
                    // A null result skips the fan. This happens when there is no curve builder or
                    // when the builder produces nothing for this data.
                    this.GenerateInternalProfile(newFanLevel, i, pFanSpeedDatas, out newSmartFanDataPointSet);
                    
                    if (newSmartFanDataPointSet != null)
                    {
                        #region REBUILD-INITIAL-PROFILE : If no exist fan profile, remove and rebuild all fan profiles.

                        // The check runs for every generated curve, not once per call. If the
                        // store has no profiles, the whole saved set is wiped and reseeded from
                        // the hardware curves before this fan's entry is read and changed.
                        if (!this.m_fanConfigProfileManager.IsExist())
                        { 
                            SmartFanDataPointConfigProfileManagement.DeleteAll();
                            this.CreateCustomProfilesFromSIO();
                        }
                        #endregion

                        #region STEP 3 : Set to fanControlManager by parameter index with new smart fan multi curve config profile data.

                        targetFanDataPointConfig = new SmartFanDataPointConfig();
                        // Read fills the fresh object in place with the stored entry for index i.
                        this.m_fanConfigProfileManager.Read(i, ref targetFanDataPointConfig);

                        // A fan set to fixed RPM keeps its mode and its settings, so the new level
                        // is never written for it.
                        if (targetFanDataPointConfig.Mode != FanConfigMode.RpmFixedMode)
                        {
                            // Any other mode, manual and custom included, is switched to smart-fan
                            // mode so that the new curve takes effect.
                            targetFanDataPointConfig.Mode = FanConfigMode.SmartFanMode;
                            // At most one entry is kept per mode: the old smart-fan entry is
                            // removed before the new one is added. A negative index means there
                            // was no such entry.
                            index = targetFanDataPointConfig.IndexOfModeSettings(FanConfigMode.SmartFanMode);
                            if (index >= 0)
                            { 
                                targetFanDataPointConfig.ModeSettings.RemoveAt(index);
                            }
                            // A clone is stored so the entry does not share an object with the
                            // curve that is copied again just below.
                            targetFanDataPointConfig.ModeSettings.Add((SmartFanDataPointSet)newSmartFanDataPointSet.Clone());


                            #region STEP 3-A : Store a copy of the new profile as customize mode.
                            // The copy is relabelled as CustomMode, which leaves the freshly built
                            // curve unchanged. As a result, the custom entry holds the same points
                            // as the smart-fan entry.
                            newSmartFanDataPointSet_Silent = (SmartFanDataPointSet)newSmartFanDataPointSet.Clone();
                            newSmartFanDataPointSet_Silent.Mode = FanConfigMode.CustomMode;
                            // The custom entry follows the same replace-then-add rule. Example:
                            // settings [smart, custom, other] become [other, smart(new),
                            // custom(new)] after both removals and additions.
                            indexSilent = targetFanDataPointConfig.IndexOfModeSettings(FanConfigMode.CustomMode);
                            if (indexSilent >= 0)
                            {
                                targetFanDataPointConfig.ModeSettings.RemoveAt(indexSilent);
                            }
                            targetFanDataPointConfig.ModeSettings.Add(newSmartFanDataPointSet_Silent);
                            #endregion

                            // Writes happen one fan at a time, so an exception partway through
                            // leaves the earlier fans already updated.
                            this.m_fanConfigProfileManager.Write(i, targetFanDataPointConfig);

                        }
                        #endregion
                    }
                }
                #endregion
            }

        }
        /// <summary>
        /// Reports the level that all checked fans share. Two passes always run, one with the
        /// calibration flag off and one with it on. The flag-off result wins, and the flag-on
        /// result is used only when the flag-off pass gives Unknow.
        /// </summary>
        public override void Read(List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList, out SmartFanLevels pFanLevel)
        {


            SmartFanLevels fanLevelCalibrate = SmartFanLevels.Unknow;
            SmartFanLevels fanLevelDefault = SmartFanLevels.Unknow;


            #region STEP 1 : Init parameter and data member.

            // The out value is set first so every path leaves it assigned. It stays Unknow when
            // neither pass finds a level.
            pFanLevel = SmartFanLevels.Unknow;

            #endregion

            #region STEP 2 : Check Fan Level from current fan chip setting.

            fanLevelCalibrate = this.FindFanLevel(false, sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList);
            fanLevelDefault = this.FindFanLevel(true, sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList);

            if (fanLevelCalibrate != SmartFanLevels.Unknow)
            {
                pFanLevel = fanLevelCalibrate;
                return;
            }
            if (fanLevelDefault != SmartFanLevels.Unknow)
            { 
                pFanLevel = fanLevelDefault;
            }
            #endregion
        }
        public override bool IsExist()
        {
            // Returns false when no store was created, which happens when the constructor got a
            // null hardware interface.
            if (this.m_fanConfigProfileManager == null)
            {
                return false;
            }
            return this.m_fanConfigProfileManager.IsExist();
        }
        /// <summary>
        /// Returns true without changing anything when profiles already exist. Otherwise it seeds
        /// them from the hardware curves.
        /// </summary>
        public override bool CreateNew()
        {
            return this.CreateCustomProfilesFromSIO();
        }


        // Protected function to implement the dispose pattern
        protected override void Dispose(bool disposing)
        {
            // Only the configuration store is released here; the curve builder and the calibration
            // store are not disposed by this override.
            if (disposing)
            {
                if (this.m_fanConfigProfileManager != null)
                {
                    this.m_fanConfigProfileManager.Dispose();
                }
            }
        }

        // Private function
        void InitObjects(int newFanControlCount)
        {
            // Each helper is created only when missing, so repeated calls keep the existing
            // instances with their original fan count.
            if (this.m_smartFanProfileCreator == null)
            {
                this.m_smartFanProfileCreator = new SmartFanCoordinateSystemProfileModulator();
            }
            if (this.m_fanConfigProfileManager == null)
            {
                this.m_fanConfigProfileManager = new SmartFanDataPointConfigProfileManagement(newFanControlCount);
            }
            if (this.m_fanCalibrateDataManager == null)
            {
                this.m_fanCalibrateDataManager = new FanCalibrateDataManagement(newFanControlCount);
            }
        }
        /// <summary>
        /// Finds the preset level whose rebuilt curve matches the stored smart-fan entry of every
        /// checked fan. GPU fans and fans whose title is in the skip list are ignored. A fan that
        /// matches no level, or two fans that match different levels, gives Unknow at once.
        /// Example: fans matching Standard and Standard give Standard, while Standard and Silent
        /// give Unknow. If no fan is checked, the result stays Unknow.
        /// </summary>
        SmartFanLevels FindFanLevel(bool bUsingCalibrateFile, List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList)
        {
            SmartFanLevels validFanLevel = SmartFanLevels.Unknow;
            int defaultMinimumDutyCycle = 0;

            if (this.m_fanConfigProfileManager == null)
            {
                return validFanLevel;
            }

            // validFanLevel also serves as the "nothing matched yet" marker. The first checked fan
            // sets the level, and each later fan must agree with it.
            for (int i = 0; i < this.FanControlCount; i++)
            {
                SmartFanDataPointConfig pSmartFanDataPointConfig = null;
                // This is the inverse of the GPU test in Write. A fan is checked when the type
                // list is empty, when the list is too short for this index, or when the entry
                // names a non-GPU type.
                if ((sourceAllCoolingDeviceTypes.Count <= 0)
                    || (i >= sourceAllCoolingDeviceTypes.Count)
                    || (sourceAllCoolingDeviceTypes[i] != CoolingDeviceTypes.GPU_FAN))
                { 
                    pSmartFanDataPointConfig = new SmartFanDataPointConfig();
                    this.m_fanConfigProfileManager.Read(i, ref pSmartFanDataPointConfig);
                    
                    // Skip-list titles are compared case-insensitively, so these fans neither set
                    // nor break the shared level.
                    if (this.CheckContain(sourceSkipCheckFanControlTitleList, pSmartFanDataPointConfig.Title))
                    {
                        continue;
                    }

                    #region CHECK FAN LEVEL : If any one of the fan control is manual mode or customize mode, the fan level is unknown.
                    if ((pSmartFanDataPointConfig.Mode == FanConfigMode.ManualMode)
                        || (pSmartFanDataPointConfig.Mode == FanConfigMode.CustomMode))
                    {
                        validFanLevel = SmartFanLevels.Unknow;
                        break;
                    }
                    #endregion

                    #region CHECK ALL PROFILE
                    
                    // The minimum duty cycle is looked up by the stored title. -1 means "no
                    // value", and CheckSameProfile then falls back to the builder's own defaults.
                    // Example: a map holding only {"SYS FAN": 30} gives 30 for that title and -1
                    // for every other title.
                    if (sourceFanControlMinDutyCycleArray.Count > 0)
                    {
                        if (sourceFanControlMinDutyCycleArray.ContainsKey(pSmartFanDataPointConfig.Title))
                        {
                            defaultMinimumDutyCycle = sourceFanControlMinDutyCycleArray[pSmartFanDataPointConfig.Title];
                        }
                        else 
                        { 
                            defaultMinimumDutyCycle =-1;
                        }
                    }
                    else 
                    { 
                        defaultMinimumDutyCycle=-1;
                    }

                    #region Check Profile - Silent
                    // Levels are tried in the order Silent, Standard, Performance, Extreme, and
                    // the first match is taken for this fan. If two levels build the same curve,
                    // the earlier one wins.
                    if (this.CheckSameProfile(SmartFanLevels.Silent, i, bUsingCalibrateFile, defaultMinimumDutyCycle, pSmartFanDataPointConfig))
                    {
                        if (validFanLevel == SmartFanLevels.Unknow)
                        {
                            validFanLevel = SmartFanLevels.Silent;
                        }
                        else
                        {
                            if (validFanLevel == SmartFanLevels.Silent)
                            {
                                // keep original value
                            }
                            else
                            { 
                                // A fan matching a level other than the one set by earlier fans
                                // means the fans disagree, so no single level applies.
                                validFanLevel = SmartFanLevels.Unknow;
                                break;
                            }
                        }
                        continue;
                    }
                    #endregion

                    #region Check Profile - Standard
                    else if (this.CheckSameProfile(SmartFanLevels.Standard, i, bUsingCalibrateFile, defaultMinimumDutyCycle, pSmartFanDataPointConfig))
                    {
                        if (validFanLevel == SmartFanLevels.Unknow)
                        {
                            validFanLevel = SmartFanLevels.Standard;
                        }
                        else
                        {
                            if (validFanLevel == SmartFanLevels.Standard)
                            {
                                // keep original value
                            }
                            else
                            {
                                validFanLevel = SmartFanLevels.Unknow;
                                break;
                            }
                        }
                        continue;
                    }
                    #endregion

                    #region Check Profile - Performance
                    else if (this.CheckSameProfile(SmartFanLevels.Performance, i, bUsingCalibrateFile, defaultMinimumDutyCycle, pSmartFanDataPointConfig))
                    {
                        if (validFanLevel == SmartFanLevels.Unknow)
                        {
                            validFanLevel = SmartFanLevels.Performance;
                        }
                        else
                        {
                            if (validFanLevel == SmartFanLevels.Performance)
                            {
                                // keep original value
                            }
                            else
                            {
                                validFanLevel = SmartFanLevels.Unknow;
                                break;
                            }
                        }
                        continue;
                    }
                    #endregion

                    #region Check Profile - Extreme
                    else if (this.CheckSameProfile(SmartFanLevels.Extreme, i, bUsingCalibrateFile, defaultMinimumDutyCycle, pSmartFanDataPointConfig))
                    {
                        if (validFanLevel == SmartFanLevels.Unknow)
                        {
                            validFanLevel = SmartFanLevels.Extreme;
                        }
                        else
                        {
                            if (validFanLevel == SmartFanLevels.Extreme)
                            {
                                // keep original value
                            }
                            else
                            {
                                validFanLevel = SmartFanLevels.Unknow;
                                break;
                            }
                        }
                        continue;
                    }
                    #endregion
                    else
                    {
                        // A stored curve that matches no preset ends the search with Unknow. Every
                        // fan lands here when the curve builder or the calibration store is
                        // missing, because CheckSameProfile then returns false.
                        validFanLevel = SmartFanLevels.Unknow;
                        break;
                    }
                    #endregion

                }
            }
            return validFanLevel;
        }
        /// <summary>
        /// Looks up a title case-insensitively with the invariant culture. An empty list, a blank
        /// target or blank list entries never match. Example: "sys fan 2" matches an entry "SYS FAN
        /// 2".
        /// </summary>
        bool CheckContain(List<string> sourceFanControlTitle, string targetFanControlTitle)
        {
            bool isExist = false;


            #region PRE-CHECK : Check current exist fan list is bigger than zero or not.

            if (sourceFanControlTitle.Count == 0)
            {
                return isExist; 
            }
            #endregion

            if (string.IsNullOrEmpty(targetFanControlTitle) || string.IsNullOrWhiteSpace(targetFanControlTitle))
            {
                return isExist;
            }

            for (int i = 0; i < sourceFanControlTitle.Count; i++)
            {
                if (!string.IsNullOrEmpty(sourceFanControlTitle[i]) && !string.IsNullOrWhiteSpace(sourceFanControlTitle[i]))
                {
                    if (String.Compare(sourceFanControlTitle[i], targetFanControlTitle, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            return isExist;
        }
        /// <summary>
        /// Rebuilds the curve a fan would have at fanLevel and compares it with the fan's stored
        /// smart-fan entry. The curve source is chosen in this order: the fan's calibration speeds,
        /// when bUsingCalibrateFile is set and calibration data exists for the index; then the
        /// given minimum duty cycle, when it is 0 or more; otherwise the builder's defaults.
        /// </summary>
        bool CheckSameProfile(SmartFanLevels fanLevel, int fanControlIndex, bool bUsingCalibrateFile, int defaultMinimumDutyCycle ,SmartFanDataPointConfig targetFanConfig)
        {
            bool isEqual = false;


            FanSpeedDataCollection fanSpeedDatas = null;
            SmartFanDataPointSet newSmartFanMultiCurveConfig = null;

            bool isCPUFan = false;


            int index = 0;


            // FIRST, CHECK PARAMETER
            #region CHECK PARAMETER
            // first condition : Check the fan mode is equal to manual or customize mode, return isEqual to false.
            if ((targetFanConfig.Mode == FanConfigMode.ManualMode) || (targetFanConfig.Mode == FanConfigMode.CustomMode))
            { 
                return isEqual;
            }

            // Without either helper no expected curve can be built, so no fan is treated as
            // matching.
            if (this.m_fanCalibrateDataManager == null)
            { 
                return isEqual;
            }

            if (this.m_smartFanProfileCreator == null)
            { 
                return isEqual;
            }
            #endregion


            // SECOND, CHECK CPU FAN or GPU FAN
            #region CHECK CPU FAN or GPU FAN
            isCPUFan = this.CheckCPUFan(fanControlIndex);
            #endregion


            // THIRD, CHECK FAN PROFILE
            #region CHECK FAN PROFILE
            if (bUsingCalibrateFile && this.m_fanCalibrateDataManager.IsExist(fanControlIndex))
            {
                fanSpeedDatas = new FanSpeedDataCollection();
                this.m_fanCalibrateDataManager.Read(fanControlIndex, ref fanSpeedDatas);
                this.m_smartFanProfileCreator.GetProfile(fanLevel, isCPUFan, fanSpeedDatas, defaultMinimumDutyCycle, out newSmartFanMultiCurveConfig);
            }
            else if (defaultMinimumDutyCycle >= 0)
            {
                this.m_smartFanProfileCreator.GetProfile(fanLevel, isCPUFan, defaultMinimumDutyCycle, out newSmartFanMultiCurveConfig);
            }
            else
            { 
                this.m_smartFanProfileCreator.GetProfile(fanLevel, isCPUFan, out newSmartFanMultiCurveConfig);
            }
            #endregion

            #region CHECK DATA
            // A config with no smart-fan entry never matches. The data point set's own Equals
            // decides whether the two curves are the same.
            index = targetFanConfig.IndexOfModeSettings(FanConfigMode.SmartFanMode);
            if (index >=0)
            { 
                isEqual = targetFanConfig.ModeSettings[index].Equals(newSmartFanMultiCurveConfig);
            }
            #endregion

            return isEqual;
        }
        /// <summary>
        /// Recreates the stored entry of every fan from its current hardware curve. Any exception
        /// is swallowed and ends the loop, so fans after the failing index are left as they were.
        /// </summary>
        void GenerateNewProfile()
        { 
            if (this.FanControlCount ==0)
            { 
                return;
            };
            try
            {
                for (int i = 0; i < this.FanControlCount; i++)
                {
                    GenerateNewProfile(i);
                }
            }
            catch { }
        }
        /// <summary>
        /// Replaces one fan's stored entry with a smart-fan-mode config. The config holds the fan's
        /// live hardware curve and, when the builder yields one, a default stair-step curve.
        /// Entries for other modes are dropped, because Create deletes the old entry first.
        /// </summary>
        void GenerateNewProfile(int fanControlIndex)
        {
            bool bSoftwareOperationMode = false;


            #region Generate new default SmartFanDataPointSet by parameter index.

            string fanControlTitle = string.Empty;
            int temperatureInputSelection = 0;
            SmartFanDataPointSet newSmartFanMultiCurveConfig_Fixed = null;
            SmartFanDataPointSet newSmartFanDataPointSet_Silent = null;
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.Auto;
            List<SmartFanDataPointSet> newSmartFanConfigs = new List<SmartFanDataPointSet>();



            #endregion

            #region CREATE PROFILE

            // Create profile via fan config profile manager with parameter.
            if (this.m_fanControlManager == null)
            { 
                return;
            }

            if (this.m_fanConfigProfileManager == null)
            { 
                return;
            }

            newSmartFanMultiCurveConfig_Fixed = new SmartFanDataPointSet(); 
            // Get fills the set in place with the curve currently programmed for this fan.
            this.m_fanControlManager.Get(fanControlIndex, ref newSmartFanMultiCurveConfig_Fixed);

            this.m_fanControlManager.GetSensorTitle(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan, fanControlIndex, out fanControlTitle);
            this.m_fanControlManager.GetTemperatureInputSelection(fanControlIndex, out temperatureInputSelection);

            newSmartFanConfigs.Add(newSmartFanMultiCurveConfig_Fixed);
            if (this.m_smartFanProfileCreator != null)
            {
                this.m_smartFanProfileCreator.GetStairStepModeProfile(out newSmartFanDataPointSet_Silent);
                if (newSmartFanDataPointSet_Silent != null)
                {
                    newSmartFanConfigs.Add(newSmartFanDataPointSet_Silent);
                }
            }
            
            this.m_fanConfigProfileManager.Create(fanControlIndex, bSoftwareOperationMode, fanControlTitle, fanSpeedControlMode, temperatureInputSelection, newSmartFanConfigs);
            #endregion
        }
        // to create profile retrieving from sio platform profile for occupation mode.
        bool CreateCustomProfilesFromSIO()
        {
            // Seeds the store only when it holds no profiles; if profiles already exist, it
            // returns true and leaves them untouched. It returns true only if the store reports
            // profiles after the writes. An empty retrieval or any exception returns false.
            bool isSuccess = false;
            List<SmartFanDataPointConfig> pCurrentSmartFanMultiCurveConfig4BIOS = null;
            ulong systemGroupNumber = 0;
            FanConfigMode newModeFromConfig = FanConfigMode.SmartFanMode;


            // STEP 1
            if (this.m_fanConfigProfileManager == null)
            {
                return isSuccess;
            }
            if (this.m_fanConfigProfileManager.IsExist())
            {
                isSuccess = true;
                return isSuccess;
            }


            // STEP 2 : Retrieve fan profile from platform directly.
            #region STEP 2 : Retrieve fan profile from platform directly.
            try
            {
                // STEP 2-1 : Alloc memory.
                pCurrentSmartFanMultiCurveConfig4BIOS = new List<SmartFanDataPointConfig>(); 
            
                // STEP 2-2 : Implicit retrieved profile and save to CurrentSmartFanMultiCurveConfig4BIOS
                this.RetrieveCustomProfilesFromSIO(ref pCurrentSmartFanMultiCurveConfig4BIOS);
                // A zero count means nothing was retrieved: there are no fans, or a required
                // helper is missing.
                if (pCurrentSmartFanMultiCurveConfig4BIOS.Count == 0)
                {
                    return isSuccess;
                }

                // STEP 2-3 : Setup the fan mode from retreived profile
                if (this.m_fanControlManager != null)
                {
                    // The group number stays 0 without a hardware interface. Together with the fan
                    // index, it selects the mode that FanConfigModeSelection assigns.
                    systemGroupNumber = this.m_fanControlManager.HardwareInfo.GroupNumber;
                }

                // List index i is used as the fan index for both the mode lookup and the write.
                // This works because null placeholders keep the positions aligned. Null entries
                // are skipped, so those fans get no stored profile.
                for (int i = 0; i < pCurrentSmartFanMultiCurveConfig4BIOS.Count; i++)
                { 
                    if (pCurrentSmartFanMultiCurveConfig4BIOS[i] == null)
                    {
                        continue;
                    }
                    FanConfigModeSelection.GetFanConfigMode(systemGroupNumber, i, out newModeFromConfig);
                    // Only a result other than smart-fan mode is applied, because the retrieved
                    // configs already carry SmartFanMode.
                    if (newModeFromConfig != FanConfigMode.SmartFanMode)
                    { 
                        pCurrentSmartFanMultiCurveConfig4BIOS[i].Mode = newModeFromConfig;
                    }
                    
                    // Write new fan config profile.
                    this.m_fanConfigProfileManager.Write(i, pCurrentSmartFanMultiCurveConfig4BIOS[i]);
                }
                // STEP 2-4 : Check exist all fan profiles or not.
                isSuccess = this.m_fanConfigProfileManager.IsExist();
            }
            catch { isSuccess = false; }
            #endregion

            return isSuccess;
        }
        /// <summary>
        /// Clears the list, then adds one profile per fan holding its hardware curve, a stair-step
        /// curve derived from it, and the shared fixed-RPM profile. Fans with no generated profile
        /// get a null entry, so list indexes stay equal to fan indexes.
        /// </summary>
        bool RetrieveCustomProfilesFromSIO(ref List<SmartFanDataPointConfig> pCurrentSmartFanMultiCurveConfig4BIOS) // for occupation mode profile.
        {
            bool isSuccess = false;

            #region Data Member
            bool bSoftwareOperationMode = false;

            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.Auto;

            SmartFanDataPointSet fixedRPMModeProfile = null;
            
            int temperatureInputSelection = 0;
            string fanControlTitle = string.Empty;

            FanConfigMode newModeFromConfig = FanConfigMode.SmartFanMode;

            int fanControlCount = 0;
            List<SmartFanDataPointSet> newSmartFanDataPointSet = null;
            #endregion

            #region CHECK PARAMETER
            // A null list cannot be filled. Any other list is cleared before the remaining checks,
            // so a failed check returns it empty.
            if (pCurrentSmartFanMultiCurveConfig4BIOS == null)
            {
                return isSuccess;
            }
            if (pCurrentSmartFanMultiCurveConfig4BIOS.Count > 0)
            {
                pCurrentSmartFanMultiCurveConfig4BIOS.Clear();
            }
            if (this.m_fanControlManager == null)
            {
                return isSuccess;
            }

            if (this.m_fanControlManager.HardwareInfo.FanControlCount == 0)
            { 
                return isSuccess;
            }
            if (this.m_smartFanProfileCreator == null)
            {
                return isSuccess;
            }
            

            fanControlCount = this.m_fanControlManager.HardwareInfo.FanControlCount;


            #endregion

            try
            {
                // STEP 1: Init default Fixed RPM profile.
                this.m_smartFanProfileCreator.GetRPMFixedModeProfile(out fixedRPMModeProfile);

                // One list is reused for every fan and cleared at the top of each pass. This works
                // because Generate stores clones rather than the list's objects. The single
                // fixed-RPM set built above goes into every fan's list and is cloned in the same
                // way.
                newSmartFanDataPointSet = new List<SmartFanDataPointSet>();

                

                for (int fanControlIndex = 0; fanControlIndex < fanControlCount; fanControlIndex++)
                {
                    SmartFanDataPointConfig newInternalProfile = null;

                    SmartFanDataPointSet newSmartFanMultiCurveConfig1 = new SmartFanDataPointSet();
                    SmartFanDataPointSet newSmartFanMultiCurveConfig2 = null;
                    
                    // Software operation mode and control mode are fixed at false and Auto for
                    // every generated profile.
                    bSoftwareOperationMode = false;
                    fanSpeedControlMode = FanSpeedControlModes.Auto;
                    temperatureInputSelection = 0;
                    fanControlTitle = string.Empty;
                    if (newSmartFanDataPointSet.Count > 0)
                    {
                        newSmartFanDataPointSet.Clear();
                    }

                    this.m_fanControlManager.GetTemperatureInputSelection(fanControlIndex, out temperatureInputSelection);
                    this.m_fanControlManager.GetSensorTitle(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan, fanControlIndex, out fanControlTitle);
                    // Get fills the set with the fan's current hardware curve, and the stair-step
                    // curve is then derived from that curve.
                    this.m_fanControlManager.Get(fanControlIndex, ref newSmartFanMultiCurveConfig1);
                    
                    newSmartFanDataPointSet.Add(newSmartFanMultiCurveConfig1);
                    this.m_smartFanProfileCreator.GetStairStepModeProfile(newSmartFanMultiCurveConfig1, out newSmartFanMultiCurveConfig2);
                    
                    newSmartFanDataPointSet.Add(newSmartFanMultiCurveConfig2);
                    
                    newSmartFanDataPointSet.Add(fixedRPMModeProfile);

                    // Generate returns null for a blank sensor title, so such a fan gets a null
                    // placeholder instead of a profile.
                    SmartFanDataPointConfigProfileManagement.Generate(fanControlIndex, bSoftwareOperationMode, fanControlTitle, fanSpeedControlMode, newModeFromConfig, temperatureInputSelection, newSmartFanDataPointSet, out newInternalProfile);

                    
                    if (newInternalProfile != null)
                    {
                        pCurrentSmartFanMultiCurveConfig4BIOS.Add(newInternalProfile);
                    }
                    else
                    {
                        pCurrentSmartFanMultiCurveConfig4BIOS.Add(null);
                    }
                }
                // Success needs at least one fan with a profile. An exception anywhere returns
                // false, possibly with a partly filled list.
                isSuccess = pCurrentSmartFanMultiCurveConfig4BIOS.Any(p => p != null);
            }
            catch { isSuccess = false; }

            return isSuccess;
        }
        /// <summary>
        /// Treats a fan as a CPU fan when its sensor title contains "CPU" in any case, for example
        /// "cpu_fan". A blank title gives false. With no hardware interface, every fan counts as a
        /// CPU fan.
        /// </summary>
        bool CheckCPUFan(int fanControlIndex)
        {
            string orignalSensorTitle = string.Empty;
            bool isCPUFan = false;
            if (this.m_fanControlManager != null)
            {
                this.m_fanControlManager.GetSensorTitle(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan, fanControlIndex, out orignalSensorTitle);
                if (!string.IsNullOrEmpty(orignalSensorTitle) && !string.IsNullOrWhiteSpace(orignalSensorTitle))
                {
                    isCPUFan = orignalSensorTitle.IndexOf("CPU", StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
            }
            else
            {
                isCPUFan = true;
            }
            return isCPUFan;
        }
        /// <summary>
        /// Builds the level curve from the given calibration speeds and the fan's CPU flag. The out
        /// value stays null when there is no curve builder, and an empty speed collection is passed
        /// through unchanged.
        /// </summary>
        void GenerateInternalProfile( SmartFanLevels newFanLevel,  int fanControlIndex, FanSpeedDataCollection fanSpeedDatas, out SmartFanDataPointSet pNewSmartFanDataPointSet)
        {
            bool isCPUFan = false;

            pNewSmartFanDataPointSet = null;

            if (this.m_smartFanProfileCreator == null)
            {
                return;
            }
            isCPUFan = this.CheckCPUFan(fanControlIndex);
            this.m_smartFanProfileCreator.GetProfile(newFanLevel, isCPUFan, fanSpeedDatas, out pNewSmartFanDataPointSet);
        }
        /// <summary>
        /// Produces the builder's default stair-step curve, which does not depend on the fan index.
        /// The result is null without a builder.
        /// </summary>
        void GenerateInternalStairStepProfile(int fanControlIndex, out SmartFanDataPointSet pNewSmartFanDataPointSet)
        {
            pNewSmartFanDataPointSet = null;
            if (this.m_smartFanProfileCreator == null)
            {
                return;
            }
            this.m_smartFanProfileCreator.GetStairStepModeProfile(out pNewSmartFanDataPointSet); 
        }
        /// <summary>
        /// Refills the caller's collection in place. A null collection stays null and nothing is
        /// read. Without a calibration store, the collection comes back empty.
        /// </summary>
        private void RetrieveFanSpeedListFromDepositary(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (pFanSpeedDatas == null)
            {
                return; 
            }
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            if (this.m_fanCalibrateDataManager != null)
            {
                this.m_fanCalibrateDataManager.Read(fanControlIndex, ref pFanSpeedDatas);
            }
        }
    }
}
