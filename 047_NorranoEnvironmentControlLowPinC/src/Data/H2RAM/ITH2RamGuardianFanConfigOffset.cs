using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM
{
    /// <summary>
    /// V01.00.xx SmartGuardian FAN configuration in H2RAM
    /// </summary>
    public class ITH2RamSmartGuardianFanConfigOffsetV0100
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ITH2RamSmartGuardianFanConfigOffsetV0100"/> class.
        /// </summary>
        public ITH2RamSmartGuardianFanConfigOffsetV0100()
        {
            TemperatureInputSelection = 0x00;

            TemperatureLimitValueOfFanOff = 0x00;
            TemperatureLimitValueOfFanStart = 0x00;
            TemperatureLimitValueOfFanFullSpeed = 0x00;
            StartPWM = 0x00;
            Slope = 0x00;

            // The list starts empty and never null, so Clone and callers can enumerate it without
            // a null check.
            ExtraVectors = new List<ITH2RamFanExtraVectorUnionOffset>();
        }

        /// <summary>
        /// Gets or sets the temperature input selection.
        /// </summary>
        /// <value>
        /// The temperature input selection.
        /// </value>
        public int TemperatureInputSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan off.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan off.
        /// </value>
        public int TemperatureLimitValueOfFanOff
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan start.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan start.
        /// </value>
        public int TemperatureLimitValueOfFanStart
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan full speed.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan full speed.
        /// </value>
        public int TemperatureLimitValueOfFanFullSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start PWM.
        /// </summary>
        /// <value>
        /// The start PWM.
        /// </value>
        public int StartPWM
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope.
        /// </summary>
        /// <value>
        /// The slope.
        /// </value>
        public int Slope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the extra vectors.
        /// </summary>
        /// <value>
        /// The extra vectors.
        /// </value>
        public List<ITH2RamFanExtraVectorUnionOffset> ExtraVectors
        {
            get;
            set;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy is built as the V0100 config type, so the returned object is a
            // V0100 instance.
            ITH2RamSmartGuardianFanConfigOffsetV0100 newCfg = new ITH2RamSmartGuardianFanConfigOffsetV0100()
            {
                TemperatureInputSelection = this.TemperatureInputSelection,

                TemperatureLimitValueOfFanOff = this.TemperatureLimitValueOfFanOff,
                TemperatureLimitValueOfFanStart = this.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFanFullSpeed = this.TemperatureLimitValueOfFanFullSpeed,
                StartPWM = this.StartPWM,
                Slope = this.Slope,
            };

            // Each extra vector is cloned one at a time, so the copy's list holds separate objects
            // from this instance's list.
            foreach (var item in ExtraVectors)
            {
                newCfg.ExtraVectors.Add((ITH2RamFanExtraVectorUnionOffset)item.Clone());
            }

            return newCfg;
        }
    }

    /// <summary>
    /// V01.00.xx SmartGuardian FAN configuration in H2RAM with fan's extra parameters.
    /// </summary>
    public class ITH2RamFanExtraVectorOffset : System.IEquatable<ITH2RamFanExtraVectorOffset>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ITH2RamFanExtraVectorOffset"/> class.
        /// </summary>
        public ITH2RamFanExtraVectorOffset()
        {
            TemperatureLimitValueOfFanStart = 0x00;
            Slop = 0x00;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan start.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan start.
        /// </value>
        public int TemperatureLimitValueOfFanStart
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope.
        /// </summary>
        /// <value>
        /// The slop.
        /// </value>
        public int Slop
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            return new ITH2RamFanExtraVectorOffset()
            {
                TemperatureLimitValueOfFanStart = this.TemperatureLimitValueOfFanStart,

                Slop = this.Slop,
            };
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.
        /// </returns>
        public bool Equals(ITH2RamFanExtraVectorOffset other)
        {
            bool match = false;

            // Two vectors are equal only when both the start limit and Slop match.
            if (this.TemperatureLimitValueOfFanStart != other.TemperatureLimitValueOfFanStart)
            {
                return match;
            }

            if (this.Slop != other.Slop)
            {
                return match;
            }

            match = true;

            return match;
        }
    }

    /// <summary>
    /// V01.00.xx SmartGuardian FAN configuration in H2RAM
    /// </summary>
    public class ITH2RamSmartGuardianFanConfigOffset
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ITH2RamSmartGuardianFanConfigOffset"/> class.
        /// </summary>
        public ITH2RamSmartGuardianFanConfigOffset()
        {
            TemperatureInputSelection = 0x00;

            TemperatureLimitValueOfFanOff = 0x00;
            TemperatureLimitValueOfFanStart = 0x00;
            TemperatureLimitValueOfFanFullSpeed = 0x00;
            StartPWM = 0x00;
            Slope = 0x00;

            // The list starts empty and never null, so Clone and callers can enumerate it without
            // a null check.
            ExtraVectors = new List<ITH2RamFanExtraVectorOffset>();
        }

        /// <summary>
        /// Gets or sets the temperature input selection.
        /// </summary>
        /// <value>
        /// The temperature input selection.
        /// </value>
        public int TemperatureInputSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan off.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan off.
        /// </value>
        public int TemperatureLimitValueOfFanOff
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan start.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan start.
        /// </value>
        public int TemperatureLimitValueOfFanStart
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature limit value of fan full speed.
        /// </summary>
        /// <value>
        /// The temperature limit value of fan full speed.
        /// </value>
        public int TemperatureLimitValueOfFanFullSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start PWM.
        /// </summary>
        /// <value>
        /// The start PWM.
        /// </value>
        public int StartPWM
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope.
        /// </summary>
        /// <value>
        /// The slope.
        /// </value>
        public int Slope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the extra vectors.
        /// </summary>
        /// <value>
        /// The extra vectors.
        /// </value>
        public List<ITH2RamFanExtraVectorOffset> ExtraVectors
        {
            get;
            set;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            ITH2RamSmartGuardianFanConfigOffset newCfg = new ITH2RamSmartGuardianFanConfigOffset()
            {
                TemperatureInputSelection = this.TemperatureInputSelection,

                TemperatureLimitValueOfFanOff = this.TemperatureLimitValueOfFanOff,
                TemperatureLimitValueOfFanStart = this.TemperatureLimitValueOfFanStart,
                TemperatureLimitValueOfFanFullSpeed = this.TemperatureLimitValueOfFanFullSpeed,
                StartPWM = this.StartPWM,
                Slope = this.Slope,
            };

            // Each vector is cloned, so editing the copy's vectors leaves this configuration
            // unchanged.
            foreach (var item in ExtraVectors)
            {
                newCfg.ExtraVectors.Add((ITH2RamFanExtraVectorOffset)item.Clone());
            }

            return newCfg;
        }
    }
}
