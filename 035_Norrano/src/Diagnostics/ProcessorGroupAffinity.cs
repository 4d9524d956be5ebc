/*
 * Holds a 64-bit processor mask and a group number as one value that can be compared and copied.
 */
using System;
using System.Management;
using Norrano.Win32;

namespace Norrano.Diagnostics
{
    //START ProcessorGroupAffinity
    public class ProcessorGroupAffinity : IEquatable<ProcessorGroupAffinity>
    {
        // OPERATORS

        public object Clone()
        {
            // A shallow copy; both properties are value types, so the copy shares nothing with the
            // original.
            return this.MemberwiseClone();
        }

        public bool Equals(ProcessorGroupAffinity other)
        {
            bool                                isSucceeded     = false;

            // Mask is checked before Group; other must not be null, or reading other.Mask throws.
            if (Mask != other.Mask)
            {
                return isSucceeded;
            }

            if (Group != other.Group)
            {
                return isSucceeded;
            }

            isSucceeded                         = true;

            return isSucceeded;
        }

        // PROPERTIES

        public UInt64 Mask { get; set; }
        public UInt32 Group { get; set; }
    }
    //END ProcessorGroupAffinity
}
