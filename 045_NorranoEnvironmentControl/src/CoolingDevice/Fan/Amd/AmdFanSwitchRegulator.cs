/*
 * Detects the ITE environment controller on an AMD board, decides how many fan tachometers, fan
 * controls and temperature inputs to expose, and turns on the matching tachometer inputs on the
 * chip. The constructor runs InitObjects, which locates the chip and reads and checks the board's
 * health group number. SetupFanTachometers must be called next, because every tachometer get and
 * enable method does nothing while FanCount is zero. A nonzero group number selects a fixed
 * per-board table of counts. Otherwise the counts come from sensors listed by the SMI hardware
 * monitor, tachometers are enabled per chip model, and the counts are written to the registry.
 */
using Microsoft.Win32;
using System;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    /// <summary>
    /// State lives in the three fields and the count properties. The chip manager and the health
    /// identifier stay null when no ITE chip is found, which turns every public method into a
    /// no-op.
    /// </summary>
    [Serializable]
    public class AmdFanSwitchRegulator : IFanSwitchControl
    {
        #region Constant Variables

        protected const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        protected const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        protected const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;
        /// <summary>
        /// Fallback product name used when the caller gives none or only whitespace.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = @"ThermalConsole";

        #endregion

        /// <summary>
        /// Created lazily in InitObjects and used once there to locate the chip.
        /// </summary>
        private IT87XXFinder m_iteFinder;
        /// <summary>
        /// Set by the finder's out parameter. It stays null when no chip is found, and each method
        /// checks it before touching hardware.
        /// </summary>
        private Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.IT87XXBase m_iteMgr;
        /// <summary>
        /// Shared singleton, assigned only after a chip was found. SetupFanTachometers therefore
        /// returns at once if the chip search failed.
        /// </summary>
        private AmdMotherboardHealthIdentifier m_mbHealthIdentifier;

        public AmdFanSwitchRegulator() : this(
            REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        /// <summary>
        /// A null, empty or whitespace-only name, for example "   ", falls back to the default
        /// folder name. Exceptions from the chip search or the group-number read are rethrown by
        /// InitObjects and escape this constructor.
        /// </summary>
        public AmdFanSwitchRegulator(string productName)
        {
            string target_root_folder_name = productName;
            if (string.IsNullOrEmpty(productName) || string.IsNullOrWhiteSpace(productName))
            {
                target_root_folder_name = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }

            this.InitObjects(target_root_folder_name);
        }

        #region Property

        /// <summary>
        /// Set in InitObjects only when the identifier accepts the number, otherwise 0. The
        /// group-number setup may overwrite it with the value it handles.
        /// </summary>
        public AmdMotherboardHealthIdentification HealthID { get; protected set; }
        public String ProductName { get; protected set; }
        /// <summary>
        /// Zero until SetupFanTachometers succeeds, and reset to zero if it throws.
        /// </summary>
        public Int32 FanCount { get; protected set; }
        public Int32 FanControlCount { get; protected set; }
        public Int32 TemperatureInputCount { get; protected set; }
        public UInt32 HealthNumber { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// All three outputs default to false, so a board with no chip or no fans reports every
        /// tachometer as disabled rather than leaving the values unassigned.
        /// </summary>
        public void GetFanTachometerEnableStatus(out Boolean fanTac1Enable, out Boolean fanTac2Enable, out Boolean fanTac3Enable)
        {
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;
            if (this.m_iteMgr == null)
            {
                return;
            }

            if (this.FanCount == 0)
            {
                return;
            }

            m_iteMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }
        /// <summary>
        /// Silently ignored until SetupFanTachometers has set a nonzero FanCount, so calling it
        /// first has no effect on the chip.
        /// </summary>
        public void EnableFanTachometerEnableStatus(Boolean fanTac1Enable, Boolean fanTac2Enable, Boolean fanTac3Enable)
        {
            if (this.m_iteMgr == null)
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
        /// Same guards as the first-three query: false for both when there is no chip or FanCount
        /// is still zero.
        /// </summary>
        public void GetFanTachometer4And5EnableStatus(out Boolean fanTac4Enable, out Boolean fanTac5Enable)
        {
            fanTac4Enable = false;
            fanTac5Enable = false;
            if (this.m_iteMgr == null)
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
        /// Passes the flags straight to the chip manager once a chip exists and FanCount is
        /// nonzero.
        /// </summary>
        public void EnableFanTachometer4And5(Boolean fanTac4Enable, Boolean fanTac5Enable)
        {
            if (this.m_iteMgr == null)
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
        /// Chooses between two sources of counts. A nonzero group number uses the per-board table.
        /// A zero number falls back to counting the sensors that the SMI monitor reports and
        /// configuring tachometers from that fan count.
        /// </summary>
        public void SetupFanTachometers()
        {
            if (this.m_mbHealthIdentifier == null)
            {
                return;
            }

            Int32 fan_count = 0, fan_control_count = 0, tmp_input_count = 0, volt_input_count = 0;
            // Zero is the value that routes to the SMI path below.
            AmdMotherboardHealthIdentification health_number = 0;
            try
            {
                m_mbHealthIdentifier.GetGroupNumber(out health_number);
                if (health_number != 0)
                {
                    // The out order here is control count, then tachometer count, then temperature
                    // count, matching the overload's signature.
                    this.SetupFanTachometers4GroupNumber(health_number, out fan_control_count, out fan_count,
                                                    out tmp_input_count);
                    this.FanCount = fan_count;
                    this.FanControlCount = fan_control_count;
                    this.TemperatureInputCount = tmp_input_count;
                }
                else
                {
                    // The SMI path first treats every detected fan as controllable. The
                    // chip-specific step below may lower that number.
                    this.RetrieveFanAndTemperatureCountViaSmiCommand(out fan_count, out tmp_input_count,
                                                                     out volt_input_count);
                    this.FanCount = fan_count;
                    this.TemperatureInputCount = tmp_input_count;
                    // Example: SMI reports 4 fans on an IT8620E, so FanControlCount is 4 and stays
                    // 4 because only the IT8728F case caps it.
                    fan_control_count = fan_count;
                    this.FanControlCount = fan_control_count;
                    // Checked after the SMI counts are stored, so a missing chip still leaves
                    // FanCount and TemperatureInputCount filled while nothing is written to the
                    // registry.
                    if (m_iteMgr == null)
                    {
                        return;
                    }
                    switch (this.m_iteMgr.ChipModel)
                    {
                        case ChipModels.IT8620E:
                        case ChipModels.IT8620E_FN:
                            {
                                // FanCount has already been set above. The helper's own FanCount
                                // check relies on that order.
                                this.SetupFanTachometers4Smi4IT8620(fan_count);
                                break;
                            }
                        case ChipModels.IT8728F:
                            {
                                this.SetupFanTachometers4Smi4IT8728(fan_count);
                                // The IT8728F exposes at most three controls. Example: 5 SMI fans
                                // give FanCount 5 and FanControlCount 3.
                                fan_control_count = fan_count > 3 ? 3 : fan_count;
                                break;
                            }
                    }

                    // Written again because the switch may have capped the value. Other chip
                    // models keep the count equal to FanCount.
                    this.FanControlCount = fan_control_count;
                    // Only the SMI path records counts in the registry. The group-number path does
                    // not call this.
                    this.UpdateFanAndTemperatureInputCount4Smi(fan_control_count, fan_count, tmp_input_count, volt_input_count);
                }
            }
            catch
            {
                // Any exception from detection or chip access leaves the class reporting no fans,
                // which disables the tachometer get and enable methods.
                this.FanCount = 0;
                this.FanControlCount = 0;
                this.TemperatureInputCount = 0;
            }
        }
        /// <summary>
        /// Interface member with no effect in this class.
        /// </summary>
        public void EnableFSPI4SecondaryEnvironmentController()
        {
            return;
        }
        /// <summary>
        /// Interface member that ignores its argument and has no effect in this class.
        /// </summary>
        public void EnableSmartFanControl4Secondary(Boolean bEnable)
        {
            return;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Resets all counts before probing so that an early return, for example when no chip is
        /// found, leaves a consistent all-zero state.
        /// </summary>
        private void InitObjects(string productName)
        {
            UInt32 hn = 0;
            UInt32 tmp_hn = 0;

            this.FanCount = 0;
            this.FanControlCount = 0;
            this.TemperatureInputCount = 0;
            this.HealthNumber = 0;
            this.HealthID = 0;
            this.ProductName = productName;

            try
            {
                if (this.m_iteFinder == null)
                {
                    this.m_iteFinder = new IT87XXFinder();
                }
                // On return m_iteMgr holds the detected chip manager or null.
                this.m_iteFinder.Find(true, out this.m_iteMgr);
                if (this.m_iteMgr == null)
                {
                    return;
                }
                this.m_mbHealthIdentifier = AmdMotherboardHealthIdentifier.Instance;
                this.m_mbHealthIdentifier.GetGroupNumber(true, out hn);
                // The raw group number is converted before the support check. Both HealthNumber
                // and HealthID use the converted value.
                tmp_hn = MotherboardHealthIdentifierMask.ToHealthNumber(hn);

                // An unsupported number is stored as 0, so the value kept here is either supported
                // or zero.
                if (!m_mbHealthIdentifier.IsSupport(tmp_hn))
                {
                    this.HealthNumber = 0;
                    this.HealthID = 0;
                }
                else
                {
                    this.HealthNumber = tmp_hn;
                    this.HealthID = (AmdMotherboardHealthIdentification)tmp_hn;
                }
            }
            catch
            {
                // Rethrows with the original stack trace, so constructor failures reach the
                // caller.
                throw;
            }
        }
        /// <summary>
        /// Persists the SMI-derived counts through FanRelatedWinRegistry in a fixed order: fans,
        /// controls, temperatures, voltages.
        /// </summary>
        private void UpdateFanAndTemperatureInputCount4Smi(Int32 fanControlCount, Int32 fanCount, Int32 temperatureInputCount, Int32 voltageInputCount)
        {
            FanRelatedWinRegistry fan_registry = new FanRelatedWinRegistry();
            fan_registry.WriteFanCount(fanCount);
            fan_registry.WriteFanControlCount(fanControlCount);
            fan_registry.WriteTemperatureInputCount(temperatureInputCount);
            fan_registry.WriteVoltageInputCount(voltageInputCount);
        }
        /// <summary>
        /// Maps an SMI fan count to the IT8728F tachometer enables: inputs 1 to 3 are filled in
        /// order, then 4 and 5. A count outside 1 to 5 leaves the chip unchanged.
        /// </summary>
        private void SetupFanTachometers4Smi4IT8728(Int32 fanCount)
        {
            if (this.FanCount == 0)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            // Guards against a chip model that does not support these tachometer calls. Only
            // IT8620E, IT8620E_FN and IT8728F pass.
            if (!CheckIteChipSupported(this.m_iteMgr.ChipModel))
            {
                return;
            }

            switch (fanCount)
            {
                case 3:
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
                case 5:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, true);
                        break;
                    }
                // Two fans enable tachometers 1 and 2 only. A single fan enables tachometer 1
                // only.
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
            }

            return;
        }
        /// <summary>
        /// Same 1, 3, 4 and 5 mapping as the IT8728F helper. Two fans are handled by inspecting the
        /// chip's current state, because the pair may sit on inputs 1 and 2 or on 2 and 3.
        /// </summary>
        private void SetupFanTachometers4Smi4IT8620(Int32 fanCount)
        {
            if (this.FanCount == 0)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            if (!CheckIteChipSupported(this.m_iteMgr.ChipModel))
            {
                return;
            }

            switch (fanCount)
            {
                case 1:
                    {
                        m_iteMgr.EnableFanTachometer(true, false, false);
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
                case 3:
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
                case 5:
                    {
                        m_iteMgr.EnableFanTachometer(true, true, true);
                        m_iteMgr.EnableFanTachometer4And5(true, true);
                        break;
                    }
                // Reads the current tachometer enables and the output mode of each control, and
                // uses the mode of controls 1 and 3 to decide which pair to keep.
                case 2:
                    {
                        Boolean fan1_enable = false;
                        Boolean fan2_enable = false;
                        Boolean fan3_enable = false;
                        m_iteMgr.GetFanTachometerEnableStatus(out fan1_enable, out fan2_enable, out fan3_enable);
                        FanControlOutputModeSelection fan_output_sel_1 = 0;
                        FanControlOutputModeSelection fan_output_sel_2 = 0;
                        FanControlOutputModeSelection fan_output_sel_3 = 0;
                        m_iteMgr.GetFanControlOutputModeSelection(out fan_output_sel_1, out fan_output_sel_2, out fan_output_sel_3);
                        if (fan1_enable == true)
                        {
                            // Changes are made only when tachometers 1 and 3 are both already
                            // enabled. Otherwise inputs 1 to 3 keep their current setting and only
                            // 4 and 5 are turned off below.
                            if (fan3_enable == true)
                            {
                                if (fan_output_sel_1 == FanControlOutputModeSelection.StepMotor &&
                                    fan_output_sel_3 == FanControlOutputModeSelection.DcMotor)
                                {
                                    // Step motor on output 1 with DC motor on output 3 keeps
                                    // tachometers 1 and 2.
                                    m_iteMgr.EnableFanTachometer(true, true, false);
                                }
                                else if (fan_output_sel_1 == FanControlOutputModeSelection.DcMotor &&
                                         fan_output_sel_3 == FanControlOutputModeSelection.StepMotor)
                                {
                                    // DC on output 1 with step motor on output 3 keeps tachometers
                                    // 2 and 3 instead.
                                    m_iteMgr.EnableFanTachometer(false, true, true);
                                }
                                else
                                {
                                    // Any other mode combination, such as both outputs in the same
                                    // mode, keeps tachometers 1 and 2.
                                    m_iteMgr.EnableFanTachometer(true, true, false);
                                }
                            }
                        }

                        // Runs whether or not the first three were changed, so inputs 4 and 5 are
                        // always off for two fans.
                        m_iteMgr.EnableFanTachometer4And5(false, false);
                        break;
                    }
            }

            return;
        }
        /// <summary>
        /// Returns true only for IT8620E, IT8620E_FN and IT8728F. Every other model, Unknown
        /// included, returns false.
        /// </summary>
        private Boolean CheckIteChipSupported(ChipModels chipIdentifier)
        {
            Boolean isSuppported = false;
            switch (chipIdentifier)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8620E_FN:
                case ChipModels.IT8728F:
                    {
                        isSuppported = true;
                        break;
                    }
                default:
                    {
                        isSuppported = false;
                        break;
                    }
            }

            return isSuppported;
        }
        /// <summary>
        /// Outputs are zeroed before the try block, so a failure while getting the identifier or
        /// the group number silently returns all zeros. The singleton is fetched lazily if
        /// InitObjects never set it.
        /// </summary>
        private void SetupFanTachometers4GroupNumber(out Int32 pFanConterolCount, out Int32 pFanTachometerCount,
                                                   out Int32 pTemperatureInputCount)
        {
            AmdMotherboardHealthIdentification health_number = 0;
            pFanConterolCount = pFanTachometerCount = pTemperatureInputCount = 0;
            try
            {
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = AmdMotherboardHealthIdentifier.Instance;
                }

                m_mbHealthIdentifier.GetGroupNumber(out health_number);

                this.SetupFanTachometers4GroupNumber(health_number, out pFanConterolCount, out pFanTachometerCount,
                                                out pTemperatureInputCount);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Table of fixed counts per AMD board group. It applies only when the chip is an IT8620
        /// variant. IT8728F or any other model falls through with all outputs zero.
        /// </summary>
        private void SetupFanTachometers4GroupNumber(AmdMotherboardHealthIdentification healthNumber, out Int32 pFanControlCount,
                                                   out Int32 pFanTachometerCount, out Int32 pTemperatureInputCount)
        {
            IT8620 it8620Mgr = null;

            pFanControlCount = 0;
            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            if (this.m_iteMgr == null)
            {
                return;
            }

            // These models return before HealthID and HealthNumber are touched, so they keep the
            // values set in InitObjects.
            if (this.m_iteMgr.ChipModel == ChipModels.IT8790F ||
                this.m_iteMgr.ChipModel == ChipModels.Unknown)
            {
                return;
            }

            // Overwrites the values from InitObjects with the group number passed in, even when
            // the switch below matches no known board.
            this.HealthID = healthNumber;
            this.HealthNumber = (UInt32)healthNumber;
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8620E_FN:
                    {
                        // The cast yields null if the manager object is not actually an IT8620,
                        // which also leads to zero counts.
                        it8620Mgr = this.m_iteMgr as IT8620;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            switch (healthNumber)
            {
                case AmdMotherboardHealthIdentification.AM4_TypeA1: // 0xB001
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 3;
                            pTemperatureInputCount = 2;
                            return;
                        }
                        break;
                    }
                case AmdMotherboardHealthIdentification.AM4_TypeB1: // 0xB003
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, false);
                            it8620Mgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            pTemperatureInputCount = 2;
                            return;
                        }
                        break;
                    }
                // Two controls but four tachometers: inputs 1 to 4 are enabled, so a fan on input
                // 4 is read but not driven.
                case AmdMotherboardHealthIdentification.AM4_TypeC1: // 0xB002
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(true, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2;
                            return;
                        }

                        break;
                    }
                case AmdMotherboardHealthIdentification.AM4_TypeD1: // 0xB004
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(true, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 4;
                            pTemperatureInputCount = 2;
                            return;
                        }

                        break;
                    }
                case AmdMotherboardHealthIdentification.AM4_TypeA2: // 0xB005
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, false);
                            it8620Mgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 2;
                            pFanTachometerCount = 2;
                            pTemperatureInputCount = 2;
                            return;
                        }

                        break;
                    }
                case AmdMotherboardHealthIdentification.AM4_TypeB2: // 0xB006
                    {
                        if (it8620Mgr != null)
                        {
                            it8620Mgr.EnableFanTachometer(true, true, true);
                            it8620Mgr.EnableFanTachometer4And5(false, false);
                            pFanControlCount = 3;
                            pFanTachometerCount = 3;
                            pTemperatureInputCount = 2;
                            return;
                        }

                        break;
                    }
                // An unrecognised group number enables nothing and reports zero counts, which
                // leaves the public get and enable methods inactive.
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
        /// Makes one pass over the full sensor snapshot and tallies fans, temperatures and
        /// voltages. Other sensor types are ignored. If SMI is unsupported, all three stay zero.
        /// </summary>
        private void RetrieveFanAndTemperatureCountViaSmiCommand(out Int32 pFanCount, out Int32 pTemperatureInputCount, out Int32 pVoltageInputCount)
        {
            pFanCount = 0;
            pTemperatureInputCount = 0;
            pVoltageInputCount = 0;
            HardwareMonitoredDataCollection mh_data_cols = new HardwareMonitoredDataCollection();
            HardwareMonitor.HardwareMonitorSmi hardwareMonitorSmi = new HardwareMonitor.HardwareMonitorSmi();

            if (!hardwareMonitorSmi.Supported)
            {
                return;
            }

            // The false argument is passed through unchanged. The loop then counts each reading by
            // its Type.
            hardwareMonitorSmi.GetCurrentMonitoredData(ref mh_data_cols, false);
            foreach (HardwareMonitoredData mhd in mh_data_cols)
            {
                if (mhd.Type == SensorTypes.Fan)
                {
                    pFanCount++;
                }
                if (mhd.Type == SensorTypes.Temperature)
                {
                    pTemperatureInputCount++;
                }
                if (mhd.Type == SensorTypes.Voltage)
                {
                    pVoltageInputCount++;
                }
            }
        }
        /// <summary>
        /// Counts only fan sensors by asking the SMI monitor for that type and taking the
        /// collection size. The count is zero when SMI is unsupported.
        /// </summary>
        private void RetrieveFanCountViaSmiCommand(out Int32 pFanCount)
        {
            pFanCount = 0;
            HardwareMonitoredDataCollection mh_data_cols = new HardwareMonitoredDataCollection();
            HardwareMonitor.HardwareMonitorSmi hardwareMonitorSmi = new HardwareMonitor.HardwareMonitorSmi();

            if (hardwareMonitorSmi.Supported)
            {
                hardwareMonitorSmi.GetCurrentMonitoredData(SensorTypes.Fan, ref mh_data_cols);
                pFanCount = mh_data_cols.Count;
            }
        }
        /// <summary>
        /// Same pattern as the fan query, using temperature sensors.
        /// </summary>
        private void RetrieveTemperatureInputCountViaSmiCommand(out Int32 pTemperatureInputCount)
        {
            pTemperatureInputCount = 0;
            HardwareMonitoredDataCollection mh_data_cols = new HardwareMonitoredDataCollection();
            HardwareMonitor.HardwareMonitorSmi hardwareMonitorSmi = new HardwareMonitor.HardwareMonitorSmi();

            if (hardwareMonitorSmi.Supported)
            {
                hardwareMonitorSmi.GetCurrentMonitoredData(SensorTypes.Temperature, ref mh_data_cols);
                pTemperatureInputCount = mh_data_cols.Count;
            }
        }
        #endregion
    }
}
