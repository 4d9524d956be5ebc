namespace Norrano.VeldeNo.Overclock.PowerManagement.Voltage;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.Voltage;

/// <summary>
/// The voltage direct read manager.
/// </summary>
internal class VoltageDirectManagement : VoltageManagementBase
{
    private PowerManagementBase m_voltageManager;

    /// <summary>
    /// Initializes a new instance of the <see cref = "VoltageDirectManagement" /> class.
    /// </summary>
    public VoltageDirectManagement() : base()
    {
        // Reads and writes go through the platform voltage manager. Support and access type come
        // from it.
        m_voltageManager = new PlatformVoltageManagement();
    }

    /// <summary>
    /// Gets a value indicating whether is supported.
    /// </summary>
    public override bool IsSupported
    {
        get
        {
            bool status = false;
            if (m_voltageManager == null)
            {
                return status;
            }

            status = m_voltageManager.IsSupported;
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
            if (m_voltageManager == null)
            {
                return result;
            }

            // Passes on the inner manager's access type whether or not it is supported.
            result = m_voltageManager.AccessType;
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

        // Empties the caller's list even when the call then fails.
        if (pTunningConfigDatas.Count > 0)
        {
            pTunningConfigDatas.Clear();
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Returns the inner manager's result unchanged.
        status = m_voltageManager.Read(ref pTunningConfigDatas);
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

        if (pSaveTunningConfigDatas.Count == 0)
        {
            // An empty list returns false without calling Write.
            return status;
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Unlike the regulator path, exceptions from Write are not caught here.
        status = m_voltageManager.Write(pSaveTunningConfigDatas);
        return status;
    }
}
