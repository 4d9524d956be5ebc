using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules
{
    /// <summary>
    /// Holds the model acronym and revision split from an 8-character firmware string. Equality
    /// ignores case on both fields.
    /// </summary>
    public class PhisonFirmwareBriefInfo: IEquatable<PhisonFirmwareBriefInfo>
    {
        public PhisonFirmwareBriefInfo()
        {
            ModelAcronym = string.Empty;
            RevisionNumber = string.Empty;
        }
        /// <summary>
        /// The model name abbreviation that identifies the storage device. 
        /// Even if it is the same target name, if the defined code is not the same, it cannot communicate.
        /// </summary>
        public string ModelAcronym { get; set; }
        /// <summary>
        /// Manufacturer firmware revision
        /// </summary>
        public string RevisionNumber { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Both fields are strings, so the copy shares them, and this is fine because strings
            // are immutable.
            return new PhisonFirmwareBriefInfo() { ModelAcronym = ModelAcronym, RevisionNumber = RevisionNumber };
        }


        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(PhisonFirmwareBriefInfo other)
        {
            // A null other throws NullReferenceException. Object.Equals and GetHashCode are not
            // overridden, so hash-based collections still compare by reference.
            var functionResult = false;
             if(string.Compare(ModelAcronym, other.ModelAcronym, true, CultureInfo.InvariantCulture) != 0)
            {
                return functionResult;
            }

            if (string.Compare(RevisionNumber, other.RevisionNumber, true, CultureInfo.InvariantCulture) != 0)
            {
                return functionResult;
            }

            functionResult = true;
            return functionResult;
        }
    }
}
