/*
 * Reads and writes CPU voltage and power-limit settings through model-specific registers.
 * Construction stores a given VoltageControl or creates one, then reads bits 17–19 of MSR 0x194 to
 * set IsKSkuCPU. SetPower passes editable entries to UpdatePowerData, which rewrites two 15-bit
 * fields of MSR 0x610, while GetPower hands back an empty list. The voltage helpers use the
 * overclocking mailbox at MSR 0x150 by writing a command word and then reading the same register
 * back for the reply. RetrieveVoltageData builds one TuningConfigData per domain and mode from
 * RetrieveValueRange and RetrieveBasicConfig, and UpdateVoltageData turns the ApplicationId values
 * set there back into mailbox write commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.NativeFunctions;
using Norrano.Utilities;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Overclock;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Overrides the voltage and power entry points of IntelCpuVoltageHaswell; IsKSkuCPU, set
    /// during construction, is inherited from it.
    /// </summary>
    internal class IntelCpuVoltageSkylake : IntelCpuVoltageHaswell
    {
        private const UInt32 MSR_POWER_SKU_UNIT = 0x606;
        /// <summary>
        /// Read, patched and written back by UpdatePowerData, so bits outside the two cleared
        /// fields keep their current values.
        /// </summary>
        private const UInt32 MSR_POWER_LIMIT = 0x610;
        /// <summary>
        /// Each exchange writes a command word here and then reads the reply from the same
        /// register, so the write must come first.
        /// </summary>
        private const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x150;
        /// <summary>
        /// Read once in InitObjects, where only bits 17–19 are used.
        /// </summary>
        private const UInt32 MSR_FLEX_RATIO = 0x194;

        /// <summary>
        /// Command bytes for bits 32–39 of a mailbox word: 0x10 appears there as 0x0000001000000000
        /// in read requests and 0x11 as 0x1100000000 in write requests.
        /// </summary>
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        private const UInt32 OVERCLOCKING_SVID_COMMAND_READ = 0x12;
        private const UInt32 OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;

        private const Byte APPID_VCCIN = 0x5D;

        private const UInt32 VAL_PCIE_BASE_ADDRESS = 0xE0000000;

        /// <summary>
        /// Set once by InitObjects to the caller's instance or, when the caller passed null, to a
        /// new VoltageControl.
        /// </summary>
        private VoltageControl m_voltageMgr = null;

        /// <summary>
        /// Chains to the other constructor with null, so InitObjects creates its own
        /// VoltageControl.
        /// </summary>
        public IntelCpuVoltageSkylake() : this(null) { }

        public IntelCpuVoltageSkylake(VoltageControl oVoltageControlManager)
        {
            // Set before InitObjects runs, so a failed MSR read, whose exception InitObjects
            // swallows, leaves the flag false.
            IsKSkuCPU = false;

            this.InitObjects(oVoltageControlManager);
        }

        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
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
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Hands the list to UpdatePowerData; the catch only rethrows, so MSR failures reach the
        /// caller.
        /// </summary>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                this.UpdatePowerData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }

           
        }

        /// <summary>
        /// The caller always gets an empty list back, because RetrievePowerData only removes
        /// entries and never adds any.
        /// </summary>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                this.RetrievePowerData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }

        }

        #region Private Methodes

        /// <summary>
        /// Picks the VoltageControl instance, then derives IsKSkuCPU from MSR 0x194.
        /// </summary>
        private void InitObjects(VoltageControl oVoltageControlManager)
        {
            UInt64 ui64Value = 0;
            UInt64 ui64ClearMask = 0;
            UInt64 ui64BitMask = 0;

            Int32 i32TargetGroupValue = 0;

            try
            {
                // The field starts null, so on construction this branch always runs.
                if (m_voltageMgr == null)
                {
                    if (oVoltageControlManager == null)
                    {
                        m_voltageMgr = new VoltageControl();
                    }
                    else
                    {
                        m_voltageMgr = oVoltageControlManager;
                    }
                }

                // Any exception from here on is swallowed by the empty catch, leaving IsKSkuCPU as
                // the constructor set it.
                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out ui64Value);

                // Bits 17–19 are masked out and shifted down. For a raw value of 0x000E0000 the
                // group is 7 and IsKSkuCPU becomes true; for 0x00060000 it is 3 and the flag
                // becomes false.
                ui64ClearMask = 0x000E0000;
                ui64BitMask = ui64Value & ui64ClearMask;
                i32TargetGroupValue = (Int32)(ui64BitMask >> 17);

                IsKSkuCPU = i32TargetGroupValue == 7;
            }
            catch{}
        }

        /// <summary>
        /// Empties the list and adds nothing to it.
        /// </summary>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
        }

        /// <summary>
        /// Writes the power-limit entry of each editable item into MSR 0x610 by read-modify-write.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 ui64Value = 0;
            UInt64 ui64ClearMask = 0;
            UInt64 ui64BitMask = 0;
            try
            {
                foreach (SaveTunningConfigData oSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    // Entries not flagged as editable are skipped without touching any MSR.
                    if (!oSaveTunningConfigData.IsEditable)
                        continue;
                    switch (oSaveTunningConfigData.ApplicationId)
                    {
                        // 8192 (0x2000) is the only id handled here; any other id is ignored.
                        case 8192:
                            ui64BitMask = 0;
                            // The current register value is fetched first, so every bit outside
                            // the two cleared fields is written back unchanged.
                            NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out ui64Value);
                            ui64ClearMask = 0xffff8000ffff8000;   //clear bit[14:0], bit[46:32]                            
                            ui64Value = ui64Value & ui64ClearMask;
                            ui64BitMask = oSaveTunningConfigData.CurrentValue;

                            // CurrentValue goes into the low field and again, shifted by 32, into
                            // the upper one. For example, CurrentValue 0x118 ORs
                            // 0x0000011800000118 into the masked value.
                            ui64Value |= ui64BitMask;
                            ui64Value |= (ui64BitMask) << 32;   //SA Power limit is the same as Package one, so Package need to setting.

                            NativeYccMethods.WriteMSR(MSR_POWER_LIMIT, ref ui64Value);

                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the list from the mailbox. Existing entries are cleared. Then, for each domain
        /// value from IA_CORE up to SYSTEM_AGENT and each mode from PcuAdaptive down to Override,
        /// one read command is issued and its reply becomes a TuningConfigData.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 ui64Value = 0;

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                for (IntelOverclockMainboxDomainIDsSkylake eCurrentCommandID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE; eCurrentCommandID <= IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT; eCurrentCommandID++)
                {
                    for (IntelOverclockMainboxVoltageTargetModes eCurrentMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; eCurrentMode >= IntelOverclockMainboxVoltageTargetModes.Override; eCurrentMode--)
                    {
                        // These two domains are skipped before any mailbox access, so the list
                        // gets no entries for them.
                        if (eCurrentCommandID == IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE || eCurrentCommandID == IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT)
                        {
                            continue;
                        }

                        TuningConfigData oTuningConfigData = new TuningConfigData();
                        TuningValueRange oTuningValueRange = new TuningValueRange();

                        // Every entry starts read-only; RetrieveBasicConfig may then set
                        // IsEditable from the reply.
                        oTuningConfigData.Type = TuningConfigDataType.Voltage;
                        oTuningConfigData.IsUsingFormula = true;
                        oTuningConfigData.IsEditable = false;
                        oTuningConfigData.Unit = @"V";

                        //distinguish which type need to be Updated (Turbo Or Offset)
                        ui64Value = (UInt64)eCurrentMode << 20;
                        // The request holds the mode shifted to bit 20, command byte 0x10 in bits
                        // 32–39, the domain from bit 40 and bit 63 set. For example, domain 0 with
                        // mode 1 gives 0x8000001000100000.
                        ui64Value |= 0x0000001000000000;
                        ui64Value |= (UInt64)eCurrentCommandID << 0x28;
                        ui64Value |= 0x8000000000000000;

                        // The write sends the request; the read right after it replaces ui64Value
                        // with the reply that RetrieveBasicConfig decodes.
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ui64Value);
                        NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ui64Value);

                        // The range must be added before RetrieveBasicConfig runs, because that
                        // method calls ValueRanges.First(), which throws on an empty list.
                        RetrieveValueRange(eCurrentCommandID, eCurrentMode, ref oTuningValueRange);

                        oTuningConfigData.ValueRanges.Add(oTuningValueRange);

                        RetrieveBasicConfig(eCurrentCommandID, eCurrentMode, ui64Value, ref oTuningConfigData);



                        pTunningConfigDatas.Add(oTuningConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Defaults to 0..0x800 (2048) in steps of 1 with Precision 0x400 (1024). Adaptive IA_CORE
        /// is capped at 1742 and adaptive LLC_RING at 1640. Adaptive GT_SLICE keeps the default.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylake command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 0x800;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 0x400;

            if (command == IntelOverclockMainboxDomainIDsSkylake.IA_CORE)
            {
                if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                {
                    pTuningValueRange.BaseValue = 0x0;
                    pTuningValueRange.MaximumValue = 1742;
                }
            }

            if (command == IntelOverclockMainboxDomainIDsSkylake.LLC_RING)
            {
                if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                {
                    pTuningValueRange.BaseValue = 0x0;
                    pTuningValueRange.MaximumValue = 1640;
                }
            }

            // Applies to every domain in Override mode: 717..1640 shifted down by 1024 gives
            // −307..616 when BaseValue is read as int, so index 307 maps to value 0.
            if (mode ==IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 717;
                pTuningValueRange.MaximumValue = 1640;

                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }
        }

        /// <summary>
        /// Fills id, title, hint and flags from the domain and mode, then decodes the raw field
        /// from the reply and turns it into a range index. RetrieveCurrentValueFromValueRange
        /// converts that index to a value, which is clamped into the first value range and stored
        /// as both default and current value.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylake command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            bool bIsEditable = false;
            UInt64 ui64Value = 0;

            // Bits 20–31 of the reply decide editability: adaptive entries become editable when
            // these bits are all zero, Override entries when any of them is set.
            if (((mailboxValue & 0xfff00000) >> 20) != 0)
                bIsEditable = true;
            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylake.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1100;
                        pTunningConfigData.Title = string.Format("CPU Vcore", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        // The adaptive value sits in bits 8–18. For example, reply 0x00057700
                        // gives 0x577 = 1399, and since its bits 20–31 are zero the entry becomes
                        // editable.
                        ui64Value = (mailboxValue >> 0x8) & 0x7ff;

                        if (!bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }

                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1101;
                        pTunningConfigData.Title = string.Format("CPU Vcore Offset", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (ui64Value == 0)
                        {
                            ui64Value = ui64Value + 0x133;
                        }

                        if (bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    
                    break;

                case IntelOverclockMainboxDomainIDsSkylake.GT_SLICE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1102;
                        pTunningConfigData.Title = string.Format("GT Slice", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        ui64Value = (mailboxValue >> 0x8) & 0x7ff;

                        if (!bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }

                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1103;
                        pTunningConfigData.Title = string.Format("GT Slice Offset", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (ui64Value == 0)
                        {
                            ui64Value = ui64Value + 0x133;
                        }

                        if (bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }


                    }
                    
                    break;

                case IntelOverclockMainboxDomainIDsSkylake.LLC_RING:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1104;
                        pTunningConfigData.Title = string.Format("CPU RING", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        ui64Value = (mailboxValue >> 0x8) & 0x7ff;

                        if (!bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }

                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1105;
                        pTunningConfigData.Title = string.Format("CPU RING Offset", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (ui64Value == 0)
                        {
                            ui64Value = ui64Value + 0x133;
                        }

                        if (bIsEditable)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    
                    break; 

                // GT_UNSLICE and SYSTEM_AGENT get an id only in Override mode, and are always
                // marked editable there.
                case IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1107;
                        pTunningConfigData.Title = string.Format("GT_Unslice", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;

                        if (ui64Value == 0)
                        {
                            ui64Value = ui64Value + 0x133;
                        }

                        
                    }
                    break;

                case IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        
                        pTunningConfigData.ApplicationId = 0x1109;
                        pTunningConfigData.Title = string.Format("CPU System Agent", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;

                        if (ui64Value == 0)
                        {
                            ui64Value = ui64Value + 0x133;
                        }
                        
                    }
                    break;
            }
            // For Override, the value comes from bits 21–31 and becomes an index into −307..616.
            // Raw 0 becomes index 307, which is value 0. A raw value below 1024 gets 307 added, so
            // 100 → 407 → value 100. Raw 1024 or more keeps only its low 10 bits, so 1034 → 10 →
            // value −297 when read as int.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                    ui64Value = (mailboxValue >> 0x15) & 0x7ff;
                    if (ui64Value == 0)
                    {
                        ui64Value = 0x133;
                    }
                    else if (ui64Value < 1024)
                    {
                        ui64Value = ui64Value + 307;
                    }
                    else
                    {
                        ui64Value = ui64Value & 0x3FF;
                    }
            }
            // Relies on RetrieveVoltageData having added the range before this call.
            TuningValueRange oTuningValueRange = pTunningConfigData.ValueRanges.First<TuningValueRange>();
            
            UInt32 ui32TargetValue = 0;
            // Turns the index into BaseValue plus index times Increment.
            RetrieveCurrentValueFromValueRange((int)ui64Value, ref oTuningValueRange, ref ui32TargetValue);

            // The (int) test stops values that are negative as int, such as Override results below
            // zero, from being clamped to the maximum.
            if (ui32TargetValue > oTuningValueRange.MaximumValue)
            {
                if ((int)ui32TargetValue > 0)
                {
                    ui32TargetValue = oTuningValueRange.MaximumValue;
                }
            }

            // Override compares as signed int, so a −307 base and negative values order correctly.
            // Other modes compare unsigned against a base of 0.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((int)oTuningValueRange.BaseValue > (int)ui32TargetValue)
                {
                    ui32TargetValue = oTuningValueRange.BaseValue;
                }

            }
            else
            {
                if (ui32TargetValue < oTuningValueRange.BaseValue)
                {
                    ui32TargetValue = oTuningValueRange.BaseValue;
                }

            }
            
            // Default and current value start equal, both taken from the hardware reply.
            pTunningConfigData.DefaultValue = ui32TargetValue;
            pTunningConfigData.CurrentValue = ui32TargetValue;
            
        }

        /// <summary>
        /// Walks the range from BaseValue in Increment steps and returns the value at position
        /// targetIndex, counting from 0; with base −307 and step 1, index 307 gives 0. A negative
        /// index, or one at or past the end, leaves pTargetValue at 0, as index 1800 does in
        /// 0..1742.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(Int32 targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
        {
            Int32 i32CurrentIndex = 0;
            pTargetValue = 0;
            for (int iCurrentValue = (int)pTuningValueRange.BaseValue; iCurrentValue < pTuningValueRange.MaximumValue; iCurrentValue += (int)pTuningValueRange.Increment)
            {
                if (i32CurrentIndex != targetIndex)
                {
                    i32CurrentIndex++;
                    continue;
                }

                pTargetValue = (UInt32)iCurrentValue;
                break;
            }
        }

        /// <summary>
        /// Writes each editable voltage entry back through the mailbox. The ApplicationId picks
        /// domain and mode, and a read request fetches the domain's current word. Its low bits are
        /// then merged into a write command, which one more mailbox write sends.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylake eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;

            UInt64 ui64ToBeUpdatedValue = 0;
            UInt64 ui64Value = 0;
            UInt64 ui64Temp = 0;
            UInt64 ui64BitMask = 0;

            try
            {
                foreach (SaveTunningConfigData oSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (!oSaveTunningConfigData.IsEditable)
                        continue;

                    switch (oSaveTunningConfigData.ApplicationId)
                    {
                        case (0x1100):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;

                        case (0x1101):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.IA_CORE;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case (0x1102):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.GT_SLICE;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;

                        case (0x1103):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.GT_SLICE;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case (0x1104):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.LLC_RING;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;

                        case (0x1105):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.LLC_RING;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case (0x1107):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case (0x1109):
                            eTargetCommandID = IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT;
                            eTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                    }

                    ui64Value = 0;
                    ui64ToBeUpdatedValue = 0;

                    // Every id in the switch has both 0x1100 bits set; an id such as 0x2000 fails
                    // this test and nothing is written for it.
                    if ((oSaveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                    {
                        if (eTargetMode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // The Override write puts the 11-bit value in bits 21–31, next to
                            // command 0x11, the domain at bit 40 and bit 63. For example,
                            // CurrentValue 0x64 contributes 0xC800000.
                            ui64Temp = oSaveTunningConfigData.CurrentValue & 0x7ff;

                            ui64ToBeUpdatedValue |= 0x1100000000;
                            ui64ToBeUpdatedValue |= (UInt64)eTargetCommandID << 0x28;
                            ui64ToBeUpdatedValue |= 0x8000000000000000;
                            ui64ToBeUpdatedValue |= ui64Temp << 0x15;

                            ui64BitMask = 0;

                            
                            // A read request for the same domain, without a mode field, fetches
                            // the word whose low bits are kept.
                            ui64Value |= 0x1000000000;
                            ui64Value |= (UInt64)eTargetCommandID << 0x28;
                            ui64Value |= 0x8000000000000000;


                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ui64Value);
                            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ui64Value);

                            // With a zero offset only bits 0–19 of the current word are kept;
                            // otherwise bits 0–20 are kept, so bit 20 follows the current setting.
                            if (ui64Temp == 0)
                            {
                                ui64Value = ui64Value & 0xfffff;
                            }
                            else
                            {
                                ui64Value = ui64Value & 0x1fffff;
                            }

                            ui64ToBeUpdatedValue |= ui64Value;
                        }
                        else if (eTargetMode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            // No adaptive write is sent for these two domains.
                            if (eTargetCommandID == IntelOverclockMainboxDomainIDsSkylake.GT_UNSLICE || eTargetCommandID == IntelOverclockMainboxDomainIDsSkylake.SYSTEM_AGENT)
                            {
                               continue;
                            }

                            // The adaptive write sets bit 20, command 0x11, the domain and bit 63,
                            // with CurrentValue shifted up by 8. For example, 1200 (0x4B0)
                            // contributes 0x4B000.
                            ui64Temp = oSaveTunningConfigData.CurrentValue;
                            ui64ToBeUpdatedValue = 0x00100000;
                            ui64ToBeUpdatedValue |= 0x1100000000;
                            ui64ToBeUpdatedValue |= (UInt64)eTargetCommandID << 0x28;
                            ui64ToBeUpdatedValue |= 0x8000000000000000;

                            ui64ToBeUpdatedValue |= ui64Temp << 0x8;

                            ui64BitMask = 0;

                            ui64Value |= 0x1000000000;
                            ui64Value |= (UInt64)eTargetCommandID << 0x28;
                            ui64Value |= 0x8000000000000000;

                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ui64Value);
                            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ui64Value);

                            // A zero value keeps bits 0–7 of the current word and then clears bit
                            // 20. Otherwise bits 0–7 and bit 20 of the current word are merged in,
                            // and bit 20 stays set from the command.
                            if (ui64Temp == 0)
                            {
                                ui64Value = ui64Value & 0xff;
                                ui64ToBeUpdatedValue |= ui64Value;
                                ui64ToBeUpdatedValue &= 0xffffffffffefffff;
                            }
                            else
                            {
                                ui64Value = ui64Value & 0x1000ff;
                                ui64ToBeUpdatedValue |= ui64Value;
                            }


                        }
                        
                        //must be inside if ((oSaveTunningConfigData.ApplicationId & 0x1100) == 0x1100) statement!!
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ui64ToBeUpdatedValue);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
