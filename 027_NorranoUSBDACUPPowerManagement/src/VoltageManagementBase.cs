/*
 * Common contract for the USB voltage managers: check IsSupported, then GetData fills tuning
 * entries and SetData applies saved ones, each reporting success as a bool.
 */
using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.USBDACUP.PowerManagement
{
  public abstract class VoltageManagementBase
  {
    public abstract bool IsSupported { get; }
    public abstract bool GetData(ref List<TuningConfigData> pTunningConfigDatas);
    public abstract bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
  }
}
