using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard.Amd
{
    /// <summary>
    /// Provides various information regarding current P-State.
    /// </summary>
    internal struct ADLPMActivity
    {
        /// <summary>
        /// Numbers of members
        /// </summary>
        public int Size;
        /// <summary>
        /// Current engine clock.
        /// </summary>
        public int EngineClock;
        /// <summary>
        /// Current memory clock.
        /// </summary>
        public int MemoryClock;
        /// <summary>
        /// Current Core voltage. (GPU voltage.)
        /// </summary>
        public int Vddc;
        /// <summary>
        /// GPU utilization.
        /// </summary>
        public int ActivityPercent;
        /// <summary>
        /// Performance level index.
        /// </summary>
        public int CurrentPerformanceLevel;
        /// <summary>
        /// Current PCIE bus speed
        /// </summary>
        public int CurrentBusSpeed;
        /// <summary>
        /// Current PCIE bus # of lanes
        /// </summary>
        public int CurrentBusLanes;
        /// <summary>
        /// Maximum possible PCIE bus # of lanes
        /// </summary>
        public int MaximumBusLanes;
        /// <summary>
        /// Reserved for future use
        /// </summary>
        public int Reserved;
    }
}
