/*
 * Reads and writes CPU voltage and power settings as lists of tuning entries, using model-specific
 * registers and an overclocking mailbox manager inherited from the Haswell class. Power settings
 * go through UpdatePowerData, which rewrites two 15-bit fields of MSR_POWER_LIMIT for entries with
 * application id 0x2000; reading power returns an empty list. For voltage, RetrieveVoltageData
 * sends one mailbox read per domain and mode and builds each entry in two steps:
 * RetrieveValueRange first, then RetrieveBasicConfig. RetrieveBasicConfig turns the raw reply
 * field into a display value through RetrieveCurrentValueFromValueRange. UpdateVoltageData maps
 * each editable entry's application id back to a domain and mode, reads the current mailbox word,
 * merges the bits it keeps into a write request, and runs between Lock and Unlock on the shared
 * manager.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.Win32;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Extends the Haswell voltage class, and the mailbox manager used below is inherited from it.
    /// Of the public overrides, only the power pair forwards to private helpers; the voltage ones
    /// leave their lists unchanged or emptied.
    /// </summary>
    class IntelCpuVoltageSkylake : IntelCpuVoltageHaswell
    {
        private const uint MSR_POWER_SKU_UNIT = 0x606;
        private const uint MSR_POWER_LIMIT = 0x610;
        /// <summary>
        /// Mailbox command codes. The request words in RetrieveVoltageData and UpdateVoltageData
        /// write the same values as literals shifted left by 32: 0x10 for a read and 0x11 for a
        /// write.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        private const uint OVERCLOCKING_SVID_COMMAND_READ = 0x12;
        private const uint OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;
        private const byte APPID_VCCIN = 93;

        public IntelCpuVoltageSkylake()
            : base()
        {
        }

        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }

        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // A null list is left as is; otherwise any entries are removed, so callers get an
            // empty list.
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
        }

        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        public override void GetPerCoersVoltage(ref List<TuningConfigData> pTunningConfigDatas)
       {
       }

        public override void SetPerCoersVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }

        #region Private Method

        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
             // Clears the list and adds nothing, so GetPower always yields an empty list; a null
             // list throws here.
             if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
        }

        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 u64Data = 0;
            UInt64 u64TempData = 0;

            try
            {
                // Each matching entry does its own read-modify-write of the register, so when
                // several entries match, the last one's value stands.
                foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (saveTunningConfigData.IsEditable == false)
                    {
                        continue;
                    }

                    // Only entries with application id 0x2000 touch the power limit register;
                    // voltage entries use the 0x11xx ids.
                    if (saveTunningConfigData.ApplicationId != 0x2000)
                    {
                        continue;
                    }

                    u64TempData = 0;

                    NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out u64Data);
                    // Clears bits 0-14 and 32-46, the two 15-bit fields that receive the new
                    // value, and keeps every other bit as read.
                    u64Data &= 0xFFFF8000FFFF8000;

                    // The same CurrentValue goes into both fields; for example, 0x64 gives 0x64 in
                    // bits 0-14 and in bits 32-46. The value is ORed in without a mask, so it must
                    // fit in 15 bits or it sets bits above each field.
                    u64TempData = saveTunningConfigData.CurrentValue;
                    u64Data |= u64TempData;
                    u64Data |= (u64TempData << 32);
                    NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref u64Data);
                }
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 u64Data = 0;
            TuningValueRange tuningValueRange;

            // Entries are rebuilt from scratch; a null list throws here, before any mailbox use.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Without a mailbox manager, or when Lock(false) fails, the list stays empty.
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

                // Walks domains in enum order from IA_CORE to SYSTEM_AGENT and, inside each
                // domain, modes downward from PcuAdaptive to Override, so each domain's adaptive
                // entry comes before its offset entry.
                for (IntelOverclockMainboxDomainIDsSkylake command = IntelOverclockMainboxDomainIDsSkylake.IA_CORE; command <= IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT; command++)
                {
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
                    {
                        // GT_UNSLICE and SYSTEM_AGENT are skipped for every mode, so this loop
                        // produces no entries for them.
                        if (command == IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE || command == IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT)
                        {
                            continue;
                        }

                        TuningConfigData tuningConfigData = new TuningConfigData();
                        tuningValueRange = new TuningValueRange();

                        tuningConfigData.Type = TuningConfigDataType.Voltage;
                        tuningConfigData.IsUsingFormula = true;
                        // Every entry starts read-only; RetrieveBasicConfig decides from the
                        // mailbox reply which entries become editable.
                        tuningConfigData.IsEditable = false;
                        tuningConfigData.Unit = "V";

                        // Builds the read request: the mode shifted to bit 20, command 0x10 at bit
                        // 32, the domain at bit 40, and bit 63 set. UpdateVoltageData builds its
                        // reads the same way but without the mode bits.
                        u64Data = (UInt64)(mode);
                        u64Data = u64Data << 20;
                        u64Data |= (0x10UL << 32);
                        u64Data |= ((UInt64)command << 40);
                        u64Data |= (1UL << 63);

                        // The reply replaces the request in u64Data, and RetrieveBasicConfig
                        // decodes that reply.
                        m_overclockingMailboxManager.Write(u64Data);
                        m_overclockingMailboxManager.Read(out u64Data);

                        // The range must be added before RetrieveBasicConfig runs, because that
                        // method reads ValueRanges[0] to map the raw field to a value.
                        RetrieveValueRange(command, mode, ref tuningValueRange);
                        tuningConfigData.ValueRanges.Add(tuningValueRange);

                        RetrieveBasicConfig(command, mode, u64Data, ref tuningConfigData);

                        pTunningConfigDatas.Add(tuningConfigData);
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
                m_overclockingMailboxManager.Unlock();
            }
        }

        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylake command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            // By default raw values run from 0 to 2048 in steps of 1 with a precision of 1024; the
            // two adaptive cases below lower the maximum.
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2048;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1024;

            if (command == IntelOverclockMainboxDomainIDsSkylake.IA_CORE && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                pTuningValueRange.MaximumValue = 1742;
            }

            if (command == IntelOverclockMainboxDomainIDsSkylake.LLC_RING && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                pTuningValueRange.MaximumValue = 1640;
            }

            // Offset entries get a range around zero, from 717 - 1024 = -307 up to 1640 - 1024 =
            // 616, so the walk in RetrieveCurrentValueFromValueRange starts at -307.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 717;
                pTuningValueRange.MaximumValue = 1640;

                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }
        }

        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylake command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            bool bOffsetEnabled = false;
            UInt64 u64TempData = 0;

            // Any nonzero bit in 21-31, the field UpdateVoltageData writes offsets into, marks an
            // offset as set; the shift does not change whether the result is zero.
            if (((mailboxValue & 0xFFE00000) >> 20) != 0)
            {
                bOffsetEnabled = true;
            }

            // For IA_CORE, GT_SLICE and LLC_RING, the adaptive entry is editable only when its
            // reply shows no offset, and the offset entry only when its reply shows one.
            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylake.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1100;
                        pTunningConfigData.Title = string.Format("CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsAutoOption = true;
                        // The adaptive target is bits 8-18 of the reply, an 11-bit value from 0 to
                        // 2047.
                        u64TempData = ((mailboxValue >> 8) & 0x7FF);
                        if (bOffsetEnabled == false)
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
                        if (u64TempData == 0)
                        {
                            u64TempData += 0x133;
                        }

                        if (bOffsetEnabled == true)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylake.GT_SLICE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1102;
                        pTunningConfigData.Title = string.Format("GT Slice");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsAutoOption = true;
                        u64TempData = ((mailboxValue >> 8) & 0x7FF);
                        if (bOffsetEnabled == false)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1103;
                        pTunningConfigData.Title = string.Format("GT Slice Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsSignSymbol = true;
                        if (u64TempData == 0)
                        {
                            u64TempData += 0x133;
                        }

                        if (bOffsetEnabled == true)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylake.LLC_RING:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1104;
                        pTunningConfigData.Title = string.Format("CPU RING");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsAutoOption = true;
                        u64TempData = ((mailboxValue >> 8) & 0x7FF);
                        if (bOffsetEnabled == false)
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
                        if (u64TempData == 0)
                        {
                            u64TempData += 0x133;
                        }

                        if (bOffsetEnabled == true)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                // GT_UNSLICE and SYSTEM_AGENT offset entries are always editable, without the
                // offset check.
                case IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1107;
                        pTunningConfigData.Title = string.Format("GT_Unslice");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                        if (u64TempData == 0)
                        {
                            u64TempData += 0x133;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1109;
                        pTunningConfigData.Title = string.Format("CPU System Agent");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                        if (u64TempData == 0)
                        {
                            u64TempData += 0x133;
                        }
                    }
                    break;
                default:
                    break;
            }

            // For every Override entry, the raw field is taken again from bits 21-31 and turned
            // into an index into the range that starts at -307. A zero field gives index 0x133 =
            // 307, so the value is 0; a field of 10 gives index 317, so the value is 10; fields of
            // 1024 and above keep only their low 10 bits.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                u64TempData = ((mailboxValue >> 21) & 0x7FF);
                if (u64TempData == 0)
                {
                    u64TempData = 0x133;
                }
                else if (u64TempData < 1024)
                {
                    u64TempData += 0x133;
                }
                else
                {
                    u64TempData &= 0x3FF;
                }
            }

            // ValueRanges[0] is the range RetrieveVoltageData added just before this call.
            TuningValueRange tuningValueRange = pTunningConfigData.ValueRanges[0];
            UInt32 u32TargetValue = 0;
            // Maps the raw field to a value by its position in the range. An adaptive reading of
            // 1200 with base 0 and step 1 gives 1200; an index past the range end gives 0.
            RetrieveCurrentValueFromValueRange((int)u64TempData, ref tuningValueRange, ref u32TargetValue);
            // Clamps at the maximum, but the int test leaves alone any target that reads as
            // negative, so offset values below zero are not pulled up to the maximum.
            if (u32TargetValue > tuningValueRange.MaximumValue && (int)u32TargetValue > 0)
            {
                u32TargetValue = tuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Compared as int so that the negative offset base of -307 and negative targets
                // order correctly.
                if ((int)tuningValueRange.BaseValue > (int)u32TargetValue)
                {
                    u32TargetValue = tuningValueRange.BaseValue;
                }
            }
            else
            {
                if (u32TargetValue < tuningValueRange.BaseValue)
                {
                    u32TargetValue = tuningValueRange.BaseValue;
                }
            }

            // The value read becomes both the default and the current value, so an unchanged entry
            // saves back what was read.
            pTunningConfigData.DefaultValue = u32TargetValue;
            pTunningConfigData.CurrentValue = u32TargetValue;
        }

        private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
        {
            // Walks from BaseValue toward MaximumValue in Increment steps and returns the value at
            // position targetIndex; with base -307 and step 1, index 307 gives 0. If the index is
            // not reached before MaximumValue, which includes any negative index, the result stays
            // 0.
            int range_iterator = 0;

            pTargetValue = 0;
            for (int i = (int)pTuningValueRange.BaseValue; i < pTuningValueRange.MaximumValue; i += (int)pTuningValueRange.Increment)
            {
                if (range_iterator == targetIndex)
                {
                    pTargetValue = (UInt32)i;
                    return;
                }

                range_iterator++;
            }
        }

        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes vMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylake domainID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;
            UInt64 u64Data = 0;
            UInt64 u64SaveData = 0;
            UInt64 u64SaveMask = 0;
            UInt64 u64TempData;

            // An empty list, a missing manager or a failed Lock ends the call with no mailbox
            // traffic.
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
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

                foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (!saveTunningConfigData.IsEditable)
                    {
                        continue;
                    }

                    // Maps each voltage application id back to the domain and mode
                    // RetrieveBasicConfig gave it, so the two switches must stay in step.
                    switch (saveTunningConfigData.ApplicationId)
                    {
                        case 0x1100:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;
                            vMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;
                        case 0x1101:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;
                            vMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 0x1102:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.GT_SLICE;
                            vMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;
                        case 0x1103:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.GT_SLICE;
                            vMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 0x1104:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.LLC_RING;
                            vMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;
                        case 0x1105:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.LLC_RING;
                            vMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 0x1107:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE;
                            vMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 0x1109:
                            domainID = IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT;
                            vMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        default:
                            break;
                    }

                    u64SaveData = 0;
                    u64Data = 0;

                    // Only ids with bits 0x1100 set reach the mailbox; the power id 0x2000 does
                    // not.
                    if ((saveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                    {
                        if (vMode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // Offset write: the low 11 bits of CurrentValue go to bits 21-31 of a
                            // write request with 0x11 at bit 32. A current reading is fetched
                            // first so that other fields survive the write.
                            u64TempData = ((saveTunningConfigData.CurrentValue) & 0x7FF);

                            u64Data |= (0x11UL << 32);
                            u64Data |= ((UInt64)domainID << 40);
                            u64Data |= (1UL << 63);
                            u64Data |= (u64TempData << 21);

                            u64SaveMask = 0;
                            u64SaveData |= (0x10UL << 32);
                            u64SaveData |= ((UInt64)domainID << 40);
                            u64SaveData |= (1UL << 63);

                            m_overclockingMailboxManager.Write(u64SaveData);
                            m_overclockingMailboxManager.Read(out u64SaveData);

                            // A zero offset keeps bits 0-19 of the current reading and so drops
                            // bit 20, which the adaptive path sets; a nonzero offset keeps bits
                            // 0-20. Offset bits from the reading are never kept, so the new offset
                            // replaces the old one.
                            if (u64TempData == 0)
                            {
                                u64SaveData &= 0xFFFFF;
                            }
                            else
                            {
                                u64SaveData &= 0x1FFFFF;
                            }

                            u64Data |= u64SaveData;
                        }
                        else
                        {
                            // No adaptive write is made for GT_UNSLICE or SYSTEM_AGENT.
                            if (domainID == IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE || domainID == IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT)
                            {
                                continue;
                            }

                            // Adaptive write: CurrentValue is placed from bit 8 upward with bit 20
                            // set; for example, 1200 lands in bits 8-18. The current reading is
                            // fetched so its low byte can be kept.
                            u64TempData = saveTunningConfigData.CurrentValue;
                            u64Data = (1 << 20);
                            u64Data |= (0x11UL << 32);
                            u64Data |= ((UInt64)domainID << 40);
                            u64Data |= (1UL << 63);
                            u64Data |= (u64TempData << 8);

                            u64SaveMask = 0;
                            u64SaveData |= (0x10UL << 32);
                            u64SaveData |= ((UInt64)domainID << 40);
                            u64SaveData |= (1UL << 63);

                            m_overclockingMailboxManager.Write(u64SaveData);
                            m_overclockingMailboxManager.Read(out u64SaveData);

                            // A zero target keeps only bits 0-7 and clears bit 20, while a nonzero
                            // target also keeps bit 20 from the reading. Bits 21-31 are not
                            // carried over, so an adaptive write leaves the offset field at zero.
                            if (u64TempData == 0)
                            {
                                u64SaveData &= 0xFF;
                                u64Data |= u64SaveData;
                                u64Data &= ~(1UL << 20);
                            }
                            else
                            {
                                u64SaveData &= 0x1000FF;
                                u64Data |= u64SaveData;
                            }
                        }

                        // One write per entry; no reply is read after the write request.
                        m_overclockingMailboxManager.Write(u64Data);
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
                m_overclockingMailboxManager.Unlock();
            }
        }
        #endregion
    }
}
