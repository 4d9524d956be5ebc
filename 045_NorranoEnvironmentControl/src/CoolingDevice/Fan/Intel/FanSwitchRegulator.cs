/*
 * Finds an ITE IT87xx environment-controller chip, works out which fan tachometer inputs the board
 * uses, switches them on, and records the fan, fan-control and temperature-input counts. The
 * constructor runs InitObjects, which asks IT87XXFinder for the chip object and turns the
 * motherboard health identifier into HealthNumber and HealthID. SetupFanTachometers then takes one
 * of two paths. If the identifier's group number is defined, per-family tables set the tachometers
 * and counts, and some boards also get smart fan control on the secondary controller. Otherwise
 * the counts come from SMI hardware-monitor data, a per-chip table picks tachometers by fan count,
 * and the counts go to FanRelatedWinRegistry. The public tachometer methods do nothing until a
 * chip is found and FanCount is non-zero, so SetupFanTachometers has to run first.
 */
using System;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.HardwareMonitor;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Fan switch controller for the Intel boards. Every hardware step goes through m_iteMgr, and
    /// every count it exposes stays zero until SetupFanTachometers succeeds.
    /// </summary>
    [Serializable]    
    public class FanSwitchRegulator : IFanSwitchControl
    {
        /// <summary>
        /// Fallback for ProductName when the constructor gets a null, empty or whitespace-only
        /// name.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        protected const Int32 VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        protected const Int32 VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        protected const Int32 VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;

        /// <summary>
        /// Chip access object filled in by m_iteFinder.Find in InitObjects. It stays null when no
        /// chip is found, and each hardware call here checks for that first.
        /// </summary>
        IT87XXBase m_iteMgr = null;
        /// <summary>
        /// Created in InitObjects before the chip search. It is kept so that smart fan control on
        /// the secondary controller can be switched through it later.
        /// </summary>
        IT87XXFinder  m_iteFinder = null;
        /// <summary>
        /// Set in InitObjects only after a chip has been found. While it is null,
        /// SetupFanTachometers returns at once and leaves all counts at zero.
        /// </summary>
        MotherboardHealthIdentifier m_mbHealthIdentifier = null;
         
        /// <summary>
        /// Uses REG_SUBKEY_DEFAULT_ROOT_FOLDER as the product name.
        /// </summary>
        public FanSwitchRegulator()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        /// <summary>
        /// Can throw, because InitObjects rethrows any failure from the chip search or the
        /// identifier lookup.
        /// </summary>
        public FanSwitchRegulator(string productName)
        {
            // IsNullOrWhiteSpace already covers null and empty, so a name such as "   " also falls
            // back to the default.
            string strRegRootFolderName = ((string.IsNullOrEmpty(productName) == true) || (string.IsNullOrWhiteSpace(productName) == true)) ? REG_SUBKEY_DEFAULT_ROOT_FOLDER : productName;
            InitObjects(strRegRootFolderName);
        }
         
        /// <summary>
        /// Set by InitObjects when the identifier is supported. Any of the per-family setup methods
        /// overwrites it once it passes its chip checks.
        /// </summary>
        public MotherboardHealthIdentification HealthID
        {
            get;
            protected set;
        }

        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Number of tachometer inputs in use. It is zero until SetupFanTachometers runs and is
        /// reset to zero if setup throws; the public tachometer methods test it.
        /// </summary>
        public int FanCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Can differ from FanCount: Skylake_TypeM gives 3 controls for 4 tachometers, and the SMI
        /// path caps IT8728 at 3.
        /// </summary>
        public int FanControlCount
        {
            get;
            protected set;
        }

        public int TemperatureInputCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Numeric form of HealthID. It is 0 when no chip was found or the identifier is not
        /// supported.
        /// </summary>
        public UInt32 HealthNumber
        {
            get;
            protected set;
        }
     
        /// <summary>
        /// Always assigns all three outputs. A caller therefore gets false both for a disabled
        /// tachometer and for a controller that is not ready.
        /// </summary>
        public void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;
          
            if (m_iteMgr == null)
            {
                return;
            }
             
            // FanCount is 0 until SetupFanTachometers has set it, so this method is a no-op before
            // setup or after a failed setup.
            if (this.FanCount == 0)
            {
                return;
            }
            m_iteMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }
                 
        /// <summary>
        /// Writes tachometers 1 to 3 through the chip object. It has the same chip and FanCount
        /// guards as the getter, so calls before setup are dropped silently.
        /// </summary>
        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            if (m_iteMgr == null)
            {
                return;
            }
            
            if (this.FanCount == 0)
            {
                return;
            }
            m_iteMgr.EnableFanTachometer(fanTac1Enable, fanTac2Enable, fanTac3Enable);
        }
     
        /// <summary>
        /// Reports tachometers 4 and 5. Both outputs are false when there is no chip or FanCount is
        /// 0.
        /// </summary>
        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            fanTac4Enable = false;
            fanTac5Enable = false;

            if (m_iteMgr == null)
            {
                return;
            }
             
            if (this.FanCount == 0)
            {
                return;
            }
            m_iteMgr.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
        }
                 
        /// <summary>
        /// Switches tachometers 4 and 5. Like the other setters, it is ignored before setup.
        /// </summary>
        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            if (m_iteMgr == null)
            {
                return;
            }
            
            if (this.FanCount == 0)
            {
                return;
            }
            m_iteMgr.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
        }
     
        /// <summary>
        /// Main setup entry. It uses the board table when the group number is defined, otherwise
        /// SMI counts plus a per-chip table. Any exception leaves all three counts at zero.
        /// </summary>
        public void SetupFanTachometers()
        {
            int fanCount = 0;
            int fanControlCount = 0;
            int temperatureInputCount = 0;
            int voltageInputCount = 0;
            MotherboardHealthIdentification eMbHealthNumber = MotherboardHealthIdentification.NoDefinition;
            // The identifier is only set once a chip has been found, so a null here also means
            // there is no chip.
            if (this.m_mbHealthIdentifier == null)
            {
                return;
            }
             
            try
            {
                // Gets the group number as the enum. NoDefinition means the board is not in the
                // tables and selects the SMI path.
                this.m_mbHealthIdentifier.GetGroupNumber(out eMbHealthNumber);
                if (eMbHealthNumber != MotherboardHealthIdentification.NoDefinition)
                {
                    // The out parameters come back in the order control, tachometer, temperature.
                    // The family methods leave them at zero when the chip type does not match the
                    // board.
                    SetupFanTachometers4GroupNumber(eMbHealthNumber, out fanControlCount, out fanCount, out temperatureInputCount);
                    // Update fan and temperature count information.
                    this.FanCount = fanCount;                    
                    this.FanControlCount = fanControlCount;
                    this.TemperatureInputCount = temperatureInputCount;
                    // Only some group numbers switch on the secondary controller; for the rest
                    // this call does nothing.
                    SetupFSPI4SecondaryEnvironmentController(eMbHealthNumber);
                }
                else
                {
                    // Counts the fan, temperature and voltage rows in the current SMI data. All
                    // three are 0 when SMI is not supported.
                    RetrieveFanAndTemperatureCountViaSmiCommand(ref fanCount, ref temperatureInputCount, ref voltageInputCount);
                    // Update fan and temperature count information.
                    this.FanCount = fanCount;
                    this.TemperatureInputCount = temperatureInputCount;
                    // FanCount has to be assigned before the per-chip helpers run, because they
                    // test the property, not their argument, and return early when it is 0.
                    this.FanControlCount = fanCount;
                    fanControlCount = fanCount;
                    // If this returns, the registry counts are not written, but the properties
                    // keep the SMI values already set.
                    if (this.m_iteMgr == null)
                    {
                        return;
                    }

                    // Only the IT8620 variants and IT8728 get tachometer changes. Other chips keep
                    // their current settings but still have their counts written.
                    switch (this.m_iteMgr.ChipModel)
                    {
                        case ChipModels.IT8620F_128KB:
                        case ChipModels.IT8620F_256KB:
                            SetupFanTachometers4Smi4IT8620(fanCount);
                            break;
                        case ChipModels.IT8728F:
                            SetupFanTachometers4Smi4IT8728(fanCount);
                            // IT8728 exposes at most three controls. For example, an SMI count of
                            // 5 gives FanControlCount 3, and a count of 2 stays 2.
                            fanControlCount = (fanCount > 3) ? 3 : fanCount;
                            break;
                        default:
                            break;
                    }
                    this.FanControlCount = fanControlCount;
                    // The voltage count is passed on here only; it is not kept in any property.
                    UpdateFanAndTemperatureInputCount4Smi(fanControlCount, fanCount, temperatureInputCount, voltageInputCount);
                }
            }
            catch
            {
                // A failure on either path resets the counts, but HealthID and HealthNumber keep
                // whatever value they had reached.
                this.FanCount = 0;
                this.FanControlCount = 0;
                this.TemperatureInputCount = 0;
                return;
            }
        }

        public void EnableFSPI4SecondaryEnvironmentController()
        {
        }

        /// <summary>
        /// Forwards straight to the finder, which is the same object
        /// SetupFSPI4SecondaryEnvironmentController uses for the board-table path.
        /// </summary>
        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            if (this.m_iteFinder == null)
            {
                return;
            }
            this.m_iteFinder.EnableSmartFanControl4Secondary(bEnable);
        }


        // PRIVATE METHODS 
        private void InitObjects(string productName)
        {
            // Resets the counts and identity first, so an early return for a missing chip leaves a
            // consistent "nothing found" state with HealthNumber 0.
            UInt32 uiHealthIdentifer = 0;
            UInt32 uiHealthNumber = 0;

            this.FanCount = 0;
            this.TemperatureInputCount = 0;
            this.HealthNumber = 0;
            this.HealthID = MotherboardHealthIdentification.NoDefinition;
            this.ProductName = productName;
            try
            { 
                // When called from the constructor the finder is always null, so a new one is
                // created for each instance.
                if (m_iteFinder == null)
                {
                    m_iteFinder = new IT87XXFinder();
                }
                m_iteFinder.Find(true, out m_iteMgr);
                // With no chip, m_mbHealthIdentifier stays null. This makes SetupFanTachometers
                // return without touching anything.
                if (m_iteMgr == null)
                {
                    return;
                }
     
                m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
                // This overload gives the raw identifier as a UInt32. ToHealthNumber then derives
                // the number that IsSupport and the enum cast work with.
                m_mbHealthIdentifier.GetGroupNumber(out uiHealthIdentifer, true);
                uiHealthNumber = MotherboardHealthIdentifierMask.ToHealthNumber(uiHealthIdentifer);
                // Unsupported numbers are not cast. HealthID stays NoDefinition rather than
                // holding an undefined enum value.
                if (m_mbHealthIdentifier.IsSupport(uiHealthNumber))
                {
                    this.HealthNumber = uiHealthNumber;
                    this.HealthID = (MotherboardHealthIdentification)uiHealthNumber;                    
                }
                else
                {
                    this.HealthNumber = 0;
                    this.HealthID = MotherboardHealthIdentification.NoDefinition;
                }
            }
            catch
            {
                // Passes the failure on to the constructor. Properties assigned before the failure
                // keep their values on the object that was being built.
                throw;
            }
        }

        /// <summary>
        /// Used only on the SMI path. It writes all four counts through FanRelatedWinRegistry, in
        /// the order fans, controls, temperatures, voltages.
        /// </summary>
        private void UpdateFanAndTemperatureInputCount4Smi(int fanControlCount, int fanCount, int temperatureInputCount, int voltageInputCount)
        {
            FanRelatedWinRegistry regMgr = new FanRelatedWinRegistry();
            regMgr.WriteFanCount(fanCount);
            regMgr.WriteFanControlCount(fanControlCount);
            regMgr.WriteTemperatureInputCount(temperatureInputCount);
            regMgr.WriteVoltageInputCount(voltageInputCount);
        }

        /// <summary>
        /// Maps the SMI fan count to IT8728 tachometer bits. For example, 4 enables tachometers 1
        /// to 4, and 3 or 6 enable only 1 to 3. A count of 5 or any count not listed changes
        /// nothing.
        /// </summary>
        private void SetupFanTachometers4Smi4IT8728(int fanCount)
        {
            if (FanCount == 0)
            {
                return;
            }

            if (m_iteMgr == null)
            {
                return;
            }

            // The caller already switches on the chip model, so this check repeats that choice.
            if (!CheckIteChipSupported(m_iteMgr.ChipModel))
            {
                return;
            }
            
            // Counts 4 and 7 give the same pattern, and so do 3 and 6. Tachometer 5 is never
            // enabled on this chip.
            switch (fanCount)
            {
                case 3:
                case 6:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 4:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, false);
                        break;
                    }
                case 2:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, false);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 1:
                    {
                        m_iteMgr.EnableFanTachometer(true, false, false);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 7:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, false);
                        break;
                    }
                case 5:
                default:
                    {
                        break;
                    }
            }
            return;
        }

        /// <summary>
        /// Same table as for IT8728, except that 5, 8 and any count not listed enable all five
        /// tachometers. For example, an SMI count of 9 enables tachometers 1 to 5.
        /// </summary>
        private void SetupFanTachometers4Smi4IT8620(int fanCount)
        {
            if (FanCount == 0)
            {
                return;
            }

            if (m_iteMgr == null)
            {
                return;
            }

            if (!CheckIteChipSupported(m_iteMgr.ChipModel))
            {
                return;
            }

            // The case order differs from the IT8728 version but the shared cases give the same
            // bits. The default branch is the only real difference.
            switch (fanCount)
            {
                case 3:
                case 6:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 4:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, false);
                        break;
                    }
                case 2:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, false);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 7:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, false);
                        break;
                    }
                case 1:
                    {
                        m_iteMgr.EnableFanTachometer(true, false, false);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 5:
                case 8:
                default:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, true);
                        break;
                    }
            }
            return;
        }

        /// <summary>
        /// Returns true only for the two IT8620F variants and IT8728F. Every other model returns
        /// false from the default branch.
        /// </summary>
        private bool CheckIteChipSupported(Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels chipIdentifier)
        {
            bool bRetVal = false; 
            switch (chipIdentifier)
            {
                case ChipModels.IT8620F_128KB:   
                case ChipModels.IT8620F_256KB:
                case ChipModels.IT8728F:
                    bRetVal = true;
                    break;
                default:
                    bRetVal = false;
                    return bRetVal;
            }
            return bRetVal;
        }

        /// <summary>
        /// Overload that reads the group number itself and gets the shared identifier instance if
        /// the field is null. Any exception is swallowed, which leaves all three outputs at zero.
        /// </summary>
        private void SetupFanTachometers4GroupNumber(out int pFanConterolCount, out int pFanTachometerCount, out int pTemperatureInputCount)
        {
            MotherboardHealthIdentification eMotherboardHealthID = MotherboardHealthIdentification.NoDefinition;
            pFanConterolCount = 0;
            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            try
            {
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
                }
                this.m_mbHealthIdentifier.GetGroupNumber(out eMotherboardHealthID);
                SetupFanTachometers4GroupNumber(eMotherboardHealthID, out pFanConterolCount, out pFanTachometerCount, out pTemperatureInputCount);
            }
            catch
            { 
            } 
        }

        /// <summary>
        /// Sends each group number to its family table. Skylake_TypeM goes to the Haswell Refresh
        /// table because only that table has an IT8728 branch. Any number not listed gives zero
        /// counts and leaves HealthID unchanged.
        /// </summary>
        private void SetupFanTachometers4GroupNumber(MotherboardHealthIdentification healthNumber, out int pFanControlCount, out int pFanTachometerCount, out int pTemperatureInputCount)
        {
            switch (healthNumber)
            {
                case MotherboardHealthIdentification.HaswellRefresh_TypeA:  
                    case MotherboardHealthIdentification.HaswellRefresh_TypeB:
                    case MotherboardHealthIdentification.HaswellRefresh_TypeC:
                        case MotherboardHealthIdentification.HaswellRefresh_TypeD:
                            case MotherboardHealthIdentification.HaswellRefresh_TypeE: 
                                    case MotherboardHealthIdentification.HaswellRefresh_TypeG: 
                                        case MotherboardHealthIdentification.HaswellRefresh_TypeH: 
                                            case MotherboardHealthIdentification.HaswellRefresh_TypeI:
                                                case MotherboardHealthIdentification.HaswellRefresh_TypeJ: 
                    case MotherboardHealthIdentification.Skylake_TypeM:
                    {
                        SetupFanTachometers4HaswellRefreshGroupNumber(healthNumber, out pFanControlCount, out pFanTachometerCount, out pTemperatureInputCount);
                        break;
                    }
                case MotherboardHealthIdentification.HaswellE_TypeA:
                case MotherboardHealthIdentification.HaswellE_TypeB:
                case MotherboardHealthIdentification.HaswellE_TypeC:
                    {
                        SetupFanTachometers4HaswellEGroupNumber(healthNumber, out pFanControlCount, out pFanTachometerCount, out pTemperatureInputCount);
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeA:
                case MotherboardHealthIdentification.Skylake_TypeB:
                case MotherboardHealthIdentification.Skylake_TypeC:
                case MotherboardHealthIdentification.Skylake_TypeD:
                case MotherboardHealthIdentification.Skylake_TypeE:
                case MotherboardHealthIdentification.Skylake_TypeG:
                case MotherboardHealthIdentification.Skylake_TypeH:
                case MotherboardHealthIdentification.Skylake_TypeI:
                case MotherboardHealthIdentification.Skylake_TypeK:
                case MotherboardHealthIdentification.Skylake_TypeL:
                case MotherboardHealthIdentification.Skylake_TypeN:
                case MotherboardHealthIdentification.Skylake_TypeQ:
                case MotherboardHealthIdentification.Skylake_TypeY:
                case MotherboardHealthIdentification.Skylake_TypeZZ:
                    {
                        SetupFanTachometers4SkylakeGroupNumber(healthNumber, out pFanControlCount, out pFanTachometerCount, out pTemperatureInputCount);
                        break;
                    }
                default:
                    {
                        pFanControlCount = 0;
                        pFanTachometerCount = 0;
                        pTemperatureInputCount = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the Haswell Refresh boards on IT8620 and Skylake_TypeM on IT8728. A board paired
        /// with the other chip type ends with zero counts.
        /// </summary>
        private void SetupFanTachometers4HaswellRefreshGroupNumber(MotherboardHealthIdentification healthNumber, out int pFanControlCount, out int pFanTachometerCount, out int pTemperatureInputCount)
        {
            // IT8728
            IT8728 iteMgr = null;
            // IT8620
            IT8620 it8620Mgr = null;

            pFanControlCount = 0;
            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            if (m_iteMgr == null)
            {
                return;
            }

            // Both operands test the same value, so only Unknown stops here. HealthID is still
            // updated below even when the chip does not fit the board.
            if ((m_iteMgr.ChipModel == ChipModels.Unknown) || (m_iteMgr.ChipModel == ChipModels.Unknown))
            {
                return;
            }
            this.HealthID = healthNumber;
            this.HealthNumber = (UInt32)healthNumber;
            // The `as` casts give null when the object is not of that class. The matching case
            // below then skips its hardware writes and the counts stay zero.
            switch (m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620F_128KB:
                case ChipModels.IT8620F_256KB:
                    {
                        it8620Mgr = (m_iteMgr as IT8620);
                        break;
                    }
                default:
                    {
                        iteMgr = (m_iteMgr as IT8728);
                        break;
                    }
            }

            switch (healthNumber)
            {
                case MotherboardHealthIdentification.HaswellRefresh_TypeA: 
                    case MotherboardHealthIdentification.HaswellRefresh_TypeB: 
                    case MotherboardHealthIdentification.HaswellRefresh_TypeC:
                    if (it8620Mgr != null)
                    {
                        it8620Mgr.EnableFanTachometer(true, true, true);
                        it8620Mgr.EnableFanTachometer4And5(true, true);
                        pFanControlCount = 5;
                        pFanTachometerCount = 5;
                        // TypeC has 2 temperature inputs, and TypeA and TypeB have 3. All three
                        // enable all five tachometers.
                        pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.HaswellRefresh_TypeC) ? 2 : 3;
                    }
                    break;
                case MotherboardHealthIdentification.HaswellRefresh_TypeJ:
                    if (it8620Mgr != null)
                    {
                        // Tachometer 1 is off and 2 to 5 are on, which gives 4 fans and 4
                        // controls.
                        it8620Mgr.EnableFanTachometer(false, true, true);
                        it8620Mgr.EnableFanTachometer4And5(true, true);
                        pFanControlCount = 4;
                        pFanTachometerCount = 4;
                        pTemperatureInputCount = 2;
                    }
                    
                    break;
                case MotherboardHealthIdentification.HaswellRefresh_TypeD:
                case MotherboardHealthIdentification.HaswellRefresh_TypeG:
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(true, false);
                            pFanControlCount = 4;
                            pFanTachometerCount = 4;
                            // TypeG gives 2 temperature inputs and TypeD gives 3. Both use
                            // tachometers 1 to 4.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.HaswellRefresh_TypeG) ? 2 : 3; ;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.HaswellRefresh_TypeE:
                case MotherboardHealthIdentification.HaswellRefresh_TypeH:
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 3;
                            // TypeH gives 2 temperature inputs and TypeE gives 3. Both use
                            // tachometers 1 to 3.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.HaswellRefresh_TypeH) ? 2 : 3; ;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.HaswellRefresh_TypeI:
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, false);
                            it8620Mgr.EnableFanTachometer4And5(false, false);

                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                // The only case here that uses the IT8728 object. Tachometers 1 to 4 are on but
                // only 3 are counted as controls, the same cap as the SMI path.
                case MotherboardHealthIdentification.Skylake_TypeM:
                    {
                        if (iteMgr != null)
                        {  
                            iteMgr.EnableFanTachometer(true, true, true);
                            iteMgr.EnableFanTachometer4And5(true, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                default:
                    {
                        pFanControlCount = 0;
                        pFanTachometerCount = 0;
                        pTemperatureInputCount = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// All three Haswell E types share one layout: tachometers 1 and 2 on, two controls, two
        /// temperature inputs. Any chip other than IT8620 gives zero counts, but HealthID is still
        /// updated.
        /// </summary>
        private void SetupFanTachometers4HaswellEGroupNumber(MotherboardHealthIdentification healthNumber, out int pFanControlCount, out int pFanTachometerCount, out int pTemperatureInputCount)
        {
            // IT8620
            IT8620 iteMgr = null;

            pFanControlCount = 0;
            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            if (m_iteMgr == null)
            {
                return;
            }

            // Only an Unknown chip stops here. An IT8728 gets past this point and fails later
            // through the null IT8620 cast.
            if ((m_iteMgr.ChipModel == ChipModels.Unknown) || (m_iteMgr.ChipModel == ChipModels.Unknown))
            {
                return;
            }
            this.HealthID = healthNumber;
            this.HealthNumber = (UInt32)healthNumber;
            switch (m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620F_128KB:
                case ChipModels.IT8620F_256KB:
                    {
                        iteMgr = (m_iteMgr as IT8620);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            switch (healthNumber)
            {
                case MotherboardHealthIdentification.HaswellE_TypeA:
                case MotherboardHealthIdentification.HaswellE_TypeB:
                case MotherboardHealthIdentification.HaswellE_TypeC:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, false);
                            iteMgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                default:
                    {
                        pFanControlCount = 0;
                        pFanTachometerCount = 0;
                        pTemperatureInputCount = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// Skylake table, IT8620 only. Each case enables a fixed set of tachometers and reports
        /// matching fan and control counts, plus a temperature count of 2 or 3.
        /// </summary>
        private void SetupFanTachometers4SkylakeGroupNumber(MotherboardHealthIdentification healthNumber, out int pFanControlCount, out int pFanTachometerCount, out int pTemperatureInputCount)
        {
            // IT8620
            IT8620 iteMgr = null;

            pFanControlCount = 0;
            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            if (m_iteMgr == null)
            {
                return;
            }

            if ((m_iteMgr.ChipModel == ChipModels.Unknown) || (m_iteMgr.ChipModel == ChipModels.Unknown))
            {
                return;
            }
            this.HealthID = healthNumber;
            this.HealthNumber = (UInt32)healthNumber;
            switch (m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620F_128KB:
                case ChipModels.IT8620F_256KB:
                    {
                        iteMgr = (m_iteMgr as IT8620);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            switch (healthNumber)
            {
                case MotherboardHealthIdentification.Skylake_TypeA:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, false);
                            iteMgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeK:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, false);
                            iteMgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            // Same tachometers as TypeA but with 3 temperature inputs instead of
                            // 2.
                            pTemperatureInputCount = 3; 
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeB:
                case MotherboardHealthIdentification.Skylake_TypeC:
                case MotherboardHealthIdentification.Skylake_TypeH:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, true);
                            iteMgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 3;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeD:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, true);
                            // Tachometer 5 is on and tachometer 4 is off. FanCount is still 4
                            // because tachometers 1 to 3 are also on.
                            iteMgr.EnableFanTachometer4And5(false, true);
                            pFanControlCount = 4;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeE:
                case MotherboardHealthIdentification.Skylake_TypeI:
                case MotherboardHealthIdentification.Skylake_TypeY:
                case MotherboardHealthIdentification.Skylake_TypeZZ:
                case MotherboardHealthIdentification.Skylake_TypeQ:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, true);
                            iteMgr.EnableFanTachometer4And5(true, true);
                            pFanControlCount = 5;
                            pFanTachometerCount = 5;
                            // TypeE reports 2 temperature inputs. TypeI, TypeY, TypeZZ and TypeQ
                            // report 3, and all five enable every tachometer.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.Skylake_TypeE) ? 2 : 3;
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeG:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, true);
                            iteMgr.EnableFanTachometer4And5(true, false);
                            pFanControlCount = 4;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2; 
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeL:
                    {
                        if (iteMgr != null)
                        {
                            // Tachometer 1 is off and 2 to 5 are on, the same layout as
                            // HaswellRefresh_TypeJ.
                            iteMgr.EnableFanTachometer(false, true, true);
                            iteMgr.EnableFanTachometer4And5(true, true);
                            pFanControlCount = 4;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2; 
                        }
                        break;
                    }
                case MotherboardHealthIdentification.Skylake_TypeN:
                    {
                        if (iteMgr != null)
                        {
                            iteMgr.EnableFanTachometer(true, true, true);
                            iteMgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 3;
                            pTemperatureInputCount = 2;
                        }
                        break;
                    }
                default:
                    {
                        pFanControlCount = 0;
                        pFanTachometerCount = 0;
                        pTemperatureInputCount = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// Switches on smart fan control for the secondary controller for the listed boards only.
        /// For every other board the secondary controller is left unchanged, not disabled.
        /// </summary>
        private void SetupFSPI4SecondaryEnvironmentController(MotherboardHealthIdentification healthNumber)
        {
            if (this.m_iteFinder == null)
            {
                return;
            }

            switch(healthNumber)
            {
                case MotherboardHealthIdentification.HaswellRefresh_TypeD:  
                    case MotherboardHealthIdentification.HaswellRefresh_TypeE:  
                        case MotherboardHealthIdentification.HaswellE_TypeA:  
                            case MotherboardHealthIdentification.HaswellE_TypeB:  
                                case MotherboardHealthIdentification.HaswellE_TypeC:  
                                    case MotherboardHealthIdentification.Skylake_TypeG:  
                                        case MotherboardHealthIdentification.Skylake_TypeH:  
                                            case MotherboardHealthIdentification.Skylake_TypeK: 
                    {
                        this.m_iteFinder.EnableSmartFanControl4Secondary(true);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Counts the rows of one SMI snapshot by sensor type. Rows of any other type are ignored.
        /// For example, 3 fan rows, 2 temperature rows and 4 voltage rows give 3, 2 and 4.
        /// </summary>
        private void RetrieveFanAndTemperatureCountViaSmiCommand(ref int pFanCount, ref int pTemperatureInputCount, ref int pVoltageInputCount)
        {
            pFanCount = 0;
            pTemperatureInputCount = 0;
            pVoltageInputCount = 0;

            HardwareMonitoredDataCollection currentSmiData = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi smiMgr = new HardwareMonitorSmi();
            
            // The counts were already set to zero above, so an unsupported SMI interface reports
            // no fans, temperatures or voltages.
            if (smiMgr.Supported == false)
            {
                return;
            }

            smiMgr.GetCurrentMonitoredData(ref currentSmiData, false);
            foreach (HardwareMonitoredData row in currentSmiData)
            {
                if (row.Type == SensorTypes.Fan)
                {
                    pFanCount += 1;
                }

                if (row.Type == SensorTypes.Temperature)
                {
                    pTemperatureInputCount += 1;
                }

                if (row.Type == SensorTypes.Voltage)
                {
                    pVoltageInputCount += 1;
                }
            }
        }

        /// <summary>
        /// Single-type variant. It asks SMI for fan rows only and takes the collection size; the
        /// result is 0 when SMI is unsupported.
        /// </summary>
        private void RetrieveFanCountViaSmiCommand(ref int pFanCount)
        {
            pFanCount = 0;
            HardwareMonitoredDataCollection fanSmiData = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi hmSmi = new HardwareMonitorSmi();
            if (hmSmi.Supported == true)
            {
                hmSmi.GetCurrentMonitoredData(SensorTypes.Fan, ref fanSmiData);
                pFanCount = fanSmiData.Count;
            }
        }

        /// <summary>
        /// Same as the fan variant but for temperature rows. It reads its own fresh snapshot,
        /// separate from the other SMI methods.
        /// </summary>
        private void RetrieveTemperatureInputCountViaSmiCommand(ref int pTemperatureInputCount)
        { 
            pTemperatureInputCount = 0;
            HardwareMonitoredDataCollection temperatureSmiData = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi hmSmi = new HardwareMonitorSmi();
            if (hmSmi.Supported == true)
            {
                hmSmi.GetCurrentMonitoredData(SensorTypes.Temperature, ref temperatureSmiData);
                pTemperatureInputCount = temperatureSmiData.Count;
            }
        }
    }

}
