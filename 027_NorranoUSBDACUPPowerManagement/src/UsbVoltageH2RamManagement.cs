/*
 * Reads and writes USB voltage settings through an ITE controller's H2RAM interface, with GPIO
 * lines that switch each output on or off. Construction fetches a register placement table by
 * processor: on Intel only the SkylakeX code name yields one, and on AMD only the AM4 socket does.
 * It keeps the registers for the three application-id constants and then locates the controller
 * with IT8XXXFinder; the Intel path also creates the GPIO switch manager. GetData reads the
 * controller's value list once and converts each kept register with its value. SetData reads the
 * same list, replaces the requested entries with lookup-table indices, switches the GPIO lines and
 * writes the whole list back.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput;
using Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput.Intel;
using Norrano.VeldeNo.PowerManagement.Voltage;
using Norrano.VeldeNo.PowerManagement.Voltage.USB;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd.AM4;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel.BasinFalls;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;
using System.Linq;
using PowerRegisterFomular = Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;

namespace Norrano.USBDACUP.PowerManagement
{
  public class UsbVoltageH2RamManagement : VoltageManagementBase
  {
    /// <summary>
    /// Application ids used to select registers from the platform table; their order sets the order
    /// of m_powerRegisters and so the order of GetData's output.
    /// </summary>
    private const Byte APPID_USB_DAC = 112;
    private const Byte APPID_GAMING_HEADSET1 = 113;
    private const Byte APPID_GAMING_HEADSET2 = 114;

    /// <summary>
    /// Assigned by IT8XXXFinder; null when no controller is found, which makes IsSupported false.
    /// </summary>
    private ITH2RamUSBDACUP m_voltageManager = null;
    /// <summary>
    /// Drives the GPIO line named by each register's first GPIO address.
    /// </summary>
    private UsbVoltageGPIOManagementBase m_voltageSwitchManager = null;
    private IT8XXXFinder m_it8XXXFinder = null;
    /// <summary>
    /// The registers kept for the three constants; when it is null or empty, GetData and SetData
    /// return false.
    /// </summary>
    private List<PowerRegister> m_powerRegisters = null;

    /// <summary>
    /// The init results are not checked; a failed init shows up later as a null controller or an
    /// empty register list.
    /// </summary>
    public UsbVoltageH2RamManagement()
    {
      ProcessorVendors manufacturerVersion = ProcessorVendors.Intel;
      UInt32 processorSignature = 0;
      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturerVersion, out processorSignature);
      switch (manufacturerVersion) {
        case ProcessorVendors.Intel:
          InitIntelObjects(processorSignature);
          break;
        case ProcessorVendors.Amd:
          InitAmdObjects(processorSignature);
          break;
      }
    }

    #region Properties


    /// <summary>
    /// Checks only the controller; GetData and SetData test the register list separately.
    /// </summary>
    public override bool IsSupported
    {
      get
      {
        bool bResult = false;

        if (m_voltageManager == null) {
          return bResult;
        }

        bResult = m_voltageManager.IsSupported;
        return bResult;
      }
    }
    #endregion

    #region Public Operations

    public override bool GetData(ref List<TuningConfigData> pTunningConfigDatas)
    {
      bool bResult = false;

      if (pTunningConfigDatas == null) {
        return bResult;
      }

      if (pTunningConfigDatas.Count > 0) {
        pTunningConfigDatas.Clear();
      }

      if (!IsSupported) {
        return bResult;
      }

      if (m_powerRegisters == null) {
        return bResult;
      }

      if (m_powerRegisters.Count == 0) {
        return bResult;
      }

      // One Read returns the values of every output; each application id's slot in this list comes
      // from ITH2RamUSBDACUPValueFinder.
      List<int> currentValues = new List<int>();
      bResult = m_voltageManager.Read(ref currentValues);
      if (!bResult) {
        return bResult;
      }

      if (currentValues.Count == 0) {
        return bResult;
      }

      foreach (PowerRegister powerRegister in m_powerRegisters) {
        Boolean bEnable = false;

        // A register with no GPIO address is treated as switched off.
        if (powerRegister.GPIOAddrss.Count > 0) {
          bEnable = m_voltageSwitchManager.IsEnable(powerRegister.GPIOAddrss[0]);
        }

        int iIdx = 0;
        Byte currentValue = 0;

        if (bEnable) {
          iIdx = ITH2RamUSBDACUPValueFinder.IndexOf(powerRegister.ApplicationId);
          currentValue = Convert.ToByte(currentValues[iIdx]);
        } else {
          // An output whose GPIO line is off is reported with Byte.MaxValue rather than the
          // controller's reading.
          currentValue = Byte.MaxValue;
        }

        TuningConfigData tuningCfgData = null;
        // bResult is overwritten for each register, and a failed conversion only drops that
        // register.
        bResult = PowerRegisterDataConverter.ToUSBVoltageTuningConfigData(powerRegister, currentValue, out tuningCfgData);
        if (bResult && tuningCfgData != null) {
          pTunningConfigDatas.Add(tuningCfgData);
        }
      }

      // Once the controller read succeeded, the result is true even if no register converted.
      bResult = true;
      return bResult;
    }

    /// <summary>
    /// Works as read, modify, write: it starts from the controller's current values, so outputs
    /// that are not requested keep their values. Only entries whose Type is None are considered,
    /// and entries whose application id has no kept register are skipped. The result is that of the
    /// final Write, which happens even when no entry matched.
    /// </summary>
    public override bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      bool bResult = false;

      int iIdx = -1;
      double maxValue = 0;
      List<PowerRegisterFomular.IndexNumericLookupItem> tableIndex = null;
      int iBeginIndex = 0;
      List<int> previousDataStates = null;
      int iTargetIndex = 0;

      if (pSaveTunningConfigDatas == null) {
        return bResult;
      }

      if (pSaveTunningConfigDatas.Count == 0) {
        return bResult;
      }

      if (!IsSupported) {
        return bResult;
      }

      if (m_powerRegisters == null) {
        return bResult;
      }

      if (m_powerRegisters.Count == 0) {
        return bResult;
      }

      previousDataStates = new List<int>();
      bResult = m_voltageManager.Read(ref previousDataStates);
      if (!bResult) {
        return bResult;
      }

      if (previousDataStates.Count == 0) {
        return bResult;
      }

      tableIndex = new List<PowerRegisterFomular.IndexNumericLookupItem>();
      foreach (SaveTunningConfigData tuningConfigData in pSaveTunningConfigDatas) {
        if (tuningConfigData.Type != TuningConfigDataType.None) {
          continue;
        }

        iIdx = PowerRegisterFinder.IndexOf(m_powerRegisters, tuningConfigData.ApplicationId);
        if (iIdx == -1) {
          continue;
        }

        bResult = PowerRegisterFomular.IndexNumericLookupTableConvertor.GenerateTable(m_powerRegisters[iIdx], ref tableIndex);
        if (!bResult) {
          continue;
        }

        if (tableIndex.Count == 0) {
          continue;
        }

        // maxValue receives the requested setting converted to a double; it is the value to look
        // up, not a maximum.
        TuningValueRangeConvertor.TuningValueToDouble(tuningConfigData.CurrentValue, out maxValue);
        // A non-negative position means the setting matches a table entry whose Index is the raw
        // controller value.
        iBeginIndex = PowerRegisterFomular.IndexNumericLookupItemFinder.IndexOf(tableIndex, maxValue);
        if (iBeginIndex >= 0) {
          iTargetIndex = ITH2RamUSBDACUPValueFinder.IndexOf(tuningConfigData.ApplicationId);
          if (iTargetIndex >= 0) {
            // The slot is found by application id through the controller's own mapping, separately
            // from the register's position.
            previousDataStates[iTargetIndex] = (int)tableIndex[iBeginIndex].Index;
            // The GPIO line is switched on before the new value reaches the controller, which
            // happens only at the Write after the loop.
            EnableUsbPower(tuningConfigData.ApplicationId, true);
          }
        } else {
          // A value that matches no table entry and is not the disable value changes neither the
          // controller value nor the switch.
          if (PowerUsbIndexNumericLookupTableHelper.IsDisableValue(maxValue)) {
            EnableUsbPower(tuningConfigData.ApplicationId, false);
          }
        }
      }

      // Writes the full list, including the untouched values read earlier.
      bResult = m_voltageManager.Write(previousDataStates);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }
    #endregion

    #region Helper Functions

    /// <summary>
    /// Switches the line at the register's first GPIO address. Returns false when registers or the
    /// switch manager are missing, the id has no register, or the register has no GPIO address;
    /// SetData does not check this result.
    /// </summary>
    private Boolean EnableUsbPower(int applicationId, Boolean bEnable)
    {
      Boolean bResult = false;
      int iIdx = 0;

      if (m_powerRegisters == null) {
        return bResult;
      }

      if (m_powerRegisters.Count == 0) {
        return bResult;
      }

      if (m_voltageSwitchManager == null) {
        return bResult;
      }

      iIdx = PowerRegisterFinder.IndexOf(m_powerRegisters, applicationId);
      if (iIdx == -1) {
        return bResult;
      }

      if (iIdx >= m_powerRegisters.Count) {
        return bResult;
      }

      if (m_powerRegisters[iIdx].GPIOAddrss.Count == 0) {
        return bResult;
      }

      bResult = m_voltageSwitchManager.Enable(m_powerRegisters[iIdx].GPIOAddrss[0], bEnable);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }

    /// <summary>
    /// Clears the destination, then copies at most one register for each application-id constant,
    /// in the order of the constants.
    /// </summary>
    private void RetrivePowerRegisterTable(List<PowerRegister> sourceData, ref List<PowerRegister> destinationData)
    {
      int iIdx = 0;

      if (destinationData == null) {
        return;
      }

      if (destinationData.Count > 0) {
        destinationData.Clear();
      }

      if (sourceData.Count == 0) {
        return;
      }

      iIdx = PowerRegisterFinder.IndexOf(sourceData, APPID_USB_DAC);
      if (iIdx >= 0) {
        destinationData.Add(sourceData[iIdx]);
      }

      iIdx = PowerRegisterFinder.IndexOf(sourceData, APPID_GAMING_HEADSET1);
      if (iIdx >= 0) {
        destinationData.Add(sourceData[iIdx]);
      }

      iIdx = PowerRegisterFinder.IndexOf(sourceData, APPID_GAMING_HEADSET2);
      if (iIdx >= 0) {
        destinationData.Add(sourceData[iIdx]);
      }
    }
    #endregion

    #region Intel's 

    /// <summary>
    /// The order matters: registers must be found and filtered before the GPIO manager is created
    /// and the controller is searched, so a platform without a table never gets a controller and
    /// stays unsupported.
    /// </summary>
    private Boolean InitIntelObjects(UInt32 processorSignature)
    {
      Boolean bResult = false;

      Boolean bFound = false;
      List<PowerRegister> allPowerRegisters = null;

      allPowerRegisters = new List<PowerRegister>();
      bResult = RetrievePowerRegister4IntelPlatform(processorSignature, ref allPowerRegisters);
      if (!bResult) {
        return bResult;
      }

      if (allPowerRegisters.Count == 0) {
        return bResult;
      }

      if (m_powerRegisters == null) {
        m_powerRegisters = new List<PowerRegister>();
      }

      RetrivePowerRegisterTable(allPowerRegisters, ref m_powerRegisters);

      if (m_powerRegisters.Count == 0) {
        return bResult;
      }

      m_voltageSwitchManager = new IntelUsbVoltageGPIOManagement();


      if (m_it8XXXFinder == null) {
        m_it8XXXFinder = new IT8XXXFinder();
      }

      bFound = m_it8XXXFinder.Find(out m_voltageManager);
      if (!bFound) {
        return bResult;
      }

      bResult = (m_voltageManager != null);
      return bResult;
    }

    /// <summary>
    /// Only the SkylakeX code name has a placement table; every other code name returns false with
    /// an empty list.
    /// </summary>
    private Boolean RetrievePowerRegister4IntelPlatform(UInt32 processorSignature, ref List<PowerRegister> pCurrentPowerRegisters)
    {
      Boolean bResult = false;

      IntelCodeNames codeName = IntelCodeNames.SkylakeX;
      IntelBasePowerRegisterPlacementManagement powerRegisterPlacement = null;

      if (pCurrentPowerRegisters == null) {
        return bResult;
      }

      if (pCurrentPowerRegisters.Count > 0) {
        pCurrentPowerRegisters.Clear();
      }

      IntelCPUParser.ToCodeName(processorSignature, out codeName);
      switch (codeName) {
        case IntelCodeNames.SkylakeX: // Skylake-E/X and Cascade Lake-X: one family and model, 035 reads both as SkylakeX
          powerRegisterPlacement = new IntelX299SeriesPowerRegisterPlacementManagement();
          bResult = powerRegisterPlacement.Read(ref pCurrentPowerRegisters);
          break;
        default:
          bResult = false;
          break;
      }

      return bResult;
    }

    #endregion

    #region Amd's
    /// <summary>
    /// Same sequence as the Intel path but without a GPIO switch manager.
    /// </summary>
    private Boolean InitAmdObjects(UInt32 processorSignature)
    {
      Boolean bResult = false;

      Boolean bFound = false;
      List<PowerRegister> allPowerRegisters = null;

      allPowerRegisters = new List<PowerRegister>();
      bResult = RetrievePowerRegister4AmdPlatform(processorSignature, ref allPowerRegisters);
      if (!bResult) {
        return bResult;
      }

      if (allPowerRegisters.Count == 0) {
        return bResult;
      }

      if (m_powerRegisters == null) {
        m_powerRegisters = new List<PowerRegister>();
      }

      RetrivePowerRegisterTable(allPowerRegisters, ref m_powerRegisters);

      if (m_powerRegisters.Count == 0) {
        return bResult;
      }

      if (m_it8XXXFinder == null) {
        m_it8XXXFinder = new IT8XXXFinder();
      }

      bFound = m_it8XXXFinder.Find(out m_voltageManager);
      if (!bFound) {
        return bResult;
      }

      bResult = (m_voltageManager != null);
      return bResult;
    }

    /// <summary>
    /// Only the AM4 socket has a placement table; every other socket returns false with an empty
    /// list.
    /// </summary>
    private Boolean RetrievePowerRegister4AmdPlatform(UInt32 processorSignature, ref List<PowerRegister> pCurrentPowerRegisters)
    {
      Boolean bResult = false;

      AmdCodeNames codeName = AmdCodeNames.Unknown;
      AmdSocketTypes socketType = AmdSocketTypes.Unknown;
      AmdBasePowerRegisterPlacementManagement powerRegisterPlacement = null;

      if (pCurrentPowerRegisters == null) {
        return bResult;
      }

      if (pCurrentPowerRegisters.Count > 0) {
        pCurrentPowerRegisters.Clear();
      }

      AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
      switch (socketType) {
        case AmdSocketTypes.AM4:
          powerRegisterPlacement = new AmdAm4SeriesPowerRegisterPlacementManagement();
          bResult = powerRegisterPlacement.Read(ref pCurrentPowerRegisters);
          break;
        default:
          bResult = false;
          break;
      }

      return bResult;
    }

    #endregion
  }
}
