/*
 * Abstract base shared by the fan-detection classes. Subclasses fill in support, generation and
 * control count, and implement a setup/reset pair that changes fan control settings and reports
 * success as a bool.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using EnvironmentCommon = Norrano.EnvironmentControl.Common;
    using Fan = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using FanModule = Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
    using FanProfile = Norrano.SIV.Profile.CoolingDevice.Fan;

    public abstract class ControlFanFindBase
    {
        #region define object data field and property

        public bool IsSupported { get; protected set; }
        public Fan.FanControlGenerations SmartFanControlGeneration { get; protected set; }
        /// <summary>
        /// Unlike the other two properties, this setter is public, so callers outside the hierarchy
        /// can overwrite the count.
        /// </summary>
        public int FanControlCount { get; set; }

        #endregion

        #region override virtual interface

        public abstract bool SetupDetectingFan(int targetFanControlIndex4FullSpeed);
        public abstract bool ResetDetectingFan();

        #endregion
    }
}
