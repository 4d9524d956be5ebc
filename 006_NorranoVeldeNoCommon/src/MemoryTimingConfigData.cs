/*
 * Serializable data for one memory timing register: its channel, register, hint, raw current value
 * and editability. It also holds a list of value ranges, each covering raw values from BaseValue
 * to MaximumValue in steps of Increment. MemoryTimingConfigDataConverter divides these values by
 * Precision, treating 0 as 1, to build the display options of a control entry.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common
{
    [Serializable]
    public class MemoryTimingValueRange
    {
        public int Precision
        {
            get;
            set;
        }
        public int BaseValue
        {
            get;
            set;
        }
        public int Increment
        {
            get;
            set;
        }
        public int MaximumValue
        {
            get;
            set;
        }
    }

    [Serializable]
    public class MemoryTimingConfigData
    {
        /// <summary>
        /// Starts with an empty range list, so converters can enumerate ValueRanges without a null
        /// check. Channel and Register keep their enums' 0 values, ChannelMutual and tCL_A.
        /// </summary>
        public MemoryTimingConfigData()
        {
            ValueRanges = new List<MemoryTimingValueRange>();
            CurrentValue = 0;
            ChannelIndex = 0;
            IsEditable = false;
        }
        public MemoryChannel Channel
        {
            get;
            set;
        }
        public MemoryRegister Register
        {
            get;
            set;
        }
        public string Hint
        {
            get;
            set;
        }
        public List<MemoryTimingValueRange> ValueRanges
        {
            get;
            set;
        }
        public int CurrentValue
        {
            get;
            set;
        }
        public int ChannelIndex
        {
            get;
            set;
        }
        public bool IsEditable
        {
            get;
            set;
        }
    }
}
