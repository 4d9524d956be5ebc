/*
 * Holds seven byte-sized settings for a fan's automatic mode, namely three temperature limits,
 * start PWM, control, delta temperature and target zone, with a copy method and field-by-field
 * equality. The class only stores values; nothing here reads or writes hardware.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    public class SmartGuardianFanAutomaticModeRegister: IEquatable<SmartGuardianFanAutomaticModeRegister>
    {
        #region Constructors...
        /// <summary>
        /// Every field starts at 0, the same value a default byte would have.
        /// </summary>
        public SmartGuardianFanAutomaticModeRegister()
        {
            this.TemperatureLimitValueOfOff = 0;
            this.TemperatureLimitValueOfFanStart = 0;
            this.TemperatureLimitValueOfFullSpeed = 0;
            this.StartPwm = 0;
            this.Control = 0;
            this.DeltaTemperature = 0;
            this.TargetZone = 0;
        }
        #endregion

        #region Properties...
        public byte TemperatureLimitValueOfOff { get; set; }
        public byte TemperatureLimitValueOfFanStart { get; set; }
        public byte TemperatureLimitValueOfFullSpeed { get; set; }
        public byte StartPwm { get; set; }
        public byte Control { get; set; }
        public byte DeltaTemperature { get; set; }
        public byte TargetZone { get; set; }
        #endregion

        #region Public methods...
        /// <summary>
        /// Returns a separate instance with all seven fields copied; the result is typed object, so
        /// callers cast it back before use.
        /// </summary>
        public object Clone()
        {
            return new SmartGuardianFanAutomaticModeRegister()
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
        /// Compares the seven fields in declaration order and returns false at the first
        /// difference, true only when all match. other must not be null, since its properties are
        /// read without a check.
        /// </summary>
        public bool Equals(SmartGuardianFanAutomaticModeRegister other)
        {
            bool bResult = false;

            if (this.TemperatureLimitValueOfOff != other.TemperatureLimitValueOfOff)
            {
                return bResult;
            }

            if (this.TemperatureLimitValueOfFanStart != other.TemperatureLimitValueOfFanStart)
            {
                return bResult;
            }

            if (this.TemperatureLimitValueOfFullSpeed != other.TemperatureLimitValueOfFullSpeed)
            {
                return bResult;
            }

            if (this.StartPwm != other.StartPwm)
            {
                return bResult;
            }

            if (this.Control != other.Control)
            {
                return bResult;
            }

            if (this.DeltaTemperature != other.DeltaTemperature)
            {
                return bResult;
            }

            if (this.TargetZone != other.TargetZone)
            {
                return bResult;
            }

            bResult = true;
            return bResult;
        }
        #endregion
    }
}
