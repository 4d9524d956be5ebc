/*
 * Holds one extra linear fan-curve segment: start limit, slope, full limit, temperature input
 * selection and range selection. Clone copies each field into a new instance. Equals compares all
 * fields, but skips TemperatureInputSelection unless both sides have set it to a non-negative
 * value.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    [Serializable]
    public class FanExtraVectorConfig : IEquatable<FanExtraVectorConfig>
    {
        public FanExtraVectorConfig()
        {
            // TemperatureInputSelection starts at -1, which Equals treats as unset; the other
            // fields start at zero.
            StartLimit = 0;
            Slope = 0;
            TemperatureInputSelection = -1;
            RangeSelection = 0;
            FullLimit = 0;
        }

        public int StartLimit
        {
            get;
            set;
        }

        public Single Slope
        {
            get;
            set;
        }

        /// <summary>
        /// 用于判断是否有该风扇额外的向量配置
        /// </summary>
        public int TemperatureInputSelection
        {
            get;
            set;
        }

        /// <summary>
        /// 用于表示是否开启该额外的向量配置
        /// </summary>
        public int RangeSelection
        {
            get;
            set;
        }

        public int FullLimit
        {
            get;
            set;
        }

        public object Clone()
        {
            return new FanExtraVectorConfig
            {
                StartLimit = this.StartLimit,
                Slope = this.Slope,
                TemperatureInputSelection = this.TemperatureInputSelection,
                RangeSelection = this.RangeSelection,
                FullLimit = this.FullLimit
            };
        }

        /// <summary>
        /// Checks fields in order and returns false at the first mismatch; other must be non-null.
        /// </summary>
        public bool Equals(FanExtraVectorConfig other)
        {
            bool bRest = false;

            if (this.StartLimit != other.StartLimit)
            {
                return bRest;
            }

            // Slope is compared with exact float equality, so values that differ only by rounding
            // count as different.
            if (this.Slope != other.Slope)
            {
                return bRest;
            }

            // The Temperature Input Selection may still be -1 if not been touch by UI.
            if ((TemperatureInputSelection >= 0) && (other.TemperatureInputSelection >= 0))
            {
                if (this.TemperatureInputSelection != other.TemperatureInputSelection)
                {
                    return bRest;
                }
            }

            if (this.RangeSelection != other.RangeSelection)
            {
                return bRest;
            }

            if (this.FullLimit != other.FullLimit)
            {
                return bRest;
            }

            bRest = true;
            return bRest;
        }
    }
}
