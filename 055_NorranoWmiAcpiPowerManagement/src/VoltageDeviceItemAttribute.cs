/*
 * Pairs two option attributes, MainItem and AutoOptionItem, each holding a Status flag and a mode
 * text. Equality goes down the tree: VoltageDeviceItemAttribute.Equals calls Equals on both option
 * items, which compare Status exactly and ModeText case-insensitively in the invariant culture.
 * Clone on the outer class copies only the two references, so the copy and the original share the
 * same option objects and a change to one's MainItem shows in the other. The option class's Clone
 * gives an independent copy because its fields are a bool and a string.
 */
using System;
using System.Globalization;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    public class VoltageDeviceItemAttribute : IEquatable<VoltageDeviceItemAttribute>
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceItemAttribute()
        {
            // Both option items are created here because Equals calls their Equals without a null
            // check.
            this.MainItem = new VoltageDeviceItemOptionAttribute();

            this.AutoOptionItem = new VoltageDeviceItemOptionAttribute();
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceItemOptionAttribute MainItem
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceItemOptionAttribute AutoOptionItem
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
        public bool Equals(VoltageDeviceItemAttribute other)
        {
            bool result = false;

            if (!this.MainItem.Equals(other.MainItem))
            {
                return result;
            }

            if (!this.AutoOptionItem.Equals(other.AutoOptionItem))
            {
                return result;
            }

            result = true;
            return result;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class VoltageDeviceItemOptionAttribute : IEquatable<VoltageDeviceItemOptionAttribute>
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceItemOptionAttribute()
        {
            this.Status = false;

            this.ModeText = string.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Status
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public String ModeText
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
        public bool Equals(VoltageDeviceItemOptionAttribute other)
        {
            bool result = false;

            // For example, Status true with ModeText "Auto" equals Status true with "auto", but
            // not Status false with "Auto".
            if (this.Status != other.Status)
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
