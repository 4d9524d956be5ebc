/*
 * Adapts EasyUsbVoltageRegulator to the VoltageManagementBase contract, adding argument checks,
 * the support check and exception handling, while the regulator itself reads and writes the
 * settings.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions.Voltage;
using System.Collections.Generic;

namespace Norrano.USBDACUP.PowerManagement
{
  public class EasyUsbVoltageManagement : VoltageManagementBase
  {
    private EasyUsbVoltageRegulator m_easyVoltageManager;

    public EasyUsbVoltageManagement()
    {
      m_easyVoltageManager = new EasyUsbVoltageRegulator();
    }

    #region Properties

    public override bool IsSupported
    {
      get
      {
        bool bResult = false;

        if (m_easyVoltageManager == null) {
          return bResult;
        }

        bResult = m_easyVoltageManager.IsSupported;
        return bResult;
      }
    }
    #endregion

    #region Public Operations

    /// <summary>
    /// The list is cleared before anything else, so stale entries never remain. True means only
    /// that the regulator call did not throw, even if it added nothing.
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

      try {
        m_easyVoltageManager.GetData(ref pTunningConfigDatas);
        bResult = true;
      } catch {
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// Null or empty requests are refused before the regulator is touched; an exception from the
    /// regulator returns false.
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

      try {
        m_easyVoltageManager.SetData(ref pSaveTunningConfigDatas);
        bResult = true;
      } catch {
        bResult = false;
      }

      return bResult;
    }

    #endregion

  }
}
