/*
 * Describes one fan header: its function type, and the index of the temperature input it follows.
 * A new header starts with type None and index -1. Clone and Equals cover both fields.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class FanHeaderInfo : IEquatable<FanHeaderInfo>
    {
        public FanHeaderInfo()
        {
            this.FunctionType = FanHeaderFunctionTypes.None;
            // Unlike FanExtraVectorConfig, Equals compares this -1 exactly, so -1 does not match a
            // set index.
            this.TemperatureInputIndex = -1;
        }

        public FanHeaderFunctionTypes FunctionType
        {
            get;
            set;
        }

        public int TemperatureInputIndex
        {
            get;
            set;
        }

        public object Clone()
        {
            return new FanHeaderInfo
            {
                FunctionType = FunctionType,
                TemperatureInputIndex = TemperatureInputIndex
            };
        }

        /// <summary>
        /// Both fields must match exactly; other must be non-null.
        /// </summary>
        public bool Equals(FanHeaderInfo other)
        {
            bool bRest = false;

            if (FunctionType != other.FunctionType)
            {
                return bRest;
            }

            if (TemperatureInputIndex != other.TemperatureInputIndex)
            {
                return bRest;
            }

            bRest = true;
            return bRest;
        }
    }
}
