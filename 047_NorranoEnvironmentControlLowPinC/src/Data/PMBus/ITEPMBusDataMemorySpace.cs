/*
 * Describes one PMBus data item: a display title, a unit string, a list of byte offsets and the
 * PMBus command code it belongs to. Clone gives a new instance with its own copy of the offset
 * list. Equals compares the command code, title, unit and every offset byte, so two items match
 * only when all of these agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    /// <summary>
    /// 
    /// </summary>
    public class ITEPMBusDataMemorySpace : IEquatable<ITEPMBusDataMemorySpace>
    {
        /// <summary>
        /// 
        /// </summary>
        public ITEPMBusDataMemorySpace()
        {
            // A new item starts with empty strings, an empty offset list and the PAGE command
            // code.
            Title = String.Empty;
            Unit = String.Empty;
            Offsets = new List<Byte>();
            CommandCode = PMBusCommandCodes.PAGE;
        }

        /// <summary>
        /// 
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public String Unit { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<Byte> Offsets { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public PMBusCommandCodes CommandCode { get; set; }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The offset list is copied into a new list, so the clone and the original can be
            // edited separately. The strings are immutable and can be shared.
            return
                new ITEPMBusDataMemorySpace()
                {
                    Title = Title,
                    Unit = Unit,
                    Offsets = Offsets == null ? null : new List<Byte>(Offsets),
                    CommandCode = CommandCode
                };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ITEPMBusDataMemorySpace other)
        {
            // Checks the cheapest field first and returns false at the first difference. other
            // must not be null.
            bool isEqual = false;

            if (this.CommandCode != other.CommandCode)
            {
                return isEqual;
            }

            // This is a culture-invariant, case-sensitive comparison. A null title on both sides
            // counts as equal; null against text does not.
            if (String.Compare(this.Title, other.Title, false, CultureInfo.InvariantCulture) != 0)
            {
                return isEqual;
            }

            if (String.Compare(this.Unit, other.Unit, false, CultureInfo.InvariantCulture) != 0)
            {
                return isEqual;
            }

            // Offsets are compared by count and then byte by byte.
            if (this.Offsets.Count != other.Offsets.Count)
            {
                return isEqual;
            }

            // The offsets must match position by position, so {0x01, 0x02} and {0x02, 0x01} are
            // not equal.
            for (int i = 0; i < this.Offsets.Count; i++)
            {
                if (this.Offsets[i] != other.Offsets[i])
                {
                    return isEqual;
                }
            }

            isEqual = true;

            return isEqual;
        }
    }
}
