/*
 * Reads and writes CPU voltage settings through the overclocking mailbox MSR, presents them as
 * TuningConfigData entries, and adds one power-limit write. The constructor fixes IsH8Series from
 * the chipset series and from the VCCIN entry that VoltageControl reports. That flag then selects
 * the value ranges and index conversions used in both directions. GetVoltage sends a read request
 * per domain and mode, reads the response back from the same MSR, and turns it into a range plus a
 * clamped current value. SetVoltage maps each editable entry's ApplicationId back to a domain and
 * mode, reads the live mailbox state, and merges selected bits of it into the write word.
 */
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Collections.Generic;
using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Mainboard;
using Norrano.VeldeNo.Overclock;

namespace Norrano.VeldeNo.CPU
{
    internal class IntelCpuVoltageHaswell
    {
        /// <summary>
        /// MSR_POWER_LIMIT backs the power write, and MSR_OVERCLOCKING_MAILBOX carries every
        /// voltage request and its response.
        /// </summary>
        const uint MSR_POWER_SKU_UNIT = 0x606;
        const uint MSR_POWER_LIMIT = 0x610;
        const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
        const uint MSR_FLEX_RATIO = 0x194;

        /// <summary>
        /// The request words below place the command at bit 32 as the literals 0x10 for a read and
        /// 0x11 for a write, the same values as these constants.
        /// </summary>
        const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        const uint OVERCLOCKING_SVID_COMMAND_READ = 0x12;
        const uint OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;

        /// <summary>
        /// ApplicationId of the VoltageControl entry whose range bounds feed into IsH8Series.
        /// </summary>
        const byte APPID_VCCIN = 93;

        /// <summary>
        /// Set by the constructor when bits 17, 18 and 19 of the flex ratio MSR are all 1.
        /// </summary>
        bool bKSKU_CPU = false;

        /// <summary>
        /// Queried once in the constructor for its tuning entries.
        /// </summary>
        VoltageControl m_voltageMgr;

        /// <summary>
        /// Fixes IsH8Series before any other member runs, so ranges and conversions stay the same
        /// for the life of the object. The flag starts false only for the Z87 and H87 series. It is
        /// forced true when the VCCIN entry runs from 170000 to 190000 or when no VCCIN entry
        /// exists. It therefore stays false only on those two chipsets when a VCCIN entry with
        /// other bounds is present.
        /// </summary>
        public IntelCpuVoltageHaswell()
        {
            ulong llMsrValue = 0;
            ulong llMask = 0;
            ulong llResult = 0;
            int iValue = 0;
            bool bSet = false;

            List<TuningConfigData> pTunningConfigDatas = new List<TuningConfigData>();

            SeriesChipsets st = SeriesChipsets.Unknow;

            Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref st);

            IsH8Series = !(st == SeriesChipsets.Intel_Z87Series || st == SeriesChipsets.Intel_H87Series);

            m_voltageMgr = new VoltageControl();
            m_voltageMgr.GetData(ref pTunningConfigDatas);

            foreach(TuningConfigData oData in pTunningConfigDatas)
            {
                if(oData.ApplicationId == APPID_VCCIN)
                {
                    bSet = true;
                    // Checks the first range's base and the last range's maximum, so a VCCIN entry
                    // split into several ranges still matches when its ends are 170000 and 190000.
                    if(oData.ValueRanges[0].BaseValue == 170000 && oData.ValueRanges[oData.ValueRanges.Count-1].MaximumValue == 190000)
                    {
                        IsH8Series = true;
                    }
                }
            }

            if(!bSet)
            {
                IsH8Series = true;
            }

            NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out llMsrValue);

            // After masking and shifting, iValue is 0 to 7, and 7 means all three bits are set.
            llMask = (ulong)1 << 17 | (ulong)1 << 18 | (ulong)1 << 19;

            llResult = llMsrValue & llMask;

            iValue = (int)(llResult >> 17);

            if(iValue == 7)
            {
                bKSKU_CPU = true;
            }
            else
            {
                bKSKU_CPU = false;
            }

        }

        /// <summary>
        /// Chooses between the fixed narrow ranges with index offsets and the wide default ranges;
        /// only the constructor writes it.
        /// </summary>
        public bool IsH8Series { get; private set; }

        /// <summary>
        /// The four public methods forward to private workers and let any exception reach the
        /// caller unchanged.
        /// </summary>
        public virtual void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                UpdateVoltageData(ref pSaveTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public virtual void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveVoltageData(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public virtual void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                UpdatePowerData(ref pSaveTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public virtual void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrievePowerData(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only empties the caller's list; no power entries are added.
        /// </summary>
        void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }


        }

        /// <summary>
        /// For each editable entry with ApplicationId 0x2000, reads the power limit MSR, writes
        /// CurrentValue into both the low field and the field at bit 32, and writes the result
        /// back. Example: CurrentValue 0x118 on an MSR of 0 writes 0x0000011800000118. Every other
        /// id is ignored, and each matching entry does its own read-modify-write.
        /// </summary>
        void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong llMsrValue = 0;
            ulong llTemp = 0;
            try
            {
                foreach (SaveTunningConfigData configData in pSaveTunningConfigDatas)
                {
                    if (configData.IsEditable)
                    {
                        int iApplicationId = configData.ApplicationId;
                        switch (iApplicationId)
                        {
                            case 0x2000:
                                NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out llMsrValue);

                                // Clears bits 0 to 14 and 32 to 46 and keeps every other bit, so
                                // the rest of the MSR survives the write.
                                llMsrValue &= 0xFFFF8000FFFF8000;

                                llTemp = configData.CurrentValue;

                                llMsrValue |= llTemp;

                                llMsrValue |= (llTemp << 32);

                                NativeYccMethods.WriteMSR(MSR_POWER_LIMIT, ref llMsrValue);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the list, then adds one entry for each domain from IA_CORE to IO_DIGITAL and each
        /// mode, walking modes down from PcuAdaptive to Override. SYSTEM_AGENT, IO_ANALOG and
        /// IO_DIGITAL get no PcuAdaptive entry.
        /// </summary>
        void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong llMailboxValue = 0;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                for (OverclockMainboxDomainID iPane = OverclockMainboxDomainID.IA_CORE; iPane <= OverclockMainboxDomainID.IO_DIGITAL; iPane++)
                {
                    for (OverclockMainboxVoltageTargetMode iMode = OverclockMainboxVoltageTargetMode.PcuAdaptive; iMode >= OverclockMainboxVoltageTargetMode.Override; iMode--)
                    {
                        if (iPane == OverclockMainboxDomainID.SYSTEM_AGENT && iMode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                            continue;
                        if (iPane == OverclockMainboxDomainID.IO_ANALOG && iMode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                            continue;
                        if (iPane == OverclockMainboxDomainID.IO_DIGITAL && iMode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                            continue;

                        TuningConfigData tuningConfigData = new TuningConfigData();
                        TuningValueRange tuningValueRange = new TuningValueRange();

                        tuningConfigData.Type = TuningConfigDataType.OC_Voltage;
                        tuningConfigData.IsUsingFormula = true;
                        // Entries start read-only; RetrieveBasicConfig turns IsEditable on only
                        // for the cases it accepts.
                        tuningConfigData.IsEditable = false;
                        tuningConfigData.Unit = "V";

                        // The read request carries the mode at bit 20, command 0x10 at bit 32, the
                        // domain at bit 40, and bit 63 set. Example: mode value 1 on domain value
                        // 2 gives 0x8000021000100000. The response read back from the same MSR
                        // replaces llMailboxValue.
                        llMailboxValue = ((ulong)iMode << 20);
                        llMailboxValue |= (0x10UL << 32);
                        llMailboxValue |= ((ulong)iPane << 40);
                        llMailboxValue |= (1UL << 63);

                        /* Sent Voltage Command of Read to OC Mailbox MSR */
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref llMailboxValue);

                        /* Read the information of Voltage for target throuht OC Mailbox MSR */
                        NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out llMailboxValue);

                        /* Retrieve the max/min value of voltage range */
                        RetrieveValueRange(iPane, iMode, ref tuningValueRange);
                        // The range must be added before RetrieveBasicConfig runs, because that
                        // method reads ValueRanges[0] to convert and clamp the current value.
                        tuningConfigData.ValueRanges.Add(tuningValueRange);

                        /* Retrieve the other configuration*/
                        RetrieveBasicConfig(iPane, iMode, llMailboxValue, ref tuningConfigData);

                        pTunningConfigDatas.Add(tuningConfigData);
                    }
                }
            }
            catch (Exception)
            {
                throw;

            }
        }


        /// <summary>
        /// Starts from the default range 0 to 2048, step 1, precision 1024, which any other mode
        /// keeps. With IsH8Series, PcuAdaptive narrows IA_CORE to 922–1230, GT to 922–1127 and
        /// LLC_RING to 973–1178, and Override uses 922–1127 for every domain. Override bounds are
        /// then lowered by 1024 into signed offsets: -102 to 103 with IsH8Series and -1024 to 1024
        /// without. Later comparisons cast them to int to read them as negative.
        /// </summary>
        void RetrieveValueRange(OverclockMainboxDomainID command, OverclockMainboxVoltageTargetMode mode, ref TuningValueRange pTuningValueRange)
        {
            //Base Value //MaximumValue //Increment //Precision
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2048;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1024;
            if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
            {
                if(IsH8Series)
                {
                    switch (command)
                    {
                        case OverclockMainboxDomainID.IA_CORE:
                            pTuningValueRange.BaseValue = 922;
                            pTuningValueRange.MaximumValue = 1230;
                            break;

                        case OverclockMainboxDomainID.GT:
                            pTuningValueRange.BaseValue = 922;
                            pTuningValueRange.MaximumValue = 1127;
                            break;

                        case OverclockMainboxDomainID.LLC_RING:
                            pTuningValueRange.BaseValue = 973;
                            pTuningValueRange.MaximumValue = 1178;
                            break;

                        default:
                            break;
                    }
                }
            }
            else if(mode == OverclockMainboxVoltageTargetMode.Override)
            {
                if (IsH8Series)
                {
                    pTuningValueRange.BaseValue = 922;
                    pTuningValueRange.MaximumValue = 1127;
                }
                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }

        }

        /// <summary>
        /// Sets id, title, hint and flags from the domain and mode. It then decodes a field of the
        /// mailbox response into an index into the entry's first range. The value at that index,
        /// clamped to the range, becomes both default and current value.
        /// </summary>
        void RetrieveBasicConfig(OverclockMainboxDomainID command, OverclockMainboxVoltageTargetMode mode, ulong mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            bool bLock = false;
            ulong llValue = 0;

            TuningValueRange tuningValueRange;
            uint uiCurrentValue = 0;

            // bLock is true when any of bits 21 to 31, the offset field decoded below, is set. An
            // adaptive entry is editable only when its response has a zero offset field; an IA, GT
            // or ring offset entry is editable only when its response has a nonzero one.
            if (((mailboxValue & 0xFFE00000) >> 20) != 0)
            {
                bLock = true;
            }


            switch (command)
            {
                case OverclockMainboxDomainID.IA_CORE:
                    if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1100;
                        pTunningConfigData.Title = string.Format("CPU Vcore");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // PcuAdaptive reads the 11-bit field at bits 8 to 18. With IsH8Series, a
                        // zero field becomes index 307, which maps to 922 + 307 = 1229, one below
                        // the maximum. A nonzero field is rebased by subtracting the range base,
                        // so 1000 gives index 78 and maps back to 1000. Without IsH8Series, the
                        // raw field is the index.
                        llValue = ((mailboxValue >> 8) & 0x7FF);
                        if (llValue == 0)
                        {
                            llValue = 0;
                            if (IsH8Series)
                                llValue = 307;
                        }
                        else
                        {
                            if(IsH8Series)
                                llValue -= 922;
                        }

                        if (!bLock)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == OverclockMainboxVoltageTargetMode.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1101;
                        pTunningConfigData.Title = string.Format("CPU Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        if(bLock)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;

                case OverclockMainboxDomainID.GT:
                    if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1102;
                        pTunningConfigData.Title = string.Format("CPU Graphics (VAXG)");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // Same decoding as IA_CORE on the GT range; a zero field becomes index
                        // 102, which maps to 922 + 102 = 1024.
                        llValue = ((mailboxValue >> 8) & 0x7FF);
                        if (llValue == 0)
                        {
                            llValue = 0;
                            if (IsH8Series)
                                llValue = 102;
                        }
                        else
                        {
                            if (IsH8Series)
                                llValue -= 922;
                        }
                        if (!bLock)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == OverclockMainboxVoltageTargetMode.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1103;
                        pTunningConfigData.Title = string.Format("CPU Graphics Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        if(bLock)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;

                case OverclockMainboxDomainID.LLC_RING:
                    if (mode == OverclockMainboxVoltageTargetMode.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1104;
                        pTunningConfigData.Title = string.Format("CPU RING");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // LLC_RING rebases on 973; a zero field becomes index 155, which maps to
                        // 973 + 155 = 1128.
                        llValue = ((mailboxValue >> 8) & 0x7FF);
                        if (llValue == 0)
                        {
                            llValue = 0;
                            if (IsH8Series)
                                llValue = 155;
                        }
                        else
                        {
                            if (IsH8Series)
                                llValue -= 973;
                        }
                        if (!bLock)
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
                        if(bLock)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;

                // These three domains only have an Override entry, and it is editable whatever
                // bLock is.
                case OverclockMainboxDomainID.SYSTEM_AGENT:
                    if (mode == OverclockMainboxVoltageTargetMode.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1107;
                        pTunningConfigData.Title = string.Format("CPU System Agent");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }

                    break;

                case OverclockMainboxDomainID.IO_ANALOG:
                    if (mode == OverclockMainboxVoltageTargetMode.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1109;
                        pTunningConfigData.Title = string.Format("CPU I/O Analog");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }

                    break;

                case OverclockMainboxDomainID.IO_DIGITAL:
                    if (mode == OverclockMainboxVoltageTargetMode.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x110B;
                        pTunningConfigData.Title = string.Format("CPU I/O Digital");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }

                    break;

                default:    //Should never get here in current implement
                    break;
            }

            // Override entries read the 11-bit offset at bits 21 to 31 as signed, with 1024 and up
            // meaning negative. Indexes are built so the lookup returns the offset itself. With
            // IsH8Series, a positive p becomes index p + 102 and maps to -102 + p + 102 = p. Zero
            // becomes 205, which lies past the last step, so the lookup yields 0. A positive
            // offset above 102 likewise has no step and reads as 0.
            if (mode == OverclockMainboxVoltageTargetMode.Override)
            {
                llValue = (mailboxValue >> 21) & 0x7FF;
                if (IsH8Series)
                {
                    if (llValue == 0)
                        if (mode == OverclockMainboxVoltageTargetMode.Override)
                        {
                            llValue = 205;
                        }
                        else
                        {
                            llValue = 1024;
                        }

                    else if (llValue < 1024)
                        llValue = llValue + 102;
                    else
                    {
                        // A negative offset is taken as its two's complement magnitude and
                        // subtracted from 102. If the subtraction wraps, the offset is past the
                        // bottom of the range and is held at index 0.
                        llValue &= 1023;
                        // Example: 2038 keeps 1014, whose complement magnitude is 10, giving index
                        // 92 and value -102 + 92 = -10.
                        llValue = ((~llValue) & 0x3FF) + 1;
                        llValue = 102 - llValue;
                        if (llValue > 102)
                            llValue = 0;
                    }
                }
                else
                {
                    // Without IsH8Series the range starts at -1024: zero becomes index 1024 and
                    // maps to 0, and a positive p becomes p + 1024 and maps to p. A negative 2038
                    // keeps 1014, which maps to -1024 + 1014 = -10.
                    if (llValue == 0)
                        llValue = 1024;
                    else if (llValue < 1024)
                        llValue = llValue + 1024;
                    else
                        llValue &= 1023;
                }
            }

            tuningValueRange = pTunningConfigData.ValueRanges[0];

            uiCurrentValue = 0;

            // An index with no matching step leaves uiCurrentValue at 0 before the clamps below.
            RetrieveCurrentValueFromValueRange((int)llValue, ref tuningValueRange, ref uiCurrentValue);

            // The maximum check compares as int, so the negative Override bounds order correctly.
            // Override also compares the base as int. PcuAdaptive compares unsigned, where its
            // bases are 0 or positive.
            if ((int)uiCurrentValue > (int)tuningValueRange.MaximumValue)
                uiCurrentValue = tuningValueRange.MaximumValue;

            if (mode == OverclockMainboxVoltageTargetMode.Override)
            {
                if ((int)tuningValueRange.BaseValue > (int)uiCurrentValue)
                    uiCurrentValue = tuningValueRange.BaseValue;
            }
            else
            {
                if (uiCurrentValue < tuningValueRange.BaseValue)
                    uiCurrentValue = tuningValueRange.BaseValue;
            }

            pTunningConfigData.DefaultValue = uiCurrentValue;
            pTunningConfigData.CurrentValue = uiCurrentValue;
        }

        /// <summary>
        /// Walks the range from BaseValue in Increment steps and returns the value at position
        /// targetIndex. The result is BaseValue + targetIndex × Increment when that is below
        /// MaximumValue, and 0 otherwise, including for a negative index. MaximumValue itself is
        /// never returned. Example: range 922 to 1127 with index 102 gives 1024.
        /// </summary>
        void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref uint pTargetValue)
        {
            int iIndex = 0;
            pTargetValue = 0;

            for (int i = (int)pTuningValueRange.BaseValue; i < pTuningValueRange.MaximumValue; i += (int)pTuningValueRange.Increment)
            {
                if (iIndex != targetIndex)
                {
                    iIndex++;
                    continue;
                }
                else
                {
                    pTargetValue = (uint)i;
                    break;
                }
            }
        }

        /// <summary>
        /// Handles each editable entry on its own. The ApplicationId picks the domain and mode, a
        /// read request fetches the live mailbox state for that domain, selected bits of it are
        /// merged into a write request, and the write is sent. The 0x2000 power id fails the 0x1100
        /// mask test and is never written here.
        /// </summary>
        void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            OverclockMainboxVoltageTargetMode validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
            OverclockMainboxDomainID validMailboxPane = OverclockMainboxDomainID.IA_CORE;
            ulong newMailboxValue = 0;
            ulong llMailboxValue = 0;
            ulong llTmpWriteValue = 0;
            ulong llTemp = 0;

            try
            {
                foreach (SaveTunningConfigData configData in pSaveTunningConfigDatas)
                {
                    if (configData.IsEditable)
                    {
                        switch (configData.ApplicationId)
                        {
                            case 0x1100:
                                validMailboxPane = OverclockMainboxDomainID.IA_CORE;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive;
                                break;

                            case 0x1101:
                                validMailboxPane = OverclockMainboxDomainID.IA_CORE;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;

                            case 0x1102:
                                validMailboxPane = OverclockMainboxDomainID.GT;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive;
                                break;

                            case 0x1103:
                                validMailboxPane = OverclockMainboxDomainID.GT;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;

                            case 0x1104:
                                validMailboxPane = OverclockMainboxDomainID.LLC_RING;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.PcuAdaptive;
                                break;

                            case 0x1105:
                                validMailboxPane = OverclockMainboxDomainID.LLC_RING;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;

                            case 0x1107:
                                validMailboxPane = OverclockMainboxDomainID.SYSTEM_AGENT;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;

                            case 0x1109:
                                validMailboxPane = OverclockMainboxDomainID.IO_ANALOG;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;

                            case 0x110B:
                                validMailboxPane = OverclockMainboxDomainID.IO_DIGITAL;
                                validMailboxMode = OverclockMainboxVoltageTargetMode.Override;
                                break;
                            default:
                                break;
                        }

                        llTmpWriteValue = 0;
                        llMailboxValue = 0;
                        
                        if ((configData.ApplicationId & 0x1100) == 0x1100)
                        {
                            if (validMailboxMode == OverclockMainboxVoltageTargetMode.Override)
                            {
                                // The low 11 bits of CurrentValue go to bits 21 to 31, the signed
                                // form the read path decodes; an offset of -10 held as a uint
                                // becomes 0x7F6, which is 2038. The write command, domain and bit
                                // 63 are set as in the read request.
                                llTemp = (configData.CurrentValue & 0x7FF);
                                
                                llTmpWriteValue |= (0x11UL << 32);
                                llTmpWriteValue |= ((ulong)validMailboxPane << 40);
                                llTmpWriteValue |= (0x1UL << 63);
                                llTmpWriteValue |= (llTemp << 21);

                                // Read request for the same domain, with the mode field at bit 20
                                // left 0.
                                newMailboxValue = 0;
                                newMailboxValue |= (0x10UL << 32);
                                newMailboxValue |= ((ulong)validMailboxPane << 40);
                                newMailboxValue |= (0x1UL << 63);



                                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref newMailboxValue);
                                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out newMailboxValue);

                                // A zero offset carries over only bits 0 to 19 of the live state;
                                // a nonzero offset carries over bits 0 to 20. Either way the
                                // voltage at bits 8 to 18 is kept, the old offset is dropped, and
                                // bit 20 survives only with a nonzero offset.
                                if (llTemp == 0)
                                {
                                    newMailboxValue &= 0xFFFFF;
                                }
                                else
                                {
                                    newMailboxValue &= 0x1FFFFF;
                                }

                                llTmpWriteValue |= newMailboxValue;
                            }
                            else
                            {
                                // The read path gives these domains no PcuAdaptive entry, so a
                                // non-Override entry for them is skipped without any mailbox
                                // write.
                                if (validMailboxPane == OverclockMainboxDomainID.SYSTEM_AGENT
                                    || validMailboxPane == OverclockMainboxDomainID.IO_ANALOG
                                    || validMailboxPane == OverclockMainboxDomainID.IO_DIGITAL)
                                {
                                    continue;
                                }
                                else
                                {
                                    // CurrentValue, the same value the read path displays, is
                                    // placed from bit 8 with bit 20 set, plus the write command,
                                    // domain and bit 63.
                                    newMailboxValue = configData.CurrentValue;

                                    llTmpWriteValue = 0x1L << 20;
                                    llTmpWriteValue |= (0x11UL << 32);
                                    llTmpWriteValue |= ((ulong)validMailboxPane << 40);
                                    llTmpWriteValue |= (0x1UL << 63);
                                    llTmpWriteValue |= (newMailboxValue << 8);

                                    llMailboxValue = 0;

                                    llMailboxValue |= (0x10UL << 32);
                                    llMailboxValue |= ((ulong)validMailboxPane << 40);
                                    llMailboxValue |= (0x1UL << 63);

                                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref llMailboxValue);
                                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out llMailboxValue);

                                    // A zero value keeps only bits 0 to 7 of the live state and
                                    // clears bit 20; otherwise bits 0 to 7 and bit 20 are kept.
                                    // For values that fit in 11 bits, bits 21 to 31 come out zero,
                                    // so an adaptive write leaves the offset field cleared.
                                    if (newMailboxValue == 0)
                                    {
                                        llMailboxValue &= 0xFF;
                                        llTmpWriteValue |= llMailboxValue;
                                        llTmpWriteValue &= ~((ulong)0x1 << 20);
                                    }
                                    else
                                    {
                                        llMailboxValue &= 0x1000FF;
                                        llTmpWriteValue |= llMailboxValue;
                                    }
                                }
                            }

                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref llTmpWriteValue);
                        }
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
