/*
 * Fills a caller's list with a fixed table of 23 voltage device descriptions, all OC_Voltage in V;
 * FaultProtectionRegulator uses it for the Granite Ridge and Storm Peak code names. It matches the
 * TRX50 table except that it has no CPU1 core or GFX1 core entries. Only IDs 5 and 10 carry
 * Capability 0x01, Static and Auto modes, and a Dynamic Offset dependent (6 and 11). ID 6 is also
 * listed on its own; 11 is not. Every other entry is a plain readout, and the method returns false
 * only for a null list.
 */
using System;
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4
{
  using Norrano.WmiAcpi.PowerManagement.Voltage.Amd;

  internal class X670VoltagePlacement : AmdBaseVoltagePlacement
  {
    public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
    {
      bool bRet = false;

      // vddTemp is used once here; vddPairedOffsetTemp and vddTempCpu1GFX each hold one entry
      // until it is added.
      VoltageDeviceDescription vddTemp = null;
      VoltageDeviceDescription vddPairedOffsetTemp = null;
      VoltageDeviceDescription vddTempCpu1GFX = null;

      if (pVoltageDeviceDescriptions == null) { return bRet; }
      // Clearing first means the result holds exactly this table, whatever the caller passed in.
      if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

      // ID 5 is set up as a controllable item, with 6 as its Dynamic Offset dependent.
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

      // 6 also goes in as its own plain entry, so ReadConfig visits it too.
      vddPairedOffsetTemp = new VoltageDeviceDescription();
      vddPairedOffsetTemp.ApplicationID = 6;
      vddPairedOffsetTemp.Type = VoltageConfigurationTypes.OC_Voltage;
      vddPairedOffsetTemp.Unit = @"V";
      pVoltageDeviceDescriptions.Add(vddPairedOffsetTemp);

      // This entry is ID 10, with 11 as its Dynamic Offset dependent; 11 gets no entry of its own.
      vddTempCpu1GFX = new VoltageDeviceDescription();
      vddTempCpu1GFX.ApplicationID = 10;
      vddTempCpu1GFX.Type = VoltageConfigurationTypes.OC_Voltage;
      vddTempCpu1GFX.Capability = 0x01;
      vddTempCpu1GFX.Unit = @"V";
      // The dependent is attached before the attributes are set, which has no effect on the result
      // because the entry is added only afterwards.
      vddTempCpu1GFX.DependentItems.Add(new VoltageDeviceDependentDescription
      {
        ApplicationID = 11,
        Capability = 0x01,
        ModeText = @"Dynamic Offset"
      });
      vddTempCpu1GFX.Attribute.MainItem.Status = true;
      vddTempCpu1GFX.Attribute.MainItem.ModeText = @"Static";
      vddTempCpu1GFX.Attribute.AutoOptionItem.Status = true;
      vddTempCpu1GFX.Attribute.AutoOptionItem.ModeText = @"Auto";
      pVoltageDeviceDescriptions.Add(vddTempCpu1GFX);

      // Plain entries follow, with only ID, type and unit set.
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
      // Five named PCH IDs, in the same order as the TRX50 table.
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
      // The closing nine numeric IDs fix the tail of ReadConfig's output order.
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

      // Reached for any non-null list.
      bRet = true;

      return bRet;
    }
  }
}
