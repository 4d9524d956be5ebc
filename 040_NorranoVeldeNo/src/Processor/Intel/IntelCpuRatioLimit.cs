/*
 * Holds unsigned 32-bit values as plain auto-properties with no checks or logic: BaseClock, Ratio,
 * DefaultGFX, and Current/Default MaxRatio pairs for the suffixes 1C through 6C.
 */
using System;

namespace Norrano.VeldeNo.Processor.Intel
{
    class IntelCpuRatioLimit
    {
        /// <summary>
        /// No range is enforced on any property, so each starts at 0 and keeps whatever value a
        /// caller assigns.
        /// </summary>
        public UInt32 BaseClock
        {
            get;
            set;
        }

        public UInt32 Ratio
        {
            get;
            set;
        }

        public UInt32 DefaultGFX
        {
            get;
            set;
        }

        /// <summary>
        /// Each CurrentMaxRatio has a DefaultMaxRatio partner with the same suffix. Nothing here
        /// links them, so keeping a pair consistent is up to the code that fills the object.
        /// </summary>
        public UInt32 CurrentMaxRatio1C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio1C
        {
            get;
            set;
        }

        public UInt32 CurrentMaxRatio2C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio2C
        {
            get;
            set;
        }

        public UInt32 CurrentMaxRatio3C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio3C
        {
            get;
            set;
        }

        public UInt32 CurrentMaxRatio4C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio4C
        {
            get;
            set;
        }

        public UInt32 CurrentMaxRatio5C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio5C
        {
            get;
            set;
        }

        public UInt32 CurrentMaxRatio6C
        {
            get;
            set;
        }

        public UInt32 DefaultMaxRatio6C
        {
            get;
            set;
        }
    }
}
