/*
 * Describes one dependent item of a voltage device by application ID, capability bits and a mode
 * text. Equals matches all three fields, with ModeText compared case-insensitively in the
 * invariant culture, so "Auto" equals "AUTO", and other must not be null. Clone copies the fields
 * directly; since they are value types and a string, the copy shares nothing that can change.
 */
using System;
using System.Globalization;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// VoltageDeviceDependentDescription
    /// </summary>
    public class VoltageDeviceDependentDescription : IEquatable<VoltageDeviceDependentDescription>
    {
        /// <summary>
        /// VoltageDeviceDependentDescription
        /// </summary>
        public VoltageDeviceDependentDescription()
        {
            this.ApplicationID = 0x00000000;

            this.Capability = 0x00000000;

            // ModeText starts empty rather than null, though string.Compare in Equals would also
            // accept null and treat two nulls as equal.
            this.ModeText = string.Empty;
        }

        /// <summary>
        /// ApplicationID
        /// </summary>
        public UInt32 ApplicationID
        {
            get;
            set;
        }

        /// <summary>
        /// Capability
        /// </summary>
        public UInt32 Capability
        {
            get;
            set;
        }

        /// <summary>
        /// ModeText
        /// </summary>
        public string ModeText
        {
            get;
            set;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            //brief copy
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(VoltageDeviceDependentDescription other)
        {
            bool result = false;

            if (this.ApplicationID != other.ApplicationID)
            {
                return result;
            }

            if (this.Capability != other.Capability)
            {
                return result;
            }

            if (string.Compare(this.ModeText, other.ModeText, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
