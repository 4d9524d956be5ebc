/*
 * Declares voltage control: a support check, reading tuning data into a caller's list, writing
 * saved entries back, and a change event.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    public interface IVoltageControl
    {
        bool IsSupport();
        void GetData(ref List<TuningConfigData> pTunningConfigDatas);
        void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
    }
    public interface IVoltageControlEventHandler
    {
        event EventHandler Changed;
    }
}
