/*
 * Reads board voltages from up to two ITE environment controllers and turns them into one flat,
 * labelled list that depends on the board's health ID. The constructor runs InitObjects. That
 * method picks the finder and locates the first chip with Find(true). For health IDs that
 * CheckSupportStatus4SecondController accepts, it also locates the second chip with Find(false),
 * and it sums both counts into VoltageCount. GetHardwareMonitorDatas refreshes the first chip,
 * scales its readings per board group, then appends a filtered subset from the second chip.
 * GetDisplayName splits the same flat index at the first chip's VoltageCount to choose a label
 * table, so the skips in the append step decide which second-chip label each index gets.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage
{
    using System;
    using System.Collections.Generic;
    using Norrano.Win32.YCC;
    using Norrano.WmiAcpi;
    using Norrano.EnvironmentControl.Common;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.HardwareMonitor;
    using Norrano.EnvironmentControl.LowPinCount.ITE;


    #region Declaration - VoltageDetector

    /// <summary>
    /// Declaration - VoltageDetector
    /// </summary>
    internal class VoltageDetector : VoltageMeter
    {
        #region Definitions

        /// <summary>
        /// Reading index that the default branch of RetrieveHardwareMonitorDatas4SecondController
        /// appends from the second chip; the default display-name branch passes the same 5, so the
        /// value and its label line up.
        /// </summary>
        private const int VAL_VIN5_INDEX = 5;
        private const int VAL_MAX_FIND_COUNT = 6;       // By ITE's experts
        private const int VAL_MAX_SLEEP_TIME = 500;     // By ITE's experts 

        /// <summary>
        /// Address of the IA32_PERF_STATUS model-specific register, read by RetrieveCpuCoreVoltage
        /// to get the A003-group core voltage.
        /// </summary>
        private const uint MSR_IA32_PERF_STS = 0x00000198;

        #region Voltage List
        //
        // Read from BIOS Table
        // ====================================
        // Index	VIN         Item
        //---------------------------------------------------------------------------
        /*	
           0	VIN0
           1	VIN1
           2	VIN2
           3	VIN3
           4	VIN4        <--  Sense                      vcsa in
           5	VIN5        <--  Current
           6	VIN6
         */
        #endregion

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public VoltageDetector() : this(MotherboardHealthIdentification.Reserved, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="healthid"></param>
        public VoltageDetector(MotherboardHealthIdentification healthid) : this(healthid, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="healthid"></param>
        /// <param name="oIT87XXFinder"></param>
        public VoltageDetector(MotherboardHealthIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            // Defaults in place before InitObjects runs; Supported stays false unless InitObjects
            // reaches its finally block with a first chip found.
            Supported = false;
            VoltageCount = 0;
            HealthNumber = 0;
            HealthID = MotherboardHealthIdentification.Reserved;

            this.InitObjects(healthid, oIT87XXFinder);

        }

        #endregion


        #region Properties

        /// <summary>
        /// Sensor Health Number
        /// </summary>
        public uint HealthNumber
        {
            // Numeric copy of the health ID taken in InitObjects; no code here reads it, as every
            // branch tests HealthID instead.
            get;set;
        }

        /// <summary>
        /// Sensor Health Identification
        /// </summary>
        public MotherboardHealthIdentification HealthID
        {
            // Fixed at construction; it selects the scaling rules, the second-chip filtering and
            // the label tables.
            get;protected set;
        }


        #endregion


        #region Public Methods

        /// <summary>
        /// Get Display Name by specific voltage index
        /// </summary>
        /// <param name="voltageIndex">voltage index, please use VAL_X as input value, and X can be 0 ~ 5</param>
        /// <param name="pDisplayName">display name</param>
        public override void GetDisplayName(int voltageIndex, out string pDisplayName)
        {

            // The caller always gets a non-null string: empty when there is no first chip or the
            // index has no label.
            pDisplayName = string.Empty;

            // A first chip reporting zero voltages also yields empty names, even if a second chip
            // was found. Indexes below the first chip's VoltageCount name its own readings, and
            // higher ones belong to the block appended from the second chip; e.g. with seven
            // first-chip readings, index 6 uses a first-chip table and index 7 becomes relative
            // index 0 of the second.
            if (m_iteMgr == null || m_iteMgr.VoltageCount == 0)
            {
                // Leave immediately
                return;
            }

            // Reverted  &&  Added new sensor voltage controller (2014/9/23)
            // Checks where does this index come from?
            if (voltageIndex < m_iteMgr.VoltageCount)
            {
                // The specific index returned  =  IT8XXX voltages
                RetrieveDisplayName(HealthID, voltageIndex, out pDisplayName);
            }
            else
            {
                // The rest returned  =  IT8790 voltages
                RetrieveDisplayName4SecondController(HealthID, voltageIndex, out pDisplayName);
            }

        }   // GetDisplayName()


        /// <summary>
        /// Get the monitored voltage values of the mainboard
        /// </summary>
        /// <param name="pVoltageDatas">to store the voltage values</param>
        public override void GetHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {

            // Init. the list
            if (pVoltageDatas.Count > 0)
            {
                // The list must not be null, since Count is read before anything else; it is
                // emptied so readings from an earlier call don't pile up ahead of the new ones.
                pVoltageDatas.Clear();
            }

            // if IT8XXX doesn’t work then return immediately
            if(m_iteMgr == null)
            {
                // Without a first chip the caller gets an empty list and the second chip is not
                // read either.
                return;
            }

            // Add new IT8xxx method (2014/9/23)
            RetrieveHardwareMonitorDatas(HealthID, ref pVoltageDatas);


            // The Reserved ID skips this check and goes on to the second-chip step; InitObjects
            // never sets m_ite8790Mgr for Reserved, so that step then depends on its own null
            // check.
            if (HealthID != MotherboardHealthIdentification.Reserved)
            {
                // To check about support status related to the second controller
                if (!CheckSupportStatus4SecondController(HealthID))
                {
                    // Boards outside the supported list get only the first chip's readings.
                    return;
                }
            }

            // Appends right after the first chip's readings; GetDisplayName assumes this block
            // begins at m_iteMgr.VoltageCount.
            RetrieveHardwareMonitorDatas4SecondController(HealthID, ref pVoltageDatas);

        }   // GetHardwareMonitorDatas()


        #endregion


        #region Non-Public Methods

        /// <summary>
        /// Records the health ID, then locates the chips and totals their voltage counts; any
        /// exception is swallowed and only lowers Supported.
        /// </summary>
        private void InitObjects(MotherboardHealthIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {

            // Convert.ToUInt32 takes the enum's underlying numeric value; these two assignments
            // come before the early return below, so the ID is recorded even when the chip search
            // is skipped.
            HealthNumber = Convert.ToUInt32(healthid);
            HealthID = healthid;

            // A first chip already present means the search is not repeated, and Supported is left
            // as it was.
            if (m_iteMgr != null)
            {
                return;
            }

            bool bHasException = false;

            int iVoltageCount = 0;


            try
            {

                // An existing finder is kept; otherwise a finder passed to the constructor is used
                // before the shared IT8XXXFinder.Instance.
                if (m_superioFinder == null)
                {
                    if (oIT87XXFinder != null)
                    {
                        m_superioFinder = oIT87XXFinder;
                    }
                    else
                    {
                        m_superioFinder = IT8XXXFinder.Instance;
                    }
                }


                iVoltageCount = 0;
                // m_iteMgr is the out argument, so InitIT87XX writes the field directly: first
                // null, then whatever Find(true) returns.
                InitIT87XX(healthid, out m_iteMgr, out iVoltageCount);
                // At this point VoltageCount holds only the first chip's count; the second chip's
                // count is added below.
                VoltageCount = iVoltageCount;

                // To check about support status related to the second controller
                if (healthid != MotherboardHealthIdentification.Reserved)
                {
                    // Only the health IDs listed in CheckSupportStatus4SecondController go on to
                    // the second chip; the others keep the first chip's count and still end up
                    // Supported when a first chip was found.
                    if (!CheckSupportStatus4SecondController(healthid))
                    {
                        return;
                    }
                }


                // Add 2nd IT8xxx initialization method (2014/9/15)
                if (healthid != MotherboardHealthIdentification.Reserved)
                {
                    iVoltageCount = 0;
                    // The count returned for the second chip is the number of readings the append
                    // step keeps for this board group, not necessarily the chip's raw count.
                    InitIT87XX4SecondController(healthid, out m_ite8790Mgr, out iVoltageCount);
                    VoltageCount += iVoltageCount;
                }
            }
            catch
            {
                // Any exception from the finder or the chips is absorbed here, so construction
                // goes on; counts set before the failure remain in VoltageCount.
                bHasException = true;
            }
            finally
            {
                // Supported needs initialisation without an exception and a first chip; a board
                // where Find returns no chip ends up unsupported with VoltageCount 0.
                Supported = (bHasException == false) && (m_iteMgr != null);
            }

        }


        /// <summary>
        /// Lists the health IDs for which a second controller is searched and read; Reserved and
        /// every ID not named return false.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardHealthIdentification healthid)
        {

            bool bIsSupport = false;

            if (healthid == MotherboardHealthIdentification.Reserved)
            {
                return bIsSupport;
            }


            #region To check health id about specific group

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                    bIsSupport = true;
                    break;

                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    bIsSupport = true;
                    break;

                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E011:
                case MotherboardHealthIdentification.MHID_E027:
                    bIsSupport = true;
                    break;

                default:
                    bIsSupport = false;
                    break;
            }   // end of switch block

            #endregion


            return bIsSupport;

        }


        /// <summary>
        /// Finds the first chip and reports its voltage count; both outs are cleared first, so an
        /// early return leaves null and 0.
        /// </summary>
        private void InitIT87XX(MotherboardHealthIdentification healthid,
                                out IT8XXXBase pEnvironmentController,
                                out int pVoltageCount)
        {

            // Because InitObjects passes m_iteMgr here, this assignment also clears that field
            // before the search.
            pEnvironmentController = null;
            pVoltageCount = 0;

            // Init. IT8XXX stuff
            if (m_superioFinder == null)
            {
                // Leave immediately
                return;
            }

            // ITE
            m_superioFinder.Find(true, out pEnvironmentController);

            // No chip leaves the count at 0, and InitObjects then marks the detector unsupported.
            if (pEnvironmentController == null)
            {
                // Leave immediately
                return;
            }


            // Reads the count through m_iteMgr rather than the parameter; when called from
            // InitObjects both name the same storage, since the out argument is the field itself.
            pVoltageCount = m_iteMgr.VoltageCount;

        }


        /// <summary>
        /// Refreshes the first chip, scales its raw readings by board group and appends them in
        /// reading order to the caller's list.
        /// </summary>
        private void RetrieveHardwareMonitorDatas(MotherboardHealthIdentification healthid,
                                                  ref List<float> pVoltageDatas)
        {

            if (m_iteMgr == null)
            {
                return;
            }

            // A private list lets the scaling run in place without touching entries already in the
            // caller's list.
            List<float> voltageDatas = new List<float>();


            // Update voltage datas
            m_iteMgr.Update();
            m_iteMgr.GetVoltageHardwareMonitorDatas(ref voltageDatas);

            // An empty read adds nothing here, but GetHardwareMonitorDatas still goes on to append
            // the second chip's readings, which then start at index 0.
            if (voltageDatas.Count == 0)
            {
                return;
            }


            // CPU_VAXG     =  Direct
            // CPU_VCCSA    =  Direct


            switch (healthid)
            {
                // The A003 group uses its own scaling, which swaps reading 0 for the CPU's
                // reported core voltage; every other ID uses the common ratios.
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    AdjustVoltageHardwareMonitorDatas4MHID_A003(ref voltageDatas);
                    break;

                default:
                    AdjustVoltageHardwareMonitorDatas(ref voltageDatas);
                    break;
            }



            // We should output all voltage values because client would provide a list for user selections.
            foreach (float voltageValue in voltageDatas)
            {
                pVoltageDatas.Add(voltageValue);
            }


        }   // RetrieveHardwareMonitorDatas()


        /// <summary>
        /// Picks the first-chip label table by health ID; IDs in neither group fall back to the
        /// common table.
        /// </summary>
        private void RetrieveDisplayName(MotherboardHealthIdentification healthid,
                                         int voltageIndex,
                                         out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }


            #region Specify voltage display name per specific group

            /*
             * 
             * MHID_E001:  DUT_Type_3, DUT_Type_4, MB_Rev_10, MB_Rev_11, MB_Rev_12, MB_Rev_13, MB_Rev_14
             *      VIN0    Vinnn   CPU Vcore
             *      VIN1    +3.3V   +3.3V
             *      VIN2    +12V    +12V
             *      VIN3    +5V     +5V
             * 
             *      VIN4    VSEN4   CPU VAXG
             *      VIN5    VSEN5   CPU VCCSA       XIN (Testing item, not supported for public).       2020/4/16
             * 
             *      VIN6    SVIN3   DRAM Voltage
             * 
             * 
             * MHID_E002:  DUT_Type_3, DUT_Type_4, MB_Rev_10, MB_Rev_11, MB_Rev_12, MB_Rev_13, MB_Rev_14
             *      VIN0    Vinnn   CPU Vcore
             *      VIN1    +3.3V   +3.3V
             *      VIN2    +12V    +12V
             *      VIN3    +5V     +5V
             * 
             *      VIN4    VSEN4   CPU VAXG
             *      VIN5    VSEN5   CPU VCCSA
             * 
             *      VIN6    SVIN3   DRAM Voltage
             * 
             */

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    RetrieveDisplayName4MHID_A003(voltageIndex, out pDisplayText);
                    break;

                // E001 through E012, E023 and E027 share one table, a wider set than the four E
                // IDs that get a second chip.
                case MotherboardHealthIdentification.MHID_E001:
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E010:
                case MotherboardHealthIdentification.MHID_E011:
                case MotherboardHealthIdentification.MHID_E012:
                case MotherboardHealthIdentification.MHID_E023:
                case MotherboardHealthIdentification.MHID_E027:
                    RetrieveDisplayName4MHID_E00X(voltageIndex, out pDisplayText);
                    break;

                default:
                    RetrieveDisplayName(voltageIndex, out pDisplayText);
                    break;
            }   // end of switch block

            #endregion
        }

        /// <summary>
        /// Common first-chip labels for indexes below the first chip's VoltageCount; indexes past 6
        /// that are still below it get a numbered name.
        /// </summary>
        private void RetrieveDisplayName(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            // An index at or past the count returns an empty name. A negative index passes this
            // test and gets the numbered fallback, e.g. "Voltage -1".
            if (voltageIndex >= m_iteMgr.VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per common rule

            switch (voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU Vcore";
                    break;

                case 1:
                    // Not yet confirmed
                    pDisplayText = "+3.3V";
                    break;

                case 2:
                    // Not yet confirmed
                    pDisplayText = "+12V";
                    break;

                case 3:
                    // Not yet confirmed
                    pDisplayText = "+5V";
                    break;

                case 4:
                    pDisplayText = "CPU VAXG";
                    break;

                case 5:
                    // Remark: pCheckResultData->CurrentValue = CPU_VCCSA;
                    pDisplayText = "CPU VRIN";
                    break;

                case 6:
                    // Not yet confirmed
                    pDisplayText = "DRAM Voltage";
                    break;

                default:
                    // Example: a first chip with nine readings names index 8 "Voltage 8".
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }

        /// <summary>
        /// Labels for the A003 group, paired with AdjustVoltageHardwareMonitorDatas4MHID_A003,
        /// whose reading 0 comes from the CPU register rather than the chip.
        /// </summary>
        private void RetrieveDisplayName4MHID_A003(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            if (voltageIndex >= m_iteMgr.VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per specific rule

            switch (voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU Vcore";
                    break;

                case 1:
                    // Not yet confirmed
                    pDisplayText = "DDRVPP CH(A/B)";
                    break;

                case 2:
                    // Not yet confirmed
                    pDisplayText = "+12V";
                    break;

                case 3:
                    // Not yet confirmed
                    pDisplayText = "+5V";
                    break;

                case 4:
                    pDisplayText = "PCH Core";
                    break;

                case 5:
                    // Remark: pCheckResultData->CurrentValue = CPU_VCCIO;
                    pDisplayText = "CPU VCCIO";
                    break;

                case 6:
                    // Not yet confirmed
                    pDisplayText = "DDRVPP CH(C/D)";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }   // RetrieveDisplaytName4MHID_A003()

        /// <summary>
        /// Labels for the E-series IDs; this table differs from the common one only at index 5.
        /// </summary>
        private void RetrieveDisplayName4MHID_E00X(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            if (voltageIndex >= m_iteMgr.VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per specific rule

            switch (voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU Vcore";
                    break;

                case 1:
                    // Not yet confirmed
                    pDisplayText = "+3.3V";
                    break;

                case 2:
                    // Not yet confirmed
                    pDisplayText = "+12V";
                    break;

                case 3:
                    // Not yet confirmed
                    pDisplayText = "+5V";
                    break;

                case 4:
                    pDisplayText = "CPU VAXG";
                    break;

                case 5:
                    pDisplayText = "CPU VCCSA";
                    break;

                case 6:
                    // Not yet confirmed
                    pDisplayText = "DRAM Voltage";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }   // RetrieveDisplaytName4MHID_E00X()


        /// <summary>
        /// Scales the first chip's raw readings in place for boards outside the A003 group and
        /// rounds each one to five decimals.
        /// </summary>
        private void AdjustVoltageHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {

            #region Chip

            // IT8772 
            // IT8790E / IT8795E  -  Special developing for MB_Rev_11 => Same as IT8772 except for VIN6
            // IT8791E            -  Special developing for MB_Rev_13


            // IT8795E / IT8792E
            // IT8790E / IT8791E
            // IT8700-T
            // IT8795E / IT8795-FT
            // IT8727E

            // IT8795E / IT8792E

            // IT8686E

            // IT8720R/RF

            // IT8772

            // IT8759U

            // IT8783E / IT8783F

            // IT8790E / IT8791E

            // W83627EHF-G

            // IT8769E/IT8768E [128]

            #endregion


            #region Const

            const float VAL_VIN1_RATIO = 1.649f;            // +3.3V

            // Readings 2 and 3 are multiplied back up by these ratios; e.g. a raw 2.0 becomes 12.0
            // on reading 2 and 5.0 on reading 3.
            const float VAL_VIN2_RATIO = 6;                 // +12V

            const float VAL_VIN3_RATIO = 2.5f;              // +5V

            #endregion


            #region Variable

            float fVoltageValue = 0;

            float fAdjustedVoltageValue = 0;
            float fRoundVoltageValue = 0;


            int i = 0, iVIN_Count;

            #endregion


            #region To adjust voltage values to meet the requirements

            // A null or empty list is left untouched.
            if (pVoltageDatas == null)
            {
                return;
            }

            if (pVoltageDatas.Count == 0)
            {
                return;
            }

            // The count is taken once; the loop only overwrites entries and never adds any, so the
            // count stays valid.
            iVIN_Count = pVoltageDatas.Count;

            for(i = 0;  i < iVIN_Count;  i++)
            {

                // Both values are reset for each reading, so a non-positive result is written back
                // as 0 instead of a value left over from the previous pass.
                fRoundVoltageValue = 0;
                fAdjustedVoltageValue = 0;

                // Adjust
                fVoltageValue = pVoltageDatas[i];

                // An exact zero stays zero and skips both scaling and rounding.
                if (fVoltageValue == 0)
                {
                    // No convert rule needs to take been considered
                    continue;
                }


                // Only readings 1, 2 and 3 are scaled; reading 0 and everything from 4 upward pass
                // through unchanged.
                switch (i)
                {
                    case 1:     // +3.3V       It should consider factor
                        // Example: a raw 2.0 gives 2.0 × 1.649 = 3.298.
                        fAdjustedVoltageValue = fVoltageValue * VAL_VIN1_RATIO;
                        break;

                    case 2:     // Not yet confirmed
                        fAdjustedVoltageValue = fVoltageValue * VAL_VIN2_RATIO;
                        break;

                    case 3:     // Not yet confirmed
                        fAdjustedVoltageValue = fVoltageValue * VAL_VIN3_RATIO;
                        break;

                    default:        // No need to adjust
                        fAdjustedVoltageValue = fVoltageValue;
                        break;
                }   // end of switch block

                // Negative results fall through and are stored as 0; e.g. a raw -0.1 on reading 0
                // becomes 0.
                if (fAdjustedVoltageValue > 0)
                {
                    // Rounds through double to five decimals, with halves away from zero, then
                    // converts back to float; e.g. 12.000004 becomes 12.0.
                    fRoundVoltageValue = System.Convert.ToSingle(System.Math.Round(Convert.ToDouble(fAdjustedVoltageValue), 5, MidpointRounding.AwayFromZero));
                }

                // Update
                pVoltageDatas[i] = fRoundVoltageValue;

            }   // end of for loop

            #endregion


        }   // end of AdjustVoltageHardwareMonitorDatas

        /// <summary>
        /// A003-group scaling: reading 0 is replaced by the CPU's own core voltage, reading 1 is
        /// left as read, and readings 2 and 3 use the same 6 and 2.5 ratios as the common rule.
        /// </summary>
        private void AdjustVoltageHardwareMonitorDatas4MHID_A003(ref List<float> pVoltageDatas)
        {

            #region Chip

            // IT8720R/RF

            #endregion


            #region Const

            //
            // IT8720R/RF  
            //
            const float VAL_VIN2_RATIO = 6;                 // +12V

            const float VAL_VIN3_RATIO = 2.5f;              // +5V

            #endregion


            #region Variable

            float fVoltageValue = 0;
            float fAdjustedVoltageValue = 0;

            float fRoundVoltageValue = 0;


            int i = 0, iVIN_Count;

            #endregion


            #region To adjust voltage values to meet the requirements

            // Null or empty lists are left as they are.
            if (pVoltageDatas == null)
            {
                return;
            }

            if (pVoltageDatas.Count == 0)
            {
                return;
            }

            iVIN_Count = pVoltageDatas.Count;

            for (i = 0; i < iVIN_Count; i++)
            {

                fRoundVoltageValue = 0;
                fAdjustedVoltageValue = 0;


                fVoltageValue = pVoltageDatas[i];

                // The zero check runs before the switch, so a raw zero on reading 0 stays zero and
                // the CPU register is not read.
                if (fVoltageValue == 0)
                {
                    // No convert rule needs to take been considered
                    continue;
                }


                switch (i)
                {
                    // The chip's reading 0 only decides whether this step runs; the stored value
                    // is the register-derived voltage, rounded below. A failed read returns 0,
                    // which is then stored as 0.
                    case 0:     // It needs to use the returned value directly from the IntelCpu.sys
                        fAdjustedVoltageValue = 0;
                        RetrieveCpuCoreVoltage(out fAdjustedVoltageValue);
                        break;

                    case 2:     // VIN2 ratio of resistor is 120 / (20+120) = 0.857  ( 12 / 6 x 60 = 120     20 + 120 = 140    120K / 140K = 6/7 )
                        // Example: a raw 2.0 becomes 12.0.
                        fAdjustedVoltageValue = fVoltageValue * VAL_VIN2_RATIO;
                        break;

                    case 3:     // Ratio for VIN3 should be 2.5

                        // Remark: fCheckResultData.CurrentValue = VIN3 / ( 3.3K / 8.3K );
                        fAdjustedVoltageValue = fVoltageValue * VAL_VIN3_RATIO;
                        // Example: a raw 1.8 becomes 4.5.
                        break;

                    default:        // No need to adjust
                        fAdjustedVoltageValue = fVoltageValue;
                        break;
                }   // end of switch block


                if (fAdjustedVoltageValue > 0)
                {
                    // Same five-decimal rounding as the common rule.
                    fRoundVoltageValue = System.Convert.ToSingle(System.Math.Round(Convert.ToDouble(fAdjustedVoltageValue), 5, MidpointRounding.AwayFromZero));
                }

                // Update
                pVoltageDatas[i] = fRoundVoltageValue;
            }   // end of for loop

            #endregion


        }   // AdjustVoltageHardwareMonitorDatas4MHID_A003()


        //
        //
        // 2nd IT8xxx controller available  -- > 
        //
        //


        private void InitIT87XX4SecondController(MotherboardHealthIdentification healthid,
                                                out IT8XXXBase pEnvironmentController,
                                                out int pVoltageCount)
        {

            // The outs are cleared first; InitObjects passes m_ite8790Mgr, so that field stays
            // null unless Find(false) fills it.
            pEnvironmentController = null;
            pVoltageCount = 0;

            // Init. IT8XXX stuff
            if (m_superioFinder == null)
            {
                // Leave immediately
                return;
            }

            // To check about support status related to the second controller
            if (healthid != MotherboardHealthIdentification.Reserved)
            {
                // Repeats the support check, so a call for an unlisted ID leaves both outs at null
                // and 0.
                if (!CheckSupportStatus4SecondController(healthid))
                {
                    return;
                }
            }

            // ITE
            m_superioFinder.Find(false, out pEnvironmentController);

            // Without a second chip the count stays 0, and VoltageCount keeps only the first
            // chip's count.
            if (pEnvironmentController == null)
            {
                // Leave immediately
                return;
            }


            #region Update VoltageCount

            switch (healthid)
            {
                // The count equals the readings the append step keeps after it drops VIN2 and
                // VIN3; with n readings it is max(n-2, min(n,2)). Examples: n=7 gives 5, n=3 gives
                // 2, n=1 gives 1, and n=0 gives 0.
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    // VIN2 and VIN3 are skipped when the readings are appended, so they are not counted.
                    pVoltageCount = Math.Max(pEnvironmentController.VoltageCount - 2, Math.Min(pEnvironmentController.VoltageCount, 2));
                    break;

                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E011:
                case MotherboardHealthIdentification.MHID_E027:
                    // Fixed at four, the number of names in the E-series second-chip table,
                    // whatever the chip reports.
                    pVoltageCount = 4;          // 4 voltages are supported
                    break;

                default:
                    // One reading: the VIN5 value taken by the default append step.
                    pVoltageCount = 1;          // 1 voltage is supported
                    break;
            }   // end of switch block

            #endregion


        }   // InitIT87XX4SecondController()


        /// <summary>
        /// Refreshes the second chip and appends a board-dependent subset of its readings after the
        /// first chip's; these readings are not scaled or rounded.
        /// </summary>
        private void RetrieveHardwareMonitorDatas4SecondController(MotherboardHealthIdentification healthid,
                                                          ref List<float> pVoltageDatas)
        {

            if (m_ite8790Mgr == null)
            {
                return;
            }

            // A private list keeps the caller's first-chip readings apart until the chosen entries
            // are appended.
            List<float> voltageDatas = new List<float>();


            // Update voltage datas
            m_ite8790Mgr.Update();
            m_ite8790Mgr.GetVoltageHardwareMonitorDatas(ref voltageDatas);

            // An empty read appends nothing.
            if (voltageDatas.Count == 0)
            {
                return;
            }


            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    // Example: seven readings append VIN0, VIN1, VIN4, VIN5 and VIN6, five values
                    // in that order.
                    for (int i = 0; i < voltageDatas.Count; i++)
                    {
                        if (i == 2 || i == 3)
                        {
                            // Skip    =   VIN2, VIN3
                            continue;
                        }

                        pVoltageDatas.Add(voltageDatas[i]);
                    }
                    break;

                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E011:
                case MotherboardHealthIdentification.MHID_E027:
                    // Example: seven readings append VIN1, VIN2, VIN4, VIN5 and VIN6; a shorter
                    // list appends fewer.
                    for (int i = 0; i < voltageDatas.Count; i++)
                    {
                        switch (i)
                        {
                            // A continue inside this switch moves the for loop on to the next
                            // reading, so skipped entries are never added.
                            case 0:
                            case 3:
                                // Skip    =   VIN0, VIN3
                                continue;

                            default:
                                pVoltageDatas.Add(voltageDatas[i]);
                                break;
                        }
                    }
                    break;

                // Only VIN5 is from the 2nd IT8XXX
                default:
                    // This needs at least six readings; with fewer, the List indexer throws
                    // ArgumentOutOfRangeException, which GetHardwareMonitorDatas does not catch.
                    pVoltageDatas.Add(voltageDatas[VAL_VIN5_INDEX]);
                    break;
            }   // end of switch block


            return;

        }   // RetrieveHardwareMonitorDatas4SecondController()


        /// <summary>
        /// Maps a flat index at or past the first chip's count to the second-chip label table for
        /// the board group.
        /// </summary>
        private void RetrieveDisplayName4SecondController(MotherboardHealthIdentification healthid,
                                                          int voltageIndex,
                                                          out string pDisplayText)
        {

            int iCurVoltageIndex = 0;


            pDisplayText = string.Empty;

            // Without a first chip no offset can be computed, so the name stays empty.
            if (m_iteMgr == null)
            {
                return;
            }


            #region To check the specified health id

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A006:
                case MotherboardHealthIdentification.MHID_A007:
                    // Converts the flat index to one within the second-chip block; e.g. with seven
                    // first-chip readings, flat index 9 becomes 2, "DRAM CH(A/B)".
                    iCurVoltageIndex = voltageIndex - m_iteMgr.VoltageCount;
                    RetrieveDisplayName4SecondController4MHID_A003(iCurVoltageIndex, out pDisplayText);
                    break;

                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E011:
                case MotherboardHealthIdentification.MHID_E027:
                    iCurVoltageIndex = voltageIndex - m_iteMgr.VoltageCount;
                    // Example: with seven first-chip readings, flat index 8 becomes 1, "PCH Core".
                    RetrieveDisplayName4SecondController4MHID_E00X(iCurVoltageIndex, out pDisplayText);
                    break;

                default:
                    // Other boards append only VIN5 from the second chip, so every index here maps
                    // to label 5, "VCCIOA".
                    RetrieveDisplayName4SecondController(5, out pDisplayText);
                    break;
            }

            #endregion


            return;

        }   // RetrieveDisplayName4SecondController()

        /// <summary>
        /// Index-based labels for the second chip; the default branch above only ever passes 5.
        /// </summary>
        private void RetrieveDisplayName4SecondController(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            // Without a second chip every index yields an empty name.
            if (m_ite8790Mgr == null)
            {
                return;
            }

            // The bound is the combined VoltageCount of both chips, not the second chip's own
            // count; index 5 passes whenever the total is six or more.
            if (voltageIndex >= VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per index

            switch (voltageIndex)
            {
                case 0:
                    // Added CPU Core voltages	(2014/3/4)
                    pDisplayText = "VCORE 0";
                    break;

                case 1:
                    // Added CPU Core voltages	(2014/3/4)
                    pDisplayText = "VCORE 1";
                    break;

                case 2:
                    // Added CPU Core voltages	(2014/3/4)
                    pDisplayText = "VCORE 2";
                    break;

                case 3:
                    // Added CPU Core voltages	(2014/3/4)
                    pDisplayText = "VCORE 3";
                    break;

                case 4:
                    // Not yet confirmed
                    pDisplayText = "VRING";
                    break;

                case 5:
                    // Not yet confirmed
                    pDisplayText = "VCCIOA";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }

        /// <summary>
        /// Labels for the A003 group's second-chip block, in the order the append step keeps them:
        /// relative 0 is VIN0, 1 is VIN1, 2 is VIN4 and 3 is VIN5. Relative index 4, from VIN6,
        /// gets a numbered name.
        /// </summary>
        private void RetrieveDisplayName4SecondController4MHID_A003(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            if (m_ite8790Mgr == null)
            {
                return;
            }

            // Checked against the combined count of both chips, as in the other second-chip
            // tables.
            if (voltageIndex >= VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per index

            switch (voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU VRIN";
                    break;

                case 1:
                    pDisplayText = "PCH I/O";
                    break;

                case 2:
                    pDisplayText = "DRAM CH(A/B)";
                    break;

                case 3:
                    pDisplayText = "DRAM CH(C/D)";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }

        /// <summary>
        /// E-series second-chip labels; after VIN0 and VIN3 are dropped, relative 0 is VIN1, 1 is
        /// VIN2, 2 is VIN4 and 3 is VIN5.
        /// </summary>
        private void RetrieveDisplayName4SecondController4MHID_E00X(int voltageIndex, out string pDisplayText)
        {

            pDisplayText = string.Empty;

            if (m_iteMgr == null)
            {
                return;
            }

            if (m_ite8790Mgr == null)
            {
                return;
            }

            if (voltageIndex >= VoltageCount)
            {
                return;
            }


            #region Specify voltage display name per index

            switch (voltageIndex)
            {
                case 0:
                    pDisplayText = "DDRVTT CH(A/B)";
                    break;

                case 1:
                    pDisplayText = "PCH Core";
                    break;

                case 2:
                    pDisplayText = "CPU VCCIO";
                    break;

                case 3:
                    pDisplayText = "DDRVPP CH(A/B)";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }   // end of switch block

            #endregion

        }

        /// <summary>
        /// Reads the core voltage from IA32_PERF_STATUS; any exception, including one from the
        /// native read, yields 0.
        /// </summary>
        private void RetrieveCpuCoreVoltage(out float pCoreVoltage)
        {

            ulong uMsrValue = 0;

            float fCpuVoltageID = 0;       // Cpu voltage offset
            // The voltage field counts in steps of 1/8192, so dividing the raw field by 8192 gives
            // the voltage.
            const float VID_UNIT = 8192;  // VidUnits * Step (1 / 8192)


            pCoreVoltage = 0;

            try
            {
                //
                // Remark: pMsbDetector->Msbdrv_IA32_PERF_STS(&uCountHi, &uCountLo);
                //
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_STS, out uMsrValue);      // For Intel platform CPU

                // Takes bits 32 to 47 of the register value; e.g. a field of 9830 gives 9830 /
                // 8192 ≈ 1.2.
                fCpuVoltageID = Convert.ToSingle((uMsrValue >> 32) & 0xFFFF);

                pCoreVoltage = fCpuVoltageID / VID_UNIT;
            }
            catch
            {
                // A failed read reports 0, which the A003 scaling then stores as 0.
                pCoreVoltage = 0;
            }
            

        }   // RetrieveCpuCoreVoltage()             

        #endregion

    }   // Declaration - VoltageDetector

    #endregion
}
