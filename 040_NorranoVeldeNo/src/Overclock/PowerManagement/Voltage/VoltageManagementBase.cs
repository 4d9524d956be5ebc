namespace Norrano.VeldeNo.Overclock.PowerManagement.Voltage;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.PowerManagement;

/// <summary>
/// The voltage manager base.
/// </summary>
internal abstract class VoltageManagementBase
{
    /// <summary>
    /// Gets a value indicating whether is supported.
    /// </summary>
    public abstract bool IsSupported
    {
        // Callers check this before GetData or SetData; both return false when it is false.
        get;
    }

    /// <summary>
    /// Gets the access type.
    /// </summary>
    public abstract PowerManagementAccess AccessType
    {
        // Tells which kind of interface the values are read through.
        get;
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name="pTunningConfigDatas">The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public abstract bool GetData(ref List<TuningConfigData> pTunningConfigDatas);

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="pSaveTunningConfigDatas">The p save tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public abstract bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
}
