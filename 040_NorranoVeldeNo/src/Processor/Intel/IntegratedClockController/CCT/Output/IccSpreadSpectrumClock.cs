using System;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT.Output
{
    /// <summary>
    /// Holds the spread spectrum values read from the tool; all start at 0.
    /// </summary>
    internal class IccSpreadSpectrumClock : IEquatable<IccSpreadSpectrumClock>
    {
        public IccSpreadSpectrumClock()
        {
            this.Mode = 0;
            this.Percent = 0;
            this.MaxPercent = 0;
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        public uint Mode { get; set; }

        /// <summary>
        /// Gets or sets the percent.
        /// </summary>
        /// <value>The percent.</value>
        public uint Percent { get; set; }

        /// <summary>
        /// Gets or sets the maximum percent.
        /// </summary>
        /// <value>The maximum percent.</value>
        public uint MaxPercent { get; set; }
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public bool Equals(IccSpreadSpectrumClock other)
        {
            bool isSame = false;
            if (this.Mode != other.Mode)
            {
                return isSame;
            }
            if (this.Percent != other.Percent)
            {
                return isSame;
            }
            if (this.MaxPercent != other.MaxPercent)
            {
                return isSame;
            }
            isSame = true;
            return isSame;
        }
    }
}
