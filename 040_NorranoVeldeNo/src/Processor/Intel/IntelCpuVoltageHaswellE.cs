/*
 * Reads and writes CPU voltage and power-limit settings, turning register contents into
 * TuningConfigData entries and turning SaveTunningConfigData entries back into register writes.
 * The constructor runs InitObjects, which sets the K-SKU flag from the flex-ratio MSR and the PCIe
 * base address that the power-limit methods use to map a register. Voltage reads go through the
 * overclocking mailbox MSR: a request word is written, the reply is read back, and
 * RetrieveValueRange and then RetrieveBasicConfig turn it into a range and a current value.
 * Voltage writes first read back the domain's current settings and merge their low bits into the
 * write command. Power writes update both the mapped register and MSR_POWER_LIMIT.
 */
using Norrano.ComputerSystemHardware.PCI;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Norrano.ComputerSystemHardware.BusProtocol;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Overclock;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    ///   Intel Haswell-E CPU Voltage Modules
    /// </summary>
    internal class IntelCpuVoltageHaswellE : IntelCpuVoltageHaswell
    {
        /// <summary>
        ///   The MSR_POWER_SKU_UNIT register
        /// </summary>
        private const uint MSR_POWER_SKU_UNIT = 0x606;

        /// <summary>
        ///   The MSR_POWER_LIMIT register
        /// </summary>
        private const uint MSR_POWER_LIMIT = 0x610;

        /// <summary>
        ///   The MSR_OVERCLOCKING_MAILBOX  register
        /// </summary>
        private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;

        /// <summary>
        ///   The MSR_FLEX_RATIO  register
        /// </summary>
        private const uint MSR_FLEX_RATIO = 0x194;

        /// <summary>
        ///   The OVERCLOCKING_VOLTAGE_COMMAND_READ  command
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;

        /// <summary>
        ///   The OVERCLOCKING_VOLTAGE_COMMAND_WRITE  command
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        /// <summary>
        ///   The OVERCLOCKING_SVID_COMMAND_READ command
        /// </summary>
        private const uint OVERCLOCKING_SVID_COMMAND_READ = 0x12;

        /// <summary>
        ///   The OVERCLOCKING_SVID_COMMAND_WRITE command
        /// </summary>
        private const uint OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;

        private const byte APPID_VCCIN = 0x5D;

        /// <summary>
        ///   The voltage control Manager
        /// </summary>
        private VoltageControl m_voltageMgr;


        /// <summary>
        /// Initializes a new instance of the <see cref="IntelCpuVoltageHaswellE"/> class.
        /// </summary>
        public IntelCpuVoltageHaswellE()
            : this(null)
        {
        }

        /// <summary>
        ///   The Val pci e base address
        /// </summary>
        private uint VAL_PCIE_BASE_ADDRESS = 0x80000000;

        /// <summary>
        ///   Initializes a new instance of the <see cref="IntelCpuVoltageHaswellE"/> class.
        /// </summary>
        /// <param name="oVoltageControlManager">the voltage control manager</param>
        /// <remarks></remarks>
        public IntelCpuVoltageHaswellE(VoltageControl oVoltageControlManager)
        {
            // Set before InitObjects so the flag stays false if InitObjects fails before reading
            // the flex-ratio MSR, since InitObjects swallows its exceptions.
            this.IsKSkuCPU = false;
            this.InitObjects(oVoltageControlManager);
        }

        /// <summary>
        /// Sets the voltage.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The p save tunning config data.</param>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                // Delegates to UpdateVoltageData, which issues one mailbox write per editable,
                // recognised entry; any exception reaches the caller unchanged.
                this.UpdateVoltageData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the voltage.
        /// </summary>
        /// <param name="pTunningConfigDatas">The p tunning config data.</param>
        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // Delegates to RetrieveVoltageData, which clears the list and refills it from
                // mailbox reads.
                this.RetrieveVoltageData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the power.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The p save tunning config data.</param>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                // Delegates to UpdatePowerData, which acts only on editable entries with
                // ApplicationId 0x2000.
                this.UpdatePowerData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the power.
        /// </summary>
        /// <param name="pTunningConfigDatas">The p tunning config data.</param>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // Delegates to RetrievePowerData, which leaves the list empty if the register
                // cannot be mapped.
                this.RetrievePowerData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///   Initializes the objects.
        /// </summary>
        /// <param name="oVoltageControlManager">the voltage control manager</param>
        /// <remarks></remarks>
        private void InitObjects(VoltageControl oVoltageControlManager)
        {
            ulong qwordValue = 0;
            ulong qResult = 0;
            ulong qMaskValue = 0;
            int iRatioL = 0;

            // Every exception in this block is swallowed, so a failed MSR read leaves IsKSkuCPU
            // false and a failed parser leaves VAL_PCIE_BASE_ADDRESS at its 0x80000000 initial
            // value.
            try
            {
                // A null argument gets a fresh VoltageControl; otherwise the caller's instance is
                // shared.
                if (this.m_voltageMgr == null)
                {
                    if (oVoltageControlManager == null)
                    {
                        this.m_voltageMgr = new VoltageControl();
                    }
                    else
                    {
                        this.m_voltageMgr = oVoltageControlManager;
                    }
                }

                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out qwordValue);
                // Bits 17-19 form a 3-bit field, so iRatioL ranges 0-7. For example, a read of
                // 0x000E0000 masks to 0x0E0000, shifts to 7, and sets IsKSkuCPU; 0x00060000 gives
                // 3 and clears it.
                qMaskValue = 0x0E0000; // bit 17 - 19
                qResult = qwordValue & qMaskValue;
                iRatioL = (int)(qResult >> 17);
                this.IsKSkuCPU = iRatioL == 7 ? true : false;

                PciDeviceAddressParser oPria = new PciDeviceAddressParser();
                // This base replaces the initial value and is the root of the address built in
                // RetrievePowerData and UpdatePowerData.
                this.VAL_PCIE_BASE_ADDRESS = (uint)oPria.BaseAddress4PciE;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Retrieves the power data.
        /// </summary>
        /// <param name="pTunningConfigDatas">The p tunning config data.</param>
        unsafe private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong unit = 0;
            uint baseRatio = 1;

            // Clearing first means a failed mapping returns an empty list rather than stale
            // entries.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                // The fixed part is 0x0FF00000 | 0xF0000 | 0xE8 = 0x0FFF00E8 ORed onto the base,
                // so the default base 0x80000000 gives 0x8FFF00E8. UpdatePowerData builds the same
                // address.
                uint address = this.VAL_PCIE_BASE_ADDRESS | 0x0FF00000 | (0x1E << 15) | 0xE8;
                ulong value = 0;
                uint powerValue = 0;
                TuningConfigData tempTuningConfigData = new TuningConfigData();
                TuningValueRange pValueRange = new TuningValueRange();

                tempTuningConfigData.Type = TuningConfigDataType.PowerLimit;
                tempTuningConfigData.IsUsingFormula = true;
                tempTuningConfigData.IsEditable = true;
                tempTuningConfigData.Unit = "W";

                NativeYccMethods.ReadMSR(MSR_POWER_SKU_UNIT, out unit);
                // Only the low 4 bits of the unit MSR are kept, and they become the exponent of
                // Precision; a low nibble of 3 gives a Precision of 2^3 = 8.
                baseRatio = (uint)(unit & 0x0F);

                pValueRange.BaseValue = 0x128;
                pValueRange.MaximumValue = 0x7FFF;
                pValueRange.Precision = (uint)Math.Pow(2, baseRatio);
                pValueRange.Increment = 1;
                tempTuningConfigData.ValueRanges.Add(pValueRange);
                tempTuningConfigData.ApplicationId = 0x2000;
                tempTuningConfigData.Title = string.Format("Power Limit", 0);
                tempTuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tempTuningConfigData.Title);
                tempTuningConfigData.IsAutoOption = false;
                tempTuningConfigData.DefaultValue = 1120;

                // MapMemEx returns 0 on failure, checked below; the mapping spans 8 bytes, but
                // only the first 32-bit word is read.
                value = NativeYccMethods.MapMemEx(address, sizeof(UInt64));

                if (value == 0)
                {
                    return;
                }

                UInt32* tempAddress = (UInt32*)value;
                // Only the low 15 bits hold the limit, matching MaximumValue 0x7FFF; higher bits
                // of the word are dropped.
                powerValue = (*tempAddress) & 0x7FFF;
                // Unmapped straight after the single read, so the pointer is never used past this
                // point.
                NativeYccMethods.UnMapMemEx(value);

                tempTuningConfigData.CurrentValue = powerValue;
                tempTuningConfigData.ActiveValue = powerValue;
                pTunningConfigDatas.Add(tempTuningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the power data.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The p save tunning config data.</param>
        unsafe private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong value = 0;
            ulong tempValue = 0;
            ulong qResult = 0;
            uint address = this.VAL_PCIE_BASE_ADDRESS | 0x0FF00000 | (0x1E << 15) | 0xE8;
            ulong qAddress = 0;

            try
            {
                foreach (SaveTunningConfigData pSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    if (pSaveTunningConfigData.IsEditable == true)
                    {
                        switch (pSaveTunningConfigData.ApplicationId)
                        {
                            // 0x2000 is the ApplicationId that RetrievePowerData gives its single
                            // PowerLimit entry.
                            case 0x2000:
                                qAddress = NativeYccMethods.MapMemEx(address, sizeof(UInt64));

                                if (qAddress == 0)
                                {
                                    // Returning here skips every remaining entry in the list, not
                                    // just this one.
                                    return;
                                }

                                UInt32* pUint32Address = (UInt32*)qAddress;
                                // The mask 0xFFFF8000 keeps bits 15-31 and clears the 15-bit limit
                                // field. CurrentValue is ORed in unmasked, so it must fit in 15
                                // bits to leave the kept bits unchanged.
                                tempValue = (*pUint32Address) & 0xFFFF8000;
                                qResult = pSaveTunningConfigData.CurrentValue;
                                qResult |= tempValue;
                                (*pUint32Address) = (uint)qResult;

                                qResult = 0;
                                // The second 32-bit word of the mapped 8 bytes gets the same
                                // 15-bit value with its own upper bits kept.
                                pUint32Address = (UInt32*)(qAddress + 4);
                                tempValue = (*pUint32Address) & 0xFFFF8000;
                                qResult = pSaveTunningConfigData.CurrentValue;
                                qResult |= tempValue;
                                (*pUint32Address) = (uint)qResult;

                                // The mapping is released before the MSR update, so the MSR write
                                // does not depend on it.
                                NativeYccMethods.UnMapMemEx(qAddress);

                                qResult = 0;
                                NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out value);
                                // The mask clears bits 0-14 and 32-46, the two limit fields. The
                                // same CurrentValue is placed in both; for example, a CurrentValue
                                // of 0x460 gives fields of 0x460 and 0x460 << 32.
                                value &= 0xFFFF8000FFFF8000;
                                qResult = pSaveTunningConfigData.CurrentValue;
                                value |= qResult;
                                value |= (qResult << 32);
                                NativeYccMethods.WriteMSR(MSR_POWER_LIMIT, ref value);
                                break;
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the voltage data.
        /// </summary>
        /// <param name="pTunningConfigDatas">The p tunning config data.</param>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Cleared up front so the list holds only the entries built below.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                ulong qwordValue = 0;

                // The outer loop walks the domain enum from IA_CORE through IO_DIGITAL, and the
                // inner loop walks the mode enum downward from PcuAdaptive to Override, so each
                // surviving pair produces one entry.
                for (IntelOverclockMainboxDomainIDs command = IntelOverclockMainboxDomainIDs.IA_CORE;
                        command <= IntelOverclockMainboxDomainIDs.IO_DIGITAL; command++)
                {
                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
                    {
                        // SYSTEM_AGENT gets no adaptive entry, only its lower modes.
                        if (command == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT
                                && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            continue;
                        }

                        // The IO and GT domains are skipped in every mode, so entries come only
                        // from IA_CORE, LLC_RING and non-adaptive SYSTEM_AGENT.
                        if (command == IntelOverclockMainboxDomainIDs.IO_ANALOG
                                || command == IntelOverclockMainboxDomainIDs.IO_DIGITAL
                                || command == IntelOverclockMainboxDomainIDs.GT)
                        {
                            continue;
                        }

                        TuningConfigData pTuningConfigData = new TuningConfigData();
                        TuningValueRange pTuningValueRange = new TuningValueRange();

                        pTuningConfigData.Type = TuningConfigDataType.Voltage;
                        pTuningConfigData.IsUsingFormula = true;
                        // Starts as read-only; RetrieveBasicConfig makes it editable for the
                        // recognised domain and mode pairs, depending on the mailbox reply.
                        pTuningConfigData.IsEditable = false;
                        pTuningConfigData.Unit = "V";

                        // Mapping the domain id
                        qwordValue = (ulong)mode << 20;
                        // Setting bit 36 puts 0x10, the value of
                        // OVERCLOCKING_VOLTAGE_COMMAND_READ, into bits 32-39. The domain goes in
                        // bits 40 and up, the mode in bits 20 and up, and bit 63 is set on every
                        // request.
                        qwordValue |= 1L << 36;
                        qwordValue |= (ulong)command << 40;
                        qwordValue |= 1UL << 63;
                        // The request must be written before the read, because the read returns
                        // the reply to it in qwordValue; RetrieveBasicConfig decodes that reply.
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref qwordValue);

                        NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out qwordValue);

                        // Retieve the value range from table
                        this.RetrieveValueRange(command, mode, ref pTuningValueRange);
                        pTuningConfigData.ValueRanges.Add(pTuningValueRange);

                        // Retrieve the basic config
                        this.RetrieveBasicConfig(command, mode, qwordValue, ref pTuningConfigData);

                        // Add the new tuning item into the ui list
                        pTunningConfigDatas.Add(pTuningConfigData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the value range.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="pTunningValueRange">The p tuning value range.</param>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDs command,
                                        IntelOverclockMainboxVoltageTargetModes mode,
                                        ref TuningValueRange pTunningValueRange)
        {
            // Defaults cover 0x800 steps at Precision 1024. SYSTEM_AGENT in modes other than
            // Override keeps these values, as does any pair not matched below.
            pTunningValueRange.BaseValue = 0;
            pTunningValueRange.MaximumValue = 0x0800;
            pTunningValueRange.Increment = 1;
            pTunningValueRange.Precision = 1 << 10;

            // The core adaptive range ends at 0x6CE and the ring adaptive range at 0x668, both
            // with base 0.
            if (command == IntelOverclockMainboxDomainIDs.IA_CORE
                    && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTunningValueRange.BaseValue = 0;
                pTunningValueRange.MaximumValue = 0x06CE;
            }

            if (command == IntelOverclockMainboxDomainIDs.LLC_RING
                    && mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTunningValueRange.BaseValue = 0;
                pTunningValueRange.MaximumValue = 0x0668;
            }

            // The override range becomes 0x2CD - 0x400 = -0x133 (-307) up to 0x668 - 0x400 = 0x268
            // (616), so step 0x133 of the range is the value 0. RetrieveBasicConfig reads the base
            // through int casts so that it compares as negative.
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTunningValueRange.BaseValue = 0x02CD;
                pTunningValueRange.MaximumValue = 0x0668;
                pTunningValueRange.BaseValue -= 1 << 10;
                pTunningValueRange.MaximumValue -= 1 << 10;
            }
        }

        /// <summary>
        /// Retrieves the basic config.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="mailboxValue">The mailbox value.</param>
        /// <param name="pTunningConfigData">The p tunning config data.</param>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDs command,
                                         IntelOverclockMainboxVoltageTargetModes mode,
                                         UInt64 mailboxValue,
                                         ref TuningConfigData pTunningConfigData)
        {
            // Set when any of bits 21-31 of the reply is non-zero, the same bits decoded as the
            // offset below.
            bool overclockingLocked = false;
            ulong targetValue = 0;

            if ((mailboxValue & 0xFFE00000) >> 20 != 0)
            {
                overclockingLocked = true;
            }

            switch (command)
            {
                case IntelOverclockMainboxDomainIDs.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 4352;
                        pTunningConfigData.Title = string.Format("CPU Vcore", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // The adaptive target is the 11-bit field at bits 8-18 of the reply; a
                        // field of 0x4B0 becomes index 0x4B0 and, with base 0 and increment 1, the
                        // value 0x4B0.
                        targetValue = ((mailboxValue >> 8) & 0x07FF);

                        // Adaptive entries become editable only when bits 21-31 are all zero.
                        if (overclockingLocked == false)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 4353;
                        pTunningConfigData.Title = string.Format("CPU Vcore Offset", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        // targetValue is still 0 at this point, so this always yields 0x133, and
                        // the block after the switch recomputes it from the reply for Override
                        // mode.
                        if (targetValue == 0)
                        {
                            targetValue = targetValue + 0x133;
                        }

                        // Unlike the adaptive entry, the offset entry becomes editable only when
                        // bits 21-31 are non-zero.
                        if (overclockingLocked)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }

                    break;
                case IntelOverclockMainboxDomainIDs.LLC_RING:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 4356;
                        pTunningConfigData.Title = string.Format("CPU RING", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;
                        // Same bits 8-18 decoding as the core adaptive entry, but checked against
                        // the ring's lower maximum of 0x668.
                        targetValue = ((mailboxValue >> 8) & 0x07FF);

                        if (overclockingLocked == false)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 4357;
                        pTunningConfigData.Title = string.Format("CPU RING Offset", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;

                        if (targetValue == 0)
                        {
                            targetValue = targetValue + 0x133;
                        }

                        if (overclockingLocked)
                        {
                            pTunningConfigData.IsEditable = true;
                        }
                    }

                    break;
                case IntelOverclockMainboxDomainIDs.SYSTEM_AGENT:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        // The system agent offset is editable whatever the reply holds.
                        pTunningConfigData.ApplicationId = 4359;
                        pTunningConfigData.Title = string.Format("CPU System Agent", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;

                        if (targetValue == 0)
                        {
                            targetValue = targetValue + 0x133;
                        }
                    }

                    break;
                case IntelOverclockMainboxDomainIDs.IO_ANALOG:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 4361;
                        pTunningConfigData.Title = string.Format("CPU I/O Analog", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }

                    break;
                case IntelOverclockMainboxDomainIDs.IO_DIGITAL:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 4363;
                        pTunningConfigData.Title = string.Format("CPU I/O Digital", 0);
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsEditable = true;
                        pTunningConfigData.IsSignSymbol = true;
                    }

                    break;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The offset is an 11-bit field at bits 21-31. Values under 0x400 are positive and
                // shifted up by 0x133 so that zero offset sits at step 0x133 from the range base.
                // Values at or above 0x400 are negative in 11-bit two's complement and get the same
                // shift, held at the range base when below it.
                targetValue = (mailboxValue >> 21) & 0x07FF;

                // Worked values: a raw 0x014 becomes index 0x147, which is 0x14 in the override
                // range. A raw 0x7FF (-1) is at least 0x6CD, so it becomes 0x7FF + 0x133 - 0x800 =
                // 0x132, which is -1. A raw 0x500 is below 0x6CD, so it becomes index 0, the range
                // base.
                if (targetValue == 0)
                {
                    targetValue = 0x133;
                }
                else if (targetValue < 0x400)
                {
                    targetValue += 0x133; // positive voltage
                }
                else
                {
                    targetValue = targetValue >= (0x800 - 0x133) ? targetValue + 0x133 - 0x800 : 0; // negative voltage
                }
            }

            // This read needs the range that RetrieveVoltageData added before the call.
            TuningValueRange pTempTuningValueRange = pTunningConfigData.ValueRanges[0];
            uint tempValue = 0;
            // An index at or past the end of the range finds no step and leaves tempValue at 0.
            this.RetrieveCurrentValueFromValueRange((int)targetValue, ref pTempTuningValueRange, ref tempValue);

            // The int check keeps negative override values, stored as large unsigned numbers, from
            // being clamped to the maximum.
            if (tempValue > pTempTuningValueRange.MaximumValue && (int)tempValue > 0)
            {
                tempValue = pTempTuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Signed comparison, so a negative base such as -0x133 correctly bounds negative
                // offsets.
                if ((int)pTempTuningValueRange.BaseValue > (int)tempValue)
                {
                    tempValue = pTempTuningValueRange.BaseValue;
                }
            }
            else if (tempValue < pTempTuningValueRange.BaseValue)
            {
                tempValue = pTempTuningValueRange.BaseValue;
            }

            // Default and current values match, so the entry starts out showing the value from the
            // hardware.
            pTunningConfigData.DefaultValue = tempValue;
            pTunningConfigData.CurrentValue = tempValue;
        }

        /// <summary>
        /// Retrieves the index of the current value from value by.
        /// </summary>
        /// <param name="targetIndex">Index of the target.</param>
        /// <param name="pTunningValueRange">The p tunning value range.</param>
        /// <param name="pTargetValue">The p target value.</param>
        private void RetrieveCurrentValueFromValueRange(int targetIndex,
                                                        ref TuningValueRange pTunningValueRange,
                                                        ref uint pTargetValue)
        {
            // The method returns the value of the step at position targetIndex, which is BaseValue
            // + targetIndex * Increment, or 0 when that step is not below MaximumValue or
            // targetIndex is negative. Increment must be positive for the loop to end.
            int index = 0;

            pTargetValue = 0;

            // Casting BaseValue to int lets a negative base, such as the override range's -307,
            // start the walk below zero; index 307 then yields 0.
            for (int i = (int)pTunningValueRange.BaseValue;
                    i < pTunningValueRange.MaximumValue; i = i + (int)pTunningValueRange.Increment)
            {
                if (index != targetIndex)
                {
                    index++;
                    continue;
                }

                pTargetValue = (uint)i;
                break;
            }
        }

        /// <summary>
        /// Updates the voltage data.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">The list of save tunning config data</param>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // These survive across iterations, so an ApplicationId that reaches the default case
            // reuses the previous entry's domain and mode, or IA_CORE and Override on the first
            // pass.
            IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDs command = IntelOverclockMainboxDomainIDs.IA_CORE;
            ulong mailboxCommand = 0;
            ulong targetVoltage = 0;
            ulong voltageOffset = 0;
            ulong domainSettings = 0;

            try
            {
                foreach (SaveTunningConfigData pSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    // Read-only entries are never written, which keeps locked domains untouched.
                    if (pSaveTunningConfigData.IsEditable == false)
                    {
                        continue;
                    }

                    switch (pSaveTunningConfigData.ApplicationId)
                    {
                        // 4354 and 4355 are skipped before any register access.
                        case 4354:
                            continue;
                        case 4355:
                            continue;
                        case 4352:
                            command = IntelOverclockMainboxDomainIDs.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;
                        case 4353:
                            command = IntelOverclockMainboxDomainIDs.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 4356:
                            command = IntelOverclockMainboxDomainIDs.LLC_RING;
                            mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;
                        case 4357:
                            command = IntelOverclockMainboxDomainIDs.LLC_RING;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 4359:
                            command = IntelOverclockMainboxDomainIDs.SYSTEM_AGENT;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 4361:
                            command = IntelOverclockMainboxDomainIDs.IO_ANALOG;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        case 4363:
                            command = IntelOverclockMainboxDomainIDs.IO_DIGITAL;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;
                        default:
                            break;
                    }

                    domainSettings = 0;
                    mailboxCommand = 0;

                    // IDs 0x1100-0x110B all pass this bit test; IDs such as the power entry's
                    // 0x2000 fail it and cause no write.
                    if ((pSaveTunningConfigData.ApplicationId & 0x1100) == 0x1100)
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // Masking a signed display value to 11 bits gives the reply's
                            // two's-complement form. For example, -1 becomes 0x7FF and 0x14 stays
                            // 0x14, the inverse of the decoding in RetrieveBasicConfig.
                            voltageOffset = (pSaveTunningConfigData.CurrentValue & 0x07FF);
                            // 0x11 in bits 32-39 is the value of
                            // OVERCLOCKING_VOLTAGE_COMMAND_WRITE; the offset goes in bits 21-31.
                            mailboxCommand |= 0x011UL << 32;
                            mailboxCommand |= (ulong)command << 40;
                            mailboxCommand |= 1UL << 63;
                            mailboxCommand |= voltageOffset << 21;
                            targetVoltage = 0;

                            // A read request for the same domain gets the current settings, whose
                            // low bits are merged into the write command below.
                            domainSettings |= 1L << 36;
                            domainSettings |= (ulong)command << 40;
                            domainSettings |= 1UL << 63;
                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref domainSettings);
                            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out domainSettings);
                            // A zero offset keeps bits 0-19 of the current settings; a non-zero
                            // offset also keeps bit 20.
                            if (voltageOffset == 0)
                            {
                                domainSettings &= 0x0FFFFF;
                            }
                            else
                            {
                                domainSettings &= 0x01FFFFF;
                            }
                            mailboxCommand |= domainSettings;
                        }
                        else
                        {
                            // These domains have no adaptive write, so they are skipped without
                            // touching the mailbox.
                            if (command == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT
                                    || command == IntelOverclockMainboxDomainIDs.IO_ANALOG
                                    || command == IntelOverclockMainboxDomainIDs.IO_DIGITAL)
                            {
                                continue;
                            }

                            targetVoltage = pSaveTunningConfigData.CurrentValue;
                            // Bit 20 is set in the mode field, and the target goes in at bit 8.
                            // targetVoltage is not masked, so it must fit the 11-bit field at bits
                            // 8-18 to leave bit 20 and above unchanged.
                            mailboxCommand = 1L << 20;
                            mailboxCommand |= 0x011UL << 32;
                            mailboxCommand |= (ulong)command << 40;
                            mailboxCommand |= 1UL << 63;
                            mailboxCommand |= targetVoltage << 8;
                            domainSettings = 0;
                            domainSettings |= 1L << 36;
                            domainSettings |= (ulong)command << 40;
                            domainSettings |= 1UL << 63;
                            // Same read-back as the override branch; this overwrites the mailbox
                            // state, which is why the final write comes after it.
                            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref domainSettings);
                            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out domainSettings);
                            // A zero target keeps only bits 0-7 of the current settings and clears
                            // bit 20. A non-zero target keeps bits 0-7 and bit 20, because
                            // 0x1000FF covers both.
                            if (targetVoltage == 0)
                            {
                                domainSettings &= 0x0FF;
                                mailboxCommand |= domainSettings;
                                mailboxCommand &= 0xFFFFFFFFFFEFFFFF;
                            }
                            else
                            {
                                domainSettings &= 0x1000FF;
                                mailboxCommand |= domainSettings;
                            }
                        }

                        // One write per entry sends the merged command; its reply is not read
                        // back.
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxCommand);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
