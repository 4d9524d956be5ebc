/*
 * Groups the smart fan settings for one fan: a closed-loop tachometer flag, a main
 * SmartGuardianFanConfig, and an ordered list of FanExtraVectorConfig entries. Clone makes a deep
 * copy, cloning the main config and every list element. Equals compares the flag first, then the
 * list element by element in order, and then the main config. It can pass an option to ignore the
 * delta temperature interval.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    [Serializable]
    public class SmartFanControlConfig : IEquatable<SmartFanControlConfig>
    {
        /// <summary>
        /// Creates non-null members; Clone and Equals use FanConfig and ExtraVectorConfigs without
        /// null checks.
        /// </summary>
        public SmartFanControlConfig()
        {
            TachometerClosedLoopMode = false;
            FanConfig = new SmartGuardianFanConfig();
            ExtraVectorConfigs = new List<FanExtraVectorConfig>();
        }

        public bool TachometerClosedLoopMode
        {
            get;
            set;
        }

        public SmartGuardianFanConfig FanConfig
        {
            get;
            set;
        }

        public List<FanExtraVectorConfig> ExtraVectorConfigs
        {
            get;
            set;
        }

        public object Clone()
        {
            SmartFanControlConfig copyiedObj = null;
            copyiedObj = new SmartFanControlConfig();
            copyiedObj.TachometerClosedLoopMode = this.TachometerClosedLoopMode;
            copyiedObj.FanConfig = (SmartGuardianFanConfig)this.FanConfig.Clone();
            // Each element is cloned, so the copy shares no list entries with the original.
            foreach (FanExtraVectorConfig current in this.ExtraVectorConfigs)
            {
                copyiedObj.ExtraVectorConfigs.Add((FanExtraVectorConfig)current.Clone());
            }

            return copyiedObj;
        }

        public bool Equals(SmartFanControlConfig other)
        {
            return Equals(other, false);
        }

        public bool Equals(SmartFanControlConfig other, bool bIgnoreDeltaTemperatureInterval)
        {
            bool bRest = false;

            if (this.TachometerClosedLoopMode != other.TachometerClosedLoopMode)
            {
                return bRest;
            }

            // Lists must have the same length and match position by position; the same entries in
            // a different order are unequal.
            if (this.ExtraVectorConfigs.Count != other.ExtraVectorConfigs.Count)
            {
                return bRest;
            }

            bRest = true;
            for (int nIndex = 0; nIndex < this.ExtraVectorConfigs.Count; nIndex++)
            {
                if (!this.ExtraVectorConfigs[nIndex].Equals(other.ExtraVectorConfigs[nIndex]))
                {
                    bRest = false;
                    break;
                }

                bRest = true;
            }

            if (!bRest)
            {
                return bRest;
            }

            bRest = false;
            // The ignore flag is passed straight to SmartGuardianFanConfig.Equals, which decides
            // what it skips.
            if (!this.FanConfig.Equals(other.FanConfig, bIgnoreDeltaTemperatureInterval))
            {
                return bRest;
            }

            bRest = true;
            return bRest;
        }
    }
}
