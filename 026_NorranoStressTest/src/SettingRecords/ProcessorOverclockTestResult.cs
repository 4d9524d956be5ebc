#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.SettingRecords
{
    /*      Fields:
     *
     *      DateTime finishTime
     *          The date and time, expressed in the local time zone,
     *          when the test was finished.
     *
     *      int highTemperature
     *          The highest Temperature of the Processor.
     */
    public class ProcessorOverclockTestResult : IEquatable<ProcessorOverclockTestResult>
    {
        // Constructors
        public ProcessorOverclockTestResult()
        {
            this.FinishTime = System.DateTime.Now;
            this.HighTemperature = 0;

            this.Configuration = new ProcessorOverclockConfiguration();
        }

        public System.DateTime FinishTime
        {
            get;
            set;
        }

        public int HighTemperature
        {
            get;
            set;
        }

        public ProcessorOverclockConfiguration Configuration
        {
            get;
            set;
        }

        // Methods
        /// Returns a shallow copy of the current object.
        public object Clone()
        {
            // Configuration is a reference, so the clone and the original share one
            // ProcessorOverclockConfiguration.
            return this.MemberwiseClone(); // System::Object // A shallow copy of the current object.
        }

        public bool Equals(ProcessorOverclockTestResult other)
        {
            bool result = false;

            if (System.DateTime.Compare(this.FinishTime, other.FinishTime) != 0)
            {
                return result;
            }

            if (this.HighTemperature != other.HighTemperature)
            {
                return result;
            }

            // Configuration is compared by value through its own Equals and not by reference.
            if (this.Configuration.Equals(other.Configuration) == false)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
