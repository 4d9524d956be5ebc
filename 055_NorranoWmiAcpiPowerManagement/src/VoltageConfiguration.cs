/*
 * Holds one voltage setting, together with its string or numeric value data. VoltageConfiguration
 * carries the identity fields and both parameter objects, and ParameterType records which one a
 * parsed line filled. Equality is field by field, with strings compared case-insensitively in the
 * invariant culture, and ApplicationID4Relative takes no part in it. Cloning differs by class:
 * VoltageConfiguration and VoltageNumericalParameter copy fields only, while
 * VoltageStringParameter builds a new Options list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// VoltageConfiguration
    /// </summary>
    public class VoltageConfiguration : IEquatable<VoltageConfiguration>
    {
        /// <summary>
        /// VoltageConfiguration
        /// </summary>
        public VoltageConfiguration()
        {
            // ApplicationID starts at 0, and VoltageConfigurationConverter does not set it either,
            // so a parsed configuration keeps 0 until a caller assigns it.
            this.ApplicationID = 0x00000000;

            this.ApplicationID4Relative = 0x00000000;

            this.ConfigurationType = VoltageConfigurationTypes.None;

            this.Name = string.Empty;

            this.Capability = 0x00;

            this.IsReadOnly = false;

            this.ParameterType = VoltageParameterTypes.Numerical;

            // Both parameter objects are created up front because Equals calls Equals on them
            // without a null check; a configuration with either one set to null throws there.
            this.NumericalParameter = new VoltageNumericalSegmentParameter {  };

            this.StringParameter = new VoltageStringParameter { };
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
        /// ApplicationID4Relative
        /// </summary>
        public UInt32 ApplicationID4Relative
        {
            get;
            set;
        }

        /// <summary>
        /// ConfigurationType
        /// </summary>
        public VoltageConfigurationTypes ConfigurationType
        {
            get;
            set;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Capability
        /// </summary>
        public Int32 Capability
        {
            get;
            set;
        }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// ParameterType
        /// </summary>
        public VoltageParameterTypes ParameterType
        {
            get;
            set;
        }

        /// <summary>
        /// NumericalParameter
        /// </summary>
        public VoltageNumericalSegmentParameter NumericalParameter
        {
            get;
            set;
        }

        /// <summary>
        /// StringParameter
        /// </summary>
        public VoltageStringParameter StringParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public virtual Object Clone()
        {
            //brief copy
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(VoltageConfiguration other)
        {
            // Checks run from the identity fields down to the nested parameters and stop at the
            // first difference, and other must not be null because its members are read directly.
            // Example: Name "VDDQ" and "vddq" count as equal, and ApplicationID4Relative values 1
            // and 2 do not make two otherwise equal objects differ.
            bool result = false;

            if (this.ApplicationID != other.ApplicationID)
            {
                return result;
            }

            if (this.ConfigurationType != other.ConfigurationType)
            {
                return result;
            }

            // string.Compare treats two null Names as equal and a null as less than any text, so a
            // null Name only matches another null.
            if (string.Compare(this.Name, other.Name, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            if (this.Capability != other.Capability)
            {
                return result;
            }

            if (this.IsReadOnly != other.IsReadOnly)
            {
                return result;
            }

            if (this.ParameterType != other.ParameterType)
            {
                return result;
            }

            // Both parameter objects are compared whatever ParameterType says, so a String-type
            // configuration still differs if its unused numeric data differs.
            if (this.NumericalParameter.Equals(other.NumericalParameter) == false)
            {
                return result;
            }

            if (this.StringParameter.Equals(other.StringParameter) == false)
            {
                return result;
            }

            result = true;
            return result;
        }
    }

    /// <summary>
    /// 2016/3/12
    /// VoltageStringParameter
    /// </summary>
    public class VoltageStringParameter
    {
        /// <summary>
        /// 2016/3/12
        /// VoltageStringParameter
        /// </summary>
        public VoltageStringParameter()
        {
            // Current and Default start as empty strings rather than null, and Options as an empty
            // list, so Clone and Equals can use them at once.
            this.Current = string.Empty;

            this.Default = string.Empty;

            this.Options = new List<string>();
        }

        /// <summary>
        /// 2016/3/12
        /// Current
        /// </summary>
        public string Current
        {
            get;
            set;
        }

        /// <summary>
        /// 2016/3/12
        /// Default
        /// </summary>
        public string Default
        {
            get;
            set;
        }

        /// <summary>
        /// 2016/3/12
        /// Options
        /// </summary>
        public List<string> Options
        {
            get;
            set;
        }

        /// <summary>
        /// 2016/3/12
        /// Clone
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // Unlike the MemberwiseClone used elsewhere in this file, this builds a new Options
            // list, so adding or removing options on the copy leaves the original untouched; the
            // string items are immutable, so sharing them is harmless.
            VoltageStringParameter clonedData = null;

            clonedData = new VoltageStringParameter
            {
                Current = this.Current,
                Default = this.Default
            };

            // The loop runs zero times for an empty source list, leaving the copy with its own
            // empty list.
            for (int i = 0; i < this.Options.Count; i += 1)
            {
                clonedData.Options.Add(this.Options[i]);
            }

            return clonedData;
        }

        /// <summary>
        /// 2016/3/12
        /// Equals
        /// </summary>
        public bool Equals(VoltageStringParameter other)
        {
            // other must not be null. Current and Default compare case-insensitively first, then
            // Options compare position by position.
            bool result = false;

            if (string.Compare(this.Current, other.Current, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            if (string.Compare(this.Default, other.Default, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            // Unequal counts end the check before the loop, which also keeps other.Options[i]
            // within range.
            if (this.Options.Count != other.Options.Count)
            {
                return result;
            }

            result = true;
            // Order matters here: Options ["Auto", "Static"] equal ["auto", "STATIC"] but not
            // ["Static", "Auto"].
            for (int i = 0; i < this.Options.Count; i += 1)
            {
                if (string.Compare(this.Options[i], other.Options[i], true, CultureInfo.InvariantCulture) != 0)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// 2016/3/17 : deprecated
    /// 
    /// 2016/3/3
    /// VoltageParameter
    /// </summary>
    [Obsolete("The class is obsolete.")]
    public class VoltageNumericalParameter : IEquatable<VoltageNumericalParameter>
    {
        /// <summary>
        /// VoltageParameter
        /// </summary>
        public VoltageNumericalParameter()
        {
            // This obsolete class keeps one flat range of Minimum, Maximum, Step and Precision,
            // where VoltageNumericalSegmentParameter keeps a list of segments.
            this.Unit = string.Empty;

            this.Current = 0;
            this.Default = 0;
            this.Minimum = 0;
            this.Maximum = 0;
            this.Step = 0;
            this.Precision = 0;

            this.OperationMode = VoltageOperationModes.Unknown;
        }

        /// <summary>
        /// Unit
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// Current
        /// </summary>
        public int Current
        {
            get;
            set;
        }

        /// <summary>
        /// Default
        /// </summary>
        public int Default
        {
            get;
            set;
        }

        /// <summary>
        /// Minimum
        /// </summary>
        public int Minimum
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum
        /// </summary>
        public int Maximum
        {
            get;
            set;
        }

        /// <summary>
        /// Step
        /// </summary>
        public UInt32 Step
        {
            get;
            set;
        }

        /// <summary>
        /// Precision
        /// </summary>
        public UInt32 Precision
        {
            get;
            set;
        }

        /// <summary>
        /// OperationMode
        /// </summary>
        public VoltageOperationModes OperationMode
        {
            get;
            set;
        }

        /// <summary>
        /// 2016/3/12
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
        public bool Equals(VoltageNumericalParameter other)
        {
            // Only the six numeric fields are compared, so Unit and OperationMode can differ
            // between equal objects. Every field is a value type or a string, so the shallow Clone
            // above already gives an independent copy.
            bool result = false;

            if (this.Current != other.Current)
            {
                return result;
            }

            if (this.Default != other.Default)
            {
                return result;
            }

            if (this.Minimum != other.Minimum)
            {
                return result;
            }

            if (this.Maximum != other.Maximum)
            {
                return result;
            }

            if (this.Step != other.Step)
            {
                return result;
            }

            if (this.Precision != other.Precision)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
