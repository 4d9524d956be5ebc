/*
 * Stands in for a CPU family whose integrated graphics has no tuning support here: data and
 * frequency calls always throw NotSupportedException, and Supported keeps its default.
 */
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics
{
    class IntelGPUSandyBridge : IntegratedGPU
    {
        public IntelGPUSandyBridge()
        {
        }

        public override void GetData(ref System.Collections.Generic.List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        public override void GetFrequency(out UInt32 pClockValue)
        {
            throw new NotSupportedException();
        }

        public override void SetFrequency(uint clockValue)
        {
            throw new NotSupportedException();
        }
    }
}
