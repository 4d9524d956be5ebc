/*
 * Supplies fixed voltage-control tables for two AMD boards by overriding Read from
 * AmdBaseVoltagePlacement, whose protected APPID constants identify every entry. Each Read takes
 * the caller's list and returns false at once if it is null. Otherwise it empties the list,
 * appends one VoltageDeviceDescription per rail in a set order, and returns true. Both tables open
 * with the same two editable entries, CPU VCore and GFX core, each carrying Static and Auto mode
 * items and a Dynamic Offset dependent item; the remaining entries set only ID, type and unit.
 * TRX40 lists sixteen entries and X570 thirteen, because X570 has no CD DRAM rails.
 */
namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4
{
    using System.Collections.Generic;

    /// <summary>
    /// Voltage table for TRX40 boards. It keeps no state of its own, so every Read call rebuilds
    /// the list from the start.
    /// </summary>
    internal class TRX40VoltagePlacement : AmdBaseVoltagePlacement
    {
        /// <summary>
        /// Fills the caller's list in place. The ref parameter is never reassigned, so the list
        /// object passed in is the one that receives the sixteen entries, in the order they are
        /// added below.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            bool bRet = false;
            VoltageDeviceDescription desc = null;
            VoltageDeviceDescription desc2 = null;

            // A null list is the only way to get false: nothing is built and the initial value of
            // bRet is returned.
            if (pVoltageDeviceDescriptions == null) return bRet;

            // Emptying the list first makes repeated calls give the same result; a second Read
            // still leaves sixteen entries, not thirty-two.
            if (pVoltageDeviceDescriptions.Count > 0) pVoltageDeviceDescriptions.Clear();

            desc = new VoltageDeviceDescription();
            desc.ApplicationID = APPID_CPU_VCORE;
            desc.Type = VoltageConfigurationTypes.OC_Voltage;
            // Capability 1 is set only on the two leading entries. Every entry built with an
            // object initializer below leaves Capability at whatever the constructor gives it.
            desc.Capability = 1;
            desc.Unit = "V";
            // These assignments write straight through Attribute.MainItem and
            // Attribute.AutoOptionItem, so they depend on the VoltageDeviceDescription constructor
            // having created those objects.
            desc.Attribute.MainItem.Status = true;
            desc.Attribute.MainItem.ModeText = "Static";
            desc.Attribute.AutoOptionItem.Status = true;
            desc.Attribute.AutoOptionItem.ModeText = "Auto";
            // The CPU DVID id (6) is attached under VCore (5) as a dependent item rather than
            // added as its own top-level entry.
            desc.DependentItems.Add(new VoltageDeviceDependentDescription()
            {
                ApplicationID = APPID_CPU_DVID,
                Capability = 1 /* capbility;1 -> R/W */,
                ModeText = "Dynamic Offset",
            });
            pVoltageDeviceDescriptions.Add(desc);

            // The GFX core entry mirrors the VCore setup, using GFX ids 10 and 11, Static and Auto
            // mode items, and a Dynamic Offset dependent item.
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

            // From here on each rail is a bare entry with only its ID, the OC_Voltage type and the
            // volt unit. Capability, Attribute and DependentItems stay at their defaults.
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

            // The AB DRAM group (voltage 15, VPP 24, termination 16) is followed by the matching
            // CD group (20, 25, 21). The X570 table leaves the CD group out.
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

            // PLL OC (117) is the only entry in this table given no Unit, so its Unit keeps
            // whatever value the constructor assigns.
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

            // Reached whenever the list was non-null. The table is entirely fixed, so success
            // depends on no hardware query.
            bRet = true;

            return bRet;
        }
    } // TRX40VoltagePlacement

    /// <summary>
    /// Voltage table for X570 boards. Its first two entries and its tail match TRX40, for thirteen
    /// entries in all.
    /// </summary>
    internal class X570VoltagePlacement : AmdBaseVoltagePlacement
    {
        /// <summary>
        /// Same contract as the TRX40 override: on a null list it returns false and touches
        /// nothing; otherwise it replaces the list contents and returns true.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            bool bRet = false;
            VoltageDeviceDescription desc = null;
            VoltageDeviceDescription desc2 = null;

            if (pVoltageDeviceDescriptions == null) return bRet;

            // Clearing also drops any entries the caller filled from another board's table, so the
            // list ends up holding only X570 rails.
            if (pVoltageDeviceDescriptions.Count > 0) pVoltageDeviceDescriptions.Clear();

            desc = new VoltageDeviceDescription();
            desc.ApplicationID = APPID_CPU_VCORE;
            desc.Type = VoltageConfigurationTypes.OC_Voltage;
            desc.Capability = 1;
            desc.Unit = "V";
            desc.Attribute.MainItem.Status = true;
            desc.Attribute.MainItem.ModeText = "Static";
            desc.Attribute.AutoOptionItem.Status = true;
            desc.Attribute.AutoOptionItem.ModeText = "Auto";
            desc.DependentItems.Add(new VoltageDeviceDependentDescription()
            {
                ApplicationID = APPID_CPU_DVID,
                Capability = 1 /* capbility;1 -> R/W */,
                ModeText = "Dynamic Offset",
            });
            pVoltageDeviceDescriptions.Add(desc);

            // The GFX core entry is built exactly as on TRX40, with dependent item 11 under id 10.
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

            // Only the AB DRAM rails (15, 24, 16) are listed. With no CD group this table is three
            // entries shorter than TRX40's.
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

            // As on TRX40, PLL OC is added without a Unit.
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

            // The first seven positions match TRX40. From PCH core onward the entries sit three
            // places earlier: PCH core is at index 7 here and at index 10 there.
            bRet = true;

            return bRet;
        }
    } // X570VoltagePlacement
} // namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4
