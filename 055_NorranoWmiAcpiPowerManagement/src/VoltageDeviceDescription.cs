/*
 * Describes one voltage device item: its application ID, configuration type, unit text, capability
 * bits, display attributes and a list of dependent items. Equals looks only at ApplicationID,
 * Type, Capability and Unit (the last case-insensitively), so two descriptions with different
 * Attribute or DependentItems still compare equal. Clone is field by field, so the copy and the
 * original share the same Attribute object and DependentItems list; a dependent item added through
 * one shows up in the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    public class VoltageDeviceDescription : IEquatable<VoltageDeviceDescription>
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceDescription()
        {
            this.ApplicationID = 0x00000000;

            this.Type = VoltageConfigurationTypes.None;

            this.Unit = string.Empty;

            // Bit 0 of Capability is what VoltageDeviceDescriptionConverter tests before deriving
            // a second application ID.
            this.Capability = 0x00000000;

            this.Attribute = new VoltageDeviceItemAttribute();

            // Attribute and DependentItems are created here but are never compared by Equals.
            this.DependentItems = new List<VoltageDeviceDependentDescription>();
        }

        /// <summary>
        /// 
        /// </summary>
        public UInt32 ApplicationID
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageConfigurationTypes Type
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public UInt32 Capability
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceItemAttribute Attribute
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public List<VoltageDeviceDependentDescription> DependentItems
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public Object Clone()
        {
            //brief copy
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Equals(VoltageDeviceDescription other)
        {
            // other must not be null, and the checks stop at the first differing field.
            bool result = false;

            if (this.ApplicationID != other.ApplicationID)
            {
                return result;
            }

            if (this.Type != other.Type)
            {
                return result;
            }

            if (this.Capability != other.Capability)
            {
                return result;
            }

            if (String.Compare(this.Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
