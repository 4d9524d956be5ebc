namespace Norrano.VeldeNo.Overclock.PowerManagement.PowerProtection;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions.Voltage;
using Norrano.VeldeNo.PowerManagement;

/// <summary>
/// The easy power protection collector.
/// </summary>
internal class EasyPowerProtectionManagement : PowerProtectionManagementBase
{
    /// <summary>
    /// Only the constructor sets this.
    /// </summary>
    private EasyVoltagePowerProtectionRegulator m_easyVoltageManager;

    /// <summary>
    /// Initializes a new instance of the <see cref = "EasyPowerProtectionManagement" /> class.
    /// </summary>
    public EasyPowerProtectionManagement()
    {
        m_easyVoltageManager = new EasyVoltagePowerProtectionRegulator();
    }

    /// <summary>
    /// Gets a value indicating whether is supported.
    /// </summary>
    public override bool IsSupported
    {
        get
        {
            bool status = false;
            if (m_easyVoltageManager == null)
            {
                return status;
            }

            status = m_easyVoltageManager.IsSupported;
            return status;
        }
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name = "controlType">The control type.</param>
    /// <param name = "pTunningConfigDatas"> The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public override bool GetData(PowerProtectionTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
    {
        bool status = false;
        if (pTunningConfigDatas == null)
        {
            return status;
        }

        // The caller's list is cleared before the support check.
        if (pTunningConfigDatas.Count > 0)
        {
            pTunningConfigDatas.Clear();
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Any exception from the regulator becomes false, and the list may be partly filled.
        try
        {
            m_easyVoltageManager.GetData(controlType, ref pTunningConfigDatas);
            status = true;
        }
        catch
        {
            status = false;
        }

        return status;
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name = "controlType">The control type.</param>
    /// <param name = "newSaveTunningConfigDatas"> The new save tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public override bool SetData(PowerProtectionTypes controlType, List<SaveTunningConfigData> newSaveTunningConfigDatas)
    {
        bool status = false;
        if (newSaveTunningConfigDatas == null)
        {
            return status;
        }

        // An empty list returns false without writing anything.
        if (newSaveTunningConfigDatas.Count == 0)
        {
            return status;
        }

        if (!this.IsSupported)
        {
            return status;
        }

        try
        {
            m_easyVoltageManager.SetData(controlType, ref newSaveTunningConfigDatas);
            status = true;
        }
        catch
        {
            status = false;
        }
        
        return status;
    }
}
