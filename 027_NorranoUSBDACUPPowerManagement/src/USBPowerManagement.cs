/*
 * Picks once, in the constructor, which VoltageManagementBase implementation serves the USB
 * voltage settings, and forwards Read and Write to it. On Intel, the code names listed in the
 * switch get EasyUsbVoltageManagement and every other code name gets UsbVoltageH2RamManagement. On
 * AMD, the listed socket types get EasyUsbVoltageManagement and every other socket gets
 * UsbVoltageDirectManagement. A vendor other than these two, or a zero processor signature, leaves
 * no manager, so IsSupported is false and both operations return false.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;

namespace Norrano.USBDACUP.PowerManagement
{
  public class USBPowerManagement : IUSBPowerManagement
  {
    /// <summary>
    /// Set only during construction; while it is null, every operation reports failure.
    /// </summary>
    private VoltageManagementBase m_voltageManager;

    public USBPowerManagement()
    {
      ProcessorVendors manufacturerVersion = ProcessorVendors.Intel;
      UInt32 processorSignature = 0;

      // The results of the init helpers are not checked; support is judged later through
      // IsSupported.
      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturerVersion, out processorSignature);
      switch (manufacturerVersion) {
        case ProcessorVendors.Intel:
          InitIntelPowerProtectionManagementObject(processorSignature);
          break;
        case ProcessorVendors.Amd:
          InitAmdPowerProtectionManagementObject(processorSignature);
          break;
        default:
          break;
      }
    }

    #region Properties
    public bool IsSupported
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
    /// Clears the caller's list first; on a supported platform the result is whatever the chosen
    /// manager's GetData returns.
    /// </summary>
    public bool Read(ref List<TuningConfigData> pTunningConfigDatas)
    {
      bool bResult = false;

      if (pTunningConfigDatas == null)
        return bResult;
      if (pTunningConfigDatas.Count > 0)
        pTunningConfigDatas.Clear();

      if (!IsSupported) {
        return bResult;
      }

      bResult = m_voltageManager.GetData(ref pTunningConfigDatas);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }

    /// <summary>
    /// An empty list is refused; otherwise the result is the chosen manager's SetData result.
    /// </summary>
    public bool Write(List<SaveTunningConfigData> newSaveTunningConfigDatas)
    {
      bool bResult = false;

      if (newSaveTunningConfigDatas.Count == 0) {
        return bResult;
      }

      if (!IsSupported) {
        return bResult;
      }

      bResult = m_voltageManager.SetData(ref newSaveTunningConfigDatas);
      if (!bResult) {
        return bResult;
      }

      return bResult;
    }
    #endregion

    #region Helper Functions
    private bool InitIntelPowerProtectionManagementObject(UInt32 processorSignature)
    {
      bool bResult = false;

      if (processorSignature == 0)
        return bResult;

      IntelCodeNames codeName;
      IntelCPUParser.ToCodeName(processorSignature, out codeName);
      switch (codeName) {
        case IntelCodeNames.Nehalem:
        case IntelCodeNames.Westmere:
        case IntelCodeNames.SandyBridge:
        case IntelCodeNames.IvyBridge:
        case IntelCodeNames.Haswell:
        case IntelCodeNames.Broadwell:
        case IntelCodeNames.Skylake:
        case IntelCodeNames.KabyLake:
        case IntelCodeNames.CometLake:
        case IntelCodeNames.RocketLake:
        case IntelCodeNames.AlderLake:
          // Only the code names listed above take the firmware-setup path; any other Intel code
          // name, including unrecognised ones, goes to the H2RAM path.
          m_voltageManager = new EasyUsbVoltageManagement( );
          break;
        default:
          m_voltageManager = new UsbVoltageH2RamManagement( );
          break;
      }

      bResult = (m_voltageManager != null);

      return bResult;
    }

    private bool InitAmdPowerProtectionManagementObject(UInt32 processorSignature)
    {
      bool bResult = false;

      AmdCodeNames codeName = AmdCodeNames.Unknown;
      AmdSocketTypes socketType = AmdSocketTypes.Unknown;

      if (processorSignature == 0)
        return bResult;

      AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
      // Only the socket type decides the path here.
      switch (socketType) {
        case AmdSocketTypes.Am2Plus:
        case AmdSocketTypes.AM3:
        case AmdSocketTypes.AM3Plus:
        case AmdSocketTypes.AM4:
        case AmdSocketTypes.TR4:
          m_voltageManager = new EasyUsbVoltageManagement();
          break;
      }

      // The switch assigns a manager only for the listed sockets, so a null manager at this point
      // sends AMD to the direct manager.
      bResult = (m_voltageManager != null);
      if (bResult)
        return bResult;

      m_voltageManager = new UsbVoltageDirectManagement();

      bResult = (m_voltageManager != null);

      return bResult;
    }
    #endregion

  }
}
