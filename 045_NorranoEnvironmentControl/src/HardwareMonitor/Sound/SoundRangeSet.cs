/*
 * Pairs a decibel range with the voltage range that maps onto it; InitAdcTable expands each pair
 * into table entries.
 */
using System;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    public class SoundRangeSet : IEquatable<SoundRangeSet>
    {

        /// <summary>
        /// Both ranges start as new zeroed objects, so the properties are non-null until
        /// reassigned.
        /// </summary>
        public SoundRangeSet()
        {
            this.DecibelLevel = new SoundGenericRange<int>();
            this.VoltageIn = new SoundGenericRange<float>();
        }//end default
        /// <summary>
        /// Copies the three values of each argument, so later changes to the passed ranges do not
        /// affect this set.
        /// </summary>
        public SoundRangeSet(
            SoundGenericRange<int> levelRange,
            SoundGenericRange<float> voltageRange
            )
        {
            this.DecibelLevel = new SoundGenericRange<int>()
            {
                Minimum = levelRange.Minimum,
                Maximum = levelRange.Maximum,
                Step = levelRange.Step
            };

            this.VoltageIn = new SoundGenericRange<float>()
            {
                Minimum = voltageRange.Minimum,
                Maximum = voltageRange.Maximum,
                Step = voltageRange.Step
            };

        }//end default



        public SoundGenericRange<int> DecibelLevel { get; set; }

        public SoundGenericRange<float> VoltageIn { get; set; }


        /// <summary>
        /// Builds a separate copy; the nested initializers assign into the range objects the
        /// default constructor creates.
        /// </summary>
        public object Clone()
        {
            return new SoundRangeSet()
            {
                DecibelLevel = { Minimum = this.DecibelLevel.Minimum, Maximum = this.DecibelLevel.Maximum, Step = this.DecibelLevel.Step },
                VoltageIn = { Minimum = this.VoltageIn.Minimum, Maximum = this.VoltageIn.Maximum, Step = this.VoltageIn.Step }
            };
        }//end Clone

        /// <summary>
        /// Equal only when all six values match exactly. Float fields are compared with !=, so
        /// voltages that differ only by rounding compare unequal.
        /// </summary>
        public bool Equals(SoundRangeSet other)
        {
            bool returnValue = false;

            // DecibelLevel
            if (this.DecibelLevel.Minimum != other.DecibelLevel.Minimum)
            {
                return returnValue;
            }//end if
            if (this.DecibelLevel.Maximum != other.DecibelLevel.Maximum)
            {
                return returnValue;
            }//end if
            if (this.DecibelLevel.Step != other.DecibelLevel.Step)
            {
                return returnValue;
            }//end if


            // Voltage
            if (this.VoltageIn.Minimum != other.VoltageIn.Minimum)
            {
                return returnValue;
            }//end if
            if (this.VoltageIn.Maximum != other.VoltageIn.Maximum)
            {
                return returnValue;
            }//end if
            if (this.VoltageIn.Step != other.VoltageIn.Step)
            {
                return returnValue;
            }//end if


            returnValue = true;
            return returnValue;
        }//end IEquatable


    }//end class



}//end namespace
