namespace Norrano.VeldeNo.Overclock.PowerManagement.PowerProtection;

using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.Protections;

/// <summary>
/// The direct collector.
/// </summary>
internal class PowerProtectionDirectManagement : PowerProtectionManagementBase
{
    private PowerManagementBase m_voltageManager;

    /// <summary>
    /// Initializes a new instance of the <see cref = "PowerProtectionDirectManagement" /> class.
    /// </summary>
    public PowerProtectionDirectManagement()
    {
        // One platform read returns every protection type. GetData filters that result by type.
        m_voltageManager = new PlatformFaultProtectionManagement();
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
    /// Gets the data.
    /// </summary>
    /// <param name = "controlType">The control type.</param>
    /// <param name = "pTunningConfigDatas"> The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public override bool GetData(PowerProtectionTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
    {
        bool status = false;
        List<TuningConfigData> pTunningConfigDatasTemp = null;
        TuningConfigDataType newControlType = TuningConfigDataType.None;

        pTunningConfigDatasTemp = new List<TuningConfigData>();
        if (pTunningConfigDatas == null)
        {
            return status;
        }

        if (pTunningConfigDatas.Count > 0)
        {
            pTunningConfigDatas.Clear();
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // Reads into a temporary list, so the caller's list receives only entries of the requested
        // type.
        status = m_voltageManager.Read(ref pTunningConfigDatasTemp);
        if (!status)
        {
            return status;
        }

        // An empty read returns true while leaving the caller's list empty.
        if (pTunningConfigDatasTemp.Count == 0)
        {
            return status;
        }

        // Converts the protection type to a config data type so items can be compared by Type.
        newControlType = PowerProtectionTypesConvertor.To(controlType);
        foreach (TuningConfigData item in pTunningConfigDatasTemp)
        {
            if (item.Type == newControlType)
            {
                pTunningConfigDatas.Add(item);
            }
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

        if (newSaveTunningConfigDatas.Count == 0)
        {
            return status;
        }

        if (!this.IsSupported)
        {
            return status;
        }

        // The controlType argument is not used. The whole list is passed to Write as is.
        status = m_voltageManager.Write(newSaveTunningConfigDatas);
        return status;
    }
}
