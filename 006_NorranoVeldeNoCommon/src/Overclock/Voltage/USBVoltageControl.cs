/*
 * Declares contracts for checking support, reading tuning values into a list, writing saved tuning
 * values, raising a change event, and refreshing.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock;

namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    public interface IUSBVoltageControl
    {
        bool IsSupport();

        void GetData(ref List<TuningConfigData> pTunningConfigDatas);

        void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
    }

    public interface IUSBVoltageControlEventHandler
    {
        event EventHandler Changed;
    }

    /// <summary>
    /// Combines the control and change-event contracts and adds Refresh.
    /// </summary>
    public interface IUSBVoltageControlWrapper : IUSBVoltageControl, IUSBVoltageControlEventHandler
    {
        void Refresh();
    }
}
