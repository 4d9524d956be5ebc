/*
 * Holds an extended fan vector setting: an enable flag, a start limit, a slope and a start PWM.
 * The parameterless constructor gives a disabled vector with every number at zero. Clone copies
 * all four fields, and Equals compares them all exactly.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    [Serializable]
    public class FanExtraVectorConfigEx : IEquatable<FanExtraVectorConfigEx>
    {
        /// <summary>
        /// Chains to the full constructor, so both constructors go through the same assignments.
        /// </summary>
        public FanExtraVectorConfigEx()
            : this(false, 0, 0, 0)
        {
        }

        /// <summary>
        /// Stores the arguments as given, with no range checks.
        /// </summary>
        public FanExtraVectorConfigEx(bool bEnable,
                                    int newStartLimit, float newSlope, int newStartPWM)
        {
            this.IsEnabled = bEnable;
            this.StartLimit = newStartLimit;
            this.Slope = newSlope;
            this.StartPWM = newStartPWM;
        }

        public bool IsEnabled
        {
            get;
            set;
        }

        public int StartLimit
        {
            get;
            set;
        }

        public Single Slope
        {
            get;
            set;
        }

        public int StartPWM
        {
            get;
            set;
        }

        public object Clone()
        {
            return new FanExtraVectorConfigEx
            {
                IsEnabled = this.IsEnabled,
                StartLimit = this.StartLimit,
                Slope = this.Slope,
                StartPWM = this.StartPWM
            };
        }

        /// <summary>
        /// Compares the four fields in order and stops at the first difference; other must be
        /// non-null.
        /// </summary>
        public bool Equals(FanExtraVectorConfigEx other)
        {
            bool bRest = false;

            if (this.IsEnabled != other.IsEnabled)
            {
                return bRest;
            }

            if (this.StartLimit != other.StartLimit)
            {
                return bRest;
            }

            // Exact float comparison, so a slope recomputed by arithmetic can differ from a stored
            // one.
            if (this.Slope != other.Slope)
            {
                return bRest;
            }

            if (this.StartPWM != other.StartPWM)
            {
                return bRest;
            }

            bRest = true;
            return bRest;
        }
    }
}
