/*
 * Reads and writes the CPU power limit and per-domain voltages as TuningConfigData entries. Power
 * goes through model-specific registers 0x606 and 0x610; voltages go through the inherited
 * overclocking mailbox. The Get methods clear the caller's list and refill it. The Set methods
 * walk the saved entries and write back the editable ones, matched by ApplicationId, so the ids
 * GetVoltage assigns must agree with the mapping in UpdateVoltageData. Voltage writes read the
 * domain's current setting first and merge in the fields they keep, and both voltage methods
 * release the mailbox lock in a finally block.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    class IntelCpuVoltageCoffeelake : IntelCpuVoltageSkylake
    {
        /// <summary>
        /// Only the low four bits of this register are used; they set the power-limit precision.
        /// </summary>
        private const UInt32 MSR_POWER_SKU_UNIT = 0x606;
        /// <summary>
        /// Holds the power limit in two 15-bit fields, bits 0-14 and bits 32-46. Reads use the low
        /// field and writes set both.
        /// </summary>
        private const UInt32 MSR_POWER_LIMIT = 0x610;
        /// <summary>
        /// Mailbox command codes, placed at bit 32 of each mailbox word built below.
        /// </summary>
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_READ = 16;
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 17;
        /// <summary>
        /// Set in every mailbox command sent here, together with the code at bit 32 and the domain
        /// at bit 40.
        /// </summary>
        private const UInt64 BIT63 = 0x8000000000000000;

        public IntelCpuVoltageCoffeelake()
        {

        }

        /// <summary>
        /// Each public entry point hands off to a private worker. The catch only rethrows, so
        /// exceptions reach the caller unchanged.
        /// </summary>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                UpdateVoltageData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveVoltageData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                UpdatePowerData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrievePowerData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a single PowerLimit entry. It takes the precision from MSR 0x606 and the current
        /// limit from the low 15 bits of MSR 0x610, and it reports the raw register value as both
        /// current and active value.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 mailboxValue = 0;
            UInt32 wattUnit = 1;

            if (pTunningConfigDatas.Count > 0)
                pTunningConfigDatas.Clear();

            try
            {
                UInt32 currentValue = 0;
                TuningConfigData tuningConfigData = new TuningConfigData();
                TuningValueRange tuningValueRange = new TuningValueRange();

                tuningConfigData.Type = TuningConfigDataType.PowerLimit;
                tuningConfigData.IsUsingFormula = true;
                tuningConfigData.IsEditable = true;
                tuningConfigData.Unit = "W";

                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out mailboxValue);
                wattUnit = (UInt32)(mailboxValue & 0x0f);


				// Base 296 and step 1, with the maximum set to 0x7FFF, the largest value a 15-bit
				// field can hold.
				tuningValueRange.BaseValue = 296;
                tuningValueRange.MaximumValue = 0x7FFF;
                // Precision is 2 raised to the low four bits of 0x606; for example, a unit field
                // of 3 gives a precision of 8.
                tuningValueRange.Precision = (UInt32)Math.Pow(2, wattUnit);
                tuningValueRange.Increment = 1;
                tuningConfigData.ValueRanges.Add(tuningValueRange);
                // UpdatePowerData writes only entries with this id, so the two values must match.
                tuningConfigData.ApplicationId = 0x2000;
                tuningConfigData.Title = string.Format("Power Limit");
                tuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tuningConfigData.Title);
                tuningConfigData.IsAutoOption = false;
                tuningConfigData.DefaultValue = 1120;


                mailboxValue = 0;
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out mailboxValue);
                // Only bits 0-14 are read back, although UpdatePowerData writes the same value
                // into both fields.
                currentValue = (UInt32)(mailboxValue & 0x7FFF);

                tuningConfigData.CurrentValue = currentValue;
                tuningConfigData.ActiveValue = currentValue;

                pTunningConfigDatas.Add(tuningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies each editable entry with id 0x2000 by a read-modify-write of MSR 0x610, so the
        /// register's other bits keep their values. If there are duplicate entries, each one is
        /// written in turn and the last one wins.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 mailboxValue = 0;
            UInt64 newValue = 0;


            try
            {
                foreach(SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if(saveTunningConfigData.IsEditable && saveTunningConfigData.ApplicationId == 0x2000)
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out mailboxValue);
                        // The mask clears bits 0-14 and 32-46, the two limit fields, and keeps
                        // every other bit.
                        mailboxValue &= 0xFFFF8000FFFF8000;

                        // The value is ORed in without masking, so it must stay within the 0x7FFF
                        // maximum that RetrievePowerData advertises. For example, 1120 (0x460)
                        // lands as 0x460 in both fields.
                        newValue = saveTunningConfigData.CurrentValue;
                        mailboxValue |= newValue;
                        mailboxValue |= (newValue << 32);

                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref mailboxValue);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces one Voltage entry for each domain and mode pair that is not skipped, and
        /// queries the mailbox separately for each pair. Modes count down, so within each domain
        /// the PcuAdaptive entry comes before the Override entry.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 mailboxCommand = 0;

            if (pTunningConfigDatas.Count > 0)
                pTunningConfigDatas.Clear();

            // With no mailbox manager the list stays empty; unlike UpdateVoltageData, this method
            // does not create one.
            if (m_overclockingMailboxManager == null)
                return;

            try
            {
                // If the lock cannot be taken, the list stays empty.
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                for (IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE; command <= IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT; command++)
                {
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
                    {
                        // This continue applies to the inner mode loop, so GT_SLICE and
                        // SYSTEM_AGENT produce no entries.
                        switch(command)
                        {
                            case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                            case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                                continue;
                        }

                        TuningConfigData tuningConfigData = new TuningConfigData();
                        TuningValueRange tuningValueRange = new TuningValueRange();

                        tuningConfigData.Type = TuningConfigDataType.Voltage;
                        tuningConfigData.IsUsingFormula = true;
                        tuningConfigData.IsEditable = false;
                        tuningConfigData.Unit = "V";

                        // Builds the read request: mode at bit 20, read code 16 at bit 32, domain
                        // at bit 40, and bit 63 set. The reply then overwrites mailboxCommand.
                        mailboxCommand = (UInt64)mode << 20;
                        mailboxCommand |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                        mailboxCommand |= (UInt64)command << 40;
                        mailboxCommand |= BIT63;
                        m_overclockingMailboxManager.Write(mailboxCommand);

                        m_overclockingMailboxManager.Read(out mailboxCommand);

                        // The range must be added before RetrieveBasicConfig runs, because that
                        // method reads ValueRanges[0] to turn the reply into a value.
                        RetrieveValueRange(command, mode, ref tuningValueRange);
                        tuningConfigData.ValueRanges.Add(tuningValueRange);
                        RetrieveBasicConfig(command, mode, mailboxCommand, ref tuningConfigData);
                        pTunningConfigDatas.Add(tuningConfigData);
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
        /// Every voltage entry gets 2048 steps with precision 1024. For Override, the base and
        /// maximum shift down by 1024, so when read as Int32 later the range runs from -1024 to
        /// 1024 and index 1024 means zero.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2048;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1024;

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }
        }

        /// <summary>
        /// Sets the id, title, editability and current value of one voltage entry from its mailbox
        /// reply. Adaptive entries use reply bits 8-18 directly as a range index, while Override
        /// entries decode bits 21-31 as an 11-bit signed offset. The index is then mapped through
        /// the entry's first value range and clamped to that range.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            Boolean isOffsetMode = false;
            UInt64 targetValue = 0;

            // Any set bit in 21-31, the offset field, marks the reply as carrying an offset.
            if (((mailboxValue & 0xffe00000) >> 20) != 0)
                isOffsetMode = true;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = (int)TunningConfigDataApplicationIDs.CPU_VCORE;
                        pTunningConfigData.Title = string.Format("Internal CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title); ;
                        pTunningConfigData.IsAutoOption = true;

                        targetValue = ((mailboxValue >> 8) & 0x7ff);

                        if (targetValue == 0)
                            targetValue = 0;

                        // An adaptive entry is editable only when its reply has no offset, and the
                        // matching offset entry is editable only when its own reply has one. Each
                        // entry is judged by its own reply, not its partner's.
                        if (!isOffsetMode)
                            pTunningConfigData.IsEditable = true;
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = (int)TunningConfigDataApplicationIDs.CPU_VCORE_OFFSET;
                        pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title); ;
                        pTunningConfigData.IsSignSymbol = true;

                        if (isOffsetMode)
                            pTunningConfigData.IsEditable = true;
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = (int)TunningConfigDataApplicationIDs.CPU_MESH_VOLTAGE;
                        pTunningConfigData.Title = string.Format("CPU MESH Voltage");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        targetValue = ((mailboxValue >> 8) & 0x7ff);

                        if (targetValue == 0)
                            targetValue = 0;

                        if (!isOffsetMode)
                            pTunningConfigData.IsEditable = true;
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = (int)TunningConfigDataApplicationIDs.CPU_MESH_VOLTAGE_OFFSET;
                        pTunningConfigData.Title = string.Format("CPU MESH Voltage Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (isOffsetMode)
                            pTunningConfigData.IsEditable = true;
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = (int)TunningConfigDataApplicationIDs.CPU_IO_VOLTAGE_OFFSET;
                        pTunningConfigData.Title = string.Format("CPU SYSTEM AGENT");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        pTunningConfigData.IsEditable = true;
                    }
                    break;
            }

            // Converts the 11-bit two's-complement offset into a range index, where index 1024
            // means zero.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                targetValue = ((mailboxValue >> 21) & 0x7ff);

                // Examples: raw 0 gives index 1024 and value 0; raw 10 gives index 1034 and value
                // 10; raw 0x7F6 (-10) masks to 0x3F6 = 1014 and value -10; raw 0x400 masks to 0
                // and value -1024.
                if (targetValue == 0)
                    targetValue = 1024;
                else if (targetValue < 1024)
                    targetValue = targetValue + 1024;
                else //large than 1024
                    targetValue = targetValue & 0x3ff;
            }

            TuningValueRange tuningValueRange = pTunningConfigData.ValueRanges[0];
            UInt32 currentValue = 0;
            // An entry whose domain or mode matched none of the cases above keeps targetValue 0
            // and so gets the range base.
            RetrieveCurrentValueFromValueRange(Convert.ToInt32(targetValue), tuningValueRange, out currentValue);

            // The upper clamp skips values at or above 0x80000000, which are negative Override
            // values held as unsigned.
            if (currentValue > tuningValueRange.MaximumValue && currentValue<0x80000000)
                currentValue = tuningValueRange.MaximumValue;

            // Override compares as Int32 so that negative values order correctly. For example, -10
            // is kept because -1024 is not greater than -10.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((Int32)tuningValueRange.BaseValue > (Int32)currentValue)
                    currentValue = tuningValueRange.BaseValue;
            }
            else
            {
                if (currentValue < tuningValueRange.BaseValue)
                    currentValue = tuningValueRange.BaseValue;
            }

            pTunningConfigData.DefaultValue = 0;
            pTunningConfigData.CurrentValue = currentValue;
            pTunningConfigData.ActiveValue = currentValue;
        }

        /// <summary>
        /// Walks the range from its base one increment at a time and returns the value at the
        /// targetIndex-th step, that is, base plus targetIndex times increment. An index that is
        /// negative or at or past the end leaves the result at 0. The increment must be positive or
        /// the loop never advances.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(int targetIndex, TuningValueRange targetTuningValueRange, out UInt32 pTargetValue)
        {
            int step = 0;
            int maximumValue = 0;
            int increment = 0;

            pTargetValue = 0;

            // Reading through unchecked turns a wrapped unsigned base, such as the Override one,
            // back into -1024.
            Int32 minimumValue = unchecked((Int32)targetTuningValueRange.BaseValue);
            maximumValue = Convert.ToInt32(targetTuningValueRange.MaximumValue);
            increment = Convert.ToInt32(targetTuningValueRange.Increment);

            for (Int32 value = minimumValue; value < maximumValue; value += increment)
            {
                if (step == targetIndex)
                {
                    // A negative value is returned as its unsigned bit pattern; for example, -10
                    // becomes 0xFFFFFFF6.
                    pTargetValue = unchecked((UInt32)value);
                    break;
                }

                step++;
            }
        }

        /// <summary>
        /// Writes each editable entry back through the mailbox, mapping its ApplicationId to a
        /// domain and mode. Before each write it reads the domain's current setting and merges in
        /// the fields the write keeps.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes command = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
            UInt64 mailboxCommand = 0;
            UInt64 mailboxValue = 0;
            UInt64 currentValue = 0;
            UInt64 newValue = 0;

            try
            {
                // Unlike RetrieveVoltageData, this method creates the manager when it is missing.
                if (m_overclockingMailboxManager == null)
                    m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();

                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (saveTunningConfigData.IsEditable)
                    {
                        // An id that matches no case keeps the domain and mode chosen for the
                        // previous entry, or IA_CORE and Override for the first entry.
                        switch (saveTunningConfigData.ApplicationId)
                        {
                            case (int)TunningConfigDataApplicationIDs.CPU_VCORE:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                command = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_VCORE_OFFSET:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                command = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_GPU_VOLTAGE:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE;
                                command = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_GPU_VOLTAGE_OFFSET:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE;
                                command = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_MESH_VOLTAGE:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING;
                                command = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_MESH_VOLTAGE_OFFSET:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING;
                                command = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;

                            case (int)TunningConfigDataApplicationIDs.CPU_IO_VOLTAGE:
                                domain = IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT;
                                command = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                        }

                        mailboxValue = 0;
                        mailboxCommand = 0;

                        // Only ids whose bits include every bit of CPU_VCORE go on to be written.
                        if ((saveTunningConfigData.ApplicationId & (int)TunningConfigDataApplicationIDs.CPU_VCORE) == (int)TunningConfigDataApplicationIDs.CPU_VCORE)
                        {
                            if (command == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                // The low 11 bits carry the signed offset. For example, -10 stored
                                // as 0xFFFFFFF6 becomes 0x7F6, which RetrieveBasicConfig decodes
                                // back to -10.
                                currentValue = (saveTunningConfigData.CurrentValue & 0x7ff);

                                mailboxCommand = ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                                mailboxCommand |= ((UInt64)domain << 40);
                                mailboxCommand |= BIT63;
                                mailboxCommand |= (currentValue << 21);

                                newValue = 0;
                                // A read request with no mode bits; its reply supplies the fields
                                // that the write keeps.
                                mailboxValue = ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                                mailboxValue |= ((UInt64)domain << 40);
                                mailboxValue |= BIT63;
                                m_overclockingMailboxManager.Write(mailboxValue);

                                m_overclockingMailboxManager.Read(out mailboxValue);
                                // A zero offset keeps reply bits 0-19, which clears bit 20; a
                                // nonzero offset also keeps bit 20. The reply's own offset bits
                                // are always dropped in favour of the new offset.
                                if (currentValue == 0)
                                    mailboxValue &= 0xfffff;
                                else
                                    mailboxValue &= 0x1fffff;

                                mailboxCommand |= mailboxValue;
                            }
                            else
                            {
                                // No adaptive write is sent for GT_SLICE.
                                if (domain == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
                                    continue;

                                newValue = saveTunningConfigData.CurrentValue;

                                // Bit 20 starts set and the target goes at bit 8. The value is not
                                // masked, so it must fit in bits 8-18, below the adaptive maximum
                                // of 2048.
                                mailboxCommand = 0x100000;
                                mailboxCommand |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                                mailboxCommand |= ((UInt64)domain << 40);
                                mailboxCommand |= BIT63;
                                mailboxCommand |= (newValue << 8);

                                mailboxValue = ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                                mailboxValue |= ((UInt64)domain << 40);
                                mailboxValue |= BIT63;
                                m_overclockingMailboxManager.Write(mailboxValue);

                                m_overclockingMailboxManager.Read(out mailboxValue);
                                // A zero target keeps only reply bits 0-7 and clears bit 20; a
                                // nonzero target also keeps reply bit 20. Reply bits 21 and up are
                                // never kept, so this write leaves the offset field at zero.
                                if (newValue == 0)
                                {
                                    mailboxValue &= 0xff;

                                    mailboxCommand |= mailboxValue;
                                    mailboxCommand &= 0xffffffffffefffff;
                                }
                                else
                                {
                                    mailboxValue &= 0x1000ff;
                                    mailboxCommand |= mailboxValue;
                                }
                            }

                            // One write is sent per entry, and no reply is read after it.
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
    }
}
