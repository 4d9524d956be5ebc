/*
 * Adapts a Smart Guardian fan controller to a point-curve coordinate system. It translates between
 * the controller's configuration and a flat list of temperature/PWM data points. The controller
 * configuration is a mainline (fan-off, fan-start and full-speed temperatures, a start PWM and a
 * slope) plus a list of extra vectors, each with a start limit and a slope. Get reads the
 * controller configuration and builds the points, while Set reads the fan's current temperature
 * input selection, rebuilds the configuration from the points and writes it back. Each public
 * operation first checks IsSupported and returns a default without touching the hardware when
 * support is absent.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Maths;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Owns one SmartGuardianFanControlModule for its lifetime and releases it through the standard
    /// dispose pattern.
    /// </summary>
    [Serializable()]
    public class SmartGuardianFanControlModuleEx: ISmartGuardianFanControlCoordinateSystem, IDisposable
    {
        /// <summary>
        /// Created in the constructor and disposed only through Dispose(true); it is never
        /// reassigned after that.
        /// </summary>
        private SmartGuardianFanControlModule m_controlWrapper = null;

        public SmartGuardianFanControlModuleEx()
        {
            // IsDisposed starts false so the first Dispose performs cleanup; HardwareInfo is then
            // built from the group number the new module reports.
            m_controlWrapper = new SmartGuardianFanControlModule();
            this.IsDisposed = false;

            // HardwareInfo
            this.HardwareInfo = new EnvironmentControllerInfo(m_controlWrapper.GroupNumber);
        }
       
        /// <summary>
        /// Passes false so finalization never calls into the wrapped managed module; it only marks
        /// the instance disposed.
        /// </summary>
        ~SmartGuardianFanControlModuleEx()
        {
            Dispose(false);
        }

        public bool IsSupported 
        {
            get {
                // Only the wrapper's presence and its own support flag are checked; IsDisposed is
                // not consulted here.
                if (m_controlWrapper == null) return false;
                return m_controlWrapper.IsSupported;
            }
        }

        public EnvironmentControllerInfo HardwareInfo { get; private set; }

        /// <summary>
        /// When unsupported, the ref argument is returned exactly as passed. Otherwise the passed
        /// set is cleared and refilled in place, so a null set receives nothing and the caller must
        /// supply an allocated one.
        /// </summary>
        public void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            SmartFanControlConfig internalSmartFanControlConfig = null;
            string controlTitle = string.Empty;
            if (!this.IsSupported) return;

            internalSmartFanControlConfig = new SmartFanControlConfig();
            m_controlWrapper.Get(fanControlIndex, ref internalSmartFanControlConfig);

            InternalToSmartFanDataPointSet(internalSmartFanControlConfig, ref pCurrentSmartFanControlConfig);
        }

        /// <summary>
        /// The fan's current temperature input selection is read before converting, and is copied
        /// into every extra vector so the rewritten curve keeps the same sensor binding.
        /// </summary>
        public void Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig)
        {
            SmartFanControlConfig internalSmartFanControlConfig = null;

            int temperatureInputSelection = -1;
            if (!this.IsSupported) return;

            m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, out temperatureInputSelection);

            internalSmartFanControlConfig = new SmartFanControlConfig();
            // A null or empty point set yields an all-zero mainline with no vectors, and that
            // zeroed configuration is still written; a set of one to three points throws
            // ArgumentOutOfRangeException before anything is written.
            InternalToSmartFanControlConfig(newSmartFanControlConfig, temperatureInputSelection, ref internalSmartFanControlConfig);
            m_controlWrapper.Set(fanControlIndex, internalSmartFanControlConfig);
        }

        public void GetTemperatureInputSelection(int fanControlIndex,out int pCurrentTemperatureInputSelection)
        {
            // -1 marks "no selection" when the module is unsupported.
            pCurrentTemperatureInputSelection = -1;
            if (!this.IsSupported) return;

            m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
        }

        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool retStatus = false;
            if (!this.IsSupported) return retStatus;

            // Any exception from the module is reported as false, the same result as an
            // unsupported module.
            try
            {
                retStatus = m_controlWrapper.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                retStatus = false;
            }

            return retStatus;
        }

        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            if (!this.IsSupported) return;

            m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        public void ResetCalibrationPwm()
        {
            if (!this.IsSupported) return;

            // Takes no fan index, so the reset applies to the module as a whole rather than to one
            // fan.
            m_controlWrapper.ResetCalibrationPwm();
        }

        public void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (!this.IsSupported) return;

            // Control and Fan both map to fan control titles indexed by sensorIndex; any other
            // sensor type leaves the title empty.
            switch (sensorType)
            {
                case SensorTypes.Temperature:
                    m_controlWrapper.GetTemperatureInputTitle(sensorIndex, out pTitle);
                    break;

                case SensorTypes.Control:
                case SensorTypes.Fan:
                    m_controlWrapper.GetFanControlTitle(sensorIndex, out pTitle);
                    break;
            }
        }

        public void GetHardwareMonitorDatas(ref List<Single> pTemperatureDatas, ref List<Single> pFanSpeedDatas)
        {
            if (!this.IsSupported) return;

            // The lists are passed by ref straight to the module; when unsupported they are left
            // untouched.
            m_controlWrapper.GetHardwareMonitorDatas(
                ref pTemperatureDatas,
                ref pFanSpeedDatas
                );
        }

        /// <summary>
        /// Determine if resources have been released.
        /// </summary>
        public bool IsDisposed { get; protected set; }
        /// <summary>
        /// Releases all resources used by the fan control module.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposing
        /// 1) true - Diposing.
        /// 2) false - finalize() the class
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops; disposing is true only when called
            // from the public Dispose.
            if (IsDisposed == false)
            {
                if (disposing == true)
                {
                    // Cleanup all managed resources
                    m_controlWrapper.Dispose();
                }

                // Cleanup the native resources.
                // none

                // Note disposing has been done.
                IsDisposed = true;
            }
        }

        //---------------------------------------------------------------
        // private
        //---------------------------------------------------------------
        private void InternalToSmartFanDataPointSet(SmartFanControlConfig sourceConfig, ref SmartFanDataPointSet destinationConfig)
        {
            // Builds the curve in role order: fan-off, fan-start, one point per extra vector, then
            // full speed. With two vectors that gives five points: off, start, at vector 0's
            // StartLimit, at vector 1's StartLimit, and full speed, which is the layout
            // InternalToSmartFanControlConfig reads back.
            int internalVectorCount = 0;
            SmartFanDataPoint dataPoint0 = null;
            SmartFanDataPoint dataPoint1 = null;
            SmartFanDataPoint dataPoint2 = null;
            Single slope = 0.0F;

            if (destinationConfig == null) return;

            // The destination is cleared before the source is checked, so a controller without
            // extra vectors yields an empty point list with Mode and DeltaTemperature left as they
            // were.
            if (destinationConfig.DataPoints.Count > 0)
            {
                destinationConfig.DataPoints.Clear();
            }

            if ((sourceConfig == null) || (sourceConfig.ExtraVectorConfigs.Count == 0)) return;

            internalVectorCount = sourceConfig.ExtraVectorConfigs.Count;
            destinationConfig.Mode = FanConfigMode.CustomMode;
            destinationConfig.DeltaTemperature = sourceConfig.FanConfig.DeltaTemperature;
            destinationConfig.FanSpeed = 0;

            // create mainline data point
            InternalTo(sourceConfig.FanConfig, out dataPoint0, out dataPoint1, out dataPoint2);
            // Only the off and start points go in now; the full-speed point is held back until
            // after the vector points so it stays last.
            destinationConfig.DataPoints.Add(dataPoint0); // Fan Off point
            destinationConfig.DataPoints.Add(dataPoint1); // Fan Start point
            slope = sourceConfig.FanConfig.Slope;

            // create fan internal vector datapoint
            for (int i = 0; i < internalVectorCount; i++)
            { 
                SmartFanDataPoint dpPrevious = null;
                SmartFanDataPoint dpCurrnet = null;
                int prevIndex = 0;
                // Each vector point extends the segment that ends at it. The first uses the
                // mainline slope from the fan-start point, and later ones use the previous
                // vector's slope from the point just added.
                if (i == 0)
                {
                    // dPPrevious is dataPoint1
                    dpPrevious = dataPoint1;
                }
                else
                {
                    // dPPrevious is previous dp;
                    prevIndex = destinationConfig.DataPoints.Count - 1;
                    dpPrevious = destinationConfig.DataPoints[prevIndex];
                    slope = sourceConfig.ExtraVectorConfigs[i - 1].Slope;
                }

                InternalTo(dpPrevious, slope, sourceConfig.ExtraVectorConfigs[i], out dpCurrnet);

                // The conversion returns null only for a null previous point or vector; that case
                // is turned into an exception rather than adding a null point.
                if (dpCurrnet == null) throw new ArgumentNullException();
                destinationConfig.DataPoints.Add(dpCurrnet);
            } // for

            destinationConfig.DataPoints.Add(dataPoint2); // Fan Full speed point
        }
    
        /// <summary>
        /// Off and start points both take StartPWM as their Y. The full-speed Y is fixed at 255
        /// whatever the controller holds, and the reverse conversion never reads it.
        /// </summary>
        private void InternalTo(SmartGuardianFanConfig mainLineConfig, out SmartFanDataPoint dpFanOff, out SmartFanDataPoint dpFanStart, out SmartFanDataPoint dpFanFullSpeed)
        {
            // fan off datapoint
            dpFanOff = new SmartFanDataPoint();
            dpFanOff.X = mainLineConfig.TemperatureLimitValueOfFanOff;
            dpFanOff.Y = mainLineConfig.StartPWM;

            // fan start
            dpFanStart = new SmartFanDataPoint();
            dpFanStart.X = mainLineConfig.TemperatureLimitValueOfFanStart;
            dpFanStart.Y = mainLineConfig.StartPWM;


            // fan full
            dpFanFullSpeed = new SmartFanDataPoint();
            dpFanFullSpeed.X = mainLineConfig.TemperatureLimitValueOfFanFullSpeed;
            dpFanFullSpeed.Y = 255.0F;
        }

        /// <summary>
        /// The new point's X is the vector's StartLimit, and its Y is found by SlopeConvertor.ToPwm
        /// from the previous point and the given slope. A null previous point or vector leaves
        /// dpCurrent null.
        /// </summary>
        private void InternalTo(SmartFanDataPoint dpPrevious, Single currentSlope, FanExtraVectorConfig currentEVC, out SmartFanDataPoint dpCurrent)
        {
            Single currenntPwm = 0.0F;
            dpCurrent = null;
            if ((dpPrevious == null) || (currentEVC == null))
            {
                return;
            }

            // X axis will use currentEVC startLimit
            SlopeConvertor.ToPwm(
                currentSlope,
                (Single)dpPrevious.X,
                (Single)dpPrevious.Y,
                currentEVC.StartLimit,
                out currenntPwm
                );

            // create datapoint
            dpCurrent = new SmartFanDataPoint();
            dpCurrent.X = currentEVC.StartLimit;
            dpCurrent.Y = currenntPwm;
        }

        private void InternalToSmartFanControlConfig(SmartFanDataPointSet sourceConfig, int temperatureInIndex, ref SmartFanControlConfig destinationConfig)
        {
            // Vectors are cleared and every mainline field is zeroed before the source is read.
            // TargetZoneBoundary and FanSpeed are never set afterwards, so they are always written
            // as zero.
            SmartGuardianFanConfig mainlineConfig = null;
            List<FanExtraVectorConfig> listFanExtraConfig = null;

            if (destinationConfig == null) return;

            if (destinationConfig.ExtraVectorConfigs.Count > 0)
            {
                destinationConfig.ExtraVectorConfigs.Clear();
            }

            destinationConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            destinationConfig.FanConfig.TemperatureLimitValueOfFanStart = 0;
            destinationConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
            destinationConfig.FanConfig.StartPWM = 0;
            destinationConfig.FanConfig.Slope = 0.0F;
            destinationConfig.FanConfig.DeltaTemperature = 0;
            destinationConfig.FanConfig.TargetZoneBoundary = 0;
            destinationConfig.FanConfig.FanSpeed = 0;

            if ((sourceConfig == null) || (sourceConfig.DataPoints.Count == 0)) return;            

            // mainlineConfig
            mainlineConfig = destinationConfig.FanConfig;
            // mainlineConfig and listFanExtraConfig refer to destinationConfig's own members, so
            // both conversions write through into it. Index 2 is where the vector points begin,
            // right after the off and start points.
            InternalTo(sourceConfig, ref mainlineConfig);

            // extraVector config
            listFanExtraConfig = destinationConfig.ExtraVectorConfigs;
            InternalTo(sourceConfig, 2, temperatureInIndex, ref listFanExtraConfig);        
        }

        private void InternalTo(SmartFanDataPointSet sourceConfig, ref SmartGuardianFanConfig destinationConfig)
        {
            // Reads points 0, 1 and the last one for the three temperature limits, takes point 0's
            // Y as StartPWM, and computes the mainline slope from point 1 to point 2. At least
            // four points are required. The Byte casts drop fractional parts, so an X of 45.7
            // stores 45.
            int totalDataPoints = 0;
            int FullLimitIndex = 0;
            int sourceFanStartIndex = 1;
            int sourceFanTargetZoneIndex = 2;
            Single sourceFanStart_X = 0.0F;
            Single sourceFanStart_Y = 0.0F;
            Single sourceN1_X = 0.0F;
            Single sourceN1_Y = 0.0F;
            Single sourceSlope = 0.0F;

            if ((sourceConfig == null) || (destinationConfig == null))
            {
                throw new System.ArgumentNullException();
            }

            if (sourceConfig.DataPoints.Count <= 3) throw new System.ArgumentOutOfRangeException();

            totalDataPoints = sourceConfig.DataPoints.Count;
            FullLimitIndex = totalDataPoints - 1;

            // mainline config
            destinationConfig.DeltaTemperature = (Byte)sourceConfig.DeltaTemperature;
            destinationConfig.StartPWM = (Byte)sourceConfig.DataPoints[0].Y;

            destinationConfig.TemperatureLimitValueOfFanOff = (Byte)sourceConfig.DataPoints[0].X;
            destinationConfig.TemperatureLimitValueOfFanStart = (Byte)sourceConfig.DataPoints[sourceFanStartIndex].X;
            destinationConfig.TemperatureLimitValueOfFanFullSpeed = (Byte)sourceConfig.DataPoints[FullLimitIndex].X;
                     
            // Compute slope
            if (sourceFanTargetZoneIndex >= totalDataPoints) throw new ArgumentOutOfRangeException();

            sourceFanStart_X = (Single)sourceConfig.DataPoints[sourceFanStartIndex].X;
            sourceFanStart_Y = (Single)sourceConfig.DataPoints[sourceFanStartIndex].Y;
            sourceN1_X = (Single)sourceConfig.DataPoints[sourceFanTargetZoneIndex].X;
            sourceN1_Y = (Single)sourceConfig.DataPoints[sourceFanTargetZoneIndex].Y;

            SlopeConvertor.ToSlope(sourceFanStart_X, sourceFanStart_Y, sourceN1_X, sourceN1_Y, out sourceSlope);
            destinationConfig.Slope = sourceSlope;
        }

        private void InternalTo(SmartFanDataPointSet sourceConfig, int startIndex, int temperatureInIndex, ref List<FanExtraVectorConfig> destinationConfig)
        {
            // Each adjacent pair from startIndex on produces one vector: its StartLimit is the
            // first point's X, truncated to int, and its slope runs to the next point. The last
            // point only closes the final segment. With five points and startIndex 2, pairs (2,3)
            // and (3,4) give two vectors, which is in general Count minus 3.
            int totalDataPoints = 0;
            int FullLimitIndex = 0;
            Single sourceNdx_X = 0.0F;
            Single sourceNdx_Y = 0.0F;
            Single sourceN1_X = 0.0F;
            Single sourceN1_Y = 0.0F;
            Single sourceSlope = 0.0F;

            if ((sourceConfig == null) || (destinationConfig == null) || (startIndex < 0))
            {
                throw new System.ArgumentNullException();
            }

            if ((sourceConfig.DataPoints.Count < 2) || (startIndex >= sourceConfig.DataPoints.Count))
            {
                throw new System.ArgumentOutOfRangeException();
            }

            totalDataPoints = sourceConfig.DataPoints.Count;

            for (int i = startIndex; i < totalDataPoints; i++)
            {
                int next = i + 1;

                // The last point has no successor, so the loop stops before creating a vector for
                // it.
                if (next >= totalDataPoints)
                {
                    break;
                }

                sourceNdx_X = (Single)sourceConfig.DataPoints[i].X;
                sourceNdx_Y = (Single)sourceConfig.DataPoints[i].Y;
                sourceN1_X = (Single)sourceConfig.DataPoints[next].X;
                sourceN1_Y = (Single)sourceConfig.DataPoints[next].Y;

                // source Slope
                SlopeConvertor.ToSlope(sourceNdx_X, sourceNdx_Y, sourceN1_X, sourceN1_Y, out sourceSlope);

                // FanExtraVectorConfig item
                FanExtraVectorConfig item = new FanExtraVectorConfig
                {
                    StartLimit = (int)sourceConfig.DataPoints[i].X,
                    Slope = sourceSlope,
                    TemperatureInputSelection = temperatureInIndex,
                    RangeSelection = 0,
                    FullLimit = 0
                };

                destinationConfig.Add(item);
            }

            // Only the final vector gets FullLimit 100; every other vector keeps the 0 set when it
            // was created.
            if (destinationConfig.Count > 0)
            {
               // Enforce the last FullLimit config is 100%
                FullLimitIndex = destinationConfig.Count - 1;
                destinationConfig[FullLimitIndex].FullLimit = 100;
            }
        }
    }
}
