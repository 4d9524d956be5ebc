/*
 * Exposes the board's fault-protection voltage items through the GAS1 power-management base: it
 * reads their current values and writes new numeric or text values by application ID. The
 * constructor checks the capability mask. Only when that check passes does it read the hardware ID
 * and build the list of device descriptions, chosen by processor vendor and code name through a
 * placement class. Read and both Write overloads share one pattern: ask
 * FaultProtectionDeviceBusHelper for the board-wide bus type, hold the shared GAS1SMBusMutex
 * around device access for SMBus, go straight through for I2C, and return false for any other bus
 * type or any exception.
 */
using System;
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections
{
  using Norrano.MultitaskingManagement.GlobalNamedLowLevelLocking;

  using Norrano.Processor;
  using Norrano.Processor.Intel;
  using Norrano.Processor.Amd;

  using Norrano.SystemInformation.Mainboard;

  using Norrano.WmiAcpi.PowerManagement;
  using Norrano.WmiAcpi.PowerManagement.Protections.Intel;
  using Norrano.WmiAcpi.PowerManagement.Protections.Amd;
  using Norrano.WmiAcpi.PowerManagement.Protections.Amd.AM4;

  public class FaultProtectionRegulator : GAS1PowerManagementBase
  {
    private static FaultProtectionRegulator m_instance = null;

    /// <summary>
    /// Descriptions are built once by the constructor; this stays null when the capability check
    /// fails, which makes ReadConfig return false.
    /// </summary>
    private List<VoltageDeviceDescription> m_voltageConfigurations = null;

    public FaultProtectionRegulator()
    {
      uint uiCapability = 0x00;
      bool bRet = false;
      string szInstanceName = string.Empty;
      uint uiHardwareID = 0x00;

      // instance name..
      base.RetrieveInstanceName(out bRet, out szInstanceName);
      base.InstanceName = szInstanceName;

      //  retrieve capability
      base.RetrieveCapability(out uiCapability);
      base.Capability = uiCapability;

      // All bits of VAL_CAPABILITY_MASK must be set; a partial match counts as unsupported, and
      // the constructor stops before the hardware ID and the description list are set up.
      base.IsSupported = ((base.Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);
      if (!base.IsSupported) { return; }

      // retrieve hardware id
      RetrieveHardwareID(out uiHardwareID);
      this.HardwareID = uiHardwareID;

      m_voltageConfigurations = new List<VoltageDeviceDescription>();
      InitVoltageDeviceDescriptions(ref m_voltageConfigurations);
    }

    public static FaultProtectionRegulator Instance
    {
      // Lazily created on the first access; later accesses return the same object and its
      // description list.
      get { return m_instance ?? (m_instance = new FaultProtectionRegulator()); }
    }

    public override bool Read(ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
    {
      bool bRet = false;

      GAS1SMBusMutex mutex = null;
      VoltageBusTypes busType = VoltageBusTypes.None;
      bool bMutexAcquired = false;

      // A null list yields false; a non-null one is emptied first, so entries from an earlier call
      // are gone even when this read fails.
      if (pCurrentVoltageConfigurations == null) { return bRet; }
      if (pCurrentVoltageConfigurations.Count > 0) { pCurrentVoltageConfigurations.Clear(); }

      try
      {
        // The bus type comes from the helper's Flags for the whole board, not per item; None or an
        // unlisted type matches no case and leaves the result false.
        RetrieveLockBusType(out busType);
        switch (busType)
        {
          case VoltageBusTypes.SMBus:
            {
              mutex = GAS1SMBusMutex.Instance;
              if (mutex == null) { break; }
              // Proceeds only when the mutex reports IsAcquired; otherwise the branch breaks and
              // the read returns false without touching the device.
              if (!mutex.IsAcquired) { break; }
              // Set before Wait so the finally block releases the mutex even when Wait returns
              // false or ReadConfig throws.
              bMutexAcquired = true;
              if (mutex.Wait(-1) == false) { break; }
              {
                ReadConfig(ref pCurrentVoltageConfigurations);

                // Success here means the call ran without throwing; ReadConfig's own result is not
                // consulted, so the list may be empty.
                bRet = true;
              }
            }
            break;
          case VoltageBusTypes.I2C:
            {
              // The I2C path takes no lock and calls ReadConfig directly.
              ReadConfig(ref pCurrentVoltageConfigurations);

              bRet = true;
            }
            break;
        }
      }
      catch (Exception)
      {
        bRet = false;
      }
      finally
      {
        // Release happens only if this call reached the point of using the mutex and the mutex
        // still reports IsAcquired.
        if (bMutexAcquired)
        {
          if ((mutex != null) && (mutex.IsAcquired == true))
          {
            mutex.Release();
          }
        }
      }

      return bRet;
    }

    public override bool Write(uint applicationID, int newValue)
    {
      bool bRet = false;

      GAS1SMBusMutex mutex = null;
      VoltageBusTypes busType = VoltageBusTypes.None;
      bool bMutexAcquired = false;

      // Unsupported instances reject writes before any bus access.
      if (!base.IsSupported) { return bRet; }

      try
      {
        RetrieveLockBusType(out busType);
        switch (busType)
        {
          case VoltageBusTypes.SMBus:
            {
              mutex = GAS1SMBusMutex.Instance;
              if (mutex == null) { break; }
              if (!mutex.IsAcquired) { break; }
              bMutexAcquired = true;
              if (mutex.Wait(-1) == false) { break; }
              {
                // UpdateVoltage receives the application ID and the raw integer unchanged; any
                // exception becomes a false return through the catch below.
                UpdateVoltage(applicationID, newValue);

                bRet = true;
              }
            }
            break;
          case VoltageBusTypes.I2C:
            {
              UpdateVoltage(applicationID, newValue);

              bRet = true;
            }
            break;
        }
      }
      catch (Exception)
      {
        bRet = false;
      }
      finally
      {
        if (bMutexAcquired)
        {
          if ((mutex != null) && (mutex.IsAcquired == true))
          {
            mutex.Release();
          }
        }
      }

      return bRet;
    }

    public override bool Write(uint applicationID, string newText)
    {
      bool bRet = false;

      GAS1SMBusMutex mutex = null;
      VoltageBusTypes busType = VoltageBusTypes.None;
      bool bMutexAcquired = false;

      if (!base.IsSupported) { return bRet; }

      // Null, empty and whitespace-only text are rejected before any bus access.
      if (string.IsNullOrEmpty(newText) || string.IsNullOrWhiteSpace(newText)) { return bRet; }

      try
      {
        RetrieveLockBusType(out busType);
        switch (busType)
        {
          case VoltageBusTypes.SMBus:
            {
              mutex = GAS1SMBusMutex.Instance;
              if (mutex == null) { break; }
              if (!mutex.IsAcquired) { break; }
              bMutexAcquired = true;
              if (mutex.Wait(-1) == false) { break; }
              {
                UpdateItem(applicationID, newText);

                bRet = true;
              }
            }
            break;
          case VoltageBusTypes.I2C:
            {
              UpdateItem(applicationID, newText);

              bRet = true;
            }
            break;
        }
      }
      catch (Exception)
      {
        bRet = false;
      }
      finally
      {
        if (bMutexAcquired)
        {
          if ((mutex != null) && (mutex.IsAcquired == true))
          {
            mutex.Release();
          }
        }
      }

      return bRet;
    }

    /// <summary>
    /// Clears the list, then fills it from the vendor-specific initializer; vendors other than
    /// Intel and Amd leave it empty, so later reads find nothing.
    /// </summary>
    private void InitVoltageDeviceDescriptions(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
    {
      ProcessorVendors vendor = ProcessorVendors.Intel;
      uint processorSignature = 0x00;

      if (pVoltageDeviceDescriptions == null) { return; }
      if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);
      switch (vendor)
      {
        case ProcessorVendors.Intel:
          {
            InitIntelVoltageDeviceDescriptions(processorSignature, ref pVoltageDeviceDescriptions);
          }
          break;
        case ProcessorVendors.Amd:
          {
            InitAmdVoltageDeviceDescriptions(processorSignature, ref pVoltageDeviceDescriptions);
          }
          break;
      }
    }
    /// <summary>
    /// Maps an Intel signature to a code name and lets the matching placement class fill the list.
    /// KabyLake through ArrowLake share the Z370 placement, and SkyLake_S uses the X299G one. A
    /// zero signature or an unlisted code name leaves the list empty.
    /// </summary>
    private void InitIntelVoltageDeviceDescriptions(uint processorSignature, ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
    {
      IntelCodeNames codeName = IntelCodeNames.Unknow;
      EasyVoltagePlacementManagementBase devicePlacement = null;

      if (pVoltageDeviceDescriptions == null) { return; }
      if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

      if (processorSignature == 0x00) { return; }

      IntelCPUParser.ToCodeName(processorSignature, out codeName);
      switch (codeName)
      {
        case IntelCodeNames.KabyLake:
        case IntelCodeNames.CoffeeLake:
        case IntelCodeNames.CoffeeLake_Plus_Refresh:
        case IntelCodeNames.CometLake:
        case IntelCodeNames.RocketLake:
        case IntelCodeNames.AlderLake:
        case IntelCodeNames.RaptorLake:
        case IntelCodeNames.RaptorLake_Refresh:
        case IntelCodeNames.ArrowLake:
          {
            devicePlacement = new Norrano.WmiAcpi.PowerManagement.Protections.Intel.CoffeeLake.Z370VoltagePlacement();
          }
          break;
        case IntelCodeNames.SkyLake_S:
          {
            devicePlacement = new Norrano.WmiAcpi.PowerManagement.Protections.Intel.CoffeeLake.X299GVoltagePlacement();
          }
          break;
        default:
          {
            devicePlacement = null;
          }
          break;
      }

      if (devicePlacement == null) { return; }
      devicePlacement.Read(ref pVoltageDeviceDescriptions);
    }
    /// <summary>
    /// Same scheme for Amd: the listed AM4 steppings use X570, TR4 and TRX4 use TRX40, Granite
    /// Ridge and Storm Peak use X670, and Genoa uses TRX50. A zero signature or any other code name
    /// leaves the list empty.
    /// </summary>
    private void InitAmdVoltageDeviceDescriptions(uint processorSignature, ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
    {
      AmdCodeNames codeName = AmdCodeNames.Unknow;
      EasyVoltagePlacementManagementBase devicePlacement = null;

      if (pVoltageDeviceDescriptions == null) { return; }
      if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

      if (processorSignature == 0x00) { return; }

      AmdCPUParser.ToCodeName(processorSignature, out codeName);
      switch (codeName)
      {
        case AmdCodeNames.AM4_R0_Summit_Ridge_ZP_B0:
        case AmdCodeNames.AM4_R1_Summit_Ridge_ZP_B1:
        case AmdCodeNames.AM4_C0_Pinnacle_Ridge_PiR_B0:
        case AmdCodeNames.AM4_C2_Pinnacle_Ridge_PiR_B2:
        case AmdCodeNames.AM4_R2_Raven_Ridge_RV_A0:
        case AmdCodeNames.AM4_P2_Picasso_PCO_R1_B2:
        case AmdCodeNames.AM4_R3_Raven_Ridge_RV_B0:
        case AmdCodeNames.AM4_A1_Matisse:
          {
            devicePlacement = new X570VoltagePlacement();
          }
          break;
        case AmdCodeNames.TR4_P1_Colfax_CFX_A0:
        case AmdCodeNames.TRX4_Castle_Peak:
          {
            devicePlacement = new TRX40VoltagePlacement();
          }
          break;
        case AmdCodeNames.AM5_P3_Granite_Ridge_B0:
        case AmdCodeNames.AM5_P5_Granite_Ridge_B1:
        case AmdCodeNames.AM5_O1_Storm_Peak:
          {
            devicePlacement = new Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4.X670VoltagePlacement();
          }
          break;
        case AmdCodeNames.AM5_SP5_Genoa:
          {
            devicePlacement = new Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4.TRX50VoltagePlacement();
          }
          break;
        default:
          {
            devicePlacement = null;
          }
          break;
      }

      if (devicePlacement == null) { return; }
      devicePlacement.Read(ref pVoltageDeviceDescriptions);
    }

    /// <summary>
    /// Builds the current values in description order. For each description it fetches the UI info
    /// text, parses it into a VoltageConfiguration, stamps the ID and type, then reads the live
    /// value by parameter type. Empty text, a null parse, an unknown parameter type or an exception
    /// skips only that entry. Returns true only if at least one entry was added: with three
    /// descriptions where one has blank UI text, two are added and the result is true.
    /// </summary>
    private bool ReadConfig(ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
    {
      bool bRet = false;
      string szDescTemp = string.Empty;
      string szTemp = string.Empty;
      int iVoltageTemp = 0;
      bool bLeaveCurrentLoop = false;

      if (pCurrentVoltageConfigurations == null) { return bRet; }
      if (pCurrentVoltageConfigurations.Count > 0) { pCurrentVoltageConfigurations.Clear(); }

      if (!base.IsSupported) { return bRet; }

      if ((m_voltageConfigurations == null) || (m_voltageConfigurations.Count == 0)) { return bRet; }

      foreach (VoltageDeviceDescription voltageConfigurationDescTemp in m_voltageConfigurations)
      {
        // get description by string
        szDescTemp = null;
        base.RetrieveUIInfoEx(voltageConfigurationDescTemp.ApplicationID, out szDescTemp);
        if (string.IsNullOrEmpty(szDescTemp) || string.IsNullOrWhiteSpace(szDescTemp)) { continue; }

        // convert string description to voltage configuration
        VoltageConfiguration voltageConfigurationTemp = null;
        VoltageConfigurationConverter.To(szDescTemp, out voltageConfigurationTemp);
        if (voltageConfigurationTemp == null) { continue; }

        // fill basic data
        voltageConfigurationTemp.ApplicationID = voltageConfigurationDescTemp.ApplicationID;
        voltageConfigurationTemp.ConfigurationType = voltageConfigurationDescTemp.Type;

        // fill runtime data
        bLeaveCurrentLoop = false;
        try
        {
          switch (voltageConfigurationTemp.ParameterType)
          {
            case VoltageParameterTypes.String:
              {
                RetrieveItem(voltageConfigurationDescTemp.ApplicationID, out szTemp);
                // Trim runs on the retrieved text; a null value throws here, and the catch below
                // marks the entry to be skipped.
                voltageConfigurationTemp.StringParameter.Current = szTemp.Trim();
              }
              break;
            case VoltageParameterTypes.Numerical:
              {
                // Numerical items take the integer from RetrieveVoltage as their current value
                // unchanged.
                RetrieveVoltage(voltageConfigurationDescTemp.ApplicationID, out iVoltageTemp);
                voltageConfigurationTemp.NumericalParameter.Current = iVoltageTemp;
              }
              break;
            default:
              {
                bLeaveCurrentLoop = true;
              }
              break;
          }
        }
        catch
        {
          bLeaveCurrentLoop = true;
        }
        // Skipped entries are simply omitted, and the loop goes on with the next description.
        if (bLeaveCurrentLoop) { continue; }

        // add to list
        pCurrentVoltageConfigurations.Add(voltageConfigurationTemp);
      }

      bRet = pCurrentVoltageConfigurations.Count > 0;

      return bRet;
    }

    /// <summary>
    /// Per-ID bus lookup: ID 0, or a helper whose Flags are None, yields None; otherwise the helper
    /// answers for the ID.
    /// </summary>
    private VoltageBusTypes ToLockBusType(uint applicationID)
    {
      VoltageBusTypes busType = VoltageBusTypes.None;
      FaultProtectionDeviceBusHelper helper = null;

      if (applicationID == 0x00) { return busType; }

      helper = FaultProtectionDeviceBusHelper.Instance;
      if (helper == null) { return busType; }
      if (helper.Flags == VoltageBusTypes.None) { return busType; }

      busType = helper.ToBusType(applicationID);

      return busType;
    }
    /// <summary>
    /// Hands back the helper's board-wide Flags, or None when there is no helper or no flag; Read
    /// and Write branch on this value.
    /// </summary>
    private void RetrieveLockBusType(out VoltageBusTypes pDeviceBusType)
    {
      FaultProtectionDeviceBusHelper helper = null;

      pDeviceBusType = VoltageBusTypes.None;

      helper = FaultProtectionDeviceBusHelper.Instance;
      if (helper == null) { return; }
      if (helper.Flags == VoltageBusTypes.None) { return; }

      pDeviceBusType = helper.Flags;
    }
  }
}
