/*
 * Holds a named fan setup: a control mode, a temperature input selection, a config mode, a
 * software operation flag and two SmartFanControlConfig curves, one for fixed mode and one for
 * smart mode. SmartFanMultiCurveConfigConverter picks between the two curves by Mode.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    [Serializable]
    public class SmartFanMultiCurveConfig : IEquatable<SmartFanMultiCurveConfig>
    {
        #region 物件建構式宣告區
        /// <summary>
        /// Both curve configs are created here, so a default instance already has both configs for
        /// Equals and the converter to dereference.
        /// </summary>
        public SmartFanMultiCurveConfig()
        {
            this.Title = string.Empty;
            this.ControlMode = FanSpeedControlModes.Voltage;
            this.TemperatureInputSelection = 0;
            this.Mode = FanConfigMode.SmartFanMode;
            this.SoftwareOperationMode = false;
            this.FixedModeConfig = new SmartFanControlConfig();
            this.SmartModeConfig = new SmartFanControlConfig();
        }
        #endregion

        #region 公開屬性宣告
        public string Title { get; set; }
        public FanSpeedControlModes ControlMode { get; set; }
        public int TemperatureInputSelection { get; set; }
        public FanConfigMode Mode { get; set; }
        public bool SoftwareOperationMode { get; set; }
        public SmartFanControlConfig FixedModeConfig { get; set; }
        public SmartFanControlConfig SmartModeConfig { get; set; }
        #endregion

        #region 公開方法宣告
        /// <summary>
        /// MemberwiseClone copies references, so the clone and the original share the same
        /// FixedModeConfig and SmartModeConfig objects. A change made to a curve through one is
        /// visible through the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public bool Equals(SmartFanMultiCurveConfig other)
        {
            bool bRet = false;

            // The title is compared ignoring case, using the invariant culture. other is
            // dereferenced directly, so it must not be null.
            int cmpRet = string.Compare(this.Title, other.Title, true,
                                        System.Globalization.CultureInfo.InvariantCulture);

            if (cmpRet != 0) { return bRet; }
            if (this.ControlMode != other.ControlMode) { return bRet; }
            if (this.TemperatureInputSelection != other.TemperatureInputSelection) { return bRet; }
            if (this.Mode != other.Mode) { return bRet; }
            if (this.SoftwareOperationMode != other.SoftwareOperationMode) { return bRet; }

            if (!this.SmartModeConfig.Equals(other.SmartModeConfig)) { return bRet; }
            if (!this.FixedModeConfig.Equals(other.FixedModeConfig)) { return bRet; }

            bRet = true;
            return bRet;
        }
        #endregion
    }
}
