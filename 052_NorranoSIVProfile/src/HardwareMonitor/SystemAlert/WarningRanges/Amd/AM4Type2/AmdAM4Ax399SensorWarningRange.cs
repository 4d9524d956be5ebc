/*
 * Supplies fixed voltage warning-threshold tables for a board family whose rail count can depend
 * on a motherboard group number. The constructor sets VoltageCount, either to the full
 * AmdAM4Ax399VoltageTypes name count or to an input count decoded from the group number by
 * MotherboardGroupBasicParser; the other counts stay zero. Get then works the same way for every
 * instance. The list overload clears the caller's list and adds one entry per enum value that has
 * a case. The single overload casts a device id to the enum. Both end in a switch that builds a
 * new WarningRangeParameter each time, and nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
  internal class AmdAM4Ax399SensorWarningRange : ISensorWarningRange
  {
    /// <summary>
    /// Passing 0 means the number is not above ushort.MaxValue, so this form always gets the full
    /// enum name count.
    /// </summary>
    public AmdAM4Ax399SensorWarningRange()
      : this(0UL)
    {
    }

    /// <summary>
    /// Only a group number above ushort.MaxValue (65535) is decoded; anything from 0 to 65535 skips
    /// the parser entirely.
    /// </summary>
    public AmdAM4Ax399SensorWarningRange(ulong motherboardGroupNumber)
    {
      MotherboardGroupIdentificationBasicDescription descriptionTable;
      this.FrequencyCount = 0;
      this.TemperatureCount = 0;
      this.FanCount = 0;
      this.PowerConsumptionCount = 0;
      // Every count starts at zero, and only VoltageCount is changed below.
      this.VoltageCount = 0;
      // voltageTypeCount is the upper bound: one rail per AmdAM4Ax399VoltageTypes name.
      int voltageTypeCount = Enum.GetNames(typeof (AmdAM4Ax399VoltageTypes)).Length;
      if (motherboardGroupNumber > ushort.MaxValue)
      {
        MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out descriptionTable);
        // The decoded input count is used only when it lies between 1 and the name count. With N
        // names, a decoded 0 or N+1 gives N, while a decoded 5 with N at least 5 gives 5.
        if (descriptionTable.VoltageInputCount == 0 || descriptionTable.VoltageInputCount > voltageTypeCount)
          this.VoltageCount = voltageTypeCount;
        else
          this.VoltageCount = descriptionTable.VoltageInputCount;
      }
      else
        this.VoltageCount = voltageTypeCount;
    }

    /// <summary>
    /// VoltageCount only reports a number: Get never reads it and still returns an entry for every
    /// case in the switch, whatever this value is.
    /// </summary>
    public int VoltageCount { get; protected set; }

    public int FrequencyCount { get; protected set; }

    public int TemperatureCount { get; protected set; }

    public int FanCount { get; protected set; }

    public int PowerConsumptionCount { get; protected set; }

    public void Get(
      SensorTypes sensorType,
      ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // Returns without touching the list for SensorTypes.None or a null list.
      if (sensorType == SensorTypes.None || pWarningRangeParameters == null)
        return;
      // Other types empty the list before the voltage check, so a temperature or fan request comes
      // back with an empty list.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();
      if (sensorType != SensorTypes.Voltage)
        return;
      // The list is filled in place, and the caller's reference is never replaced.
      this.RetriveVoltageRange(ref pWarningRangeParameters);
    }

    public void Get(
      SensorTypes sensorType,
      ushort deviceUUID,
      out WarningRangeParameter pWarningRangeParameter)
    {
      // Null is the result on every early exit and for unmatched ids.
      pWarningRangeParameter = null;
      // Only SensorTypes.Voltage passes both tests.
      if (sensorType == SensorTypes.None || sensorType != SensorTypes.Voltage)
        return;
      // The id is cast without validation, so an id that matches no case below leaves the result
      // null instead of throwing.
      this.RetriveVoltageRange((AmdAM4Ax399VoltageTypes) deviceUUID, out pWarningRangeParameter);
    }

    private void RetriveVoltageRange(
      ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // Clearing here keeps the result limited to fresh entries when this method is reached other
      // than through Get.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();
      // Unlike the AM4 version, this loop iterates the enum directly. GetValues orders the values
      // ascending by magnitude, which sets the order of the entries in the list.
      foreach (AmdAM4Ax399VoltageTypes voltageType in (AmdAM4Ax399VoltageTypes[]) Enum.GetValues(typeof (AmdAM4Ax399VoltageTypes)))
      {
        WarningRangeParameter pWarningRangeParameter;
        this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
        // An enum value with no case produces null and is left out of the list.
        if (pWarningRangeParameter != null)
          pWarningRangeParameters.Add(pWarningRangeParameter);
      }
    }

    private void RetriveVoltageRange(
      AmdAM4Ax399VoltageTypes voltageType,
      out WarningRangeParameter pWarningRangeParameter)
    {
      pWarningRangeParameter = null;
      // There are thirteen cases, each building its own object with Increment 100 and
      // SelectionRange inside ValueRange. DeviceUUID comes from Convert.ToUInt16, which throws
      // OverflowException if the enum value exceeds ushort.
      switch (voltageType)
      {
        case AmdAM4Ax399VoltageTypes.CPU_VCore:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          pWarningRangeParameter.ValueRange.MaximumValue = 3000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          // CPU_VCore here allows 500 to 1800, a wider window than the 650 to 1500 that
          // AmdAM4SensorWarningRange uses for CpuVCore.
          pWarningRangeParameter.SelectionRange.LowerValue = 500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1800U;
          break;
        case AmdAM4Ax399VoltageTypes.Positive3:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive3);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 2000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 4000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 2900U;
          pWarningRangeParameter.SelectionRange.UpperValue = 3900U;
          break;
        case AmdAM4Ax399VoltageTypes.Positive12:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive12);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 10000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 14000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 10200U;
          pWarningRangeParameter.SelectionRange.UpperValue = 13800U;
          break;
        case AmdAM4Ax399VoltageTypes.Positive5:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive5);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          // Positive5 and FiveVSB share identical settings: value range 3000 to 6000 with
          // selection 4500 to 5500, so changing one without the other makes them differ.
          pWarningRangeParameter.ValueRange.BaseValue = 3000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 6000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
          break;
        case AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          // VDDQ_SIO_CD and VDDQ_SIO_AB are identical apart from DeviceUUID: 500 to 3000, which is
          // 25 increments, with selection 1000 to 2000.
          pWarningRangeParameter.ValueRange.BaseValue = 500U;
          pWarningRangeParameter.ValueRange.MaximumValue = 3000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
          pWarningRangeParameter.SelectionRange.UpperValue = 2000U;
          break;
        case AmdAM4Ax399VoltageTypes.CPU_VCore_SOC:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SOC);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          pWarningRangeParameter.ValueRange.MaximumValue = 3000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
          break;
        case AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 500U;
          pWarningRangeParameter.ValueRange.MaximumValue = 3000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
          pWarningRangeParameter.SelectionRange.UpperValue = 2000U;
          break;
        case AmdAM4Ax399VoltageTypes.CPU_VCore_SIO:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SIO);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          // CPU_VCore_SIO has the same 500 to 1500 selection as CPU_VCore_SOC, but its
          // MaximumValue is 5000 instead of 3000.
          pWarningRangeParameter.ValueRange.MaximumValue = 5000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
          break;
        case AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          // BaseValue 400 and MaximumValue 5000 give a span of 4600, which is 46 increments of
          // 100; DDRVPP_CH_CD repeats these numbers.
          pWarningRangeParameter.ValueRange.BaseValue = 400U;
          pWarningRangeParameter.ValueRange.MaximumValue = 5000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 2000U;
          pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
          break;
        case AmdAM4Ax399VoltageTypes.PM_1V05:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.PM_1V05);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 400U;
          // PM_1V05 spans 400 to 2000, which is 16 increments, with selection 900 to 1400.
          pWarningRangeParameter.ValueRange.MaximumValue = 2000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 900U;
          pWarningRangeParameter.SelectionRange.UpperValue = 1400U;
          break;
        case AmdAM4Ax399VoltageTypes.FiveVSB:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.FiveVSB);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 3000U;
          pWarningRangeParameter.ValueRange.MaximumValue = 6000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
          pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
          break;
        case AmdAM4Ax399VoltageTypes.CPU_VDD18:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VDD18);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 0U;
          pWarningRangeParameter.ValueRange.MaximumValue = 5000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
          // CPU_VDD18's selection of 1000 to 3000 spans 2000, the widest here after Positive12's
          // 3600.
          pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
          break;
        // Identical to DDRVPP_CH_AB except for DeviceUUID, so the two channel pairs always report
        // the same thresholds.
        case AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD:
          pWarningRangeParameter = new WarningRangeParameter();
          pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD);
          pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
          pWarningRangeParameter.ValueRange.Precision = 1000U;
          pWarningRangeParameter.ValueRange.Increment = 100U;
          pWarningRangeParameter.ValueRange.BaseValue = 400U;
          pWarningRangeParameter.ValueRange.MaximumValue = 5000U;
          pWarningRangeParameter.SelectionRange.Precision = 1000U;
          pWarningRangeParameter.SelectionRange.LowerValue = 2000U;
          pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
          break;
      }
    }
  }
}
