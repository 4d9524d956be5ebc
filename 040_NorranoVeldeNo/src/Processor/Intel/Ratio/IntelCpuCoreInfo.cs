/*
 * Holds a processor's big and small core counts, minimum ratio and multithreading flag, with value
 * equality over all four and a member-by-member copy through Clone.
 */
using System;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    public
    class IntelCpuCoreInfo
        :   System.IEquatable<IntelCpuCoreInfo>
        ,   System.ICloneable
    {
        #region Constructor / destructor

        public
        IntelCpuCoreInfo()
        {
            BigCoreCount    = 0;
            SmallCoreCount  = 0;
            MinRatio        = 0;
            IsMultiThread   = false;
        }

        #endregion

        #region Public properties
        public UInt32   BigCoreCount    { get; set; }
        public UInt32   SmallCoreCount  { get; set; }
        public UInt32	MinRatio	    { get; set; }
        public bool     IsMultiThread   { get; set; }

        #endregion

        #region IClonable implementations

        /// <summary>
        /// Returns a new instance with all four properties copied; since they are value types, the
        /// copy shares no state with the source.
        /// </summary>
        public object Clone()
        {
            return new IntelCpuCoreInfo()
            { BigCoreCount      = this.BigCoreCount
            , SmallCoreCount    = this.SmallCoreCount
            , MinRatio          = this.MinRatio
            , IsMultiThread     = this.IsMultiThread
            };
        }

        #endregion

        #region IEquatable<T> implementations

        /// <summary>
        /// Compares the four properties in order and returns false at the first mismatch, true only
        /// when all match, so two separate instances with equal values are equal.
        /// </summary>
        public bool Equals(IntelCpuCoreInfo other)
        {
            bool returnValue = false;

            if (this.BigCoreCount != other.BigCoreCount)
                return returnValue;

            if (this.SmallCoreCount != other.SmallCoreCount)
                return returnValue;

            if (this.MinRatio != other.MinRatio)
                return returnValue;

            if (this.IsMultiThread != other.IsMultiThread)
                return returnValue;

            //All are same
            returnValue = true;

            return returnValue;
        }

        #endregion
    }
}
