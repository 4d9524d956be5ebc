/*
 * Base USB power regulator whose Read and Write do nothing and report false until overridden.
 */
using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB
{
    public class PowerUsbManagementBase : PowerRegulatorBase
    {
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        { return false; }

        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        { return false; }
    }
}
