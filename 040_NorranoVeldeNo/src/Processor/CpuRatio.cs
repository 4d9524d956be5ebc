using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// Base of the processor ratio managers (Processor/Intel, Processor/Intel/Ratio,
    /// Processor/Amd, Processor/Amd/Ratio): the core and thread counts and the maximum non-turbo
    /// ratio a manager reads from its processor, and the ratio calls the overclock controls make.
    /// </summary>
    public abstract class CpuRatio
    {
        public uint CoreCount { get; protected set; }
        public uint ThreadCount { get; protected set; }
        public uint MaximumNonTurboRatio { get; protected set; }

        public abstract void GetRatio(ref List<TuningConfigData> pTunningConfigDatas);
        public abstract void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange);
        public abstract void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem);
        public abstract void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem);
        public abstract void SetSavingMode(int iMode, int threadcount);
        public abstract void SetSavingMode(int iMode);

        /// <summary>
        /// Ratio with a second (small-core or boost) ratio; a manager without one changes nothing.
        /// </summary>
        public virtual void SetRatio(uint ratioValue, uint secondRatioValue, out bool bRebootSystem)
        {
            bRebootSystem = false;
        }

        /// <summary>
        /// The uncore ratio list; a manager without uncore control (CPU/'s older managers) adds no
        /// entries and changes nothing.
        /// </summary>
        public virtual void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
        }

        public virtual void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }

        /// <summary>
        /// The uncore ratio as one value; a manager without uncore control reports 0 and no range.
        /// </summary>
        public virtual void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            pRatioValue = 0;
        }

        public virtual void SetUncoreRatio(uint newUncoreRatio)
        {
        }

        /// <summary>
        /// Per-core ratios; a manager without them adds no entries.
        /// </summary>
        public virtual void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
        }

        public virtual void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }
    }
}
