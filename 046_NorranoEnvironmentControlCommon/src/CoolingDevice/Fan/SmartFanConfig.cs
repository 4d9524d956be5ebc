/*
 * Holds serializable fan-curve settings and two event argument types. SmartFanConfig groups a
 * title, a control mode, a temperature input, a config mode and a software monitor switch with one
 * fixed-mode curve and a list of smart-mode curves. Each curve is a SmartGuardianFanConfig,
 * described by byte temperature limits, a start PWM, a float slope and zone values, with support
 * for copying and field-by-field comparison. SmartGuardianFanConfigCollection is a plain list of
 * such curves.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// Carries a single flag that reports whether calibration is on.
    /// </summary>
    public class CalibrateStatusChangedEventArgs : EventArgs
    {
        #region 屬性宣告
        public bool CalibrateStatus { get; set; }
        #endregion
    }

    public class FanSpeedControlModeChangedEventArgs : EventArgs
    {
        #region 屬性宣告
        public FanSpeedControlModes FanSpeedControlMode { get; set; }
        #endregion
    }

    [Serializable]
    public class SmartFanConfig
    {
        #region 屬性宣告
        public string Title { get; set; }
        public FanSpeedControlModes ControlMode { get; set; }
        public FanTemperatureInput TemperatureInput { get; set; }
        public FanConfigMode Mode { get; set; }
        public bool SwHardwareMonitor { get; set; }

        public SmartGuardianFanConfig FixedModeConfig { get; set; }
        public SmartGuardianFanConfigCollection SmartModeConfig { get; set; }
        #endregion
    }

    [Serializable]
    public class SmartGuardianFanConfig : IEquatable<SmartGuardianFanConfig>
    {
        #region 物件建構式
        public SmartGuardianFanConfig()
        {
            // Every field starts at zero, so a fresh instance serves as the empty curve that
            // SmartFanControlConfigConverter compares against before it converts a single curve.
            TemperatureLimitValueOfFanOff = 0;
            TemperatureLimitValueOfFanStart = 0;
            TemperatureLimitValueOfFanFullSpeed = 0;
            StartPWM = 0;
            Slope = 0.0f;
            DeltaTemperature = 0;
            TargetZoneBoundary = 0;
            FanSpeed = 0;
        }
        #endregion

        #region 公開屬性宣告區
        public byte TemperatureLimitValueOfFanOff { get; set; }
        public byte TemperatureLimitValueOfFanStart { get; set; }
        public byte TemperatureLimitValueOfFanFullSpeed { get; set; }
        public byte StartPWM { get; set; }
        public float Slope { get; set; }
        public byte DeltaTemperature { get; set; }
        public byte TargetZoneBoundary { get; set; }
        public int FanSpeed { get; set; }
        #endregion

        #region 物件公開方法宣告區
        /// <summary>
        /// Builds a new instance field by field. Every field is a value type, so the copy shares
        /// nothing with the original. The result is typed object, so callers must cast it.
        /// </summary>
        public object Clone()
        {
            return new SmartGuardianFanConfig()
            {
                TemperatureLimitValueOfFanOff = this.TemperatureLimitValueOfFanOff,
                TemperatureLimitValueOfFanStart = this.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFanFullSpeed = this.TemperatureLimitValueOfFanFullSpeed,
                StartPWM = this.StartPWM,
                Slope = this.Slope,
                DeltaTemperature = this.DeltaTemperature,
                TargetZoneBoundary = this.TargetZoneBoundary,
                FanSpeed = this.FanSpeed
            };
        }

        /// <summary>
        /// Compares every curve field, DeltaTemperature included. FanSpeed is never compared, so
        /// two curves that differ only in speed count as equal.
        /// </summary>
        public bool Equals(SmartGuardianFanConfig other)
        {
            return Equals(other, false);
        }

        /// <summary>
        /// Returns false at the first field that differs. When bIgnoreDeltaTemperatureInterval is
        /// set, DeltaTemperature is skipped as well. other is dereferenced directly, so it must not
        /// be null.
        /// </summary>
        public bool Equals(SmartGuardianFanConfig other,
                             bool bIgnoreDeltaTemperatureInterval)
        {
            bool bRet = false;

            if (this.TemperatureLimitValueOfFanOff != other.TemperatureLimitValueOfFanOff) { return bRet; }
            if (this.TemperatureLimitValueOfFanStart != other.TemperatureLimitValueOfFanStart) { return bRet; }
            if (this.TemperatureLimitValueOfFanFullSpeed != other.TemperatureLimitValueOfFanFullSpeed) { return bRet; }
            if (this.StartPWM != other.StartPWM) { return bRet; }
            if (this.Slope != other.Slope) { return bRet; }
            if (!bIgnoreDeltaTemperatureInterval && this.DeltaTemperature != other.DeltaTemperature) { return bRet; }
            if (this.TargetZoneBoundary != other.TargetZoneBoundary) { return bRet; }

            bRet = true;
            return bRet;
        }
        #endregion
    }

    /// <summary>
    /// Adds no members of its own. SmartFanControlConfigConverter reads index 0 as the base curve
    /// and each later entry as an extra segment.
    /// </summary>
    [Serializable]
    public class SmartGuardianFanConfigCollection : List<SmartGuardianFanConfig>
    {

    }
}
