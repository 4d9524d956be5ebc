/*
 * Forwards USB voltage reads and writes to a platform regulator chosen by processor vendor in the
 * constructor: an Intel or AMD PowerManagementBase implementation. Other vendors leave the
 * regulator null, so IsSupported is false and both operations return false. GetData and SetData
 * only validate their input and the support flag, then map onto the regulator's Read and Write;
 * they do not catch exceptions.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.Voltage;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;

namespace Norrano.USBDACUP.PowerManagement
{
  public class UsbVoltageDirectManagement : VoltageManagementBase
  {
    /// <summary>
    /// Null for vendors other than Intel and AMD.
    /// </summary>
    PowerManagementBase m_voltageManager;

    public UsbVoltageDirectManagement()
    {
      ProcessorVendors manufacturerVersion = ProcessorVendors.Intel;
      UInt32 processorSignature = 0;
      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturerVersion, out processorSignature);
      switch (manufacturerVersion) {
        case ProcessorVendors.Intel:
          m_voltageManager = new IntelPlatformUsbVoltageRegulator();
          break;
        case ProcessorVendors.Amd:
          m_voltageManager = new AmdPlatformUsbVoltageRegulator();
          break;
        default:
          m_voltageManager = null;
          break;
      }
    }
    #region Properties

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

    /// <summary>
    /// Clears the list before the support check; the result is the regulator's Read result.
    /// </summary>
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

      bResult = m_voltageManager.Read(ref pTunningConfigDatas);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }

    /// <summary>
    /// Null or empty requests are refused; otherwise the list is handed to the regulator's Write,
    /// and its result is returned.
    /// </summary>
    public override bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      bool bResult = false;

      if (pSaveTunningConfigDatas == null) {
        return bResult;
      }

      if (pSaveTunningConfigDatas.Count == 0) {
        return bResult;
      }

      if (!IsSupported) {
        return bResult;
      }

      bResult = m_voltageManager.Write(pSaveTunningConfigDatas);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }

    #endregion

  }
}
