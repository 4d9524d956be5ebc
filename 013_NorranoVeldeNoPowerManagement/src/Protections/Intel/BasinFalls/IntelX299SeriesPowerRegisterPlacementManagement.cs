/*
 * Builds, in memory, a catalogue of adjustable power-regulator settings. Each entry names a
 * regulator by slave address and chip model, gives the register and bit mask to change, and
 * carries a lookup table from display choices to raw register values. Read is the entry point: it
 * clears the caller's list and passes it to RetrievePowerRegisterObject. That method fills a fresh
 * list from each of the voltage, phase and frequency builders and appends the three lists in that
 * order. Each builder asks for the processor model itself; only a KabylakeX code name adds extra
 * channel A/B entries and retitles the channel C/D ones as A/B. No regulator register is read or
 * written here, and the class keeps no state beyond its constants.
 */
using System;
using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.ComputerSystemHardware;
using Norrano.Processor;
using Norrano.Processor.Intel;


using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;



namespace Norrano.VeldeNo.PowerManagement.Protections.Intel.BasinFalls
{
    /// <summary>
    /// Overrides only Read from GenericBasePowerRegisterPlacementManagement. Every other member is
    /// a private builder that creates new PowerRegister objects on each call, so two Read calls
    /// never share entry objects.
    /// </summary>
    class IntelX299SeriesPowerRegisterPlacementManagement : GenericBasePowerRegisterPlacementManagement
    {
        /// <summary>
        /// Every SlaveAddress assigned below comes from these constants. CPU entries use VCORE
        /// (0x74), and memory entries use CHANNEL_AB (0x7A) or CHANNEL_CD (0x7E) according to the
        /// channel pair.
        /// </summary>
        const UInt32 SLAVE_ADDRESS_VCORE = 0x74; // 0x74 = 0111 0100b = 116
        const UInt32 SLAVE_ADDRESS_VCCSA = 0x76; // 0x76 = 0111 0110b = 118
        const UInt32 SLAVE_ADDRESS_VCCIO = 0x78; // 0x78 = 0111 1000b = 120
        const UInt32 SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25 = 0x7A; // 0x7A = 0111 1010b = 122
        const UInt32 SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25 = 0x7E; // 0x7E = 0111 1110b = 126
        const UInt32 SLAVE_ADDRESS_DRAM = 0x2A; // 0x2A = 0010 1010b = 42
        const UInt32 SLAVE_ADDRESS_VCC = 0x20;  // 0x20 = 0010 0000b = 32

        /// <summary>
        /// Returns false when the list is null; otherwise it empties the list and passes on
        /// RetrievePowerRegisterObject's result. Every builder adds entries unconditionally to a
        /// non-null list, so a normal return leaves 10 entries (or 15 on KabylakeX) and true.
        /// </summary>
        public override bool Read(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;
            // A null list cannot be filled through the reference, so the method reports failure
            // and leaves the caller's variable untouched.
            if (pCurrentPowerRegisters == null)
            {
                return bResult;
            }

            // Earlier contents are discarded so the caller can reuse one list across reads without
            // entries piling up.
            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            // RetrievePowerRegisterObject also clears and then fills the list. Its return value is
            // the only success signal that Read passes back.
            bResult = RetrievePowerRegisterObject(ref pCurrentPowerRegisters);
            if (bResult == false)
            {
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Each group is built into its own new list because every builder clears whatever list it
        /// receives. Passing the caller's list straight to each builder would wipe the previous
        /// group and leave only the frequency entries. The append order is fixed as voltage, then
        /// phase, then frequency.
        /// </summary>
        private bool RetrievePowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;
            List<PowerRegister> oVoltageResultPowerRegisters = null;
            List<PowerRegister> oPhaseResultPowerRegisters = null;
            List<PowerRegister> oFrequencyResultPowerRegisters = null;

            // Repeats Read's null guard, so the method also rejects null when reached by another
            // path.
            if (pCurrentPowerRegisters == null)
            {
                return bResult;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            oVoltageResultPowerRegisters = new List<PowerRegister>();
            // The builder's bool result is not checked here. Success is judged afterwards from the
            // final count alone.
            RetrievePowerRegisterObject4Voltage(ref oVoltageResultPowerRegisters);
            foreach(PowerRegister oPowerRegister in oVoltageResultPowerRegisters)
            {
                pCurrentPowerRegisters.Add(oPowerRegister);
            }

            oPhaseResultPowerRegisters = new List<PowerRegister>();
            // Phase entries follow the voltage entries in the caller's list, each group keeping
            // the order its builder added items.
            RetrievePowerRegisterObject4Phase(ref oPhaseResultPowerRegisters);
            foreach (PowerRegister oPowerRegister in oPhaseResultPowerRegisters)
            {
                pCurrentPowerRegisters.Add(oPowerRegister);
            }

            oFrequencyResultPowerRegisters = new List<PowerRegister>();
            // Frequency entries come last, so the last item in a finished list is always the
            // channel C/D VPP switching-rate entry.
            RetrievePowerRegisterObject4Frequency(ref oFrequencyResultPowerRegisters);
            foreach (PowerRegister oPowerRegister in oFrequencyResultPowerRegisters)
            {
                pCurrentPowerRegisters.Add(oPowerRegister);
            }

            // Success means at least one entry was gathered. Worked count: on a processor whose
            // code name is not KabylakeX the groups give 3 + 4 + 3 = 10 entries. On KabylakeX they
            // give 4 + 6 + 5 = 15.
            bResult = (pCurrentPowerRegisters.Count > 0);
            return bResult;
        }

        /// <summary>
        /// Builds CPU loadline calibration and CPU voltage protection on slave 0x74, a channel A/B
        /// voltage protection entry only on KabylakeX, and a channel C/D entry on every processor.
        /// It returns false on every path; RetrievePowerRegisterObject relies on the list count
        /// instead.
        /// </summary>
        private bool RetrievePowerRegisterObject4Voltage(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;

            // Out arguments need no starting value because C# makes the callee assign them before
            // a normal return. These initial values therefore never reach the KabylakeX checks
            // below.
            ProcessorVendors oProcessorVendorId = ProcessorVendors.Intel;
            UInt32 oProcessorDisplayModel = 0;
            IntelCodeNames oProcessorCodeName = IntelCodeNames.KabylakeX;

            PowerRegister oPowerRegisterVcore = null;

            PowerRegister oPowerRegisterVccsaOcDebug = null;
            PowerRegister oPowerRegisterChannelBvcchOcDebug = null;

            bResult = false;
            if (pCurrentPowerRegisters == null)
            {
                return bResult;
            }

            // Clearing makes the output exactly this builder's entries.
            // RetrievePowerRegisterObject already passes an empty list, so this matters only if
            // the method is called with a used one.
            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            /** 
             [CPU VCORE Loadline Calibration] 
            */
            oPowerRegisterVcore = new PowerRegister();
            // ApplicationId differs for every entry in the file. On KabylakeX it is the only
            // identifier left to tell apart entries that end up sharing a title.
            oPowerRegisterVcore.ApplicationId = 27;
            oPowerRegisterVcore.SlaveAddress = SLAVE_ADDRESS_VCORE;
            oPowerRegisterVcore.ChipModel = PowerRegisterModels.IR35201;
            oPowerRegisterVcore.Title = "CPU VCORE Loadline Calibration";

            oPowerRegisterVcore.IsReadOnly = false;
            // Unlike the other entries, loadline leaves DefaultValue, MinimumValue and
            // MaximumValue at 0. It marks its default through IsDefault on the first lookup item
            // instead.
            oPowerRegisterVcore.DefaultValue = 0;
            oPowerRegisterVcore.MinimumValue = 0;
            oPowerRegisterVcore.MaximumValue = 0;
            oPowerRegisterVcore.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            // Mask 0x1F selects bits 0–4 of register 0xEB, a field whose largest value is 31.
            // Every RegisterValue below, the biggest being 0xC = 12, fits inside it.
            oPowerRegisterVcore.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0xEB, ValueMask = 0x1F });


            // List order is display order and does not follow RegisterValue: 0xC comes first, then
            // 7, 4, 3, 2 and 1. With TextRepresentation true, each item carries both a TextContent
            // label and a NumericContent percentage.
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", NumericContent = "100%", RegisterValue = 0xC, IsDefault = true });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", NumericContent = "75%", RegisterValue = 0x7 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", NumericContent = "60%", RegisterValue = 0x4 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", NumericContent = "45%", RegisterValue = 0x3 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Turbo", NumericContent = "30%", RegisterValue = 0x2 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", NumericContent = "15%", RegisterValue = 0x1 });

            pCurrentPowerRegisters.Add(oPowerRegisterVcore);

            /**
              [CPU VCORE Protection] 
             */
            oPowerRegisterVcore = new PowerRegister();
            oPowerRegisterVcore.ApplicationId = 29;
            oPowerRegisterVcore.SlaveAddress = SLAVE_ADDRESS_VCORE;
            oPowerRegisterVcore.ChipModel = PowerRegisterModels.IR35201;
            oPowerRegisterVcore.Title = "CPU VCORE Protection";

            oPowerRegisterVcore.IsReadOnly = false;
            // DefaultValue 3 and the range 1 to 6 line up with the six lookup items counted from
            // 1: item 3 (250.0mV, RegisterValue 0x4) is the one flagged IsDefault. The same
            // pattern holds for every entry below whose range starts at 1.
            oPowerRegisterVcore.DefaultValue = 3;
            oPowerRegisterVcore.MinimumValue = 1;
            oPowerRegisterVcore.MaximumValue = 6;
            oPowerRegisterVcore.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            // Mask 0xE0 is the top three bits of register 0x49, so codes 0x2–0x7 fit (maximum 7).
            // CPU VCORE Current Protection uses the same register on the same slave with mask
            // 0x1F. The masks do not overlap (0xE0 & 0x1F = 0), so a write that ignored its mask
            // would overwrite the other setting.
            oPowerRegisterVcore.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0xE0 });


            // These RegisterValues are field values from 0x2 to 0x7, not bytes already placed
            // under mask 0xE0. For example, 0x4 & 0xE0 is 0.
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "150.0mV", RegisterValue = 0x2 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "200.0mV", RegisterValue = 0x3 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "250.0mV", RegisterValue = 0x4, IsDefault = true });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300.0mV", RegisterValue = 0x5 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "350.0mV", RegisterValue = 0x6 });
            oPowerRegisterVcore.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400.0mV", RegisterValue = 0x7 });
            pCurrentPowerRegisters.Add(oPowerRegisterVcore);



            /**
             [DDR CH(A/B) Voltage Protection] 
            */
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendorId, out oProcessorDisplayModel);
            IntelCPUParser.ToCodeName(oProcessorDisplayModel, out oProcessorCodeName);
            // Only a KabylakeX code name adds this channel A/B entry. Any other code name goes
            // straight to the C/D entry.
            if (oProcessorCodeName == IntelCodeNames.KabylakeX)
            {
                oPowerRegisterVccsaOcDebug = new PowerRegister();
                oPowerRegisterVccsaOcDebug.ApplicationId = 52;
                // This entry targets the channel A/B regulator at 0x7A with chip model IR35204.
                // Its field, register 0x49 mask 0xE0, matches the CPU protection field but lives
                // on a different slave.
                oPowerRegisterVccsaOcDebug.SlaveAddress =SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25;
                oPowerRegisterVccsaOcDebug.ChipModel = PowerRegisterModels.IR35204;
                oPowerRegisterVccsaOcDebug.Title = "DDR CH(A/B) Voltage Protection";

                oPowerRegisterVccsaOcDebug.IsReadOnly = false;
                oPowerRegisterVccsaOcDebug.DefaultValue = 3;
                oPowerRegisterVccsaOcDebug.MinimumValue = 1;
                oPowerRegisterVccsaOcDebug.MaximumValue = 6;
                oPowerRegisterVccsaOcDebug.FormulaType = PowerRegisterFormulaTypes.LookupTable;

                oPowerRegisterVccsaOcDebug.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0xE0 });


                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "150.0mV", RegisterValue = 0x2 });
                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "200.0mV", RegisterValue = 0x3 });
                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "250.0mV", RegisterValue = 0x4, IsDefault = true });
                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300.0mV", RegisterValue = 0x5 });
                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "350.0mV", RegisterValue = 0x6 });
                oPowerRegisterVccsaOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400.0mV", RegisterValue = 0x7 });
                pCurrentPowerRegisters.Add(oPowerRegisterVccsaOcDebug);
            }

            /**
             [DDR CH(C/D) Voltage Protection]
            */
            oPowerRegisterChannelBvcchOcDebug = new PowerRegister();
            // The channel C/D entry is added on every processor, and it keeps slave 0x7E even when
            // it is retitled.
            oPowerRegisterChannelBvcchOcDebug.ApplicationId = 53;
            oPowerRegisterChannelBvcchOcDebug.SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25;
            oPowerRegisterChannelBvcchOcDebug.ChipModel = PowerRegisterModels.IR35204;
            oPowerRegisterChannelBvcchOcDebug.Title = "DDR CH(C/D) Voltage Protection";

            // Only the title changes; slave 0x7E, ApplicationId 53 and register 0x49 stay as they
            // are. On KabylakeX the list therefore holds two DDR CH(A/B) Voltage Protection
            // entries: id 52 at 0x7A and id 53 at 0x7E.
            if (oProcessorCodeName == IntelCodeNames.KabylakeX) // Kabylake-X does not have channel-CD voltage protection. we replace it to channel-AB voltage protection.
            {
                oPowerRegisterChannelBvcchOcDebug.Title = "DDR CH(A/B) Voltage Protection";
            }

            // This entry does not set DefaultValue, MinimumValue or MaximumValue, so they keep
            // PowerRegister's initial values. Its default is still marked by IsDefault on the
            // 250.0mV item.
            oPowerRegisterChannelBvcchOcDebug.IsReadOnly = false;
            oPowerRegisterChannelBvcchOcDebug.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            oPowerRegisterChannelBvcchOcDebug.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0xE0 });


            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "150.0mV", RegisterValue = 0x2 });
            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "200.0mV", RegisterValue = 0x3 });
            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "250.0mV", RegisterValue = 0x4, IsDefault = true });
            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300.0mV", RegisterValue = 0x5 });
            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "350.0mV", RegisterValue = 0x6 });
            oPowerRegisterChannelBvcchOcDebug.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400.0mV", RegisterValue = 0x7 });
            pCurrentPowerRegisters.Add(oPowerRegisterChannelBvcchOcDebug);

            return bResult;
        }

        /// <summary>
        /// Builds CPU phase control and CPU VCORE current protection on 0x74, channel A/B DDR and
        /// VPP current protection only on KabylakeX, and channel C/D DDR and VPP current protection
        /// on every processor. It repeats processor detection rather than sharing the voltage
        /// builder's code name, and it returns false on every path.
        /// </summary>
        private bool RetrievePowerRegisterObject4Phase(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;
            ProcessorVendors oProcessorVendorId = ProcessorVendors.Intel;
            UInt32 oProcessorDisplayModel = 0;
            IntelCodeNames oProcessorCodeName = IntelCodeNames.KabylakeX;

            PowerRegister oPowerRegisterCpuVccinFrequency = null;
            PowerRegister oPowerRegisterVcoreCurrentThreshold = null;

            PowerRegister oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold = null;
            PowerRegister oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold = null;
            PowerRegister oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold = null;
            PowerRegister oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold = null;

            bResult = false;
            if (pCurrentPowerRegisters == null)
            {
                return bResult;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            /**
              [CPU Phase Control]
             */
            oPowerRegisterCpuVccinFrequency = new PowerRegister();
            oPowerRegisterCpuVccinFrequency.ApplicationId = 45;
            oPowerRegisterCpuVccinFrequency.SlaveAddress = SLAVE_ADDRESS_VCORE;
            oPowerRegisterCpuVccinFrequency.ChipModel = PowerRegisterModels.IR35201;
            oPowerRegisterCpuVccinFrequency.Title = "CPU Phase Control";

            oPowerRegisterCpuVccinFrequency.IsReadOnly = false;
            oPowerRegisterCpuVccinFrequency.DefaultValue = 3;
            oPowerRegisterCpuVccinFrequency.MinimumValue = 1;
            oPowerRegisterCpuVccinFrequency.MaximumValue = 6;
            oPowerRegisterCpuVccinFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;
            // This is the only entry that sets IndexNumericLookupTable. Its BaseValue of 1 matches
            // the entry's MinimumValue of 1.
            oPowerRegisterCpuVccinFrequency.IndexNumericLookupTable.BaseValue = 1;
            oPowerRegisterCpuVccinFrequency.IndexNumericLookupTable.Type = IndexNumericLookupTableTypes.Normal;

            // The setting spans three whole registers, 0x2C, 0x2D and 0x2E, each with mask 0xFF,
            // giving 24 bits in total.
            oPowerRegisterCpuVccinFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x2C, ValueMask = 0xFF });
            oPowerRegisterCpuVccinFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x2D, ValueMask = 0xFF });
            oPowerRegisterCpuVccinFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x2E, ValueMask = 0xFF });

            // These RegisterValues are large multi-byte quantities, unlike the small codes
            // elsewhere. They rise down the list from 0 to 4491680, and the largest is below 2^24
            // = 16777216, so each fits the three byte-wide fields. The labels sit in
            // NumericContent while TextRepresentation is false.
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "exm Perf", RegisterValue = 0 });
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "high Perf", RegisterValue = 4456448 });
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "Perf", RegisterValue = 4472832, IsDefault = true });
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "Balanced", RegisterValue = 4473924 });
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "Mid PWR", RegisterValue = 4474005 });
            oPowerRegisterCpuVccinFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "Lite PWR", RegisterValue = 4491680 });
            pCurrentPowerRegisters.Add(oPowerRegisterCpuVccinFrequency);

            /**
              [CPU VCORE Current Protection]
            */
            oPowerRegisterVcoreCurrentThreshold = new PowerRegister();
            // Shares register 0x49 on slave 0x74 with CPU VCORE Protection but takes the low five
            // bits (mask 0x1F). Its codes 0x8–0xD (8 to 13) stay under that field's maximum of 31.
            oPowerRegisterVcoreCurrentThreshold.ApplicationId = 34;
            oPowerRegisterVcoreCurrentThreshold.SlaveAddress = SLAVE_ADDRESS_VCORE;
            oPowerRegisterVcoreCurrentThreshold.ChipModel = PowerRegisterModels.IR35201;

            oPowerRegisterVcoreCurrentThreshold.Title = "CPU VCORE Current Protection";

            oPowerRegisterVcoreCurrentThreshold.IsReadOnly = false;
            oPowerRegisterVcoreCurrentThreshold.DefaultValue = 3;
            oPowerRegisterVcoreCurrentThreshold.MinimumValue = 1;
            oPowerRegisterVcoreCurrentThreshold.MaximumValue = 6;
            oPowerRegisterVcoreCurrentThreshold.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            oPowerRegisterVcoreCurrentThreshold.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0x1F });


            // The codes step by 1 from Standard (0x8) to Extreme (0xD). The default is the third
            // item, Medium (0xA), matching DefaultValue 3.
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", RegisterValue = 0x8 });
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", RegisterValue = 0x9 });
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", RegisterValue = 0xA, IsDefault = true });
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", RegisterValue = 0xB });
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Turbo", RegisterValue = 0xC });
            oPowerRegisterVcoreCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", RegisterValue = 0xD });

            pCurrentPowerRegisters.Add(oPowerRegisterVcoreCurrentThreshold);

            /**
              [DDR CH(A/B) Current Protection]
            */
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendorId, out oProcessorDisplayModel);
            IntelCPUParser.ToCodeName(oProcessorDisplayModel, out oProcessorCodeName);
            // On KabylakeX this adds two extra A/B entries on slave 0x7A, one for DDR and one for
            // VPP current protection.
            if (oProcessorCodeName == IntelCodeNames.KabylakeX)
            {
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold = new PowerRegister();
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.ApplicationId = 36;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.ChipModel = PowerRegisterModels.IR35204;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Title = "DDR CH(A/B) Current Protection";

                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.IsReadOnly = false;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.DefaultValue = 3;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.MinimumValue = 1;
                // MaximumValue 5 matches the five items below. The DDR codes 0xA, 0xC, 0xF, 0x11
                // and 0x13 (10 to 19) are unevenly spaced and all fit the 0x1F field.
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.MaximumValue = 5;
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.FormulaType = PowerRegisterFormulaTypes.LookupTable;

                // Same register and low-bit mask as the DDR C/D entry, but on slave 0x7A. The
                // voltage protection bits of this byte (mask 0xE0) lie outside this field.
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0x1F });

                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", RegisterValue = 0xA });
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", RegisterValue = 0xC });
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", RegisterValue = 0xF, IsDefault = true });
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", RegisterValue = 0x11 });
                oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", RegisterValue = 0x13 });
                pCurrentPowerRegisters.Add(oPowerRegisterMemoryPllddrVddqChannelAbCurrentThreshold);

                /**
                  [DDR VPP CH(A/B) Current Protection]
                */
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold = new PowerRegister();
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.ApplicationId = 107;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.ChipModel = PowerRegisterModels.IR35204;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Title = "DDR VPP CH(A/B) Current Protection";

                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.IsReadOnly = false;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.DefaultValue = 3;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.MinimumValue = 1;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.MaximumValue = 5;
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.FormulaType = PowerRegisterFormulaTypes.LookupTable;

                // VPP current uses register 0x4A rather than 0x49, so it does not share a byte
                // with the DDR current field.
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x4A, ValueMask = 0x1F });

                // The VPP codes step by 2 from 0x6 to 0xE (6 to 14), with Medium (0xA) as the
                // third item and the default.
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", RegisterValue = 0x6 });
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", RegisterValue = 0x8 });
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", RegisterValue = 0xA, IsDefault = true });
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", RegisterValue = 0xC });
                oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", RegisterValue = 0xE });
                pCurrentPowerRegisters.Add(oPowerRegisterMemoryVppVddqChannelAbCurrentThreshold);
            }

            /**
              [DDR CH(C/D) Current Protection]
            */
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold = new PowerRegister();
            // Added on every processor, like the C/D voltage entry; it keeps slave 0x7E and
            // ApplicationId 37 whatever its title.
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.ApplicationId = 37;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.ChipModel = PowerRegisterModels.IR35204;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Title = "DDR CH(C/D) Current Protection";

            // Only the title changes, so a KabylakeX list holds two DDR CH(A/B) Current Protection
            // entries: id 36 at 0x7A and id 37 at 0x7E.
            if (oProcessorCodeName == IntelCodeNames.KabylakeX) // Kabylake-X does not have channel-CD current protection. we replace it to channel-AB current protection.
            {
                oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Title = "DDR CH(A/B) Current Protection";
            }

            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.IsReadOnly = false;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.DefaultValue = 3;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.MinimumValue = 1;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.MaximumValue = 5;
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x49, ValueMask = 0x1F });

            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", RegisterValue = 0xA });
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", RegisterValue = 0xC });
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", RegisterValue = 0xF, IsDefault = true });
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", RegisterValue = 0x11 });
            oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", RegisterValue = 0x13 });
            pCurrentPowerRegisters.Add(oPowerRegisterMemoryPllddrVddqChannelCdCurrentThreshold);

            /**
              [DDR VPP CH(C/D) Current Protection]
            */
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold = new PowerRegister();
            // The VPP C/D entry follows the same rule: it is always added, and only its title
            // switches to A/B on KabylakeX.
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.ApplicationId = 120;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.ChipModel = PowerRegisterModels.IR35204;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Title = "DDR VPP CH(C/D) Current Protection";

            // After this retitle, a KabylakeX list has two DDR VPP CH(A/B) Current Protection
            // entries: id 107 at 0x7A and id 120 at 0x7E.
            if (oProcessorCodeName == IntelCodeNames.KabylakeX) // Kabylake-X does not have channel-CD VPP current protection. we replace it to channel-AB VPP current protection.
            {
                oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Title = "DDR VPP CH(A/B) Current Protection";
            }

            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.IsReadOnly = false;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.DefaultValue = 3;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.MinimumValue = 1;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.MaximumValue = 5;
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            // Register 0x4A with mask 0x1F, identical to the A/B VPP entry and differing only in
            // slave address.
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x4A, ValueMask = 0x1F });

            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Standard", RegisterValue = 0x6 });
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Low", RegisterValue = 0x8 });
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Medium", RegisterValue = 0xA, IsDefault = true });
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "High", RegisterValue = 0xC });
            oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = true, TextContent = "Extreme", RegisterValue = 0xE });
            pCurrentPowerRegisters.Add(oPowerRegisterMemoryVppVddqChannelCdCurrentThreshold);

            return bResult;
        }

        /// <summary>
        /// Builds the PWM switching-rate entries: CPU core on 0x74, DDR and VPP for channel A/B
        /// only on KabylakeX, and DDR and VPP for channel C/D always. Every entry uses the same
        /// three-item table (300, 400 and 500 KHz) with 400 KHz as the default, hence DefaultValue
        /// 2 and a range of 1 to 3.
        /// </summary>
        private bool RetrievePowerRegisterObject4Frequency(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;
            ProcessorVendors oProcessorVendorId = ProcessorVendors.Intel;
            UInt32 oProcessorDisplayModel = 0;
            IntelCodeNames oProcessorCodeName = IntelCodeNames.KabylakeX;

            PowerRegister oPowerRegisterCpuCoreFrequency = null;

            PowerRegister oPowerRegisterMemoryPllddrVddqChannelAbFrequency = null;
            PowerRegister oPowerRegisterMemoryVppVddqChannelAbFrequency = null;
            PowerRegister oPowerRegisterMemoryPllddrVddqChannelCdFrequency = null;
            PowerRegister oPowerRegisterMemoryVppVddqChannelCdFrequency = null;

            bResult = false;
            if (pCurrentPowerRegisters == null)
            {
                return bResult;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            /**
             [CPU CORE PWM Switch Rate]
            */
            oPowerRegisterCpuCoreFrequency = new PowerRegister();
            oPowerRegisterCpuCoreFrequency.ApplicationId = 38;
            oPowerRegisterCpuCoreFrequency.SlaveAddress = SLAVE_ADDRESS_VCORE;
            oPowerRegisterCpuCoreFrequency.ChipModel = PowerRegisterModels.IR35201;
            oPowerRegisterCpuCoreFrequency.Title = "CPU CORE PWM Switch Rate";

            oPowerRegisterCpuCoreFrequency.IsReadOnly = false;
            oPowerRegisterCpuCoreFrequency.DefaultValue = 2;
            oPowerRegisterCpuCoreFrequency.MinimumValue = 1;
            oPowerRegisterCpuCoreFrequency.MaximumValue = 3;
            oPowerRegisterCpuCoreFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            // Mask 0x3F selects the low six bits of register 0x35 (maximum 63). The three codes
            // 0x34, 0x2E and 0x28 are 52, 46 and 40, all within range.
            oPowerRegisterCpuCoreFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x35, ValueMask = 0x3F });

            // Codes fall as the rate rises, each step 6 apart: 52 for 300 KHz, 46 for 400 KHz and
            // 40 for 500 KHz.
            oPowerRegisterCpuCoreFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300 KHz", RegisterValue = 0x34 });
            oPowerRegisterCpuCoreFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400 KHz", RegisterValue = 0x2E, IsDefault = true });
            oPowerRegisterCpuCoreFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "500 KHz", RegisterValue = 0x28 });

            pCurrentPowerRegisters.Add(oPowerRegisterCpuCoreFrequency);


            /**
             [DDR CH(A/B) PWM Switch Rate]
            */
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendorId, out oProcessorDisplayModel);
            IntelCPUParser.ToCodeName(oProcessorDisplayModel, out oProcessorCodeName);

            if (oProcessorCodeName == IntelCodeNames.KabylakeX)
            {
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency = new PowerRegister();
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.ApplicationId = 60;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.ChipModel = PowerRegisterModels.IR35204;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.Title = "DDR CH(A/B) PWM Switch Rate";

                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.IsReadOnly = false;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.DefaultValue = 2;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.MinimumValue = 1;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.MaximumValue = 3;
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;

                // The DDR switching rate sits at register 0x35, the same register number as the
                // CPU core setting but on slave 0x7A.
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x35, ValueMask = 0x3F });

                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300 KHz", RegisterValue = 0x34 });
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400 KHz", RegisterValue = 0x2E, IsDefault = true });
                oPowerRegisterMemoryPllddrVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "500 KHz", RegisterValue = 0x28 });

                pCurrentPowerRegisters.Add(oPowerRegisterMemoryPllddrVddqChannelAbFrequency);

                /**
                  [DDR VPP CH(A/B) PWM Switch Rate]
                */
                oPowerRegisterMemoryVppVddqChannelAbFrequency = new PowerRegister();
                oPowerRegisterMemoryVppVddqChannelAbFrequency.ApplicationId = 108;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.ChipModel = PowerRegisterModels.IR35204;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.Title = "DDR VPP CH(A/B) PWM Switch Rate";

                oPowerRegisterMemoryVppVddqChannelAbFrequency.IsReadOnly = false;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.DefaultValue = 2;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.MinimumValue = 1;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.MaximumValue = 3;
                oPowerRegisterMemoryVppVddqChannelAbFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;

                // The VPP switching rate uses the next register, 0x36, with the same six-bit mask
                // and the same codes.
                oPowerRegisterMemoryVppVddqChannelAbFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x36, ValueMask = 0x3F });

                oPowerRegisterMemoryVppVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300 KHz", RegisterValue = 0x34 });
                oPowerRegisterMemoryVppVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400 KHz", RegisterValue = 0x2E, IsDefault = true });
                oPowerRegisterMemoryVppVddqChannelAbFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "500 KHz", RegisterValue = 0x28 });

                pCurrentPowerRegisters.Add(oPowerRegisterMemoryVppVddqChannelAbFrequency);
            }

            /**
             [DDR CH(C/D) PWM Switch Rate]
            */
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency = new PowerRegister();
            // Added on every processor. On KabylakeX it becomes a second DDR CH(A/B) PWM Switch
            // Rate entry, id 61 at 0x7E beside id 60 at 0x7A.
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.ApplicationId = 61;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.ChipModel = PowerRegisterModels.IR35204;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.Title = "DDR CH(C/D) PWM Switch Rate";

            if (oProcessorCodeName == IntelCodeNames.KabylakeX) // Kabylake-X does not have channel-CD PWM Switch Rate. we replace it to channel-AB PWM Switch Rate.
            {
                oPowerRegisterMemoryPllddrVddqChannelCdFrequency.Title = "DDR CH(A/B) PWM Switch Rate";
            }

            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.IsReadOnly = false;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.DefaultValue = 2;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.MinimumValue = 1;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.MaximumValue = 3;
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x35, ValueMask = 0x3F });

            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300 KHz", RegisterValue = 0x34 });
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400 KHz", RegisterValue = 0x2E, IsDefault = true });
            oPowerRegisterMemoryPllddrVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "500 KHz", RegisterValue = 0x28 });

            pCurrentPowerRegisters.Add(oPowerRegisterMemoryPllddrVddqChannelCdFrequency);

            /**
              [DDR VPP CH(C/D) PWM Switch Rate]
            */
            oPowerRegisterMemoryVppVddqChannelCdFrequency = new PowerRegister();
            // This is the last entry of the whole list. On KabylakeX its title duplicates the A/B
            // VPP entry (id 108), and it is told apart by id 119 and slave 0x7E.
            oPowerRegisterMemoryVppVddqChannelCdFrequency.ApplicationId = 119;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.ChipModel = PowerRegisterModels.IR35204;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.Title = "DDR VPP CH(C/D) PWM Switch Rate";

            if (oProcessorCodeName == IntelCodeNames.KabylakeX) // Kabylake-X does not have channel-CD PWM Switch rate. we replace it to channel-AB PWM Switch Rate.
            {
                oPowerRegisterMemoryVppVddqChannelCdFrequency.Title = "DDR VPP CH(A/B) PWM Switch Rate";
            }

            oPowerRegisterMemoryVppVddqChannelCdFrequency.IsReadOnly = false;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.DefaultValue = 2;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.MinimumValue = 1;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.MaximumValue = 3;
            oPowerRegisterMemoryVppVddqChannelCdFrequency.FormulaType = PowerRegisterFormulaTypes.LookupTable;

            oPowerRegisterMemoryVppVddqChannelCdFrequency.SettingAddress.Add(new PowerRegisterAddressDescription() { Address = 0x36, ValueMask = 0x3F });

            oPowerRegisterMemoryVppVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "300 KHz", RegisterValue = 0x34 });
            oPowerRegisterMemoryVppVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "400 KHz", RegisterValue = 0x2E, IsDefault = true });
            oPowerRegisterMemoryVppVddqChannelCdFrequency.Lookupitems.Add(new PowerRegisterLookupItem() { TextRepresentation = false, NumericContent = "500 KHz", RegisterValue = 0x28 });

            pCurrentPowerRegisters.Add(oPowerRegisterMemoryVppVddqChannelCdFrequency);

            // Returns false like the other builders; RetrievePowerRegisterObject ignores this
            // value and counts entries instead.
            return bResult;
        }


    }
}
