/*
 * Holds seven independent byte settings with no validation or derived state. Clone makes a
 * member-wise copy, and Equals compares all seven values, so a clone equals its source until
 * either one is changed.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    public class SmartGuardianAutomaticModeRegister : IEquatable<SmartGuardianAutomaticModeRegister>
    {
        /// <summary>
        /// Every setting starts at zero, the same as a byte's default, so any two new instances are
        /// equal.
        /// </summary>
        public SmartGuardianAutomaticModeRegister()
        {
            this.TemperatureLimitValueOfOff = 0;
            this.TemperatureLimitValueOfFanStart = 0;
            this.TemperatureLimitValueOfFullSpeed = 0;
            this.StartPwm = 0;
            this.Control = 0;
            this.DeltaTemperature = 0;
            this.TargetZone = 0;
        }

        /// <summary>
        /// Any byte from 0 to 255 is accepted, and nothing checks the three limits against each
        /// other.
        /// </summary>
        public Byte TemperatureLimitValueOfOff { get; set; }
        public Byte TemperatureLimitValueOfFanStart { get; set; }
        public Byte TemperatureLimitValueOfFullSpeed { get; set; }
        public Byte StartPwm { get; set; }
        public Byte Control { get; set; }
        public Byte DeltaTemperature { get; set; }
        public Byte TargetZone { get; set; }
        /// <summary>
        /// Returns object, so callers must cast the result back to this type; all seven values are
        /// copied and no state is shared.
        /// </summary>
        public object Clone()
        {
            return new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = this.TemperatureLimitValueOfOff,
                TemperatureLimitValueOfFanStart = this.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFullSpeed = this.TemperatureLimitValueOfFullSpeed,
                StartPwm = this.StartPwm,
                Control = this.Control,
                DeltaTemperature = this.DeltaTemperature,
                TargetZone = this.TargetZone
            };
        }

        /// <summary>
        /// Compares the settings in declaration order and returns false at the first one that
        /// differs. A null argument throws NullReferenceException on the first property read
        /// instead of returning false.
        /// </summary>
        public bool Equals(SmartGuardianAutomaticModeRegister other)
        {
            bool result = false;

            if (this.TemperatureLimitValueOfOff != other.TemperatureLimitValueOfOff) {
                return result;
            }
            if (this.TemperatureLimitValueOfFanStart != other.TemperatureLimitValueOfFanStart) {
                return result;
            }
            if (this.TemperatureLimitValueOfFullSpeed != other.TemperatureLimitValueOfFullSpeed) {
                return result;
            }
            if (this.StartPwm != other.StartPwm) {
                return result;
            }
            if (this.Control != other.Control) {
                return result;
            }
            if (this.DeltaTemperature != other.DeltaTemperature) {
                return result;
            }
            if (this.TargetZone != other.TargetZone) {
                return result;
            }

            result = true;
            return result;
        }
    }
}
