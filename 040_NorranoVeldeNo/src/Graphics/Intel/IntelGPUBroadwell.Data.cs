using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics.Intel
{
    /// <summary>
    /// The other half of IntelGPUBroadwell: the tuning-list read that the Intel graphics managers
    /// of this generation do not offer (OverclockControl reads Intel graphics through
    /// GetFrequency only), as Graphics/IntelGPUHaswell does.
    /// </summary>
    partial class IntelGPUBroadwell
    {
        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }
    }
}
