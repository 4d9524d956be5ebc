/*
 * Supplies fixed warning-threshold tables for voltage sensors on one board type, and gives no
 * entries for any other sensor kind. A caller asks for the whole set through the list overload of
 * Get, or for one rail through the overload that takes a device id. The list overload clears the
 * caller's list and walks every AmdAM4VoltageTypes value. The single overload casts the id to that
 * enum. Both paths end in the same switch, which builds a new WarningRangeParameter on each call,
 * so nothing is cached or shared between calls.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
  internal class AmdAM4SensorWarningRange : ISensorWarningRange
  {
    public AmdAM4SensorWarningRange()
    {
      // VoltageCount is the number of names in AmdAM4VoltageTypes, not the number of switch cases
      // below, so a name without a case would add to the count but produce no entry.
      this.VoltageCount = Enum.GetNames(typeof (AmdAM4VoltageTypes)).Length;
      // The other four counts stay zero because Get only produces entries for SensorTypes.Voltage.
      this.FrequencyCount = 0;
      this.TemperatureCount = 0;
      this.FanCount = 0;
      this.PowerConsumptionCount = 0;
    }

    public int VoltageCount { get; protected set; }

    public int FrequencyCount { get; protected set; }

    public int TemperatureCount { get; protected set; }

    public int FanCount { get; protected set; }

    public int PowerConsumptionCount { get; protected set; }

    public void Get(
      SensorTypes sensorType,
      ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // A null list or SensorTypes.None returns at once and leaves the caller's list as it was, so
      // old contents survive only in these two cases.
      if (sensorType == SensorTypes.None || pWarningRangeParameters == null)
        return;
      // Any other type empties the list first, so a non-voltage request hands back an empty list
      // rather than earlier entries.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();
      if (sensorType != SensorTypes.Voltage)
        return;
      this.RetriveVoltageRange(ref pWarningRangeParameters);
    }

    public void Get(
      SensorTypes sensorType,
      ushort deviceUUID,
      out WarningRangeParameter pWarningRangeParameter)
    {
      // The out value stays null on every early return and for any id the switch does not match.
      pWarningRangeParameter = null;
      // Together the two tests let only SensorTypes.Voltage through.
      if (sensorType == SensorTypes.None || sensorType != SensorTypes.Voltage)
        return;
      // The ushort is cast to the enum without a range check, so an id that matches no case simply
      // leaves the result null.
      this.RetriveVoltageRange((AmdAM4VoltageTypes) deviceUUID, out pWarningRangeParameter);
    }

    private void RetriveVoltageRange(
      ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // Cleared here as well, so this method yields only fresh entries even when it is reached
      // without going through the public Get.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();
      // Enum.GetValues returns values sorted by unsigned magnitude, so entries come out in
      // ascending id order rather than declaration order. Each element is converted to int and
      // then cast back to the enum for the lookup.
      foreach (int deviceUUID in (AmdAM4VoltageTypes[]) Enum.GetValues(typeof (AmdAM4VoltageTypes)))
      {
        WarningRangeParameter pWarningRangeParameter;
        this.RetriveVoltageRange((AmdAM4VoltageTypes) deviceUUID, out pWarningRangeParameter);
        // A type with no case returns null and is skipped, so the list can be shorter than
        // VoltageCount.
        if (pWarningRangeParameter != null)
          pWarningRangeParameters.Add(pWarningRangeParameter);
      }
    }

    private void RetriveVoltageRange(
      AmdAM4VoltageTypes voltageType,
      out WarningRangeParameter pWarningRangeParameter)
    {
      pWarningRangeParameter = null;
      // Each case sets DeviceUUID with Convert.ToUInt16 on the enum value, which throws
      // OverflowException if that value exceeds the ushort range. In every case SelectionRange
      // lies inside ValueRange; for example, CpuVCore keeps 650 to 1500 inside 0 to 3000.
      switch (voltageType)
      {
        case AmdAM4VoltageTypes.CpuVCore:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.CpuVCore);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          // Every case uses Increment 100, and each span (MaximumValue minus BaseValue) is a whole
          // multiple of it: 3000 minus 0 is 30 increments here, and 2000 to 4000 for Positive3 is
          // 20.
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          pWarningRangeParameter.ValueRange.MaximumValue = 3000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 650U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
          break;
        case AmdAM4VoltageTypes.Positive3:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive3);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 2000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 4000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 2900U;
          pWarningRangeParameter.SelectionRange.UpperValue = 3900U;
          break;
        case AmdAM4VoltageTypes.Positive12:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive12);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 10000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 14000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 10200U;
          pWarningRangeParameter.SelectionRange.UpperValue = 13800U;
          break;
        case AmdAM4VoltageTypes.Positive5:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive5);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 4500U;
          pWarningRangeParameter.ValueRange.MaximumValue = 5500U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          // For Positive5 the selection bounds equal BaseValue and MaximumValue, so its selection
          // covers the whole value range, unlike the other rails.
          pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
          break;
        case AmdAM4VoltageTypes.DRAM:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.DRAM);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 1000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 2000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 1200U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1600U;
          break;
        case AmdAM4VoltageTypes.CpuVAXG:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.CpuVAXG);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          pWarningRangeParameter.ValueRange.MaximumValue = 2000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
          break;
      }
    }
  }
}
