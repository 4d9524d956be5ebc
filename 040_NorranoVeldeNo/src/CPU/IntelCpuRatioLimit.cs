/*
 * Plain holder for a base clock, a ratio, a default graphics value, and current/default
 * maximum-ratio pairs for one to six active cores. It has no logic, and every property starts at 0
 * until a caller sets it.
 */
using System;

using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatioLimit
    {
        #region public parameter

        
        public UInt32 BaseClock { get; set; }

        public UInt32 Ratio { get; set; }

        public UInt32 DefaultGFX { get; set; }

        /// <summary>
        /// Each Current/Default pair below covers one active-core count, from 1C to 6C, in the same
        /// pattern.
        /// </summary>
        public UInt32 CurrentMaxRatio1C { get; set; }

        public UInt32 DefaultMaxRatio1C { get; set; }

        public UInt32 CurrentMaxRatio2C { get; set; }

        public UInt32 DefaultMaxRatio2C { get; set; }

        public UInt32 CurrentMaxRatio3C { get; set; }

        public UInt32 DefaultMaxRatio3C { get; set; }

        public UInt32 CurrentMaxRatio4C { get; set; }

        public UInt32 DefaultMaxRatio4C { get; set; }

        public UInt32 CurrentMaxRatio5C { get; set; }

        public UInt32 DefaultMaxRatio5C { get; set; }

        public UInt32 CurrentMaxRatio6C { get; set; }

        public UInt32 DefaultMaxRatio6C { get; set; }
        #endregion

        #region public method

        public IntelCpuRatioLimit()
        {
            
        }

        #endregion
    }
}
