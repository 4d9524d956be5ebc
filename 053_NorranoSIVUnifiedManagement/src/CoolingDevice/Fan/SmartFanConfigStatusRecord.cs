using System;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// One fan's record in SmartFanConfigStatusCollection: what was last written to its
    /// controller (mode, slope index, fan start temperatures) and when. Used by the
    /// SmartFanConfigStatus*GenerationManagement classes and the managers' GetLog.
    /// </summary>
    public class SmartFanConfigStatus : ICloneable
    {
        public SmartFanConfigStatus()
        {
            Title = string.Empty;
            SlopeIndex = -1;
            FanStartTemperatureLimitValues = string.Empty;
            LastUpdateTime = DateTime.Now;
            PreviousUpdateTime = LastUpdateTime;
        }

        public string Title { get; set; }

        public FanConfigMode Mode { get; set; }

        /// <summary>
        /// The fan's speed follows software hardware monitoring rather than the controller alone.
        /// </summary>
        public bool SwHardwareMonitor { get; set; }

        /// <summary>
        /// Index of the curve section last written; -1 when none is recorded.
        /// </summary>
        public int SlopeIndex { get; set; }

        /// <summary>
        /// The fan start temperatures of the curve, comma separated.
        /// </summary>
        public string FanStartTemperatureLimitValues { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public DateTime PreviousUpdateTime { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
