/*
 * Reads and writes CPU core voltage settings and a power limit, and turns them to and from
 * TuningConfigData and SaveTunningConfigData entries. Voltage reads loop over domain and
 * target-mode pairs, each asking the overclocking mailbox MSR for a domain's settings by writing a
 * request and then reading the reply from the same MSR. RetrieveValueRange then fixes a value
 * range, and RetrieveBasicConfig turns the reply's raw fields into an index that
 * RetrieveCurrentValueFromValueRange maps onto that range. Voltage writes go the other way: an
 * ApplicationId picks the domain and mode, the current settings are read back, the new field is
 * merged in, and the result is committed to the mailbox. The power limit is a 15-bit field read
 * from a memory-mapped register block, and on write it is also copied into both halves of
 * MSR_POWER_LIMIT. Each public Get/Set method only calls one private routine and rethrows whatever
 * it raises.
 */
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Overclock;
using Norrano.NativeAPI;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    ///	Intel Haswell-E CPU voltage control class.
    /// </summary>
    class IntelCpuVoltageHaswellE : IntelCpuVoltageHaswell
    {
        private VoltageControl m_voltageMgr;    // VeldeNo voltage manager instance.

        // MSRs address
        private const UInt32 MSR_POWER_SKU_UNIT = 0x060E;      // Intel power SKU unit address.
        /// <summary>
        /// UpdatePowerData replaces two 15-bit fields in this MSR, bits 0–14 and bits 32–46, with
        /// the same value and keeps every other bit.
        /// </summary>
        private const UInt32 MSR_POWER_LIMIT = 0x0610;      // Intel power limit address.

        // UEFI overclock interface
        private const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x150;    // Overclocking mailbox address.

        /// <summary>
        /// Only bits 17–19 of this MSR are read, once, in the constructor, to set bKSKU_CPU.
        /// </summary>
        private const UInt32 MSR_FLEX_RATIO = 0x194;    // Flex ratio MSR offset.

        // Sub command for overclocking mailbox.
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x00000010;    // Sub command to get overclocking voltage settings (SVID mode).
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x00000011;   // Sub command to commit overclocking voltage settings (SVID mode).
        private const UInt32 OVERCLOCKING_SVID_COMMAND_READ = 0x00000012;   // Sub command to get overclocking SVID offset/override settings.
        private const UInt32 OVERCLOCKING_SVID_COMMAND_WRITE = 0x00000013;  // Sub command to commit overclocking SVID offset/override settings.

        // Application ID
        private const byte APPID_VCCIN = 0x5D;  // VCCIN application ID, special case, not a part of CPU voltage control.
        private const UInt32 VAL_PCIE_BASE_ADDRESS = 0x80000000;    // For other PCIe device (0:0:0 device), PCIE_BASE_ADDRESS address should be 0x80000000 if 256MB PCIE MMCFG.

        /// <summary>
        /// True only when bits 17–19 of MSR_FLEX_RATIO are all set, that is, when the extracted
        /// 3-bit field equals 7.
        /// </summary>
        private Boolean bKSKU_CPU;  // For Base clock fixed at 100MHz? For KSKU cpu, return TRUE.

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelCpuVoltageHaswellE"/> class.
        /// </summary>
        public IntelCpuVoltageHaswellE()
        {
            // Scratch values for the flex-ratio read below.
            UInt64 qwValueRead = 0;
            UInt64 qwValueMask = 0;
            UInt64 qwValueMasked = 0;
            Int32 nRatio = 0;

            List<TuningConfigData> lstTunningConfigDatas = new List<TuningConfigData>();
            SeriesChipsets scInfo = SeriesChipsets.Unknow;

            Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref scInfo);
            // Initialize VoltageControl instance.
            m_voltageMgr = new VoltageControl();
            m_voltageMgr.GetData(ref lstTunningConfigDatas);

            // Retrive current CPU ratio.
            NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out qwValueRead);
            // The mask 0x7 << 17 is 0xE0000, which selects bits 17–19; shifting right by 17 brings
            // them to 0–7, so a read of 0x000E0000 yields 7.
            qwValueMask = 0x7 << 17;
            qwValueMasked = qwValueRead & qwValueMask;
            nRatio = (Int32)(qwValueMasked >> 17);

            // Any other field value, 0 through 6, leaves the flag false.
            if(nRatio == 0x7)
            {
                bKSKU_CPU = true;
            }
            else
            {
                bKSKU_CPU = false;
            }
        }

        /// <summary>
        /// Updates CPU voltage data to hardware.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The instance of SaveTunningConfigData list.</param>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Exceptions from the private routine pass through unchanged, so the caller sees the
            // original exception and stack trace.
            try
            {
                UpdateVoltageData(ref pSaveTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves current CPU voltage data from hardware.
        /// </summary>
        /// <param name="pTunningConfigDatas">The instance of TunningConfigData list.</param>
        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // The caller's list is replaced, not added to, because RetrieveVoltageData clears it
            // first.
            try
            {
                RetrieveVoltageData(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates CPU power data to hardware.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The instance of SaveTunningConfigData list.</param>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                // Only entries with ApplicationId 0x2000 and IsEditable set have any effect; see
                // UpdatePowerData.
                UpdatePowerData(ref pSaveTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves current CPU power data from hardware.
        /// </summary>
        /// <param name="pTunningConfigDatas">The instance of TunningConfigData list.</param>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // On a failed memory mapping the list comes back empty instead of throwing.
                RetrievePowerData(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves current CPU power data from hardware.
        /// </summary>
        /// <param name="pTunningConfigDatas">The instance of TunningConfigData list.</param>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 qwValueRead = 0;
            // Replaced by the low four bits of MSR_POWER_SKU_UNIT before it is used.
            UInt32 dwPowerUnit = 0x00000001;

            // Clearing first makes the list hold at most the single power entry built here.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                // The same address is mapped in UpdatePowerData; its first 32-bit word holds the
                // limit in bits 0–14.
                UInt32 dwPowerLimitAddress = 0x8FFF00E8;        // Memory mapped power limit registers.
                UInt64 QWORD = 0;

                UInt32 dwPowerLimit = 0;									// power limit 1

                TuningConfigData dataPowerLimit = new TuningConfigData();
                TuningValueRange rangePowerLimit = new TuningValueRange();

                // Initialize target configure data.
                dataPowerLimit.Type = TuningConfigDataType.OC_Power;
                dataPowerLimit.IsUsingFormula = true;
                dataPowerLimit.IsEditable = true;
                dataPowerLimit.Unit = "W";

                NativeYccMethods.ReadMSR(MSR_POWER_SKU_UNIT, out qwValueRead);
                // Only the low four bits are kept and used as a power-of-two exponent, so a field
                // of 3 gives Precision 2^3 = 8.
                dwPowerUnit = (UInt32)(qwValueRead & 0xf);

                // Base TDP
                rangePowerLimit.BaseValue = 296;

                // Maximum TDP HEX = 0x7FFF     DEC = 32767
                rangePowerLimit.MaximumValue = 32767;

                // Math.Pow returns a double, which is cast back to an unsigned integer; with four
                // bits the result is at most 2^15.
                rangePowerLimit.Precision = (UInt32)System.Math.Pow(2, dwPowerUnit);
                rangePowerLimit.Increment = 1;

                dataPowerLimit.ValueRanges.Add(rangePowerLimit);
                // UpdatePowerData matches on this same ApplicationId, so the two values must stay
                // in step.
                dataPowerLimit.ApplicationId = 0x2000;

                dataPowerLimit.Title = string.Format("Power Limit");
                dataPowerLimit.Hint = string.Format("{0} displayed for this element in the user interface", dataPowerLimit.Title);
                dataPowerLimit.IsAutoOption = false;

                // Set "Power Limit" default value.
                dataPowerLimit.DefaultValue = 1120;

                // Eight bytes are mapped, although only the first 32-bit word is read here.
                QWORD = NativeYccMethods.MapMemEx(dwPowerLimitAddress, 8);
                // A zero mapping handle ends the method before the entry is added, leaving the
                // list empty.
                if(QWORD == 0)
                {
                    return;
                }

                unsafe
                {
                    UInt32* pVal32 = (UInt32*)QWORD;
                    // Keeps bits 0–14, so a register value of 0x00DD8460 gives 0x0460 = 1120.
                    dwPowerLimit = (*pVal32) & 0x00007fff;
                }
                // The mapping is released before the entry is stored, so nothing keeps the pointer
                // afterwards.
                NativeYccMethods.UnMapMemEx(QWORD);

                dataPowerLimit.CurrentValue = dwPowerLimit;
                pTunningConfigDatas.Add(dataPowerLimit);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates CPU power data to hardware.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The instance of powerTunningConfigData list.</param>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Scratch values for the read-modify-write sequences below.
            UInt64 qwValueRead = 0;
            UInt64 qwValueMask = 0;
            UInt64 qwValueMasked = 0;
            UInt32 dwPowerLimitAddress = 0x8FFF00E8;        // Memory mapped power limit registers.
            UInt64 QWORD = 0;

            try
            {
                unsafe
                {
                    UInt32* pVal32;

                    // Each editable entry with ApplicationId 0x2000 triggers a full write; entries
                    // with any other id, or not editable, are passed over.
                    foreach (SaveTunningConfigData dataPower in pSaveTunningConfigDatas)
                    {
                        if (dataPower.IsEditable)
                        {
                            switch (dataPower.ApplicationId)
                            {
                                case 0x2000:
                                    // A fresh mapping is made per matching entry and released
                                    // within the same case.
                                    QWORD = NativeYccMethods.MapMemEx(dwPowerLimitAddress, 8);
                                    // A zero handle returns at once, skipping any later entries
                                    // and the MSR write for this one.
                                    if (QWORD == 0)
                                    {
                                        return;
                                    }

                                    pVal32 = (UInt32*)QWORD;

                                    // Keeps bits 15–31 of the current word and ORs the new value
                                    // into bits 0–14; with 0x00DD8460 and a new value of 1000
                                    // (0x3E8), the word becomes 0x00DD83E8.
                                    qwValueRead = (*pVal32) & 0xffff8000;
                                    qwValueMasked = dataPower.CurrentValue;

                                    qwValueMasked |= qwValueRead;
                                    *pVal32 = (UInt32)qwValueMasked;

                                    qwValueMasked = 0;
                                    // The second 32-bit word, four bytes further on, gets the same
                                    // 15-bit replacement with the same value.
                                    pVal32 = (UInt32*)(QWORD+0x4);

                                    qwValueRead = (*pVal32) & 0xffff8000;
                                    qwValueMasked = dataPower.CurrentValue;

                                    qwValueMasked |= qwValueRead;
                                    *pVal32 = (UInt32)qwValueMasked;
                                    // The mapping is released only after both words are written.
                                    NativeYccMethods.UnMapMemEx(QWORD);

                                    qwValueMasked = 0;
                                    NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out qwValueRead);

                                    // The mask clears bits 0–14 and 32–46 and keeps every other
                                    // bit of the MSR.
                                    qwValueRead = qwValueRead & 0xffff8000ffff8000;
                                    qwValueMasked = dataPower.CurrentValue;

                                    qwValueRead = qwValueRead | qwValueMasked;
                                    // The same value goes into the upper field, so a value of
                                    // 0x3E8 sets both bits 0–14 and bits 32–46 to 0x3E8.
                                    qwValueRead |= qwValueMasked << 32;
                                    NativeYccMethods.WriteMSR(MSR_POWER_LIMIT, ref qwValueRead);

                                    break;
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves current CPU voltage data from hardware.
        /// </summary>
        /// <param name="pTunningConfigDatas">The instance of TunningConfigData list.</param>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Holds the mailbox request before the write, then the reply after the read.
            UInt64 qwValueRead = 0;

            // Clearing first means the result holds only the entries built in this call.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                // The outer loop walks the domain enum values from IA_CORE through IO_DIGITAL in
                // order.
                for (OverclockMainboxDomainID mailboxCommand = OverclockMainboxDomainID.IA_CORE; mailboxCommand <= OverclockMainboxDomainID.IO_DIGITAL; mailboxCommand++)
                {
                    // Within a domain, the loop runs from PcuAdaptive down to Override, so entries
                    // come out in that mode order.
                    for (OverclockMainboxVoltageTargetMode mailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive; mailboxMode >= OverclockMainboxVoltageTargetMode.Override; mailboxMode--)
                    {
                        // The System Agent domain yields only an Override entry.
                        if (mailboxCommand == OverclockMainboxDomainID.SYSTEM_AGENT && mailboxMode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                        {
                            continue;
                        }

                        // These domains yield no entry in either mode.
                        if (mailboxCommand == OverclockMainboxDomainID.IO_ANALOG || mailboxCommand == OverclockMainboxDomainID.IO_DIGITAL || mailboxCommand == OverclockMainboxDomainID.GT)
                        {
                            continue;
                        }

                        TuningConfigData dataOC = new TuningConfigData();
                        TuningValueRange rangeOC = new TuningValueRange();

                        // Initialize target configure data.
                        dataOC.Type = TuningConfigDataType.OC_Voltage;
                        dataOC.IsUsingFormula = true;
                        // Starts read-only; RetrieveBasicConfig sets it to editable depending on
                        // the domain, the mode and the reply's offset field.
                        dataOC.IsEditable = false;
                        dataOC.Unit = "V";

                        // Generate IXTELIO_VELDENO_CPU_UV_OC_MAILBOXADDR value.
                        qwValueRead = (UInt64)(mailboxMode) << 20;  // Target Mode
                        qwValueRead |= 0x0000001000000000;  // Unknow, but it is seemed that, if not set. We will get EAX=0x86  after we write mailbox then read these then check the validity.
                        qwValueRead |= ((UInt64)(mailboxCommand)) << 40;   // Target domain
                        // Bit 63 carries the mailbox function; the domain sits at bit 40 and the
                        // target mode at bit 20.
                        qwValueRead |= ((UInt64)(OverclockMainboxFunction.WRITE)) << 63;   // Write function

                        // Writing the request must come before the read, because the reply is then
                        // read from the same MSR.
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref qwValueRead);

                        NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out qwValueRead);

                        // The range has to be filled and added before RetrieveBasicConfig runs,
                        // because that method reads ValueRanges[0].
                        RetrieveValueRange(mailboxCommand, mailboxMode, ref rangeOC);

                        dataOC.ValueRanges.Add(rangeOC);

                        RetrieveBasicConfig(mailboxCommand, mailboxMode, qwValueRead, ref dataOC);

                        pTunningConfigDatas.Add(dataOC);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves value range from mailbox command(via MSR 150).
        /// </summary>
        /// <param name="command">Overclock mailbox command.</param>
        /// <param name="mode">Overclock mailbox target mode.</param>
        /// <param name="pTuningValueRange">The instance of TuningValueRange.</param>
        private void RetrieveValueRange(OverclockMainboxDomainID command, OverclockMainboxVoltageTargetMode mode, ref TuningValueRange pTuningValueRange)
        {
            // OC
            pTuningValueRange.BaseValue = 0;
            // These defaults, 0 to 2048 with step 1 and Precision 1024, hold for any pair not
            // matched below.
            pTuningValueRange.MaximumValue = 2048;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1024;

            // v2. IA Core.
            if (command == OverclockMainboxDomainID.IA_CORE && mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                // The IA core adaptive target is given 1742 steps from 0.
                pTuningValueRange.MaximumValue = 1742;
            }

            if (command == OverclockMainboxDomainID.LLC_RING && mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                // The ring adaptive target is given 1640 steps from 0.
                pTuningValueRange.MaximumValue = 1640;
            }

            // when Override Mode, the range is shifted to a signed offset.
            if (mode == OverclockMainboxVoltageTargetMode.Override)
            {
                // Override replaces any earlier setting; after the subtraction the range is -307
                // up to 616 when read as signed 32-bit, as RetrieveBasicConfig reads it.
                pTuningValueRange.BaseValue = 717;
                pTuningValueRange.MaximumValue = 1640;

                // Index 307 then lands on an offset of 0, which matches the 307 shift applied to
                // raw offsets in RetrieveBasicConfig.
                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }
        }

        /// <summary>
        /// Retrieves basic configuration from returned mailbox value.
        /// </summary>
        /// <param name="command">Overclock mailbox command.</param>
        /// <param name="mode">Overclock mailbox target mode.</param>
        /// <param name="mailboxValue">Overclock mailbox value.</param>
        /// <param name="pTunningConfigData">The instance of TunningConfigData.</param>
        private void RetrieveBasicConfig(OverclockMainboxDomainID command, OverclockMainboxVoltageTargetMode mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            Boolean bLockFlag;
            UInt64 valueIndex = 0;

            //	while write mailbox, must lock voltage, or update fail.
            bLockFlag = false;
            // The mask 0xFFE00000 selects bits 21–31, the same 11-bit field that is later read as
            // the Override offset, so the flag is set whenever that raw offset is nonzero.
            if (((mailboxValue & 0xFFE00000) >> 20) != 0)
            {
                bLockFlag = true;
            }

            // Retrieve type name.
            switch (command)
            {
                // IA CORE
                case OverclockMainboxDomainID.IA_CORE:
                    {
                        if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                        {
                            pTunningConfigData.ApplicationId = 0x1100;
                            pTunningConfigData.Title = string.Format("CPU Vcore");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsAutoOption = true;

                            // The adaptive target is the 11-bit field at bits 8–18, so a reply of
                            // 0x00066600 gives index 0x666 = 1638.
                            valueIndex = (mailboxValue >> 8) & 0x7ff;
                            if (!bLockFlag)
                            {
                                // An adaptive entry is editable only while the raw offset field is
                                // zero.
                                pTunningConfigData.IsEditable = true;
                            }
                        }
                        else if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            pTunningConfigData.ApplicationId = 0x1101;
                            pTunningConfigData.Title = string.Format("CPU Vcore Offset");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsSignSymbol = true;

                            if (valueIndex == 0)
                            {
                                valueIndex += 307;  /// the base after Convert is 0.5v 307
                            }
                            // An Override entry is editable only while the raw offset field is
                            // nonzero, the reverse of the adaptive rule above.
                            if (bLockFlag)
                            {
                                pTunningConfigData.IsEditable = true;
                            }
                        }
                    }
                    break;
                // LLC RING
                case OverclockMainboxDomainID.LLC_RING:
                    {
                        if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                        {
                            pTunningConfigData.ApplicationId = 0x1104;
                            pTunningConfigData.Title = string.Format("CPU RING");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsAutoOption = true;

                            valueIndex = (mailboxValue >> 8) & 0x7ff;
                            if (!bLockFlag)
                            {
                                pTunningConfigData.IsEditable = true;
                            }
                        }
                        else if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            pTunningConfigData.ApplicationId = 0x1105;
                            pTunningConfigData.Title = string.Format("CPU RING Offset");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsSignSymbol = true;

                            if (valueIndex == 0)
                            {
                                valueIndex += 307;  /// the base after Convert is 0.5v 307
                            }
                            if (bLockFlag)
                            {
                                pTunningConfigData.IsEditable = true;
                            }
                        }
                    }
                    break;
                // Only an Override entry is built for this domain, and it is made editable
                // whatever the offset field holds.
                case OverclockMainboxDomainID.SYSTEM_AGENT:
                    {
                        if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            pTunningConfigData.ApplicationId = 0x1107;
                            pTunningConfigData.Title = string.Format("CPU System Agent");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsEditable = true;
                            pTunningConfigData.IsSignSymbol = true;

                            if (valueIndex == 0)
                            {
                                valueIndex += 307;  /// the base after Convert is 0.5v 307
                            }
                        }
                    }
                    break;
                // CPU I/O Analog voltage
                case OverclockMainboxDomainID.IO_ANALOG:
                    {
                        // ApplicationId 0x1109 maps back to IO_ANALOG in Override mode in
                        // UpdateVoltageData.
                        if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            pTunningConfigData.ApplicationId = 0x1109;
                            pTunningConfigData.Title = string.Format("CPU I/O Analog");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsEditable = true;
                            pTunningConfigData.IsSignSymbol = true;
                        }
                    }
                    break;
                // CPU I/O Digital voltage
                case OverclockMainboxDomainID.IO_DIGITAL:
                    {
                        if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            // ApplicationId 0x110B maps back to IO_DIGITAL in Override mode in
                            // UpdateVoltageData.
                            pTunningConfigData.ApplicationId = 0x110B;
                            pTunningConfigData.Title = string.Format("CPU I/O Digital");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsEditable = true;
                            pTunningConfigData.IsSignSymbol = true;
                        }
                    }
                    break;
                // Any other domain gets no ApplicationId or title here, and its index stays 0
                // unless the Override step below sets one.
                default:
                    break;
            }

            if (mode == OverclockMainboxVoltageTargetMode.Override)
            {
                // In Override mode this read sets the index that is used from here on.
                valueIndex = (mailboxValue >> 21) & 0x7ff;

                // A raw zero maps to index 307, which is an offset of 0 with Base -307. Raw values
                // 1..1023 add 307, so raw 50 gives index 357, an offset of +50. From 1024 up the
                // value is a negative 11-bit two's-complement offset and gets the same shift, so
                // raw 1751 (-297) gives index 10; one below the range is held at index 0.
                if (valueIndex == 0)
                {
                    valueIndex = 307; // the base after Convert is 0.5v 307
                }
                else if (valueIndex < 1024)
                {
                    valueIndex = (valueIndex + 307);
                }
                else if (valueIndex >= 1024)
                {
                    valueIndex = (valueIndex + 307 >= 0x800) ? (valueIndex + 307) - 0x800 : 0;
                }
            }

            // The caller must have added a range before calling; an empty ValueRanges list makes
            // this indexer throw.
            TuningValueRange rangeTuningValue = pTunningConfigData.ValueRanges[0];
            UInt32 targetValue = 0;

            // The index is turned into a value as BaseValue + index × Increment; with base -307,
            // index 357 gives 50, and with base 0, index 1638 gives 1638.
            RetrieveCurrentValueFromValueRange((Int32)valueIndex, ref rangeTuningValue, ref targetValue);

            // The signed check keeps negative offsets, which are large when read unsigned, from
            // being clamped to the maximum.
            if (targetValue > rangeTuningValue.MaximumValue && (Int32)targetValue > 0)
            {
                targetValue = rangeTuningValue.MaximumValue;    // Force to maximum.
            }

            if (mode == OverclockMainboxVoltageTargetMode.Override)
            {
                // A signed comparison, so base -307 is below a target of -297 and the target is
                // kept.
                if ((Int32)rangeTuningValue.BaseValue > (Int32)targetValue)
                {
                    targetValue = rangeTuningValue.BaseValue;
                }
            }
            else
            {
                // An index past the end of the range makes the lookup return 0; here that is
                // raised to the base, so for the IA core adaptive range (base 0) an index of 1800
                // ends as 0.
                if (targetValue < rangeTuningValue.BaseValue)
                {
                    targetValue = rangeTuningValue.BaseValue;   // Force to base.
                }
            }

            // Default and current values are the same hardware value at this point.
            pTunningConfigData.DefaultValue = targetValue;      // Temporarily shows default as current value.
            pTunningConfigData.CurrentValue = targetValue;
        }

        /// <summary>
        /// Retrieves current value from value range structure via target index.
        /// </summary>
        /// <param name="targetIndex">Target index that should use for retrieve the target value.</param>
        /// <param name="pTuningValueRange">The instance of TuningValueRange.</param>
        /// <param name="pTargetValue">The target value that user want to know.</param>
        private void RetrieveCurrentValueFromValueRange(Int32 targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
        {
            // Counts the steps walked so far, to compare with targetIndex.
            Int32 tmpIndex = 0;

            // Stays 0 if the loop ends before reaching targetIndex, which RetrieveBasicConfig then
            // raises to the base.
            pTargetValue = 0;

            // The loop starts at the base read as signed and stops before MaximumValue, so only
            // indexes 0 through (Max − Base)/Increment − 1 find a value; with -307 to 616 that is
            // 0 through 922.
            for(Int32 m = (Int32)pTuningValueRange.BaseValue; m < pTuningValueRange.MaximumValue; m += (Int32)pTuningValueRange.Increment)
            {
                if(tmpIndex != targetIndex)
                {
                    tmpIndex ++;
                    continue;
                }

                // A signed result is stored as its unsigned bit pattern, so -50 is kept as
                // 0xFFFFFFCE.
                pTargetValue = (UInt32)m;
                break;
            }
        }

        /// <summary>
        /// Updates current CPU voltage settings via overclocking mailbox(via MSR 150).
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The instance of SaveTunningConfigData list.</param>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Domain and mode are not reset between entries; each matched ApplicationId overwrites
            // both before they are used.
            OverclockMainboxVoltageTargetMode mailboxMode = OverclockMainboxVoltageTargetMode.Override;
            OverclockMainboxDomainID mailboxCommand = OverclockMainboxDomainID.IA_CORE;
            UInt64 qwValueRead = 0;
            UInt64 mailboxValue = 0;
            UInt64 currentValue = 0;

            try
            {
                foreach (SaveTunningConfigData dataVoltageSetting in pSaveTunningConfigDatas)
                {
                    // Entries that are not editable are passed over without any mailbox access.
                    if (dataVoltageSetting.IsEditable)
                    {
                        // Determine voltage control type and its voltage target mode.
                        switch (dataVoltageSetting.ApplicationId)
                        {
                            // These two ids move straight on to the next entry before any mailbox
                            // access.
                            case 0x1102:
                                continue;
                            case 0x1103:
                                continue;
                            case 0x1101:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.IA_CORE;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                }
                                break;
                            case 0x1100:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.IA_CORE;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive;
                                }
                                break;
                            case 0x1105:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.LLC_RING;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                }
                                break;
                            case 0x1104:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.LLC_RING;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive;
                                }
                                break;
                            case 0x1107:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.SYSTEM_AGENT;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                }
                                break;
                            case 0x1109:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.IO_ANALOG;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                }
                                break;
                            case 0x110B:
                                {
                                    mailboxCommand = OverclockMainboxDomainID.IO_DIGITAL;
                                    mailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                }
                                break;
                        }

                        qwValueRead = 0;
                        mailboxValue = 0;

                        // Only ids with both bits 0x1000 and 0x0100 set are written; 0x2000, for
                        // example, fails the test and is skipped.
                        if ((dataVoltageSetting.ApplicationId & 0x1100) == 0x1100)
                        {
                            // Generate mailbox command to inform mailbox that we want to change voltage control settings.
                            if (mailboxMode == OverclockMainboxVoltageTargetMode.Override)
                            {
                                // Keeps the low 11 bits, the width of the offset field, so a
                                // setting holding -50 as a 32-bit pattern becomes 0x7CE, which the
                                // read side turns back into -50.
                                currentValue = dataVoltageSetting.CurrentValue & 0x000007ff;

                                // The 0x11 at bit 32 equals OVERCLOCKING_VOLTAGE_COMMAND_WRITE;
                                // the read request below uses 0x10, which equals
                                // OVERCLOCKING_VOLTAGE_COMMAND_READ.
                                qwValueRead |= 0x0000001100000000;
                                qwValueRead |= ((UInt64)(mailboxCommand)) << 40;   // Target domain
                                qwValueRead |= ((UInt64)(OverclockMainboxFunction.WRITE)) << 63;   // Write function
                                // The offset goes in bits 21–31, the same field
                                // RetrieveBasicConfig reads with a shift of 21.
                                qwValueRead |= currentValue << 21;

                                // Read current settings of the target domain via mailbox.
                                mailboxValue |= 0x0000001000000000;
                                mailboxValue |= ((UInt64)(mailboxCommand)) << 40;
                                mailboxValue |= ((UInt64)(OverclockMainboxFunction.WRITE)) << 63;
                                // Writing the read request and then reading the same MSR returns
                                // the domain's current settings; this has to happen before they
                                // are merged in below.
                                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxValue);
                                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxValue);

                                // With a zero offset, bits 0–19 of the reply are kept and bit 20
                                // is dropped.
                                if (currentValue == 0)
                                {
                                    mailboxValue &= 0x000fffff;
                                }
                                else
                                {
                                    // With a nonzero offset, bits 0–20 of the reply are kept, so
                                    // the current adaptive target and the reply's bit 20 carry
                                    // over.
                                    mailboxValue &= 0x001fffff;
                                }

                                // The reply's upper bits were masked off, so they cannot overwrite
                                // the new offset or the command fields.
                                qwValueRead |= mailboxValue;
                            }
                            else
                            {
                                // These command not support.
                                if (mailboxCommand == OverclockMainboxDomainID.SYSTEM_AGENT || mailboxCommand == OverclockMainboxDomainID.IO_ANALOG || mailboxCommand == OverclockMainboxDomainID.IO_DIGITAL)
                                {
                                    continue;
                                }

                                // The adaptive target goes in at bit 8 without masking.
                                currentValue = dataVoltageSetting.CurrentValue;

                                // Bit 20 is set for adaptive mode, matching the bit-20 mode field
                                // used when reading.
                                qwValueRead = 0x0000000000100000;   // Adaptive target mode
                                qwValueRead |= 0x0000001100000000;
                                qwValueRead |= ((UInt64)(mailboxCommand)) << 40;   // Target domain
                                qwValueRead |= ((UInt64)(OverclockMainboxFunction.WRITE)) << 63;   // Write function
                                // A target of 1638 (0x666) adds 0x66600 to the low word.
                                qwValueRead |= currentValue << 8;

                                // Read current settings of the target domain via mailbox.
                                mailboxValue = 0;
                                mailboxValue |= 0x0000001000000000;
                                mailboxValue |= ((UInt64)(mailboxCommand)) << 40;
                                mailboxValue |= ((UInt64)(OverclockMainboxFunction.WRITE)) << 63;
                                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxValue);
                                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxValue);

                                // A zero target keeps only bits 0–7 of the reply and clears bit
                                // 20.
                                if (currentValue == 0)
                                {
                                    mailboxValue &= 0x0000FF;
                                    qwValueRead |= mailboxValue;
                                    qwValueRead &= 0xFFFFFFFFFFEFFFFF;
                                }
                                else
                                {
                                    // A nonzero target keeps bits 0–7 and bit 20 of the reply; no
                                    // offset bits are carried, so bits 21–31 go out as 0.
                                    mailboxValue &= 0x1000FF;
                                    qwValueRead |= mailboxValue;
                                }
                            }

                            // Commit new settings via mailbox.
                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref qwValueRead);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
