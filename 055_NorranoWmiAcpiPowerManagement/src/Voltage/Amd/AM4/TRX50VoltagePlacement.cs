/*
 * Fills a caller's list with a fixed table of 25 voltage device descriptions, all of type
 * OC_Voltage with unit V; FaultProtectionRegulator uses it for the Genoa code name. Four entries
 * carry Capability 0x01, Static and Auto mode attributes, and one dependent Dynamic Offset item
 * naming a companion ID. Of those companions only ID 6 is also listed as an entry of its own. The
 * remaining entries are plain readouts without capability, attributes or dependents, and the list
 * order is the order ReadConfig later walks. Returns false only for a null list.
 */
using System;
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4
{
  using Norrano.WmiAcpi.PowerManagement.Voltage.Amd;

  internal class TRX50VoltagePlacement : AmdBaseVoltagePlacement
  {
    public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
    {
      bool bRet = false;

      // vddTemp is reused for each controllable entry; each entry is added before the variable is
      // reassigned, so none is overwritten.
      VoltageDeviceDescription vddTemp = null;
      VoltageDeviceDescription vddPairedOffsetTemp = null;
      VoltageDeviceDescription vddTempCpu1GFX = null;

      if (pVoltageDeviceDescriptions == null) { return bRet; }
      // Clearing first means the result holds exactly this table, whatever the caller passed in.
      if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

      // ID 5 is a controllable item: its main setting is labelled Static, its auto option Auto,
      // and ID 6 is attached as its Dynamic Offset mode.
      vddTemp = new VoltageDeviceDescription();
      vddTemp.ApplicationID = 5;
      vddTemp.Type = VoltageConfigurationTypes.OC_Voltage;
      vddTemp.Capability = 0x01;
      vddTemp.Unit = @"V";
      vddTemp.Attribute.MainItem.Status = true;
      vddTemp.Attribute.MainItem.ModeText = @"Static";
      vddTemp.Attribute.AutoOptionItem.Status = true;
      vddTemp.Attribute.AutoOptionItem.ModeText = @"Auto";
      vddTemp.DependentItems.Add(new VoltageDeviceDependentDescription
      {
        ApplicationID = 6,
        Capability = 0x01,
        ModeText = @"Dynamic Offset"
      });
      pVoltageDeviceDescriptions.Add(vddTemp);

      // ID 6 also appears as a standalone entry with no capability or attributes set, so
      // ReadConfig visits it on its own as well as through 5.
      vddPairedOffsetTemp = new VoltageDeviceDescription();
      vddPairedOffsetTemp.ApplicationID = 6;
      vddPairedOffsetTemp.Type = VoltageConfigurationTypes.OC_Voltage;
      vddPairedOffsetTemp.Unit = @"V";
      pVoltageDeviceDescriptions.Add(vddPairedOffsetTemp);

      // ID 10 follows the same pattern with 11 as its offset, but 11 is not added as a separate
      // entry.
      vddTemp = new VoltageDeviceDescription();
      vddTemp.ApplicationID = 10;
      vddTemp.Type = VoltageConfigurationTypes.OC_Voltage;
      vddTemp.Capability = 0x01;
      vddTemp.Unit = @"V";
      vddTemp.Attribute.MainItem.Status = true;
      vddTemp.Attribute.MainItem.ModeText = @"Static";
      vddTemp.Attribute.AutoOptionItem.Status = true;
      vddTemp.Attribute.AutoOptionItem.ModeText = @"Auto";
      vddTemp.DependentItems.Add(new VoltageDeviceDependentDescription
      {
        ApplicationID = 11,
        Capability = 0x01,
        ModeText = @"Dynamic Offset"
      });
      pVoltageDeviceDescriptions.Add(vddTemp);

      vddTemp = new VoltageDeviceDescription();
      // CPU1 core and its DVID offset use named IDs; as with 10, the offset ID gets no entry of
      // its own.
      vddTemp.ApplicationID = APPID_CPU1_VCORE;
      vddTemp.Type = VoltageConfigurationTypes.OC_Voltage;
      vddTemp.Capability = 0x01;
      vddTemp.Unit = @"V";
      vddTemp.Attribute.MainItem.Status = true;
      vddTemp.Attribute.MainItem.ModeText = @"Static";
      vddTemp.Attribute.AutoOptionItem.Status = true;
      vddTemp.Attribute.AutoOptionItem.ModeText = @"Auto";
      vddTemp.DependentItems.Add(new VoltageDeviceDependentDescription
      {
        ApplicationID = APPID_CPU1_DVID,
        Capability = 0x01,
        ModeText = @"Dynamic Offset"
      });
      pVoltageDeviceDescriptions.Add(vddTemp);

      // The GFX entry attaches its dependent before setting attributes; the order has no effect,
      // since the object is only added to the list afterwards.
      vddTempCpu1GFX = new VoltageDeviceDescription();
      vddTempCpu1GFX.ApplicationID = APPID_GFX1_CORE;
      vddTempCpu1GFX.Type = VoltageConfigurationTypes.OC_Voltage;
      vddTempCpu1GFX.Capability = 0x01;
      vddTempCpu1GFX.Unit = @"V";
      vddTempCpu1GFX.DependentItems.Add(new VoltageDeviceDependentDescription
      {
        ApplicationID = APPID_GFX1_DVID_ID,
        Capability = 0x01,
        ModeText = @"Dynamic Offset"
      });
      vddTempCpu1GFX.Attribute.MainItem.Status = true;
      vddTempCpu1GFX.Attribute.MainItem.ModeText = @"Static";
      vddTempCpu1GFX.Attribute.AutoOptionItem.Status = true;
      vddTempCpu1GFX.Attribute.AutoOptionItem.ModeText = @"Auto";
      pVoltageDeviceDescriptions.Add(vddTempCpu1GFX);

      // From here on come plain entries with only ID, type and unit, set through object
      // initializers.
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 9,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 98,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 15,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 24,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 16,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 12,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      // Five named PCH IDs follow, also as plain entries.
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = APPID_PCH_PM_VDD1V,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = APPID_PCH_PM_1V8,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = APPID_PCH_PM_1V8_S5,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = APPID_PCH_PM2_VDD1V,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = APPID_PCH_PM2_1V_S5,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      // Nine more plain numeric IDs close the table; their order here sets their order in
      // ReadConfig's output.
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 115,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 117,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 124,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 116,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 109,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 110,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 121,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 122,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });
      pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription
      {
        ApplicationID = 123,
        Type = VoltageConfigurationTypes.OC_Voltage,
        Unit = @"V",
      });

      // Reached whenever the list was non-null; no step above reports failure.
      bRet = true;

      return bRet;
    }
  }
}
