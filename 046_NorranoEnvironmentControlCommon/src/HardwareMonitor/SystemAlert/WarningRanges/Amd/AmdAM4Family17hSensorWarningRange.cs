/*
 * Supplies fixed voltage warning ranges for a board whose voltage inputs are listed by the
 * AmdAM4Family17hVoltageTypes enum. Construction settles VoltageCount from the enum's name count,
 * or from a parsed board description when the group number is above 65535, and zeroes the other
 * counts. Get either fills a caller's list with one entry per enum value that the private switch
 * knows, or returns one entry for a numeric device id. The switch creates a new
 * WarningRangeParameter for each request, so entries are not shared between calls.
 */
using System.Collections.Generic;
using System;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
  using Norrano.EnvironmentControl.Common.Collections;

  /// <summary>
  /// Keeps only the five counts as state; the range numbers are hard-coded in the switch near the
  /// end of the class.
  /// </summary>
  internal class AmdAM4Family17hSensorWarningRange : ISensorWarningRange
  {
    /// <summary>
    /// Passing 0 stays under the 65535 threshold, so VoltageCount is simply the enum's name count.
    /// </summary>
    public AmdAM4Family17hSensorWarningRange() : this(0) { }

    /// <summary>
    /// Only group numbers above 65535 are parsed; smaller ones, including 0, skip the board
    /// description.
    /// </summary>
    public AmdAM4Family17hSensorWarningRange(ulong motherboardGroupNumber)
    {
      Int32 voltageCountOfEnum = 0;
      MotherboardGroupIdentificationBasicDescription motherboardGroupDescpt = null;

      // Only VoltageCount is changed after this; the other four counts remain zero, in line with
      // Get producing no entries for non-voltage types.
      this.FrequencyCount = 0;
      this.TemperatureCount = 0;
      this.FanCount = 0;
      this.PowerConsumptionCount = 0;
      this.VoltageCount = 0;

      // Voltage setting range.
      voltageCountOfEnum = Enum.GetNames(typeof(AmdAM4Family17hVoltageTypes)).Length;



      //// Using groupNumber to capture voltage counting
      if (motherboardGroupNumber > 65535)
      {
        // The out parameter receives the board description used by the count check that follows.
        MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupDescpt);

        // A described count of 0, or one larger than the enum's name count, falls back to the name
        // count; otherwise the described count is used. With 3 described inputs and more than 3
        // names, VoltageCount becomes 3.
        if (motherboardGroupDescpt.VoltageInputCount == 0 || motherboardGroupDescpt.VoltageInputCount > voltageCountOfEnum)
          this.VoltageCount = voltageCountOfEnum;
        else
          this.VoltageCount = motherboardGroupDescpt.VoltageInputCount;
      }
      else
        this.VoltageCount = voltageCountOfEnum;
    }

    #region << SensorWarningRange MOMBERS >>
    /// <summary>
    /// Assigned in the constructor; protected setters allow a subclass to override them.
    /// </summary>
    public int VoltageCount { get; protected set; }
    public int FrequencyCount { get; protected set; }
    public int TemperatureCount { get; protected set; }
    public int FanCount { get; protected set; }
    public int PowerConsumptionCount { get; protected set; }
    #endregion

    #region << SensorWarningRange METHODS >>
    /// <summary>
    /// Works on the caller's list in place and never replaces the reference.
    /// </summary>
    public void Get(SensorTypes sensorType,
                    ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // Empty returns before clearing, so an Empty request leaves the list's old contents
      // untouched.
      if (sensorType == SensorTypes.Empty)
        return;

      // A null list is not replaced by a new one; the call simply does nothing.
      if (pWarningRangeParameters == null)
        return;

      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();

      switch (sensorType)
      {
        case SensorTypes.Voltage:
          this.RetriveVoltageRange(ref pWarningRangeParameters);
          break;

        // Any non-voltage type ends with the list cleared and no entries added.
        default:
          return;
      }
    }

    /// <summary>
    /// Returns one voltage range whose DeviceUUID matches deviceUUID, or null when the type is
    /// Empty, not Voltage, or the id has no table case.
    /// </summary>
    public void Get(SensorTypes sensorType,
                    UInt16 deviceUUID,
                    out WarningRangeParameter pWarningRangeParameter)
    {
      // Null is the result on every path that does not reach a matching case.
      pWarningRangeParameter = null;

      if (sensorType == SensorTypes.Empty)
        return;

      switch (sensorType)
      {
        case SensorTypes.Voltage:
          {
            // Any 16-bit value can be cast here; an id with no matching case simply comes back
            // null.
            AmdAM4Family17hVoltageTypes voltageType = (AmdAM4Family17hVoltageTypes)deviceUUID;

            this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
          }
          break;

        default:
          return;
      }
    }

    /// <summary>
    /// Builds the full list by asking the single-entry method for each enum value in turn, in
    /// ascending order of underlying value.
    /// </summary>
    private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      WarningRangeParameter wrParameter = null;

      // Ensures an empty start even when called without the public Get's own Clear.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();

      foreach (AmdAM4Family17hVoltageTypes value in Enum.GetValues(typeof(AmdAM4Family17hVoltageTypes)))
      {
        this.RetriveVoltageRange(value, out wrParameter);

        // Only values with a case add an entry, so the list size counts table cases, not
        // VoltageCount.
        if (wrParameter != null)
          pWarningRangeParameters.Add(wrParameter);
      }
    }

    /// <summary>
    /// Every case fixes Precision 1000 and Increment 100 on both ranges and keeps the selection
    /// range within the value range.
    /// </summary>
    private void RetriveVoltageRange(AmdAM4Family17hVoltageTypes voltageType,
                                    out WarningRangeParameter pWarningRangeParameter)
    {
      pWarningRangeParameter = null;

      switch (voltageType)
      {
        // CPU_VCore spans 650 to 5000 with the selection 650 to 1500, so its lower selection edge
        // equals the base value.
        case AmdAM4Family17hVoltageTypes.CPU_VCore:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            // Converting the enum back to its underlying number gives the same id Get cast from,
            // so DeviceUUID echoes the request; Convert.ToUInt16 throws OverflowException for a
            // value beyond 16 bits.
            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VCore);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 650;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 650;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;

            break;
          }
        case AmdAM4Family17hVoltageTypes.Positive3:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive3);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 2000;
            pWarningRangeParameter.ValueRange.MaximumValue = 4000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 2900;
            pWarningRangeParameter.SelectionRange.UpperValue = 3900;
            break;
          }
        case AmdAM4Family17hVoltageTypes.Positive12:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive12);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 10000;
            pWarningRangeParameter.ValueRange.MaximumValue = 14000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 10200;
            pWarningRangeParameter.SelectionRange.UpperValue = 13800;
            break;
          }
        // Positive5 spans 4000 to 6000, 20 increments of 100, with the selection 4500 to 5500
        // centred in it.
        case AmdAM4Family17hVoltageTypes.Positive5:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive5);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 4000;
            pWarningRangeParameter.ValueRange.MaximumValue = 6000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 4500;
            pWarningRangeParameter.SelectionRange.UpperValue = 5500;
            break;
          }
        // CPU_VCore_SOC repeats CPU_VCore's numbers in its own block, so each must be edited
        // separately.
        case AmdAM4Family17hVoltageTypes.CPU_VCore_SOC:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VCore_SOC);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 650;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 650;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        // CPU_VDDP shares the 650 to 1500 selection but its value range tops out at 3000 instead
        // of 5000.
        case AmdAM4Family17hVoltageTypes.CPU_VDDP:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VDDP);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 650;
            pWarningRangeParameter.ValueRange.MaximumValue = 3000;
            
            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 650;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        case AmdAM4Family17hVoltageTypes.DRAM_CH_AB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DRAM_CH_AB);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 2000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 500;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        // DDRVTT_CH_AB and Chipset_Core, below, carry identical numbers, 400 to 5000 with
        // selection 500 to 1500.
        case AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 500;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        case AmdAM4Family17hVoltageTypes.Chipset_Core:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Chipset_Core);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 500;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        // CPU_VDD18 has the widest selection in the table, 500 to 3000, a span of 2500.
        case AmdAM4Family17hVoltageTypes.CPU_VDD18:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VDD18);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 500;
            pWarningRangeParameter.SelectionRange.UpperValue = 3000;
            break;
          }
        // DDRVPP_CH_AB has the narrowest selection, 2300 to 2600, only 300 wide; as the last case,
        // any enum value after it without a case returns null.
        case AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 2300;
            pWarningRangeParameter.SelectionRange.UpperValue = 2600;
            
            break;
          }
      }
    }
    #endregion
  }
}
