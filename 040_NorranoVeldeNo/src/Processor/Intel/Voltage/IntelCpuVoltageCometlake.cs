/*
 * Reads and writes a package power limit through two model-specific registers, and the IA core
 * voltage settings through the overclocking mailbox held by the base class. Each reading becomes a
 * TuningConfigData entry, and edited SaveTunningConfigData entries become register or mailbox
 * writes again. The public Get and Set overrides only forward to private retrieve and update
 * methods. Voltage values move between raw mailbox bit fields and indexes into a TuningValueRange,
 * so the retrieve and update paths must agree on the same bit positions and ranges.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Only power limit and IA core voltage handling is defined here; m_overclockingMailboxManager,
    /// used by the voltage methods, is inherited.
    /// </summary>
    internal class IntelCpuVoltageCometlake : IntelCpuVoltageSkylake
    {
        /// <summary>
        /// The low four bits of this register give the power unit exponent used as Precision for
        /// the power limit entry.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x60E;
        /// <summary>
        /// This register holds two 15-bit limit fields, at bits 0-14 and bits 32-46; reads use only
        /// the lower field, while writes set both.
        /// </summary>
        private const uint MSR_POWER_LIMIT = 0x610;

        /// <summary>
        /// Read and write command codes sit at bits 32-39 of a mailbox request, matching the 0x10
        /// and 0x11 literals shifted left by 32 in the voltage methods.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        public IntelCpuVoltageCometlake()
        {
        }

        /// <summary>
        /// Only editable entries with ids that UpdateVoltageData recognises lead to mailbox writes.
        /// </summary>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas) 
        {
            UpdateVoltageData(ref pSaveTunningConfigDatas);
        }

        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveVoltageData(ref pTunningConfigDatas);
        }

        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas) {
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        // Power
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong msrValue = 0;
            uint powerUnit = 1;

            // The list is emptied first, so it ends with exactly one power limit entry, or stays
            // empty if a register read throws.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                uint powerLimit = 0;

                TuningConfigData newTuningConfigData = new TuningConfigData();
                TuningValueRange newTuningValueRange = new TuningValueRange();

                newTuningConfigData.Type = TuningConfigDataType.PowerLimit;
                newTuningConfigData.IsUsingFormula = true;
                newTuningConfigData.IsEditable = true;
                newTuningConfigData.Unit = "W";

                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out msrValue);
                // The unit is a 4-bit exponent, and Precision becomes 2 to that power: a unit of 3
                // gives 8, and the largest unit, 15, gives 32768.
                powerUnit = (uint) (msrValue & 0b1111);

                // The maximum 0x7FFF is the largest value the 15-bit limit field can hold.
                newTuningValueRange.BaseValue = 0x128;
                newTuningValueRange.MaximumValue = 0x7FFF;
                newTuningValueRange.Precision = (uint) Math.Pow(2.0, powerUnit);
                newTuningValueRange.Increment = 1;
                newTuningConfigData.ValueRanges.Add(newTuningValueRange);

                // UpdatePowerData writes back only entries carrying this 0x2000 id.
                newTuningConfigData.ApplicationId = 0x2000; 
                newTuningConfigData.Title = string.Format("Power Limit");
                newTuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", newTuningConfigData.Title);

                newTuningConfigData.IsAutoOption = false;

                msrValue = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out msrValue);

                // Only the lower 15-bit field is read, and the same raw count becomes the current,
                // active and default value, so the entry holds register units.
                powerLimit = (uint) (msrValue & 0x7FFF);

                newTuningConfigData.CurrentValue = powerLimit;
                newTuningConfigData.ActiveValue = powerLimit;
                newTuningConfigData.DefaultValue = powerLimit;

                pTunningConfigDatas.Add(newTuningConfigData);
            }
            catch
            {
                throw;
            }
        }

        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong msrValue = 0;
            ulong targetPowerValue = 0;

            try
            {
                foreach (SaveTunningConfigData mSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    // Only editable entries with the 0x2000 id from RetrievePowerData are applied;
                    // several such entries cause several writes, and the last one wins.
                    if (mSaveTunningConfigData.IsEditable && (mSaveTunningConfigData.ApplicationId == 0x2000))
                    {
                        // Read-modify-write keeps every bit outside the two limit fields as it
                        // was.
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out msrValue);

                        // This mask clears bits 0-14 and 32-46, the two 15-bit limit fields, and
                        // keeps all other bits.
                        msrValue &= 0xFFFF8000FFFF8000;

                        targetPowerValue = mSaveTunningConfigData.CurrentValue;

                        // The same value goes into both fields: with CurrentValue 0x3E8, bits 0-14
                        // and bits 32-46 both become 0x3E8.
                        msrValue |= targetPowerValue;
                        msrValue |= (targetPowerValue << 32);

                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref msrValue);                        
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        // Voltage
        #region Function - OverClocking Mailbox

        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong targetMSRValue = 0;
            // Stays 0x8000_0000, the first of the three selector values, unless a voltage entry
            // turns out editable.
            uint coreVoltageMode = 0x8000_0000;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Without a mailbox the list is left empty.
            if (m_overclockingMailboxManager == null)
            {
                return;
            }

            try
            {
                // If the lock is not taken the list stays empty; the finally block still calls
                // Unlock.
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                // The loop starts and ends at IA_CORE, so only the core domain is read.
                for (IntelOverclockMainboxDomainIDsSkylakeX intelOverclockMainboxDomainID = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                        intelOverclockMainboxDomainID <= IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                        intelOverclockMainboxDomainID++)
                {
                    if (intelOverclockMainboxDomainID == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
                    {
                        // The mode selector is added first, so it is index 0. Its range of
                        // 0x8000_0000 to 0x8000_0002 in steps of 1 gives three values, lining up
                        // with the three labels in SpecialString.
                        TuningConfigData newTuningConfigData = new TuningConfigData();

                        newTuningConfigData.ApplicationId = 0x8110;
                        newTuningConfigData.ActiveValue = 0x8000_0000;
                        newTuningConfigData.CurrentValue = 0x8000_0000;
                        newTuningConfigData.DefaultValue = 0x8000_0000;
                        newTuningConfigData.IsAutoOption = false;
                        newTuningConfigData.IsDVIDBaseValueExists = false;
                        newTuningConfigData.IsEditable = true;
                        newTuningConfigData.IsSignSymbol = false;
                        newTuningConfigData.IsUsingFormula = false;
                        newTuningConfigData.IsSpecialIndexBase33MHZ = false;
                        newTuningConfigData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
                        newTuningConfigData.Title = "CPU Internal VCore Mode";
                        newTuningConfigData.Type = TuningConfigDataType.Voltage;

                        TuningValueRange newTuningValueRange = new TuningValueRange();

                        newTuningValueRange.BaseValue = Convert.ToUInt32(0x8000_0000);
                        newTuningValueRange.Increment = Convert.ToUInt32((uint) 1);
                        newTuningValueRange.MaximumValue = Convert.ToUInt32(0x8000_0002);
                        newTuningValueRange.Precision = Convert.ToUInt32((uint) 0);

                        newTuningConfigData.ValueRanges.Add(newTuningValueRange);

                        pTunningConfigDatas.Add(newTuningConfigData);
                    }

                    // Modes are walked downward from PcuAdaptive to Override. The PcuAdaptive
                    // entry is therefore appended right after the selector, at index 1, and the
                    // code below treats index 2 as the Override entry.
                    for (IntelOverclockMainboxVoltageTargetModes intelOverclockMainboxVoltageTargetMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            intelOverclockMainboxVoltageTargetMode >= IntelOverclockMainboxVoltageTargetModes.Override;
                            intelOverclockMainboxVoltageTargetMode--)
                    {
                        // The GT slice and system agent domains get no voltage entries.
                        switch (intelOverclockMainboxDomainID)
                        {
                            case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                                continue;
                            case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                                continue;
                        }

                        TuningConfigData newTuningConfigData = new TuningConfigData();
                        TuningValueRange newTuningValueRange = new TuningValueRange();
                        
                        newTuningConfigData.Type = TuningConfigDataType.Voltage;
                        newTuningConfigData.IsUsingFormula = true;
                        newTuningConfigData.IsEditable = false;
                        newTuningConfigData.Unit = "V";

                        // The read request puts the mode at bit 20, read command 0x10 at bits
                        // 32-39 and the domain at bit 40, with the top bit set. The response read
                        // back replaces targetMSRValue.
                        targetMSRValue = (ulong)intelOverclockMainboxVoltageTargetMode << 0x14;
                        targetMSRValue |= 0x10_0000_0000;
                        targetMSRValue |= ((ulong)intelOverclockMainboxDomainID) << 0x28;
                        targetMSRValue |= 0x8000_0000_0000_0000;

                        m_overclockingMailboxManager.Write(targetMSRValue);
                        m_overclockingMailboxManager.Read(out targetMSRValue);                            

                        // The range must be filled before RetrieveBasicConfig runs, because that
                        // method reads ValueRanges[0] to turn the raw field into a value.
                        RetrieveValueRange(intelOverclockMainboxDomainID, intelOverclockMainboxVoltageTargetMode, ref newTuningValueRange);
                        newTuningConfigData.ValueRanges.Add(newTuningValueRange);

                        RetrieveBasicConfig(intelOverclockMainboxDomainID, intelOverclockMainboxVoltageTargetMode, targetMSRValue, ref newTuningConfigData);

                        // RetrieveBasicConfig marks an entry editable only when its decoded value
                        // is non-zero. Override is handled after PcuAdaptive, so when both are
                        // non-zero the selector ends at 0x8000_0001, index 1 in SpecialString,
                        // rather than 0x8000_0002.
                        if (newTuningConfigData.IsEditable)
                        {
                            if (intelOverclockMainboxVoltageTargetMode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                            {
                                coreVoltageMode = 0x8000_0002;
                            }
                            else if (intelOverclockMainboxVoltageTargetMode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                coreVoltageMode = 0x8000_0001;
                            }
                        }

                        pTunningConfigDatas.Add(newTuningConfigData);
                    }
                }

                // The selector keeps 0x8000_0000, label index 0, when no voltage entry is
                // editable; its default always stays 0x8000_0000.
                pTunningConfigDatas[0].ActiveValue = coreVoltageMode;
                pTunningConfigDatas[0].CurrentValue = coreVoltageMode;
                pTunningConfigDatas[0].IsEditable = true;

                // Only the entry that matches the chosen mode stays editable: index 2 (Override)
                // for 0x8000_0001, index 1 (PcuAdaptive) for 0x8000_0002. In the Auto case both
                // already have the flag false from RetrieveBasicConfig.
                if (coreVoltageMode == 0x8000_0001)
                {
                    pTunningConfigDatas[2].IsEditable = true;
                    pTunningConfigDatas[1].IsEditable = false;
                }
                else if (coreVoltageMode == 0x8000_0002)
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
        /// The defaults give an unsigned range from 0 to 0x800 with step 1 and precision 0x400;
        /// only IA_CORE changes them.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0x000;
            pTuningValueRange.MaximumValue = 0x800;
            pTuningValueRange.Increment = 0x001;
            pTuningValueRange.Precision = 0x400;

            if (command == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
            {
                if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                {
                    // The adaptive target is capped at 0x733. RetrieveCurrentValueFromValueRange
                    // stops before the maximum, so 0x732 is the largest value it returns.
                    pTuningValueRange.MaximumValue = 0x733;
                }
                else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                {
                    // The offset range is moved down by 0x400 to become signed: the base reads as
                    // -307 (0x2CD - 0x400) when cast to int, and the maximum becomes 410 (0x59A -
                    // 0x400).
                    pTuningValueRange.BaseValue = 0x2CD;
                    pTuningValueRange.MaximumValue = 0x59A;
                    pTuningValueRange.BaseValue -= 0x400;
                    pTuningValueRange.MaximumValue -= 0x400;
                }
            }
        }

        /// <summary>
        /// Sets the id, title and flags for a core voltage entry, then decodes the raw mailbox
        /// response into an index into the entry's first range. It clamps the result and makes the
        /// entry editable only for a non-zero value.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ulong mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            ulong reverseValue = 0;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x11_00;
                        pTunningConfigData.Title = string.Format("Internal CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        // The adaptive target sits in bits 8-18 of the response, and its 11-bit
                        // value is used directly as the range index.
                        reverseValue = (mailboxValue >> 8) & 0x7FF;
                        if (reverseValue == 0)
                        {
                            reverseValue = 0;
                        }

                        // ApplicationId4Relative ties both core voltage entries to the 0x8110 mode
                        // selector.
                        pTunningConfigData.ApplicationId4Relative = 0x8110;
                        // Entries start non-editable; the end of this method sets the flag only
                        // for a non-zero result.
                        pTunningConfigData.IsEditable = false;
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x11_01;
                        pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        pTunningConfigData.ApplicationId4Relative = 0x8110;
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
                // The offset is an 11-bit two's complement field in bits 21-31, and the branches
                // below map it to 0x400 plus the signed offset. For example, raw 0x032 (+50)
                // becomes 0x432, and raw 0x7CE (-50) masks to 0x3CE, which is 0x400 - 50.
                reverseValue = (mailboxValue >> 21) & 0x7FF;
                if (reverseValue == 0)
                {
                    reverseValue = 0x400; // base point
                }
                else if (reverseValue < 0x400)
                {
                    reverseValue += 0x400; // asic sku (max)
                }
                else
                {
                    reverseValue &= 0x3FF;
                }
            }

            TuningValueRange pTuningValueRange = pTunningConfigData.ValueRanges[0];
            uint currentValue = 0;

            // For Override, the index is the signed offset minus the range base. Offset -50 gives
            // 0x3CE - 0x400 + 307 = 257, and step 257 counted from -307 is -50, returned as the
            // uint 0xFFFFFFCE. For other modes the raw field is the index.
            RetrieveCurrentValueFromValueRange(Convert.ToInt32(reverseValue) - (mode == IntelOverclockMainboxVoltageTargetModes.Override ? 0x400 + (int) pTuningValueRange.BaseValue : 0), ref pTuningValueRange, ref currentValue);

            // The clamp applies only to values below 0x8000_0000, so negative offsets stored as
            // large uints are not capped.
            if ((currentValue > pTuningValueRange.MaximumValue) && (currentValue < 0x8000_0000))
            {
                currentValue = pTuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The comparison must be signed here because the Override base is negative.
                if ((int) pTuningValueRange.BaseValue > (int) currentValue)
                {
                    currentValue = pTuningValueRange.BaseValue;
                }
            }
            else if (currentValue < pTuningValueRange.BaseValue)
            {
                currentValue = pTuningValueRange.BaseValue;
            }

            // The default is always 0. A zero current value, which includes raw fields outside the
            // range, leaves the entry non-editable.
            pTunningConfigData.DefaultValue = 0x0000;

            pTunningConfigData.CurrentValue = currentValue;
            pTunningConfigData.ActiveValue = currentValue;

            if (currentValue != 0x0000)
            {
                pTunningConfigData.IsEditable = true;
            }
        }

        /// <summary>
        /// Gets BaseValue + targetIndex * Increment by stepping from BaseValue and stopping before
        /// MaximumValue. A negative index or one past the last step leaves the result 0; for
        /// example, base -307, step 1 and index 257 give -50.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(Int32 targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
        {
            int index = 0;
            pTargetValue = 0x0000;

            for (int newValue = (int) pTuningValueRange.BaseValue;
                        newValue < pTuningValueRange.MaximumValue;
                        newValue += (int) pTuningValueRange.Increment)
            {
                if (index != targetIndex)
                {
                    index++;

                    continue;
                }

                pTargetValue = (uint)newValue;
                return;
            }
        }

        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // command and mode start as IA_CORE and Override and carry over between entries. Ids
            // 0x1102 to 0x1106 change neither, so such an entry reuses whatever the previous entry
            // set.
            IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            ulong targetMSRValue = 0;
            ulong mailboxValue = 0;
            ulong newDisplacement = 0;
            ulong offsetValue = 0;

            try
            {
                if (m_overclockingMailboxManager == null)
                {
                    // A mailbox is created here if none exists, while RetrieveVoltageData returns
                    // empty in that case.
                    m_overclockingMailboxManager = new OverclockingMailbox();
                }

                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                foreach (SaveTunningConfigData mSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (!mSaveTunningConfigData.IsEditable)
                    {
                        continue;
                    }

                    switch (mSaveTunningConfigData.ApplicationId)
                    {
                        case 0x1100:
                            command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;

                        break;

                        case 0x1101:
                            command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;

                        break;

                        case 0x1102:
                        break;

                        case 0x1103:
                        break;

                        case 0x1104:
                        break;

                        case 0x1105:
                        break;

                        case 0x1106:
                        break;
                    }

                    mailboxValue = 0;
                    targetMSRValue = 0;

                    // This test passes for ids 0x1100 to 0x11FF. It drops the 0x8110 selector,
                    // because 0x8110 & 0x1100 is 0x0100, and the 0x2000 power limit.
                    if ((mSaveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // The 11-bit mask turns a signed offset into two's complement: -50,
                            // stored as 0xFFFFFFCE, becomes 0x7CE, the form RetrieveBasicConfig
                            // decodes from bits 21-31.
                            newDisplacement = mSaveTunningConfigData.CurrentValue & 0x7FF;

                            // The write request puts command 0x11 at bits 32-39 and the domain at
                            // bit 40, with the top bit set, and places the offset at bits 21-31.
                            mailboxValue |= 0x11_0000_0000;
                            mailboxValue |= ((ulong)command) << 0x28;
                            mailboxValue |= 0x8000_0000_0000_0000;
                            mailboxValue |= (newDisplacement << 0x15);

                            offsetValue = 0;

                            offsetValue |= 0x10_0000_0000;
                            offsetValue |= ((ulong)command) << 0x28;
                            offsetValue |= 0x8000_0000_0000_0000;

                            // The current settings are read first, with the mode bits at zero, so
                            // their low bits can be carried into the write.
                            m_overclockingMailboxManager.Write(offsetValue);
                            m_overclockingMailboxManager.Read(out offsetValue);

                            // A zero offset keeps bits 0-19 of the current settings, while a
                            // non-zero offset also keeps bit 20. Either way the adaptive target in
                            // bits 8-18 is kept.
                            if (newDisplacement == 0)
                            {
                                offsetValue &= 0xFFFFF;
                            }
                            else
                            {
                                offsetValue &= 0x1FFFFF;
                            }

                            mailboxValue |= offsetValue;
                        }
                        else
                        {
                            if (command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE) // Do not supports GT Slice (Interpolate Voltage)
                            {
                                continue;
                            }

                            // CurrentValue is the adaptive target index, placed at bits 8-18 where
                            // RetrieveBasicConfig reads it. The constant 0x11_0010_0000 sets bit
                            // 20 together with command 0x11.
                            newDisplacement = mSaveTunningConfigData.CurrentValue;

                            mailboxValue |= 0x11_0010_0000;
                            mailboxValue |= ((ulong)command) << 0x28;
                            mailboxValue |= 0x8000_0000_0000_0000;
                            mailboxValue |= (newDisplacement << 0x08);

                            offsetValue = 0;

                            offsetValue |= 0x10_0000_0000;
                            offsetValue |= ((ulong)command) << 0x28;
                            offsetValue |= 0x8000_0000_0000_0000;

                            m_overclockingMailboxManager.Write(offsetValue);
                            m_overclockingMailboxManager.Read(out offsetValue);

                            // With a zero target, only bits 0-7 of the current settings are kept
                            // and bit 20 is cleared; otherwise bits 0-7 and bit 19 are kept. Bits
                            // 21-31 stay zero in both cases, so a PcuAdaptive entry listed after
                            // an Override entry writes the offset field as zero.
                            if (newDisplacement == 0)
                            {
                                offsetValue &= 0xFF;
                                mailboxValue |= offsetValue;
                                mailboxValue &= ~0x10_0000UL;
                            }
                            else
                            {
                                offsetValue &= 0x8_00FF;
                                mailboxValue |= offsetValue;
                            }
                        }

                        // final, execute settings...
                        m_overclockingMailboxManager.Write(mailboxValue);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unlock runs on every exit after the null check, including the early return when
                // Lock fails.
                m_overclockingMailboxManager.Unlock();
            }
        }

        #endregion
    }
}
