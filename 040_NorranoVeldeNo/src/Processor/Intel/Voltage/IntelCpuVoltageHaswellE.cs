/*
 * Reads and writes processor power-limit and voltage tuning values, turning hardware registers
 * into TuningConfigData entries and saved SaveTunningConfigData entries back into register writes.
 * The power limit is held in two places: a dword pair in PCIe configuration space, reached by
 * mapping physical memory at an address built by PciDeviceAddressParser, and MSR 0x610. Reads use
 * only the mapped copy, while writes update both. Voltages go through the overclocking mailbox.
 * Reads run one mailbox command per domain and mode, decode the reply into an index and map that
 * index into a value range. Writes build a write command, merge in fields read back from the
 * mailbox and write the result to MSR 0x150 while holding a bus mutex. Application ids tie the two
 * directions together: reads assign them, and writes map them back to a domain and mode.
 */
namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Norrano.Win32.YCC;
    using Norrano.ComputerSystemHardware.PCI;
    using Mailbox;

    /// <summary>
    /// Derives from IntelCpuVoltageHaswell but overrides all four public Get and Set entry points,
    /// so none of them runs base-class logic; each one passes its list straight to a private
    /// worker.
    /// </summary>
    internal class IntelCpuVoltageHaswellE : IntelCpuVoltageHaswell
    {
        /// <summary>
        /// Only its low four bits are used; they give the exponent that becomes the power limit's
        /// Precision.
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x606;
        /// <summary>
        /// UpdatePowerData writes the same value into both bits 14:0 and bits 46:32 of this MSR.
        /// </summary>
        private const uint MSR_POWER_LIMIT = 0x610;

        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        private const uint OVERCLOCKING_SVID_COMMAND_READ = 0x12;
        private const uint OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;

        private const byte APPID_VCCIN = 0x5D;

        /// <summary>
        /// Created once in the constructor. Both power methods use it to check that a PCIe base
        /// address is available and to build the configuration address, and they return without
        /// work if it is null or that status is false.
        /// </summary>
        private PciDeviceAddressParser m_pciDeviceAddressParser;

        public IntelCpuVoltageHaswellE()
        {
            m_pciDeviceAddressParser = new PciDeviceAddressParser();
        }

        /// <summary>
        /// Each public override only forwards its list by reference; the private worker fills or
        /// consumes it.
        /// </summary>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdateVoltageData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Replaces the list's contents with freshly read voltage entries.
        /// </summary>
        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveVoltageData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Only entries with application id 0x2000 are applied.
        /// </summary>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Leaves at most one entry, the power limit, in the list.
        /// </summary>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Builds the single power-limit entry. Range and precision come from constants and MSR
        /// 0x606, while the current value is read from the mapped configuration-space dword rather
        /// than from MSR 0x610. The entry is added only after that read succeeds, so any early
        /// return leaves the list empty.
        /// </summary>
        unsafe private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // AppID(0x2000) - Power Limit
            ulong msrValue = 0;
            uint msr_power_sku_unit_value = 0;
            IntPtr physicalBaseAddress = IntPtr.Zero;
            uint physicalBaseSize = 0;

            // Cleared before any check, so callers never see stale entries even when the method
            // returns early.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if (m_pciDeviceAddressParser == null)
            {
                return;
            }

            if (!m_pciDeviceAddressParser.Status4BaseAddress4PciE)
            {
                return;
            }

            try
            {
                // 0x80000000|((Bus=0xFF)<<16)|((Device=0x1E)<<11)|((Function=0)<<8)|(0xE8)
                uint m_PCIE_ConfigAddress = m_pciDeviceAddressParser.ToConfigAddressUInt32(0xFF, 0x1E, 0, 0xE8);
                TuningConfigData tuningConfigData = new TuningConfigData();
                TuningValueRange tuningValueRange = new TuningValueRange();

                tuningConfigData.Type = TuningConfigDataType.PowerLimit;
                tuningConfigData.IsUsingFormula = true;
                tuningConfigData.IsEditable = true;
                tuningConfigData.Unit = "W";

                // Only the unit field of this MSR is needed; msrValue is reused further down for
                // the register read.
                NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out msrValue);

                msr_power_sku_unit_value = (uint)(msrValue & 0xF);

                // Range 296 - 32767
                tuningValueRange.BaseValue = 0x128;         // 0x128 = 296
                tuningValueRange.MaximumValue = 0x7FFF;     // 0x7FFF = 32767
                // Precision is 2 raised to that four-bit field: a field of 3 gives 8, and a field
                // of 0 gives 1.
                tuningValueRange.Precision = (uint)Math.Pow(2, msr_power_sku_unit_value);

                // Since we have a unknown algorithm for power value with formula/methord(Max)
                // Maximum value will not used as val increment rule, let it step
                tuningValueRange.Increment = 1;

                // add to config data list
                tuningConfigData.ValueRanges.Add(tuningValueRange);

                tuningConfigData.ApplicationId = 0x2000;
                tuningConfigData.Title = string.Format("Power Limit");
                tuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tuningConfigData.Title);
                tuningConfigData.IsAutoOption = false;
                // The default is a fixed raw value inside the 296..32767 range and is not read
                // from hardware.
                tuningConfigData.DefaultValue = 1120;

                physicalBaseSize = 8;   // 8 bytes
                // Maps 8 bytes so both dwords of the pair are reachable, although only the first
                // is read here.
                physicalBaseAddress = NativeYccMethodWrapper.MapMem(m_PCIE_ConfigAddress, physicalBaseSize);
                // A failed mapping returns before the entry is added, leaving the list empty with
                // nothing to unmap.
                if (physicalBaseAddress == IntPtr.Zero)
                {
                    return;
                }

                uint* configDWordPtr = (uint*)physicalBaseAddress.ToPointer();

                // 14:0 Power Limit
                msrValue = (*configDWordPtr) & 0x00007FFF;

                NativeYccMethodWrapper.UnMapMem(physicalBaseAddress, physicalBaseSize);
                // Zeroed after unmapping so the finally block does not unmap the same region a
                // second time.
                physicalBaseAddress = IntPtr.Zero;

                // Current and active values both hold the raw 15-bit field; for example, a dword
                // of 0x00FF8460 yields 0x460 = 1120.
                tuningConfigData.CurrentValue = (uint)msrValue;
                tuningConfigData.ActiveValue = (uint)msrValue;

                // add to config data list
                pTunningConfigDatas.Add(tuningConfigData);
            }
            catch
            {
                // Exceptions propagate unchanged, and the finally block still unmaps any region a
                // failure left mapped.
                throw;
            }
            finally
            {
                // The pointer is non-zero here only if something threw between mapping and
                // unmapping.
                if (physicalBaseAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(physicalBaseAddress, physicalBaseSize);
                }
            }
        }

        /// <summary>
        /// Writes the CurrentValue of each editable entry with application id 0x2000 into three
        /// places. These are bits 14:0 of both dwords of the mapped configuration-space pair,
        /// keeping the upper bits, and bits 14:0 and 46:32 of MSR 0x610. Other entries are ignored,
        /// and the mapping is created and released again for each matching entry.
        /// </summary>
        unsafe private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // AppID(0x2000) - Power Limit
            ulong msrValue = 0;
            ulong target_power_limit = 0;
            ulong new_power_limit = 0;

            uint m_PCIE_ConfigAddress = 0;
            IntPtr physicalBaseAddress = IntPtr.Zero;
            uint physicalBaseSize = 0;

            if (m_pciDeviceAddressParser == null)
            {
                return;
            }

            if (!m_pciDeviceAddressParser.Status4BaseAddress4PciE)
            {
                return;
            }

            try
            {
                // 0x80000000|((Bus=0xFF)<<16)|((Device=0x1E)<<11)|((Function=0)<<8)|(0xE8)
                m_PCIE_ConfigAddress = m_pciDeviceAddressParser.ToConfigAddressUInt32(0xFF, 0x1E, 0, 0xE8);

                foreach (SaveTunningConfigData pSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    // Only apply AppID(0x2000) - Power Limit
                    if (pSaveTunningConfigData.IsEditable &&
                        pSaveTunningConfigData.ApplicationId == 0x2000)
                    {
                        physicalBaseSize = 8;    // 8 bytes
                        physicalBaseAddress = NativeYccMethodWrapper.MapMem(m_PCIE_ConfigAddress, physicalBaseSize);
                        if (physicalBaseAddress == IntPtr.Zero)
                        {
                            // A failed mapping ends the whole method, so this entry and all later
                            // ones stay unwritten, including in the MSR.
                            return;
                        }

                        uint* configDWordPtr = (uint*)physicalBaseAddress.ToPointer();

                        // Power Limit 14:0
                        // MSR_POWER_LIMIT(15) - PowerLimit(14:0)
                        target_power_limit = ((*configDWordPtr) & (ulong)0xFFFF8000);
                        new_power_limit = pSaveTunningConfigData.CurrentValue;
                        // Merges the new value into the kept upper bits; for example, a dword of
                        // 0x00FF8123 with CurrentValue 0x118 becomes 0x00FF8118.
                        new_power_limit = target_power_limit | new_power_limit;
                        (*configDWordPtr) = (uint)new_power_limit;

                        new_power_limit = 0;
                        // Moves to the second dword, 4 bytes further on, which gets the same
                        // merge.
                        configDWordPtr = (uint*)((byte*)physicalBaseAddress.ToPointer() + 4);

                        // Power Limit 14:0
                        // MSR_POWER_LIMIT(31) - PowerLimit(46:32)
                        target_power_limit = ((*configDWordPtr) & (ulong)0xFFFF8000);
                        new_power_limit = pSaveTunningConfigData.CurrentValue;
                        new_power_limit = target_power_limit | new_power_limit;
                        (*configDWordPtr) = (uint)new_power_limit;

                        NativeYccMethodWrapper.UnMapMem(physicalBaseAddress, physicalBaseSize);
                        // Zeroed once unmapped so the finally block skips it.
                        physicalBaseAddress = IntPtr.Zero;
                        new_power_limit = 0;

                        // Power Limit MSR
                        NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out msrValue);

                        // 14:0 Power Limit 1
                        // 46:32 Power Limit 2
                        msrValue &= ~((ulong)0x00007FFF00007FFF);
                        // The same value goes into both fields; for example, 1120 (0x460) ORs
                        // 0x0000046000000460 into the cleared MSR value.
                        new_power_limit = pSaveTunningConfigData.CurrentValue;
                        msrValue |= new_power_limit;
                        msrValue |= (new_power_limit << 32);

                        // Written back once per entry, so when several entries match, the last one
                        // wins in both the mapped dwords and the MSR.
                        NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref msrValue);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmaps only when an exception left a mapping open, because normal paths zero the
                // pointer first.
                if (physicalBaseAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(physicalBaseAddress, physicalBaseSize);
                }
            }
        }

        /// <summary>
        /// Fills the list with one voltage entry per supported domain and mode pair, each built
        /// from a fresh mailbox read. The loops walk the domain enum upward from IA_CORE to
        /// IO_DIGITAL and the mode enum downward from PcuAdaptive to Override, so entries appear in
        /// that order. IO_ANALOG, IO_DIGITAL, GT, and SYSTEM_AGENT in adaptive mode are skipped.
        /// </summary>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong mailboxCmdVal4Read = 0;

            // Cleared first, so the method always replaces the list's contents and never appends
            // to them.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                for (IntelOverclockMainboxDomainIDs command = IntelOverclockMainboxDomainIDs.IA_CORE;
                    command <= IntelOverclockMainboxDomainIDs.IO_DIGITAL;
                    command += 1)
                {
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                        mode >= IntelOverclockMainboxVoltageTargetModes.Override;
                        mode -= 1)
                    {
                        // SYSTEM_AGENT gets no adaptive entry here, only its offset entry with id
                        // 0x1107.
                        if (command == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT &&
                            mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            continue;
                        }

                        // Don't support IO Analog, IO Digital and GT
                        if (command == IntelOverclockMainboxDomainIDs.IO_ANALOG ||
                            command == IntelOverclockMainboxDomainIDs.IO_DIGITAL ||
                            command == IntelOverclockMainboxDomainIDs.GT)
                        {
                            continue;
                        }

                        // The range must be built and added before RetrieveBasicConfig runs,
                        // because that method reads ValueRanges[0] to turn the decoded index into
                        // a value.
                        TuningConfigData tuningConfigData = new TuningConfigData();
                        TuningValueRange tuningValueRange = new TuningValueRange();

                        // Setup Tuning Config Data.
                        tuningConfigData.Type = TuningConfigDataType.Voltage;
                        tuningConfigData.IsUsingFormula = true;
                        // Not editable by default; RetrieveBasicConfig enables editing depending
                        // on the domain, the mode and whether an offset is already set.
                        tuningConfigData.IsEditable = false;
                        tuningConfigData.Unit = "V";

                        // Read IntelOverclockMBRV3Command_CPU_Voltage Data from MSR 
                        mailboxCmdVal4Read = (((ulong)mode << 20) | ((ulong)0x1 << 36) | ((ulong)command << 40) | ((ulong)0x1 << 63));
                        // The command places the mode at bit 20, sets bit 36 (read command 0x10 in
                        // bits 32..39), puts the domain at bit 40 and sets bit 63. Execute then
                        // overwrites the variable with the mailbox reply, and that reply is what
                        // RetrieveBasicConfig decodes.
                        IntelOverclockMainboxAssistant.Execute(mailboxCmdVal4Read, out mailboxCmdVal4Read);

                        // Setup Value Range
                        RetrieveValueRange(command, mode, ref tuningValueRange);

                        // Add value range
                        tuningConfigData.ValueRanges.Add(tuningValueRange);

                        // Setup other config data
                        RetrieveBasicConfig(command, mode, mailboxCmdVal4Read, ref tuningConfigData);

                        // Add to list
                        pTunningConfigDatas.Add(tuningConfigData);
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; entries added before the failure stay in the list.
                throw;
            }
        }

        /// <summary>
        /// Sets the range that maps a decoded index to a value. The default is 0..2048 in steps of
        /// 1 with Precision 1024; it is narrowed for the two adaptive domains. For every Override
        /// mode it is shifted down by 1024 so that it covers negative and positive offsets.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2048;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1024;

            if (command == IntelOverclockMainboxDomainIDs.IA_CORE && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                pTuningValueRange.MaximumValue = 1742;  // 0x6CE stored value mapping omits 1024
            }

            if (command == IntelOverclockMainboxDomainIDs.LLC_RING && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 0;
                pTuningValueRange.MaximumValue = 1640;  // 0x668 stored value mapping omits 1024
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 717;      // 0x2CD stored value mapping omits 1024  
                pTuningValueRange.MaximumValue = 1640;  // 0x668 stored value mapping omits 1024

                // After the shift the range is -307..616, so index 307 lands on an offset of 0;
                // later code reads BaseValue through int casts to keep the sign.
                pTuningValueRange.BaseValue -= 1024;
                pTuningValueRange.MaximumValue -= 1024;
            }
        }

        /// <summary>
        /// Fills id, title, editability, and the current and default values from one mailbox reply.
        /// The reply gives an index: bits 8..18 for adaptive mode, bits 21..31 for offsets.
        /// RetrieveCurrentValueFromValueRange converts that index into a value within
        /// ValueRanges[0], and the value is then clamped to that range.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, ulong mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            bool IsRipplePrevent = false;   // Default auto mode
            ulong overclockingVoltageVal = 0;

            // Workaround Ripple Prevent
            if (((mailboxValue & 0xFFE00000) >> 20) != 0)
            {
                // True when any bit from 21 to 31, the offset field, is set; the shift after the
                // mask does not change the zero test.
                IsRipplePrevent = true;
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

                        // The adaptive target is the 11-bit field at bits 8..18, used as an index
                        // from base 0, so a field of 1200 gives a value of 1200.
                        overclockingVoltageVal = (mailboxValue >> 8) & 0x7FF;

                        // Workaround Ripple Prevent
                        if (!IsRipplePrevent)
                        {
                            // With no offset set, the adaptive entry is editable and the offset
                            // entry is not; with an offset set, it is the other way round, so only
                            // one entry of each pair can be changed.
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1101;
                        pTunningConfigData.Title = string.Format("CPU Vcore Offset");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsSignSymbol = true;

                        if (overclockingVoltageVal == 0)
                        {
                            overclockingVoltageVal += 307;
                        }

                        // Workaround Ripple Prevent
                        if (IsRipplePrevent)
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

                        // Decoded the same way as the IA_CORE adaptive target.
                        overclockingVoltageVal = (mailboxValue >> 8) & 0x7FF;

                        // Workaround Ripple Prevent
                        if (!IsRipplePrevent)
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

                        if (overclockingVoltageVal == 0)
                        {
                            overclockingVoltageVal += 307;
                        }

                        // Workaround Ripple Prevent
                        if (IsRipplePrevent)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.SYSTEM_AGENT:
                    // SYSTEM_AGENT has only an offset entry, and it is editable regardless of the
                    // offset field.
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1107;
                        pTunningConfigData.Title = string.Format("CPU System Agent");
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;

                        if (overclockingVoltageVal == 0)
                        {
                            overclockingVoltageVal += 307;
                        }
                    }
                    break;
                case IntelOverclockMainboxDomainIDs.IO_ANALOG:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        // These ids match the ones ApplicationId2Command maps back to IO_ANALOG
                        // and IO_DIGITAL.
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
            }

            // Bit31:21 PCU Offset.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // For Override modes this replaces any value set in the switch: the 11-bit offset
                // field becomes an index into the shifted range, where index 307 means offset 0.
                overclockingVoltageVal = ((mailboxValue >> 21) & 0x7FF);

                if (overclockingVoltageVal == 0)
                {
                    // A zero field maps to index 307, which is offset 0 in the range starting at
                    // -307.
                    overclockingVoltageVal = 307;
                }
                else if (overclockingVoltageVal < 1024)
                {
                    // A positive offset is shifted by 307; for example, a field of 10 gives index
                    // 317 and therefore a value of 10.
                    overclockingVoltageVal += 307;
                }
                else
                {
                    // An offset of 1024 or more is negative as an 11-bit two's-complement value;
                    // for example a raw 1751 is the value -297, which gives index 10. One below the
                    // range is held at index 0.
                    overclockingVoltageVal = (overclockingVoltageVal + 307 >= 0x800) ? (overclockingVoltageVal + 307) - 0x800 : 0;
                }
            }

            // Uses the first range, which RetrieveVoltageData adds before calling this method.
            TuningValueRange pTuningValueRange = pTunningConfigData.ValueRanges[0];
            uint targetCurrentValue = 0;

            // An index at or past the end of the range leaves the value at 0; for example, an
            // adaptive IA_CORE field of 1800 exceeds the maximum of 1742.
            RetrieveCurrentValueFromValueRange((int)overclockingVoltageVal, ref pTuningValueRange, ref targetCurrentValue);

            // Because we are using folmula to convert current value, so we have to ensure the "DefaultValue" is not eqal or large then "pTuningValueRange.MaximumValue"
            // If this happen, we will change it to "pTuningValueRange.MaximumValue".

            if (targetCurrentValue > pTuningValueRange.MaximumValue &&
                (int)targetCurrentValue > 0)
            {
                // The int test stops negative offsets, which look huge as unsigned values, from
                // being clamped to the maximum; for example, -297 passes through unchanged.
                targetCurrentValue = pTuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Override ranges start below zero, so the lower clamp compares as int; for
                // example, -297 against a base of -307 is left alone.
                if ((int)pTuningValueRange.BaseValue > (int)targetCurrentValue)
                {
                    targetCurrentValue = pTuningValueRange.BaseValue;
                }
            }
            else if (targetCurrentValue < pTuningValueRange.BaseValue)
            {
                // Adaptive ranges start at zero, so the plain unsigned comparison is enough.
                targetCurrentValue = pTuningValueRange.BaseValue;
            }

            // Default and current value both take the present hardware reading rather than a fixed
            // value.
            pTunningConfigData.DefaultValue = targetCurrentValue;
            pTunningConfigData.CurrentValue = targetCurrentValue;
        }

        /// <summary>
        /// Maps an index to Base + index × Increment by walking the range; a negative index, or one
        /// at or past the end, leaves the result at 0. For example, with base -307 and increment 1,
        /// index 317 gives 10.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref uint pTargetValue)
        {
            int index = 0;
            pTargetValue = 0;

            for (int i = (int)pTuningValueRange.BaseValue;
                i < pTuningValueRange.MaximumValue;
                i += (int)pTuningValueRange.Increment)
            {
                if (index != targetIndex)
                {
                    ++index;
                }
                else
                {
                    pTargetValue = (uint)i;
                    break;
                }
            }
        }

        /// <summary>
        /// Writes each editable voltage entry back through mailbox MSR 0x150 while holding the bus
        /// mutex. Each entry's id picks the domain and mode. For an offset, the new 11-bit offset
        /// is merged with low bits read back from the mailbox. For an adaptive target, the new
        /// value is merged with only the low byte and bit 20 from the read-back. If the mutex is
        /// not obtained within the wait, the method returns with nothing written.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes volTargetMode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDs ocCommand = IntelOverclockMainboxDomainIDs.IA_CORE;

            ulong mailboxCmdVal4Write = 0;
            ulong mailboxCmdVal4Read = 0;
            ulong overclockingVoltageVal = 0;
            ulong preMailboxCmdValue = 0;

            bool ocSkipProcedure = false;

            // For WRMSR
            uint MSR_MAILBOX_DATA = 0x150;

            System.Threading.Mutex writeVidBusLockMutex = null;

            try
            {
                // Semaphore: ((uint)IOCTL_IntelOverclockMailboxCommand)
                if (!IntelOverclockMainboxAssistant.WaitBusMutex(100, out writeVidBusLockMutex))
                {
                    return;
                }

                foreach (SaveTunningConfigData pSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (!pSaveTunningConfigData.IsEditable)
                    {
                        continue;
                    }

                    // Ids unknown to ApplicationId2Command set the skip flag and are passed over.
                    ApplicationId2Command(pSaveTunningConfigData.ApplicationId, out ocCommand, out volTargetMode, out ocSkipProcedure);

                    if (ocSkipProcedure)
                    {
                        continue;
                    }

                    mailboxCmdVal4Read = 0;
                    mailboxCmdVal4Write = 0;

                    if ((pSaveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                    {
                        if (volTargetMode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // Keeping the low 11 bits stores a negative offset in two's
                            // complement; for example, -10 becomes 0x7F6 (2038), which
                            // RetrieveBasicConfig decodes back to index 297 and the value -10.
                            overclockingVoltageVal = (pSaveTunningConfigData.CurrentValue & (ulong)0x7FF);

                            // Command: Overclocking CPU Voltage(0x11)
                            // Write IntelOverclockMBRV3Command_CPU_Voltage Data To MSR
                            mailboxCmdVal4Write |= 0x0000001100000000;
                            // The domain goes in from bit 40 and bit 63 is set, the same layout
                            // the read path uses.
                            mailboxCmdVal4Write |= ((ulong)ocCommand << 40);
                            mailboxCmdVal4Write |= ((ulong)0x1 << 63);

                            // Overclocking PCU Adaptive Offset
                            // (Value to be written to MSR) << 21  // <-- (value in 21:31 bit of MSR
                            mailboxCmdVal4Write |= (overclockingVoltageVal << 21);

                            preMailboxCmdValue = 0;

                            // Command: Read Overclocking CPU Voltage(0x10)
                            mailboxCmdVal4Read |= 0x0000001000000000;
                            mailboxCmdVal4Read |= ((ulong)ocCommand << 40);
                            mailboxCmdVal4Read |= ((ulong)0x1 << 63);
                            // The read command is written and the reply read back from the same
                            // MSR, so existing low fields can be preserved in the write.
                            NativeYccMethodWrapper.WriteMSR(MSR_MAILBOX_DATA, ref mailboxCmdVal4Read);
                            NativeYccMethodWrapper.ReadMSR(MSR_MAILBOX_DATA, out mailboxCmdVal4Read);

                            // With a zero offset only bits 0..19 are kept, so bit 20 ends up
                            // cleared; with a non-zero offset, bit 20 is also kept from the
                            // read-back. Bits 8..18, the adaptive target, survive either way, so
                            // changing the offset keeps the target.
                            if (overclockingVoltageVal == 0)
                            {
                                mailboxCmdVal4Read &= 0xFFFFF;   //  ((0x1 << 20) - 1)
                            }
                            else
                            {
                                mailboxCmdVal4Read &= 0x1FFFFF;  //  ((0x1 << 21) - 1)
                            }

                            // Merge with the value read back
                            mailboxCmdVal4Write |= mailboxCmdVal4Read;
                        }
                        else
                        {
                            // SA, IO Analog and IO Digital are skipped
                            if (ocCommand == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT ||
                                ocCommand == IntelOverclockMainboxDomainIDs.IO_ANALOG ||
                                ocCommand == IntelOverclockMainboxDomainIDs.IO_DIGITAL)
                            {
                                continue;
                            }

                            // The raw target is placed at bits 8..18 below; for example, 1200
                            // becomes 0x4B000.
                            preMailboxCmdValue = pSaveTunningConfigData.CurrentValue;

                            // Command: Overclocking CPU Voltage(0x11)
                            mailboxCmdVal4Write = ((ulong)0x1 << 20);
                            // Bit 20 is set first and stays set for a non-zero target; it is
                            // cleared again only when the target is 0.
                            mailboxCmdVal4Write |= 0x0000001100000000;
                            mailboxCmdVal4Write |= ((ulong)ocCommand << 40);
                            mailboxCmdVal4Write |= ((ulong)0x1 << 63);
                            mailboxCmdVal4Write |= (preMailboxCmdValue << 8);

                            // Command: Read Overclocking CPU Voltage(0x10)
                            mailboxCmdVal4Read = 0;
                            mailboxCmdVal4Read |= 0x0000001000000000;
                            mailboxCmdVal4Read |= ((ulong)ocCommand << 40);
                            mailboxCmdVal4Read |= ((ulong)0x1 << 63);
                            NativeYccMethodWrapper.WriteMSR(MSR_MAILBOX_DATA, ref mailboxCmdVal4Read);
                            NativeYccMethodWrapper.ReadMSR(MSR_MAILBOX_DATA, out mailboxCmdVal4Read);

                            // A zero target keeps just the read-back low byte and then clears bit
                            // 20.
                            if (preMailboxCmdValue == 0)
                            {
                                mailboxCmdVal4Read &= 0xFF;
                                mailboxCmdVal4Write |= mailboxCmdVal4Read;
                                mailboxCmdVal4Write &= ~((ulong)0x1 << 20);
                            }
                            else
                            {
                                // Keeps the low byte and bit 20; no read-back bits from 21 up are
                                // taken, so the previous offset is not carried into this write.
                                mailboxCmdVal4Read &= 0x1000FF;
                                mailboxCmdVal4Write |= mailboxCmdVal4Read;
                            }
                        }

                        // Write To Mailbox Register
                        NativeYccMethodWrapper.WriteMSR(MSR_MAILBOX_DATA, ref mailboxCmdVal4Write);
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; entries written before the failure stay applied.
                throw;
            }
            finally
            {
                // Released and closed only when WaitBusMutex handed back a mutex object, on every
                // exit path after that point.
                if (writeVidBusLockMutex != null)
                {
                    writeVidBusLockMutex.ReleaseMutex();
                    writeVidBusLockMutex.Close();
                    writeVidBusLockMutex = null;
                }
            }
        }

        /// <summary>
        /// Reverses the ids assigned in RetrieveBasicConfig: each known id gives its domain and
        /// mode, and any other id sets ocSkipProcedure so that UpdateVoltageData ignores the entry.
        /// </summary>
        private void ApplicationId2Command(int ocApplicationId, out IntelOverclockMainboxDomainIDs ocCommand, out IntelOverclockMainboxVoltageTargetModes ocMode, out bool ocSkipProcedure)
        {
            // These defaults come back alongside the skip flag for unknown ids, so callers must
            // check the flag before using them.
            ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
            ocCommand = IntelOverclockMainboxDomainIDs.IA_CORE;
            ocSkipProcedure = false;

            switch (ocApplicationId)
            {
                // CPU Vcore(Fixed)
                case 0x1100:
                    ocCommand = IntelOverclockMainboxDomainIDs.IA_CORE;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                    break;
                // CPU Vcore(OffSet)
                case 0x1101:
                    ocCommand = IntelOverclockMainboxDomainIDs.IA_CORE;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
                    break;
                // CPU RING(Fix)
                case 0x1104:
                    ocCommand = IntelOverclockMainboxDomainIDs.LLC_RING;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                    break;
                // CPU RING(OffSet)
                case 0x1105:
                    ocCommand = IntelOverclockMainboxDomainIDs.LLC_RING;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
                    break;
                // CPU System Agent(OffSet)
                case 0x1107:
                    ocCommand = IntelOverclockMainboxDomainIDs.SYSTEM_AGENT;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
                    break;
                // CPU IO Analog(OffSet)
                case 0x1109:
                    ocCommand = IntelOverclockMainboxDomainIDs.IO_ANALOG;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
                    break;
                // CPU IO Digital(OffSet)
                case 0x110B:
                    ocCommand = IntelOverclockMainboxDomainIDs.IO_DIGITAL;
                    ocMode = IntelOverclockMainboxVoltageTargetModes.Override;
                    break;

                default:
                    ocSkipProcedure = true;
                    break;
            }
        }
    }
}
