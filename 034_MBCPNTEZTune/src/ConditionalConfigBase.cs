using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MB.CPNT.EZTune
{
    /// <summary>
    /// Configuration list tied to a processor vendor and group number. A new instance starts with
    /// zeros and an empty list, not null.
    /// </summary>
    public class ConditionalConfigBase<T>
    {
        public ConditionalConfigBase()
        {
            this.CPUVendorID = 0;
            this.SIVNumber = 0;
            this.Configurations = new List<T>();
        }
        public uint CPUVendorID { get; set; }

        /// <summary>
        /// Starting from VeldeNoEngine v1.0.0f15, SIV version will be replaced with Group Number, please see T18U-200 for the definition.
        /// </summary>
        public ulong SIVNumber { get; set; }

        public List<T> Configurations { get; set; }
    }
}
