/*
 * Reads and writes processor voltage, power-limit and per-core voltage settings through
 * model-specific registers and an overclocking mailbox. It turns raw register fields into
 * TuningConfigData lists for display, and turns saved entries back into register writes. Each Get
 * path clears and refills the caller's list, and each Set path writes only items marked editable.
 * Mailbox traffic runs between Lock and Unlock on the inherited m_overclockingMailboxManager. The
 * per-core paths also pin the process to one logical processor and restore its affinity in
 * finally. SetPerCoersVoltage uses the core stride left by the last GetPerCoersVoltage call, and
 * the stride is 1 before any such call.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Processor;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Extends IntelCpuVoltageSkylake by overriding its voltage, power and per-core entry points,
    /// and uses the m_overclockingMailboxManager field inherited from the base class for every
    /// mailbox exchange.
    /// </summary>
    class IntelCpuVoltageNovalake : IntelCpuVoltageSkylake
    {
        /// <summary>
        /// Only the low four bits of this register are read, and they become the power-limit
        /// precision as a power of two.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x60E;
        /// <summary>
        /// Bits 14:0 of this register are read as the current limit, and on write the same value
        /// goes into both bits 14:0 and bits 46:32.
        /// </summary>
        const uint MSR_POWER_LIMIT = 0x610;

        /// <summary>
        /// Shifted to bit 32 of a mailbox word; sent first so the current fields can be merged into
        /// the new word before it is written.
        /// </summary>
        const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        /// <summary>
        /// Shifted to bit 32 of the word that carries the new voltage field, which is written after
        /// the read has been merged in.
        /// </summary>
        const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        /// <summary>
        /// Set by GetPerCoersVoltage from CheckCoreCount, and used as the exclusive upper bound of
        /// the per-core read loop.
        /// </summary>
        private uint PCoreCount { get; set; }
        /// <summary>
        /// Set by GetPerCoersVoltage as the total core count minus the big-core count, or 0 when
        /// the total does not exceed it.
        /// </summary>
        private uint ECoreCount { get; set; }

        /// <summary>
        /// Holds the EDX output of GetCoreThreadCountFromMsr as it stood at the last
        /// GetPerCoersVoltage call.
        /// </summary>
        private uint ThreadCount { get; set; }

        /// <summary>
        /// Chooses the logical-processor stride for both per-core paths: 2 when true, 1 when false.
        /// Within this class it is only ever set to true, so it stays true for the rest of the
        /// instance's life.
        /// </summary>
        private bool bMultiThread = false;

        public IntelCpuVoltageNovalake() : base()
        {

        }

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
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Refreshes the core counts and the multi-thread flag before reading, because
        /// RetrievePerCoresVoltageData takes its loop bound and stride from them.
        /// </summary>
        public override void GetPerCoersVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint BigCores, SmallCores;
            CheckCoreCount(out BigCores, out SmallCores);

            PCoreCount = BigCores;
            ECoreCount = SmallCores;

            UInt32 lEAX = 0, lEDX = 0;
            Norrano.Processor.ProcessorInterpretor.GetCoreThreadCountFromMsr(out lEAX, out lEDX);

            // Example: EAX 8 and EDX 16 set the flag, so the per-core paths visit logical
            // processors 0, 2, 4 and so on; equal values leave the flag as it was.
            if (lEDX > lEAX)
            {
                bMultiThread = true;
            }

            ThreadCount = lEDX;
            RetrievePerCoresVoltageData(ref pTunningConfigDatas);
        }

        public override void SetPerCoersVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePerCoresVoltageData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Builds the mode-selector entry for IA_CORE and leaves newModeData null for every other
        /// domain. Its three choices are 0x8000_0000 plus 0, 1 and 2, matching the Auto, Dynamic
        /// Offset and Static labels in SpecialString.
        /// </summary>
        protected virtual void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, out TuningConfigDataEx newModeData)
        {
            TuningValueRange newRange = null;
            newModeData = null;

            if (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
            {
                newModeData = new TuningConfigDataEx();

                newModeData.ApplicationId = (int)TunningIndividualVoltageApplicationID.EditOffset;

                // 0x8000_0000 is choice 0 (Auto). RetrieveVoltageData later overwrites Active and
                // Current on the entry at index 0 with the mode it detects.
                newModeData.ActiveValue = 0x8000_0000;
                newModeData.CurrentValue = newModeData.ActiveValue;
                newModeData.DefaultValue = newModeData.ActiveValue;

                newModeData.IsAutoOption = false;
                newModeData.IsDVIDBaseValueExists = false;
                newModeData.IsEditable = true;
                newModeData.IsSignSymbol = false;
                newModeData.IsUsingFormula = false;
                newModeData.IsSpecialIndexBase33MHZ = false;

                newModeData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
                newModeData.Title = "CPU Internal VCore Mode";
                newModeData.Type = TuningConfigDataType.Voltage; //10

                newModeData.SafeguardFlags = TuningSafeguardFeatures.NONE;

                // The range runs from 2147483648 (0x8000_0000) to 2147483650 in steps of 1, giving
                // exactly the three mode codes.
                newRange = new TuningValueRange();
                newRange.BaseValue = Convert.ToUInt32(2147483648);
                newRange.Increment = Convert.ToUInt32(1);
                newRange.MaximumValue = Convert.ToUInt32(2147483650); //3 (0 initial)
                newRange.Precision = Convert.ToUInt32(0);
                newModeData.ValueRanges.Add(newRange);
            }
        }

        /// <summary>
        /// Builds one voltage entry for a domain and mode, or leaves it null for GT_SLICE and
        /// SYSTEM_AGENT. It issues a fresh mailbox read for the domain, fills the value range, then
        /// lets RetrieveBasicConfig decode the reply into the entry's values. The entry starts
        /// non-editable, and only RetrieveBasicConfig can make it editable.
        /// </summary>
        protected virtual void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, IntelOverclockMainboxVoltageTargetModes mode, out TuningConfigDataEx newModeData)
        {
            UInt64 lEAX = 0x0000000000000000;

            TuningConfigData newRangeData = null;
            TuningValueRange newRange = new TuningValueRange();
            TuningSafeguardFeatures flags = TuningSafeguardFeatures.NONE;

            newModeData = null;

            if (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE || mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT)
            {
                return;
            }

            newModeData = new TuningConfigDataEx();
            newModeData.Type = TuningConfigDataType.Voltage;
            newModeData.IsUsingFormula = true;
            newModeData.IsEditable = false;
            newModeData.Unit = "V";

            // The request word combines the read mask, the domain id shifted by DOMAIN_ID_OFFSET
            // and the valid bit. Read replaces lEAX with the reply that RetrieveBasicConfig
            // decodes.
            lEAX = lEAX | IntelOverclockMailboxPlatform.VOLTAGE_FREQUENCY_READ_MASK_64bit;
            lEAX = lEAX | (((UInt64)mailboxCommand) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
            lEAX = lEAX | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

            m_overclockingMailboxManager.Write(lEAX);
            m_overclockingMailboxManager.Read(out lEAX);

            // The range must be added before RetrieveBasicConfig runs, because that method reads
            // ValueRanges[0].
            RetrieveValueRange(mailboxCommand, mode, ref newRange);
            newModeData.ValueRanges.Add(newRange);

            // Passed through a variable of the base type because a ref argument must match
            // TuningConfigData exactly. Both variables refer to the same object, so changes land
            // in newModeData.
            newRangeData = newModeData;

            RetrieveBasicConfig(mailboxCommand, mode, lEAX, ref newRangeData);

            // The safeguard flags come from a virtual hook, so a derived class can report features
            // without changing this method.
            RetrieveSafeguardFeatures(out flags);

            newModeData.SafeguardFlags = flags;
        }

        /// <summary>
        /// Reports no safeguard features; a derived class can override it.
        /// </summary>
        protected virtual void RetrieveSafeguardFeatures(out TuningSafeguardFeatures cpuSafeguardFeature)
        {
            cpuSafeguardFeature = TuningSafeguardFeatures.NONE;
        }

        /// <summary>
        /// Replaces the list with a single PowerLimit entry read from the two power registers. A
        /// null list returns at once, and an existing list is cleared first. Current, active and
        /// default all take the register's present value, so the default follows the current
        /// setting rather than a fixed figure.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 lEAX = 0x00000000;
            UInt32 powerSkuUnits = 0xFF;
            UInt32 value = 0;

            TuningConfigData newRangeData = null;
            TuningValueRange newRange = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                newRangeData = new TuningConfigData();
                newRange = new TuningValueRange();

                newRangeData.Type = TuningConfigDataType.PowerLimit; //=12
                newRangeData.IsUsingFormula = true;
                newRangeData.IsEditable = true;
                newRangeData.Unit = "W";

                // Get the units we can use - bits 3:0
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out lEAX);
                // Example: a low nibble of 3 gives a precision of 2^3 = 8. A nibble of at most 15
                // gives at most 32768, which fits the uint cast.
                powerSkuUnits = (uint)(lEAX & 15);

                // Populate the value range
                newRange.BaseValue = 296; 
                newRange.MaximumValue = 32767; //0x7FFF bits 14:0
                newRange.Precision = (uint)Math.Pow(2, powerSkuUnits);
                newRange.Increment = 1;

                // Add to the list
                newRangeData.ValueRanges.Add(newRange);

                // Populate the basic config data
                newRangeData.ApplicationId = (int)ApplicationIdPower.PowerLimit;
                newRangeData.Title = string.Format("Power Limit");
                newRangeData.Hint = string.Format("{0} displayed for this element in the user interface", newRangeData.Title);
                newRangeData.IsAutoOption = false;

                // find the current power setting
                lEAX = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out lEAX);
                // Example: low bits 0x0320 give a raw value of 800. Bits above 14, including the
                // copy at bits 46:32, are ignored here.
                value = (uint)(lEAX & 0x7FFF);

                // Set the data
                newRangeData.CurrentValue = value;
                newRangeData.ActiveValue = value;
                newRangeData.DefaultValue = value;

                pTunningConfigDatas.Add(newRangeData);

            }
            catch
            {
                // Rethrows unchanged, so register access failures reach the caller with their
                // original stack.
                throw;

            }
        }

        /// <summary>
        /// Does a read-modify-write of the power-limit register for each editable PowerLimit item.
        /// Items with other ids are skipped. A null list throws from the foreach, and the exception
        /// is rethrown to the caller.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 lEAX = 0x00000000;
            UInt64 updatePower = 0x00000000;

            try
            {
                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    if (item.IsEditable && item.ApplicationId == (uint)ApplicationIdPower.PowerLimit)
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out lEAX);

                        // Clear bits 14:0 and 46:32
                        lEAX &= 0xFFFF_8000_FFFF_8000;

                        // Merge in the new power in native format
                        updatePower = item.CurrentValue;
                        // Example: a CurrentValue of 800 (0x320) puts 0x320 in bits 14:0 and, on
                        // the next step, 0x320 in bits 46:32. Every other bit keeps the value just
                        // read.
                        lEAX |= updatePower;

                        // now fill the other bits
                        lEAX |= (updatePower << 32);

                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref lEAX);

                    }
                }

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Rebuilds the voltage list by walking every domain in the enum. For each domain it adds
        /// the mode-selector entry, then one entry per mode from PcuAdaptive down to Override.
        /// Afterwards it sets the selector to the detected mode and switches editability between
        /// entries 1 and 2. A null mailbox manager or a failed Lock returns with the list already
        /// cleared.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Stays at 0x80000000 (Auto) unless some entry comes back editable.
            UInt32 tuningMode = 0x80000000;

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
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                foreach (IntelOverclockMainboxDomainIDsSkylakeX domain in Enum.GetValues(typeof(IntelOverclockMainboxDomainIDsSkylakeX)))
                {
                    TuningConfigDataEx newModeData = null;
                    GenerateData(domain, out newModeData);
                    if (newModeData != null)
                    {
                        pTunningConfigDatas.Add(newModeData);
                    }

                    // Counts down through the enum's numeric values, so every mode between
                    // PcuAdaptive and Override is visited in that order. With IA_CORE first, the
                    // list starts selector, PcuAdaptive entry, Override entry, and the index-based
                    // code below depends on that order.
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
                    {
                        TuningConfigDataEx newRangeData = null;
                        GenerateData(domain, mode, out newRangeData);
                        if (newRangeData != null)
                        {
                            // An entry is editable here only if RetrieveBasicConfig found a
                            // nonzero value other than 1300. If both modes qualify, Override is
                            // visited last and its code, 0x80000000 + 1, wins.
                            if (newRangeData.IsEditable == true)
                            {
                                if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                                {
                                    tuningMode = 0x80000000 + 2;
                                }
                                else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                                {
                                    tuningMode = 0x80000000 + 1;
                                }
                            }
                            pTunningConfigDatas.Add(newRangeData);
                        }
                    }
                }
                // The detected mode goes onto whichever entry is first in the list, and that entry
                // is made editable so the mode can be changed.
                if (pTunningConfigDatas.Count > 0)
                {
                    pTunningConfigDatas[0].ActiveValue = tuningMode;
                    pTunningConfigDatas[0].CurrentValue = tuningMode;
                    pTunningConfigDatas[0].IsEditable = true;
                }

                // With Override detected, entry 2 becomes editable and entry 1 read-only; with
                // PcuAdaptive detected, the reverse. With Auto, the flags set by
                // RetrieveBasicConfig are kept. The Count checks skip indices that do not exist.
                if (tuningMode == (0x80000000 + 1))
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
                else if (tuningMode == (0x80000000 + 2))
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
                return;
            }
            catch
            {
                throw;

            }
            finally
            {
                // Runs on every exit from the try, including the early return taken when Lock
                // fails.
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Sets the range for one mode, with precision 1000 in every case. The default range of 0
        /// to 2000 is used by modes other than PcuAdaptive and Override, and PcuAdaptive uses 1100
        /// to 1800. Override is computed as 700 and 1400, each minus 1000, giving -300 to 400.
        /// RetrieveBasicConfig compares that base through an int cast.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            // Vale Range for Offset
            pTuningValueRange.BaseValue = 0;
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
                pTuningValueRange.BaseValue = (0 + 700);
                pTuningValueRange.MaximumValue = (400 + 1000);

                pTuningValueRange.BaseValue = pTuningValueRange.BaseValue - 1000;
                pTuningValueRange.MaximumValue = pTuningValueRange.MaximumValue - 1000;
            }
        }

        /// <summary>
        /// Decodes one mailbox reply into the entry's title, ids and values. Adaptive mode reads an
        /// 11-bit voltage at bits 18:8, and Override reads an 11-bit signed offset at bits 31:21.
        /// The value is converted to millivolts, turned into an index within the value range, and
        /// stored as index plus BaseValue. The entry becomes editable only when the result is
        /// nonzero and differs from the fixed default of 1300.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            UInt64 uiValue = 0x0000000000000000;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = IntelCpuVoltage.ApplicationId_Vcore;
                        pTunningConfigData.Title = string.Format("Internal CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        // Example: a field of 1228 converts to 1228*1000/1024 = 1199, plus 1,
                        // giving 1200 mV. A field of zero is replaced by 1331 so that it reads
                        // back as the default.
                        uiValue = ((mailboxValue >> 8) & 0x7FF);
                        if (uiValue == 0)
                        {
                            // 1331 in 1/1024 V units reads back as 1300 mV.
                            uiValue = 1331;
                        }

                        pTunningConfigData.ApplicationId4Relative = (int)TunningIndividualVoltageApplicationID.EditOffset;
                        pTunningConfigData.IsEditable = false;
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = (int)ApplicationIdVoltage.VCore;
                        pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        pTunningConfigData.ApplicationId4Relative = (int)TunningIndividualVoltageApplicationID.EditOffset;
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
                // The offset field is 11 bits starting at bit 21 and signed. Raw values below 1024
                // are positive offsets and are kept as they are; values of 1024 or more are
                // negative and the sign is extended to 64 bits.
                uiValue = ((mailboxValue >> 21) & 0x7FF);

                if (uiValue == 0)
                {
                    uiValue = 0;
                }
                else
                {
                    // Example: a raw field of 0x7CE (1998) ORed with the mask becomes -50 as
                    // Int64. The conversion below then gives 50*1000/1024 = 48, plus 1 = 49,
                    // negated to -49.
                    if (uiValue >= 1024)
                    {
                        uiValue |= 0xFFFFFFFFFFFFF800;
                    }
                }
            }


            // This is the range that GenerateData added before the call, so calling this method on
            // an entry with no range throws.
            TuningValueRange pTuningValueRange = pTunningConfigData.ValueRanges[0];

            uint uiTargetValue = 0;

            if (uiValue != 0)
            {
                // Converts the raw mailbox field to millivolts at 1000/1024 per step, plus one.
                // Example: 1331 gives 1331*1000/1024 = 1299, then 1300. Zero is skipped so an
                // unset field stays zero instead of becoming 1. A negative offset is converted by
                // its magnitude and the sign restored.
                if ((Int64)uiValue < 0)
                {
                    uiValue = (UInt64)(-((-(Int64)uiValue * 1000 / 1024) + 1));
                }
                else
                {
                    uiValue = ((uiValue * 1000) / 1024) + 1;
                }
            }

            // Example: in adaptive mode, 1200 mV is 100 steps above the base of 1100, so the index
            // is 100 and CurrentValue becomes 1200. For Override, -49 is index 251 above the base
            // of -300, and adding 251 back to -300 gives -49.
            RetrieveCurrentValueFromValueRange(Convert.ToInt32((Int64)uiValue), ref pTuningValueRange, ref uiTargetValue);

            if (uiTargetValue > pTuningValueRange.MaximumValue && uiTargetValue < 0x8000_0000)
            {
                uiTargetValue = pTuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((int)pTuningValueRange.BaseValue > (int)uiTargetValue)
                {
                    uiTargetValue = 1300;
                }
            }
            else
            {
                if (uiTargetValue <= 0)
                {
                    uiTargetValue = 0;
                }
            }

            // Every mode and domain gets the same default of 1300, which matches the adaptive
            // value decoded from a zero field.
            pTunningConfigData.DefaultValue = 1300;

            pTunningConfigData.CurrentValue = uiTargetValue + pTuningValueRange.BaseValue;
            pTunningConfigData.ActiveValue = uiTargetValue + pTuningValueRange.BaseValue;

            // Example: an adaptive field of 0 becomes 1331, then 1300 mV, then index 200, then
            // 1300, which equals the default, so the entry stays read-only. A zero offset maps to
            // index 300 from base -300, giving 0, which also stays read-only.
            if (pTunningConfigData.CurrentValue != 0 && pTunningConfigData.CurrentValue != pTunningConfigData.DefaultValue)
            {
                pTunningConfigData.IsEditable = true;
            }

        }

        /// <summary>
        /// Finds the step position of targetIndex by walking from BaseValue by Increment up to, but
        /// not including, MaximumValue. A value the walk never reaches, such as MaximumValue itself
        /// or one off the step grid, leaves 0, which maps back to BaseValue.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(Int32 targetIndex, ref TuningValueRange pTuningValueRange, ref uint pTargetValue)
        {
            Int32 targetValueCounter = 0;

            pTargetValue = 0;

            for (Int32 i = (Int32)pTuningValueRange.BaseValue; i < pTuningValueRange.MaximumValue; i = i + (Int32)pTuningValueRange.Increment)
            {
                if (i != targetIndex)
                {
                    targetValueCounter++;
                    continue;
                }

                pTargetValue = (uint)targetValueCounter;
                break;
            }
        }

        /// <summary>
        /// Writes each editable voltage item to the mailbox by reading the domain's current word
        /// and merging the new field into it. The offset path keeps the old bits 19:0 or 20:0 and
        /// puts the offset at bits 31:21. The adaptive path keeps the old bits 7:0, and bit 19 when
        /// the value is nonzero, and puts the voltage at bits 18:8. Domain and Mode are declared
        /// outside the loop, so an id that hits an empty case keeps the previous item's pair,
        /// starting from IA_CORE Override.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes Mode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX Domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            UInt64 lEAX = 0x00000000;
            UInt64 lEDX = 0x00000000;
            UInt64 InternalValue = 0x00000000;
            UInt64 MailboxValue = 0x00000000;
            Int32 count = 0;

            try
            {
                // Unlike the read paths, which return when no manager exists, the write path
                // creates one.
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new OverclockingMailbox();
                }

                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    if (item.IsEditable == false)
                    {
                        continue;
                    }

                    switch (item.ApplicationId)
                    {
                        case IntelCpuVoltage.ApplicationId_Vcore: //0x1100
                            Domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            Mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;

                        case (int)ApplicationIdVoltage.VCore: //0x1101
                            Domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            Mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case (int)ApplicationIdVoltage.EditOffset: //0x1102
                            break;

                        case (int)ApplicationIdVoltage.GT_SLICE: //0x1103
                            break;

                        case (int)ApplicationIdVoltage.LLC_RING: //0x1104
                            break;

                        case (int)ApplicationIdVoltage.SYSTEM_AGENT: //0x1105
                            break;

                        case (int)ApplicationIdVoltage.SYSTEM_CLOCK: //0x1106
                            break;
                    }

                    lEDX = 0x0000000000000000;
                    lEAX = 0x0000000000000000;

                    count = 0x1100;

                    // The test passes for any id with every bit of 0x1100 set, so ids that the
                    // switch above does not change still reach the writes below.
                    if ((item.ApplicationId & count) == count)
                    {
                        if (Mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // This is the reverse of the read conversion. Scale the signed
                            // millivolts by 1024/1000, then keep 11 bits. Example: 100 gives
                            // 102400/1000 = 102. The result is shifted into bits 31:21.
                            InternalValue = ((UInt64)((Int64)(Int32)item.CurrentValue * 1024 / 1000) & 0x7FF);

                            lEAX = lEAX | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                            lEAX = lEAX | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                            lEAX = lEAX | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;
                            lEAX = lEAX | (InternalValue << 21);

                            MailboxValue = 0x0000000000000000;
                            MailboxValue = MailboxValue | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                            MailboxValue = MailboxValue | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                            MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

                            // The current word is read first so the lower fields, which this write
                            // does not set, survive the merge.
                            m_overclockingMailboxManager.Write(MailboxValue);
                            m_overclockingMailboxManager.Read(out MailboxValue);

                            // A zero offset also drops bit 20 of the old word; a nonzero offset
                            // keeps bits 20:0.
                            if (InternalValue == 0)
                            {
                                MailboxValue &= 0x000FFFFF;
                            }
                            else
                            {
                                MailboxValue &= 0x001FFFFF;  // Only keep bits 20 to 0
                            }

                            lEAX |= MailboxValue;
                        }
                        else
                        {
                            if (Domain == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE) // GT slice is hidden item is not editable
                            {
                                continue;
                            }

                            // 1300 is the default written back, so it is sent as a zero voltage
                            // field.
                            if (item.CurrentValue == 1300)
                            {
                                InternalValue = 0;
                            }
                            else
                            {
                                // Example: 1200 mV gives 1228800/1000 = 1228, which
                                // RetrieveBasicConfig reads back as 1199 + 1 = 1200.
                                InternalValue = (item.CurrentValue * 1024) / 1000;
                            }

                            lEAX = lEAX | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                            lEAX = lEAX | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                            lEAX = lEAX | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;
                            lEAX = lEAX | (InternalValue << 8);

                            MailboxValue = 0x0000000000000000;
                            MailboxValue = MailboxValue | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                            MailboxValue = MailboxValue | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                            MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

                            m_overclockingMailboxManager.Write(MailboxValue);
                            m_overclockingMailboxManager.Read(out MailboxValue);

                            // With a zero voltage, only bits 7:0 of the old word are merged in;
                            // with a nonzero voltage, bit 19 is also kept.
                            if (InternalValue == 0)
                            {
                                MailboxValue &= 0xFF; // ratio config
                                lEAX |= MailboxValue;

                                lEAX = lEAX & 0xFFFF_FFFF_FFEF_FFFF; // bit 20 flag set to 0
                            }
                            else
                            {
                                MailboxValue &= 0x000800FF;  // preserve bits 7 to 0 and bit 19
                                lEAX |= MailboxValue;
                            }
                        }

                        // A single write sends the merged word for this item; nothing is written
                        // for items skipped by continue or by the id test.
                        m_overclockingMailboxManager.Write(lEAX);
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
        /// Reads the IA_CORE mailbox word on a sequence of logical processors, pinning the process
        /// to each in turn. The sequence is 0 up to PCoreCount by the stride, then one more read at
        /// the next position. A null list returns at once, the list is cleared, and a null manager
        /// or a failed Lock returns early. The finally block restores affinity and unlocks.
        /// </summary>
        private void RetrievePerCoresVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            Int32 core_interval = 0;

            // Example: PCoreCount 8 with the multi-thread flag set gives stride 2, so reads happen
            // on processors 0, 2, 4 and 6, then on 8 after the loop.
            if (bMultiThread == false)
            {
                core_interval = 1;
            }
            else
            {
                core_interval = 2;
            }

            UInt64 MailboxValue = 0x00000000;

            Int32 i = 0;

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

            TuningConfigData newRangeData = new TuningConfigData();
            // Captured before any affinity change so that finally can restore it on every exit,
            // including exceptions.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                newRangeData.ApplicationId = IntelCpuVoltage.ApplicationId_Vcore;
                newRangeData.Title = string.Format("Internal PCore Vcore");
                newRangeData.Hint = string.Format("{0} displayed for this element in the user interface", newRangeData.Title);
                newRangeData.IsAutoOption = true;


                for (i = 0; i < PCoreCount; i = i + core_interval)
                {
                    // Pins the process to one logical processor so the mailbox read goes to that
                    // core.
                    // Affinity is restored in finally.
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);

                    MailboxValue = 0x0000000000000000;
                    MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.VOLTAGE_FREQUENCY_READ_MASK_64bit;
                    MailboxValue = MailboxValue | (((UInt64)0x0) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                    MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

                    m_overclockingMailboxManager.Write(MailboxValue);
                    m_overclockingMailboxManager.Read(out MailboxValue);

                    UInt64 ia_core_ratio = ((MailboxValue >> 8) & 0x7FF);
                    newRangeData.IsEditable = true;

                    newRangeData.ApplicationId4Relative = (int)TunningIndividualVoltageApplicationID.EditOffset;
                    newRangeData.IsEditable = false;
                }


                // At this point i is the first stride multiple at or above PCoreCount, so this
                // read targets the processor just past the loop's range.
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);

                MailboxValue = 0x0000000000000000;
                MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.VOLTAGE_FREQUENCY_READ_MASK_64bit;
                MailboxValue = MailboxValue | (((UInt64)0x0) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                MailboxValue = MailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

                m_overclockingMailboxManager.Write(MailboxValue);
                m_overclockingMailboxManager.Read(out MailboxValue);


                UInt64 ia_core_ratio1 = ((MailboxValue >> 8) & 0x7FF);
                newRangeData.IsEditable = true;

                newRangeData.ApplicationId4Relative = (int)TunningIndividualVoltageApplicationID.EditOffset;
                newRangeData.IsEditable = false;

                return;

            }
            catch
            {
                throw;

            }
            finally
            {
                // Affinity is restored before Unlock.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Writes the offset from each editable VCore item to the IA_CORE mailbox using the same
        /// read-merge-write as the Override path of UpdateVoltageData. Before each write it pins
        /// the process to logical processor i. Because i advances by the stride only after a write,
        /// the nth VCore item goes to processor n times the stride: with stride 2, that is 0, 2, 4
        /// and so on. Items with other ids are skipped without moving i.
        /// </summary>
        private void UpdatePerCoresVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxDomainIDsSkylakeX Domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            UInt64 OldMailboxValue = 0x0000000000000000;
            UInt64 NewMailboxValue = 0x0000000000000000;
            UInt64 MailboxRatioValue = 0x0000000000000000;

            int core_interval = 0;

            Int32 i = 0; ;


            if (bMultiThread == false)
            {
                core_interval = 1;
            }
            else
            {
                core_interval = 2;
            }
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new OverclockingMailbox();
                }

                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {

                    if (item.IsEditable == false)
                    {
                        continue;
                    }

                    if (item.ApplicationId == (uint)ApplicationIdVoltage.VCore)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);

                        NewMailboxValue = 0x0000000000000000;
                        OldMailboxValue = 0x0000000000000000;
                        // Same conversion as the shared offset path: for example, 100 mV gives
                        // 102, placed at bits 31:21 below.
                        MailboxRatioValue = ((UInt64)((Int64)(Int32)item.CurrentValue * 1024 / 1000) & 0x7FF);

                        NewMailboxValue = NewMailboxValue | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                        NewMailboxValue = NewMailboxValue | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                        NewMailboxValue = NewMailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;

                        NewMailboxValue = NewMailboxValue | (MailboxRatioValue << 21);

                        OldMailboxValue = OldMailboxValue | ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                        OldMailboxValue = OldMailboxValue | (((UInt64)Domain) << IntelOverclockMailbox.DOMAIN_ID_OFFSET);
                        OldMailboxValue = OldMailboxValue | IntelOverclockMailboxPlatform.POWER_MAILBOX_VALID_MASK_64bit;
                        m_overclockingMailboxManager.Write(OldMailboxValue);
                        m_overclockingMailboxManager.Read(out OldMailboxValue);
                        // As in UpdateVoltageData, a zero offset drops bit 20 of the old word and
                        // a nonzero offset keeps bits 20:0.
                        if (MailboxRatioValue == 0)
                        {
                            OldMailboxValue &= 0x000FFFFF;
                        }
                        else
                        {
                            OldMailboxValue &= 0x001FFFFF;  // Only keep bits 20 to 0
                        }

                        NewMailboxValue |= OldMailboxValue;

                        m_overclockingMailboxManager.Write(NewMailboxValue);
                        i = i + core_interval;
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
        /// Derives the big-core and small-core counts from two registers. The big count is taken
        /// from the highest nonzero byte among bytes 7, 5 and 3 of register 0x1AD, giving 8, 6 or
        /// 4, or 0 if none is set. The total comes from bits 23:16 of register 0x35. It returns
        /// false only when both counts end up 0.
        /// </summary>
        private bool CheckCoreCount(out uint BigCores, out uint SmallCores)
        {
            bool rv = false;
            ulong Value;

            BigCores = 0;
            SmallCores = 0;

            uint totalCores = 0;

            NativeYccMethodWrapper.ReadMSR(0x1AD, out Value);

            // This is a sticky bit register.  Starting at the high end, find the first non-zero value.
            for (int k = 8; k > 2; k -= 2)
            {
                // k = 8, 6 and 4 test bytes 7, 5 and 3. Example: byte 7 zero and byte 5 nonzero
                // gives 6 big cores.
                if (Convert.ToInt32((Value >> (8 * (k-1))) & 0xFF) != 0)
                {
                    BigCores = Convert.ToUInt32(k);
                    break;
                }
            }

            // Now do it again on the total core count.
            NativeYccMethodWrapper.ReadMSR(0x35, out Value);
            // The uint cast keeps the low 32 bits, and the shift binds before the mask, so this is
            // bits 23:16.
            totalCores = (uint)Value >> 16 & 0xFF;

            // Our SmallCores count is the difference...
            if (totalCores > BigCores)
            {
                // Example: a total of 14 with 6 big cores gives 8 small cores.
                SmallCores = totalCores - BigCores;
            }
            else  // Some chips only have BigCores!
            {
                // A total at or below the big count replaces the big count, so small cores become
                // 0.
                BigCores = totalCores;
                SmallCores = 0;
            }

            if ((BigCores == 0) && (SmallCores == 0))
            {
                rv = false;
            }
            else
            {
                rv = true;
            }

            return rv;
        }
    }
}
