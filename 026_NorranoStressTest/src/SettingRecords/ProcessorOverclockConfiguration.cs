/*
 * Describes one overclocking setup: a base clock, a per-core list of ratios and a core voltage.
 * ProcessorSettingRecord reads and writes it through a configuration streamer and fills CoreRatio
 * with one entry per core.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;
using System.Collections.Generic;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion  // StyleCop

namespace Norrano.StressTest.SettingRecords
{
    public class ProcessorOverclockConfiguration : IEquatable<ProcessorOverclockConfiguration>
    {
        // Constructors
        public ProcessorOverclockConfiguration()
        {
            this.BaseClock = 0.0;
            this.CoreRatio = new List<uint>();
            this.VCore = 0.0;
        }

        public double BaseClock
        {
            get;
            set;
        }

        public List<uint> CoreRatio
        {
            get;
            set;
        }

        public double VCore
        {
            get;
            set;
        }

        public object Clone()
        {
            // MemberwiseClone copies the CoreRatio reference, so the clone and the original share
            // one list, and changing a ratio in either shows in both.
            return this.MemberwiseClone(); // System::Object // A shallow copy of the current object.
        }

        /// <summary>
        /// other and both CoreRatio lists must be non-null. The element loop runs only when the
        /// counts match, and it returns false at the first differing index: [45, 45] against [45,
        /// 46] fails at index 1. Two empty lists count as equal.
        /// </summary>
        public bool Equals(ProcessorOverclockConfiguration other)
        {
            bool result = false;

            if (this.BaseClock != other.BaseClock)
            {
                return result;
            }

            if (this.VCore != other.VCore)
            {
                return result;
            }

            if (this.CoreRatio.Count != other.CoreRatio.Count)
            {
                return result;
            }

            result = true;

            // ReSharper disable once ForCanBeConvertedToForeach
            for (int i = 0; i < this.CoreRatio.Count; i++)
            {
                if (this.CoreRatio[i] != other.CoreRatio[i])
                {
                    result = false;
                    break;
                }
                else
                {
                    result = true;
                }
            }

            if (result == false)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
