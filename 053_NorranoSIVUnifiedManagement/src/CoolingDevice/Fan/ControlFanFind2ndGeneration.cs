/*
 * Fan-finding helper built on SmartGuardianFanControlModule. SetupDetectingFan drives one chosen
 * fan control at full duty and stops all the others, so a user can see which physical fan it is.
 * ResetDetectingFan then puts back each fan's saved profile. The constructor records support and
 * the fan control count that both methods loop over.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
    using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
    using SmartFanMultiCurveConfigProfileModulator = Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary.SmartFanMultiCurveConfigProfileModulator;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;

    public class ControlFanFind2ndGeneration : ControlFanFindBase
    {
        #region variables
        SmartGuardianFanControlModule m_fanControlManager = null;
        #endregion

        #region constructor
        public ControlFanFind2ndGeneration()
        {
            this.IsSupported = false;
            this.SmartFanControlGeneration = FanControlGenerations.First;

            this.FanControlCount = 0;
            this.m_fanControlManager = new SmartGuardianFanControlModule();

            // FanControlCount is read only when the module is supported, and stays 0 otherwise.
            this.IsSupported = this.m_fanControlManager.IsSupported;

            if (false == this.IsSupported)
            {
                return;
            }

            this.FanControlCount = m_fanControlManager.FanControlCount;
        }
        #endregion

        #region methods
        /// <summary>
        /// Gives every fan control a fixed-RPM profile: 100% duty for the target index and 0% for
        /// all the others. An index outside 0 to FanControlCount-1 therefore sets every fan to 0%.
        /// </summary>
        public override bool SetupDetectingFan(int targetFanControlIndex4FullSpeed )
        {
            bool bRet = false;
            int nMaxFanControlCount = 0;
            byte nDutyCycle = 0;
            float nPwmValue = 0.0f;
            SmartFanControlConfig rpmFixedSafeModeConfig = null;
            SmartFanMultiCurveConfigProfileModulator multiCurveConfigModulator = null;


            try
            {
                multiCurveConfigModulator = new SmartFanMultiCurveConfigProfileModulator();
                nMaxFanControlCount = this.m_fanControlManager.FanControlCount;
                for (int i = 0; i < nMaxFanControlCount; ++i)
                {
                    if (i == targetFanControlIndex4FullSpeed)
                    {
                        nDutyCycle = 100;
                    }
                    else
                    {
                        nDutyCycle = 0;
                    }

                    // The duty percentage is turned into a PWM value with 255.0f as the scale
                    // argument. Convert.ToInt32 then rounds it to the nearest integer, with halves
                    // going to the even number, before the fixed-mode profile is built.
                    nPwmValue = SmartFanDutyCycleConverter.ToPwm(255.0f, nDutyCycle);
                    multiCurveConfigModulator.GetRPMFixedModeProfile(Convert.ToInt32(nPwmValue), out rpmFixedSafeModeConfig);

                    // Fans are set one at a time, so an exception partway through leaves the
                    // earlier fans already changed while the method returns false.
                    this.m_fanControlManager.Set(i, rpmFixedSafeModeConfig);
                }

                bRet = true;
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Restores every fan control from the saved multi-curve profile at its index. This is
        /// meant to be called after SetupDetectingFan. A null module or zero fan controls return
        /// false without any change.
        /// </summary>
        public override bool ResetDetectingFan()
        {
            bool bRet = false;
            SmartFanMultiCurveConfigProfileManagement multiCurveConfigProfileManagement = null;
            SmartFanMultiCurveConfig profileConfig = null;
            int nFanControlCounts = 0;

            if (null == this.m_fanControlManager)
            {
                return bRet;
            }

            if (0 == this.m_fanControlManager.FanControlCount)
            {
                return bRet;
            }

            nFanControlCounts = this.m_fanControlManager.FanControlCount;

            try
            {
                multiCurveConfigProfileManagement = new SmartFanMultiCurveConfigProfileManagement(nFanControlCounts);

                for (int i = 0; i < nFanControlCounts; ++i)
                {
                    profileConfig = new SmartFanMultiCurveConfig();
                    multiCurveConfigProfileManagement.Read(i, ref profileConfig);
                    // Smart mode and fixed-RPM mode apply their own sub-config. Multi-curve and
                    // unknown modes apply SmartModeConfig.
                    switch (profileConfig.Mode)
                    {
                        case FanConfigMode.SmartFanMode:
                            this.m_fanControlManager.Set(i, profileConfig.SmartModeConfig);
                            break;
                        case FanConfigMode.RpmFixedMode:
                            this.m_fanControlManager.Set(i, profileConfig.FixedModeConfig);
                            break;
                        case FanConfigMode.MultiCurve:
                        default:
                            this.m_fanControlManager.Set(i, profileConfig.SmartModeConfig);
                            break;
                    }
                }

                bRet = true;

            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // The profile manager is disposed whether the loop finishes or throws.
                if (null != multiCurveConfigProfileManagement)
                {
                    multiCurveConfigProfileManagement.Dispose();
                }
            }

            return bRet;
        }
        #endregion
    }
}
