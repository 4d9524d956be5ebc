/*
 * Supplies fixed voltage-control tables for two Intel boards, each overriding Read from
 * IntelBaseVoltagePlacement and naming rails with its protected APPID constants. Read returns
 * false for a null list. Otherwise it clears the caller's list, appends one
 * VoltageDeviceDescription per rail in a fixed order, and returns true. Each table opens with an
 * editable CPU voltage that has Static and Auto mode items and a Dynamic Offset dependent item;
 * later rails set only ID, OC_Voltage type and, except for PLL OC, a volt unit. Z370 builds
 * twenty-eight entries, including per-DIMM DDR5 rails; X299G builds fifteen.
 */
namespace Norrano.WmiAcpi.PowerManagement.Voltage.Intel.CoffeeLake
{
    using System.Collections.Generic;

    /// <summary>
    /// Voltage table for Z370 boards and the longest table here. It has two editable entries, VCore
    /// and GFX core, followed by twenty-six bare rails.
    /// </summary>
    internal class Z370VoltagePlacement : IntelBaseVoltagePlacement
    {
        /// <summary>
        /// Fills the list passed by the caller rather than creating a new one. The ref is never
        /// reassigned, so the caller's own list object holds the result.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            bool bRet = false;
            VoltageDeviceDescription desc = null;
            VoltageDeviceDescription desc2 = null;

            // The only failure path: with no list there is nothing to fill, and bRet is still
            // false.
            if (pVoltageDeviceDescriptions == null) return bRet;

            // Any earlier contents are discarded, so calling Read again yields the same
            // twenty-eight entries, not a doubled list.
            if (pVoltageDeviceDescriptions.Count > 0) pVoltageDeviceDescriptions.Clear();

            desc = new VoltageDeviceDescription();
            desc.ApplicationID = APPID_CPU_VCORE;
            desc.Type = VoltageConfigurationTypes.OC_Voltage;
            // Capability 1 marks this entry, and the GFX core entry after it, as editable. Entries
            // made with initializers below never set Capability.
            desc.Capability = 1;
            desc.Unit = "V";
            // The mode items are written through Attribute, which must already exist on a freshly
            // constructed description for these lines to run.
            desc.Attribute.MainItem.Status = true;
            desc.Attribute.MainItem.ModeText = "Static";
            desc.Attribute.AutoOptionItem.Status = true;
            desc.Attribute.AutoOptionItem.ModeText = "Auto";
            // The DVID id 6 becomes a child of VCore 5 in DependentItems instead of a separate row
            // in the list.
            desc.DependentItems.Add(new VoltageDeviceDependentDescription()
            {
                ApplicationID = APPID_CPU_DVID,
                Capability = 1 /* capbility;1 -> R/W */,
                ModeText = "Dynamic Offset",
            });

            pVoltageDeviceDescriptions.Add(desc);

            // Second editable entry: GFX core id 10 with GFX DVID id 11 as its Dynamic Offset
            // child, plus the same Static and Auto items as VCore.
            desc2 = new VoltageDeviceDescription();
            desc2.ApplicationID = APPID_GFX_CORE;
            desc2.Type = VoltageConfigurationTypes.OC_Voltage;
            desc2.Capability = 1;
            desc2.Unit = "V";
            desc2.DependentItems.Add(new VoltageDeviceDependentDescription()
            {
                ApplicationID = APPID_GFX_DVID_ID,
                Capability = 1 /* capbility;1 -> R/W */,
                ModeText = "Dynamic Offset",
            });
            desc2.Attribute.MainItem.Status = true;
            desc2.Attribute.MainItem.ModeText = "Static";
            desc2.Attribute.AutoOptionItem.Status = true;
            desc2.Attribute.AutoOptionItem.ModeText = "Auto";

            pVoltageDeviceDescriptions.Add(desc2);

            // Every entry from here to the end carries only ID, type and, in all but one case, a
            // volt unit.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_SYSTEM_AGENT,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VCCIO,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // CPU VCCIO2 uses id 0x10000000 + 99 = 268435555, so it needs the uint range, unlike
            // VCCIO at 98 just above.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VCCIO2,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // VNNAON is id 4105 and belongs to the 4096-offset block that X299G also uses for its
            // External VRIN rail.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VNNAON,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_VOLTAGE_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDRVPP_VOLTAGE_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_TERM_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // One VDD entry is added per DDR5 DIMM slot 0 to 3. The ids step by 16 from 0x10000,
            // giving 65537, 65553, 65569 and 65585. The VDDQ and VPP ids declared for each DIMM
            // are not used in this table.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDR5_DIMM0_VDD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDR5_DIMM1_VDD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDR5_DIMM2_VDD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDR5_DIMM3_VDD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // PCH core (12) begins the same PCH, PLL and VTT/DMI run that closes the X299G table.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_PCH_CORE,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_SUBSTAINED,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // PLL OC (117) is the one entry in this table left without a Unit.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_PLL_OC,
                Type = VoltageConfigurationTypes.OC_Voltage,
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_PLL,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCCVTT,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCCDMI_PEG,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // VCCIN AUX (120) opens the tail of extra rails. The eight entries after it use ids
            // formed as a multiple of 0x100 plus 5 or 12, for example VCC1P05 = 0x100+5 = 261.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_VCCIN_AUX,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VCC1P05,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VCC1P8V,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VDD2,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_PCH_V0P82,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_V1P8,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // APPID_VCCIO (0x400+12 = 1036) is a separate id from APPID_CPU_VCCIO (98), so both
            // rows appear in the list.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCCIO,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC1P8_QUIET,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_PCH18V,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // True means only that the list was non-null. The list now holds twenty-eight entries,
            // with VCore at index 0 and PCH18V at index 27.
            bRet = true;

            return bRet;
        }
    } // Z370VoltagePlacement

    /// <summary>
    /// Voltage table for X299G boards: fifteen entries with one editable CPU rail and no GFX entry,
    /// which is why only one builder local is declared.
    /// </summary>
    internal class X299GVoltagePlacement : IntelBaseVoltagePlacement
    {
        /// <summary>
        /// Same contract as Z370: false with nothing touched on a null list; otherwise the list is
        /// replaced and true is returned.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            bool bRet = false;
            VoltageDeviceDescription desc = null;

            if (pVoltageDeviceDescriptions == null) return bRet;

            // Clearing ensures the list holds only X299G rails even if the caller reuses a list
            // filled for another board.
            if (pVoltageDeviceDescriptions.Count > 0) pVoltageDeviceDescriptions.Clear();

            desc = new VoltageDeviceDescription();
            // The editable rail here is CPU External VRIN (4101), with its DVID (4102) as the
            // dependent item. This takes the place of the VCore and DVID pair that Z370 uses.
            desc.ApplicationID = APPID_CPU_EXTERNAL_VRIN;
            desc.Type = VoltageConfigurationTypes.OC_Voltage;
            desc.Capability = 1;
            desc.Unit = "V";
            desc.Attribute.MainItem.Status = true;
            desc.Attribute.MainItem.ModeText = "Static";
            desc.Attribute.AutoOptionItem.Status = true;
            desc.Attribute.AutoOptionItem.ModeText = "Auto";
            desc.DependentItems.Add(new VoltageDeviceDependentDescription()
            {
                ApplicationID = APPID_CPU_EXTERNAL_VRIN_DVID,
                Capability = 1 /* capbility;1 -> R/W */,
                ModeText = "Dynamic Offset",
            });

            pVoltageDeviceDescriptions.Add(desc);

            // After the first entry the order is system agent, VCCIO, both DRAM groups (AB then
            // CD), then the PCH, PLL, VTT and DMI/PEG rails.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_SYSTEM_AGENT,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_CPU_VCCIO,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_VOLTAGE_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDRVPP_VOLTAGE_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_TERM_AB,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // Unlike Z370, this table includes the CD DRAM group (20, 25, 21) and has no per-DIMM
            // DDR5 entries.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_VOLTAGE_CD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DDRVPP_VOLTAGE_CD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_DRAM_TERM_CD,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_PCH_CORE,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_SUBSTAINED,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // PLL OC is again added with no Unit.
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_PLL_OC,
                Type = VoltageConfigurationTypes.OC_Voltage,
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCC_PLL,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCCVTT,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription()
            {
                ApplicationID = APPID_VCCDMI_PEG,
                Type = VoltageConfigurationTypes.OC_Voltage,
                Unit = "V",
            });

            // Fifteen entries are in place, and External VRIN at index 0 is the only entry with
            // Capability, mode items or a dependent item.
            bRet = true;

            return bRet;
        }
    } // X299GVoltagePlacement
} // Norrano.WmiAcpi.PowerManagement.Voltage.Intel.CoffeeLake
