/*
 * Carries, as plain values with no logic, a base clock, a ratio, a default graphics value, and a
 * current and a default maximum ratio for each active-core count from one to six.
 */
namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Every property is an auto-implemented uint that starts at 0 and accepts any value; nothing
    /// here checks that a current maximum stays within its default or that the 1C to 6C values are
    /// ordered.
    /// </summary>
    class IntelCpuRatioLimit
    {
        public uint BaseClock
        {
            get;
            set;
        }

        public uint Ratio
        {
            get;
            set;
        }

        public uint DefaultGFX
        {
            get;
            set;
        }

        public uint CurrentMaxRatio1C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio1C
        {
            get;
            set;
        }

        public uint CurrentMaxRatio2C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio2C
        {
            get;
            set;
        }

        public uint CurrentMaxRatio3C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio3C
        {
            get;
            set;
        }

        public uint CurrentMaxRatio4C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio4C
        {
            get;
            set;
        }

        public uint CurrentMaxRatio5C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio5C
        {
            get;
            set;
        }

        public uint CurrentMaxRatio6C
        {
            get;
            set;
        }

        public uint DefaultMaxRatio6C
        {
            get;
            set;
        }
    }
}
