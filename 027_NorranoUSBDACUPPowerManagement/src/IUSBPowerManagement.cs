using System.Collections.Generic;

using Norrano.VeldeNo.Common;

namespace Norrano.USBDACUP.PowerManagement
{
    /// <summary>
    /// The USB DAC-UP port voltages: whether the board has a way to them, reading them as tuning
    /// items and writing new values.
    /// </summary>
    public interface IUSBPowerManagement
    {
        bool IsSupported { get; }

        bool Read(ref List<TuningConfigData> pTunningConfigDatas);

        bool Write(List<SaveTunningConfigData> newSaveTunningConfigDatas);
    }
}
