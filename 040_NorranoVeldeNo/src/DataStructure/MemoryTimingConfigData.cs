/*
 * Raw description of one memory timing register on a channel: its current raw value and the ranges
 * of values it may take.
 */
using System.Collections.Generic;

namespace Norrano.VeldeNo.DataStructure
{
    /// <summary>
    /// Values are scaled integers; the converter divides them by Precision, treating 0 as 1, to get
    /// the displayed number.
    /// </summary>
    public class MemoryTimingValueRange 
    {
        public int Precision { get; set; }
        public int BaseValue { get; set; }
        public int Increment { get; set; }
        public int MaximumValue { get; set; }
    }

    public class MemoryTimingConfigData
    {
        public MemoryTimingConfigData()
        {
            this.ValueRanges = new List<MemoryTimingValueRange>();
            this.CurrentValue= 0;
            this.IsEditable = false;
        }

        #region Properties
        public MemoryChannel Channel { get; set; }
        public MemoryRegister Register { get; set; }
        public string Hint { get; set; }
        public List<MemoryTimingValueRange> ValueRanges { get; set; }
        public int CurrentValue { get; set; }
        public int ChannelIndex { get; set; }
        public bool IsEditable { get; set; }
        #endregion Properties
    }
}
