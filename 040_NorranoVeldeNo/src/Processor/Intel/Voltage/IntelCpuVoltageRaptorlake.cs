/*
 * Reads and writes processor core voltage and a power limit, turning raw model-specific register
 * and overclocking mailbox values into TuningConfigData entries for a settings list, and turning
 * saved entries back into register writes. Voltage reads go through RetrieveVoltageData. It builds
 * a mode selector entry and one entry per voltage target mode through the two GenerateData
 * overloads, RetrieveValueRange and RetrieveBasicConfig. It then picks the selector value from
 * whichever voltage entry differs from its default. Voltage writes re-encode millivolts into
 * 1/1024 V fields and merge them with bits read back from the mailbox, so the other fields of the
 * current setting go back into the write. Per-core reads and writes pin the process to one logical
 * processor at a time, using the thread count and stride that GetPerCoersVoltage stores, so that
 * call must come before SetPerCoersVoltage for the stride to reflect it.
 */
using Norrano.VeldeNo.Common;
using Norrano.Processor;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Overrides the Skylake class's voltage, power and per-core entry points and uses the
    /// inherited m_overclockingMailboxManager for every mailbox exchange.
    /// </summary>
    class IntelCpuVoltageRaptorlake:IntelCpuVoltageSkylake
    {
        /// <summary>
        /// Only the low 4 bits of this register are read; they become the exponent for the power
        /// entry's Precision.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x00000606;
        /// <summary>
        /// The limit sits in bits 0-14 and again in bits 32-46; all other bits are read back and
        /// preserved when the limit is written.
        /// </summary>
        private const uint MSR_POWER_LIMIT = 0x00000610;

        /// <summary>
        /// Command codes go in bits 32-39 of a mailbox request. A read is sent before every write
        /// so that bits of the reply can be merged into the new request.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        /// <summary>
        /// These IDs tag the generated entries and are matched against saved entries on write.
        /// VCORE and VCORE_OFFSET are 0x1100 and 0x1101, so both pass the mask test in
        /// UpdateVoltageData. The mode ID 0x8110 and the power ID 0x2000 do not.
        /// </summary>
        private const int VCORE_MODE_APPLICATION_ID = 33040;
        private const int POWER_LIMIT_APPLICATION_ID = 8192;
        private const int VCORE_APPLICATION_ID = 4352;
        private const int VCORE_OFFSET_APPLICATION_ID = 4353;

        private uint PCoreCount { set; get; }
        private uint ECoreCount { set; get; }
        /// <summary>
        /// ThreadCount bounds the per-core read loop, and bMultiThread selects a stride of 2
        /// logical processors instead of 1. Both keep their defaults, 0 and false, until
        /// GetPerCoersVoltage runs. Before that, a per-core read yields no entries and a per-core
        /// write uses a stride of 1.
        /// </summary>
        private uint ThreadCount { set; get; }
        private bool bMultiThread = false;


        public IntelCpuVoltageRaptorlake() { }

        /// <summary>
        /// Only editable entries whose ApplicationId passes the voltage mask lead to mailbox
        /// writes; all others are ignored.
        /// </summary>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdateVoltageData(ref pSaveTunningConfigDatas);
        }

        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveVoltageData(ref pTunningConfigDatas);
        }
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Writes only entries tagged with POWER_LIMIT_APPLICATION_ID that are editable.
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Refreshes the counts first, because RetrievePerCoresVoltageData iterates over
        /// ThreadCount logical processors with a stride chosen by bMultiThread.
        /// </summary>
        public override void GetPerCoersVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint pPCoreCount;
            uint pECoreCount;
            UInt32 p2wascore = 0x00;
            UInt32 p1wascore = 0x00;

            CheckCoreCount(out pPCoreCount, out pECoreCount);
            PCoreCount = pPCoreCount;
            ECoreCount = pECoreCount;
            ProcessorInterpretor.GetCoreThreadCountFromMsr(out p1wascore, out p2wascore);
            // When the second returned count exceeds the first, per-core loops step by 2. For
            // example, counts 8 and 16 give ThreadCount 16 and indices 0, 2, ..., 14.
            if(p2wascore > p1wascore)
            {
                bMultiThread = true;
            }
            ThreadCount = p2wascore;

            RetrievePerCoresVoltageData(ref pTunningConfigDatas);
        }
        /// <summary>
        /// Uses the stride stored by the most recent GetPerCoersVoltage call.
        /// </summary>
        public override void SetPerCoersVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePerCoresVoltageData(ref pSaveTunningConfigDatas);
        }

        #region Protected Methods
        /// <summary>
        /// Builds the mode selector entry for IA_CORE and returns null for any other domain. Its
        /// values run from 0x80000000 to 0x80000002 in steps of 1, so value minus the base is the
        /// position in SpecialString; for example, 0x80000001 is the second choice.
        /// </summary>
        protected void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, out TuningConfigDataEx newModeData)
        {
            TuningValueRange range = null;

            newModeData = null;
            if (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
            {
                newModeData = new TuningConfigDataEx();
                newModeData.ApplicationId = VCORE_MODE_APPLICATION_ID;
                // Starts at the first choice. RetrieveVoltageData overwrites ActiveValue and
                // CurrentValue once it has read the voltage entries.
                newModeData.ActiveValue = 0x80000000;
                newModeData.CurrentValue = 0x80000000;
                newModeData.DefaultValue = 0x80000000;
                newModeData.IsAutoOption = false;
                newModeData.IsDVIDBaseValueExists = false;
                newModeData.IsEditable = true;
                newModeData.IsSignSymbol = false;
                newModeData.IsUsingFormula = false;
                newModeData.IsSpecialIndexBase33MHZ = false;
                newModeData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
                newModeData.Title = "CPU Internal VCore Mode";
                newModeData.Type = TuningConfigDataType.Voltage;
                newModeData.SafeguardFlags = default(TuningSafeguardFeatures);
                range = new TuningValueRange();
                range.BaseValue = Convert.ToUInt32(0x80000000);
                range.Increment = Convert.ToUInt32(1);
                range.MaximumValue = Convert.ToUInt32(0x80000002);
                range.Precision = Convert.ToUInt32(0);
                newModeData.ValueRanges.Add(range);
            }
        }

        /// <summary>
        /// Builds one voltage entry for a domain and target mode by sending a mailbox read and
        /// decoding the reply. GT_SLICE and SYSTEM_AGENT return null without touching the mailbox.
        /// </summary>
        protected void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, IntelOverclockMainboxVoltageTargetModes mode, out TuningConfigDataEx newModeData)
        {
            UInt64 mailboxValue = 0x0000000000000000;
            TuningConfigData temp = null;
            TuningValueRange valueRange;
            TuningSafeguardFeatures cpuSafeguardFeature = default(TuningSafeguardFeatures);

            newModeData = null;

            if (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE ||
                mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT)
            {
                return;
            }

            newModeData = new TuningConfigDataEx();
            valueRange = new TuningValueRange();

            newModeData.Type = TuningConfigDataType.Voltage;
            newModeData.IsUsingFormula = true;
            // Starts read-only. RetrieveBasicConfig turns editing on when the decoded value is
            // nonzero and differs from the default.
            newModeData.IsEditable = false;
            newModeData.Unit = "V";
            // Request layout: command in bits 32-39, domain from bit 40, bit 63 set, low 32 bits
            // zero for a read. The same variable then receives the reply that RetrieveBasicConfig
            // decodes.
            mailboxValue |= (UInt64)(OVERCLOCKING_VOLTAGE_COMMAND_READ) << 32;
            mailboxValue |= (UInt64)mailboxCommand << 40;
            mailboxValue |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(mailboxValue);
            m_overclockingMailboxManager.Read(out mailboxValue);
            // The range must be in ValueRanges before RetrieveBasicConfig runs, because it reads
            // ValueRanges[0] to turn decoded millivolts into CurrentValue.
            RetrieveValueRange(mailboxCommand, mode, ref valueRange);
            newModeData.ValueRanges.Add(valueRange);
            // A ref argument must have exactly the parameter's type, so the entry is passed
            // through a TuningConfigData variable; both variables refer to the same object.
            temp = newModeData as TuningConfigData;
            RetrieveBasicConfig(mailboxCommand, mode, mailboxValue, ref temp);
            RetrieveSafeguardFeatures(out cpuSafeguardFeature);
            newModeData.SafeguardFlags = cpuSafeguardFeature;
        }
        #endregion

        #region Safeguard Features
        /// <summary>
        /// Collects safeguard features
        /// </summary>
        /// <param name="cpuSafeguardFeature">The collected safeguard features</param>
        protected void RetrieveSafeguardFeatures(out TuningSafeguardFeatures cpuSafeguardFeature)
        {
            IntelCpuSafeguard cpuSafeguard =null;
            cpuSafeguardFeature = default(TuningSafeguardFeatures);

            // A new IntelCpuSafeguard is created on each call, and only its Feature value is kept.
            cpuSafeguard = new IntelCpuSafeguard();
            cpuSafeguardFeature = cpuSafeguard.Feature;
        }

        #endregion
        /// <summary>
        /// Replaces the list contents with a single power limit entry built from two MSR reads. The
        /// list is cleared before the try, so if a read throws, the caller gets the exception and
        /// an empty list.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 tempRegister = 0;
            UInt32 powerUnitMsr = 1;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
            try
            {
                uint currentValue = 0;

                TuningConfigData newModeData = new TuningConfigData();
                TuningValueRange range = new TuningValueRange();

                newModeData.Type = TuningConfigDataType.PowerLimit;
                newModeData.IsUsingFormula = true;
                newModeData.IsEditable = true;
                newModeData.Unit = "W";

                // Get Power Unit
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out tempRegister);
                // A 4-bit field, 0 to 15. Precision becomes 2 to that power; for example, 3 gives
                // 8.
                powerUnitMsr = Convert.ToUInt32(tempRegister & 0x0F);

                range.BaseValue = Convert.ToUInt32((UInt32)296);
                range.MaximumValue = Convert.ToUInt32((UInt32)0x7FFF);
                range.Precision = Convert.ToUInt32(Math.Pow(2, powerUnitMsr));
                range.Increment = Convert.ToUInt32(1);
                newModeData.ValueRanges.Add(range);

                // Read the basic content
                newModeData.ApplicationId = POWER_LIMIT_APPLICATION_ID;
                newModeData.Title = string.Format("Power Limit");
                newModeData.Hint = string.Format("{0} displayed for this element in the user interface", newModeData.Title);
                newModeData.IsAutoOption = false;

                tempRegister = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out tempRegister);
                // Keeps bits 0-14, so the value is 0 to 0x7FFF, matching the range maximum. The
                // same raw value fills the current, active and default values, so a fresh read
                // never shows a change.
                currentValue = Convert.ToUInt32(tempRegister & 0x7FFF);

                // Set the curent value and default value
                newModeData.CurrentValue = currentValue;
                newModeData.ActiveValue = currentValue;
                newModeData.DefaultValue = currentValue;

                pTunningConfigDatas.Add(newModeData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the power limit to the processor
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The tuning configuration data</param>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Each matching entry triggers its own read-modify-write of the whole register.
            // Entries that are not editable or carry another ApplicationId are skipped.
            UInt64 tempRegister = 0;
            UInt64 tempValue = 0;

            try
            {
                foreach (SaveTunningConfigData configData in pSaveTunningConfigDatas)
                {
                    // If the tuning feature is editable & if it's the power limit feature
                    if (configData.IsEditable == true && configData.ApplicationId == POWER_LIMIT_APPLICATION_ID)
                    {
                        // Read MSR_POWER_LIMIT
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out tempRegister);
                        // Clears bits 0-14 and 32-46 and keeps the rest, then writes the new raw
                        // value into both fields. For example, CurrentValue 0x3E8 puts 0x3E8 in
                        // bits 0-14 and in bits 32-46.
                        tempRegister &= 0xFFFF8000FFFF8000;

                        // Get CPU Powe Limit value
                        tempValue = configData.CurrentValue;

                        tempRegister |= tempValue;
                        tempRegister |= (tempValue) << 32;

                        // Write value to MSR_POWER_LIMIT
                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref tempRegister);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the list as the mode selector, then the PcuAdaptive entry, then the next mode
        /// down, all for IA_CORE. It then sets the selector from whichever voltage entry differs
        /// from its default and makes only the matching voltage entry editable. A null list is left
        /// alone; a missing manager or a failed Lock leaves the list empty.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt32 modePlus = 0x80000000;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if (m_overclockingMailboxManager == null)
            {
                return;
            }
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                // Start the main loop to retrieve data
                foreach (IntelOverclockMainboxDomainIDsSkylakeX command in Enum.GetValues(typeof(IntelOverclockMainboxDomainIDsSkylakeX)))
                {
                    // Only IA_CORE produces entries, so the order of the list depends on this
                    // branch alone.
                    if (command == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
                    {
                        TuningConfigDataEx tempModeData = null;
                        this.GenerateData(command, out tempModeData);

                        if (tempModeData != null)
                        {
                            pTunningConfigDatas.Add(tempModeData as TuningConfigData);
                        }

                        // Walks the target modes downward from PcuAdaptive to Override.
                        // PcuAdaptive therefore lands at index 1 and the next mode down at index
                        // 2.
                        for (IntelOverclockMainboxVoltageTargetModes tOVmode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; tOVmode >= IntelOverclockMainboxVoltageTargetModes.Override; tOVmode--)
                        {
                            TuningConfigDataEx modeData = null;
                            this.GenerateData(command, tOVmode, out modeData);

                            if (modeData != null)
                            {
                                if (modeData.IsEditable)
                                {
                                    if (tOVmode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                                    {
                                        modePlus = 0x80000002;
                                    }
                                    if (tOVmode == IntelOverclockMainboxVoltageTargetModes.Override)
                                    {
                                        modePlus = 0x80000001;
                                    }
                                }
                                pTunningConfigDatas.Add(modeData as TuningConfigData);
                            }
                        }
                    }
                }
                // A changed PcuAdaptive entry wins and selects 0x80000002. Otherwise a changed
                // entry at index 2 selects 0x80000001; otherwise the first choice is selected. For
                // example, an adaptive value of 1350 against its default of 1300 gives 0x80000002,
                // even if the offset is also nonzero.
                if (pTunningConfigDatas[1].ActiveValue != pTunningConfigDatas[1].DefaultValue)
                {
                    modePlus = 0x80000002;
                }
                else if (pTunningConfigDatas[2].ActiveValue != pTunningConfigDatas[2].DefaultValue)
                {
                    modePlus = 0x80000001;
                }
                else
                {
                    modePlus = 0x80000000;
                }

                // The selector is always made editable and given the chosen value before the two
                // voltage entries are adjusted below.
                if (pTunningConfigDatas.Count > 0)
                {
                    pTunningConfigDatas[0].ActiveValue = modePlus;
                    pTunningConfigDatas[0].CurrentValue = modePlus;
                    pTunningConfigDatas[0].IsEditable = true;
                }
                // For 0x80000001 the index 2 entry is unlocked and index 1 locked; 0x80000002 does
                // the reverse. For 0x80000000 both keep the flags RetrieveBasicConfig gave them.
                if (modePlus == 0x80000001)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = true;
                    }
                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = false;
                    }
                }
                else if (modePlus == 0x80000002)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = false;
                    }
                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = true;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Modes other than these two get 0-2000 in steps of 1 with Precision 1000. PcuAdaptive
        /// covers 1100-1800. Override covers -300 to 400: the subtractions wrap BaseValue to
        /// 0xFFFFFED4, which reads back as -300 when cast to int.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0x00;
            pTuningValueRange.MaximumValue = 2000;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1000;

            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 1100;
                pTuningValueRange.MaximumValue = 1800;
            }
            else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 700;
                pTuningValueRange.MaximumValue = 1400;
                pTuningValueRange.BaseValue -= 1000;
                pTuningValueRange.MaximumValue -= 1000;
            }
        }

        /// <summary>
        /// Sets titles and IDs for IA_CORE, decodes the reply into millivolts for the mode, maps
        /// them onto the entry's range with RetrieveCurrentValueFromValueRange, and stores the
        /// result as CurrentValue and ActiveValue. Other domains get only the generic value
        /// handling below.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            UInt64 voltage = 0x0000000000000000;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = VCORE_APPLICATION_ID;
                        pTunningConfigData.Title = string.Format("Internal CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // Bits 8-18 hold a count of 1/1024 V, converted to millivolts rounded up
                        // by (n*1000+1023)/1024. For example, n = 1331 gives 1332023/1024 = 1300.
                        // A zero field is shown as 1300 mV.
                        voltage = ((((mailboxValue >> 0x08) & 0x07FF) * 1000) + 1023) / 1024;
                        if (voltage == 0)
                        {
                            voltage = 1300;
                        }
                        // Both voltage entries name the mode selector as their related entry and
                        // start read-only.
                        pTunningConfigData.ApplicationId4Relative = VCORE_MODE_APPLICATION_ID;
                        pTunningConfigData.IsEditable = false;
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = VCORE_OFFSET_APPLICATION_ID;
                        pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        pTunningConfigData.ApplicationId4Relative = VCORE_MODE_APPLICATION_ID;
                        pTunningConfigData.IsEditable = false;
                    }
                    break;

                case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING:
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                    break;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The offset sits in the 11 bits starting at bit 21 of the mailbox reply, as a
                // two's complement count of 1/1024 V steps. It is turned into signed millivolts,
                // held as a wrapped unsigned value when negative. Zero stays zero.
                voltage = ((mailboxValue >> 0x15) & 0x07FF);

                if (voltage == 0)
                {
                    voltage = 0;
                }
                else if (voltage < 1024)
                {
                    voltage = (voltage * 1000 + 1023) / 1024;
                }
                else
                {
                    // Example: raw 1997 is 51 steps below 2048, giving -(52023/1024) = -50 mV,
                    // held as 2^64 - 50.
                    voltage = unchecked((UInt64)(-(Int64)(((2048 - voltage) * 1000 + 1023) / 1024)));
                }
            }

            // The search returns the value's position in the range, not the value itself. A value
            // outside BaseValue up to MaximumValue leaves the position at 0, so CurrentValue falls
            // back to BaseValue. For example, 1300 in 1100-1800 gives position 200 and
            // CurrentValue 1300, while 1900 gives 1100.
            TuningValueRange pivRValue = pTunningConfigData.ValueRanges[0];
            uint IndexValue = 0;
            // The unchecked cast keeps the sign of a wrapped negative offset: 2^64 - 50 becomes
            // -50.
            this.RetrieveCurrentValueFromValueRange(unchecked((Int32)voltage), ref pivRValue, out IndexValue);

            if (IndexValue > pivRValue.MaximumValue && IndexValue < 0x80000000)
            {
                IndexValue = pivRValue.MaximumValue;
            }
            // Offsets default to 0 mV and the adaptive voltage to 1300 mV. The default feeds the
            // editability test below and the mode choice in RetrieveVoltageData.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((int)pivRValue.BaseValue > (int)IndexValue)
                    IndexValue = 0;
                pTunningConfigData.DefaultValue = 0;
            }
            else
            {
                if (IndexValue <= 0)
                {
                    IndexValue = 0;
                }
                pTunningConfigData.DefaultValue = 1300;
            }
            // Position plus BaseValue restores the millivolts. For Override the uint addition
            // wraps, so position 250 plus 0xFFFFFED4 gives 0xFFFFFFCE, which is -50 as a signed
            // value.
            pTunningConfigData.CurrentValue = IndexValue + pivRValue.BaseValue;
            pTunningConfigData.ActiveValue = IndexValue + pivRValue.BaseValue;
            // Only a nonzero value that differs from the default makes the entry editable. For
            // example, an offset of -50 qualifies; an offset of 0 or a Vcore of 1300 does not.
            if ((pTunningConfigData.CurrentValue != 0x0) && (pTunningConfigData.CurrentValue != pTunningConfigData.DefaultValue))
                pTunningConfigData.IsEditable = true;
        }

        /// <summary>
        /// Linear search that counts steps from BaseValue, read as a signed int, up to but not
        /// including MaximumValue, and returns the step count at the first match. The int-to-uint
        /// comparison is done as long, so a start of -300 still runs up to 400. With no match,
        /// including a target equal to MaximumValue, the result is 0.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, out uint pTargetValue)
        {
            int Index = 0;
            pTargetValue = 0;
            for (int LoopIndex = (int)pTuningValueRange.BaseValue; LoopIndex < pTuningValueRange.MaximumValue; LoopIndex += (int)pTuningValueRange.Increment)
            {
                if (LoopIndex == targetIndex)
                {
                    pTargetValue = (uint)Index;
                    return;
                }
                Index++;
            }
        }

        /// <summary>
        /// Writes the voltage settings to the overclocking mailbox
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The tuning configuration data</param>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // IA_CORE and Override are the starting choices until an entry's ApplicationId picks a
            // mode in the switch below.
            IntelOverclockMainboxVoltageTargetModes pGtMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            UInt64 mailboxCommand = 0x0000000000000000;
            UInt64 tempValue = 0x0000000000000000;
            UInt64 tempValue2 = 0x0000000000000000;
            UInt64 tempValue3 = 0x0000000000000000;
            Int32 tempValue4 = 0;

            try
            {
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
                }

                // If Lock fails, nothing is written.
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                foreach (SaveTunningConfigData configData in pSaveTunningConfigDatas)
                {
                    // If the tuning feature is editable
                    if (configData.IsEditable == true)
                    {
                        switch (configData.ApplicationId)
                        {
                            case VCORE_APPLICATION_ID:
                                command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                pGtMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                            case VCORE_OFFSET_APPLICATION_ID:
                                command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                pGtMode = IntelOverclockMainboxVoltageTargetModes.Override;

                                break;
                        }

                        tempValue2 = 0x0000000000000000;
                        mailboxCommand = 0x0000000000000000;
                        // The mask test passes for 0x1100 and 0x1101 (4352 and 4353). It fails for
                        // the mode ID 0x8110 and the power ID 0x2000, because each lacks bit 12.
                        tempValue4 = VCORE_APPLICATION_ID;
                        if ((configData.ApplicationId & tempValue4) == tempValue4)
                        {
                            if (pGtMode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                //Get the command section
                                tempValue3 = (UInt64)((unchecked((Int32)configData.CurrentValue) * 1024 / 1000) & 0x07FF);
                                mailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;
                                mailboxCommand |= (UInt64)command << 40;
                                mailboxCommand |= 0x8000000000000000;
                                // The offset goes to bits 21-31, the same place
                                // RetrieveBasicConfig decodes it from.
                                mailboxCommand |= tempValue3 << 21;

                                #region Read mailbox from micro-code
                                tempValue = 0;
                                tempValue2 |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;
                                tempValue2 |= (UInt64)command << 40;
                                tempValue2 |= 0x8000000000000000;
                                m_overclockingMailboxManager.Write(tempValue2);
                                m_overclockingMailboxManager.Read(out tempValue2);
                                #endregion

                                #region Get tempValue from inquired mailboxValue
                                // Low bits of the current reply are carried into the write: bits
                                // 0-20 for a nonzero offset, bits 0-19 for a zero offset, so bit
                                // 20 ends up cleared when the offset is zero. Keeping bits 8-18
                                // carries the current Vcore field into the offset write.
                                if (tempValue3 == 0)
                                {
                                    // Preserve bits 19 to 0
                                    tempValue2 &= 0x0fffff;
                                }
                                else
                                {
                                    // Preserve bits 20 to 0
                                    tempValue2 &= 0x1fffff;
                                }
                                #endregion

                                mailboxCommand |= tempValue2;
                            }
                            else
                            {
                                ushort voltage;
                                if (command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
                                {
                                    continue;
                                }

                                // 1300 mV, the displayed default, is sent as a zero field, which
                                // RetrieveBasicConfig shows as 1300 again. Other values become
                                // 1/1024 V steps, truncated; for example, 1350 gives 1382400/1000
                                // = 1382.
                                if (configData.CurrentValue == 1300)
                                {
                                    voltage = 0;
                                }
                                else
                                {
                                    voltage = (ushort)(configData.CurrentValue * 1024 / 1000);
                                }

                                mailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;
                                mailboxCommand |= (UInt64)command << 40;
                                mailboxCommand |= 0x8000000000000000;
                                // The Vcore field goes to bits 8 and up, where RetrieveBasicConfig
                                // reads bits 8-18.
                                mailboxCommand |= ((UInt64)voltage) << 8;

                                #region Read mailbox from micro-code
                                tempValue = 0;
                                tempValue |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;
                                tempValue |= (UInt64)command << 40;
                                tempValue |= 0x8000000000000000;
                                m_overclockingMailboxManager.Write(tempValue);
                                m_overclockingMailboxManager.Read(out tempValue);
                                #endregion

                                #region Get tempValue from inquired mailboxValue
                                // Bits 0-7 of the current reply are always kept. Bit 19 is kept
                                // only for a nonzero voltage, and for zero, bit 20 of the request
                                // is cleared. The offset bits 21-31 are not carried over on this
                                // path.
                                if (voltage == 0)
                                {
                                    tempValue &= 0xff;
                                    mailboxCommand |= tempValue;
                                    mailboxCommand &= 0xFFFFFFFFFFEFFFFF;
                                }
                                else
                                {
                                    tempValue &= 0x0800FF;
                                    mailboxCommand |= tempValue;
                                }
                                #endregion
                            }
                            // One write per matching entry, sent after the read used to build it.
                            m_overclockingMailboxManager.Write(mailboxCommand);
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
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Appends one mode selector entry per visited logical processor, indices 0 to
        /// ThreadCount-1 in steps of 1 or 2. A null list is left alone; otherwise it is cleared
        /// first, and a missing manager or a failed Lock leaves it empty.
        /// </summary>
        private void RetrievePerCoresVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            IntelOverclockMainboxDomainIDsSkylakeX command;
            int skip;
            if (bMultiThread == true)
            {
                skip = 2;
            }
            else
            {
                skip = 1;
            }

            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if (m_overclockingMailboxManager == null)
            {
                return;
            }
            command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
            // Saved before the loop and restored in finally, so the per-core pinning does not
            // outlast this call.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            //Start lock OC Mailbox Manager
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }//Start the main loop to retrieve data
                for (int index = 0; index < this.ThreadCount; index += skip)
                {
                    UInt64 mailboxValue = 0x0000000000000000;
                    UInt64 perCoreBits = 0x0000000000000000;

                    Process currentProcess = Process.GetCurrentProcess();
                    // Pinning the process to one logical processor makes the next mailbox access
                    // run on that core. The mask is a 64-bit shift of 1 by the index.
                    currentProcess.ProcessorAffinity = (IntPtr)(0x01L << index);

                    // The request carries the read command and bit 63; its domain field comes from
                    // perCoreBits.
                    mailboxValue |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                    mailboxValue |= perCoreBits << 40;
                    mailboxValue |= 0x8000000000000000;
                    m_overclockingMailboxManager.Write(mailboxValue);
                    m_overclockingMailboxManager.Read(out mailboxValue);

                    TuningConfigDataEx tempModeData = null;
                    // Each visit appends one selector entry built by the first GenerateData
                    // overload.
                    GenerateData(command, out tempModeData);

                    if (tempModeData != null)
                    {
                        pTunningConfigDatas.Add(tempModeData as TuningConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        // Writes the per-core voltage offsets to the overclocking mailbox
        private void UpdatePerCoresVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
            UInt64 mailboxCommand = 0x0000000000000000;
            UInt64 mailboxValue = 0x0000000000000000;
            UInt64 tempValue3 = 0x0000000000000000;
            int skip;
            if (bMultiThread == true)
            {
                skip = 2;
            }
            else
            {
                skip = 1;
            }
            // Restored in finally after the pinned writes.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
                }

                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                // Only editable offset entries are written, and the n-th such entry goes to
                // logical processor n*skip. With a stride of 2, entries land on processors 0, 2, 4
                // and so on; entries that are skipped do not advance smalli.
                int smalli = 0;
                foreach (SaveTunningConfigData tConfigData in pSaveTunningConfigDatas)
                {
                    if (tConfigData.IsEditable == true && tConfigData.ApplicationId == VCORE_OFFSET_APPLICATION_ID)
                    {
                        Process currentProcess = Process.GetCurrentProcess();
                        currentProcess.ProcessorAffinity = (IntPtr)(0x01L << smalli);
                        mailboxValue = 0x0000000000000000;
                        mailboxCommand = 0x0000000000000000;
                        
                        // Same conversion as the Override path of UpdateVoltageData: -50 mV
                        // becomes 1997 in bits 21-31.
                        tempValue3 = (UInt64)((unchecked((Int32)tConfigData.CurrentValue) * 1024 / 1000) & 0x07FF);

                        mailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;
                        mailboxCommand |= (UInt64)command << 40;
                        mailboxCommand |= 0x8000000000000000;
                        mailboxCommand |= tempValue3 << 21;

                        #region Read mailbox from micro-code
                        mailboxValue |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;
                        mailboxValue |= (UInt64)command << 40;
                        mailboxValue |= 0x8000000000000000;
                        m_overclockingMailboxManager.Write(mailboxValue);
                        m_overclockingMailboxManager.Read(out mailboxValue);
                        #endregion

                        #region Get tempValue from inquired mailboxValue
                        // As in UpdateVoltageData, the low bits of this core's current reply are
                        // merged in, so its Vcore field stays as it was.
                        if (tempValue3 == 0)
                        {
                            // Preserve bits 19 to 0
                            mailboxValue &= 0x0fffff;
                        }
                        else
                        {
                            // Preserve bits 20 to 0
                            mailboxValue &= 0x1fffff;
                        }
                        #endregion

                        mailboxCommand |= mailboxValue;
                        m_overclockingMailboxManager.Write(mailboxCommand);

                        smalli = smalli + skip;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Takes the big-core count from whichever of bytes 7, 5 and 3 of MSR 0x1ad is nonzero
        /// first, checked in that order. It treats the rest of the count in bits 16-23 of MSR 0x35
        /// as small cores and returns false only when both counts end up zero.
        /// </summary>
        private bool CheckCoreCount(out UInt32 BigCores, out UInt32 SmallCores) //core and atom
        {
            UInt64 TempValue;
            bool retValue = false;
            BigCores = 0;
            SmallCores = 0;
            UInt32 threadc;
            Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(0x1ad, out TempValue); //Turbo ratio limit
            // i takes the values 8, 6 and 4; a nonzero byte at index i-1 gives BigCores = i. For
            // example, byte 7 zero and byte 5 nonzero give 6, and all three zero leave 0.
            for (int i = 8; i > 2; i -= 2)
            {
                if (Convert.ToInt32((TempValue >> (8 * (i - 1))) & 0xff) != 0)
                {
                    BigCores = Convert.ToUInt32(i);
                    break;
                }
            }

            Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(0x35, out TempValue); //Core Logical Count
            threadc = ((UInt32)(TempValue >> 16) & 0xff);
            // Example: BigCores 6 and a count of 16 give 10 small cores. A count of 4 against
            // BigCores 6 sets BigCores to 4 and small cores to 0.
            if (threadc > BigCores)
            {
                SmallCores = threadc - BigCores;
            }
            else
            {
                BigCores = threadc;
                SmallCores = 0;
            }
            if (BigCores == 0 & SmallCores == 0)
            {
                retValue = false;
            }
            else
            {
                retValue = true;
            }
            return retValue;
        }
    }
}
