/*
 * Detects the IT87-family environment controller, enables its fan tachometer inputs to match the
 * board, and publishes how many fans and temperature inputs there are. The constructor looks for
 * the chip manager with up to six attempts and creates the smart fan COM wrapper; not finding the
 * chip does not throw. SetupFanTachometers is the main step. A nonzero group number from the
 * wrapper selects a per-board table that enables tachometers and FSPI. A zero group number falls
 * back to counting sensors over SMI, enabling tachometers by count and saving the counts in the
 * registry. The public tachometer get and enable methods do nothing while FanCount is 0, so they
 * depend on SetupFanTachometers having run.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using Norrano.VeldeNo.Sensor;
using Norrano.EasyFunctions.NativeAPI;
using Norrano.VeldeNo.HwMonitor;
using Norrano.WinRegistry;
using Microsoft.Win32;
using Norrano.EasyFunctions;

namespace Norrano.VeldeNo.Fan
{
    public class FanSwitchControl
    {
        #region private fields
        /// <summary>
        /// With six attempts and a 1000 ms sleep after each miss, a machine without a detectable
        /// chip blocks the constructor for about six seconds.
        /// </summary>
        protected const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        protected const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        protected const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;

        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        private IT87XXFinder m_iteFinder = null;
        /// <summary>
        /// Stays null when every Find attempt misses; each method here that uses it checks for null
        /// first.
        /// </summary>
        private IT87XX m_iteMgr = null;

        /// <summary>
        /// Supplies the group number that SetupFanTachometers turns into a
        /// MotherboardHealthIdentification.
        /// </summary>
        private EasySmartFanComWrapper m_ezSmartFanReader = null;
        #endregion

        #region ctor
        public FanSwitchControl()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }

        public FanSwitchControl(string productName)
        {
            // A null or empty name falls back to the same default folder that the parameterless
            // constructor uses.
            string rootName = productName;

            if (String.IsNullOrEmpty(productName))
            {
                // use default name
                rootName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }

            InitObjects(rootName);
        }
        #endregion

        #region properties
        /// <summary>
        /// Indicate the product name given to this control.
        /// </summary>
        public string ProductName
        {
            get;
            protected set; // readonly
        }

        /// <summary>
        /// The total number of physical Fan(s).
        /// </summary>
        public Int32 FanCount
        {
            get;
            protected set; // readonly
        }

        /// <summary>
        /// The total physical Temperature Input number(s).
        /// </summary>
        public Int32 TemperatureInputCount
        {
            get;
            protected set; // readonly
        }


        /// <summary>
        ///  Indicate the Health Number base from VeldeNo(client) side.
        /// </summary>
        public MotherboardHealthIdentification HealthId
        {
            // Stays at MHID_Unknown unless the group-number path reaches a chip other than IT8790F
            // or 0; the SMI path never sets it.
            get;
            protected set; // readonly
        }
        #endregion

        #region public methods
        /// <summary>
        /// All three outputs stay false when no chip was found or FanCount is 0. FanCount is 0
        /// until SetupFanTachometers succeeds with a nonzero count.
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

            if (FanCount == 0)
            {
                return;
            }

            m_iteMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }

        /// <summary>
        /// Silently ignored under the same two conditions as the status getter, so enabling before
        /// setup has no effect on the chip.
        /// </summary>
        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            if (m_iteMgr == null)
            {
                return;
            }

            if (FanCount == 0)
            {
                return;
            }

            m_iteMgr.EnableFanTachometer(fanTac1Enable, fanTac2Enable, fanTac3Enable);
        }

        /// <summary>
        /// Covers tachometer inputs 4 and 5 with the same guards; both outputs default to false.
        /// </summary>
        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            fanTac4Enable = false;
            fanTac5Enable = false;

            if (m_iteMgr == null)
            {
                return;
            }

            if (FanCount == 0)
            {
                return;
            }

            m_iteMgr.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
        }

        /// <summary>
        /// Has no effect while no chip was found or FanCount is 0.
        /// </summary>
        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            if (m_iteMgr == null)
            {
                return;
            }

            if (FanCount == 0)
            {
                return;
            }

            m_iteMgr.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
        }

        /// <summary>
        /// On success, FanCount and TemperatureInputCount reflect either the board table or the SMI
        /// sensor counts. On any exception, both are reset to 0 before the exception is rethrown.
        /// </summary>
        public void SetupFanTachometers()
        {
            if (m_ezSmartFanReader == null)
            {
                return;
            }

            int retFanCount = 0;
            int retTemperatureInputCount = 0;
            int retVoltageInputCount = 0;
            MotherboardHealthIdentification healthId = MotherboardHealthIdentification.MHID_Unknown;
            uint pGroupIndex = 0;

            try
            {
                // try to get Motherboard Health Id
                m_ezSmartFanReader.GetGroupNumber(out pGroupIndex);

                // A group number of 0 means no health id is available and selects the SMI path.
                // Any other value is cast straight to the enum, so numbers the table does not know
                // reach its default branch and give zero counts.
                if (pGroupIndex > 0)
                {
                    healthId = (MotherboardHealthIdentification)(int)pGroupIndex;

                    // setup fan tachometers
                    SetupFanTachometers4GroupNumber(healthId, ref retFanCount, ref retTemperatureInputCount);
                    // update 
                    FanCount = retFanCount;
                    // The counts come back 0 when no chip was found, when the chip is IT8790F or
                    // reports 0, or when the board's branch needs the other chip type.
                    TemperatureInputCount = retTemperatureInputCount;

                    // Runs after the counts are stored and acts only for the A001 to A003 boards.
                    SetupFSPI4SecondaryEnvironmentController(healthId);
                }
                else
                {
                    // fail to get MHID, use 'Sensor Core' to retrieve them.
                    #region Use SMI command to retrieve current data count
                    RetrieveFanAndTemperatureCountViaSmiCommand(ref retFanCount, ref retTemperatureInputCount, ref retVoltageInputCount);
                    // FanCount must be set before SetupFanTachometers4Smi runs, because that
                    // method returns early when the property, not its argument, is 0.
                    FanCount = retFanCount;
                    TemperatureInputCount = retTemperatureInputCount;
                    #endregion

                    SetupFanTachometers4Smi(retFanCount);

                    // Only this path writes the counts to the registry; the group-number path
                    // leaves the stored values untouched.
                    UpdateFanAndTemperatureInputCount4Smi(retFanCount, retTemperatureInputCount, retVoltageInputCount);
                }
            }
            catch
            {
                // Zeroing here makes the tachometer getters and setters no-ops after a failed
                // setup.
                FanCount = 0;
                TemperatureInputCount = 0;
                throw;
            }
        }

        /// <summary>
        /// Passes true for both FSPI flags, unlike the per-board setup, which passes true and false
        /// for the A001 to A003 boards.
        /// </summary>
        public void EnableFSPI4SecondaryEnvironmentController()
        {
            if (m_iteFinder == null)
            {
                return;
            }

            m_iteFinder.EnableFSPI4Secondary(true, true);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Called from both constructors. When the chip is not found, m_iteMgr simply stays null
        /// and no exception is raised; the COM wrapper is created either way.
        /// </summary>
        private void InitObjects(string productName)
        {
            FanCount = 0;
            TemperatureInputCount = 0;
            HealthId = MotherboardHealthIdentification.MHID_Unknown; // default 

            ProductName = productName;

            if (m_iteFinder == null)
            {
                m_iteFinder = new IT87XXFinder();
            }

            for (int retryTimes = 0; retryTimes < VAL_MAX_IT87XXFINDER_RETRY_TIMES; retryTimes++)
            {
                m_iteFinder.Find(true, out m_iteMgr);
                if (m_iteMgr != null)
                {
                    break;
                }

                System.Threading.Thread.Sleep(VAL_MAX_IT87XXFINDER_RETRY_WAITTIME);
            }

            // Created unconditionally; if its constructor throws, the FanSwitchControl constructor
            // throws too.
            m_ezSmartFanReader = new EasySmartFanComWrapper();
        }

        /// <summary>
        /// Constructing FanRelatedWinRegistry creates the key and seeds any missing values; the
        /// three writes that follow then overwrite them with the SMI counts.
        /// </summary>
        private void UpdateFanAndTemperatureInputCount4Smi(int fanCount, int temperatureInputCount, int voltageInputCount)
        {
            FanRelatedWinRegistry regMgr = new FanRelatedWinRegistry();

            regMgr.WriteFanCount((Int32)fanCount);
            regMgr.WriteTemperatureInputCount((Int32)temperatureInputCount);
            regMgr.WriteVoltageInputCount((Int32)voltageInputCount);
        }


        /// <summary>
        /// Returns without touching the chip when FanCount is 0, when no chip was found, or when
        /// CheckIteChipSupported rejects the chip.
        /// </summary>
        private void SetupFanTachometers4Smi(Int32 fanCount)
        {
            if (FanCount == 0)
            {
                // there's no fan currently
                return;
            }

            if (m_iteMgr == null)
            {
                return;
            }

            if (CheckIteChipSupported(m_iteMgr.chip) == false)
            {
                // fail to find this type chip
                return;
            }

            // Maps a count to enabled inputs. A count of 1 enables tachometer 1, and 2 enables
            // tachometers 1 and 2. Counts 3 and 6 enable tachometers 1 to 3, and counts 4 and 7
            // enable 1 to 4 with 5 off. Counts 0 and 5, and any count above 7, leave the chip as
            // it is.
            Int32 fanCountDuplex = fanCount;
            switch (fanCountDuplex)
            {
                case 0:
                    break;
                case 1:
                    m_iteMgr.EnableFanTachometer(true, false, false);
                    m_iteMgr.EnableFanTachometer4And5(false, false);
                    break;
                case 2:
                    m_iteMgr.EnableFanTachometer(true, true, false);
                    m_iteMgr.EnableFanTachometer4And5(false, false);
                    break;
                case 3:
                case 6:
                    m_iteMgr.EnableFanTachometer(true, true, true);
                    m_iteMgr.EnableFanTachometer4And5(false, false);
                    break;
                case 4:
                    m_iteMgr.EnableFanTachometer(true, true, true);
                    m_iteMgr.EnableFanTachometer4And5(true, false); // fan4
                    break;
                case 5:
                    break;
                case 7:
                    m_iteMgr.EnableFanTachometer(true, true, true);
                    m_iteMgr.EnableFanTachometer4And5(true, false); // fan4
                    break;
            }
        }

        /// <summary>
        /// Only IT8620E and IT8728F return true; every other chip value, including IT8790F, returns
        /// false.
        /// </summary>
        private Boolean CheckIteChipSupported(Chip chipIdentifier)
        {
            Boolean retBoolean = false;

            switch (chipIdentifier)
            {	
                case Chip.IT8620E:
                case Chip.IT8728F:
                    retBoolean = true;
                    break;
                default:
                    retBoolean = false;
                    break;
            }

            return retBoolean;
        }


        /// <summary>
        /// Use Group Number to setup fan tachometers, and return fan count which is setup and temperature input count
        /// </summary>
        private void SetupFanTachometers4GroupNumber(ref Int32 pFanCount, ref Int32 pTemperatureInputCount)
        {
            // GetGroupNumber errors are written to the console and swallowed. healthNumber then
            // stays 0, and the method returns leaving both counts as the caller passed them.
            uint healthNumber = 0;
            MotherboardHealthIdentification hid = MotherboardHealthIdentification.MHID_Unknown;

            /********************************
             * Use Group Number to get       
             *        Fan Count 
             *        Temperature Input Count   
             *******************************/

            try
            {
                if (m_ezSmartFanReader == null)
                {
                    m_ezSmartFanReader = new EasySmartFanComWrapper();
                }

                // try to get Motherboard Health Id
                m_ezSmartFanReader.GetGroupNumber(out healthNumber);
            }
            catch (Exception X)
            {
                System.Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, X.Message);
            }

            if (0 == healthNumber)
            {
                // fail to get motherboard health id
                return;
            }

            // setup fan tachometers
            hid = (MotherboardHealthIdentification)healthNumber;
            SetupFanTachometers4GroupNumber(hid, ref pFanCount, ref pTemperatureInputCount);
        }


        /// <summary>
        /// Use GroupNumber to setup fan tachometers
        /// </summary>
        private void SetupFanTachometers4GroupNumber(MotherboardHealthIdentification healthNumber, ref Int32 pFanCount, ref Int32 pTemperatureInputCount)
        {
            // At most one of these views is non-null after the chip check, and each board branch
            // acts only when the view it expects exists.
            IT8620 it8620 = null;
            IT8728 it8728 = null;

            if (m_iteMgr == null)
            {
                return;
            }

            // Returns before HealthId is set and before the counts are zeroed, so the caller's
            // values stand.
            if ((m_iteMgr.chip == Chip.IT8790F) || ((int)m_iteMgr.chip == 0))
            {
                return; // return them default
            }

            // Recorded before the switch, so an id that falls to the default branch is still
            // stored.
            HealthId = healthNumber; 

            if (m_iteMgr.chip == Chip.IT8620E)
            {
                it8620 = m_iteMgr as IT8620;
            }
            else
            {
                // Any chip other than IT8620E is cast with as to IT8728. If the manager is not an
                // IT8728, the view is null and the D001 branch does nothing.
                it8728 = m_iteMgr as IT8728;
            }

            // Zeroed so that a branch whose chip view is null reports no fans and no temperature
            // inputs.
            pFanCount = 0;
            pTemperatureInputCount = 0;

            switch (healthNumber)
            {
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    {
                        if (it8620 != null)
                        {
                            it8620.EnableFanTachometer(true, true, true);
                            it8620.EnableFanTachometer4And5(true, true);

                            pFanCount = 5;
                            // All three boards enable all five tachometers; B003 reports two
                            // temperature inputs, and B001 and B002 report three.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.MHID_B003) ? (2) : (3);
                        }

                        break;
                    }
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_C001:
                    {
                        if (it8620 != null)
                        {
                            it8620.EnableFanTachometer(true, true, true);
                            it8620.EnableFanTachometer4And5(true, false); // fan4

                            pFanCount = 4;
                            // A001 and C001 enable tachometers 1 to 4; C001 reports two
                            // temperature inputs and A001 reports three.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.MHID_C001) ? (2) : (3);
                        }

                        break;
                    }

                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_C002:
                    {
                        if (it8620 != null)
                        {
                            it8620.EnableFanTachometer(true, true, true);
                            it8620.EnableFanTachometer4And5(false, false);

                            pFanCount = 3;
                            // Only tachometers 1 to 3 are enabled; C002 reports two temperature
                            // inputs and A002 reports three.
                            pTemperatureInputCount = (healthNumber == MotherboardHealthIdentification.MHID_C002) ? (2) : (3);
                        }

                        break;
                    }
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_C003:
                    {
                        if (it8620 != null)
                        {
                            it8620.EnableFanTachometer(true, true, false);
                            it8620.EnableFanTachometer4And5(false, false);

                            // Only tachometers 1 and 2 are enabled, with two fans and two
                            // temperature inputs for both boards.
                            pFanCount = 2;
                            pTemperatureInputCount = 2;
                        }

                        break;
                    }
                case MotherboardHealthIdentification.MHID_D001:
                    {
                        // D001 is the only board handled on IT8728: tachometers 1 to 4, four fans
                        // and two temperature inputs.
                        if (it8728 != null)
                        {
                            it8728.EnableFanTachometer(true, true, true);
                            it8728.EnableFanTachometer4And5(true, false); // fan4

                            pFanCount = 4;
                            pTemperatureInputCount = 2;
                        }

                        break;
                    }
                // Ids with no branch change no tachometer setting and report zero counts.
                default:
                    {
                        pFanCount = 0;
                        pTemperatureInputCount = 0;
                        break;
                    }


            }


        }

        /// <summary>
        /// A001, A002 and A003 call EnableFSPI4Secondary with true and false; every other id, and a
        /// missing finder, do nothing.
        /// </summary>
        private void SetupFSPI4SecondaryEnvironmentController(MotherboardHealthIdentification healthNumber)
        {
            if( m_iteFinder == null )
            {
                return;
            }

            switch( healthNumber )
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                    m_iteFinder.EnableFSPI4Secondary( true, false );
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Counts sensors by type in one pass over all SMI monitored data, skipping readings of
        /// other types. All three outputs stay 0 when SMI is unsupported.
        /// </summary>
        private void RetrieveFanAndTemperatureCountViaSmiCommand(ref Int32 pFanCount, ref Int32 pTemperatureInputCount, ref Int32 pVoltageInputCount)
        {
            pFanCount = 0;
            pTemperatureInputCount = 0;
            pVoltageInputCount = 0;

            HardwareMonitoredDataCollection monitoredDatas = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi hwMonSmi = new HardwareMonitorSmi();

            if (hwMonSmi.Supported == false)
            {
                return;
            }

            hwMonSmi.GetCurrentMonitoredData(ref monitoredDatas, false);

            foreach (HardwareMonitoredData ld in monitoredDatas)
            {
                if (ld.Type == SENSOR_TYPE.Fan)
                {
                    pFanCount++;
                }

                if (ld.Type == SENSOR_TYPE.Temperature)
                {
                    pTemperatureInputCount++;
                }

                if (ld.Type == SENSOR_TYPE.Voltage)
                {
                    pVoltageInputCount++;
                }

            }
        }


        /// <summary>
        /// Follows the same zero-when-unsupported rule, but asks SMI only for fan readings and
        /// takes the collection size as the count.
        /// </summary>
        private void RetrieveFanCountViaSmiCommand(ref Int32 pFanCount)
        {
            pFanCount = 0;

            HardwareMonitoredDataCollection monitoredDatas = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi hwMonSmi = new HardwareMonitorSmi();

            if( false == hwMonSmi.Supported )
            {
                return;
            }

            hwMonSmi.GetCurrentMonitoredData(SENSOR_TYPE.Fan, ref monitoredDatas);
            pFanCount = monitoredDatas.Count;
        }

        /// <summary>
        /// Works like RetrieveFanCountViaSmiCommand but for temperature readings: 0 when SMI is
        /// unsupported, otherwise the size of the filtered collection.
        /// </summary>
        private void RetrieveTemperatureInputCountViaSmiCommand(ref Int32 pTemperatureInputCount)
        {
            pTemperatureInputCount = 0;

            HardwareMonitoredDataCollection monitoredDatas = new HardwareMonitoredDataCollection();
            HardwareMonitorSmi hwMonSmi = new HardwareMonitorSmi();

            if( false == hwMonSmi.Supported )
            {
                return;
            }

            hwMonSmi.GetCurrentMonitoredData(SENSOR_TYPE.Temperature, ref monitoredDatas);
            pTemperatureInputCount = monitoredDatas.Count;
        }
        #endregion
    }
}
