/*
 * Reads and writes a CPU package power limit through model-specific registers, and an internal
 * core voltage through an overclocking mailbox, presenting both as TuningConfigData lists. The
 * four public overrides hand straight to private helpers: the Get pair rebuild their list from
 * hardware, and the Set pair walk saved entries and write back each editable one with a matching
 * application ID. A voltage read sends a 64-bit request with Write and then takes the reply with
 * Read; RetrieveVoltageData passes each reply through RetrieveValueRange, RetrieveBasicConfig and
 * RetrieveCurrentValueFromValueRange. Both voltage helpers do their mailbox traffic between
 * Lock(false) and an Unlock in finally, and the voltage list keeps a fixed order: the mode
 * selector first, then one entry per voltage mode.
 */
using Norrano.VeldeNo.Common;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using System;
using System.Collections.Generic;
namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Specializes the Skylake handler and uses the inherited m_overclockingMailboxManager field
    /// for all voltage traffic; power goes straight to MSRs without the mailbox.
    /// </summary>
    internal class IntelCpuVoltageRocketlake : IntelCpuVoltageSkylake
    {
        /// <summary>
        /// MSR read only for its low four bits, which RetrievePowerData turns into the power range
        /// precision.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x00000606;
        /// <summary>
        /// MSR holding two 15-bit power fields, bits 0–14 and bits 32–46; the read uses only the
        /// low field, while the write sets both to the same value.
        /// </summary>
        private const uint MSR_POWER_LIMIT =  0x00000610;

        /// <summary>
        /// The mailbox requests below write these values as literals at bit 32: 0x1000000000
        /// carries 0x10 and 0x1100000000 carries 0x11.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x00000010;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x00000011;
        public IntelCpuVoltageRocketlake()
        {
        }
        /// <summary>
        /// Delegates to UpdateVoltageData; the list is passed by reference but is not replaced.
        /// </summary>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.UpdateVoltageData(ref pSaveTunningConfigDatas);
        }
        /// <summary>
        /// Replaces the caller's list contents with the mode selector and the voltage entries; the
        /// list is left empty when the mailbox is missing or cannot be locked.
        /// </summary>
        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            this.RetrieveVoltageData(ref pTunningConfigDatas);
        }
        /// <summary>
        /// Writes the power limit MSR once per matching saved entry.
        /// </summary>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            this.UpdatePowerData(ref pSaveTunningConfigDatas);
        }
        /// <summary>
        /// Replaces the caller's list contents with a single power limit entry.
        /// </summary>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }
        #region Power
        /// <summary>
        /// Builds one PowerLimit entry whose current, active and default values all hold the raw
        /// 15-bit field of MSR_POWER_LIMIT rather than watts; the entry carries IsUsingFormula and
        /// a Precision for whoever converts it. An exception from either MSR read propagates,
        /// leaving the list cleared and holding no new entry.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong retVal = 0;
            uint tdpPrecision = 0x00000001;

            // Existing entries are discarded so that repeated calls don't accumulate.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                uint powerValue = 0x00000000;
                TuningConfigData tunningConfigData = new TuningConfigData();
                TuningValueRange valueRange = new TuningValueRange();

                tunningConfigData.Type = TuningConfigDataType.PowerLimit;
                tunningConfigData.IsUsingFormula = true;
                tunningConfigData.IsEditable = true;
                tunningConfigData.Unit = "W";

                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out retVal);
                // The low four bits give an exponent: a nibble of 3 yields Precision 2^3 = 8, and
                // 0 yields 1.
                tdpPrecision = (uint)(retVal & 0x0000000F);
                valueRange.BaseValue = 296;
                // 0x7fff matches the 15-bit mask applied to the register value below.
                valueRange.MaximumValue = 0x7fff;
                valueRange.Precision = (uint)Math.Pow(2, tdpPrecision);
                valueRange.Increment = 0x00000001;
                tunningConfigData.ValueRanges.Add(valueRange);

                tunningConfigData.ApplicationId = (int)NorranoApplicationId.ApplicationId_CPU_PowerLimit;
                tunningConfigData.Title = string.Format("Power Limit");
                tunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tunningConfigData.Title);
                tunningConfigData.IsAutoOption = false;
                retVal = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out retVal);
                // Keeps bits 0–14; a register reading 0x00DD8000_00DD81F4 gives 0x01F4 = 500.
                powerValue = (uint)(retVal & 0x00007fff);
                tunningConfigData.CurrentValue = powerValue;
                tunningConfigData.ActiveValue = powerValue;
                tunningConfigData.DefaultValue = powerValue;

                pTunningConfigDatas.Add(tunningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Read-modify-write of MSR_POWER_LIMIT for each editable entry tagged
        /// ApplicationId_CPU_PowerLimit; if several entries match, each writes in turn and the last
        /// one's value remains.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong powerValue = 0;
            ulong retVal = 0;
            try
            {
                foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if ((saveTunningConfigData.IsEditable) && (saveTunningConfigData.ApplicationId == (int)NorranoApplicationId.ApplicationId_CPU_PowerLimit))
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out retVal);
                        // Clears bits 0–14 and 32–46 and keeps every other bit of the register as
                        // read.
                        retVal &= 0xffff8000ffff8000;
                        powerValue = saveTunningConfigData.CurrentValue;
                        // CurrentValue is ORed in without masking, so it must fit in 15 bits;
                        // anything larger sets bits above 14 and, through the shifted copy, bits
                        // above 46.
                        retVal |= powerValue;
                        // The same value goes into the upper field: 500 (0x1F4) becomes
                        // 0x000001F4_000001F4 across the two fields.
                        retVal |= (powerValue << 32);

                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref retVal);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region
        /// <summary>
        /// Builds the voltage list in a fixed order: index 0 is the mode selector, followed by one
        /// entry per mode from PcuAdaptive down to Override, each filled from a mailbox reply.
        /// After the loop, the selector is set from whichever entry came back with a nonzero value,
        /// and the editability of entries 1 and 2 is made exclusive to match it.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong retVal = 0;
            // Selector value kept when neither voltage entry ends up editable; with the range base
            // of 0x80000000 it is position 0 of SpecialString, Auto.
            uint curOffsetMode = 0x80000000;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Unlike UpdateVoltageData, no mailbox is created here; the list just stays empty.
            if (m_overclockingMailboxManager == null)
            { 
                return;
            }

            try
            {
                // A failed lock returns with the list empty, and the finally below still calls
                // Unlock.
                if(!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                // Start and end are both IA_CORE, so the body runs once, for that domain only.
                for (IntelOverclockMainboxDomainIDsSkylakeX domainID = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE; domainID <= IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE; domainID++)
                {
                    if (domainID == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
                    {
                        // The selector entry is added first so that later code can address it as
                        // index 0.
                        TuningConfigData tunningConfigData = new TuningConfigData();
                        tunningConfigData.ApplicationId = (int)NorranoApplicationId.ApplicationId_CPU_Internal_VCore_Mode;
                        tunningConfigData.ActiveValue = 0x80000000;
                        tunningConfigData.CurrentValue = 0x80000000;
                        tunningConfigData.DefaultValue = 0x80000000;
                        tunningConfigData.IsAutoOption = false;
                        tunningConfigData.IsDVIDBaseValueExists = false;
                        tunningConfigData.IsEditable = true;
                        tunningConfigData.IsSignSymbol = false;
                        tunningConfigData.IsUsingFormula = false;
                        tunningConfigData.IsSpecialIndexBase33MHZ = false;
                        tunningConfigData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
                        tunningConfigData.Title = "CPU Internal VCore Mode";
                        tunningConfigData.Type = TuningConfigDataType.Voltage;

                        TuningValueRange valueRange = new TuningValueRange();
                        // The range 0x80000000 to 0x80000002 in steps of 1 gives three positions,
                        // one for each name in SpecialString: 0x80000001 is Dynamic Offset and
                        // 0x80000002 is Static.
                        valueRange.BaseValue = Convert.ToUInt32(0x80000000);
                        valueRange.Increment = Convert.ToUInt32(1);
                        valueRange.MaximumValue = Convert.ToUInt32(0x80000002);
                        valueRange.Precision = Convert.ToUInt32(0);
                        tunningConfigData.ValueRanges.Add(valueRange);

                        pTunningConfigDatas.Add(tunningConfigData);
                    }
                    // Runs downward, so the PcuAdaptive entry is added before the Override entry;
                    // the code after the loop reads them as indices 1 and 2.
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
                    {
                        // These domains would add no voltage entries; with the outer loop fixed to
                        // IA_CORE, the default branch is taken.
                        switch (domainID)
                        {
                            case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                                {
                                    continue;
                                }
                            case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                                {
                                    continue;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                        TuningConfigData tunningConfigData = new TuningConfigData();
                        TuningValueRange valueRange = new TuningValueRange();
                        tunningConfigData.Type = TuningConfigDataType.Voltage;
                        tunningConfigData.IsUsingFormula = true;
                        tunningConfigData.IsEditable = false;
                        tunningConfigData.Unit = "V";
                        // Request word: mode at bit 20, 0x10 at bit 32, domain at bit 40, and bit
                        // 63 set. The reply from Read replaces retVal and is decoded by
                        // RetrieveBasicConfig.
                        retVal = (ulong)mode << 20;
                        retVal |= 0x1000000000;
                        retVal |= ((ulong)domainID << 40);
                        retVal |= 0x8000000000000000;
                        // Write must come before Read so that the reply answers this request; both
                        // run under the lock taken above.
                        m_overclockingMailboxManager.Write(retVal);
                        m_overclockingMailboxManager.Read(out retVal);
                        // The range has to be in the entry before RetrieveBasicConfig runs,
                        // because that method reads ValueRanges[0] to turn the raw field into a
                        // value.
                        RetrieveValueRange(domainID, mode, ref valueRange);
                        tunningConfigData.ValueRanges.Add(valueRange);
                        RetrieveBasicConfig(domainID, mode, retVal, ref tunningConfigData);
                        // RetrieveBasicConfig marks an entry editable only when its decoded value
                        // is nonzero. Because Override is visited after PcuAdaptive, the selector
                        // ends on 0x80000001 when both values are nonzero.
                        if (tunningConfigData.IsEditable)
                        {
                            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                            {
                                curOffsetMode = 0x80000002;
                            }
                            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                curOffsetMode = 0x80000001;
                            }
                        }
                        pTunningConfigDatas.Add(tunningConfigData);
                    }
                }

                // The selector is always editable, and its value follows the decoded entries
                // rather than the fixed 0x80000000 set above.
                pTunningConfigDatas[0].ActiveValue = curOffsetMode;
                pTunningConfigDatas[0].CurrentValue = curOffsetMode;
                pTunningConfigDatas[0].IsEditable = true;
                // Only the entry for the chosen mode stays editable; with Auto, both keep the
                // non-editable state that RetrieveBasicConfig gave their zero values.
                if (curOffsetMode == 0x80000001)
                {
                    pTunningConfigDatas[2].IsEditable = true;
                    pTunningConfigDatas[1].IsEditable = false;
                }
                else if (curOffsetMode == 0x80000002)
                {
                    pTunningConfigDatas[2].IsEditable = false;
                    pTunningConfigDatas[1].IsEditable = true;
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
        /// Sets the range for one mode; the domain argument does not affect the result. Every mode
        /// starts from 0 to 0x800 in steps of 1 with Precision 0x400 (1024).
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 0x800;
            pTuningValueRange.Increment = 0x000000001;
            pTuningValueRange.Precision = 0x00000400;

            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.MaximumValue = 0x733;
            }
            else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Override holds a signed offset: 717 − 1024 = −307 is stored in the uint base as
                // 0xFFFFFECD, and 1434 − 1024 = 410 becomes the maximum, so the walk covers −307
                // up to 409.
                pTuningValueRange.BaseValue = 0x2CD;//717
                pTuningValueRange.MaximumValue = 0x59A;//1434

                pTuningValueRange.BaseValue -= 0x00000400;
                pTuningValueRange.MaximumValue -= 0x00000400;
            }
        }

        /// <summary>
        /// Fills the title, IDs and value of one voltage entry from a mailbox reply. For IA_CORE
        /// PcuAdaptive the raw value is bits 8–18; for Override it is bits 21–31, read as an 11-bit
        /// two's-complement number. The raw value becomes an index into ValueRanges[0] and the
        /// value found there is clamped to the range; DefaultValue is set to zero, and the entry
        /// becomes editable only for a nonzero value.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ulong mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            ulong mailboxMilliVoltValue = 0x0000000000000000;
            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            pTunningConfigData.ApplicationId = (int)NorranoApplicationId.ApplicationId_IA_CORE_Override_Voltage;
                            pTunningConfigData.Title = string.Format("Internal CPU Vcore");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsAutoOption = true;
                            // Takes bits 8–18: a reply whose low bits are 0x0004CD00 gives 0x4CD.
                            mailboxMilliVoltValue = (mailboxValue >> 8) & 0x7ff;
                            if (mailboxMilliVoltValue == 0)
                            {
                                mailboxMilliVoltValue = 0;
                            }
                            // Ties this entry to the mode selector built in RetrieveVoltageData,
                            // as the Override branch also does.
                            pTunningConfigData.ApplicationId4Relative = (int)NorranoApplicationId.ApplicationId_CPU_Internal_VCore_Mode;
                            pTunningConfigData.IsEditable = false;
                        }
                        else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            pTunningConfigData.ApplicationId = (int)NorranoApplicationId.ApplicationId_IA_CORE_Offset_Voltage_eDP;
                            pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsSignSymbol = true;
                            pTunningConfigData.ApplicationId4Relative = (int)NorranoApplicationId.ApplicationId_CPU_Internal_VCore_Mode;
                            pTunningConfigData.IsEditable = false;
                        }
                        break;
                    }
                case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE: { break; }
                case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING: { break; }
                case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT: { break; }
                default: { break; }
            }
            // Runs after the switch, so the Override decoding applies to every domain and replaces
            // any value set above.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Bits 21–31 hold an 11-bit two's-complement offset.
                mailboxMilliVoltValue = (mailboxValue >> 21) & 0x7ff;
                // Re-centres the offset on 0x400: zero maps to 0x400, a positive raw 0x0A maps to
                // 0x40A, and a negative raw 0x7FF (−1) maps to 0x3FF, so the result is 0x400 plus
                // the signed offset.
                if (mailboxMilliVoltValue == 0)
                {
                    mailboxMilliVoltValue = 0x00000400;
                }
                else if (mailboxMilliVoltValue < 0x00000400)
                {
                    mailboxMilliVoltValue += 0x00000400;
                }
                else
                {
                    mailboxMilliVoltValue &= 0x000003ff;
                }
            }
            // RetrieveVoltageData adds the range before calling here, so index 0 exists.
            TuningValueRange valueRange = pTunningConfigData.ValueRanges[0];
            uint value = 0;
            int targetIndex = Convert.ToInt32(mailboxMilliVoltValue);
            // For Override this gives a position counted from −307: raw 0x7FF yields 0x3FF − 0x400
            // + 307 = 306, the position of −1, and raw 0 yields 307, the position of 0.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The index around 0x400 is turned into a signed offset, then into a position
                // counted from the signed base of the range.
                targetIndex = targetIndex - 0x400 - (int)valueRange.BaseValue;
            }
            // The result is the range value at that position, or 0 when the position is negative
            // or lies past the last step.
            RetrieveCurrentValueFromValueRange(targetIndex, ref valueRange, ref value);
            // Values at or above 0x80000000 are negative Override offsets in two's complement and
            // are left to the signed check below.
            if ((value > valueRange.MaximumValue) && (value < 0x80000000))
            {
                value = valueRange.MaximumValue;
            }

            // Override compares as signed ints, so a negative value such as 0xFFFFFFFF (−1) is not
            // raised to the base; PcuAdaptive compares unsigned.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((int)valueRange.BaseValue > (int)value)
                {
                    value = valueRange.BaseValue;
                }
            }
            else if (value < valueRange.BaseValue)
            {
                value = valueRange.BaseValue;
            }

            // Zero is the default for every voltage entry, whatever the hardware holds.
            pTunningConfigData.DefaultValue = 0;
            pTunningConfigData.CurrentValue = value;
            pTunningConfigData.ActiveValue = value;
            // A zero value leaves IsEditable as set above (false for both IA_CORE modes), and
            // RetrieveVoltageData reads this flag to choose the selector value.
            if (value != 0)
            {
                pTunningConfigData.IsEditable = true;
            }
        }

        /// <summary>
        /// Finds the value at a zero-based position in a range by stepping from BaseValue by
        /// Increment. pTargetValue is reset to 0 first and stays 0 when targetIndex is negative or
        /// is not reached before MaximumValue.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref uint pTargetValue)
        {
            int index = 0;

            pTargetValue = 0;

            // BaseValue is cast to int, so a stored negative base such as 0xFFFFFECD starts at
            // −307; the int-against-uint test compares as long, so a bound of 410 still holds, and
            // MaximumValue itself is never returned.
            for (int value = (int)pTuningValueRange.BaseValue; value < pTuningValueRange.MaximumValue; value += (int)pTuningValueRange.Increment)
            {
                if (index == targetIndex)
                {
                    pTargetValue = (uint)value;
                    break;
                }
                else
                {
                    index++;
                }
            }
        }

        /// <summary>
        /// Writes each editable saved voltage entry back through the mailbox. For each one it reads
        /// the domain's current settings with a 0x10 request, keeps part of that reply, merges in
        /// the new voltage field and sends the result with 0x11 at bit 32. The domain and mode
        /// chosen by the ID switch carry over to later entries whose IDs the switch does not map.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes voltageMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX domainId = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
            ulong mailboxValue = 0;
            ulong retVal = 0;
            ulong retValueStep2 = 0;
            ulong saveTunningVoltageValue = 0;
            try
            {
                // Creates a mailbox here, unlike RetrieveVoltageData, which returns with nothing
                // when there is none.
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
                }

                // A failed lock writes nothing.
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (saveTunningConfigData.IsEditable)
                    {
                        // 4352 (0x1100) selects PcuAdaptive and 4353 (0x1101) selects Override,
                        // both for IA_CORE; 4354–4358 and other IDs keep the domainId and
                        // voltageMode set by an earlier entry, or the initial IA_CORE and
                        // Override.
                        switch (saveTunningConfigData.ApplicationId)
                        {
                            case 4352:
                                {
                                    domainId = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                    voltageMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                    break;
                                }
                            case 4353:
                                {
                                    domainId = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                    voltageMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                    break;
                                }
                            case 4354:
                                {
                                    break;
                                }
                            case 4355:
                                {
                                    break;
                                }
                            case 4356:
                                {
                                    break;
                                }
                            case 4357:
                                {
                                    break;
                                }
                            case 4358:
                                {
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }

                        retValueStep2 = 0;
                        mailboxValue = 0;
                        // Passes any ID with bits 8 and 12 set, which includes 4352–4358; IDs that
                        // fail this test send nothing.
                        if ((saveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                        {
                            if (voltageMode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                // Keeps an 11-bit two's-complement offset: −1 stored as 0xFFFFFFFF
                                // becomes 0x7FF, which lands in bits 21–31.
                                saveTunningVoltageValue = saveTunningConfigData.CurrentValue & 0x7ff;

                                // Write request: 0x11 at bit 32, domain at bit 40, bit 63 set, and
                                // the offset at bit 21.
                                mailboxValue = 0x1100000000;
                                mailboxValue |= ((ulong)domainId << 40);
                                mailboxValue |= 0x8000000000000000;
                                mailboxValue |= (saveTunningVoltageValue << 21);

                                retVal = 0;
                                // Read request with the mode bits left at 0; it is sent and
                                // answered before the write so that its low bits can be carried
                                // over.
                                retValueStep2 = 0x1000000000;
                                retValueStep2 |= ((ulong)domainId << 40);
                                retValueStep2 |= 0x8000000000000000;
                                m_overclockingMailboxManager.Write(retValueStep2);
                                m_overclockingMailboxManager.Read(out retValueStep2);
                                //bit20=1开启
                                if (saveTunningVoltageValue == 0)
                                {
                                    // A zero offset keeps reply bits 0–19 and clears bit 20.
                                    retValueStep2 &= 0x000000000fffff;
                                }
                                else
                                {
                                    // A nonzero offset keeps reply bits 0–20, including bit 20 as
                                    // the reply had it.
                                    retValueStep2 &= 0x0000001fffff;
                                }
                                // The carried bits sit below the offset field, so the write keeps
                                // the fields read there, such as bits 8–18.
                                mailboxValue |= retValueStep2;
                            }
                            else
                            {
                                if (domainId == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
                                {
                                    continue;
                                }

                                // CurrentValue goes in unmasked at bit 8; values from the range
                                // built by RetrieveValueRange stay below 0x733 and so within bits
                                // 8–18.
                                saveTunningVoltageValue = saveTunningConfigData.CurrentValue;
                                // Sets bit 20, along with 0x11 at bit 32, the domain at bit 40,
                                // and bit 63.
                                mailboxValue = 0x100000;
                                mailboxValue |= 0x1100000000;
                                mailboxValue |= ((ulong)domainId << 40);
                                mailboxValue |= 0x8000000000000000;
                                mailboxValue |= (saveTunningVoltageValue << 8);

                                retVal = 0;
                                retValueStep2 = 0x1000000000;
                                retValueStep2 |= ((ulong)domainId << 40);
                                retValueStep2 |= 0x8000000000000000;
                                m_overclockingMailboxManager.Write(retValueStep2);
                                m_overclockingMailboxManager.Read(out retValueStep2);
                                if (saveTunningVoltageValue == 0)
                                {
                                    // For zero, only reply bits 0–7 are carried over and bit 20 is
                                    // cleared again, so the written word has neither bit 20 nor
                                    // any voltage bits.
                                    retValueStep2 &= 0x0000000ff;
                                    mailboxValue |= retValueStep2;
                                    mailboxValue &= 0xffffffffffefffff;
                                }
                                else
                                {
                                    // For a nonzero value, reply bits 0–7 and bit 19 are carried
                                    // over; the reply's offset bits 21–31 are not, so they are
                                    // written as 0.
                                    retValueStep2 &= 0x00000800ff;
                                    mailboxValue |= retValueStep2;
                                }
                            }
                            // Sent without a following Read, so any reply to the write goes
                            // unchecked.
                            m_overclockingMailboxManager.Write(mailboxValue);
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
                // Releases the mailbox on every exit, including an exception from Write or Read.
                m_overclockingMailboxManager.Unlock();
            }
        }

        #endregion

    }
}
