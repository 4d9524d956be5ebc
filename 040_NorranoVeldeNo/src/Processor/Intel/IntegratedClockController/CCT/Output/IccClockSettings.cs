/*
 * Holds one snapshot of the base clock settings as read from the tool: frequencies in Hz, flags,
 * and spread spectrum values in a nested object. Fields the output did not supply stay 0. Clone is
 * shallow, so the original and the copy share one ssc object, and a change made through either is
 * seen by both.
 */
using System;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT.Output
{
    internal class IccClockSettings : IEquatable<IccClockSettings>, ICloneable
    {
        public IccClockSettings()
        {
            this.Frequency = 0;
            this.UserFrequency = 0;
            this.MaxFrequency = 0;
            this.MinFrequency = 0;
            this.CurrentFlags = 0;
            this.SupportFlags = 0;
            // ssc is created here so the parser can write its fields directly without a null
            // check.
            this.ssc = new IccSpreadSpectrumClock();
        }

        public uint Frequency { get; set; }
        public uint UserFrequency { get; set; }
        public uint MaxFrequency { get; set; }
        public uint MinFrequency { get; set; }
        public uint CurrentFlags { get; set; }
        public uint SupportFlags { get;set;}
        public IccSpreadSpectrumClock ssc { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public bool Equals(IccClockSettings other)
        {
            bool isSame = false;
            // Returns false at the first differing field; equal only when all six numbers and
            // ssc's three values match.
            if (this.Frequency != other.Frequency)
            {
                return isSame;
            }
            if (this.UserFrequency != other.UserFrequency)
            {
                return isSame;
            }
            if (this.MaxFrequency != other.MaxFrequency)
            {
                return isSame;
            }
            if (this.MinFrequency != other.MinFrequency)
            {
                return isSame;
            }
            if (this.CurrentFlags != other.CurrentFlags)
            {
                return isSame;
            }
            if (this.SupportFlags != other.SupportFlags)
            {
                return isSame;
            }
            if (!this.ssc.Equals(other.ssc))
            {
                return isSame;
            }
            isSame = true;
            return isSame;
        }
    }
}
