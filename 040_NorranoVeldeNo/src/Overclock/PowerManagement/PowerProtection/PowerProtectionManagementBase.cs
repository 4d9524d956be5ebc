namespace Norrano.VeldeNo.Overclock.PowerManagement.PowerProtection;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;

/// <summary>
/// The power protection manager base.
/// </summary>
internal abstract class PowerProtectionManagementBase
{
    /// <summary>
    /// Gets a value indicating whether is supported.
    /// </summary>
    public abstract bool IsSupported
    {
        get;
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name="controlType">The control type.</param>
    /// <param name="pTunningConfigDatas">The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public abstract bool GetData(PowerProtectionTypes controlType, ref List<TuningConfigData> pTunningConfigDatas);

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="controlType">The control type.</param>
    /// <param name="newSaveTunningConfigDatas">The new save tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public abstract bool SetData(PowerProtectionTypes controlType, List<SaveTunningConfigData> newSaveTunningConfigDatas);
}
