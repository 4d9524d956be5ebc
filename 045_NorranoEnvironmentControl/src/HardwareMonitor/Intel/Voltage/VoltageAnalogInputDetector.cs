/*
 * Reads the analog voltage inputs of Intel mainboards through ITE environment-control chips and
 * reports them as converted values with display titles. The constructor runs InitObjects. It picks
 * a voltage-placement manager from the board group and the processor code name, then finds the
 * first chip. When the placement says a second chip exists, it also finds that chip, an H2RAM
 * voltage reader for two board groups, and an SMBus synchronization helper.
 * GetHardwareMonitorDatas refreshes the first chip and converts its raw readings through the
 * placement manager. It then appends the converted readings of the second chip or the H2RAM
 * reader. Supported only tells whether the first chip was found without an exception.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Norrano;
    using Norrano.Processor;
    using Norrano.Processor.Intel;
    using Norrano.Win32.YCC;

    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement;

    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;

    internal class VoltageAnalogInputDetector : VoltageMeter
    {
        #region Fields

        /// <summary>
        /// Chosen once from the board group in InitVoltagePlacementManagementObject and reused on
        /// later calls. It supplies the input count, the second-chip flag, the titles and the
        /// raw-to-voltage conversion for both chips, so every read path checks it for null first.
        /// </summary>
        private IntelBaseVoltageInputPlacementManagement m_voltageInputPlacementManager = null;

        /// <summary>
        /// Set only for the IntelA1XD3H and IntelA1WUD3H_V2 groups, and only when a second chip
        /// exists. Those groups read the second chip's voltages through this reader instead of
        /// through m_ite8790Mgr.
        /// </summary>
        private ITH2RamVoltageInput m_h2mVinManager = null;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Uses the Pdn group, which matches no placement branch, so this instance ends with no
        /// voltage inputs and Supported false unless m_iteMgr was already set.
        /// </summary>
        public VoltageAnalogInputDetector()
            : this(MotherboardGroupIdentification.Pdn, null)
        {

        }

        /// <summary>
        /// Lets the finder be created inside InitObjects with the Origin version type.
        /// </summary>
        public VoltageAnalogInputDetector(MotherboardGroupIdentification healthid)
            : this(healthid, null)
        {

        }

        /// <summary>
        /// A non-null oIT87XXFinder is used in place of a newly created finder, but only if the
        /// base has no finder yet.
        /// </summary>
        public VoltageAnalogInputDetector(MotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            // Resets every result to its not-found state before InitObjects runs, so any early
            // return inside it leaves these defaults, or only the values set before that return.
            this.Supported = false;

            base.VoltageCount = 0;
            this.HealthNumber = 0;
            this.HealthID = MotherboardGroupIdentification.Pdn;

            this.m_voltageInputPlacementManager = null;

            this.m_h2mVinManager = null;

            this.InitObjects(healthid, oIT87XXFinder);
        }

        #endregion Constructors

        /// <summary>
        /// Holds the board group's numeric value. InitObjects casts the enum to UInt32 before it is
        /// widened into this UInt64.
        /// </summary>
        public UInt64 HealthNumber { get; set; }

        /// <summary>
        /// Selects which second-chip read path GetHardwareMonitorDatas takes.
        /// </summary>
        public MotherboardGroupIdentification HealthID { get; protected set; }

        #region Methods

        // Public Methods (2) 
        public override void GetDisplayName(Int32 voltageIndex, out String pDisplayName)
        {
            // Default title built from the index, so index 3 gives "VIN3". Each check below
            // returns early and keeps this default.
            pDisplayName = String.Format("VIN{0}", voltageIndex);

            if (null == m_voltageInputPlacements)
            {
                return;
            }

            if (0 == m_voltageInputPlacements.Count)
            {
                return;
            }

            // The placement list is indexed in the same order as the inputs, so an index at or
            // past its count has no title and keeps the default.
            if (voltageIndex >= m_voltageInputPlacements.Count)
            {
                return;
            }

            // A null, empty or whitespace-only title keeps the default rather than showing a blank
            // name.
            if (String.IsNullOrEmpty(m_voltageInputPlacements[voltageIndex].Title)
                || String.IsNullOrWhiteSpace(m_voltageInputPlacements[voltageIndex].Title))
            {
                return;
            }

            pDisplayName = m_voltageInputPlacements[voltageIndex].Title;
        }

        public override void GetHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            // With a null list there is nowhere to write, so the method returns without reading
            // any chip.
            if (null == pVoltageDatas)
            {
                return;
            }

            // Clearing first means the result holds only this pass's readings, with the first
            // chip's values at the front.
            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            // If the first chip cannot be read or converted, the second chip is skipped too, so
            // the caller never gets second-chip values without first-chip ones.
            if (!this.RetrieveHardwareMonitorDatas(ref pVoltageDatas))
            {
                return;
            }

            if (null == m_voltageInputPlacementManager)
            {
                return;
            }

            // Boards without a second chip are done once the first chip's values are in the list.
            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist)
            {
                return;
            }

            MotherboardGroupIdentification oGroupId = HealthID;
            // These two groups found their H2RAM reader in InitObjects, so they read through it.
            // Every other group reads m_ite8790Mgr directly. Either way the converted values are
            // appended after the first chip's.
            if ((oGroupId == MotherboardGroupIdentification.IntelA1XD3H)
                || (oGroupId == MotherboardGroupIdentification.IntelA1WUD3H_V2))
            {
                RetrieveHardwareMonitorDatas4SecondControllerViaH2RAM(ref pVoltageDatas);
            }
            else
            {
                RetrieveHardwareMonitorDatas4SecondController(ref pVoltageDatas);
            }
        }

        // Private Methods
        private Boolean InitObjects(MotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            // retValue is returned to the constructor, which discards it. Callers see the outcome
            // only through Supported, VoltageCount and the managers this method fills.
            Boolean retValue = false;
            Int32 nVoltageCount = 0;
            Boolean bSecondSuperIoExist = false;
            Boolean bIsSuppored = false;
            IT879XSmbusNotification oIT879XSmbusNotification = null;

            // Both identity fields are set before the guard below, so they reflect healthid even
            // when the rest of the setup is skipped.
            this.HealthNumber = (UInt32)healthid;
            this.HealthID = healthid;

            // A first-chip controller already exists, so setup is treated as done. This return
            // happens before the try, so its finally does not run.
            if (null != m_iteMgr)
            {
                retValue = true;
                return retValue;
            }

            try
            {

                bIsSuppored = false;

                // An existing finder is kept. Otherwise the caller's finder is used, and without
                // one a new Origin-type finder is created.
                if (null == m_superioFinder)
                {
                    if (null != oIT87XXFinder)
                    {
                        m_superioFinder = oIT87XXFinder;
                    }
                    else
                    {
                        m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Origin);
                    }
                }

                // The placement must come first. It gives the input count and the second-chip
                // flag, and InitIT87XX4SecondController reads the manager without a null check. An
                // unknown group or a zero input count stops here with VoltageCount still 0.
                retValue = this.InitVoltagePlacementManagementObject(healthid, out bSecondSuperIoExist, out nVoltageCount);
                if (!retValue)
                {
                    return retValue;
                }

                // VoltageCount is set before the chip lookup, so it stays at the placement's count
                // even if the first chip is not found.
                base.VoltageCount = nVoltageCount;

                // Failing here leaves m_iteMgr null, which makes Supported false in the finally
                // block.
                retValue = this.InitIT87XX(healthid, out m_iteMgr);
                if (!retValue)
                {
                    return retValue;
                }

                if (!bSecondSuperIoExist)
                {
                    return retValue;
                }

                // Failing here still leaves m_iteMgr set, so Supported becomes true. Reads then
                // return first-chip values only, because the second-chip path finds m_ite8790Mgr
                // null.
                retValue = this.InitIT87XX4SecondController(healthid, out m_ite8790Mgr);
                if (!retValue)
                {
                    return retValue;
                }

                // Only these two groups look up the H2RAM reader. If the finder yields null, their
                // second-chip read returns without adding values.
                if ((healthid == MotherboardGroupIdentification.IntelA1XD3H)
                    || (healthid == MotherboardGroupIdentification.IntelA1WUD3H_V2))
                {
                    m_superioFinder.Find(out m_h2mVinManager);
                }

                // The synchronization helper is created only when the finder yields an SMBus
                // notification object. Pdn groups never reach this line, because they match no
                // placement branch and return earlier.
                if (MotherboardGroupIdentification.Pdn != healthid)
                {
                    m_superioFinder.Find(out oIT879XSmbusNotification);
                    if (null != oIT879XSmbusNotification)
                    {
                        m_it879XSynchronizationManager = new IT879XSynchronizationManagement(oIT879XSmbusNotification);
                    }
                }

                retValue = true;
            }
            catch (Exception oex)
            {
                // The flag set here forces Supported to false in the finally block, even if
                // m_iteMgr was found before the exception.
                bIsSuppored = true;
                retValue = false;
            }
            finally
            {
                // Supported ends up false when an exception escapes the try block or when no
                // first-chip controller exists, such as for an unknown board group or a missing
                // first chip. A return through the m_iteMgr guard above skips this block,
                // so Supported keeps the false set in the constructor.
                this.Supported = ((false == bIsSuppored) && (null != m_iteMgr)) ? true : false;
            }

            return retValue;
        }

        #region Private Methods For Voltage Inputs

        /// <summary>
        /// Both out values are zeroed first, so every false return reports no second chip and zero
        /// inputs.
        /// </summary>
        private Boolean InitVoltagePlacementManagementObject(MotherboardGroupIdentification healthid, out Boolean pbSecondSuperIoExist, out Int32 pCurrentVoltageInputCount)
        {
            Boolean retValue = false;
            ProcessorVendors oProcessorVendor = ProcessorVendors.Unknown;
            UInt32 nProcessorSignature = 0;
            IntelCodeNames enIntelCpuCodeName = IntelCodeNames.Unknown;

            pbSecondSuperIoExist = false;
            pCurrentVoltageInputCount = 0;

            // The manager is created once. Later calls return its stored flag and count and do not
            // rebuild the placement list.
            if (null != m_voltageInputPlacementManager)
            {
                pbSecondSuperIoExist = m_voltageInputPlacementManager.IsSecondSuperIOExist;
                pCurrentVoltageInputCount = m_voltageInputPlacementManager.VoltageInputCount;
                retValue = true;
                return retValue;
            }

            // Only the signature is used below. It is mapped to an Intel code name, which every
            // placement manager except the 200-series one receives, so the layout can depend on
            // the installed processor.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendor, out nProcessorSignature);
            IntelCPUParser.ToCodeName(nProcessorSignature, out enIntelCpuCodeName);

            #region IntelVoltageInputPlacement
            // Each branch maps a set of board groups to one placement manager. A group missing
            // from every branch leaves the manager null, and the method returns false below.
            if (MotherboardGroupIdentification.Intel200X == healthid
                || MotherboardGroupIdentification.Intel200S == healthid
                || MotherboardGroupIdentification.Intel200X_1 == healthid
                || MotherboardGroupIdentification.Intel200HX == healthid
                || MotherboardGroupIdentification.IntelX299_1 == healthid
                || MotherboardGroupIdentification.IntelX299X == healthid
                || MotherboardGroupIdentification.Intel200S_1 == healthid
                || MotherboardGroupIdentification.Intel200HX_1 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel200SeriesVoltageInputPlacementManagement(healthid);
            }
            else if (MotherboardGroupIdentification.IntelX299X_1 == healthid
                || MotherboardGroupIdentification.Intel200BX == healthid
                || MotherboardGroupIdentification.IntelX299X_2 == healthid
                || MotherboardGroupIdentification.IntelX299X_3 == healthid
                || MotherboardGroupIdentification.IntelX299X_4 == healthid
                )
            {
                m_voltageInputPlacementManager = new IntelX299SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.IntelA1XD3H == healthid
                || MotherboardGroupIdentification.IntelA1WUD3H_V2 == healthid
                )
            {
                m_voltageInputPlacementManager = new IntelA1XSeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel300X == healthid
                || MotherboardGroupIdentification.Intel300BX == healthid
                || MotherboardGroupIdentification.Intel300S == healthid
                || MotherboardGroupIdentification.H310D3 == healthid
                || MotherboardGroupIdentification.H310M_D3H == healthid
                || MotherboardGroupIdentification.Intel300X_1 == healthid
                || MotherboardGroupIdentification.Intel300S_1 == healthid
                || MotherboardGroupIdentification.Intel300X_2 == healthid
                || MotherboardGroupIdentification.Intel300S_2 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel300SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel390X == healthid
                || MotherboardGroupIdentification.Intel390X_2 == healthid
                || MotherboardGroupIdentification.Intel390X_3 == healthid
                || MotherboardGroupIdentification.Intel390BX == healthid
                || MotherboardGroupIdentification.Intel390BX_1 == healthid
                || MotherboardGroupIdentification.Intel390X_4 == healthid
                || MotherboardGroupIdentification.Intel390BX_2 == healthid
                || MotherboardGroupIdentification.Intel390X_VA == healthid
                || MotherboardGroupIdentification.Intel390X_1 == healthid
                || MotherboardGroupIdentification.Intel390BX_3 == healthid
                || MotherboardGroupIdentification.Intel390X_5 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel390SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.IntelX299GX == healthid
                || MotherboardGroupIdentification.IntelX299GX_1 == healthid
                )
            {
                m_voltageInputPlacementManager = new IntelX299GSeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if(MotherboardGroupIdentification.Intel490 == healthid
                || MotherboardGroupIdentification.Intel490_1 == healthid
                || MotherboardGroupIdentification.Intel490_2 == healthid
                || MotherboardGroupIdentification.Intel490_3 == healthid
                || MotherboardGroupIdentification.Intel490_4 == healthid
                || MotherboardGroupIdentification.Intel490_5 == healthid
                || MotherboardGroupIdentification.Intel490_6 == healthid
                || MotherboardGroupIdentification.Intel490_7 == healthid
                || MotherboardGroupIdentification.Intel490_VM == healthid 
                || MotherboardGroupIdentification.Intel490_8 == healthid
                || MotherboardGroupIdentification.Intel490_9 == healthid
                || MotherboardGroupIdentification.Intel490_10 == healthid
                || MotherboardGroupIdentification.Intel490_11 == healthid
                || MotherboardGroupIdentification.Intel490_12 == healthid
                || MotherboardGroupIdentification.Intel490_13 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel490SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel590X == healthid
                || MotherboardGroupIdentification.Intel590X_1 == healthid
                || MotherboardGroupIdentification.Intel590X_2 == healthid
                || MotherboardGroupIdentification.Intel590X_3 == healthid
                || MotherboardGroupIdentification.Intel590X_4 == healthid
                || MotherboardGroupIdentification.Intel590X_5 == healthid
                || MotherboardGroupIdentification.Intel590X_6 == healthid
                || MotherboardGroupIdentification.Intel590X_CS == healthid
                || MotherboardGroupIdentification.Intel590X_7 == healthid
                || MotherboardGroupIdentification.Intel590X_BA == healthid
                || MotherboardGroupIdentification.Intel590X_8 == healthid
                || MotherboardGroupIdentification.Intel590S == healthid
                || MotherboardGroupIdentification.Intel590S_1 == healthid
                || MotherboardGroupIdentification.Intel590S_2 == healthid
                || MotherboardGroupIdentification.Intel590S_3 == healthid
                || MotherboardGroupIdentification.Intel590S_4 == healthid
                || MotherboardGroupIdentification.Intel590S_5 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel590SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel690_CoreID == healthid
                || MotherboardGroupIdentification.Intel690_CoreP == healthid
                || MotherboardGroupIdentification.Intel690_CorePG == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_1 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_2 == healthid
                || MotherboardGroupIdentification.Intel690_CoreID_VA == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_3 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_4 == healthid
                || MotherboardGroupIdentification.Intel690_VM == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_5 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_6 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_7 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_8 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_9 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_10 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_11 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_12 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_13 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_14 == healthid
                || MotherboardGroupIdentification.Intel690_CorePG_15 == healthid)
            {
                m_voltageInputPlacementManager = new Intel690SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel790_CoreXID == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_1 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXID_1 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_CS == healthid
                || MotherboardGroupIdentification.Intel790_CoreXID_2 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_2 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_3 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_4 == healthid
                || MotherboardGroupIdentification.Intel790_SRXID == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_5 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_6 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_7 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_8 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_9 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_10 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_11 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_12 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_13 == healthid
                || MotherboardGroupIdentification.Intel790_CoreXIG_14 == healthid)
            {
                m_voltageInputPlacementManager = new Intel790SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel890 == healthid
                || MotherboardGroupIdentification.Intel890_1 == healthid
                || MotherboardGroupIdentification.Intel890_2 == healthid
                || MotherboardGroupIdentification.Intel890_3 == healthid
                || MotherboardGroupIdentification.Intel890_4 == healthid
                || MotherboardGroupIdentification.Intel890_5 == healthid
                || MotherboardGroupIdentification.Intel890_6 == healthid
                || MotherboardGroupIdentification.Intel890_7 == healthid
                || MotherboardGroupIdentification.Intel890_8 == healthid
                || MotherboardGroupIdentification.Intel890_9 == healthid
                || MotherboardGroupIdentification.Intel890_10 == healthid
                || MotherboardGroupIdentification.Intel890_11 == healthid
                || MotherboardGroupIdentification.Intel890_12 == healthid
                || MotherboardGroupIdentification.Intel890_13 == healthid
                || MotherboardGroupIdentification.Intel890_14 == healthid
                || MotherboardGroupIdentification.Intel890_15 == healthid
                || MotherboardGroupIdentification.Intel890_16 == healthid
                || MotherboardGroupIdentification.Intel890_17 == healthid
                )
            {
                m_voltageInputPlacementManager = new Intel890SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            else if (MotherboardGroupIdentification.Intel990_CoreID == healthid
                || MotherboardGroupIdentification.Intel990_ChipsetID == healthid
                || MotherboardGroupIdentification.Intel990_CoreID_VA == healthid
                || MotherboardGroupIdentification.Intel990_ChipsetID_1 == healthid
                || MotherboardGroupIdentification.Intel990_MPD == healthid
                || MotherboardGroupIdentification.Intel990_ChipsetID_2 == healthid
                || MotherboardGroupIdentification.Intel990_ChipsetID_3 == healthid
                || MotherboardGroupIdentification.Intel990_CoreID_1 == healthid)
            {
                m_voltageInputPlacementManager = new Intel990SeriesVoltageInputPlacementManagement(healthid, enIntelCpuCodeName);
            }
            #endregion


            // An unknown group returns false, so InitObjects stops before looking for any chip.
            if (null == m_voltageInputPlacementManager)
            {
                return retValue;
            }

            // A manager with no inputs is kept in the field, but the method returns false.
            // InitObjects then stops and m_iteMgr stays null.
            if (0 == m_voltageInputPlacementManager.VoltageInputCount)
            {
                return retValue;
            }

            pbSecondSuperIoExist = m_voltageInputPlacementManager.IsSecondSuperIOExist;
            pCurrentVoltageInputCount = m_voltageInputPlacementManager.VoltageInputCount;

            // A fresh list is filled by the manager. GetDisplayName reads titles from it by input
            // index.
            m_voltageInputPlacements = new List<VoltageInputPlacement>();
            m_voltageInputPlacementManager.Get(ref m_voltageInputPlacements);

            retValue = true;
            return retValue;
        }

        /// <summary>
        /// Fails when no finder is set or the finder returns no controller. pEnvironmentController
        /// is null on every false return.
        /// </summary>
        private Boolean InitIT87XX(MotherboardGroupIdentification healthid, out IT8XXXBase pEnvironmentController)
        {
            Boolean result = false;

            pEnvironmentController = null;
            if (null == m_superioFinder)
            {
                return result;
            }
            // true asks the finder for the first controller. InitIT87XX4SecondController passes
            // false for the second one.
            m_superioFinder.Find(true, out pEnvironmentController);

            if (null == pEnvironmentController)
            {
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Fills pVoltageDatas with converted first-chip readings. It returns false when either
        /// manager is missing, when the conversion reports failure, or when any step throws.
        /// </summary>
        Boolean RetrieveHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            Boolean retValue = false;
            List<float> oVoltageGain = null;
            Mutex oMutex = null;

            if (null == m_iteMgr)
            {
                return retValue;
            }

            if (null == m_voltageInputPlacementManager)
            {
                return retValue;
            }

            try
            {
                // This setup must come before Update, and its pair in the finally block must run
                // on every path, including exceptions. That pairing keeps slave address 0 from
                // being left in the setup state.
                SetupSmbusSlave0(false, true, ref oMutex); //prvent H2RAM occupy SMBUS slave address 0.

                // Refreshes the chip before the cached readings are fetched. The second-chip path
                // uses the same flags.
                m_iteMgr.Update(true, false, false, false);

                oVoltageGain = new List<float>();
                m_iteMgr.GetVoltageHardwareMonitorDatas(ref oVoltageGain);

                // true marks these as first-chip readings. The placement manager writes the
                // converted values straight into the caller's list.
                retValue = m_voltageInputPlacementManager.ToVoltageGain(true, oVoltageGain, ref pVoltageDatas);
            }
            catch (Exception oex)
            {
                retValue = false;
            }
            finally
            {
                // Restores slave address 0 and then releases the mutex handle filled by the setup
                // call. The handle is closed only when the setup produced one.
                SetupSmbusSlave0(true, true, ref oMutex);
                if (null != oMutex)
                {
                    oMutex.Close();
                    oMutex = null;
                }
            }

            return retValue;
        }
        #endregion Private Methods For Voltage Inputs

        #region Private Methods For Second Controller
        /// <summary>
        /// Looks up the second controller only when the placement says one exists. The manager is
        /// not null-checked here, because InitObjects calls this only after the placement setup
        /// succeeded.
        /// </summary>
        private Boolean InitIT87XX4SecondController(MotherboardGroupIdentification healthid, out IT8XXXBase pEnvironmentController)
        {
            Boolean result = false;
            pEnvironmentController = null;

            if (null == m_superioFinder)
            {
                return result;
            }

            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist)
            {
                return result;
            }

            // false selects the second controller, unlike the true passed in InitIT87XX.
            m_superioFinder.Find(false, out pEnvironmentController);

            if (null == pEnvironmentController)
            {
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Appends the second chip's converted readings after the values already in pVoltageDatas.
        /// It returns false and appends nothing when the controller or manager is missing, when
        /// there is no second chip, or when either the raw or the converted list comes back empty.
        /// </summary>
        Boolean RetrieveHardwareMonitorDatas4SecondController(ref List<float> pVoltageDatas)
        {
            Boolean retValue = false;
            List<float> oVoltageGain = null;
            List<float> oVoltageDatas = null;

            if (null == m_ite8790Mgr)
            {
                return retValue;
            }

            if (null == m_voltageInputPlacementManager)
            {
                return retValue;
            }

            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist)
            {
                return retValue;
            }

            oVoltageGain = new List<float>();
            // Refreshes the second chip before its readings are fetched. Unlike the first-chip
            // path, this runs outside any try block and without the SMBus slave setup, so an
            // exception here reaches GetHardwareMonitorDatas' caller.
            m_ite8790Mgr.Update(true, false, false, false);
            m_ite8790Mgr.GetVoltageHardwareMonitorDatas(ref oVoltageGain);

            if (0 == oVoltageGain.Count)
            {
                return retValue;
            }

            oVoltageDatas = new List<float>();
            // false marks these as second-chip readings. The conversion writes into a separate
            // list, so an empty result can be caught before pVoltageDatas is touched.
            m_voltageInputPlacementManager.ToVoltageGain(false, oVoltageGain, ref oVoltageDatas);

            if (0 == oVoltageDatas.Count)
            {
                return retValue;
            }

            // Each value is copied onto the end in order. For example, three first-chip values
            // followed by two converted second-chip values give a list of five.
            for (Int32 index = 0; index < oVoltageDatas.Count; index++)
            {
                Single temp = 0.0f;
                temp = oVoltageDatas[index];
                pVoltageDatas.Add(temp);
            }

            retValue = true;
            return retValue;
        }

        /// <summary>
        /// Same append flow as RetrieveHardwareMonitorDatas4SecondController, but the raw readings
        /// come from the H2RAM reader. It returns false early when that reader is missing or
        /// reports itself unsupported.
        /// </summary>
        Boolean RetrieveHardwareMonitorDatas4SecondControllerViaH2RAM(ref List<float> pVoltageDatas)
        {
            Boolean retValue = false;
            List<float> oVoltageGain = null;
            List<float> oVoltageDatas = null;

            if (null == m_h2mVinManager)
            {
                return retValue;
            }

            if (false == m_h2mVinManager.IsSupported)
            {
                return retValue;
            }

            if (null == m_voltageInputPlacementManager)
            {
                return retValue;
            }

            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist)
            {
                return retValue;
            }

            oVoltageGain = new List<float>();
            // The raw list is not checked for being empty. An empty read is caught only when the
            // converted list comes back with no values.
            m_h2mVinManager.Read(ref oVoltageGain);

            oVoltageDatas = new List<float>();
            m_voltageInputPlacementManager.ToVoltageGain(false, oVoltageGain, ref oVoltageDatas);

            if (0 == oVoltageDatas.Count)
            {
                return retValue;
            }

            for (Int32 index = 0; index < oVoltageDatas.Count; index++)
            {
                Single temp = 0.0f;
                temp = oVoltageDatas[index];
                pVoltageDatas.Add(temp);
            }

            retValue = true;
            return retValue;
        }
        #endregion Private Methods For Second Controller

        /// <summary>
        /// Model-specific register number for the Intel IA32_PERF_STATUS register, read by
        /// RetrieveCpuCoreVoltage.
        /// </summary>
        const UInt32 MSR_IA32_PERF_STS = 0x198u;
        /// <summary>
        /// Produces 0 when the register read throws. Otherwise the result is bits 32 to 47 of the
        /// register divided by 8192. A field of 0x2800 (10240) gives 1.25.
        /// </summary>
        private void RetrieveCpuCoreVoltage(out Single pCoreVoltage)
        {
            UInt64 value = 0;
            Single voltageRaw = 0.0f;
            Single factor = 8192.0f;

            pCoreVoltage = 0.0f;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_STS, out value);

                // Shifting right by 32 and masking with 0xFFFF keeps only the 16-bit field in bits
                // 32 to 47, so every raw value lies between 0 and 65535 before the division.
                voltageRaw = (value >> 32) & 0xFFFF;
                pCoreVoltage = (Single)(voltageRaw / factor);
            }
            catch (Exception oex)
            {
                pCoreVoltage = 0.0f;
            }
        }

        #endregion Methods

    }
}
