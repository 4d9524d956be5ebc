/*
 * Supplies fixed voltage warning ranges for a board whose voltage inputs are listed by the
 * AmdAM4Ax399VoltageTypes enum. The constructor works out VoltageCount, either from the enum's
 * name count or from a description parsed out of a large group number, and leaves every other
 * count at zero. Callers use one Get overload to fill a list with an entry for each enum value
 * that has a case in the table, or the other to fetch one entry by its numeric device id. Both
 * overloads funnel into the private per-type switch, which builds a new WarningRangeParameter on
 * every call, so no entry object is handed to two callers.
 */
using System.Collections.Generic;
using System;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
  using Norrano.EnvironmentControl.Common.Collections;
  
  /// <summary>
  /// Holds no state beyond the five counts; the range numbers live only in the switch at the
  /// bottom, so a voltage input needs both an enum member and a case there before it yields an
  /// entry.
  /// </summary>
  internal class AmdAM4Ax399SensorWarningRange : ISensorWarningRange
  {
    /// <summary>
    /// Chaining with 0 takes the branch that skips parsing, so VoltageCount becomes the enum's name
    /// count.
    /// </summary>
    public AmdAM4Ax399SensorWarningRange() : this(0) { }

    /// <summary>
    /// Values up to 65535 are not parsed at all; only larger group numbers are handed to the parser
    /// for a board description.
    /// </summary>
    public AmdAM4Ax399SensorWarningRange(ulong motherboardGroupNumber)
    {
      Int32 voltageCountOfEnum = 0;
      MotherboardGroupIdentificationBasicDescription motherboardGroupDescpt = null;

      // Frequency, temperature, fan and power counts stay at zero, which matches Get returning no
      // entries for those sensor types.
      this.FrequencyCount = 0;
      this.TemperatureCount = 0;
      this.FanCount = 0;
      this.PowerConsumptionCount = 0;
      this.VoltageCount = 0;

      // Voltage setting range.
      voltageCountOfEnum = Enum.GetNames(typeof(AmdAM4Ax399VoltageTypes)).Length;

      //// Using groupNumber to capture voltage counting
      if (motherboardGroupNumber > 65535)
      {
        // The parser fills motherboardGroupDescpt through the out parameter, and the next line
        // reads its VoltageInputCount straight away.
        MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupDescpt);

        // The described input count is used only when it is nonzero and not above the enum's name
        // count; otherwise the name count wins. For example, 4 described inputs with more than 4
        // names gives VoltageCount 4, while 0 inputs gives the full name count.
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
    /// Set only by the constructor here; the protected setters leave room for a subclass to change
    /// them.
    /// </summary>
    public int VoltageCount { get; protected set; }
    public int FrequencyCount { get; protected set; }
    public int TemperatureCount { get; protected set; }
    public int FanCount { get; protected set; }
    public int PowerConsumptionCount { get; protected set; }
    #endregion

    #region << SensorWarningRange METHODS >>
    /// <summary>
    /// Fills the caller's list in place: the ref parameter is never reassigned, so the caller keeps
    /// the same list object it passed in.
    /// </summary>
    public void Get(SensorTypes sensorType,
                    ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      // An Empty type returns before the list is touched, so whatever it held before stays; every
      // other type reaches the Clear below.
      if (sensorType == SensorTypes.Empty)
        return;

      // A null list is left null rather than created, so the caller gets nothing back.
      if (pWarningRangeParameters == null)
        return;

      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();

      switch (sensorType)
      {
        case SensorTypes.Voltage:
          this.RetriveVoltageRange(ref pWarningRangeParameters);
          break;

        // Non-voltage types leave here with the list already cleared, so the caller sees an empty
        // list.
        default:
          return;
      }
    }

    /// <summary>
    /// Looks up one range by the numeric value of a voltage enum member; the result is null for
    /// Empty, for non-voltage types and for ids that have no case in the table.
    /// </summary>
    public void Get(SensorTypes sensorType,
                    UInt16 deviceUUID,
                    out WarningRangeParameter pWarningRangeParameter)
    {
      // Assigning first satisfies the out rule and makes null the result on every early return.
      pWarningRangeParameter = null;

      if (sensorType == SensorTypes.Empty)
        return;

      switch (sensorType)
      {
        case SensorTypes.Voltage:
          {
            // The cast accepts any 16-bit number, defined in the enum or not; an undefined id
            // falls through the switch in RetriveVoltageRange and yields null.
            AmdAM4Ax399VoltageTypes voltageType = (AmdAM4Ax399VoltageTypes)deviceUUID;

            this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
          }
          break;

        default:
          return;
      }
    }

    /// <summary>
    /// Walks the enum in Enum.GetValues order, which is sorted by underlying value, so list order
    /// follows the numeric ids rather than the order of the cases below.
    /// </summary>
    private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
    {
      WarningRangeParameter wrParameter = null;

      // Clears here as well, so the list starts empty even when this method is reached without
      // going through the public Get.
      if (pWarningRangeParameters.Count > 0)
        pWarningRangeParameters.Clear();

      foreach (AmdAM4Ax399VoltageTypes value in Enum.GetValues(typeof(AmdAM4Ax399VoltageTypes)))
      {
        this.RetriveVoltageRange(value, out wrParameter);

        // Enum values without a case come back null and are skipped, so the list length equals the
        // number of matching table cases and does not depend on VoltageCount.
        if (wrParameter != null)
          pWarningRangeParameters.Add(wrParameter);
      }
    }

    /// <summary>
    /// Each case sets Precision 1000 and Increment 100 on both ranges and puts the selection range
    /// inside the value range; a value with no case leaves the result null.
    /// </summary>
    private void RetriveVoltageRange(AmdAM4Ax399VoltageTypes voltageType,
                                    out WarningRangeParameter pWarningRangeParameter)
    {
      pWarningRangeParameter = null;

      switch (voltageType)
      {
        // CPU_VCore spans 200 to 3000, which is 2800 apart or 28 increments of 100, with the
        // selection 800 to 1700 lying inside it.
        case AmdAM4Ax399VoltageTypes.CPU_VCore:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            // Convert.ToUInt16 turns the enum back into its underlying number, the same value Get
            // casts from deviceUUID, so a looked-up entry reports the id it was requested by; it
            // throws OverflowException if that number does not fit in 16 bits.
            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 200;
            pWarningRangeParameter.ValueRange.MaximumValue = 3000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 800;
            pWarningRangeParameter.SelectionRange.UpperValue = 1700;

            break;
          }
        case AmdAM4Ax399VoltageTypes.Positive3:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive3);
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
        // Positive12 carries the largest numbers in the table, value range 10000 to 14000 and
        // selection 10200 to 13800, leaving 200 on each side.
        case AmdAM4Ax399VoltageTypes.Positive12:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive12);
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
        case AmdAM4Ax399VoltageTypes.Positive5:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive5);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 3000;
            pWarningRangeParameter.ValueRange.MaximumValue = 6000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 4500;
            pWarningRangeParameter.SelectionRange.UpperValue = 5500;
            break;
          }
        // VDDQ_SIO_CD's selection starts at 650, equal to its base value, so its lower edge sits
        // on the bottom of the value range.
        case AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD);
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
        // CPU_VCore_SOC repeats the CPU_VCore numbers in its own block, so changing one case does
        // not change the other.
        case AmdAM4Ax399VoltageTypes.CPU_VCore_SOC:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SOC);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 200;
            pWarningRangeParameter.ValueRange.MaximumValue = 3000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 800;
            pWarningRangeParameter.SelectionRange.UpperValue = 1700;
            break;
          }
        case AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB);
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
        // CPU_VCore_SIO uses the same numbers as VDDQ_SIO_CD, 650 to 5000 with selection 650 to
        // 1500, kept as a separate copy.
        case AmdAM4Ax399VoltageTypes.CPU_VCore_SIO:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SIO);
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
        // DDRVPP_CH_AB and DDRVPP_CH_CD share one set of numbers, 400 to 5000 with selection 1900
        // to 3000, each written out in its own case.
        case AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 1900;
            pWarningRangeParameter.SelectionRange.UpperValue = 3000;
            break;
          }
        case AmdAM4Ax399VoltageTypes.PM_1V05:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.PM_1V05);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 2000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 900;
            pWarningRangeParameter.SelectionRange.UpperValue = 1500;
            break;
          }
        // FiveVSB has a value range of 2000 to 10000, 80 increments of 100, and a selection of
        // 6000 to 8000.
        case AmdAM4Ax399VoltageTypes.FiveVSB:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.FiveVSB);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 2000;
            pWarningRangeParameter.ValueRange.MaximumValue = 10000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 6000;
            pWarningRangeParameter.SelectionRange.UpperValue = 8000;
            break;
          }
        case AmdAM4Ax399VoltageTypes.CPU_VDD18:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VDD18);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 1000;
            pWarningRangeParameter.SelectionRange.UpperValue = 2300;
            break;
          }
        // Last case in the switch; an enum value added without a matching case reaches the end
        // with the result still null.
        case AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD:
          {
            pWarningRangeParameter = new WarningRangeParameter();

            pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD);
            pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

            pWarningRangeParameter.ValueRange.Precision = 1000;
            pWarningRangeParameter.ValueRange.Increment = 100;
            pWarningRangeParameter.ValueRange.BaseValue = 400;
            pWarningRangeParameter.ValueRange.MaximumValue = 5000;

            pWarningRangeParameter.SelectionRange.Precision = 1000;
            pWarningRangeParameter.SelectionRange.LowerValue = 1900;
            pWarningRangeParameter.SelectionRange.UpperValue = 3000;
            break;
          }
      }
    }
    #endregion
  }
}
