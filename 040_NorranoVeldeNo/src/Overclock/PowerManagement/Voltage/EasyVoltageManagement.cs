namespace Norrano.VeldeNo.Overclock.PowerManagement.Voltage;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions.Voltage;
using Norrano.VeldeNo.PowerManagement;

/// <summary>
/// The easy voltage collector.
/// </summary>
internal class EasyVoltageManagement : VoltageManagementBase
{
    /// <summary>
    /// Only the constructor sets this. It is still null-checked on every use.
    /// </summary>
    private EasyVoltageRegulator m_easyVoltageManager;

    /// <summary>
    /// Initializes a new instance of the <see cref = "EasyVoltageManagement" /> class.
    /// </summary>
    public EasyVoltageManagement()
    {
        m_easyVoltageManager = new EasyVoltageRegulator();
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
    /// Gets the access type.
    /// </summary>
    public override PowerManagementAccess AccessType
    {
        get
        {
            PowerManagementAccess result = PowerManagementAccess.NotExist;
            if (m_easyVoltageManager == null)
            {
                return result;
            }

            if (!m_easyVoltageManager.IsSupported)
            {
                return result;
            }

            result = PowerManagementAccess.ElppDriverAccess;
            return result;
        }
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name = "pTunningConfigDatas">The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public override bool GetData(ref List<TuningConfigData> pTunningConfigDatas)
    {
        bool status = false;
        if (pTunningConfigDatas == null)
        {
            return status;
        }

        // The caller's list is emptied before the support check, so an unsupported call still
        // clears it.
        if (pTunningConfigDatas.Count > 0)
        {
            pTunningConfigDatas.Clear();
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Any exception from the regulator turns into a false return. The list may be left partly
        // filled.
        try
        {
            m_easyVoltageManager.GetData(ref pTunningConfigDatas);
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
    /// <param name = "pSaveTunningConfigDatas">The p save tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public override bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
        bool status = false;
        if (pSaveTunningConfigDatas == null)
        {
            return status;
        }

        // An empty list counts as a failure, not as a successful write of nothing.
        if (pSaveTunningConfigDatas.Count == 0)
        {
            return status;
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Any exception from the regulator turns into a false return.
        try
        {
            m_easyVoltageManager.SetData(ref pSaveTunningConfigDatas);
            status = true;
        }
        catch
        {
            status = false;
        }

        return status;
    }
}
