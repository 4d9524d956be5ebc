/*
 * Holds one hardware snapshot of CPU vendor ID, CPU product number, group number and a voltage
 * field. Snapshots can be compared field by field and copied.
 */
using System;
using System.Linq;

namespace MB.CPNT.EZTune
{
    public class HardwareSummary : IEquatable<HardwareSummary>, ICloneable
    {
        public HardwareSummary()
        {
            this.CPUVendorID = 0;
            this.CPUNumber = 0;
            this.SIVNumber = 0;
            this.EZVNumber = 0;
        }

        public ulong CPUVendorID { get; set; }

        public ulong CPUNumber { get; set; }

        /// <summary>
        /// Starting from VeldeNoEngine v1.0.0f15, SIV version will be replaced with Group Number, please see T18U-200 for the definition.
        /// </summary>
        public ulong SIVNumber { get; set; }

        public ulong EZVNumber { get; set; }

        /// <summary>
        /// Returns true only when all four fields match. They are checked in declaration order,
        /// returning false at the first difference; other must not be null.
        /// </summary>
        public bool Equals(HardwareSummary other)
        {
            bool result = false;

            if (this.CPUVendorID != other.CPUVendorID)
            {
                return result;
            }

            if (this.CPUNumber != other.CPUNumber)
            {
                return result;
            }

            if (this.SIVNumber != other.SIVNumber)
            {
                return result;
            }

            if (this.EZVNumber != other.EZVNumber)
            {
                return result;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// Returns a new instance with all four ulong fields copied by value, so changing the copy
        /// never affects the source.
        /// </summary>
        public object Clone()
        {
            return new HardwareSummary()
            {
                CPUVendorID = this.CPUVendorID,
                SIVNumber = this.SIVNumber,
                CPUNumber = this.CPUNumber,
                EZVNumber = this.EZVNumber
            };
        }
    }
}
