/*
 * Reads and writes CPU voltage and power-limit settings through model-specific registers,
 * converting between raw register fields and the list-of-entries form used by the tuning layer.
 * The constructor runs InitObjects first, which sets IsH8Series and IsKSkuCPU; IsH8Series then
 * shapes the value ranges and index conversions in every later voltage read. GetVoltage and
 * GetPower rebuild their lists by issuing mailbox commands or reading MSRs. SetVoltage and
 * SetPower walk a list of saved entries, route them by ApplicationId and write back only the
 * editable ones. The ApplicationId values assigned when reading are the keys used to route entries
 * when writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.NativeFunctions;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.VeldeNo.Processor.Intel
{
  /// <summary>
  /// Holds the two detection flags and a VoltageControl instance; the public Get and Set methods
  /// are virtual, so a derived class can replace a whole read or write path.
  /// </summary>
  class IntelCpuVoltageHaswell
  {
    #region MSR Definition
    private const uint MSR_POWER_SKU_UNIT = 0x606;
    private const uint MSR_POWER_LIMIT = 0x610;
    /// <summary>
    /// The code writes a command word with bit 63 set to this register and then reads the same
    /// register back to get the reply; both voltage methods depend on that write-then-read pairing.
    /// </summary>
    private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
    private const uint MSR_FLEX_RATIO = 0x194;
    #endregion

    #region MSR 0x150 Commond Definition.
    /// <summary>
    /// Command codes are shifted left by 32 into the mailbox word.
    /// </summary>
    private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
    private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
    private const UInt32 OVERCLOCKING_SVID_COMMAND_READ = 0x12;
    private const UInt32 OVERCLOCKING_SVID_COMMAND_WRITE = 0x13;
    #endregion

    /// <summary>
    /// ApplicationId of the VoltageControl entry whose range InitObjects checks when deciding
    /// IsH8Series.
    /// </summary>
    private const byte APPID_VCCIN = 0x5D;
    /// <summary>
    /// Set in InitObjects from the chipset series and from the VCCIN entry range; changes voltage
    /// ranges and offset decoding.
    /// </summary>
    public Boolean IsH8Series { get; private set; }
    /// <summary>
    /// True only when the three-bit field at bits 17-19 of MSR_FLEX_RATIO reads 7.
    /// </summary>
    public Boolean IsKSkuCPU { get; protected set; }

    /// <summary>
    /// Passes null, so InitObjects creates its own VoltageControl.
    /// </summary>
    public IntelCpuVoltageHaswell()
      : this(null)
    {
    }

    public IntelCpuVoltageHaswell(Norrano.VeldeNo.Overclock.VoltageControl oVoltageControlManager)
    {
      // Both flags start false because InitObjects swallows its exceptions; after a failure they
      // keep whatever value was reached before it.
      this.IsH8Series = false; //So initial for assuming machine is no H8 series chipset.
      this.IsKSkuCPU = false;
      InitObjects(oVoltageControlManager); //Init H8 series chipset detection.
    }

    /// <summary>
    /// Created or adopted in InitObjects and used there only to read the VCCIN entry.
    /// </summary>
    private Norrano.VeldeNo.Overclock.VoltageControl m_voltageMgr;

    /// <summary>
    /// The ref list is iterated, not replaced; any exception from the update is rethrown unchanged.
    /// </summary>
    public virtual void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      try
      {
        UpdateVoltageData(ref pSaveTunningConfigDatas);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// The list passed in is cleared and refilled by RetrieveVoltageData.
    /// </summary>
    public virtual void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
    {
      try
      {
        RetrieveVoltageData(ref pTunningConfigDatas);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Writes back only the editable entry with ApplicationId 0x2000; other entries are ignored.
    /// </summary>
    public virtual void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      try
      {
        UpdatePowerData(ref pSaveTunningConfigDatas);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// The list passed in is cleared and refilled with a single power-limit entry.
    /// </summary>
    public virtual void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
    {
      try
      {
        RetrievePowerData(ref pTunningConfigDatas);
      }
      catch
      {
        throw;
      }
    }

    #region Utility for advance data.
    /// <summary>
    /// Runs two independent detections; the VCCIN range check can only turn IsH8Series on, never
    /// back off, so either test alone is enough to set it.
    /// </summary>
    private void InitObjects(Norrano.VeldeNo.Overclock.VoltageControl oVoltageControlManager)
    {

      UInt64 msrFlexRatio = 0x0;
      UInt64 msrFlexRatioValue = 0x0;
      UInt64 msrMask = 0x0;
      int iMaximumFlex = 0x0;

      Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets eChipsets = SeriesChipsets.Unknow;
      List<TuningConfigData> pTunningConfigDatas = new List<TuningConfigData>();

      try
      {
        //Detect H8 series chipset.
        Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref eChipsets);
        this.IsH8Series = (eChipsets != SeriesChipsets.Intel_Z87Series && eChipsets != SeriesChipsets.Intel_Z87Series);

        #region Detect VCCIN voltage.
        // A supplied manager is adopted, otherwise a new one is created, so callers can share one
        // VoltageControl instance.
        if (m_voltageMgr == null)
        {
          if (oVoltageControlManager == null)
          {
            m_voltageMgr = new Norrano.VeldeNo.Overclock.VoltageControl();
          }
          else
          {
            m_voltageMgr = oVoltageControlManager;
          }
        }
        m_voltageMgr.GetData(ref pTunningConfigDatas);
        foreach (var item in pTunningConfigDatas)
        {
          if (item.ApplicationId == APPID_VCCIN)
          {
            // Reads the first range's BaseValue and the last range's MaximumValue; an entry with
            // an empty ValueRanges list throws here, and the empty catch then ends detection with
            // IsKSkuCPU still false.
            if (item.ValueRanges[0].BaseValue == 170000 && item.ValueRanges[item.ValueRanges.Count - 1].MaximumValue == 190000)
            {
              this.IsH8Series = true;
            }
          }
        }
        #endregion

        // The flex-ratio read runs after the VCCIN check, so a failure above skips it.
        NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out msrFlexRatio);
        msrMask = 0x000E0000;
        msrFlexRatioValue = msrFlexRatio & msrMask;
        iMaximumFlex = (int)msrFlexRatioValue >> 17;
        // Example: bits 17-19 set gives 0xE0000 after masking and 0xE0000 >> 17 = 7, so the flag
        // is true; 0x60000 would give 3 and leave it false.
        this.IsKSkuCPU = (iMaximumFlex == 0x7);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Builds one PowerLimit entry whose current value is the raw low 15 bits of MSR_POWER_LIMIT
    /// and whose Precision is 2 raised to the power-unit field.
    /// </summary>
    private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
    {
      UInt64 msrPowerSkusUnit = 0x0;
      uint unitField = 1;
      // Any existing entries are dropped so repeated calls do not accumulate duplicates.
      if (pTunningConfigDatas.Count > 0)
      {
        pTunningConfigDatas.Clear();
      }
      try
      {
        uint uintPowerValue = 0x0;

        TuningConfigData pTuningConfigData = new TuningConfigData();
        TuningValueRange pTuningValueRange = new TuningValueRange();

        pTuningConfigData.Type = TuningConfigDataType.PowerLimit;
        pTuningConfigData.IsUsingFormula = true;
        pTuningConfigData.IsEditable = true;
        pTuningConfigData.Unit = "W";

        NativeYccMethods.ReadMSR(MSR_POWER_SKU_UNIT, out msrPowerSkusUnit); //Read CPU SKU parameter.
        // The low nibble is 0 to 15, so Precision ranges from 1 to 32768 and fits a uint; for
        // example 3 gives 2^3 = 8.
        unitField = (uint)(msrPowerSkusUnit & 0xF); //Extract "Power Units" data.

        //Set "Power Limit" range.
        pTuningValueRange.BaseValue = 296;
        // 32767 is 0x7FFF, the widest value the 15-bit field masked below and cleared in
        // UpdatePowerData can hold.
        pTuningValueRange.MaximumValue = 32767;
        pTuningValueRange.Precision = (uint)Math.Pow(2, unitField);
        pTuningValueRange.Increment = 1;
        pTuningConfigData.ValueRanges.Add(pTuningValueRange);

        // 0x2000 is the key UpdatePowerData matches to write this entry back.
        pTuningConfigData.ApplicationId = 0x2000;
        pTuningConfigData.Title = string.Format("Power Limit");
        pTuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTuningConfigData.Title);
        pTuningConfigData.IsAutoOption = false;
        pTuningConfigData.DefaultValue = 1120;
        // Reset so the second read does not depend on the first register value.
        msrPowerSkusUnit = 0;
        NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out msrPowerSkusUnit); //Read value from MSR_POWER_LIMIT(0x610)

        // Only bits 0-14 are reported; the field at bits 32-46 is not read here, though
        // UpdatePowerData writes the same value into both.
        uintPowerValue = (uint)(msrPowerSkusUnit & 0x7FFF); //Extract power limit value.
        pTuningConfigData.CurrentValue = uintPowerValue;

        pTunningConfigDatas.Add(pTuningConfigData);
      }
      catch
      {
        throw;        
      }
    }

    /// <summary>
    /// Read-modify-write, so every bit outside the two 15-bit fields keeps its current register
    /// value.
    /// </summary>
    private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      UInt64 msrPowerSkusUnit = 0x0, msrSetValue = 0x0;
      try
      {
        foreach (var item in pSaveTunningConfigDatas)
        {
          if (item.IsEditable)
          {
            switch (item.ApplicationId)
            {
              case 0x2000:
                {
                  NativeYccMethods.ReadMSR(MSR_POWER_LIMIT, out msrPowerSkusUnit); //Read value from MSR_POWER_LIMIT.

                  msrPowerSkusUnit = msrPowerSkusUnit & 0xFFFF8000FFFF8000; //Clear Bit0~14 Old PL1 setting, Bit32~46 Old PL2 setting.
                  // CurrentValue is ORed in unmasked, so it must stay within 0 to 32767, the range
                  // RetrievePowerData gives, to leave bit 15 and bits 47 and up unchanged.
                  // Example: 1120 (0x460) puts 0x460 at bit 0 and at bit 32, that is
                  // 0x0000046000000460 merged into the cleared word.
                  msrSetValue = item.CurrentValue; //Setting value.
                  msrPowerSkusUnit = msrPowerSkusUnit | msrSetValue; //Bit0~14 New PL1 setting.
                  msrPowerSkusUnit = msrPowerSkusUnit | (msrSetValue << 32); //Bit32~46 New PL2 setting.

                  NativeYccMethods.WriteMSR(MSR_POWER_LIMIT, ref msrPowerSkusUnit);
                  break;
                }
              default:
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
    /// For each domain and mode pair, sends a voltage-read mailbox command and turns the reply into
    /// one TuningConfigData entry.
    /// </summary>
    private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
    {
      UInt64 mboxReadResult = 0x0;
      if (pTunningConfigDatas.Count > 0)
      {
        pTunningConfigDatas.Clear();
      }
      try
      {
        IntelOverclockMainboxVoltageTargetModes domainMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;


        // Visits every integer value from IA_CORE to IO_DIGITAL; mode is walked downward, so each
        // domain yields its PcuAdaptive entry before its Override entry.
        for (IntelOverclockMainboxDomainIDs domainID = IntelOverclockMainboxDomainIDs.IA_CORE;
              domainID <= IntelOverclockMainboxDomainIDs.IO_DIGITAL;
              domainID++)
        {
          for (domainMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
              domainMode >= IntelOverclockMainboxVoltageTargetModes.Override;
              domainMode--)
          {
            // Skips the PcuAdaptive pass for SYSTEM_AGENT, IO_ANALOG and IO_DIGITAL, so those
            // three domains produce only an Override entry; UpdateVoltageData likewise skips
            // adaptive writes for them.
            if ((!(domainID == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT || domainID == IntelOverclockMainboxDomainIDs.IO_ANALOG
                  || domainID == IntelOverclockMainboxDomainIDs.IO_DIGITAL) || domainMode != IntelOverclockMainboxVoltageTargetModes.PcuAdaptive))

            {
              TuningConfigData pTuningConfigData = new TuningConfigData();
              TuningValueRange pTuningValueRange = new TuningValueRange();

              pTuningConfigData.Type = TuningConfigDataType.Voltage;
              pTuningConfigData.IsUsingFormula = true;
              pTuningConfigData.IsEditable = false;
              pTuningConfigData.Unit = "V";

              // 0x1000000000 equals OVERCLOCKING_VOLTAGE_COMMAND_READ (0x10) shifted left by 32,
              // the same read command UpdateVoltageData builds; the mode goes at bit 20, the
              // domain at bit 40, and bit 63 is set.
              mboxReadResult = ((UInt64)domainMode << 20) | 0x1000000000 | ((UInt64)domainID << 40) | 0x8000000000000000;
              // The write must come before the read, because the read returns the reply to this
              // command.
              NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mboxReadResult); //Issue a mailbox to Prepare read CPU Vccin.
              NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mboxReadResult); //Read value.

              // The range is filled and added before RetrieveBasicConfig, which reads
              // ValueRanges[0] to map and clamp the value.
              RetrieveValueRange(domainID, domainMode, ref pTuningValueRange);

              pTuningConfigData.ValueRanges.Add(pTuningValueRange);
              RetrieveBasicConfig(domainID, domainMode, mboxReadResult, ref pTuningConfigData);
              pTunningConfigDatas.Add(pTuningConfigData);
            }
          }//end of for domain mode
        }//end of for domain ID
      }
      catch
      {
        throw;        
      }
    }

    /// <summary>
    /// Default range is 0 to 2048 with Precision 1024; adaptive mode narrows it only on H8 and only
    /// for the three listed domains, and override mode shifts whichever range it has down by 1024
    /// so that it spans negative offsets.
    /// </summary>
    private void RetrieveValueRange(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
    {
      pTuningValueRange.BaseValue = 0;
      pTuningValueRange.MaximumValue = 2048;
      pTuningValueRange.Increment = 1;
      pTuningValueRange.Precision = 1024;

      if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
      {
        if (this.IsH8Series == true)
        {
          switch (command)
          {
            case IntelOverclockMainboxDomainIDs.IA_CORE:
              pTuningValueRange.BaseValue = 922;
              pTuningValueRange.MaximumValue = 1229;
              break;
            case IntelOverclockMainboxDomainIDs.GT:
              pTuningValueRange.BaseValue = 922;
              pTuningValueRange.MaximumValue = 1127;
              break;

            case IntelOverclockMainboxDomainIDs.LLC_RING:
              pTuningValueRange.BaseValue = 973;
              pTuningValueRange.MaximumValue = 1178;
              break;

            default:
              break;
          }
        }
      }
      else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
      {
        if (this.IsH8Series == true)
        {
          pTuningValueRange.BaseValue = 922;
          pTuningValueRange.MaximumValue = 1127;
        }
        // The later checks cast these fields to int, so non-H8 0..2048 becomes -1024..1024 and H8
        // 922..1127 becomes -102..103.
        pTuningValueRange.BaseValue -= 1024;
        pTuningValueRange.MaximumValue -= 1024;
      }
    }

    /// <summary>
    /// Names the entry by domain and mode, sets editability from the lock test, converts the
    /// mailbox reply to an index into the entry's range, then maps that index to a value clamped to
    /// the range.
    /// </summary>
    private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDs command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
    {
      Boolean isLock = false;
      UInt64 voltageValue = 0;

      // Tests bits 21-31, the same 11-bit field decoded below as the override offset, so isLock is
      // true exactly when the reply carries a nonzero offset.
      if (((mailboxValue & 0xFFE00000) >> 20) != 0x0)
      {
        isLock = true;
      }

      switch (command)
      {
        case IntelOverclockMainboxDomainIDs.IA_CORE:
          if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
          {
            pTunningConfigData.ApplicationId = 0x1100;
            pTunningConfigData.Title = string.Format("CPU Vcore");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsAutoOption = true;

            // The adaptive target is bits 8-18 of the reply. On H8 a nonzero raw value is rebased
            // by the range base, so raw 1000 gives index 78, which maps back to 922 + 78 = 1000; a
            // zero reading becomes index 205, giving 922 + 205 = 1127.
            voltageValue = ((mailboxValue >> 8) & 0x7FF);
            if (voltageValue == 0)
            {
              voltageValue = 0;
              if (this.IsH8Series == true)
              {
                voltageValue = 205;
              }
            }
            else
            {
              if (this.IsH8Series == true)
              {
                voltageValue -= 922;
              }
            }
            // Adaptive entries become editable only when no offset is present.
            if (isLock == false)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x1101;
            pTunningConfigData.Title = string.Format("CPU Vcore Offset");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            // Marks the entry as signed, matching the negative half of the override range.
            pTunningConfigData.IsSignSymbol = true;
            if (isLock == true)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          break;

        case IntelOverclockMainboxDomainIDs.GT:
          if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
          {
            pTunningConfigData.ApplicationId = 0x1102;
            pTunningConfigData.Title = string.Format("CPU Graphics (VAXG)");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsAutoOption = true;

            // Same decoding as IA_CORE; on H8 a zero reading maps to index 102, giving 922 + 102 =
            // 1024 within 922..1127.
            voltageValue = ((mailboxValue >> 8) & 0x7FF);
            if (voltageValue == 0)
            {
              voltageValue = 0;
              if (this.IsH8Series == true)
              {
                voltageValue = 102;
              }
            }
            else
            {
              if (this.IsH8Series == true)
              {
                voltageValue -= 922;
              }
            }
            if (isLock == false)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x1103;
            pTunningConfigData.Title = string.Format("CPU Graphics Offset");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsSignSymbol = true;
            if (isLock == true)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          break;

        case IntelOverclockMainboxDomainIDs.LLC_RING:
          if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
          {
            pTunningConfigData.ApplicationId = 0x1104;
            pTunningConfigData.Title = string.Format("CPU RING");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsAutoOption = true;

            // Rebased by 973, the H8 LLC_RING BaseValue; a zero reading maps to index 155, giving
            // 973 + 155 = 1128.
            voltageValue = ((mailboxValue >> 8) & 0x7FF);
            if (voltageValue == 0)
            {
              voltageValue = 0;
              if (this.IsH8Series == true)
              {
                voltageValue = 155;
              }
            }
            else
            {
              if (this.IsH8Series == true)
              {
                voltageValue -= 973;
              }
            }
            if (isLock == false)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x1105;
            pTunningConfigData.Title = string.Format("CPU RING Offset");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsSignSymbol = true;
            if (isLock == true)
            {
              pTunningConfigData.IsEditable = true;
            }
          }
          break;

        // These three domains arrive here only in Override mode because of the filter in
        // RetrieveVoltageData, and their entries are editable whatever the lock test says.
        case IntelOverclockMainboxDomainIDs.SYSTEM_AGENT:
          if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x1107;
            pTunningConfigData.Title = string.Format("CPU System Agent");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsEditable = true;
            pTunningConfigData.IsSignSymbol = true;
          }
          break;

        case IntelOverclockMainboxDomainIDs.IO_ANALOG:
          if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x1109;
            pTunningConfigData.Title = string.Format("CPU I/O Analog");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsEditable = true;
            pTunningConfigData.IsSignSymbol = true;
          }
          break;

        case IntelOverclockMainboxDomainIDs.IO_DIGITAL:
          if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
          {
            pTunningConfigData.ApplicationId = 0x110B;
            pTunningConfigData.Title = string.Format("CPU I/O Digital");
            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
            pTunningConfigData.IsEditable = true;
            pTunningConfigData.IsSignSymbol = true;
          }
          break;

        default:
          break;
      }//end of switch command.

      // The offset is the 11-bit field at bits 21-31, read as signed: 1024 and above are negative.
      // Non-H8 examples: raw 0 gives index 1024 and value -1024 + 1024 = 0; raw 50 gives 1074 and
      // value 50; raw 2000 gives 976 and value -48, which is 2000 - 2048.
      if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
      {
        //Retrieve voltage offset value
        voltageValue = (mailboxValue >> 21) & 0x7FF;

        if (this.IsH8Series == true)
        {
          if (voltageValue == 0)
          {
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
              // On H8 raw 0 gives index 205, one past the last index the range search visits, so
              // the search returns 0 and the clamps keep 0.
              voltageValue = 205;
            }
            else
            {
              voltageValue = 1024;
            }
          }
          else if (voltageValue < 1024)
          {
            // Example: raw 10 gives index 112, which maps to -102 + 112 = 10.
            voltageValue += 102;
          }
          else
          {
            // Negative H8 offset: the two's complement magnitude of the low 10 bits is
            // subtracted from 102. For example, raw 2000 gives 976, whose magnitude is 48, and
            // 102 - 48 = 54, an index that maps to -48. An offset past the bottom of the range is
            // held at index 0.
            voltageValue = (voltageValue & 1023);

            voltageValue = ((~voltageValue) & 1023) + 1; //2's complement
            voltageValue = 102 - voltageValue; //Reverse
            if (voltageValue > 102)
            {
              voltageValue = 0;
            }
          }
        }//end of H8 series
        else
        {
          // Index 1024 is the zero point of the -1024..1024 range, so positive raw values are
          // shifted up by it and negative ones keep only their low 10 bits.
          if (voltageValue == 0)
          {
            voltageValue = 1024;
          }
          else if (voltageValue < 1024)
          {
            voltageValue += 1024;
          }
          else
          {
            voltageValue = voltageValue & 1023;
          }
        }
      }

      uint uintTargetValue;

      // The same range object both maps the index and bounds the result.
      TuningValueRange pTuningValueRange = pTunningConfigData.ValueRanges[0];
      RetrieveCurrentValueFromValueRange((int)voltageValue, ref pTuningValueRange, out uintTargetValue);
      // Override values can be negative but are held in unsigned fields, so they are compared as
      // int; for example -48 held as 4294967248 would exceed 1024 when compared unsigned but not
      // as int.
      if (mode == IntelOverclockMainboxVoltageTargetModes.Override
        ? (int)uintTargetValue > (int)pTuningValueRange.MaximumValue
        : uintTargetValue > pTuningValueRange.MaximumValue)
      {
        uintTargetValue = pTuningValueRange.MaximumValue;
      }

      if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
      {
        if ((int)pTuningValueRange.BaseValue > (int)uintTargetValue)
        {
          uintTargetValue = pTuningValueRange.BaseValue;
        }
      }
      else
      {
        if (uintTargetValue < pTuningValueRange.BaseValue)
        {
          uintTargetValue = pTuningValueRange.BaseValue;
        }
      }

      // Default and current both start as the value just read, so an unchanged entry writes back
      // what was read.
      pTunningConfigData.DefaultValue = uintTargetValue;
      pTunningConfigData.CurrentValue = uintTargetValue;
    }

    /// <summary>
    /// Steps from BaseValue by Increment and returns BaseValue + targetIndex * Increment when that
    /// lies below MaximumValue; otherwise, or for a negative index, pTargetValue stays 0. Example:
    /// base 922, increment 1, index 78 gives 1000. Casting BaseValue to int lets override ranges
    /// start below zero.
    /// </summary>
    private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, out uint pTargetValue)
    {
      int indexOfValueRange = 0;
      pTargetValue = 0;
      for (int uintValue = (int)pTuningValueRange.BaseValue; uintValue < pTuningValueRange.MaximumValue; uintValue += (int)pTuningValueRange.Increment)
      {

        if (indexOfValueRange != targetIndex)
        {
          indexOfValueRange++;
        }
        else
        {
          pTargetValue = (uint)uintValue;
          return;
        }
      }
    }

    /// <summary>
    /// Maps each editable saved entry's ApplicationId back to the domain and mode
    /// RetrieveVoltageData gave it, reads that domain's current mailbox word, merges the new value
    /// into it and writes it with the write command.
    /// </summary>
    private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      IntelOverclockMainboxVoltageTargetModes domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
      IntelOverclockMainboxDomainIDs domainID = IntelOverclockMainboxDomainIDs.IA_CORE;
      UInt64 mboxValue = 0x0;
      UInt64 readValue = 0x0;
      UInt64 voltageValue = 0x0;
      UInt64 uint64Value = 0x0;

      try
      {

        // Entries are handled in list order, each with its own read and write round trip.
        foreach (var item in pSaveTunningConfigDatas)
        {
          if (item.IsEditable)
          {
            switch (item.ApplicationId)
            {
              case 0x1100:
                domainID = IntelOverclockMainboxDomainIDs.IA_CORE;
                domainMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                break;

              case 0x1101:
                domainID = IntelOverclockMainboxDomainIDs.IA_CORE;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              case 0x1102:
                domainID = IntelOverclockMainboxDomainIDs.GT;
                domainMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                break;

              case 0x1103:
                domainID = IntelOverclockMainboxDomainIDs.GT;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              case 0x1104:
                domainID = IntelOverclockMainboxDomainIDs.LLC_RING;
                domainMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                break;

              case 0x1105:
                domainID = IntelOverclockMainboxDomainIDs.LLC_RING;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              case 0x1107:
                domainID = IntelOverclockMainboxDomainIDs.SYSTEM_AGENT;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              case 0x1109:
                domainID = IntelOverclockMainboxDomainIDs.IO_ANALOG;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              case 0x110B:
                domainID = IntelOverclockMainboxDomainIDs.IO_DIGITAL;
                domainMode = IntelOverclockMainboxVoltageTargetModes.Override;
                break;

              default:
                break;
            }//end of switch(item.ApplicationId)


            readValue = 0x0;
            mboxValue = 0x0;
            // Holds for every voltage id from 0x1100 to 0x110B and fails for 0x2000, so power
            // entries pass through untouched.
            if ((item.ApplicationId & 0x1100) == 0x1100)
            {
              if (domainMode == IntelOverclockMainboxVoltageTargetModes.Override)
              {
                // The low 11 bits go to bits 21-31. An offset of -48 held as 0xFFFFFFD0 masks to
                // 0x7D0 = 2000, the raw field RetrieveBasicConfig decodes back to -48 on non-H8.
                uint64Value = item.CurrentValue & 0x7FF;

                mboxValue |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32); //Tell to CPU my action is to write.
                mboxValue |= ((UInt64)domainID << 40);
                mboxValue |= 0x8000000000000000; //Issue a command.
                mboxValue |= (uint64Value << 21);

                readValue = 0x0;
                readValue |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                readValue |= ((UInt64)domainID << 40);
                readValue |= 0x8000000000000000; //Issue a command.
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref readValue); //Issue a mailbox to Prepare read CPU Vccin.
                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out readValue); //Read value.

                // From the current word, bits 0-19 are kept for a zero offset and bits 0-20
                // otherwise, so bit 20 carries over only with a nonzero offset.
                if (uint64Value == 0)
                {
                  readValue &= 0xFFFFF;
                }
                else
                {
                  readValue &= 0x1FFFFF;
                }
                mboxValue |= readValue;
              }
              else
              {
                // Adaptive writes are skipped for these domains, matching the read side, which
                // never offers them an adaptive entry.
                if (domainID == IntelOverclockMainboxDomainIDs.SYSTEM_AGENT
                  || domainID == IntelOverclockMainboxDomainIDs.IO_ANALOG
                  || domainID == IntelOverclockMainboxDomainIDs.IO_DIGITAL)
                {
                  continue;
                }
                else
                {
                  // The range value written here equals the raw bits 8-18 field
                  // RetrieveBasicConfig decoded, for example 1000 on H8 from index 78 plus base
                  // 922; it is shifted unmasked, so it must stay below 2048 to remain in bits
                  // 8-18.
                  voltageValue = item.CurrentValue;
                  mboxValue = 0x100000;

                  mboxValue |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32); //Tell to CPU my action is to write.
                  mboxValue |= ((UInt64)domainID << 40);
                  mboxValue |= 0x8000000000000000; //Issue a command.
                  mboxValue |= (voltageValue << 8);

                  readValue = 0x0;
                  readValue |= ((UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32); //Tell to CPU my action is to read voltage.
                  readValue |= ((UInt64)domainID << 40);
                  readValue |= 0x8000000000000000; //Issue a command.
                  NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref readValue); //Issue a mailbox to Prepare read CPU Vccin.
                  NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out readValue); //Read value.         

                  // Bits 0-7 of the current word are kept; bit 20, set above, survives for a
                  // nonzero value and is cleared for zero.
                  if (voltageValue == 0)
                  {
                    readValue &= 0xFF;
                    mboxValue |= readValue;
                    mboxValue &= ~(UInt64)0x100000;
                  }
                  else
                  {
                    readValue &= 0x001000FF;
                    mboxValue |= readValue;
                  }
                }
              }

              // The merged word carries the write command in place of the read command used for
              // the query.
              NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mboxValue);
            }//end of apply value.
          }//end of IsEditable.
        }//end of foreach(SaveTunningConfigData item in pSaveTunningConfigDatas)
      }
      catch
      {
        throw;        
      }
    }
    #endregion
  }
}
