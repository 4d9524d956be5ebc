/*
 * Reads and writes processor voltage and power-limit settings through model-specific registers and
 * an overclocking mailbox, and turns them into tuning entries for a caller-supplied list. The
 * constructor creates the mailbox, reads the flex-ratio register, asks the mainboard for its
 * chipset, and sets up the voltage manager and the H8 flag only when that chipset falls in a fixed
 * enum range. The Get methods clear the caller's list and rebuild it from hardware. The Set
 * methods walk saved entries, pick out the ones they handle by application id, and write them
 * back. Voltage reads and writes hold the mailbox lock for the whole batch and release it in a
 * finally block. The H8 flag chooses which value ranges and index conversions apply, so it must be
 * settled before any voltage entries are built.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.Overclock.PowerManagement.Voltage;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    #region Define collections

    /// <summary>
    /// Every public Get/Set method is virtual and only forwards to a private worker, so a derived
    /// class can replace one path without touching the others.
    /// </summary>
    class IntelCpuVoltageHaswell
    {
        #region Define constants

        /// <summary>
        /// The flex-ratio register; CheckKSkuProcessor tests its bits 19:17.
        /// </summary>
        protected const uint MSR_FLEX_RATIO = 0x194;

        /// <summary>
        /// Only the low four bits of this register are used, as a power-of-two exponent for the
        /// power-limit precision.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x606;
        /// <summary>
        /// Bits 14:0 and 46:32 of this register hold the two power-limit fields that the power
        /// methods read and write.
        /// </summary>
        private const uint MSR_POWER_LIMIT = 0x610;

        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        /// <summary>
        /// The same 0x11 value is placed in bits 39:32 of the mailbox write words built in
        /// UpdateVoltageData, written there as a literal.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        private const uint OVERCLOCKING_SVID_COMMAND_READ = 0x12;
        private const uint OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;

        /// <summary>
        /// Application id that InitObjects looks for in the voltage manager's data when it decides
        /// the H8 flag.
        /// </summary>
        private const byte APPID_VCCIN = 0x5D;

        #endregion

        /// <summary>
        /// Taken from the shared VoltageGeneralManagement instance in InitObjects; it stays null
        /// when the chipset check fails.
        /// </summary>
        protected VoltageGeneralManagement m_voltageManager;
        /// <summary>
        /// Created in the constructor; the voltage methods lock it around each batch of mailbox
        /// traffic.
        /// </summary>
        protected OverclockingMailbox m_overclockingMailboxManager;

        #region Construtor

        /// <summary>
        /// The steps run in a fixed order: create the mailbox, test the K-SKU bits, read the
        /// chipset, store it, and build the remaining state only for a supported chipset.
        /// </summary>
        public IntelCpuVoltageHaswell()
        {
            // Starts as Unknow so that a lookup which fills nothing still leaves a value that
            // fails the support range check.
            SeriesChipsets seriesChipset = SeriesChipsets.Unknow;
            IsH8Series = false;
            IsKSkuCPU = false;

            // Any exception from here on is swallowed, so a failing register read or chipset
            // lookup leaves the remaining state at the defaults set above.
            try
            {
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Processor.Intel.Mailbox.OverclockingMailbox();
                }

                // CheckKSkuProcessor is virtual, so a derived override runs here before the
                // derived constructor body. The result is stored even when the chipset later turns
                // out to be unsupported.
                IsKSkuCPU = this.CheckKSkuProcessor();

                Motherboard.GetSeriesChipsets(ref seriesChipset);

                // The chipset is stored before the support check, so callers can see it even when
                // InitObjects never runs.
                this.MotherboardChipset = seriesChipset;

                // An unsupported chipset returns early, which leaves IsH8Series false and
                // m_voltageManager null.
                if (this.CheckSeriesChipsetSupport(seriesChipset) == false)
                {
                    return;
                }

                this.InitObjects(seriesChipset);
            }
            catch {}
        }

        #endregion

        /// <summary>
        /// Holds the chipset the constructor read, whether or not it passed the support range.
        /// </summary>
        public SeriesChipsets MotherboardChipset
        {
            get;
            set;
        }

        /// <summary>
        /// Chosen by InitObjects from the chipset and then from the voltage manager's VCCIN ranges.
        /// It selects both the value ranges and the index conversions used when voltage entries are
        /// decoded.
        /// </summary>
        public bool IsH8Series
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by CheckKSkuProcessor's result in the constructor, or by a derived class.
        /// </summary>
        public bool IsKSkuCPU
        {
            get;
            protected set;
        }

        /// <summary>
        /// Entries that are not editable, or whose application id lacks the 0x1100 bits, are
        /// ignored by the worker.
        /// </summary>
        public virtual void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.UpdateVoltageData(ref pSaveTunningConfigDatas);
        }
        /// <summary>
        /// The list is cleared first. It stays empty if the mailbox is missing or cannot be locked.
        /// </summary>
        public virtual void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            this.RetrieveVoltageData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Only editable entries with application id 0x2000 are written.
        /// </summary>
        public virtual void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// The list is replaced by a single power-limit entry.
        /// </summary>
        public virtual void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            this.RetrievePowerData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Leaves the list untouched in this class; only an override gives it behaviour.
        /// </summary>
        public virtual void GetPerCoersVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {

        }

        /// <summary>
        /// Writes nothing in this class; only an override gives it behaviour.
        /// </summary>
        public virtual void SetPerCoersVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {

        }

        /// <summary>
        /// Bits 19:17 are masked and shifted down, and the result is true only when all three are
        /// set. For example 0x000E0000 gives 7 and returns true, while 0x00060000 gives 3 and
        /// returns false. A failing read also returns false.
        /// </summary>
        protected virtual bool CheckKSkuProcessor()
        {
            bool isSupported;
            ulong data;
            ulong mask;
            isSupported = false;
            data = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out data);
                mask = 0xE0000;
                if(((data & mask) >> 17) == 0x07)
                {
                    isSupported = true;
                }
                else
                {
                    isSupported = false;
                }
            }
            catch
            {
                isSupported = false;
            }
            return isSupported;
        }

        #region Internal methods

        /// <summary>
        /// Init detail elements depends on the platform series chipset.
        /// </summary>
        /// <param name="motherboardChipset"></param>
        private void InitObjects(SeriesChipsets motherboardChipset)
        {
            // Filled by the voltage manager below and used only to decide the H8 flag.
            List<TuningConfigData> tunningConfigData = new List<TuningConfigData>();

            try
            {
                // 9 Series is not H8 series.
                // 8 Series is H8 series.
                this.IsH8Series = ((motherboardChipset == SeriesChipsets.C226) || (motherboardChipset == SeriesChipsets.C222)) ? false : true;

                if (m_voltageManager == null)
                {
                    m_voltageManager = VoltageGeneralManagement.Instance;
                }

                // Without voltage-manager support, the chipset-based value above is the final H8
                // flag.
                if (m_voltageManager.IsSupported == false)
                {
                    return;
                }

                m_voltageManager.GetData(ref tunningConfigData);

                // 8 BIOS VeldeNo Ver:8.0.8.2 does not have the element that is used for indicating if the platform is H8 series or not.
                foreach (TuningConfigData setting in tunningConfigData)
                {
                    // The result depends on list order. A VCCIN entry with the matching bounds
                    // sets true and stops the loop. Any entry with another id, or with no ranges,
                    // sets false. A VCCIN entry with other bounds leaves the flag as it was. So an
                    // empty list keeps the chipset-based value, and without a matching VCCIN entry
                    // any other entry leaves the flag false.
                    if ((setting.ApplicationId == APPID_VCCIN) && (setting.ValueRanges.Count > 0))
                    {
                        // Compares the first range's base and the last range's maximum, so a
                        // multi-range entry is judged by its overall span.
                        if ((setting.ValueRanges[0].BaseValue == 170000) && (setting.ValueRanges[setting.ValueRanges.Count - 1].MaximumValue == 190000))
                        {
                            this.IsH8Series = true;
                            break;
                        }
                    }
                    else
                    {
                        this.IsH8Series = false;
                    }
                }

            }
            catch
            {
                // The rethrown exception reaches the constructor's catch, which swallows it.
                throw;
            }
        }

        /// <summary>
        /// Check if input series chipset is supported by different platforms.
        /// </summary>
        /// <param name="sourceSeriesChipset"></param>
        /// <returns></returns>
        private bool CheckSeriesChipsetSupport(SeriesChipsets sourceSeriesChipset)
        {
            // Support depends on the enum's numeric order. Any value from C226 through
            // Intel_Z100Series inclusive passes, including every member declared between them.
            bool isSupported;

            isSupported = false;

            // It is 8 or 9 series chipset.
            if (((int)sourceSeriesChipset >= (int)SeriesChipsets.C226) && ((int)sourceSeriesChipset <= (int)SeriesChipsets.Intel_Z100Series))
            {
                isSupported = true;
            }
            else
            {
                isSupported = false;
            }

            return isSupported;
        }

        /// <summary>
        /// Retrieve TDP
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // powerUnitExponent defaults to 1 but is always overwritten by the unit-register read.
            ulong registerValue;
            uint powerValues;
            uint powerUnitExponent;

            registerValue = 0;
            powerUnitExponent = 1;

            // retrieve Power element's data.
            if (pTunningConfigDatas.Count > 0)
            {
                // Clearing first means the list holds only this call's single entry, even when the
                // caller passed in old data.
                pTunningConfigDatas.Clear();
            }

            try
            {
                powerValues = 0;

                TuningConfigData tdpConfigData = new TuningConfigData();
                TuningValueRange tdpValueRange = new TuningValueRange();

                tdpConfigData.Type = TuningConfigDataType.PowerLimit;
                tdpConfigData.IsUsingFormula = true;
                tdpConfigData.IsEditable = true;
                tdpConfigData.Unit = "W";

                // The low nibble of the unit register becomes the exponent. For example, a nibble
                // of 3 gives Precision 2^3 = 8.
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out registerValue);
                powerUnitExponent = (uint)(registerValue & 0xF);

                // The range is expressed in raw register units, from 296 up to the 15-bit field
                // maximum 0x7FFF, in steps of 1.
                tdpValueRange.BaseValue = 296;
                tdpValueRange.MaximumValue = 0x7FFF;
                tdpValueRange.Precision = (uint)Math.Pow(2, powerUnitExponent);
                tdpValueRange.Increment = 1;
                tdpConfigData.ValueRanges.Add(tdpValueRange);

                // UpdatePowerData recognises the entry by this 0x2000 id, so the two must stay in
                // step.
                tdpConfigData.ApplicationId = 0x2000;
                tdpConfigData.Title = string.Format("Power Limit");
                tdpConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tdpConfigData.Title);
                tdpConfigData.IsAutoOption = false;
                // A fixed raw default; it is not read from hardware.
                tdpConfigData.DefaultValue = 1120;

                // retrieve MSR 0x610
                registerValue = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out registerValue);
                // Only bits 14:0 are reported. The mirrored field in bits 46:32 is not read back.
                powerValues = (uint)(registerValue & 0x7FFF);

                tdpConfigData.CurrentValue = powerValues;

                pTunningConfigDatas.Add(tdpConfigData);
            }
            catch
            {
                // Nothing is locked here, so an exception can go straight to the caller.
                throw;
            }
        }

        /// <summary>
        /// Update TDP
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Each matching entry does its own read-modify-write of the register, so several
            // 0x2000 entries leave the last one's value in place.
            ulong registerValue;
            ulong tdpData;

            registerValue = 0;
            tdpData = 0;

            try
            {
                foreach (SaveTunningConfigData setting in pSaveTunningConfigDatas)
                {
                    if ((setting.IsEditable == true) && (setting.ApplicationId == 0x2000))
                    {
                        // retrieve MSR 0x610
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out registerValue);

                        // clear [14:0] and [46:32]. PL2 is set the same as PL1.
                        registerValue = registerValue & 0xFFFF8000FFFF8000;

                        // source data.
                        tdpData = setting.CurrentValue;

                        // target data.
                        registerValue |= tdpData;
                        // The value is ORed in without masking, so it is expected to fit the 15
                        // bits cleared above. The range RetrievePowerData reports stops at 0x7FFF.
                        // The same value fills both bits 14:0 and bits 46:32.
                        registerValue |= tdpData << 32;

                        // write the target data to MSR 0x610
                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref registerValue);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve voltage data.
        /// </summary>
        /// <param name="pTunningConfigDatas"></param>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Reused for each mailbox request and then overwritten by the reply, which
            // RetrieveBasicConfig decodes.
            ulong mailboxValue;

            mailboxValue = 0;

            // Clear previously retrieved element's data.
            if (pTunningConfigDatas.Count > 0)
            {
                // Cleared before the early returns below, so a missing or busy mailbox leaves the
                // caller with an empty list.
                pTunningConfigDatas.Clear();
            }

            // The mailbox can be null here only if the constructor failed before creating it.
            if (m_overclockingMailboxManager == null)
            {
                return;
            }

            // A failed Lock returns before the try block, so Unlock is reached only after a
            // successful Lock.
            if (m_overclockingMailboxManager.Lock(false) == false)
            {
                return;
            }

            try
            {
                //
                // Six domains' information will be retrieved.
                // 1) CPU core.
                // 2) CPU Graphics
                // 3) CPU LLC
                // 4) CPU System agent
                // 5) CPU IO analog
                // 6) CPU IO digital
                //
                for (int nIndex0 = (int)IntelOverclockMainboxDomainIDs.IA_CORE; nIndex0 <= (int)IntelOverclockMainboxDomainIDs.IO_DIGITAL; nIndex0++)
                {
                    // Modes are walked from PcuAdaptive down to Override. This relies on the
                    // enum's numeric order and puts each domain's adaptive entry ahead of its
                    // offset entry.
                    for (int nsIndex1 = (int)IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; nsIndex1 >= (int)IntelOverclockMainboxVoltageTargetModes.Override; nsIndex1--)
                    {
                        // System agent, I/O analog and I/O digital get only their Override entry;
                        // RetrieveBasicConfig has no adaptive branch for them.
                        if ((IntelOverclockMainboxDomainIDs)nIndex0 == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT && (IntelOverclockMainboxVoltageTargetModes)nsIndex1 == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            continue;
                        }

                        if ((IntelOverclockMainboxDomainIDs)nIndex0 == IntelOverclockMainboxDomainIDs.IO_ANALOG && (IntelOverclockMainboxVoltageTargetModes)nsIndex1 == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            continue;
                        }

                        if ((IntelOverclockMainboxDomainIDs)nIndex0 == IntelOverclockMainboxDomainIDs.IO_DIGITAL && (IntelOverclockMainboxVoltageTargetModes)nsIndex1 == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            continue;
                        }

                        TuningConfigData voltageConfigData = new TuningConfigData();
                        TuningValueRange voltageValueRanges = new TuningValueRange();

                        voltageConfigData.Type = TuningConfigDataType.Voltage;
                        voltageConfigData.IsUsingFormula = true;
                        // Entries start read-only; RetrieveBasicConfig turns editing on for the
                        // mode that matches the hardware state.
                        voltageConfigData.IsEditable = false;
                        voltageConfigData.Unit = "V";

                        // Build mailbox data.
                        // bit[20]=mode.
                        mailboxValue = (ulong)nsIndex1 << 20;
                        // bit[36]=field selector.
                        mailboxValue |= (ulong)0x1 << 36;
                        // bit[63]=run busy.
                        mailboxValue |= (ulong)0x1 << 63;
                        // bit[[47:40]]=domain ID.
                        mailboxValue |= ((ulong)nIndex0 << 40);

                        // Read back default setting.
                        m_overclockingMailboxManager.Write(mailboxValue);

                        // The Read replaces the request word with the reply. The reply, not the
                        // request, is what gets decoded.
                        m_overclockingMailboxManager.Read(out mailboxValue);

                        // The range must be filled and added before RetrieveBasicConfig runs,
                        // because that method reads ValueRanges[0].
                        this.RetrieveValueRange((IntelOverclockMainboxDomainIDs)nIndex0, (IntelOverclockMainboxVoltageTargetModes)nsIndex1, ref voltageValueRanges);

                        voltageConfigData.ValueRanges.Add(voltageValueRanges);

                        this.RetrieveBasicConfig((IntelOverclockMainboxDomainIDs)nIndex0, (IntelOverclockMainboxVoltageTargetModes)nsIndex1, mailboxValue, ref voltageConfigData);

                        pTunningConfigDatas.Add(voltageConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on both success and exception, so the lock never outlives this call.
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Retrieve ValueRanges.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="mode"></param>
        /// <param name="pTuningValueRange"></param>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            // The defaults give 0 to 0x800 in steps of 1, with Precision 0x400. Every domain and
            // mode not changed below keeps them.
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 0x800;
            pTuningValueRange.Increment = 1;      // Default value for most of elements.
            pTuningValueRange.Precision = 0x400;

            // On non-H8 platforms adaptive entries keep the default range, and raw mailbox values
            // are used directly as indexes into it.
            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                // Only IA, GT, LLC in H8 Chipset + CPU have their own ranges.
                if (this.IsH8Series == true)
                {
                    switch (command)
                    {
                        case IntelOverclockMainboxDomainIDs.IA_CORE:
                            pTuningValueRange.BaseValue = 922;
                            // On H8, IA core spans 922 to 1229, GT spans 922 to 1127, and the ring
                            // spans 973 to 1178.
                            pTuningValueRange.MaximumValue = 0x4CD; // 1229
                            break;
                        case IntelOverclockMainboxDomainIDs.GT:
                            pTuningValueRange.BaseValue = 922;
                            pTuningValueRange.MaximumValue = 1127;
                            break;
                        case IntelOverclockMainboxDomainIDs.LLC_RING:
                            pTuningValueRange.BaseValue = 973;
                            pTuningValueRange.MaximumValue = 1178;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Offsets are centred by subtracting 0x400. H8 gives 922-1024 = -102 up to
                // 1127-1024 = 103, and non-H8 gives -1024 up to 2048-1024 = 1024. Callers read
                // these bounds through int casts, so a base below zero is handled as signed.
                if (this.IsH8Series == true)
                {
                    pTuningValueRange.BaseValue = 922;
                    pTuningValueRange.MaximumValue = 1127;
                }

                pTuningValueRange.BaseValue -= 0x400;
                pTuningValueRange.MaximumValue -= 0x400;
            }
        }

        /// <summary>
        /// Retrieve element's basic configuration from the mailbox value.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="mode"></param>
        /// <param name="mailboxValue"></param>
        /// <param name="pTunningConfigData"></param>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, ulong mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            // caseType ends up true when the reply holds a nonzero offset. For IA, GT and ring
            // this makes exactly one entry of each adaptive/offset pair editable.
            bool caseType = false;
            ulong currentValue = 0;

            // check if an offset is set in bit[31:21]
            if (((mailboxValue & 0xFFE00000) >> 20) != 0)
            {
                caseType = true;
            }

            switch (command)
            {
                case IntelOverclockMainboxDomainIDs.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1100;
                        pTunningConfigData.Title = string.Format("CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        // The adaptive target is bits 18:8 of the reply. On non-H8 it is used
                        // directly as the index, so a raw 1024 gives 1024. On H8, 922 is
                        // subtracted first, so a raw 1024 becomes index 102 and maps back to
                        // 922+102 = 1024.
                        currentValue = (mailboxValue >> 8) & 0x7FF;

                        if (currentValue == 0)
                        {
                            currentValue = 0x0;
                            if (this.IsH8Series)
                            {
                                // A zero reply on H8 uses index 0xCD, which maps to 922+205 =
                                // 1127.
                                currentValue = 0xCD;
                            }
                        }
                        else if (this.IsH8Series)
                        {
                            // A nonzero raw value below 922 wraps here. Its int cast is negative,
                            // so no index matches, the target stays 0, and the base clamp raises
                            // it to 922.
                            currentValue -= 922;
                        }

                        if (!caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1101;
                        pTunningConfigData.Title = string.Format("CPU Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.GT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1102;
                        pTunningConfigData.Title = string.Format("CPU Graphics (VAXG)");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        currentValue = (mailboxValue >> 8) & 0x7FF;

                        if (currentValue == 0)
                        {
                            currentValue = 0x0;
                            if (this.IsH8Series)
                            {
                                // Index 0x66 maps to 922+102 = 1024.
                                currentValue = 0x66;
                            }
                        }
                        else if (this.IsH8Series)
                        {
                            currentValue -= 922;
                        }

                        if (!caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1103;
                        pTunningConfigData.Title = string.Format("CPU Graphics Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.LLC_RING:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1104;
                        pTunningConfigData.Title = string.Format("CPU RING");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        currentValue = (mailboxValue >> 8) & 0x7FF;
                        if (currentValue == 0)
                        {
                            currentValue = 0x0;
                            if (this.IsH8Series)
                            {
                                // Index 0x9B maps to 973+155 = 1128.
                                currentValue = 0x9B;
                            }
                        }
                        else if (this.IsH8Series)
                        {
                            // The ring range starts at 973 rather than 922, so its index is taken
                            // from that base.
                            currentValue -= 973;
                        }

                        if (!caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1105;
                        pTunningConfigData.Title = string.Format("CPU RING Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (caseType)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.SYSTEM_AGENT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1107;
                        pTunningConfigData.Title = string.Format("CPU System Agent");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        // These three domains have only an offset entry, and it is always
                        // editable, whatever caseType says.
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.IO_ANALOG:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1109;
                        pTunningConfigData.Title = string.Format("CPU I/O Analog");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.IO_DIGITAL:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x110B;
                        pTunningConfigData.Title = string.Format("CPU I/O Digital");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }
                    break;
                default:
                    break;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The offset is the 11-bit field at bits 31:21, with 0x400 as its sign bit. It is
                // turned into an index into the centred range built by RetrieveValueRange.
                currentValue = (mailboxValue >> 21) & 0x7ff;
                if (this.IsH8Series)
                {
                    if (currentValue == 0)
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            currentValue = 0xCD;
                        }
                        else
                        {
                            currentValue = 0x400;
                        }
                    }
                    else if (currentValue < 0x400)
                    {
                        // On H8 a positive offset n becomes index n+102, which maps to -102+n+102
                        // = n. For example, 5 gives index 107 and value 5.
                        currentValue += 0x66;
                    }
                    else
                    {
                        // This branch converts a negative H8 offset into an index at or below
                        // 0x66. For example, 0x7FE gives index 100, which is -2. The clamp keeps
                        // an offset past the bottom of the range at index 0.
                        currentValue &= 0x3FF;
                        currentValue = ~currentValue;
                        currentValue &= 0x3FF;
                        currentValue += 1;
                        currentValue = 0x66 - currentValue;
                        if (currentValue > 0x66)
                        {
                            currentValue = 0;
                        }
                    }
                }
                else
                {
                    // On non-H8, zero gives index 0x400, which maps to -1024+1024 = 0. A positive
                    // n gives index n+1024 and value n. A negative field such as 0x7FE gives index
                    // 0x3FE = 1022, which maps to -1024+1022 = -2.
                    if (currentValue == 0)
                    {
                        currentValue = 0x400;
                    }
                    else if (currentValue < 0x400)//1024
                    {
                        currentValue += 0x400;
                    }
                    else
                    {
                        currentValue &= 0x3FF;
                    }
                }
            }

            // Relies on RetrieveVoltageData having added the range before this call.
            TuningValueRange tempTuningValueRange = pTunningConfigData.ValueRanges[0];
            uint pTargetValue = 0;

            // The index becomes Base + index × Increment, or 0 when it falls outside the range.
            this.RetrieveCurrentValueFromValueRange((int)currentValue, ref tempTuningValueRange, ref pTargetValue);

            // The int casts make the comparison signed, which matters for the negative offset
            // bases.
            if ((int)pTargetValue > (int)tempTuningValueRange.MaximumValue)
            {
                pTargetValue = tempTuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Offset bases can be below zero, so this clamp compares as signed. The adaptive
                // branch compares unsigned, where the bases are never negative.
                if ((int)tempTuningValueRange.BaseValue > (int)pTargetValue)
                {
                    pTargetValue = tempTuningValueRange.BaseValue;
                }
            }
            else
            {
                if (pTargetValue < tempTuningValueRange.BaseValue)
                {
                    pTargetValue = tempTuningValueRange.BaseValue;
                }
            }

            // Default and current get the same decoded value, so the default reflects the hardware
            // state at read time.
            pTunningConfigData.DefaultValue = pTargetValue;
            pTunningConfigData.CurrentValue = pTargetValue;
        }

        /// <summary>
        /// Retrieve elemnt's current value from its index in the value range.
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="pTuningValueRange"></param>
        /// <param name="pTargetValue"></param>
        private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref uint pTargetValue)
        {
            // The result comes from a linear walk: index k gives Base + k × Increment. Increment
            // must be positive for the walk to end.
            int itemIndex = 0;

            pTargetValue = 0;

            // The upper bound is exclusive. An index whose value would reach MaximumValue, or a
            // negative index, finds nothing and leaves 0.
            for (int vIndex = (int)pTuningValueRange.BaseValue; vIndex < (int)pTuningValueRange.MaximumValue; vIndex = vIndex + (int)pTuningValueRange.Increment)
            {
                if (itemIndex == targetIndex)
                {
                    pTargetValue = (uint)vIndex;
                    break;
                }
                else
                {
                    itemIndex++;
                }
            }
        }

        /// <summary>
        /// Update vcore/gt/llc/VAXG/SA
        /// </summary>
        /// <param name="pSaveTunningConfigDatas"></param>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // These start at IA core and Override, and each recognised id in the switch resets
            // them.
            IntelOverclockMainboxVoltageTargetModes overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDs domainId = IntelOverclockMainboxDomainIDs.IA_CORE;
            ulong writeMailboxData = 0;
            ulong voltageValue = 0;
            ulong voltageFlag = 0;
            // If the lock is refused, nothing is written and the call returns without any error.
            if (m_overclockingMailboxManager.Lock(false) == false)
            {
                return;
            }
            try
            {
                foreach (SaveTunningConfigData setting in pSaveTunningConfigDatas)
                {
                    // Only editable entries are written. After a read, that is the one entry of
                    // each adaptive/offset pair that matches the hardware state, plus the offset
                    // entries of system agent and I/O.
                    if (setting.IsEditable)
                    {
                        switch (setting.ApplicationId)
                        {
                            case 0x1100:
                                domainId = IntelOverclockMainboxDomainIDs.IA_CORE;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                            case 0x1101:
                                domainId = IntelOverclockMainboxDomainIDs.IA_CORE;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x1102:
                                domainId = IntelOverclockMainboxDomainIDs.GT;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                            case 0x1103:
                                domainId = IntelOverclockMainboxDomainIDs.GT;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x1104:
                                domainId = IntelOverclockMainboxDomainIDs.LLC_RING;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                            case 0x1105:
                                domainId = IntelOverclockMainboxDomainIDs.LLC_RING;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x1107:
                                domainId = IntelOverclockMainboxDomainIDs.SYSTEM_AGENT;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x1109:
                                domainId = IntelOverclockMainboxDomainIDs.IO_ANALOG;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x110B:
                                domainId = IntelOverclockMainboxDomainIDs.IO_DIGITAL;
                                overclockingMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            default:
                                break;
                        }

                        voltageFlag = 0;
                        writeMailboxData = 0;

                        // The power entry 0x2000 ANDs to 0 and is skipped here; 0x1100 through
                        // 0x110B all pass.
                        if ((setting.ApplicationId & 0x1100) == 0x1100)
                        {
                            if (overclockingMode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                // The value is cut to the 11-bit field. A negative offset stored
                                // as two's complement, such as -2, keeps only 0x7FE.
                                voltageValue = setting.CurrentValue & 0x7FF;

                                // 0x1100000000 is 0x11 in bits 39:32. The domain goes in bits
                                // 47:40, busy in bit 63, and the offset in bits 31:21.
                                writeMailboxData = 0x1100000000;
                                writeMailboxData |= ((ulong)domainId << 40);
                                writeMailboxData |= (ulong)0x1 << 63;

                                writeMailboxData |= (voltageValue << 21);

                                voltageFlag = 0;

                                // This is the same read request RetrieveVoltageData sends. The
                                // current low bits of the reply are merged into the write, so
                                // fields this entry does not set keep their hardware values.
                                voltageFlag |= ((ulong)0x1 << 36);
                                voltageFlag |= ((ulong)domainId << 40);
                                voltageFlag |= (ulong)0x1 << 63;

                                m_overclockingMailboxManager.Write(voltageFlag);

                                m_overclockingMailboxManager.Read(out voltageFlag);

                                // With a zero offset, only bits 19:0 of the reply are kept, so the
                                // mode bit 20 goes out cleared. A nonzero offset also keeps bit
                                // 20.
                                if (voltageValue == 0)
                                {
                                    voltageFlag &= 0xFFFFF;
                                }
                                else
                                {
                                    voltageFlag &= 0x1FFFFF;
                                }

                                writeMailboxData |= voltageFlag;
                            }
                            else
                            {
                                //LLC/SA/IO can not be set Adaptive,so only be set offset.
                                if (domainId == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT || domainId == IntelOverclockMainboxDomainIDs.IO_ANALOG || domainId == IntelOverclockMainboxDomainIDs.IO_DIGITAL)
                                {
                                    // These domains are written only through their Override
                                    // entries, so this skips the final Write as well.
                                    continue;
                                }

                                // The adaptive target is placed unmasked at bit 8, together with
                                // mode bit 20, command 0x11 and the domain.
                                voltageValue = setting.CurrentValue;
                                writeMailboxData = (ulong)0x1 << 20;
                                writeMailboxData |= (ulong)0x11 << 32;
                                writeMailboxData |= (ulong)domainId << 40;
                                writeMailboxData |= (ulong)0x1 << 63;

                                writeMailboxData |= (voltageValue << 8);

                                voltageFlag = 0;

                                voltageFlag |= ((ulong)0x1 << 36);
                                voltageFlag |= (ulong)domainId << 40;
                                voltageFlag |= (ulong)0x1 << 63;

                                m_overclockingMailboxManager.Write(voltageFlag);

                                m_overclockingMailboxManager.Read(out voltageFlag);

                                // A zero target keeps only reply bits 7:0 and forces bit 20 off. A
                                // nonzero target keeps reply bits 7:0 and bit 20, alongside the
                                // bit 20 set above.
                                if (voltageValue == 0)
                                {
                                    voltageFlag &= 0xFF;

                                    writeMailboxData |= voltageFlag;
                                    writeMailboxData &= 0xFFFFFFFFFFEFFFFF;
                                }
                                else
                                {
                                    voltageFlag &= 0x1000FF;

                                    writeMailboxData |= voltageFlag;
                                }
                            }

                            // Each handled entry costs one read request, one read and this single
                            // merged write.
                            m_overclockingMailboxManager.Write(writeMailboxData);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Released in finally, so an exception from any write still frees the mailbox.
                m_overclockingMailboxManager.Unlock();
            }
        }
        #endregion
    }
    #endregion
}
