/*
 * Sets the fan controls into a pattern where one chosen control runs at full duty and every other
 * control at zero, and later restores them from stored profiles. The constructor probes the
 * coordinate-system module once and records support and the control count. SetupDetectingFan
 * applies the pattern, and ResetDetectingFan undoes it by reapplying each control's saved mode
 * setting. Both methods report failure as false rather than throwing.
 */
using System;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using EnvironmentCommon = Norrano.EnvironmentControl.Common;
    using Fan = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using FanModule = Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
    using FanProfile = Norrano.SIV.Profile.CoolingDevice.Fan;

    public class ControlFanFind3rdGeneration : ControlFanFindBase
    {
        private FanModule.SmartGuardianFanControlCoordinateSystemModule m_fanControlManager;
        public ControlFanFind3rdGeneration()
        {
            // These defaults remain if the module reports no support: IsSupported is false,
            // FanControlCount is 0, and HardwareInfo is never read.
            this.IsSupported = false;
            this.SmartFanControlGeneration = Fan.FanControlGenerations.Third;
            this.FanControlCount = 0;

            m_fanControlManager = new FanModule.SmartGuardianFanControlCoordinateSystemModule();
            this.IsSupported = m_fanControlManager.IsSupported;
            if (!this.IsSupported)
            {
                return;
            }
            this.FanControlCount = m_fanControlManager.HardwareInfo.FanControlCount;
        }

        /// <summary>
        /// Applies a fixed-RPM-mode data point set to every control. With three controls and target
        /// 1, controls 0 and 2 get duty 0 and control 1 gets 100. Each duty is converted by ToPwm
        /// with 255.0f and rounded by Convert.ToInt32, and the profile is then built from it with
        /// 90. A target outside 0..count-1 leaves every control at zero duty.
        /// </summary>
        public override bool SetupDetectingFan(int targetFanControlIndex4FullSpeed)
        {
            bool result = false;
            int fanControlCount = 0;
            byte dutyCycle = 0;
            float duty = 0.0f;
            Fan.CoordinateSystem.SmartFanDataPointSet dataPointSetting = null;
            FanProfile.CoordinateSystemDepositary.SmartFanCoordinateSystemProfileModulator profileManager = null;
            try
            {
                profileManager = new FanProfile.CoordinateSystemDepositary.SmartFanCoordinateSystemProfileModulator();
                fanControlCount = m_fanControlManager.HardwareInfo.FanControlCount;
                for (int i = 0; i < fanControlCount; ++i)
                {
                    if (i == targetFanControlIndex4FullSpeed)
                    {
                        dutyCycle = 100;
                    }
                    else
                    {
                        dutyCycle = 0;
                    }
                    duty = Fan.SmartFanDutyCycleConverter.ToPwm(255.0f, dutyCycle);
                    profileManager.GetRPMFixedModeProfile(Convert.ToInt32(duty), 90, out dataPointSetting);
                    m_fanControlManager.Set(i, dataPointSetting);
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        public override bool ResetDetectingFan()
        {
            bool result = false;
            FanProfile.CoordinateSystemDepositary.SmartFanDataPointConfigProfileManagement profileManager = null;
            FanProfile.CoordinateSystemDepositary.SmartFanDataPointConfig dataPointConfig = null;
            int fanControlCount = 0, indexInfModeSetting = 0;

            if (null == m_fanControlManager)
            {
                return result;
            }

            // With no controls there is nothing to restore, and false is returned rather than
            // true.
            if (0 == m_fanControlManager.HardwareInfo.FanControlCount)
            {
                return result;
            }
            fanControlCount = m_fanControlManager.HardwareInfo.FanControlCount;

            try
            {
                // The profile store is sized to the control count. Once created, it is disposed in
                // the finally block on every path.
                profileManager = new FanProfile.CoordinateSystemDepositary.SmartFanDataPointConfigProfileManagement(fanControlCount);
                for (int i = 0; i < fanControlCount; ++i)
                {
                    dataPointConfig = new FanProfile.CoordinateSystemDepositary.SmartFanDataPointConfig();
                    profileManager.Read(i, ref dataPointConfig);
                    // Looks up the setting that matches the stored mode. A result of -1 means no
                    // such setting exists, and that control is left unchanged without making the
                    // method fail.
                    indexInfModeSetting = dataPointConfig.IndexOfModeSettings(dataPointConfig.Mode);
                    if (-1 != indexInfModeSetting)
                    {
                        m_fanControlManager.Set(i, dataPointConfig.ModeSettings[indexInfModeSetting]);
                    }
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (null != profileManager)
                {
                    profileManager.Dispose();
                }
            }
            return result;
        }
    }
}
