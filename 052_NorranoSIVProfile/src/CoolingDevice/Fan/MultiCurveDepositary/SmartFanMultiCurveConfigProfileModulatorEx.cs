/*
 * Turns the register-style fan settings built by SmartFanMultiCurveConfigProfileModulator into
 * SmartFanDataPointSet curves of temperature (X) against duty (Y). Each public method asks the
 * wrapped modulator for a SmartFanControlConfig. InternalToSmartFanDataPointSet then rebuilds that
 * config as ordered points: fan-off, fan-start, one point per extra vector projected from the
 * point before it, and a full-speed point pinned at 255. The one modulator instance is created in
 * the constructor and shared by every call.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.Maths;
using System;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    public class SmartFanMultiCurveConfigProfileModulatorEx : ISmartFanCoordinateSystemProfile
    {
        #region Constructors

        public SmartFanMultiCurveConfigProfileModulatorEx()
        {
            m_profileModulator = new SmartFanMultiCurveConfigProfileModulator();
        }
        #endregion
        #region Properties

        /// <summary>
        /// Read-only view of the wrapped modulator's value, which its constructor sets to 4; this
        /// class offers no way to change it.
        /// </summary>
        public int MaximumSlope
        {
            get { return m_profileModulator.MaximumSlope; }
        }


        #endregion
        #region Public Methods

        public bool GetProfile(SmartFanLevels fanLevel, FanUsageTypes fanUsage, out SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            bool bResult = false;
            SmartFanControlConfig sfControlProfile = null;
            bool bProcessor = false;

            pNewSmartFanControlConfig = null;

            // Only CPU sets bProcessor, which puts the full-speed point at 65 instead of 60. VRM
            // passes false and takes the VRM/MOS curve, while IO, System and any other usage share
            // the non-processor path.
            switch (fanUsage)
            {
                case FanUsageTypes.CPU:
                    bProcessor = true;
                    bResult = m_profileModulator.GetProfile(fanLevel, bProcessor, out sfControlProfile);
                    break;
                case FanUsageTypes.VRM:
                    bResult = m_profileModulator.GetVrmMosProfile(fanLevel, bProcessor, out sfControlProfile);
                    break;
                case FanUsageTypes.IO:
                case FanUsageTypes.System:
                default:
                    bProcessor = false;
                    bResult = m_profileModulator.GetProfile(fanLevel, bProcessor, out sfControlProfile);
                    break;
            }

            // A null config yields no point set. The modulator's bResult is returned unchanged
            // either way.
            if (sfControlProfile != null)
            {
                pNewSmartFanControlConfig = new SmartFanDataPointSet();
                InternalToSmartFanDataPointSet(sfControlProfile, ref pNewSmartFanControlConfig);
            }

            return bResult;
        }

        public bool GetFixedModeProfile(out SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            // Defaults are duty 70 and full-speed temperature 70.
            return GetFixedModeProfile(70, 70, out pNewSmartFanControlConfig);
        }

        public bool GetFixedModeProfile(int newDutyCycle, int fullSpeedTemperature, out SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            SmartFanControlConfig snsdTemperatureControlProfile = null;
            bool bResult = false;

            pNewSmartFanControlConfig = null;
            // The modulator clamps the duty to 0..255 before storing it as StartPWM.
            m_profileModulator.GetRPMFixedModeProfile(newDutyCycle, fullSpeedTemperature, out snsdTemperatureControlProfile);
            bResult = (snsdTemperatureControlProfile != null);

            if (snsdTemperatureControlProfile != null)
            {
                pNewSmartFanControlConfig = new SmartFanDataPointSet();
                InternalToSmartFanDataPointSet(snsdTemperatureControlProfile, ref pNewSmartFanControlConfig);
                // This must follow the conversion, because the conversion sets SmartFanMode and
                // would overwrite a mode set earlier.
                pNewSmartFanControlConfig.Mode = FanConfigMode.RpmFixedMode;
            }

            return bResult;
        }

        #endregion
        #region Private Methods

        private void InternalToSmartFanDataPointSet(SmartFanControlConfig sourceConfig, ref SmartFanDataPointSet destinationConfig)
        {
            int nVectorCount = 0;
            SmartFanDataPoint dpFanOff = null;
            SmartFanDataPoint dpFanStart = null;
            SmartFanDataPoint dpFullSpeed = null;
            float curveSlope = 0.0f;

            // A null destination is left untouched. Otherwise any previous points are cleared
            // first, so a source with no extra vectors yields an empty point list and leaves the
            // mode as it was.
            if (destinationConfig == null)
                return;

            if (destinationConfig.DataPoints.Count > 0)
                destinationConfig.DataPoints.Clear();

            if (sourceConfig == null || sourceConfig.ExtraVectorConfigs.Count == 0)
                return;

            nVectorCount = sourceConfig.ExtraVectorConfigs.Count;
            destinationConfig.Mode = FanConfigMode.SmartFanMode;
            destinationConfig.DeltaTemperature = sourceConfig.FanConfig.DeltaTemperature;
            destinationConfig.FanSpeed = 0;

            InternalTo(sourceConfig.FanConfig, out dpFanOff, out dpFanStart, out dpFullSpeed);
            destinationConfig.DataPoints.Add(dpFanOff);
            destinationConfig.DataPoints.Add(dpFanStart);
            curveSlope = sourceConfig.FanConfig.Slope;

            // Worked trace, using the projection P + M*(L - X): from start point (20, 51) with
            // main slope 3.5, vector L1=30 gives 86. L2=40 uses vector 0's slope 3.5 and gives
            // 121, L3=50 gives 156, and then full speed (65, 255) is appended. The last vector's
            // own slope never feeds a point.
            for (int nIndex = 0; nIndex < nVectorCount; nIndex++)
            {
                SmartFanDataPoint dpPrevious = null;
                SmartFanDataPoint dpCurrent = null;
                int lastDataPointIndex = 0;

                // The first vector projects from the fan-start point with the main-line slope.
                // Each later one projects from the last added point with the slope of the vector
                // before it.
                if (nIndex == 0)
                    dpPrevious = dpFanStart;
                else
                {
                    lastDataPointIndex = destinationConfig.DataPoints.Count - 1;
                    dpPrevious = destinationConfig.DataPoints[lastDataPointIndex];
                    curveSlope = sourceConfig.ExtraVectorConfigs[nIndex - 1].Slope;
                }

                InternalTo(dpPrevious, curveSlope, sourceConfig.ExtraVectorConfigs[nIndex], out dpCurrent);
                // A null point here comes only from a null previous point or a null vector. The
                // throw aborts the conversion and leaves the points already added in place.
                if (dpCurrent == null)
                    throw new ArgumentNullException();
                destinationConfig.DataPoints.Add(dpCurrent);
            }

            destinationConfig.DataPoints.Add(dpFullSpeed);
        }

        /// <summary>
        /// Fan-off and fan-start both take StartPWM as Y, so the curve is flat from the off
        /// temperature to the start temperature. Full speed is pinned at 255 whatever the source
        /// holds.
        /// </summary>
        private void InternalTo(SmartGuardianFanConfig mainLineConfig, out SmartFanDataPoint dpFanOff, out SmartFanDataPoint dpFanStart, out SmartFanDataPoint dpFanFullSpeed)
        {
            dpFanOff = new SmartFanDataPoint();
            dpFanOff.X = mainLineConfig.TemperatureLimitValueOfFanOff;
            dpFanOff.Y = mainLineConfig.StartPWM;
            dpFanStart = new SmartFanDataPoint();
            dpFanStart.X = mainLineConfig.TemperatureLimitValueOfFanStart;
            dpFanStart.Y = mainLineConfig.StartPWM;
            dpFanFullSpeed = new SmartFanDataPoint();
            dpFanFullSpeed.X = mainLineConfig.TemperatureLimitValueOfFanFullSpeed;
            dpFanFullSpeed.Y = 255;
        }

        /// <summary>
        /// Gives null for a null previous point or vector. Otherwise the new point sits at the
        /// vector's StartLimit, with its duty projected along currentSlope from the previous point.
        /// </summary>
        private void InternalTo(SmartFanDataPoint dpPrevious, float currentSlope, FanExtraVectorConfig currentEVC, out SmartFanDataPoint dpCurrent)
        {
            float startPWM = 0.0f;

            dpCurrent = null;
            if (dpPrevious == null || currentEVC == null)
                return;

            SlopeConvertor.ToPwm((float)currentSlope,    //  This is M2
                                     (float)dpPrevious.X,
                                     (float)dpPrevious.Y,
                                     currentEVC.StartLimit,   //  This is S2
                                     out startPWM);
            dpCurrent = new SmartFanDataPoint();
            dpCurrent.X = currentEVC.StartLimit;
            dpCurrent.Y = startPWM;
        }
        #endregion

        /// <summary>
        /// Created once in the constructor and never replaced.
        /// </summary>
        private SmartFanMultiCurveConfigProfileModulator m_profileModulator;
    }
}
