/*
 * Holds one processor sensor sample (package temperature, package energy and core voltage),
 * stamped with the local time at which the object was built. ProcessorHardwareMonitorRecord
 * creates one per Add call and keeps them in a list. Clone gives an independent copy because every
 * field is a value type, and Equals compares all four fields exactly.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.HardwareMonitorRecords
{
    internal class ProcessorHardwareMonitorData : IEquatable<ProcessorHardwareMonitorData>
    {
        // Public
        //
        // Constructors
        //
        public ProcessorHardwareMonitorData()
        {
            // Uses the local clock, so a sample built with this constructor is dated when it is
            // created, not when its values are set afterwards.
            this.TrackingTime = System.DateTime.Now;
            this.PackageTemperature = 0.0;
            this.PackageEnergy = 0.0;
            this.VCoreVoltage = 0.0;
        }

        // Properties

        public System.DateTime TrackingTime
        {
            get;
            set;
        }

        public double PackageTemperature
        {
            get;
            set;
        }

        // Energy consumption
        public double PackageEnergy
        {
            get;
            set;
        }

        public double VCoreVoltage
        {
            get;
            set;
        }

        // Methods

        public object Clone()
        {
            ProcessorHardwareMonitorData objData = new ProcessorHardwareMonitorData
            {
                TrackingTime = this.TrackingTime,
                PackageTemperature = this.PackageTemperature,
                PackageEnergy = this.PackageEnergy,
                VCoreVoltage = this.VCoreVoltage
            };

            return objData;
        }

        public override string ToString()
        {
            string result = System.String.Empty;

            // ToLongTimeString keeps only the time of day, so two samples taken on different days
            // can print the same timestamp.
            result = System.String.Format(
                "{0}: PackageTemperature = {1}, PackageEnergy = {2}, VCoreVoltage = {3}",
                this.TrackingTime.ToLongTimeString(),
                this.PackageTemperature,
                this.PackageEnergy,
                this.VCoreVoltage);

            return result;
        }

        /// <summary>
        /// other must not be null, because a null argument throws on the first field read. Doubles
        /// are compared with !=, so a sample holding a NaN reading never equals anything, not even
        /// itself.
        /// </summary>
        public bool Equals(ProcessorHardwareMonitorData other)
        {
            bool result = false;

            if (System.DateTime.Compare(this.TrackingTime, other.TrackingTime) != 0)
            {
                return result;
            }

            if (this.PackageTemperature != other.PackageTemperature)
            {
                return result;
            }

            if (this.PackageEnergy != other.PackageEnergy)
            {
                return result;
            }

            if (this.VCoreVoltage != other.VCoreVoltage)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
