/*
 * Adds a start PWM number to the fan-start temperature limit and slope fields inherited from the
 * base type. Clone makes an independent instance holding the same three values, and Equals
 * compares those three values field by field.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM
{
    /// <summary>
    /// 
    /// </summary>
    public class ITH2RamFanExtraVectorUnionOffset : ITH2RamFanExtraVectorOffset, IEquatable<ITH2RamFanExtraVectorUnionOffset>
    {
        /// <summary>
        /// 
        /// </summary>
        public ITH2RamFanExtraVectorUnionOffset()
        {
            // A new instance starts with the inherited limit and slope and the start PWM all at
            // zero.
            TemperatureLimitValueOfFanStart = 0x00;

            Slop = 0x00;

            StartPWM = 0x00;
        }

        /// <summary>
        /// 
        /// </summary>
        public Int32 StartPWM { get; set; }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Builds a new instance and copies the two inherited fields and StartPWM into it. The
            // return type is object, so callers cast the result back.
            return
                new ITH2RamFanExtraVectorUnionOffset()
                {
                    TemperatureLimitValueOfFanStart = TemperatureLimitValueOfFanStart,

                    Slop = Slop,

                    StartPWM = StartPWM
                };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ITH2RamFanExtraVectorUnionOffset other)
        {
            // Checks the limit, then the slope, then StartPWM, and returns false at the first
            // difference. It returns true only when all three match. other is read without a null
            // check, so it must not be null.
            bool isEqual = false;

            if (this.TemperatureLimitValueOfFanStart != other.TemperatureLimitValueOfFanStart)
            {
                return isEqual;
            }

            if (this.Slop != other.Slop)
            {
                return isEqual;
            }

            if (this.StartPWM != other.StartPWM)
            {
                return isEqual;
            }

            isEqual = true;

            return isEqual;
        }
    }
}
